/*
 * Describes one collectible battle card and computes its combat stats from configuration tables.
 * The card stores item ids for its equipment slots, diamond ids socketed into each slot, two
 * skills of its own and a driver that supplies two more skills and part of its defence, hit,
 * critical and evasion. Each stat getter adds up base data, level and star scaling, equipped items
 * and their diamonds, a full-suit bonus, and bonuses from learned skills. The class also handles
 * experience and level changes, serialization through link ids, advancement and equip checks, the
 * diamond-lock acknowledgement message, and the text shown for a skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameCard : NetObject, IBattler
{
    /// <summary>
    /// Key into the card configuration table; BaseData() and every stat lookup go through it.
    /// </summary>
    public int baseId;
    public int _level;
    public int exp;
    public int _star;
    /// <summary>
    /// Player who holds the card; maxLevel() and CanAdvance() dereference it, so it must be set
    /// before they are called.
    /// </summary>
    public GamePlayer Owner;
    /// <summary>
    /// Item id per equipment slot, with 0 marking an empty slot; GetEquip maps an id through its
    /// item's arg1 to an equip config.
    /// </summary>
    private int[] _equips;
    /// <summary>
    /// Read only when a card is constructed, so changing it later does not resize arrays that
    /// already exist.
    /// </summary>
    public static int MAX_EQUIP = 4;
    /// <summary>
    /// Sizes both the per-card slot array and each slot's diamond array, so one constant controls
    /// both dimensions.
    /// </summary>
    public static int MAX_EQUIP_SLOT = 5;
    /// <summary>
    /// Diamond sockets per equipment slot; the stat loops read slots[i] only for i below
    /// _equips.Length, and only while slot i holds an item.
    /// </summary>
    public EquipSlot[] slots;
    private Skill _skill1;
    private Skill _skill2;
    /// <summary>
    /// Supplies skill3 and skill4 and is added into the base defence, hit, critical and evasion
    /// values, so most stat getters throw a NullReferenceException while it is null.
    /// </summary>
    public GameDriver driver;

    public delegate void EventLevelUp(GameCard card);
    /// <summary>
    /// Raised once for each level gained inside AddExp, after _level has already been incremented.
    /// </summary>
    public EventLevelUp onLevelUp;

    /// <summary>
    /// Single-level snapshot written by SaveState; a second SaveState overwrites the first, and
    /// PopState without an earlier SaveState restores the default 0 values.
    /// </summary>
    private int last_level;
    private int last_exp;

    /// <summary>
    /// Allocates empty equipment and diamond arrays (all ids 0) and starts at star 1; the level
    /// stays 0 until it is assigned or loaded.
    /// </summary>
    public GameCard()
    {
        _equips = new int[MAX_EQUIP];
        _star = 1;

        slots = new EquipSlot[MAX_EQUIP_SLOT];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = new EquipSlot();
        }
    }

    /// <summary>
    /// Records only level and exp so that PopState can undo later AddExp or LoseExp calls; stars,
    /// equipment and skills are not captured.
    /// </summary>
    public void SaveState()
    {
        last_level = _level;
        last_exp = exp;
    }

    /// <summary>
    /// Restores the level and exp captured by the last SaveState.
    /// </summary>
    public void PopState()
    {
        _level = last_level;
        exp = last_exp;
    }

    /// <summary>
    /// fc() evaluates every stat, so the driver and both card skills must be present before this is
    /// called.
    /// </summary>
    public CardInfo GetInfo()
    {
        CardInfo info = new CardInfo();
        info.id = GetID();
        info.baseId = baseId;
        info.level = _level;
        info.star = _star;
        info.fc = fc();

        return info;
    }

    public static Color GetQualityColor(int quality)
    {
        return Util.quality_color(quality);
    }

    /// <summary>
    /// Reads the star-indexed price table, and stars beyond its end reuse the last entry: with 5
    /// entries, star 3 reads index 2 and star 7 reads index 4.
    /// </summary>
    public int add_star_gold
    {
        get
        {
            return star() > DataSet.world.card_add_star_gold.Length ?
                DataSet.world.card_add_star_gold[DataSet.world.card_add_star_gold.Length - 1] :
                DataSet.world.card_add_star_gold[star() - 1];
        }
    }

    /// <summary>
    /// Indexes the table by quality directly rather than by quality minus one, clamping to the last
    /// entry once quality reaches the table length: with 5 entries, quality 2 reads index 2 and
    /// quality 6 reads index 4.
    /// </summary>
    public int advance_gold
    {
        get
        {
            return quality() >= DataSet.world.card_add_star_gold.Length ?
                DataSet.world.card_add_star_gold[DataSet.world.card_add_star_gold.Length - 1] :
                DataSet.world.card_add_star_gold[quality()];
        }
    }

    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_CARD;
    }

    /// <summary>
    /// The same key names are used in both directions, so a field added to one branch has to be
    /// added to the other with the same key for a save and load cycle to round-trip.
    /// </summary>
    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        if (load)
        {
            // Object references are stored as link ids resolved by the serializer; a missing key
            // falls back to 0L.
            Owner = (GamePlayer)owner.ResolveLinkID(node.get("owner", 0L));
            baseId = node.get("baseId", baseId);
            _level = node.get("level", _level);
            exp = node.get("exp", exp);
            _star = node.get("star", _star);
            _skill1 = (Skill)owner.ResolveLinkID(node.get("skill1", 0L));
            _skill2 = (Skill)owner.ResolveLinkID(node.get("skill2", 0L));
            driver = (GameDriver)owner.ResolveLinkID(node.get("driver", 0L));
            _equips = node.get("equips", _equips);
            // Each saved slot node replaces the matching slot with a fresh EquipSlot, and a
            // missing "diamonds" key keeps that slot's new all-zero array.
            Document.SNode[] slots_array = node.getChildren("slots");
            for (int i = 0; i < slots_array.Length; i++)
            {
                slots[i] = new EquipSlot();
                slots[i].diamonds = slots_array[i].get("diamonds", slots[i].diamonds);
            }
        }
        else
        {
            node.put("owner", owner.SaveLinkID(Owner));
            node.put("baseId", baseId);
            node.put("level", _level);
            node.put("exp", exp);
            node.put("star", _star);
            node.put("skill1", owner.SaveLinkID(_skill1));
            node.put("skill2", owner.SaveLinkID(_skill2));
            node.put("driver", owner.SaveLinkID(driver));
            node.put("equips", _equips);
            // Writes one child node per slot, including empty ones, so the number of slot nodes
            // matches slots.Length.
            Document.SNode[] slots_array = node.putChildren("slots", slots.Length);
            for (int i = 0; i < slots.Length; i++)
            {
                slots_array[i].put("diamonds", slots[i].diamonds);
            }
        }
    }

    /// <summary>
    /// Destroying the card also destroys its two skills and its driver.
    /// </summary>
    public override void OnDestroy()
    {
        ObjectManager.DestroyGameObject(_skill1);
        ObjectManager.DestroyGameObject(_skill2);
        ObjectManager.DestroyGameObject(driver);
    }

    /// <summary>
    /// Every stat and name getter repeats this lookup on each call; no config is cached on the
    /// card.
    /// </summary>
    public config_card BaseData()
    {
        config_card card = DataSet.GetCard(baseId);
        return card;
    }

    public string GetName()
    {
        return BaseData().name;
    }

    public string GetDescription()
    {
        return BaseData().description;
    }

    /// <summary>
    /// Returns null for an empty slot (id 0); otherwise the slot holds an item id whose arg1
    /// selects the equip config.
    /// </summary>
    public config_equip GetEquip(int slot)
    {
        if (_equips[slot] != 0)
        {
            return DataSet.GetEquip(DataSet.GetItem(_equips[slot]).arg1);
        }
        return null;
    }

    public int GetEquipID(int slot)
    {
        return _equips[slot];
    }

    /// <summary>
    /// True when every item listed for the suit is currently in one of the card's slots.
    /// </summary>
    public bool FullSuit(int suitId)
    {
        equip_suit suit = DataSet.equip_suits[suitId];
        // When the suit table yields no entry, the method skips the check and reports the suit as
        // complete.
        if (suit != null)
        {
            for (int j = 0; j < suit.items.Count; j++)
            {
                if (!HasEquiped(suit.items[j]))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Scans the slots in order and returns the config looked up by suit_id for the first equipped
    /// piece whose suit is complete. The stat getters add this once, so several pieces from the
    /// same completed suit still give one bonus, and only the first completed suit found counts.
    /// </summary>
    private config_equip GetEquipSuit()
    {
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                if (equip.suit_id != 0 && FullSuit(equip.suit_id))
                {
                    return DataSet.GetEquip(equip.suit_id);
                }

            }

        }
        return null;
    }

    /// <summary>
    /// Id 0 is rejected up front because it marks empty slots, and without this check an empty suit
    /// entry would match any free slot.
    /// </summary>
    public bool HasEquiped(int equip_item_id)
    {
        if (equip_item_id == 0)
        {
            return false;
        }

        for (int i = 0; i < _equips.Length; i++)
        {
            if (_equips[i] == equip_item_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Always holds four entries: the card's two skills followed by the driver's two. The stat
    /// loops call learn() on each, so none of them may be null.
    /// </summary>
    List<Skill> GetSkillList()
    {
        List<Skill> skill_list = new List<Skill>();
        skill_list.Add(skill1());
        skill_list.Add(skill2());
        skill_list.Add(skill3());
        skill_list.Add(skill4());
        return skill_list;
    }


    /// <summary>
    /// Health grows linearly per level and then by a star multiplier. Example with a fractional
    /// star rate of 0.1: maxHp1 100, maxHp2 10 and level 5 give 140, and star 3 scales that to 140
    /// × 1.2 = 168.
    /// </summary>
    public int base_maxhp()
    {
        int hp = 0;
        config_card card = BaseData();
        hp = card.maxHp1 + (_level - 1) * card.maxHp2;
        // The cast truncates after scaling, so fractional health is dropped once here and not per
        // step.
        hp = (int)(hp * (1 + (_star - 1) * DataSet.world.card_star_hp_rate));
        return hp;
    }

    /// <summary>
    /// Adds the base value, each equipped item, the diamonds of occupied slots and the suit bonus,
    /// then adds skill percentages.
    /// </summary>
    public int maxhp()
    {
        int hp = 0;
        hp = base_maxhp();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                hp += equip.maxhpPlus;
                // Diamonds count only under an occupied slot, and a socket value of 0 is skipped
                // as empty.
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        hp += diamond.maxhpPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            hp += equipSuit.maxhpPlus;
        }

        // Skill percentages are all taken from the pre-skill total, so they add rather than
        // compound: 1000 health with learned skills at 0.1 and 0.05 gives 1000 + 100 + 50 = 1150.
        int ret = hp;
        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += (int)(hp * skill_list[i].maxhpF());
            }
        }
        return ret;
    }

    public int base_maxen()
    {
        int en = 0;
        config_card card = BaseData();
        en = card.en1;
        return en;
    }

    /// <summary>
    /// Energy has no level, star or skill scaling: only the config value plus equipment, diamonds
    /// and suit.
    /// </summary>
    public int maxen()
    {
        int ret = base_maxen();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                ret += equip.enPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        ret += diamond.enPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            ret += equipSuit.enPlus;
        }

        return ret;
    }

    public int base_maxsp()
    {
        int sp = BaseData().sp;
        return sp;
    }

    /// <summary>
    /// Spirit has no equipment or skill bonuses, so this returns the base value unchanged.
    /// </summary>
    public int maxsp()
    {
        return base_maxsp();
    }

    public int base_movement()
    {
        int movement = BaseData().movement;
        return movement;
    }

    /// <summary>
    /// Same flat accumulation as maxen, with no skill bonus.
    /// </summary>
    public int movement()
    {
        int ret = base_movement();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                ret += equip.movement;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        ret += diamond.movement;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            ret += equipSuit.movement;
        }

        return ret;
    }

    /// <summary>
    /// Uses the same level and star formula as base_maxhp, with the attack columns and the attack
    /// star rate.
    /// </summary>
    public int base_atk()
    {
        int atk = 0;
        config_card card = BaseData();
        atk = card.atk1 + (_level - 1) * card.atk2;
        atk = (int)(atk * (1 + (_star - 1) * DataSet.world.card_star_atk_rate));
        return atk;
    }

    /// <summary>
    /// Like maxhp, each learned skill adds atkF times the pre-skill attack, truncated separately
    /// per skill.
    /// </summary>
    public int atk()
    {
        int atk = 0;
        atk = base_atk();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                atk += equip.atkPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        atk += diamond.atkPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            atk += equipSuit.atkPlus;
        }

        int ret = atk;
        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += (int)(atk * skill_list[i].atkF());
            }
        }

        return ret;
    }

    /// <summary>
    /// Defence, hit, critical and evasion bases add the driver's value to the card's own, which the
    /// health, energy, movement and attack bases do not.
    /// </summary>
    public int base_pdef()
    {
        int pdef = driver.pdef() + BaseData().pdef;
        return pdef;
    }

    /// <summary>
    /// Unlike health and attack, learned skills add flat defence points here instead of a
    /// percentage.
    /// </summary>
    public int pdef()
    {
        int pdef = base_pdef();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                pdef += equip.pdefPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        pdef += diamond.pdefPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            pdef += equipSuit.pdefPlus;
        }

        // The mdef, hit, critical and eva getters below follow this same order: base, equipment,
        // diamonds, suit bonus, then flat bonuses from learned skills.
        int ret = pdef;

        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += skill_list[i].pdefPlus();
            }
        }
        return ret;
    }

    public int base_mdef()
    {
        int mdef = driver.mdef() + BaseData().mdef;
        return mdef;
    }

    public int mdef()
    {
        int mdef = base_mdef();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                mdef += equip.mdefPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        mdef += diamond.mdefPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            mdef += equipSuit.mdefPlus;
        }

        int ret = mdef;

        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += skill_list[i].mdefPlus();
            }
        }
        return ret;
    }

    public int base_hit()
    {
        config_card card = BaseData();
        int hit = card.hit + driver.hit();
        return hit;
    }

    public int hit()
    {
        int hit = base_hit();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                hit += equip.hitPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        hit += diamond.hitPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            hit += equipSuit.hitPlus;
        }

        int ret = hit;

        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += skill_list[i].hitPlus();
            }
        }
        return ret;
    }

    public int base_critical()
    {
        config_card card = BaseData();
        int critical = card.critical + driver.critical();
        return critical;
    }

    public int critical()
    {
        int critical = base_critical();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                critical += equip.criticalPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        critical += diamond.criticalPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            critical += equipSuit.criticalPlus;
        }

        int ret = critical;

        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += skill_list[i].criticalPlus();
            }
        }
        return ret;
    }

    public int base_eva()
    {
        config_card card = BaseData();
        int eva = card.eva + driver.eva();
        return eva;
    }

    public int eva()
    {
        int eva = base_eva();
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                eva += equip.evaPlus;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        eva += diamond.evaPlus;
                    }
                }
            }
        }

        config_equip equipSuit = GetEquipSuit();
        if (equipSuit != null)
        {
            eva += equipSuit.evaPlus;
        }

        int ret = eva;

        List<Skill> skill_list = GetSkillList();

        for (int i = 0; i < skill_list.Count; i++)
        {
            if (skill_list[i].learn())
            {
                ret += skill_list[i].evaPlus();
            }
        }
        return ret;
    }


    /// <summary>
    /// Recovery values come only from equipped items and their diamonds, with no base value, suit
    /// bonus or skill bonus.
    /// </summary>
    public int hp_recover()
    {
        int ret = 0;
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                ret += equip.hp_recover;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        ret += diamond.hp_recover;
                    }
                }
            }
        }
        return ret;
    }

    public int en_recover()
    {
        int ret = 0;
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                ret += equip.en_recover;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        ret += diamond.en_recover;
                    }
                }
            }
        }
        return ret;
    }

    public int rage_recover()
    {
        int ret = 0;
        for (int i = 0; i < _equips.Length; i++)
        {
            config_equip equip = GetEquip(i);
            if (equip != null)
            {
                ret += equip.rage_recover;
                for (int j = 0; j < slots[i].diamonds.Length; j++)
                {
                    if (slots[i].diamonds[j] != 0)
                    {
                        config_equip diamond = DataSet.GetEquip(DataSet.GetItem(slots[i].diamonds[j]).arg1);
                        ret += diamond.rage_recover;
                    }
                }
            }
        }
        return ret;
    }


    public int level()
    {
        return _level;
    }

    /// <summary>
    /// Card level cap is read from the commander table by the owner's level minus one, so an owner
    /// at level 1 reads entry 0.
    /// </summary>
    public int maxLevel()
    {
        return DataSet.commander[Owner.level - 1].maxCard;
    }

    public int star()
    {
        return _star;
    }

    public int quality()
    {
        return BaseData().quality;
    }

    public int patkCorrect()
    {
        return BaseData().patkCorrect;
    }

    public int matkCorrect()
    {
        return BaseData().matkCorrect;
    }

    public int catkCorrect()
    {
        return BaseData().catkCorrect;
    }

    public int pdmgCorrect()
    {
        return BaseData().pdmgCorrect;
    }

    public int mdmgCorrect()
    {
        return BaseData().mdmgCorrect;
    }

    public int cdmgCorrect()
    {
        return BaseData().cdmgCorrect;
    }
    public int criticalDmgCorrect()
    {
        return BaseData().criticalDmgCorrect;
    }

    public Skill skill1()
    {
        return _skill1;
    }

    public Skill skill2()
    {
        return _skill2;
    }

    public Skill skill3()
    {
        return driver.skill1();
    }
    public Skill skill4()
    {
        return driver.skill2();
    }

    public string resource()
    {
        config_card card = BaseData();
        return card.resource;
    }

    public string icon1()
    {
        return BaseData().icon1;
    }

    public string icon2()
    {
        return driver.icon();
    }

    public string AI()
    {
        return BaseData().AI;
    }

    /// <summary>
    /// Integer division drops the remainder: evasion 250 gives 250 / 100 + 90 = 92.
    /// </summary>
    public int mc()
    {
        return eva() / 100 + 90;
    }

    /// <summary>
    /// A weighted sum computed in float and truncated once at the end. Example: health 1000 → 170,
    /// attack 200 → 200, eva + hit 100 → 15, critical 100 → 3, pdef + mdef 200 → 30, spirit 2 → 20,
    /// skill2 level 3 → 75, total 513.
    /// </summary>
    public int fc()
    {
        return (int)(maxhp() * 0.17f + atk() * 1 + (eva() + hit()) * 0.15f + critical() * 0.03f
            + (pdef() + mdef()) * 0.15f + maxsp() * 10 + skill2().level() * 25);
    }

    /// <summary>
    /// The experience table is indexed by current level minus one, so the level must be at least 1
    /// here and in the other experience methods.
    /// </summary>
    public int GetLevelUpExp()
    {
        return DataSet.cardexp[_level - 1].type1;
    }

    /// <summary>
    /// True whenever the card's base data names a suit config, regardless of its type or the
    /// owner's items.
    /// </summary>
    public bool NeedAdvance()
    {
        config_suit suitConf = DataSet.GetSuit(BaseData().suitId);
        if (suitConf == null)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Only mythic suits can advance; any other suit type, or no suit at all, returns false.
    /// </summary>
    public bool CanAdvance()
    {
        config_suit suitConf = DataSet.GetSuit(BaseData().suitId);
        if (suitConf == null)
        {
            return false;
        }

        if (suitConf.type == (int)enumSuitType.mythic)
        {
            // Each part id of 0 is treated as unused, and every used part needs at least one copy
            // in the owner's package.
            if (suitConf.part1 != 0 && Owner.Package.ItemNumber(suitConf.part1) == 0)
            {
                return false;
            }

            if (suitConf.part2 != 0 && Owner.Package.ItemNumber(suitConf.part2) == 0)
            {
                return false;
            }

            if (suitConf.part3 != 0 && Owner.Package.ItemNumber(suitConf.part3) == 0)
            {
                return false;
            }

            if (suitConf.part4 != 0 && Owner.Package.ItemNumber(suitConf.part4) == 0)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refused only when the current level's bar is already full and the card is at or above its
    /// level cap; AddExp leaves exp at exactly that bar when capped.
    /// </summary>
    public bool CanGetExp()
    {
        if (exp >= DataSet.cardexp[_level - 1].type1 && _level >= maxLevel())
        {
            return false;
        }

        return true;
    }

    public int GetCardSS()
    {
        return BaseData().ssId;
    }

    /// <summary>
    /// Card types other than Normal and Super get a maximum of 0.
    /// </summary>
    public int GetCardMaxStar()
    {

        if (DataSet.GetCard(baseId).type == (int)enumCardType.Normal)
        {
            return DataSet.world.Normal_card_max_star;
        }

        else if (DataSet.GetCard(baseId).type == (int)enumCardType.Super)
        {
            return DataSet.world.Super_card_max_star;
        }
        return 0;
    }
    /// <summary>
    /// Indexed by current star minus one, so a star-1 card reads entry 0; types other than Normal
    /// and Super need 0 items.
    /// </summary>
    public int GetAddStarItemCount()
    {
        if (DataSet.GetCard(baseId).type == (int)enumCardType.Normal)
        {
            return DataSet.world.Normal_card_add_star_count[_star - 1];
        }

        else if (DataSet.GetCard(baseId).type == (int)enumCardType.Super)
        {
            return DataSet.world.Super_card_add_star_count[_star - 1];
        }
        return 0;
    }

    /// <summary>
    /// Accepts only equipment items whose slot matches, whose required level is at most the card's
    /// level and whose item quality is at most the card's quality.
    /// </summary>
    public bool CanEquip(int itemId, int slot)
    {
        config_item item = DataSet.GetItem(itemId);

        if (item.type == (int)enumItemType.Equip)
        {
            config_equip equip = DataSet.GetEquip(item.arg1);
            if (equip.slot == slot && equip.level <= level() && item.quality <= quality())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes experience and steps down levels while exp is negative, refilling it with the new
    /// level's bar each time. Example: level 3 with 20 exp losing 70 goes to −50, then level 2 with
    /// a bar of 150 gives 100.
    /// </summary>
    public void LoseExp(int exp)
    {
        this.exp -= exp;
        // The break stops the table lookup before it can index level 0 minus one.
        while (this.exp < 0)
        {
            _level--;
            if (_level < 1)
            {
                break;
            }
            this.exp += DataSet.cardexp[_level - 1].type1;
        }

        // Falling below level 1 clamps the card to level 1 with no experience rather than leaving
        // negative values.
        if (_level < 1)
        {
            _level = 1;
            this.exp = 0;
        }
    }

    /// <summary>
    /// Adds experience and levels up while the current bar is reached and the cap allows. Example
    /// with bars of 100 then 150: adding 300 at level 1 gives 200 at level 2, then 50 at level 3.
    /// If the cap were 2, it stops at level 2 with 200, and the clamp below lowers that to 150.
    /// </summary>
    public void AddExp(int exp)
    {
        this.exp += exp;
        // The cap is checked on every pass, so a raised owner level lets later calls continue
        // levelling.
        while (this.exp >= DataSet.cardexp[_level - 1].type1 && _level < maxLevel())
        {
            this.exp -= DataSet.cardexp[_level - 1].type1;
            _level++;
            if (onLevelUp != null)
            {
                onLevelUp(this);
            }
        }

        // At the cap, surplus experience is discarded and exp is pinned to the full bar, which is
        // the state CanGetExp refuses.
        if (this.exp >= DataSet.cardexp[_level - 1].type1)
        {
            this.exp = DataSet.cardexp[_level - 1].type1;
        }
    }
}


public partial class GameCard : NetObject, IBattler
{
    /// <summary>
    /// Base handling runs first; only the diamond-lock acknowledgement gets extra handling here,
    /// and other message types are ignored.
    /// </summary>
    public override void ProcessNetMessage(Msg msg)
    {
        base.ProcessNetMessage(msg);

        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_LockDiamondAck:
                // The acknowledgement is forwarded by method name, so the receiving handler must
                // be named exactly OnLockDiamondAck.
                SendMessage("OnLockDiamondAck", msg);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// One equipment slot's sockets; a diamond entry is an item id whose arg1 selects the equip
    /// config that supplies its bonuses, and 0 means the socket is empty.
    /// </summary>
    public class EquipSlot
    {
        public int[] diamonds;

        public EquipSlot()
        {
            diamonds = new int[GameCard.MAX_EQUIP_SLOT];
        }
    }

    public class Msg_c2s_LockDiamond
    {
        public int diamond_id;
        public int equip_slot;
        public int diamond_slot;
    }

    public class Msg_s2c_LockDiamondAck
    {
        public string error;
    }

    /// <summary>
    /// The values are implicit (0 and 1) and are matched against msg.Type through a cast, so
    /// reordering the members changes which message each one matches.
    /// </summary>
    public enum MsgType
    {
        eMT_c2s_LockDiamond,
        eMT_s2c_LockDiamondAck,
    };
    /// <summary>
    /// Builds multi-line skill text for display, appending sections in a fixed order: name, use
    /// condition, damage, learned note, description, costs, target, range, restrictions, resource
    /// damage, passive bonuses, then added states. The atk argument is used only to work out the
    /// damage figure.
    /// </summary>
    public static string GetSkillDetallInfo(Skill _skill, int atk)
    {
        string info = _skill.name() + "\n";
        switch ((config_skill.UseCondition)_skill.data.use_condition)
        {
            case config_skill.UseCondition.Active:
                info += DataSet.text("client_gamecard_skill_0") + "\n";
                break;
            case config_skill.UseCondition.Auto:
                info += DataSet.text("client_gamecard_skill_1") + "\n";
                break;
            case config_skill.UseCondition.Passive:
                info += DataSet.text("client_gamecard_skill_2") + "\n";
                break;
            default:
                break;
        }
        if (_skill.atkFactor() != 0)
        {
            // Damage shows the magnitude of atkFactor × atk + atkPlus with a label chosen by sign:
            // atkFactor 1.5, atk 200 and atkPlus 20 show 320. A nonzero maxhpFactor appends a
            // literal fragment with that factor as a whole percent.
            info += (_skill.atkFactor() > 0 ? DataSet.text("client_gamecard_skill_3") : DataSet.text("client_gamecard_skill_4")) + (int)(Mathf.Abs(_skill.atkFactor() * atk + _skill.atkPlus())) +
                (_skill.maxhpFactor() != 0 ? "附加" + (int)(_skill.maxhpFactor() * 100) + "%目标最大生命值\n" : "\n");
        }
        if (!_skill.learn())
        {
            info += DataSet.text("client_gamecard_skill_5") + "\n";
        }
        // The description always appears on its own line behind a bracketed tag, followed by a
        // blank line.
        info += "\n[00ff00]" + _skill.description() + "\n\n";
        // Each cost picks one of two labels by its sign and prints the absolute value; a cost of 0
        // adds no line.
        if (_skill.costEn() > 0)
        {
            info += DataSet.text("client_gamecard_skill_6") + Mathf.Abs(_skill.costEn()) + "\n";
        }
        else if (_skill.costEn() < 0)
        {
            info += DataSet.text("client_gamecard_skill_7") + Mathf.Abs(_skill.costEn()) + "\n";
        }
        if (_skill.costSp() > 0)
        {
            info += DataSet.text("client_gamecard_skill_8") + Mathf.Abs(_skill.costSp()) + "\n";
        }
        else if (_skill.costSp() < 0)
        {
            info += DataSet.text("client_gamecard_skill_9") + Mathf.Abs(_skill.costSp()) + "\n";
        }
        if (_skill.costRage() > 0)
        {
            info += DataSet.text("client_gamecard_skill_10") + Mathf.Abs(_skill.costRage()) + "\n";
        }
        else if (_skill.costRage() < 0)
        {
            info += DataSet.text("client_gamecard_skill_11") + Mathf.Abs(_skill.costRage()) + "\n";
        }
        switch ((config_skill.TargetType)_skill.target())
        {
            case config_skill.TargetType.AllEnemy:
                info += DataSet.text("client_gamecard_skill_12") + "\n";
                break;
            case config_skill.TargetType.AllParty:
                info += DataSet.text("client_gamecard_skill_13") + "\n";
                break;
            case config_skill.TargetType.Enemy:
                info += DataSet.text("client_gamecard_skill_14") + "\n";
                break;
            case config_skill.TargetType.Party:
                info += DataSet.text("client_gamecard_skill_15") + "\n";
                break;
            case config_skill.TargetType.Self:
                info += DataSet.text("client_gamecard_skill_16") + "\n";
                break;
            default:
                break;
        }
        // The range is read from the skill's config table entry, not from the skill object.
        info += DataSet.text("client_gamecard_skill_17") + DataSet.GetSkill(_skill.id()).distance_min + "-" + DataSet.GetSkill(_skill.id()).distance_max + "\n";
        if (_skill.cant_use_after_move() > 0)
        {
            info += DataSet.text("client_gamecard_skill_18") + "\n";
        }
        if (_skill.cant_counterattack() > 0)
        {
            info += DataSet.text("client_gamecard_skill_19") + "\n";
        }
        // Energy, rage and spirit damage each pick a label by sign and print the magnitude, and a
        // value of 0 adds nothing.
        if (_skill.en_damage() != 0)
        {
            if (_skill.en_damage() > 0)
            {
                info += DataSet.text("client_gamecard_skill_20") + Mathf.Abs(_skill.en_damage()) + "\n";
            }
            else
            {
                info += DataSet.text("client_gamecard_skill_21") + Mathf.Abs(_skill.en_damage()) + "\n";
            }
        }
        if (_skill.rage_damage() != 0)
        {
            if (_skill.rage_damage() > 0)
            {
                info += DataSet.text("client_gamecard_skill_22") + Mathf.Abs(_skill.rage_damage()) + "\n";
            }
            else
            {
                info += DataSet.text("client_gamecard_skill_23") + Mathf.Abs(_skill.rage_damage()) + "\n";
            }
        }
        if (_skill.sp_damage() != 0)
        {
            if (_skill.sp_damage() > 0)
            {
                info += DataSet.text("client_gamecard_skill_24") + Mathf.Abs(_skill.sp_damage()) + "\n";
            }
            else
            {
                info += DataSet.text("client_gamecard_skill_25") + Mathf.Abs(_skill.sp_damage()) + "\n";
            }
        }
        // Passive bonuses appear only when positive, and factors are shown as truncated
        // percentages: atkF 0.15 shows 15%.
        if (_skill.atkF() > 0)
        {
            info += DataSet.text("client_gamecard_skill_26") + (int)(_skill.atkF() * 100) + "%\n";
        }
        if (_skill.pdefPlus() > 0)
        {
            info += DataSet.text("client_gamecard_skill_27") + _skill.pdefPlus() + "\n";
        }
        if (_skill.mdefPlus() > 0)
        {
            info += DataSet.text("client_gamecard_skill_28") + _skill.mdefPlus() + "\n";
        }
        if (_skill.evaPlus() > 0)
        {
            info += DataSet.text("client_gamecard_skill_29") + _skill.evaPlus() + "\n";
        }
        if (_skill.hitPlus() > 0)
        {
            info += DataSet.text("client_gamecard_skill_30") + _skill.hitPlus() + "\n";
        }
        if (_skill.criticalPlus() > 0)
        {
            info += DataSet.text("client_gamecard_skill_31") + _skill.criticalPlus() + "\n";
        }
        if (_skill.maxhpF() > 0)
        {
            info += DataSet.text("client_gamecard_skill_32") + (int)(_skill.maxhpF() * 100) + "%\n";
        }
        if (_skill.statePlus1() != 0)
        {
            // The state line fills the format text with the chance as a whole percent (prob1 0.25
            // gives 25), then appends the state's name and description.
            info += string.Format(DataSet.text("client_gamecard_skill_33"), ((int)(_skill.prob1() * 100))) + DataSet.GetState(_skill.statePlus1()).name + ":" + DataSet.GetState(_skill.statePlus1()).description + "\n";
        }
        if (_skill.statePlus2() != 0)
        {
            info += string.Format(DataSet.text("client_gamecard_skill_34"), ((int)(_skill.prob2() * 100))) + DataSet.GetState(_skill.statePlus2()).name + ":" + DataSet.GetState(_skill.statePlus2()).description + "\n";
        }
        return info;
    }
}
