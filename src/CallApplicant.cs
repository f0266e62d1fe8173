/*
 * Shows one union applicant's portrait, name and level, and sends the local player's accept or
 * reject decision for that applicant to the server. ApplicantInfo has to run before a button is
 * pressed, because it stores the player id that both requests carry.
 */
using UnityEngine;

// 联盟申请人信息
public class callApplicant : MonoBehaviour
{
    public UITexture applicantimage;
    public UILabel applicantname;
    public BitmapFont applicantlevel;
    public GameObject state1; // 已加入用户
    public GameObject state2; // 未加入用户
    public UIImageButton acceptbtn; // 同意
    public UIImageButton refusebtn; // 拒绝
    public UIImageButton invitebtn; // 邀请
    private long playerid;

	void Start() 
	{
        // The invite button is wired here like the other two.
        UIEventListener.Get(acceptbtn.gameObject).onClick = OnAccept;
        UIEventListener.Get(refusebtn.gameObject).onClick = OnRefuse;
        UIEventListener.Get(invitebtn.gameObject).onClick = OnInvite;
	}

    void Update() 
	{}

    #region = 操作 =
    // 同意
    public void OnAccept(GameObject go)
    {
        // Accept and reject send the same message type to the union's id and differ only in the
        // accept flag.
        GameUnion.Msg_c2s_AcceptPlayer req = new GameUnion.Msg_c2s_AcceptPlayer();
        req.playerId = playerid;
        req.accept = true;
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_AcceptPlayer, req);
    }
    //拒绝
    public void OnRefuse(GameObject go)
    {
        GameUnion.Msg_c2s_AcceptPlayer req = new GameUnion.Msg_c2s_AcceptPlayer();
        req.playerId = playerid;
        req.accept = false;
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_AcceptPlayer, req);
    }
    // 邀请
    public void OnInvite(GameObject go)
    {
    }
    #endregion

    public void ApplicantInfo(PlayerInfo info)
    {
        // A null info leaves the stored id and every shown field as they were.
        if (info == null)
        {
            return;
        }
        playerid = info.id;

        applicantimage.mainTexture = ResourceManager.LoadIcon(info.icon);

        applicantname.text = info.name;

        applicantlevel.number = info.level;
    }
}
