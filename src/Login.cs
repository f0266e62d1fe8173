/*
 * Runs the login screen and the client's login flow. Start wires the buttons, turns off UIManager
 * audio (Close turns it back on) and picks the saved server or the first one. Update times the
 * intro animations and the notice panel, and refreshes the server list every ten seconds. OnLogin
 * checks the chosen server and version, then connects directly or through the SDK. LoginToServer
 * sends the credentials kept in static fields, and OnLoginAck handles the reply by opening role
 * creation or loading the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CardValues
{
	public int quarity;
    public int hp;
    public int en;
    public int atk;
    public int dex;
    public int sp;
    public int step;
    public int def1;
    public int def2;
    public int eva;
    public int spirit;
}
public class Login : MonoBehaviour
{

    #region obj of UI
    public UIButton rechoiceBtn;
    public UIImageButton loginBtn;
    public GameObject serverlist;
    public GameObject server;

    public UILabel servername;
    public GameObject backclick;
    #endregion


    public GameObject spritebk;

    #region anime properties
    public UnityEngine.Animation[] anims;
    public string[] next_anim_names;
    float anim_timer;
    bool play_loop;
    #endregion
    public List<CallServer> serobj = new List<CallServer>();
    public static int selectedServerIndex = 0;
    #region properties

    public UIUpDateLogPanel attentionpanel;
    bool updateNotice;

    /// <summary>
    /// Indexes DataSet.server directly, so it throws while the stored index is -1 or out of range.
    /// </summary>
    public static config_server selected
    {
        get
        {
            return DataSet.server[selectedServerIndex];
        }
    }

    public int selectedIndex
    {
        get
        {
            return Login.selectedServerIndex;
        }
        set
        {
            // A valid value stores the index, updates the server label and saves the server name
            // to settings. Anything else, including a null server list, stores -1, which OnLogin
            // treats as no server chosen.
            if (DataSet.server != null && value >= 0 && value < DataSet.server.Count)
            {
                Login.selectedServerIndex = value;

                servername.text = string.Format(DataSet.text("ui_change_server_1"), serverStatedName(selectedServerIndex));
                Engine.Setting.server_name = DataSet.server[selectedServerIndex].name;
            }
            else
            {
                Login.selectedServerIndex = -1;
            }
        }
    }

    #endregion

    void Start()
    {
        UnityEngine.GameObject.Find("UIManager").audio.enabled = false;
        UIManager.Instance.UIList[37].gameObject.SetActive(true);

        #region btn click init

        UIEventListener.Get(rechoiceBtn.gameObject).onClick = OnReChoice;
        UIEventListener.Get(loginBtn.gameObject).onClick = OnLogin;
        UIEventListener.Get(backclick).onClick = OnBackClick;
        #endregion

        #region ui init
        spritebk.SetActive(false);
        attentionpanel.gameObject.SetActive(false);
		#endregion

        // Reuses the server saved from the last session when its name is still in the list.
        // Otherwise it falls back to index 0, which the setter turns into -1 if the list is null
        // or empty.
        if (DataSet.server != null && !string.IsNullOrEmpty(Engine.Setting.server_name))
        {
            for (int i = 0; i < DataSet.server.Count; i++)
            {
                if (DataSet.server[i].name == Engine.Setting.server_name)
                {
                    selectedIndex = i;
                    return;
                }
            }
        }

        selectedIndex = 0;
    }

    /// <summary>
    /// 服务器状态描述
    /// </summary>
    string serverStatedName(int serverIndex)
    {
        // State 0 picks one status text and drops the load suffix; other states add a suffix
        // chosen by load.
        string stated = DataSet.server[serverIndex].state == 0 ? DataSet.text("ui_whz")
                                : DataSet.text("ui_zc");

        float connectionRate = 0;
        // A zero maximum leaves the rate at 0, so that server gets the lighter suffix. 90 of 100
        // connections gives 0.9, which is not below the 0.8 cut-off, so the other suffix is used.
        if (DataSet.server[serverIndex].maxconnections != 0)
            connectionRate = (float)DataSet.server[serverIndex].connections / (float)DataSet.server[serverIndex].maxconnections;

        string busyRate = DataSet.server[serverIndex].state == 0 ? string.Empty
                           : connectionRate < 0.8f ? DataSet.text("ui_lc")
                           : DataSet.text("ui_bm");
        return stated + DataSet.server[serverIndex].name + busyRate;
    }

    #region check update
    void UpdateProgress(float v, string msg)
    {
    }


    IEnumerator CheckUpdate()
    {
        yield return StartCoroutine(DataSet.FileListFromServer(UpdateProgress));

        if (DataSet.UpdateFileResult)
        {
            // Assigning the index again runs the setter so the label reflects the refreshed
            // server list; with no valid index yet the first server is chosen.
            this.selectedIndex = this.selectedIndex < 0 ? 0 : this.selectedIndex;

        }
        coroutine = null;
    }
    Coroutine coroutine;

    float _check_server_list_timer = 0f;


    void Check()
    {
        // Skips while a refresh is still running, so at most one CheckUpdate runs at a time.
        if (coroutine != null)
            return;

        coroutine = StartCoroutine(CheckUpdate());
    }
    #endregion
    // Update is called once per frame
    #region Update
    void Update()
    {
        anim_timer += Time.deltaTime;

        // Runs once, after three seconds. It posts the login message, shows both buttons and
        // switches each animation to the name at the same index in next_anim_names, which must be
        // at least as long as anims.
        if (anim_timer > 3.0f && !play_loop)
        {
            MessageCenter.PostMessage(EMessage.Apple_Login);
            Debug.Log("Loop");
            play_loop = true;

            this.loginBtn.gameObject.SetActive(true);
            this.rechoiceBtn.gameObject.SetActive(true);
            for (int i = 0; i < anims.Length; i++)
            {
                anims[i].Play(next_anim_names[i]);
            }
        }


        // Runs once, after eleven seconds; the notice panel is shown only if there is notice text.
        if (anim_timer > 11f && !updateNotice)
        {
            updateNotice = true;
            if (string.IsNullOrEmpty(DataSet.notice))
            {
                attentionpanel.gameObject.SetActive(false);
            }
            else
            {
                attentionpanel.gameObject.SetActive(true);
            }
        }

        // The refresh timer runs on RealTime.deltaTime, apart from the animation timer, and resets
        // to zero each time it passes ten seconds.
        _check_server_list_timer += RealTime.deltaTime;

        if (_check_server_list_timer > 10f)
        {
            _check_server_list_timer = 0;
            Check();
        }
    }
    #endregion

    #region Click
    public void OnReChoice(GameObject go)
    {

        Destroyserobj();
        spritebk.SetActive(true);
        NGUITools.AddMissingComponent<SpringPanel>(serverlist).target = new Vector3(0, 56, 0); ;
        NGUITools.AddMissingComponent<SpringPanel>(serverlist).enabled = true;
        for (int i = 0; i < DataSet.server.Count; i++)
        {

            GameObject s = NGUITools.AddChild(serverlist, server);
            // Entries fill two columns 290 apart and rows 70 apart, so entry 3 goes to x 145, y
            // 30.
            s.transform.localPosition = new Vector3(-145 + i % 2 * 290, 100 - i / 2 * 70, 0);
            s.transform.name = ("Server" + i);
            string str = string.Format("{0}.{1}", i + 1, serverStatedName(i));
            s.GetComponent<CallServer>().ServerShow(str);
            s.GetComponent<CallServer>().index = i;
            serobj.Add(s.GetComponent<CallServer>());
        }


    }

    public void Destroyserobj()
    {
        // Destroys every entry made by OnReChoice and empties the list, so the next opening starts
        // fresh.
        for (int i = serobj.Count, a = 0; a < i; a++)
        {
            CallServer obj = serobj[a];
            GameObject.Destroy(obj.gameObject);
        }

        serobj.Clear();
    }

    public static void ConnectToServer()
    {
        Engine.ShowWaitingUI();
        // Returns right after starting the connection and leaves the waiting UI shown.
        Client.Instance.BeginConnect(DataSet.server[selectedServerIndex].ip, DataSet.server[selectedServerIndex].port);
    }
    public static void LoginToServer()
    {
        //clear community info
        PopCommunicationPanel.personalcommunicatelist.Clear();
        PopCommunicationPanel.unioncommunicatelist.Clear();
        PopCommunicationPanel.worldcommunicatelist.Clear();
        MapInfo.Info = null;
        GameUnion.Instance = null;
        // The account name doubles as openid. The device field joins the client version, the
        // operating system and the device id with '|'.
        GameWorld.Msg_c2s_Login content = new GameWorld.Msg_c2s_Login();
        content.type = SDK.platformId;
        content.user = last_account;
        content.password = last_password;
        content.openid = last_account;
        content.device = Engine.Instance.ClientVersion + "|" + UnityEngine.SystemInfo.operatingSystem + "|" + UnityEngine.SystemInfo.deviceUniqueIdentifier;
        content.visitor = Login.visitor;
        content.visitor_name = Login.visitor_name;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_Login, content);
        Engine.ShowWaitingUI();
    }

    public void OnLogin(GameObject go)
    {
        // -1 comes from the selectedIndex setter when no valid server is chosen.
        if (selectedIndex == -1)
        {
            UIDialog.Open(DataSet.text("ui_check_net"));
            return;
        }
        config_server server = DataSet.server[selectedIndex];
        if (server.state == 0)
        {
            UIDialog.Open(DataSet.text("client_engine_3"));
            return;
        }
        
        // Versions are split on dots and parsed as integers, but only the first part decides.
        // Server 2.0.1 against client 1.9 blocks login and offers the platform link, while server
        // 1.2 against client 1.9 passes.
        string [] serverVersion=server.version.Split('.');
        string[] clientVersion=Engine.Instance.ClientVersion.Split('.');
        int[] serv=new int[serverVersion.Length];int []client=new int[clientVersion.Length];
        for(int i=0;i<serverVersion.Length;i++)
        {
            serv[i]=int.Parse(serverVersion[i]);
            if (i < clientVersion.Length)
                client[i]=int.Parse(clientVersion[i]);
        }
        if (client[0] < serv[0])
        {
            UIDialog.Open(DataSet.text("ui_version_no_match"), new string[] { DataSet.text("ui_ok") }, OnVersionOK);
            return;
        }
        // A login started here is a fresh one, so the acknowledgement will switch screens and
        // report success to the SDK.
        Login.relogin = false;
        if (SDK.use_my_account)
        {
            ConnectToServer();
        }else
        {
            SDK.SDKLogin();
        }
    }
    void OnVersionOK(string msg)
    {
        UnityEngine.Application.OpenURL(DataSet.GetPlatform(SDK.platformId).url);
    }
    // duplicate login
    public static bool relogin = false;
    // error message
    public static string msg = null;
    // last account
    public static string last_account;
    // last password
    public static string last_password;
    
    // visitor login
    public static bool visitor;
    public static string visitor_name = string.Empty;

    public static string PP_account;
    public static GameWorld.Msg_s2c_LoginAck login_result;
    public static void OnLoginAck(Msg msg)
    {
        Debug.Log("OnLoginAck");
        ObjectManager.DestroyGameObject(GameUnion.Instance);
        GameUnion.Instance = null;
        MapInfo.Info = null;
        // SDK success is reported only for a fresh login, not for a relogin.
        if (!relogin)
            SDK.OnLoginSuccess();
        Engine.HideWaitingUI();
        
        GameWorld.Msg_s2c_LoginAck content = msg.BodyToObject<GameWorld.Msg_s2c_LoginAck>();
        login_result = content;
       
        // An empty result means success. The forbidden-account code shows the lock date, and any
        // other code is shown through the error table.
        if (string.IsNullOrEmpty(content.result))
        {

            // No player data means the account has no role yet. A fresh login then leaves the
            // login or account panel and opens role creation; a relogin does nothing further.
            if (content.playerData == null)
            {
                //start createrole---------------start createrole---------------start createrole
                if (!relogin)
                {
                    if (Instance != null)
                        Close();
                    else UIPanelCreateAccount.Close();
                    UICreatRole.Open();
                }
                return;
            }

            // Before the local player is replaced, the old one's details are passed to TDGAAccount
            // and the push settings, and then it is destroyed.
            if (GamePlayer.LocalPlayer != null)
            {
                TDGAAccount tD = TDGAAccount.SetAccount(SDK.GetUserUnicodeID(GamePlayer.LocalPlayer));
                tD.SetAccountName(GamePlayer.LocalPlayer.name);
                tD.SetLevel(GamePlayer.LocalPlayer.level);
                tD.SetGameServer(string.Format("{0}区", Login.selected.id));
                SDK.SetPushNotifyInfo(GamePlayer.LocalPlayer);
                ObjectManager.DestroyGameObject(GamePlayer.LocalPlayer);
            }
            NetSerialize ns = new NetSerialize();
            ns.fromJSONString(Util.bytesToString(content.playerData));
            GamePlayer.LocalPlayer = (GamePlayer)ns.Objects[0];
            //enter tablepanel---------------enter tablepanel---------------enter tablepanel
            if (!relogin)
            {
                if (Instance != null)
                    Close();
                else UIPanelCreateAccount.Close();
                MainTable.Open();

            }

            // After a relogin the screens stay as they are. If the current map is one of the two
            // battle kinds, it rechecks its result.
            if (relogin)
            {
                GameMapFB gf = GameMap.Instance as GameMapFB;
                if (gf != null)
                {
                    gf.CheckBattleResultAfterRelogin();
                }
                GameMapActivity ga = GameMap.Instance as GameMapActivity;
                if (ga != null)
                {
                    ga.CheckBattleResultAfterRelogin();
                }
            }
            
        }
        else if (content.result == "error_forbidden_account")
        {
            UIDialog.Open(string.Format(DataSet.text("ui_account_no_in_1"), content.lock_date));
            return;
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString( content.result));
            return;
        }
    }

    void OnBackClick(GameObject go)
    {
        Destroyserobj();
        spritebk.SetActive(false);
    }
    #endregion
    #region delegate

    void OnDestroy()
    {
        Instance = null;
        // Saves today's day of the month with the settings whenever the screen is destroyed.
        Engine.Setting.last_show_day = System.DateTime.Now.Day;
        Engine.SaveUserSetting();
    }

    public static Login Instance;
    public static Login Open()
    {
        if (Instance != null)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[2]).GetComponent<Login>();
        return Instance;
    }

    public static void Close()
    {
        // Runs before the null check, so audio comes back on even when no screen is open.
        UnityEngine.GameObject.Find("UIManager").audio.enabled = true;
        if (Instance == null)
            return;

        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
    #endregion
}
