// The battle map document of a story level (GameMapFB and its units) as NetSerialize reads it.
// Kept minimal: the player's cards at the level's start cells, the level's first enemy group waiting
// to be summoned, an open grid.
using System;
using System.Collections.Generic;
using CT = Factory.ClassType;

namespace GameServer
{
	public static class MapDocument
	{
		const int PLAYER_GROUP = 1;
		const int ENEMY_GROUP = 2;

		public static Doc ForLevel(World world, Player p, config_level level, List<Card> cards, CT mapType = CT.CLASS_TYPE_MAP)
		{
			Doc d = new Doc();
			long mapId = world.NextId();
			List<long> actors = new List<long>();
			List<long> enemys = new List<long>();
			List<Action> units = new List<Action>();

			string[] starts = Split(level.playerStart, '|');
			for (int i = 0; i < cards.Count; i++)
			{
				int[] pos = i < starts.Length ? Numbers(starts[i]) : new int[0];
				int x = pos.Length > 0 ? pos[0] : 1;
				int y = pos.Length > 1 ? pos[1] : 1 + i;
				int dir = pos.Length > 2 ? pos[2] : (int)GameActor.Deriction.Right;
				long id = world.NextId();
				actors.Add(id);
				Card card = cards[i];
				units.Add(() => AddCharactor(world, d, id, mapId, p, card, x, y, dir));
			}

			foreach (string e in Split(level.enemyGroup1, '|'))
			{
				int[] v = Numbers(e);
				config_monster m = v.Length > 0 ? DataSet.GetMonster(v[0]) : null;
				if (m == null)
					continue;
				long id = world.NextId();
				enemys.Add(id);
				int x = v.Length > 1 ? v[1] : 1, y = v.Length > 2 ? v[2] : 1;
				int dir = v.Length > 3 ? v[3] : (int)GameActor.Deriction.Left;
				units.Add(() => AddEnemy(world, d, id, mapId, m, x, y, dir));
			}

			// GameMap's own default grid size, every cell passable.
			int width = 16, height = 16;
			int[] pass = new int[width * height];
			for (int i = 0; i < pass.Length; i++)
				pass[i] = 1;
			List<int> scripts = new List<int>();
			if (level.startScript != 0) scripts.Add(level.startScript);
			if (level.endScript != 0) scripts.Add(level.endScript);

			d.Add(mapId, mapType, n =>
			{
				Document.SNode[] gs = n.putChildren("groups", 2);
				WriteGroup(gs[0], PLAYER_GROUP, p.Name, p.Icon, 0);
				WriteGroup(gs[1], ENEMY_GROUP, level.name, string.Empty, 1);
				n.put("Tuns", 1);
				n.put("width", width);
				n.put("height", height);
				n.put("passtable", pass);
				n.put("PlayCamp", PLAYER_GROUP);
				n.put("actors", actors.ToArray());
				n.put("level", level.id);
				n.put("enemys", enemys.ToArray());
				n.put("scripts", scripts.ToArray());
			});
			foreach (Action a in units)
				a();
			return d;
		}

		public static void WriteGroup(Document.SNode n, int id, string name, string icon, int groupId)
		{
			int[] colors = DataSet.world.battle_group_colors ?? new int[0];
			n.put("id", id);
			n.put("name", name ?? string.Empty);
			n.put("icon", icon ?? string.Empty);
			n.put("group_id", groupId);
			n.put("color", colors.Length > 0 ? colors[(id - 1) % colors.Length] : 0);
		}

		/// <summary>
		/// A card's battle values as the client's battler reads them, worked out by the game's GameCard.
		/// </summary>
		public static void WriteCardStats(Document.SNode n, GameCard gc, int maxhp, int maxsp)
		{
			n.put("name", gc.BaseData().name);
			n.put("level", gc.level());
			n.put("star", gc.star());
			n.put("quality", gc.quality());
			n.put("patkCorrect", gc.patkCorrect());
			n.put("matkCorrect", gc.matkCorrect());
			n.put("catkCorrect", gc.catkCorrect());
			n.put("pdmgCorrect", gc.pdmgCorrect());
			n.put("mdmgCorrect", gc.mdmgCorrect());
			n.put("cdmgCorrect", gc.cdmgCorrect());
			n.put("criticalDmgCorrect", gc.criticalDmgCorrect());
			n.put("maxhp", maxhp);
			n.put("maxen", gc.maxen());
			n.put("maxsp", maxsp);
			n.put("movement", gc.movement());
			n.put("atk", gc.atk());
			n.put("pdef", gc.pdef());
			n.put("mdef", gc.mdef());
			n.put("hit", gc.hit());
			n.put("eva", gc.eva());
			n.put("critical", gc.critical());
			n.put("hp_recover", gc.hp_recover());
			n.put("en_recover", gc.en_recover());
			n.put("rage_recover", gc.rage_recover());
			n.put("resource", gc.resource());
			n.put("icon1", gc.icon1());
			n.put("icon2", gc.icon2());
			n.put("ai", gc.AI());
			n.put("halfBody", gc.BaseData().halfBody);
		}

		/// <summary>
		/// A unit of the player's: its stats are those the game's own GameCard works out for the
		/// card, read from the card's document loaded as the client loads it.
		/// </summary>
		public static void AddCharactor(World world, Doc d, long id, long mapId, Player p, Card card, int x, int y, int dir)
		{
			GameCard gc = Arena.LoadCard(card);

			SkillState[] skills = {
				Clone(world, card.Skill1), Clone(world, card.Skill2),
				Clone(world, card.Driver.Skill1), Clone(world, card.Driver.Skill2) };
			int maxhp = gc.maxhp(), maxsp = gc.maxsp();
			d.Add(id, CT.CLASS_TYPE_CHARACTOR, n =>
			{
				WriteBattler(n, mapId, x, y, dir, maxhp, maxsp, PLAYER_GROUP);
				n.put("player", p.Id);
				n.put("card", card.Id);
				WriteCardStats(n, gc, maxhp, maxsp);
				WriteSkillLinks(n, skills);
			});
			foreach (SkillState s in skills)
				PlayerDocument.AddSkill(d, s);
		}

		/// <summary>
		/// An enemy of the level; like GameEnemy.InitCreate, a skill slot is learned when the
		/// monster's quality reaches world.card_learn_skill_quality for that slot.
		/// </summary>
		public static void AddEnemy(World world, Doc d, long id, long mapId, config_monster m, int x, int y, int dir)
		{
			int[] q = DataSet.world.card_learn_skill_quality ?? new int[0];
			int[] ids = { m.skill1, m.skill2, m.skill3, m.skill4 };
			SkillState[] skills = new SkillState[4];
			for (int i = 0; i < skills.Length; i++)
				skills[i] = world.CreateSkill(ids[i], i < q.Length && q[i] <= m.quality);
			int group = m.group == PLAYER_GROUP || m.group == ENEMY_GROUP ? m.group : ENEMY_GROUP;
			d.Add(id, CT.CLASS_TYPE_ENEMY, n =>
			{
				WriteBattler(n, mapId, x, y, dir, m.maxhp, m.sp, group);
				n.put("monster", m.id);
				n.put("items", new int[0]);
				WriteSkillLinks(n, skills);
			});
			foreach (SkillState s in skills)
				PlayerDocument.AddSkill(d, s);
		}

		static void WriteBattler(Document.SNode n, long mapId, int x, int y, int dir, int hp, int sp, int group)
		{
			n.put("map", mapId);
			n.put("x", x);
			n.put("y", y);
			n.put("d", dir);
			n.put("passable", false);
			n.put("last_x", x);
			n.put("last_y", y);
			n.put("last_d", dir);
			n.put("hp", hp);
			n.put("sp", sp);
			n.put("rage", 0);
			n.put("group_id", group);
			n.putChildren("states", 0);
		}

		static void WriteSkillLinks(Document.SNode n, SkillState[] skills)
		{
			for (int i = 0; i < skills.Length; i++)
				n.put("skill" + (i + 1), skills[i].Id);
		}

		static SkillState Clone(World world, SkillState s)
		{
			SkillState c = world.CreateSkill(s.BaseId, s.Learn);
			c.Level = s.Level;
			return c;
		}

		public static string[] Split(string s, char sep)
		{
			return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new[] { sep }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static int[] Numbers(string s)
		{
			List<int> v = new List<int>();
			foreach (string part in Split(s, ','))
			{
				int n;
				if (!int.TryParse(part.Trim(), out n))
					break;
				v.Add(n);
			}
			return v.ToArray();
		}
	}
}
