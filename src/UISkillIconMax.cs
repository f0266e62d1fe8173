/*
 * Shows itself only when the skill is learned and usable, and shows the frame only when the
 * battler's actionEnd is also false. It skips the base texture and tint work and recomputes this
 * after every UpdateSkill and base Update.
 */
using UnityEngine;

public class UISkillIconMax : UISkillIcon
{
    void UpdateShowState ()
    {
        bool max = false;
        if( skill.learn() && _battler.skill_can_use(skill) )
        {
            max = true;
        }

        gameObject.SetActive(max); 
        frame.gameObject.SetActive(max&& !_battler .actionEnd);
    }

    public override void UpdateSkill (GameBattler bt, Skill skill)
    {
        _skill = skill;
        _battler = bt;

        UpdateShowState ();
    }

    public override void Update ()
    {
        base.Update ();
        UpdateShowState ();
    }
}
