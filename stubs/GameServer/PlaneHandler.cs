// Star trade (GamePlane 0, 2, 4, 7; GameWorld 22, 24): a ship's robots, its trade run, its upgrade;
// searching other players' ships under way and raiding one as a replay for part of its cargo, each
// side's ship keeping a log of the raid.
using System;
using System.Collections.Generic;
using PM = GamePlane.MsgType;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class PlaneHandler
	{
		/// <summary>
		/// A ship that has landed pays its owner the cargo it still carries.
		/// </summary>
		static void Land(Session s, Player p)
		{
			foreach (Plane pl in p.Planes)
				if (!pl.Flying && pl.Gold > 0)
				{
					Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, pl.Gold);
					pl.Gold = 0;
					Sync(s, p, pl);
				}
		}

		public static void Sync(Session s, Player p, Plane pl)
		{
			CardHandler.Sync(s, p, (pl.Id, n => ModeState.WritePlane(pl, n)));
		}

		public static void Handle(Session s, Player p, Plane pl, Msg msg)
		{
			Land(s, p);
			config_plane cfg = DataSet.GetPlane(pl.BaseId);
			switch ((PM)msg.Type)
			{
				case PM.eMT_c2s_GroupCard:
				{
					// Own cards only, none on another ship; not while under way.
					long[] ids = msg.BodyToObject<GamePlane.Msg_c2s_GroupCard>().cards ?? new long[0];
					GamePlane.Msg_s2c_GroupCardAck ack = new GamePlane.Msg_s2c_GroupCardAck();
					bool ok = !pl.Flying;
					foreach (long id in ids)
						if (id != 0 && (p.FindCard(id) == null || p.Planes.Exists(o => o != pl && Array.IndexOf(o.Cards, id) >= 0)))
							ok = false;
					if (ok)
					{
						pl.Cards = new long[5];
						for (int i = 0; i < ids.Length && i < pl.Cards.Length; i++)
							pl.Cards[i] = ids[i];
						Sync(s, p, pl);
						ack.result = 1;
					}
					s.Send(pl.Id, (int)PM.eMT_s2c_GroupCardAck, ack);
					break;
				}
				case PM.eMT_c2s_TakeOff:
				{
					// The run takes the ship's time and carries its gold. The reply's result is shown as it is.
					GamePlane.Msg_s2c_TakeOffAck ack = new GamePlane.Msg_s2c_TakeOffAck();
					if (pl.Flying)
						ack.result = DataSet.text("error_plane_flying");
					else if (Array.TrueForAll(pl.Cards, c => c == 0))
						ack.result = DataSet.text("error_plane_empty");
					else
					{
						ack.result = string.Empty;
						pl.LandAt = DateTime.Now.AddSeconds(cfg.time);
						pl.Gold = cfg.gold;
						pl.AttackCount = 0;
						Sync(s, p, pl);
					}
					s.Send(pl.Id, (int)PM.eMT_s2c_TakeOffAck, ack);
					break;
				}
				case PM.eMT_c2s_LevelUp:
				{
					GamePlane.Msg_s2c_LevelUpAck ack = new GamePlane.Msg_s2c_LevelUpAck();
					if (cfg.upgradeTo == 0)
						ack.result = "error_plane_max_level";
					else if (pl.Flying)
						ack.result = "error_plane_flying";
					else if (p.Item(GamePlayer.ITEM_GOLD_ID) < cfg.needGold || p.Item(GamePlayer.ITEM_DIAMOND_ID) < cfg.needDiamond)
						ack.result = Purse.NOT_ENOUGH;
					else
					{
						Purse.Pay(s, p, GamePlayer.ITEM_GOLD_ID, cfg.needGold);
						Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, cfg.needDiamond);
						ack.result = string.Empty;
						pl.BaseId = cfg.upgradeTo;
						Sync(s, p, pl);
					}
					s.Send(pl.Id, (int)PM.eMT_s2c_LevelUpAck, ack);
					break;
				}
				case PM.eMT_c2s_ClearPlaneVideoCheckState:
					pl.Logs.ForEach(l => l.Check = true);
					break;
			}
		}

		public static void HandleWorld(Session s, Player p, Msg msg)
		{
			Land(s, p);
			if (msg.Type == (int)W.eMT_c2s_SearchPlane)
				Search(s, p);
			else
				Attack(s, p, msg.BodyToObject<GameWorld.Msg_c2s_AttackPlane>());
		}

		static int Loot(Plane pl)
		{
			return pl.Gold / 5;
		}

		/// <summary>
		/// Another player's ship under way with raids left, for the n-th search's price in
		/// world.star_trade_search_plane_gold.
		/// </summary>
		static void Search(Session s, Player p)
		{
			GameWorld.Msg_s2c_SearchPlaneAck ack = new GameWorld.Msg_s2c_SearchPlaneAck();
			int[] prices = DataSet.world.star_trade_search_plane_gold ?? new int[] { 0 };
			Plane found = null;
			foreach (Player o in s.World.Players)
				if (o != p)
					foreach (Plane pl in o.Planes)
						if (found == null && pl.Flying && !pl.Protected)
							found = pl;
			if (found == null)
				ack.error = "error_plane_none_found";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_GOLD_ID, prices[Math.Min(p.SearchCount, prices.Length - 1)]))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				ack.error = string.Empty;
				p.SearchCount++;
				p.Searched = found;
				ack.pi = new GamePlane.PlaneInfo();
				ack.pi.ownerName = found.Owner.Name;
				ack.pi.id = found.Id;
				ack.pi.baseId = found.BaseId;
				ack.pi.gold = found.Gold;
				ack.pi.can_losed_gold = Loot(found);
				ack.playerInfo = FriendHandler.Friend(found.Owner).player;
				ack.pi.cards = FriendHandler.Team(found.Owner, found.Cards);
			}
			ack.search_count = p.SearchCount;
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_SearchPlaneAck, ack);
		}

		/// <summary>
		/// The raider's ship's robots against the searched ship's, fought out as an arena fight, for
		/// world.star_trade_battle_power stamina; a win takes a fifth of its cargo.
		/// </summary>
		static void Attack(Session s, Player p, GameWorld.Msg_c2s_AttackPlane req)
		{
			GameWorld.Msg_s2c_AttackPlaneAck ack = new GameWorld.Msg_s2c_AttackPlaneAck();
			Plane mine = p.Planes.Find(x => x.Id == req.my_planeId);
			Plane target = p.Searched;
			List<Card> cards = mine != null ? ModeMap.Cards(p, mine.Cards, 5) : new List<Card>();
			if (target == null || target.Id != req.planeId || !target.Flying)
				ack.error = "error_plane_not_found";
			else if (target.Protected)
				ack.error = "error_plane_no_attack";
			else if (cards.Count == 0)
				ack.error = "error_plane_empty";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_PWOER_ID, DataSet.world.star_trade_battle_power))
				ack.error = "error_not_power";
			else
			{
				ArenaFight fight = new ArenaFight(s.World, p, cards, target.Owner, ModeMap.Cards(target.Owner, target.Cards, 5));
				ArenaVideo video = new ArenaVideo();
				video.StaticMap = DataSet.world.star_trade_static_map;
				video.Scene = ack.scene = fight.Document(Factory.ClassType.CLASS_TYPE_STAR_TRADE_MAP).ToJSON();
				fight.PlayToEnd();
				video.Video = ack.video = fight.Video();
				bool win = fight.Winner == 0;
				ack.error = string.Empty;
				target.AttackCount++;
				p.Searched = null;
				p.SearchCount = 0;
				if (win)
				{
					ack.gold = Loot(target);
					target.Gold -= ack.gold;
					Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, ack.gold);
				}
				NewLog(s.World, p, mine, p, target.Owner, win, video);
				NewLog(s.World, target.Owner, target, p, target.Owner, !win, video);
				if (target.Owner.Account.Online != null)
					Sync(target.Owner.Account.Online, target.Owner, target);
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_AttackPlaneAck, ack);
		}

		/// <summary>
		/// The raid's record on the owner's ship (at most GameArenaMember.MAX_LOG_COUNT, as the
		/// arena keeps), created on the owner's client and added to the ship there when online.
		/// </summary>
		static void NewLog(World world, Player owner, Plane pl, Player attacker, Player target, bool victory, ArenaVideo video)
		{
			ArenaLog l = Arena.Log(world, owner, attacker, target, victory, 0, video);
			pl.Logs.Add(l);
			if (pl.Logs.Count > GameArenaMember.MAX_LOG_COUNT)
				pl.Logs.RemoveAt(0);
			Session s = Social.Online(owner);
			if (s == null)
				return;
			Doc d = new Doc();
			Arena.AddLog(d, l);
			Social.Create(s, owner, d);
			s.Send(pl.Id, (int)PM.eMT_s2c_AddLog, new GamePlane.Msg_s2c_AddLog { logId = l.Id });
		}
	}
}
