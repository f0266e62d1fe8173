/*
 * Asks the player to confirm swapping one item for another. Open spawns the panel under the object
 * named UIFactory and stores both item ids. Start then shows their icons. Confirming sends an
 * equip request for the second item, using the card and slot taken from the factory's equip panel.
 */
using UnityEngine;

public class PopReplacePanel : MonoBehaviour
{ 
	public UITexture[] image;
    public UIImageButton cancel;
    public UIImageButton confirm;
    int id_p;
    int id_l;
	
    public static PopReplacePanel Instance;
    
	void Start()
    {
        UIEventListener.Get(cancel.gameObject).onClick = OnCanl;
        UIEventListener.Get(confirm.gameObject).onClick = OnConfirm;

        // Start runs after Open has set id_p and id_l, so the icons show the ids passed to Open.
        ReplaceInfo();
	}
	
	void Update() 
	{
	
	}
    
    public void ReplaceInfo()
    {
        image[0].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id_p).icon);
        image[1].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id_l).icon);
    }

    public void OnCanl(GameObject go)
    {
        Close();
    }

    public void OnConfirm(GameObject go)
    {
        GamePlayer.Msg_c2s_Equip msg = new GamePlayer.Msg_c2s_Equip();
        msg.card = UIFactory.Instance.equippanel.card.GetID();
        msg.item = id_l;
        msg.slot = UIFactory.Instance.equippanel.solt;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_EquipCard, msg);
    }

    void OnDestroy()
    {
        // Clears the static reference however the object is destroyed, so the next Open builds a
        // fresh panel.
        Instance = null;
    }

    public static PopReplacePanel Open(int id1, int id2)
    {
        // A panel that is already open is returned without taking id1 and id2.
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(GameObject.Find("UIFactory"),
            (GameObject)Resources.Load("UIReplacePanel")).GetComponent<PopReplacePanel>();
        Instance.id_p = id1;
        Instance.id_l = id2;
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        Destroy(Instance.gameObject);
        Instance = null;
    }
};
