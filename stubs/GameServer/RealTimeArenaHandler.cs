// The server stand-in's real-time arena: GameArenaMember Start 0→1 queues the player; two queued clients are
// matched, or after WAIT_SECONDS a lone one meets another player's arena team that the server plays (NotifyReady 2);
// Ready 4→5 gives the GameMapArena2 scene once the humans are ready; Leave 6→7 (the other side is told by
// NotifyRestart 3 and searches again). The battle map takes the clients' moves (1-6) and answers every step as
// Action 0 to both sides, AutoBattle 6→7 lets the server play a side; the sides take turns until one is beaten.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AM = GameArenaMember.MsgType;
using M2 = GameMapArena2.MsgType;

namespace GameServer
{
	public partial class World
	{
		public readonly List<Player> ArenaQueue = new List<Player>();
		public readonly List<RealTimeMatch> ArenaMatches = new List<RealTimeMatch>();
	}

	public class RealTimeMatch
	{
		public readonly Player[] Players = new Player[2];
		public readonly bool[] Human = new bool[2];
		public readonly bool[] Ready = new bool[2];
		public readonly bool[] Auto = new bool[2];
		public ArenaFight Fight;

		public int Side(Player p)
		{
			return Players[0] == p ? 0 : Players[1] == p ? 1 : -1;
		}
	}

	public static class RealTimeArena
	{
		public const int WAIT_SECONDS = 3;

		public static bool HandleMember(Session s, Player p, Msg msg)
		{
			World w = s.World;
			RealTimeMatch m = w.ArenaMatches.Find(x => x.Side(p) >= 0);
			switch ((AM)msg.Type)
			{
				case AM.eMT_c2s_Start:
				{
					GameArenaMember.Msg_s2c_StartAck ack = new GameArenaMember.Msg_s2c_StartAck();
					if (m != null || w.ArenaQueue.Contains(p))
						ack.error = "error_arena_in_match";
					else if (Arena.Team(p).Count == 0)
						ack.error = "error_group_empty";
					else
					{
						w.ArenaQueue.Add(p);
						ack.av_wait_time = WAIT_SECONDS;
					}
					s.Send(p.ArenaMemberId, (int)AM.eMT_s2c_StartAck, ack);
					if (string.IsNullOrEmpty(ack.error))
						Search(w, p);
					return true;
				}
				case AM.eMT_c2s_Ready:
				{
					if (m == null || m.Fight != null)
					{
						GameArenaMember.Msg_s2c_ReadyAck ack = new GameArenaMember.Msg_s2c_ReadyAck();
						ack.error = "error_arena_not_matched";
						s.Send(p.ArenaMemberId, (int)AM.eMT_s2c_ReadyAck, ack);
						return true;
					}
					m.Ready[m.Side(p)] = true;
					if (m.Ready[0] && m.Ready[1])
						Begin(w, m);
					return true;
				}
				case AM.eMT_c2s_Leave:
				{
					w.ArenaQueue.Remove(p);
					if (m != null)
						Quit(w, m, p);
					s.Send(p.ArenaMemberId, (int)AM.eMT_s2c_LeaveAck, new GameArenaMember.Msg_s2c_LeaveAck());
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Another queued client is matched at once; otherwise the player waits for one, and after
		/// WAIT_SECONDS meets the best-placed other player not in a match, played by the server.
		/// </summary>
		static void Search(World w, Player p)
		{
			Player other = w.ArenaQueue.Find(o => o != p && Social.Online(o) != null);
			if (other != null)
			{
				Match(w, other, true, p);
				return;
			}
			Task.Delay(WAIT_SECONDS * 1000).ContinueWith(_ =>
			{
				lock (w)
				{
					if (!w.ArenaQueue.Contains(p) || Social.Online(p) == null)
						return;
					Player ai = Arena.Opponents(w, p).Find(o => !w.ArenaQueue.Contains(o) && w.ArenaMatches.All(x => x.Side(o) < 0) && Arena.Team(o).Count > 0);
					if (ai != null)
						Match(w, p, false, ai);
				}
			});
		}

		static void Match(World w, Player a, bool humanB, Player b)
		{
			w.ArenaQueue.Remove(a);
			w.ArenaQueue.Remove(b);
			RealTimeMatch m = new RealTimeMatch();
			m.Players[0] = a;
			m.Players[1] = b;
			m.Human[0] = true;
			m.Human[1] = humanB;
			m.Ready[1] = m.Auto[1] = !humanB;
			w.ArenaMatches.Add(m);
			for (int i = 0; i < 2; i++)
			{
				Session s = m.Human[i] ? Social.Online(m.Players[i]) : null;
				if (s == null)
					continue;
				GameArenaMember.Msg_s2c_NotifyReady n = new GameArenaMember.Msg_s2c_NotifyReady();
				n.target = Arena.Info(m.Players[1 - i]);
				s.Send(m.Players[i].ArenaMemberId, (int)AM.eMT_s2c_NotifyReady, n);
			}
		}

		static void Begin(World w, RealTimeMatch m)
		{
			m.Fight = new ArenaFight(w, m.Players[0], Arena.Team(m.Players[0]), m.Players[1], Arena.Team(m.Players[1]));
			string scene = m.Fight.Document(Factory.ClassType.CLASS_TYPE_ARENA_MAP_2).ToJSON();
			for (int i = 0; i < 2; i++)
			{
				Session s = m.Human[i] ? Social.Online(m.Players[i]) : null;
				if (s == null)
					continue;
				GameArenaMember.Msg_s2c_ReadyAck ack = new GameArenaMember.Msg_s2c_ReadyAck();
				ack.scene = scene;
				s.Send(m.Players[i].ArenaMemberId, (int)AM.eMT_s2c_ReadyAck, ack);
			}
			Play(w, m);
		}

		/// <summary>
		/// Leaving before the fight sends the other client back to searching; during it, it loses the fight.
		/// </summary>
		static void Quit(World w, RealTimeMatch m, Player p)
		{
			int side = m.Side(p);
			if (m.Fight != null)
			{
				if (m.Fight.Winner < 0)
				{
					m.Fight.End(2 - side);
					Play(w, m);
				}
				return;
			}
			w.ArenaMatches.Remove(m);
			Player other = m.Players[1 - side];
			Session s = m.Human[1 - side] ? Social.Online(other) : null;
			if (s == null)
				return;
			w.ArenaQueue.Add(other);
			s.Send(other.ArenaMemberId, (int)AM.eMT_s2c_NotifyRestart, null);
			Search(w, other);
		}

		public static void Disconnected(Session s)
		{
			Player p = s.Player;
			if (p == null)
				return;
			s.World.ArenaQueue.Remove(p);
			RealTimeMatch m = s.World.ArenaMatches.Find(x => x.Side(p) >= 0);
			if (m != null)
			{
				m.Human[m.Side(p)] = false;
				m.Auto[m.Side(p)] = true;
				Quit(s.World, m, p);
			}
		}

		public static bool IsBattle(Session s, long id)
		{
			return s.World.ArenaMatches.Exists(x => x.Fight != null && x.Fight.MapId == id);
		}

		/// <summary>
		/// A step of the side whose turn it is, by one of its living battlers that has not acted yet.
		/// </summary>
		public static bool HandleMap(Session s, Msg msg)
		{
			World w = s.World;
			RealTimeMatch m = w.ArenaMatches.Find(x => x.Fight != null && x.Fight.MapId == msg.ID);
			Player p = s.Player;
			int side = m.Side(p);
			ArenaFight f = m.Fight;
			if (side < 0 || f.Winner >= 0)
				return true;
			switch ((M2)msg.Type)
			{
				case M2.eMT_c2s_ExitMap:
					Quit(w, m, p);
					return true;
				case M2.eMT_c2s_AutoBattle:
				{
					m.Auto[side] = msg.BodyToObject<GameMapArena2.Msg_c2s_AutoBattle>().auto_battle;
					s.Send(f.MapId, (int)M2.eMT_s2c_AutoBattleAck, new GameMapArena2.Msg_s2c_AutoBattleAck());
					Play(w, m);
					return true;
				}
				case M2.eMT_c2s_Move:
				{
					GameMapArena2.Msg_c2s_Move req = msg.BodyToObject<GameMapArena2.Msg_c2s_Move>();
					Fighter b = Own(f, side, req.battler);
					if (b != null && !b.Moved && req.path != null && req.path.Length <= b.Card.movement())
						f.Move(b, req.path);
					break;
				}
				case M2.eMT_c2s_Skill:
				{
					GameMapArena2.Msg_c2s_Attack req = msg.BodyToObject<GameMapArena2.Msg_c2s_Attack>();
					Fighter b = Own(f, side, req.battler);
					int i = b != null ? Array.IndexOf(b.SkillIds, req.skillId) : -1;
					if (i >= 0 && b.Skills[i].learn() && b.Skills[i].costSp() + b.Sp >= 0 && b.Skills[i].costRage() + b.Rage >= 0
						&& b.Skills[i].is_in_distance(battle.BattleAStar.Distance(b.X, b.Y, req.targetx, req.targety)))
					{
						f.Attack(b, req.targetx, req.targety, b.Skills[i]);
						// An attack that ends the action is followed by the battler's Wait, as the Wait button: the client's countdown restarts on it.
						if (b.Acted && f.Winner < 0)
							f.Wait(b);
					}
					break;
				}
				case M2.eMT_c2s_ActionEnd:
				{
					Fighter b = Own(f, side, msg.BodyToObject<GameMapArena2.Msg_c2s_Wait>().battler);
					if (b != null)
						f.Wait(b);
					break;
				}
				case M2.eMT_c2s_Back:
				{
					Fighter b = Own(f, side, msg.BodyToObject<GameMapArena2.Msg_c2s_Back>().battler);
					if (b != null && b.Moved)
						f.Back(b);
					break;
				}
				default:
					return false;
			}
			Play(w, m);
			return true;
		}

		static Fighter Own(ArenaFight f, int side, long id)
		{
			Fighter b = f.Find(id);
			return b != null && b.Group == side + 1 && f.PlayCamp == side + 1 && b.Hp > 0 && !b.Acted ? b : null;
		}

		/// <summary>
		/// Ends a side's turn when all its battlers have acted, plays the sides the server plays, and sends the
		/// new steps to both clients; at the end the winner's win is counted and the match closed. A human side
		/// that lets arena2_action_time pass without a battler ending its action loses the rest of its turn: its idle battlers wait.
		/// </summary>
		static void Play(World w, RealTimeMatch m)
		{
			ArenaFight f = m.Fight;
			while (f.Winner < 0)
			{
				List<Fighter> left = f.Fighters.FindAll(x => x.Group == f.PlayCamp && x.Hp > 0 && !x.Acted);
				if (left.Count > 0 && !m.Auto[f.PlayCamp - 1])
				{
					int tuns = f.Tuns, camp = f.PlayCamp, count = left.Count;
					Task.Delay(TimeSpan.FromSeconds(DataSet.world.arena2_action_time)).ContinueWith(_ =>
					{
						lock (w)
						{
							if (f.Winner >= 0 || f.Tuns != tuns || f.PlayCamp != camp || f.Fighters.Count(x => x.Group == camp && x.Hp > 0 && !x.Acted) != count)
								return;
							// The idle battlers wait, as the client's Wait button would have them: its countdown restarts on a Wait.
							foreach (Fighter b in f.Fighters.FindAll(x => x.Group == camp && x.Hp > 0 && !x.Acted))
								f.Wait(b);
							Play(w, m);
						}
					});
					break;
				}
				foreach (Fighter b in left)
					if (f.Winner < 0)
						f.AutoAct(b);
				if (f.Winner < 0)
					f.EndTurn();
			}
			foreach (battle.Action a in f.Actions)
			{
				GameMapArena2.Msg_s2c_Action msg = new GameMapArena2.Msg_s2c_Action();
				msg.data = ArenaFight.Write(a);
				for (int i = 0; i < 2; i++)
				{
					Session s = m.Human[i] ? Social.Online(m.Players[i]) : null;
					if (s != null)
						s.Send(f.MapId, (int)M2.eMT_s2c_Action, msg);
				}
			}
			f.Actions.Clear();
			if (f.Winner < 0)
				return;
			Player winner = m.Players[f.Winner];
			winner.ArenaWinCount++;
			w.ArenaMatches.Remove(m);
			for (int i = 0; i < 2; i++)
			{
				Session s = m.Human[i] ? Social.Online(m.Players[i]) : null;
				if (s != null)
					Arena.SyncMember(s, m.Players[i]);
			}
		}
	}
}
