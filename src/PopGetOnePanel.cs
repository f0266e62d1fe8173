/*
 * Shows a single reward reveal: LoadOneProps spawns one hidden tile from the first lottery entry,
 * and Update reveals it once the timer passes 0. If the entry holds a card, the reveal also opens
 * PopGetRobotPanel with nextdelay -1, so closing that popup leaves PopGetTenPanel untouched. The
 * confirm button appears once the timer passes 1.1, and OnConfirm destroys the tile and closes the
 * panel. Open and Close keep at most one instance in the static Instance field, and Start picks
 * the effect object from fxtype, which Open sets before Start runs.
 */
using UnityEngine;

public class PopGetOnePanel : MonoBehaviour {

    public GameObject father;
    public GameObject son;
    public UIImageButton confirmbtn;

    private CallGainProps obj;
    public GameObject SEObj_yanfa;
    public GameObject SEObj_niudan;
    public GameObject SEObj_baoxiang;

    /// <summary>
    /// Counts up from -2 each frame, so the reveal fires about two seconds after the first Update
    /// and the confirm button about 3.1 seconds after it.
    /// </summary>
    private float time = -2f;
    /// <summary>
    /// Keeps the reveal to a single run, since time stays above 0 on every later frame.
    /// </summary>
    private bool ismove = false;
    private GameCard card;

    private int fxtype;
    // Open's fx_type: the effect shown for a card draw, a lucky prize or a storage box.
    public const int uid_gainCard = 0, uid_luckyPrize = 1, uid_popStorage = 2;

    public static PopGetOnePanel Instance;
    private void Start()
    {
        Instance = this;
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
        confirmbtn.gameObject.SetActive(false);
        if (fxtype == 0)
        {
            SEObj_yanfa.SetActive(true);
        }
        if (fxtype == 1)
        {
            SEObj_niudan.SetActive(true);
        }
        if (fxtype == 2)
        {
            SEObj_baoxiang.SetActive(true);
        }
       
    }



    private void Update()
    {
        time += Time.deltaTime;

        if (time > 0f && !ismove)
        {
            ismove = true;
           // obj must already be set by LoadOneProps when time passes 0; only card rewards open
           // the robot detail popup.
           if (obj.card!=null)
            {
                PopGetRobotPanel.Open();

                // An entry with both a card and an item sets ishave, so the robot popup shows the
                // item count and closes itself after 2.4 s instead of waiting for its button.
                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                }

                // -1 lies outside 0..9, so the robot popup's close writes nothing into
                // PopGetTenPanel, which need not exist here.
                PopGetRobotPanel.Instance.nextdelay = -1;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
            }
            

            // Both tweens wait 0.7 s and run 0.3 s, taking the tile from (0,-180) at scale 0 to
            // (0,10) at full size.
            iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, 10, 0), "islocal", true, "time", 0.3f, "delay", 0.7f));

            iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.3f, "delay", 0.7f));
            if (obj.itemid != 0)
            {
                // Items of quality above 2 turn on the tile's extra effect object.
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
            }
        }
        if (time > 1.1f)
        {
            confirmbtn.gameObject.SetActive(true);
        }
    }


    public void OnConfirm(GameObject go)
    {

        // Only the tile is destroyed here; Close then destroys the panel and clears Instance.
        Destroy(obj.gameObject);
        time = -2f;
        ismove = false;
        card = null;
        Close();
    }

    public void LoadOneProps(GamePlayer.LotteryData[] dat)
    {
        // The tile is built from son under father; only dat[0] is read, so dat needs at least one
        // entry.
        obj = NGUITools.AddChild(father, son).GetComponent<CallGainProps>();
        int id = 0;
        int item_id = 0;
        string icon = string.Empty;
        int number = 0;
        GameCard card = null;

        if (dat[0].cardId != 0)
        {   
            card = ObjectManager.Find<GameCard>(dat[0].cardId);
            icon = card.icon1();
            id = card.baseId;
            number = 1;
        }

        // When an entry has both a card and an item, the item's icon and count replace the card's,
        // while card stays set for the robot popup.
        if (dat[0].itemId != 0)
        {
            icon = DataSet.GetItem(dat[0].itemId).icon;
            item_id = dat[0].itemId;
            number = dat[0].itemNumber;
        }
       

        obj.transform.Find("PropsImage").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(icon);
        obj.transform.Find("PropsNum").GetComponent<UILabel>().text = string.Format("{0}", number);

        // Starts below centre at zero scale, so it stays hidden until Update tweens it in.
        obj.transform.localPosition = new Vector3(0, -180, 0);
        obj.transform.localScale = new Vector3(0, 0, 1);

        obj.cardid = id;
        obj.cardStar = dat[0].cardStar;
        obj.itemid = item_id;
        obj.number = number;
        obj.card = card;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public static PopGetOnePanel Open(int fx_type)
    {
        // An open panel is returned unchanged, and the new fx_type is then ignored.
        if (Instance != null) return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[28]).GetComponent<PopGetOnePanel>();
        // Start has not run yet on the new component, so this value is the one Start reads to
        // choose the effect.
        Instance.fxtype = fx_type;
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null) return;
        Destroy(Instance.gameObject);
        Instance = null;
    }

}
