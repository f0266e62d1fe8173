// The server stand-in's records for the event dungeons, defense, world boss, mirror levels, relics
// floors and star trade, the player document keys they add, and the routing of their messages.
using System;
using System.Collections.Generic;
using CT = Factory.ClassType;

namespace GameServer
{
	public class Plane
	{
		public long Id;
		public int BaseId;
		public long[] Cards = new long[5];
		public DateTime LandAt;
		public int Gold;
		public int AttackCount;
		public Player Owner;
		public List<ArenaLog> Logs = new List<ArenaLog>();

		public bool Flying
		{
			get { return LandAt > DateTime.Now; }
		}

		/// <summary>
		/// Under way with no raids left (the ship's attack_count): search skips it, FlyPanel shows it protected.
		/// </summary>
		public bool Protected
		{
			get { return Flying && AttackCount >= DataSet.GetPlane(BaseId).attack_count; }
		}
	}

	public partial class Player
	{
		/// <summary>
		/// The config row id of the mode battle entered last; the defense maps sent (a saved one keeps its id).
		/// </summary>
		public int ModeLevel;
		public readonly HashSet<long> DefenseMaps = new HashSet<long>();
		public int DefIdToday;
		public int DefPassed;
		public DateTime BossCd;
		public int BossBuff;
		public bool AutoBoss;
		public long[] BossTeam = new long[5];
		public int MirrorLeft = 1;
		public int MirrorBought;
		public int MirrorBless;
		public int MirrorLevel;
		public int WkWon;
		public DateTime WkKeyDay;
		public List<Plane> Planes = new List<Plane>();
		public int SearchCount;
		public Plane Searched;
	}

	public partial class World
	{
		public int BossHp = -1;
		public DateTime BossEnd;
		public readonly Dictionary<Player, int> BossDamage = new Dictionary<Player, int>();

		public Plane CreatePlane(Player owner)
		{
			Plane pl = new Plane();
			pl.Id = NextId();
			pl.BaseId = DataSet.GetPlane(1) != null ? 1 : 0;
			pl.Owner = owner;
			return pl;
		}
	}

	public static class ModeState
	{
		/// <summary>
		/// The player's keys these modes add to the player document.
		/// </summary>
		public static void Write(Player p, Document.SNode n)
		{
			n.put("search_plane_count", p.SearchCount);
			n.put("def_id_today", p.DefIdToday);
			n.put("autoAttackBoss", p.AutoBoss);
		}

		public static void WriteMirror(Player p, Document.SNode n)
		{
			n.put("battle_left_count", p.MirrorLeft);
			n.put("buy_ticket_count", p.MirrorBought);
			n.put("current_bless_player_count", p.MirrorBless > 0 ? 1 : 0);
			n.put("bless_level", p.MirrorBless);
		}

		public static long[] PlaneIds(Player p)
		{
			return p.Planes.ConvertAll(x => x.Id).ToArray();
		}

		public static void AddPlanes(Doc d, Player p)
		{
			foreach (Plane pl in p.Planes)
			{
				d.Add(pl.Id, CT.CLASS_TYPE_PLANE, n => WritePlane(pl, n));
				foreach (ArenaLog l in pl.Logs)
					Arena.AddLog(d, l);
			}
		}

		public static void WritePlane(Plane pl, Document.SNode n)
		{
			n.put("baseId", pl.BaseId);
			n.put("cards", pl.Cards);
			n.put("flyTime", pl.Flying ? (int)(pl.LandAt - DateTime.Now).TotalSeconds : 0);
			n.put("gold", pl.Gold);
			n.put("diamond", 0);
			n.put("searchCount", 0);
			n.put("state", (int)(pl.Protected ? GamePlane.State.Protected : pl.Flying ? GamePlane.State.Flying : GamePlane.State.Landed));
			n.put("owner", pl.Owner.Id);
			n.put("logs", pl.Logs.ConvertAll(l => l.Id).ToArray());
			n.put("attack_count", pl.AttackCount);
		}

		/// <summary>
		/// The main menu's check: the world boss button, and the relic keys filled up to the
		/// commander level's maxYs once a day.
		/// </summary>
		public static void NewInfo(Session s, Player p, GamePlayer.Msg_s2c_CheckNewInfoAck ack)
		{
			BossHandler.NewInfo(s.World, p, ack);
			config_commander c = p.Level <= DataSet.commander.Count ? DataSet.commander[p.Level - 1] : null;
			if (p.WkKeyDay != DateTime.Today && c != null)
			{
				p.WkKeyDay = DateTime.Today;
				Purse.Give(s, p, GamePlayer.ITEM_ID_YS, Math.Max(0, c.maxYs - p.Item(GamePlayer.ITEM_ID_YS)));
			}
		}

		public static bool World(Session s, Msg msg)
		{
			Player p = s.Player;
			if (p == null)
				return false;
			switch ((GameWorld.MsgType)msg.Type)
			{
				case GameWorld.MsgType.eMT_c2s_EnterDefense:
					DefenseHandler.Enter(s, p, msg.BodyToObject<GameWorld.Msg_c2s_EnterDefense>());
					return true;
				case GameWorld.MsgType.eMT_c2s_GetBossInfo:
				case GameWorld.MsgType.eMT_c2s_AttackBoss:
				case GameWorld.MsgType.eMT_c2s_AddBuff:
				case GameWorld.MsgType.eMT_c2s_ResetCD:
				case GameWorld.MsgType.eMT_c2s_autoAttackBoss:
					BossHandler.Handle(s, p, msg);
					return true;
				case GameWorld.MsgType.eMT_c2s_WK_Battle:
				case GameWorld.MsgType.eMT_c2s_GetWKReward:
					WkHandler.Handle(s, p, msg);
					return true;
				case GameWorld.MsgType.eMT_c2s_SearchPlane:
				case GameWorld.MsgType.eMT_c2s_AttackPlane:
					PlaneHandler.HandleWorld(s, p, msg);
					return true;
			}
			return false;
		}

		public static bool Player(Session s, Player p, Msg msg)
		{
			switch ((GamePlayer.MsgType)msg.Type)
			{
				case GamePlayer.MsgType.eMT_c2s_CheckActivityLevel:
				case GamePlayer.MsgType.eMT_c2s_BuyActivityTicket:
				case GamePlayer.MsgType.eMT_c2s_EnterActivityLevel:
				case GamePlayer.MsgType.eMT_c2s_PassActivityLevel:
					ActivityHandler.Handle(s, p, msg);
					return true;
				case GamePlayer.MsgType.eMT_c2s_GetDefReward:
					DefenseHandler.Reward(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_DefGetReward>());
					return true;
				case GamePlayer.MsgType.eMT_c2s_PassMirrorLevel:
					MirrorHandler.Pass(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_PassMirrorLevel>());
					return true;
				case GamePlayer.MsgType.eMT_c2s_BuyYaoShiWk:
				case GamePlayer.MsgType.eMT_c2s_ResetWK:
				case GamePlayer.MsgType.eMT_c2s_SweepWK:
					WkHandler.HandlePlayer(s, p, msg);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Messages to the player's mirror system, a plane of the player's, or the defense map.
		/// </summary>
		public static bool Object(Session s, Player p, Msg msg)
		{
			if (p == null)
				return false;
			if (msg.ID == p.MirrorSystemId)
				MirrorHandler.Handle(s, p, msg);
			else if (p.Planes.Exists(x => x.Id == msg.ID))
				PlaneHandler.Handle(s, p, p.Planes.Find(x => x.Id == msg.ID), msg);
			else if (p.DefenseMaps.Contains(msg.ID) && msg.Type == (int)GameMapDefense.MsgType.eMT_c2s_BattleResult)
				DefenseHandler.Result(s, p, msg.BodyToObject<GameMapDefense.Msg_c2s_BattleResult>());
			else
				return false;
			return true;
		}
	}
}
