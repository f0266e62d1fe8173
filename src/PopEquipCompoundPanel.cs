/*
 * Shows one equipment item that can be compounded from up to three component pieces, with owned
 * and required counts for each piece and the compound cost. EquipmentInfo stores the item id and
 * fills the panel, and PieceSetShow rebuilds the piece slots and pieceid list. Clicking a piece
 * opens the drop guide for that piece id; Compound sends a request for the stored id and shows a
 * waiting UI, which OnCompoundEquipAck hides. On success the ack handler refreshes this panel and
 * the shared PopPanel so the new counts show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopEquipCompoundPanel : MonoBehaviour
{
    public UITexture equipimage;
    public UILabel equipmentname;
    public UILabel equipmentnum;
    public GameObject intrpanel;
    public UILabel equipmentdescription;
    public UISprite image;
    public UILabel tip;
    public UILabel[] neednum;
    public UITexture[] needimage;
    public UILabel[] needname;
    public GameObject[] eq;
    public UIImageButton btnuplv;//合成按钮
    public UILabel uplvcost; //骑兵水晶消耗
    public int equipid;
    /// <summary>
    /// Filled by PieceSetShow in the order of the item's non-zero component fields, so index i
    /// matches slot i.
    /// </summary>
    private List<int> pieceid = new List<int>();//碎片ID
    public UIButton[] piece;//碎片icon
    public UIImageButton btnclose;

    void Start()
    {
        UIEventListener.Get(btnuplv.gameObject).onClick = OnCompound;
        // Piece button i opens pieceid[i]; a button pressed before that many ids exist throws an
        // index error.
        UIEventListener.Get(piece[0].gameObject).onClick = OnPiece1;
        UIEventListener.Get(piece[1].gameObject).onClick = OnPiece2;
        UIEventListener.Get(piece[2].gameObject).onClick = OnPiece3;
        UIEventListener.Get(btnclose.gameObject).onClick = OnCls;
    }

    void Update()
    {

    }

    void OnCls(GameObject go)
    {
        this.gameObject.SetActive(false);
    }


    //碎片1
    public void OnPiece1(GameObject go)
    {
        Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        PopDropGuidePanel.Open(pieceid[0]);
    }
    //碎片2
    public void OnPiece2(GameObject go)
    {
        Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        PopDropGuidePanel.Open(pieceid[1]);

    }
    //碎片3
    public void OnPiece3(GameObject go)
    {
        Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        PopDropGuidePanel.Open(pieceid[2]);
    }
    //合成
    public void OnCompound(GameObject go)
    {
        GamePlayer.Msg_c2s_CompoundEquip req = new GamePlayer.Msg_c2s_CompoundEquip();
        // Sends the id stored by the last EquipmentInfo call; it is 0 if that call never ran.
        req.id = equipid;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CompoundEquip, req);
        Engine.ShowWaitingUI();
    }

    public void OnCompoundEquipAck(Msg msg)
    {
        Engine.HideWaitingUI();

        GamePlayer.Msg_s2c_CompoundEquipAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_CompoundEquipAck>();
        Debug.Log(ack.result);
        if (string.IsNullOrEmpty(ack.error))
        {

            UIDialog.Open(DataSet.text("ui_hc_success"));
            // Reloads owned counts after the server has consumed the pieces.
            EquipmentInfo(equipid);
            PopPanel.Instance.EquipmentInfo();

        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    //道具信息
    public void EquipmentInfo(int id)
    {
        // An id of 0 means nothing is selected; the stored equipid is left unchanged.
        if (id == 0)
        {
            UIDialog.Open(DataSet.text("ui_not_select_eq"));
            return;
        }
        equipid = id;
        equipimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id).icon); //icon
        equipmentname.text = DataSet.GetItem(id).name ;                             //name
        // The count comes from the local player's package at the time of the call.
        equipmentnum.text =string.Format(DataSet.text("ui_c1"), GamePlayer.LocalPlayer.Package.ItemNumber(id));//num
         equipmentdescription.text = GamePlayer.GetItemDetailInfo(id, null);  //description      
        // The description's collider is resized to match its new text.
        equipmentdescription.GetComponent<UIWidget>().ResizeCollider() ;
        image.spriteName = DataSet.GetItem(id).icon;
        uplvcost.text = DataSet.GetItem(id).gold.ToString();
        tip.text = DataSet.text("ui_need_props");
        PieceSetShow(id);
    }
    //碎片组合
    public void PieceSetShow(int id)
    {
        // All three slots are hidden and the list emptied first, so pieces of the previously shown
        // item never remain.
        pieceid.Clear();
        eq[0].SetActive(false);
        eq[1].SetActive(false);
        eq[2].SetActive(false);
        int n = 0;
        System.Collections.ArrayList piecenum = new System.Collections.ArrayList();
        System.Collections.ArrayList needitemid = new System.Collections.ArrayList();
        piecenum.Clear();
        needitemid.Clear();
        // A component id of 0 means that slot is unused; later non-zero components move up to fill
        // the gap.
        if (DataSet.GetItem(id).item1 != 0)
        {
            
            n++;
            needitemid.Add(DataSet.GetItem(id).item1);
            piecenum.Add(DataSet.GetItem(id).num1);
            pieceid.Add(DataSet.GetItem(id).item1);
            Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        }

        if (DataSet.GetItem(id).item2 != 0)
        {
           
            n++;
            needitemid.Add(DataSet.GetItem(id).item2);
            piecenum.Add(DataSet.GetItem(id).num2);
            pieceid.Add(DataSet.GetItem(id).item2);
            Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        }

        if (DataSet.GetItem(id).item3 != 0)
        {
            n++;
            needitemid.Add(DataSet.GetItem(id).item3);
            piecenum.Add(DataSet.GetItem(id).num3);
            pieceid.Add(DataSet.GetItem(id).item3);
            Debug.Log("id" + string.Format("{0}", pieceid[pieceid.Count - 1]));
        }
        // Example: item1 = 5 with num1 = 2 and item3 = 7 with num3 = 1 gives n = 2; slot 0 shows
        // owned/2 for item 5, slot 1 shows owned/1 for item 7, and slot 2 stays hidden.
        for (int i = 0; i < n; i++)
        {
            eq[i].SetActive(true);
            neednum[i].text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Package.ItemNumber((int)needitemid[i]), (int)piecenum[i]);
            needimage[i].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem((int)needitemid[i]).icon);
            needname[i].text = DataSet.GetItem((int)needitemid[i]).name;
        }
    }
}
