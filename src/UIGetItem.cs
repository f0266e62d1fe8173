using UnityEngine;

public class UIGetItem : MonoBehaviour
{
    public UITexture txtIcon;
    public UILabel labelItem;

    public void Init(int id, int count)
    {
        // The id must exist, because cfg is used without a null check. The label shows the name,
        // then x, then the count.
        config_item cfg = DataSet.GetItem(id);
        txtIcon.mainTexture = ResourceManager.LoadIcon(cfg.icon);
        labelItem.text = cfg.name + "x" + count;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
