// The arena's fights on the server stand-in: the battle map document of two players' teams (GameMapArena or
// GameMapArena2 with GameCharactor units) and the fight itself, played turn by turn with the client's damage
// rules (GameBattler.SkillEffect, ApplySkill) on the battlers' values and recorded as the client's battle actions.
using System;
using System.Collections.Generic;
using battle;
using CT = Factory.ClassType;

namespace GameServer
{
	public class Fighter
	{
		public long Id;
		public int Group;
		public int X, Y, D;
		public int Hp, Sp, Rage;
		public GameCard Card;
		public long CardId;
		public Skill[] Skills = new Skill[4];
		public long[] SkillIds = new long[4];
		public bool Moved, Acted;
		public int LastX, LastY, LastD;
	}

	public class ArenaFight
	{
		public const int MAX_TURNS = 30;
		static readonly Random random = new Random();

		public long MapId;
		public readonly Player[] Players = new Player[2];
		public readonly List<Fighter> Fighters = new List<Fighter>();
		public int PlayCamp = 1;
		public int Tuns = 1;
		/// <summary>
		/// Group id (0: the first player's, 1: the second's) of the winner, -1 while the fight goes on.
		/// </summary>
		public int Winner = -1;
		public readonly List<battle.Action> Actions = new List<battle.Action>();

		/// <summary>
		/// The two teams face each other across the map's middle: group 1 (the first player) on the left, in
		/// columns of six (a union war's land holds up to 18).
		/// </summary>
		public ArenaFight(World world, Player a, List<Card> ca, Player b, List<Card> cb)
		{
			MapId = world.NextId();
			Players[0] = a;
			Players[1] = b;
			for (int i = 0; i < ca.Count; i++)
				Fighters.Add(NewFighter(world, ca[i], 1, 3 - i / 6, 4 + 2 * (i % 6), (int)GameActor.Deriction.Right));
			for (int i = 0; i < cb.Count; i++)
				Fighters.Add(NewFighter(world, cb[i], 2, 12 + i / 6, 4 + 2 * (i % 6), (int)GameActor.Deriction.Left));
		}

		static Fighter NewFighter(World world, Card c, int group, int x, int y, int d)
		{
			Fighter f = new Fighter();
			f.Id = world.NextId();
			f.Group = group;
			f.X = f.LastX = x;
			f.Y = f.LastY = y;
			f.D = f.LastD = d;
			f.Card = Arena.LoadCard(c);
			f.CardId = c.Id;
			f.Hp = f.Card.maxhp();
			f.Sp = f.Card.maxsp();
			SkillState[] states = { c.Skill1, c.Skill2, c.Driver.Skill1, c.Driver.Skill2 };
			for (int i = 0; i < 4; i++)
			{
				f.Skills[i] = new Skill();
				f.Skills[i].InitCreate(states[i].BaseId, states[i].Level, states[i].Learn);
				f.SkillIds[i] = world.NextId();
			}
			return f;
		}

		public Fighter Find(long id)
		{
			return Fighters.Find(f => f.Id == id);
		}

		bool Alive(int group)
		{
			return Fighters.Exists(f => f.Group == group && f.Hp > 0);
		}

		/// <summary>
		/// The map document: the map (groups named after the players, so each client finds its own) and
		/// its units with their skills.
		/// </summary>
		public Doc Document(CT type)
		{
			Doc d = new Doc();
			int[] colors = DataSet.world.battle_group_colors ?? new int[0];
			int width = 16, height = 16;
			int[] pass = new int[width * height];
			for (int i = 0; i < pass.Length; i++)
				pass[i] = 1;
			List<Fighter> alive = Fighters.FindAll(f => f.Hp > 0);
			d.Add(MapId, type, n =>
			{
				Document.SNode[] gs = n.putChildren("groups", 2);
				for (int i = 0; i < 2; i++)
				{
					gs[i].put("id", i + 1);
					gs[i].put("name", Players[i].Name);
					gs[i].put("icon", Players[i].Icon ?? string.Empty);
					gs[i].put("group_id", i);
					gs[i].put("color", colors.Length > 0 ? colors[i % colors.Length] : 0);
				}
				n.put("Tuns", Tuns);
				n.put("width", width);
				n.put("height", height);
				n.put("passtable", pass);
				n.put("PlayCamp", PlayCamp);
				n.put("actors", alive.ConvertAll(f => f.Id).ToArray());
				if (type == CT.CLASS_TYPE_ARENA_MAP_2)
				{
					n.put("defender", Players[1].Id);
					n.put("waitTimer", (double)DataSet.world.arena2_action_time);
				}
			});
			foreach (Fighter f in alive)
				AddFighter(d, f);
			return d;
		}

		void AddFighter(Doc d, Fighter f)
		{
			GameCard gc = f.Card;
			Player owner = Players[f.Group - 1];
			d.Add(f.Id, CT.CLASS_TYPE_CHARACTOR, n =>
			{
				n.put("map", MapId);
				n.put("x", f.X);
				n.put("y", f.Y);
				n.put("d", f.D);
				n.put("passable", false);
				n.put("last_x", f.LastX);
				n.put("last_y", f.LastY);
				n.put("last_d", f.LastD);
				n.put("hp", f.Hp);
				n.put("sp", f.Sp);
				n.put("rage", f.Rage);
				n.put("group_id", f.Group);
				n.putChildren("states", 0);
				n.put("player", owner.Id);
				n.put("card", f.CardId);
				MapDocument.WriteCardStats(n, gc, gc.maxhp(), gc.maxsp());
				for (int i = 0; i < 4; i++)
					n.put("skill" + (i + 1), f.SkillIds[i]);
			});
			for (int i = 0; i < 4; i++)
			{
				Skill s = f.Skills[i];
				d.Add(f.SkillIds[i], CT.CLASS_TYPE_SKILL, n =>
				{
					n.put("baseId", s.id());
					n.put("level", s.level());
					n.put("learn", s.learn());
				});
			}
		}

		/// <summary>
		/// The whole fight with both sides played by the server; the actions become the video. A side
		/// without battlers loses at once, the first side when neither has one.
		/// </summary>
		public void PlayToEnd()
		{
			if (!Alive(2))
				End(1);
			else if (!Alive(1))
				End(2);
			while (Winner < 0)
			{
				foreach (Fighter f in Fighters.FindAll(x => x.Group == PlayCamp && x.Hp > 0))
					if (Winner < 0)
						AutoAct(f);
				if (Winner < 0)
					EndTurn();
			}
		}

		/// <summary>
		/// Hands the turn to the other side; after the last turn the side with more of its hp left wins.
		/// </summary>
		public void EndTurn()
		{
			int next = PlayCamp == 1 ? 2 : 1;
			if (next == 1)
				Tuns++;
			if (Tuns > MAX_TURNS)
			{
				End(HpShare(1) >= HpShare(2) ? 1 : 2);
				return;
			}
			PlayCamp = next;
			foreach (Fighter f in Fighters)
			{
				f.Moved = f.Acted = false;
				f.LastX = f.X;
				f.LastY = f.Y;
				f.LastD = f.D;
			}
			ChangeTunAction a = new ChangeTunAction();
			a.next_tun_group_id = next;
			Actions.Add(a);
		}

		float HpShare(int group)
		{
			float hp = 0, max = 0;
			foreach (Fighter f in Fighters.FindAll(x => x.Group == group))
			{
				hp += f.Hp;
				max += f.Card.maxhp();
			}
			return max > 0 ? hp / max : 0;
		}

		public void End(int winnerGroup)
		{
			Winner = winnerGroup - 1;
			BattleResultAction a = new BattleResultAction();
			a.winner = Winner;
			Actions.Add(a);
		}

		/// <summary>
		/// The battler's turn as the client's AI plays it: to the nearest enemy, then its best usable skill
		/// (skill2 before skill1, as GetUsefullSkill) when the enemy is in reach.
		/// </summary>
		public void AutoAct(Fighter f)
		{
			Fighter target = Nearest(f);
			if (target == null)
				return;
			if (Usable(f, target) == null && !f.Moved)
				Move(f, PathTowards(f, target));
			target = Nearest(f);
			Skill s = Usable(f, target);
			if (s != null)
				Attack(f, target.X, target.Y, s);
			f.Acted = true;
		}

		Fighter Nearest(Fighter f)
		{
			Fighter best = null;
			foreach (Fighter o in Fighters)
				if (o.Group != f.Group && o.Hp > 0 && (best == null || Distance(f, o) < Distance(f, best)))
					best = o;
			return best;
		}

		static int Distance(Fighter a, Fighter b)
		{
			return BattleAStar.Distance(a.X, a.Y, b.X, b.Y);
		}

		Skill Usable(Fighter f, Fighter target)
		{
			foreach (int i in new[] { 1, 0 })
			{
				Skill s = f.Skills[i];
				if (s.valid && s.learn() && s.costSp() + f.Sp >= 0 && s.costRage() + f.Rage >= 0
					&& !(s.cant_use_after_move() == 1 && f.Moved) && s.target() == (int)config_skill.TargetType.Enemy
					&& s.is_in_distance(Distance(f, target)))
					return s;
			}
			return null;
		}

		/// <summary>
		/// Up to the battler's movement in steps that bring it closer, around other battlers; as
		/// direction codes (GameBattler.GetDirPosition).
		/// </summary>
		int[] PathTowards(Fighter f, Fighter target)
		{
			List<int> path = new List<int>();
			int x = f.X, y = f.Y;
			for (int step = 0; step < f.Card.movement(); step++)
			{
				int best = -1, bestDis = BattleAStar.Distance(x, y, target.X, target.Y);
				for (int dir = 0; dir < 4; dir++)
				{
					int nx = x + (dir == 1 ? 1 : dir == 3 ? -1 : 0), ny = y + (dir == 0 ? 1 : dir == 2 ? -1 : 0);
					int dis = BattleAStar.Distance(nx, ny, target.X, target.Y);
					if (nx >= 1 && ny >= 1 && nx <= 16 && ny <= 16 && dis < bestDis && dis > 0 && !Fighters.Exists(o => o != f && o.Hp > 0 && o.X == nx && o.Y == ny))
					{
						best = dir;
						bestDis = dis;
					}
				}
				if (best < 0)
					break;
				path.Add(best);
				x += best == 1 ? 1 : best == 3 ? -1 : 0;
				y += best == 0 ? 1 : best == 2 ? -1 : 0;
			}
			return path.ToArray();
		}

		public void Move(Fighter f, int[] path)
		{
			if (path.Length == 0)
				return;
			foreach (int dir in path)
			{
				f.X += dir == 1 ? 1 : dir == 3 ? -1 : 0;
				f.Y += dir == 0 ? 1 : dir == 2 ? -1 : 0;
				f.D = dir;
			}
			f.Moved = true;
			MoveAction a = new MoveAction();
			a.user = f.Id;
			a.path = path;
			Actions.Add(a);
		}

		public void Back(Fighter f)
		{
			f.X = f.LastX;
			f.Y = f.LastY;
			f.D = f.LastD;
			f.Moved = false;
			BackAction a = new BackAction();
			a.user = f.Id;
			Actions.Add(a);
		}

		public void Wait(Fighter f)
		{
			f.Acted = true;
			WaitAction a = new WaitAction();
			a.user = f.Id;
			Actions.Add(a);
		}

		/// <summary>
		/// The skill on the battler at the cell, worked out and applied as the client applies it; the
		/// side left without battlers loses.
		/// </summary>
		public void Attack(Fighter f, int x, int y, Skill s)
		{
			Fighter target = Fighters.Find(o => o.Hp > 0 && o.X == x && o.Y == y);
			SkillResult sr = new SkillResult();
			sr.user = f.Id;
			sr.skillId = s.id();
			sr.x = x;
			sr.y = y;
			sr.damages = target != null ? new[] { Effect(f, target, s) } : new Damage[0];

			f.Rage += s.costRage() == 0 ? DataSet.world.battler_attacker_get_rage : 0;
			f.Sp += s.costSp();
			f.Rage += s.costRage();
			foreach (Damage dmg in sr.damages)
			{
				Fighter t = Find(dmg.target);
				if (dmg.flag != DamageType.Eva)
				{
					t.Hp = Math.Max(0, Math.Min(t.Card.maxhp(), t.Hp - dmg.hp));
					t.Sp -= dmg.sp;
					t.Rage -= dmg.rage;
				}
				if (t.Hp != 0)
					t.Rage += DataSet.world.battler_defencer_get_rage;
				else
					f.Rage += DataSet.world.battler_killer_get_rage;
			}
			if (s.data.dont_end_action == 0)
				f.Acted = true;
			SkillAction a = new SkillAction();
			a.user = f.Id;
			a.attack = sr;
			Actions.Add(a);
			if (!Alive(1) || !Alive(2))
				End(Alive(1) ? 1 : 2);
		}

		/// <summary>
		/// GameBattler.SkillEffect on the server's battler values (no states on the server's side).
		/// </summary>
		static Damage Effect(Fighter user, Fighter target, Skill skill)
		{
			GameCard u = user.Card, t = target.Card;
			int atkp = skill.type() == 0 ? u.patkCorrect() : (skill.type() == 1 ? u.matkCorrect() : u.catkCorrect());
			int dmgCorrect = skill.type() == 0 ? t.pdmgCorrect() : skill.type() == 1 ? t.mdmgCorrect() : t.cdmgCorrect();
			float def = skill.type() == 0 ? t.pdef() : t.mdef();
			int atk = (int)(skill.atkFactor() * (u.atk() + atkp) + skill.atkPlus() + t.maxhp() * skill.maxhpFactor());
			bool critical = random.NextDouble() * 10000.0 < u.critical();
			if (critical)
			{
				atk = (int)(atk * DataSet.world.battle_critical_damage_rate);
				if (atk > 0)
					atk += u.criticalDmgCorrect();
			}
			atk = (int)(atk * (1.0f + (0.5f - (float)random.NextDouble()) * skill.spread()));
			bool hit = skill.type() == 2 || random.NextDouble() * 10000.0 < skill.hitCorrect() + u.hit() + (u.level() - t.level()) * DataSet.world.battle_level_hit_correct - t.eva();
			if (skill.type() != 2)
			{
				float defPercent = Math.Max(Math.Min(def / 10000f, 0.9f), 0.0f);
				atk = (int)(atk * (1.0f - defPercent)) + dmgCorrect;
				if (!hit)
					atk = 0;
			}
			else
				atk += dmgCorrect;

			Damage d = new Damage();
			d.target = target.Id;
			d.hp = atk;
			d.en = skill.en_damage();
			d.rage = skill.rage_damage();
			d.sp = skill.sp_damage();
			d.flag = atk < 0 ? DamageType.Cure : !hit ? DamageType.Eva : critical ? DamageType.Critical : DamageType.Damage;
			return d;
		}

		/// <summary>
		/// The recorded actions as the client's GameMap.SerializeVideo reads them.
		/// </summary>
		public string Video()
		{
			return Write(Actions);
		}

		public static string Write(List<battle.Action> actions)
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode[] ns = root.putChildren("actions", actions.Count);
			for (int i = 0; i < actions.Count; i++)
				actions[i].OnSerialize(false, ns[i]);
			return root.toJSONString();
		}

		public static string Write(battle.Action action)
		{
			JSDocument.JSNode node = new JSDocument.JSNode("action");
			action.OnSerialize(false, node);
			return node.toJSONString();
		}
	}
}
