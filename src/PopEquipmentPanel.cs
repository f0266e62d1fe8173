/*
 * Shows an equipment item's details and its crafting recipe, and sends the crafting request.
 * EquipmentInfo fills the icon, name, owned count, description and gold cost, then PieceSetShow
 * builds up to three ingredient rows and records their ids in `pieceid`. The piece buttons open
 * the drop guide for those ids. OnCompound sends the compound message for `equipid`;
 * OnCompoundEquipAck hides the waiting UI and, on success, refreshes the laboratory and redraws
 * this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopEquipmentPanel : MonoBehaviour {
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
	
	public UIImageButton btnuplv;
	public UILabel uplvcost;
	public int equipid;

    public UIButton[] piece;
 
    /// <summary>
    /// Holds the ingredient ids in recipe order, compacted. It is rebuilt by each PieceSetShow call
    /// and read by the piece button handlers.
    /// </summary>
    private List<int> pieceid = new List<int>();

	// Use this for initialization
	void Start () {
		// The piece button array must have at least three entries for this wiring.
		UIEventListener.Get(btnuplv.gameObject).onClick = OnCompound;
        UIEventListener.Get(piece[0].gameObject).onClick = OnPiece1;
        UIEventListener.Get(piece[1].gameObject).onClick = OnPiece2;
        UIEventListener.Get(piece[2].gameObject).onClick = OnPiece3;
	}
	
	// Update is called once per frame
	void Update () {
    }

    public void OnPiece1(GameObject go)
    {
        Debug.Log("id"+pieceid[pieceid.Count - 1]);
        // Reads the first recorded ingredient. If PieceSetShow has found none, the list index
        // throws ArgumentOutOfRangeException; OnPiece2 and OnPiece3 need two and three entries.
        PopDropGuidePanel.Open(pieceid[0]);
    }
    public void OnPiece2(GameObject go)
    {
        Debug.Log("id" + pieceid[pieceid.Count - 1]);
        PopDropGuidePanel.Open(pieceid[1]);
    }
    public void OnPiece3(GameObject go)
    {
        Debug.Log("id" + pieceid[pieceid.Count - 1]);
        PopDropGuidePanel.Open(pieceid[2]);
    }
	public void OnCompound(GameObject go)
	{
		GamePlayer.Msg_c2s_CompoundEquip msg = new GamePlayer.Msg_c2s_CompoundEquip();
        msg.id = equipid;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CompoundEquip, msg);
		Engine.ShowWaitingUI();
	}

	public void OnCompoundEquipAck(Msg msg)
	{
		Engine.HideWaitingUI();
		// An empty error string means success. Otherwise the error code is turned into a message
		// through DataSet.GetErrorString.
		GamePlayer.Msg_s2c_CompoundEquipAck result = msg.BodyToObject<GamePlayer.Msg_s2c_CompoundEquipAck>();
		Debug.Log(result.result);
		if(string.IsNullOrEmpty(result.error))
		{
			UIDialog.Open(DataSet.text("ui_hc_success"));
			UILaboratory.Instance.FrushProps();
			UILaboratory.Instance.UpdateMoney();
            UILaboratory.Instance.UpdateMark();
			// Redraws the same equipment so the owned count and ingredient counts reflect the
			// crafting result.
			EquipmentInfo(equipid);
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(result.error));
		}
	}
	
	
	public void EquipmentInfo(int id){
        // An id of 0 only shows a dialog; equipid and the displayed content stay as they were.
        if (id == 0)
        {
            UIDialog.Open(DataSet.text("ui_not_select_eq"));
            return;
        }
		equipid=id;
		equipimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(id).icon);
		equipmentname.text=DataSet.GetItem(id).name;
		equipmentnum.text=string.Format(DataSet.text("ui_c1"),GamePlayer.LocalPlayer.Package.ItemNumber(id));
		equipmentdescription.text=GamePlayer.GetItemDetailInfo(id, null);
		
		//这里实时获取描述的高度然后自动适应Scollview的高度
		equipmentdescription.GetComponent<UIWidget>().ResizeCollider();
		
		
		image.spriteName=DataSet.GetItem(id).icon;
						
		uplvcost.text=DataSet.GetItem(id).gold.ToString();
		
		tip.text=DataSet.text("ui_need_props");
		PieceSetShow(id);
	}
	
	/// <summary>
	/// Only nonzero recipe slots are kept, packed to the front. For example item1 = 0, item2 = 7
	/// and item3 = 9 fill rows 0 and 1 with 7 and 9, hide row 2, and make pieceid [7, 9].
	/// </summary>
	public void PieceSetShow(int id){
		pieceid.Clear();
		eq[0].SetActive(false);
		eq[1].SetActive(false);
		eq[2].SetActive(false);
		
		int count=0;
		
		ArrayList itemid = new ArrayList();
        ArrayList num = new ArrayList();
        
		itemid.Clear();
		num.Clear();
		
		if(DataSet.GetItem(id).item1!=0){
			count++;
			itemid.Add(DataSet.GetItem(id).item1);
			num.Add(DataSet.GetItem(id).num1);
            pieceid.Add(DataSet.GetItem(id).item1);
        Debug.Log("id" + pieceid[pieceid.Count - 1]);
		}
		if(DataSet.GetItem(id).item2!=0){
			count++;
			itemid.Add(DataSet.GetItem(id).item2);
			num.Add(DataSet.GetItem(id).num2);
           pieceid.Add(DataSet.GetItem(id).item2);
            Debug.Log("id" + pieceid[pieceid.Count - 1]);
		}
		if(DataSet.GetItem(id).item3!=0){
			count++;
			itemid.Add(DataSet.GetItem(id).item3);
			num.Add(DataSet.GetItem(id).num3);
           pieceid.Add(DataSet.GetItem(id).item3);
            Debug.Log("id" + pieceid[pieceid.Count - 1]);
		}
		
		for(int i=0;i<count;i++){
			eq[i].SetActive(true);
			// Shows owned/required, for example "3/5". The ArrayLists hold boxed ints, hence the
			// casts.
			neednum[i].text=string.Format("{0}/{1}",GamePlayer.LocalPlayer.Package.ItemNumber((int)itemid[i]),(int)num[i]);
			needimage[i].mainTexture=ResourceManager.LoadIcon(DataSet.GetItem((int)itemid[i]).icon);
			needname[i].text=DataSet.GetItem((int)itemid[i]).name;
		}
	}
}
