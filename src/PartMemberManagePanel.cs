/*
 * Shows the member-management view. A header gives the member count against the cap and each
 * rank's count against its cap, and a scroll list has one CallMemberControl row per member. The
 * promotion and demotion acks either show the server error, or show a success message and ask
 * UIUnion to refresh through PanelAndMsgSend.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartMemberManagePanel : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UILabel unionmembermax;
    public UILabel unionmemberpositon;
    public UIImageButton backbtn;

    [System.NonSerialized]
    private ArrayList membermanageobj = new ArrayList();

    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
    }

    void Update()
    {

    }

    public void OnBack(GameObject go)
    {
        DestroyMemberManage();
        this.gameObject.SetActive(false);
    }

    public void MemManageInfo()
    {
        int count = UIUnion.Instance.members.Length;
        unionmembermax.text = string.Format(DataSet.text("ui_union_member_2"), count, DataSet.world.union_max_member_count);

        int colonelCount = 0;//军团长
        int captainCount = 0;//队长
        int memberCount = 0;//成员
        // Members whose level matches none of the three ranks are not counted.
        for (int index = 0; index < count; index++)
        {
            GameUnion.MemberInfo member = UIUnion.Instance.members[index];
            if (member.level == (int)GameUnion.LevelType.Colonel)
                colonelCount++;
            if (member.level == (int)GameUnion.LevelType.Captain)
                captainCount++;
            if (member.level == (int)GameUnion.LevelType.Soldier)
                memberCount++;
        }
        // Positions left after one fixed seat and the colonel and captain caps. For example, a cap
        // of 30 with 2 colonels and 5 captains gives 30 - 1 - 2 - 5 = 22.
        int unionunusedcount = DataSet.world.union_max_member_count - 1 - DataSet.world.union_max_colonel_count - DataSet.world.union_max_captain_count;
        // The first count/limit pair is fixed at 1 and 1. The others pair each rank's count with
        // its cap, and soldiers are shown against the computed remainder.
        unionmemberpositon.text = string.Format(DataSet.text("ui_union_member_8"), 1, 1, colonelCount, DataSet.world.union_max_colonel_count, captainCount, DataSet.world.union_max_captain_count, memberCount, unionunusedcount);
    }
    
    /// <summary>
    /// Rebuilds the header and then the list; rows start at y = 120 with x = -190 and step down 80
    /// units each.
    /// </summary>
    public void CreateMemberManageList()
    {
        MemManageInfo();

        DestroyMemberManage();
        for (int index = 0, count = UIUnion.Instance.members.Length; index < count; index++)
        {
            var tmpGo = NGUITools.AddChild(father, son);
            CallMemberControl bstinfo = tmpGo.GetComponent<CallMemberControl>();
            bstinfo.transform.localPosition = new Vector3(-190, 120 - 80 * index, 0);
            GameUnion.MemberInfo member = UIUnion.Instance.members[index];
            bstinfo.MemberControlInfo(member);
            membermanageobj.Add(bstinfo);
            // With fewer than four members, dragging is turned off on every row, so the short list
            // cannot be scrolled.
            if (count < 4)
                bstinfo.GetComponent<UIDragScrollView>().enabled = false;
        }
    }

    public void DestroyMemberManage()
    {
        if (membermanageobj.Count != 0)
        {
            for (int i = 0; i < membermanageobj.Count; i++)
            {
                CallMemberControl obj = membermanageobj[i] as CallMemberControl;
                Destroy(obj.gameObject);
            }
            membermanageobj.Clear();
        }
    }


    /// <summary>
    /// Promotion and demotion acks are handled the same way, differing only in the message type
    /// read.
    /// </summary>
    public void OnPosUpAck(Msg msg)
    {
        Debug.Log("职位升级");
        GameUnion.Msg_s2c_LevelUpAck ack = msg.BodyToObject<GameUnion.Msg_s2c_LevelUpAck>();
        if (String.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_union_member_change"));
            UIUnion.Instance.PanelAndMsgSend();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    public void OnPosDownAck(Msg msg)
    {
        Debug.Log("职位降级");
        GameUnion.Msg_s2c_LevelDownAck ack = msg.BodyToObject<GameUnion.Msg_s2c_LevelDownAck>();
        if (String.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_union_member_change"));
            UIUnion.Instance.PanelAndMsgSend();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }
}
