// The server stand-in's records for mail, chat, tasks and settings, and the pushes they share:
// exp and cards given to a player, objects synced or created on the client, the online session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using P = GamePlayer.MsgType;

namespace GameServer
{
	public partial class Mail
	{
		public long Id;
		public string From;
		public string Title;
		public string Text;
		public string Date;
		public long KeepTime;
		/// <summary>
		/// 1 unread, 2 read: GameMail.SMailState.
		/// </summary>
		public int State = (int)GameMail.SMailState.HaveNotRead;
		public int Gold;
		public int Diamond;
		public int ArenaMoney;
		public int UnionMoney;
		public List<GameMail.MailItem> Items = new List<GameMail.MailItem>();
	}

	public partial class Player
	{
		public List<Mail> Mails = new List<Mail>();
		public int FreeWorldTalk;
		/// <summary>
		/// Tasks whose reward was taken; the friends blessed today; the gift codes used.
		/// </summary>
		public HashSet<int> TasksDone = new HashSet<int>();
		public HashSet<long> Blessed = new HashSet<long>();
		public HashSet<string> GiftCodes = new HashSet<string>();
		public DateTime LastSign;
	}

	public partial class World
	{
		/// <summary>
		/// Gift codes the stand-in accepts, each with the items (id, count) it gives: the rows of
		/// giftcode.json beside the program.
		/// </summary>
		public readonly Dictionary<string, int[]> GiftCodes = JsonMapper.ToObject<GiftCode[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "giftcode.json")))
			.ToDictionary(g => g.code, g => new[] { g.item1, g.num1, g.item2, g.num2 });
		public readonly List<string> Questions = new List<string>();

		public Player FindPlayer(long id)
		{
			return Players.Find(p => p.Id == id);
		}
	}

	public class GiftCode
	{
		public string code;
		public int item1, num1, item2, num2;
	}

	public static class Social
	{
		public static Session Online(Player p)
		{
			return p != null && p.Account != null ? p.Account.Online : null;
		}

		/// <summary>
		/// A new card of baseId at the given star: created on the client, then added to its package.
		/// </summary>
		public static void GiveCard(Session s, Player p, int baseId, int star)
		{
			if (DataSet.GetCard(baseId) == null)
				return;
			Card c = s.World.CreateCard(baseId);
			c.Star = Math.Max(1, star);
			p.Cards.Add(c);
			Doc d = new Doc();
			PlayerDocument.AddCard(d, c, p.Id);
			Create(s, p, d);
			s.Send(p.PackageId, 1, new { card = c.Id });
		}

		public static void Create(Session s, Player p, Doc d)
		{
			GamePlayer.Msg_s2c_CreateObject m = new GamePlayer.Msg_s2c_CreateObject();
			m.data = d.ToJSON();
			s.Send(p.Id, (int)P.eMT_s2c_CreateObject, m);
		}

		/// <summary>
		/// Sends the given fields of one object as SyncSerialize reads them.
		/// </summary>
		public static void Sync(Session s, Player p, long id, Action<Document.SNode> write)
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode n = root.putChildren("objects", 1)[0];
			n.put("__id", id);
			write(n);
			GamePlayer.Msg_s2c_SyncObject m = new GamePlayer.Msg_s2c_SyncObject();
			m.data = root.toJSONString();
			s.Send(p.Id, (int)P.eMI_s2c_SyncObject, m);
		}

		public static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
		}
	}
}
