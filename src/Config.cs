/*
 * Declares the plain data records used for the game's configuration, each a set of public fields
 * with no logic beyond a few getters. Text shown to the player is stored as a key in a field whose
 * name starts with an underscore. A matching property passes that key to DataSet.text on every
 * read, so nothing is cached and the raw key stays available. Nested enums and constants name some
 * of the numeric values, but the fields themselves stay plain ints, so nothing checks that a
 * stored number has a named member.
 */
using System;

public class config_card_pic {
    public int id;
    public int chenghao_lv;
    public string name;
    public string icon;
    public int card_type;
    public int card_num;
    public int crit_p;
    public int defense_p;
    public int ack_p;
    public int eva_p;
    public int hp_p;
}
public class config_platform {
	public int id;
	public string name;
	public string url;
}
public class config_tip {
    public string _tip;
    /// <summary>
    /// Only the key is kept; the getter calls DataSet.text each time it is read rather than storing
    /// the result.
    /// </summary>
    public string tip{
        get{return DataSet.text(_tip);}
    }
}
public class config_military_rank {
	public int level;
	public int count;
	public int expendGlod;
	public int expendDiamond;
	public string jinsheng_item;
	
	public string _name;
	public string icon;
	
	/// <summary>
	/// Uses the same key-to-text pattern as the other records, while icon and jinsheng_item are
	/// handed out as stored.
	/// </summary>
	public string name {
		get {
			return DataSet.text(_name);
		}
	}
}
public class config_driver {
    public int id;
    
    public string _name;
    public string name{
        get{return DataSet.text(_name);}
    }
    public string icon;

    public int skill;
    public int defense;
    public int hit;
    public int eva;
    
    public int skill1;
    public int hd1;
    public int skill2;
    public int hd2;
    public int skill3;
    public int hd3;
    
    public int defense_p;
    public int hit_p;
    public int eva_p;
    public int crit_p;

    public int isSuper;    
    public int maxJinShenglv;
}
public class config_card {
    public int id;
    
    public string _name;
    /// <summary>
    /// Unlike most records here, this property has a setter, and it writes the raw key, not display
    /// text: after name = "x", reading name returns DataSet.text("x"), not "x".
    /// </summary>
    public string name{
        get{return DataSet.text(_name);}
		set{_name = value;}
    }
    public string _description;
    /// <summary>
    /// Has the same asymmetry as name: what is assigned is treated as a key and passed through
    /// DataSet.text on the next read.
    /// </summary>
    public string description{
        get{return DataSet.text(_description);}
        set{_description = value;}
    }
    public int quality;
    public int type;
    public int mirror_level_id;

    public int classType;
    public int cardMinType;
    public int advanceTo;
    public int suitId;
    public int super_evolution_id;    
    public int gold;

    public int ssId;
    public int maxHp1;
    public int maxHp2;
    public int en1;
    public int sp;
    public int movement;
    public int atk1;
    public int atk2;
    public int hit;    
    public int eva;
    public int pdef;
    public int mdef;
    
    public int critical;
    public int patkCorrect;
    public int matkCorrect;
    public int catkCorrect;
    public int pdmgCorrect;
    public int mdmgCorrect;
    public int cdmgCorrect;
    public int criticalDmgCorrect;
    
    public int attackSkill;
    public int skill1, skill2;
    
    public string resource;
    public string icon1;
    public string halfBody;
    
    public int driver_id;
    public string AI;
	public string equipList;
}

public class config_cardexp {    
	public int level;	
	public int type1;
	public int type2;
	public int type3;
	public int type4;
}
public class config_commander {
	public int level;
	public int exp;
	public int maxCard;
	public int maxPower;
	public int addPower;
	public int maxYs;
}
public class config_equip {
	public int id;
	public string star;
	public int suit_id;
	public int slot;
	public int level;
	public int maxhpPlus;
	public int atkPlus;
	public int enPlus;
	public int hitPlus;
	public int evaPlus;
	public int criticalPlus;
	public int pdefPlus;
	public int mdefPlus;
	public int skill;
	public int movement;
	public string resource;
	public int hp_recover;
	public int en_recover;
	public int rage_recover;
	public int slot1;
	public int slot2;
	public int slot3;
	public int slot4;
	public int slot5;
	public int kn;
}

public class config_item {
	public int id;
	public string _name;
	/// <summary>
	/// This name is read-only, so the key can only be changed through _name.
	/// </summary>
	public string name { get { return DataSet.text(_name); } }
	public string _description;
	public string description { get { return DataSet.text(_description); } }
	public int quality;
	public int type;
	public int max_count;

	public int arg1;
	public int arg2;
	public int arg3;
	public int canUse;
	public int canSell;
	
	public string script;
	public string args;

	public int price;
	public string icon;
	
	public int level1;
	public int level2;
	public int level3;
	public int canCompound;
	public int item1;
	public int num1;
	public int item2;
	public int num2;
	public int item3;
	public int num3;

	public int gold;
	
	/// <summary>
	/// These values match the case labels in type_string, so an item whose type equals
	/// ITEM_TYPE_FRAGMENT (2) gets the third text key there.
	/// </summary>
	public const int ITEM_TYPE_CONSUME = 0;
	public const int ITEM_TYPE_EQUIP = 1;
	public const int ITEM_TYPE_FRAGMENT = 2;
	public const int ITEM_TYPE_EXP = 3;
	public const int ITEM_TYPE_MONEY = 4;
	public const int ITEM_TYPE_DIAMOND = 5;

	/// <summary>
	/// Maps the numeric type to a text key and resolves it on each read; any type outside 0 to 5,
	/// negatives included, falls to the default key rather than throwing.
	/// </summary>
	public string type_string {
		get {
			switch (type) {
			case 0:
				return DataSet.text("ui_type_dj");
			case 1:
				return DataSet.text("ui_type_zb");
			case 2:
				return DataSet.text("ui_type_lj");
			case 3:
				return DataSet.text("ui_type_jyk");
			case 4:
				return DataSet.text("ui_type_hb");
			case 5:
				return DataSet.text("ui_type_sj");
			default:
				return DataSet.text("ui_type_wz");
			}
		}
	}
}

public class config_monster {
    public int id;
    public string _name;
    public string name{
        get{return DataSet.text(_name);}
    }
    public int level;
    public int star;
    public int quality;
    public int maxhp;
    public int en;
    public int sp;
    public int movement;
    public int atk;
    public int hit;
    public int eva;
    public int critical;
    public int attackSkill;
    public int skill1;
    public int skill2;
    public int skill3;
    public int skill4;
    public string resource;
    public string icon1;
    public string icon2;    
    public string halfBody;
    
    public int dropId;
    public float number;
    
    public int group;
    public string AI;
}

public class config_map {
    public int width;
    public int height;
    /// <summary>
    /// Nothing in this class ties the array's length to width and height.
    /// </summary>
    public int[] passtable; 
}

public class config_skill {
    public int id;
    public string _name;
    public string name{
        get{return DataSet.text(_name);}
    }
    public string _description;
    public string description{
        get{return DataSet.text(_description);}
    }
    public string _text;
    public string text{
        get{return DataSet.text(_text);}
    }
    
    public string sound;
    
    /// <summary>
    /// Stored as a plain int; the nested UseCondition enum names 0, 1 and 2, and any other number
    /// is still held unchanged with no named member.
    /// </summary>
    public int use_condition;
    public enum UseCondition {
        Active = 0,
        Passive = 1,
        Auto = 2
    }
    
    public int type;
    public enum SkillType {
        Attack = 0, //普通攻击
        Skill = 1,  //技能
        Spirit = 2  //杀技
    }
    
    public int dont_end_action;
    public int cant_use_after_move;
    public int cant_counterattack;
    public int distance_min;
    public int distance_max;
    public string range;
    
    public int maxLevel;
    public int costRage;
    public int costEn;
    public int costSp;
    
    public int aoe;
    /// <summary>
    /// A plain int that needs a cast to compare by name, e.g. (TargetType)4 is AllEnemy and
    /// (TargetType)2 is Self.
    /// </summary>
    public int target; 
    public enum TargetType {
        Enemy = 0,
        Party = 1,
        Self = 2,
        AllParty = 3,
        AllEnemy = 4,
    }
    
    public int en_damage;
    public int rage_damage;
    public int sp_damage;
    public float maxhpFactor;
    public float atkFactor;
    public int atkPlus;
    
    public int hitCorrect;
    public float spread;
    
    public int statePlus1;
    public float prob1; 
    public int statePlus2;
    public float prob2;
    public string stateMinus1;
    public float probSM1;
    public int fx1;
    public int fx1_dist;
    public int fx2;

    public int gold1;
    public int gold2;
    public int diamond1;
    public int diamond2;
    
    public int kills;
    public int to;
    
    public string icon;
    
    public float maxhpF,atkF;
    public int hitPlus;
    public int evaPlus;
    public int criticalPlus;
    public int mdefPlus;
    public int pdefPlus;
	//tonic skill
	public int upgradeType;
	public float upgradeArg;
	
	/// <summary>
	/// Only the first member has an explicit value and the rest count up from it, so atkPlus is 1,
	/// enPlus is 4 and mdefPlus is 9; inserting a member in the middle shifts every later number.
	/// </summary>
	public enum UpType {
		atkFactor = 0,
		atkPlus,
		maxhpF,
		atkF,
		enPlus,
		hitPlus,
		evaPlus,
		criticalPlus,
		pdefPlus,
		mdefPlus,
	}
}
public class config_suit {
    public int id;
    public int type;
    public int part1;
    public int part2;
    public int part3;
	public int part4;
}

public class config_gateway {
	public string ip;
	public int port;
	public int connections;
	public int maxconnections;
	public int state;
}

public class config_server_list {
	/// <summary>
	/// Both arrays start as null and nothing here replaces them with empty arrays, so a list given
	/// only one group leaves the other null.
	/// </summary>
	public config_server[] recommend;
	public config_server[] common;
}

public class config_server {
	public int id;
	public string name;
	public string ip;
	public int port;
	public int connections;
	public int maxconnections;
	public string version;
	public int state;
	public int test;
}

public class config_name {
    public int id;
    
    public string _fn;
    public string fn{
        get{return DataSet.text(_fn);}
    }
    
    public string _manName0;
    public string manName0{
        get{return DataSet.text(_manName0);}
    }
    
    public string _maleName0;
    public string maleName0{
        get{return DataSet.text(_maleName0);}
    }
}
public class config_level {
    public int id;
    
    public string _name;
    public string name{
        get{return DataSet.text(_name);}
    }
    public string _description;
    public string description{
        get{return DataSet.text(_description);}
    }
    
    public int chapter;
    public int section;
    
    public int difficulty;
    public int power;
    
    public string staticMap;
    public string dynamicMap;
    
    public int playerExp;
    public int exp;
    public int gold;
    public int maxTroops;
    public string bgs;
    
    public int startScript;
    public int endScript;
    
    public string playerStart;
    public string enemyGroup1;
    public string enemyGroup2;
    
    public string _scriptCard1;
    public string scriptCard1{
        get{return DataSet.text(_scriptCard1);}    
    }
    public string _scriptCard2;
    public string scriptCard2{
        get{return DataSet.text(_scriptCard2);}    
    }
    public string _scriptCard3;    
    public string scriptCard3{
        get{return DataSet.text(_scriptCard3);}    
    }

	public int level;
	public int open;
}

/// <summary>
/// The attribute lets .NET formatters and Unity's serializer handle this record, for instance as a
/// field shown in the inspector; no other record in this file carries it.
/// </summary>
[Serializable]
public class config_effect {
	public int id;
	
	//开始执行时
	public int closing;
	public float closingSpeed;
	public float returnTime;
	public string startSelfAnim;
	public string startSelfFx;
	public string startTargetAnim;
	public string startTargetFx;
	
	//飞行时
	public int flyTargetType; //1:攻击对象为目标，2：攻击对象为目标所在位置
	public string flyFx;
	public float flyTriggerTime;
	public float flySpeed;
	public string flyExplosionFx;
	
	//结束时
	public string hitAnim;
	public string hitFx;
	public float hitTriggerTime;
	
	public string startSound;
	public string hitSound;
	
	public float hitInterval;
	public float preSkillInterval;
	public float postSkillInterval;
	
	public string cameraAnim;
	public string weapon1;
	
	public string skeleton1;
	public string weapon2;
	public string skeleton2;
}

public class config_shop {
	public int id;
	
	public int itemId;
	
	public int number;
	public int pos;
	
	public int gold;
	public int diamond;
	
	public int weight;
}
public class config_task {
	public int id;
	
	public string _name;
	public string name { get { return DataSet.text(_name); } }
	public int type;
    public int showType;
	public string _condition;
	public string condition { get { return DataSet.text(_condition); } }
	
	public int exp;
	
	public int item1;
	public int num1;
	public int item2;
	public int num2;
	public int item3;
	public int num3;
	public int item4;
	public int num4;

	public int cardId;
	public int cardStar;
	
	public string script;
	public string args;
	
	public int preTaskId;
	
	public string Goto;
}

//	剧本系统
public class config_script {
	public int id;
	//脚本名称
	public string name;
	//条件
	public int condition;
	//目标
	public string target;
	//动作列表
	public Action[] actions;
	public class Action {
		//动作ID
		public int id;
		//动作参数，使用JSON
		public string args;
		
		/// <summary>
		/// Casts the enum to its number, so new Action(ActionType.Wait, a) stores id 8 and keeps a
		/// exactly as given.
		/// </summary>
		public Action(ActionType at, string a) {
			id = (int)at;
			args = a;
		}
		/// <summary>
		/// Declaring the two-argument constructor removes the implicit parameterless one, so this
		/// empty constructor is what keeps new Action() available, as object-creating deserializers
		/// require.
		/// </summary>
		public Action() {}
	}	
	/// <summary>
	/// Starts actions as a zero-length array, so a script built without actions can be looped over
	/// without a null check.
	/// </summary>
	public config_script() {
		actions = new Action[0];
	}
	//触发条件
	public enum ConditionType {
		//地图加载完毕
		MapLoad = 0,	
		//通关
		Victory = 1,
		//战败
		Failure = 2,
		//二周目限定
		SecondStart = 3
	}
	//脚本动作
	public enum ActionType {
		//召唤（敌人，NPC）
		Summon = 0,
		//移除（敌人，NPC）
		Remove = 1,
		//移动（敌人，NPC）
		Move = 2,
		//播放特效
		PlayFX = 3,
		//播放音效
		PlaySound = 4,
		//切换背景
		MapChangeBGS = 5,
		//指定目标
		MapSelectTarget = 6,
		//显示台词
		ShowText = 7,
		//等待
		Wait = 8,
		//传送
		Teleport = 9,
		//操作（敌人，NPC）
		Action = 10,
		//使用技能（敌人）
		UseSkill = 11,
		//增加Buff(敌人)
		AddBuff = 12,
		//解除Buff(敌人)
		RemoveBuff = 13,
		//回复（卡片）
		Recover = 14,			
		//使用主人公语音提示
		CallGuide = 15,
		
		/// <summary>
		/// The explicit numbers continue the sequence, so ids 16 and 17 stay fixed even if members
		/// are reordered.
		/// </summary>
		SetAuto =16,
		
		AddRage =17,
	}
}
/// <summary>
/// Pairs a path name with an array of config_script records, each of which carries its own id,
/// trigger condition and action list.
/// </summary>
public class Project {
	public string pathname;
	public config_script[] scripts;
}

public class config_arena {
	public int id;
	public int rank;
	public int diamond;
	public int gold;
	public int medal;
	public int item;
	public int number;
}

public class config_plane {
	public int id;
	
	public string _name;
	public string name {
		get{return DataSet.text(_name);}
	}
	public string _description;
	public string description {
		get{return DataSet.text(_description);}
	}
	public string icon;
	public string picture;
	/// <summary>
	/// Unlike level in config_level, this level is a text key resolved for display, so it cannot be
	/// used in numeric comparisons.
	/// </summary>
	public string _level;
	public string level {
		get{return DataSet.text(_level);}
	}

	public int time;
	public int gold;
	public int diamond;
	public int upgradeTo;
	public int needGold;
	public int needDiamond;

	public int attack_count;
}
