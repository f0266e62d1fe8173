namespace battle
{
	/// <summary>
	/// Damage.flag. A state's hp effect stores 1 for a drain and 0 for a heal (GameBattler.UpdateState).
	/// </summary>
	public enum DamageType
	{
		Cure = 0,
		Damage = 1,
		Critical = 2,
		Eva = 3,
	}

	/// <summary>
	/// Action.type: the numbers the Action subclasses set and videos carry as "type".
	/// </summary>
	public enum ActionType
	{
		UseSkill = 0,
		AddState = 1,
		RemoveState = 2,
		AddTun = 3,
		Move = 4,
		BattleEnd = 5,
		Wait = 6,
		Summon = 7,
		Back = 8,
	}
}
