/*
 * Fills one row of the world boss damage ranking. DamageRankInfo writes the player's name and
 * damage, keeps the entry in pdi, and then shows either a rank sprite for the first three rows or
 * a numbered label for the rest. The index field must be assigned before DamageRankInfo runs,
 * because the rank display reads it. Clicking the expand button opens the world boss detail bubble
 * with whatever entry the last DamageRankInfo call stored.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

public class CallBossDamageRank : MonoBehaviour {

    public UISprite topthreerank;//top3图片ui

    public UILabel rank;//前多少排名
    public UILabel name;//玩家
    public UILabel damage;//伤害
    public UIImageButton groupviewbtn;//展开
    public GameWorld.PlayerDamageInfo pdi;//传递玩家结果伤害值的结构值
    public int index;//索引值
	
	// Use this for initialization
	void Start () {
        UIEventListener.Get(groupviewbtn.gameObject).onClick = OnGroupView;
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// 刷新世界boss伤害排名
    /// </summary>
    /// <param name="p"></param>
    public void DamageRankInfo(GameWorld.PlayerDamageInfo p)
    {

        if (p != null)
        {

            // Values above 1,000,000 are divided by 10000 and put into the localized ui_money_w_1
            // format, so 2,500,000 is shown as 250. Exactly 1,000,000 is shown as written.
            string mdamagenum = p.damage>1000000 ? string.Format(DataSet.text("ui_money_w_1"), p.damage / 10000) : p.damage.ToString();;//如果数值过大时


            name.text = string.Format("{0}", p.player.name);
            damage.text = string.Format("{0}", mdamagenum);
        }

        // Stored even when p is null, so a later click passes null on to the detail bubble.
        pdi = p;
        /*
         *    index 对记录的列表排序 index为0时表示为记录的第一名依次类推
         *      前三名显示排名图片
         * 
         * */
         Debug.Log(index);
        // A negative index matches no branch and leaves both the sprite and the label as they
        // were.
        if (index==0)
        {
            topthreerank.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            topthreerank.spriteName = "16竞技场_第一名";

        }
        else if (index==1)
        {
            
            topthreerank.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            topthreerank.spriteName = "16竞技场_第二名";

        }
        else if (index==2)
        {
            topthreerank.gameObject.SetActive(true);
            rank.gameObject.SetActive(false);
            topthreerank.spriteName = "16竞技场_第三名";

        }
        else if (index>=3)
        {
            topthreerank.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            // Rows are zero-based, so index 3 is shown as rank 4.
            rank.text = string.Format(DataSet.text("ui_rank_1"), index + 1);
        }

     
    }



    /// <summary>
    /// 世界boss伤害展开 方便查看对方详情资料
    /// </summary>
    /// <param name="go"></param>
    public void OnGroupView(GameObject go)
    {

     
            UIWorldBoss.Instance.detailbub.gameObject.SetActive(true);
            UIWorldBoss.Instance.detailbub.BubbleInfo(null, pdi);//这里详情页面为null是为排名特制的
          
        

    }

}
