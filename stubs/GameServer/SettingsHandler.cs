// The server stand-in's settings messages to GameWorld: rename (78 → 79) and new icon (76 → 77),
// both for diamonds; gift codes (80 → 81); questions to the staff (102 → 103).
using System;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class SettingsHandler
	{
		public static bool Handle(Session s, Msg msg)
		{
			Player p = s.Player;
			if (p == null)
				return false;
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_ChangeName:
				{
					string name = (msg.BodyToObject<GameWorld.Msg_c2s_ChangeName>().name ?? string.Empty).Trim();
					GameWorld.Msg_s2c_ChangeNameAck ack = new GameWorld.Msg_s2c_ChangeNameAck();
					if (name.Length == 0)
						ack.error = "error_name_empty";
					else if (s.World.FindPlayerByName(name) != null)
						ack.error = "error_name_exists";
					else
						ack.error = Pay(s, p, DataSet.world.player_change_name_cost);
					if (ack.error == null)
					{
						p.Name = name;
						ack.error = string.Empty;
					}
					ack.name = p.Name;
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ChangeNameAck, ack);
					return true;
				}
				case W.eMT_c2s_ChangeIcon:
				{
					string icon = msg.BodyToObject<GameWorld.Msg_c2s_ChangeIcon>().icon ?? string.Empty;
					GameWorld.Msg_s2c_ChangeIconAck ack = new GameWorld.Msg_s2c_ChangeIconAck();
					ack.error = IconAllowed(p, icon) ? Pay(s, p, DataSet.world.player_change_icon_cost) : "error_icon_not_allowed";
					if (ack.error == null)
					{
						p.Icon = icon;
						ack.error = string.Empty;
					}
					ack.icon = p.Icon;
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_ChangeIconAck, ack);
					return true;
				}
				case W.eMT_c2s_GetPlatformReward:
				{
					string code = (msg.BodyToObject<GameWorld.Msg_c2s_GetPlatformReward>().code ?? string.Empty).Trim();
					GameWorld.Msg_s2c_GetPlatformRewardAck ack = new GameWorld.Msg_s2c_GetPlatformRewardAck();
					int[] items;
					if (!s.World.GiftCodes.TryGetValue(code, out items))
						ack.error = "error_code_wrong";
					else if (p.GiftCodes.Contains(code))
						ack.error = "error_code_used";
					else
					{
						p.GiftCodes.Add(code);
						for (int i = 0; i + 1 < items.Length; i += 2)
							Purse.Give(s, p, items[i], items[i + 1]);
						ack.error = string.Empty;
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetPlatformRewardAck, ack);
					return true;
				}
				case W.eMT_c2s_SendQuestion:
				{
					GameWorld.Msg_c2s_SendQuestion req = msg.BodyToObject<GameWorld.Msg_c2s_SendQuestion>();
					GameWorld.Msg_s2c_SendQuestionAck ack = new GameWorld.Msg_s2c_SendQuestionAck();
					if (string.IsNullOrEmpty(req.msg))
						ack.error = "error_question_empty";
					else
					{
						s.World.Questions.Add(p.Name + ": " + req.title + ": " + req.msg);
						ack.error = string.Empty;
					}
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_SendQuestionAck, ack);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the diamonds; null when paid.
		/// </summary>
		static string Pay(Session s, Player p, int diamonds)
		{
			return Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, diamonds) ? null : Purse.NOT_ENOUGH;
		}

		/// <summary>
		/// The icons PopChangeImagePanel offers: the default ones, and the robot and pilot pictures of
		/// the cards with world's minimum quality, star and pilot rank.
		/// </summary>
		static bool IconAllowed(Player p, string icon)
		{
			if (Array.IndexOf(DataSet.world.client_player_default_icons ?? new string[0], icon) >= 0)
				return true;
			foreach (Card c in p.Cards)
			{
				config_card cfg = DataSet.GetCard(c.BaseId);
				config_driver d = DataSet.GetDriver(c.Driver.DriverId);
				if (cfg != null && cfg.quality >= DataSet.world.player_icon_card_min_quality && c.Star >= DataSet.world.player_icon_card_min_star
					&& c.Driver.Level >= DataSet.world.player_icon_card_min_driver
					&& (icon == cfg.icon1 || (d != null && icon == d.icon)))
					return true;
			}
			return false;
		}
	}
}
