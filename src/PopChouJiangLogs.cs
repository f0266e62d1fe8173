/*
 * Popup with a log text label; closing clears the text before hiding, so it starts empty when
 * shown again.
 */
using UnityEngine;

public class PopChouJiangLogs : MonoBehaviour
{

    public UIImageButton closebtn;

    public UILabel logs;

    void Start()
    {
        UIEventListener.Get(closebtn.gameObject).onClick = OnCls;
    }

    void Update()
    {
    }

    public void OnCls(GameObject go)
    {
        logs.text = string.Empty;
        this.gameObject.SetActive(false);
    }
}
