/*
 * Sets up a two-battler test fight once game data has loaded. Whenever no actions are queued, it
 * has the attacker use its first skill on the defender again. It also turns map actions into their
 * play objects and returns to the main scene on request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battle;

public class TestGameMap : GameMap
{
	[HideInInspector]
	public Terrain terrain;
	public TestGameBattler attacker;
	public TestGameBattler defender;

	public override int  GetClassType() { return 0; }
	
	public float skillWaitTime;
    public config_effect _fx;

    public override void Awake()
    {
        base.Awake();
		terrain = FindObjectOfType(typeof(Terrain)) as Terrain;
    }
    public override float GetHeight(int x, int z)
    {
        return 0;
    }
	
	bool StartOK = false;

	public string masterAddress = "192.168.1.10:80";
	
	/// <summary>
	/// Runs as a coroutine, and the loading panel stays open until data has loaded. Only then are
	/// the battlers given IDs 10 and 20, put in separate groups and added to aStar's actor list.
	/// PlayCamp is set to the attacker's group.
	/// </summary>
	public IEnumerator Start()
	{
		UIPanelLoading.Open();
		yield return StartCoroutine( DataSet.LoadDataFromFile(UIPanelLoading.Instance.SetValue ) );
		UIPanelLoading.Close();
		base.Start();

		attacker.SetID(10);
		attacker.group = CreateGroup("Player", DEFAULT_PLAYER_ICON, 0);
		defender.SetID(20);
		defender.group = CreateGroup("Enemy", DEFAULT_ENEMY_ICON, 1);
		
		aStar._actors.Add(attacker);
		aStar._actors.Add(defender);
		attacker.Reset();
		defender.Reset();

		attacker.gameObject.SetActive(false);
		defender.gameObject.SetActive(false);

		StartOK = true;
		attacker.gameObject.SetActive(true);
		defender.gameObject.SetActive(true);

        PlayCamp = attacker.group.id;
	}

	public override void Update()
	{
		// Queued actions play out first. A new attack is issued only once they are all done, so
		// attacks repeat one after another.
		if (actions.Count > 0)
		{
			base.Update();
		}
		else if (StartOK)
		{
			attacker.Attack(defender , attacker.skill1());
		}
	}

    protected override PlayAction createPlayAction(Action ac)
    {
        // Action types without a case return null.
        switch (ac.type)
        {
            case (int)ActionType.UseSkill:
                return new PlayAction_UseSkill(this, ac as SkillAction , _fx);
            case (int)ActionType.Move:
                return new PlayAction_Move(this, ac as MoveAction);
            case (int)ActionType.BattleEnd:
                return new PlayAction_BattleResult(this, ac as BattleResultAction);
            case (int)ActionType.AddTun:
                return new PlayAction_ChangeTun(this, ac as ChangeTunAction);
            default:
                return null;
        }
    }

    public override void ActionUseSkill(GameBattler user, SkillResult sr, SkillResult countattack)
    {
        base.ActionUseSkill(user, sr, countattack);
    }

    void OnLoadFinish()
    {
    }

    public override void OnReturnToMainScene()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }
}
