// The server stand-in's robot, pilot and item jobs: card level-up, skills, equipment, evolution,
// stars, super evolution, storage (use, sell, compound, break) and gems; GameDriver training and
// promotion. Costs come from the config tables; item changes go out as GamePackage ChangeItem
// (Purse), card, skill and pilot changes as the player's object sync, before the reply.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;
using D = GameDriver.MsgType;

namespace GameServer
{
	public partial class Card
	{
		// Gems set in each equipment slot's holes (item ids, 0 = empty), as GameCard.slots.
		public int[][] Slots = NewSlots();

		static int[][] NewSlots()
		{
			int[][] s = new int[GameCard.MAX_EQUIP][];
			for (int i = 0; i < s.Length; i++)
				s[i] = new int[GameCard.MAX_EQUIP_SLOT];
			return s;
		}
	}

	public partial class Driver
	{
		public int Res;
		public int SkillPlus;
		public int DefensePlus;
		public int HitPlus;
		public int EvaPlus;
	}

	public static class CardHandler
	{
		public const string ITEM_LESS = "error_item_not_enough";
		const int FRAGMENTS = 20;

		public static bool Handle(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_UpgradeCard:
					Reply(s, p, P.eMT_s2c_UpgradeCardAck, new GamePlayer.Msg_s2c_UpgradeCardAck { result = Upgrade(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_UpgradeCard>()) });
					return true;
				case P.eMT_c2s_AddSkillLevel:
					Reply(s, p, P.eMT_s2c_AddSkillLevelAck, new GamePlayer.Msg_s2c_AddSkillLevelAck { result = AddSkillLevel(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_AddSkillLevel>()) });
					return true;
				case P.eMT_c2s_ResetSkillPoint:
					Reply(s, p, P.eMT_s2c_ResetSkillPointAck, new GamePlayer.Msg_s2c_ResetSkillPointAck { error = ResetSkillPoint(s, p) });
					return true;
				case P.eMT_c2s_EquipCard:
					Reply(s, p, P.eMT_s2c_EquipCardAck, new GamePlayer.Msg_s2c_EquipAck { result = Equip(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_Equip>()) });
					return true;
				case P.eMT_c2s_AdvanceCard:
					Reply(s, p, P.eMT_s2c_AdvanceCardAck, new GamePlayer.Msg_s2c_AdvanceCardAck { result = Advance(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_AdvanceCard>()) });
					return true;
				case P.eMT_c2s_AddStar:
					Reply(s, p, P.eMT_s2c_AddStarAck, new GamePlayer.Msg_s2c_AddStarAck { result = AddStar(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_AddStar>()) });
					return true;
				case P.eMT_c2s_SuperEvolution:
					SuperEvolution(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_SuperEvolution>());
					return true;
				case P.eMT_c2s_UseItem:
					Reply(s, p, P.eMT_s2c_UseItemAck, new GamePlayer.Msg_s2c_UseItemAck { result = UseItem(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_UseItem>()) });
					return true;
				case P.eMT_c2s_SellItem:
					Reply(s, p, P.eMT_s2c_SellItemAck, new GamePlayer.Msg_s2c_SellItemAck { result = Sell(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_SellItem>()) });
					return true;
				case P.eMT_c2s_CompoundEquip:
				{
					string error = CompoundEquip(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_CompoundEquip>().id);
					Reply(s, p, P.eMT_s2c_CompoundEquipAck, new GamePlayer.Msg_s2c_CompoundEquipAck { result = error == string.Empty ? 0 : 1, error = error });
					return true;
				}
				case P.eMT_c2s_CompoundCard:
					CompoundCard(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_CompoundCard>().id);
					return true;
				case P.eMT_c2s_BreakEquip:
					Reply(s, p, P.eMT_s2c_BreakEquipAck, new GamePlayer.Msg_s2c_BreakEquipAck { error = BreakEquip(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_BreakEquip>()) });
					return true;
			}
			return false;
		}

		/// <summary>
		/// Messages sent to a card (GameCard LockDiamond) or to a card's pilot (GameDriver).
		/// </summary>
		public static bool HandleObject(Session s, Player p, Msg msg)
		{
			Card card = p.FindCard(msg.ID);
			if (card != null && msg.Type == (int)GameCard.MsgType.eMT_c2s_LockDiamond)
			{
				s.Send(card.Id, (int)GameCard.MsgType.eMT_s2c_LockDiamondAck, new GameCard.Msg_s2c_LockDiamondAck { error = LockDiamond(s, p, card, msg.BodyToObject<GameCard.Msg_c2s_LockDiamond>()) });
				return true;
			}
			card = p.Cards.Find(c => c.Driver.Id == msg.ID);
			if (card == null)
				return false;
			switch ((D)msg.Type)
			{
				case D.eMT_c2s_Training:
					s.Send(msg.ID, (int)D.eMT_s2c_TrainingAck, new GameDriver.Msg_s2c_TrainingAck { error = Training(s, p, card, msg.Body != null ? msg.BodyToObject<GameDriver.Msg_c2s_Training>().type : 0) });
					return true;
				case D.eMT_c2s_JinSheng:
					s.Send(msg.ID, (int)D.eMT_s2c_JinShengAck, new GameDriver.Msg_s2c_JinShengAck { error = JinSheng(s, p, card) });
					return true;
				case D.eMT_c2s_SkillLevelUp:
					s.Send(msg.ID, (int)D.eMT_s2c_SkillLevelUpAck, new GameDriver.Msg_s2c_SkillLevelUpAck { error = DriverSkillUp(s, p, card, msg.BodyToObject<GameDriver.Msg_c2s_SkillLevelUp>().skill_id) });
					return true;
			}
			return false;
		}

		static void Reply(Session s, Player p, P type, object ack)
		{
			s.Send(p.Id, (int)type, ack);
		}

		/// <summary>
		/// Pays each (item, count) when the player holds all of them; nothing is taken otherwise.
		/// </summary>
		static bool PayAll(Session s, Player p, params int[] itemCounts)
		{
			for (int i = 0; i < itemCounts.Length; i += 2)
				if (itemCounts[i] != 0 && p.Item(itemCounts[i]) < itemCounts[i + 1])
					return false;
			for (int i = 0; i < itemCounts.Length; i += 2)
				if (itemCounts[i] != 0)
					Purse.Pay(s, p, itemCounts[i], itemCounts[i + 1]);
			return true;
		}

		static string PayError(Player p, params int[] itemCounts)
		{
			for (int i = 0; i < itemCounts.Length; i += 2)
				if (itemCounts[i] != 0 && p.Item(itemCounts[i]) < itemCounts[i + 1])
					return itemCounts[i] == GamePlayer.ITEM_GOLD_ID || itemCounts[i] == GamePlayer.ITEM_DIAMOND_ID ? Purse.NOT_ENOUGH : ITEM_LESS;
			return null;
		}

		// Card rules as GameCard computes them.
		static int MaxLevel(Player p)
		{
			return DataSet.commander[Math.Min(p.Level, DataSet.commander.Count) - 1].maxCard;
		}

		static int LevelUpExp(Card c)
		{
			return DataSet.cardexp[c.Level - 1].type1;
		}

		static int MaxStar(config_card cfg)
		{
			return cfg.type == (int)enumCardType.Super ? DataSet.world.Super_card_max_star : cfg.type == (int)enumCardType.Normal ? DataSet.world.Normal_card_max_star : 0;
		}

		static int AddStarCount(Card c, config_card cfg)
		{
			int[] counts = cfg.type == (int)enumCardType.Super ? DataSet.world.Super_card_add_star_count : DataSet.world.Normal_card_add_star_count;
			return counts[c.Star - 1];
		}

		static int StarGold(int index)
		{
			int[] gold = DataSet.world.card_add_star_gold;
			return gold[Math.Min(index, gold.Length - 1)];
		}

		/// <summary>
		/// Exp items (arg1 = exp each) raise the card while its bar is not full at the player's cap;
		/// level-ups carry the rest over, and the bar stops full at the cap, as GameCard.AddExp.
		/// </summary>
		static string Upgrade(Session s, Player p, GamePlayer.Msg_c2s_UpgradeCard req)
		{
			Card c = p.FindCard(req.card);
			config_item item = DataSet.GetItem(req.item);
			if (c == null || item == null || item.arg1 <= 0 || item.type != 3 || req.number <= 0)
				return "error_item_cant_use";
			if (Full(p, c))
				return "error_card_max_level";
			if (!PayAll(s, p, req.item, req.number))
				return ITEM_LESS;
			AddExp(s, p, c, item.arg1 * req.number);
			return string.Empty;
		}

		static bool Full(Player p, Card c)
		{
			return c.Level >= MaxLevel(p) && c.Exp >= LevelUpExp(c);
		}

		static void AddExp(Session s, Player p, Card c, int exp)
		{
			c.Exp += exp;
			while (c.Exp >= LevelUpExp(c) && c.Level < MaxLevel(p))
			{
				c.Exp -= LevelUpExp(c);
				c.Level++;
			}
			c.Exp = Math.Min(c.Exp, LevelUpExp(c));
			SyncCard(s, p, c);
		}

		/// <summary>
		/// skillIndex 1, 2: the card's skills; 3, 4: its pilot's. One skill point and the skill's
		/// gold (gold1 + (level - 1) * gold2) a level, up to the card's level and the skill's maxLevel.
		/// </summary>
		static string AddSkillLevel(Session s, Player p, GamePlayer.Msg_c2s_AddSkillLevel req)
		{
			Card c = p.FindCard(req.card);
			if (c == null)
				return "error_skill_not_learn";
			SkillState[] skills = { null, c.Skill1, c.Skill2, c.Driver.Skill1, c.Driver.Skill2 };
			SkillState sk = req.skillIndex >= 0 && req.skillIndex < skills.Length ? skills[req.skillIndex] : null;
			config_skill cfg = sk != null ? DataSet.GetSkill(sk.BaseId) : null;
			if (cfg == null || !sk.Learn)
				return "error_skill_not_learn";
			if (sk.Level >= c.Level || sk.Level >= cfg.maxLevel)
				return "error_skill_max_level";
			int gold = cfg.gold1 + (sk.Level - 1) * cfg.gold2;
			string error = PayError(p, GamePlayer.ITEM_ID_SKILL_POINT, 1, GamePlayer.ITEM_GOLD_ID, gold);
			if (error != null)
				return error == ITEM_LESS ? "error_skill_point_not_enough" : error;
			PayAll(s, p, GamePlayer.ITEM_ID_SKILL_POINT, 1, GamePlayer.ITEM_GOLD_ID, gold);
			sk.Level++;
			Sync(s, p, (sk.Id, n => PlayerDocument.WriteSkill(sk, n)));
			return string.Empty;
		}

		/// <summary>
		/// Fills the skill points up to item 9's max_count for world.player_skill_point_reset_diamond.
		/// </summary>
		static string ResetSkillPoint(Session s, Player p)
		{
			int max = DataSet.GetItem(GamePlayer.ITEM_ID_SKILL_POINT).max_count;
			if (p.Item(GamePlayer.ITEM_ID_SKILL_POINT) >= max)
				return "error_skill_point_full";
			if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.player_skill_point_reset_diamond))
				return "error_diamond_not_enough";
			Purse.Give(s, p, GamePlayer.ITEM_ID_SKILL_POINT, max - p.Item(GamePlayer.ITEM_ID_SKILL_POINT));
			return string.Empty;
		}

		/// <summary>
		/// Puts an owned equipment into a slot (GameCard.CanEquip, and the card's equipList when it
		/// has one); the piece worn before goes back to the package. Item 0 empties the slot.
		/// </summary>
		static string Equip(Session s, Player p, GamePlayer.Msg_c2s_Equip req)
		{
			Card c = p.FindCard(req.card);
			if (c == null || req.slot < 0 || req.slot >= c.Equips.Length)
				return "error_equip_cant";
			config_card cfg = DataSet.GetCard(c.BaseId);
			if (req.item != 0)
			{
				config_item item = DataSet.GetItem(req.item);
				config_equip equip = item != null && item.type == (int)enumItemType.Equip ? DataSet.GetEquip(item.arg1) : null;
				if (equip == null || equip.slot != req.slot || item.quality > cfg.quality
					|| (!string.IsNullOrEmpty(cfg.equipList) && Array.IndexOf(cfg.equipList.Split('|'), req.item.ToString()) < 0))
					return "error_equip_cant";
				if (equip.level > c.Level)
					return "error_equip_level";
				if (!Purse.Pay(s, p, req.item, 1))
					return ITEM_LESS;
			}
			if (c.Equips[req.slot] != 0)
				Purse.Give(s, p, c.Equips[req.slot], 1);
			c.Equips[req.slot] = req.item;
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// A card whose suit is mythic and whose owner holds one of each of its parts becomes its
		/// advanceTo card, for the gold GameCard.advance_gold names.
		/// </summary>
		static string Advance(Session s, Player p, GamePlayer.Msg_c2s_AdvanceCard req)
		{
			Card c = p.FindCard(req.card);
			config_card cfg = c != null ? DataSet.GetCard(c.BaseId) : null;
			config_suit suit = cfg != null ? DataSet.GetSuit(cfg.suitId) : null;
			if (suit == null || suit.type != (int)enumSuitType.mythic || DataSet.GetCard(cfg.advanceTo) == null)
				return "error_card_cant_advance";
			int[] cost = { suit.part1, 1, suit.part2, 1, suit.part3, 1, suit.part4, 1, GamePlayer.ITEM_GOLD_ID, StarGold(cfg.quality) };
			string error = PayError(p, cost);
			if (error != null)
				return error;
			PayAll(s, p, cost);
			c.BaseId = cfg.advanceTo;
			World.LearnSkills(c);
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// A star for the card's star item (ssId; the count by star and card type) and the gold of
		/// world.card_add_star_gold, below the type's max star.
		/// </summary>
		static string AddStar(Session s, Player p, GamePlayer.Msg_c2s_AddStar req)
		{
			Card c = p.FindCard(req.card);
			config_card cfg = c != null ? DataSet.GetCard(c.BaseId) : null;
			if (cfg == null || cfg.ssId == 0 || req.item != cfg.ssId)
				return "error_item_cant_use";
			if (c.Star >= MaxStar(cfg))
				return "error_card_max_star";
			int[] cost = { cfg.ssId, AddStarCount(c, cfg), GamePlayer.ITEM_GOLD_ID, StarGold(c.Star - 1) };
			string error = PayError(p, cost);
			if (error != null)
				return error;
			PayAll(s, p, cost);
			c.Star++;
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// The recipe's three cards (each at its star or more) and gold become one card_target at
		/// star_target.
		/// </summary>
		static void SuperEvolution(Session s, Player p, GamePlayer.Msg_c2s_SuperEvolution req)
		{
			GamePlayer.Msg_s2c_SuperEvolutionAck ack = new GamePlayer.Msg_s2c_SuperEvolutionAck();
			config_super_evolution se = DataSet.GetSuperEvolution(req.se_id);
			List<Card> used = new List<Card>();
			if (se != null)
			{
				int[,] need = { { se.card1, se.star1 }, { se.card2, se.star2 }, { se.card3, se.star3 } };
				for (int i = 0; i < 3; i++)
				{
					int baseId = need[i, 0], star = need[i, 1];
					Card c = baseId == 0 ? null : p.Cards.Find(x => x.BaseId == baseId && x.Star >= star && !used.Contains(x));
					if (c != null)
						used.Add(c);
					else if (baseId != 0)
						ack.error = "error_super_evolution_card";
				}
			}
			else
				ack.error = "error_super_evolution_card";
			if (ack.error == null && !Purse.Pay(s, p, GamePlayer.ITEM_GOLD_ID, se.gold))
				ack.error = Purse.NOT_ENOUGH;
			if (ack.error == null)
			{
				foreach (Card c in used)
					RemoveCard(s, p, c);
				Card card = AddCard(s, p, se.card_target);
				card.Star = Math.Max(1, se.star_target);
				SyncCard(s, p, card);
				ack.error = string.Empty;
				ack.card_id = se.card_target;
				ack.card_star = card.Star;
			}
			Reply(s, p, P.eMT_s2c_SuperEvolutionAck, ack);
		}

		/// <summary>
		/// Item types the laboratory uses: 3 exp (arg1 exp each, to the team's lead robot, as the
		/// factory's pills); a pack (a consumable, type 0, whose arg2 names the money it holds: 1 gold,
		/// 2 diamonds) gives arg1 of it each; others with canUse: taken with no further effect. Results as
		/// UILaboratory.OnUseItemAck reads them: 1 used, -1 not held, -2 not usable, 0 no such item.
		/// </summary>
		static int UseItem(Session s, Player p, GamePlayer.Msg_c2s_UseItem req)
		{
			config_item item = DataSet.GetItem(req.itemId);
			int count = Math.Max(1, req.count);
			Card lead = p.FindCard(p.Group[0]) ?? p.Cards[0];
			if (item == null)
				return 0;
			if (item.canUse == 0 || (item.type == 3 && Full(p, lead)) || item.type == (int)enumItemType.Equip)
				return -2;
			if (!Purse.Pay(s, p, req.itemId, count))
				return -1;
			if (item.type == 3)
				AddExp(s, p, lead, item.arg1 * count);
			else if (item.type == config_item.ITEM_TYPE_CONSUME && item.arg2 != 0)
				Purse.Give(s, p, item.arg2, item.arg1 * count);
			return 1;
		}

		/// <summary>
		/// A sellable item gives its price in gold each: 1 sold, -1 not held, -2 not sellable,
		/// 0 no such item (as OnSellItemAck reads them).
		/// </summary>
		static int Sell(Session s, Player p, GamePlayer.Msg_c2s_SellItem req)
		{
			config_item item = DataSet.GetItem(req.itemId);
			if (item == null)
				return 0;
			if (item.canSell == 0 || req.count <= 0)
				return -2;
			if (!Purse.Pay(s, p, req.itemId, req.count))
				return -1;
			Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, item.price * req.count);
			return 1;
		}

		/// <summary>
		/// An item with canCompound is made from item1..3 (num1..3 each) and its gold.
		/// </summary>
		static string CompoundEquip(Session s, Player p, int id)
		{
			config_item item = DataSet.GetItem(id);
			if (item == null || item.canCompound == 0)
				return "error_item_cant_compound";
			int[] cost = { item.item1, item.num1, item.item2, item.num2, item.item3, item.num3, GamePlayer.ITEM_GOLD_ID, item.gold };
			string error = PayError(p, cost);
			if (error != null)
				return error;
			PayAll(s, p, cost);
			Purse.Give(s, p, id, 1);
			return string.Empty;
		}

		/// <summary>
		/// A robot's fragments (an item of type 2, arg1 = card id) make the card when the player
		/// does not own one of its kind yet: 20 of them, as PopPartsPanel shows, and the price in
		/// gold. Results as OnCompoundCardAck reads them: 1 made, -1 too few, 0 not compoundable.
		/// </summary>
		static void CompoundCard(Session s, Player p, int id)
		{
			GamePlayer.Msg_s2c_CompoundCardAck ack = new GamePlayer.Msg_s2c_CompoundCardAck();
			config_item item = DataSet.GetItem(id);
			config_card cfg = item != null && item.type == 2 ? DataSet.GetCard(item.arg1) : null;
			if (cfg == null || p.Cards.Exists(c => DataSet.GetCard(c.BaseId).ssId == cfg.ssId))
				ack.result = 0;
			else if (!PayAll(s, p, id, FRAGMENTS, GamePlayer.ITEM_GOLD_ID, item.price))
				ack.result = -1;
			else
			{
				Card c = AddCard(s, p, cfg.id);
				ack.result = 1;
				ack.cardId = c.BaseId;
				ack.star = c.Star;
			}
			Reply(s, p, P.eMT_s2c_CompoundCardAck, ack);
		}

		/// <summary>
		/// Breaking equipment gives its kn (item 11) each piece, as EquipBroken previews it.
		/// </summary>
		static string BreakEquip(Session s, Player p, GamePlayer.Msg_c2s_BreakEquip req)
		{
			if (req.equips == null || req.numbers == null || req.equips.Length != req.numbers.Length)
				return "error_item_cant_break";
			int kn = 0;
			for (int i = 0; i < req.equips.Length; i++)
			{
				config_item item = DataSet.GetItem(req.equips[i]);
				if (item == null || item.type != (int)enumItemType.Equip || req.numbers[i] <= 0)
					return "error_item_cant_break";
				if (p.Item(req.equips[i]) < req.numbers[i])
					return ITEM_LESS;
				kn += DataSet.GetEquip(item.arg1).kn * req.numbers[i];
			}
			for (int i = 0; i < req.equips.Length; i++)
				Purse.Pay(s, p, req.equips[i], req.numbers[i]);
			Purse.Give(s, p, GamePlayer.ITEM_ID_KN, kn);
			return string.Empty;
		}

		/// <summary>
		/// Sets an owned gem into hole diamond_slot of the equipment in equip_slot: the hole must
		/// exist (its slotN type is not 0) and take the gem's type (arg2, as PopDiamBag lists). The gem
		/// set before goes back to the package; gem 0 empties the hole.
		/// </summary>
		static string LockDiamond(Session s, Player p, Card c, GameCard.Msg_c2s_LockDiamond req)
		{
			if (req.equip_slot < 0 || req.equip_slot >= c.Equips.Length || c.Equips[req.equip_slot] == 0 || req.diamond_slot < 0 || req.diamond_slot >= GameCard.MAX_EQUIP_SLOT)
				return "error_diamond_hole";
			config_equip equip = DataSet.GetEquip(DataSet.GetItem(c.Equips[req.equip_slot]).arg1);
			int hole = new[] { equip.slot1, equip.slot2, equip.slot3, equip.slot4, equip.slot5 }[req.diamond_slot];
			if (hole == 0)
				return "error_diamond_hole";
			if (req.diamond_id != 0)
			{
				config_item gem = DataSet.GetItem(req.diamond_id);
				if (gem == null || DataSet.GetEquip(gem.arg1) == null || gem.arg2 != hole)
					return "error_diamond_type";
				if (!Purse.Pay(s, p, req.diamond_id, 1))
					return ITEM_LESS;
			}
			int[] holes = c.Slots[req.equip_slot];
			if (holes[req.diamond_slot] != 0)
				Purse.Give(s, p, holes[req.diamond_slot], 1);
			holes[req.diamond_slot] = req.diamond_id;
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// Training within the pilot's rank (military_rank[level - 1].count trainings): type 0 one
		/// training for expendGlod gold, type 2 the rest of the rank for expendDiamond diamonds each.
		/// Each training adds the pilot's crit_p, defense_p, hit_p and eva_p.
		/// </summary>
		static string Training(Session s, Player p, Card c, int type)
		{
			Driver d = c.Driver;
			config_driver cfg = DataSet.GetDriver(d.DriverId);
			config_military_rank mr = DataSet.military_rank[d.Level - 1];
			int times = mr.count - d.Res;
			if (cfg == null || times <= 0)
				return "error_driver_train_full";
			if (type == 2 ? !Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, times * mr.expendDiamond) : !Purse.Pay(s, p, GamePlayer.ITEM_GOLD_ID, mr.expendGlod))
				return type == 2 ? "error_diamond_not_enough" : Purse.NOT_ENOUGH;
			if (type != 2)
				times = 1;
			d.Res += times;
			d.SkillPlus += times * cfg.crit_p;
			d.DefensePlus += times * cfg.defense_p;
			d.HitPlus += times * cfg.hit_p;
			d.EvaPlus += times * cfg.eva_p;
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// Promotion to the next rank once the rank's trainings are done, below the pilot's
		/// maxJinShenglv, for the rank's jinsheng_item ("id:count,id:count").
		/// </summary>
		static string JinSheng(Session s, Player p, Card c)
		{
			Driver d = c.Driver;
			config_driver cfg = DataSet.GetDriver(d.DriverId);
			config_military_rank mr = DataSet.military_rank[d.Level - 1];
			if (cfg == null || d.Level >= cfg.maxJinShenglv || d.Level >= DataSet.military_rank.Count)
				return "error_driver_max_rank";
			if (d.Res < mr.count)
				return "error_driver_train_first";
			List<int> cost = new List<int>();
			if (!string.IsNullOrEmpty(mr.jinsheng_item))
				foreach (string e in mr.jinsheng_item.Split(','))
				{
					string[] a = e.Split(':');
					cost.Add(int.Parse(a[0]));
					cost.Add(int.Parse(a[1]));
				}
			if (!PayAll(s, p, cost.ToArray()))
				return ITEM_LESS;
			d.Level++;
			d.Res = 0;
			SyncCard(s, p, c);
			return string.Empty;
		}

		/// <summary>
		/// A learnt pilot skill becomes its next skill (the row's to) for the row's kills pilot
		/// points, as UIPilotPanel shows them; a skill with no next one is at its top.
		/// </summary>
		static string DriverSkillUp(Session s, Player p, Card c, long skillId)
		{
			SkillState sk = c.Driver.Skill1.Id == skillId ? c.Driver.Skill1 : c.Driver.Skill2.Id == skillId ? c.Driver.Skill2 : null;
			config_skill cfg = sk != null ? DataSet.GetSkill(sk.BaseId) : null;
			if (cfg == null || !sk.Learn)
				return "error_skill_not_learn";
			if (DataSet.GetSkill(cfg.to) == null)
				return "error_skill_max_level";
			if (!Purse.Pay(s, p, GamePlayer.ITEM_ID_PP, cfg.kills))
				return ITEM_LESS;
			sk.BaseId = cfg.to;
			Sync(s, p, (sk.Id, n => PlayerDocument.WriteSkill(sk, n)));
			return string.Empty;
		}

		/// <summary>
		/// A new card in the package: created on the client (CreateObject), then GamePackage AddCard.
		/// </summary>
		public static Card AddCard(Session s, Player p, int baseId)
		{
			Card c = s.World.CreateCard(baseId);
			p.Cards.Add(c);
			Doc d = new Doc();
			PlayerDocument.AddCard(d, c, p.Id);
			s.Send(p.Id, (int)P.eMT_s2c_CreateObject, new GamePlayer.Msg_s2c_CreateObject { data = d.ToJSON() });
			s.Send(p.PackageId, 1, new { card = c.Id });
			return c;
		}

		/// <summary>
		/// The card leaves the package and every team and ship crew that holds it; the client's teams
		/// and ships are synced before the card is destroyed there.
		/// </summary>
		static void RemoveCard(Session s, Player p, Card c)
		{
			p.Cards.Remove(c);
			Drop(p.BossTeam, c.Id);
			if (Drop(p.Group, c.Id))
				s.Send(p.Id, (int)P.eMT_s2c_SyncGroup, new GamePlayer.Msg_s2c_SyncGroup { groupMembers = p.Group });
			if (Drop(p.ArenaCards, c.Id))
				Arena.SyncMember(s, p);
			foreach (Plane pl in p.Planes)
				if (Drop(pl.Cards, c.Id))
					PlaneHandler.Sync(s, p, pl);
			s.Send(p.PackageId, 2, new { card = c.Id });
			s.Send(p.Id, (int)P.eMT_s2c_DestroyObject, new GamePlayer.Msg_s2c_DestroyObject { id = c.Id });
		}

		static bool Drop(long[] team, long id)
		{
			bool held = false;
			for (int i = 0; i < team.Length; i++)
				if (team[i] == id)
				{
					team[i] = 0;
					held = true;
				}
			return held;
		}

		/// <summary>
		/// The card and its pilot with their skills, as the player document writes them.
		/// </summary>
		public static void SyncCard(Session s, Player p, Card c)
		{
			Doc d = new Doc();
			PlayerDocument.AddCard(d, c, p.Id);
			d.Sync(s, p);
		}

		/// <summary>
		/// eMI_s2c_SyncObject: {"objects":[{"__id", fields...}]}, which SyncSerialize loads into the
		/// client's objects of those IDs.
		/// </summary>
		public static void Sync(Session s, Player p, params (long id, Action<Document.SNode> write)[] objects)
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode[] ns = root.putChildren("objects", objects.Length);
			for (int i = 0; i < objects.Length; i++)
			{
				ns[i].put("__id", objects[i].id);
				objects[i].write(ns[i]);
			}
			s.Send(p.Id, (int)P.eMI_s2c_SyncObject, new GamePlayer.Msg_s2c_SyncObject { data = root.toJSONString() });
		}
	}
}
