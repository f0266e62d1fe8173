/*
 * Drives the gem screen for the local player's cards: it lists every card as a CallRobot entry,
 * shows the equipment icons, pilot icon and fc number of the card in the card field, and five gem
 * holes for the selected piece of equipment. Start wires the buttons, takes the first card, builds
 * the list and refreshes the view. OnOpenHole fills the holes from the equipment's slot values and
 * the card's stored diamonds. When the server replies to a lock request, OnLockDiamondAck shows a
 * result dialog and refreshes the view. Open and Close keep a single panel in the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDiamondSystemPanel : MonoBehaviour
{
    #region 成员变量
    public GameObject father;
    public GameObject son;
    public UIButton[] equipselt;
    public UITexture[] equipmenticon;
    public UITexture piloticon;
    public BitmapFont fc;
    public UIImageButton diamshopbtn;
    public UIImageButton equipbreakupbtn;
    public UIImageButton backbtn;
    public EquipHoleInfo[] holeinfo;
    public UIImageButton helpbtn;
    public PopRolePanel rulepanel;
    /// <summary>
    /// Tracks the list entries created by CreateRobotList so that a rebuild can destroy them first.
    /// </summary>
    private List<CallRobot> crobj = new List<CallRobot>();
    public GameCard card;
    /// <summary>
    /// Index 0 to 3 of the last equipment button clicked; it starts at 0, so the first refresh
    /// shows the first equipment's holes.
    /// </summary>
    private int eqposclick_save;
    #endregion
    #region 系统函数
    public static UIDiamondSystemPanel Instance;
    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(diamshopbtn.gameObject).onClick = OnDiamShop;
        UIEventListener.Get(equipbreakupbtn.gameObject).onClick = OnEquipBreakUp;
        UIEventListener.Get(equipselt[0].gameObject).onClick = OnOpenHole;
        UIEventListener.Get(equipselt[1].gameObject).onClick = OnOpenHole;
        UIEventListener.Get(equipselt[2].gameObject).onClick = OnOpenHole;
        UIEventListener.Get(equipselt[3].gameObject).onClick = OnOpenHole;
        UIEventListener.Get(helpbtn.gameObject).onClick = OnHelp;
        // The card field must be set before DiamondSystemInfo runs, because that method reads its
        // equipment and icons.
        card = GamePlayer.LocalPlayer.Package.cards[0];//第一个list就是主视角的卡片
        CreateRobotList();
        DiamondSystemInfo();
    }

    void Update()
    {
    }
    #endregion
    #region 主方法
    /// <summary>
    /// 帮助
    /// </summary>
    /// <param name="go"></param>
    private void OnHelp(GameObject go)
    {
        rulepanel.gameObject.SetActive(true);
        rulepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_weapon_factory;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="go"></param>
    public void OnBack(GameObject go)
    {
        UIDiamondSystemPanel.Close();
        MainTable.Open();
    }

    /// <summary>
    /// 钻石商城
    /// </summary>
    /// <param name="go"></param>
    public void OnDiamShop(GameObject go)
    {
        DiamondShopPanel.Open();
    }

    /// <summary>
    /// 装备拆解
    /// </summary>
    /// <param name="go"></param>
    public void OnEquipBreakUp(GameObject go)
    {
        EquipBroken.Open();
    }

    /// <summary>
    /// 选中第一个装备并显示其孔位
    /// </summary>
    public void OnseltEquipOneShow()
    {
        equipselt[0].GetComponent<UIToggle>().value = true;
        // Both the current value and startsChecked are set, so the toggle shows as selected now
        // and also when it is initialized.
        equipselt[0].GetComponent<UIToggle>().startsChecked = true;
        OnOpenHole(equipselt[0].gameObject);
    }

    /// <summary>
    /// 装备孔位的打开
    /// </summary>
    /// <param name="go"></param>
    public void OnOpenHole(GameObject go)
    {
        // All five holes are cleared and disabled first, so a slot value of 0, empty equipment or
        // an unmatched object leaves them blank.
        for (int j = 0; j < 5; j++)
        {
            holeinfo[j].HoleInfomation(null, 0, 0, 0, 0);
            holeinfo[j].gameObject.GetComponent<UIImageButton>().isEnabled = false;
        }

        for (int i = 0; i < 4; i++)
        {
            if (go == equipselt[i].gameObject)
            {
                eqposclick_save = i;
                // An equipment ID of 0 means that position is empty, so no holes are shown for it.
                if (card.GetEquipID(i) != 0)
                {
                    int slot1 = card.GetEquip(i).slot1;
                    int stonepos1 = card.slots[i].diamonds[0];
                    // Hole k is enabled only when the equipment's slotk+1 value is nonzero; it
                    // receives the card, the equipment index, the hole index, that slot value and
                    // the diamond stored in the card's slot.
                    if (slot1 != 0)
                    {
                        holeinfo[0].gameObject.GetComponent<UIImageButton>().isEnabled = true;
                        holeinfo[0].HoleInfomation(card, i, 0, slot1, stonepos1);
                    }
                    int slot2 = card.GetEquip(i).slot2;
                    int stonepos2 = card.slots[i].diamonds[1];
                    if (slot2 != 0)
                    {
                        holeinfo[1].gameObject.GetComponent<UIImageButton>().isEnabled = true;
                        holeinfo[1].HoleInfomation(card, i, 1, slot2, stonepos2);
                    }
                    int slot3 = card.GetEquip(i).slot3;
                    int stonepos3 = card.slots[i].diamonds[2];
                    if (slot3 != 0)
                    {
                        holeinfo[2].gameObject.GetComponent<UIImageButton>().isEnabled = true;
                        holeinfo[2].HoleInfomation(card, i, 2, slot3, stonepos3);
                    }
                    int slot4 = card.GetEquip(i).slot4;
                    int stonepos4 = card.slots[i].diamonds[3];
                    if (slot4 != 0)
                    {
                        holeinfo[3].gameObject.GetComponent<UIImageButton>().isEnabled = true;
                        holeinfo[3].HoleInfomation(card, i, 3, slot4, stonepos4);
                    }
                    int slot5 = card.GetEquip(i).slot5;
                    int stonepos5 = card.slots[i].diamonds[4];
                    if (slot5 != 0)
                    {
                        holeinfo[4].gameObject.GetComponent<UIImageButton>().isEnabled = true;
                        holeinfo[4].HoleInfomation(card, i, 4, slot5, stonepos5);
                    }
                }
            }
        }
    }
    #endregion
    #region 子方法
    private void Destroycsiobj()
    {
        if (crobj.Count != 0)
        {
            for (int i = 0; i < crobj.Count; i++)
            {
                CallRobot com = crobj[i];
                Destroy(com.gameObject);
            }
            crobj.Clear();
        }
    }
    public void CreateRobotList()
    {
        // Old entries are removed first, so calling this again does not add duplicate entries.
        Destroycsiobj();
        List<GameCard> ClL = GamePlayer.LocalPlayer.Package.cards;
        int Count = ClL.Count;
        for (int i = 0; i < Count; i++)
        {
            // This local variable hides the card field, which stays set to the first card.
            GameCard card = ClL[i];
            CallRobot com = NGUITools.AddChild(father, son).GetComponent<CallRobot>();//生成卡片
            // Entries are stacked 130 units apart from the top: y = 130, 0, -130 for the first
            // three cards.
            com.transform.localPosition = new Vector3(0, 130 - i * 130, 0);//卡片排序
            com.RobotInfo(card);
            crobj.Add(com);
            if (i == 0)
            {
                com.OnClick();//模拟点击了第一个主视角卡片
                com.GetComponent<UIToggle>().value = true;
                com.GetComponent<UIToggle>().startsChecked = true;
            }
        }
    }

    public void DiamondSystemInfo()
    {
        // An empty equipment position (ID 0) gets no texture; otherwise the item's icon is loaded
        // from DataSet.
        equipmenticon[0].mainTexture = card.GetEquipID(0) == 0 ? null : ResourceManager.LoadIcon(DataSet.GetItem(card.GetEquipID(0)).icon);
        equipmenticon[1].mainTexture = card.GetEquipID(1) == 0 ? null : ResourceManager.LoadIcon(DataSet.GetItem(card.GetEquipID(1)).icon);
        equipmenticon[2].mainTexture = card.GetEquipID(2) == 0 ? null : ResourceManager.LoadIcon(DataSet.GetItem(card.GetEquipID(2)).icon);
        equipmenticon[3].mainTexture = card.GetEquipID(3) == 0 ? null : ResourceManager.LoadIcon(DataSet.GetItem(card.GetEquipID(3)).icon);

        piloticon.mainTexture = ResourceManager.LoadIcon(card.icon2()); 
        fc.number = card.fc();
        for (int i = 0; i < 5; i++)
        {
            holeinfo[i].HoleInfomation(null, 0, 0, 0, 0);
            holeinfo[i].gameObject.GetComponent<UIImageButton>().isEnabled = false;
        }
        // The holes are redrawn for the last selected equipment, so after a gem change the same
        // equipment stays shown.
        OnOpenHole(equipselt[eqposclick_save].gameObject);
    }

    public void OnLockDiamondAck(Msg msg)
    {
        // The waiting indicator is hidden before the result is parsed, whatever the outcome.
        Engine.HideWaitingUI();
        GameCard.Msg_s2c_LockDiamondAck res = msg.BodyToObject<GameCard.Msg_s2c_LockDiamondAck>();
        // An empty error string means success; on success, the view is redrawn from the card's
        // updated data.
        if (string.IsNullOrEmpty(res.error))
        {
            // PopDiamBag.ItemID chooses the message: 0 shows the take-out text, and any other
            // value shows the take-in text.
            if (PopDiamBag.ItemID == 0)
            {
                UIDialog.Open(DataSet.text("ui_take_out_success"));
            }
            else
            {
                UIDialog.Open(DataSet.text("ui_take_in_success"));
            }
            PopDiamBag.Close();
            DiamondSystemInfo();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(res.error));
        }
        // The bag popup is closed on both success and error.
        PopDiamBag.Close();
    }
    #endregion
    public static UIDiamondSystemPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }

        // The prefab "UIDiamondSystemPanel" is loaded from Resources and added under the UIManager
        // root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIDiamondSystemPanel") as GameObject).GetComponent<UIDiamondSystemPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }

        Destroy(Instance.gameObject);
        // Clearing Instance lets the next Open create a new panel.
        Instance = null;
    }
}
