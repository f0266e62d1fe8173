/*
 * Popup for choosing the equipment in one slot of a card. Open creates a single static instance
 * under the UIFactory object. CardPartEquipments then builds one Equipment child per candidate
 * item and shows the item already equipped. Clicking a child (Equipment.OnClick) or the equipped
 * button (OnEquiped) sets the shared fields id and have. OnEquip reads those fields to send an
 * equip or unequip message. OnEquipAck handles the server reply: it shows the stat changes, closes
 * the popup and refreshes the factory panels and marker sprites. CardPartEquipmentsForTips applies
 * the same filtering without building any UI, so updatamarks can use it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
public  class PopPanel : MonoBehaviour {

	public GameObject dragpanel;
    public GameObject equipm;
    public UIImageButton btnback;
    public UIImageButton btnequip;
    public UIButton equipedbtn;
    public UILabel eqname;
    public UILabel eqnum;
    public UILabel dropadr;
    public GameObject popdlg;
    public PopEquipCompoundPanel popcompound;
    public UILabel intr;
    /// <summary>
    /// Selection mode read by OnEquip. 1 means a bag item was clicked, 0 means the equipped item
    /// was shown, and -1 (the start value) means nothing was selected, so OnEquip does nothing.
    /// </summary>
    public int have = -1;
    /// <summary>
    /// Item in the slot when OnEquip ran. OnEquipAck later compares it with the slot's new item to
    /// report stat changes.
    /// </summary>
    public int last_equip_id;
    public List<Equipment> eqobj = new List<Equipment>();
    /// <summary>
    /// Selected item id; 0 means no item, which OnEquip sends as an unequip.
    /// </summary>
    public int id;
    /// <summary>
    /// Slot index given to Open. OnEquipAck and CardPartEquipments read it, while OnEquip reads the
    /// slot from UIFactory.Instance.equippanel.
    /// </summary>
    public int equipsolt;
    /// <summary>
    /// Card being edited, set by CardPartEquipments. EquipmentInfo refuses to show data while it is
    /// null.
    /// </summary>
    GameCard cd;
    /// <summary>
    /// Id of the item in the slot, kept only when CardPartEquipments received a nonzero equipedid.
    /// OnEquiped uses it to choose between the two cases.
    /// </summary>
    public int eqedID;
    public UIPanel introfpanel;

    public static PopPanel Instance;


	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnback.gameObject).onClick = OnBack;
        UIEventListener.Get(btnequip.gameObject).onClick = OnEquip;
        UIEventListener.Get(equipedbtn.gameObject).onClick = OnEquiped;
        btnequip.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnEquiped(GameObject go)
    {

        // With an item in the slot, the view switches to that item and sets id = 0, have = 0.
        // OnEquip then sends item 0, which clears the slot.
        if (eqedID != 0)
        {
            id = 0;
            have = 0;
            btnequip.gameObject.SetActive(true);
            btnequip.transform.Find("Label").GetComponent<UILabel>().text =DataSet.text("ui_eq_out") ;
            eqname.text = string.Format(DataSet.text("ui_name_eq_have_in_1"), DataSet.GetItem(eqedID).name);
            eqnum.text = string.Empty;
            intr.text = GamePlayer.GetItemDetailInfo(eqedID, cd);
            intr.GetComponent<UIWidget>().ResizeCollider();
            dropadr.text = string.Format(DataSet.text("ui_lv_eq_have_in_1"), DataSet.GetEquip(DataSet.GetItem(eqedID).arg1).level);


        }
        else
        {
            // An empty slot leaves have unchanged, so a following OnEquip behaves as the earlier
            // mode dictates, now with id 0.
            id = 0;
            btnequip.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_no_eq");//"无可替换装备";
        }
    }

    public void OnBack(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Picks the request from have and id. Equip or unequip messages go straight to the server
    /// behind the waiting UI. Replacing an existing item goes to PopReplacePanel instead.
    /// OnEquipAck completes the flow when the reply arrives.
    /// </summary>
    public void OnEquip(GameObject go)
    {
        // Recorded before any message is sent, so OnEquipAck can diff the old and new item.
        last_equip_id = UIFactory.Instance.equippanel.card.GetEquipID(UIFactory.Instance.equippanel.solt);
        if (have == 1)
        {
            if (id == 0)//替换为空时；
            {
                Engine.ShowWaitingUI();
                GamePlayer.Msg_c2s_Equip msg = new GamePlayer.Msg_c2s_Equip();
                msg.card = UIFactory.Instance.equippanel.card.GetID();
                msg.item = 0;
                msg.slot = UIFactory.Instance.equippanel.solt;
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_EquipCard, msg);
            }
            else
            {
                // If the slot already holds an item, the swap is handed to PopReplacePanel (old
                // id, new id) rather than sent directly.
                if (last_equip_id != 0)
                {

                    PopReplacePanel.Open(last_equip_id, id);
                }
                else
                {
                    Engine.ShowWaitingUI();
                    GamePlayer.Msg_c2s_Equip msg = new GamePlayer.Msg_c2s_Equip();
                    msg.card = UIFactory.Instance.equippanel.card.GetID();
                    msg.item = id;
                    msg.slot = UIFactory.Instance.equippanel.solt;
                    Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_EquipCard, msg);
                }
            }
        }
        else if (have == 0)
        {
            if (id == 0)
            {
                Engine.ShowWaitingUI();
                GamePlayer.Msg_c2s_Equip msg = new GamePlayer.Msg_c2s_Equip();
                msg.card = UIFactory.Instance.equippanel.card.GetID();
                msg.item = 0;
                msg.slot = UIFactory.Instance.equippanel.solt;
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_EquipCard, msg);

            }
            else
            {
                // have == 0 with a nonzero id sends nothing.
                return;
            }
        }
        else if (have == -1)
        {
            return;
        }


    }
    /// <summary>
    /// Comparer for sorting items by quality, highest first. For example, qualities 3 and 5 give 1,
    /// which puts a after b.
    /// </summary>
    public int sorttype(int a, int b)
    {
        if (DataSet.GetItem(a).quality < DataSet.GetItem(b).quality)
        {
            return 1;
        }
        else if (DataSet.GetItem(a).quality > DataSet.GetItem(b).quality)
        {
            return -1;
        }
        else if (DataSet.GetItem(a).quality == DataSet.GetItem(b).quality)
        {
            return 0;
        }
        return 0;
    }
    /// <summary>
    /// Comparer for ascending equip level, looked up through the item's arg1. For example, levels
    /// 10 and 20 give -1.
    /// </summary>
    public int sortlv(int a, int b)
    {
        if (DataSet.GetEquip(DataSet.GetItem(a).arg1).level < DataSet.GetEquip(DataSet.GetItem(b).arg1).level)
        {
            return -1;
        }
        else if (DataSet.GetEquip(DataSet.GetItem(a).arg1).level > DataSet.GetEquip(DataSet.GetItem(b).arg1).level)
        {
            return 1;
        }
        else if (DataSet.GetEquip(DataSet.GetItem(a).arg1).level == DataSet.GetEquip(DataSet.GetItem(b).arg1).level)
        {
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Returns the item ids that match this card's slot without building UI. str is a '|'-separated
    /// id list and the card's equipList is filtered in the same form. The result keeps the ids of
    /// str that also appear in equipList; for example equipList "1|2|3" and str "2|3|4" give [2,
    /// 3]. An empty equipList returns every id of str. int.Parse throws on any non-numeric segment.
    /// </summary>
    public static List<int> CardPartEquipmentsForTips(GameCard card,string str)
    {
        Debug.Log(str);
        List<int> eqlst = new List<int>();
        string x = card.BaseData().equipList;
        string[] arr_equip = null;
        if (!string.IsNullOrEmpty(x))
        {
            string reg = @"\|";
            arr_equip = Regex.Split(x, reg);
            for (int i = 0; i < arr_equip.Length; i++)
            {
                // Empty segments from leading, trailing or doubled separators are skipped.
                if (!string.IsNullOrEmpty(arr_equip[i]))
                {
                    int s = int.Parse(arr_equip[i]);
                    eqlst.Add(s);
                }
            }
        }
        List<int> existequip = new List<int>();
        string[] equips = null;
        if (!string.IsNullOrEmpty(str))
        {
            string reg =@"\|";
            equips = Regex.Split(str, reg);

            for (int i = 0; i < equips.Length; i++)
            {
                if (!string.IsNullOrEmpty(equips[i]))
                {
                    int s = int.Parse(equips[i]);
                    existequip.Add(s);
                }
            }

        }
        List<int> eq = new List<int>();
        // Both strings must be non-empty. If str is empty, eq stays empty, and a non-empty
        // equipList then yields no ids.
        if (arr_equip != null && equips != null)
        {
            int a = existequip.Count;
            int b = eqlst.Count;
            Debug.Log(a);
            Debug.Log(b);
            // An id is added once for every match in equipList, so an id repeated there appears
            // repeatedly in the result.
            for (int i = 0; i < a; i++)
            {
                for (int j = 0; j < b; j++)
                {
                    if (existequip[i] == eqlst[j])
                    {
                        int eq1 = existequip[i];
                        Debug.Log(eq1);
                        eq.Add(eq1);
                    }
                }
            }
        }
        List<int> eqp = new List<int>();
        // No ids in equipList means the card has no restriction, so every id of str is returned.
        if (eqlst.Count == 0)
        {
            eqp = existequip;
        }
        else
        {
            eqp = eq;
        }
        return eqp;
    }

    /// <summary>
    /// Rebuilds the item list for card and slot. Old Equipment children are destroyed first, and
    /// ids are filtered as in CardPartEquipmentsForTips. Each remaining id gets a sorted child with
    /// an icon and a level marker. The equipped-item area is then filled from equipedid, or cleared
    /// when it is 0.
    /// </summary>
    public void CardPartEquipments(GameCard card, string str, int equipedid)
    {
        // Destroys the children built by an earlier call before building the new list.
        for (int i = 0; i < eqobj.Count; i++)
        {
            GameObject.Destroy( eqobj[i].gameObject);
        }
        eqobj.Clear();
        // Stores the card for EquipmentInfo, OnEquiped and OnEquipAck.
        cd = card;
        Debug.Log(str);
        List<int> eqlst = new List<int>();
        string x = card.BaseData().equipList;
        Debug.Log(x);
        string[] arr_equip = null;
        if (!string.IsNullOrEmpty(x))
        {
            string reg = @"\|";
            arr_equip = Regex.Split(x, reg);
            for (int i = 0; i < arr_equip.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr_equip[i]))
                {
                    int s = int.Parse(arr_equip[i]);
                    eqlst.Add(s);
                }
            }
        }
        List<int> existequip = new List<int>();
        string[] equips = null;
        if (!string.IsNullOrEmpty(str))
        {
            string reg = @"\|";
            equips = Regex.Split(str, reg);

            for (int i = 0; i < equips.Length; i++)
            {
                if (!string.IsNullOrEmpty(equips[i]))
                {
                    int s = int.Parse(equips[i]);
                    existequip.Add(s);
                }
            }

        }
        List<int> eq = new List<int>();
        if (arr_equip != null && equips != null)
        {
            int a = existequip.Count;
            int b = eqlst.Count;
            Debug.Log(a);
            Debug.Log(b);
            for (int i = 0; i < a; i++)
            {
                for (int j = 0; j < b; j++)
                {
                    if (existequip[i] == eqlst[j])
                    {
                        int eq1=existequip[i];
                        Debug.Log(eq1);
                        eq.Add(eq1);
                    }
                }
            }
        }
        List<int> eqp = new List<int>();
        if (eqlst.Count == 0)
        {
            eqp= existequip;
        }
        else
        {
            eqp = eq;
        }
        int cv = eqp.Count;
        // The later Sort by level sets the final order, ascending equip level.
        eqp.Sort(sorttype);
        eqp.Sort(sortlv);
        for (int i = 0; i < cv; i++)
        {
            Equipment e = NGUITools.AddChild(dragpanel, equipm).GetComponent<Equipment>();
            // Items sit 90 units apart starting at -90: i = 0 gives -90, i = 1 gives 0, i = 2
            // gives 90.
            e.transform.localPosition = new Vector3(-90 + 90 * i, 0, 0);
            e.equipmentimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(eqp [ i]).icon);
            e.index = eqp [ i];
            e.beyondlv.gameObject.SetActive(true);
            // The level marker stays visible only while the card's level is below the item's
            // required equip level.
            if (card.level() >= DataSet.GetEquip(DataSet.GetItem(eqp [ i]).arg1).level)
            {
                e.beyondlv.gameObject.SetActive(false);
            }
            eqobj.Add(e);
        }
        if (cd.GetEquipID(equipsolt) != 0)
        {
            btnequip.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_eq_out"); //"卸载装备";
        }

        if (equipedid != 0)
        {
            eqedID = equipedid;
            eqname.text = string.Format(DataSet.text("ui_name_eq_have_in_1"),DataSet.GetItem(equipedid).name);
            eqnum.text = string.Empty;
            equipedbtn.transform.Find("Background").GetComponent<UITexture>().mainTexture =ResourceManager.LoadIcon( DataSet.GetItem(equipedid).icon);
            intr.text = GamePlayer.GetItemDetailInfo(equipedid,cd);
            intr.GetComponent<UIWidget>().ResizeCollider();
            dropadr.text = string.Format(DataSet.text("ui_lv_eq_have_in_1"), DataSet.GetEquip(DataSet.GetItem(equipedid).arg1).level);
        }
        else
        {
            btnequip.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_no_eq");//无可替换装备";
            equipedbtn.transform.Find("Background").GetComponent<UITexture>().mainTexture = null;
            eqname.text = string.Empty;
            eqnum.text = string.Empty;
        }
    }

    /// <summary>
    /// Fills the detail labels for id against cd. It needs a prior CardPartEquipments call (for cd)
    /// and a selected id whose item has a nonzero arg1; otherwise it opens an error dialog and
    /// returns.
    /// </summary>
    public void EquipmentInfo()
    {
        Debug.Log("数据显示");
        if (cd == null || id == 0 || DataSet.GetItem(id).arg1 == 0)
            {
                UIDialog.Open("数据异常", null, null);
                return;
            }
            
        intr.text =GamePlayer.GetItemDetailInfo(id,cd);
        intr.GetComponent<UIWidget>().ResizeCollider();
        eqname.text =string.Format( DataSet.text("ui_name_1"), DataSet.GetItem(id).name);
        eqnum.text = string.Format(DataSet.text("ui_have_num_1"), GamePlayer.LocalPlayer.Package.ItemNumber(id));
        // The level line uses a different text key when the card is below the required level.
        if (cd.level() >= DataSet.GetEquip(DataSet.GetItem(id).arg1).level)
        {
            dropadr.text = string.Format(DataSet.text("ui_lv_eq_have_in_1"),  DataSet.GetEquip(DataSet.GetItem(id).arg1).level);
        }
        else
        {
            dropadr.text = string.Format(DataSet.text("ui_lv_eq_have_in_1_h"), DataSet.GetEquip(DataSet.GetItem(id).arg1).level);
        }
    }

    /// <summary>
    /// Adds a plus sign to positive values: 5 gives "+5", -3 gives "-3", and 0 gives "0".
    /// </summary>
    private string valueSined(int v)
    {
        if (v > 0)
    	{
    	    return "+" + v;
    	}
        return v.ToString();
    }

    /// <summary>
    /// Lists the stat changes from swapping lastEquipId for nowEquipId. An id of 0 counts as no
    /// item, so all its bonuses are 0. For example, atkPlus going from 10 to 25 reports "+15", and
    /// unequipping a 10 atkPlus item reports "-10". Stats whose change is 0 are not reported.
    /// </summary>
    private void UpdateAttrubutes(int lastEquipId, int nowEquipId)
    {
        Debug.Log("lastEquipId " + lastEquipId + "nowEquipId " + nowEquipId);
        config_equip lastEquip = (lastEquipId != 0) ? DataSet.GetEquip(DataSet.GetItem(lastEquipId).arg1) : null;
        config_equip nowEquip = (nowEquipId != 0) ? DataSet.GetEquip(DataSet.GetItem(nowEquipId).arg1) : null;

        int maxhpDelta = ((nowEquip != null) ? nowEquip.maxhpPlus : 0)  - ((lastEquip != null) ? lastEquip.maxhpPlus : 0);
        int atkDelta = ((nowEquip != null) ? nowEquip.atkPlus : 0)  - ((lastEquip != null) ? lastEquip.atkPlus : 0);
        int enDelta = ((nowEquip != null) ? nowEquip.enPlus : 0)  - ((lastEquip != null) ? lastEquip.enPlus : 0);
        int hitDelta = ((nowEquip != null) ? nowEquip.hitPlus : 0)  - ((lastEquip != null) ? lastEquip.hitPlus : 0);
        int evaDelta = ((nowEquip != null) ? nowEquip.evaPlus : 0)  - ((lastEquip != null) ? lastEquip.evaPlus : 0);
        int criticalDelta = ((nowEquip != null) ? nowEquip.criticalPlus : 0)  - ((lastEquip != null) ? lastEquip.criticalPlus : 0);
        int pdefDelta = ((nowEquip != null) ? nowEquip.pdefPlus : 0)  - ((lastEquip != null) ? lastEquip.pdefPlus : 0);
        int mdefDelta = ((nowEquip != null) ? nowEquip.mdefPlus : 0)  - ((lastEquip != null) ? lastEquip.mdefPlus : 0);
        if (maxhpDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_max_hp_1"), valueSined(maxhpDelta)));
        }

        if (atkDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_atk_1"), valueSined(atkDelta)));
        }

        if (enDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_nl_1"), valueSined(enDelta)));
        }

        if (hitDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_mz_1"), valueSined(hitDelta)));
        }

        if (evaDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_sb_1"), valueSined(evaDelta)));
        }

        if (criticalDelta != 0)
        {
           UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_bj_1"), valueSined(criticalDelta)));
        }

        if (pdefDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_wf_1"), valueSined(pdefDelta)));
        }

        if (mdefDelta != 0)
        {
            UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_ff_1"), valueSined(mdefDelta)));
        }
    }

    /// <summary>
    /// Server reply to the equip message. An empty result means success; any other result is turned
    /// into an error dialog.
    /// </summary>
    public void OnEquipAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_EquipAck msg_s2c = msg.BodyToObject<GamePlayer.Msg_s2c_EquipAck>();
        if (string.IsNullOrEmpty(msg_s2c.result))
        {
            // Runs before Close. It reads the slot's item as held by cd when the reply arrives.
            UpdateAttrubutes(last_equip_id, cd.GetEquipID(equipsolt));
            // Close nulls Instance, but Unity destroys the object at the end of the frame, so the
            // remaining calls still run and use cd.
            Close();
            UIFactory.Instance.equippanel.CardInfo(cd);
            UIFactory.Instance.CardInfo(cd);
            UIFactory.Instance.FrushRobots();
            UIFactory.Instance.equippanel.UpdataMark();
            updatamarks(cd);
            if (PopReplacePanel.Instance != null)
            {
                PopReplacePanel.Close();
            }
            
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(msg_s2c.result), null, null);
        }


    }
    /// <summary>
    /// Clears the static reference only if it points to this object, so destroying an older
    /// instance does not drop a newer one.
    /// </summary>
    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
    /// <summary>
    /// Keeps at most one popup: any existing one is destroyed before the prefab is created under
    /// the UIFactory object. The slot is set straight away, before Start runs.
    /// </summary>
    public static PopPanel Open(int slt)
    {
        if (Instance != null)
        {
            Close();
        }
        GameObject uiFactoryObj = GameObject.Find("UIFactory");
        GameObject objPrefab = (GameObject)Resources.Load("PopPanel");
        Instance = NGUITools.AddChild(uiFactoryObj, objPrefab).GetComponent<PopPanel>();
        Instance.equipsolt = slt;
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

    
    /// <summary>
    /// Refreshes the card's marker sprites. Index 1 is always hidden here. Index 2 is shown when a
    /// star upgrade is affordable (below 5 stars and enough of the card's item in the package) or
    /// the card can advance. Index 3 is shown when any of slots 0–3 has a candidate item the card
    /// can wear with a higher level than the one equipped.
    /// </summary>
    public void updatamarks(GameCard c)
    {
        
        UIFactory.Instance.spritemark[1].SetActive(false);
        UIFactory.Instance.spritemark[2].SetActive(false);
        UIFactory.Instance.spritemark[3].SetActive(false);

        if ((c.star() < 5 && GamePlayer.LocalPlayer.Package.ItemNumber(c.GetCardSS()) >=c.GetAddStarItemCount()) || c.CanAdvance())
        {

            UIFactory.Instance.spritemark[2].SetActive(true);
                 
        }
        
        bool flag = false;
        // An empty slot counts as level 0, so any wearable candidate for it raises the mark.
        int lv0 = c.GetEquipID(0) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(0)).arg1).level;
        int lv1 = c.GetEquipID(1) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(1)).arg1).level;
        int lv2 = c.GetEquipID(2) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(2)).arg1).level;
        int lv3 = c.GetEquipID(3) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(3)).arg1).level;
        int[] equiplvs = {lv0,lv1,lv2,lv3};

        for (int i = 0; i < 4; i++)
        {
            string str = RobotEquipPanel.EquipStr(i);
            List<int> eqp = PopPanel.CardPartEquipmentsForTips(c, str);
            int count = eqp.Count;
            for (int j = 0; j < count; j++)
            {
                // Example: card level 20, slot equipped at level 10, candidate level 15. The
                // condition holds because 15 <= 20 and 15 > 10.
                if (DataSet.GetEquip(DataSet.GetItem(eqp[j]).arg1).level <= c.level() && DataSet.GetEquip(DataSet.GetItem(eqp[j]).arg1).level > equiplvs[i])
                {
                    flag = true;
                }
            }
        }
        if (flag)
        {
            
            UIFactory.Instance.spritemark[3].SetActive(true);
            
        }
    }
}
