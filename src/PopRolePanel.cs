/*
 * Hides its own GameObject when closebtn is clicked, with the handler hooked up in Start.
 */
using UnityEngine;

public class PopRolePanel : MonoBehaviour {
    public UIImageButton closebtn;//退出界面
	void Start () {
        UIEventListener.Get(closebtn.gameObject).onClick = OnCls;
	}
	
	void Update () 
    {
	}

   public void OnCls(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
}
