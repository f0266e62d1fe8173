/*
 * Drives the star-trade screen for the local player's planes. It shows one plane at a time, chosen
 * by planeindex and held in the plane field, with its stats, card group, image and either a docked
 * or a flying view. The left and right arrows step through GamePlayer.LocalPlayer.Planes and
 * redraw everything through TradeStartInfo, GroupInfo and AlterBoat. Button handlers open
 * sub-panels or send client-to-server messages, and the Ack methods apply the server replies and
 * hide the waiting UI. One open instance is kept in the static Instance, which Open creates and
 * Close or OnDestroy clears.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradePanel : MonoBehaviour
{
    public UILabel gold;
    public UILabel diamond;
    public UILabel[] boatinfo;
    public UILabel searchcost;
    public UILabel CDtime;
    public UILabel boatname;

    public UITexture boatimage;

    public UIImageButton btnback;
    public UIButton addgold;
    public UIButton adddiamond;
    public UIImageButton flyrecordbtn;
    public UIImageButton boatuplevelbtn;
    public UIImageButton setgroupbtn;
    public UIImageButton searchbtn;
    public UIImageButton flybtn;
    public UIImageButton traderolebtn;

    public TeamGroup group;


    public GameObject startpanel;
    public FlyPanel flypanel;
    public BoatLevelUpPanel boatleveluppanel;
    public RobBoatPanel robboatpanel;
    public FlyRecordPanel flyrecordpanel;
    public PopRolePanel rolepanel;

    public GameObject boatstation;
    public GameObject stonesbk;
    public GameObject universebk;
    public UIPanel flybk;

    public UIButton leftbtn;
    public UIButton rightbtn;

    public UISprite number;
    /// <summary>
    /// Index into GamePlayer.LocalPlayer.Planes of the plane on screen; the arrow handlers clamp it
    /// to the range 0 to Count - 1.
    /// </summary>
    private int planeindex = 0;

    void Start()
    {   

        // The first plane is shown at start, so there is nothing to step to on the left.
        leftbtn.gameObject.SetActive(false);
        // AlterBoat assigns the plane field, which TradeStartInfo and the GroupInfo call below
        // both read, so it has to run first.
        AlterBoat(GamePlayer.LocalPlayer.Planes[planeindex]);
        
        TradeStartInfo();
        group.GroupInfo(plane.cards, null);



        UIEventListener.Get(btnback.gameObject).onClick = OnBack;
        UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
        UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
        UIEventListener.Get(flyrecordbtn.gameObject).onClick = OnFlyRecord;
        UIEventListener.Get(boatuplevelbtn.gameObject).onClick = OnBoatUpLevel;
        UIEventListener.Get(setgroupbtn.gameObject).onClick = OnSetGroup;
        UIEventListener.Get(searchbtn.gameObject).onClick = OnSearch;
        UIEventListener.Get(flybtn.gameObject).onClick = OnFly;
        UIEventListener.Get(traderolebtn.gameObject).onClick = OnRole;
        UIEventListener.Get(leftbtn.gameObject).onClick = OnLeft;
        UIEventListener.Get(rightbtn.gameObject).onClick = OnRight;

        // The record marker is lit when plane 0 has at least one log whose check flag is not true.
        recordmark.SetActive(recordlogwatched(0));
        
        // With a single plane, neither arrow has anywhere to go.
        if (GamePlayer.LocalPlayer.Planes.Count == 1) 
        {
            leftbtn.gameObject.SetActive(false);
            rightbtn.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Plane currently displayed; every handler that talks to the server or opens a sub-panel uses
    /// this one.
    /// </summary>
    public GamePlane plane;

    public GameObject bbb;
    public GameObject recordmark;


    /// <summary>
    /// Returns true as soon as any log of the plane at pindex has check not equal to true, and
    /// false when every log is checked or the plane has no logs.
    /// </summary>
    public bool recordlogwatched(int pindex)
    {
        bool watch = false;
        for (int i = 0, n = GamePlayer.LocalPlayer.Planes[pindex].logs.Count; i < n; i++)
        {
            GameArenaLog log = GamePlayer.LocalPlayer.Planes[pindex].logs[i];
            if (log.check != true)
            {
                watch = true;
                break;
            }
        }
        return watch;
    }

    /// <summary>
    /// A flyTime of exactly 0 counts as docked: the start panel and boat station are shown and the
    /// moving backgrounds are switched off. Any other value shows the fly panel for this plane and
    /// index, with the backgrounds animating.
    /// </summary>
    public void AlterBoat(GamePlane pl)
    {
        plane = pl;
        if (pl.flyTime == 0f)
        {
            startpanel.SetActive(true);
            flypanel.gameObject.SetActive(false);
            boatstation.SetActive(true);
            boatstation.transform.localPosition = new Vector3(-300, 0, 0);
            bbb.GetComponent<Animation>().Play();
            universebk.GetComponent<NcUvAnimation>().enabled =false;
            stonesbk.GetComponent<Animator>().enabled =false;
            flybk.gameObject.SetActive(false);
        }
        else
        {
            startpanel.SetActive(false);
            flypanel.gameObject.SetActive(true);
            flypanel.BoatFlyInfo(pl, planeindex);
            boatstation.SetActive(false);

            flypanel.bbb.GetComponent<Animation>().Play();
            universebk.GetComponent<NcUvAnimation>().enabled = true;
            stonesbk.GetComponent<Animator>().enabled = true;
            flybk.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Steps one plane back. Going below 0 resets the index to 0, hides the left arrow and returns
    /// without redrawing, so plane 0 stays on screen. On a real step the right arrow is shown
    /// again, because there is now a plane to the right.
    /// </summary>
    public void OnLeft(GameObject go)
    {
        planeindex--;
        int count = GamePlayer.LocalPlayer.Planes.Count;
        if (planeindex >= 0)
        {
            plane = GamePlayer.LocalPlayer.Planes[planeindex];
            rightbtn.gameObject.SetActive(true);
        }
        else
        {
            plane = GamePlayer.LocalPlayer.Planes[0];
            planeindex = 0;
            leftbtn.gameObject.SetActive(false);
            return;
        }

        Debug.Log(plane.id);

        // The texture path is Textures/ plus the picture name from the plane's data entry, and the
        // image size is fixed at 330 by 190.
        string s = "Textures/" + DataSet.GetPlane(plane.id).picture;
        Texture tex = Resources.Load(s) as Texture;
        boatimage.mainTexture = tex;
        boatimage.width = 330;
        boatimage.height = 190;

        // Redraws the stats, the card group and the docked or flying state for the new plane.
        TradeStartInfo();
        group.GroupInfo(plane.cards, null);
        AlterBoat(GamePlayer.LocalPlayer.Planes[planeindex]);

        // Only indexes 0 to 3 have a rank sprite; at a higher index the sprite keeps its previous
        // name.
        if (planeindex == 0)
        {
            number.spriteName = "16竞技场_第一名";
        }
        if (planeindex == 1)
        {
            number.spriteName = "16竞技场_第二名";
        }
        if (planeindex == 2)
        {
            number.spriteName = "16竞技场_第三名";
        }
        if (planeindex == 3)
        {
            number.spriteName = "16竞技场_第四名";
        }

        if (planeindex == 0)
        {
            leftbtn.gameObject.SetActive(false);
        }

        recordmark.SetActive(recordlogwatched(planeindex));
    }

    /// <summary>
    /// Mirror of OnLeft. Stepping past the last plane clamps the index to Count - 1, hides the
    /// right arrow and returns without redrawing. For example, with 3 planes at index 2 the index
    /// becomes 3, fails the check and is set back to 2.
    /// </summary>
    public void OnRight(GameObject go)
    {
        planeindex++;
        int count = GamePlayer.LocalPlayer.Planes.Count;
        if (planeindex < GamePlayer.LocalPlayer.Planes.Count)
        {
            Debug.Log(planeindex);
            plane = GamePlayer.LocalPlayer.Planes[planeindex];
            leftbtn.gameObject.SetActive(true);
        }
        else
        {
            plane = GamePlayer.LocalPlayer.Planes[count-1];
            planeindex = count - 1;         
            rightbtn.gameObject.SetActive(false);
            return;
        }

        Debug.Log(plane.id);

        string s = "Textures/" + DataSet.GetPlane(plane.id).picture;
        Texture tex = Resources.Load(s) as Texture;
        boatimage.mainTexture = tex;
        boatimage.width = 330;
        boatimage.height = 190;

        TradeStartInfo();
        group.GroupInfo(plane.cards, null);
        AlterBoat(GamePlayer.LocalPlayer.Planes[planeindex]);

        if (planeindex == 0)
        {
            number.spriteName = "16竞技场_第一名";
        }
        if (planeindex == 1)
        {
            number.spriteName = "16竞技场_第二名";
        }
        if (planeindex == 2)
        {
            number.spriteName = "16竞技场_第三名";
        }
        if (planeindex == 3)
        {
            number.spriteName = "16竞技场_第四名";
        }
        // Reaching the last plane hides the right arrow; with 4 planes that happens at index 3.
        if (planeindex == count-1)
        {
            rightbtn.gameObject.SetActive(false);
        }

        recordmark.SetActive(recordlogwatched(planeindex));
    }



    public void OnRole(GameObject go)
    {

        // The popup's child named Label receives the star-trade rules text from the world data.
        rolepanel.gameObject.SetActive(true);
        rolepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_star_trade;
    }

    /// <summary>
    /// Gold above 1,000,000 is passed to the ui_money_w_1 format after division by 10000, so
    /// 2,500,000 reaches the format as 250. Smaller amounts are shown as plain numbers. Each label
    /// shakes only when its text is about to change, which is why the comparisons run before the
    /// new text is assigned.
    /// </summary>
    public void UpdateMoney()
    {
        string str_gold = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();
        if (gold.text != str_gold)
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));

        gold.text = str_gold;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }

    /// <summary>
    /// Fills in the current plane's name with its 1-based position, its level, flight time and
    /// total revenue, the next search cost and the daily rob count.
    /// </summary>
    public void TradeStartInfo()
    {
        UpdateMoney();
        boatname.text = string.Format(DataSet.text("ui_bh_2"), DataSet.GetPlane(plane.id).name, planeindex+1);
        boatinfo[0].text = string.Format(DataSet.text("ui_current_lv_1"), DataSet.GetPlane(plane.id).level);
        int tim = DataSet.GetPlane(plane.id).time;
        // The seconds are split without zero padding: 3725 gives h 1, m 2, s 5 and the text 1:2:5.
        int h = tim / 3600;
        int m = (tim % 3600 )/ 60;
        int s = (tim % 3600) % 60;
        string a = string.Format("{0}:{1}:{2}", h, m, s);
        boatinfo[1].text = string.Format(DataSet.text("ui_time_1"), a);
        boatinfo[2].text = string.Format(DataSet.text("ui_whole_revenue_1"), DataSet.GetPlane(plane.id).gold);

        // The cost table is indexed by the number of searches made so far, and past its end the
        // last entry is used. With 5 entries and a count of 7, the index is 4.
        int b = GamePlayer.LocalPlayer.search_plane_count;
        if(GamePlayer.LocalPlayer.search_plane_count >= DataSet.world.star_trade_search_plane_gold.Length)
        {
            b = DataSet.world.star_trade_search_plane_gold.Length - 1;
        }
        searchcost.text = string.Format("{0}", DataSet.world.star_trade_search_plane_gold[b]);
        CDtime.text = string.Format(DataSet.text("ui_rob_count_day_1"), DataSet.world.star_trade_max_battle_count);

        string path = "Textures/" + DataSet.GetPlane(plane.id).picture;
        Texture tex = Resources.Load(path) as Texture;
        boatimage.mainTexture = tex;
        boatimage.width = 330;
        boatimage.height = 190;
    }

    /// <summary>
    /// Close destroys this panel and clears Instance before the main table opens.
    /// </summary>
    public void OnBack(GameObject go)
    {
        Close();

        MainTable.Open();
    }

    public void Onaddgold(GameObject go)
    {
    }

    public void Onadddiamond(GameObject go)
    {
    }
    /// <summary>
    /// Lists the plane's logs and tells the server to clear their check state; the record marker on
    /// this panel is not changed here.
    /// </summary>
    public void OnFlyRecord(GameObject go)
    {

        flyrecordpanel.gameObject.SetActive(true);
        flyrecordpanel.CreateRecordList(plane.logs);

        Client.Instance.SendMessage(plane.GetID(), (int)GamePlane.MsgType.eMT_c2s_ClearPlaneVideoCheckState, null);
    }

    public void OnBoatUpLevel(GameObject go)
    { 
        boatleveluppanel.gameObject.SetActive(true);
        boatleveluppanel.BoatUpLevelInfo(plane);
    }

    public void OnSetGroup(GameObject go)
    {
        // PopSetGroupPanel.Instance is read right after Open, so the plane is handed over once the
        // popup exists.
        PopSetGroupPanel.Open(0);
        PopSetGroupPanel.Instance.plane = plane;
    }

    /// <summary>
    /// Shows the waiting UI until the reply arrives; OnSearchAck hides it on both success and
    /// error.
    /// </summary>
    public void OnSearch(GameObject go)
    {
        Engine.ShowWaitingUI();

        GameWorld.Msg_c2s_SearchPlane msg = new GameWorld.Msg_c2s_SearchPlane();
        msg.plane_id = plane.GetID();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SearchPlane, msg);
    }


    /// <summary>
    /// Take-off is requested only if at least one card slot of the plane is nonzero. An empty or
    /// all-zero card array shows a prompt to pick cards instead.
    /// </summary>
    public void OnFly(GameObject go)
    {
        for (int i = 0; i < plane.cards.Length; i++)
        {
            if (plane.cards[i] != 0)
            {
                Client.Instance.SendMessage(plane.GetID(), (int)GamePlane.MsgType.eMT_c2s_TakeOff, null);

                return;
            }
        }
        UIDialog.Open(DataSet.text("ui_select_c_to_trade"), null, null);
        
    }




    /// <summary>
    /// A result above 0 means the group was saved, so the popup closes and the group display is
    /// rebuilt from plane.cards. A result of 0 or less shows a failure dialog.
    /// </summary>
    public void SetTradeGroupAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlane.Msg_s2c_GroupCardAck body = msg.BodyToObject<GamePlane.Msg_s2c_GroupCardAck>();
        if (body.result > 0)
        {
            PopSetGroupPanel.Close();
            group.GroupInfo(plane.cards, null);
        }
        else
            UIDialog.Open(DataSet.text("ui_set_fail"), null, null);
    }

    /// <summary>
    /// An empty result string means success; otherwise the string itself is shown in the dialog.
    /// </summary>
    public void OnTakeOffAck(Msg msg)
    {
        GamePlane.Msg_s2c_TakeOffAck body = msg.BodyToObject<GamePlane.Msg_s2c_TakeOffAck>();
        if (string.IsNullOrEmpty(body.result))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Level bracket for the analytics event, found by integer division: level 37 gives
            // 30~40 and level 40 gives 40~50.
            string str = string.Format("{0}~{1}", (GamePlayer.LocalPlayer.level / 10) * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
            dic.Add("等级", str);
            TalkingDataGA.OnEvent("飞船贸易事件", dic);
            // Switches to the flying view as AlterBoat does, but plays the boat station's own
            // animation instead of hiding the station.
            startpanel.SetActive(false);
            flypanel.gameObject.SetActive(true);
            flypanel.BoatFlyInfo(plane, planeindex);
            flybk.gameObject.SetActive(true);

            universebk.GetComponent<NcUvAnimation>().enabled = true;
            stonesbk.GetComponent<Animator>().enabled = true;


            boatstation.GetComponent<Animation>().Play();
        }
        else
            UIDialog.Open(body.result, null, null);
    }

    public void OnSearchAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_SearchPlaneAck body = msg.BodyToObject<GameWorld.Msg_s2c_SearchPlaneAck>();
        // The server's search count is stored before the error check, so it is kept even when the
        // search fails.
        GamePlayer.LocalPlayer.search_plane_count = body.search_count;
        if (string.IsNullOrEmpty(body.error))
        {
            UpdateMoney();

            robboatpanel.gameObject.SetActive(true);
            robboatpanel.RobBoatInfo(body.pi, body.playerInfo);

            int b = GamePlayer.LocalPlayer.search_plane_count;
            if (GamePlayer.LocalPlayer.search_plane_count >= DataSet.world.star_trade_search_plane_gold.Length)
            {
                b = DataSet.world.star_trade_search_plane_gold.Length - 1;
            }
            // The fly panel's cost label is updated only while a FlyPanel instance exists.
            if(FlyPanel.Instance != null)
            {
                flypanel.searchcost.text = string.Format("{0}", DataSet.world.star_trade_search_plane_gold[b]);   
            }
            searchcost.text = string.Format("{0}", DataSet.world.star_trade_search_plane_gold[b]);  
        }
        else
            UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
    }

    /// <summary>
    /// Static so that OnLoadFinished, which runs after the asynchronous level load, can still read
    /// this reply.
    /// </summary>
    static public GameWorld.Msg_s2c_AttackPlaneAck body;
    public void OnRobBoatAck(Msg msg)
    {
        Engine.HideWaitingUI();
        body = msg.BodyToObject<GameWorld.Msg_s2c_AttackPlaneAck>();
        if (string.IsNullOrEmpty(body.error))
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string str = string.Format("{0}~{1}", (GamePlayer.LocalPlayer.level / 10) * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
			dic.Add ("等级", str);
			TalkingDataGA.OnEvent ("飞船掠夺事件", dic);
            // A successful rob resets the search count, so the next search is charged the first
            // table entry.
            GamePlayer.LocalPlayer.search_plane_count = 0;

            Engine.Instance.LoadLevelAsync(DataSet.world.star_trade_static_map, OnLoadFinished);
        }
        else
            UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
        }

    /// <summary>
    /// Rebuilds the battle from the stored reply. The scene JSON is deserialized, its first object
    /// is taken as the GameMap, and the video data is wrapped in a root node that is passed to
    /// SerializeVideo with true.
    /// </summary>
    void OnLoadFinished()
    {
        NetSerialize netSerialize = new NetSerialize();
        netSerialize.fromJSONString(body.scene);
        GameMap map = (GameMap)(netSerialize.Objects[0]);
        JSDocument doc = new JSDocument();
        JSDocument.JSNode root = new JSDocument.JSNode("root", body.video);
        map.SerializeVideo(true, root);   
    }

    void OnDestroy()
    {
        Instance = null;
    }

    static public TradePanel Instance;
    /// <summary>
    /// Returns the open panel if there is one; otherwise instantiates the UITradePanel prefab from
    /// Resources under the UI root.
    /// </summary>
    static public TradePanel Open()
    {
        if (Instance != null)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UITradePanel") as GameObject).GetComponent<TradePanel>();
        return Instance;
    }

    /// <summary>
    /// Does nothing when no panel is open; otherwise destroys the panel and clears Instance.
    /// </summary>
    static public void Close()
    {
        if (Instance == null)
            return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
