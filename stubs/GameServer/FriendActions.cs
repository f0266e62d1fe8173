// The server stand-in's friend requests, answers, removals and blessings (GameFriendMgr), the
// recommended and searched players (GameWorld 82, 84), with the list changes pushed (20-27) to
// both players while they are online.
using System.Collections.Generic;
using F = GameFriendMgr.MsgType;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class FriendActions
	{
		const int RECOMMENDED = 10;

		public static bool Handle(Session s, Player p, Msg msg)
		{
			F type = (F)msg.Type;
			string error;
			switch (type)
			{
				case F.eMT_c2s_Ask:
					error = Ask(s.World, p, s.World.FindPlayer(msg.BodyToObject<GameFriendMgr.Msg_c2s_Request>().player_id));
					break;
				case F.eMT_c2s_Accept:
				{
					GameFriendMgr.Msg_c2s_AcceptPlayer req = msg.BodyToObject<GameFriendMgr.Msg_c2s_AcceptPlayer>();
					error = Accept(p, s.World.FindPlayer(req.player_id), req.accept);
					break;
				}
				case F.eMT_c2s_CancelAsk:
					error = CancelAsk(p, s.World.FindPlayer(msg.BodyToObject<GameFriendMgr.Msg_c2s_Request>().player_id));
					break;
				case F.eMT_c2s_Remove:
					error = Remove(p, s.World.FindPlayer(msg.BodyToObject<GameFriendMgr.Msg_c2s_Request>().player_id));
					break;
				case F.eMT_c2s_Bless:
					error = Bless(p, s.World.FindPlayer(msg.BodyToObject<GameFriendMgr.Msg_c2s_Request>().player_id));
					break;
				case F.eMT_c2s_BlessAllFriends:
					error = null;
					foreach (Player o in p.Friends.ToArray())
						if (!p.Blessed.Contains(o.Id))
							Bless(p, o);
					break;
				default:
					return false;
			}
			GameFriendMgr.Msg_s2c_Ack ack = new GameFriendMgr.Msg_s2c_Ack();
			ack.error = error ?? string.Empty;
			s.Send(p.FriendMgrId, msg.Type + 1, ack);
			return true;
		}

		public static bool HandleWorld(Session s, Msg msg)
		{
			Player p = s.Player;
			if (p == null)
				return false;
			if ((W)msg.Type == W.eMT_c2s_GetRecommendedFriends)
			{
				List<GameFriendMgr.Friend> list = new List<GameFriendMgr.Friend>();
				foreach (Player o in s.World.Players)
					if (o != p && !p.Friends.Contains(o) && !p.AskOthers.Contains(o) && list.Count < RECOMMENDED)
						list.Add(Info(p, o));
				GameWorld.Msg_s2c_GetRecommendedFriendsAck ack = new GameWorld.Msg_s2c_GetRecommendedFriendsAck();
				ack.friends = list.ToArray();
				s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetRecommendedFriendsAck, ack);
				return true;
			}
			if ((W)msg.Type == W.eMT_c2s_SearchFriend)
			{
				Player o = s.World.FindPlayerByName(msg.BodyToObject<GameWorld.Msg_c2s_SearchFriend>().name);
				GameWorld.Msg_s2c_SearchFriendAck ack = new GameWorld.Msg_s2c_SearchFriendAck();
				if (o == null)
					ack.error = "error_player_not_exist";
				else if (o == p)
					ack.error = "error_friend_self";
				else
				{
					ack.error = string.Empty;
					ack.friend = Info(p, o);
				}
				s.Send(World.WORLD_ID, (int)W.eMT_s2c_SearchFriendAck, ack);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The other player as the viewer's lists show it: blessed is whether the viewer blessed
		/// them today.
		/// </summary>
		public static GameFriendMgr.Friend Info(Player viewer, Player o)
		{
			GameFriendMgr.Friend f = FriendHandler.Friend(o);
			f.blessed = viewer.Blessed.Contains(o.Id);
			return f;
		}

		static string Ask(World world, Player p, Player o)
		{
			if (o == null)
				return "error_player_not_exist";
			if (o == p)
				return "error_friend_self";
			if (p.Friends.Contains(o))
				return "error_friend_already";
			if (p.AskOthers.Contains(o))
				return "error_friend_asked";
			if (p.Friends.Count >= DataSet.world.player_max_friends || o.Friends.Count >= DataSet.world.player_max_friends)
				return "error_friend_full";
			if (o.AskOthers.Contains(p))
				return Accept(p, o, true);
			p.AskOthers.Add(o);
			o.Asks.Add(p);
			Push(p, p, F.eMT_s2c_AddAskOther, o);
			Push(o, o, F.eMT_s2c_AddAsk, p);
			return null;
		}

		static string Accept(Player p, Player o, bool accept)
		{
			if (o == null || !p.Asks.Contains(o))
				return "error_friend_no_ask";
			if (accept && (p.Friends.Count >= DataSet.world.player_max_friends || o.Friends.Count >= DataSet.world.player_max_friends))
				return "error_friend_full";
			p.Asks.Remove(o);
			o.AskOthers.Remove(p);
			PushRemove(p, F.eMT_s2c_RemoveAsk, o);
			PushRemove(o, F.eMT_s2c_RemoveAskOther, p);
			if (accept)
			{
				p.Friends.Add(o);
				o.Friends.Add(p);
				Push(p, p, F.eMT_s2c_AddFriend, o);
				Push(o, o, F.eMT_s2c_AddFriend, p);
			}
			return null;
		}

		static string CancelAsk(Player p, Player o)
		{
			if (o == null || !p.AskOthers.Contains(o))
				return "error_friend_no_ask";
			p.AskOthers.Remove(o);
			o.Asks.Remove(p);
			PushRemove(p, F.eMT_s2c_RemoveAskOther, o);
			PushRemove(o, F.eMT_s2c_RemoveAsk, p);
			return null;
		}

		static string Remove(Player p, Player o)
		{
			if (o == null || !p.Friends.Contains(o))
				return "error_friend_not_friend";
			p.Friends.Remove(o);
			o.Friends.Remove(p);
			p.Blessed.Remove(o.Id);
			o.Blessed.Remove(p.Id);
			PushRemove(p, F.eMT_s2c_RemoveFriend, o);
			PushRemove(o, F.eMT_s2c_RemoveFriend, p);
			return null;
		}

		/// <summary>
		/// Once a day a friend; the stand-in keeps the blessed mark, pushed as the friend's new entry.
		/// </summary>
		static string Bless(Player p, Player o)
		{
			if (o == null || !p.Friends.Contains(o))
				return "error_friend_not_friend";
			if (p.Blessed.Contains(o.Id))
				return "error_friend_blessed";
			p.Blessed.Add(o.Id);
			Push(p, p, F.eMT_s2c_AddFriend, o);
			return null;
		}

		static void Push(Player to, Player viewer, F type, Player o)
		{
			Session s = Social.Online(to);
			if (s == null)
				return;
			GameFriendMgr.Msg_s2c_Add m = new GameFriendMgr.Msg_s2c_Add();
			m.pi = Info(viewer, o);
			s.Send(to.FriendMgrId, (int)type, m);
		}

		static void PushRemove(Player to, F type, Player o)
		{
			Session s = Social.Online(to);
			if (s == null)
				return;
			GameFriendMgr.Msg_s2c_Remove m = new GameFriendMgr.Msg_s2c_Remove();
			m.id = o.Id;
			s.Send(to.FriendMgrId, (int)type, m);
		}
	}
}
