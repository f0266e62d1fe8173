/*
 * One member of a PVE group, holding display data (name, icon, level, join time, battle power) and
 * a ready state. Its fields and its links to the group and the player are filled from the
 * serialized node on load, and a sync message marks it ready.
 */
using System;

/// <summary>
/// 一个PVE关卡战斗组的成员
/// </summary>
public class GameGroupMember : NetObject
{
    public enum MsgType
    {
        eMT_s2c_SyncState,   // 我(们)是否已准备完成
    }

    public GameGroup group;
    public GamePlayer player;
    public string name;         // 玩家名字
    public string icon;         // 玩家头像
    public int level;           // 玩家等级
    public int time;            // 加入组的时间
    public int battlePower;     // 战斗力
    public int state;           // 状态,0未准备,1已准备

    public GameGroupMember()
        : base()
    {
    }

    public override int GetClassType()
    {
        return (int)GameObjectType.eGame_GameGroupMember;
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
		if (load) {
			group =	(GameGroup) s.ResolveLinkID ( node.get("group", 0L ));
			player =(GamePlayer)s.ResolveLinkID ( node.get ( "player", 0L ));
			// The strings fall back to an empty string when absent, while the numeric fields keep
			// their current values.
			name =	node.get("name", string.Empty );
			level =	node.get("level", level);
			icon =	node.get("icon", string.Empty);
			time =	node.get ( "time", time);
			battlePower = node.get("battlePower", battlePower );
			state =	node.get ( "state", state );
		}
		else
		{

		}
    }

    public override void ProcessNetMessage(Msg msg)
    {
        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_SyncState:
                // Sets ready (1) without reading the message body; other types go to the base
                // handler.
                state = 1;
                break;
            default:
                base.ProcessNetMessage(msg);
                break;
        }
    }
}
