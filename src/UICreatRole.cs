/*
 * Runs character creation: the player picks one of two robots, one of eight portraits and a name,
 * then sends a create request to the server. The robot buttons and alternate arrows set robottype
 * and animate the two robot images into front and back places. The portrait buttons set the icon
 * name in str, the sex used by the random name generator, and the preview picture. Once
 * OnCreateRoleAck succeeds, it replaces the local player and at once asks to enter level 1.
 * OnEnterLevelAck closes the panel and loads the returned scene, and OnLoadSceneFinish parses the
 * stored map data after loading. Each send shows the waiting UI, and the matching reply hides it.
 */
using UnityEngine;

public class UICreatRole : MonoBehaviour {
    public UIImageButton btnback;
    public UIImageButton btnconfirm;
    public UIImageButton btnrandom;

    public UIButton[] btnrobot;
    public UIButton[] btnrole;

    public UISprite roleimage;

    public UISprite robotimage1;
    public UISprite robotimage2;
    public UILabel robotdescription;
    public UIInput rolename;

    /// <summary>
    /// Icon name sent as the player's icon; starts at the first portrait, which matches the default
    /// sex 0.
    /// </summary>
    private string str = "03创建界面_头像1";
    public UIButton[] alterrobot;
    public UILabel robotname;
    public UIImageButton seltimage;
    public GameObject images;

    /// <summary>
    /// 0 or 1, sent as actorIndex; starts at 0, the robot that Start describes.
    /// </summary>
    private int robottype;
    /// <summary>
    /// 0 for portraits 1 to 4 and 1 for portraits 5 to 8; chooses which name list OnRandom uses.
    /// </summary>
    private int sex;

    /// <summary>
    /// Which robot the next alternate press selects: 1 means robot 1, 2 means robot 2.
    /// </summary>
    private int act = 2;

    private void Start()
	{
        TDGAMission.OnBegin("注册+创建角色");

        // Fills the name field before the buttons are wired; sex is still 0, so the name comes
        // from the first list.
        OnRandom(null);

        UIEventListener.Get(btnback.gameObject).onClick = OnBack;
        UIEventListener.Get(btnconfirm.gameObject).onClick = OnConfirm;
        UIEventListener.Get(btnrandom.gameObject).onClick = OnRandom;

        UIEventListener.Get(btnrobot[0].gameObject).onClick = OnRobot1;
        UIEventListener.Get(btnrobot[1].gameObject).onClick = OnRobot2;

        UIEventListener.Get(btnrole[0].gameObject).onClick = OnRole1;
        UIEventListener.Get(btnrole[1].gameObject).onClick = OnRole2;
        UIEventListener.Get(btnrole[2].gameObject).onClick = OnRole3;
        UIEventListener.Get(btnrole[3].gameObject).onClick = OnRole4;
        UIEventListener.Get(btnrole[4].gameObject).onClick = OnRole5;
        UIEventListener.Get(btnrole[5].gameObject).onClick = OnRole6;
        UIEventListener.Get(btnrole[6].gameObject).onClick = OnRole7;
        UIEventListener.Get(btnrole[7].gameObject).onClick = OnRole8;

        // Both alternate arrows share one handler, which toggles between the two robots.
        UIEventListener.Get(alterrobot[0].gameObject).onClick = OnAlt;
        UIEventListener.Get(alterrobot[1].gameObject).onClick = OnAlt;

        UIEventListener.Get(seltimage.gameObject).onClick = OnSeltimage;


        robotdescription.text = DataSet.text("ui_main_role1");
        robotname.text = DataSet.text("ui_role1_n");
    }

    private void Update()
    {
        
    }

    public void OnAlt(GameObject go)
    {
        switch (act)
        {
            // From the starting value 2, the first press selects robot 2 and sets act to 1; the
            // next press selects robot 1 and sets it back to 2. Setting the toggle keeps the
            // button display in step with robottype.
            case 1:
                btnrobot[0].GetComponent<UIToggle>().value = true;
                btnrobot[0].GetComponent<UIToggle>().startsActive = true;
                OnRobot1(null);
                act = 2;
                break;

            case 2:
                btnrobot[1].GetComponent<UIToggle>().value = true;
                btnrobot[1].GetComponent<UIToggle>().startsActive = true;
                OnRobot2(null);
                act = 1;
                break;
        }
    }

    public void OnSeltimage(GameObject go)
    {
        images.SetActive(true);
    }

    public void OnBack(GameObject go)
    {
        Close();
        Login.Open();
    }

	public void OnConfirm(GameObject go)
	{
        // An empty name is refused locally, and nothing is sent.
        if (string.IsNullOrEmpty(rolename.value))
        {
            UIDialog.Open(DataSet.text("ui_no_empty_n"), (string[])null, null);
            return;
        }
        GameWorld.Msg_c2s_CreatePlayer req = new GameWorld.Msg_c2s_CreatePlayer();
        req.actorIndex = robottype;
        req.icon = str;
        req.name = rolename.value;

        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_CreatePlayer, req);
        Engine.ShowWaitingUI();

       
    }

    public void OnRandom(GameObject go)
    {
        // This local str is separate from the icon field str.
        string str = string.Empty;

        // Random.Range with ints excludes the upper bound, so r is 0 to 163 and m0, m1 are 0 to
        // 389; DataSet.name must hold at least 390 entries.
        int r = Random.Range(0, 164);
        int m0 = Random.Range(0, 390);
        int m1 = Random.Range(0, 390);

        // The surname from entry r is joined with a given name from the list that matches sex.
        // Both the label and the input value are set, so the shown text and the submitted value
        // agree.
        if (sex == 0)
        {
            str = DataSet.name[r].fn + DataSet.name[m0].manName0;
        }
        if (sex == 1)
        {
            str = DataSet.name[r].fn + DataSet.name[m1].maleName0;
        }
        rolename.transform.Find("Label").GetComponent<UILabel>().text = str;
        rolename.value = str;
    }

    public void OnRobot1(GameObject go)
    {
        robottype = 0;
        // The chosen robot moves to the front at depth 5, full scale, at (-30, 25); the other
        // drops behind at depth 3, scaled to 0.6, at (-220, 120). Both tweens take 0.5 seconds,
        // and OnRobot2 mirrors this with the images swapped.
        robotimage1.depth = 5;
        robotimage1.color = new Color(200, 200, 200);
        iTween.ScaleTo(robotimage1.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true, "time", 0.5f));
        iTween.MoveTo(robotimage1.gameObject, iTween.Hash("position", new Vector3(-30f, 25f, 1f), "islocal", true, "time", 0.5f));

        robotimage2.depth = 3;
        robotimage2.color = new Color(128, 128, 128);
        iTween.ScaleTo(robotimage2.gameObject, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 1f), "islocal", true, "time", 0.5f));
        iTween.MoveTo(robotimage2.gameObject, iTween.Hash("position", new Vector3(-220f, 120f, 1f), "islocal", true, "time", 0.5f));

        robotname.text = DataSet.text("ui_role1_n");
        robotdescription.text = DataSet.text("ui_main_role1");
    }

    public void OnRobot2(GameObject go)
    {
        robottype = 1;
        robotimage1.depth = 3;
        robotimage1.color = new Color(128, 128, 128);
        iTween.ScaleTo(robotimage1.gameObject, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 1f), "islocal", true, "time", 0.5f));
        iTween.MoveTo(robotimage1.gameObject, iTween.Hash("position", new Vector3(-220f, 120f, 1f), "islocal", true, "time", 0.5f));

        robotimage2.depth = 5;
        robotimage2.color = new Color(200, 200, 200);
        iTween.ScaleTo(robotimage2.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "islocal", true, "time", 0.5f));
        iTween.MoveTo(robotimage2.gameObject, iTween.Hash("position", new Vector3(-30f, 25f, 1f), "islocal", true, "time", 0.5f));

        robotname.text = DataSet.text("ui_role2_n");
        robotdescription.text = DataSet.text("ui_main_role2");
    }

    public void OnRole1(GameObject go)
    {
        // Each portrait handler sets the icon name and large sprite, sets sex and draws a fresh
        // name for it. It then closes the picker opened by OnSeltimage and shows the icon on the
        // picker button's child named image. Handlers 1 to 4 use sex 0; 5 to 8 use sex 1.
        str = "03创建界面_头像1";
        roleimage.spriteName = "03创建界面_主角1";
        roleimage.MakePixelPerfect();
        sex = 0;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole2(GameObject go)
    {
        str = "03创建界面_头像2";
        roleimage.spriteName = "03创建界面_主角2";
        roleimage.MakePixelPerfect();
        sex = 0;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole3(GameObject go)
    {
        str = "03创建界面_头像3";
        roleimage.spriteName = "03创建界面_主角3";
        roleimage.MakePixelPerfect();
        sex = 0;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole4(GameObject go)
    {
        str = "03创建界面_头像4";
        roleimage.spriteName = "03创建界面_主角4";
        roleimage.MakePixelPerfect();
        sex = 0;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole5(GameObject go)
    {
        str = "03创建界面_头像5";
        roleimage.spriteName = "03创建界面_主角5";
        roleimage.MakePixelPerfect();
        sex = 1;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole6(GameObject go)
    {
        str = "03创建界面_头像6";
        roleimage.spriteName = "03创建界面_主角6";
        roleimage.MakePixelPerfect();
        sex = 1;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole7(GameObject go)
    {
        str = "03创建界面_头像7";
        roleimage.spriteName = "03创建界面_主角7";
        roleimage.MakePixelPerfect();
        sex = 1;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnRole8(GameObject go)
    {
        str = "03创建界面_头像8";
        roleimage.spriteName = "03创建界面_主角8";
        roleimage.MakePixelPerfect();
        sex = 1;
        OnRandom(null);
        images.SetActive(false);
        seltimage.transform.Find("image").GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(str);
    }

    public void OnCreateRoleAck(Msg msg)
    {
        Debug.Log("创建角色返回");
        Engine.HideWaitingUI();

        GameWorld.Msg_s2c_CreatePlayerAck ack = msg.BodyToObject<GameWorld.Msg_s2c_CreatePlayerAck>();
        // An empty result means success; otherwise it is looked up as an error string.
        if (string.IsNullOrEmpty(ack.result))
        {
            Debug.Log(ack.playerData);
            if (GamePlayer.LocalPlayer != null)
            {
                // Any previous local player object is destroyed before the new one replaces it.
                ObjectManager.DestroyGameObject(GamePlayer.LocalPlayer);
            }
            NetSerialize unpack = new NetSerialize();
            // playerData holds JSON text as bytes; the first deserialized object becomes the new
            // local player.
            unpack.fromJSONString(Util.bytesToString(ack.playerData));
            GamePlayer.LocalPlayer = (GamePlayer)unpack.Objects[0];
            GameWorld.Msg_c2s_EnterLevel females = new GameWorld.Msg_c2s_EnterLevel();

            // Right after creation the client enters level 1 with the player's group, whose first
            // slot is set to the id of the first card in the package.
            females.levelId = 1;

            females.group = GamePlayer.LocalPlayer.Group;
            females.group[0] = GamePlayer.LocalPlayer.Package.cards[0].GetID();
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_EnterLevel, females);
            Engine.ShowWaitingUI();
            SystemSetRequest.SendSettingLanguage();

            TDGAMission.OnCompleted("注册+创建角色");

            // Registers the new player with the analytics account: an id from SDK, plus name,
            // level and a server label built from the selected login server's id.
            TDGAAccount account =  TDGAAccount.SetAccount(SDK.GetUserUnicodeID(GamePlayer.LocalPlayer));

            account.SetAccountName(GamePlayer.LocalPlayer.name);
            account.SetLevel(GamePlayer.LocalPlayer.level);
            account.SetGameServer(string.Format("{0}区",Login.selected.id));
            SDK.SetPushNotifyInfo(GamePlayer.LocalPlayer);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.result), null, null);
        }
    }

    private byte[] mapData;
    private void OnLoadSceneFinish()
    {
        TDGAMission.OnBegin("进入副本引导");
        NetSerialize unpack = new NetSerialize();
        unpack.fromJSONString(Util.bytesToString(mapData));
        // Cleared after one parse, so the map bytes are not kept after loading.
        mapData = null;

        // Skill resources are cached only when a map instance exists after loading.
        if (GameMap.Instance != null)
        {
            GameMap.Instance.CacheAllBattleSkillResource();
        }
    }

    public void OnEnterLevelAck(Msg msg)
    {
        Engine.HideWaitingUI();

        GameWorld.Msg_s2c_EnterLevelAck ack = msg.BodyToObject<GameWorld.Msg_s2c_EnterLevelAck>();
        if (string.IsNullOrEmpty(ack.result))
        {
            Close();

            // The panel is closed before the scene loads; mapData keeps the map bytes until
            // OnLoadSceneFinish runs.
            mapData = ack.map;
            Engine.Instance.LoadLevelAsync(ack.static_map, OnLoadSceneFinish);

        }
        else
        {
            string str = DataSet.GetErrorString(ack.result);

            UIDialog.Open(str, null, null);

        }
    }

    private void OnDestroy()
    {
        // Clearing Instance lets Open build a new panel even when this one is destroyed without
        // Close.
        Instance = null;
    }
    #region Open/Close
    public static UICreatRole Instance;
    public static UICreatRole Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UICreatRolePanel")).GetComponent<UICreatRole>();
        return Instance;
    }

    public static void Close()
    {
        // Audio on the object named UIManager is enabled even when no panel exists.
        GameObject.Find("UIManager").audio.enabled = true;
        if (Instance == null)
        {
            return;
        }
        DestroyObject(Instance.gameObject);
        Instance = null;
    }
    #endregion
}
