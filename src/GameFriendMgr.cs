/*
 * Client copy of the player's social lists: accepted friends, incoming requests, the block list
 * and requests the player sent. Only the owner link is saved. On load the object attaches itself
 * to the owning GamePlayer and asks the server for all four lists, and each list reply replaces
 * its list wholesale. After that the server pushes single add and remove events that patch the
 * lists in place. Acknowledgements of the player's own actions are forwarded to listeners as named
 * messages.
 */
using System.Collections.Generic;

/// <summary>
/// 好友系统
/// </summary>
public class GameFriendMgr : NetObject
{
	public GamePlayer      Owner;//雇佣者
    /// <summary>
    /// myfriends is kept unique by player id: an add for an id already present replaces that entry.
    /// </summary>
    public List<GameFriendMgr.Friend> myfriends;
    /// <summary>
    /// asks, blacks and ask_others are appended to without a duplicate check, so only a full list
    /// reply clears out repeats.
    /// </summary>
    public List<GameFriendMgr.Friend> asks;
    public List<GameFriendMgr.Friend> blacks;
    public List<GameFriendMgr.Friend> ask_others;//请求列表，玩家自己发起的请求，显示给自己看

    public GameFriendMgr()
        : base()
    {
        myfriends = new List<GameFriendMgr.Friend>();
        asks = new List<GameFriendMgr.Friend>();
        blacks = new List<GameFriendMgr.Friend>();
        ask_others = new List<GameFriendMgr.Friend>();
    }

    public override int GetClassType()
    {
        return (int)GameObjectType.eGame_GameFriendMgr;
    }
    /// <summary>
    /// The limit comes from world configuration and is not compared with the list size here.
    /// </summary>
    public int max_friends()
    {
        return DataSet.world.player_max_friends;
    }

	public override void OnSerialize( bool load, Serialize owner, Document.SNode node )
	{
		if (load) {
			// Owner has to resolve to a GamePlayer before Owner.Friend is set; a null link makes
			// the next line throw.
			Owner = 		(GamePlayer) owner.ResolveLinkID ( node.get ( "Owner",				 0L ) );
            Owner.Friend = this;
            // Loading triggers four list requests. Their acknowledgements below clear and refill
            // the matching lists, so whatever the lists held before is replaced.
            Client.Instance.SendMessage(GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_GetAskList, null);
            Client.Instance.SendMessage(GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_GetFriendList, null);
            Client.Instance.SendMessage(GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_GetBlackList, null);
            Client.Instance.SendMessage(GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_GetAskOtherList, null);
		} 
        else 
        {
            // The lists themselves are not saved; they are rebuilt from the server after each
            // load.
            node.put("Owner",				owner.SaveLinkID ( Owner ) );
        }
	}


	public override void ProcessNetMessage(Msg msg)
    {
        // The base handler sees every message before the list handling below.
        base.ProcessNetMessage(msg);
        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_AddFriend:
                GameFriendMgr.Msg_s2c_Add body = msg.BodyToObject<GameFriendMgr.Msg_s2c_Add>();
                // A friend whose player id is already present is replaced in place, keeping its
                // position; otherwise the friend is appended at the end.
                int index = myfriends.FindIndex(f => f.player.id == body.pi.player.id);
                if (index != -1)
                {
                    myfriends[index] = body.pi;
                }
                else
                {
                    myfriends.Add(body.pi);
                }
                break;
            case MsgType.eMT_s2c_RemoveFriend:
                GameFriendMgr.Msg_s2c_Remove body1 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Remove>();
                // Find returns null when no entry matches, and Remove(null) then finds nothing to
                // remove as long as the list holds no null entries, so an unknown id leaves the
                // list unchanged.
                myfriends.Remove(myfriends.Find(f => f.player.id == body1.id));
                break;
            case MsgType.eMT_s2c_AddAsk:
                GameFriendMgr.Msg_s2c_Add body2 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Add>();
                asks.Add(body2.pi);
                break;
            case MsgType.eMT_s2c_RemoveAsk:
                GameFriendMgr.Msg_s2c_Remove body3 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Remove>();
                asks.Remove(asks.Find(f => f.player.id == body3.id));
                break;
            case MsgType.eMT_s2c_AddBlack:
                GameFriendMgr.Msg_s2c_Add body7 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Add>();
                blacks.Add(body7.pi);
                break;
            case MsgType.eMT_s2c_RemoveBlack:
                GameFriendMgr.Msg_s2c_Remove body8 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Remove>();
                blacks.Remove(blacks.Find(f => f.player.id == body8.id));
                break;



            case MsgType.eMT_s2c_AddAskOther:
                GameFriendMgr.Msg_s2c_Add body4 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Add>();
                ask_others.Add(body4.pi);
                break;
            case MsgType.eMT_s2c_RemoveAskOther:
                GameFriendMgr.Msg_s2c_Remove body5 = msg.BodyToObject<GameFriendMgr.Msg_s2c_Remove>();
                ask_others.Remove(ask_others.Find(f => f.player.id == body5.id));
                break;

            case MsgType.eMT_s2c_GetAskListAck:
                GameFriendMgr.Msg_s2c_GetPlayerInfoList body6 = msg.BodyToObject<GameFriendMgr.Msg_s2c_GetPlayerInfoList>();
                // Full replies clear first, so the list ends up exactly as the server sent it.
                asks.Clear();
                asks.AddRange(body6.pi);
                break;
            case MsgType.eMT_s2c_GetFriendListAck:
                GameFriendMgr.Msg_s2c_GetPlayerInfoList body9 = msg.BodyToObject<GameFriendMgr.Msg_s2c_GetPlayerInfoList>();
                myfriends.Clear();
                myfriends.AddRange(body9.pi);
                break;
            case MsgType.eMT_s2c_GetAskOtherListAck:
                GameFriendMgr.Msg_s2c_GetPlayerInfoList body15 = msg.BodyToObject<GameFriendMgr.Msg_s2c_GetPlayerInfoList>();
                ask_others.Clear();
                ask_others.AddRange(body15.pi);
                break;
            case MsgType.eMT_s2c_GetBlackListAck:
                GameFriendMgr.Msg_s2c_GetPlayerInfoList body16 = msg.BodyToObject<GameFriendMgr.Msg_s2c_GetPlayerInfoList>();
                blacks.Clear();
                blacks.AddRange(body16.pi);
                break;



            // Acknowledgements of the player's own requests don't touch the lists; changes to the
            // lists come through the push events above.
            case MsgType.eMT_s2c_RemoveAck:
                SendMessage("OnDeleteAck", msg);
                break;
            case MsgType.eMT_s2c_BlessAck:
                SendMessage("OnBlessAck", msg);
                break;
            case MsgType.eMT_s2c_AskAck:
                SendMessage("OnAskAck", msg);
                break;
            case MsgType.eMT_s2c_AcceptAck:
                SendMessage("OnAcceptFriAck", msg);
                break;
            case MsgType.eMT_s2c_CancelAskAck:
                SendMessage("OnCancelAskAck", msg);
                break;
            case MsgType.eMT_s2c_BlessAllFriendsAck:
                SendMessage("OnBlessAllFriendsAck", msg);
                break;
		default:
		break;
        }
    }

    /// <summary>
    /// A snapshot of another player as sent by the server, stored in the four lists.
    /// </summary>
    public class Friend
    {
        public bool blessed;//被祝福了没有，每天最多只能祝福一次
        public PlayerInfo player;
        public CardInfo[] cards;
        public int level;//玩家在竞技场的最高军衔级别，用于战力计算

        /// <summary>
        /// Sums the fc of each non-null card, and a null array gives 0. For example, cards with fc
        /// 120, null and 300 give 420.
        /// </summary>
        public int fc()
        {
            int result = 0;
            if (cards == null)
            {
                return 0;
            }
            for (int i= 0;i < cards.Length;i++)
            {
                if (cards[i] != null)
                {
                    result += cards[i].fc;
                }
            }
            return result;
        }
    }

    public class Msg_s2c_GetPlayerInfoList
    {
        public Friend[] pi;
    };
    public class Msg_c2s_AcceptPlayer
    {
        //收到申请后的选择结果，true是接受，false是拒绝
        public long player_id;
        public bool accept;
    };

    public class Msg_c2s_Request
    {
        public long player_id;
    };

    public class Msg_s2c_Ack
    {
        public string error;
    };

    public class Msg_s2c_Add
    {
        public Friend pi;
    }
    public class Msg_s2c_Remove
    {
        public long id;//其他玩家的player id
    }

    /// <summary>
    /// Values 0 to 19 pair each request (even) with its acknowledgement (odd). Values 20 to 27 are
    /// server pushes with no matching request, and 28 and 29 form a pair again.
    /// </summary>
    public enum MsgType
    {
        eMT_c2s_Remove = 0,
        eMT_s2c_RemoveAck = 1,

        eMT_c2s_Black = 2,
        eMT_s2c_BlackAck = 3,

        eMT_c2s_Bless = 4,
        eMT_s2c_BlessAck = 5,

        eMT_c2s_Ask = 6,
        eMT_s2c_AskAck = 7,

        eMT_c2s_Accept = 8,
        eMT_s2c_AcceptAck = 9,

        eMT_c2s_CancelAsk = 10,
        eMT_s2c_CancelAskAck = 11,

        eMT_c2s_GetFriendList = 12,
        eMT_s2c_GetFriendListAck = 13,

        eMT_c2s_GetAskList = 14,
        eMT_s2c_GetAskListAck = 15,

        eMT_c2s_GetBlackList = 16,
        eMT_s2c_GetBlackListAck = 17,

        eMT_c2s_GetAskOtherList = 18,
        eMT_s2c_GetAskOtherListAck = 19,

        eMT_s2c_AddFriend = 20,
        eMT_s2c_RemoveFriend = 21,
        eMT_s2c_AddAsk = 22,
        eMT_s2c_RemoveAsk = 23,
        eMT_s2c_AddBlack = 24,
        eMT_s2c_RemoveBlack = 25,
        eMT_s2c_AddAskOther = 26,
        eMT_s2c_RemoveAskOther = 27,

        eMT_c2s_BlessAllFriends = 28,
        eMT_s2c_BlessAllFriendsAck = 29,
    }
}
