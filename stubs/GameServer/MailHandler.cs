// The server stand-in's mail: a player's GameMailBox and its GameMail objects. Reading a mail marks
// it read and hands its attachments over.
using System.Collections.Generic;
using M = GameMailBox.MsgType;
using CT = Factory.ClassType;

namespace GameServer
{
	public static class MailHandler
	{
		public static bool Handle(Session s, Player p, Msg msg)
		{
			if ((M)msg.Type != M.eMT_c2s_ReadMail)
				return false;
			ReadMail(s, p, msg.BodyToObject<GameMailBox.Msg_c2s_ReadMail>().id);
			return true;
		}

		/// <summary>
		/// The mail turns read, gold, diamonds, arena and union money and items go to the player and
		/// leave the mail; the mail's new state is synced before the ack.
		/// </summary>
		static void ReadMail(Session s, Player p, long id)
		{
			GameMailBox.Msg_s2c_ReadMailAck ack = new GameMailBox.Msg_s2c_ReadMailAck();
			ack.id = id;
			Mail m = p.Mails.Find(x => x.Id == id);
			if (m == null)
				ack.error = "error_mail_not_exist";
			else
			{
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, m.Gold);
				Purse.Give(s, p, GamePlayer.ITEM_DIAMOND_ID, m.Diamond);
				Purse.Give(s, p, GamePlayer.ITEM_MEDAL_ID, m.ArenaMoney);
				Purse.Give(s, p, GamePlayer.ITEM_UB_ID, m.UnionMoney);
				foreach (GameMail.MailItem i in m.Items)
					Purse.Give(s, p, i.id, i.count);
				m.Gold = m.Diamond = m.ArenaMoney = m.UnionMoney = 0;
				m.Items.Clear();
				m.State = (int)GameMail.SMailState.HaveRead;
				Social.Sync(s, p, m.Id, n => Write(m, p.MailBoxId, n));
				ack.error = string.Empty;
			}
			s.Send(p.MailBoxId, (int)M.eMT_s2c_ReadMailAck, ack);
		}

		/// <summary>
		/// A new mail goes to the front of the box; an online player gets the GameMail object and
		/// then AddMail(0).
		/// </summary>
		public static Mail Send(World world, Player to, string from, string title, string text, long keepTime, List<GameMail.MailItem> items)
		{
			Mail m = new Mail();
			m.Id = world.NextId();
			m.From = from;
			m.Title = title;
			m.Text = text;
			m.Date = Social.Now();
			m.KeepTime = keepTime;
			foreach (GameMail.MailItem i in items)
			{
				if (i.id == GamePlayer.ITEM_GOLD_ID)
					m.Gold += i.count;
				else if (i.id == GamePlayer.ITEM_DIAMOND_ID)
					m.Diamond += i.count;
				else if (DataSet.GetItem(i.id) != null && i.count > 0)
					m.Items.Add(i);
			}
			to.Mails.Insert(0, m);
			Session s = Social.Online(to);
			if (s != null)
			{
				Doc d = new Doc();
				Add(d, m, to.MailBoxId);
				Social.Create(s, to, d);
				GameMailBox.Msg_s2c_AddMail add = new GameMailBox.Msg_s2c_AddMail();
				add.id = m.Id;
				s.Send(to.MailBoxId, (int)M.eMT_s2c_AddMail, add);
			}
			return m;
		}

		public static void Add(Doc d, Mail m, long boxId)
		{
			d.Add(m.Id, CT.CLASS_TYPE_MAIL, n => Write(m, boxId, n));
		}

		static void Write(Mail m, long boxId, Document.SNode n)
		{
			n.put("box", boxId);
			n.put("from", m.From);
			n.put("title", m.Title);
			n.put("text", m.Text);
			n.put("date", m.Date);
			n.put("deleteTime", m.KeepTime);
			n.put("state", m.State);
			n.put("gold", m.Gold);
			n.put("diamond", m.Diamond);
			n.put("arena_money", m.ArenaMoney);
			n.put("union_money", m.UnionMoney);
			Document.SNode[] ls = n.putChildren("items", m.Items.Count);
			for (int i = 0; i < ls.Length; i++)
			{
				ls[i].put("id", m.Items[i].id);
				ls[i].put("count", m.Items[i].count);
			}
		}
	}
}
