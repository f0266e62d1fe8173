/*
 * Drives the relic floor screen. Start copies the floor table from DataSet, builds one selectable
 * row per floor, shows details for the first floor the player has not cleared, and sets the sweep
 * button text. Per-floor progress comes from GamePlayer.LocalPlayer.wk_state, where zero means not
 * cleared. Several button handlers send key-purchase, sweep or reset requests and show the waiting
 * UI; the matching Ack methods hide it, report errors and refresh the labels. Open reuses the
 * static Instance when it is set, so repeated calls don't create a second screen.
 */
using UnityEngine;
using System.Collections.Generic;
using Codeplex.Data;

public class UIRelics : MonoBehaviour 
{
	/// <summary>
	/// Floor configs in display order. CreatFloors reads wk_state[j] for row j while FloorInfo
	/// reads wk_state[level - 1], so the two agree when floor j has level j + 1.
	/// </summary>
	public List<config_wk> floors = new List<config_wk>();
	/// <summary>
	/// Rows created by CreatFloors; DestroyObj destroys and clears them before a rebuild.
	/// </summary>
	public List<CallFloor> floobj = new List<CallFloor>();
	/// <summary>
	/// Rows are instantiated from son as children of father.
	/// </summary>
	public GameObject father;
	public GameObject son;
	public UILabel wk_key;
	public UIButton buykeybtn;
	public UIImageButton backbtn;
	public UILabel floortitle;
	public UIButton[] top3player;
	public UITexture[] playericon;
	public GameObject achievedmark;
	public SmallRobot[] enemies;
	public UILabel powerneed;
	public UITexture rewardicon;
	public UILabel rewardstring;
	public UIImageButton challengebtn;
	public GameObject cagain;
	public UIImageButton challengeagainbtn;
	public UILabel btLabel;
	public UILabel againreward_kn;
	public DetailBubble detailbub;
    /// <summary>
    /// Level of the floor last shown by FloorInfo; the top-three friend buttons look up friends of
    /// this level.
    /// </summary>
    public int selectlevel;

	void Start ()
	{
	    UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
	    UIEventListener.Get(buykeybtn.gameObject).onClick = OnBuyKey;
		UIEventListener.Get(challengebtn.gameObject).onClick = OnChallenge;
		UIEventListener.Get(challengeagainbtn.gameObject).onClick = OnChallengeAgain;

		UIEventListener.Get(top3player[0].gameObject).onClick = OnTop1;
		UIEventListener.Get(top3player[1].gameObject).onClick = OnTop2;
		UIEventListener.Get(top3player[2].gameObject).onClick = OnTop3;

		// floors must be set before CreatFloors and GetTheNewOpen, which both loop over
		// floors.Count.
		floors = DataSet.wk;
		CreatFloors();
		// GetTheNewOpen is 1-based, so one is subtracted for the list index: with wk_state {1, 1,
		// 0} it returns 3 and floors[2] is shown.
		FloorInfo(floors[GetTheNewOpen() - 1]);
		UpdateChallengeBtn ();
		// The sweep-again block is shown only from player level 50.
		cagain.SetActive (false);
		if(GamePlayer.LocalPlayer.level>=50)
		{
			cagain.SetActive (true);
		}
	}

	/// <summary>
	/// Picks the sweep button text, which OnChallengeAgain later compares to choose its action. It
	/// is the fight text when some floor is cleared (state not zero) but its wk_count is zero.
	/// Otherwise it is the reset text, unless floor one is uncleared, which gives the fight text
	/// again. Assumes wk_state is at least as long as wk_count.
	/// </summary>
	void UpdateChallengeBtn()
	{
		for(int i = 0; i < GamePlayer.LocalPlayer.wk_count.Length; ++i)
		{
			if(GamePlayer.LocalPlayer.wk_state[i] != 0 && GamePlayer.LocalPlayer.wk_count[i] == 0)
			{
				btLabel.text = DataSet.text("ui_one_btn_fight");
				return;
			}
		}
		btLabel.text = DataSet.text("ui_cz");
		if(GamePlayer.LocalPlayer.wk_state[0] == 0) 
			btLabel.text = DataSet.text("ui_one_btn_fight");
	}
	void Update () 
	{
	
	}
	
	public void OnBack(GameObject go)
	{
		Close();
		MainTable.Open();
	}

	public void OnBuyKey(GameObject go)
	{
		// Below the key cap, the price covers refilling up to the cap: with a cap of 10 and 7
		// held, min is 3 and the cost is 3 times buyYSExpendDiamond, shown for confirmation. At or
		// above the cap the request is sent at once without a dialog.
		if(GamePlayer.LocalPlayer.YS < GamePlayer.LocalPlayer.GetMaxYS())
		{
			int min = GamePlayer.LocalPlayer.GetMaxYS() - GamePlayer.LocalPlayer.YS;
			int diamond = min * DataSet.world.buyYSExpendDiamond;
			string desStr = string.Format(DataSet.text("ui_cost_buy_ys_2"),diamond, min);
			UIDialog.Open(desStr, new string[]{DataSet.text("ui_ok"), DataSet.text("ui_cancel")}, GoBuyKey);
		}else
		{
			Engine.ShowWaitingUI();
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyYaoShiWk, null);
		}
	}

	/// <summary>
	/// Dialog callback. The pressed button is identified by comparing its localized text, so only
	/// the OK text sends the purchase.
	/// </summary>
	void GoBuyKey(string name)
	{
		if(name == DataSet.text("ui_ok"))
		{
			Engine.ShowWaitingUI();
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyYaoShiWk, null);
		}
		if(name == DataSet.text("ui_cancel")) 
		{
			return;
		}
	}

	/// <summary>
	/// Reply to a key purchase from either path; on success the key label is rewritten from
	/// LocalPlayer's current YS and cap.
	/// </summary>
	public void OnBuyKeyAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_BuyYaoShiAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_BuyYaoShiAck>();
		if(string.IsNullOrEmpty(ack.error))
		{
			wk_key.text = string.Format("{0}/{1}",GamePlayer.LocalPlayer.YS,GamePlayer.LocalPlayer.GetMaxYS());
			UIDialog.Open(DataSet.text("ui_bss"));
		}else{
			UIDialog.Open(DataSet.GetErrorString(ack.error));
		}
	}

	public void OnChallenge(GameObject go)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// Tags the analytics event with a ten-level band: level 47 gives 40~50, and level 50 gives
		// 50~60.
		string str = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10+1) * 10);
		dict.Add("等级", str);
		TalkingDataGA.OnEvent("遗迹挑战事件", dict);
		PopSetGroupPanel.Open(0);
	}

    void OnBtnReset(string btn)
    {
        if (btn == DataSet.text("ui_ok"))
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_ResetWK, null);
            Engine.ShowWaitingUI();
        }
    }
	/// <summary>
	/// Uses the label text set by UpdateChallengeBtn as the mode. The fight text sends a sweep
	/// request; any other text asks the player to confirm a reset priced at wk_reset_diamond, which
	/// OnBtnReset then sends.
	/// </summary>
	public void OnChallengeAgain(GameObject go)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		string str = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10+1) * 10);
		dict.Add("等级", str);
		TalkingDataGA.OnEvent("遗迹扫荡", dict);
		if (btLabel.text == DataSet.text("ui_one_btn_fight"))
		{
			Engine.ShowWaitingUI();
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_SweepWK, null);
		}else{
            UIDialog.Open(string.Format(DataSet.text("ui_cost_cd_yj_q1"), DataSet.world.wk_reset_diamond),
                new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnBtnReset);
		}
	}

	public void OnSweepWKAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_SweepWKAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_SweepWKAck>();
		// error_not_power still counts as a partial sweep: the gains are shown, and the
		// description names the floor the sweep reached.
		if(string.IsNullOrEmpty(ack.error) || ack.error == "error_not_power")
		{
			PopQuickBattleGainPanel.Open().QuickBattleResultInfo(ack.item_ids, ack.item_counts, null, null,0,0);
			if(ack.error == "error_not_power") 
			{
				PopQuickBattleGainPanel.Instance.labelDescription.text = string.Format(DataSet.text("ui_tl_less_floor_1"), ack.sweep_now_level);
				Vector3 temp = PopQuickBattleGainPanel.Instance.labelDescription.transform.localPosition;
				// Centers the description horizontally while keeping its y and z.
				PopQuickBattleGainPanel.Instance.labelDescription.transform.localPosition = new Vector3(0, temp.y, temp.z);
			}
			else
				PopQuickBattleGainPanel.Instance.labelDescription.text = string.Empty;
		}else
		{
			UIDialog.Open(DataSet.GetErrorString(ack.error));
		}
		// Refreshes the button text so the next challenge-again press picks sweep or reset from
		// the new counts.
		UpdateChallengeBtn();
	}

	public void OnResetWKAck(Msg msg)
	{
		Debug.Log("reset ack");
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_ResetWKAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_ResetWKAck>();
		// Success needs no dialog; both paths refresh the button text at the end.
		if(string.IsNullOrEmpty(ack.error))
		{
		}else
		{
			UIDialog.Open(DataSet.GetErrorString(ack.error));
		}
		UpdateChallengeBtn();
	}

	/// <summary>
	/// FloorInfo only activates buttons whose index is below the number of same-level friends, so
	/// entry 0 exists as long as the friend list hasn't changed since then.
	/// </summary>
	public void OnTop1(GameObject go)
	{
		detailbub.gameObject.SetActive (true);
		detailbub.BubbleInfo(SameLevelFriend(selectlevel)[0], null);
	}

	public void OnTop2(GameObject go)
	{
		detailbub.gameObject.SetActive (true);
		detailbub.BubbleInfo(SameLevelFriend(selectlevel)[1], null);
	}

	public void OnTop3(GameObject go)
	{
		detailbub.gameObject.SetActive (true);
		detailbub.BubbleInfo(SameLevelFriend(selectlevel)[2], null);
	}

	/// <summary>
	/// Returns the friends whose level equals lev, in myfriends order; the list is empty when none
	/// match.
	/// </summary>
	public List<GameFriendMgr.Friend> SameLevelFriend(int lev)
	{
		List<GameFriendMgr.Friend> samelev = new List<GameFriendMgr.Friend> ();
		int i = GamePlayer.LocalPlayer.Friend.myfriends.Count;
		for(int j = 0; j < i; ++j)
		{
			GameFriendMgr.Friend fd = GamePlayer.LocalPlayer.Friend.myfriends[j];
			if(fd.level == lev) samelev.Add(fd);
		}
		return samelev;
	}

	public void FloorInfo(config_wk floor)
	{
		wk_key.text = string.Format("{0}/{1}",GamePlayer.LocalPlayer.YS,GamePlayer.LocalPlayer.GetMaxYS());
		selectlevel = floor.level;
		// Hides all five enemy slots first so a floor with fewer enemies doesn't keep slots from
		// the previously shown floor. enemies needs at least five entries, and at least as many as
		// the floor's enemy list.
		for(int i = 0; i < 5; ++i)
		{
			enemies[i].gameObject.SetActive(false);
		}
		int i2 = DataSet.RelicsEnemiesID(floor).Count;
		for(int j = 0; j < i2; ++j)
		{
			enemies[j].gameObject.SetActive(true);
			enemies[j].SmallRobotInfo(DataSet.RelicsEnemiesID(floor)[j]);
		}
		powerneed.text = string.Format("{0}", floor.power);
		floortitle.text = string.Format(DataSet.text("ui_floor_fight_1"),floor.level);
		for(int i3 = 0; i3 < 3; ++i3)
		{
			top3player[i3].gameObject.SetActive(false);
		}
		List<GameFriendMgr.Friend> samelev = SameLevelFriend (floor.level);
		// Caps the friend icons at three: five matching friends show three, and one shows one.
		int i4 = samelev.Count > 3 ? 3 : samelev.Count;
		for(int i5 = 0; i5 < i4; ++i5)
		{
			top3player[i5].gameObject.SetActive(true);
			playericon[i5].mainTexture = ResourceManager.LoadIcon (samelev[i5].player.icon);
		}

        rewardicon.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(floor.item_id).icon);
        rewardstring.text = string.Format("{0}X{1}", DataSet.GetItem(floor.item_id).name, floor.item_num);

        // Indexed by level - 1; a value above zero marks a cleared floor, which gets the passed
        // mark and a disabled button.
        int state = GamePlayer.LocalPlayer.wk_state[floor.level - 1];
		if(state > 0)
		{
			achievedmark.SetActive(true);
			challengebtn.isEnabled = false;
			challengebtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_already_pass");
            powerneed.text = string.Format("{0}", floor.power);
		}

		Debug.Log (GetTheNewOpen ());
		// An uncleared floor can be entered only when it is the first uncleared one; later floors
		// are shown as not open.
		if(state == 0 && floor.level == GetTheNewOpen())
		{
			achievedmark.SetActive(false);
			challengebtn.isEnabled = true;
			challengebtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_in_yj");
		}
		if(state == 0 && floor.level != GetTheNewOpen())
		{
			achievedmark.SetActive(false);
			challengebtn.isEnabled = false;
			challengebtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_no_open");
		}
        againreward_kn.text = floor.sd_kn.ToString();
	}

	/// <summary>
	/// Returns the 1-based level of the first floor whose wk_state is zero, or floors.Count when
	/// every floor is cleared, so the last floor stays selected. With states {2, 1, 0, 0} it
	/// returns 3; with {1, 1} it returns 2; it returns 0 when floors is empty.
	/// </summary>
	public int GetTheNewOpen()
	{
		int i = floors.Count;
		int lev = i;
		for(int j = 0; j < i; ++j)
		{
			if(GamePlayer.LocalPlayer.wk_state[j] == 0)
			{
				lev = j + 1;
				break;
			}
		}
		return lev;
	}

	/// <summary>
	/// Destroys every row object and empties floobj so CreatFloors can rebuild without duplicates.
	/// </summary>
	public void DestroyObj()
	{
		int i = floobj.Count;
		for(int j = 0; j < i; ++j)
		{
			CallFloor go = floobj[j] as CallFloor;
			Destroy(go.gameObject);
		}
		floobj.Clear();
	}
    public void CreatFloors()
    {
        DestroyObj();
        int i = floors.Count;
        for (int j = 0; j < i; ++j)
        {
            CallFloor go = NGUITools.AddChild(father, son).GetComponent<CallFloor>();
            // Stacks rows 110 units apart from y 175 downward: row 0 at 175, row 1 at 65, row 2 at
            // -45.
            go.transform.localPosition = new Vector3(0, 175 - j * 110, 0);
            floobj.Add(go);

            go.FloorInfo(floors[j]);
            go.obj1.SetActive(true);
            // Uncleared rows show obj2 and get their button disabled; cleared rows show obj1.
            if (GamePlayer.LocalPlayer.wk_state[j] == 0)
            {
                go.obj1.SetActive(false);
                go.obj2.SetActive(true);
                go.GetComponent<UIButton>().enabled = false;
            }
            if (GamePlayer.LocalPlayer.wk_state[j] > 0)
            {
                go.obj1.SetActive(true);
                go.obj2.SetActive(false);
            }

            if (GamePlayer.LocalPlayer.wk_state[j] == 2)
            {
            }

            // The first uncleared row, or the last row when all are cleared, overrides the
            // settings above: it starts toggled on, is clickable and shows obj1.
            if (j == GetTheNewOpen() - 1)
            {
                go.transform.GetComponent<UIToggle>().startsActive = true;
                go.GetComponent<UIButton>().enabled = true;
                go.obj1.SetActive(true);
                go.obj2.SetActive(false);
            }
        }
    }




	/// <summary>
	/// Clears Instance however the object is destroyed, so the next Open builds a new screen.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;
	}
	
	public static UIRelics Instance;
	/// <summary>
	/// Returns the screen already open, or else instantiates the UIRelics prefab from Resources
	/// under the UI root.
	/// </summary>
	public static UIRelics Open()
	{
		if(Instance != null) return Instance;
		GameObject go = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UIRelics"));
		Instance = go.GetComponent<UIRelics>();
		return Instance;
	}
	
	public static void Close()
	{
		if(Instance == null) return;
		GameObject.Destroy(Instance.gameObject);
		Instance = null;
	}
}
