/*
 * Button for one of a battler's skills. Init shows the level and name, the icon and its tint, the
 * distance range and the M, P and S flag sprites. Update turns the name red or back every frame
 * and opens a UIPanelTip after a hold longer than half a second. Releasing the press closes the
 * tip.
 */
using UnityEngine;

public class UISkill : UIButtonAction
{
    public UILabel labelName;
    public UISprite M;
    public UISprite P;
    public UISprite S;
    public UILabel labelDist;
    public UITexture spriteIcon;
    private Skill _skill;
    GameBattler _battler;
    bool _pressed ;
    float _pressTimer ;

    void Start()
    {
    }

    public void Init(GameBattler battler, Skill skill)
    {
        _skill = skill;
        _battler = battler;
        if (battler.skill_can_use (skill))
        {
            labelName.text = "Lv" + _skill.level() + " " + _skill.name();
        }
        else
        {
            // [ff0000] is NGUI color markup that draws the text red when skill_can_use is false;
            // at level 3 the text is "[ff0000]Lv3 " followed by the name.
            labelName.text = "[ff0000]Lv" + _skill.level() + " " + _skill.name();
        }
        
        spriteIcon .mainTexture = ResourceManager.LoadIcon (skill.icon ());

        if (!skill .learn ()) {
            // Unlearned skills are tinted cyan (red channel 0), and learned ones stay white.
            spriteIcon .color = new Color (0, 1, 1);
        } else {
            spriteIcon .color = new Color (1, 1, 1);
        }

        labelDist.text = string.Format ( DataSet.text("ui_distance_2"), skill.distance_min(), skill.distance_max() );

        // M shows when cant_counterattack is 1, P when cant_use_after_move is 0, and S for any
        // type other than 0.
        M.gameObject.SetActive(skill.cant_counterattack() == 1);
        P.gameObject.SetActive(skill.cant_use_after_move() == 0);
        S.gameObject.SetActive(!(skill.type() == 0));
    }

    public Skill skill
    {
        get
        {
            return _skill;
        }
    }

    void Update()
    {
        if (_pressed) {
            _pressTimer += Time.deltaTime ;
            // Checking UIPanelTip.Instance keeps a long hold from reopening the tip every frame
            // once it is up.
            if( _pressTimer > 0.5f && UIPanelTip .Instance == null )
            {
                ShowToolTip ();
            }   
        }

        // Rebuilt every frame, so the name follows changes in skill_can_use.
        if (_battler .skill_can_use(_skill)) {
            labelName.text = "Lv" + _skill .level () + " " + _skill .name ();
        } else {
            labelName.text = "[ff0000]Lv" + _skill .level () + " " + _skill .name ();
        }
    }

    void ShowToolTip()
    {
        // The tip is anchored 126 units to the left in the button's local space, converted to
        // world space.
        Vector3 pos = transform.TransformPoint (new Vector3 (-126, 0, 0));
        UIPanelTip panel = UIPanelTip .Open ();
        panel .SetTip (false, pos, GameCard .GetSkillDetallInfo (_skill, _battler.atk ()));
    }

    public override void OnPress (bool state)
    {
        // The base handler runs before the hold tracking.
        base .OnPress (state);
        if (state) {
            _pressed = true ;
            _pressTimer = 0;
        } else {
            _pressed = false ;
            UIPanelTip.Close ();
        }
    }
}
