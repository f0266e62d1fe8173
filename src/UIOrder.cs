/*
 * Fills one purchase row from a config_order: it stores the order and sets the price, title,
 * description and icon texture. English always swaps the price label for numdescription.
 * Traditional Chinese swaps only when numdescription is non-empty. Other languages keep the cost
 * followed by the currency text.
 */
using UnityEngine;

public class UIOrder : MonoBehaviour {

    public UILabel labelName;
    public UILabel labelDescription;
    public UITexture spriteIcon;
    public UILabel cangetdiam;
    public UILabel translabelName;

    public GameObject doubleFlag;
    public GameObject tuijian;
    public GameObject zengsong;

    /// <summary>
    /// TopUpPanel.OnPlaceOrder reads order.id from this field, so Init must run before the row is
    /// clicked.
    /// </summary>
    public config_order order;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(config_order order) {
        this.order = order;
        this.labelName.text = order.cost + DataSet.text("ui_rmb");
        if (Engine.Setting.langulage == UserSetting.Langulage.english) {
            this.labelName.gameObject.SetActive(false);
            this.translabelName.gameObject.SetActive(true);
            this.translabelName.text = order.numdescription;
        }
        else if (Engine.Setting.langulage == UserSetting.Langulage.traditional_chinese) {
            if(!string.IsNullOrEmpty(order.numdescription)) {
                this.labelName.gameObject.SetActive(false);
                this.translabelName.gameObject.SetActive(true);
                this.translabelName.text = order.numdescription;
            }
        }
        this.cangetdiam.text = order.title;
        this.labelDescription.text = order.description;
        this.spriteIcon.mainTexture = ResourceManager.LoadTexture(order.icon);
    }
}
