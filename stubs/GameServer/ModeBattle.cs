// The battle maps of the event dungeons, defense, world boss, mirror levels, relics floors and star
// trade: the map document built from the chosen cards and the mode's config rows with MapDocument's
// unit writers, and, for the modes the client only replays, the video of the fight worked out from
// the battlers' values.
using System;
using System.Collections.Generic;
using CT = Factory.ClassType;

namespace GameServer
{
	public class ModeMap
	{
		public const int PLAYER_GROUP = 1;
		public const int ENEMY_GROUP = 2;

		class Unit
		{
			public long Id;
			public int Group, X, Y, Hp, Atk, Def, Hit, Eva, Skill;
		}

		readonly World world;
		readonly Doc doc = new Doc();
		readonly List<Action> writers = new List<Action>();
		readonly List<Unit> units = new List<Unit>();
		public readonly long MapId;
		public readonly List<long> Actors = new List<long>();
		public readonly List<long> Waiting = new List<long>();
		public int Damage;
		public int BossHp = -1;
		public float AtkRate = 1f;

		public ModeMap(World world)
		{
			this.world = world;
			MapId = world.NextId();
		}

		/// <summary>
		/// The player's cards at the "x,y,dir|..." start cells.
		/// </summary>
		public void AddCards(Player p, List<Card> cards, string starts)
		{
			string[] s = MapDocument.Split(starts, '|');
			for (int i = 0; i < cards.Count; i++)
			{
				int[] pos = i < s.Length ? MapDocument.Numbers(s[i]) : new int[0];
				int x = pos.Length > 0 ? pos[0] : 2, y = pos.Length > 1 ? pos[1] : 2 + 2 * i;
				int dir = pos.Length > 2 ? pos[2] : (int)GameActor.Deriction.Right;
				long id = world.NextId();
				Card card = cards[i];
				Actors.Add(id);
				writers.Add(() => MapDocument.AddCharactor(world, doc, id, MapId, p, card, x, y, dir));
				GameCard gc = Arena.LoadCard(card);
				units.Add(new Unit { Id = id, Group = PLAYER_GROUP, X = x, Y = y, Hp = gc.maxhp(), Atk = (int)(gc.atk() * AtkRate), Def = gc.pdef(), Hit = gc.hit(), Eva = gc.eva(), Skill = DataSet.GetCard(card.BaseId).attackSkill });
			}
		}

		/// <summary>
		/// The monsters of an "id,x,y,dir|..." group, on the map (actors) or waiting to be summoned.
		/// </summary>
		public void AddMonsters(string group, bool waiting)
		{
			foreach (string e in MapDocument.Split(group, '|'))
			{
				int[] v = MapDocument.Numbers(e);
				config_monster m = v.Length > 0 ? DataSet.GetMonster(v[0]) : null;
				if (m == null)
					continue;
				long id = world.NextId();
				int x = v.Length > 1 ? v[1] : 8, y = v.Length > 2 ? v[2] : 2;
				int dir = v.Length > 3 ? v[3] : (int)GameActor.Deriction.Left;
				(waiting ? Waiting : Actors).Add(id);
				writers.Add(() => MapDocument.AddEnemy(world, doc, id, MapId, m, x, y, dir));
				units.Add(new Unit { Id = id, Group = ENEMY_GROUP, X = x, Y = y, Hp = m.maxhp, Atk = m.atk, Hit = m.hit, Eva = m.eva, Skill = m.attackSkill });
			}
		}

		/// <summary>
		/// The world boss: a GameBoss with the boss monster's values, the hp it has left, and its
		/// attack skill and first three skills in the charactor's four slots.
		/// </summary>
		public void AddBoss(config_monster m, int hp, int x, int y)
		{
			long id = world.NextId();
			Actors.Add(id);
			BossHp = hp;
			Unit u = new Unit { Id = id, Group = ENEMY_GROUP, X = x, Y = y, Hp = hp, Atk = m.atk, Hit = m.hit, Eva = m.eva, Skill = m.attackSkill };
			units.Add(u);
			SkillState[] skills = { world.CreateSkill(m.attackSkill, true), world.CreateSkill(m.skill1, true), world.CreateSkill(m.skill2, true), world.CreateSkill(m.skill3, true) };
			writers.Add(() =>
			{
				doc.Add(id, CT.CLASS_TYPE_BOSS, n =>
				{
					n.put("map", MapId);
					n.put("x", x);
					n.put("y", y);
					n.put("d", (int)GameActor.Deriction.Left);
					n.put("last_x", x);
					n.put("last_y", y);
					n.put("last_d", (int)GameActor.Deriction.Left);
					n.put("hp", hp);
					n.put("sp", m.sp);
					n.put("group_id", ENEMY_GROUP);
					n.putChildren("states", 0);
					n.put("name", m.name);
					n.put("level", m.level);
					n.put("star", m.star);
					n.put("quality", m.quality);
					n.put("maxhp", m.maxhp);
					n.put("maxen", m.en);
					n.put("maxsp", m.sp);
					n.put("movement", m.movement);
					n.put("atk", m.atk);
					n.put("hit", m.hit);
					n.put("eva", m.eva);
					n.put("critical", m.critical);
					n.put("resource", m.resource);
					n.put("icon1", m.icon1);
					n.put("icon2", m.icon2);
					n.put("ai", m.AI);
					n.put("halfBody", m.halfBody);
					for (int i = 0; i < skills.Length; i++)
						n.put("skill" + (i + 1), skills[i].Id);
				});
				foreach (SkillState sk in skills)
					PlayerDocument.AddSkill(doc, sk);
			});
		}

		/// <summary>
		/// The map object first (its class's own keys added by extra), then its units.
		/// </summary>
		public Doc Finish(CT type, Player p, string enemyName, bool groups, Action<Document.SNode> extra)
		{
			int width = 16, height = 16;
			int[] pass = new int[width * height];
			for (int i = 0; i < pass.Length; i++)
				pass[i] = 1;
			doc.Add(MapId, type, n =>
			{
				if (groups)
				{
					Document.SNode[] gs = n.putChildren("groups", 2);
					MapDocument.WriteGroup(gs[0], PLAYER_GROUP, p.Name, p.Icon, 0);
					MapDocument.WriteGroup(gs[1], ENEMY_GROUP, enemyName, string.Empty, 1);
				}
				n.put("Tuns", 1);
				n.put("width", width);
				n.put("height", height);
				n.put("passtable", pass);
				n.put("PlayCamp", PLAYER_GROUP);
				n.put("actors", Actors.ToArray());
				if (extra != null)
					extra(n);
			});
			foreach (Action w in writers)
				w();
			return doc;
		}

		/// <summary>
		/// Plays the fight out for a replay: each turn every living unit of the side whose turn it is
		/// uses its attack skill on the first living unit of the other side (hit against evasion, the
		/// skill's factor on atk, less the defence share as GameBattler.SkillEffect takes it), then
		/// the turn passes. It ends when a side has fallen or after maxTurns; the winner is the group
		/// (0 the player's, 1 the enemy's) still standing, the player's when both are.
		/// </summary>
		public string Video(int maxTurns, out bool win)
		{
			List<battle.Action> actions = new List<battle.Action>();
			Random random = new Random((int)MapId);
			int camp = PLAYER_GROUP;
			for (int turn = 0; turn < maxTurns * 2 && Alive(PLAYER_GROUP) && Alive(ENEMY_GROUP); turn++)
			{
				foreach (Unit u in units)
				{
					Unit target = units.Find(t => t.Group != camp && t.Hp > 0);
					if (u.Group != camp || u.Hp <= 0 || target == null)
						continue;
					config_skill skill = DataSet.GetSkill(u.Skill);
					battle.Damage dmg = new battle.Damage();
					dmg.target = target.Id;
					bool hit = random.Next(10000) < u.Hit - target.Eva + (skill != null ? skill.hitCorrect : 0);
					if (hit)
					{
						float factor = skill != null ? skill.atkFactor : 1f;
						dmg.hp = Math.Min(target.Hp, Math.Max(1, (int)(factor * u.Atk * (1f - Math.Min(target.Def / 10000f, 0.9f)))));
					}
					else
						dmg.flag = battle.DamageType.Eva;
					target.Hp -= dmg.hp;
					if (u.Group == PLAYER_GROUP)
						Damage += dmg.hp;
					battle.SkillAction a = new battle.SkillAction();
					a.user = u.Id;
					a.attack = new battle.SkillResult { skillId = u.Skill, user = u.Id, x = target.X, y = target.Y, damages = new[] { dmg } };
					actions.Add(a);
				}
				camp = camp == PLAYER_GROUP ? ENEMY_GROUP : PLAYER_GROUP;
				actions.Add(new battle.ChangeTunAction { next_tun_group_id = camp });
			}
			win = Alive(PLAYER_GROUP);
			if (BossHp >= 0)
				BossHp = units.Find(t => t.Group == ENEMY_GROUP).Hp;
			actions.Add(new battle.BattleResultAction { winner = win ? 0 : 1 });

			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode[] ns = root.putChildren("actions", actions.Count);
			for (int i = 0; i < actions.Count; i++)
				actions[i].OnSerialize(false, ns[i]);
			return root.toJSONString();
		}

		bool Alive(int group)
		{
			return units.Exists(u => u.Group == group && u.Hp > 0);
		}

		/// <summary>
		/// The player's own cards among the ids, each once, at most max.
		/// </summary>
		public static List<Card> Cards(Player p, long[] group, int max)
		{
			List<Card> cards = new List<Card>();
			foreach (long id in group ?? new long[0])
			{
				Card c = p.FindCard(id);
				if (c != null && !cards.Contains(c) && cards.Count < max)
					cards.Add(c);
			}
			return cards;
		}
	}
}
