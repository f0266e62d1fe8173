/*
 * Receives server acknowledgement and notification messages and routes each one to the UI panel or
 * game object that should react, usually through that target's static Instance. Many handlers pass
 * the same message to every matching panel that is open, so one ack can update several screens at
 * once. Others call a single panel without a null check and so expect it to be open. Chat messages
 * become display records in per-channel static lists on PopCommunicationPanel, newest first and
 * capped near DataSet.world.client_max_chat_lines. Replay playback takes two calls that share
 * video_body, and the card-draw handlers share one pattern: hide the waiting UI, then show an
 * error dialog or a one- or ten-item result popup.
 */
using static GameWorld;
using static GamePlayer;
using UnityEngine;

public class EventHook : MonoBehaviour
{
    /// <summary>
    /// Holds the last replay ack. PlayVideoAck writes it and OnLoadVideoSceneFinished reads it
    /// after the scene load completes, so PlayVideoAck must run first. A later replay ack
    /// overwrites it.
    /// </summary>
    private Msg_s2c_PlayVideoAck video_body;
    /// <summary>
    /// Set to true whenever a world-channel chat message arrives. Union and private messages leave
    /// it alone, and nothing in this class sets it back to false.
    /// </summary>
    public static bool havenewmsg = false;

    /// <summary>
    /// A skill-point reset ack is handed to the robot-skill panel's OnBuySkillPointAck.
    /// UIFactory.Instance is used without a null check, so the factory UI must exist.
    /// </summary>
    private void OnResetSkillpointAck(Msg msg)
    {
        UIFactory.Instance.robotskill.OnBuySkillPointAck(msg);
    }

    private void OnLoginAck(Msg msg)
    {
        Login.OnLoginAck(msg);
    }

    /// <summary>
    /// Turns an incoming chat message into a communitycontentformat record and adds it to the list
    /// for its channel. The three channel blocks are separate ifs, and a channel that is none of
    /// World, Union or Private is dropped without being stored. Each record copies sender name, VIP
    /// level, text, channel, time and player id, and keeps the raw message in msg.
    /// </summary>
    private void OnChatAck(Msg msg)
    {
        Msg_s2c_Chat sc_msg = msg.BodyToObject<Msg_s2c_Chat>();

        //世界聊天
        if (sc_msg.channel == (int)GameWorld.ChannelType.World)
        {
            // Only world messages raise havenewmsg.
            havenewmsg = true;

            PopCommunicationPanel.communitycontentformat detailed_content;
            detailed_content = new PopCommunicationPanel.communitycontentformat();
            detailed_content.msg = sc_msg;
            detailed_content.name = sc_msg.name;
            detailed_content.vip = sc_msg.vipLevel;
            detailed_content.content = sc_msg.content;
            detailed_content.channel = sc_msg.channel;
            detailed_content.time = sc_msg.time;
            detailed_content.playerid = sc_msg.player_id;
            // A null or empty link leaves isvideo, link and videoid unset, so the entry carries no
            // video reference.
            if (!string.IsNullOrEmpty(sc_msg.link))
            {
                detailed_content.isvideo = true;
                detailed_content.link = sc_msg.link;
                detailed_content.videoid = sc_msg.videoId;
            }

            // New entries go in at index 0, so the list stays newest first. While Count is at most
            // the cap the list only grows, so it can reach cap + 1 entries. After that, each
            // insert first removes the oldest entry at the end. With a cap of 50, the 51st message
            // makes Count 51, and every later message removes one entry and adds one, keeping
            // Count at 51.
            if (PopCommunicationPanel.worldcommunicatelist.Count <= DataSet.world.client_max_chat_lines)
            {
                PopCommunicationPanel.worldcommunicatelist.Insert(0, detailed_content);
            }
            else
            {
                PopCommunicationPanel.worldcommunicatelist.RemoveAt(PopCommunicationPanel.worldcommunicatelist.Count - 1);
                PopCommunicationPanel.worldcommunicatelist.Insert(0, detailed_content);
            }

            // The panel is redrawn only when it exists and is showing the world channel. Otherwise
            // the entry is only stored in the list. The input box is cleared before the redraw.
            if (PopCommunicationPanel.Instance != null && PopCommunicationPanel.s_channel == (int)GameWorld.ChannelType.World)
            {
                PopCommunicationPanel.Instance.input.value = string.Empty;
                PopCommunicationPanel.Instance.ShowMsg(PopCommunicationPanel.worldcommunicatelist);
            }
        }


        //公会聊天
        if (sc_msg.channel == (int)GameWorld.ChannelType.Union)
        {
            // Same record building as the world block, without touching havenewmsg.
            PopCommunicationPanel.communitycontentformat detailed_content;
            detailed_content = new PopCommunicationPanel.communitycontentformat();
            detailed_content.msg = sc_msg;
            detailed_content.name = sc_msg.name;
            detailed_content.vip = sc_msg.vipLevel;
            detailed_content.content = sc_msg.content;
            detailed_content.channel = sc_msg.channel;
            detailed_content.time = sc_msg.time;
            detailed_content.playerid = sc_msg.player_id;
            if (!string.IsNullOrEmpty(sc_msg.link))
            {
                detailed_content.isvideo = true;
                detailed_content.link = sc_msg.link;
                detailed_content.videoid = sc_msg.videoId;
            }

            // Same newest-first capping as the world list, applied to unioncommunicatelist.
            if (PopCommunicationPanel.unioncommunicatelist.Count <= DataSet.world.client_max_chat_lines)
            {
                PopCommunicationPanel.unioncommunicatelist.Insert(0, detailed_content);
            }
            else
            {
                PopCommunicationPanel.unioncommunicatelist.RemoveAt(PopCommunicationPanel.unioncommunicatelist.Count - 1);
                PopCommunicationPanel.unioncommunicatelist.Insert(0, detailed_content);
            }

            // The panel is redrawn only when it exists and is on the union channel.
            if (PopCommunicationPanel.Instance != null && PopCommunicationPanel.s_channel == (int)GameWorld.ChannelType.Union)
            {
                PopCommunicationPanel.Instance.input.value = string.Empty;
                PopCommunicationPanel.Instance.ShowMsg(PopCommunicationPanel.unioncommunicatelist);
            }
        }

        //私聊
        if (sc_msg.channel == (int)GameWorld.ChannelType.Private)
        {
            PopCommunicationPanel.communitycontentformat detailed_content;
            detailed_content = new PopCommunicationPanel.communitycontentformat();
            detailed_content.msg = sc_msg;
            detailed_content.name = sc_msg.name;
            detailed_content.vip = sc_msg.vipLevel;
            detailed_content.content = sc_msg.content;
            detailed_content.channel = sc_msg.channel;
            detailed_content.time = sc_msg.time;
            detailed_content.playerid = sc_msg.player_id;
            // The new-private-chat markers turn on only when three things hold: the text is
            // non-empty, a local player exists, and the sender's player_id differs from the local
            // player's id. Messages from the local player and link-only messages with empty text
            // do not light them. Both marker objects are switched on together.
            if (!string.IsNullOrEmpty(sc_msg.content))
            {
                if (GamePlayer.LocalPlayer != null 
                    && sc_msg.player_id != GamePlayer.LocalPlayer.GetID() 
                    && PopCommunicationPanel.Instance != null)
                {
                    PopCommunicationPanel.Instance.mark_new_personal_chat.SetActive(true);
                    PopCommunicationPanel.Instance.mark_new_personal_chat_s.SetActive(true);
                }
            }
            if (!string.IsNullOrEmpty(sc_msg.link))
            {
                detailed_content.isvideo = true;
                detailed_content.link = sc_msg.link;
                detailed_content.videoid = sc_msg.videoId;
            }

            // Same capping rule for personalcommunicatelist, so it also holds at most cap + 1
            // entries.
            if (PopCommunicationPanel.personalcommunicatelist.Count <= DataSet.world.client_max_chat_lines)
            {
                PopCommunicationPanel.personalcommunicatelist.Insert(0, detailed_content);
            }
            else
            {
                PopCommunicationPanel.personalcommunicatelist.RemoveAt(PopCommunicationPanel.personalcommunicatelist.Count - 1);
                PopCommunicationPanel.personalcommunicatelist.Insert(0, detailed_content);
            }

            

            // Unlike the world and union blocks, the input box is not cleared when the private
            // list is redrawn.
            if (PopCommunicationPanel.Instance != null && PopCommunicationPanel.s_channel == (int)GameWorld.ChannelType.Private)
            {
                PopCommunicationPanel.Instance.ShowMsg(PopCommunicationPanel.personalcommunicatelist);
            }
            // When the GM panel is open, private messages whose text starts with '/' are handed to
            // AddCmdMsg. The body is deserialized a second time for this check.
            if (UIPanelGM.Instance != null)
            {
                Msg_s2c_Chat content = msg.BodyToObject<Msg_s2c_Chat>();

                // IsNullOrEmpty runs before content[0], because indexing an empty string would
                // throw.
                if (!string.IsNullOrEmpty(content.content) && content.content[0] == '/')
                {
                    UIPanelGM.Instance.AddCmdMsg(content.content);
                }
            }
        }
    }

    /// <summary>
    /// Receives the ack and takes no action.
    /// </summary>
    private void OnGroupSetAck(Msg msg)
    {
    }

    private void OnUpSkillAck(Msg msg)
    {
        UIFactory.Instance.robotskill.OnUpSkillAck(msg);
    }

    /// <summary>
    /// PopPanel.Instance is used without a null check, so this ack expects the equip popup to
    /// exist.
    /// </summary>
    private void OnEquipAck(Msg msg)
    {
        PopPanel.Instance.OnEquipAck(msg);
    }

    /// <summary>
    /// Evolve and add-star acks both go to the same evolve panel under UIFactory.
    /// </summary>
    private void OnEvolveAck(Msg msg)
    {
        UIFactory.Instance.evolovepanel.OnEvolveAck(msg);
    }

    private void OnUpLevelAck(Msg msg)
    {
        UIFactory.Instance.uplvpanel.OnUpLevelAck(msg);
    }

    private void OnAddStarAck(Msg msg)
    {
        UIFactory.Instance.evolovepanel.OnAddStarAck(msg);
    }

    /// <summary>
    /// UILaboratory must be open: Instance is dereferenced directly here, unlike in OnSellItemAck.
    /// </summary>
    private void OnUseItemAck(Msg msg)
    {
        UILaboratory.Instance.OnUseItemAck(msg);
    }

    /// <summary>
    /// Each open panel that sells items gets the ack, not just the first one found.
    /// </summary>
    private void OnSellItemAck(Msg msg)
    {
        if (UILaboratory.Instance != null)
        {
            UILaboratory.Instance.OnSellItemAck(msg);
        }
        if (ShopPanel.Instance != null)
        {
            ShopPanel.Instance.OnSellItemAck(msg);
        }
    }

    /// <summary>
    /// Buy acks go to every shop that is open: general, arena, union, versus, group, VIP and
    /// diamond. The same msg is passed to each with no filtering here.
    /// </summary>
    private void OnBuyAck(Msg msg)
    {
        if (ShopPanel.Instance != null)
        {
            ShopPanel.Instance.OnBuyAck(msg);
        }
        if (UIJJC.Instance != null)
        {
            UIJJC.Instance.jjcshoppanel.OnBuyAck(msg);
        }
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.unionshoppanel.OnBuyAck(msg);
        }
        if (UIVFighting.Instance != null)
        {
            UIVFighting.Instance.vshoppanel.OnBuyAck(msg);
        }
        if (UIPanelGroup.Instance != null)
        {
            // The group shop is the ShopPanel component on UIPanelGroup's shopObject, looked up
            // with GetComponent on each call.
            UIPanelGroup.Instance.shopObject.GetComponent<ShopPanel>().OnBuyAck(msg);
        }
        if (UIVipShopPanel.Instance != null)
        {
            UIVipShopPanel.Instance.OnBuyAck(msg);
        }
        if (DiamondShopPanel.Instance != null)
        {
            DiamondShopPanel.Instance.OnBuyAck(msg);
        }
    }

    /// <summary>
    /// Refresh acks fan out like buy acks, except that DiamondShopPanel does not receive them.
    /// </summary>
    private void OnFreshAck(Msg msg)
    {
        if (ShopPanel.Instance != null)
        {
            ShopPanel.Instance.OnFreshAck(msg);
        }
        if (UIJJC.Instance != null)
        {
            UIJJC.Instance.jjcshoppanel.OnFreshAck(msg);
        }
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.unionshoppanel.OnFreshAck(msg);
        }
        if (UIVFighting.Instance != null)
        {
            UIVFighting.Instance.vshoppanel.OnFreshAck(msg);
        }
        if (UIPanelGroup.Instance != null)
        {
            UIPanelGroup.Instance.shopObject.GetComponent<ShopPanel>().OnFreshAck(msg);
        }
        if (UIVipShopPanel.Instance != null)
        {
            UIVipShopPanel.Instance.OnFreshAck(msg);
        }
    }

    /// <summary>
    /// The laboratory must be open, since its parts popup is reached with no null check.
    /// </summary>
    private void OnCompoundCardAck(Msg msg)
    {
        UILaboratory.Instance.poppartspanel.OnCompoundCardAck(msg);
    }

    /// <summary>
    /// The task list is passed to each open panel that shows tasks: task panel, daily sign-in,
    /// share and welfare.
    /// </summary>
    private void OnTaskListAck(Msg msg)
    {
        if (TaskPanel.Instance != null)
        {
            TaskPanel.Instance.OnTaskListAck(msg);
        }
        if (UIDaySignPanel.Instance != null)
        {
            UIDaySignPanel.Instance.OnTaskListAck(msg);
        }
        if (UISharePanel.Instance != null)
        {
            UISharePanel.Instance.OnGetTaskListAck(msg);
        }
        if (UIFuliPanel.Instance != null)
        {
            UIFuliPanel.Instance.OnTaskListAck(msg);
        }

    }

    /// <summary>
    /// Reward acks go to UIFighting first, then to the same task-related panels as OnTaskListAck.
    /// </summary>
    private void OnGetTaskRewardAck(Msg msg)
    {
        if (UIFighting.Instance != null)
        {
            UIFighting.Instance.OnGetRewardAck(msg);
        }
        if (TaskPanel.Instance != null)
        {
            TaskPanel.Instance.OnGetRewardAck(msg);
        }
        if (UIDaySignPanel.Instance != null)
        {
            UIDaySignPanel.Instance.OnGetRewardAck(msg);
        }
        if (UISharePanel.Instance != null)
        {
            UISharePanel.Instance.OnGetTaskRewardAck(msg);
        }
        if (UIFuliPanel.Instance != null)
        {
            UIFuliPanel.Instance.OnGetRewardAck(msg);
        }
        
    }

    /// <summary>
    /// HideWaitingUI runs before anything else, so the waiting indicator closes on both success and
    /// error. An empty error means success, and the length of data then picks the popup. Exactly 1
    /// item opens the single-item popup, exactly 10 opens the ten-item popup, and any other count
    /// shows nothing.
    /// </summary>
    private void OnGetCardAck(Msg msg)
    {
        Engine.HideWaitingUI();

        Msg_s2c_ChoukaAck body = msg.BodyToObject<Msg_s2c_ChoukaAck>();

        if (string.IsNullOrEmpty(body.error))
        {
            if (body.data.Length == 1)
            {
                // box_unlock is reset to false here, so only the first draw ack after it was set
                // opens the storage-context popup.
                if (PopStoragePanel.box_unlock)
                {
                    PopStoragePanel.box_unlock = false;

                    PopGetOnePanel.Open(PopGetOnePanel.uid_popStorage).LoadOneProps(body.data);
                }

                // This check does not depend on box_unlock. If both hold, PopGetOnePanel.Open is
                // called twice, first with uid_popStorage and then with uid_gainCard.
                // GainCardPanel is notified only in this branch.
                if (GainCardPanel.Instance != null)
                {
                    PopGetOnePanel.Open(PopGetOnePanel.uid_gainCard).LoadOneProps(body.data);
                    GainCardPanel.Instance.OnGetCardAck();
                }

            }
            else if (body.data.Length == 10)
            {
                // Same consume-once rule for box_unlock, applied to the ten-item popup.
                if (PopStoragePanel.box_unlock)
                {
                    PopStoragePanel.box_unlock = false;

                    PopGetTenPanel.Open(PopGetTenPanel.uid_popStorage).LoadTenProps(body.data);
                }

                if (GainCardPanel.Instance != null)
                {
                    PopGetTenPanel.Open(PopGetTenPanel.uid_gainCard).LoadTenProps(body.data);
                    GainCardPanel.Instance.OnGetCardAck();
                }

            }
        }
        else
        {
            // A non-empty error is used as a key for DataSet.GetErrorString, and the resulting
            // text is shown in a dialog.
            UIDialog.Open(DataSet.GetErrorString(body.error));
        }
    }

    /// <summary>
    /// These arena handlers use UIJJC.Instance with no null check, so the arena panel must be open
    /// when these acks arrive.
    /// </summary>
    private void OnOpponentAck(Msg msg)
    {
        UIJJC.Instance.OnOpponentAck(msg);
    }

    private void OnRankAck(Msg msg)
    {
        UIJJC.Instance.OnRankAck(msg);
    }

    private void OnRecordAck(Msg msg)
    {
        UIJJC.Instance.OnRecordAck(msg);
    }

    private void OnJJCPlayerInfoAck(Msg msg)
    {
        if (UIJJC.Instance != null)
        {
            UIJJC.Instance.OnJJCPlayerInfoAck(msg);
        }
    }

    /// <summary>
    /// Arena fight acks go to a static method on PopOpponentPanel, so no panel instance is needed
    /// to reach it.
    /// </summary>
    private void OnJJCFightAck(Msg msg)
    {
        PopOpponentPanel.OnJJCFightAck(msg);
    }

    /// <summary>
    /// First step of replay playback. It hides the waiting UI, keeps the decoded body in
    /// video_body, and on success loads static_map asynchronously with OnLoadVideoSceneFinished as
    /// the completion callback. On error nothing is loaded, and the error text is shown.
    /// </summary>
    private void PlayVideoAck(Msg msg)
    {
        Engine.HideWaitingUI();

        video_body = msg.BodyToObject<Msg_s2c_PlayVideoAck>();

        if (string.IsNullOrEmpty(video_body.error))
        {
            Engine.Instance.LoadLevelAsync(video_body.static_map, OnLoadVideoSceneFinished);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(video_body.error));
        }
    }

    /// <summary>
    /// Runs as the completion callback of the scene load started in PlayVideoAck, reading the body
    /// saved there. The JSON in video_body.scene is deserialized by NetSerialize, and its first
    /// object is cast to GameMap; an explicit cast throws if that object is not a GameMap. The
    /// video payload is wrapped in a root JSNode and passed to SerializeVideo with true, and then
    /// GameMap.video keeps the whole body.
    /// </summary>
    private void OnLoadVideoSceneFinished()
    {
        NetSerialize nets = new NetSerialize();
        nets.fromJSONString(video_body.scene);

        GameMap game_map = (GameMap)nets.Objects[0];

        JSDocument document = new JSDocument();
        JSDocument.JSNode node = new JSDocument.JSNode("root", video_body.video);
        game_map.SerializeVideo(true, node);

        GameMap.video = video_body;
    }

    /// <summary>
    /// Team-setting acks reach every open arena, trade or group panel. For the group panel, the
    /// waiting UI is hidden, the set-group popup is closed and the text keyed client_eventhook_0 is
    /// shown.
    /// </summary>
    private void SetGroupAck(Msg msg)
    {
        if (UIJJC.Instance != null)
        {
            Debug.Log("返回设置竞技场队伍消息");
            UIJJC.Instance.SetGroupAck(msg);
        }
        if (TradePanel.Instance != null)
        {
            Debug.Log("返回设置贸易队伍消息");
            TradePanel.Instance.SetTradeGroupAck(msg);
        }
        if ( UIPanelGroup.Instance != null)
        {
            Engine.HideWaitingUI();
            PopSetGroupPanel.Close();
            UIDialog.Open(DataSet.text("client_eventhook_0"));
        }
    }

    /// <summary>
    /// Quick-battle acks go to whichever of the fight popup, laboratory and factory are open.
    /// Several can be called for one ack.
    /// </summary>
    private void OnQuickBattleAck(Msg msg)
    {
        Debug.Log("扫荡eventhook");
        if(PopFightPanel.Instance != null)
        {
            PopFightPanel.Instance.OnQuickBattleAck(msg);
        }
        if(UILaboratory.Instance != null)
        {
            UILaboratory.Instance.OnQuickBattleAck(msg);
        }
        if(UIFactory.Instance != null)
        {
            UIFactory.Instance.OnQuickBattleAck(msg);
        }     
    }

    /// <summary>
    /// Trade handlers use TradePanel.Instance directly, so the trade panel must be open.
    /// </summary>
    private void OnTakeOffAck(Msg msg)
    {
        TradePanel.Instance.OnTakeOffAck(msg);
    }

    private void BoatLevelUpAck(Msg msg)
    {
        TradePanel.Instance.boatleveluppanel.BoatLevelUpAck(msg);
    }

    private void OnSearchAck(Msg msg)
    {
        TradePanel.Instance.OnSearchAck(msg);
    }

    private void OnRobBoatAck(Msg msg)
    {
        TradePanel.Instance.OnRobBoatAck(msg);
    }

    /// <summary>
    /// Union member lists go both to the union panel and to the six-slot versus group popup, each
    /// if open.
    /// </summary>
    private void OnGetUnionMemberAck(Msg msg)
    {
        if(UIUnion.Instance != null)
        {
            UIUnion.Instance.OnGetUnionMemberAck(msg);
        }
        if(PopVFightingSetGroup6.Instance != null)
        {
            PopVFightingSetGroup6.Instance.OnGetUnionMemberAck(msg);
        }
    }

    private void OnGetAvliableMCListAck(Msg msg)
    {
        if (PopFightPanel.Instance != null)
        {
            PopFightPanel.Instance.OnGetAvliableMCListAck(msg);
        }           
    }

    private void OnSetAskInfoAck(Msg msg)
    {
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.partunionsetpanel.OnSetAskInfoAck(msg);
        }
    }

    /// <summary>
    /// From here the union sub-panel handlers use UIUnion.Instance without a null check and expect
    /// the union panel to be open.
    /// </summary>
    private void OnGetApplicantAck(Msg msg)
    {
        UIUnion.Instance.OnGetApplicantAck(msg);
    }

    private void OnAcceptAck(Msg msg)
    {
        UIUnion.Instance.partapplicantpanel.OnAcceptAck(msg);
    }

    private void OnSendRobotAck(Msg msg)
    {
        UIUnion.Instance.partbarrackspanel.OnSendRobotAck(msg);
    }

    private void OnRecvRobotAck(Msg msg)
    {
        UIUnion.Instance.partbarrackspanel.OnRecvRobotAck(msg);
    }

    private void OnPosUpAck(Msg msg)
    {
        UIUnion.Instance.partmembermanagepanel.OnPosUpAck(msg);
    }

    private void OnPosDownAck(Msg msg)
    {
        UIUnion.Instance.partmembermanagepanel.OnPosDownAck(msg);
    }

    private void OnSetNoticeAck(Msg msg)
    {
        UIUnion.Instance.partunion2.OnSetNoticeAck(msg);
    }

    private void OnDestroyUnionAck(Msg msg)
    {
        UIUnion.Instance.OnDestroyUnionAck(msg);
    }

    private void OnSearchUnionAck(Msg msg)
    {
        UIUnion.Instance.OnSearchUnionAck(msg);
    }

    /// <summary>
    /// Gold and power purchase acks require BuyAttentionPanel to be open.
    /// </summary>
    private void OnBuyGoldAck(Msg msg)
    {
        BuyAttentionPanel.Instance.OnBuyGoldAck(msg);
    }

    private void OnBuyPowerAck(Msg msg)
    {
        BuyAttentionPanel.Instance.OnBuyPowerAck(msg);
    }

    /// <summary>
    /// The versus panel must be open for the defense reward ack.
    /// </summary>
    private void OnGetDefRewardAck(Msg msg)
    {
        Debug.Log("eventhook");
        UIVFighting.Instance.OnGetDefRewardAck(msg);
    }

    /// <summary>
    /// Unlike the broadcast handlers, this is an else-if chain. Only the first open panel in the
    /// order fight popup, role creation, main table receives the ack. With both PopFightPanel and
    /// MainTable open, MainTable gets nothing.
    /// </summary>
    private void OnEnterLevelAck(Msg msg)
    {
        if (PopFightPanel.Instance != null)
        {           
            PopFightPanel.Instance.OnEnterLevelAck(msg);
        }
        else if (UICreatRole.Instance != null)
        {
            UICreatRole.Instance.OnEnterLevelAck(msg);
        }
        else if(MainTable.Instance != null)
        {
            MainTable.Instance.OnEnterLevelAck(msg);
        }
    }

    private void OnCreatePlayerAck(Msg msg)
    {
        UICreatRole.Instance.OnCreateRoleAck(msg);
    }

    private void OnGetUnionInfoAck(Msg msg)
    {
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.OnGetUnionInfoAck(msg);
        }
    }

    private void OnCreateUnionAck(Msg msg)
    {
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.partcreateunionpanel.OnCreateUnionAck(msg);
        }
    }

    private void OnJoinUnionAck(Msg msg)
    {
        if (UIUnion.Instance != null)
        {
            UIUnion.Instance.OnJoinUnionAck(msg);
        }
    }

    private void OnEnterDefenseAck(Msg msg)
    {
        if (UIVFighting.Instance != null)
        {
            UIVFighting.Instance.OnEnterDefenseAck(msg);
        }
    }

    private void OnCheckNewInfoAck(Msg msg)
    {
        if(MainTable.Instance != null)
        {
            MainTable.Instance.OnCheckNewInfoAck(msg);
        }
    }

    /// <summary>
    /// The waiting UI is hidden even when no set-group popup is open to take the ack.
    /// </summary>
    private void OnEnterActivityLevelAck(Msg msg)
    {
        Engine.HideWaitingUI();
        if (PopSetGroupPanel.Instance != null)
        {
            PopSetGroupPanel.Instance.OnEnterActivityLevelAck(msg);
        }
    }

    private void OnPlaceOrderAck(Msg msg)
    {
        if(TopUpPanel.Instance != null)
        {
            TopUpPanel.Instance.OnPlaceOrderAck(msg);
        }
    }

    /// <summary>
    /// Takes a Msg_sync_Guide instead of a Msg, and its only effect is hiding the waiting UI.
    /// </summary>
    private void OnNotifyGuideEnd(Msg_sync_Guide msg)
    {
        Engine.HideWaitingUI();
    }

    private void OnGetVipRewardAck(Msg msg)
    {
        if(TopupPanel2.Instance != null)
        {
            TopupPanel2.Instance.OnGetVipRewardAck(msg);
        }
    }

    private void OnGetLandsInfoAck(Msg msg)
    {
        if (UnionFightingPanel.Instance != null)
        {
            UnionFightingPanel.Instance.OnGetLevelInfoAck(msg);
        }
    }

    /// <summary>
    /// These three union-war handlers require PopUnionFightPanel to be open.
    /// </summary>
    private void OnGetLandInfoAck(Msg msg)
    {
        PopUnionFightPanel.Instance.OnGetLandDetailInfoAck(msg);
    }

    private void OnUnionCallWarAck(Msg msg)
    {
        PopUnionFightPanel.Instance.OnUnionCallWarAck(msg);
    }

    private void OnUnionRobotSet18(Msg msg)
    {
        PopUnionFightPanel.Instance.OnUnionRobotSet18(msg);
    }

    private void OnUnionRobotUnSet18(Msg msg)
    {
        Debug.Log("unset18");
        PopUnionFightPanel.Instance.OnUnionRobotUnSet18(msg);
    }

    private void OnUnionChangeGold(Msg msg)
    {
        if (PartUnionBank.Instance != null)
        {
            PartUnionBank.Instance.OnUnionChangeGold(msg);
        }
    }

    /// <summary>
    /// Group-room events call static methods on UIPanelGroup, so no Instance is needed to reach
    /// them.
    /// </summary>
    private void OnStartAck(Msg msg)
    {
        UIPanelGroup.Event_OnStartAck(msg);
    }

    private void OnLeaveAck(Msg msg)
    {
        UIPanelGroup.Event_OnLeaveAck(msg);
    }

    private void OnReadyAck(Msg msg)
    {
        UIPanelGroup.Event_OnReadyAck(msg);
    }

    private void OnNotifyReady(Msg msg)
    {
        UIPanelGroup.Event_OnNotifyReady(msg);
    }

    private void OnNotifyRestart(Msg msg)
    {
        UIPanelGroup.Event_OnNotifyRestart(msg);
    }

    private void OnCheckUnionMap(Msg msg)
    {
        if(PopUnionFightPanel.Instance != null)
        {
            PopUnionFightPanel.Instance.OnCheckUnionMapAck(msg);
        }
    }

    /// <summary>
    /// The holiday handlers use NationalDay.Instance directly and require that screen to exist.
    /// </summary>
    private void OnHolidayRankAck(Msg msg)
    {
        NationalDay.Instance.OnHolidayRankAck(msg);
    }

    /// <summary>
    /// Follows the same flow as OnGetCardAck, but always uses the gain-card popup context and then
    /// notifies NationalDay. Before showing the popup it calls TDGAItem.OnPurchase with 1 and 200
    /// for one draw, or 1 and 200 * 9 = 1800 for ten. Any other count records nothing and shows
    /// nothing.
    /// </summary>
    private void OnHolidayChoukaAck(Msg msg)         //抽七天乐卡
    {
        Engine.HideWaitingUI();

        Msg_s2c_HolidayChoukaAck body = msg.BodyToObject<Msg_s2c_HolidayChoukaAck>();

        if (string.IsNullOrEmpty(body.error))
        {
            if (body.data.Length == 1)
            {
                TDGAItem.OnPurchase("活动抽卡", 1, 200);
                PopGetOnePanel.Open(PopGetOnePanel.uid_gainCard).LoadOneProps(body.data);
                NationalDay.Instance.OnHolidayChoukaAck(msg);
            }
            else if (body.data.Length == 10)
            {
                TDGAItem.OnPurchase("活动抽卡", 1, 200 * 9);
                PopGetTenPanel.Open(PopGetTenPanel.uid_gainCard).LoadTenProps(body.data);
                NationalDay.Instance.OnHolidayChoukaAck(msg);
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(body.error));
        }
    }

    private void OnGetHolidayRewardAck(Msg msg)
    {
        NationalDay.Instance.OnGetHolidayRewardAck(msg);
    }

    /// <summary>
    /// When the laboratory is open, the ack goes to its equipment popup. When UIFactory is open, it
    /// goes to PopPanel's popcompound instead, which also needs PopPanel.Instance to be set.
    /// </summary>
    private void OnCompoundEquipAck(Msg msg)
    {
        if(UILaboratory.Instance != null)
        {
            UILaboratory.Instance.popequipmentpanel.OnCompoundEquipAck(msg);
        }
        if(UIFactory.Instance != null)
        {
            PopPanel.Instance.popcompound.OnCompoundEquipAck(msg);
        }
        
    }

    /// <summary>
    /// Receives an already typed Msg_s2c_BuyLevelTicketAck and passes it to each open fight popup,
    /// laboratory and factory.
    /// </summary>
    private void OnBuyLevelTicketAck(Msg_s2c_BuyLevelTicketAck ack)
    {
        if(PopFightPanel.Instance != null)
        {
            PopFightPanel.Instance.OnBuyLevelTicketAck(ack);
        }
        if(UILaboratory.Instance != null)
        {
            UILaboratory.Instance.OnBuyLevelTicketAck(ack);
        }
        if(UIFactory.Instance != null)
        {
            UIFactory.Instance.OnBuyLevelTicketAck(ack);
        }
    }

    /// <summary>
    /// Activity ticket acks go to the dungeon panel's difficulty popup, and UICarbon must be open.
    /// </summary>
    private void OnBuyActivityTicketAck(Msg_s2c_BuyActivityTicketAck msg)
    {
        UICarbon.Instance.popdifpanel.OnBuyActivityTicketAck(msg);
    }

    /// <summary>
    /// Account-related acks such as leaving a union, renaming, icon changes and platform rewards go
    /// to SystemSetPanel only when it is open.
    /// </summary>
    private void OnLeaveUnionAck(Msg msg)
    {
        if(SystemSetPanel.Instance != null)
        {
            SystemSetPanel.Instance.OnLeaveUnionAck(msg);
        }
    }

    private void OnChangeNameAck(Msg msg)
    {
        if(SystemSetPanel.Instance != null)
        {
            SystemSetPanel.Instance.OnChangeNameAck(msg);
        }
    }

    private void OnChangeIconAck(Msg msg)
    {
        Debug.Log("genghuantubiao");
        if(SystemSetPanel.Instance != null)
        {
            SystemSetPanel.Instance.OnChangeIconAck(msg);
        }
    }

    private void OnGetPlatformRewardAck(Msg msg)
    {
        if(SystemSetPanel.Instance != null)
        {
            SystemSetPanel.Instance.OnGetPlatformRewardAck(msg);
        }
    }

    /// <summary>
    /// Most friend handlers call UIFriendsPanel.Instance directly and need the friends panel open.
    /// </summary>
    private void OnDeleteAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnDeleteAck(msg);
    }

    private void OnBlessAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnBlessAck(msg);
    }

    /// <summary>
    /// If the friends panel is closed, the ack still ends the wait. The waiting UI is hidden and
    /// the text keyed client_eventhook_1 is shown.
    /// </summary>
    private void OnAskAck(Msg msg)
    {
        if(UIFriendsPanel.Instance != null)
        {
            UIFriendsPanel.Instance.OnAskAck(msg);
        }
        else
        {
            Engine.HideWaitingUI();
            UIDialog.Open(DataSet.text("client_eventhook_1"));
        }
    }

    private void OnAcceptFriAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnAcceptFriAck(msg);
    }

    private void OnCancelAskAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnCancelAskAck(msg);
    }

    private void OnGetSysFriendsAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnSysFriendsAck(msg);
    }

    private void OnSearchFriendAck(Msg msg)
    {
        UIFriendsPanel.Instance.OnSearchFriendAck(msg);
    }

    /// <summary>
    /// Takes no message and does nothing.
    /// </summary>
    private void OnSaveAck()
    {
    }

    /// <summary>
    /// Pilot skill and develop acks require UIPilotPanel to be open.
    /// </summary>
    private void OnSkillUpAck(Msg msg)
    {
        UIPilotPanel.Instance.OnSkillUpAck(msg);
    }

    private void OnDevelopAck(Msg msg)
    {
        UIPilotPanel.Instance.developvaluepanel.OnDevelopAck(msg);
    }

    private void OnGetBossInfoAck(Msg msg)
    {
        if(UIWorldBoss.Instance != null)
        {
            UIWorldBoss.Instance.OnGetBossInfoAck(msg);
        }
    }

    /// <summary>
    /// Boss attack acks go to the set-group popup without a null check, while buff and cooldown
    /// resets go straight to UIWorldBoss.
    /// </summary>
    private void OnAttackBossAck(Msg msg)
    {
        PopSetGroupPanel.Instance.OnAttackBossAck(msg);
    }

    private void OnAddBuffAck(Msg msg)
    {
        UIWorldBoss.Instance.OnAddBuffAck(msg);
    }

    private void OnResetCDAck(Msg msg)
    {
        UIWorldBoss.Instance.OnResetCDAck(msg);
    }

    private void OnSuperEvolutionAck(Msg msg)
    {
        UIPanelSuperEvolution.Instance.OnSuperEvolutionAck(msg);
    }

    private void OnResetJJC_CDAck(Msg msg)
    {
        if(UIJJC.Instance != null)
        {
            UIJJC.Instance.OnResetJJC_CDAck(msg);
        }
    }

    private void OnInviteFriendAck(Msg msg)
    {
        if(UISharePanel.Instance != null)
        {
            UISharePanel.Instance.OnInviteFriendAck(msg);
        }
    }

    private void OnShareZoneAck(Msg msg)
    {
        if(UISharePanel.Instance != null)
        {
            UISharePanel.Instance.OnShareZoneAck(msg);
        }
    }

    private void OnRequestNewKeyAck(Msg msg)
    {
        if(UISharePanel.Instance != null)
        {
            UISharePanel.Instance.OnRequestNewKeyAck(msg);
        }
    }

    private void OnCanPlaceOrderAck(Msg msg)
    {
        if(TopUpPanel.Instance != null)
        {
            TopUpPanel.Instance.OnCanPlaceOrderAck(msg);
        }
    }

    /// <summary>
    /// Receives the ack and takes no action.
    /// </summary>
    private void OnDeliverOrderAck(Msg msg)
    {
    }

    private void OnSendQuestionAck(Msg msg)
    {
        if(SystemSetPanel.Instance != null)
        {
            SystemSetPanel.Instance.panelQuestion.OnSendMsgAck(msg);
        }
    }

    private void OnWKBattleAck(Msg msg)
    {
        if(PopSetGroupPanel.Instance != null)
        {
            PopSetGroupPanel.Instance.OnWKBattleAck(msg);
        }
    }

    /// <summary>
    /// The reward ack is passed to the current map viewed as a GameMapWK through an 'as' cast. It
    /// runs only when a map instance exists.
    /// </summary>
    private void OnGetWKRewardAck(Msg msg)
    {
        if(GameMap.Instance != null)
        {
            GameMapWK map = GameMap.Instance as GameMapWK;
            map.OnGetWKRewardAck(msg);
        }
    }

    private void OnBindAccountAck(Msg msg)
    {
        if (UIBindAccount.Instance != null)
        {
            UIBindAccount.Instance.OnBindAccountAck(msg);
        }
    }

    /// <summary>
    /// The super-mirror handlers call their panels without null checks, so the matching panel must
    /// be open.
    /// </summary>
    private void SetBlessGradeAck(Msg msg)   //设置祝福回来
    {
        UISuperMirrorPanel.Instance.SetBlessGradeAck(msg);
    }

    private void SuperMirrorFightAck(Msg msg)  //超级镜像展示队伍回来
    {
        PopSetGroupPanel.Instance.SuperMirrorFightAck(msg);
    }

    private void BuySuperMirrorCountAck(Msg msg)    //购买超级镜像次数回来
    {
        UISuperMirrorPanel.Instance.BuySuperMirrorCountAck(msg);
    }

    private void OnBrokenEquipsAck(Msg msg)
    {
        EquipBroken.Instance.OnBrokenEquipsAck(msg);
    }

    private void OnLockDiamondAck(Msg msg)
    {
        UIDiamondSystemPanel.Instance.OnLockDiamondAck(msg);
    }

    private void OnSweepWKAck(Msg msg)       //扫荡元素次元回来
    {
        UIRelics.Instance.OnSweepWKAck(msg);
    }

    private void OnResetWKAck(Msg msg)       //重置回来
    {
        UIRelics.Instance.OnResetWKAck(msg);
    }

    /// <summary>
    /// Same flow as the holiday draw, using the lucky-prize popup context and notifying
    /// UILuckyPrizePanel. Purchase tracking uses 100 for one draw and 100 * 9 = 900 for ten.
    /// </summary>
    private void OnLuckyChouJiangAck(Msg msg)     //扭蛋抽回来
    {
        Engine.HideWaitingUI();

        Msg_s2c_LuckyChouJiangAck body = msg.BodyToObject<Msg_s2c_LuckyChouJiangAck>();

        if (string.IsNullOrEmpty(body.error))
        {
            if (body.data.Length == 1)
            {
                TDGAItem.OnPurchase("扭蛋抽卡", 1, 100);
                PopGetOnePanel.Open(PopGetOnePanel.uid_luckyPrize).LoadOneProps(body.data);
                UILuckyPrizePanel.Instance.OnLuckyChouJiangAck(msg);
            }
            else if (body.data.Length == 10)
            {
                TDGAItem.OnPurchase("扭蛋抽卡", 1, 100*9);
                PopGetTenPanel.Open(PopGetTenPanel.uid_luckyPrize).LoadTenProps(body.data);
                UILuckyPrizePanel.Instance.OnLuckyChouJiangAck(msg);
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(body.error));
        }
    }

    private void OnGetLuckyChouJiangInfoAck(Msg msg)    //获取扭蛋抽卡信息
    {
        UILuckyPrizePanel.Instance.OnLuckyChouJiangInfoAck(msg);
    }

    private void GetSelfChouJiangLogsAck(Msg msg)    //获取扭蛋抽卡记录
    {
        UILuckyPrizePanel.Instance.OnGetSelfChouJiangLogsAck(msg);
    }

    private void OnBlessAllFriendsAck(Msg msg)        //祝福所有好友
    {
        UIFriendsPanel.Instance.OnBlessAllAck(msg);
    }

    /// <summary>
    /// Key purchases for the relics screen require UIRelics to be open.
    /// </summary>
    private void OnBuyYaoShiWKAck(Msg msg)          //购买钥匙
    {
        UIRelics.Instance.OnBuyKeyAck(msg);
    }

    /// <summary>
    /// Auto boss-battle acks are dropped silently when the world boss panel is closed.
    /// </summary>
    private void OnAutoAttackBossAck(Msg msg)       //battleboss
    {
        if (UIWorldBoss.Instance != null)
        {
            UIWorldBoss.Instance.AutoAck(msg);
        }
    }

    private void OnJinShengAck(Msg msg)            //进升
    {
        UIPilotPanel.Instance.developvaluepanel.OnGradeAck(msg);
    }

    private void OnBuyjjccountAck(Msg msg)        //购买jjc次数返回
    {
        if (UIJJC.Instance != null)
        {
            UIJJC.Instance.OnBuyjjccountAck(msg);
        }
    }

    /// <summary>
    /// Language acks go to the static SystemSetResponse, so no panel needs to be open.
    /// </summary>
    private void OnSettingLanguageAck(Msg msg)    //语言设置返回
    {
        SystemSetResponse.OnSettingLanguageAck(msg);
    }

    /// <summary>
    /// UICarbon must be open to receive activity state.
    /// </summary>
    private void OnGetActStateAck(Msg msg)    //获得活动状态返回
    {
        UICarbon.Instance.OnGetActStateAck(msg);
    }
}
