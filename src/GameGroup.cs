/*
 * Client view of one group formed for a PVE level: the level id, its member objects and a shared
 * state. The member list is restored from link ids on load. After that it is kept current by add
 * and remove messages, which look members up by object id and notify optional callbacks. The group
 * destroys its remaining members when it is destroyed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 一个PVE关卡战斗组
/// </summary>
public class GameGroup : NetObject
{
    public enum MsgType
    {
        eMT_s2c_AddMember,
        eMT_s2c_RemoveMember,

        eMT_c2s_LeaveGroup,
        eMT_c2s_Ready,
        eMT_s2c_SyncState,   // 我(们)是否已准备完成
    }

    /// <summary>
    /// Holds GameGroupMember objects that the group owns and destroys in OnDestroy.
    /// </summary>
    public List<GameGroupMember> members = new List<GameGroupMember>();
    public int levelId;         // 关卡编号
    public int state;           // 状态,0未准备,1已准备,2=pve战斗过程中,3=pve结束,结果已生成
    public delegateOnAddMember onAddMember;
    public delegateOnRemoveMember onRemoveMember;

    public GameGroup()
        : base()
    {
    }

    public override int GetClassType()
    {
        return (int)GameObjectType.eGame_GameGroup;
    }

	public override void OnDestroy()
	{
		base.OnDestroy ();
		// Destroys each member still in the list; members already taken out by a RemoveMember
		// message are not destroyed here.
		foreach ( GameGroupMember member in members )
        {
			ObjectManager.DestroyGameObject ( member );
        }
	}

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
		if (load) {
			levelId =  node.get("levelId", levelId);
			// Links are saved and resolved in list order, so member order survives a round trip; a
			// missing key gives an empty array.
			long[] ls = node.get("members",	new long[0] );
			members.Clear();
			for (int i = 0; i < ls.Length; i++) {
				members.Add ((GameGroupMember)s.ResolveLinkID ( ls [i] ));
			}
			state =  node.get("state", state);
		} else {
			node.put("levelId", levelId);
			long[] ls = new long[members.Count];
			for (int i = 0; i < ls.Length; i++ )
			{
				ls[i] = s.SaveLinkID(members[i]);
			}
			node.put("members", ls);
			node.put("state", state);
		}
    }

    public override void ProcessNetMessage(Msg msg)
    {
        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_AddMember:
                {
                    var body = msg.BodyToObject<Msg_s2c_AddMember>();
					// The member object must already exist in the ObjectManager. The found
					// reference is appended and then passed to the callback.
					var m = ObjectManager.Find<GameGroupMember>(body.id);
					members.Add(m);
                    if (onAddMember != null)
                    {
						onAddMember(m);
                    }
                }
                break;
            case MsgType.eMT_s2c_RemoveMember:
                {
                    var body = msg.BodyToObject<Msg_s2c_RemoveMember>();
					var m = ObjectManager.Find<GameGroupMember>(body.id);
					// Removal only drops the reference and notifies the callback; the member
					// object itself is not destroyed here.
					members.Remove(m);
                    if (onRemoveMember != null)
                    {
						onRemoveMember(m);
                    }
                }
                break;
            case MsgType.eMT_s2c_SyncState:
                // A sync message sets the ready state; nothing in this class moves state to 2 or
                // 3.
                state = 1;
                break;
            default:
                // Only unhandled types reach the base handler, unlike classes that call the base
                // first.
                base.ProcessNetMessage(msg);
                break;
        }
    }

    public class Msg_s2c_AddMember
    {
        public long id;     // 成员id
    }

    public class Msg_s2c_RemoveMember
    {
        public long id;
    }

    public delegate void delegateOnAddMember(GameGroupMember member);
    public delegate void delegateOnRemoveMember(GameGroupMember member);
}
