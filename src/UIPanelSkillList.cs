/*
 * Shows the local player's skill buttons for one battler on the battle map and keeps their
 * selection frames in step with the skill the map has selected. Assigning battler unhooks the
 * previous battler's move-end and skill-end events. InitSkillList then either drops the battler or
 * hooks its events, fills the icons and shows the panel. When a move ends, the panel clears the
 * path and picks the first skill the map accepts. When a skill ends, it asks the map to unselect,
 * and the map's unselect callback shows the path again or picks another skill.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPanelSkillList : MonoBehaviour
{
    public GameObject gridRoot;
    public UISkillIcon[] skillicons;
    public UIImageButton btnWait;
    /// <summary>
    /// InitSkillList sets this back to null whenever it refuses a battler, so a non-null value
    /// after it returns means the events were hooked.
    /// </summary>
    GameBattler _battler;
    public GameBattler battler
    {
        set
        {
            // Handlers come off the old battler before the swap, so a replaced battler cannot keep
            // driving this panel.
            if (_battler != null)
            {
                _battler.onMoveEnd -= OnBattlerMoveEnd;
                _battler.onSkillEnd -= OnBattlerSkillEnd;
            }
            _battler = value;
            InitSkillList();
        }
        get
        {
            return _battler;
        }
    }
    void UpdateSkillSelectedState()
    {
        GameMapHand m = GameMap.Instance as GameMapHand;
        if (m != null)
        {
            for (int i = 0; i < skillicons.Length; i++)
            {
                // Only the icons whose skill equals the map's current selection show a frame;
                // every other frame is cleared.
                skillicons[i].SetShowSelectFrame(skillicons[i].skill == m.selectedSkill);
            }
        }       
    }
    public void AutoSelectedSkill()
    {
        if (!can_show) return;
        GameMapHand m = GameMap.Instance as GameMapHand;
        if (m != null)
        {
            // Candidates are tried in the order skill1, skill2, skill3, skipping nulls. The first
            // one the map accepts with a positive result stays selected: if skill1 returns 0 and
            // skill2 returns 1, skill2 is kept and skill3 is never tried.
            List<Skill> skills = new List<Skill>();
            if (_battler != null)
            {
                if (_battler.skill1() != null) skills.Add(_battler.skill1());
                if (_battler.skill2() != null) skills.Add(_battler.skill2());
                if (_battler.skill3() != null) skills.Add(_battler.skill3());
            }
            for (int i = 0; i < skills.Count; i++)
            {
                Skill ss = skills[i];
                if (m.OnSelectSkill(ss) > 0)
                {
                    UpdateSkillSelectedState();
                    return;
                }
            }
        }
        // Reached when no candidate was accepted or the map is not a GameMapHand, so the frames
        // still show whatever the map holds.
        UpdateSkillSelectedState();
    }
    void OnBattlerMoveEnd(GameBattler bt)
    {
        // A move end from a battler that is no longer shown only removes this handler, so stale
        // subscriptions clean themselves up when they fire.
        if (bt != _battler)
        {
            bt.onMoveEnd -= OnBattlerMoveEnd;
            return;
        }
        GameMapHand m = GameMap.Instance as GameMapHand;
        if (m != null)
        {
            m.ClearPath();
        }
        AutoSelectedSkill();
    }
    public static bool force_show = false;

    bool can_show
    {
        get
        {
            GameMapHand m = GameMap.Instance as GameMapHand;
            // Because && binds tighter than ||, force_show alone makes this true. Otherwise the
            // map must be a GameMapHand, no AI, video or script may be running, and the playing
            // camp must be the local player's group.
            return m != null && !GameMap.IsAIControl && !GameMap.IsPlayVideo && !GameMap.IsPlayScript && m.PlayCamp == m.LocalPlayerGroup.id || force_show;
        }
    }

	void InitSkillList()
    {
        GameMapHand m = GameMap.Instance as GameMapHand;

        // Failing can_show hides the panel and also clears _battler, so no events get hooked for
        // it.
        if (!can_show)
        {
            _battler = null;
            gameObject.SetActive(false);
            return;
        }        

        if (_battler == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Battlers from another group, or ones that already ended their action, are dropped
        // without hiding the panel, which keeps its current active state.
        if (battler.group != m.LocalPlayerGroup)
        {
            _battler = null;
            return;
        }

        if (_battler.actionEnd)
        {
            _battler = null;
            return;
        }

        // Events are hooked only after every check passed, matching the unhooking done in the
        // setter.
        _battler.onSkillEnd += OnBattlerSkillEnd;
        _battler.onMoveEnd += OnBattlerMoveEnd;

        gameObject.SetActive(true);

        // Icon 0 shows skill3 and icon 1 shows skill2; skill1 gets no icon here, though
        // AutoSelectedSkill can still select it.
        skillicons[0].UpdateSkill(battler,battler.skill3());
        skillicons[1].UpdateSkill(battler, battler.skill2());        
                
        // A newly shown battler starts with no frame lit until a skill is selected.
        for (int i = 0; i < skillicons.Length; i++)
        {
            skillicons[i].SetShowSelectFrame(false);
        }
    }
    public static UIPanelSkillList Instance;
    void Awake()
    {
        Instance = this;
        // The panel stays hidden until a battler passes InitSkillList.
        gameObject.SetActive(false);
    }
    void Start()
    {
        for (int i = 0; i < skillicons.Length; i++)
        {
            UIEventListener.Get(skillicons[i].gameObject).onClick = OnSelectSkill;
        }
        UIEventListener.Get(btnWait.gameObject).onClick = OnWait;
        GameMapHand m = GameMap.Instance as GameMapHand;
        if (m != null && !GameMap.IsPlayVideo)
        {
            // Not registered while a video plays, so unselecting a skill then neither shows a path
            // nor auto-selects.
            m.onUnSelectSkill = OnUnSelectSkill;
        }
    }
    void OnUnSelectSkill(Skill skill)
    {
        if (!can_show) return;
        if (_battler != null && !_battler.actionEnd)
        {
            GameMapHand hand = GameMap.Instance as GameMapHand;
            if (hand != null && hand.PlayCamp == hand.LocalPlayerGroup.id)
            {
                // A battler that can still move gets its movement path shown; one that cannot
                // falls back to the first skill the map accepts.
                if (_battler.can_move)
                {
                    hand.ShowPath(_battler);
                }
                else
                {
                    AutoSelectedSkill();
                }                
                UpdateSkillSelectedState();
            }
        }
        
    }
    void OnBackEnd(GameBattler bt)
    {
        if (_battler == bt)
        {
            GameMapHand hand = GameMap.Instance as GameMapHand;
            if (hand != null)
            {
                hand.UnSelectSkill();
            }
            // The subscription is one-shot: it is removed as soon as the current battler reports
            // back.
            bt.onBackEnd -= OnBackEnd;
        }
    }
    void OnBack(GameObject go)
    {
        GameMapHand m = GameMap.Instance as GameMapHand;

        if (m != null)
        {
            if (m.IsPlayAction()) return;

            // If the battler has already moved, the map undoes the move first and the unselect
            // waits for the battler's back-end event. Otherwise the unselect happens at once.
            if (_battler._moveEnd)
            {
                m.OnBack();
                _battler.onBackEnd += OnBackEnd;
            }
            else
            {
                OnBackEnd(_battler);
            }              
        }
    }
    public void OnWait(GameObject go)
    {
        GameMapHand m = GameMap.Instance as GameMapHand;
        if(m != null && m.LocalPlayerGroup.id == m.PlayCamp)
        {
            // Every actor that is a GameBattler and has not ended its action is told to wait, with
            // no check on its group.
            foreach (GameActor actor in m.aStar.actors)
            {
                GameBattler bt = actor as GameBattler;
                if (bt != null && !bt.actionEnd)
                {
                    bt.Wait();
                }
            }
        }
    }

    void OnBattlerSkillEnd(GameBattler bt)
    {
        if (_battler != bt)
        {
            bt.onSkillEnd -= OnBattlerSkillEnd;
            return;
        }
        if (_battler != null)
        {
            GameMapHand m = GameMap.Instance as GameMapHand;

            if (m != null)
            {
                // Ending a skill clears the selection, which in turn fires the map's unselect
                // callback, OnUnSelectSkill.
                m.UnSelectSkill();
            }
        }

    }
    public void OnSelectSkill(GameObject go)
    {
        GameMapHand m = GameMap.Instance as GameMapHand;
        if (m != null)
        {
            if (m.IsPlayAction()) return;          
            UISkillIcon icon = go.GetComponent<UISkillIcon>();
            if (icon.disable_click) return;
            // A result of 0 means the skill cannot be used: a tip appears above the battler and
            // the selection is cleared. The frames are refreshed whatever the result.
            int ret = m.OnSelectSkill(icon.skill);
            if (ret == 0)
            {
                UIDamage.Create().SetTip(_battler.transform.position, DataSet.text("ui_cannt_use"));
                m.UnSelectSkill();
            }
            UpdateSkillSelectedState();
        }
        
    }
        
	void OnDestroy () {
        // Static state is reset so a later panel does not inherit force_show.
        Instance = null;
        force_show = false;
	}


}
