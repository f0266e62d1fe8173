/*
 * Holds one racer's client-side state: table id, rank level, kill count, flat training bonuses,
 * two owned Skill objects and a link to a GameCard. Display data and stat bonuses are not stored;
 * they are looked up or computed on demand from the DataSet tables keyed by id and level.
 * InitCreate builds the two skills. OnAddFileObject and OnSerialize save and restore them by link
 * id, and OnDestroy releases them, so these four methods must agree on which objects the driver
 * owns. Server acknowledgements arrive through ProcessNetMessage and are relayed to listeners as
 * named messages.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 主角，赛车手
/// </summary>
public class GameDriver : NetObject
{
    /// <summary>
    /// 赛车手编号
    /// </summary>
    public int id;
    /// <summary>
    /// 杀敌数,跟军衔有关
    /// </summary>
    public int kills;
    /// <summary>
    /// 资源字段,保存这个单位在参与的比赛中是否有贡献，-1表示没有贡献可考核，1表示有功劳是好的，0表示故意偷懒
    /// </summary>
    public int res;
    /// <summary>
    /// 军衔等级，开始为1级，各自属性加10%,异步加10,2,3,4,5,依次类推
    /// </summary>
    public int level;
    public int skill_plus;//初级技能经验
    public int defense_plus;//初级防守
    public int hit_plus;//初级命中
    public int eva_plus;//初级躲闪
    /// <summary>
    /// _skill1 and _skill2 are created in InitCreate or resolved by link id on load, and this
    /// driver destroys both in OnDestroy.
    /// </summary>
    private  Skill _skill1;
    private  Skill _skill2;
    public int tp_skill_plus;//高级技能经验
    public int tp_defense_plus;//高级防守
    public int tp_hit_plus;//高级命中
    public int tp_eva_plus;//高级躲闪
    /// <summary>
    /// Only a link: this class saves and resolves it by id but does not create or destroy the card.
    /// </summary>
    public GameCard card;
    public int original_skill;//技能等于自加值+原始值,自加值是每种赛车手技能都需要的
    public int original_defense;
    public int original_hit;
    public int original_eva;
    


    public override int GetClassType(){	return (int)GameObjectType.eGame_GameDriver;}

    /// <summary>
    /// Rank rows are indexed from zero while level starts at 1, so level 1 reads military_rank[0];
    /// a level of 0 or past the table size is out of range.
    /// </summary>
    public config_military_rank GetMR(){
       return DataSet.military_rank[level-1];
     }
    public string name()
    {
        // Looks up the driver table row by id on every call; nothing is cached on the object.
        return DataSet.GetDriver(id).name;
    }

    /// <summary>
    /// 图标名字
    /// </summary>
    public string icon()
    {
        return DataSet.GetDriver(id).icon;
    }

    /// <summary>
    /// 初级防守技能升一级的加成
    /// </summary>
	public int pdef(){
		// Adds the primary training bonus to the base value and scales by the world factor. If the
		// factor is fractional, the int cast drops the fraction: (3 + 5) × 1.25 = 10, while (2 +
		// 5) × 1.25 = 8.75 becomes 8.
		return (int)((defense_plus + original_defense) * DataSet.world.driver_gold_learn_min_value);
	}

    /// <summary>
    /// 高级防守技能升一级的加成,
    /// </summary>
	public int mdef(){
        // Computed from the advanced defence training with the same factor as pdef.
        return (int)((tp_defense_plus + original_defense) * DataSet.world.driver_gold_learn_min_value);
	}
    /// <summary>
    /// 初级命中技能升一级的加成
    /// </summary>
	public int hit(){
        // Same formula as pdef over the hit values; tp_hit_plus takes no part in it.
        return (int)((hit_plus + original_hit) * DataSet.world.driver_gold_learn_min_value);
	}
    /// <summary>
    /// 初级躲闪技能升一级的加成
    /// </summary>
	public int eva(){
        // Same formula over the evasion values; tp_eva_plus takes no part in it.
        return (int)((eva_plus + original_eva) * DataSet.world.driver_gold_learn_min_value);
	}
    /// <summary>
    /// 初级暴击技能升一级的加成
    /// </summary>
	public int critical(){
		// Uses the skill training and base skill values, so the critical bonus grows with
		// skill_plus and not with a separate field.
		return (int)((skill_plus + original_skill) * DataSet.world.driver_gold_learn_min_value);
	}

    public Skill skill1()
    {
        return _skill1;
    }

    public Skill skill2()
    {
        return _skill2;
    }
    /// <summary>
    /// The kill requirement comes from the skill's table row, looked up by the skill's id, rather
    /// than from the Skill object itself.
    /// </summary>
    public int GetSkillNeedKills(Skill s)
    {
        return DataSet.GetSkill(s.id()).kills;
    }

    /// <summary>
    /// Must run once on a new driver before skill1() and skill2() return anything. Both skills
    /// start at level 1, and their third argument is true exactly when the driver row's hd1 or hd2
    /// is 0.
    /// </summary>
    public void InitCreate(int id)
    {
        this.id = (int)id;
		_skill1 =(Skill) ObjectManager.CreateGameObject((int)GameObjectType.eGame_Skill);
		_skill1.InitCreate(DataSet.GetDriver(id).skill1, 1, DataSet.GetDriver(id).hd1 == 0);
		_skill2 =(Skill) ObjectManager.CreateGameObject((int)GameObjectType.eGame_Skill);
		_skill2.InitCreate(DataSet.GetDriver(id).skill2, 1, DataSet.GetDriver(id).hd2 == 0);
    }

    /// <summary>
    /// Releases the two skills created in InitCreate or restored on load, since the driver owns
    /// them.
    /// </summary>
    public override void OnDestroy()
    {
		ObjectManager.DestroyGameObject (_skill1);
		ObjectManager.DestroyGameObject (_skill2);
    }

    /// <summary>
    /// Registers both skills with the serializer so they are written along with this driver;
    /// OnSerialize itself only stores their link ids.
    /// </summary>
    public override void OnAddFileObject( Serialize owner )
	{
		owner.AddObject ( _skill1 );
		owner.AddObject ( _skill2 );
    }

    /// <summary>
    /// Load and save use identical key names. A key missing on load leaves the field at its current
    /// value, and a missing link defaults to 0L before it is resolved.
    /// </summary>
    public override void OnSerialize(bool load, Serialize doc, Document.SNode node)
	{
		if (load) {

            card = (GameCard)doc.ResolveLinkID(node.get("card", 0L));
            id =  node.get("id", id);
            level = node.get("level", level);
            res = node.get("res", res);
			kills =  node.get("kills", kills);
            skill_plus = node.get("skill_plus", skill_plus);
            defense_plus = node.get("defense_plus", defense_plus);
            hit_plus = node.get("hit_plus", hit_plus);
            eva_plus = node.get("eva_plus", eva_plus);
            tp_skill_plus = node.get("tp_skill_plus", tp_skill_plus);
			tp_defense_plus = node.get("tp_defense_plus", tp_defense_plus);
			tp_hit_plus = node.get("tp_hit_plus", tp_hit_plus);
			tp_eva_plus = node.get("tp_eva_plus", tp_eva_plus);
            _skill1 = (Skill)doc.ResolveLinkID(node.get("skill1", 0L));
            _skill2 = (Skill)doc.ResolveLinkID(node.get("skill2", 0L));
            original_skill= node.get("original_skill", original_skill);
            original_defense = node.get("original_defense", original_defense);
            original_hit = node.get("original_hit", original_hit);
            original_eva = node.get("original_eva", original_eva);
        }
        else
        {
            node.put("card", doc.SaveLinkID(card));
            node.put("id", id);
            node.put("level", level);
			node.put("res", res);
			node.put("kills", kills);
            node.put("skill_plus", skill_plus);
            node.put("defense_plus", defense_plus);
            node.put("hit_plus", hit_plus);
            node.put("eva_plus", eva_plus);
            node.put("tp_skill_plus", tp_skill_plus);
            node.put("tp_defense_plus", tp_defense_plus);
            node.put("tp_hit_plus", tp_hit_plus);
            node.put("tp_eva_plus", tp_eva_plus);
            node.put("skill1", doc.SaveLinkID(_skill1));
            node.put("skill2", doc.SaveLinkID(_skill2));
            node.put("original_skill", original_skill);
            node.put("original_defense", original_defense);
            node.put("original_hit", original_hit);
            node.put("original_eva", original_eva);

        }
	}

    /// <summary>
    /// Requests use even values and each acknowledgement takes the following odd value.
    /// </summary>
    public enum MsgType
    {
        eMT_c2s_SkillLevelUp = 0,

        eMT_s2c_SkillLevelUpAck = 1,


        eMT_c2s_Training = 2,

        eMT_s2c_TrainingAck = 3,


        eMT_c2s_Save = 4,//存钱

        eMT_s2c_SaveAck = 5,


        eMT_c2s_JinSheng = 6,

        eMT_s2c_JinShengAck = 7,



    }



    public class Msg_c2s_SkillLevelUp 
    {
        public long skill_id;
    }

    public class Msg_s2c_SkillLevelUpAck
    {
        public string error;
    }




    public class Msg_c2s_Training
    {
        ///训练类型，0初级，1跑马灯
        public int type;
    }

    public class Msg_s2c_TrainingAck
    {
        public string error;
    }




    public class Msg_c2s_JinSheng
    {
    }

    public class Msg_s2c_JinShengAck
    {
        public string error;
    }


    /// <summary>
    /// The base handler runs first for every message. Only the four acknowledgements below are
    /// relayed to listeners; any other type is ignored here.
    /// </summary>
    public override void ProcessNetMessage(Msg msg)
    {
        base.ProcessNetMessage(msg);
        switch ((MsgType)(msg.Type))
        {
            case MsgType.eMT_s2c_SaveAck:
                // The save acknowledgement is relayed without the message, unlike the other three.
                SendMessage("OnSaveAck");
                break;
            case MsgType.eMT_s2c_SkillLevelUpAck:
                SendMessage("OnSkillUpAck", msg);
                break;
            case MsgType.eMT_s2c_TrainingAck:
                // Training acknowledgements reach listeners under the name OnDevelopAck.
                SendMessage("OnDevelopAck", msg);
                break;

            case MsgType.eMT_s2c_JinShengAck:
                UnityEngine.Debug.Log("晋级消息");
                SendMessage("OnJinShengAck", msg);
                break;
		default:
		break;
        }
    }
    //拉取晋升需要的物品和数量，用于界面绘制
    public List<int> UpItem()
    {
        // Reads the current rank's jinsheng_item as comma-separated id:count pairs; for example
        // "101:2,205:1" gives [101, 205]. A null or empty string gives an empty list.
        List<int> result = new List<int>();
        string str = GetMR().jinsheng_item;
        if (!string.IsNullOrEmpty(str))
        {
            string[] items = str.Split(',');
            for (int i = 0;i<items.Length;i++ )
            {
                string[] a = items[i].Split(':');
                result.Add( int.Parse(a[0]));
            }
        }
        return result;
    }
    /// <summary>
    /// Parses the same string as UpItem but keeps the number after each colon, so index i of both
    /// lists describes one item: "101:2,205:1" gives [2, 1]. An entry without a colon makes a[1] go
    /// out of range, and a non-numeric part makes int.Parse throw.
    /// </summary>
    public List<int> UpNum()
    {
        List<int> result = new List<int>();
        string str = GetMR().jinsheng_item;
        if (!string.IsNullOrEmpty(str))
        {
            string[] items = str.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string[] a = items[i].Split(':');
                result.Add(int.Parse(a[1]));
            }
        }
        return result;
    }
}
