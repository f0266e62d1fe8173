/*
 * Side-by-side stat comparison for one card. Open creates a single static instance from a prefab,
 * or returns the existing one. ValuesInfo then fills two columns: index 0 from the given
 * CardValues, and index 1 from the card's current stats. A stat in column 1 is colored green when
 * it is higher than in column 0. Start wires the back button and scales the panel in after a
 * delay.
 */
using UnityEngine;
public class  RobotComparison : MonoBehaviour
{

    public GameObject obj;
    public static RobotComparison Instance;

    public UILabel name;
    public UISprite[] star1;
    public UISprite[] star2;
    public UISprite[] quarity;
    public UILabel[] hp;
    public UILabel[] en;
    public UILabel[] atk;
    public UILabel[] dex;
    public UILabel[] sp;
    public UILabel[] step;
    public UILabel[] def1;
    public UILabel[] def2;
    public UILabel[] eva;
    public UILabel[] spirit;
    public UIImageButton backbtn;

    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        // Scales obj to full size over 0.5 s, after a 0.8 s delay.
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true ,"time",0.5f,"delay",0.8f));
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnBack(GameObject go)
    {
        Close();
    }
    /// <summary>
    /// The star, quarity and label arrays need at least 5 and 2 entries. Stars in both rows follow
    /// card.star(): with 3 stars, entries 0–2 are shown and 3–4 hidden.
    /// </summary>
    public void ValuesInfo(CardValues cardvalues, GameCard card)
    {
        UIActorModle.Instance.ShowCardModel(card.baseId);
        
        name.text = card.GetName();
        for (int i = 0; i < 5; i++)
        {
            if (i < card.star())
            {
                star1[i].gameObject.SetActive(true);
                star2[i].gameObject.SetActive(true);
            }
            else
            {
                star1[i].gameObject.SetActive(false);
                star2[i].gameObject.SetActive(false);
            }
        }
        quarity[0].spriteName = Commom.QtyMark(cardvalues.quarity);
        quarity[1].spriteName = Commom.QtyMark(card.quality());
        hp[0].text = string.Format("{0}", cardvalues.hp);
        en[0].text = string.Format("{0}", cardvalues.en);
        atk[0].text = string.Format("{0}", cardvalues.atk);
        // Percent stats are stored in hundredths, so a value of 1250 shows as "12.5%".
        dex[0].text = string.Format("{0}%", cardvalues.dex / 100f);
        sp[0].text = string.Format("{0}%", cardvalues.sp / 100f);
        step[0].text = string.Format("{0}", cardvalues.step);
        def1[0].text = string.Format("{0}%", cardvalues.def1 / 100f);
        def2[0].text = string.Format("{0}%", cardvalues.def2 / 100f);
        eva[0].text = string.Format("{0}%", cardvalues.eva / 100f);
        spirit[0].text = string.Format("{0}", cardvalues.spirit);
        // Column 1 shows the card's live value, colored through Comp against the column-0 value.
        hp[1].text = string.Format("{0}", Comp(cardvalues.hp ,card.maxhp()));
        en[1].text = string.Format("{0}", Comp(cardvalues.en ,card.maxen()));
        atk[1].text = string.Format("{0}", Comp(cardvalues.atk , card.atk() ));
        dex[1].text = string.Format("{0}%", Comp(cardvalues.dex/100f , card.hit() / 100f));
        sp[1].text = string.Format("{0}%",  Comp(cardvalues.sp / 100f, card.critical() / 100f));
        step[1].text = string.Format("{0}", Comp(cardvalues.step, card.movement()));
        def1[1].text = string.Format("{0}%", Comp(cardvalues.def1 / 100f, card.pdef() / 100f));
        def2[1].text = string.Format("{0}%",  Comp(cardvalues.def2 / 100f, card.mdef() / 100f));
        eva[1].text = string.Format("{0}%", Comp(cardvalues.eva / 100f, card.eva() / 100f));
        spirit[1].text = string.Format("{0}", Comp(cardvalues.spirit, card.maxsp()));
        cardvalues = null;
    }

    /// <summary>
    /// 颜色
    /// </summary>

    public string Comp(int a, int b)
    {
        string  t = string.Empty;

        if (b > a)
        {
            t = "[00ff00]" + b.ToString();
        }
        else
        {
            t = b.ToString();
        }
        return t;
    }
    public string Comp(float a, float b)
    {
        string t = string.Empty;

        if (b > a)
        {
            t = "[00ff00]" + b.ToString();
        }
        else
        {
            t = b.ToString();
        }
        return t;
    }
    /// <summary>
    /// Returns the existing instance instead of building a second one; otherwise it creates the
    /// prefab under the UIFactory object.
    /// </summary>
    public static RobotComparison Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        GameObject uiFactoryObj = GameObject.Find("UIFactory");
        GameObject objPrefab = (GameObject)Resources.Load("UIRobotComparison");
        Instance = NGUITools.AddChild(uiFactoryObj, objPrefab).GetComponent<RobotComparison>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
