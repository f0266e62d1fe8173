// The world boss (GameWorld 87, 89, 91, 93, 127): one boss for all players, fought for
// world.world_boss_* values; each attack is a replay worked out from the team and the boss, its
// damage ranked.
using System;
using System.Collections.Generic;
using System.Threading;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class BossHandler
	{
		/// <summary>
		/// A boss lasts this long; a new one comes when it is over.
		/// </summary>
		static readonly TimeSpan BOSS_TIME = TimeSpan.FromMinutes(30);
		static readonly TimeSpan ATTACK_CD = TimeSpan.FromSeconds(60);
		const int MAX_BUFF = 10;
		const int BUFF_PERCENT = 10;

		static config_monster Renew(World w)
		{
			config_monster boss = DataSet.GetMonster(DataSet.world.world_boss_monster_id);
			if (boss != null && (w.BossHp < 0 || DateTime.Now >= w.BossEnd))
			{
				w.BossHp = boss.maxhp;
				w.BossEnd = DateTime.Now + BOSS_TIME;
				w.BossDamage.Clear();
			}
			return boss;
		}

		/// <summary>
		/// The main menu shows the boss button (and its guide 23) while the boss can be fought and the
		/// function is open, once the main menu's own first guide is done so that it is not cut short.
		/// </summary>
		public static void NewInfo(World w, Player p, GamePlayer.Msg_s2c_CheckNewInfoAck ack)
		{
			int[] menuGuides = DataSet.world.id_guide_main_panel ?? new int[0];
			bool menuGuideDone = menuGuides.Length == 0 || menuGuides[0] > p.Guides.Length || p.Guides[menuGuides[0] - 1];
			ack.boss = Renew(w) != null && w.BossHp > 0 && p.OpenStates[(int)GamePlayer.Functions.WorldBoss] && menuGuideDone;
		}

		static Timer auto;

		public static void Handle(Session s, Player p, Msg msg)
		{
			World w = s.World;
			config_monster boss = Renew(w);
			auto ??= new Timer(_ => { lock (w) AutoAttack(w); }, null, 1000, 1000);
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_GetBossInfo:
					Info(s, p, boss);
					break;
				case W.eMT_c2s_AttackBoss:
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_AttackBossAck, Attack(w, s, p, boss, msg.BodyToObject<GameWorld.Msg_c2s_AttackBoss>().group));
					break;
				case W.eMT_c2s_AddBuff:
				{
					GameWorld.Msg_c2s_AddBuff req = msg.BodyToObject<GameWorld.Msg_c2s_AddBuff>();
					GameWorld.Msg_s2c_AddBuffAck ack = new GameWorld.Msg_s2c_AddBuffAck();
					ack.error = string.Empty;
					if (p.BossBuff >= MAX_BUFF)
						ack.success = false;
					else if (!Purse.Pay(s, p, req.type == 1 ? GamePlayer.ITEM_DIAMOND_ID : GamePlayer.ITEM_GOLD_ID,
						req.type == 1 ? DataSet.world.world_boss_add_buff_diamond : DataSet.world.world_boss_add_buff_gold))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						p.BossBuff++;
						ack.success = true;
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_AddBuffAck, ack);
					break;
				}
				case W.eMT_c2s_ResetCD:
				{
					GameWorld.Msg_s2c_ResetCDAck ack = new GameWorld.Msg_s2c_ResetCDAck();
					if (p.BossCd <= DateTime.Now || Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.world_boss_reset_cd_diamond))
					{
						ack.error = string.Empty;
						p.BossCd = DateTime.Now;
					}
					else
						ack.error = Purse.NOT_ENOUGH;
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ResetCDAck, ack);
					break;
				}
				case W.eMT_c2s_autoAttackBoss:
				{
					// Turning it on costs diamonds below the VIP level that has it free.
					GameWorld.Msg_s2c_AutoAttackBossAck ack = new GameWorld.Msg_s2c_AutoAttackBossAck();
					ack.error = string.Empty;
					if (!p.AutoBoss && p.VipLevel < DataSet.world.world_boss_auto_atk_vip_open_lv
						&& !Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.world_boss_auto_atk_cost_diamond))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						p.AutoBoss = !p.AutoBoss;
						CardHandler.Sync(s, p, (p.Id, n => PlayerDocument.WritePlayer(p, n)));
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_autoAttackBossAck, ack);
					break;
				}
			}
		}

		static List<Player> Ranked(World w)
		{
			List<Player> r = new List<Player>(w.BossDamage.Keys);
			r.Sort((a, b) => w.BossDamage[b].CompareTo(w.BossDamage[a]));
			return r;
		}

		static void Info(Session s, Player p, config_monster boss)
		{
			World w = s.World;
			GameWorld.Msg_s2c_GetBossInfoAck ack = new GameWorld.Msg_s2c_GetBossInfoAck();
			if (boss == null)
				ack.error = "error_level_not_exist";
			else
			{
				List<Player> ranked = Ranked(w);
				ack.error = string.Empty;
				ack.boss_hp = w.BossHp;
				ack.boss_maxhp = boss.maxhp;
				ack.my_rank = ranked.IndexOf(p) + 1;
				ack.my_damage = w.BossDamage.ContainsKey(p) ? w.BossDamage[p] : 0;
				ack.my_cd = (float)Math.Max(0, (p.BossCd - DateTime.Now).TotalSeconds);
				ack.my_buff = string.Format("+{0}%", p.BossBuff * BUFF_PERCENT);
				ack.time_left = (float)(w.BossEnd - DateTime.Now).TotalSeconds;
				ack.rank = ranked.GetRange(0, Math.Min(10, ranked.Count)).ConvertAll(o =>
				{
					GameWorld.PlayerDamageInfo d = new GameWorld.PlayerDamageInfo();
					d.player = FriendHandler.Friend(o).player;
					d.cards = FriendHandler.Team(o, o.BossTeam);
					d.damage = w.BossDamage[o];
					return d;
				}).ToArray();
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetBossInfoAck, ack);
		}

		/// <summary>
		/// Each second, every player with auto-attack on whose cooldown is over attacks with the team
		/// of the last attack, or else the first five of the group; s is null for one offline.
		/// </summary>
		static void AutoAttack(World w)
		{
			config_monster boss = Renew(w);
			foreach (Player p in w.Players)
				if (p.AutoBoss && p.BossCd <= DateTime.Now && boss != null && w.BossHp > 0)
					Attack(w, Social.Online(p), p, boss, ModeMap.Cards(p, p.BossTeam, 5).Count > 0 ? p.BossTeam : p.Group);
		}

		/// <summary>
		/// Up to five own cards against the boss with the hp it has left, two turns a side; the
		/// cheers raise the cards' atk. The damage done is the player's score, a tenth of it paid in gold.
		/// The five slots are kept as the team the rank list shows.
		/// </summary>
		static GameWorld.Msg_s2c_AttackBossAck Attack(World w, Session s, Player p, config_monster boss, long[] group)
		{
			GameWorld.Msg_s2c_AttackBossAck ack = new GameWorld.Msg_s2c_AttackBossAck();
			List<Card> cards = ModeMap.Cards(p, group, 5);
			if (boss == null || w.BossHp <= 0)
				ack.error = "error_boss_dead";
			else if (p.BossCd > DateTime.Now)
				ack.error = "error_boss_cd";
			else if (cards.Count == 0)
				ack.error = "error_group_empty";
			else
			{
				ModeMap map = new ModeMap(w);
				map.AtkRate = 1f + p.BossBuff * BUFF_PERCENT / 100f;
				map.AddCards(p, cards, "2,4,1|2,6,1|2,8,1|2,10,1|2,12,1");
				map.AddBoss(boss, w.BossHp, 8, 8);
				bool win;
				ack.scene = map.Finish(Factory.ClassType.CLASS_TYPE_MAP_WORLD_BOSS, p, boss.name, true, null).ToJSON();
				ack.video = map.Video(2, out win);
				ack.error = string.Empty;
				w.BossHp = map.BossHp;
				w.BossDamage[p] = (w.BossDamage.ContainsKey(p) ? w.BossDamage[p] : 0) + map.Damage;
				p.BossCd = DateTime.Now + ATTACK_CD;
				p.BossTeam = new long[5];
				Array.Copy(group, p.BossTeam, Math.Min(group.Length, 5));
				ack.gold = map.Damage / 10;
				ack.def_money = 0;
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, ack.gold);
			}
			return ack;
		}
	}
}
