/*
 * Shows an item's icon and owned count in a grid cell and responds to taps and presses depending
 * on which screen is open. A click offers to put the item into the diamond bag if that popup
 * exists. When the laboratory is open, a click slides its panel into view and opens the storage,
 * parts or equipment detail popup, chosen by the laboratory's tab index. Holding the press shows a
 * name-and-description bubble on the quick-battle gain and lucky-prize panels, and releasing it
 * hides the bubble.
 */
using UnityEngine;

public class CallProps : MonoBehaviour 
{
	public UITexture propsimage;
	public UILabel propsnum;
	
	/// <summary>
	/// Used directly as the item id in DataSet.GetItem and Package.ItemNumber.
	/// </summary>
	public int index;//道具序号
	
	public UISprite canmark;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	
	
	public void OnClick(){
		if(PopDiamBag.Instance != null)
		{
			// The confirm dialog opens without stopping the method; the laboratory handling below
			// still runs if that screen also exists.
			UIDialog.Open(DataSet.text("ui_really_in_diam_q"), new string[]{DataSet.text("ui_ok"), DataSet.text("ui_cancel")}, OnsedMsg);
		}
		if(UILaboratory.Instance == null)
			return;
		
		// Skips the tween when the panel already sits at x = 170, so repeated clicks don't restart
		// the slide. Otherwise it moves to local (170, 10) over 0.3 s after a 0.1 s delay.
		if(UILaboratory.Instance.movepanel.transform.localPosition.x!=170f)
		iTween.MoveTo(UILaboratory.Instance.movepanel,iTween.Hash
		              (
		               "position",new Vector3(170f,10f,0f),
		               "islocal",true,
		               "time",0.3f,
		               "delay",0.1f
		               ));
		
		UILaboratory.Instance.poppanels.SetActive(true);
		
		if(UILaboratory.Instance.index==0)
		{
			UILaboratory.Instance.popstoragepanel.gameObject.SetActive(true);
			// AddMissingComponent reuses an existing SpringPanel or adds one. Setting the target
			// and enabling it springs the intro panel toward local (0, 60, 0), which brings its
			// content back to the top.
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.popstoragepanel.intrpanel).target=new Vector3(0f,60f,0f);
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.popstoragepanel.intrpanel).enabled=true;
			UILaboratory.Instance.poppartspanel.gameObject.SetActive(false);
			UILaboratory.Instance.popequipmentpanel.gameObject.SetActive(false);
			
			// Item types 1 and 2 open storage info in mode 1. Types 0, 3 and 5 open it in mode 0.
			// Any other type leaves the popup showing its previous content.
			if(DataSet.GetItem(index).type==1||DataSet.GetItem(index).type==2){
				UILaboratory.Instance.popstoragepanel.PropsInfo(index,1);
			}else if(DataSet.GetItem(index).type==0||DataSet.GetItem(index).type==3){
				UILaboratory.Instance.popstoragepanel.PropsInfo(index,0);				
			}else if(DataSet.GetItem(index).type==5){
				UILaboratory.Instance.popstoragepanel.PropsInfo(index,0);				
			}
		}
		if(UILaboratory.Instance.index==1)
		{
			UILaboratory.Instance.popstoragepanel.gameObject.SetActive(false);
			UILaboratory.Instance.poppartspanel.gameObject.SetActive(true);
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.poppartspanel.intrpanel).target=new Vector3(0f,60f,0f);
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.poppartspanel.intrpanel).enabled=true;
			UILaboratory.Instance.popequipmentpanel.gameObject.SetActive(false);
			UILaboratory.Instance.poppartspanel.PartsInfo(index);
		}
		
		if(UILaboratory.Instance.index==2)
		{
			UILaboratory.Instance.popstoragepanel.gameObject.SetActive(false);
			UILaboratory.Instance.poppartspanel.gameObject.SetActive(false);
			UILaboratory.Instance.popequipmentpanel.gameObject.SetActive(true);
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.popequipmentpanel.intrpanel).target=new Vector3(0f,60f,0f);
			NGUITools.AddMissingComponent<SpringPanel>(UILaboratory.Instance.popequipmentpanel.intrpanel).enabled=true;
			UILaboratory.Instance.popequipmentpanel.EquipmentInfo(index);
		}
	}
    /// <summary>
    /// OK stores this cell's item id in the static PopDiamBag.ItemID before calling
    /// DelegateDiamOnEquip, so the bag reads the chosen item.
    /// </summary>
    private void OnsedMsg(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            PopDiamBag.ItemID = index;
            PopDiamBag.Instance.DelegateDiamOnEquip();
            return;
        }
    }
	
	
	public void OnPress(bool b){
		
		// Press bubbles are turned off whenever the laboratory or diamond-system screen exists.
		if(UILaboratory.Instance!=null||UIDiamondSystemPanel.Instance!=null)
			return;
		if(b){
			if(PopQuickBattleGainPanel.Instance!=null){
				PopQuickBattleGainPanel.Instance.bubble.SetActive(true);
				// The bubble text is the name, a blank line, then the description.
				PopQuickBattleGainPanel.Instance.bubble.transform.Find("Label").GetComponent<UILabel>().text=string.Format("{0}\n\n{1}",DataSet.GetItem(index).name,DataSet.GetItem(index).description);
			}
			
			if(UILuckyPrizePanel.Instance!=null){
				UILuckyPrizePanel.Instance.bubble.SetActive(true);
				UILuckyPrizePanel.Instance.bubble.transform.Find("Label").GetComponent<UILabel>().text=string.Format("{0}\n\n{1}",DataSet.GetItem(index).name,DataSet.GetItem(index).description);
			}
		}
		else{
			if(PopQuickBattleGainPanel.Instance!=null){
				PopQuickBattleGainPanel.Instance.bubble.SetActive(false);
				PopQuickBattleGainPanel.Instance.bubble.transform.Find("Label").GetComponent<UILabel>().text=string.Empty;
			}

			if(UILuckyPrizePanel.Instance!=null){
				UILuckyPrizePanel.Instance.bubble.SetActive(false);
				UILuckyPrizePanel.Instance.bubble.transform.Find("Label").GetComponent<UILabel>().text=string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Must run after `index` is set; it reads the icon and the package count for that item id.
	/// </summary>
	public void PropsInfo(){
		propsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(index).icon);
		propsnum.text=GamePlayer.LocalPlayer.Package.ItemNumber(index).ToString();
	}
}
