// The server stand-in's chat (GameWorld 16 → 17): world lines go to every online player (free
// lines first, then diamonds), union lines to the online members of the sender's union, private
// lines ("name:text" on channel 3) to the named player and back to the sender. A private line
// "/target:Command args" is a GM panel command, answered as a private line starting with '/'.
using System;
using System.Collections.Generic;
using System.Linq;
using W = GameWorld.MsgType;
using CH = GameWorld.ChannelType;

namespace GameServer
{
	public static class ChatHandler
	{
		public const string SYSTEM = "System";
		const int SYSTEM_VIP = 15;

		public static bool Handle(Session s, Msg msg)
		{
			Player p = s.Player;
			if (p == null)
				return false;
			if ((W)msg.Type == W.eMT_c2s_ClickLink)
			{
				// A replay link (link_type 0, as a shared replay's line has it) plays its log arg1.
				GameWorld.Msg_c2s_ClickLink link = msg.BodyToObject<GameWorld.Msg_c2s_ClickLink>();
				if (link.link_type == 0)
					Arena.PlayVideo(s, p, link.arg1);
				else
					MsgBox(s, "error_link_not_exist");
				return true;
			}
			if ((W)msg.Type != W.eMT_c2s_Chat)
				return false;
			GameWorld.Msg_c2s_Chat req = msg.BodyToObject<GameWorld.Msg_c2s_Chat>();
			string content = req.content ?? string.Empty;
			if (content.Length == 0)
				return true;
			switch ((CH)req.channel)
			{
				case CH.World:
					if (p.FreeWorldTalk < DataSet.world.max_free_worldtalk_count)
					{
						p.FreeWorldTalk++;
						GamePlayer.Msg_s2c_SyncWorldTalk sync = new GamePlayer.Msg_s2c_SyncWorldTalk();
						sync.free_worldtalk_count = p.FreeWorldTalk;
						s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_SyncWorldTalk, sync);
					}
					else if (p.Item(GamePlayer.ITEM_DIAMOND_ID) < DataSet.world.player_chat_diamond)
					{
						MsgBox(s, Purse.NOT_ENOUGH);
						return true;
					}
					else
						Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.player_chat_diamond);
					Deliver(s.World.Players, Line(CH.World, p.Id, p.Name, p.VipLevel, content));
					break;
				case CH.Union:
					if (p.Union == null)
						MsgBox(s, "error_not_in_union");
					else
						Deliver(p.Union.Members.Select(m => m.Player), Line(CH.Union, p.Id, p.Name, p.VipLevel, content));
					break;
				case CH.Private:
					Private(s, p, content);
					break;
			}
			return true;
		}

		static void Private(Session s, Player p, string content)
		{
			int colon = content.IndexOf(':');
			if (content[0] == '/' && colon > 1)
			{
				Reply(s, p, "/" + Gm(s.World, p, content.Substring(1, colon - 1), content.Substring(colon + 1)));
				return;
			}
			Player to = colon > 0 ? s.World.FindPlayerByName(content.Substring(0, colon)) : null;
			if (to == null || to == p)
				MsgBox(s, "error_player_not_exist");
			else if (Social.Online(to) == null)
				MsgBox(s, "error_player_offline");
			else
				Deliver(new[] { to, p }, Line(CH.Private, p.Id, p.Name, p.VipLevel, content));
		}

		/// <summary>
		/// The commands the GM panel sends: SendSystemMsg text (a System world line) and
		/// AddMail keep sender title text items, items as id*count separated by commas.
		/// Targets: all, vip1, vip8 (that VIP level or above) or a player's name.
		/// </summary>
		static string Gm(World world, Player gm, string target, string command)
		{
			command = command.Trim();
			int sp = command.IndexOf(' ');
			string name = sp < 0 ? command : command.Substring(0, sp);
			string args = sp < 0 ? string.Empty : command.Substring(sp + 1).Trim();
			List<Player> to = Targets(world, target);
			if (to.Count == 0)
				return name + " " + target + ": no player";
			if (name == "SendSystemMsg")
			{
				Deliver(to, Line(CH.World, 0, SYSTEM, SYSTEM_VIP, args));
				return name + " " + target + ": " + to.Count;
			}
			if (name == "AddMail")
			{
				string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (a.Length < 4)
					return name + ": keep sender title text [items]";
				List<GameMail.MailItem> items = a.Length > 4 ? Items(a[a.Length - 1]) : null;
				int textEnd = items != null ? a.Length - 1 : a.Length;
				string text = string.Join(" ", a, 3, textEnd - 3);
				long keep;
				long.TryParse(a[0], out keep);
				foreach (Player p in to)
					MailHandler.Send(world, p, a[1], a[2], text, keep, items ?? new List<GameMail.MailItem>());
				return name + " " + target + ": " + to.Count;
			}
			return name + ": unknown command";
		}

		static List<Player> Targets(World world, string target)
		{
			if (target == "all")
				return new List<Player>(world.Players);
			if (target == "vip1" || target == "vip8")
			{
				int vip = target == "vip1" ? 1 : 8;
				return world.Players.FindAll(p => p.VipLevel >= vip);
			}
			Player one = world.FindPlayerByName(target);
			return one != null ? new List<Player> { one } : new List<Player>();
		}

		/// <summary>
		/// "id*count,id*count"; null when any part is not that form.
		/// </summary>
		static List<GameMail.MailItem> Items(string s)
		{
			List<GameMail.MailItem> items = new List<GameMail.MailItem>();
			foreach (string part in s.Split(','))
			{
				string[] v = part.Split('*');
				GameMail.MailItem i = new GameMail.MailItem();
				if (v.Length != 2 || !int.TryParse(v[0], out i.id) || !int.TryParse(v[1], out i.count))
					return null;
				items.Add(i);
			}
			return items;
		}

		static GameWorld.Msg_s2c_Chat Line(CH channel, long playerId, string name, int vip, string content)
		{
			GameWorld.Msg_s2c_Chat m = new GameWorld.Msg_s2c_Chat();
			m.channel = (int)channel;
			m.player_id = playerId;
			m.name = name;
			m.vipLevel = vip;
			m.content = content;
			m.link = string.Empty;
			m.arg3 = string.Empty;
			m.time = DateTime.Now.ToString("HH:mm");
			return m;
		}

		static void Deliver(IEnumerable<Player> to, GameWorld.Msg_s2c_Chat line)
		{
			foreach (Session s in to.Select(Social.Online).Where(x => x != null).Distinct().ToArray())
				s.Send(World.WORLD_ID, (int)W.eMT_s2c_ChatAck, line);
		}

		static void Reply(Session s, Player p, string content)
		{
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_ChatAck, Line(CH.Private, p.Id, p.Name, p.VipLevel, content));
		}

		public static void MsgBox(Session s, string key)
		{
			GameWorld.Msg_s2c_MsgBox m = new GameWorld.Msg_s2c_MsgBox();
			m.msg = key;
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_MsgBox, m);
		}
	}
}
