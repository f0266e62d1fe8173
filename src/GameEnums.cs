// Numbers the game shares with its config tables and its server.

// config_card.type
public enum enumCardType
{
	Normal = 0,
	Super = 1,
}

// config_item.type
public enum enumItemType
{
	Equip = 1,
}

// config_suit.type
public enum enumSuitType
{
	mythic = 1,
}

// TaskData.state
public enum task_state
{
	TASK_STATE_UNavailabel = 0,
	TASK_STATE_READY = 1,
	TASK_STATE_DONE = 2,
}

// Msg_c2s_GetTaskList.show_type and config_task.showType: 0-4 are TaskPanel's tabs, 10 and 11
// UIFuliPanel's.
public enum TaskShowType
{
	ONLY_1 = 5,
}

public enum SHOW_TYPE
{
	invite = 6,
	share = 7,
}

// Levels given to QualitySettings.SetQualityLevel, lowest first.
public enum QualityLevel
{
	Fastest = 0,
	Simple = 1,
	Fantastic = 2,
}
