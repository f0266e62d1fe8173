// The server stand-in's arena (GameWorld 38-51, 59, 95, 129; GameArenaMember 11): every player has a rank (a new
// one the next), the other players are the opponents; a fight (ArenaFight) costs one of today's
// world.arena_max_battle_count fights and starts a cooldown, a win over a better rank swaps the ranks; both sides
// keep a log of it (GameArenaLog, at most GameArenaMember.MAX_LOG_COUNT) whose replay can be played and shared.
using System;
using System.Collections.Generic;
using System.Linq;
using cs;
using W = GameWorld.MsgType;
using CT = Factory.ClassType;

namespace GameServer
{
	public partial class Player
	{
		public long[] ArenaCards = new long[5];
		public int ArenaWinCount;
		public int ArenaBattleCount;
		public int ArenaBuyCount;
		public DateTime ArenaDay;
		public DateTime ArenaCDEnd;
		public List<ArenaLog> ArenaLogs = new List<ArenaLog>();
	}

	public class ArenaVideo
	{
		public string StaticMap;
		public string Scene;
		public string Video;
	}

	/// <summary>
	/// One side's record of a fight: victory and rankShift are the owner's.
	/// </summary>
	public class ArenaLog
	{
		public long Id;
		public string AttackerName, AttackerIcon, TargetName, TargetIcon, Date;
		public int AttackerLevel, TargetLevel, RankShift;
		public bool Victory, Check, AttackerWon;
		public ArenaVideo Video;
	}

	public static class Arena
	{
		/// <summary>
		/// Seconds of cooldown after an arena fight (the config data has no value for it).
		/// </summary>
		public const int CD_SECONDS = 300;
		public const int RANK_LIST_COUNT = 20;
		public const int OPPONENT_COUNT = 3;

		public static bool Handle(Session s, Msg msg)
		{
			Player p = s.Player;
			if (p == null)
				return false;
			NewDay(p);
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_GetArenaInfo:
				{
					GameWorld.Msg_s2c_GetArenaAck ack = new GameWorld.Msg_s2c_GetArenaAck();
					ack.arenaMember = Info(p);
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetArenaInfoAck, ack);
					return true;
				}
				case W.eMT_c2s_ArenaGetOpponent:
				{
					GameWorld.Msg_s2c_GetOpponentAck ack = new GameWorld.Msg_s2c_GetOpponentAck();
					ack.opponents = Opponents(s.World, p).ConvertAll(Info).ToArray();
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ArenaGetOpponentAck, ack);
					return true;
				}
				case W.eMT_c2s_ArenaGetRank:
				{
					GameWorld.Msg_s2c_GetRank ack = new GameWorld.Msg_s2c_GetRank();
					ack.data = s.World.Players.OrderBy(o => o.ArenaRank).Take(RANK_LIST_COUNT).Select(Info).ToArray();
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ArenaGetRankAck, ack);
					return true;
				}
				case W.eMT_c2s_ArenaCheckLog:
				{
					GameWorld.Msg_s2c_GetLog ack = new GameWorld.Msg_s2c_GetLog();
					Doc d = new Doc();
					foreach (ArenaLog l in p.ArenaLogs)
						AddLog(d, l);
					ack.data = d.ToJSON();
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ArenaCheckLogAck, ack);
					return true;
				}
				case W.eMT_c2s_ArenaBattle:
					Battle(s, p, msg.BodyToObject<GameWorld.Msg_c2s_Battle>());
					return true;
				case W.eMT_c2s_ChangeBattleGroup:
				{
					GameWorld.Msg_c2s_ChangeBattleGroup req = msg.BodyToObject<GameWorld.Msg_c2s_ChangeBattleGroup>();
					GameWorld.Msg_s2c_ChangeBattleGroupAck ack = new GameWorld.Msg_s2c_ChangeBattleGroupAck();
					List<long> ids = (req.group ?? new long[0]).Where(id => p.FindCard(id) != null).Distinct().Take(5).ToList();
					if (ids.Count > 0)
					{
						for (int i = 0; i < p.ArenaCards.Length; i++)
							p.ArenaCards[i] = i < ids.Count ? ids[i] : 0;
						ack.result = 1;
						SyncMember(s, p);
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ChangeBattleGroupAck, ack);
					return true;
				}
				case W.eMT_c2s_ResetJJC_CD:
				{
					GameWorld.Msg_s2c_ResetCDAck ack = new GameWorld.Msg_s2c_ResetCDAck();
					if (Purse.Left(p.ArenaCDEnd) <= 0)
						ack.error = "error_arena_no_cd";
					else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.arena_reset_cd_diamond))
						ack.error = "error_not_diamond";
					else
					{
						p.ArenaCDEnd = DateTime.MinValue;
						SyncMember(s, p);
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ResetJJC_CDAck, ack);
					return true;
				}
				case W.eMT_c2s_BuyAreanFightNum:
				{
					GameWorld.Msg_s2c_BuyAreanFightNumAck ack = new GameWorld.Msg_s2c_BuyAreanFightNumAck();
					int[] cost = DataSet.world.arean_buy_num_cost_diamond ?? new int[0];
					config_vip vip = DataSet.GetVip(p.VipLevel);
					if (p.ArenaBattleCount < DataSet.world.arena_max_battle_count)
						ack.error = "error_arena_count_left";
					else if (vip == null || p.ArenaBuyCount >= vip.aren_buy_num || cost.Length == 0)
						ack.error = "error_arena_buy_limit";
					else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, cost[Math.Min(p.ArenaBuyCount, cost.Length - 1)]))
						ack.error = "error_not_diamond";
					else
					{
						p.ArenaBuyCount++;
						p.ArenaBattleCount--;
						SyncPlayer(s, p);
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_BuyAreanFightNumAck, ack);
					return true;
				}
				case W.eMT_c2s_PlayVideo:
					PlayVideo(s, p, msg.BodyToObject<GameWorld.Msg_c2s_PlayVideo>().vedioId);
					return true;
				case W.eMT_c2s_ShareVideo:
					Share(s, p, msg.BodyToObject<GameWorld.Msg_c2s_ShareVideo>());
					return true;
			}
			return false;
		}

		/// <summary>
		/// GameArenaMember's own messages: marking the logs read, and the real-time arena's.
		/// </summary>
		public static bool HandleMember(Session s, Player p, Msg msg)
		{
			if ((GameArenaMember.MsgType)msg.Type != GameArenaMember.MsgType.eMT_c2s_ClearArenaVideoCheckState)
				return RealTimeArena.HandleMember(s, p, msg);
			foreach (ArenaLog l in p.ArenaLogs)
				l.Check = true;
			SyncMember(s, p);
			return true;
		}

		/// <summary>
		/// Today's fights and bought fights start again on a new day.
		/// </summary>
		public static void NewDay(Player p)
		{
			if (p.ArenaDay == DateTime.Today)
				return;
			p.ArenaDay = DateTime.Today;
			p.ArenaBattleCount = 0;
			p.ArenaBuyCount = 0;
		}

		/// <summary>
		/// The arena team: the cards set for the arena, or else the first five of the player's group.
		/// </summary>
		public static List<Card> Team(Player p)
		{
			List<Card> cards = p.ArenaCards.Select(p.FindCard).Where(c => c != null).ToList();
			if (cards.Count == 0)
				cards = p.Group.Select(p.FindCard).Where(c => c != null).Distinct().Take(5).ToList();
			return cards;
		}

		/// <summary>
		/// Up to three players ranked just above the player, or just below when too few are above.
		/// </summary>
		public static List<Player> Opponents(World world, Player p)
		{
			List<Player> above = world.Players.Where(o => o != p && o.ArenaRank < p.ArenaRank).OrderByDescending(o => o.ArenaRank).ToList();
			List<Player> below = world.Players.Where(o => o != p && o.ArenaRank > p.ArenaRank).OrderBy(o => o.ArenaRank).ToList();
			return above.Concat(below).Take(OPPONENT_COUNT).ToList();
		}

		public static ArenaMemberInfo Info(Player o)
		{
			NewDay(o);
			ArenaMemberInfo m = new ArenaMemberInfo();
			m.id = o.ArenaMemberId;
			m.name = o.Name;
			m.level = o.Level;
			m.icon = o.Icon;
			m.rank = o.ArenaRank;
			m.winCount = o.ArenaWinCount;
			m.battleCD = (float)Purse.Left(o.ArenaCDEnd);
			m.battleCountToday = o.ArenaBattleCount;
			m.cards = new CardInfo[5];
			List<Card> team = Team(o);
			for (int i = 0; i < team.Count && i < 5; i++)
			{
				CardInfo ci = new CardInfo();
				ci.id = team[i].Id;
				ci.baseId = team[i].BaseId;
				ci.star = team[i].Star;
				ci.level = team[i].Level;
				ci.fc = LoadCard(team[i]).fc();
				m.cards[i] = ci;
			}
			return m;
		}

		/// <summary>
		/// The card as the client's GameCard works it out, loaded from its document without entering the
		/// game's object registry (the client may share this process).
		/// </summary>
		public static GameCard LoadCard(Card c)
		{
			Doc d = new Doc();
			PlayerDocument.AddCard(d, c, 0);
			return (GameCard)new LocalSerialize(d.ToJSON()).Objects[0];
		}

		class LocalSerialize : Serialize
		{
			readonly Dictionary<long, IObject> objects = new Dictionary<long, IObject>();

			public LocalSerialize(string json)
			{
				JSDocument.JSNode root = new JSDocument.JSNode("root", json);
				Document.SNode[] ts = root.getChildren("classTypes");
				Document.SNode[] ns = root.getChildren("objects");
				for (int i = 0; i < ts.Length; i++)
				{
					IObject o = Factory.Create(ts[i].get("__type", 0));
					objects[ts[i].get("__id", 0L)] = o;
					Objects.Add(o);
				}
				for (int i = 0; i < ns.Length; i++)
					Objects[i].OnSerialize(true, this, ns[i]);
			}

			public override long SaveLinkID(IObject go)
			{
				return go != null ? go.GetID() : 0;
			}

			public override IObject ResolveLinkID(long linkId)
			{
				IObject o;
				objects.TryGetValue(linkId, out o);
				return o;
			}
		}

		/// <summary>
		/// The fight against the chosen opponent's arena team. Refused without fights left today, during
		/// the cooldown, or with an empty team.
		/// </summary>
		static void Battle(Session s, Player p, GameWorld.Msg_c2s_Battle req)
		{
			GameWorld.Msg_s2c_BattleAck ack = new GameWorld.Msg_s2c_BattleAck();
			ack.reward_itemId = new int[0];
			ack.reward_itemNum = new int[0];
			Player target = s.World.Players.Find(o => o.ArenaMemberId == req.op);
			List<Card> cards = Team(p);
			if (target == null || target == p)
				ack.result = "error_arena_no_opponent";
			else if (p.ArenaBattleCount >= DataSet.world.arena_max_battle_count)
				ack.result = "error_arena_no_count";
			else if (Purse.Left(p.ArenaCDEnd) > 0)
				ack.result = "error_arena_cd";
			else if (cards.Count == 0 || Team(target).Count == 0)
				ack.result = "error_group_empty";
			else
			{
				ArenaFight fight = new ArenaFight(s.World, p, cards, target, Team(target));
				ArenaVideo video = new ArenaVideo();
				video.StaticMap = DataSet.world.arena_static_map;
				video.Scene = fight.Document(CT.CLASS_TYPE_ARENA_MAP).ToJSON();
				fight.PlayToEnd();
				video.Video = fight.Video();
				p.ArenaBattleCount++;
				p.ArenaCDEnd = DateTime.Now.AddSeconds(CD_SECONDS);
				Result(s.World, p, target, fight.Winner == 0, video);
				ack.result = string.Empty;
				ack.scene = video.Scene;
				ack.video = video.Video;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_ArenaBattleAck, ack);
		}

		/// <summary>
		/// A win over a better rank swaps the two ranks; both sides get their log, pushed to them when online.
		/// </summary>
		public static void Result(World world, Player attacker, Player target, bool win, ArenaVideo video)
		{
			int oldRank = attacker.ArenaRank;
			if (win)
			{
				attacker.ArenaWinCount++;
				if (target.ArenaRank < attacker.ArenaRank)
				{
					attacker.ArenaRank = target.ArenaRank;
					target.ArenaRank = oldRank;
				}
			}
			else
				target.ArenaWinCount++;
			int shift = attacker.ArenaRank - oldRank;
			NewLog(world, attacker, attacker, target, win, shift, video);
			NewLog(world, target, attacker, target, !win, -shift, video);
		}

		/// <summary>
		/// The owner's record of a fight (an arena fight, a star-trade raid).
		/// </summary>
		public static ArenaLog Log(World world, Player owner, Player attacker, Player target, bool victory, int shift, ArenaVideo video)
		{
			ArenaLog l = new ArenaLog();
			l.Id = world.NextId();
			l.AttackerName = attacker.Name;
			l.AttackerIcon = attacker.Icon;
			l.AttackerLevel = attacker.Level;
			l.TargetName = target.Name;
			l.TargetIcon = target.Icon;
			l.TargetLevel = target.Level;
			l.Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
			l.Victory = victory;
			l.AttackerWon = owner == attacker ? victory : !victory;
			l.RankShift = shift;
			l.Video = video;
			return l;
		}

		static void NewLog(World world, Player owner, Player attacker, Player target, bool victory, int shift, ArenaVideo video)
		{
			ArenaLog l = Log(world, owner, attacker, target, victory, shift, video);
			owner.ArenaLogs.Add(l);
			if (owner.ArenaLogs.Count > GameArenaMember.MAX_LOG_COUNT)
				owner.ArenaLogs.RemoveAt(0);

			Session s = Social.Online(owner);
			if (s == null)
				return;
			Doc d = new Doc();
			AddLog(d, l);
			GamePlayer.Msg_s2c_CreateObject create = new GamePlayer.Msg_s2c_CreateObject();
			create.data = d.ToJSON();
			s.Send(owner.Id, (int)GamePlayer.MsgType.eMT_s2c_CreateObject, create);
			GameArenaMember.Msg_s2c_AddLog add = new GameArenaMember.Msg_s2c_AddLog();
			add.logId = l.Id;
			s.Send(owner.ArenaMemberId, (int)GameArenaMember.MsgType.eMT_s2c_AddLog, add);
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_ArenaNotifyNewLog, null);
			SyncMember(s, owner);
		}

		static ArenaLog FindLog(World world, long id)
		{
			foreach (Player o in world.Players)
				foreach (ArenaLog l in Logs(o))
					if (l.Id == id)
						return l;
			return null;
		}

		/// <summary>
		/// The player's arena logs and the raid logs of the player's ships.
		/// </summary>
		static IEnumerable<ArenaLog> Logs(Player o)
		{
			return o.ArenaLogs.Concat(o.Planes.SelectMany(pl => pl.Logs));
		}

		/// <summary>
		/// Any kept log can be replayed (a shared one too): its map and actions with both sides' names.
		/// </summary>
		public static void PlayVideo(Session s, Player p, long id)
		{
			GameWorld.Msg_s2c_PlayVideoAck ack = new GameWorld.Msg_s2c_PlayVideoAck();
			ArenaLog l = FindLog(s.World, id) ?? s.World.Unions.SelectMany(u => u.Logs).FirstOrDefault(x => x.Id == id);
			if (l == null)
				ack.error = "error_video_not_exist";
			else
			{
				ack.static_map = l.Video.StaticMap;
				ack.scene = l.Video.Scene;
				ack.video = l.Video.Video;
				ack.victory = l.AttackerWon;
				ack.attackerName = l.AttackerName;
				ack.attackerIcon = l.AttackerIcon;
				ack.attackerLevel = l.AttackerLevel;
				ack.targetName = l.TargetName;
				ack.targetIcon = l.TargetIcon;
				ack.targetLevel = l.TargetLevel;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_PlayVideoAck, ack);
		}

		/// <summary>
		/// A chat line with the replay's link (link_type 0) to the world, or to the player's union.
		/// </summary>
		static void Share(Session s, Player p, GameWorld.Msg_c2s_ShareVideo req)
		{
			ArenaLog l = Logs(p).FirstOrDefault(x => x.Id == req.vedioId);
			if (l == null)
			{
				ChatHandler.MsgBox(s, "error_video_not_exist");
				return;
			}
			IEnumerable<Player> to = req.channel == (int)GameWorld.ChannelType.Union && p.Union != null
				? p.Union.Members.Select(m => m.Player) : s.World.Players;
			GameWorld.Msg_s2c_Chat line = new GameWorld.Msg_s2c_Chat();
			line.channel = req.channel == (int)GameWorld.ChannelType.Union && p.Union != null ? (int)GameWorld.ChannelType.Union : (int)GameWorld.ChannelType.World;
			line.player_id = p.Id;
			line.name = p.Name;
			line.vipLevel = p.VipLevel;
			line.content = req.text ?? string.Empty;
			line.link = l.AttackerName + " vs " + l.TargetName;
			line.videoId = l.Id;
			line.link_type = 0;
			line.arg1 = l.Id;
			line.arg3 = string.Empty;
			line.time = DateTime.Now.ToString("HH:mm");
			foreach (Session o in to.Select(Social.Online).Where(x => x != null).Distinct().ToArray())
				o.Send(World.WORLD_ID, (int)W.eMT_s2c_ChatAck, line);
		}

		/// <summary>
		/// The arena member and its logs in the player document.
		/// </summary>
		public static void AddMember(Doc d, Player p)
		{
			d.Add(p.ArenaMemberId, CT.CLASS_TYPE_ARENA_MEMBER, n => WriteMember(p, n));
			foreach (ArenaLog l in p.ArenaLogs)
				AddLog(d, l);
		}

		static void WriteMember(Player p, Document.SNode n)
		{
			NewDay(p);
			long[] team = new long[5];
			List<Card> cards = Team(p);
			for (int i = 0; i < cards.Count && i < 5; i++)
				team[i] = cards[i].Id;
			n.put("player", p.Id);
			n.put("logs", p.ArenaLogs.ConvertAll(l => l.Id).ToArray());
			n.put("cards", team);
			n.put("real_cards", team);
			n.put("battleCD", Purse.Left(p.ArenaCDEnd));
			n.put("battleCountToday", p.ArenaBattleCount);
			n.put("winCount", p.ArenaWinCount);
			n.put("rank", p.ArenaRank);
		}

		public static void WritePlayer(Player p, Document.SNode n)
		{
			n.put("buyAreanFightNum", p.ArenaBuyCount);
		}

		public static void AddLog(Doc d, ArenaLog l)
		{
			d.Add(l.Id, CT.CLASS_TYPE_ARENA_LOG, n =>
			{
				n.put("attackerName", l.AttackerName);
				n.put("attackerIcon", l.AttackerIcon ?? string.Empty);
				n.put("attackerLevel", l.AttackerLevel);
				n.put("targetName", l.TargetName);
				n.put("targetIcon", l.TargetIcon ?? string.Empty);
				n.put("targetLevel", l.TargetLevel);
				n.put("date", l.Date);
				n.put("victory", l.Victory);
				n.put("rankShift", l.RankShift);
				n.put("check", l.Check);
			});
		}

		/// <summary>
		/// The arena member (rank, fights, cooldown, logs with their read marks) as the client's SyncSerialize applies it.
		/// </summary>
		public static void SyncMember(Session s, Player p)
		{
			Doc d = new Doc();
			AddMember(d, p);
			d.Sync(s, p);
		}

		/// <summary>
		/// The player's own node too (its bought arena fights), then the member.
		/// </summary>
		static void SyncPlayer(Session s, Player p)
		{
			Doc d = new Doc();
			d.Add(p.Id, CT.CLASS_TYPE_PLAYER, n => PlayerDocument.WritePlayer(p, n));
			AddMember(d, p);
			d.Sync(s, p);
		}
	}
}
