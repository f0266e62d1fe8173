/*
 * Entry for a spirit skill showing its icon, name, SP cost and description, all filled once by
 * Init from the battler and skill. As in UISkill, a press held past half a second opens a skill
 * UIPanelTip that closes on release.
 */
using UnityEngine;

public class UISpiritSKill : UIButtonAction 
{
    public UITexture spIcon1;
    public UILabel spName1 ;
    public UILabel spCostsp1 ;
    public UILabel spDescription1 ;
    
    GameBattler _battler ;
    Skill _skill ;
    bool _pressed ;
    float _pressTimer ;

    public Skill skill
    {
        get { return _skill; }
    }
    
    // Use this for initialization
    void Start () 
    {
    }

    public void Init (GameBattler battler, Skill skill)
    {
        _battler = battler;
        _skill = skill ;
        // The red name is set only here, so it does not refresh when usability changes.
        if (_battler.skill_can_use(_skill)) {
            spName1.text = skill .name ();
        } else {
            spName1.text = "[ff0000]" + skill .name ();
        }

        spIcon1.mainTexture = ResourceManager.LoadIcon (skill .icon());

        if (!skill .learn ()) {
            // Unlearned skills are tinted cyan, learned ones white.
            spIcon1.color = new Color (0, 1, 1);
        } else {
            spIcon1.color = new Color (1, 1, 1);
        }

        // The cost is shown as an absolute value; with sp 5 and costSp -8 the text is "[ff0000]SP
        // 8", red because 5 < 8.
        int costSp = System .Math .Abs (skill .costSp ());
        spCostsp1 .text = (_battler.sp>= costSp ? "SP " : "[ff0000]SP ") + costSp;

        spDescription1 .text= skill .description ();
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (_pressed) {
            _pressTimer += Time.deltaTime ;
            // The Instance check keeps a long hold from reopening the tip every frame.
            if( _pressTimer > 0.5f && UIPanelTip .Instance == null )
            {
                ShowToolTip ();
            }   
        }
    }

    void ShowToolTip()
    {
        Vector3 pos = transform.TransformPoint (new Vector3 (-126, 0, 0));
        UIPanelTip panel = UIPanelTip .Open ();
        panel .SetTip (false, pos, GameCard .GetSkillDetallInfo (_skill, _battler.atk ()));
    }

    public override void OnPress (bool state)
    {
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
