// The game server stand-in's state: accounts and players kept in memory, new players made from
// the config tables. Callers hold the lock on the World while they use it.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class World
	{
		/// <summary>
		/// GameWorld's object ID; every other object gets the next number of the counter.
		/// </summary>
		public const long WORLD_ID = 1;
		long lastId = WORLD_ID;

		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<Player> Players = new List<Player>();

		public long NextId()
		{
			return ++lastId;
		}

		public Account FindAccount(string user, bool visitor)
		{
			return Accounts.Find(a => a.Visitor == visitor && string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase));
		}

		public Account CreateAccount(string user, string password, bool visitor)
		{
			Account a = new Account();
			a.Id = Accounts.Count + 1;
			a.User = user;
			a.Password = password;
			a.Visitor = visitor;
			Accounts.Add(a);
			return a;
		}

		public Player FindPlayerByName(string name)
		{
			return Players.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A new player at level 1 with full power and one card: the robot the player chose
		/// (actorIndex) in world.id_card_map.
		/// </summary>
		public Player CreatePlayer(Account account, string name, string icon, int actorIndex)
		{
			int[] cardMap = DataSet.world.id_card_map ?? new int[0];
			if (cardMap.Length == 0)
				return null;
			int cardId = cardMap[actorIndex >= 0 && actorIndex < cardMap.Length ? actorIndex : 0];
			if (DataSet.GetCard(cardId) == null)
				return null;

			Player p = new Player();
			p.Id = NextId();
			p.Guid = Players.Count + 1;
			p.Account = account;
			p.Name = name;
			p.Icon = icon ?? string.Empty;
			p.PackageId = NextId();
			p.MailBoxId = NextId();
			p.ArenaMemberId = NextId();
			p.MirrorSystemId = NextId();
			p.AntiAddictionId = NextId();
			p.FriendMgrId = NextId();

			int maxItem = GamePlayer.ITEM_ID_YS;
			foreach (int id in DataSet.item.Keys)
				maxItem = Math.Max(maxItem, id);
			p.Items = new int[maxItem];
			if (DataSet.commander.Count > 0)
				p.Items[GamePlayer.ITEM_PWOER_ID - 1] = DataSet.commander[0].maxPower;

			int levels = DataSet.level.Count;
			p.Score = new int[levels];
			p.Count = new int[levels];
			p.LevelResetCount = new int[levels];
			p.Guides = new bool[DataSet.guide.Count];
			p.OpenStates = new bool[(int)GamePlayer.Functions.Count];
			p.ActivityBuyCount = new int[DataSet.activity.Count];
			p.ActivityBattleCount = new int[DataSet.activity.Count];
			p.ActivityOpenState = new bool[DataSet.activity.Count];
			p.WkState = new int[DataSet.wk.Count];
			p.WkCount = new int[DataSet.wk.Count];
			int maxOrder = 0;
			foreach (config_order o in DataSet.order)
				maxOrder = Math.Max(maxOrder, o.id);
			p.PayItemCount = new int[maxOrder];
			p.DefBattleReward = new bool[GamePlayer.MAX_DEF_LEVEL_COUNT];
			UpdateOpenStates(p);

			p.Shops = new Shop[6];
			for (int i = 0; i < p.Shops.Length; i++)
				p.Shops[i] = CreateShop(i);

			Card card = CreateCard(cardId);
			p.Cards.Add(card);
			p.Group[0] = card.Id;
			p.Planes.Add(CreatePlane(p));

			p.ArenaRank = Players.Count + 1;
			Players.Add(p);
			account.Player = p;
			return p;
		}

		/// <summary>
		/// A function is open once the player's level reaches world.player_functions_open_level.
		/// </summary>
		public static void UpdateOpenStates(Player p)
		{
			int[] open = DataSet.world.player_functions_open_level ?? new int[0];
			for (int i = 0; i < p.OpenStates.Length && i < open.Length; i++)
				p.OpenStates[i] = p.Level >= open[i];
		}

		/// <summary>
		/// Each shop starts with goods rolled from its rows of the shop table (ShopHandler.Roll).
		/// </summary>
		Shop CreateShop(int type)
		{
			Shop s = new Shop();
			s.Id = NextId();
			s.Type = type;
			s.Goods = ShopHandler.Roll(type);
			s.Sold = new bool[s.Goods.Length];
			return s;
		}

		/// <summary>
		/// A level 1, one-star card with its two skills and its pilot, whose skills its driver row
		/// may have learnt from the start (hd1, hd2 0); the others are learnt by the card's quality.
		/// </summary>
		public Card CreateCard(int baseId)
		{
			config_card cfg = DataSet.GetCard(baseId);
			Card c = new Card();
			c.Id = NextId();
			c.BaseId = baseId;
			c.Skill1 = CreateSkill(cfg.skill1, false);
			c.Skill2 = CreateSkill(cfg.skill2, false);

			config_driver d = DataSet.GetDriver(cfg.driver_id);
			c.Driver = new Driver();
			c.Driver.Id = NextId();
			c.Driver.DriverId = cfg.driver_id;
			c.Driver.Skill1 = CreateSkill(d != null ? d.skill1 : 0, d != null && d.hd1 == 0);
			c.Driver.Skill2 = CreateSkill(d != null ? d.skill2 : 0, d != null && d.hd2 == 0);
			LearnSkills(c);
			return c;
		}

		/// <summary>
		/// A skill is learnt once the card's quality reaches world.card_learn_skill_quality for its
		/// slot, as for monsters: the card's two at [0] and [1], its pilot's at [2] and [3], as
		/// UIPilotPanel shows them.
		/// </summary>
		public static void LearnSkills(Card c)
		{
			int quality = DataSet.GetCard(c.BaseId).quality;
			int[] learnQuality = DataSet.world.card_learn_skill_quality ?? new int[0];
			SkillState[] skills = { c.Skill1, c.Skill2, c.Driver.Skill1, c.Driver.Skill2 };
			for (int i = 0; i < skills.Length && i < learnQuality.Length; i++)
				skills[i].Learn |= learnQuality[i] <= quality && skills[i].BaseId != 0;
		}

		public SkillState CreateSkill(int baseId, bool learn)
		{
			SkillState s = new SkillState();
			s.Id = NextId();
			s.BaseId = baseId;
			s.Learn = learn && baseId != 0;
			return s;
		}
	}
}
