/*
 * Shows the union territory map and this union's battle statistics. Start wires the buttons and
 * calls UpdatePanelInfo, which asks the world service for every union land id and shows the
 * waiting UI. OnGetLevelInfoAck hides it, stores the reply and lays out one CallLand per returned
 * level. The summary labels read counters from that stored reply, so UnionLandsInfo must run only
 * after ack is set.
 */
using UnityEngine;


public class UnionFightingPanel : MonoBehaviour {
    public static UnionFightingPanel Instance;
    public GameObject father;
    public GameObject son;
    public UIImageButton rolebtn;
    public UIImageButton backbtn;

    public UILabel unionname;
    public UILabel capturelands;
    public UILabel callwars;
    public UILabel capturetimes;
    public UILabel makeunioncoinrate;
    public UILabel makegoldrate;
    public UILabel makeexprate;

    public PopRolePanel rolepanel;
    public GameWorld.LvInfo[] lvInfos;
    /// <summary>
    /// The last level-info reply, null until the first acknowledgement.
    /// </summary>
    GameWorld.Msg_s2c_GetLevelInfoAck ack;
// Use this for initialization
	void Start () {
        UIEventListener.Get(rolebtn.gameObject).onClick = this.OnRole;
        UIEventListener.Get(backbtn.gameObject).onClick = this.OnBack;
        UpdatePanelInfo();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void UnionLandsInfo() { 
        int capturelandnum = 0;
        int willcapturelandnum = 0;
        float age = 1f;
        int unioncoin = 0;
        int gold = 0;
        int lvnum = lvInfos.Length;
        for (int i = 0; i < lvnum; i++) { 
            CallLand cl = NGUITools.AddChild(father, son).GetComponent<CallLand>();
            // Four lands per row, 210 units apart from x = -315, with rows 158 apart from y = 100.
            // For example, i = 5 sits at (-105, -58).
            cl.transform.localPosition = new Vector3(-315 + (i % 4) * 210, 100 - (i/4) * 158, 0);
            cl.Init(lvInfos[i]);
            config_level cnf = DataSet.GetLevel(lvInfos[i].level_id);
            // Both ownership and declared war are compared against the local player's union id.
            if (cl.info.owner_union_id == GameUnion.Instance.GetID()) {
                capturelandnum++;
                int myposlvll = UIUnion.Instance.LocalMember.level;
                // The territory tables are indexed with cnf.level - 1, so land config levels start
                // at 1. The reward rate table is indexed by the local member's level.
                unioncoin += (int)(DataSet.world.union_territory_officer_reward_rate[myposlvll] * DataSet.world.union_territory_gold[cnf.level - 1]);
                gold += (int)(DataSet.world.union_territory_officer_reward_rate[myposlvll] * DataSet.world.union_territory_union_money[cnf.level - 1]);
            }
            if (cl.info.declared_war_union_id == GameUnion.Instance.GetID()) { 
                willcapturelandnum++;
            }
        }
        //flush info
        unionname.text = GameUnion.Instance.name;
        // Labels are filled from the server's counters in ack, and the experience rate label is
        // always given 0.
        capturelands.text = string.Format(DataSet.text("ui_current_land_have_1"),ack.my_territory_count);
        callwars.text = string.Format(DataSet.text("ui_current_xz_1"), ack.my_declare_war_count);
        capturetimes.text = string.Format(DataSet.text("ui_longest_land_time_1"), ack.my_max_occupy_time);
        makeunioncoinrate.text = string.Format(DataSet.text("ui_current_out_percent_1"), ack.my_ub_rate);
        makegoldrate.text = string.Format(DataSet.text("ui_current_out_percent_1"), ack.my_gold_rate);
        makeexprate.text = string.Format(DataSet.text("ui_current_out_percent_1"), 0);
    }
    public void OnRole(GameObject go) {
        rolepanel.gameObject.SetActive(true);
        // Reuses one rule popup, replacing its Label text with the union battle rules.
        rolepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_union_battle;
    }
    public void OnBack(GameObject go) {
        UnionFightingPanel.Close();
    }

    //net api
    public void UpdatePanelInfo() {
        GameWorld.Msg_c2s_GetLevelInfo msg = new GameWorld.Msg_c2s_GetLevelInfo();
        // Requests every union land at once; the reply is handled in OnGetLevelInfoAck.
        msg.level_ids = DataSet.UnionLandIDList().ToArray();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLevelInfo, msg);
        Engine.ShowWaitingUI();
    }
    public void OnGetLevelInfoAck(Msg msg) {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetLevelInfoAck ack1 = msg.BodyToObject<GameWorld.Msg_s2c_GetLevelInfoAck>();
        lvInfos = ack1.owner;
        ack = ack1;
        UnionLandsInfo();
    }
    void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// Open reuses a live instance or instantiates the UnionFighting prefab under the UI root.
    /// Close and OnDestroy both clear Instance.
    /// </summary>
    public static UnionFightingPanel Open()
    {
        if (Instance != null) return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[(int)UiStatck.UnionFighting]).GetComponent<UnionFightingPanel>();
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null) return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }

}
