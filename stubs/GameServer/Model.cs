// The game server stand-in's own records of accounts, players and their parts; Documents.cs writes
// them as the client's classes read them.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		public int Id;
		public string User;
		public string Password;
		public bool Visitor;
		public string Question;
		public string Answer;
		public Player Player;
		public Session Online;
	}

	public partial class SkillState
	{
		public long Id;
		public int BaseId;
		public int Level = 1;
		public bool Learn;
	}

	public partial class Driver
	{
		public long Id;
		public int DriverId;
		public int Level = 1;
		public SkillState Skill1;
		public SkillState Skill2;
	}

	public partial class Card
	{
		public long Id;
		public int BaseId;
		public int Level = 1;
		public int Exp;
		public int Star = 1;
		public int[] Equips = new int[GameCard.MAX_EQUIP];
		public SkillState Skill1;
		public SkillState Skill2;
		public Driver Driver;
	}

	public partial class Shop
	{
		public long Id;
		public int Type;
		public int[] Goods;
		public bool[] Sold;
		public int RefreshCount;
	}

	public partial class Player
	{
		public long Id;
		public int Guid;
		public Account Account;
		public string Name;
		public string Icon;
		public int Level = 1;
		public int Exp;
		public int VipLevel;
		public int VipExp;
		public int Language;
		public bool NoAdult;

		public long PackageId;
		public long MailBoxId;
		public long ArenaMemberId;
		public long MirrorSystemId;
		public long AntiAddictionId;
		public long FriendMgrId;
		public Shop[] Shops;

		public int[] Items;
		public List<Card> Cards = new List<Card>();
		public long[] Group = new long[6];
		public int[] Score;
		public int[] Count;
		public int[] LevelResetCount;
		public bool[] Guides;
		public bool[] OpenStates;
		public int[] ActivityBuyCount;
		public int[] ActivityBattleCount;
		public bool[] ActivityOpenState;
		public int[] WkState;
		public int[] WkCount;
		public int[] PayItemCount;
		public bool[] DefBattleReward;
		public int ArenaRank;

		public List<Player> Friends = new List<Player>();
		public List<Player> Asks = new List<Player>();
		public List<Player> Blacks = new List<Player>();
		public List<Player> AskOthers = new List<Player>();

		/// <summary>
		/// The level entered last and the cards sent into it, for the battle result.
		/// </summary>
		public int BattleLevel;
		public List<Card> BattleCards = new List<Card>();

		public Card FindCard(long id)
		{
			return Cards.Find(c => c.Id == id);
		}

		public int Item(int id)
		{
			return id > 0 && id <= Items.Length ? Items[id - 1] : 0;
		}
	}
}
