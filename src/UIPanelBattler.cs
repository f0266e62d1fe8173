/*
 * Shows the selected battler's portrait, level, HP, SP, rage and state icons. Init binds a battler
 * and shows the panel. It passes the battler to UIPanelSkillList and, when that list is open,
 * shows a path or selects a skill. It then lets UIPanelAction build the command menu. Update keeps
 * the numbers current every frame and rebuilds the state icons when their count changes. The In
 * and Out buttons slide the character view between two positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 战斗者显示面板
/// </summary>
public class UIPanelBattler : MonoBehaviour {

	public UILabel LabelName;
	
    public BitmapFont Level;

	public UISprite Icon1Frame;

	public UITexture SpriteIcon1;
	
	public UITexture SpriteIcon2;

	public UISlider SliderHP;

	public UISlider SliderEN;

	public UILabel LabelHP;

	public UILabel LabelEN;

	public UILabel LabelSP;

	public UILabel LabelRate;

	public UIGrid StateRoot;
	
	public UIButtonState2 BtnChangeCard;

    public GameObject btnIn;

    public GameObject btnOut;

	public GameObject charactorRoot;

    /// <summary>
    /// Captured in Start; OnClickOut restores it, and OnClickIn keeps its y.
    /// </summary>
    private Vector3 charactor_start_pos;

    /// <summary>
    /// Number of states at the last rebuild; Update compares it with the battler's current count.
    /// </summary>
    private int state_count = 0;

    Dictionary<GameBattler, int> btCount = new Dictionary<GameBattler, int>();
	
	private GameBattler _battler;

	public static UIPanelBattler Instance;

	private void Awake()
	{
		Instance = this;
		// The panel stays hidden until Init shows it.
		Hide();
	}

	private void Start()
    {
        UIEventListener.Get(btnIn).onClick = OnClickIn;
        UIEventListener.Get(btnOut).onClick = OnClickOut;
        btnIn.SetActive(true);
        btnOut.SetActive(false);
		charactor_start_pos = charactorRoot.transform.localPosition;
	}

	private void OnClickIn(GameObject go)
    {
        // Only x and z change: x becomes 380 and z becomes 0.
        charactorRoot.transform.localPosition = new Vector3(380, charactor_start_pos.y, 0);
        btnIn.SetActive(false);
        btnOut.SetActive(true);
    }

    private void OnClickOut(GameObject go)
    {
        charactorRoot.transform.localPosition = charactor_start_pos;
        btnIn.SetActive(true);
        btnOut.SetActive(false);
    }

	private void Update()
    {
        if (_battler != null)
        {
            SliderHP.value = ((float)_battler.hp / (float)_battler.maxhp());
            LabelHP.text = "HP " + _battler.hp + "/" + _battler.maxhp();
            LabelSP.text = "SP " + _battler.sp + "/" + _battler.maxsp();
            LabelRate.text = DataSet.text("ui_ql") + _battler.rage + "/" + _battler.maxrage();

            // Icons are rebuilt only when the number of states differs from the cached count.
            if (this.state_count != this._battler.States.Count)
            {
                this.UpdateState();
            }
        }
	}

    public void Init(GameBattler battler){
        GameBattler last = this._battler;
		Show();
        _battler = battler;
        this.Level.number = _battler.level();
		LabelName.text = battler.name();
		Icon1Frame.color = GameCard.GetQualityColor(_battler.quality());
        SpriteIcon1.mainTexture = ResourceManager.LoadIcon(battler.icon1());
        SpriteIcon2.mainTexture = ResourceManager.LoadIcon(battler.icon2());
		SliderHP.value = (float)battler.hp / (float)battler.maxhp();
		// Runs after _battler is assigned, so the icons belong to the new battler.
		this.UpdateState();
        UIPanelSkillList.Instance.battler = battler;
        // Only when the skill list is open: a battler that can move gets its path shown; one that
        // cannot move but has not ended its action gets a skill selected automatically.
        if ( UIPanelSkillList.Instance.gameObject.activeSelf ) {
            GameMapHand map = _battler.map as GameMapHand;
            if (battler.can_move)
            {
                map.ClearRange();
                map.ShowPath(battler);
            }
            else if (! battler.actionEnd)
            {
                UIPanelSkillList.Instance.AutoSelectedSkill();
            }
        }

        // The action menu decides for itself whether to appear for this battler.
        UIPanelAction.Instance.InitAction(battler);
	}

    public void UpdateState()
    {
        if (this._battler != null)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every old icon is reached.
            for (int i = 0; i < this.StateRoot.transform.childCount; i++)
            {
                GameObject.Destroy(this.StateRoot.transform.GetChild(i).gameObject);
            }
            int count = 0;
            foreach (int state_id in this._battler.States.Keys)
            {
                UITexture sprite = NGUITools.AddChild<UITexture>(this.StateRoot.gameObject);
                sprite.mainTexture = ResourceManager.LoadIcon(DataSet.GetState(state_id).icon);
                sprite.MakePixelPerfect();
                // Icons are spaced 50 units apart starting at 25: 25, 75, 125.
                sprite.transform.localPosition = new Vector3(count++ * 50 + 25, 0f, 0f);
            }
            this.state_count = this._battler.States.Count;
            this.StateRoot.repositionNow = true;
        }
    }

    public void Hide()
    {
		this.gameObject.SetActive(false);
	}

	public void Show()
    {
		this.gameObject.SetActive(true);
        this.UpdateState();
	}
	
	private void OnDestroy()
    {
		Instance = null;
	}
}
