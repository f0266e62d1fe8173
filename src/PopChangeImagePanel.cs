/*
 * Lets the player pick a new profile icon from a grid of toggles and, after a cost confirmation,
 * asks the server to change it. Start fills the grid with the default icons, then with both icons
 * of each owned card that meets the quality, star and driver level minimums. It then preselects
 * the toggle matching the current icon. A toggle click stores that toggle's texture name in
 * imagestr, which is what the confirm dialog sends.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopChangeImagePanel : MonoBehaviour {

    public UIImageButton closebtn;
    public UIImageButton confirmbtn;
    public UIToggle toggleImagePrefab;
    public UIGrid root;

    /// <summary>
    /// The icon name to send. It starts as the current icon, so confirming without a click sends
    /// that icon unchanged.
    /// </summary>
    string imagestr="";

    List<UIToggle> listbtns = new List<UIToggle>();

	// Use this for initialization
	void Start () {
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
        UIEventListener.Get(closebtn.gameObject).onClick = Onclosebtn;

        for (int i = 0; i < DataSet.world.client_player_default_icons.Length; i++)
        {
            UIToggle btn = NGUITools.AddChild(root.gameObject, toggleImagePrefab.gameObject).GetComponent<UIToggle>();
            btn.GetComponentInChildren<UITexture>().mainTexture = ResourceManager.LoadIcon(DataSet.world.client_player_default_icons[i]);
            UIEventListener.Get(btn.gameObject).onClick = Ontogimage;
            listbtns.Add(btn);
        }

        for (int i = 0; i < GamePlayer.LocalPlayer.Package.cards.Count; i++)
        {
            GameCard card = GamePlayer.LocalPlayer.Package.cards[i];

            // A card qualifies only if it meets all three world minimums. It then adds two
            // toggles, one per icon.
            if (card.quality() >= DataSet.world.player_icon_card_min_quality
                && card.star() >= DataSet.world.player_icon_card_min_star
                && card.driver.GetMR().level >= DataSet.world.player_icon_card_min_driver)
            {
                UIToggle btn = NGUITools.AddChild(root.gameObject, toggleImagePrefab.gameObject).GetComponent<UIToggle>();
                btn.GetComponentInChildren<UITexture>().mainTexture = ResourceManager.LoadIcon(card.icon1());
                UIEventListener.Get(btn.gameObject).onClick = Ontogimage;
                listbtns.Add(btn);

                btn = NGUITools.AddChild(root.gameObject, toggleImagePrefab.gameObject).GetComponent<UIToggle>();
                btn.GetComponentInChildren<UITexture>().mainTexture = ResourceManager.LoadIcon(card.icon2());
                UIEventListener.Get(btn.gameObject).onClick = Ontogimage;
                listbtns.Add(btn);
            }
        }

        imagestr = GamePlayer.LocalPlayer.icon;

        foreach (UIToggle tog in listbtns)
        {
            // Matching relies on the loaded texture's name equaling the icon string; the first
            // match is selected.
            if (tog.GetComponentInChildren<UITexture>().mainTexture.name == GamePlayer.LocalPlayer.icon)
            {
                tog.value = true;
                break;
            }
        }

        // Asks the grid to lay out the toggles added above.
        root.repositionNow = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only the ok label acts. It sends the change request, addressed to the world object's id, and
    /// shows the waiting UI.
    /// </summary>
    void onBtn(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            GameWorld.Msg_c2s_ChangeIcon msg = new GameWorld.Msg_c2s_ChangeIcon();
            msg.icon = imagestr;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ChangeIcon, msg);
            Engine.ShowWaitingUI();
        }
    }

    public void OnConfirm(GameObject go)
    {
        UIDialog.Open(string.Format(DataSet.text("ui_cost_to_change_image_q1"),DataSet.world.player_change_icon_cost), new string[]{DataSet.text("ui_ok"),DataSet.text("ui_cancel")},onBtn);
    }

    public void Onclosebtn(GameObject go)
    {
        // Hides the panel without destroying it, so its toggles are kept.
        gameObject.SetActive(false);
    }

    public void Ontogimage(GameObject go)
    {
        imagestr = go.GetComponentInChildren<UITexture>().mainTexture.name;
        Debug.Log(imagestr);
    }
}
