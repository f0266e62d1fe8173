// Class-type numbers under the names their classes use; each equals the Factory.ClassType number
// that Factory.Create builds that class for, so GetClassType() round-trips through Serialize.

public enum GameObjectType
{
	eGame_GameMail = (int)Factory.ClassType.CLASS_TYPE_MAIL,
	eGame_GameMailBox = (int)Factory.ClassType.CLASS_TYPE_MAILBOX,
	eGame_GameGroup = (int)Factory.ClassType.CLASS_TYPE_GROUP,
	eGame_GameGroupMember = (int)Factory.ClassType.CLASS_TYPE_GROUP_MEMBER,
	eGame_Skill = (int)Factory.ClassType.CLASS_TYPE_SKILL,
	/// <summary>
	/// OBJECT_TYPE_SKILL has the same value as eGame_Skill, which C# allows; turning that number
	/// back into a GameObjectType name, as ToString does, may give either of the two.
	/// </summary>
	OBJECT_TYPE_SKILL = (int)Factory.ClassType.CLASS_TYPE_SKILL,
	eGame_GameFriendMgr = (int)Factory.ClassType.CLASS_TYPE_FRIEND_MGR,
	eGame_GameDriver = (int)Factory.ClassType.CLASS_TYPE_DRIVER,
	eGame_GameMirrorSystem = (int)Factory.ClassType.CLASS_TYPE_MIRROR_SYSTEM,
}

/// <summary>
/// Each member is cast from a Factory.ClassType member, so its value follows that enum: renumbering
/// a Factory.ClassType entry changes the matching member here too, with no edit in this file.
/// </summary>
public enum GameActorClassType
{
	ACTORCLASS_UNIT_CHARACTOR = (int)Factory.ClassType.CLASS_TYPE_CHARACTOR,
	ACTORCLASS_UNIT_NPC = (int)Factory.ClassType.CLASS_TYPE_NPC,
	ACTORCLASS_UNIT_ENEMY = (int)Factory.ClassType.CLASS_TYPE_ENEMY,
	ACTORCLASS_UNIT_BOX = (int)Factory.ClassType.CLASS_TYPE_BOX,
	ACTORCLASS_UNIT_TRIGGER = (int)Factory.ClassType.CLASS_TYPE_TRIGGER,
}

public enum GameClass
{
	GC_BATTLESCENE = (int)Factory.ClassType.CLASS_TYPE_BATTLESCENE,
	GC_ARENAMEMBER = (int)Factory.ClassType.CLASS_TYPE_ARENA_MEMBER,
	GC_ARENALOG = (int)Factory.ClassType.CLASS_TYPE_ARENA_LOG,
	GC_ANTIADDICTION = (int)Factory.ClassType.CLASS_TYPE_ANTI_ADDICTION,
}

/// <summary>
/// This global ClassType is a different type from the nested Factory.ClassType it reads from;
/// inside Factory, the unqualified name ClassType resolves to the nested one.
/// </summary>
public enum ClassType
{
	eCT_GameScene = (int)Factory.ClassType.CLASS_TYPE_SCENE,
	eCT_GameShop = (int)Factory.ClassType.CLASS_TYPE_SHOP,
	eCT_GameUnion = (int)Factory.ClassType.CLASS_TYPE_UNION,
}
