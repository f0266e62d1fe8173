/*
 * Holds one state's configuration: stat modifiers, duration, auto-skill settings and restrictions.
 * update_res turns the '|'-separated numbers in restriction into bits of res, ContainRestriction
 * tests one eRestriction bit, and name and description are text lookups through DataSet.text.
 */
using System;
using UnityEngine;

public class config_state
{
	public enum AutoSkillType
	{
		None,
		HP,
		EN,
		HP_PERCENT,
		EN_PERCENT,
		SP
	}

	public enum ReleaseCondition
	{
		None,
		Shock,
		Attack,
		Eva
	}

	public enum eRestriction
	{
		None,
		NoMove,
		AttackParter,
		MustHit,
		MustEvaAttack,
		MustEvaSkill,
		DoubleHit,
		Unyielding,
		NoDie,
		HelpAttack,
		HelpDef,
		NoSkill,
		NoAttack,
		NoEvade,
		NoDebuff
	}

	public int id;

	public string _name;

	public string _description;

	public int type;

	public float maxhpF;

	public int maxhpPlus;

	public float atkF;

	public int atkPlus;

	public int hitPlus;

	public int evaPlus;

	public int holdTuns;

	public int criticalPlus;

	public int pdefPlus;

	public int mdefPlus;

	public int movePlus;

	public int damageAbsorb;

	public float damageF;

	public string restriction;

	public int res;

	public int releaseCondition;

	public AutoSkillType autoSkill;

	public int args;

	public string fx;

	public string icon;

	public config_state()
	{
	}

	/// <summary>
	/// "1|3" sets bits 1 and 3, which is res 10, so ContainRestriction(NoMove) is true. The &amp;
	/// 0x1F keeps each shift within 0..31. Bits are ORed into res, so they add up over repeated
	/// calls, and a part that is not a number makes int.Parse throw.
	/// </summary>
	public void update_res()
	{
		string[] array = restriction.Split('|');
		for (int i = 0; i < array.Length; i++)
		{
			res |= 1 << (int.Parse(array[i]) & 0x1F);
		}
	}

	public bool ContainRestriction(eRestriction e)
	{
		if ((res & (1 << (int)e)) != 0)
		{
			return true;
		}
		return false;
	}

	public string name => DataSet.text(_name);

	public string description => DataSet.text(_description);
}
