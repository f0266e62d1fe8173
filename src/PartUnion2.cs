/*
 * Drives the main panel shown to a union member. It has a header with icon, name, id, member count
 * and notice, a scroll list with one CallMember row per member, and buttons that open the
 * barracks, battles, build, record and shop panels. The management button is shown only to a
 * member whose level is not 0. Its Mark badge is set from UIUnion: each frame Update checks the
 * ispartack flag, shows the badge if applicants is non-empty, and clears the flag so each signal
 * is handled once.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartUnion2 : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UITexture unionimage;
    public UILabel unionname; 
    public UILabel unionid;
    public UILabel unionmember;
    public UILabel unionnotice;
	
    public UIImageButton Unionmanagebtn;
    public UIImageButton unionbarrcaks;
    public UIImageButton unionbattles;
    public UIImageButton unionbuild;
    public UIImageButton unionsalary;
    public UIImageButton unionshop;
    public FlyRecordPanel RecordPanel;

    [System.NonSerialized]
    private ArrayList memberobj = new ArrayList();

    void Start()
    {
        // The build button starts disabled.
        unionbuild.isEnabled=false;
        UIEventListener.Get(Unionmanagebtn.gameObject).onClick = OnManage;
        UIEventListener.Get(unionbarrcaks.gameObject).onClick = OnBarracks;
        UIEventListener.Get(unionbattles.gameObject).onClick = OnBattles;
        UIEventListener.Get(unionbuild.gameObject).onClick = OnBuild;
        UIEventListener.Get(unionsalary.gameObject).onClick = OnSalary;
        UIEventListener.Get(unionshop.gameObject).onClick = OnShop;
    }

    /// <summary>
    /// While ispartack is false nothing happens, so the badge keeps its last state until UIUnion
    /// raises the flag again.
    /// </summary>
    private void delayset()
    {
        if (UIUnion.Instance.ispartack)
        {
            if (UIUnion.Instance.applicants.Length != 0)
            {
                Unionmanagebtn.transform.Find("Mark").gameObject.SetActive(true);
            }
            else
            {
                Unionmanagebtn.transform.Find("Mark").gameObject.SetActive(false);
            }
            UIUnion.Instance.ispartack = false;
        }
    }

    void Update()
    {
        delayset();
    }

    public void OnManage(GameObject go)
    {
        UnionManagementBtns.Open();
    }
    public void OnBarracks(GameObject go)
    {
        // The barracks panel is activated before its list is built, and it opens on the own-cards
        // tab.
        UIUnion.Instance.partbarrackspanel.gameObject.SetActive(true);
        UIUnion.Instance.partbarrackspanel.UpdateRobotListWithNoSelect();
    }

    public void OnBattles(GameObject go)
    {
        UnionFightingPanel.Open();
    }

    public void OnBuild(GameObject go)
    {
        UIUnion.Instance.partunionbuildpanel.gameObject.SetActive(true);
    }

    public void OnSalary(GameObject go)
    {
        RecordPanel.gameObject.SetActive(true);
        // The record panel is filled from the union's logs.
        RecordPanel.CreateRecordList(GameUnion.Instance.logs);
    }

    public void OnShop(GameObject go)
    {
        UIUnion.Instance.unionshoppanel.SetAct(true);
        ShopPanel.shop012 = 1;
    }

    public void Union2Info()
    {
        // The badge is reset here; delayset turns it back on when UIUnion next raises ispartack
        // with applicants pending.
        Unionmanagebtn.transform.Find("Mark").gameObject.SetActive(false);
        unionimage.mainTexture = ResourceManager.LoadIcon(GameUnion.Instance.icon);
        unionname.text = GameUnion.Instance.name;
        unionid.text = string.Format(DataSet.text("ui_sys_put_id_1"), GameUnion.Instance.guid);
        unionmember.text = string.Format(DataSet.text("ui_union_member_2"), UIUnion.Instance.members.Length, DataSet.world.union_max_member_count);
        // The notice is prefixed with an NGUI colour tag.
        unionnotice.text = string.Format("[0099ff]{0}", GameUnion.Instance.notice);
    }

    public void CreateMemberList()
    {
        Union2Info();
        // The management button is hidden first and shown again only if the local player is found
        // with a level other than 0. When GameUnion.Instance is null or no member matches, level
        // stays 0 and the button stays hidden.
        Unionmanagebtn.gameObject.SetActive(false);
        int level = 0;
        string name = string.Empty;
        if (GameUnion.Instance != null)
        {
            Debug.Log(UIUnion.Instance.members.Length);
            for (int i = 0, j = UIUnion.Instance.members.Length; i < j; i++)
            {
                GameUnion.MemberInfo player = UIUnion.Instance.members[i];
                if (player.pi.id == GamePlayer.LocalPlayer.GetID())
                {
                    level = player.level;
                    name = player.pi.name;
                }
            }
            Debug.Log(level);
        }
        if (level != 0)
        {
            Unionmanagebtn.gameObject.SetActive(true);
        }

        DestroyMember();
        // Rows start at y = 130 and step down 100 units each. With fewer than three members, each
        // row's drag is disabled so the list cannot be scrolled.
        for (int index = 0, count = UIUnion.Instance.members.Length; index < count; index++)
        {
            var tmpGo = NGUITools.AddChild(father, son);
            CallMember bstinfo = tmpGo.GetComponent<CallMember>();
            bstinfo.transform.localPosition = new Vector3(0, 130 - 100 * index, 0);
            GameUnion.MemberInfo member = UIUnion.Instance.members[index];
            bstinfo.MemberInfo(member);
            memberobj.Add(bstinfo);
            if (count < 3)
                bstinfo.GetComponent<UIDragScrollView>().enabled = false;
        }
    }

    public void DestroyMember()
    {
        if (memberobj.Count != 0)
        {
            for (int i = 0; i < memberobj.Count; i++)
            {
                CallMember obj = memberobj[i] as CallMember;
                Destroy(obj.gameObject);
            }
            memberobj.Clear();
        }
    }

    public void OnSetNoticeAck(Msg msg)
    {
        GameUnion.Msg_s2c_SyncNotice ack = msg.BodyToObject<GameUnion.Msg_s2c_SyncNotice>();
        if (String.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_set_success"));
            UIUnion.Instance.partalternoticepanel.gameObject.SetActive(false);
            // On success the notice-edit panel is closed, and the label is redrawn from
            // GameUnion.Instance.notice rather than from the ack body.
            unionnotice.text = string.Format("[0099ff]{0}", GameUnion.Instance.notice);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }
}
