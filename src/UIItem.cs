using UnityEngine;

public class UIItem : MonoBehaviour
{
    public UITexture spriteItem;
    public UILabel labelCount;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void UpdateItem(int itemId, int count)
    {
        config_item item = DataSet.GetItem(itemId);
        // An unknown item id keeps the previous icon but still updates the count.
        if (item != null)
            spriteItem.mainTexture = ResourceManager.LoadIcon(item.icon);
        labelCount.text = count.ToString();
    }
}
