// The mirror levels (GameMirrorSystem 0, 2, 4; GamePlayer 75): a wish, bought battles, the battle of
// a super robot's mirror level and its reward.
using System.Collections.Generic;
using M = GameMirrorSystem.MsgType;

namespace GameServer
{
	public static class MirrorHandler
	{
		public static void Handle(Session s, Player p, Msg msg)
		{
			switch ((M)msg.Type)
			{
				case M.eMT_c2s_SetBlessLevel:
				{
					GameMirrorSystem.Msg_s2c_SetBlessLevelAck ack = new GameMirrorSystem.Msg_s2c_SetBlessLevelAck();
					config_mirror_bless bless = DataSet.GetMirrorBless(msg.BodyToObject<GameMirrorSystem.Msg_c2s_SetBlessLevel>().level);
					if (bless == null)
						ack.error = "error_level_not_exist";
					else if (p.MirrorBless != 0)
						ack.error = "error_mirror_bless_set";
					else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, bless.diamond))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						ack.error = string.Empty;
						p.MirrorBless = bless.level;
						Sync(s, p);
					}
					s.Send(p.MirrorSystemId, (int)M.eMT_s2c_SetBlessLevelAck, ack);
					break;
				}
				case M.eMT_c2s_BuyBattleTicket:
				{
					// world.mirror_system_buy_ticket_cost prices the n-th purchase, up to the VIP level's daily count.
					GameMirrorSystem.Msg_s2c_BuyBattleTicketAck ack = new GameMirrorSystem.Msg_s2c_BuyBattleTicketAck();
					int[] cost = DataSet.world.mirror_system_buy_ticket_cost ?? new int[0];
					config_vip vip = DataSet.GetVip(p.VipLevel);
					if (vip == null || p.MirrorBought >= vip.buy_mirror_level_count_everyday || p.MirrorBought >= cost.Length)
						ack.error = "error_mirror_buy_limit";
					else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, cost[p.MirrorBought]))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						ack.error = string.Empty;
						p.MirrorBought++;
						p.MirrorLeft++;
						Sync(s, p);
					}
					s.Send(p.MirrorSystemId, (int)M.eMT_s2c_BuyBattleTicketAck, ack);
					break;
				}
				case M.eMT_c2s_Battle:
					Battle(s, p, msg.BodyToObject<GameMirrorSystem.Msg_c2s_Battle>());
					break;
			}
		}

		static void Sync(Session s, Player p)
		{
			CardHandler.Sync(s, p, (p.MirrorSystemId, n =>
			{
				n.put("owner", p.Id);
				ModeState.WriteMirror(p, n);
				n.put("msg", new string[0]);
			}));
		}

		/// <summary>
		/// A super robot of the player's leads the team into its card's mirror level, whose enemies
		/// stand on the map from the start; each battle uses one of the battles left.
		/// </summary>
		static void Battle(Session s, Player p, GameMirrorSystem.Msg_c2s_Battle req)
		{
			GameMirrorSystem.Msg_s2c_BattleAck ack = new GameMirrorSystem.Msg_s2c_BattleAck();
			Card lead = p.FindCard(req.card);
			config_card cfg = lead != null ? DataSet.GetCard(lead.BaseId) : null;
			config_mirror_level lv = cfg != null && cfg.type == (int)enumCardType.Super ? DataSet.GetMirrorLevel(cfg.mirror_level_id) : null;
			List<Card> cards = ModeMap.Cards(p, req.group, 5);
			if (lv == null)
				ack.result = "error_mirror_not_super";
			else if (p.MirrorLeft <= 0)
				ack.result = "error_mirror_no_count";
			else
			{
				cards.Remove(lead);
				cards.Insert(0, lead);
				if (cards.Count > 5)
					cards.RemoveAt(5);
				p.MirrorLeft--;
				p.MirrorLevel = lv.id;
				ModeMap map = new ModeMap(s.World);
				map.AddCards(p, cards, lv.playerStart);
				map.AddMonsters(lv.enemyGroup, false);
				ack.result = string.Empty;
				ack.scene = map.Finish(Factory.ClassType.CLASS_TYPE_MAP_MIRROR_LEVEL, p, cfg.name, true, n => n.put("level_id", lv.id)).ToJSON();
				Sync(s, p);
			}
			s.Send(p.MirrorSystemId, (int)M.eMT_s2c_BattleAck, ack);
		}

		/// <summary>
		/// A win gives the level's first two prize items, the third as well with a wish made.
		/// </summary>
		public static void Pass(Session s, Player p, GamePlayer.Msg_c2s_PassMirrorLevel req)
		{
			GamePlayer.Msg_s2c_PassMirrorLevelAck ack = new GamePlayer.Msg_s2c_PassMirrorLevelAck();
			config_mirror_level lv = DataSet.GetMirrorLevel(p.MirrorLevel);
			List<int> items = new List<int>();
			if (lv == null)
				ack.error = "error_no_battle";
			else
			{
				ack.error = string.Empty;
				if (req.win)
				{
					items.Add(lv.prob_item_1);
					items.Add(lv.prob_item_2);
					if (p.MirrorBless != 0)
						items.Add(lv.prob_item_3);
					foreach (int id in items)
						Purse.Give(s, p, id, 1);
				}
			}
			p.MirrorLevel = 0;
			ack.items = items.ToArray();
			s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_PassMirrorLevelAck, ack);
		}
	}
}
