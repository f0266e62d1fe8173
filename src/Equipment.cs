/*
 * A clickable slot in the equipment bag that holds one item id. A click writes that id into the
 * shared PopPanel instance, fills its detail and compound panels, and slides both into place.
 * PopPanel must already be open with its card set, because EquipmentInfo reads both the card and
 * the id.
 */
using UnityEngine;
/// <summary>
/// 人物装备背包
/// </summary>
public class  Equipment : MonoBehaviour
{

    public UITexture equipmentimage;
    public UISprite beyondlv;
    /// <summary>
    /// Item id for this slot. PopPanel.CardPartEquipments assigns it, and OnClick passes it to
    /// PopPanel as the selected item.
    /// </summary>
    public int index;
    private void Start()
    {
       
        
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void OnClick()
    {
        PopPanel.Instance.id = index;
        PopPanel.Instance.EquipmentInfo();
        iTween.MoveTo(PopPanel.Instance.popdlg,iTween.Hash("position",new Vector3(0,0,0),"islocal",true,"time",0.5f));
            
        PopPanel.Instance.introfpanel.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0,-30,0);
        PopPanel.Instance.introfpanel.gameObject.AddMissingComponent<SpringPanel>().enabled = true;
        PopPanel.Instance.btnequip.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_eq_in") ; 
        // Marks the selection as a bag item, so PopPanel.OnEquip treats id as the item to put on.
        PopPanel.Instance.have = 1;
        PopPanel.Instance.btnequip.gameObject.SetActive(true);
        // If the package holds none of this item, the equip button is hidden again.
        if (GamePlayer.LocalPlayer.Package.ItemNumber(index) == 0)
        {
            PopPanel.Instance.btnequip.gameObject.SetActive(false);
        }
        iTween.MoveTo(PopPanel.Instance.popdlg.gameObject,iTween.Hash("position",new Vector3(-200f,0f,0f),"islocal",true));
        PopPanel.Instance.popcompound.gameObject.SetActive(true);
        iTween.MoveTo(PopPanel.Instance.popcompound.gameObject, iTween.Hash("position", new Vector3(205f, 0f, 0f), "islocal", true));
        Debug.Log("动画效果");
        PopPanel.Instance.popcompound.EquipmentInfo(index);
    }

}
