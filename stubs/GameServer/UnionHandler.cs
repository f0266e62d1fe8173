// The game server stand-in's answers to the union messages: those GameWorld takes (list, create,
// search, join, dissolve, lands and their war) and those sent to a player's GameUnion object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CT = Factory.ClassType;
using U = GameUnion.MsgType;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class UnionHandler
	{
		/// <summary>
		/// How long a land stays open to bids after the first declaration of war; the two unions then
		/// place their robots for as long again before the war is fought.
		/// </summary>
		public static TimeSpan DeclarePeriod = TimeSpan.FromSeconds(30);

		const int Commander = (int)GameUnion.LevelType.Commander;
		const int Colonel = (int)GameUnion.LevelType.Colonel;
		const int Captain = (int)GameUnion.LevelType.Captain;

		public static bool HandleWorld(Session s, Msg msg)
		{
			Player p = s.Player;
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_GetUnionInfo:
				{
					GameWorld.Msg_s2c_GetUnionInfoAck ack = new GameWorld.Msg_s2c_GetUnionInfoAck();
					ack.error = p == null ? "error_no_player" : string.Empty;
					ack.unions = p == null ? new GameWorld.UnionAskInfo[0] : s.World.Unions.ConvertAll(u => AskInfo(u, p)).ToArray();
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetUnionInfoAck, ack);
					return true;
				}
				case W.eMT_c2s_CreateUnion:
					CreateUnion(s, p, msg.BodyToObject<GameWorld.Msg_c2s_CreateUnion>());
					return true;
				case W.eMT_c2s_SearchUnion:
				{
					int guid = msg.BodyToObject<GameWorld.Msg_c2s_SearchUnion>().unionId;
					Union u = s.World.Unions.Find(x => x.Guid == guid);
					GameWorld.Msg_s2c_SearchUnionAck ack = new GameWorld.Msg_s2c_SearchUnionAck();
					ack.error = p == null ? "error_no_player" : u == null ? "error_union_not_exist" : string.Empty;
					if (ack.error.Length == 0)
						ack.union = AskInfo(u, p);
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_SearchUnionAck, ack);
					return true;
				}
				case W.eMT_c2s_JoinUnion:
					JoinUnion(s, p, msg.BodyToObject<GameWorld.Msg_c2s_JoinUnion>());
					return true;
				case W.eMT_c2s_DestroyUnion:
					DestroyUnion(s, p, msg.BodyToObject<GameWorld.Msg_c2s_DestroyUnion>());
					return true;
				case W.eMT_c2s_GetLevelInfo:
					GetLevelInfo(s, p, msg.BodyToObject<GameWorld.Msg_c2s_GetLevelInfo>());
					return true;
				case W.eMT_c2s_GetLevelDetailInfo:
				{
					Land land = s.World.GetLand(msg.BodyToObject<GameWorld.Msg_c2s_GetLevelDetailInfo>().level_id);
					GameWorld.Msg_s2c_GetLevelDetailInfoAck ack = new GameWorld.Msg_s2c_GetLevelDetailInfoAck();
					if (land != null)
					{
						ack.SimpleInfo = LvInfo(land);
						ack.declare_man = land.DeclareMan != null ? Info(land.DeclareMan) : null;
						ack.cards = Array.ConvertAll(land.Slots, m => m != null ? MercInfo(m) : null);
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetLevelDetailInfoAck, ack);
					return true;
				}
				case W.eMT_c2s_UnionDeclareWar:
					DeclareWar(s, p, msg.BodyToObject<GameWorld.Msg_c2s_DeclareWar>());
					return true;
				case W.eMT_c2s_CheckUnionMap:
				{
					Land land = s.World.GetLand(msg.BodyToObject<GameWorld.Msg_c2s_CheckUnionMap>().level_id);
					GameWorld.Msg_s2c_CheckUnionMapAck ack = new GameWorld.Msg_s2c_CheckUnionMapAck();
					if (p == null || p.Union == null)
						ack.error = "error_union_not_member";
					else if (land == null)
						ack.error = "error_land_not_exist";
					else
					{
						List<Card> cards = new List<Card>();
						foreach (Mercenary m in land.Slots)
							if (m != null)
								cards.Add(m.Card);
						ack.error = string.Empty;
						ack.map = MapDocument.ForLevel(s.World, p, DataSet.GetLevel(land.LevelId), cards, CT.CLASS_TYPE_MAP_UNION_CHECK).ToBytes();
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_CheckUnionMapAck, ack);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A name that is empty or already a union's is refused, and so is a player already in a union
		/// or without world.union_create_diamond diamonds. The creator is the commander.
		/// </summary>
		static void CreateUnion(Session s, Player p, GameWorld.Msg_c2s_CreateUnion req)
		{
			string name = req.name != null ? req.name.Trim() : string.Empty;
			int cost = DataSet.world.union_create_diamond;
			GameWorld.Msg_s2c_CreateUnionAck ack = new GameWorld.Msg_s2c_CreateUnionAck();
			if (p == null)
				ack.error = "error_no_player";
			else if (p.Union != null)
				ack.error = "error_union_in";
			else if (name.Length == 0)
				ack.error = "error_union_name_empty";
			else if (s.World.Unions.Exists(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)))
				ack.error = "error_union_name_exists";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, cost))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				NewUnion(s.World, p, name, req.icon, req.declaration);
				ack.error = string.Empty;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_CreateUnionAck, ack);
		}

		public static Union NewUnion(World world, Player commander, string name, string icon, string declaration)
		{
			Union u = new Union();
			u.Id = world.NextId();
			u.Guid = world.Unions.Count == 0 ? 1 : world.Unions[world.Unions.Count - 1].Guid + 1;
			u.Name = name;
			u.Icon = icon ?? string.Empty;
			u.Declaration = declaration ?? string.Empty;
			world.Unions.Add(u);
			AddMember(world, u, commander, Commander);
			return u;
		}

		/// <summary>
		/// Joining asks the union; an officer accepts or refuses (GameUnion AcceptPlayer). A union whose
		/// condition is 1 (PartUnionSetPanel's second choice) takes no requests.
		/// </summary>
		static void JoinUnion(Session s, Player p, GameWorld.Msg_c2s_JoinUnion req)
		{
			Union u = s.World.FindUnion(req.unionId);
			GameWorld.Msg_s2c_JoinUnionAck ack = new GameWorld.Msg_s2c_JoinUnionAck();
			if (p == null)
				ack.error = "error_no_player";
			else if (p.Union != null)
				ack.error = "error_union_in";
			else if (u == null)
				ack.error = "error_union_not_exist";
			else if (u.Asks.Contains(p))
				ack.error = "error_union_asked";
			else if (u.Condition == 1)
				ack.error = "error_union_closed";
			else if (p.Level < u.MinLevel)
				ack.error = "error_union_level_low";
			else if (u.Members.Count >= DataSet.world.union_max_member_count)
				ack.error = "error_union_full";
			else
			{
				u.Asks.Add(p);
				ack.error = string.Empty;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_JoinUnionAck, ack);
		}

		/// <summary>
		/// Only the commander dissolves the union; the other members online are told they left, its
		/// lands are freed and their bids refunded to nobody.
		/// </summary>
		static void DestroyUnion(Session s, Player p, GameWorld.Msg_c2s_DestroyUnion req)
		{
			Union u = p != null ? p.Union : null;
			Member me = u != null ? u.Find(p.Id) : null;
			GameWorld.Msg_s2c_DestroyUnionAck ack = new GameWorld.Msg_s2c_DestroyUnionAck();
			if (u == null || u.Id != req.unionid)
				ack.error = "error_union_not_member";
			else if (me.Rank != Commander)
				ack.error = "error_union_no_rank";
			else
			{
				foreach (Member m in u.Members.ToArray())
					RemoveMember(s.World, u, m, m.Player != p);
				foreach (int id in DataSet.UnionLandIDList())
				{
					Land land = s.World.GetLand(id);
					if (land.Owner == u)
						land.Owner = null;
					if (land.Declarer == u)
						ClearDeclarer(land);
				}
				s.World.Unions.Remove(u);
				ack.error = string.Empty;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_DestroyUnionAck, ack);
		}

		static void GetLevelInfo(Session s, Player p, GameWorld.Msg_c2s_GetLevelInfo req)
		{
			Union u = p != null ? p.Union : null;
			GameWorld.Msg_s2c_GetLevelInfoAck ack = new GameWorld.Msg_s2c_GetLevelInfoAck();
			List<GameWorld.LvInfo> infos = new List<GameWorld.LvInfo>();
			TimeSpan longest = TimeSpan.Zero;
			foreach (int id in req.level_ids ?? new int[0])
			{
				Land land = s.World.GetLand(id);
				if (land == null)
					continue;
				infos.Add(LvInfo(land));
				if (u != null && land.Owner == u)
				{
					ack.my_territory_count++;
					if (DateTime.Now - land.OccupiedAt > longest)
						longest = DateTime.Now - land.OccupiedAt;
				}
				if (u != null && land.Declarer == u)
					ack.my_declare_war_count++;
			}
			ack.owner = infos.ToArray();
			ack.my_max_occupy_time = string.Format("{0}:{1:00}", (int)longest.TotalHours, longest.Minutes);
			// A union holding land yields at its officer's rate (world.union_territory_officer_reward_rate).
			Member me = u != null ? u.Find(p.Id) : null;
			float[] rates = DataSet.world.union_territory_officer_reward_rate ?? new float[0];
			if (ack.my_territory_count > 0 && me.Rank < rates.Length)
				ack.my_ub_rate = ack.my_gold_rate = (int)Math.Round(rates[me.Rank] * 100);
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetLevelInfoAck, ack);
		}

		/// <summary>
		/// A colonel or the commander bids union gold on a land the union does not hold, at least
		/// LvInfo.declare_war_gold_next, while the land is open to bids; the bid outbid is refunded.
		/// </summary>
		static void DeclareWar(Session s, Player p, GameWorld.Msg_c2s_DeclareWar req)
		{
			Union u = p != null ? p.Union : null;
			Member me = u != null ? u.Find(p.Id) : null;
			Land land = s.World.GetLand(req.level_id);
			GameWorld.Msg_s2c_DeclareWarAck ack = new GameWorld.Msg_s2c_DeclareWarAck();
			if (u == null)
				ack.error = "error_union_not_member";
			else if (me.Rank < Colonel)
				ack.error = "error_union_no_rank";
			else if (land == null)
				ack.error = "error_land_not_exist";
			else if (land.Owner == u)
				ack.error = "error_land_own";
			else if (land.Declarer == u)
				ack.error = "error_land_declared";
			else if (DeclareEnded(land))
				ack.error = "error_land_declare_over";
			else if (req.gold < NextBid(land))
				ack.error = "error_land_bid_low";
			else if (u.Gold < req.gold)
				ack.error = "error_union_not_gold";
			else
			{
				Union outbid = land.Declarer;
				if (outbid != null)
				{
					outbid.Gold += land.DeclareGold;
					SyncUnion(outbid);
					ClearDeclarer(land);
				}
				else
				{
					DateTime end = land.DeclareEnd = DateTime.Now + DeclarePeriod;
					Task.Delay(DeclarePeriod + DeclarePeriod).ContinueWith(_ =>
					{
						lock (s.World)
							if (land.Declarer != null && land.DeclareEnd == end)
								War(s.World, land);
					});
				}
				u.Gold -= req.gold;
				land.Declarer = u;
				land.DeclareMan = p;
				land.DeclaredAt = DateTime.Now;
				land.DeclareGold = req.gold;
				SyncUnion(u);
				ack.error = string.Empty;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_UnionDeclareWarAck, ack);
		}

		/// <summary>
		/// Messages to the player's own GameUnion.
		/// </summary>
		public static bool Handle(Session s, Player p, Msg msg)
		{
			Union u = p.Union;
			Member me = u.Find(p.Id);
			switch ((U)msg.Type)
			{
				case U.eMT_c2s_GetMemberList:
				{
					GameUnion.Msg_s2c_GetMemberListAck ack = new GameUnion.Msg_s2c_GetMemberListAck();
					ack.members = u.Members.ConvertAll(MemberInfo).ToArray();
					s.Send(u.Id, (int)U.eMT_s2c_GetMemberListAck, ack);
					return true;
				}
				case U.eMT_c2s_GetAvliableMCList:
				{
					// The others' robots that a story level may hire.
					GameUnion.Msg_s2c_GetMemberListAck ack = new GameUnion.Msg_s2c_GetMemberListAck();
					ack.members = u.Members.FindAll(m => m != me).ConvertAll(MemberInfo).ToArray();
					s.Send(u.Id, (int)U.eMT_s2c_GetAvliableMCListAck, ack);
					return true;
				}
				case U.eMT_c2s_GetAskList:
				{
					GameUnion.Msg_s2c_GetAskListAck ack = new GameUnion.Msg_s2c_GetAskListAck();
					ack.asks = u.Asks.ConvertAll(Info).ToArray();
					s.Send(u.Id, (int)U.eMT_s2c_GetAskListAck, ack);
					return true;
				}
				case U.eMT_c2s_SetNotice:
				{
					GameUnion.Msg_c2s_SetNotice req = msg.BodyToObject<GameUnion.Msg_c2s_SetNotice>();
					GameUnion.Msg_s2c_SyncNotice ack = new GameUnion.Msg_s2c_SyncNotice();
					ack.error = me.Rank < Colonel ? "error_union_no_rank" : string.Empty;
					if (ack.error.Length == 0)
					{
						u.Notice = req.notice ?? string.Empty;
						SyncUnion(u);
					}
					s.Send(u.Id, (int)U.eMT_s2c_SetNoticeAck, ack);
					return true;
				}
				case U.eMT_c2s_SetAskInfo:
				{
					GameUnion.Msg_c2s_SetAskInfo req = msg.BodyToObject<GameUnion.Msg_c2s_SetAskInfo>();
					GameUnion.Msg_s2c_SetAskInfoAck ack = new GameUnion.Msg_s2c_SetAskInfoAck();
					ack.error = me.Rank < Colonel ? "error_union_no_rank" : string.Empty;
					if (ack.error.Length == 0)
					{
						u.Icon = req.icon ?? u.Icon;
						u.Declaration = req.declaration ?? string.Empty;
						u.Condition = Math.Max(0, req.condition);
						u.MinLevel = req.minLevel;
						SyncUnion(u);
					}
					s.Send(u.Id, (int)U.eMT_s2c_SetAskInfoAck, ack);
					return true;
				}
				case U.eMT_c2s_LevelUp:
					ChangeRank(s, u, me, msg.BodyToObject<GameUnion.Msg_c2s_LevelUp>().targetId, 1);
					return true;
				case U.eMT_c2s_LevelDown:
					ChangeRank(s, u, me, msg.BodyToObject<GameUnion.Msg_c2s_LevelDown>().targetId, -1);
					return true;
				case U.eMT_c2s_AcceptPlayer:
					Accept(s, u, me, msg.BodyToObject<GameUnion.Msg_c2s_AcceptPlayer>());
					return true;
				case U.eMT_c2s_LeaveUnion:
				{
					// The commander dissolves the union instead.
					GameUnion.Msg_s2c_LeaveUnionAck ack = new GameUnion.Msg_s2c_LeaveUnionAck();
					ack.error = me.Rank == Commander ? "error_union_commander_leave" : string.Empty;
					if (ack.error.Length == 0)
						RemoveMember(s.World, u, me, false);
					s.Send(u.Id, (int)U.eMT_s2c_LeaveUnionAck, ack);
					return true;
				}
				case U.eMT_c2s_ChangeGold:
					ChangeGold(s, p, u, me, msg.BodyToObject<GameUnion.Msg_c2s_ChangeGold>());
					return true;
				case U.eMT_c2s_SendMercenary:
				{
					Card c = p.FindCard(msg.BodyToObject<GameUnion.Msg_c2s_SendMercenary>().cardId);
					int slot = Array.IndexOf(me.Mercenaries, null);
					GameUnion.Msg_s2c_SendMercenaryAck ack = new GameUnion.Msg_s2c_SendMercenaryAck();
					if (c == null)
						ack.error = "error_card_not_exist";
					else if (Array.Exists(me.Mercenaries, m => m != null && m.Card == c))
						ack.error = "error_union_card_posted";
					else if (slot < 0)
						ack.error = "error_union_barracks_full";
					else
					{
						Mercenary m = new Mercenary();
						m.Owner = me;
						m.Card = c;
						m.Posted = DateTime.Now;
						me.Mercenaries[slot] = m;
						ack.error = string.Empty;
						ack.mi = MemberInfo(me);
					}
					s.Send(u.Id, (int)U.eMT_s2c_SendMercenaryAck, ack);
					return true;
				}
				case U.eMT_c2s_RecvMercenary:
				{
					long cardId = msg.BodyToObject<GameUnion.Msg_c2s_RecvMercenary>().cardId;
					int slot = Array.FindIndex(me.Mercenaries, m => m != null && m.Card.Id == cardId);
					GameUnion.Msg_s2c_RecvMercenaryAck ack = new GameUnion.Msg_s2c_RecvMercenaryAck();
					if (slot < 0)
						ack.error = "error_union_mercenary_not_exist";
					else
					{
						// The robot leaves any land it holds and brings its earnings home.
						Mercenary m = me.Mercenaries[slot];
						if (m.LevelId != 0)
							Unplace(s.World.GetLand(m.LevelId), m);
						me.Mercenaries[slot] = null;
						Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, m.AttackerMoney + m.DefenserMoney);
						ack.error = string.Empty;
						ack.mi = MemberInfo(me);
					}
					s.Send(u.Id, (int)U.eMT_s2c_RecvMercenaryAck, ack);
					return true;
				}
				case U.eMT_c2s_SendMercenaryToLevel:
					SendToLevel(s, u, me, msg.BodyToObject<GameUnion.Msg_c2s_SendMercenaryToLevel>());
					return true;
				case U.eMT_c2s_CancelMercenaryFromLevel:
				{
					GameUnion.Msg_c2s_CancelMercenaryFromLevel req = msg.BodyToObject<GameUnion.Msg_c2s_CancelMercenaryFromLevel>();
					Land land = s.World.GetLand(req.level_id);
					Mercenary m = land != null && req.pos_index >= 0 && req.pos_index < Land.SLOTS ? land.Slots[req.pos_index] : null;
					GameUnion.Msg_s2c_CancelMercenaryFromLevelAck ack = new GameUnion.Msg_s2c_CancelMercenaryFromLevelAck();
					if (m == null || !u.Members.Contains(m.Owner))
						ack.error = "error_union_mercenary_not_exist";
					else if (me.Rank < Colonel && m.Owner != me)
						ack.error = "error_union_no_rank";
					else
					{
						Unplace(land, m);
						ack.error = string.Empty;
						ack.mc = MercInfo(m);
					}
					s.Send(u.Id, (int)U.eMT_s2c_CancelMercenaryFromLevelAck, ack);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Promoting or demoting needs a rank above the target's and leaves the target below one's
		/// own; a colonel or captain rank holds at most world.union_max_colonel_count /
		/// union_max_captain_count members. Demoting a soldier puts it out of the union.
		/// </summary>
		static void ChangeRank(Session s, Union u, Member me, long targetId, int step)
		{
			Member t = u.Find(targetId);
			int rank = t != null ? t.Rank + step : 0;
			string error = string.Empty;
			if (t == null)
				error = "error_union_not_member";
			else if (me.Rank <= t.Rank || rank >= me.Rank)
				error = "error_union_no_rank";
			else if (step > 0 && rank == Colonel && u.Count(GameUnion.LevelType.Colonel) >= DataSet.world.union_max_colonel_count)
				error = "error_union_rank_full";
			else if (step > 0 && rank == Captain && u.Count(GameUnion.LevelType.Captain) >= DataSet.world.union_max_captain_count)
				error = "error_union_rank_full";
			else if (rank < 0)
				RemoveMember(s.World, u, t, true);
			else
			{
				t.Rank = rank;
				SyncUnion(u);
			}
			if (step > 0)
			{
				GameUnion.Msg_s2c_LevelUpAck ack = new GameUnion.Msg_s2c_LevelUpAck();
				ack.error = error;
				s.Send(u.Id, (int)U.eMT_s2c_LevelUpAck, ack);
			}
			else
			{
				GameUnion.Msg_s2c_LevelDownAck ack = new GameUnion.Msg_s2c_LevelDownAck();
				ack.error = error;
				s.Send(u.Id, (int)U.eMT_s2c_LevelDownAck, ack);
			}
		}

		/// <summary>
		/// A captain or higher answers a request; an accepted player still free of any union becomes
		/// a soldier and its other requests are dropped.
		/// </summary>
		static void Accept(Session s, Union u, Member me, GameUnion.Msg_c2s_AcceptPlayer req)
		{
			Player a = u.Asks.Find(x => x.Id == req.playerId);
			GameUnion.Msg_s2c_AcceptPlayerAck ack = new GameUnion.Msg_s2c_AcceptPlayerAck();
			ack.error = string.Empty;
			if (me.Rank < Captain)
				ack.error = "error_union_no_rank";
			else if (a == null)
				ack.error = "error_union_not_asked";
			else if (!req.accept)
				u.Asks.Remove(a);
			else if (a.Union != null)
			{
				u.Asks.Remove(a);
				ack.error = "error_union_in";
			}
			else if (u.Members.Count >= DataSet.world.union_max_member_count)
				ack.error = "error_union_full";
			else
				AddMember(s.World, u, a, (int)GameUnion.LevelType.Soldier);
			s.Send(u.Id, (int)U.eMT_s2c_AcceptPlayerAck, ack);
		}

		/// <summary>
		/// Any member deposits its own gold; only the commander takes gold out of the bank.
		/// </summary>
		static void ChangeGold(Session s, Player p, Union u, Member me, GameUnion.Msg_c2s_ChangeGold req)
		{
			GameUnion.Msg_s2c_ChangeGoldAck ack = new GameUnion.Msg_s2c_ChangeGoldAck();
			ack.error = string.Empty;
			if (req.gold <= 0)
				ack.error = "error_union_gold_number";
			else if (req.save && p.Item(GamePlayer.ITEM_GOLD_ID) < req.gold)
				ack.error = Purse.NOT_ENOUGH;
			else if (!req.save && me.Rank != Commander)
				ack.error = "error_union_no_rank";
			else if (!req.save && u.Gold < req.gold)
				ack.error = "error_union_not_gold";
			else
			{
				int change = req.save ? req.gold : -req.gold;
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, -change);
				u.Gold += change;
				SyncUnion(u);
			}
			ack.now_gold = u.Gold;
			s.Send(u.Id, (int)U.eMT_s2c_ChangeGoldAck, ack);
		}

		/// <summary>
		/// Once the bidding is over, the holder and the bidder place barracks robots of their union on
		/// the land's free places; below colonel a member places only its own robots.
		/// </summary>
		static void SendToLevel(Session s, Union u, Member me, GameUnion.Msg_c2s_SendMercenaryToLevel req)
		{
			Land land = s.World.GetLand(req.level_id);
			Mercenary m = null;
			foreach (Member x in u.Members)
				foreach (Mercenary y in x.Mercenaries)
					if (y != null && y.Card.Id == req.card_id)
						m = y;
			GameUnion.Msg_s2c_SendMercenaryToLevelAck ack = new GameUnion.Msg_s2c_SendMercenaryToLevelAck();
			ack.error = string.Empty;
			if (land == null)
				ack.error = "error_land_not_exist";
			else if ((land.Owner != u && land.Declarer != u) || !DeclareEnded(land))
				ack.error = "error_land_not_in_war";
			else if (m == null)
				ack.error = "error_union_mercenary_not_exist";
			else if (me.Rank < Colonel && m.Owner != me)
				ack.error = "error_union_no_rank";
			else if (m.LevelId != 0)
				ack.error = "error_union_mercenary_busy";
			else if (req.pos_index < 0 || req.pos_index >= Land.SLOTS || land.Slots[req.pos_index] != null)
				ack.error = "error_land_place_taken";
			else
			{
				m.LevelId = land.LevelId;
				m.Guard = land.Owner == u;
				m.DeclareWar = land.Declarer == u;
				land.Slots[req.pos_index] = m;
				ack.mc = MercInfo(m);
			}
			s.Send(u.Id, (int)U.eMT_s2c_SendMercenaryToLevelAck, ack);
		}

		/// <summary>
		/// The bidder's placed robots fight the holder's with the arena's fight (a side without robots
		/// loses to any, the bidder wins when neither has one). The winners guard the land and earn its
		/// union_territory_gold, the bidder holds it on a win, the losers' robots leave; both unions keep the
		/// log, its replay a GameMapUnion battle.
		/// </summary>
		public static void War(World world, Land land)
		{
			Union att = land.Declarer, def = land.Owner;
			List<Mercenary> a = land.Slots.Where(m => m != null && m.DeclareWar).ToList();
			List<Mercenary> d = land.Slots.Where(m => m != null && m.Guard).ToList();
			Player holder = def != null ? def.Members.Find(m => m.Rank == Commander).Player : land.DeclareMan;
			ArenaFight fight = new ArenaFight(world, land.DeclareMan, a.ConvertAll(m => m.Card), holder, d.ConvertAll(m => m.Card));
			ArenaVideo video = new ArenaVideo();
			video.StaticMap = DataSet.GetLevel(land.LevelId).staticMap;
			video.Scene = fight.Document(CT.CLASS_TYPE_MAP_UNION).ToJSON();
			fight.PlayToEnd();
			video.Video = fight.Video();
			bool won = fight.Winner == 0;

			int[] gold = DataSet.world.union_territory_gold ?? new int[0];
			int earn = gold.Length > 0 ? gold[Math.Min(DataSet.GetLevel(land.LevelId).level, gold.Length) - 1] : 0;
			foreach (Mercenary m in won ? a : d)
			{
				if (won)
					m.AttackerMoney += earn;
				else
					m.DefenserMoney += earn;
				m.Guard = true;
				m.DeclareWar = false;
			}
			if (won)
			{
				foreach (Mercenary m in d)
					Unplace(land, m);
				land.Owner = att;
				land.OccupiedAt = DateTime.Now;
			}
			ClearDeclarer(land);
			foreach (Union u in new[] { att, def })
			{
				if (u == null)
					continue;
				ArenaLog l = new ArenaLog();
				l.Id = world.NextId();
				l.AttackerName = att.Name;
				l.AttackerIcon = att.Icon;
				l.AttackerLevel = fight.Players[0].Level;
				l.TargetName = def != null ? def.Name : DataSet.text("ui_gwzl");
				l.TargetIcon = def != null ? def.Icon : string.Empty;
				l.TargetLevel = fight.Players[1].Level;
				l.Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
				l.Victory = u == att ? won : !won;
				l.AttackerWon = won;
				l.Video = video;
				u.Logs.Add(l);
				Doc doc = new Doc();
				Arena.AddLog(doc, l);
				foreach (Member m in u.Members)
				{
					Session online = m.Player.Account.Online;
					if (online == null)
						continue;
					online.Send(m.Player.Id, (int)GamePlayer.MsgType.eMT_s2c_CreateObject, new GamePlayer.Msg_s2c_CreateObject { data = doc.ToJSON() });
					online.Send(u.Id, (int)U.eMT_s2c_AddLog, new GameUnion.Msg_s2c_AddLog { logId = l.Id });
				}
			}
		}

		static void Unplace(Land land, Mercenary m)
		{
			int i = Array.IndexOf(land.Slots, m);
			if (i >= 0)
				land.Slots[i] = null;
			m.LevelId = 0;
			m.Guard = m.DeclareWar = false;
		}

		static void ClearDeclarer(Land land)
		{
			foreach (Mercenary m in land.Slots)
				if (m != null && m.DeclareWar)
					Unplace(land, m);
			land.Declarer = null;
			land.DeclareMan = null;
			land.DeclareGold = 0;
		}

		static bool DeclareEnded(Land land)
		{
			return land.Declarer != null && DateTime.Now >= land.DeclareEnd;
		}

		/// <summary>
		/// The lowest bid: one step (world.union_territory_union_money of the land's territory level)
		/// above the standing bid.
		/// </summary>
		static int NextBid(Land land)
		{
			int[] steps = DataSet.world.union_territory_union_money ?? new int[0];
			int level = DataSet.GetLevel(land.LevelId).level;
			int step = steps.Length > 0 ? steps[Math.Min(level, steps.Length) - 1] : 1;
			return land.DeclareGold + step;
		}

		public static void AddMember(World world, Union u, Player p, int rank)
		{
			Member m = new Member();
			m.Player = p;
			m.Rank = rank;
			u.Members.Add(m);
			p.Union = u;
			foreach (Union other in world.Unions)
				other.Asks.Remove(p);
			Session online = p.Account.Online;
			if (online != null)
			{
				Doc d = new Doc();
				AddUnion(d, u);
				GamePlayer.Msg_s2c_CreateObject push = new GamePlayer.Msg_s2c_CreateObject();
				push.data = d.ToJSON();
				online.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_CreateObject, push);
			}
			SyncUnion(u);
		}

		/// <summary>
		/// Takes the member out with its robots; a member put out by another is told as if it left.
		/// </summary>
		static void RemoveMember(World world, Union u, Member m, bool tell)
		{
			foreach (Mercenary x in m.Mercenaries)
				if (x != null && x.LevelId != 0)
					Unplace(world.GetLand(x.LevelId), x);
			u.Members.Remove(m);
			m.Player.Union = null;
			Session online = m.Player.Account.Online;
			if (tell && online != null)
			{
				GameUnion.Msg_s2c_LeaveUnionAck push = new GameUnion.Msg_s2c_LeaveUnionAck();
				push.error = string.Empty;
				online.Send(u.Id, (int)U.eMT_s2c_LeaveUnionAck, push);
			}
			SyncUnion(u);
		}

		/// <summary>
		/// The GameUnion object as GameUnion.OnSerialize loads it.
		/// </summary>
		public static void AddUnion(Doc d, Union u)
		{
			d.Add(u.Id, CT.CLASS_TYPE_UNION, n => WriteUnion(u, n));
			foreach (ArenaLog l in u.Logs)
				Arena.AddLog(d, l);
		}

		static void WriteUnion(Union u, Document.SNode n)
		{
			n.put("guid", u.Guid);
			n.put("icon", u.Icon);
			n.put("name", u.Name);
			n.put("notice", u.Notice);
			n.put("condition", u.Condition);
			n.put("minLevel", u.MinLevel);
			n.put("declaration", u.Declaration);
			n.put("gold", u.Gold);
			n.put("logs", u.Logs.ConvertAll(l => l.Id).ToArray());
		}

		/// <summary>
		/// Sends the union's fields to every member online (GamePlayer SyncObject).
		/// </summary>
		static void SyncUnion(Union u)
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode n = root.putChildren("objects", 1)[0];
			n.put("__id", u.Id);
			WriteUnion(u, n);
			GamePlayer.Msg_s2c_SyncObject push = new GamePlayer.Msg_s2c_SyncObject();
			push.data = root.toJSONString();
			foreach (Member m in u.Members)
				if (m.Player.Account.Online != null)
					m.Player.Account.Online.Send(m.Player.Id, (int)GamePlayer.MsgType.eMI_s2c_SyncObject, push);
		}

		static GameWorld.UnionAskInfo AskInfo(Union u, Player p)
		{
			GameWorld.UnionAskInfo i = new GameWorld.UnionAskInfo();
			i.id = u.Id;
			i.guid = u.Guid;
			i.icon = u.Icon;
			i.name = u.Name;
			i.declaration = u.Declaration;
			i.minLevel = u.MinLevel;
			i.ask = u.Asks.Contains(p);
			return i;
		}

		static PlayerInfo Info(Player p)
		{
			PlayerInfo i = new PlayerInfo();
			i.id = p.Id;
			i.name = p.Name;
			i.icon = p.Icon;
			i.vipLevel = p.VipLevel;
			i.level = p.Level;
			i.union = p.Union != null ? p.Union.Name : string.Empty;
			return i;
		}

		static GameUnion.MemberInfo MemberInfo(Member m)
		{
			GameUnion.MemberInfo i = new GameUnion.MemberInfo();
			i.id = m.Player.Id;
			i.pi = Info(m.Player);
			i.level = m.Rank;
			i.active_value = m.Active;
			i.mercenary = Array.ConvertAll(m.Mercenaries, x => x != null ? MercInfo(x) : null);
			return i;
		}

		static GameUnion.MercenaryInfo MercInfo(Mercenary m)
		{
			GameUnion.MercenaryInfo i = new GameUnion.MercenaryInfo();
			i.attacker_money = m.AttackerMoney;
			i.defenser_money = m.DefenserMoney;
			i.level_id = m.LevelId;
			i.guard = m.Guard;
			i.declare_war = m.DeclareWar;
			i.price = Price(m);
			i.timeElpased = (float)(DateTime.Now - m.Posted).TotalSeconds;
			i.card = new CardInfo();
			i.card.id = m.Card.Id;
			i.card.baseId = m.Card.BaseId;
			i.card.star = m.Card.Star;
			i.card.level = m.Card.Level;
			return i;
		}

		/// <summary>
		/// A barracks robot's hire price: its card's gold.
		/// </summary>
		public static int Price(Mercenary m)
		{
			return DataSet.GetCard(m.Card.BaseId).gold;
		}

		/// <summary>
		/// The barracks robot of another member of the player's union with that card, as GetAvliableMCList offers them.
		/// </summary>
		public static Mercenary Hire(Player p, long cardId)
		{
			if (p == null || p.Union == null || cardId == 0)
				return null;
			foreach (Member m in p.Union.Members)
				foreach (Mercenary x in m.Mercenaries)
					if (m.Player != p && x != null && x.Card.Id == cardId)
						return x;
			return null;
		}

		static GameWorld.LvInfo LvInfo(Land land)
		{
			GameWorld.LvInfo i = new GameWorld.LvInfo();
			i.level_id = land.LevelId;
			if (land.Owner != null)
			{
				i.owner_union_id = land.Owner.Id;
				i.owner_union_name = land.Owner.Name;
				i.owner_union_icon = land.Owner.Icon;
				i.owner_occupy_time = land.OccupiedAt.ToString("yyyy-MM-dd HH:mm");
			}
			if (land.Declarer != null)
			{
				i.declared_war_union_id = land.Declarer.Id;
				i.declared_war_union_name = land.Declarer.Name;
				i.declared_war_union_icon = land.Declarer.Icon;
				i.declared_war_time = land.DeclaredAt.ToString("yyyy-MM-dd HH:mm");
				i.declare_war_delay_time = (float)Math.Max(0, (land.DeclareEnd - DateTime.Now).TotalSeconds);
			}
			i.declare_war_gold = land.DeclareGold;
			i.declare_war_gold_next = NextBid(land);
			i.declare_war_end = DeclareEnded(land);
			return i;
		}
	}
}
