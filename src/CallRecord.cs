/*
 * Shows one arena battle log entry with replay and share buttons. RecordInfo and RecordInfoUnion
 * store the log in thisid and fill the row from the opponent's side. They find that side by
 * comparing the log's target name with the local player's name or with the union's name. Replay
 * and share send world messages carrying that log's id. Sharing goes through a dialog whose chosen
 * label is handled by ChannelChoice.
 */
using UnityEngine;

public class CallRecord : MonoBehaviour {
    public UISprite resultmark;
    public UISprite varyrange;
    public UILabel varynum;
    public UITexture playerimage;
    public UILabel playername;
    public BitmapFont playerlevel;
    public UILabel battletime;
    public UIImageButton replaybtn;
    public UIImageButton sharebtn;
    GameArenaLog thisid;
    void Start()
    {
        UIEventListener.Get(replaybtn.gameObject).onClick = OnReplay;
        UIEventListener.Get(sharebtn.gameObject).onClick = OnShare;
    }

    void Update()
    {

    }
    public void OnReplay(GameObject go)
    {
        GameWorld.Msg_c2s_PlayVideo my = new GameWorld.Msg_c2s_PlayVideo();
        my.vedioId = thisid.GetID();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_PlayVideo, my);
        Engine.ShowWaitingUI();
    }
    public void OnShare(GameObject go)
    {
        // The union choice is offered only while GameUnion.Instance exists, so ChannelChoice can
        // only receive the union label then.
        if (GameUnion.Instance != null)
            UIDialog.Open(DataSet.text("ui_share_video_to"), new string[] { DataSet.text("ui_world"), DataSet.text("ui_union"), DataSet.text("ui_cancel") }, ChannelChoice);
          else
              UIDialog.Open(DataSet.text("ui_share_video_to"), new string[] { DataSet.text("ui_world"), DataSet.text("ui_cancel") }, ChannelChoice);
    }
    /// <summary>
    /// s is the clicked button's label, matched against the same localized texts used in OnShare.
    /// World sends channel 0 and union sends channel 1; cancel or any other label sends nothing.
    /// </summary>
    public void ChannelChoice(string s)
    {
        if (s == DataSet.text("ui_world"))
        {
            GameWorld.Msg_c2s_ShareVideo my = new GameWorld.Msg_c2s_ShareVideo();
            my.channel = 0;
            my.vedioId = thisid.GetID();
            my.text = string.Empty;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ShareVideo, my);
            return;
        }
        if (s == DataSet.text("ui_union"))
        {
            GameWorld.Msg_c2s_ShareVideo my = new GameWorld.Msg_c2s_ShareVideo();
            my.channel = 1;
            my.vedioId = thisid.GetID();
            my.text = string.Empty;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ShareVideo, my);
            return;
        }
        if (s == DataSet.text("ui_cancel")) { return; }
    }
    public void RecordInfo(GameArenaLog gal)
    {
        thisid = gal;
        //胜负标志
        ResultMarkSprite(gal);
        //名次变化标志
        if (UIJJC.Instance != null) { VarySprite(gal); }
        else { varyrange.gameObject.SetActive(false); }
        //名字、等级及头像编号
        playerimage.mainTexture = ResourceManager.LoadIcon(gal.targetName == GamePlayer.LocalPlayer.name ? gal.attackerIcon : gal.targetIcon);
        // If the local player is the log's target, the attacker is shown; otherwise the target is.
        // Icon, name and level all use this same test.
        playername.text = gal.targetName == GamePlayer.LocalPlayer.name ? gal.attackerName : gal.targetName;
        playerlevel.number = gal.targetName == GamePlayer.LocalPlayer.name ? gal.attackerLevel : gal.targetLevel;
        //战斗时间
        string s=gal.date.Substring(5);
        // The first five characters of the date are dropped, then one leading '0' is removed, so a
        // remainder starting "07" shows as "7".
        if (s.IndexOf('0') == 0) { s = s.Substring(1); }
        battletime.text = string.Format("{0}",s);
    }
    //军团战斗纪录
    public void RecordInfoUnion(GameArenaLog gal)
    {
        thisid = gal;
        //胜负标志
        ResultMarkSprite(gal);
        //名次变化标志
        if (UIJJC.Instance != null) { VarySprite(gal); }
        else { varyrange.gameObject.SetActive(false); }
        //名字、等级及头像编号
        playerimage.mainTexture = ResourceManager.LoadIcon(gal.targetName == GameUnion.Instance.name ? gal.attackerIcon : gal.targetIcon);
        // Same opponent choice as RecordInfo, but tested against the union's name, so
        // GameUnion.Instance must exist here.
        playername.text = gal.targetName == GameUnion.Instance.name ? gal.attackerName : gal.targetName;
        playerlevel.number = gal.targetName == GameUnion.Instance.name ? gal.attackerLevel : gal.targetLevel;
        //战斗时间
        string s = gal.date.Substring(5);
        if (s.IndexOf('0') == 0) { s = s.Substring(1); }
        battletime.text = string.Format("{0}", s);
    }
    public void ResultMarkSprite(GameArenaLog gal)
    {
        //胜负情况
        if (gal.victory) { resultmark.spriteName = "16竞技场_胜标志"; }
        else { resultmark.spriteName = "16竞技场_败标志"; }
    }
    /// <summary>
    /// A negative rankShift means the rank number fell, which is drawn as a rise: -3 shows the up
    /// sprite with 3 put into the "ui_up_1" text. Zero shows the hold sprite and "0". Positive
    /// values show the down sprite with their absolute value.
    /// </summary>
    public void VarySprite(GameArenaLog gal)
    {        
        if (gal.rankShift < 0)
        {
            //名次上升
            varyrange.spriteName = "16竞技场_提升标志";
            varynum.text = string.Format(DataSet.text("ui_up_1"),Mathf.Abs(gal.rankShift));
        }
        if (gal.rankShift == 0)
        {
            //名次不上下变化
            varyrange.spriteName = "16竞技场_维持标志";
            varynum.text = gal.rankShift.ToString();
        }
        if (gal.rankShift > 0)
        {
            //名次下降
            varyrange.spriteName = "16竞技场_降低标志";
            varynum.text = string.Format(DataSet.text("ui_down_1"), Mathf.Abs(gal.rankShift));
        }
    }

}
