// The game server stand-in's unions: members with their ranks and barracks robots, join requests,
// the bank, and the lands (levels with a territory level) they hold or bid for.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Union
	{
		public long Id;
		public int Guid;
		public string Name;
		public string Icon;
		public string Notice = string.Empty;
		public string Declaration;
		public int Condition;
		public int MinLevel = 1;
		public int Gold;
		public List<Member> Members = new List<Member>();
		public List<Player> Asks = new List<Player>();
		/// <summary>
		/// The records of its lands' wars (GameUnion.logs).
		/// </summary>
		public List<ArenaLog> Logs = new List<ArenaLog>();

		public Member Find(long playerId)
		{
			return Members.Find(m => m.Player.Id == playerId);
		}

		public int Count(GameUnion.LevelType rank)
		{
			return Members.FindAll(m => m.Rank == (int)rank).Count;
		}
	}

	public partial class Member
	{
		public Player Player;
		public int Rank;
		public int Active;
		/// <summary>
		/// The member's two barracks slots (GameUnion.MemberInfo.mercenary).
		/// </summary>
		public Mercenary[] Mercenaries = new Mercenary[2];
	}

	public partial class Mercenary
	{
		public Member Owner;
		public Card Card;
		public DateTime Posted;
		public int AttackerMoney;
		public int DefenserMoney;
		/// <summary>
		/// The land it is sent to (0 = none) and whether it guards it or attacks it there.
		/// </summary>
		public int LevelId;
		public bool Guard;
		public bool DeclareWar;
	}

	public partial class Land
	{
		/// <summary>
		/// The robots a land holds (UnionFightRobotSet18: three rows of six).
		/// </summary>
		public const int SLOTS = 18;

		public int LevelId;
		public Union Owner;
		public DateTime OccupiedAt;
		public Union Declarer;
		public Player DeclareMan;
		public DateTime DeclaredAt;
		public DateTime DeclareEnd;
		public int DeclareGold;
		public Mercenary[] Slots = new Mercenary[SLOTS];
	}

	public partial class Player
	{
		public Union Union;
	}

	public partial class World
	{
		public readonly List<Union> Unions = new List<Union>();
		readonly Dictionary<int, Land> lands = new Dictionary<int, Land>();

		public Union FindUnion(long id)
		{
			return Unions.Find(u => u.Id == id);
		}

		/// <summary>
		/// The land of a level with a territory level (DataSet.UnionLandIDList), null for any other id.
		/// </summary>
		public Land GetLand(int levelId)
		{
			if (!DataSet.UnionLandIDList().Contains(levelId))
				return null;
			Land land;
			if (!lands.TryGetValue(levelId, out land))
			{
				land = new Land();
				land.LevelId = levelId;
				lands[levelId] = land;
			}
			return land;
		}
	}
}
