/*
 * A loading-screen variant that also shows a random tip. Its Open and Close hide the base
 * versions, load the PanelMapLoading resource and share the base class's Instance field.
 */
using UnityEngine;

public class UIPanelMapLoading : UIPanelLoading
{
    public UILabel labelTip;
    // Use this for initialization
    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
        // - 1.
        labelTip.text = DataSet.tip[UnityEngine.Random.Range(0, DataSet.tip.Count)].tip;
    }

    // Update is called once per frame
    void Update()
    {

    }


    public static new UIPanelLoading Open()
    {
        if (Instance != null)
            return Instance;
        Instance = ((GameObject)Instantiate(Resources.Load("PanelMapLoading"))).GetComponent<UIPanelLoading>();
        DontDestroyOnLoad(Instance.gameObject);
        return Instance;
    }

    /// <summary>
    /// Unlike the base Close, this one leaves the UIManager audio alone.
    /// </summary>
    public static new void Close()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }
}
