/*
 * Fills an arena matchup panel: InitInfo reads the local player and the chosen opponent from
 * UIJJC.Instance, writes each one's header stats into slot 0 or 1 of the header arrays, and calls
 * GroupInfo to draw their five card slots into the group 1 or group 2 widget sets. OnFight sends a
 * battle request for the stored opponent and shows a waiting UI. The static OnJJCFightAck hides
 * that UI and stores the reply in the static body. It then either loads the arena map with
 * OnLoadFinished as the callback or opens an error dialog. OnLoadFinished reads body, so body has
 * to be set before the load completes.
 */
using UnityEngine;

public class PopOpponentPanel : MonoBehaviour {
    public UITexture[] image; // 0:player 1:opponent
    public BitmapFont[] level;
    public UILabel[] name;
    public UISprite[] kuang;//品质
    /// <summary>
    /// Each starsN array holds the star indicators for card slot N-1 of the player group, and
    /// GroupInfo shows only the one at index star-1.
    /// </summary>
    public GameObject[] stars1;
    public GameObject[] stars2;
    public GameObject[] stars3;
    public GameObject[] stars4;
    public GameObject[] stars5;
    public UITexture[] robotimage;
    public BitmapFont[] showlevel1;

    /// <summary>
    /// The _2 arrays mirror the widget sets above for the opponent, drawn when the group number is
    /// 2.
    /// </summary>
    public UISprite[] kuang_2;//品质
    public GameObject[] stars1_2;
    public GameObject[] stars2_2;
    public GameObject[] stars3_2;
    public GameObject[] stars4_2;
    public GameObject[] stars5_2;
    public UITexture[] robotimage_2;
    public BitmapFont[] showlevel2;
    public BitmapFont[] data1;// 0:rank 1:winCount 2:fc()
    public BitmapFont[] data2;
    public UIImageButton backbtn;
    public UIImageButton fightbtn;
    /// <summary>
    /// Set by InitInfo and read by OnFight, so InitInfo must run before the fight button is
    /// pressed.
    /// </summary>
    public ArenaMemberInfo opponent;
    /// <summary>
    /// Static so that the static OnJJCFightAck and OnLoadFinished callbacks can share the last
    /// battle reply.
    /// </summary>
    static public GameWorld.Msg_s2c_BattleAck body;
	static public int[] item_b;//奖励道具的数量
    // Use this for initialization
    void Start(){
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(fightbtn.gameObject).onClick = OnFight;
    }

    // Update is called once per frame
    void Update(){

    }

    public void OnBack(GameObject go){
        gameObject.SetActive(false);
    }

    public void OnFight(GameObject go){
        GameWorld.Msg_c2s_Battle b = new GameWorld.Msg_c2s_Battle();
        b.op = opponent.id;
        // The request carries only the opponent id in op, sent under the arena battle message
        // type.
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ArenaBattle, b);
        // The waiting UI stays up until OnJJCFightAck hides it when the reply arrives.
        Engine.ShowWaitingUI();
    }

    /// <summary>
    /// idx selects an entry of UIJJC.Instance.opponent; the player side always comes from
    /// UIJJC.Instance.playerself.
    /// </summary>
    public void InitInfo(int idx){
        ArenaMemberInfo player = UIJJC.Instance.playerself;
        image[0].mainTexture = ResourceManager.LoadIcon(player.icon);
        level[0].number = player.level;
        name[0].text = player.name;
        data1[0].number = player.rank;
        data1[1].number = player.winCount;
        data1[2].number = player.fc();
        GroupInfo(player, 1);

        ArenaMemberInfo o = UIJJC.Instance.opponent[idx];
        image[1].mainTexture = ResourceManager.LoadIcon(o.icon);
        level[1].number = o.level;
        name[1].text = o.name;
        data2[0].number = o.rank;
        data2[1].number = o.winCount;
        data2[2].number = o.fc();
        GroupInfo(o,2);
        opponent = o;
    }

    /// <summary>
    /// Any group other than 1 or 2 changes nothing; each star array needs at least five elements.
    /// </summary>
    public void SetAllStarHide(int group){
        for (int k = 0; k < 5; k++) {
            if (group == 1) {
                stars1[k].SetActive(false);
                stars2[k].SetActive(false);
                stars3[k].SetActive(false);
                stars4[k].SetActive(false);
                stars5[k].SetActive(false);
            }
            if (group == 2) {
                stars1_2[k].SetActive(false);
                stars2_2[k].SetActive(false);
                stars3_2[k].SetActive(false);
                stars4_2[k].SetActive(false);
                stars5_2[k].SetActive(false);
            }
        }

    }

    /// <summary>
    /// Stars are hidden first so that the previous member's stars don't stay lit. star is 1-based,
    /// so a card with star 3 in slot 0 lights stars1[2]. It must lie between 1 and the array
    /// length.
    /// </summary>
    public void GroupInfo(ArenaMemberInfo gam, int groupi){
        SetAllStarHide(groupi);
        if (groupi == 1) {
            if (gam.cards[0] != null)
                stars1[gam.cards[0].star - 1].SetActive(true);
            if (gam.cards[1] != null)
                stars2[gam.cards[1].star - 1].SetActive(true);
            if (gam.cards[2] != null)
                stars3[gam.cards[2].star - 1].SetActive(true);
            if (gam.cards[3] != null)
                stars4[gam.cards[3].star - 1].SetActive(true);
            if (gam.cards[4] != null)
                stars5[gam.cards[4].star - 1].SetActive(true);
        }
        if (groupi == 2) {
            if (gam.cards[0] != null)
                stars1_2[gam.cards[0].star - 1].SetActive(true);
            if (gam.cards[1] != null)
                stars2_2[gam.cards[1].star - 1].SetActive(true);
            if (gam.cards[2] != null)
                stars3_2[gam.cards[2].star - 1].SetActive(true);
            if (gam.cards[3] != null)
                stars4_2[gam.cards[3].star - 1].SetActive(true);
            if (gam.cards[4] != null)
                stars5_2[gam.cards[4].star - 1].SetActive(true);
        }
        
        // The five slots are refreshed one by one, for filled and empty cards alike.
        RobotSetShow(0,gam,groupi);
        RobotSetShow(1,gam,groupi);
        RobotSetShow(2,gam,groupi);
        RobotSetShow(3,gam,groupi);
        RobotSetShow(4,gam,groupi);  
    }

    /// <summary>
    /// A filled slot shows its frame, the card definition's icon1 looked up by baseId, and the card
    /// level. An empty slot hides the frame, clears the texture and sets the level to 0; the frame
    /// color is set afterwards in both cases.
    /// </summary>
    public void RobotSetShow(int position,ArenaMemberInfo gam,int groupi) {
		if(groupi==1)
		{
	        if (gam.cards[position] != null) {
                kuang[position].gameObject.SetActive(true);
	            robotimage[position].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(gam.cards[position].baseId).icon1);
	            showlevel1[position].number = gam.cards[position].level;
	        }
	        else {
                kuang[position].gameObject.SetActive(false);
	            robotimage[position].mainTexture = null;
	            showlevel1[position].number = 0;
	        }
			QualityColor(position,gam);
		}
		if(groupi==2)
		{
			if (gam.cards[position] != null) {
                kuang_2[position].gameObject.SetActive(true);
	            robotimage_2[position].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(gam.cards[position].baseId).icon1);
	            showlevel2[position].number = gam.cards[position].level;
	        }
	        else {
                kuang_2[position].gameObject.SetActive(false);
	            robotimage_2[position].mainTexture = null;
	            showlevel2[position].number = 0;
	        }
			QualityColor2(position,gam);
		}
    }

    public void QualityColor(int pos,ArenaMemberInfo gam){
        if (gam.cards[pos] == null) {
			// An empty slot gets this fixed color even though its frame was just hidden.
			kuang[pos].color =new Vector4 (255f,255f,255f,1);
    	}else{
			// The quality comes from the card definition, not from the member's card, and
			// Util.quality_color maps it to a frame color.
			int quality = DataSet.GetCard(gam.cards[pos].baseId).quality;
			kuang[pos].color = Util.quality_color(quality);
		}
	}

    public void QualityColor2(int pos,ArenaMemberInfo gam){
        if (gam.cards[pos] == null) {
            kuang_2[pos].color =new Vector4 (255f,255f,255f,1);
        }else{
            int quality = DataSet.GetCard(gam.cards[pos].baseId).quality;
            kuang_2[pos].color = Util.quality_color(quality);
        }
    }

    /// <summary>
    /// Rebuilds the scene objects from body.scene and copies the reward counts to item_b whether or
    /// not there is a video. Only when body.video is non-empty is the first deserialized object
    /// treated as the GameMap and given the video node to serialize.
    /// </summary>
    static void OnLoadFinished(){
        NetSerialize ns = new NetSerialize();
        ns.fromJSONString(body.scene);
        Debug.Log(body.video);
		item_b=body.reward_itemNum;
        if (!string.IsNullOrEmpty(body.video)) {
            GameMap gm = (GameMap)ns.Objects[0];
            var doc = new JSDocument();
            var vel = new JSDocument.JSNode("root", body.video);
            gm.SerializeVideo(true, vel);
        }

    }

    /// <summary>
    /// An empty result string means success and starts the arena map load. Any other value is
    /// passed to DataSet.GetErrorString and shown in a dialog.
    /// </summary>
    static public void OnJJCFightAck(Msg msg){
        Debug.Log("竞技场返回");
        Engine.HideWaitingUI();
        body = msg.BodyToObject<GameWorld.Msg_s2c_BattleAck>();     
        Debug.Log(body.result);
        if (string.IsNullOrEmpty(body.result)) {
            Engine.Instance.LoadLevelAsync(DataSet.world.arena_static_map, OnLoadFinished);
        }else{
            UIDialog.Open( DataSet.GetErrorString(body.result) );
        }
    }
}
