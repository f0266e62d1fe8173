/// <summary>
/// The game's global settings (world.json): costs, counts, open levels, battle and camera tuning.
/// </summary>
public class config_world
{
	public bool compress_network_data;
	public float client_ping_time;
	public int client_max_chat_lines;

	public int CardAchieve_max_Lv;
	public int Normal_card_max_star;
	public int[] Normal_card_add_star_count;
	public int Super_card_max_star;
	public int[] Super_card_add_star_count;
	public int[] card_add_star_gold;
	public int[] card_learn_skill_quality;
	public int card_s_advance_min_star;
	public float card_star_atk_rate;
	public float card_star_hp_rate;
	public float driver_gold_learn_min_value;
	public int[] id_card_map;

	public int player_max_friends;
	public int player_buy_gold_cost;
	public int player_buy_gold_number;
	public int[] player_buy_power_cost;
	public int player_buy_power_number;
	public int player_change_icon_cost;
	public int player_change_name_cost;
	public int player_chat_diamond;
	public int max_free_worldtalk_count;
	public int[] player_functions_open_level;
	public int player_icon_card_min_driver;
	public int player_icon_card_min_quality;
	public int player_icon_card_min_star;
	public int player_skill_point_reset_diamond;
	public string[] client_player_default_icons;
	public string client_sys_icon;
	public string client_sys_title;

	public int[] level_chapter_open_level;
	public int instance_elite_max_battle_count;
	public int[] instance_elite_buy_cost;
	/// <summary>
	/// Diamonds each bought event attempt costs, paid through Purse.Pay with the diamond item. It
	/// is only charged after the event and VIP daily-limit checks pass, and a failed payment leaves
	/// the bought count unchanged.
	/// </summary>
	public int activity_buy_cost;
	public int[] client_guildes_level;

	public int[] id_guide_battle_scene;
	public int id_guide_card_hjms;
	public int[] id_guide_factory;
	public int[] id_guide_main_panel;
	public int[] id_guide_main_panel_trigger_level;
	public int[] id_task_pay_first;
	public string[] _pay_reward_description;

	public int chouka_max_gold_count;
	public int chouka_vip8_first_get_count;
	public int chouka_vip8_next_get_count;
	public int choujiang_max_half_diamond_count;
	public int luckyprize_choujiang_diamond;
	public string luckyprize_start_time;
	public string luckyprize_end_time;
	public int[] luckychoujiang_item_show;

	public int[] shop_refresh_times;
	public int[] shop_item_refresh_cost;
	public int[] shop_union_refresh_cost;
	public int[] shop_arena_refresh_cost;
	public int[] shop_def_refresh_cost;
	public int[] shop_vip_refresh_cost;

	public string arena_static_map;
	public string arena_bgs;
	public int arena_max_battle_count;
	public int arena_reset_cd_diamond;
	public int[] arean_buy_num_cost_diamond;
	/// <summary>
	/// Written as the double "waitTimer" into the map document, and only for CLASS_TYPE_ARENA_MAP_2
	/// arena maps.
	/// </summary>
	public float arena2_action_time;
	public float arena2_wait_time;

	public string star_trade_static_map;
	public string star_trade_bgs;
	public int star_trade_battle_power;
	public int star_trade_max_battle_count;
	public int[] star_trade_search_plane_gold;

	public string wk_static_map;
	public string wk_bgs;
	public int wk_reset_diamond;
	public int buyYSExpendDiamond;

	public string world_boss_static_map;
	public string world_boss_bgs;
	public string world_boss_pucture;
	public int world_boss_monster_id;
	public int world_boss_add_buff_diamond;
	public int world_boss_add_buff_gold;
	public int world_boss_auto_atk_cost_diamond;
	public int world_boss_auto_atk_vip_open_lv;
	public int world_boss_reset_cd_diamond;
	public float world_boss_update_time;

	public int[] mirror_system_buy_ticket_cost;

	public int union_create_diamond;
	public int union_max_member_count;
	public int union_max_colonel_count;
	public int union_max_captain_count;
	public int[] union_territory_gold;
	public int[] union_territory_union_money;
	public float[] union_territory_officer_reward_rate;

	public string holiday_name;
	public string holiday_end_time;
	public string holiday_game_rule_description;
	public int holiday_reward_card_id;
	public int holiday_reward_card_star;
	public int holiday_reward_card_socre;

	public string rule_arena;
	public string rule_arena2;
	public string rule_star_trade;
	public string rule_union_battle;
	public string rule_vfight;
	public string rule_weapon_factory;
	public string rule_world_boss;
	public string rule_mirror_system;
	public string rule_Lucky_ChouJiang;
	public string driver_level_up_rule;

	public float apple_sdk_verify_time;
	public float ios_transaction_time;

	public bool battle_activity_auto;
	public bool battle_vfight_auto;
	/// <summary>
	/// Multiplies a critical hit's damage before spread, defence and hit. Example: 1000 at 1.5
	/// gives 1500, then criticalDmgCorrect is added. A negative value, a heal, is scaled but gets
	/// no correction.
	/// </summary>
	public float battle_critical_damage_rate;
	/// <summary>
	/// Group i takes colors[i % length], so a single color is shared by both groups. A missing or
	/// empty array writes color 0.
	/// </summary>
	public int[] battle_group_colors;
	/// <summary>
	/// Hit chance in ten-thousandths gains this value per level the user is above the target. With
	/// 100 and a five-level gap, that is 500, five percent more, before the target's evasion is
	/// taken off. Type 2 skills skip the hit roll.
	/// </summary>
	public int battle_level_hit_correct;
	public int battler_max_rage;
	public int battler_default_get_rage;
	/// <summary>
	/// Given to the user only when the skill costs no rage, before the skill's own sp and rage
	/// costs are added.
	/// </summary>
	public int battler_attacker_get_rage;
	/// <summary>
	/// Added to each target left above 0 hp, evaded hits included.
	/// </summary>
	public int battler_defencer_get_rage;
	/// <summary>
	/// Added to the user for each target the skill brings to 0 hp. That target gets no defender
	/// rage.
	/// </summary>
	public int battler_killer_get_rage;
	public bool battler_counter_attack_one_target;
	public float battler_move_speed;
	public config_local_battle_buff[] local_battle_buff;

	public float[] client_auto_play_rate;
	public float client_battle_action_bar_delay_hide_time;
	public string client_battle_aoe_start_fx;
	public bool client_battle_aways_hp;
	public bool client_battle_aways_rage;
	public bool client_battle_new_auto_system;
	public bool client_battle_show_quality_color;
	public float client_battle_tip_timer;
	public float client_battler_action_height;
	public float client_change_card_time_cd;
	public bool client_map_show_unusefull_skill_menu;
	public float client_map_wrap_scale;
	public bool client_skill_hide_scene;
	public bool client_use_terrain_height;

	public float client_camera_lerp_speed;
	public bool client_camera_lock_battle;
	public bool client_camera_lock_move;
	public bool client_camera_lock_select;
	public float client_camera_scale_max;
	public float client_camera_scale_min;
	public float[] client_camera_start_position;
	public bool client_touch_closet_move;
	public bool client_touch_closet_skill;
	public float client_touch_rotate_factor;
	public float client_touch_scale_factor;
	public float client_touch_valid_length;
}

/// <summary>
/// A map buff: on a buff tile of this kind (tablenum) it adds value to the stat named by type.
/// </summary>
public class config_local_battle_buff
{
	public int tablenum;
	public int turn;
	public string type;
	public float value;
}
