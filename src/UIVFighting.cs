/*
 * Drives a battle screen with four battles of 15 gates each. Start loads or resets the saved
 * MapInfo record for batl, shows that battle's art and gate states, and clears team slots that can
 * no longer be used. Gate clicks and claim-all send reward requests, and OnGetDefRewardAck handles
 * the answers according to the oneget and getallclick flags. OnFight sends an enter request.
 * OnEnterDefenseAck then closes the panel, keeps the returned map and loads the scene, and
 * OnLoadSceneFinish deserializes the map. Open hands back the existing static Instance instead of
 * building a second panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIVFighting : MonoBehaviour
{
    public UISprite dif;
    public UILabel battlename;
    public GameObject[] difinfo;
    public UIButton[] difgate;
    public UIImageButton vrank;
    public UIImageButton backbtn;
    public UIImageButton setgroup6;	
    public UIImageButton vshop;
    public UIImageButton fightbtn;
    public UIImageButton vfightrolebtn;
    public ShopPanel vshoppanel;
    public UIImageButton getall;
    public TeamGroup6 teamgroup6;
    public PopVRankPanel popvrankpanel;
    public PopVFightRewardPanel popvfightrewardpanel;
    public PopRolePanel rolepanel;
    /// <summary>
    /// Start replaces this with MapInfo.Info.cards itself, so both names refer to one array, and
    /// OnSetGroup6 passes that array on.
    /// </summary>
    private long[] leavecard = new long[6];
    private bool getallclick;
    /// <summary>
    /// Card names kept slot by slot in step with MapInfo.Info.cards; an empty string marks an empty
    /// or cleared slot.
    /// </summary>
    private string[] str = new string[6] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// Kept so the ack loads the static map of the defense that was actually requested, whatever
    /// batl holds by then.
    /// </summary>
    private int last_request_defense_id;
    private string mapData;

    void Start()
    {
        // All 60 gates (four battles times 15, the same layout BattlesRefresh indexes) share one
        // handler, and OnOperatorbtn finds the clicked gate by searching the array.
        for (int i = 0; i < 60; i++)
        {
            UIEventListener.Get(difgate[i].gameObject).onClick = OnOperatorbtn;
        }

        UIEventListener.Get(vrank.gameObject).onClick = OnVRank;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(setgroup6.gameObject).onClick = OnSetGroup6;
        UIEventListener.Get(vshop.gameObject).onClick = OnVShop;
        UIEventListener.Get(fightbtn.gameObject).onClick = OnFight;
        UIEventListener.Get(vfightrolebtn.gameObject).onClick = OnRole;
        UIEventListener.Get(getall.gameObject).onClick = OnGetAll;
        // A nonzero def_id_today makes Start read the saved record from file before deciding
        // whether to keep it.
        if (GamePlayer.LocalPlayer.def_id_today != 0)
        {
            MapInfo.LoadFromFile();
        }
        // If the saved battle differs from a chosen batl, the saved team and progress are
        // discarded and replaced with a fresh record for batl. With batl 0 the saved one is kept.
        if (MapInfo.Info == null || (batl != 0 && MapInfo.Info.defense != batl))
        {
            MapInfo.Info = new MapInfo();
            MapInfo.Info.defense = batl;
            MapInfo.SaveToFile();
        }
        // After the reset above, this equals batl unless batl is 0, in which case the saved battle
        // is shown.
        BattleSet(MapInfo.Info.defense);
        // With batl 0 the saved battle is adopted, so OnFight and the analytics event use a real
        // id.
        if (batl == 0)
        {
            batl = MapInfo.Info.defense;
        }
        BattlesRefresh();
        MapInfo.Info.defense = batl;
        // A slot is emptied in both cards and str when its id no longer finds a GameCard, or when
        // its battler entry reports hp 0. Any other live card keeps its name in str.
        for (int i = 0; i < MapInfo.Info.cards.Length; i++)
        {
            GameCard card = ObjectManager.Find<GameCard>(MapInfo.Info.cards[i]);
            if (MapInfo.Info.cards[i] != 0 && card == null)
            {
                MapInfo.Info.cards[i] = 0;
                str[i] = string.Empty;
            }
            else if (card != null)
            {
                str[i] = card.GetName();
                BattlerInfo battler = null;
                MapInfo.Info.BattlerMap.TryGetValue(card.GetID(), out battler);
                if (battler != null && battler.hp == 0)
                {
                    MapInfo.Info.cards[i] = 0L;
                    str[i] = string.Empty;
                }
            }
        }
        leavecard = MapInfo.Info.cards;
        teamgroup6.GroupInfo(MapInfo.Info.cards, null);
        fightbtn.isEnabled = true;
        // groupIndex 15 equals the number of gates per battle, so at that count the fight button
        // is disabled.
        if (MapInfo.Info.groupIndex == 15)
        {
            fightbtn.isEnabled = false;
        }
    }

    public void OnGetAll(GameObject go)
    {
        // groupIndex is how many groups have been cleared, so a value of 0 leaves nothing to
        // claim.
        int index = MapInfo.Info.groupIndex;
        if (index == 0)
        {
            UIDialog.Open(DataSet.text("ui_no_reward_get"));
            return;
        }
        getallclick = true;
        // Sends one request per cleared group, numbered from 1; for example groupIndex 4 sends
        // requests 1, 2, 3 and 4. getallclick makes the acks show a single summary dialog.
        for (int i = 0; i < index; i++)
        {
            GamePlayer.Msg_c2s_DefGetReward getRequest = new GamePlayer.Msg_c2s_DefGetReward();
            getRequest.enemyGroupNumber = i + 1;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetDefReward, getRequest);
        }
    }

    public void GetAllAck(Msg msg)
    {

    }
    public void OnRole(GameObject go)
    {
        rolepanel.gameObject.SetActive(true);
        rolepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_vfight;
    }
    /// <summary>
    /// Only the first groupIndex gates of the current battle are updated. A gate's index is
    /// (defense − 1) × 15 + i, so defense 2 with i = 0 gives 15. When def_battle_reward[i] is true,
    /// the gate gets one of two sprites: every third gate, where (index + 1) % 3 == 0 (for example
    /// 2, 5 or 17), gets its own sprite and the rest get another. A false flag selects a third
    /// sprite, and gates past groupIndex are left as they are.
    /// </summary>
    public void BattlesRefresh()
    {
        for (int i = 0; i < 15; i++)
        {
            int index = (MapInfo.Info.defense - 1) * 15 + i;
            if (i < MapInfo.Info.groupIndex)
            {
                if (GamePlayer.LocalPlayer.def_battle_reward[i] == true)
                {
                    if ((index + 1) % 3 == 0)
                    {                       
                        difgate[index].transform.Find("Background").GetComponent<UISprite>().spriteName = "21V作战_战役保箱_开启";
                        difgate[index].transform.Find("Background").GetComponent<UISprite>().MakePixelPerfect();
                    }
                    else
                    {
                        difgate[index].transform.Find("Background").GetComponent<UISprite>().spriteName = "21V作战_敌人被灭标志";
                        difgate[index].transform.Find("Background").GetComponent<UISprite>().MakePixelPerfect();
                    }
                }
                else
                {
                    difgate[index].transform.Find("Background").GetComponent<UISprite>().spriteName = "21V作战_战役保箱";
                    difgate[index].transform.Find("Background").GetComponent<UISprite>().MakePixelPerfect();
                }
            }
        }
    }

    /// <summary>
    /// Static, so it outlives each panel; Start treats 0 as "keep whatever battle was saved".
    /// </summary>
    public static int batl = 0;
    /// <summary>
    /// Values 1 to 4 set the background, the name and a single visible difinfo entry; any other
    /// value changes nothing.
    /// </summary>
    public void BattleSet(int battle)
    {
        if (battle == 1)
        {
            dif.spriteName = "21V作战_战役底图1";
            battlename.text = DataSet.text("ui_v_battle_name1");
            difinfo[0].SetActive(true);
            difinfo[1].SetActive(false);
            difinfo[2].SetActive(false);
            difinfo[3].SetActive(false);
        }
        if (battle == 2)
        {
            dif.spriteName = "21V作战_战役底图2";
            battlename.text = DataSet.text("ui_v_battle_name2");
            difinfo[0].SetActive(false);
            difinfo[1].SetActive(true);
            difinfo[2].SetActive(false);
            difinfo[3].SetActive(false);
        }
        if (battle == 3)
        {
            dif.spriteName = "21V作战_战役底图3";
            battlename.text = DataSet.text("ui_v_battle_name3");
            difinfo[0].SetActive(false);
            difinfo[1].SetActive(false);
            difinfo[2].SetActive(true);
            difinfo[3].SetActive(false);
        }
        if (battle == 4)
        {
            dif.spriteName = "21V作战_战役底图4";
            battlename.text = DataSet.text("ui_v_battle_name4");
            difinfo[0].SetActive(false);
            difinfo[1].SetActive(false);
            difinfo[2].SetActive(false);
            difinfo[3].SetActive(true);
        }     
    }
    public void OnVRank(GameObject go)
    {
        popvrankpanel.gameObject.SetActive(true);        
    }
        
    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();        
    }
    public void OnSetGroup6(GameObject go)
    {
        // Hands over the shared card array and names, so edits made there are seen through
        // MapInfo.Info.cards.
        PopVFightingSetGroup6.Open(leavecard, str);
    }
    
    public void OnVShop(GameObject go)
    {
        vshoppanel.SetAct(true);
        ShopPanel.shop012 = 3;
    }
    public void OnFight(GameObject go)
    {
        // Entering needs at least one of the six slots to hold a card id.
        if (MapInfo.Info.cards[0] == 0 && MapInfo.Info.cards[1] == 0 && MapInfo.Info.cards[2] == 0
            && MapInfo.Info.cards[3] == 0 && MapInfo.Info.cards[4] == 0 && MapInfo.Info.cards[5] == 0)
        {
            UIDialog.Open(DataSet.text("ui_set_group_first"));
        }
        else
        {
            Engine.ShowWaitingUI();
            GameWorld.Msg_c2s_EnterDefense request = new GameWorld.Msg_c2s_EnterDefense();
            request.defenseId = batl;
            this.last_request_defense_id = batl;
            Debug.Log(request.defenseId);
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_EnterDefense, request);
        }
    }

    private void OnLoadSceneFinish()
    {
        // A saved map string is deserialized as it is. Otherwise the server map from
        // OnEnterDefenseAck is used, and its first object gets InitCreate when it is a
        // GameMapDefense.
        if (MapInfo.Info.map != null)
        {
            Debug.Log(MapInfo.Info.map);
            NetSerialize saveData = new NetSerialize();
            saveData.fromJSONString(MapInfo.Info.map);
        }
        else
        {
            Debug.Log(this.mapData);
            NetSerialize saveData = new NetSerialize();
            saveData.fromJSONString(this.mapData);
            GameMapDefense map = saveData.Objects[0] as GameMapDefense;
            if (map != null)
            {
                map.InitCreate();
            }

        }
        Commom.Debug(mapData);
        // Cleared so a later load cannot reuse a stale server map.
        mapData = null;
    }

    public void OnEnterDefenseAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_EnterDefenseAck ack = msg.BodyToObject<GameWorld.Msg_s2c_EnterDefenseAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Level band in steps of ten, for example level 27 gives 27 / 10 = 2 and so "20~30".
            string level01 = string.Format("{0}~{1}", (GamePlayer.LocalPlayer.level / 10) * 10, ((GamePlayer.LocalPlayer.level / 10) + 1) * 10);
            dict.Add("等级", level01);
            dict.Add("V作战难度", batl.ToString());
            TalkingDataGA.OnEvent("V作战事件", dict);
            Close();
            // Stored as a string until the scene finishes loading, when OnLoadSceneFinish consumes
            // it.
            this.mapData = Util.bytesToString(ack.map);
            Engine.Instance.LoadLevelAsync(DataSet.GetDefense(this.last_request_defense_id).static_map, OnLoadSceneFinish);
            Commom.Debug(DataSet.GetDefense(this.last_request_defense_id).static_map); 
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    public void SendGetReward(int index)
    {
        // Gate indices wrap per battle, for example gate 17 gives 2. The request is sent only when
        // that group is already cleared (2 < groupIndex), with enemyGroupNumber 3.
        int nextIndex = index % 15;
        if (nextIndex >= MapInfo.Info.groupIndex)
        {
            return;
        }
        GamePlayer.Msg_c2s_DefGetReward getRequest = new GamePlayer.Msg_c2s_DefGetReward();
        getRequest.enemyGroupNumber = nextIndex + 1;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)(GamePlayer.MsgType.eMT_c2s_GetDefReward), getRequest);
    }

    public bool oneget = false;
    public void OnOperatorbtn(GameObject go)
    {
        for (int i = 0; i < 60; i++)
        {
            if (go == difgate[i].gameObject)
            {
                // Marks the ack as coming from a single claim, so it opens the reward panel
                // instead of the summary dialog.
                oneget = true;
                SendGetReward(i);
                return;
            }
        }
    }
    public void OnGetDefRewardAck(Msg msg)
    {
        GamePlayer.Msg_s2c_DefGetRewardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_DefGetRewardAck>();
        
        if (string.IsNullOrEmpty(ack.error))
        {
            // For claim-all the summary dialog shows once, when no dialog is open yet.
            if ((getallclick == true) && UIDialog.Instance == null)
            {
                BattlesRefresh();
                UIDialog.Open(DataSet.text("ui_v_getall_tostore"));
                getallclick = false;               
            }
            else if (oneget == true)
            {
                popvfightrewardpanel.gameObject.SetActive(true);
                // Only the first returned item's icon is shown, with a count of 1, next to the
                // gold and def_money.
                popvfightrewardpanel.RewardInfo(DataSet.GetItem(ack.items[0]).icon, 1, ack.gold, ack.def_money);
                BattlesRefresh();
                oneget = false;
            }           
        }
        else
        {
            // While any dialog is open, errors are dropped, so claim-all reports at most one
            // "already claimed" message.
            if (UIDialog.Instance != null)
            {
                return;
            }
            if (getallclick == true)
            {
                BattlesRefresh();
                UIDialog.Open(DataSet.text("ui_have_get_reward"));
                getallclick = false;                             
            }
        }
    }
    void Update()
    {
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static UIVFighting Instance;
    public static UIVFighting Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        // Builds the panel from the UIVFightingPanel prefab as a child of the UI root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIVFightingPanel") as GameObject).GetComponent<UIVFighting>();
        return Instance;
    }

    public static void Close()
    {
		// The UIManager object's audio is turned back on first, whether or not a panel exists.
		GameObject.Find("UIManager").audio.enabled = true;
        
        if (Instance == null)
        {
            return;
        }
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
