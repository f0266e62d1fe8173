/*
 * Shows the detail popup for a storage item and carries out its actions. PropsInfo records the
 * item id, both here and in UILaboratory.Instance.propsid, and sets up the use and sell buttons
 * and up to three drop levels. OnUse branches on that shared propsid to open the factory, to open
 * one box or ten, or to send a plain use request. OnSale either sells one item directly or hands
 * off to the laboratory's quantity panel. Each request shows the waiting UI before or after it
 * sends.
 */
using UnityEngine;

public class PopStoragePanel : MonoBehaviour
{
    public UITexture propsimage;
    public UILabel propsname;
    public UILabel propsnum;
    public GameObject intrpanel;
    public UILabel propsdescription;
    public UILabel sellprice;
    public UISprite sellpriceicon;
    public UILabel[] dropposition;
    public UIImageButton[] btnjump;
    public UIImageButton btnuse;
    public UIImageButton btnsale;
    public GameObject sometimehide;
    public GameObject[] jumpline;
    public int sltclassfiy;
    /// <summary>
    /// Static flag set to true just before any box-use request is sent.
    /// </summary>
    public static bool box_unlock=false;

    /// <summary>
    /// Id shown by PropsInfo; OnSale reads counts with it, while the messages it sends use
    /// UILaboratory.Instance.propsid, which PropsInfo sets to the same value.
    /// </summary>
    private int itemid;
    private int[] chapter = new int[3];
    private int[] dify = new int[3];
    private int[] gateid = new int[3];

    void Start()
    {
        UIEventListener.Get(btnjump[0].gameObject).onClick = OnJump1;
        UIEventListener.Get(btnjump[1].gameObject).onClick = OnJump2;
        UIEventListener.Get(btnjump[2].gameObject).onClick = OnJump3;
        UIEventListener.Get(btnuse.gameObject).onClick = OnUse;
        UIEventListener.Get(btnsale.gameObject).onClick = OnSale;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Stops at the first slot with level id 0, leaving later buttons as they were; otherwise
    /// enables a button only when the 1-based level's score is nonzero, so level 3 reads score[2].
    /// </summary>
    public void JumpBtnState()
    {
        for (int i = 0; i < 3; i++)
        {
            if (0==gateid[i])
            {
                return;
            }
            else
            {
                if (0 != GamePlayer.LocalPlayer.score[gateid[i]-1])
                {
                    btnjump[i].isEnabled = true;
                }
                else
                {
                    btnjump[i].isEnabled = false;
                }
            }
        }
    }

    void OnSweep1(string name)
    {
        // Gives the sweep handler the pressed button name and a "chapter|level|difficulty" string,
        // for example "1|4|0".
        string uistring1 = chapter[0] + "|" + gateid[0] + "|" + dify[0];
        ItemSweepSingle.Instance.OnSweep(name,uistring1);
    }

    void OnSweep2(string name)
    {
        string uistring1 = chapter[1] + "|"+gateid[1] +"|"+dify[1];
        ItemSweepSingle.Instance.OnSweep(name,uistring1);
    }

    void OnSweep3(string name)
    {
        string uistring1 = chapter[2] + "|" + gateid[2] + "|" + dify[2];
        ItemSweepSingle.Instance.OnSweep(name, uistring1);
    }

    /// <summary>
    /// A dialog opens only for difficulty 0 (ten-sweep option) or 1 (three-sweep option).
    /// </summary>
    public void OnJump1(GameObject go)
    {
        if(dify[0]==0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep1);
        }
        else if (dify[0] == 1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep1);
        }
    }

    public void OnJump2(GameObject go)
    {
        if(dify[1]==0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep2);
        }
        else if(dify[1]==1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep2);
        }
    }

    public void OnJump3(GameObject go)
    {
        if (dify[2] == 0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep3);
        }
        else if (dify[2] == 1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep3);
        }
    }

    public void OnUse(GameObject go)
    {
        // The branch depends on the id PropsInfo stored in UILaboratory, not on the clicked
        // button.
        if (UILaboratory.Instance.propsid == 42 || UILaboratory.Instance.propsid == 43 || UILaboratory.Instance.propsid == 44)
        {
            //3个钥匙是去往商店
            UILaboratory.Close();
            UIFactory.Open();
        }
        else
        {
            if (UILaboratory.Instance.propsid == 52)
            {
                // Marks the laboratory as handling a box before the count check, so the flag is
                // set whether the dialog opens or the request goes out at once.
                UILaboratory.isbox = true;
                Commom.Debug(GamePlayer.LocalPlayer.Package.items[51]);
                // At 10 or more in package slot 51, the player chooses between opening one and ten
                // in OnUnLockBox; below that, a single-use request with count 1 is sent.
                if (GamePlayer.LocalPlayer.Package.items[51] >= 10)
                {
                    UIDialog.Open(
                            DataSet.text("UnLock_Box"),
                            new string[] { DataSet.text("UnLock_Ten"), DataSet.text("UnLock_one") },
                            OnUnLockBox);
                    return;
                }
                box_unlock = true;
                Engine.ShowWaitingUI();
                GamePlayer.Msg_c2s_UseItem msg = new GamePlayer.Msg_c2s_UseItem();
                msg.itemId = UILaboratory.Instance.propsid;
				msg.count = 1; 
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                            17,
                                            msg);
                return;
            }
            // Every other item sends message 17 with only the item id; count is not assigned here.
            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_UseItem msg2 = new GamePlayer.Msg_c2s_UseItem();
            msg2.itemId = UILaboratory.Instance.propsid;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                        17,
                                        msg2);
        }
    }

    //打开箱子开启一个或者十个
    public void OnUnLockBox(string name)
    {
        // Matches the pressed button against the localized texts; a name matching neither sends
        // nothing.
        if (name == DataSet.text("UnLock_one"))
        {
            box_unlock = true;
            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_UseItem msg = new GamePlayer.Msg_c2s_UseItem();
            msg.itemId = UILaboratory.Instance.propsid;
            msg.count = 1; 
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                        17,
                                        msg);
        }
        if (name == DataSet.text("UnLock_Ten"))
        {
            box_unlock = true;
            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_UseItem msg = new GamePlayer.Msg_c2s_UseItem();
            msg.itemId = UILaboratory.Instance.propsid;
            // Same request as the single open, but with count 10.
            msg.count = 10;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                        17,
                                        msg);
        }
    }

    public void OnSale(GameObject go)
    {
        Debug.Log(GamePlayer.LocalPlayer.Package.ItemNumber(itemid));

        // At 10 or more owned, the quantity panel takes over the sale; below 10, exactly one item
        // is sold with message 15.
        if(GamePlayer.LocalPlayer.Package.ItemNumber(itemid)>=10)
        {
            UILaboratory.Instance.numsetpanel.ItemInfo(itemid);
            UILaboratory.Instance.numsetpanel.gameObject.SetActive(true);
        }
        else
        {
            GamePlayer.Msg_c2s_SellItem msg = new GamePlayer.Msg_c2s_SellItem();
            msg.itemId = UILaboratory.Instance.propsid;
            msg.count = 1;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                        15,
                                        msg);
            // The waiting UI is shown after the send, which is the reverse of the order used in
            // OnUse.
            Engine.ShowWaitingUI();
        }
    }

    public void PropsInfo(int id, int type)
    {
        // canSell 0 hides both the sell button and its price icon; any other value shows them.
        if(DataSet.GetItem(id).canSell==0)
        {
            btnsale.gameObject.SetActive(false);
            sellpriceicon.gameObject.SetActive(false);
        }
        else
        {
            btnsale.gameObject.SetActive(true);
            sellpriceicon.gameObject.SetActive(true);
        }
        // Stores the id where OnUse, OnUnLockBox, OnSale and SaleNumSetPanel read it, so this must
        // run before any of those buttons are used.
        UILaboratory.Instance.propsid = id;
        itemid = id;
        // The use button is re-shown on each call, then hidden again when canUse is 0.
        btnuse.gameObject.SetActive(true);
        if (DataSet.GetItem(id).canUse == 0)
        {
            btnuse.gameObject.SetActive(false);
        }

        propsimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id).icon);
        propsname.text = DataSet.GetItem(id).name;
        propsnum.text = string.Format(DataSet.text("ui_c1"), GamePlayer.LocalPlayer.Package.ItemNumber(id));
        propsdescription.text = GamePlayer.GetItemDetailInfo(id, null);
        propsdescription.GetComponent<UIWidget>().ResizeCollider();
        sellprice.text = DataSet.GetItem(id).price.ToString();
        // Rows are hidden first and re-shown only for the item's nonzero level fields.
        jumpline[0].SetActive(false);
        jumpline[1].SetActive(false);
        jumpline[2].SetActive(false);
        if (DataSet.GetItem(id).level1 != 0)
        {
            jumpline[0].SetActive(true);
            chapter[0]=DataSet.GetLevel(DataSet.GetItem(id).level1).chapter;
            dify[0]= DataSet.GetLevel(DataSet.GetItem(id).level1).difficulty;
            gateid[0]= DataSet.GetItem(id).level1;
            config_level level1=DataSet.GetLevel(DataSet.GetItem(id).level1);
            // The row text comes from "ui_z_h_3" with chapter, section, and "ui_pt" for difficulty
            // 0 or "ui_jy" otherwise.
            dropposition[0].text = string.Format(DataSet.text("ui_z_h_3"), level1.chapter, level1.section,(level1.difficulty==0)?DataSet.text("ui_pt"):DataSet.text("ui_jy"));
        }
        if (DataSet.GetItem(id).level2 != 0)
        {
            jumpline[1].SetActive(true);
            chapter[1] = DataSet.GetLevel(DataSet.GetItem(id).level2).chapter;
            dify[1] = DataSet.GetLevel(DataSet.GetItem(id).level2).difficulty;
            gateid[1] = DataSet.GetItem(id).level2;
            config_level level2 = DataSet.GetLevel(DataSet.GetItem(id).level2);
            dropposition[1].text = string.Format(DataSet.text("ui_z_h_3"), level2.chapter, level2.section, (level2.difficulty == 0) ? DataSet.text("ui_pt") : DataSet.text("ui_jy"));
        }
        if (DataSet.GetItem(id).level3 != 0)
        {
            jumpline[2].SetActive(true);
            dropposition[2].text = string.Format("{0}", DataSet.GetLevel(DataSet.GetItem(id).level3).name);
            chapter[2] = DataSet.GetLevel(DataSet.GetItem(id).level3).chapter;
            dify[2] = DataSet.GetLevel(DataSet.GetItem(id).level3).difficulty;
            gateid[2] = DataSet.GetItem(id).level3;
            config_level level3 = DataSet.GetLevel(DataSet.GetItem(id).level3);
            dropposition[2].text = string.Format(DataSet.text("ui_z_h_3"), level3.chapter, level3.section, (level3.difficulty == 0) ? DataSet.text("ui_pt") : DataSet.text("ui_jy"));
        }
        // Must follow the slot setup, since it reads gateid.
        JumpBtnState();
    }
}
