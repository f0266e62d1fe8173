/*
 * Reveals ten rewards one after another in a 5-by-2 grid. LoadTenProps spawns ten hidden tiles
 * from the lottery entries, and Update moves slot k into place once time passes its threshold and
 * tenof[k] is false. A card slot opens PopGetRobotPanel with nextdelay k+1, so slot k+1 stays
 * blocked until that popup closes and clears tenof[k+1]; a slot without a card clears it at once.
 * The popup's open time arrives in robotdelaytime and is added to cardsedelay, pushing each later
 * threshold back. The last slot shows the confirm button, and OnConfirm destroys the tiles and
 * closes the panel.
 */
using UnityEngine;
using System.Collections;

public class PopGetTenPanel : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UIImageButton confirmbtn;
    public GameObject SEObj_yanfa;
    public GameObject SEObj_niudan;
    public GameObject SEObj_baoxiang;
    /// <summary>
    /// Written by PopGetRobotPanel on close with the seconds it was open; Update folds it into
    /// cardsedelay and zeroes it, so each value counts once.
    /// </summary>
    public float robotdelaytime = 0f;
    

    /// <summary>
    /// The ten CallGainProps tiles in slot order, filled by LoadTenProps and read by index in
    /// Update.
    /// </summary>
    private ArrayList propsobj = new ArrayList();
    /// <summary>
    /// Starts at -2.8, so slot 0 is revealed about 2.8 seconds after the first Update.
    /// </summary>
    private float time = -2.8f;
    /// <summary>
    /// tenof[k] false means slot k may be revealed, and its reveal sets it true. The chain expects
    /// slot 0 false and slots 1..9 true at the start, the pattern OnConfirm writes, so each slot
    /// waits for the one before it to clear its flag.
    /// </summary>
    public bool[] tenof;
    /// <summary>
    /// Total seconds spent in robot popups so far, added to the threshold of every slot from 1 on.
    /// </summary>
    private float cardsedelay = 0f;

    private float totaltime = 0f;
    private int fxtype;
    // Open's fx_type: the effect shown for a card draw, a lucky prize or a storage box.
    public const int uid_gainCard = 0, uid_luckyPrize = 1, uid_popStorage = 2;

    /// <summary>
    /// Set by Open, not by Start, so the panel is reachable through Instance only when created by
    /// Open.
    /// </summary>
    public static PopGetTenPanel Instance;

    private void Start()
    {
        // The confirm button stays hidden until slot 9 is revealed; fxtype, set by Open before
        // Start runs, turns on one effect object.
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
    
    /// <summary>
    /// Checks the ten slots in order on each frame; every block repeats one pattern with its own
    /// threshold, grid position and tween length. Thresholds are 0, 0.4, 0.8, 1.1, 1.3, 1.5, 1.7,
    /// 1.85, 2.0 and 2.15 seconds, with cardsedelay added from slot 1 on.
    /// </summary>
    private void Update()
    {
        time+=Time.deltaTime;

        // Reads propsobj[0], so LoadTenProps must have filled the list before time passes 0.
        if (time > 0f&&!tenof[0])
        {
            tenof[0] = true;
            CallGainProps obj = propsobj[0] as CallGainProps;
            // A card slot opens the robot popup, or gets the one still open, since Open returns an
            // existing instance.
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                // A card entry that also has an item sets ishave, so the popup shows the count and
                // closes itself after 2.4 s instead of waiting for its button.
                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    // Items of quality above 2 turn on the tile's extra effect object.
                    if ((DataSet.GetItem(obj.itemid).quality > 2))
                    {
                        obj.SEObj.gameObject.SetActive(true);
                    }
                }
                // Makes the popup clear tenof[1] when it closes, so slot 1 waits for it.
                PopGetRobotPanel.Instance.nextdelay = 1;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                // Slot k goes to column k mod 5 and row k/5: columns at x -202, -101, 0, 101, 202,
                // the top row at y 70 and the bottom row at y -36. The first three slots tween for
                // 0.3 s after a 0.1 s delay.
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-202, 70,0), "axis", "z", "islocal", true, "time", 0.3f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.3f, "delay", 0.1f));
            }
            // With no card there is no popup, so slot 1 is released at once; this branch looks up
            // obj.itemid directly, so a card-less entry is expected to carry an item.
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-202, 70, 0), "axis", "z", "islocal", true, "time", 0.3f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.3f, "delay", 0.1f));   
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.gameObject.SetActive(true);
                }
                tenof[1] = false;
            }
        }

        // Example: slot 0's popup opens at about time 0 and is confirmed after 3 s; the popup
        // writes 3 here, cardsedelay becomes 3, and slot 1 waits until time passes 3.4, about 0.4
        // s after the popup closed.
        if(robotdelaytime!=0)
        {
            cardsedelay += robotdelaytime;
            robotdelaytime = 0;
        }
        // Slot 1 goes to (-101, 70) and either leaves slot 2's release to its popup or releases it
        // itself.
        if(time>0.4f+cardsedelay&&!tenof[1])
        {
            tenof[1] = true;
            CallGainProps obj = propsobj[1] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 2;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-101f, 70, 0), "axis", "z", "islocal", true, "time", 0.3f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1), "islocal", true, "time", 0.3f, "delay", 0.1f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-101f, 70, 0), "axis", "z", "islocal", true, "time", 0.3f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.3f, "delay", 0.1f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.gameObject.SetActive(true);
                }
                tenof[2] = false;
            }
        }

        // Repeats the absorb step so the threshold below includes any popup time reported so far.
        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            // Logs the running total each time a popup's time is absorbed here.
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 2 goes to the top-row centre at (0, 70), tweening for 0.2 s after a 0.1 s delay.
        if (time > 0.8f + cardsedelay && !tenof[2])
        {
            tenof[2] = true;
            CallGainProps obj = propsobj[2] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 3;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, 70, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0.1f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, 70, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0.1f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0.1f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[3] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 3 goes to (101, 70); from here on the tweens start without delay.
        if (time > 1.1f + cardsedelay && !tenof[3])
        {
            tenof[3] = true;
            CallGainProps obj = propsobj[3] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 4;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(101f, 70, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1), "islocal", true, "time", 0.2f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(101f, 70, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1), "islocal", true, "time", 0.2f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[4] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 4 ends the top row at (202, 70).
        if (time > 1.3f + cardsedelay && !tenof[4])
        {
            tenof[4] = true;
            CallGainProps obj = propsobj[4] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 5;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(202, 70f, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(202, 70, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[5] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 5 starts the bottom row at (-202, -36).
        if (time > 1.5f + cardsedelay && !tenof[5])
        {
            tenof[5] = true;
            CallGainProps obj = propsobj[5] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 6;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-202, -36, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-202, -36, 0), "axis", "z", "islocal", true, "time", 0.2f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.2f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[6] = false;
            }
        }


        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 6 goes to (-101, -36); from this slot on the tweens shorten to 0.15 s.
        if (time > 1.7f + cardsedelay && !tenof[6])
        {
            tenof[6] = true;
            CallGainProps obj = propsobj[6] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 7;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-101f, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1), "islocal", true, "time", 0.15f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(-101f, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[7] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 7 goes to the bottom-row centre at (0, -36), its threshold 0.15 s after slot 6.
        if (time > 1.85f + cardsedelay && !tenof[7])
        {
            tenof[7] = true;
            CallGainProps obj = propsobj[7] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 8;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[8] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 8 goes to (101, -36).
        if (time > 2f + cardsedelay && !tenof[8])
        {
            tenof[8] = true;
            CallGainProps obj = propsobj[8] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                PopGetRobotPanel.Instance.nextdelay = 9;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(101f, -36f, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1), "islocal", true, "time", 0.15f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(101f, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
                tenof[9] = false;
            }
        }

        if (robotdelaytime != 0)
        {
            cardsedelay += robotdelaytime;
            Debug.Log(cardsedelay);
            robotdelaytime = 0;
        }
        // Slot 9, the last, goes to (202, -36); no slot follows it, so neither branch releases
        // another.
        if (time > 2.15f + cardsedelay && !tenof[9])
        {
            tenof[9] = true;
            CallGainProps obj = propsobj[9] as CallGainProps;
            if (obj.card != null)
            {
                PopGetRobotPanel.Open();

                if (obj.itemid != 0)
                {
                    PopGetRobotPanel.Instance.ishave = true;
                    PopGetRobotPanel.Instance.state2num = obj.number;
                    if (DataSet.GetItem(obj.itemid).quality > 2)
                    {
                        obj.SEObj.SetActive(true);
                    }
                }
                // 10 lies outside 0..9, so closing this popup writes nothing back to this panel.
                PopGetRobotPanel.Instance.nextdelay = 10;
                PopGetRobotPanel.Instance.NewRobotInfo(obj.card, obj.cardStar);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(202, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
            }
            if (obj.card == null)
            {
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(202, -36, 0), "axis", "z", "islocal", true, "time", 0.15f, "delay", 0f));
                iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "islocal", true, "time", 0.15f, "delay", 0f));
                if (DataSet.GetItem(obj.itemid).quality > 2)
                {
                    obj.SEObj.SetActive(true);
                }
            }

            // The confirm button appears with slot 9, even while that slot's robot popup may still
            // be open.
            confirmbtn.gameObject.SetActive(true);
        }

    }
    

    /// <summary>
    /// Destroys every spawned tile, resets time and cardsedelay, writes the starting tenof pattern
    /// (slot 0 open, 1..9 blocked), then closes the panel.
    /// </summary>
    public void OnConfirm(GameObject go)
    {
        if (propsobj.Count != 0)
        {
            for (int i = 0; i < propsobj.Count; i++)
            {
                CallGainProps obj = propsobj[i] as CallGainProps;
                Destroy(obj.gameObject);
            }
            propsobj.Clear();
        }
        time = -2f;
        cardsedelay = 0f;
        tenof[0] = false;
        tenof[1] = true;
        tenof[2] = true;
        tenof[3] = true;
        tenof[4] = true;
        tenof[5] = true;
        tenof[6] = true;
        tenof[7] = true;
        tenof[8] = true;
        tenof[9] = true;
        Close();
    }
    public void LoadTenProps(GamePlayer.LotteryData[] dat)
    {

        // Reads dat[0] to dat[9], so dat needs at least ten entries; tiles are added to propsobj
        // in that order, which fixes their grid slots.
        for (int i=0;i<10;i++)
        {
            CallGainProps obj = NGUITools.AddChild(father, son).GetComponent<CallGainProps>();
            int id = 0;
            int item_id = 0;
            string icon = string.Empty;
            int number = 0;
            GameCard card = null;
            if (dat[i].cardId != 0)
            {   
                card = ObjectManager.Find<GameCard>(dat[i].cardId);
                icon = card.icon1();
                id = card.baseId;
                number = 1;
            }

            // An item replaces a card's icon and count when an entry has both, while card stays
            // set for the robot popup.
            if (dat[i].itemId != 0)
            {
                icon = DataSet.GetItem(dat[i].itemId).icon;
                item_id = dat[i].itemId;
                number = dat[i].itemNumber;
            }
            

            obj.transform.Find("PropsImage").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(icon);
            obj.transform.Find("PropsNum").GetComponent<UILabel>().text = string.Format("{0}", number);

            // Hidden below centre at zero scale until Update tweens it to its slot.
            obj.transform.localPosition = new Vector3(0, -180, 0);
            obj.transform.localScale = new Vector3(0, 0, 1);

            obj.cardid = id;
            obj.cardStar = dat[i].cardStar;
            obj.itemid = item_id;
            obj.number = number;
            obj.card = card;
            propsobj.Add(obj);
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }


    public static PopGetTenPanel Open(int fx_type)
    {
        // An existing panel is returned as it is, and the new fx_type is ignored.
        if (Instance != null) return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[9]).GetComponent<PopGetTenPanel>();
        // Start has not run yet on the new component, so this value is the one Start reads.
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
