using UnityEngine;

/// <summary>
/// 征召武将属性面板
/// </summary>
public class CallPilot : MonoBehaviour {
    /// <summary>
    /// 武将图像
    /// </summary>
    public UITexture pilotimage;

    /// <summary>
    /// 武将的名字
    /// </summary>
    public UILabel pilotname;

    /// <summary>
    /// 武将的军衔
    /// </summary>
    public UISprite pilotdegree;

    /// <summary>
    /// 武将的军衔标签
    /// </summary>
    public UILabel degreename;

    /// <summary>
    /// 武将机器人名
    /// </summary>
    public UILabel robotname;

    /// <summary>
    /// 武将机器人图像
    /// </summary>
    public UITexture robotimage;

    public  GameDriver pilot;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 刷新
    /// </summary>
    public void Fresh()
    {
        pilotimage.mainTexture = ResourceManager.LoadIcon(pilot.icon());
        pilotname.text = string.Format("{0}", pilot.name());
        pilotdegree.spriteName = string.Format("{0}", pilot.GetMR().icon);
        degreename.text = string.Format("{0}", pilot.GetMR().name);
        Debug.Log(pilot.card);
        robotname.text = string.Format("{0}", pilot.card.GetName());
        robotimage.mainTexture = ResourceManager.LoadIcon(pilot.card.icon1());
    }
    /// <summary>
    /// 更新征召武将属性
    /// </summary>
    /// <param name="gd"></param>
    public void PilotInfo(GameDriver gd)
    {
        // Stored first so a later click hands this same pilot to the pilot panel.
        pilot = gd;
        pilotimage.mainTexture = ResourceManager.LoadIcon(gd.icon());
        pilotname.text = string.Format("{0}", gd.name());
        pilotdegree.spriteName = string.Format("{0}", gd.GetMR().icon);
        degreename.text = string.Format("{0}", gd.GetMR().name);
        Debug.Log(gd.card);
        robotname.text = string.Format("{0}", gd.card.GetName());
        robotimage.mainTexture = ResourceManager.LoadIcon(gd.card.icon1());
    }
    void OnClick()
    {
        UIPilotPanel.Instance.UIPilotInfo(pilot);
    }
}
