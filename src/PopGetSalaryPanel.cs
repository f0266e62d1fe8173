/*
 * Popup showing the salary multiplier and claim condition for the local player's union rank.
 * GetSalaryInfo looks up the player's rank in the union member list and picks a rank sprite, a
 * multiplier and a condition text from it. The claim button shows a please-wait dialog and closes
 * the popup.
 */
using UnityEngine;

/// <summary>
/// 领取工资界面
/// </summary>
public class PopGetSalaryPanel : MonoBehaviour 
{
    public UISprite posimage;
    public UILabel salarylevel;
    public UILabel getcondition;
    public UIImageButton getsalarybtn;
    public UIImageButton closebtn;

	void Start() 
	{
        UIEventListener.Get(getsalarybtn.gameObject).onClick = OnGetSalary;
        UIEventListener.Get(closebtn.gameObject).onClick = OnClose;
	}

    void Update() 
	{
	
	}
    public  void OnGetSalary(GameObject go)
    {
        UIDialog.Open(DataSet.text("ui_please_wait"), null, null);
        OnClose(null);
    }

    public void OnClose(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void GetSalaryInfo()
    {
        // Stays 0 if the player is not found, which shows the lowest rank's values.
        int mylevel = 0;

        if (GameUnion.Instance != null)
        {
            foreach (GameUnion.MemberInfo item in UIUnion.Instance.members)
            {
                if (item.pi.id.Equals(GamePlayer.LocalPlayer.GetID()))
                {
                    mylevel = item.level;
                }
            }
        }
        // Rank 3 shows a multiplier of 1.8, rank 2 shows 1.5, rank 1 shows 1.2, and rank 0 shows
        // 1; the condition text is the same for every rank.
        if (mylevel == 3)//总统
        {
            posimage.spriteName = "20联盟_军衔——大将";
            salarylevel.text = string.Format("[ff9933]{0}", 1.8);
            getcondition.text = string.Format("[33ff00]完成联盟建设 {0}/{1} 次", 1, 5);
        }
        if (mylevel == 2)//大将
        {
            posimage.spriteName = "20联盟_军衔——大佐";
            salarylevel.text = string.Format("[ff9933]{0}", 1.5);
            getcondition.text = string.Format("[33ff00]完成联盟建设 {0}/{1} 次", 1, 5);
        }
        if (mylevel == 1)//大佐
        {
            posimage.spriteName = "20联盟_军衔——大尉";
            salarylevel.text = string.Format("[ff9933]{0}", 1.2);
            getcondition.text = string.Format("[33ff00]完成联盟建设 {0}/{1} 次", 1, 5);
        }
        if (mylevel == 0)//大尉
        {
            posimage.spriteName = "20联盟_军衔——伍长";
            salarylevel.text = string.Format("[ff9933]{0}", 1);
            getcondition.text = string.Format("[33ff00]完成联盟建设 {0}/{1} 次", 1, 5);
        }

    }
}
