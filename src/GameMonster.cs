/*
 * Networked monster that serves as a battler and serializes only its base id. Every stat and
 * resource getter looks up the monster config entry for that id on each call. On load the id is
 * read first and the skills are rebuilt from that entry, so the skills always follow the loaded
 * id. Defence and correction values are fixed at zero instead of coming from config.
 */
using UnityEngine;

public class GameMonster : NetObject, IBattler {
	private Skill _attackSkill;
	private Skill _skill1;
	private Skill _skill2;
	private Skill _skill3;
	private Skill _skill4;
	private int _baseId;
	
	public override int GetClassType() {
		return 4;
	}
	
	public override void OnSerialize(bool load, Serialize owner, Document.SNode s)
	{
		base.OnSerialize(load, owner, s);
		
		if (load)
		{
			// The current id is the fallback when the key is absent. InitSkill must come after
			// this line because it reads BaseData() with the new id.
			_baseId = s.get("baseId", _baseId);
			InitSkill();
		}
		else
		{
			s.put("baseId", _baseId);
		}
	}
	
	/// <summary>
	/// The attack skill is always created. Skills 1 to 3 are created only for nonzero config ids,
	/// all at level 1. A zero id leaves that field untouched.
	/// </summary>
	void InitSkill()
	{
		_attackSkill = new Skill (BaseData().attackSkill, 1);
		if (BaseData().skill1 != 0)
		{
			_skill1 = new Skill (BaseData().skill1, 1);
		}
		if (BaseData().skill2 != 0)
		{
			_skill2 =  new Skill (BaseData().skill2, 1);
		}
		if (BaseData().skill3 != 0)
		{
			_skill3 =  new Skill (BaseData().skill3, 1);
		}
	}
	
	/// <summary>
	/// Indexes DataSet.monster directly with _baseId and caches nothing, so each getter below
	/// performs a fresh lookup.
	/// </summary>
	public config_monster BaseData()
	{
		return DataSet.monster[_baseId];
	}
	
	public int maxhp()
	{
		return BaseData().maxhp;
	}
	
	public int maxen()
	{
		return BaseData().en;
	}
	
	public int maxsp()
	{
		return BaseData().sp;
	}
	
	public int movement()
	{
		return BaseData().movement;
	}
	
	public int atk()
	{
		return BaseData().atk;
	}
	
	public int pdef()
	{
		return 0;
	}
	
	public int mdef()
	{
		return 0;
	}
	
	public int hit()
	{
		return BaseData().hit;
	}
	
	public int critical()
	{
		return BaseData().critical;
	}
	
	public int eva()
	{
		return BaseData().eva;
	}
	
	public int level()
	{
		return BaseData().level;
	}
	
	public int star()
	{
		return BaseData().star;
	}
	
	public int quality()
	{
		return BaseData().quality;
	}
	
	public int patkCorrect()
	{
		return 0;
	}
	
	public int matkCorrect()
	{
		return 0;
	}
	
	public int catkCorrect()
	{
		return 0;
	}
	
	public int pdmgCorrect()
	{
		return 0;
	}
	
	public int mdmgCorrect()
	{
		return 0;
	}

	public int cdmgCorrect()
	{
		return 0;
	}
	
	public int criticalDmgCorrect()
	{
		return 0;
	}
	
	public Skill attackSkill()
	{
		return _attackSkill;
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
		return _skill3;
	}

	public Skill skill4()
	{
		return _skill4;
	}
	
	public string resource()
	{
		return BaseData().resource;
	}
	
	public string icon1()
	{
		return BaseData().icon1;
	}
	
	public string icon2()
	{
		return BaseData().icon2;
	}
	
	public string AI()
	{
		return BaseData().AI;
	}
}
