/*
 * Lets the player browse the super-evolution recipes in DataSet and request an evolution from the
 * server. For each recipe it shows the target card and its star, the three material cards, the
 * gold cost and the description. Start builds one toggle card per recipe and selects the one at
 * the static selected_index. Select, OnSelectCard and UpdateUI then route every choice into
 * _ev_id. OnSuperEvolution sends _ev_id with the waiting UI shown; OnSuperEvolutionAck hides it
 * and opens either the new-robot popup or an error dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelSuperEvolution : MonoBehaviour {

    public Card_IQS target_card_prefab;
    public GameObject targets_root;
    public GameObject[] target_stars;
    public UILabel target_name;
    public Card_IQSN[] material_cards;
    public GameObject btnSuperEvolution;
    public GameObject btnClose;
    public UILabel label_gold;
    public UILabel label_description;
    public GameObject btnNext;
    public GameObject btnPrev;

    /// <summary>
    /// Id of the recipe on display; OnPrev and OnNext treat it as the recipe's list index plus one.
    /// </summary>
    int _ev_id;

    /// <summary>
    /// Start consumes this value and resets it to 0, so later openings begin at the first recipe
    /// unless a caller sets it again beforehand.
    /// </summary>
    public static int selected_index = 0;

    List<Card_IQS> targets = new List<Card_IQS>();

	// Use this for initialization
	void Start () {
        for (int i = 0; i < DataSet.super_evolution.Count; i++)
        {
            config_super_evolution cse = DataSet.super_evolution[i];
            // Each card is initialised with the recipe id, and its click goes to OnSelectCard,
            // which reads the id back from the card.
            Card_IQS c = NGUITools.AddChild(targets_root, target_card_prefab.gameObject).GetComponent<Card_IQS>();
            c.Init(cse.id);
            UIEventListener.Get(c.gameObject).onClick = OnSelectCard;
            targets.Add(c);
        }
        targets_root.GetComponent<UIGrid>().Reposition();

        UIEventListener.Get(btnSuperEvolution).onClick = OnSuperEvolution;
        UIEventListener.Get(btnClose).onClick = OnClose;
        UIEventListener.Get(btnNext).onClick = OnNext;
        UIEventListener.Get(btnPrev).onClick = OnPrev;
        // Assumes selected_index is within the number of recipes.
        Select(selected_index);
        selected_index = 0;
    }
    // 选中第 index 个
    void Select(int index)
    {
        Card_IQS c = targets[index];
        UIToggle toggle = c.GetComponent<UIToggle>();
        // Setting the toggle marks the card as chosen in the grid; OnSelectCard is then called
        // directly so the rest of the display follows.
        toggle.value = true;
        OnSelectCard(c.gameObject);

    }
    void OnPrev(GameObject go)
    {
        // With 5 recipes and _ev_id 1, the index becomes -1 and wraps to 4. In OnNext, _ev_id 5
        // gives 5, which wraps to 0.
        int index = _ev_id - 1;
        index--;

        if (index < 0) index = DataSet.super_evolution.Count - 1;
        Select(index);
        
    }
    void OnNext(GameObject go)
    {
        int index = _ev_id - 1;
        index++;

        if (index >= DataSet.super_evolution.Count) index = 0;
        Select(index);
    }

    void OnClose(GameObject go)
    {
        Close();
        UIHandBookPanel.Open();
    }

    public void OnSuperEvolutionAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_SuperEvolutionAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_SuperEvolutionAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            PopGetRobotPanel2.Open();
            // A non-zero item_num is passed on to the popup as an extra item count, alongside the
            // new card's id and star.
            if (ack.item_num != 0)
            {
                PopGetRobotPanel2.Instance.ishave = true;
                PopGetRobotPanel2.Instance.state2num = ack.item_num;
            }
            
            PopGetRobotPanel2.Instance.NewRobotInfo(ack.card_id, ack.card_star);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void OnSuperEvolution(GameObject go)
    {
        GamePlayer.Msg_c2s_SuperEvolution req = new GamePlayer.Msg_c2s_SuperEvolution();
        // Only the recipe id is sent; the result comes back through OnSuperEvolutionAck.
        req.se_id = _ev_id;

        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_SuperEvolution, req);
        Engine.ShowWaitingUI();
    }

    void OnSelectCard(GameObject go)
    {
        Card_IQS c = go.GetComponent<Card_IQS>();
        
            UpdateUI(c.ev_id);
        
    }

	// Update is called once per frame
	void Update () {
	
	}


    public void SetAllStarHide()
    {
        // Expects target_stars to hold at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            target_stars[i].SetActive(false);
        }
    }
    public void UpdateUI(int ev_id)
    {
        _ev_id = ev_id;

        config_super_evolution c = DataSet.GetSuperEvolution(ev_id);

        SetAllStarHide();
        // star_target is 1-based, so a 3-star target lights target_stars[2].
        target_stars[c.star_target - 1].gameObject.SetActive(true);
                
        target_name.text = DataSet.GetCard(c.card_target).name;

        material_cards[0].Init(c.card1, c.star1);
        material_cards[1].Init(c.card2, c.star2);
        material_cards[2].Init(c.card3, c.star3);

        label_gold.text = string.Format(DataSet.text("ui_cost_jb_1"), c.gold);
        label_description.text = c.description;
        UIActorModle.Instance.ShowCardModel(c.card_target);
    }


    void OnDestroy()
    {
        Instance = null;
    }
    public static UIPanelSuperEvolution Instance;
    public static UIPanelSuperEvolution Open()
    {
        if (UIPanelSuperEvolution.Instance != null)
        {
            return UIPanelSuperEvolution.Instance;
        }
        // The "UIPanelSuperEvolution" prefab is instantiated under the UI manager's root. Later
        // calls return the existing panel until Close or OnDestroy clears Instance.
        UIPanelSuperEvolution.Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UIPanelSuperEvolution")).GetComponent<UIPanelSuperEvolution>();
        return UIPanelSuperEvolution.Instance;
    }
    public static void Close()
    {
        if (UIPanelSuperEvolution.Instance == null)
            return;
        GameObject.Destroy(UIPanelSuperEvolution.Instance.gameObject);
        // Instance is cleared at once, although Unity destroys the object at frame end, so Open
        // can build a new panel straight away.
        UIPanelSuperEvolution.Instance = null;
    }
}
