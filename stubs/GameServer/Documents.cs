// Object documents as the client's NetSerialize reads them: {"classTypes":[{"__id","__type"}],
// "objects":[...]} in the same order, each object under the keys its class's OnSerialize loads,
// links as object IDs (0 = none). Written with the game's own JSDocument nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CT = Factory.ClassType;

namespace GameServer
{
	public class Doc
	{
		readonly List<long> ids = new List<long>();
		readonly List<int> types = new List<int>();
		readonly List<Action<Document.SNode>> writers = new List<Action<Document.SNode>>();

		public void Add(long id, CT type, Action<Document.SNode> write)
		{
			ids.Add(id);
			types.Add((int)type);
			writers.Add(write);
		}

		public string ToJSON()
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode[] ts = root.putChildren("classTypes", ids.Count);
			Document.SNode[] ns = root.putChildren("objects", ids.Count);
			for (int i = 0; i < ids.Count; i++)
			{
				ts[i].put("__id", ids[i]);
				ts[i].put("__type", types[i]);
				writers[i](ns[i]);
			}
			return root.toJSONString();
		}

		/// <summary>
		/// Sends the objects to the player as a SyncObject, each with its __id (CardHandler.Sync).
		/// </summary>
		public void Sync(Session s, Player p)
		{
			CardHandler.Sync(s, p, ids.Select((id, i) => (id, writers[i])).ToArray());
		}

		public byte[] ToBytes()
		{
			return Encoding.UTF8.GetBytes(ToJSON());
		}
	}

	public static class PlayerDocument
	{
		/// <summary>
		/// The player first, then its package and cards, shops, mail box, arena member, mirror
		/// system, anti-addiction and friend manager.
		/// </summary>
		public static Doc Write(Player p)
		{
			Doc d = new Doc();
			d.Add(p.Id, CT.CLASS_TYPE_PLAYER, n => WritePlayer(p, n));
			d.Add(p.PackageId, CT.CLASS_TYPE_PACKAGE, n =>
			{
				n.put("owner", p.Id);
				n.put("items", p.Items);
				n.put("cards", p.Cards.ConvertAll(c => c.Id).ToArray());
			});
			foreach (Card c in p.Cards)
				AddCard(d, c, p.Id);
			foreach (Shop s in p.Shops)
			{
				d.Add(s.Id, CT.CLASS_TYPE_SHOP, n =>
				{
					n.put("Owner", p.Id);
					n.put("type", s.Type);
					n.put("goods", s.Goods);
					n.put("sold", s.Sold);
					n.put("refreshCountToDay", s.RefreshCount);
				});
			}
			d.Add(p.MailBoxId, CT.CLASS_TYPE_MAILBOX, n =>
			{
				n.put("owner", p.Id);
				n.put("mails", p.Mails.ConvertAll(m => m.Id).ToArray());
			});
			foreach (Mail m in p.Mails)
				MailHandler.Add(d, m, p.MailBoxId);
			Arena.AddMember(d, p);
			d.Add(p.MirrorSystemId, CT.CLASS_TYPE_MIRROR_SYSTEM, n =>
			{
				n.put("owner", p.Id);
				ModeState.WriteMirror(p, n);
				n.put("msg", new string[0]);
			});
			ModeState.AddPlanes(d, p);
			d.Add(p.AntiAddictionId, CT.CLASS_TYPE_ANTI_ADDICTION, n => { });
			d.Add(p.FriendMgrId, CT.CLASS_TYPE_FRIEND_MGR, n => n.put("Owner", p.Id));
			if (p.Union != null)
				UnionHandler.AddUnion(d, p.Union);
			return d;
		}

		public static void WritePlayer(Player p, Document.SNode n)
		{
			n.put("accountId", p.Account.Id);
			n.put("guid", p.Guid);
			n.put("name", p.Name);
			n.put("level", p.Level);
			n.put("exp", p.Exp);
			n.put("icon", p.Icon);
			n.put("vipLevel", p.VipLevel);
			n.put("vipExp", p.VipExp);
			n.put("Package", p.PackageId);
			for (int i = 0; i < p.Shops.Length; i++)
				n.put("Shop" + i, p.Shops[i].Id);
			n.put("MailBox", p.MailBoxId);
			n.put("ArenaMember", p.ArenaMemberId);
			n.put("MirrorSystem", p.MirrorSystemId);
			n.put("AntiAddiction", p.AntiAddictionId);
			n.put("pay_item_count", p.PayItemCount);
			n.put("groups", p.Group);
			n.put("score", p.Score);
			n.put("count", p.Count);
			n.put("level_reset_count", p.LevelResetCount);
			n.put("planes", ModeState.PlaneIds(p));
			n.put("def_battle_reward", p.DefBattleReward);
			n.put("guides", p.Guides);
			n.put("activity_buy_count", p.ActivityBuyCount);
			n.put("activity_battle_count", p.ActivityBattleCount);
			n.put("activity_open_state", p.ActivityOpenState);
			n.put("open_states", p.OpenStates);
			n.put("wk_state", p.WkState);
			n.put("wk_count", p.WkCount);
			n.put("free_worldtalk_count", p.FreeWorldTalk);
			Purse.Write(p, n);
			ModeState.Write(p, n);
			Arena.WritePlayer(p, n);
		}

		/// <summary>
		/// A card with its two skills, its pilot and the pilot's two skills.
		/// </summary>
		public static void AddCard(Doc d, Card c, long ownerId)
		{
			d.Add(c.Id, CT.CLASS_TYPE_CARD, n => WriteCard(c, ownerId, n));
			AddSkill(d, c.Skill1);
			AddSkill(d, c.Skill2);
			d.Add(c.Driver.Id, CT.CLASS_TYPE_DRIVER, n => WriteDriver(c, n));
			AddSkill(d, c.Driver.Skill1);
			AddSkill(d, c.Driver.Skill2);
		}

		public static void WriteCard(Card c, long ownerId, Document.SNode n)
		{
			n.put("owner", ownerId);
			n.put("baseId", c.BaseId);
			n.put("level", c.Level);
			n.put("exp", c.Exp);
			n.put("star", c.Star);
			n.put("skill1", c.Skill1.Id);
			n.put("skill2", c.Skill2.Id);
			n.put("driver", c.Driver.Id);
			n.put("equips", c.Equips);
			Document.SNode[] slots = n.putChildren("slots", c.Slots.Length);
			for (int i = 0; i < slots.Length; i++)
				slots[i].put("diamonds", c.Slots[i]);
		}

		/// <summary>
		/// The pilot's state, with its base stats from its driver row.
		/// </summary>
		public static void WriteDriver(Card c, Document.SNode n)
		{
			config_driver d = DataSet.GetDriver(c.Driver.DriverId);
			n.put("card", c.Id);
			n.put("id", c.Driver.DriverId);
			n.put("level", c.Driver.Level);
			n.put("res", c.Driver.Res);
			n.put("skill_plus", c.Driver.SkillPlus);
			n.put("defense_plus", c.Driver.DefensePlus);
			n.put("hit_plus", c.Driver.HitPlus);
			n.put("eva_plus", c.Driver.EvaPlus);
			n.put("skill1", c.Driver.Skill1.Id);
			n.put("skill2", c.Driver.Skill2.Id);
			n.put("original_skill", d != null ? d.skill : 0);
			n.put("original_defense", d != null ? d.defense : 0);
			n.put("original_hit", d != null ? d.hit : 0);
			n.put("original_eva", d != null ? d.eva : 0);
		}

		public static void AddSkill(Doc d, SkillState s)
		{
			d.Add(s.Id, CT.CLASS_TYPE_SKILL, n => WriteSkill(s, n));
		}

		public static void WriteSkill(SkillState s, Document.SNode n)
		{
			n.put("baseId", s.BaseId);
			n.put("level", s.Level);
			n.put("learn", s.Learn);
		}
	}
}
