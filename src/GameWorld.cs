/*
 * Defines the network protocol for the game world: the MsgType numbering, the body classes for
 * requests and replies, and a singleton NetObject that routes incoming server replies to named
 * handlers and sends a periodic ping. ProcessNetMessage is the inbound path. It checks the
 * message's integer type and forwards the whole Msg, still undecoded, to a handler picked by a
 * string name; only the message-box reply is decoded here. UpdatePing is the outbound path and
 * needs repeated calls to move its timer. The static Instance set by the constructor is how other
 * code reaches the world object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class GameWorld : NetObject
{
	/// <summary>
	/// Set by the constructor, so it holds the most recently constructed GameWorld and stays null
	/// until one exists.
	/// </summary>
	public static GameWorld Instance = null;
	
	/// <summary>
	/// Values are implicit from zero: World is 0, Union 1, System 2, Private 3. Chat and share
	/// bodies carry the channel as a plain int, so reordering these members changes what those ints
	/// mean.
	/// </summary>
	public enum ChannelType
	{
		World,
		Union,
		System,
		Private
	}
	
	/// <summary>
	/// Implicit values IOS 0, QQ 1, WX 2 follow declaration order, so new members must be appended
	/// to keep existing numbers stable.
	/// </summary>
	public enum LoginType : int
	{
	    IOS,
	    QQ,
		WX
	}
	
	/// <summary>
	/// Every member takes its position as its integer value, and messages carry that integer as
	/// their type. eMT_c2s_Ping is 0, eMT_s2c_PingAck is 1 and eMT_s2l_Login is 2. Inserting or
	/// removing a member anywhere shifts every later number, so both ends of the connection must
	/// use the same list in the same order; new types belong at the end.
	/// </summary>
	public enum MsgType : int
	{
        eMT_c2s_Ping,
        eMT_s2c_PingAck,
		
		eMT_s2l_Login,
		eMT_l2s_LoginAck,
		eMT_s2db_DeleteUnion,
		eMT_s2db_SavePlayer,
		eMT_s2db_SaveWorld,
		eMT_s2db_LogItem,
		eMT_s2db_LogServer,
		eMT_s2db_LogMoney,
		eMT_s2db_LogLogin,
		eMT_s2db_LogPay,

        eMT_c2s_Login,
        eMT_s2c_LoginAck,
		
		eMT_c2s_CreatePlayer,
		eMT_s2c_CreatePlayerAck,
		
		eMT_c2s_Chat,
		eMT_s2c_ChatAck,

        eMT_c2s_EnterLevel,
        eMT_s2c_EnterLevelAck,

        eMT_c2s_SweepLevel,
        eMT_s2c_SweepLevelAck,
		
		eMT_c2s_SearchPlane,
		eMT_s2c_SearchPlaneAck,
		
		eMT_c2s_AttackPlane,
		eMT_s2c_AttackPlaneAck,
		
		eMT_c2s_GetUnionInfo,
		eMT_s2c_GetUnionInfoAck,
		
		eMT_c2s_CreateUnion,
		eMT_s2c_CreateUnionAck,
		
		eMT_c2s_SearchUnion,
		eMT_s2c_SearchUnionAck,
		
		eMT_c2s_JoinUnion,
		eMT_s2c_JoinUnionAck,
		
		eMT_c2s_DestroyUnion,
		eMT_s2c_DestroyUnionAck,
		
		eMT_c2s_EnterDefense,
		eMT_s2c_EnterDefenseAck,

		eMT_c2s_GetArenaInfo,//获取用户jjc信息和开关情况
		eMT_s2c_GetArenaInfoAck,
		
		eMT_c2s_ArenaGetOpponent,
		eMT_s2c_ArenaGetOpponentAck,
		
		eMT_c2s_ArenaBattle,
		eMT_s2c_ArenaBattleAck,
		
		eMT_c2s_ArenaGetRank,
		eMT_s2c_ArenaGetRankAck,
		
		eMT_c2s_ArenaCheckLog,
		eMT_s2c_ArenaCheckLogAck,
		
		eMT_s2c_ArenaNotifyNewLog,

		eMT_c2s_ChangeBattleGroup,
		eMT_s2c_ChangeBattleGroupAck,
		
		eMT_c2s_ShareVideo,
		
		eMT_s2db_SaveUnion,
		
		eMT_c2s_GetLevelInfo,
		eMT_s2c_GetLevelInfoAck,
		
		eMT_c2s_UnionDeclareWar,
		eMT_s2c_UnionDeclareWarAck,
		
		eMT_c2s_GetLevelDetailInfo,
		eMT_s2c_GetLevelDetailInfoAck,
		
		eMT_c2s_PlayVideo,
		eMT_s2c_PlayVideoAck,
		
		eMT_c2s_CheckUnionMap,
		eMT_s2c_CheckUnionMapAck,
		
		eMT_c2s_GetHolidayRank,
		eMT_s2c_GetHolidayRankAck,
		
		eMT_c2s_HolidayChouka,
		eMT_s2c_HolidayChoukaAck,
		
		eMT_c2s_GetHolidayReward,
		eMT_s2c_GetHolidayRewardAck,
		
		eMT_c2s_PlaceOrder,
		eMT_s2c_PlaceOrderAck,
		
		eMT_s2pay_PayTask,
		eMT_pay2s_PayTaskAck,
		
		eMT_c2s_QQLogin,
		
		eMT_s2l_QQLogin,
		
		eMT_s2db_LogChat,
		
		eMT_c2s_ChangeIcon,
		eMT_s2c_ChangeIconAck,
		
		eMT_c2s_ChangeName,
		eMT_s2c_ChangeNameAck,
		
		eMT_c2s_GetPlatformReward,
		eMT_s2c_GetPlatformRewardAck,
		
		eMT_c2s_GetRecommendedFriends,
		eMT_s2c_GetRecommendedFriendsAck,
		
		eMT_c2s_SearchFriend,
		eMT_s2c_SearchFriendAck,
		
		eMT_gw2s_Regist,

		eMT_c2s_GetBossInfo,
		eMT_s2c_GetBossInfoAck,
		eMT_c2s_AttackBoss,
		eMT_s2c_AttackBossAck,
		eMT_c2s_AddBuff,
		eMT_s2c_AddBuffAck,
		eMT_c2s_ResetCD,
		eMT_s2c_ResetCDAck,

		eMT_c2s_ResetJJC_CD,
		eMT_s2c_ResetJJC_CDAck,

		eMT_c2s_iosCanPlaceOrder,
		eMT_s2c_iosCanPlaceOrderAck,

		eMT_c2s_iosDeliverOrder,
		eMT_s2c_iosDeliverOrderAck,

		eMT_s2db_LogQuestion,
		eMT_c2s_SendQuestion,
		eMT_s2c_SendQuestionAck,

		eMT_c2s_WK_Battle,
		eMT_s2c_WK_BattleAck,

		eMT_c2s_GetWKReward,
		eMT_s2c_GetWKRewardAck,

		eMT_c2s_BindAccount,
		eMT_s2c_BindAccountAck,
		eMT_s2l_BindAccount,
		eMT_l2s_BindAccountAck,

		eMT_s2l_LockAccount,
		eMT_l2s_LockAccountAck,

		eMT_c2s_ClickLink,
		eMT_s2c_MsgBox,

		eMT_c2s_SDK_Login,

		eMT_l2s_Pay,
		eMT_s2l_PayAck,
		eMT_s2l_Regist,
		eMT_l2s_Task,
		eMT_s2l_TaskAck,

		eMT_s2db_LogCode,

		eMT_c2s_LuckyChouJiang,
		eMT_s2c_LuckyChouJiangAck,
		
		eMT_c2s_GetLuckyChouJiangInfo,
		eMT_s2c_GetLuckyChouJiangInfoAck,
		
		eMT_c2s_autoAttackBoss,
		eMT_s2c_autoAttackBossAck,

		eMT_c2s_BuyAreanFightNum,
		eMT_s2c_BuyAreanFightNumAck,
	}
	
	/// <summary>
	/// The trailing tag on each body class names the MsgType member it goes with. Classes without a
	/// tag are paired only by their name.
	/// </summary>
	public class Msg_s2l_Login //eMT_s2l_Login
	{
		/// <summary>
		/// clientNetId appears in both the login request and its ack, so an ack can be matched back
		/// to the client connection it answers.
		/// </summary>
		public long clientNetId;
		public string user;
		public string password;
	}
	
	public class Msg_l2s_LoginAck //eMT_l2s_LoginAck
	{
		public long clientNetId;
		public int result;
		public int accountId;
	}
	
	public class Msg_c2s_Chat //eMT_c2s_Chat
	{
		public int channel;
		public string name;
		public string content;
	}
	
	/// <summary>
	/// This is the body for eMT_s2c_ChatAck, which ProcessNetMessage forwards unchanged to the
	/// OnChatAck handler.
	/// </summary>
	public class Msg_s2c_Chat //eMT_s2c_ChatAck
	{
		public int channel;
		public long player_id;
		public string name;
		public int vipLevel;
		public string content;
		public string link;
		public long videoId;
		public string time;

		/// <summary>
		/// These four fields use the same names and types as Msg_c2s_ClickLink, so a link shown in
		/// chat has the same shape as the click request.
		/// </summary>
		public int link_type;
		public long arg1;
		public int arg2;
		public string arg3;
	}
	
	/// <summary>
	/// One class covers several kinds of login. The fields after type hold the extra platform
	/// values, and visitor with visitor_name covers guest play.
	/// </summary>
	public class Msg_c2s_Login //eMT_c2s_Login
	{
		public string user;
		public string password;
		public string device;
		public string mark;
		public bool visitor;
		public string visitor_name;

		public int type;
		public string openid;
		public string openkey;
		public string pay_token;
		public string appid;
		public string appkey;
		public string pf;
		public string pfkey;
	}
	
	/// <summary>
	/// playerData is raw bytes. Its decoding is left to the OnLoginAck handler, because this class
	/// only routes the message.
	/// </summary>
	public class Msg_s2c_LoginAck //eMT_s2c_LoginAck
	{
		public string result;
		public string lock_date;
		public int account_id;
		public bool visitor;
		public bool unbind;
		public byte[] playerData;
	}
	
	public class Msg_c2s_EnterLevel //eMT_c2s_EnterLevel
	{
		public int levelId;
		public long[] group;
	}
	
	public class Msg_s2c_EnterLevelAck //eMT_s2c_EnterLevelAck
	{
		public string result;
		public string static_map;
		public byte[] map;
	}
	
	public class Msg_c2s_SweepLevel //eMT_c2s_SweepLevel
	{
		public int levelId;
		public int gold;
		public int exp;
	}
	
	public class Msg_s2c_SweepLevelAck //eMT_s2c_SweepLevelAck
	{
		public string result;
		public int gold;
		public int exp;
		public int[] items;
		public int[] ext_items;
	}
	
	public class Msg_c2s_CreatePlayer //eMT_c2s_CreatePlayer
	{
		public int actorIndex;
		public string icon;
		public string name;
	}
	
	public class Msg_s2c_CreatePlayerAck //eMT_s2c_CreatePlayerAck
	{
		public string result;
		public byte[] playerData;
	}
	
	public class Msg_c2s_SearchPlane //eMT_c2s_SearchPlane
	{
		public long plane_id;
	}
	
	public class Msg_s2c_SearchPlaneAck //eMT_s2c_SearchPlaneAck
	{
		public int search_count;
		public string error;
		public GamePlane.PlaneInfo pi;
		public PlayerInfo playerInfo;

		public int fc;
	}
	
	public class Msg_c2s_AttackPlane //eMT_c2s_AttackPlane
	{
		public long my_planeId;
		public long planeId;
	}
	
	public class Msg_s2c_AttackPlaneAck //eMT_s2c_AttackPlaneAck
	{
		public string error;
		public string scene;
		public string video;
		public int exp;
		public int gold;
	}
	
	/// <summary>
	/// Used both as a list entry in Msg_s2c_GetUnionInfoAck and as the single result of
	/// Msg_s2c_SearchUnionAck.
	/// </summary>
	public class UnionAskInfo
	{
		public long id;
		public int guid;
		public string icon;
		public string name;
		public string declaration;
		public int minLevel;
		public bool ask;
	}
	
	public class Msg_s2c_GetUnionInfoAck //eMT_s2c_GetUnionInfoAck
	{
		public string error;	// 服务器失败
		public UnionAskInfo[] unions;
	}
	
	public class Msg_c2s_CreateUnion //eMT_c2s_CreateUnion
	{
		public string icon;
		public string name;
		public string declaration;
	}
	
	public class Msg_s2c_CreateUnionAck //eMT_s2c_CreateUnionAck
	{
		public string error;
	}
	
	public class Msg_c2s_SearchUnion //eMT_c2s_SearchUnion
	{
		public int unionId;
	}
	
	public class Msg_s2c_SearchUnionAck //eMT_s2c_SearchUnionAck
	{
		public string error;
		public UnionAskInfo union;
	}
	
	public class Msg_c2s_JoinUnion //eMT_c2s_JoinUnion
	{
		public long unionId;
	}
	
	public class Msg_s2c_JoinUnionAck //eMT_s2c_JoinUnionAck
	{
		public string error;
	}

	public class Msg_c2s_GetLevelInfo
	{
		public int[] level_ids;
	}
	
	/// <summary>
	/// Describes one level as territory: which union holds it, and which union has declared war on
	/// it with what gold cost and timing. Lists of these come back in Msg_s2c_GetLevelInfoAck, and
	/// a single one in the detail ack.
	/// </summary>
	public class LvInfo
	{
		public int level_id;
		public long owner_union_id;
		public string owner_union_name;
		public string owner_union_icon;
		public string owner_occupy_time;
		public long declared_war_union_id;
		public string declared_war_union_name;
		public string declared_war_union_icon;
		public string declared_war_time;
		public int declare_war_gold;
		public int declare_war_gold_next;
		public float declare_war_delay_time;
		public bool declare_war_end;//true unable cancel,声明战争结束
	}
	
	public class Msg_s2c_GetLevelInfoAck
	{
		public int my_territory_count;
		public int my_declare_war_count;
		public string my_max_occupy_time;
		public int my_ub_rate;
		public int my_gold_rate;
		public LvInfo[] owner;
	}

	public class Msg_c2s_GetLevelDetailInfo
	{
		public int level_id;
	}
	
	public class Msg_s2c_GetLevelDetailInfoAck
	{
		public LvInfo SimpleInfo;
		public PlayerInfo declare_man;
		public GameUnion.MercenaryInfo[] cards;
	}

	/// <summary>
	/// The MsgType pair these classes go with is not named by a tag. The closest members by name
	/// are eMT_c2s_UnionDeclareWar and its ack, and ProcessNetMessage forwards that ack to
	/// OnUnionCallWarAck.
	/// </summary>
	public class Msg_c2s_DeclareWar
	{
		public int level_id;
		public int gold;
	}
	
	public class Msg_s2c_DeclareWarAck
	{
		public string error;
	}

	public class Msg_c2s_EnterDefense //eMT_c2s_EnterDefense
	{
		public int defenseId;
	}
	
	public class Msg_s2c_EnterDefenseAck //eMT_s2c_EnterDefenseAck
	{
		public string error;
		public byte[] map;
	}
	
	public class Msg_c2s_DestroyUnion //eMT_c2s_DestroyUnion
	{
		public long unionid;
	}
	
	public class Msg_s2c_DestroyUnionAck //eMT_s2c_DestroyUnionAck
	{
		public string error;
	}
	
	public class Msg_s2c_GetArenaAck //eMT_s2c_GetArenaInfoAck
	{
		public ArenaMemberInfo arenaMember;
	}
	
	public class Msg_s2c_GetOpponentAck //eMT_s2c_ArenaGetOpponentAck
	{
		public ArenaMemberInfo[] opponents;
	}
	
	public class Msg_c2s_Battle //eMT_c2s_ArenaBattle
	{
		public long op;//对手
		public long[] group;
	}
	
	public class Msg_s2c_BattleAck //eMT_s2c_ArenaBattleAck
	{
		public string result;
		public string scene;
		public string video;
		public int[] reward_itemId;
		public int[] reward_itemNum;
	}
	
	public class Msg_s2c_GetRank //eMT_s2c_ArenaGetRankAck
	{
		public ArenaMemberInfo[] data;
	}
	
	public class Msg_s2c_GetLog //eMT_s2c_ArenaCheckLogAck
	{
		public string data;
	}

    public class Msg_c2s_ChangeBattleGroup //eMT_c2s_ChangeBattleGroup
    {
        public long[] group;
    }

    public class Msg_s2c_ChangeBattleGroupAck //eMT_s2c_ChangeBattleGroupAck
    {
        public int result;
    }
	
	public class Msg_c2s_LuckyChouJiang//eMT_c2s_LuckyChouJiang
	{
		public int type;//0白银1黄金2钻石

	}
	
	public class Msg_s2c_LuckyChouJiangAck//eMT_s2c_LuckyChouJiangAck
	{
		public string error;
		public GamePlayer.LotteryData[] data;
	}
	
	public class Msg_s2c_GetLuckyChouJiangInfoAck //eMT_s2c_GetLuckyChouJiangInfoAck
	{
		public string error;
		
		public int storeDiamond;
		public List<string> Luckiers_logs;

	}

	public class Msg_c2s_ShareVideo //eMT_c2s_ShareVideo
	{
		public int channel;
		public long vedioId;
		public string text;
	}
	
	public class Msg_c2s_PlayVideo //eMT_c2s_PlayVideo
	{
		public long vedioId;
	}
	
	public class Msg_s2c_PlayVideoAck //eMT_s2c_PlayVideoAck
	{
		public string error;
		public string static_map;
		public string scene;
		public string video;
		public bool victory;
		
		public string attackerName;
		public string attackerIcon;
		public int attackerLevel;
		
		public string targetName;
		public string targetIcon;
		public int targetLevel;
	}
	
	public class Msg_c2s_CheckUnionMap //eMT_c2s_CheckUnionMap
	{
		public int level_id;
	}
	
	public class Msg_s2c_CheckUnionMapAck //eMT_s2c_CheckUnionMapAck
	{
		public string error;
		public byte[] map;
	}

	public class Msg_s2c_GetHolidayRankAck //eMT_s2c_GetHolidayRankAck
	{
		public PlayerInfo[] players;
		public int[] scores;

		public int my_rank;
		public int my_score;
		public float my_free_time_left;
	}
	
	public class Msg_c2s_HolidayChouka //eMT_c2s_HolidayChouka
	{
		public int type;//0白银1黄金
	}
	
	public class Msg_s2c_HolidayChoukaAck //eMT_s2c_HolidayChoukaAck
	{
		public string error;
		public GamePlayer.LotteryData[] data;
	}
	
	public class Msg_s2c_GetHolidayRewardAck //eMT_s2c_GetHolidayRewardAck
	{
		public string error;
	}

	public class Msg_c2s_PlaceOrder
	{
		public int order_id;
	}
	
	public class Msg_s2c_PlaceOrderAck
	{
		public string error;
		public int code;
		public int balance;
	}

	public class Msg_c2s_iosCanPlaceOrder //eMT_c2s_iosCanPlaceOrder
	{
		public int order_id;
	}
	
	public class Msg_s2c_iosCanPlaceOrderAck //eMT_s2c_iosCanPlaceOrderAck
	{
		public bool result;
	}

	public class Msg_c2s_iosDeliverOrder //eMT_c2s_iosDeliverOrder
	{
		public int order_id;
		public string receipt;
	}
	
	public class Msg_s2c_iosDeliverOrderAck //eMT_s2c_iosDeliverOrderAck
	{
		public string error;
		public string status;
	}

	public class Msg_c2s_ChangeIcon //eMT_c2s_ChangeIcon
	{
		public string icon;
	}
	
	public class Msg_s2c_ChangeIconAck //eMT_s2c_ChangeIconAck
	{
		public string error;
		public string icon;
	}

	public class Msg_c2s_ChangeName //eMT_c2s_ChangeName
	{
		public string name;
	}
	
	public class Msg_s2c_ChangeNameAck //eMT_s2c_ChangeNameAck
	{
		public string error;
		public string name;
	}

	public class Msg_c2s_GetPlatformReward //eMT_c2s_GetPlatformReward
	{
		public string code;
	}
	
	public class Msg_s2c_GetPlatformRewardAck //eMT_s2c_GetPlatformRewardAck
	{
		public string error;
	}

	/// <summary>
	/// The body has no fields. The message type alone makes the request.
	/// </summary>
	public class Msg_c2s_BuyAreanFightNum //eMT_c2s_BuyAreanFightNum
	{
		//购买竞技场挑战次数
	    
	}
	
	public class Msg_s2c_BuyAreanFightNumAck //eMT_s2c_BuyAreanFightNumAck
	{
		public string error;
	}

	public class Msg_c2s_AutoAttackBoss
	{
		public int playerId;
	}
	
	public class Msg_s2c_AutoAttackBossAck
	{
		public string error;
	}
	
	public class Msg_c2s_SDK_Login
	{
		public int type;
		public string user;
		public string msg;
	}
	
	public class Msg_c2s_ClickLink //eMT_c2s_ClickLink
	{
		public int link_type;
		public long arg1;
		public int arg2;
		public string arg3;
	}

	public class Msg_s2c_MsgBox //eMT_s2c_MsgBox
	{
		public string msg;
	}

	public class Msg_c2s_BindAccount //eMT_c2s_BindAccount
	{
		public string question;
		public string answer;
	}
	
	public class Msg_s2c_BindAccountAck //eMT_s2c_BindAccountAck
	{
		public string error;
	}

	public class Msg_c2s_GetWKReward
	{
		public int level;
	}
	
	public class Msg_s2c_GetWKRewardAck
	{
		public string error;
		public int gold;
		public int[] items;
	}

	public class Msg_c2s_WK_Battle //eMT_c2s_WK_Battle
	{
		public int level;
		public long[] group;
	}
	
	public class Msg_s2c_WK_BattleAck //eMT_s2c_WK_BattleAck
	{
		public string error;
		public int level;
		public string scene;
		public string video;
		public bool items;
	}

	public class Msg_c2s_SendQuestion
	{
		public string title;
		public string msg;
	}
	
	public class Msg_s2c_SendQuestionAck
	{
		public string error;
	}

	public class Msg_s2c_ResetCDAck
	{
		public string error;
	}

	public class Msg_c2s_AddBuff
	{
		public int type;
	}
	
	public class Msg_s2c_AddBuffAck
	{
		public string error;
		public bool success;
	}

	public class Msg_c2s_AttackBoss
	{
		public long[] group;
	}
	
	public class Msg_s2c_AttackBossAck
	{
		public string error;
		public string scene;
		public string video;
		public int gold;
		public int def_money;
	}

	/// <summary>
	/// Groups a player with their cards and the damage they dealt. Msg_s2c_GetBossInfoAck carries
	/// an array of these as its rank list.
	/// </summary>
	public class PlayerDamageInfo
	{
		public PlayerInfo player;
		public CardInfo[] cards;
		public int damage;
		
		/// <summary>
		/// Adds up the fc of every card that is present. cards of {fc 100, null, fc 250} gives 100
		/// + 250 = 350, and an empty array gives 0.
		/// </summary>
		public int fc()
		{
			int r=0;
			for(int i=0; i<cards.Length; i++)
			{
				// Null entries are skipped, so empty card slots add nothing to the total.
				if(cards[i]!=null)
					r += cards[i].fc;
			}
			return r;
		}
	}

	public class Msg_s2c_GetBossInfoAck
	{
		public string error;
		public int boss_hp;
		public int boss_maxhp;
		public int my_rank;
		public int my_damage;
		public float my_cd;
		public string my_buff;
		public float time_left;
		
		public PlayerDamageInfo[] rank;
	}

	public class Msg_s2c_GetRecommendedFriendsAck
	{
		public GameFriendMgr.Friend[] friends;
	}
	
	public class Msg_c2s_SearchFriend
	{
		public string name;
	}
	
	public class Msg_s2c_SearchFriendAck
	{
		public string error;
		public GameFriendMgr.Friend friend;
	}

	/// <summary>
	/// Constructing a GameWorld replaces the static Instance, so any earlier instance is no longer
	/// reachable through it.
	/// </summary>
	public GameWorld()
	{
		Instance = this;
		// Gives the world object the fixed network id 1.
		_id = 1;
	}

	/// <summary>
	/// Reports the world's type to the factory as an int, so the factory's ClassType enum is the
	/// single source for this value.
	/// </summary>
	public override int GetClassType()
	{
		return (int)Factory.ClassType.CLASS_TYPE_WORLD;
	}

	/// <summary>
	/// Forwards each recognised server reply to a handler named by a string, passing the raw Msg.
	/// The handler decodes its own body. Renaming a handler method requires editing its string
	/// here, and some strings differ from the reply's name (the sweep ack goes to OnQuickBattleAck,
	/// the plane attack ack to OnRobBoatAck). A type with no branch here is silently dropped.
	/// </summary>
	public override void ProcessNetMessage(Msg msg)
	{
		// These separate if blocks are not chained with else, but none of their types appears
		// again among the switch cases below, so each type still reaches at most one handler.
		if(msg.Type == (int)MsgType.eMT_s2c_GetHolidayRankAck)
		{
			SendMessage("OnHolidayRankAck", msg);
		}
		
		if(msg.Type == (int)MsgType.eMT_s2c_HolidayChoukaAck)
		{
			SendMessage("OnHolidayChoukaAck", msg);
		}
		
		if(msg.Type == (int)MsgType.eMT_s2c_GetHolidayRewardAck)
		{
			SendMessage("OnGetHolidayRewardAck", msg);
		}
		
		if(msg.Type == (int)MsgType.eMT_s2c_LoginAck)
		{
			SendMessage("OnLoginAck", msg);
		}
		
		if(msg.Type == (int)MsgType.eMT_s2c_ChatAck)
		{
			SendMessage("OnChatAck", msg);
		}
		
		// The Debug.Log calls in this method only trace that a reply arrived. Removing them does
		// not change the dispatch.
		if (msg.Type == (int)MsgType.eMT_s2c_SweepLevelAck)
		{
			Debug.Log("扫荡gameworld");
			SendMessage("OnQuickBattleAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_SearchPlaneAck)
		{
			SendMessage("OnSearchAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_AttackPlaneAck)
		{
			SendMessage("OnRobBoatAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_DestroyUnionAck)
		{
			Debug.Log("OnDestroyUnionAck1");
			SendMessage("OnDestroyUnionAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_SearchUnionAck)
		{
			Debug.Log("searchunion1");
			SendMessage("OnSearchUnionAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_EnterLevelAck)
		{
			SendMessage("OnEnterLevelAck", msg);
		}
		
		if (msg.Type == (int)MsgType.eMT_s2c_CreatePlayerAck)
		{
			SendMessage("OnCreatePlayerAck", msg);
		}
		
		// The switch handles the remaining reply types. Casting to MsgType relies on the shared
		// numbering above; an integer with no matching member falls to default.
		switch ((MsgType)msg.Type)
		{
			case MsgType.eMT_s2c_GetUnionInfoAck:
				SendMessage("OnGetUnionInfoAck", msg);
				break;
			case MsgType.eMT_s2c_CreateUnionAck:
				SendMessage("OnCreateUnionAck", msg);
				break;
			case MsgType.eMT_s2c_JoinUnionAck:
				SendMessage("OnJoinUnionAck", msg);
				break;
			case MsgType.eMT_s2c_EnterDefenseAck:
				SendMessage("OnEnterDefenseAck", msg);
				break;
			// A new-log notice is recognised but deliberately does nothing, so it is not forwarded
			// anywhere.
			case MsgType.eMT_s2c_ArenaNotifyNewLog:
	
				break;
			case MsgType.eMT_s2c_ArenaGetOpponentAck:
				Debug.Log("MsgType.eMT_s2c_GetOpponentAck");
				SendMessage("OnOpponentAck", msg);
				break;
			case MsgType.eMT_s2c_ArenaGetRankAck:
				Debug.Log("MsgType.eMT_s2c_GetRankAck");
				SendMessage("OnRankAck", msg);
				break;
			case MsgType.eMT_s2c_ArenaCheckLogAck:
				Debug.Log("MsgType.eMT_s2c_CheckLogAck");
				SendMessage("OnRecordAck", msg);
				break;
			case MsgType.eMT_s2c_GetArenaInfoAck:
				Debug.Log("MsgType.eMT_s2c_GetArenaInfoAck");
				SendMessage("OnJJCPlayerInfoAck", msg);
				break;
			case MsgType.eMT_s2c_ArenaBattleAck:
				Debug.Log("MsgType.eMT_s2c_ArenaBattleAck");
				SendMessage("OnJJCFightAck", msg);
				break;
	
			case MsgType.eMT_s2c_ChangeBattleGroupAck:
				Debug.Log("MsgType.eMT_s2c_ChangeBattleGroupAck");
				SendMessage("SetGroupAck", msg);
			
				break;
	
			case MsgType.eMT_s2c_GetLevelInfoAck:
				SendMessage("OnGetLandsInfoAck", msg);
				break;
			
			case MsgType.eMT_s2c_UnionDeclareWarAck:
				SendMessage("OnUnionCallWarAck", msg);
				Debug.Log("eMT_s2c_UnionDeclareWarAck");
				break;
			
			case MsgType.eMT_s2c_GetLevelDetailInfoAck:
				SendMessage("OnGetLandInfoAck", msg);
				break;
			
			case MsgType.eMT_s2c_PlayVideoAck:
				SendMessage("PlayVideoAck", msg);
				break;
	
			case MsgType.eMT_s2c_CheckUnionMapAck:
				SendMessage("OnCheckUnionMap", msg);
				break;
	
			case MsgType.eMT_s2c_PlaceOrderAck:
				SendMessage("OnPlaceOrderAck", msg);
				break;
			
			case MsgType.eMT_s2c_ChangeIconAck:
				SendMessage("OnChangeIconAck", msg);
				break;
			
			case MsgType.eMT_s2c_ChangeNameAck:
				SendMessage("OnChangeNameAck", msg);
				break;
			
			case MsgType.eMT_s2c_GetPlatformRewardAck:
				SendMessage("OnGetPlatformRewardAck", msg);
				break;
	
			case MsgType.eMT_s2c_GetRecommendedFriendsAck:
				SendMessage("OnGetSysFriendsAck", msg);
				break;
	
			case MsgType.eMT_s2c_SearchFriendAck:
				SendMessage("OnSearchFriendAck", msg);
				break;
	
			case MsgType.eMT_s2c_GetBossInfoAck:
				SendMessage("OnGetBossInfoAck", msg);
				break;
	
			case MsgType.eMT_s2c_AttackBossAck:
				SendMessage("OnAttackBossAck", msg);
				break;
	
			case MsgType.eMT_s2c_AddBuffAck:
				SendMessage("OnAddBuffAck", msg);
				break;
	
			case MsgType.eMT_s2c_ResetCDAck:
				SendMessage("OnResetCDAck", msg);
				break;
	
			case MsgType.eMT_s2c_ResetJJC_CDAck:
				SendMessage("OnResetJJC_CDAck", msg);
				break;
			
			case MsgType.eMT_s2c_iosCanPlaceOrderAck:
				SendMessage("OnCanPlaceOrderAck", msg);
				break;
				
			case MsgType.eMT_s2c_iosDeliverOrderAck:
				SendMessage("OnDeliverOrderAck", msg);
				break;
			
			case MsgType.eMT_s2c_SendQuestionAck:
				SendMessage("OnSendQuestionAck", msg);
				break;

			case MsgType.eMT_s2c_WK_BattleAck:
				SendMessage("OnWKBattleAck", msg);
				break;

			case MsgType.eMT_s2c_GetWKRewardAck:
				SendMessage("OnGetWKRewardAck", msg);
				break;
					
			case MsgType.eMT_s2c_BindAccountAck:
				SendMessage("OnBindAccountAck", msg);
				break;

			// This is the only reply this method decodes itself instead of forwarding.
			case MsgType.eMT_s2c_MsgBox:
				Msg_s2c_MsgBox m = msg.BodyToObject<Msg_s2c_MsgBox>();
				// The msg field is passed through DataSet.GetErrorString, and the dialog shows
				// whatever that returns.
				UIDialog.Open(DataSet.GetErrorString(m.msg));
				break;

			case MsgType.eMT_s2c_LuckyChouJiangAck:
				SendMessage("OnLuckyChouJiangAck", msg);
				break;
			case MsgType.eMT_s2c_GetLuckyChouJiangInfoAck:
				SendMessage("OnGetLuckyChouJiangInfoAck", msg);
				break;
			
			case MsgType.eMT_s2c_autoAttackBossAck:
				SendMessage("OnAutoAttackBossAck", msg);
				break;
			case MsgType.eMT_s2c_BuyAreanFightNumAck:
				SendMessage("OnBuyjjccountAck", msg);
				break;
			
			// Unlisted reply types, including the ping ack, end here and are ignored.
			default:
				break;
		}
	}

	/// <summary>
	/// Seconds built up since the last ping. Only UpdatePing changes it.
	/// </summary>
	float ping_timer = 0;

	/// <summary>
	/// Adds the frame's RealTime.deltaTime on each call, so the interval is measured correctly only
	/// when this is called once per frame. With client_ping_time at 5 and frames of 0.1 s, the 51st
	/// call brings the timer to 5.1, above 5, and a ping is sent.
	/// </summary>
	public void UpdatePing()
	{
		// Time only builds up while both a client connection and a local player exist. In other
		// states the timer freezes at its current value rather than resetting, and picks up from
		// there later.
		if(Client.Instance!=null && GamePlayer.LocalPlayer!=null)
		{
			ping_timer += RealTime.deltaTime;
			// The comparison is strict, so a timer exactly equal to the threshold waits one more
			// call.
			if(ping_timer > DataSet.world.client_ping_time)
			{
				// Resetting to zero drops the overshoot, so each interval is slightly longer than
				// client_ping_time.
				ping_timer = 0;
				// The ping is addressed with this object's own id and has a null body, so its type
				// alone makes the message.
				Client.Instance.SendMessage(GetID(), (int)(MsgType.eMT_c2s_Ping), null);
			}
		}
	}
}
