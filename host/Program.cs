// Does Unity's part for the game in src/: builds in code the objects each scene of the Unity
// project holds, registers the scenes with the stand-in engine and runs the frame loop.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Internal;

public static class Program
{
	// Engine.ObjectList, by slot (Factory.cs): descriptions under Resources/ObjectList.
	static readonly string[] ObjectList = {
		"GameBox", "GameCharactor", "GameEnemy", "GameNPC", "GameTrigger", "GameMapFB", "GameNetMap",
		"GameNetCharactor", "GameNetEnemy", "GameMapArena", "GameMapStarTrade", "GameMapDefense", "GameMapArena2",
		"GameMapActivity", "GameMapUnion", "GameMapUnionCheck", "GameMapWorldBoss", "GameBoss", "GameMapWK",
		"GameMapMirrorLevel" };

	// UIManager.UIList, by slot: descriptions under Resources/UIList; a slot without one stays empty.
	// Slot 37 is the login background, a scene object.
	static readonly string[] UIList = {
		null, "UIPanelCreateAccount", "Login", "MainTable", "UIFighting", "PopFightPanel", "UnionFightingPanel",
		"UILaboratory", "SystemSetPanel", "PopGetTenPanel", "PopUnionFightPanel", "UIDaySignPanel", "UIPanelMail",
		"UIPanelGroup", "CallSellPanel", "PopGetRobotPanel", "UIFriendsPanel", "PopSetGroupPanel", "UIPilotPanel",
		"UIPanelCreateAccount1", "UISharePanel", "PopVFightingSetGroup6", "UIPanelMailBox", null,
		"PopVFightChoiceDifficultyPanel", null, "TopUpPanel", "PopBuyPanel", "PopGetOnePanel", "TaskPanel", null, null,
		"NationalDay", null, "PopGetRobotPanel2", "UIBindAccount", "UIPanelChangePassword", null };

	public static void Main()
	{
		RegisterScenes();
		Player.LoadScene("start");
		Player.Run(Console.In, Console.Out);
	}

	public static void RegisterScenes()
	{
		Player.RegisterScene("start", BuildStart);
		Player.RegisterScene("Main", BuildUI);
		Player.RegisterScene("Factory", BuildFactory);
		// The battle scenes are those the config data names (staticMap, static_map, *_static_map).
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data"), "*.json"))
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				RegisterBattleScenes(doc.RootElement);
	}

	static void RegisterBattleScenes(JsonElement e)
	{
		if (e.ValueKind == JsonValueKind.Array)
			foreach (JsonElement x in e.EnumerateArray())
				RegisterBattleScenes(x);
		else if (e.ValueKind == JsonValueKind.Object)
			foreach (JsonProperty p in e.EnumerateObject())
				if ((p.Name == "staticMap" || p.Name.EndsWith("static_map")) && p.Value.ValueKind == JsonValueKind.String && p.Value.GetString() != "")
					Player.RegisterScene(p.Value.GetString(), BuildBattle);
				else
					RegisterBattleScenes(p.Value);
	}

	static void BuildStart()
	{
		GameObject go = new GameObject("Engine");
		go.SetActive(false);
		go.AddComponent<EventHook>();
		go.AddComponent<SDK>();
		Engine engine = go.AddComponent<Engine>();
		engine.ObjectList = Array.ConvertAll(ObjectList, n => Resources.Load<GameObject>("ObjectList/" + n));
		BuildUI();
		go.SetActive(true);
	}

	// The UI every menu scene holds: the NGUI root, the login background and the UIManager.
	static void BuildUI()
	{
		GameObject root = new GameObject("UI Root", typeof(UIRoot));
		GameObject background = new GameObject("LoginBackground", typeof(UITexture));
		background.transform.SetParent(root.transform, false);

		GameObject go = new GameObject("UIManager");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		UIManager manager = go.AddComponent<UIManager>();
		manager.Root = root.GetComponent<UIRoot>();
		manager.UIList = new GameObject[UIList.Length];
		for (int i = 0; i < UIList.Length; i++)
			if (UIList[i] != null && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "UIList", UIList[i] + ".json")))
				manager.UIList[i] = Resources.Load<GameObject>("UIList/" + UIList[i]);
		manager.UIList[37] = background;
		go.SetActive(true);
	}

	// A battle scene: the camera above the map looking down on it, and the ground (a terrain with its collider)
	// that the taps' rays hit.
	static void BuildBattle()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(6f, 16f, -6f);
		camera.transform.rotation = Quaternion.Euler(53f, 0f, 0f);
		new GameObject("Terrain", typeof(Terrain), typeof(TerrainCollider)).transform.position = new Vector3(-50f, 0f, -50f);
	}

	// The robot workshop: the preview map (the chosen robot and the dummy it shows its skills on)
	// and the UIFactory screen.
	static void BuildFactory()
	{
		BuildUI();
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		GameObject map = new GameObject("GameMapFactory");
		map.SetActive(false);
		map.AddComponent<AudioSource>();
		GameMapFactory factory = map.AddComponent<GameMapFactory>();
		// The dummy: a unit with its stats set in the scene and its model as a child.
		GameObject defenser = new GameObject("defenser");
		defenser.transform.SetParent(map.transform, false);
		new GameObject("model", typeof(Animator)).transform.SetParent(defenser.transform, false);
		TestGameBattler dummy = defenser.AddComponent<TestGameBattler>();
		dummy._name = "defenser";
		dummy._level = 1;
		dummy._maxhp = dummy._maxen = 1000;
		factory.defenser = dummy;
		map.SetActive(true);
		GameObject.Instantiate(Resources.Load<GameObject>("UIFactory")).name = "UIFactory";
	}
}
