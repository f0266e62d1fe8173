/*
 * Icon for one skill that reapplies its texture and tint every frame once UpdateSkill has set a
 * battler. Holding the icon for more than half a second opens a UIPanelTip and raises
 * disable_click, which drops about 0.2 s after the tip has closed. UISkillIconMax overrides
 * UpdateSkill and Update.
 */
using UnityEngine;

public class UISkillIcon : MonoBehaviour 
{
    public UITexture txtIcon ;
    public GameObject frame ;
    protected Skill _skill ;
    protected GameBattler _battler ;
    public bool disable_click;
    private float _show_tip_timer;

    public Skill skill
    {
        get{ return _skill ; }
    }

    public void SetShowSelectFrame (bool show)
    {
        frame.gameObject.SetActive (show);
    }

    public virtual void UpdateSkill ( GameBattler bt, Skill skill)
    {
        _skill = skill;
        _battler = bt;
        if (txtIcon != null) {
            txtIcon.mainTexture = ResourceManager.LoadIcon(_skill.icon()) ;
        }

        if (txtIcon != null) {
            // Tint priority is cyan if not learned, white if usable, and red otherwise.
            if (! skill .learn ()) {
                txtIcon .color = new Color (0, 1, 1);
            } else if (bt.skill_can_use (skill)) {
                txtIcon .color = new Color (1, 1, 1);
            } else {
                txtIcon .color = new Color (1, 0, 0);
            }
        }

        // Unlearned skills hide the whole icon, and an inactive object gets no further Update
        // calls.
        gameObject.SetActive(skill .learn ());
    }

    private bool _pressed ;
    private float _pressTimer;
    public virtual void Update () 
    {
        if (_pressed) {
            _pressTimer += Time .deltaTime ;
            if( _pressTimer > 0.5f && UIPanelTip .Instance == null )
            {
                ShowToolTip ();
            }   
        }

        if (_battler != null) {
            // Once a battler is set, UpdateSkill runs every frame, reloading the texture and tint.
            UpdateSkill (_battler, _skill);
        }

        // The 0.2 s countdown runs only while no tip is open, so disable_click drops about 0.2 s
        // after the tip closes.
        if( UIPanelTip.Instance == null && disable_click )
        {
            _show_tip_timer -= Time .deltaTime ;
            if( _show_tip_timer <= 0 )
            {
                disable_click = false ;
            }
        }
    }

    void ShowToolTip()
    {
        Vector3 pos = transform.TransformPoint (new Vector3 (0, 0, 0));
        UIPanelTip panel = UIPanelTip .Open ();
        panel .SetTip (false, pos, GameCard .GetSkillDetallInfo (_skill, _battler.atk ()) );

        // Opening the tip raises disable_click and restarts the countdown that Update runs down.
        disable_click = true ;
        _show_tip_timer = 0.2f;
    }

    void OnPress (bool state)
    {
        if (state) {
            _pressed = true ;
            _pressTimer = 0;
        } else {
            _pressed = false ;
            UIPanelTip.Close ();
        }
    }
}
