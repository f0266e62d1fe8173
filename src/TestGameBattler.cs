/*
 * A battler for test scenes whose stats come from public fields set on the component, with
 * movement fixed at 4 and speed at 50. It turns a move command into a list of grid cells and walks
 * them one cell at a time in Update, facing the direction of travel, then calls NotifyMoveEnd. It
 * maps action names to animator states and can launch a one-target skill attack through the map.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;

public class TestGameBattler : GameBattler
{
	/// <summary>
	/// Returned by AI() as this battler's AI name.
	/// </summary>
	string _ai = "move_attack";
	public string _name;
	public int _level;
	public int _star;
	public int _quality;
	int      _patkCorrect;    // 物理攻击力修正
	int      _matkCorrect;    // 魔法攻击力修正
	int      _catkCorrect;    // 特殊攻击力修正
	
	int      _pdmgCorrect;    // 攻击伤害修正
	int      _mdmgCorrect;    // 魔法伤害修正
	int      _cdmgCorrect; // 特殊伤害修正
	int _criticalDmgCorrect;
	public int         _atkSkill;
	public int         _maxhp;     // 最大hp
	public int         _maxen;		// 最大体力
	public int         _maxsp;		// 最大装备点
	public int		_movement; 		// 移动力
	public int	     _atk;				// 攻击力
	public int         _pdef;      // 物理防御力
	public int         _mdef;      // 魔法防御力
	public int         _hit;		// 命中
	public int         _eva;				// 回避
	public int         _critical;   // 暴击
	
	string _resource; // 大模型资源
	string _icon1;    // 状态界面图片
	string _icon2;    // 战斗界面图片，方形的
	
	private List<battle.Node> Path;
	private float moveTime;
	private float speed;
	private Animator anim;
	
	public TestGameBattler(){}

	/// <summary>
	/// Animator state hashes are computed once for all instances and used with Animator.Play.
	/// </summary>
	static int anim_idle = Animator.StringToHash("Base Layer.idle01");
	static int anim_move = Animator.StringToHash("Base Layer.move01");
	static int anim_attack = Animator.StringToHash("Base Layer.attack");
	static int anim_skill1Name = Animator.StringToHash("Base Layer.skill1");
	static int anim_skill2Name = Animator.StringToHash("Base Layer.skill2");
	static int anim_eva = Animator.StringToHash("Base Layer.eva");
	static int anim_hit = Animator.StringToHash("Base Layer.hit");
	
	public override int      GetClassType() { return 0; }
	public override string   name() { return _name; }
	public override int      level() { return _level; }
	public override int      star() { return _star; }
	public override int      quality() { return _quality; }
	public override int  patkCorrect() { return _patkCorrect; }
	public override int  matkCorrect() { return _matkCorrect; }
	public override int  catkCorrect() { return _catkCorrect; }
	public override int pdmgCorrect() { return _pdmgCorrect; }
	public override int mdmgCorrect() { return _mdmgCorrect; }
	public override int cdmgCorrect() { return _cdmgCorrect; }
	public override int criticalDmgCorrect() { return _criticalDmgCorrect; }
	
	/// <summary>
	/// Each skill slot builds a new level 1 Skill from _atkSkill on every call, so all four slots
	/// hold the same skill.
	/// </summary>
	public override Skill skill1() { return new Skill(_atkSkill, 1); }
	public override Skill skill2() { return new Skill(_atkSkill, 1); }
	public override Skill skill3() { return new Skill(_atkSkill, 1); }
	public override Skill skill4() { return new Skill(_atkSkill, 1); }
	
	public override string resource() { return _resource; }
	public override string icon1() { return _icon1; }
	public override string icon2() { return _icon2; }
	public override string halfBody() { return string.Empty; }
	
	public override string AI() { return _ai; }
    public override int base_movement ()
    {
        return 4;
    }
	public override int base_maxhp() { return _maxhp; }
	public override int base_maxen() { return _maxen; }
	public override int base_maxsp() { return _maxsp; }
	
	public override int base_atk() { return _atk; }
	public override int base_pdef() { return _pdef; }
	public override int base_mdef() { return _mdef; }
	public override int base_speed() { return 50; }
	public override int base_hit() { return _hit; }
	public override int base_eva() { return _eva; }
	public override int base_critical() { return _critical; }
	public override int base_hp_recover() { return 0; }
	public override int base_en_recover() { return 0; }
	public override int base_rage_recover() { return 0; }
	
	public override void Start()
	{
		// Without a Level instance the UI action is not created, but the path and animator are
		// already set up so Update can still run.
		base.Start();
		Path = new List<battle.Node>();
		speed = 5;
		anim = GetComponentInChildren<Animator>();
		if (Level.Instance == null)
		{
			return;
		}

		_uiAction = UIActionNew.Create();
		_uiAction.Init(this);
	}
	
	/// <summary>
	/// Path[0] is the current cell, followed by one cell per direction step in path, each taken
	/// from the previous cell; for example, two steps from (2,2) give three entries. moveTime is
	/// reset so walking starts at the first cell.
	/// </summary>
	public override void ApplyMove(int[] path)
	{
		Path = new List<battle.Node>();
		Path.Add(new battle.Node());
		Path[0].x = x;
		Path[0].y = y;
		Position pos = new Position();
		pos.x = x;
		pos.y = y;
        for (int i = 0; i < path.Length; ++i)
		{
			Position p = GetDirPosition(pos, path[i]);
			battle.Node no = new battle.Node();
			no.x = p.x;
			no.y = p.y;
			Path.Add(no);
			pos = p;
		}
		moveTime = 0;
	}

	public override void Update()
	{
		base.Update();

		if (Path.Count > 0)
		{
			// A path holding only the starting cell has nothing to walk, so the move ends here.
			if (Path.Count == 1)
			{
				Path.Clear();
			}
			if (Path.Count > 1)
			{
				// With speed 5, one cell takes 0.2 seconds. The clamp makes the arrival frame land
				// exactly on 1, so the equality check below fires.
				moveTime += Time.deltaTime * speed;
				moveTime = Mathf.Min(1, moveTime);
				
				Vector3 p1 = map.GetPosition(Path[0].x, Path[0].y);
				Vector3 p2 = map.GetPosition(Path[1].x, Path[1].y);
				transform.localPosition = Vector3.Lerp(p1, p2, moveTime);
				
				// Heights are flattened so the battler only turns about the vertical axis.
				p1.y = p2.y = 0;
				transform.localRotation = Quaternion.LookRotation(p2 - p1, Vector3.up);
				
				if (moveTime == 1)
				{
					moveTime = 0;
					// The reached cell becomes Path[0]. The grid position x, y is updated only
					// when a cell is fully reached.
					Path.RemoveAt(0);
					x = Path[0].x;
					y = Path[0].y;
					if (Path.Count == 1)
					{
						Path.Clear();
					}
				}
				if (anim != null)
				{
					anim.SetFloat("speed", 1);
				}
			}
            // Runs in the frame the last cell is reached, or the frame a single-cell path was
            // cleared, so NotifyMoveEnd is called once per path.
            if (Path.Count == 0)
            {
                NotifyMoveEnd();
            }
		}
        else
        {
            if (anim != null)
            {
                anim.SetFloat("speed", 0);
            }
        }
	}
	
    public override void ActionAnimation(string name)
    {
        // Matches by substring in a fixed order, so a name containing both attack and hit plays
        // the attack state. Names matching none change nothing.
        if (name.Contains("attack"))
        {
            anim.Play(anim_attack);
        }
        else if (name.Contains("skill1"))
        {
            anim.Play(anim_skill1Name);
        }
        else if (name.Contains("skill2"))
        {
            anim.Play(anim_skill2Name);
        }
        else if (name.Contains("eva"))
        {
            anim.Play(anim_eva);
        }
        else if (name.Contains("hit"))
        {
            anim.Play(anim_hit);
        }
    }

    public override void SetEvaState(bool evaState)
    {
        anim.SetBool("eva", evaState);
    }

    /// <summary>
    /// Builds a skill result aimed at the target's cell and lets each target fill its own damage
    /// record from this battler and the skill. It then passes the result to the map with no
    /// counterattack.
    /// </summary>
    public void Attack( GameBattler targetEnemy , Skill skill )
    {
        List<GameBattler> targets = new List<GameBattler>();
        targets.Add(targetEnemy);

        SkillResult sr = new SkillResult();
        sr.user = GetID();
        sr.skillId = skill.id();
        sr.x = targetEnemy.x;
        sr.y = targetEnemy.y;
        sr.damages = new Damage[targets.Count];

        for (int i = 0; i < targets.Count; ++i)
        {
            sr.damages[i] = new Damage();
            targets[i].SkillEffect(this , skill, sr.damages[i]);
        }

        map.ActionUseSkill(this, sr, null);
    }
}
