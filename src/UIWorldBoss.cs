/*
 * Runs the world-boss screen as a single instance created by Open and removed by Close or OnBack.
 * Start wires the buttons and asks the server for boss info. Each button handler sends a request
 * and shows a waiting overlay; the matching Ack method receives the server reply, hides the
 * overlay and redraws. OnGetBossInfoAck stores the fight time left and the cooldown as snapshots
 * and resets ctime, and Update counts both down on the labels from there. Update also re-polls
 * boss info on a fixed interval and spawns floating numbers while the boss is alive.
 * GameObjectUtil holds two helpers that instantiate a prefab under a parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class UIWorldBoss : MonoBehaviour
{
    public UIImageButton backbtn;
    public UIImageButton rolebtn;
    public UILabel bossname;
    public UITexture bossimage;
    public UISlider bosshp;
    public UILabel hppercent;
    public UIImageButton[] buffbtn;
    public UILabel[] buffcost;
    public UILabel buffeffect;
    public UILabel lefttime;
    public UILabel myrank;
    public UILabel mydamage;
    public UIPanel father;
    public GameObject son;
    public UIImageButton challengebtn;
    public UILabel cdtime;
    /// <summary>
    /// b_l_time and cd_time are the fight time left and the cooldown in seconds from the last
    /// boss-info reply; ctime counts seconds since that reply, so each displayed value is the
    /// snapshot minus ctime.
    /// </summary>
    float b_l_time, cd_time, ctime;
    public PopRolePanel poprolepanel;
    public DetailBubble detailbub;
    public GameObject flybld;
    public GameObject label_hp_prefab;
    public UIButton autobtn;
    /// <summary>
    /// time counts down to the next floating number; ptime counts up to the next boss-info poll.
    /// </summary>
    float time,ptime;
    /// <summary>
    /// True only when the last boss info had both hp and time left; it gates the floating numbers
    /// in Update.
    /// </summary>
    bool world_boss;
    /// <summary>
    /// Rank rows now on screen; Destroycbrobj destroys and empties them before each rebuild.
    /// </summary>
    public List<CallBossDamageRank> cbrobj = new List<CallBossDamageRank>();

    /// <summary>
    /// Set by Open and cleared by Close and OnDestroy, so Open returns the existing panel instead
    /// of creating a second one.
    /// </summary>
    public static UIWorldBoss Instance;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(rolebtn.gameObject).onClick = OnRole;
        UIEventListener.Get(buffbtn[0].gameObject).onClick = OnBuff1;
        UIEventListener.Get(buffbtn[1].gameObject).onClick = OnBuff2;
        UIEventListener.Get(challengebtn.gameObject).onClick = OnChallenge;
        UIEventListener.Get(autobtn.gameObject).onClick = OnAuto;
        flybld.SetActive(true);
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetBossInfo, null);

        // The toggle is set from the player's stored auto-attack flag rather than left at the
        // prefab's state.
        autobtn.GetComponent<UIToggle>().value = GamePlayer.LocalPlayer.autoAttackBoss;
        autobtn.GetComponent<UIToggle>().startsChecked = GamePlayer.LocalPlayer.autoAttackBoss;
    }

    /// <summary>
    /// Every path that goes ahead sends the same eMT_c2s_autoAttackBoss message, whether the player
    /// is turning auto-attack on or off; the reply arrives in AutoAck.
    /// </summary>
    public void OnAuto(GameObject go)
    {
        if (!GamePlayer.LocalPlayer.autoAttackBoss)
        {
            // With this flag already set the request is sent at once, with no confirmation dialog.
            if (GamePlayer.LocalPlayer.autoAttackBossCostDimond)
            {
                Engine.ShowWaitingUI();
                Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_autoAttackBoss, null);
                return;
            }
            else
            {
                // Below the VIP level the prompt quotes the diamond cost; at or above it a
                // different prompt is shown. Both confirm through OnConfirm.
                if (GamePlayer.LocalPlayer.vipLevel < DataSet.world.world_boss_auto_atk_vip_open_lv)
                {
                    string msg = string.Format(DataSet.text("ui_cost_to_auto_q_1"), DataSet.world.world_boss_auto_atk_cost_diamond);
                    UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirm);
                }
                else 
                {
                    UIDialog.Open(DataSet.text("ui_have_the_auto_manager_to_set_q_1"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirm);
                }
            }
        }
        else
        {
            UIDialog.Open(DataSet.text("ui_cancel_auto_boss"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirm);
        }
    }

    /// <summary>
    /// Only the ok button sends the request; any other choice sets the toggle back to the player's
    /// current flag, undoing the click's visual change.
    /// </summary>
    void OnConfirm(string name)
    {
        if(name == DataSet.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_autoAttackBoss, null);
        }else
        {
            autobtn.GetComponent<UIToggle>().value = GamePlayer.LocalPlayer.autoAttackBoss;
            autobtn.GetComponent<UIToggle>().startsChecked = GamePlayer.LocalPlayer.autoAttackBoss;
            return;
        }
    }

    /// <summary>
    /// Syncs the toggle to the player's auto-attack flag as it stands when the reply is handled, on
    /// success and on error alike.
    /// </summary>
    public void AutoAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_AutoAttackBossAck p = msg.BodyToObject<GameWorld.Msg_s2c_AutoAttackBossAck>();
        if (string.IsNullOrEmpty(p.error))
        {
            autobtn.GetComponent<UIToggle>().value = GamePlayer.LocalPlayer.autoAttackBoss;
            autobtn.GetComponent<UIToggle>().startsChecked = GamePlayer.LocalPlayer.autoAttackBoss;

            // On success below the VIP level a diamond purchase is reported, whichever way the
            // flag was switched.
            if(GamePlayer.LocalPlayer.vipLevel < DataSet.world.world_boss_auto_atk_vip_open_lv)
            {
                TDGAItem.OnPurchase("自动boss战斗", 1, DataSet.world.world_boss_auto_atk_cost_diamond);
            }

            if (GamePlayer.LocalPlayer.autoAttackBoss)
            {
                UIDialog.Open(DataSet.text("ui_auto_boss_success"));
            }
            else
            {
                UIDialog.Open(DataSet.text("ui_cancel_auto_boss_success"));
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(p.error));

            autobtn.GetComponent<UIToggle>().value = GamePlayer.LocalPlayer.autoAttackBoss;
            autobtn.GetComponent<UIToggle>().startsChecked = GamePlayer.LocalPlayer.autoAttackBoss;
        }
    }

    // Update is called once per frame
    void Update()
    {
        time -= Time.deltaTime;    
        ptime += Time.deltaTime;    
		ctime += Time.deltaTime;
        // A new floating number appears every 0.2 to 0.8 seconds, chosen at random each time, and
        // only while world_boss is true.
        if(time < 0 && world_boss)
        {
            flyblood();
            time = UnityEngine.Random.Range(0.2f, 0.8f);
        }
        // Polls boss info every world_boss_update_time seconds without the waiting overlay; the
        // reply resets ctime and both countdown snapshots.
        if(ptime > DataSet.world.world_boss_update_time)
        {
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetBossInfo, null);
            ptime = 0;
        }
		if(cd_time > 0){
			// Both values are truncated before subtracting: with cd_time 30 and ctime 12.4 this
			// gives 30 - 12 = 18 seconds shown. At zero or below the label switches to the ready
			// text, which OnChallenge checks.
			int time = (int)cd_time- (int)ctime;
			if(time > 0){
                cdtime.text = string.Format(DataSet.text("ui_cd_time_1"), time);
			}else{
				cdtime.text = string.Format(DataSet.text("ui_fight_go"));
			}
		}
		if(b_l_time > 0){
            // The difference is truncated, then split into minutes and seconds: b_l_time 125 and
            // ctime 5 give 120, shown as 2 and 0.
            lefttime.text = string.Format(DataSet.text("ui_m_s_2"), (int)(b_l_time - ctime)/60, (int)(b_l_time - ctime)%60);
		}
    }

    /// <summary>
    /// Spawns one label under flybld that fades out and rises 100 units from a random start, and is
    /// removed after one second.
    /// </summary>
    public void flyblood()
    {
        int num = 1;
        for (int i = 0; i < num; i++)
        {
            UILabel t = NGUITools.AddChild(flybld, label_hp_prefab).GetComponent<UILabel>();
            TweenAlpha a = t.gameObject.AddComponent<TweenAlpha>();
            a.from = 1f;
            a.to = 0f;
            a.PlayForward();
            TweenPosition p = t.gameObject.AddComponent<TweenPosition>();
            p.from = new Vector3((float)UnityEngine.Random.Range(-100, 100), (float)UnityEngine.Random.Range(-100, 0), 0f);
            p.to = p.from + new Vector3(0f, 100f, 0f);
            p.PlayForward();

            // About one label in ten also scales up by half over 0.2 seconds.
            if(UnityEngine.Random.value < 0.1f)
            {
                TweenScale s = t.gameObject.AddComponent<TweenScale>();
                s.from = Vector3.one;
                s.to = new Vector3(1.5f, 1.5f, 1f);
                s.duration = 0.2f;
                s.PlayForward();
            }
            // The number shown is random between -160000 and -20000; no server damage value is
            // used.
            t.text = UnityEngine.Random.Range(-160000, -20000).ToString();
            t.gameObject.AddComponent<DestroyThisTimed>().time = 1f;
        }
    }

    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }

    public void OnRole(GameObject go)
    {
        poprolepanel.gameObject.SetActive(true);
        poprolepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_world_boss;
    }

    public void OnBuff1(GameObject go)
    {
        Engine.ShowWaitingUI();
        GameWorld.Msg_c2s_AddBuff p = new GameWorld.Msg_c2s_AddBuff();
        p.type = 0;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_AddBuff, p);
    }
    /// <summary>
    /// Static flag set only by OnBuff2 so OnAddBuffAck knows to report a diamond purchase; the ack
    /// clears it whatever the outcome.
    /// </summary>
    public static bool diamondcost = false;
    public void OnBuff2(GameObject go)
    {
        diamondcost = true;
        Engine.ShowWaitingUI();
        GameWorld.Msg_c2s_AddBuff p = new GameWorld.Msg_c2s_AddBuff();
        p.type = 1;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_AddBuff, p);
    }

    /// <summary>
    /// The challenge needs fight time left and a finished cooldown. The cooldown is judged by
    /// comparing the label text with the ready text, so that label is the state this method reads.
    /// </summary>
    public void OnChallenge(GameObject go)
    {
		if(b_l_time <= 0){
            UIDialog.Open(DataSet.text("ui_no_in_fight_time"));
			return;
		}

        if (cdtime.text != DataSet.text("ui_fight_go"))
        {
            // While the cooldown runs, the player is offered a paid reset; confirming goes through
            // Onresetcd.
            string msg = string.Format(DataSet.text("ui_cost_to_cd_q1"), DataSet.world.world_boss_reset_cd_diamond);
            UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, Onresetcd);
            return;
        }
        PopSetGroupPanel.Open(0);  
    }
    /// <summary>
    /// Only the ok button sends the reset request; its reply arrives in OnResetCDAck.
    /// </summary>
    public void Onresetcd(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ResetCD, null);
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// Fills the static parts of the screen from the game's data tables; OnGetBossInfoAck calls it
    /// on every successful reply.
    /// </summary>
    public void WorldBossInfo()
    {
		bossname.text = string.Format("{0}",DataSet.GetMonster(DataSet.world.world_boss_monster_id).name);
        bossimage.mainTexture = ResourceManager.LoadTexture(DataSet.world.world_boss_pucture);
        buffcost[0].text = string.Format("{0}",DataSet.world.world_boss_add_buff_gold);
        buffcost[1].text = string.Format("{0}",DataSet.world.world_boss_add_buff_diamond);
    }

    /// <summary>
    /// Rebuilds the rank list from the reply, skipping null entries. Rows keep their array index
    /// for position and index, so a null leaves a gap.
    /// </summary>
    public void CreatRankList(GameWorld.PlayerDamageInfo[] p)
    {
        Destroycbrobj();
        int num = p.Length;
        int count = 0;
        for(int i = 0; i < num; i ++)
        {
            if(p[i] != null)
            {
                count ++;
            }
        }
        for (int i = 0; i < num; i++)
        {
            if(p[i] != null)
            {
                CallBossDamageRank ca = NGUITools.AddChild(father.gameObject, son).GetComponent<CallBossDamageRank>();
                // Rows step down 70 units from y = 160: index 0 sits at 160 and index 3 at -50.
                ca.transform.localPosition = new Vector3(0, 160 - i * 70, 0);
                ca.index = i;
                ca.DamageRankInfo(p[i]);
                cbrobj.Add(ca);

                // With fewer than five entries every row has drag scrolling turned off.
                if(count < 5)
                {
                    ca.GetComponent<UIDragScrollView>().enabled = false;
                }
            }
        }
    }

    public void Destroycbrobj()
    {
        int num = cbrobj.Count;
        for (int i = 0; i < num; i++)
        {
            CallBossDamageRank ca = cbrobj[i];
            UnityEngine.Object.Destroy(ca.gameObject);
        }
        cbrobj.Clear();
    }
    #region GetBossInfo
    public void OnGetBossInfoAck(Msg msg)
    {

        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetBossInfoAck p = msg.BodyToObject<GameWorld.Msg_s2c_GetBossInfoAck>();
        if(string.IsNullOrEmpty(p.error))
        {
            // The floating numbers run only when both hp and time left are above zero.
            world_boss = p.boss_hp > 0 && p.time_left > 0;
            bosshp.value = (float)p.boss_hp/(float)p.boss_maxhp;
			// A full-hp boss shows 99.99 instead of 100.00; otherwise hp 500 of 2000 gives 25.00%.
			float boss = (p.boss_hp == p.boss_maxhp?99.99f:(p.boss_hp*100f/p.boss_maxhp));
            hppercent.text = string.Format("{0}%",boss.ToString("F2"));
            myrank.text = string.Format("{0}",p.my_rank);
            string my_damage;
            // Above one million the damage is divided by 10000 and put into a text template, so
            // 2,500,000 is shown as 250 in that format.
            if (p.my_damage > 1000000)
            {
                my_damage = string.Format(DataSet.text("ui_money_w_1"), (p.my_damage / 10000));
            }
            else
            {
                my_damage = p.my_damage.ToString();
            }
            mydamage.text = string.Format("{0}", my_damage);
            buffeffect.text = string.Format("{0}",p.my_buff);
            b_l_time = p.time_left;
            cd_time = p.my_cd;
			// Restarts the elapsed counter so Update measures both countdowns from this reply.
			ctime = 0;
            
            // A positive cooldown leaves the label for Update to fill on the next frame.
            if (cd_time <= 0)
            {
                cdtime.text = string.Format(DataSet.text("ui_fight_go"));
            }
            WorldBossInfo();
            CreatRankList(p.rank);
        }else
        {
            UIDialog.Open(DataSet.GetErrorString(p.error));
        }
    }
    public void OnAddBuffAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_AddBuffAck p = msg.BodyToObject<GameWorld.Msg_s2c_AddBuffAck>();
        if (string.IsNullOrEmpty(p.error))
        {
            if (diamondcost)
            {
                TDGAItem.OnPurchase("购买BOSSBUFF", 1, DataSet.world.world_boss_add_buff_diamond);
            }
            // A successful buff re-requests boss info so the buff effect and ranks refresh.
            if (p.success)
            {
                UIDialog.Open(DataSet.text("ui_cheer_success"));
                Engine.ShowWaitingUI();
                Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetBossInfo, null);
            }
            else
            {
                UIDialog.Open(DataSet.text("ui_cheer_fail"));
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(p.error));
        }
        diamondcost = false;
    }

    public void OnResetCDAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_ResetCDAck p = msg.BodyToObject<GameWorld.Msg_s2c_ResetCDAck>();
        if (string.IsNullOrEmpty(p.error))
        {
            TDGAItem.OnPurchase("重置bossCD", 1, DataSet.world.world_boss_reset_cd_diamond);
            UIDialog.Open(DataSet.text("ui_cz_success"));
            // Setting the ready text here is what lets the next OnChallenge pass its cooldown
            // check.
            cdtime.text = string.Format(DataSet.text("ui_fight_go"));
            cd_time = 0;
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(p.error));
        }
    }
    #endregion  
    void OnDestroy()
    {
        Instance = null;
    }

    //打开
    public static UIWorldBoss Open()
    {
        // Returns the live panel if there is one, so repeated calls never stack panels.
        if (Instance != null)
            return Instance;
        //如果没有实例，生成预设体并添加脚本
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIWorldBossPanel") as GameObject).GetComponent<UIWorldBoss>();
        return Instance;
    }

    //关闭
    public static void Close()
    {
        if (Instance == null)
            return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
public static class GameObjectUtil
{
    /// <summary>
    /// Instantiates the prefab and, when a parent is given, keeps the prefab's own local position,
    /// rotation and scale under it; the new object takes the parent's layer.
    /// </summary>
    public static GameObject AddChild2(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = new Vector3(prefab.transform.localPosition.x, prefab.transform.localPosition.y, prefab.transform.localPosition.z);
            t.localRotation = new Quaternion(prefab.transform.localRotation.x, prefab.transform.localRotation.y, prefab.transform.localRotation.z, prefab.transform.localRotation.w);
            t.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Like AddChild2 but resets the child to zero position, identity rotation and unit scale. With
    /// a null parent the instance is returned unparented.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
