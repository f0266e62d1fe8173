/*
 * Client-side state for one player account: level, VIP, currencies, gacha counters, title levels
 * and counts, team and stage progress, and links to the package, shops, mailbox and other
 * subsystem objects, plus the nested message classes and the MsgType codes matched against
 * incoming messages. Data comes in two ways. OnSerialize loads or saves fields from a document
 * node and turns links to sibling objects into link ids and back through the Serialize owner.
 * ProcessNetMessage decodes incoming messages, writes sync payloads straight into fields, and
 * forwards acknowledgements by handler name through SendMessage or to the current GameMap.
 * Currency properties read and write the Package item table, the title getters scan DataSet.crdp
 * against the four stored title levels, and static helpers build colour-tagged item and suit
 * tooltips from DataSet config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using cs;

/// <summary>
/// Fields are public and are written directly by OnSerialize and ProcessNetMessage. Field
/// initializers and the constructor size arrays from DataSet tables, so those tables must be loaded
/// before the first GamePlayer is created.
/// </summary>
public class GamePlayer : NetObject
{
	//アカウントID
	public int accountId;

	//プレイヤーID
	public int guid;

	//プレイヤー名
	public string name;

	/// <summary>
	/// Within this class these four fields are only loaded and saved by OnSerialize. Unlike the
	/// chouka timers, free_skill_point_timer is not counted down by UpdateChoukaTimer.
	/// </summary>
	public bool autoAttackBoss;
	public bool autoAttackBossCostDimond;
	public int buyAreanFightNum;
	public double free_skill_point_timer;

	//レベル
	public int level;

	//経験値
	public int exp;

	//VIPレベル
	public int vipLevel;
	//VIP経験
	public int vipExp;
	//今日領取VIP獎勵 
	public bool getVipRewardToday;
			
	/// <summary>
	/// On load this is read from the "my_key" node entry, with an empty-string default when the
	/// entry is absent.
	/// </summary>
	public string my_key;

	//---------部分 Id-------------- 
	public GameScene Scene;
	/// <summary>
	/// Backs every currency property further down, and each of those dereferences it, so Package
	/// must be resolved (OnSerialize does this) before any of them is read or written.
	/// OnAddNetObject also queues it into the serializer.
	/// </summary>
	public GamePackage Package;
	/// <summary>
	/// Shop0 to Shop5 are resolved on load from node keys with the same names. A missing key passes
	/// link id 0 to ResolveLinkID.
	/// </summary>
	public GameShop Shop0;
	public GameShop Shop1;
	public GameShop Shop2;
	public GameShop Shop3;
	public GameShop Shop4;
	public GameShop Shop5;
	public GameMailBox MailBox;
	public GameFriendMgr Friend;
	/// <summary>
	/// Saved and loaded under the key "MirrorSystem", and antiAddiction under "AntiAddiction", so
	/// the node keys differ in case from these field names.
	/// </summary>
	public GameMirrorSystem mirrorSystem;
	public GameAntiAddiction antiAddiction;
	//---------部分 Id--------------

	//---------部分 int require  max len------
	public int[] wk_state;//yaoshiwangguo state data
	public int[] wk_count;//yaoshiwangguo reset now count
	public int reset_count_today;
	
	/// <summary>
	/// ProcessNetMessage replaces this whole array with the count array from
	/// Msg_s2c_SyncPayItemCount rather than updating single entries.
	/// </summary>
	public int[] pay_item_count;

	//---------部分 int require  max len------
	
	public GameArenaMember ArenaMember;
	
	/// <summary>
	/// Holds the level from before the first level change seen in eMT_s2c_SyncExpLevel. It is
	/// written only while it is still 0, so later level-ups leave it alone until something else
	/// sets it back to 0.
	/// </summary>
	public int last_level;

	//---------部分 long[]  队组 存放 max len:6------
	public long[] Group = new long[6];

	/// <summary>
	/// Indexed by level id minus one. GetNewLevelID treats a score of 0 as "not yet cleared". score
	/// and count are sized to DataSet.level.Count when the object is constructed.
	/// </summary>
	public int[] score = new int[DataSet.level.Count];
	public int[] count = new int[DataSet.level.Count];
	/// <summary>
	/// Not allocated here. It only gets an array from OnSerialize's load, and eMT_s2c_SyncScore
	/// writes into it by levelId minus one.
	/// </summary>
	public int[] level_reset_count;//每个关卡每日刷新次数
	
	public string icon;
	
	public int onsale_choujiang_count_today;//抽奖次数统计
	
	public int free_worldtalk_count;//发送世界语次数

	#region 抽卡相关
	/// <summary>
	/// /抽卡
	/// </summary>
	public int free_gold_chouka_count_today;//每日免费抽卡次数
	/// <summary>
	/// Both chouka timers are counted down by UpdateChoukaTimer and clamped at 0.
	/// eMT_s2c_SyncChouka overwrites them with the incoming values.
	/// </summary>
	public double free_gold_chouka_timer;
	public double free_diamond_chouka_timer;
	/// <summary>
	/// GetVip8ChoukaBideCount compares this counter against the world config's first and repeat
	/// thresholds. It is saved under the key "vip8_chouka_count", without the leading underscore.
	/// </summary>
	public int _vip8_chouka_count;//VIP8抽卡计数器 用作 必得判断
	public int _gold_chouka_count;//金币抽卡计数器 用作 升蓝判断
	public int _diamond_chouka_count;//钻石抽卡计数器 用作 升紫判断
	#endregion
	
	
	
	#region ItemId & get set
	
	/// <summary>
	/// Each currency property reads through Package.ItemNumber with its item id, but writes
	/// Package.items at index id minus one. ITEM_ID_YS is 13, so the setter writes items[12].
	/// </summary>
	public int YS{
		get{return Package.ItemNumber(ITEM_ID_YS);}
		set{Package.items[12]=value;}
		}
	
	/// <summary>
	/// ITEM_ID_KN is 11, so under the same id-minus-one rule its slot is index 10. That is why the
	/// setter's index expression ITEM_ID_PP, whose value is 10, lands on KN's own slot.
	/// </summary>
	public int kn{
		get{return Package.ItemNumber(ITEM_ID_KN);}
		set{Package.items[ITEM_ID_PP]=value;}
	}
	public int pp{
		get{return Package.ItemNumber(ITEM_ID_PP);}
		set{Package.items[9]=value;}
	}
	public int gold{
		get{return Package.ItemNumber(ITEM_GOLD_ID);}
		set{Package.items[0]=value;}
	}
	public int diamond{
		get{return Package.ItemNumber(ITEM_DIAMOND_ID);}
       	set{Package.items[1]=value;}
	}
	/// <summary>
	/// 技能点 
	/// </summary>
	public int skill_point{
		get{return Package.ItemNumber(ITEM_ID_SKILL_POINT);}
		set{Package.items[8]=value;}
	}
	/// <summary>
	/// eMT_s2c_SyncPower writes through this setter, so a power sync ends up as an assignment to
	/// Package.items[6], the slot for ITEM_PWOER_ID 7.
	/// </summary>
	public int power{
		get{return Package.ItemNumber(ITEM_PWOER_ID);}
		set{Package.items[6]=value;}
	}
	public int ub{
		get{return Package.ItemNumber(ITEM_UB_ID);}
		set{Package.items[4]=value;}
	}
	public int medal{
		get{return Package.ItemNumber(ITEM_MEDAL_ID);}
		set{Package.items[2]=value;}
	}
	public int vb{
		get{return Package.ItemNumber(ITEM_VB_ID);}
		set{Package.items[3]=value;}
	}
	public int invite_friend_count{
		get{return Package.ItemNumber(ITEM_ID_INVITE);}
		set{Package.items[7]=value;}
	}
	
	
	/// <summary>
	/// Item ids are 1-based, and the property setters above rely on the item with id N living at
	/// Package.items[N-1]. ITEM_HOLIDAY_SCORE_ID has no property in this class.
	/// </summary>
	public const int ITEM_GOLD_ID = 1;

	public const int ITEM_DIAMOND_ID = 2;

	public const int ITEM_MEDAL_ID = 3;

	public const int ITEM_VB_ID = 4;

	public const int ITEM_UB_ID = 5;

	public const int ITEM_HOLIDAY_SCORE_ID = 6;
	
	public const int ITEM_PWOER_ID = 7;
	
	public const int ITEM_ID_INVITE = 8;
	
	public const int ITEM_ID_SKILL_POINT = 9;

	public const int ITEM_ID_PP = 10;

	public const int ITEM_ID_KN = 11;
	
	public const int ITEM_ID_YS = 13;
	
	#endregion
	
	#region 阵列 军衔
	/// <summary>
	/// The type parameter of the title methods below picks one of these: 1 is liangChan, 2 fanYong,
	/// 3 zhuanYong, 4 chuanQi. A level of 0 means that title is not yet earned. The *Num counters
	/// are the progress values divided by, or shown against, the card_num of the next level's crdp
	/// row.
	/// </summary>
	public int liangChan_type_Lv;//量产阵列等级
	public int fanYong_type_Lv;//泛用阵列等级
	public int zhuanYong_type_Lv;//专用阵列等级
	public int chuanQi_type_Lv;//传奇阵列等级
	public int liangChanNum;//量产阵列次数
	public int fanYongNum;//泛用阵列次数
	public int zhuanYongNum;//专用阵列次数
	public int chuanQiNum;//传奇阵列次数
	#endregion

	#region 成就系统获取
	/// <summary>
	/// Returns hp_p from the first crdp row whose card_type equals type and whose chenghao_lv
	/// equals the stored level for that type. For example, type 2 with fanYong_type_Lv 3 returns
	/// hp_p of the type-2, level-3 row. The result is 0 when type is outside 1 to 4 or no row
	/// matches, such as a level of 0 with no level-0 row.
	/// </summary>
	public int GetTypeAddHp(int type)
	{
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				return config.hp_p;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				return config.hp_p;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				return config.hp_p;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				return config.hp_p;
			}
		}
		return 0;
	} 
	/// <summary>
	/// Same row lookup as GetTypeAddHp, returning defense_p and 0 when nothing matches.
	/// </summary>
	public int GetTypeAddDef(int type)
	{
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				return config.defense_p;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				return config.defense_p;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				return config.defense_p;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				return config.defense_p;
			}
		}
		return 0;
	}
	/// <summary>
	/// Same row lookup as GetTypeAddHp, returning crit_p.
	/// </summary>
	public int GetTypeAddCrit(int type)
	{
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				return config.crit_p;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				return config.crit_p;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				return config.crit_p;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				return config.crit_p;
			}
		}
		return 0;
	}
	/// <summary>
	/// Same row lookup as GetTypeAddHp, returning ack_p.
	/// </summary>
	public int GetTypeAddAck(int type)
	{
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				return config.ack_p;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				return config.ack_p;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				return config.ack_p;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				return config.ack_p;
			}
		}
		return 0;
	}
	/// <summary>
	/// Same row lookup as GetTypeAddHp, returning eva_p.
	/// </summary>
	public int GetTypeAddEva(int type)
	{
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				return config.eva_p;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				return config.eva_p;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				return config.eva_p;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				return config.eva_p;
			}
		}
		return 0;
	}
	/// <summary>
	///以下全返回总计值 供玩家详情界面显示
	/// </summary>
	/// <returns>The player achieve value hp.</returns>
	public int PlayerAchieveValueHp()
	{
		// Sums the four title types. For example, if only the type-1 row matches, with hp_p 5, the
		// total is 5 because the other three calls return 0. The four methods below follow the
		// same pattern.
		return GetTypeAddHp(1)+GetTypeAddHp(2)+GetTypeAddHp(3)+GetTypeAddHp(4);
	}
	public int PlayerAchieveValueAck()
	{
		return GetTypeAddAck(1)+GetTypeAddAck(2)+GetTypeAddAck(3)+GetTypeAddAck(4);
	}
	public int PlayerAchieveValueCrit()
	{
		return GetTypeAddCrit(1)+GetTypeAddCrit(2)+GetTypeAddCrit(3)+GetTypeAddCrit(4);
	}
	public int PlayerAchieveValueDef()
	{
		return GetTypeAddDef(1)+GetTypeAddDef(2)+GetTypeAddDef(3)+GetTypeAddDef(4);
	}
	public int PlayerAchieveValueEva()
	{
		return GetTypeAddEva(1)+GetTypeAddEva(2)+GetTypeAddEva(3)+GetTypeAddEva(4);
	}
	//成就界面调用
	public string GetTypeValue(int type)
	{
		// Finds the crdp row for the given type at its stored level and joins six localized labels
		// and that row's percentage values with commas. The Debug.Log calls only trace the stored
		// title state and table size. The empty string is returned when no row matches.
		string des = string.Empty;
		
		Debug.Log("成就信息");
		Debug.Log(liangChan_type_Lv);
		Debug.Log(liangChanNum);
		Debug.Log(fanYong_type_Lv);
		Debug.Log(fanYongNum);
		Debug.Log(zhuanYong_type_Lv);
		Debug.Log(zhuanYongNum);
		Debug.Log(chuanQi_type_Lv);
		Debug.Log(chuanQiNum);
		
		Debug.Log(DataSet.crdp.Count);
		
		
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			
			config_card_pic config = DataSet.crdp[i];
			
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				// The physical and magic defence labels are both followed by config.defense_p,
				// because the row carries one defence value. The four type branches build the same
				// string and differ only in which stored level they match.
				des = DataSet.text("client_gameplayer_item_maxhpPlus") + config.hp_p 
					+ ","+DataSet.text("client_gameplayer_item_pdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_mdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_criticalPlus") + config.crit_p 
					+ ","+DataSet.text("client_gameplayer_item_atkPlus") + config.ack_p 
					+ ","+DataSet.text("client_gameplayer_item_evaPlus")+ config.eva_p;
				return des;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				 des = DataSet.text("client_gameplayer_item_maxhpPlus")+config.hp_p 
					+ ","+DataSet.text("client_gameplayer_item_pdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_mdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_criticalPlus") + config.crit_p 
					+ ","+DataSet.text("client_gameplayer_item_atkPlus") + config.ack_p 
					+ ","+DataSet.text("client_gameplayer_item_evaPlus")+ config.eva_p;
				
				return des;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				 des = DataSet.text("client_gameplayer_item_maxhpPlus")+ config.hp_p 
					+ ","+DataSet.text("client_gameplayer_item_pdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_mdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_criticalPlus") + config.crit_p 
					+ ","+DataSet.text("client_gameplayer_item_atkPlus") + config.ack_p 
					+ ","+DataSet.text("client_gameplayer_item_evaPlus")+ config.eva_p;
				return des;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				 des = DataSet.text("client_gameplayer_item_maxhpPlus")+ config.hp_p 
					+ ","+DataSet.text("client_gameplayer_item_pdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_mdefPlus") + config.defense_p 
					+ ","+DataSet.text("client_gameplayer_item_criticalPlus") + config.crit_p 
					+ ","+DataSet.text("client_gameplayer_item_atkPlus") + config.ack_p 
					+ ","+DataSet.text("client_gameplayer_item_evaPlus")+ config.eva_p;
				return des;
			}
		}
		// Reached only when no row matched the type and stored level, so des is still empty at
		// this point.
		Debug.Log(des);
		return des;
	}

	//成就界面调用
	public bool GetTypeIconGray(int type)
	{
		// Returns false as soon as crdp has any row of the given type while that type's stored
		// level is 0. It returns true once the type has a level, and also when type is outside 1
		// to 4 or the table has no row of that type.
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && liangChan_type_Lv == 0)
			{
				return false;
			}else if(type == 2 && config.card_type == type && fanYong_type_Lv == 0)
			{
				return false;
			}else if(type == 3 && config.card_type == type && zhuanYong_type_Lv == 0)
			{
				return false;
			}else if(type == 4 && config.card_type == type && chuanQi_type_Lv == 0)
			{
				return false;
			}
		}
		return true;
	}
	//成就界面调用
	public string GetTypeIcon(int type)
	{
		// Ignores the stored title levels: it returns the icon of the first crdp row whose
		// card_type equals type, or the empty string when there is none. All four branches test
		// the same condition, so only the first can ever be taken.
		string icon = string.Empty;
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(config.card_type == type)
			{
				icon = config.icon;
				return icon;
			}else if(config.card_type == type)
			{
				icon = config.icon;
				return icon;
			}else if(config.card_type == type)
			{
				icon = config.icon;
				return icon;
			}else if(config.card_type == type)
			{
				icon = config.icon;
				return icon;
			}
		}
		
		Debug.Log(icon);
		

		return icon;
	}
	//成就界面调用
	public string GetTypeName(int type)
	{
		// Returns the name of the crdp row matching the type at its stored level, or the empty
		// string when none matches, so an unearned title only has a name if the table has a
		// level-0 row.
		string name = string.Empty;
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && config.chenghao_lv == liangChan_type_Lv)
			{
				name = config.name;
				return name;
			}else if(type == 2 && config.card_type == type && config.chenghao_lv == fanYong_type_Lv)
			{
				name = config.name;
				return name;
			}else if(type == 3 && config.card_type == type && config.chenghao_lv == zhuanYong_type_Lv)
			{
				name = config.name;
				return name;
			}else if(type == 4 && config.card_type == type && config.chenghao_lv == chuanQi_type_Lv)
			{
				name = config.name;
				return name;
			}
		}
		
		Debug.Log(name);
		return name;
	}
	//成就界面调用
	public float GetTypeProgress(int type)
	{
		// Ratio of the type's counter to the kill count needed for the next level. For example,
		// liangChanNum 30 with a next-level card_num of 50 gives 0.6. Float division means a 0
		// returned by GetNextLvRobotNum yields infinity or NaN instead of an exception. The result
		// is 0 when no branch matches.
		float progress = 0;
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && liangChan_type_Lv == 0)
			{
				// Level-0 branches match the first row of the type regardless of its chenghao_lv
				// and pass lv 0, so an unearned title still shows progress toward level 1.
				progress = (float)liangChanNum/(float)GetNextLvRobotNum(type,0);
				return progress;
			}else if(type == 2 && config.card_type == type && fanYong_type_Lv == 0)
			{
				progress = (float)fanYongNum/(float)GetNextLvRobotNum(type,0);
				return progress;
			}else if(type == 3 && config.card_type == type && zhuanYong_type_Lv == 0)
			{
				progress = (float)zhuanYongNum/(float)GetNextLvRobotNum(type,0);
				return progress;
			}else if(type == 4 && config.card_type == type && chuanQi_type_Lv == 0)
			{
				progress = (float)chuanQiNum/(float)GetNextLvRobotNum(type,0);
				return progress;
			}else if(type == 1 && config.card_type == type && liangChan_type_Lv != 0 && config.chenghao_lv==liangChan_type_Lv)
			{
				progress = (float)liangChanNum/(float)GetNextLvRobotNum(type,liangChan_type_Lv);
				return progress;
			}else if(type == 2 && config.card_type == type && fanYong_type_Lv != 0 && config.chenghao_lv==fanYong_type_Lv)
			{
				progress = (float)fanYongNum/(float)GetNextLvRobotNum(type,fanYong_type_Lv);
				return progress;
			}else if(type == 3 && config.card_type == type && zhuanYong_type_Lv != 0&& config.chenghao_lv==zhuanYong_type_Lv)
			{
				progress = (float)zhuanYongNum/(float)GetNextLvRobotNum(type,zhuanYong_type_Lv);
				return progress;
			}else if(type == 4 && config.card_type == type && chuanQi_type_Lv != 0&& config.chenghao_lv==chuanQi_type_Lv)
			{
				 progress = (float)chuanQiNum/(float)GetNextLvRobotNum(type,chuanQi_type_Lv);
				return progress;
			}
		}
			
		Debug.Log(progress);
		return progress;
	}
	/// <summary>
	///获取下个阵列需要杀掉的机器人数量
	/// </summary>
	/// <returns>The next lv robot number.</returns>
	/// <param name="type">Type.</param>
	/// <param name="lv">Lv.</param>
	public int GetNextLvRobotNum(int type,int lv)
	{
		// When lv equals DataSet.world.CardAchieve_max_Lv, it returns max_lv on the first loop
		// pass without inspecting any row. Otherwise it returns card_num of the first row of the
		// given type whose chenghao_lv is the stored level plus one. It returns 0 for an empty
		// table, a type outside 1 to 4, or a missing next row.
		int next = 0;
		int max_lv = DataSet.world.CardAchieve_max_Lv;
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			// Tested before any type check on every pass, so for lv at max level the answer is
			// max_lv for every type, even with an empty match set.
			if(lv == max_lv)
			{
				next = max_lv;
				return next;
			}else if(type == 1 && config.card_type == type && lv < max_lv && config.chenghao_lv == liangChan_type_Lv+1)
			{
				next =config.card_num;
				return next;
			}else if(type == 2 && config.card_type == type && lv < max_lv && config.chenghao_lv == fanYong_type_Lv+1)
			{
				 next =config.card_num;
				return next;
			}else if(type == 3 && config.card_type == type && lv < max_lv && config.chenghao_lv == zhuanYong_type_Lv+1)
			{
				next =config.card_num;
				return next;
			
			}else if(type == 4 && config.card_type == type && lv < max_lv && config.chenghao_lv == chuanQi_type_Lv+1)
			{
				 next =config.card_num;
				return next;
			}
		}
		return next;
	}
	/// <summary>
	/// 成就界面显示读取进度
	/// </summary>
	/// <returns>The type progress number.</returns>
	/// <param name="type">Type.</param>
	public string GetTypeProgressNum(int type)
	{
		// Uses the same branch order as GetTypeProgress but builds "count/needed" text instead of
		// a ratio. For example, zhuanYongNum 12 toward a next row needing 20 gives "12/20". Each
		// hit is logged, and the empty string means no row of the type matched.
		string num = string.Empty;
		
		for (int i = 0; i < DataSet.crdp.Count; i++)
		{
			config_card_pic config = DataSet.crdp[i];
			if(type == 1 && config.card_type == type && liangChan_type_Lv==0)
			{
				num = liangChanNum+"/"+GetNextLvRobotNum(type,0);
				Debug.Log(num);
				return num;
			}else if(type == 2 && config.card_type == type && fanYong_type_Lv==0)
			{
				 num = fanYongNum+"/"+GetNextLvRobotNum(type,0);
				Debug.Log(num);
				return num;
			}else if(type == 3 && config.card_type == type && zhuanYong_type_Lv==0)
			{
				 num = zhuanYongNum+"/"+GetNextLvRobotNum(type,0);
				Debug.Log(num);
				return num;
			}else if(type == 4 && config.card_type == type && chuanQi_type_Lv==0)
			{
				 num = chuanQiNum+"/"+GetNextLvRobotNum(type,0);
				Debug.Log(num);
				return num;
			}else if(type == 1 && config.card_type == type && liangChan_type_Lv != 0 && config.chenghao_lv==liangChan_type_Lv)
			{
				num = liangChanNum+"/"+GetNextLvRobotNum(type,liangChan_type_Lv);
				Debug.Log(num);
				return num;
			}else if(type == 2 && config.card_type == type && fanYong_type_Lv != 0 && config.chenghao_lv==fanYong_type_Lv)
			{
				num = fanYongNum+"/"+GetNextLvRobotNum(type,fanYong_type_Lv);
				Debug.Log(num);
				return num;
			}else if(type == 3 && config.card_type == type && zhuanYong_type_Lv != 0 && config.chenghao_lv==zhuanYong_type_Lv)
			{
				num = zhuanYongNum+"/"+GetNextLvRobotNum(type,zhuanYong_type_Lv);
				Debug.Log(num);
				return num;
			}else if(type == 4 && config.card_type == type && chuanQi_type_Lv != 0 && config.chenghao_lv==chuanQi_type_Lv)
			{
			 	num = chuanQiNum+"/"+GetNextLvRobotNum(type,chuanQi_type_Lv);
				Debug.Log(num);
				return num;
			}
		}
		return num;
	}
	#endregion
	
	
	/// <summary>
	/// Body of eMT_s2c_card_picAck. ProcessNetMessage copies all eight fields into the matching
	/// player fields, replacing both title levels and counters at once.
	/// </summary>
	public class Msg_s2c_SyncCardPicData
	{
		public int liangChan_type_Lv;//量产阵列等级
		public int fanYong_type_Lv;//泛用阵列等级
		public int zhuanYong_type_Lv;//专用阵列等级
		public int chuanQi_type_Lv;//传奇阵列等级
		public int liangChanNum;//量产阵列次数
		public int fanYongNum;//泛用阵列次数
		public int zhuanYongNum;//专用阵列次数
		public int chuanQiNum;//传奇阵列次数
	}
	/// <summary>
	/// Empty request body. The reply, Msg_s2c_CheckActivityLevelAck, is forwarded to the
	/// OnGetActStateAck handler.
	/// </summary>
	public class Msg_c2s_CheckActivityLevel
	{
	}
	public class Msg_s2c_CheckActivityLevelAck
	{
		public string error;
		public int[] openActivityLevelIds;
	}
	#region 碎卡碎装相关
	public class Msg_c2s_BreakEquip
	{
		public int[] equips;
		public int[] numbers;
	}
	public class Msg_s2c_BreakEquipAck
	{
		public string error;
	}
	#endregion
	#region yaoshiwangguo
	public class Msg_s2c_ResetWKAck
	{
		public string error;
	}
	public class Msg_s2c_SweepWKAck
	{
		public string error;
		public int sweep_now_level;
		public int[] item_ids;
		public int[] item_counts;
	}
	#endregion
	#region 镜界
	public class Msg_c2s_PassMirrorLevel
	{
		public bool win;
	}
	public class Msg_s2c_PassMirrorLevelAck
	{
		public string error;
		public int[] items;
	}
	#endregion

	#region 技能点重置
	public class Msg_s2c_ResetSkillPointAck
	{
		public string error;
		public double time_left;
	}
	#endregion
	#region Key获取(临时)
	public class Msg_s2c_RequestNewKeyAck
	{
		public string error;
		public string key;
	}
	#endregion
	#region 卡片进化
	public class Msg_c2s_SuperEvolution
	{
		public int se_id;
	}
	public class Msg_s2c_SuperEvolutionAck
	{
		public string error;
		public int card_id;
		public int card_star;
		public int item_id;
		public int item_num;
	}
	#endregion
	#region 系统功能
	/// <summary>
	/// open_states is indexed by Functions values. ProcessNetMessage assigns this array to the
	/// player as is, so its length comes from the message, not from Functions.Count.
	/// </summary>
	public class Msg_s2c_SyncFunction
	{
		public bool[] open_states;
	}
	/// <summary>
	/// Each value is an index into open_states. Count is not a function: it is the array length
	/// used by the constructor, so new entries must go before it to be covered.
	/// </summary>
	public enum Functions
	{
		Arena=0, 
		Activity=1, 
		Activity2=2, 
		VFight=3, 
		Plane=4, 
		Union=5, 
		RealTimeArena=6, 
		WorldBoss=7, 
		SuperEvolution=8, 
		Book=9, 
		Relics=10,
		PayFirst=11,
		SignUp=12,
		Yanjiusuo=13,
		Card=14,
		Driver=15,
		FirstPay=16,
		Friend=17,
		Share=18,
		VipShop=19,
		Mirror=20,
		EquipFactory=21,
		Task=22,
		Count,
	}
	#endregion

	#region 消息类型
	/// <summary>
	/// ProcessNetMessage casts msg.Type to this enum, so changing a numeric value sends that
	/// message to a different case. Requests (c2s) and replies (s2c) mostly sit in adjacent pairs.
	/// </summary>
	public enum MsgType
	{
		eMI_s2c_SyncObject = 0,
		eMT_s2c_CreateObject = 1,
		eMT_s2c_DestroyObject = 2,
		eMT_c2s_GroupCard = 3,
		eMT_s2c_GroupCardAck = 4,
		eMT_c2s_UpgradeCard = 5,
		eMT_s2c_UpgradeCardAck = 6,
		eMT_c2s_AdvanceCard = 7,
		eMT_s2c_AdvanceCardAck = 8,
		eMT_c2s_AddStar = 9,
		eMT_s2c_AddStarAck = 10,
		eMT_c2s_EquipCard = 11,
		eMT_s2c_EquipCardAck = 12,
		eMT_c2s_AddSkillLevel = 13,
		eMT_s2c_AddSkillLevelAck = 14,
		eMT_c2s_SellItem = 15,
		eMT_s2c_SellItemAck = 16,
		eMT_c2s_UseItem = 17,
		eMT_s2c_UseItemAck = 18,
		eMT_c2s_CompoundEquip = 19,
		eMT_s2c_CompoundEquipAck = 20,
		eMT_s2c_SyncMoney = 21,
		eMT_s2c_SyncExpLevel = 22,
		eMT_s2c_SyncPower = 23,
		eMT_s2c_SyncGroup = 24,
		eMT_s2c_SyncScore = 25,
		eMT_c2s_CompoundCard = 26,
		eMT_s2c_CompoundCardAck = 27,
		eMT_c2s_GetTaskList = 28,
		eMT_s2c_GetTaskListAck = 29,
		eMT_c2s_GetTaskReward = 30,
		eMT_s2c_GetTaskRewardAck = 31,
		eMT_c2s_Chouka = 32,
		eMT_s2c_ChoukaAck = 33,
		eMT_s2c_SyncChouka = 34,
		eMT_c2s_BuyPower = 35,
		eMT_s2c_BuyPowerAck = 36,
		eMT_c2s_BuyGold = 37,
		eMT_s2c_BuyGoldAck = 38,
		eMT_s2c_SyncBuyCount = 39,
		eMT_c2s_GetDefReward = 40,
		eMT_s2c_GetDefRewardAck = 41,
		eMT_s2c_SyncDefense = 42,
		eMT_s2c_SyncCamp = 43,
		eMT_c2s_EnterActivityLevel = 44,
		eMT_s2c_EnterActivityLevelAck = 45,
		eMT_c2s_GetVipReward = 46,
		eMT_s2c_GetVipRewardAck = 47,
		eMT_s2c_SyncVip = 48,
		eMT_c2s_CheckNewInfo = 49,
		eMT_s2c_CheckNewInfoAck = 50,
		eMT_c2s_NotifyGuideEnd = 51,
		eMT_s2c_NotifyGuideEndAck = 52,
		eMT_c2s_BuyLevelTicket = 53,
		eMT_s2c_BuyLevelTicketAck = 54,
		eMT_c2s_BuyActivityTicket = 55,
		eMT_s2c_BuyActivityTicketAck = 56,
		eMT_s2c_SyncActivity = 57,
		eMT_c2s_PassLevel = 58,
		eMT_s2c_PassLevelAck = 59,
		eMT_c2s_PassActivityLevel = 60,
		eMT_s2c_PassActivityLevelAck = 61,
		eMT_s2c_SyncFunction = 62,
		eMT_c2s_SuperEvolution = 63,
		eMT_s2c_SuperEvolutionAck = 64,
		eMT_c2s_RequestNewKey = 65,
		eMT_s2c_RequestNewKeyAck = 66,
		eMT_c2s_InviteFriend = 67,
		eMT_s2c_InviteFriendAck = 68,
		eMT_c2s_ShareZone = 69,
		eMT_s2c_ShareZoneAck = 70,
		eMT_s2c_NotifyLoginSomewhereElse = 71,
		eMT_c2s_ResetSkillPoint = 72,
		eMT_s2c_ResetSkillPointAck = 73,
		eMT_s2c_SyncWKLevelState = 74,
		eMT_c2s_PassMirrorLevel = 75,
		eMT_s2c_PassMirrorLevelAck = 76,
		eMT_c2s_BreakEquip = 77,
		eMT_s2c_BreakEquipAck = 78,
		eMT_c2s_ResetWK = 79,
		eMT_s2c_ResetWKAck = 80,
		eMT_c2s_SweepWK = 81,
		eMT_s2c_SweepWKAck = 82,
		eMT_c2s_GetSelfChouJiangLogs = 83,
		eMT_s2c_GetSelfChouJiangLogsAck = 84,
		eMT_s2c_SyncChouJiang = 85,
		eMT_s2c_SyncWorldTalk = 86,
		eMT_s2c_SyncPayItemCount = 87,
		eMT_c2s_BuyYaoShiWk = 88,
		eMT_s2c_BuyYaoShiWkAck = 89,
		/// <summary>
		/// The body of this message is decoded as Msg_s2c_SyncCardPicData.
		/// </summary>
		eMT_s2c_card_picAck = 90,
		eMT_c2s_CheckActivityLevel = 91,
		eMT_s2c_CheckActivityLevelAck = 92,
		eMT_c2s_SettingLanguage = 93,
		eMT_s2c_SettingLanguageAck = 94,
	}
	#endregion
	
	#region 副本 result
	public class Msg_c2s_PassLevel
	{
		public int level_id;
		public bool result;//成功或失败
		public int star;
		public int[] kills;
	}
	
	public class Msg_s2c_PassLevelAck
	{
		public string error;
		public int level_id;
		public int star;
		public int player_exp;
		public int exp;
		public long[] cards;
		public int gold;
		public int[] items;
	}
	
	public class Msg_c2s_PassActivityLevel
	{
		public int activity_level_id;
		public bool result;
		public int[] kills;
	}
	
	public class Msg_s2c_PassActivityLevelAck
	{
		public string error;
		public bool result;
		public int activity_level_id;
		public int exp;
		public int[] items;
	}
	#endregion
	
	#region 副本 flow control
	public class Msg_s2c_SyncActivity
	{
		public int activity_id;
		public int count;
		public int buy_count;
		public bool open_state;
	}
	public class Msg_c2s_BuyLevelTicket
	{
		public int level_id;
	}
	public class Msg_s2c_BuyLevelTicketAck
	{
		public string error;
		public int level_id;
	}
	public class Msg_c2s_BuyActivityTicket
	{
		public int activity_id;
	}
	public class Msg_s2c_BuyActivityTicketAck
	{
		public string error;
		public int activity_id;
		public int buy_count;
	}

	public class Msg_sync_Guide
	{
		public int guide_id;
	}

	#endregion
	
	#region new info
	public class Msg_s2c_CheckNewInfoAck
	{
		public bool new_task;
		public bool new_login;
		public bool pay_first;
		public bool holiday;
		public bool holiday_free;
		public bool boss;
		public bool new_day_task;
		public bool choujiang;
		public bool topupcost;
		public int[] pay_reward=new int[5];
	}
	#endregion

	#region VIP

	public class Msg_s2c_SyncVip
	{
		public int vipLevel;
		public int vipExp;
		
	}
	public class Msg_s2c_GetVipRewardAck
	{
		public string error;
	}
	#endregion

	#region 活动副本
	public class Msg_c2s_EnterActivityLevel
	{
		public int activity_level_id;
		public long[] group;
	}
	public class Msg_s2c_EnterActivityLevelAck
	{
		public string error;
		public byte[] scene;
		public int activity_id;
		public int count;
	}
	public class Msg_s2c_SyncCamp
	{
		public int camp;
	}
	
	#endregion
	
	#region DataSync
	/// <summary>
	/// data is a JSON string handed to SyncSerialize.formJSONString. Msg_s2c_CreateObject's data
	/// goes to NetSerialize.fromJSONString instead.
	/// </summary>
	public class Msg_s2c_SyncObject
	{
		public string data;
	};
	public class Msg_s2c_CreateObject
	{
		public string data;
	};
	/// <summary>
	/// id is an object id, looked up with ObjectManager.Find before the object is destroyed.
	/// </summary>
	public class Msg_s2c_DestroyObject
	{
		public long id;
	};
	
	#endregion
	
	#region 卡片等级相关
	public class Msg_c2s_GroupCard
	{
		public long[] group;
	};
	
	public class Msg_s2c_GroupCardAck
	{
		public int result;
	};
	#endregion
	
	#region 装备相关
	public class Msg_c2s_Equip
	{
		public long card;
		public int slot;
		public int item;
	}
	
	public class Msg_s2c_EquipAck
	{
		public string result;
	}
	
	public class Msg_c2s_CompoundEquip
	{
		public int id;
	}
	
	public class Msg_s2c_CompoundEquipAck
	{
		public int result;
		public string error;
	}
	#endregion
	
	#region 卡片升级
	public class Msg_c2s_CompoundCard
	{
		public int id;
	}

	public class Msg_s2c_CompoundCardAck
	{
		public int result;
		public int cardId;
		public int star;
	}
	public class Msg_c2s_UpgradeCard
	{
		public long card;
		public int item;
		public int number;
	}
	
	public class Msg_s2c_UpgradeCardAck
	{
		public string result;
	}
	public class Msg_c2s_AdvanceCard
	{
		public long card;
	}
	
	public class Msg_s2c_AdvanceCardAck
	{
		public string result;
		public int item_id;
		public int count;
	}
	public class Msg_c2s_AddStar
	{
		public long card;
		public int item;
	}
	
	public class Msg_s2c_AddStarAck
	{
		public string result;
	}
	public class Msg_c2s_AddSkillLevel
	{
		public long card;
		public int skillIndex;
	}

	public class Msg_s2c_AddSkillLevelAck
	{
		public string result;
		public double time_left;
	}
	#endregion

	#region 物品相关
	public class Msg_c2s_UseItem
	{
		public int itemId;
		public int count;
	}
	
	public class Msg_s2c_UseItemAck
	{
		public int result;
	}
	
	public class Msg_c2s_SellItem
	{
		public int itemId;
		public int count;
	}
	
	public class Msg_s2c_SellItemAck
	{
		public int result;
	}
	
	/// <summary>
	/// eMT_s2c_SyncMoney is matched by ProcessNetMessage, but its body is not decoded there, so
	/// none of these fields reach the player.
	/// </summary>
	public class Msg_s2c_SyncMoney
	{
		public int gold;
		public int diamond;
		public int def_money;
		public int union_money;
		public int arena_money;
	}
	
	public class Msg_s2c_SyncPower
	{
		public int power;
	}
	#endregion
	
	#region 角色相关
	public class Msg_s2c_SyncExpLevel
	{
		public int exp;
		public int level;
	}
	
	public class Msg_s2c_SyncGroup
	{
		public long[] groupMembers;
	}

	/// <summary>
	/// levelId is 1-based. ProcessNetMessage writes score, count and reset at index levelId minus
	/// one of score, count and level_reset_count.
	/// </summary>
	public class Msg_s2c_SyncScore
	{
		public int levelId;
		public int score;
		public int count;
		public int reset;
	}
	#endregion
	
	#region 任务相关
	public class TaskData
	{
		public int id;
		public string progress;
		public int state;
	}
	public class Msg_c2s_GetTaskList
	{
		public int show_type;
		public bool all;
	}
	public class Msg_s2c_GetTaskListAck
	{
		public int show_type;
		public TaskData[] task;
		public string time;
	}
	public class Msg_c2s_GetTaskReward
	{
		public int taskId;
	}
	public class Msg_s2c_GetTaskRewardAck
	{
		public int taskId;
		public int result;
		public int get_soul_stone_count;
	}
	#endregion
	#region 抽奖相关
	public class Msg_s2c_GetSelfChouJiangLogsAck
	{
		public string error;
		public List<string> player_choujiang_logs;
	}

	public class Msg_c2s_Chouka
	{
		public int type;
	}

	public class LotteryData
	{
		public long cardId;
		public int cardStar;
		public int itemId;
		public int itemNumber;
	}

	public class Msg_s2c_ChoukaAck
	{
		public int result;
		public LotteryData[] data;
		public string error;
	}

	public class Msg_s2c_SyncChouJiang
	{
		public int onsale_choujiang_count_today;
	}
	
	#endregion
	//世界语同步 
	public class Msg_s2c_SyncWorldTalk
	{
		public int free_worldtalk_count;
	}
	public class Msg_s2c_SyncChouka
	{
		public int free_gold_chouka_count_today;
		public double free_gold_chouka_timer;
		public double free_diamond_chouka_timer;
		public int gold_chouka_count;
		public int diamond_chouka_count;
		public int vip8_chouka_count;
	}
	#region 腰逝王国相关

	public class Msg_c2s_BuyYaoShi
	{
	}

	public class Msg_s2c_BuyYaoShiAck
	{
		public string error;
	}
	#endregion
	#region 天梯体力相关
	public class Msg_s2c_BuyPowerAck
	{
		public string error;
	}
	
   	public class Msg_s2c_BuyGoldAck
	{
		public string error;
		public int[] goldnum;
		public int[] boom;
		public int dia_cost;
	}
	
	public class Msg_c2s_BuyGold
	{
		public int count;
	}
	
	public class Msg_s2c_SyncBuyCount
	{
		public int buy_power_count_today;
		public int buy_gold_count_today;
	}
	#endregion
	#region 竞技场相关
	public class Msg_c2s_DefGetReward
	{
		public int enemyGroupNumber;
	}
	public class Msg_s2c_DefGetRewardAck
	{
		public string error;
		public int gold;
		public int def_money;
		public int[] items;
	}
	public class Msg_s2c_SyncDefense
	{
		public int def_battle_count;
		public bool[] def_battle_reward;
	}
	#endregion
	#region Language相关
	public class Msg_c2s_SettingLanguage
	{
		public int type;
	}
	public class Msg_c2s_SettingLanguageAck
	{
		public string error;
	}
	#endregion
	#region 礼包道具购买次数同步(只要更新 就发这个协议 同步 免去单个协议的同步了)
	public class Msg_s2c_SyncPayItemCount
	{
		public int[] count;
	}
	#endregion
	
	/// <summary>
	/// level is 1-based and is used as wk_state[level - 1].
	/// </summary>
	public class Msg_s2c_SyncWKLevelState
	{
		public int level;
		public int state;
	}
	
	/// <summary>
	/// 玩家构造函数
	/// </summary>
	public GamePlayer()
	{
		// Sizes these arrays from DataSet counts and Functions.Count so sync messages can index
		// them before any load. OnSerialize can later replace them with arrays of the stored
		// length.
		activity_buy_count = new int[DataSet.activity.Count];
		activity_open_state = new bool[DataSet.activity.Count];
		open_states = new bool[(int)Functions.Count];
		wk_state = new int[DataSet.wk.Count];
	}

	/// <summary>
	/// Static and not readonly, so def_battle_reward takes its length from this value when each
	/// instance is built. eMT_s2c_SyncDefense later swaps in the message's array, whatever its
	/// length.
	/// </summary>
	public static int MAX_DEF_LEVEL_COUNT = 15;
	public bool[] def_battle_reward = new bool[MAX_DEF_LEVEL_COUNT];

	//新手引导完成状态
	public bool[] guides = new bool[DataSet.guide.Count];
	
	/// <summary>
	/// Saved as an array of link ids under "planes" and rebuilt on load in the same order.
	/// IsCardInPlane walks it.
	/// </summary>
	public List<GamePlane> Planes = new List<GamePlane>();
	public int search_plane_count;

	public int buy_power_count_today;

	//金币购买次数 今日
	public int buy_gold_count_today;

	//今日防御战类型索引
	public int def_id_today;

	//活动相关
	public int[] activity_buy_count;
	
	/// <summary>
	/// The constructor does not allocate this array. It gets one only from load, and
	/// eMT_s2c_SyncActivity indexes it by activity_id minus one.
	/// </summary>
	public int[] activity_battle_count;

	public bool[] activity_open_state;

	public static int ACTIVITY_MAX_BATTLE_COUNT = 2;

	/// <summary>
	/// Static and null by default, so it is shared by all instances. Nothing in this class assigns
	/// it.
	/// </summary>
	public static GamePlayer LocalPlayer = null;

	/// <summary>
	/// One flag per Functions value. It is replaced wholesale by eMT_s2c_SyncFunction and by load.
	/// </summary>
	public bool[] open_states;

	public config_commander commander
	{
		get
		{
			// Player levels start at 1 and index the commander table at level-1, so a level of 0
			// gives an index of -1. GetMaxPower and the other Get*Max methods use the same row.
			return DataSet.commander[level-1];
		}
	}
	//获得下一个指定难度的关卡ID
	public int GetNewLevelID( int difficulty )
	{
		// Returns the 1-based id of the first level with the requested difficulty whose score is
		// still 0, or -1 if every such level has a score. For example, if levels 1 and 3 have that
		// difficulty and only level 1 is scored, it returns 3. The loop's local level hides the
		// player's level field.
		for ( int i = 0 ; i < score.Length ; i++ )
		{
			var level = DataSet.GetLevel( i + 1 );
			if ( level.difficulty == difficulty )
			{
				if ( score[i] == 0 )
					return i + 1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Fixed class tag returned for every GamePlayer instance.
	/// </summary>
	public override int GetClassType()
	{
		return 1;
	}
	
	// 当新创建的时候，序列化之前会获得的回调
	public override void OnAddNetObject( Serialize s )
	{
		// Puts Package into the same serialization as the player when the player is created, so
		// the currency properties have something to read on the receiving side.
		s.AddObject( Package );
	}
	
	//当删除的时候获得的回调
	public override void OnDestroy()
	{
		// Runs the base cleanup first, then passes Package, Shop0 to Shop2, MailBox and
		// mirrorSystem to ObjectManager.DestroyGameObject.
		base.OnDestroy();
		
		//删掉这个对象
		ObjectManager.DestroyGameObject( Package );
		ObjectManager.DestroyGameObject( Shop0 );
		ObjectManager.DestroyGameObject( Shop1 );
		ObjectManager.DestroyGameObject( Shop2 );
		ObjectManager.DestroyGameObject( MailBox );

		ObjectManager.DestroyGameObject( mirrorSystem );
	}

	/// <summary>
	/// load=true reads fields from node and false writes them. Key names must match between the two
	/// branches, and links to other objects are stored as link ids through owner.ResolveLinkID on
	/// load and owner.SaveLinkID on save.
	/// </summary>
	public override void OnSerialize( bool load , Serialize owner , Document.SNode node )
	{
		if ( load ) //读数据库
		{
			var n = node;
			// Most reads pass the current field value as the default, so a missing key leaves that
			// field unchanged. name and icon fall back to the empty string instead.
			accountId = n.get( "accountId" , accountId );
			guid = n.get( "guid" , guid );
			name = n.get( "name" , string.Empty );
			level = n.get( "level" , level );
			exp = n.get( "exp" , exp );
			icon = n.get("icon",string.Empty);
			vipLevel = n.get("vipLevel", vipLevel);
			vipExp = n.get("vipExp", vipExp);
			getVipRewardToday = n.get( "getVipRewardToday" , getVipRewardToday );
			free_gold_chouka_count_today = n.get( "free_gold_chouka_count_today" , free_gold_chouka_count_today );
			free_gold_chouka_timer = n.get( "free_gold_chouka_timer" , free_gold_chouka_timer );
			free_diamond_chouka_timer = n.get( "free_diamond_chouka_timer" , free_diamond_chouka_timer );
			_vip8_chouka_count = n.get( "vip8_chouka_count" , _vip8_chouka_count );
			
			free_skill_point_timer = n.get( "free_skill_point_timer" , free_skill_point_timer );

			_gold_chouka_count = n.get( "gold_chouka_count" , _gold_chouka_count );
			_diamond_chouka_count = n.get( "diamond_chouka_count" , _diamond_chouka_count );

			free_worldtalk_count = n.get("free_worldtalk_count", free_worldtalk_count);

			
			// The casts assume each stored link id resolves to an object of the declared type, or
			// to null.
			Package = (GamePackage)owner.ResolveLinkID( n.get( "Package" , 0L ) );
			Shop0 = (GameShop)owner.ResolveLinkID( n.get( "Shop0" , 0L ) );
			Shop1 = (GameShop)owner.ResolveLinkID( n.get( "Shop1" , 0L ) );
			Shop2 = (GameShop)owner.ResolveLinkID( n.get( "Shop2" , 0L ) );
			Shop3 = (GameShop)owner.ResolveLinkID( n.get( "Shop3" , 0L ) );
			Shop4 = (GameShop)owner.ResolveLinkID( n.get( "Shop4" , 0L ) );
			Shop5 = (GameShop)owner.ResolveLinkID( n.get( "Shop5" , 0L ) );
			MailBox = (GameMailBox)owner.ResolveLinkID( n.get( "MailBox" , 0L ) );
			ArenaMember = (GameArenaMember)owner.ResolveLinkID( n.get( "ArenaMember" , 0L ) );
			mirrorSystem = (GameMirrorSystem)owner.ResolveLinkID( n.get( "MirrorSystem" , 0L ) );
			antiAddiction = (GameAntiAddiction)owner.ResolveLinkID( n.get( "AntiAddiction" , 0L ) );

			pay_item_count = n.get("pay_item_count", pay_item_count);

			// Group stores object ids, but the node stores link ids, so each one is resolved and
			// turned back into an object id with GetID. A link that does not resolve clears that
			// slot to 0. Entries are copied by position into the fixed six-slot Group.
			long[] ids = node.get( "groups" , new long[]{} );
			for ( int i = 0 ; i < ids.Length ; i++ )
			{
				var id = owner.ResolveLinkID( ids[i] );
				if ( id != null )
				{
					Group[i] = id.GetID();
				}
				else
				{
					Group[i] = 0;
				}
			}
			score = node.get( "score" , score );
			count = node.get( "count" , count );
			level_reset_count = node.get( "level_reset_count" , level_reset_count );

			// Cleared before re-adding so a second load does not append duplicate planes.
			Planes.Clear();

			long[] ids2 = node.get( "planes" , new long[]{} );
			for ( int i = 0 ; i < ids2.Length ; i++ )
			{
				Planes.Add( (GamePlane)owner.ResolveLinkID( ids2[i] ) );
			}
			search_plane_count= node.get( "search_plane_count" , search_plane_count );

			buy_power_count_today = node.get( "buy_power_count_today" , buy_power_count_today );

			buy_gold_count_today = node.get( "buy_gold_count_today" , buy_gold_count_today );

			def_id_today = node.get( "def_id_today" , def_id_today );

			def_battle_reward = node.get( "def_battle_reward" , def_battle_reward );
			
			guides = node.get( "guides" , guides );
			
			activity_buy_count = node.get( "activity_buy_count" , activity_buy_count );
			activity_battle_count = node.get( "activity_battle_count" , activity_battle_count );
			activity_open_state = node.get( "activity_open_state" , activity_open_state );

			open_states = node.get( "open_states" , open_states );
			
			my_key = node.get("my_key", string.Empty);

			wk_state = node.get("wk_state", wk_state);
			wk_count = node.get("wk_count", wk_count);

			reset_count_today = node.get( "reset_count_today" , reset_count_today );

			autoAttackBoss = node.get( "autoAttackBoss" , autoAttackBoss );
			autoAttackBossCostDimond = node.get( "autoAttackBossCostDimond" , autoAttackBossCostDimond );

			buyAreanFightNum = node.get( "buyAreanFightNum" , buyAreanFightNum );

			//阵列等级 次数
			liangChan_type_Lv = node.get("liangChan_type_Lv", liangChan_type_Lv);
			fanYong_type_Lv = node.get("fanYong_type_Lv", fanYong_type_Lv);
			zhuanYong_type_Lv = node.get("zhuanYong_type_Lv", zhuanYong_type_Lv);
			chuanQi_type_Lv = node.get("chuanQi_type_Lv", chuanQi_type_Lv);
			liangChanNum = node.get("liangChanNum", liangChanNum);
			fanYongNum = node.get("fanYongNum", fanYongNum);
			zhuanYongNum = node.get("zhuanYongNum", zhuanYongNum);
			chuanQiNum = node.get("chuanQiNum", chuanQiNum);
		}
		else //写数据库
		{
			var n = node;
			n.put( "accountId" , accountId );
			n.put( "guid" , guid );
			n.put( "name" , name );
			n.put( "level" , level );
			n.put( "exp" , exp );
			n.put("icon",icon);
			n.put( "vipLevel" , vipLevel );
			n.put( "vipExp" , vipExp );
			n.put( "getVipRewardToday" , getVipRewardToday );
			n.put( "free_gold_chouka_count_today" , free_gold_chouka_count_today );
			n.put( "free_gold_chouka_timer" , free_gold_chouka_timer );
			n.put( "free_diamond_chouka_timer" , free_diamond_chouka_timer );
			n.put( "vip8_chouka_count" , _vip8_chouka_count );
			n.put( "gold_chouka_count" , _gold_chouka_count );
			n.put( "diamond_chouka_count" , _diamond_chouka_count );

			n.put("free_worldtalk_count", free_worldtalk_count);
			n.put( "free_skill_point_timer" , free_skill_point_timer );

			n.put("Package", owner.SaveLinkID(Package));
			n.put( "Shop0" , owner.SaveLinkID( Shop0 ) );
			n.put( "Shop1" , owner.SaveLinkID( Shop1 ) );
			n.put( "Shop2" , owner.SaveLinkID( Shop2 ) );
			n.put( "Shop3" , owner.SaveLinkID( Shop3 ) );
			n.put( "Shop4" , owner.SaveLinkID( Shop4 ) );
			n.put( "Shop5" , owner.SaveLinkID( Shop5 ) );
			n.put( "MailBox" , owner.SaveLinkID( MailBox ) );
			n.put( "ArenaMember" , owner.SaveLinkID( ArenaMember ) );
			n.put( "MirrorSystem" , owner.SaveLinkID( mirrorSystem ) );
			n.put( "AntiAddiction" , owner.SaveLinkID( antiAddiction ) );
			
			n.put( "pay_item_count" , pay_item_count );

			// The reverse of the load step: each object id in Group is looked up with
			// ObjectManager.Find and saved as a link id, six entries in all.
			long[] ids = new long[Group.Length];
			for ( int i = 0 ; i < Group.Length ; i++ )
			{
				ids[i] = owner.SaveLinkID( ObjectManager.Find<IObject>( Group[i] ) );
			}
			n.put( "groups" , ids );
			
			node.put( "score" , score );
			node.put( "count" , count );
			node.put( "level_reset_count" , level_reset_count );
			
			
			// Planes are saved as link ids in list order, which is the order the load branch
			// rebuilds them in.
			long[] ids2 = new long[Planes.Count];

			for ( int i = 0 ; i < ids2.Length ; i++ )
			{
				ids2[i] = owner.SaveLinkID( Planes[i] );
			}
			node.put( "planes" , ids2 );

			node.put( "buy_power_count_today" , buy_power_count_today );

			node.put( "buy_gold_count_today" , buy_gold_count_today );

			node.put( "def_id_today" , def_id_today );

			node.put( "def_battle_reward" , def_battle_reward );
			
			node.put( "guides" , guides );
			
			node.put( "activity_buy_count" , activity_buy_count );
			node.put( "activity_battle_count" , activity_battle_count );
			node.put( "activity_open_state" , activity_open_state );
			node.put( "open_states" , open_states );

			node.put( "wk_state" , wk_state );
			node.put( "wk_count" , wk_count );

			node.put( "reset_count_today" , reset_count_today );

			node.put( "autoAttackBoss" , autoAttackBoss );
			node.put( "autoAttackBossCostDimond" , autoAttackBossCostDimond );

			node.put( "buyAreanFightNum" , buyAreanFightNum );
			
			//阵列等级 次数
			node.put( "liangChan_type_Lv" , liangChan_type_Lv );
			node.put( "fanYong_type_Lv" , fanYong_type_Lv );
			node.put( "zhuanYong_type_Lv" , zhuanYong_type_Lv );
			node.put( "chuanQi_type_Lv" , chuanQi_type_Lv );
			node.put( "liangChanNum" , liangChanNum );
			node.put( "fanYongNum" , fanYongNum );
			node.put( "zhuanYongNum" , zhuanYongNum );
			node.put( "chuanQiNum" , chuanQiNum );
		}
	}

	/// <summary>
	/// These four getters read fields from the commander row at index level-1, the same row as the
	/// commander property, so each needs level to be at least 1.
	/// </summary>
	public int GetMaxPower()
	{
		return DataSet.commander[level-1].maxPower;
	}
	
	public int GetMaxCard()
	{
		return DataSet.commander[level-1].maxCard;
	}
	
	public int GetLevelUpExp()
	{
		return DataSet.commander[level-1].exp;
	}

	public int GetMaxYS()
	{
		return DataSet.commander[level-1].maxYs;
	}
	// 收到网络消息的回调
	public override void ProcessNetMessage( Msg msg )
	{
		// The base handler runs first on every message. Then this switch either writes sync
		// payloads into fields or forwards acknowledgements. Unknown types fall through to default
		// and are ignored.
		base.ProcessNetMessage( msg );

		switch ( (MsgType)msg.Type )
		{
		// 同步对象
		case MsgType.eMI_s2c_SyncObject:
		{
			// Parses the JSON payload with a fresh SyncSerialize; the parsed result is not stored
			// on this player here.
			var m = msg.BodyToObject<Msg_s2c_SyncObject>();
			var s = new SyncSerialize();
			s.formJSONString( m.data );
		}
			break;
		// 创建对象
		case MsgType.eMT_s2c_CreateObject:
		{
			// A fresh NetSerialize parses the payload, which rebuilds objects that the server
			// created.
			var m = msg.BodyToObject<Msg_s2c_CreateObject>();
			var s = new NetSerialize();
			s.fromJSONString( m.data );
		}
			break;

		// 删除对象
		case MsgType.eMT_s2c_DestroyObject:
		{
			// Looks up the object by id and destroys it. What happens when the id is not found
			// depends on ObjectManager.
			var m = msg.BodyToObject<Msg_s2c_DestroyObject>();
			ObjectManager.DestroyGameObject( ObjectManager.Find<IObject>( m.id ) );
		}
			break;
		// Matched but not decoded. Currency values on this client live in the Package items rather
		// than in player fields.
		case MsgType.eMT_s2c_SyncMoney:
			break;

		case MsgType.eMT_s2c_SyncPower:
		{
			Msg_s2c_SyncPower m = msg.BodyToObject<Msg_s2c_SyncPower>();
			// Goes through the power property setter, so the value lands in Package.items[6].
			power = m.power;
		}
			break;

		case MsgType.eMT_s2c_SyncExpLevel:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncExpLevel>();
			exp = m.exp;
			// Keeps the level from before the first change. For example, at level 5 with
			// last_level 0, a sync to 6 stores last_level 5, and a later sync to 7 leaves it at 5.
			if ( level != m.level && last_level == 0 )
			{
				last_level = level;
			}
			level = m.level;
		}
			break;

		case MsgType.eMT_s2c_SyncScore:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncScore>();

			// levelId is 1-based, so levelId 3 writes index 2 of all three arrays.
			// level_reset_count has to have been loaded for this write to succeed.
			score[m.levelId - 1] = m.score;
			count[m.levelId - 1] = m.count;
			level_reset_count[m.levelId - 1] = m.reset;
		}
			break;

		case MsgType.eMT_s2c_SyncGroup:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncGroup>();

			// Copies member ids by position without clearing the other slots. Six members at most
			// fit the Group array.
			for ( int i = 0 ; i < m.groupMembers.Length ; i++ )
			{
				Group[i] = m.groupMembers[i];
			}
		}
			break;
		#region 抽奖系统
		case MsgType.eMT_s2c_SyncChouJiang:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncChouJiang>();
			onsale_choujiang_count_today = m.onsale_choujiang_count_today;
		}
			break;
		#endregion

		//世界语同步
		case MsgType.eMT_s2c_SyncWorldTalk:
		{
			Debug.Log("聊天同步返回");
			var m = msg.BodyToObject<Msg_s2c_SyncWorldTalk>();
			free_worldtalk_count = m.free_worldtalk_count;
		}
			break;
		
		#region 抽卡
		case MsgType.eMT_s2c_SyncChouka:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncChouka>();
			free_gold_chouka_count_today = m.free_gold_chouka_count_today;
			free_gold_chouka_timer = m.free_gold_chouka_timer;
			free_diamond_chouka_timer = m.free_diamond_chouka_timer;
			_gold_chouka_count = m.gold_chouka_count;
			_diamond_chouka_count = m.diamond_chouka_count;
			_vip8_chouka_count = m.vip8_chouka_count;
		}
			break;
		#endregion
		
		case MsgType.eMT_s2c_SyncBuyCount:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncBuyCount>();
			buy_gold_count_today = m.buy_gold_count_today;
			buy_power_count_today = m.buy_power_count_today;
		}
			break;

		//===========================卡片=========================//

		case MsgType.eMT_s2c_GroupCardAck:
			// Acknowledgements like this one are not decoded here. The raw msg is passed by
			// handler name through SendMessage, and the receiving handler decodes the body.
			SendMessage( "OnGroupSetAck" , msg );
			break;

		case MsgType.eMT_s2c_AddSkillLevelAck:
			SendMessage( "OnUpSkillAck" , msg );
			break;

		case MsgType.eMT_s2c_EquipCardAck:
			SendMessage( "OnEquipAck" , msg );
			break;
		case MsgType.eMT_s2c_AdvanceCardAck:
			SendMessage( "OnEvolveAck" , msg );
			break;
		//卡等级
		case MsgType.eMT_s2c_UpgradeCardAck:
			SendMessage( "OnUpLevelAck" , msg );
			break;
		case MsgType.eMT_s2c_AddStarAck:
			SendMessage( "OnAddStarAck" , msg );
			break;
		case MsgType.eMT_s2c_UseItemAck:
			SendMessage( "OnUseItemAck" , msg );
			break;
		case MsgType.eMT_s2c_SellItemAck:
			SendMessage( "OnSellItemAck" , msg );
			break;
		//卡片合成
		case MsgType.eMT_s2c_CompoundCardAck:
			SendMessage( "OnCompoundCardAck" , msg );
			break;

		//检查红点
		case MsgType.eMT_s2c_CheckNewInfoAck:
			SendMessage("OnCheckNewInfoAck", msg);
			break;

			
		#region 任务
		case MsgType.eMT_s2c_GetTaskListAck:
			SendMessage("OnTaskListAck", msg);
			break;
		case MsgType.eMT_s2c_GetTaskRewardAck:
			SendMessage("OnGetTaskRewardAck", msg);
			break;
		#endregion
			
		#region 抽奖
		case MsgType.eMT_s2c_GetSelfChouJiangLogsAck:
			SendMessage("GetSelfChouJiangLogsAck", msg);
			break;
		#endregion
		/**抽卡**/
		case MsgType.eMT_s2c_ChoukaAck:
			SendMessage("OnGetCardAck", msg);
			break;
		case MsgType.eMT_s2c_BuyGoldAck:
			SendMessage("OnBuyGoldAck", msg);
			break;


		case MsgType.eMT_s2c_BuyPowerAck:
			SendMessage("OnBuyPowerAck", msg);
			break;
		//情报战信息同步
		case MsgType.eMT_s2c_SyncDefense:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncDefense>();
			// def_id_today takes the message's def_battle_count value, and def_battle_reward is
			// replaced by the message's array, so its length can differ from MAX_DEF_LEVEL_COUNT.
			def_id_today = m.def_battle_count;
			def_battle_reward = m.def_battle_reward;
		}
			break;
		//同步活动
		case MsgType.eMT_s2c_SyncActivity:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncActivity>();
			// activity_id is 1-based. activity_battle_count has no array until a load assigns one.
			activity_battle_count[m.activity_id - 1] = m.count;
			activity_buy_count[m.activity_id - 1] = m.buy_count;
			activity_open_state[m.activity_id - 1] = m.open_state;
		}
			break;
		//情报战领取
		case MsgType.eMT_s2c_GetDefRewardAck:
			SendMessage( "OnGetDefRewardAck" , msg );
			break;
		#region 阵列
		case MsgType.eMT_s2c_card_picAck:
		{
			// Overwrites all four title levels and counters together, so the title getters reflect
			// the new state on their next call.
			var m = msg.BodyToObject<Msg_s2c_SyncCardPicData>();
			liangChan_type_Lv = m.liangChan_type_Lv;
			fanYong_type_Lv = m.fanYong_type_Lv;
			zhuanYong_type_Lv = m.zhuanYong_type_Lv;
			chuanQi_type_Lv = m.chuanQi_type_Lv;
			liangChanNum = m.liangChanNum;
			fanYongNum = m.fanYongNum;
			zhuanYongNum = m.zhuanYongNum;
			chuanQiNum = m.chuanQiNum;
			break;
		}
		#endregion
		//活动副本
		case MsgType.eMT_s2c_EnterActivityLevelAck:
			SendMessage( "OnEnterActivityLevelAck" , msg );
			break;

		//VIP经验同步
		case MsgType.eMT_s2c_SyncVip:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncVip>();
			vipLevel = m.vipLevel;
			vipExp = m.vipExp;
		}
			break;
		//新指导同步
		case MsgType.eMT_s2c_NotifyGuideEndAck:
		{
			var m = msg.BodyToObject<Msg_sync_Guide>();
			// guide_id is 1-based. The flag is set before the handler runs, and the handler
			// receives the decoded Msg_sync_Guide, not the raw msg.
			guides[m.guide_id - 1] = true;

			SendMessage( "OnNotifyGuideEnd" , m );
		}
			break;

			//VIP获得
		case MsgType.eMT_s2c_GetVipRewardAck:
			SendMessage( "OnGetVipRewardAck" , msg );
			break;

		//装备合成
		case MsgType.eMT_s2c_CompoundEquipAck:
			SendMessage("OnCompoundEquipAck", msg);
			break;
		case MsgType.eMT_s2c_BuyLevelTicketAck:
			{
				var m = msg.BodyToObject<Msg_s2c_BuyLevelTicketAck>();
				
				// Unlike most ack cases, this one and BuyActivityTicketAck pass the decoded object
				// to their handler.
				SendMessage( "OnBuyLevelTicketAck" , m );
			}
			break;
		case MsgType.eMT_s2c_BuyActivityTicketAck:
			{
				Debug.Log("eMT_s2c_BuyActivityTicketAck");
				var m = msg.BodyToObject<Msg_s2c_BuyActivityTicketAck>();
				
				// The local buy count is updated only when error is null or empty. The handler is
				// called either way, so it can show the error itself.
				if ( string.IsNullOrEmpty( m.error ) )
				{
					activity_buy_count[m.activity_id - 1] =(int) m.buy_count;
				}

				SendMessage( "OnBuyActivityTicketAck" , m );
			}
			break;
		case MsgType.eMT_s2c_PassLevelAck:
		{
			// Routed only when the current map is a GameMapFB; otherwise the reply is dropped. The
			// activity and mirror cases below check their own map types the same way.
			var level = GameMap.Instance as GameMapFB;
			if ( level != null )
			{
				level.OnBattleResultAck( msg );
			}
		}
			break;
		case MsgType.eMT_s2c_PassActivityLevelAck:
		{
			var level = GameMap.Instance as GameMapActivity;
			if ( level != null )
			{
				level.OnBattleResult( msg );
			}
		}
			break;
		//功能开放
		case MsgType.eMT_s2c_SyncFunction:
		{
			var m = msg.BodyToObject<Msg_s2c_SyncFunction>();
			// The received array replaces open_states outright, so its length comes from the
			// message.
			open_states = m.open_states;
		}
			break;

		case MsgType.eMT_s2c_SuperEvolutionAck:
			SendMessage( "OnSuperEvolutionAck" , msg );
			break;
		case MsgType.eMT_s2c_InviteFriendAck:
			SendMessage( "OnInviteFriendAck" , msg );
			break;
		case MsgType.eMT_s2c_ShareZoneAck:
			SendMessage( "OnShareZoneAck" , msg );
			break;
		case MsgType.eMT_s2c_RequestNewKeyAck:
			SendMessage( "OnRequestNewKeyAck" , msg );
			break;
			
		//别处登录
		case MsgType.eMT_s2c_NotifyLoginSomewhereElse:
			// Shows a one-button dialog; pressing it calls OnOK, which logs out through the SDK.
			UIDialog.Open( DataSet.text( "client_gameplayer_0" ) , new string[]{ DataSet.text( "client_engine_ok" ) }, OnOK );
			break;

			//刷技能CD
		case MsgType.eMT_s2c_ResetSkillPointAck:
			SendMessage( "OnResetSkillpointAck" , msg );
			break;
		
		//腰逝王国
		case MsgType.eMT_s2c_SyncWKLevelState:
			{
				var m = msg.BodyToObject<Msg_s2c_SyncWKLevelState>();
				// level is 1-based, so level 1 writes wk_state[0].
				wk_state[m.level - 1] = m.state;
			}
			break;
			
		//镜界
		case MsgType.eMT_s2c_PassMirrorLevelAck:
			Debug.Log("eMT_s2c_PassMirrorLevelAck");
			// Declared without braces, so level_mirro is in scope for the rest of the switch.
			var level_mirro = GameMap.Instance as GameMapMirrorLevel;
			if ( level_mirro != null )
			{
				level_mirro.OnGetRewardAck( msg );
			}
 			break;
		//装备碎片
		case MsgType.eMT_s2c_BreakEquipAck:
			SendMessage( "OnBrokenEquipsAck" , msg );
 			break;

		case MsgType.eMT_s2c_SweepWKAck:
			SendMessage( "OnSweepWKAck" , msg );
 			break;

		case MsgType.eMT_s2c_ResetWKAck:
			SendMessage( "OnResetWKAck" , msg );
 			break;

		case MsgType.eMT_s2c_SyncPayItemCount:
			{
				var m = msg.BodyToObject<Msg_s2c_SyncPayItemCount>();
				// Replaces the whole purchase-count array with the message's array; per the region
				// note, one message carries every gift-item count.
				pay_item_count = m.count;
			}
 			break;

		case MsgType.eMT_s2c_BuyYaoShiWkAck:
			SendMessage( "OnBuyYaoShiWKAck" , msg );
 			break;
		case MsgType.eMT_s2c_SettingLanguageAck:
			SendMessage( "OnSettingLanguageAck" , msg );
			break;
		case MsgType.eMT_s2c_CheckActivityLevelAck:
			SendMessage("OnGetActStateAck", msg);
			break;
		default:
			break;
		}
	}
	
	private void OnOK( string btnName )
	{
		// The button name is ignored; every press logs out.
		SDK.Logout();
	}
	
	/// <summary>
	/// Updates the chouka timer.
	/// </summary>
	public void UpdateChoukaTimer()
	{
		// Call once per frame. Each timer drops by RealTime.deltaTime and is clamped at 0. For
		// example, 0.01 minus a 0.02 delta gives -0.01, which is set to 0, so a zero timer can
		// read as "free draw available" without going negative.
		free_gold_chouka_timer -= RealTime.deltaTime;

		if ( free_gold_chouka_timer < 0 )
		{
			free_gold_chouka_timer = 0;
		}

		free_diamond_chouka_timer -= RealTime.deltaTime;
		
		if ( free_diamond_chouka_timer < 0 )
		{
			free_diamond_chouka_timer = 0;
		}
	}

	public bool IsCardInPlane( GameCard card , GamePlane exceptPlane )
	{
		// Reports whether any plane other than exceptPlane holds the card, by comparing card ids.
		// Passing null for exceptPlane checks every plane.
		foreach ( var p in Planes )
		{
			if ( exceptPlane == p )
				continue;

			for ( int i = 0 ; i < p.cards.Length ; i++ )
			{
				if ( p.cards[i] == card.GetID() )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Gets the item detail info.
	/// </summary>
	/// <returns>The item detail info.</returns>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="card">Card.</param>
	public static string GetItemDetailInfo( int itemId , GameCard card )
	{
		// Builds a tooltip made of colour tags in square brackets followed by localized text. It
		// starts with the quality-coloured name, type string, description, a usable note when
		// canUse is nonzero and a no-sell note when canSell is 0. For equipment it adds stat and
		// suit sections. card may be null, which only changes the suit colouring.
		var itemInfo = DataSet.GetItem( itemId );
		
		string info = "[" + Util.quality_color_string( itemInfo.quality ) + "]" + itemInfo.name;
		info += "\n[ffffff]" + itemInfo.type_string;
		info += "\n[ffffff]" + itemInfo.description;

		if ( itemInfo.canUse != 0 )
		{
			info += "\n" + DataSet.text( "client_gameplayer_item_0" );
		}

		if ( itemInfo.canSell == 0 )
		{
			info += "\n" + DataSet.text( "client_gameplayer_item_1" );
		}

		// Types 1 and 5 are both looked up as equipment through arg1, but only type 1 shows the
		// level and star lines.
		if ( itemInfo.type == 1 || itemInfo.type == 5 )
		{
			//装备
			var equipInfo = DataSet.GetEquip( itemInfo.arg1 );

			if ( itemInfo.type == 1 )
			{
				info += "\n\n" + DataSet.text( "client_gameplayer_item_2" ) + equipInfo.level + "\n";
				info += DataSet.text( "client_gameplayer_item_3" ) + "[" + Util.quality_color_string( itemInfo.quality ) + "]" + equipInfo.star + "\n";
			}

			// Only nonzero stats get a line, each on its own line with a green tag. An equipment
			// row with every stat at 0 adds no stat lines at all.
			if ( equipInfo.maxhpPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_maxhpPlus" ) + equipInfo.maxhpPlus;
			}
			if ( equipInfo.atkPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_atkPlus" ) + equipInfo.atkPlus;
			}
			if ( equipInfo.enPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_enPlus" ) + equipInfo.enPlus;
			}
			if ( equipInfo.hitPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_hitPlus" ) + equipInfo.hitPlus;
			}
			if ( equipInfo.evaPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_evaPlus" ) + equipInfo.evaPlus;
			}
			if ( equipInfo.criticalPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_criticalPlus" ) + equipInfo.criticalPlus;
			}
			if ( equipInfo.pdefPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_pdefPlus" ) + equipInfo.pdefPlus;
			}
			if ( equipInfo.mdefPlus != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_mdefPlus" ) + equipInfo.mdefPlus;
			}
			if ( equipInfo.movement != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_movement" ) + equipInfo.movement;
			}
			if ( equipInfo.hp_recover != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_hp_recover" ) + equipInfo.hp_recover;
			}
			if ( equipInfo.en_recover != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_en_recover" ) + equipInfo.en_recover;
			}
			if ( equipInfo.rage_recover != 0 )
			{
				info += "\n[00ff00]" + DataSet.text( "client_gameplayer_item_rage_recover" ) + equipInfo.rage_recover;
			}

			info += "\n";

			if ( equipInfo.suit_id != 0 )
			{
				info += "\n[ffffff]" + DataSet.text( "client_gameplayer_4" );

				// suit_data.suit is an equipment id whose stat fields are the suit's bonus, looked
				// up with the same DataSet.GetEquip as a single piece.
				var suit_data = DataSet.equip_suits[equipInfo.suit_id];
				var suit_extra = DataSet.GetEquip( suit_data.suit );

				//套装内容
				for ( int i = 0 ; i < suit_data.items.Count ; i++ )
				{
					// With a card, each suit piece is green if the card has it equipped and red if
					// not. Without a card, every piece is white.
					if ( card != null )
					{
						if ( card.HasEquiped( suit_data.items[i] ) )
						{
							info += "\n[00ff00]  " + DataSet.GetItem( suit_data.items[i] ).name;
						}
						else
						{
							info += "\n[ff0000]  " + DataSet.GetItem( suit_data.items[i] ).name;
						}
					}
					else
					{
						info += "\n[ffffff]  " + DataSet.GetItem( suit_data.items[i] ).name;
					}
				}

				// After this header, every nonzero suit bonus line uses the same prefix: green
				// when the card has the full suit, grey (555555) when it does not, and white when
				// no card is given.
				info += "\n\n" + DataSet.text( "client_gameplayer_5" );

				//额外属性
				string prefix = card != null ? (card.FullSuit( equipInfo.suit_id ) ? "\n[00ff00]" : "\n[555555]") : "\n[ffffff]";

				if ( suit_extra.maxhpPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_maxhpPlus" ) + suit_extra.maxhpPlus;
				}
				if ( suit_extra.atkPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_atkPlus" ) + suit_extra.atkPlus;
				}
				if ( suit_extra.enPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_enPlus" ) + suit_extra.enPlus;
				}
				if ( suit_extra.hitPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_hitPlus" ) + suit_extra.hitPlus;
				}
				if ( suit_extra.evaPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_evaPlus" ) + suit_extra.evaPlus;
				}
				if ( suit_extra.criticalPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_criticalPlus" ) + suit_extra.criticalPlus;
				}
				if ( suit_extra.pdefPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_pdefPlus" ) + suit_extra.pdefPlus;
				}
				if ( suit_extra.mdefPlus != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_mdefPlus" ) + suit_extra.mdefPlus;
				}
				if ( suit_extra.movement != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_movement" ) + suit_extra.movement;
				}
				if ( suit_extra.hp_recover != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_hp_recover" ) + suit_extra.hp_recover;
				}
				if ( suit_extra.en_recover != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_en_recover" ) + suit_extra.en_recover;
				}
				if ( suit_extra.rage_recover != 0 )
				{
					info += prefix + DataSet.text( "client_gameplayer_item_rage_recover" ) + suit_extra.rage_recover;
				}
			}
		}

		return info;
	}
	
	/// <summary>
	/// Suits the extra data.
	/// </summary>
	/// <returns>The extra data.</returns>
	/// <param name="card">Card.</param>
	/// <param name="suitid">Suitid.</param>
	public static string SuitExtraData( GameCard card , int suitid )
	{
		// Returns the localized header followed by each nonzero suit bonus, each prefixed with a
		// comma and a green tag, when the card has the full suit. Otherwise it returns the
		// client_gameplayer_6 text.
		string extra = string.Empty;

		// suitid 0 short-circuits before card.FullSuit is called, so a null card is only
		// acceptable with suitid 0.
		if ( suitid != 0 && card.FullSuit( suitid ) )
		{
			var suit_data = DataSet.equip_suits[suitid];
			var suit_extra = DataSet.GetEquip( suit_data.suit );

			//额外属性
			extra += DataSet.text( "client_gameplayer_5" );

			// The leading comma on each entry means the output reads as header,bonus,bonus rather
			// than one entry per line.
			string prefix = ",[00ff00]";

			if ( suit_extra.maxhpPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_maxhpPlus" ) + suit_extra.maxhpPlus;
			}
			if ( suit_extra.atkPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_atkPlus" ) + suit_extra.atkPlus;
			}
			if ( suit_extra.enPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_enPlus" ) + suit_extra.enPlus;
			}
			if ( suit_extra.hitPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_hitPlus" ) + suit_extra.hitPlus;
			}
			if ( suit_extra.evaPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_evaPlus" ) + suit_extra.evaPlus;
			}
			if ( suit_extra.criticalPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_criticalPlus" ) + suit_extra.criticalPlus;
			}
			if ( suit_extra.pdefPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_pdefPlus" ) + suit_extra.pdefPlus;
			}
			if ( suit_extra.mdefPlus != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_mdefPlus" ) + suit_extra.mdefPlus;
			}
			if ( suit_extra.movement != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_movement" ) + suit_extra.movement;
			}
			if ( suit_extra.hp_recover != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_hp_recover" ) + suit_extra.hp_recover;
			}
			if ( suit_extra.en_recover != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_en_recover" ) + suit_extra.en_recover;
			}
			if ( suit_extra.rage_recover != 0 )
			{
				extra += prefix + DataSet.text( "client_gameplayer_item_rage_recover" ) + suit_extra.rage_recover;
			}
		}
		else
		{
			extra += DataSet.text( "client_gameplayer_6" );
		}

		return extra;
	}

	/// <summary>
	/// Gets the vip8 chouka bide count.
	/// </summary>
	/// <returns>The vip8 chouka bide count.</returns>
	public int GetVip8ChoukaBideCount()
	{
		// Returns how many more VIP8 draws are left until the next guaranteed one. For example,
		// with a first threshold of 10 and a repeat of 5: a count of 3 returns 7, a count of 12
		// returns 3, and a count of 15 returns 5.
		if ( _vip8_chouka_count < DataSet.world.chouka_vip8_first_get_count )
		{
			return DataSet.world.chouka_vip8_first_get_count - _vip8_chouka_count;
		}
		else
		{
			// Past the first threshold, this position within each repeat cycle is the remainder,
			// so chouka_vip8_next_get_count must be nonzero or the modulo throws.
			int state = ( _vip8_chouka_count - DataSet.world.chouka_vip8_first_get_count ) % DataSet.world.chouka_vip8_next_get_count;
			return DataSet.world.chouka_vip8_next_get_count - state;
		}
	}
}
