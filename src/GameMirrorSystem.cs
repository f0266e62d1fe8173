/*
 * Client state of the mirror world mode for one player: remaining and bought battle counts, the
 * chosen bless level and how many players it has, and a list of battle report strings. OnSerialize
 * runs the base serializer first and then saves or restores these fields under fixed keys. The
 * purchase limit is read from the VIP table for the owner's VIP level. Replies to the three
 * requests are relayed to listeners as named messages after the base handler runs.
 */
using System.Collections.Generic;

/// <summary>
/// 镜中世界－－四象限
/// </summary>
public class GameMirrorSystem : NetObject
{
    public int battle_left_count;       //剩余镜中世界战斗次数 
    public int buy_ticket_count;        //已购买镜中世界战斗次数 
    public int bless_level;             //选中的祝福等级
    public int current_bless_player_count;  //选中的祝福等级有几个玩家
    public GamePlayer Owner;
    public List<string> msg_list = new List<string>();          //战报消息列表

    public GameMirrorSystem()
        : base()
    {
    }

    public override int GetClassType()
    {
		return (int)GameObjectType.eGame_GameMirrorSystem;
    }

    /// <summary>
    /// Owner must already be resolved, which happens on load. The limit follows the owner's current
    /// vipLevel, and buy_ticket_count is not compared with it here.
    /// </summary>
    public int max_buy_battle_ticket_count()//最多可以购买几次门票
    {
        return DataSet.GetVip(Owner.vipLevel).buy_mirror_level_count_everyday;
    }

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        // The base fields are handled before this class's own keys, in both directions.
        base.OnSerialize(load, owner, node);
        if (load)
        {
            Owner =		(GamePlayer)owner.ResolveLinkID(node.get("owner",					0L));
            battle_left_count = node.get("battle_left_count", battle_left_count);
            buy_ticket_count =	node.get("buy_ticket_count", buy_ticket_count);
            current_bless_player_count = node.get("current_bless_player_count", current_bless_player_count);
            bless_level	 = node.get("bless_level", bless_level);
            // The list is cleared before refilling so a reload doesn't append duplicates; a
            // missing key yields an empty array.
            msg_list.Clear();
            string[] ls = node.get("msg", new string[0]);
            msg_list.AddRange(ls);
        }
        else
        {
            node.put("owner",					owner.SaveLinkID(Owner));
            node.put("battle_left_count", battle_left_count);
            node.put("buy_ticket_count", buy_ticket_count);
            node.put("current_bless_player_count", current_bless_player_count);
            node.put("bless_level", bless_level);
            // Saved as a string array in list order.
            node.put("msg", msg_list.ToArray());
        }
    }


    public override void ProcessNetMessage(Msg msg)
    {
        // The base handler sees every message first; only the three acknowledgements are
        // forwarded, and other types are ignored here.
        base.ProcessNetMessage(msg);
        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_SetBlessLevelAck:
                SendMessage("SetBlessGradeAck", msg);
                break;
            case MsgType.eMT_s2c_BuyBattleTicketAck:
                SendMessage("BuySuperMirrorCountAck", msg);
                break;
            case MsgType.eMT_s2c_BattleAck:
                SendMessage("SuperMirrorFightAck", msg);
                break;
		default:
		break;
        }
    }

    public class Msg_c2s_SetBlessLevel 
    {
        public int level;				    //要求选取的祝福等级，等级必须在该镜中世界前十名玩家最高等级前后5级
    }

    public class Msg_s2c_SetBlessLevelAck 
    {
        public string error;				//返回错误值，"" ,表示成功，其他失败
    }


    public class Msg_s2c_BuyBattleTicketAck 
    {
        public string error;				//返回错误值，"" ,表示成功，其他失败
    }


    public class Msg_c2s_Battle 
    {
        public long card;				//使用哪张赛车卡去挑战
        public long[] group;				//赛车卡效果，可以选排序(第1个是第1辆车，第2个是第2车，依次类推)
    }


    public class Msg_s2c_BattleAck 
    {
        public string result;				//战斗结果,"win"胜，"loss"负
        public string scene;				//战斗过程XML数据
    }

    /// <summary>
    /// Implicit values in declaration order: each request is even and its acknowledgement takes the
    /// next odd value.
    /// </summary>
    public enum MsgType
    {
        eMT_c2s_SetBlessLevel,
        eMT_s2c_SetBlessLevelAck,

        eMT_c2s_BuyBattleTicket,
        eMT_s2c_BuyBattleTicketAck,

        eMT_c2s_Battle,
        eMT_s2c_BattleAck,
    }
}
