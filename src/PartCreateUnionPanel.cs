/*
 * Runs the create-union form: the player picks an icon, enters a name and a declaration, and
 * confirming sends a create request to the world server. On a failed ack the handler shows the
 * server error. On success it replaces the menu with the new union's main panel and asks UIUnion
 * to refresh.
 */
using System;
using UnityEngine;

public class PartCreateUnionPanel : MonoBehaviour
{
    public UITexture unionimage;
    public UIInput unionname;
    public UIInput unionmanifesto;
    public UIImageButton backbtn;
    public UIImageButton quitbtn;
    public UIImageButton confirmbtn;
    public UIImageButton changeicon;
    public UILabel label_cost_diamond;

    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(quitbtn.gameObject).onClick = OnQuit;
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
        UIEventListener.Get(changeicon.gameObject).onClick = OnChangeIcon;

        // The cost shown is the world config value union_create_diamond, which is also the amount
        // reported after a successful creation.
        label_cost_diamond.text = DataSet.world.union_create_diamond.ToString();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Back and quit both close the form and show union1 again.
    /// </summary>
    public void OnBack(GameObject go)
    {
        DestroyInfo();
        this.gameObject.SetActive(false);
        UIUnion.Instance.union1.SetActive(true);
    }

    public void OnQuit(GameObject go)
    {
        DestroyInfo();
        this.gameObject.SetActive(false);
        UIUnion.Instance.union1.SetActive(true);
    }

    public void OnChangeIcon(GameObject go)
    {
        UIUnion.Instance.popchangeiconpanel.gameObject.SetActive(true);
    }

    public void DestroyInfo()
    {
    }

    public void OnConfirm(GameObject go)
    {
        // A request is sent only while the player is in no union; otherwise confirming does
        // nothing.
        if (GameUnion.Instance == null)
        {
            GameWorld.Msg_c2s_CreateUnion msg = new GameWorld.Msg_c2s_CreateUnion();
            // The icon is sent as the name of the texture currently shown in unionimage.
            msg.icon = unionimage.mainTexture.name;
            msg.name = unionname.value;
            msg.declaration = unionmanifesto.value;
            Client.Instance.SendMessage((int)GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_CreateUnion, msg);
            Engine.ShowWaitingUI();
        }
    }

    public void OnCreateUnionAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_CreateUnionAck ack = msg.BodyToObject<GameWorld.Msg_s2c_CreateUnionAck>();
        if (String.IsNullOrEmpty(ack.error))
        {
            // Success is recorded through TDGAItem as one purchase costing union_create_diamond,
            // before the panels are swapped.
            TDGAItem.OnPurchase("购买创建联盟", 1, DataSet.world.union_create_diamond);

            this.gameObject.SetActive(false);
            UIUnion.Instance.union1.SetActive(false);
            UIUnion.Instance.partunion2.gameObject.SetActive(true);
            UIUnion.Instance.PanelAndMsgSend();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

}
