/*
 * Fills the union building panel with building levels, upgrade costs, resource output and storage,
 * then hides upgrade and collect buttons according to the local player's rank in the union.
 * UnionBuildInfo runs once from Start. Apart from the union gold read from GameUnion, every label
 * is set from literal numbers in this method. Back closes the panel and the bank button shows the
 * attached PartUnionBank.
 */
using UnityEngine;

/// <summary>
/// 联盟建设
/// </summary>
public class PartUnionBuildPanel : MonoBehaviour 
{
    public UILabel[] buildlv;
    public UILabel[] lvupneed;
    public UIImageButton[] lvupbtn;
    public UILabel[] allresources;
    public UILabel[] ratio;
    public UILabel[] capacity;
    public UISprite[] capacitybar;
    public UILabel[] fulltime;
    public UIImageButton[] getresourcesbtn;
    public UILabel[] buildspend;
    public UIImageButton[] buildbtn;

    public UIImageButton backbtn;
    public UILabel labelUnionGold; // 联盟的金币
    public UIImageButton btnBank;
    public PartUnionBank Bank;


    void Start()
    {
        UnionBuildInfo();

        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        // 打开银行
        UIEventListener.Get(btnBank.gameObject).onClick = OnGoBank;

        // Set once in Start, so a gold change while the panel stays open is not reflected.
        labelUnionGold.text = GameUnion.Instance.gold.ToString();
    }

    void OnGoBank(GameObject go)
    {
        Bank.gameObject.SetActive(true);

    }

    void Update() 
	{
	
	}

    public void OnBack(GameObject go)
    {
        // The panel is only hidden, so Start and UnionBuildInfo do not run again when it is shown
        // later.
        this.gameObject.SetActive(false);
    }

    public void UnionBuildInfo()
    {
        // Index 0 to 3 of each array are the headquarters, resource plant, trade post and training
        // camp; the output, capacity and collect arrays use only indexes 0 to 2.
        buildlv[0].text = string.Format("总部 Lv{0}", 1);
        buildlv[1].text = string.Format("资源厂 Lv{0}", 1);
        buildlv[2].text = string.Format("贸易所 Lv{0}", 1);
        buildlv[3].text = string.Format("训练营 Lv{0}", 1);

        lvupneed[0].text = string.Format("{0}", 1000);
        lvupneed[1].text = string.Format("{0}", 1000);
        lvupneed[2].text = string.Format("{0}", 1000);
        lvupneed[3].text = string.Format("{0}", 1000);

        allresources[0].text = string.Format("{0}", 9999999);
        allresources[1].text = string.Format("{0}", 9999999);
        allresources[2].text = string.Format("{0}", 9999999);
        allresources[3].text = string.Format("{0}", 9999999);

        ratio[0].text = string.Format("[666666]效率：{0}/30分钟", 50000);
        ratio[1].text = string.Format("[666666]效率：{0}/30分钟", 50000);
        ratio[2].text = string.Format("[666666]效率：{0}/30分钟", 50000);

        // Each capacity value is current over maximum, and the matching bar uses a 0 to 1 fill:
        // capacity1 = 0 shows an empty bar, capacity2 = 1 shows a full one.
        capacity[0].text = string.Format("[666666]容量：{0}/{1}", 0, 1000000);
        float capacity1 = 0;
        capacitybar[0].fillAmount = capacity1;

        capacity[1].text = string.Format("[666666]容量：{0}/{1}", 100000, 100000);
        float capacity2 = 1;
        capacitybar[1].fillAmount = capacity2;

        capacity[2].text = string.Format("[666666]容量：{0}/{1}", 0, 1000000);
        float capacity3 = 0;
        capacitybar[2].fillAmount = capacity3;

        fulltime[0].text = string.Format("[ff6600]{0}小时{1}分钟后满容量", 5, 20);
        fulltime[1].text = string.Format("[ff6600]{0}小时{1}分钟后满容量", 5, 20);
        fulltime[2].text = string.Format("[ff6600]{0}小时{1}分钟后满容量", 5, 20);

        buildspend[0].text = string.Format("{0}", 10000);
        buildspend[1].text = string.Format("{0}", 10000);
        buildspend[2].text = string.Format("{0}", 10000);

        // The countdown to full storage is shown only while the bar is below 1; with the values
        // above, slots 0 and 2 show it and slot 1 hides it.
        if (capacity1 < 1)
        {
            fulltime[0].gameObject.SetActive(true);
        }
        else
        {
            fulltime[0].gameObject.SetActive(false);
        }
        if (capacity2 < 1)
        {
            fulltime[1].gameObject.SetActive(true);
        }
        else
        {
            fulltime[1].gameObject.SetActive(false);
            // A full store shows the collect button for slot 1; the rank checks below may hide it
            // again, so they must run after this block.
            getresourcesbtn[1].gameObject.SetActive(true);
        }
        if (capacity3 < 1)
        {
            fulltime[2].gameObject.SetActive(true);
            getresourcesbtn[2].gameObject.SetActive(false);
        }
        else
        {
            fulltime[2].gameObject.SetActive(false);
            getresourcesbtn[2].gameObject.SetActive(true);
        }

        // If the local player is not in the member list, mylevel stays 0 and the most restricted
        // branch runs.
        int mylevel = 0;
        string myname = string.Empty;
        if (GameUnion.Instance != null)
        {
            // Matches on player id; the rank read here drives every visibility choice below.
            foreach (GameUnion.MemberInfo item in UIUnion.Instance.members)
            {
                if (item.pi.id.Equals(GamePlayer.LocalPlayer.GetID()))
                {
                    mylevel = item.level;

                    myname = item.pi.name;
                }
            }
        }

        //总统
        if (mylevel == 3)
        {
            // Rank 3 keeps every button as set above.
            return;
        }
        //大将
        if (mylevel == 2)
        {
            // Rank 2 loses only the headquarters upgrade.
            lvupbtn[0].gameObject.SetActive(false);
            
            return;
        }
        //大佐
        if (mylevel == 1)
        {
            // Rank 1 also loses all three collect buttons.
            lvupbtn[0].gameObject.SetActive(false);
            getresourcesbtn[0].gameObject.SetActive(false);
            getresourcesbtn[1].gameObject.SetActive(false);
            getresourcesbtn[2].gameObject.SetActive(false);
            
            return;
        }
        //大尉
        if (mylevel == 0)
        {
            // Rank 0 loses every upgrade and collect button; a rank outside 0 to 3 hides nothing.
            lvupbtn[0].gameObject.SetActive(false);
            lvupbtn[1].gameObject.SetActive(false);
            lvupbtn[2].gameObject.SetActive(false);
            lvupbtn[3].gameObject.SetActive(false);

            getresourcesbtn[0].gameObject.SetActive(false);
            getresourcesbtn[1].gameObject.SetActive(false);
            getresourcesbtn[2].gameObject.SetActive(false);
            
            return;
        }
    }

    //建设总部
    public void OnLvUp1(GameObject go)
    {
     

    }
    //建设资源厂
    public void OnLvUp2(GameObject go)
    {
    
    }
    //建设贸易所
    public void OnLvUp3(GameObject go)
    {
        
    }
    //建设兵营
    public void OnLvUp4(GameObject go)
    {
       
    }

    //领取资源1
    public void OnGetResource1(GameObject go)
    {

    }
    //领取资源2
    public void OnGetResource2(GameObject go)
    {

    }
    //领取资源3
    public void OnGetResource3(GameObject go)
    {

    }

    //一键建造1
    public void OnBuild1(GameObject go)
    {

     }
    //一键建造2
    public void OnBuild2(GameObject go)
    {

    }
    //一键建造3
    public void OnBuild3(GameObject go)
    {
    }
}
