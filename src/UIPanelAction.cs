/*
 * Shows the command menu for the battler whose turn it is and forwards each choice to the current
 * GameMapHand. InitAction decides whether the panel appears and which buttons are shown or
 * enabled. The click handlers call into the map, hide the Grid while the map carries out the
 * command, and subscribe to one of the battler's end events. When that event fires, the handler
 * calls InitAction again and unsubscribes, so the menu is rebuilt once per finished command. The
 * mainMenus and subMenus properties return the buttons of the current menu level.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelAction : MonoBehaviour {

	/// <summary>
	/// Indexed by ActionType, so it needs at least five entries in the order Move, Back, Skill,
	/// Spirit, Wait.
	/// </summary>
	public UIImageButton2[] btnActionPrefab;

	public UISprite skillRoot;

	public UISprite spiritRoot;

	/// <summary>
	/// Every entry gets the OnSelectSkill handler; only slots 0 and 1 are filled, with skill1 and
	/// skill2, in OnSkill.
	/// </summary>
	public UISkill[] skillPrefab;

	/// <summary>
	/// Every entry gets the OnSelectSpiritSkill handler; only slots 0 and 1 are filled, with skill3
	/// and skill4, in OnSpiritSkill.
	/// </summary>
	public UISpiritSKill[] spiritSkillPrefab;

	public Animation Grid;

	public UIImageButton btnUndo;

	public static UIPanelAction Instance;

	private GameBattler _battler;

    /// <summary>
    /// Only active buttons are returned in array order, so whichever of Move or Back is hidden is
    /// left out.
    /// </summary>
    public Transform[] mainMenus
    {
        get
        {
            List<Transform> result = new List<Transform>();
            for (int i = 0; i < btnActionPrefab.Length; i++)
            {
                if (btnActionPrefab[i].gameObject.activeSelf)
                {
                    result.Add(btnActionPrefab[i].transform);
                }
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// The skill list wins when both roots are active, and with neither active the result is empty.
    /// Every entry of the chosen array is returned, whether or not each one is active.
    /// </summary>
    public Transform[] subMenus{
        get{
            List<Transform> result = new List<Transform>();
            if (skillRoot.gameObject.activeSelf)
            {
                for (int i = 0; i < skillPrefab.Length; i++)
                {
                    result.Add(skillPrefab[i].transform);
                }
            }
            else if (spiritRoot.gameObject.activeSelf)
            {
                for (int i = 0; i < spiritSkillPrefab.Length; i++)
                {
                    result.Add(spiritSkillPrefab[i].transform);
                }
            }
            return result.ToArray();
        }
     }

    /// <summary>
    /// The panel stays hidden until InitAction shows it.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        this.gameObject.SetActive(false);
    }

	private void Start()
    {
        UIEventListener.Get(btnActionPrefab[(int)ActionType.Move].gameObject).onClick = OnMove;
        UIEventListener.Get(btnActionPrefab[(int)ActionType.Back].gameObject).onClick = OnBack;
        UIEventListener.Get(btnActionPrefab[(int)ActionType.Skill].gameObject).onClick = OnSkill;
        UIEventListener.Get(btnActionPrefab[(int)ActionType.Spirit].gameObject).onClick = OnSpiritSkill;
        UIEventListener.Get(btnActionPrefab[(int)ActionType.Wait].gameObject).onClick = OnWait;
        UIEventListener.Get(btnUndo.gameObject).onClick = OnUndo;
        for (int i = 0; i < skillPrefab.Length; i++)
        {
            UIEventListener.Get(skillPrefab[i].gameObject).onClick = OnSelectSkill;
        }
        for (int i = 0; i < spiritSkillPrefab.Length; i++)
        {
            UIEventListener.Get(spiritSkillPrefab[i].gameObject).onClick = OnSelectSpiritSkill;
        }
	}

	private void Update()
    {
		
	}

	/// <summary>
	/// Each early return hides the panel: during video playback, when the map is not a GameMapHand,
	/// when it is not the local player's camp's turn, when the battler has no PlayerController, or
	/// when its action has ended.
	/// </summary>
	public void InitAction(GameBattler battler)
    {
        if (GameMap.IsPlayVideo)
        {
            this.gameObject.SetActive(false);
            return;
        }
        GameMapHand map = GameMap.Instance as GameMapHand;
        if (map == null)
        {
            this.gameObject.SetActive(false);
			return;
        }
        if (map.PlayCamp != map.LocalPlayerGroup.id)
        {
            this.gameObject.SetActive(false);
			return;
        }
        if (battler.controller == null || !(battler.controller is PlayerController))
        {
            this.gameObject.SetActive(false);
            return;
        }
		
		if (battler.actionEnd)
        {
			this.gameObject.SetActive(false);
			return;
		}
        this.gameObject.SetActive(true);
		this._battler = battler;
		// Three cases: a battler able to move gets an enabled Move; one that has already moved
		// gets an enabled Back instead; any other battler sees Move shown but disabled.
		if (battler.can_move){
			btnActionPrefab[(int)ActionType.Move].gameObject.SetActive(true);
			btnActionPrefab[(int)ActionType.Move].isEnabled = true;
			btnActionPrefab[(int)ActionType.Back].gameObject.SetActive(false);
        }
        else if (battler._moveEnd)
        {
			btnActionPrefab[(int)ActionType.Move].gameObject.SetActive(false);
			btnActionPrefab[(int)ActionType.Back].gameObject.SetActive(true);
			btnActionPrefab[(int)ActionType.Back].isEnabled = true;
        }
        else
        {
			btnActionPrefab[(int)ActionType.Move].gameObject.SetActive(true);
			btnActionPrefab[(int)ActionType.Move].isEnabled = false;
			btnActionPrefab[(int)ActionType.Back].gameObject.SetActive(false);
        }
        // Skill is enabled when the world setting shows unusable skill menus or either of the
        // first two skills can be used; the Spirit check below does the same with skills three and
        // four.
        if (DataSet.world.client_map_show_unusefull_skill_menu || _battler.skill_can_use(_battler.skill1()) || _battler.skill_can_use(_battler.skill2()))
        {
			btnActionPrefab[(int)ActionType.Skill].isEnabled = true;
        }
        else
        {
			btnActionPrefab[(int)ActionType.Skill].isEnabled = false;
        }
        if (DataSet.world.client_map_show_unusefull_skill_menu || _battler.skill_can_use(_battler.skill3()) ||
			_battler.skill_can_use(_battler.skill4()))
        {
			btnActionPrefab[(int)ActionType.Spirit].isEnabled = true;
        }
        else
        {
			btnActionPrefab[(int)ActionType.Spirit].isEnabled = false;
        }

        // Both sub-lists are closed, so a rebuilt menu always starts at the top level.
        skillRoot.gameObject.SetActive(false);
        spiritRoot.gameObject.SetActive(false);
        Grid.gameObject.SetActive(true);
        Grid.Play();
	}

    private void OnBattlerMoveEnd(GameBattler bt)
    {
        this.InitAction(this._battler);
        // Unsubscribing here makes each subscription fire once; the next command adds the handler
        // again.
        this._battler.onMoveEnd -= this.OnBattlerMoveEnd;
    }

    private void OnBattlerBackEnd(GameBattler bt)
    {
        this.InitAction(this._battler);
        this._battler.onBackEnd -= this.OnBattlerBackEnd;
    }

    private void OnBattlerSkillEnd(GameBattler bt)
    {
        this.InitAction(this._battler);
        this._battler.onSkillEnd -= this.OnBattlerSkillEnd;
    }
	
	private void OnMove(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
        	map.OnMove();
        	// The Grid stays hidden while the map moves the battler, and OnBattlerMoveEnd rebuilds
        	// the menu afterwards.
        	Grid.gameObject.SetActive(false);
			this._battler.onMoveEnd += new GameBattler.EventNotify(this.OnBattlerMoveEnd);
        }
	}
	
	private void OnBack(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
        	map.OnBack();
			this._battler.onBackEnd += new GameBattler.EventNotify(this.OnBattlerBackEnd);
        }
	}
	
	private void OnSkill(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
            // A click still arrives on a disabled button, so isEnabled is checked before the list
            // opens.
            if (! go.GetComponent<UIImageButton2>().isEnabled)
            {
                return;
            }
			skillRoot.gameObject.SetActive(true);
			spiritRoot.gameObject.SetActive(false);
            skillPrefab[0].Init(_battler, _battler.skill1());
            skillPrefab[1].Init(_battler, _battler.skill2());
        }
	}
	
	private void OnSelectSkill(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
            Skill skill = go.GetComponent<UISkill>().skill;
            // A positive result means the map accepted the skill; otherwise the menu stays open
            // and no end handler is added.
            if (map.OnSelectSkill(skill) > 0)
            {
            	Grid.gameObject.SetActive(false);
                this._battler.onSkillEnd += OnBattlerSkillEnd;
            }
        }
	}
	
	private void OnSelectSpiritSkill(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
            Skill skill = go.GetComponent<UISpiritSKill>().skill;
            if (map.OnSelectSkill(skill) > 0)
            {
            	Grid.gameObject.SetActive(false);
                this._battler.onSkillEnd += OnBattlerSkillEnd;
            }
        }
	}
	
	private void OnSpiritSkill(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
            if (! go.GetComponent<UIImageButton2>().isEnabled)
            {
                return;
            }
			spiritRoot.gameObject.SetActive(true);
			skillRoot.gameObject.SetActive(false);
            spiritSkillPrefab[0].Init(_battler, _battler.skill3());
            spiritSkillPrefab[1].Init(_battler, _battler.skill4());
        }
	}
	
	private void OnWait(GameObject go){
		GameMapHand map = GameMap.Instance as GameMapHand;
		if ( map != null )
        {
        	// Wait subscribes to no end event, so the menu is not rebuilt from here.
        	map.OnWait();
        	Grid.gameObject.SetActive(false);
        }
	}
	
	private void OnUndo(GameObject go){
		// Only the Grid is shown again; nothing on the map is changed here.
		Grid.gameObject.SetActive(true);
	}

	private void OnDestroy()
    {
		Instance = null;
	}
	
	/// <summary>
	/// Values are indices into btnActionPrefab.
	/// </summary>
	enum ActionType{
		Move = 0,
		Back = 1,
		Skill = 2,
		Spirit = 3,
		Wait = 4,
	}
}
