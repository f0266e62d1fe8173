/*
 * Holds every config table in static fields and reloads all of them together in Load.
 * LoadDataFromFile runs Load, and FileListFromServer runs it again after writing any new file.
 * Each table passes through ReadFile (the update folder first, then the shipped Data folder) and
 * Table, which turns a missing or empty file into an empty list. Map then indexes the rows by a
 * key, and the Get* lookups return null for an unknown key. Load gives every field a new
 * collection rather than refilling the old one, so a caller that kept an earlier list or
 * dictionary keeps the earlier data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Checksum;
using LitJson;

/// <summary>
/// The game's config tables. Each table is a JSON file (an array of rows named as the config_*
/// fields) read from Engine.local_datapath when an update put it there, else from the Data folder
/// shipped with the program. FileListFromServer fetches the changed files named in the server's
/// file list (name, CRC32 of the bytes, size) into local_datapath.
/// </summary>
public static class DataSet
{
	public const string FILE_LIST = "filelist.json";

	public static config_world world = new config_world();
	public static string notice = string.Empty;

	public static List<config_server> server = new List<config_server>();
	public static List<config_level> level = new List<config_level>();
	public static List<config_activity> activity = new List<config_activity>();
	public static List<config_activity_level> activity_levels = new List<config_activity_level>();
	public static List<config_commander> commander = new List<config_commander>();
	public static List<config_card_pic> crdp = new List<config_card_pic>();
	public static List<config_super_evolution> super_evolution = new List<config_super_evolution>();
	public static List<config_arena> arena = new List<config_arena>();
	public static List<config_cardexp> cardexp = new List<config_cardexp>();
	public static List<config_name> name = new List<config_name>();
	public static List<config_buygold> buygold = new List<config_buygold>();
	public static List<config_task> task = new List<config_task>();
	public static List<config_order> order = new List<config_order>();
	public static List<config_military_rank> military_rank = new List<config_military_rank>();
	public static List<config_guide> guide = new List<config_guide>();
	public static List<config_guide_detail> guide_detail = new List<config_guide_detail>();
	public static List<config_wk> wk = new List<config_wk>();
	public static List<config_vip> vip = new List<config_vip>();
	public static List<config_tip> tip = new List<config_tip>();
	/// <summary>
	/// These are public dictionaries, so indexing one directly with an unknown id throws
	/// KeyNotFoundException, while GetMonster and GetItem return null instead.
	/// </summary>
	public static Dictionary<int, config_monster> monster = new Dictionary<int, config_monster>();
	public static Dictionary<int, config_item> item = new Dictionary<int, config_item>();
	/// <summary>
	/// Groups def_level rows by their defId, keeping the rows of each group in file order.
	/// </summary>
	public static Dictionary<int, List<config_def_level>> defLevelMap = new Dictionary<int, List<config_def_level>>();
	public static SuitMap equip_suits = new SuitMap();

	static Dictionary<string, config_localization> localization = new Dictionary<string, config_localization>();
	static Dictionary<int, config_card> cards = new Dictionary<int, config_card>();
	static Dictionary<int, config_skill> skills = new Dictionary<int, config_skill>();
	static Dictionary<int, config_task> tasks = new Dictionary<int, config_task>();
	static Dictionary<int, config_equip> equips = new Dictionary<int, config_equip>();
	static Dictionary<int, config_shop> shops = new Dictionary<int, config_shop>();
	static Dictionary<int, config_level> levels = new Dictionary<int, config_level>();
	static Dictionary<int, config_driver> drivers = new Dictionary<int, config_driver>();
	static Dictionary<int, config_plane> planes = new Dictionary<int, config_plane>();
	static Dictionary<int, config_state> states = new Dictionary<int, config_state>();
	static Dictionary<int, config_vip> vips = new Dictionary<int, config_vip>();
	static Dictionary<int, config_defense> defenses = new Dictionary<int, config_defense>();
	static Dictionary<int, config_order> orders = new Dictionary<int, config_order>();
	static Dictionary<int, config_mirror_bless> mirror_blesses = new Dictionary<int, config_mirror_bless>();
	static Dictionary<int, config_mirror_level> mirror_levels = new Dictionary<int, config_mirror_level>();
	static Dictionary<int, config_activity> activities = new Dictionary<int, config_activity>();
	static Dictionary<int, config_activity_level> activity_level_map = new Dictionary<int, config_activity_level>();
	static Dictionary<int, config_platform> platforms = new Dictionary<int, config_platform>();
	static Dictionary<int, config_effect> effects = new Dictionary<int, config_effect>();
	static Dictionary<int, config_super_evolution> super_evolutions = new Dictionary<int, config_super_evolution>();
	static Dictionary<int, config_suit> suits = new Dictionary<int, config_suit>();
	static Dictionary<int, config_script> scripts = new Dictionary<int, config_script>();

	/// <summary>
	/// Is set to false at the start of each FileListFromServer run and becomes true only at its
	/// very end, so any early exit leaves it false.
	/// </summary>
	public static bool UpdateFileResult;
	/// <summary>
	/// One client is shared by every download; a request that runs past 10 seconds ends as a
	/// canceled task, and that stops the update run.
	/// </summary>
	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	/// <summary>
	/// Equip suits by suit id (the equip row holding the suit bonus), built from the items whose
	/// equip has that suit_id; an unknown id gives null.
	/// </summary>
	public class SuitMap : Dictionary<int, equip_suit>
	{
		/// <summary>
		/// The new indexer hides Dictionary's own: get returns null for a missing suit because
		/// TryGetValue leaves s at its default, and set adds or replaces. Through a reference typed
		/// as the base Dictionary, the throwing base indexer is used instead.
		/// </summary>
		public new equip_suit this[int suit]
		{
			get { equip_suit s; TryGetValue(suit, out s); return s; }
			set { base[suit] = value; }
		}
	}

	public static string ShippedPath
	{
		// This is the same Data folder beside the program that Program.RegisterScenes scans for
		// battle scene names.
		get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
	}

	#region text
	/// <summary>
	/// The text of key in the player's language; a key without text reads as itself.
	/// </summary>
	public static string text(string key)
	{
		// Checked first because Dictionary.TryGetValue throws on a null key.
		if (key == null)
			return string.Empty;
		config_localization row;
		if (!localization.TryGetValue(key, out row))
			return key;
		// Setting can still be null before LoadUserSetting has run; English is then used. When the
		// chosen language's text is empty it falls back to English, then to the key. For example,
		// a row with english "OK" and an empty simplified_chinese gives "OK" under simplified
		// Chinese.
		UserSetting setting = Engine.Setting;
		string s = row.english;
		if (setting != null && setting.langulage == UserSetting.Langulage.simplified_chinese)
			s = row.simplified_chinese;
		else if (setting != null && setting.langulage == UserSetting.Langulage.traditional_chinese)
			s = row.traditional_chinese;
		if (string.IsNullOrEmpty(s))
			s = row.english;
		return string.IsNullOrEmpty(s) ? key : s;
	}

	/// <summary>
	/// The text of an error key sent by the server (e.g. "error_not_power").
	/// </summary>
	public static string GetErrorString(string code)
	{
		return text(code);
	}
	#endregion

	#region lookups
	/// <summary>
	/// TryGetValue leaves row null when the id is missing, and that null is what every Get* lookup
	/// returns.
	/// </summary>
	static T Find<T>(Dictionary<int, T> table, int id) where T : class
	{
		T row;
		table.TryGetValue(id, out row);
		return row;
	}

	public static config_item GetItem(int id) { return Find(item, id); }
	public static config_card GetCard(int id) { return Find(cards, id); }
	/// <summary>
	/// Returns the values of the dictionary as it is now; after a reload, an enumeration taken
	/// earlier still walks the old rows.
	/// </summary>
	public static IEnumerable<config_card> GetCards() { return cards.Values; }
	public static config_skill GetSkill(int id) { return Find(skills, id); }
	public static config_task GetTask(int id) { return Find(tasks, id); }
	public static config_equip GetEquip(int id) { return Find(equips, id); }
	public static config_shop GetShop(int id) { return Find(shops, id); }
	public static config_level GetLevel(int id) { return Find(levels, id); }
	public static config_driver GetDriver(int id) { return Find(drivers, id); }
	public static config_plane GetPlane(int id) { return Find(planes, id); }
	public static config_state GetState(int id) { return Find(states, id); }
	/// <summary>
	/// vips is keyed by the row's level field, not an id (see Load), and mirror_blesses is keyed
	/// the same way.
	/// </summary>
	public static config_vip GetVip(int level) { return Find(vips, level); }
	public static config_defense GetDefense(int id) { return Find(defenses, id); }
	public static config_order GetOrder(int id) { return Find(orders, id); }
	public static config_mirror_bless GetMirrorBless(int level) { return Find(mirror_blesses, level); }
	public static config_mirror_level GetMirrorLevel(int id) { return Find(mirror_levels, id); }
	public static config_monster GetMonster(int id) { return Find(monster, id); }
	public static config_activity GetActivity(int id) { return Find(activities, id); }
	public static config_activity_level GetActivityLevel(int id) { return Find(activity_level_map, id); }
	public static config_platform GetPlatform(int id) { return Find(platforms, id); }
	public static config_effect GetEffect(int id) { return Find(effects, id); }
	public static config_super_evolution GetSuperEvolution(int id) { return Find(super_evolutions, id); }
	public static config_suit GetSuit(int id) { return Find(suits, id); }
	public static config_script GetScript(int id) { return Find(scripts, id); }

	/// <summary>
	/// The count-th gold purchase of the day (0 is the first), or null past the last.
	/// </summary>
	public static config_buygold GetBuyGold(int count)
	{
		// With 5 rows, a count of 4 gives the last row, while 5 or -1 give null.
		return count >= 0 && count < buygold.Count ? buygold[count] : null;
	}

	/// <summary>
	/// The levels of a chapter at a difficulty (0 normal, 1 elite), in id order.
	/// </summary>
	public static List<config_level> GetDifGatesList(int chapter, int difficulty)
	{
		// FindAll keeps the rows in the order the level file lists them and gives an empty list
		// when none match.
		return level.FindAll(l => l.chapter == chapter && l.difficulty == difficulty);
	}

	public static int GetMaxChapters()
	{
		// Starts at 0, so an empty level table reports 0 chapters.
		int max = 0;
		foreach (config_level l in level)
			max = Math.Max(max, l.chapter);
		return max;
	}

	/// <summary>
	/// The union lands: the levels that have a territory level.
	/// </summary>
	public static List<int> UnionLandIDList()
	{
		return level.FindAll(l => l.level > 0).ConvertAll(l => l.id);
	}

	/// <summary>
	/// The monster ids of a relics floor; enemys is "id,x,y,dir|id,x,y,dir...".
	/// </summary>
	public static List<int> RelicsEnemiesID(config_wk floor)
	{
		List<int> ids = new List<int>();
		// A null or empty enemys string gives an empty list.
		if (string.IsNullOrEmpty(floor.enemys))
			return ids;
		foreach (string e in floor.enemys.Split('|'))
		{
			int id;
			// Takes the first field of each entry: "101,3,4,0" gives 101. An entry whose first
			// field is not an integer, such as the empty piece between "||", is skipped.
			if (int.TryParse(e.Split(',')[0], out id))
				ids.Add(id);
		}
		return ids;
	}
	#endregion

	#region loading
	/// <summary>
	/// Loads every table, from local_datapath where a file is there, else from the shipped data.
	/// </summary>
	public static IEnumerator LoadDataFromFile(Action<float, string> progress)
	{
		// All the reading happens in the first step with no yield in between, so the frame stalls
		// until every table is loaded.
		Load(progress);
		yield break;
	}

	/// <summary>
	/// Reads the file list from server_rootpath, downloads the files whose crc or size differ from
	/// the local copy into local_datapath and, if any did, loads the tables again. UpdateFileResult
	/// tells whether the list was read and every changed file fetched.
	/// </summary>
	public static IEnumerator FileListFromServer(Action<float, string> progress)
	{
		UpdateFileResult = false;
		string root = Engine.server_rootpath;
		string local = Engine.local_datapath;
		// With no server root or no local folder there is nothing to compare against, and the
		// result stays false.
		if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(local))
			yield break;
		// Makes sure a trailing slash is present, so appending a file name forms a path under the
		// root.
		if (!root.EndsWith("/"))
			root += "/";

		Task<byte[]> get = http.GetByteArrayAsync(root + FILE_LIST);
		// Polls IsCompleted once per frame, so the coroutine waits for the download without
		// blocking the main thread.
		while (!get.IsCompleted)
			yield return null;
		// A faulted or timed-out request ends the run; files already written in this run stay on
		// disk.
		if (get.Status != TaskStatus.RanToCompletion)
			yield break;
		ServerFileList list = JsonMapper.ToObject<ServerFileList>(Encoding.UTF8.GetString(get.Result));
		// A list without a filehash array counts as empty, which means no downloads, no reload and
		// a true result.
		UpdateFileInfo[] files = list.filehash ?? new UpdateFileInfo[0];

		bool changed = false;
		for (int i = 0; i < files.Length; i++)
		{
			// GetFileName drops any folder part of the listed name, so every file lands directly
			// in local; two entries with the same file name write the same path.
			string file = Path.GetFileName(files[i].name);
			string path = Path.Combine(local, file);
			if (File.Exists(path))
			{
				byte[] old = File.ReadAllBytes(path);
				// A file is skipped only when both its size and its CRC match. A 120-byte file
				// listed with size 120 but a different crc is downloaded again, and so is any file
				// that is absent.
				if (old.Length == files[i].size && Crc(old) == files[i].crc)
					continue;
			}
			if (progress != null)
				progress((float)i / files.Length, file);
			// EscapeDataString encodes the name for the URL, so a space is sent as %20.
			get = http.GetByteArrayAsync(root + Uri.EscapeDataString(file));
			while (!get.IsCompleted)
				yield return null;
			if (get.Status != TaskStatus.RanToCompletion)
				yield break;
			Directory.CreateDirectory(local);
			File.WriteAllBytes(path, get.Result);
			changed = true;
		}
		// Tables are reloaded only when a file was actually written, and Load then reports
		// progress again from 0.1 up to 1.
		if (changed)
			Load(progress);
		UpdateFileResult = true;
	}

	/// <summary>
	/// CRC-32 (the zip/zlib one) of the bytes, as the file list gives it.
	/// </summary>
	public static long Crc(byte[] bytes)
	{
		Crc32 crc = new Crc32();
		crc.Update(bytes);
		// Crc32.Value holds the unsigned 32-bit checksum in a long, which is the form compared
		// with the list's crc field.
		return crc.Value;
	}

	static string ReadFile(string file)
	{
		string local = Engine.local_datapath;
		// The fallback is decided per file, so an update folder holding only some tables mixes
		// updated and shipped files.
		string path = string.IsNullOrEmpty(local) ? null : Path.Combine(local, file);
		if (path == null || !File.Exists(path))
			path = Path.Combine(ShippedPath, file);
		// Returns null when the file exists in neither place.
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	static List<T> Table<T>(string file)
	{
		string json = ReadFile(file + ".json");
		List<T> rows = string.IsNullOrEmpty(json) ? null : JsonMapper.ToObject<List<T>>(json);
		// The result is never null, so callers can index or enumerate it without checks.
		return rows ?? new List<T>();
	}

	static Dictionary<int, T> Map<T>(List<T> rows, Func<T, int> key)
	{
		Dictionary<int, T> map = new Dictionary<int, T>();
		foreach (T row in rows)
			map[key(row)] = row;
		return map;
	}

	static void Load(Action<float, string> progress)
	{
		List<config_localization> texts = Table<config_localization>("localization");
		localization = new Dictionary<string, config_localization>();
		foreach (config_localization row in texts)
			localization[row.id] = row;
		if (progress != null)
			progress(0.1f, "localization");

		string json = ReadFile("world.json");
		// A missing world file gives a default config_world.
		world = string.IsNullOrEmpty(json) ? new config_world() : JsonMapper.ToObject<config_world>(json);
		notice = ReadFile("notice.txt") ?? string.Empty;

		server = Table<config_server>("server");
		platforms = Map(Table<config_platform>("platform"), r => r.id);
		cards = Map(Table<config_card>("card"), r => r.id);
		crdp = Table<config_card_pic>("card_pic");
		drivers = Map(Table<config_driver>("driver"), r => r.id);
		skills = Map(Table<config_skill>("skill"), r => r.id);
		List<config_state> stateRows = Table<config_state>("state");
		// update_res runs only for states that have restriction text, and it runs before they are
		// indexed.
		foreach (config_state s in stateRows)
			if (!string.IsNullOrEmpty(s.restriction))
				s.update_res();
		states = Map(stateRows, r => r.id);
		effects = Map(Table<config_effect>("effect"), r => r.id);
		monster = Map(Table<config_monster>("monster"), r => r.id);
		scripts = Map(Table<config_script>("script"), r => r.id);
		if (progress != null)
			progress(0.4f, "card");

		item = Map(Table<config_item>("item"), r => r.id);
		equips = Map(Table<config_equip>("equip"), r => r.id);
		equip_suits = new SuitMap();
		// This needs item and equips loaded just above, because GetEquip reads equips. It skips
		// non-equip items, equips with suit_id 0 and the suit's own row, where suit_id equals id.
		// Items 5001 and 5002 whose equips have suit_id 900 give equip_suits[900].items = [5001,
		// 5002].
		foreach (config_item i in item.Values)
		{
			config_equip e = i.type == config_item.ITEM_TYPE_EQUIP ? GetEquip(i.arg1) : null;
			if (e == null || e.suit_id == 0 || e.suit_id == e.id)
				continue;
			// The SuitMap getter returns null for a new suit id, so the first matching item
			// creates the entry.
			if (equip_suits[e.suit_id] == null)
				equip_suits[e.suit_id] = new equip_suit { suit = e.suit_id, items = new List<int>() };
			equip_suits[e.suit_id].items.Add(i.id);
		}
		// suits holds the suit table's own rows, separate from the equip_suits built above.
		suits = Map(Table<config_suit>("suit"), r => r.id);
		shops = Map(Table<config_shop>("shop"), r => r.id);
		planes = Map(Table<config_plane>("plane"), r => r.id);
		if (progress != null)
			progress(0.6f, "item");

		// level is kept as a list in file order for the chapter queries and is also indexed by id.
		level = Table<config_level>("level");
		levels = Map(level, r => r.id);
		activity = Table<config_activity>("activity");
		activities = Map(activity, r => r.id);
		activity_levels = Table<config_activity_level>("activity_level");
		activity_level_map = Map(activity_levels, r => r.id);
		defenses = Map(Table<config_defense>("defense"), r => r.id);
		defLevelMap = new Dictionary<int, List<config_def_level>>();
		foreach (config_def_level d in Table<config_def_level>("def_level"))
		{
			if (!defLevelMap.ContainsKey(d.defId))
				defLevelMap[d.defId] = new List<config_def_level>();
			defLevelMap[d.defId].Add(d);
		}
		mirror_levels = Map(Table<config_mirror_level>("mirror_level"), r => r.id);
		// mirror_bless rows are keyed by their level field, which is what GetMirrorBless expects.
		mirror_blesses = Map(Table<config_mirror_bless>("mirror_bless"), r => r.level);
		super_evolution = Table<config_super_evolution>("super_evolution");
		super_evolutions = Map(super_evolution, r => r.id);
		wk = Table<config_wk>("wk");
		arena = Table<config_arena>("arena");
		if (progress != null)
			progress(0.8f, "level");

		commander = Table<config_commander>("commander");
		cardexp = Table<config_cardexp>("cardexp");
		military_rank = Table<config_military_rank>("military_rank");
		vip = Table<config_vip>("vip");
		vips = Map(vip, r => r.level);
		buygold = Table<config_buygold>("buygold");
		order = Table<config_order>("order");
		orders = Map(order, r => r.id);
		task = Table<config_task>("task");
		tasks = Map(task, r => r.id);
		guide = Table<config_guide>("guide");
		guide_detail = Table<config_guide_detail>("guide_detail");
		name = Table<config_name>("name");
		tip = Table<config_tip>("tip");
		if (progress != null)
			progress(1f, "done");
	}
	#endregion
}
