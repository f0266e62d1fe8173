/*
 * Represents one skill owned by a battler. It keeps only the config ID, the level and the learned
 * flag, and derives every other value from the skill's config record, looked up again on each
 * access. Level-dependent stats add a per-level bonus to the base value when the config's upgrade
 * type matches the stat being read. The three stored fields are what OnSerialize writes and reads
 * and what Clone copies.
 */
using UnityEngine;

public class Skill : NetObject
{
    int _level;
    int _baseId;
    bool _learn;

    public Skill() { }

    public Skill(int baseId, int level) {
        _level = level;
        _baseId = baseId;
    }

    /// <summary>
    /// Must match the type number passed to the object manager in Clone, so the created object
    /// comes back as a Skill.
    /// </summary>
    public override int GetClassType() { return 46; }

    public config_skill data
    {
        get { return DataSet.GetSkill(_baseId); }
    }
    
    public void InitCreate(int baseId, int level, bool learn) {
        _level = level;
        _baseId = baseId;
        // A skill with base ID 0 is never marked learned, whatever learn says.
        _learn = learn && baseId != 0;
    }

    // 此技能是否有效
    public bool valid {
        get { return DataSet.GetSkill(_baseId) != null; }
    }

    public int level() { return _level; }
    public int id() { return _baseId; }
    public string name() { return data.name; }
    public string description() { return data.description; }
    public int type() { return data.type; }
    // 消耗的怒气量
    public int costRage() { return data.costRage; }
    // 消耗的SP数
    public int costSp() { return data.costSp; }
    /// <summary>
    /// The cap is the owning card's level, not a value from the skill config.
    /// </summary>
    public int maxLevel(GameCard card) { return card.level(); }

    // 技能消耗的体力数量
    public int costEn() { return data.costEn; }
    // 技能攻击的目标类型,包括敌人，自己，友方，和自己周围的敌人，范围类技能等等
    public int target() { return data.target; }
    public int distance_min() { return data.distance_min; }
    public int distance_max() { return data.distance_max; }
    /// <summary>
    /// Self and all-party skills ignore distance. Others need the distance within min and max
    /// inclusive; for example, min 1 and max 3 accepts 1, 2 and 3.
    /// </summary>
    public bool is_in_distance(int distance) {
        return target() == (int)config_skill.TargetType.Self ||
            target() == (int)config_skill.TargetType.AllParty ||
            ( data.distance_min <= distance && data.distance_max >= distance);
    }
    public string range() { return data.range; }
    public int cant_use_after_move() { return data.cant_use_after_move; }
    public int cant_counterattack() { return data.cant_counterattack; }


    /// <summary>
    /// Adds upgradeArg for each level above 1, but only for the stat named by upgradeType. For
    /// example, upgradeArg 0.5 at level 3 gives 1.0 for that stat and 0 for the rest. Integer stats
    /// truncate this bonus.
    /// </summary>
    private float utValue( config_skill.UpType ut ) {
        return data.upgradeType == (int)ut ? data.upgradeArg * ( _level - 1 ) : 0;
    }

    public int en_damage() { return data.en_damage; }
    public int rage_damage() { return data.rage_damage; }
    public int sp_damage() { return data.sp_damage; }
    public float maxhpFactor() { return data.maxhpFactor; }
    public float atkFactor() { return data.atkFactor + utValue(config_skill.UpType.atkFactor); }
    public int atkPlus() { return data.atkPlus + (int)utValue(config_skill.UpType.atkPlus); }//技能的附加攻击力
    public int hitCorrect() { return data.hitCorrect; }
    public float maxhpF() { return data.maxhpF + utValue(config_skill.UpType.maxhpF); }
    public float atkF() { return data.atkF + utValue(config_skill.UpType.atkF); }
    // 本次攻击的命中率
    public int hitPlus() { return (int)(data.hitPlus + (int)utValue(config_skill.UpType.hitPlus)); }
    public int evaPlus() { return (int)(data.evaPlus + (int)utValue(config_skill.UpType.evaPlus)); }
    public int criticalPlus() { return (int)(data.criticalPlus + (int)utValue(config_skill.UpType.criticalPlus)); }
    public int mdefPlus() { return (int)(data.mdefPlus + (int)utValue(config_skill.UpType.mdefPlus)); }
    public int pdefPlus() { return (int)(data.pdefPlus + (int)utValue(config_skill.UpType.pdefPlus)); }
    public float spread() { return data.spread; }
    public int statePlus1() { return data.statePlus1; }
    public float prob1() { return data.prob1; }
    public int statePlus2() { return data.statePlus2; }
    public float prob2() { return data.prob2; }
    /// <summary>
    /// Cost is linear in level: with gold1 100 and gold2 50, level 3 costs 100 + 2 * 50 = 200.
    /// </summary>
    public int gold() { return data.gold1 + (_level - 1) * data.gold2; }
    public string icon() { return data.icon; }

    public bool learn() { return _learn; }
    public bool aoe() { return data.aoe != 0; }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
        if (load)
        {
            // Current field values act as the defaults, so a node lacking a key leaves that field
            // unchanged.
            _baseId = node.get("baseId", _baseId);
            _level = node.get("level", _level);
            _learn = node.get("learn", _learn);
        }
        else
        {
            node.put("baseId", _baseId);
            node.put("level", _level);
            node.put("learn", _learn);
        }
    }

    public Skill Clone()
    {
        Skill s = (Skill)ObjectManager.CreateGameObject(46);
        s._baseId = _baseId;
        s._learn = _learn;
        s._level = _level;
        return s;
    }
}
