/*
 * Runs a two-battler practice arena on a flat map (height 0). Awake puts defenser in group 1 and
 * registers it with the pathfinder, and SetCharactor swaps in the battler that casts skills.
 * Attack computes a skill's damage on defenser at once and queues it through ActionUseSkill. Skill
 * actions play through PlayAction_FactoryUseSkill, and any other action type falls back to the
 * base player. When the base loop throws, Update drops the current play action and the whole
 * queue, so one failing action does not stall later frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battle;

public class GameMapFactory : GameMap
{
    public GameBattler attacker;

    public GameBattler defenser;

    public GameObject FX_chuxian;

    public override int GetClassType()
    {
        return 0;
    }

    public override float GetHeight(int x, int z)
    {
        return 0;
    }

    public override void Awake()
    {
        base.Awake();

        CreateGroup("Player", GameMap.DEFAULT_PLAYER_ICON, 0);
        defenser.group = CreateGroup("Enemy", GameMap.DEFAULT_ENEMY_ICON, 1);
        aStar._actors.Add(defenser);

        // Fixed ID 15 << 20 = 15728640, set before Reset.
        defenser.SetID(15 << 20);
        defenser.Reset();
    }

    public override void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    protected override PlayAction createPlayAction(Action ac)
    {
        var type = (ActionType)ac.type;
        switch (type)
        {
            case ActionType.UseSkill:
                {
                    return new PlayAction_FactoryUseSkill(this, ac as SkillAction);
                }

            default:
                break;
        }

        return base.createPlayAction(ac);
    }

    public override void Update()
    {
        try
        {
            base.Update();
        }
        catch(System.Exception e)
        {            
            // Dropping both the running play action and the queue lets the actions.Count guard in
            // Attack pass again.
            _pa = null;
            actions.Clear();
        }
    }

    public override void OnReturnToMainScene()
    {

    }

    public void SetCharactor(GameCharactor gc)
    {
        if (attacker != null)
        {
            aStar._actors.Remove(attacker);
            ObjectManager.DestroyGameObject(attacker);
            attacker = null;
        }

        // The new battler is placed at grid (1, 5) with d = 2 and then hidden; ShowCharactor shows
        // it 0.6 s later while FX_chuxian replays.
        attacker = gc;
        aStar._actors.Add(attacker);
        attacker.x = 1;
        attacker.y = 5;
        attacker.d = 2;

        if(FX_chuxian!= null)
        {
            FX_chuxian.GetComponent<ParticleSystemActive>().ResPlayer();
        }

        attacker.gameObject.SetActive(false);
        StartCoroutine(ShowCharactor());
    }

    IEnumerator ShowCharactor()
    {
        yield return new WaitForSeconds(0.6f);
        attacker.gameObject.SetActive(true);
    }

    public void AttackRandomSkill()
    {
        List<Skill> list = new List<Skill>();
        list.Add(attacker.skill1());
        list.Add(attacker.skill2());

        // The int overload of Random.Range excludes the upper bound, so index 0 or 1 is chosen
        // with equal chance.
        Attack(list[Random.Range(0, list.Count)]);
    }

    public void Attack(Skill skill)
    {
        if(actions.Count > 0 || attacker== null)
        {
            return;
        }
        // Reset comes first so that each cast is measured against a fresh defenser.
        defenser.Reset();
        List<GameBattler> targets = new List<GameBattler>();
        targets.Add(defenser);

        SkillResult result = new SkillResult();
        result.user = attacker.GetID();

        Debug.Log(result.user);
        result.skillId = skill.id();
        result.x = attacker.x;
        result.y = attacker.y;
        result.damages = new Damage[targets.Count];

        for (int i = 0; i < targets.Count; ++i)
        {
            result.damages[i] = new Damage();
            targets[i].SkillEffect(attacker, skill, result.damages[i]);
        }

        ActionUseSkill(attacker, result, null);
    }
}
