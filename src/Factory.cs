/*
 * Turns an integer class type into a new game object that implements IObject, which
 * ObjectManager.CreateGameObject then gives a fresh ID and registers. Types backed by a scene
 * object clone a prefab from Engine.Instance.ObjectList and return the matching component on the
 * clone, while the other types are built with new. Each prefab case uses its own fixed index into
 * ObjectList, so that list's order is part of the mapping. A class type with no case, including
 * any integer outside the enum, gives null.
 */
using UnityEngine;
using cs;

public class Factory
{
	
	/*  ClassType  */
	public enum ClassType
    {
        /// <summary>
        /// CLASS_TYPE_OBJECT has no case in Create, so asking for it yields null. The same holds
        /// for CLASS_TYPE_SCENE, CLASS_TYPE_BATTLER, CLASS_TYPE_UNION_MEMBER, CLASS_TYPE_ARENA,
        /// CLASS_TYPE_NET_PLAYER, CLASS_TYPE_FIGHTER, CLASS_TYPE_GROUP2, CLASS_TYPE_MERCENARY,
        /// CLASS_TYPE_LEVEL_INFO, CLASS_TYPE_TASKMGR and every CLASS_TYPE_TASK value.
        /// </summary>
        CLASS_TYPE_OBJECT = 0, 

		CLASS_TYPE_PLAYER = 1, 
		CLASS_TYPE_WORLD = 2,
		CLASS_TYPE_CARD = 3,
		CLASS_TYPE_MONSTER = 4,
		CLASS_TYPE_PACKAGE = 5,
		CLASS_TYPE_SCENE = 6,

        CLASS_TYPE_BATTLESCENE = 7,
        CLASS_TYPE_CHARACTOR = 8,
        CLASS_TYPE_NPC = 9,
        CLASS_TYPE_ENEMY = 10,

        CLASS_TYPE_BOX = 11,
        CLASS_TYPE_TRIGGER = 12,
        CLASS_TYPE_MAP = 13,
        CLASS_TYPE_BATTLER = 14,
        CLASS_TYPE_SHOP = 15,

        CLASS_TYPE_TASK = 16,
        CLASS_TYPE_MAIL = 17,
        CLASS_TYPE_MAILBOX = 18,
        CLASS_TYPE_TASKMGR = 19,
        CLASS_TYPE_TASK_LOGIN = 20,
        CLASS_TYPE_TASK_PASSLEVEL = 21,

        CLASS_TYPE_UNION = 22,
        CLASS_TYPE_UNION_MEMBER = 23,

        CLASS_TYPE_ARENA = 24,
        CLASS_TYPE_ARENA_MEMBER = 25,
        CLASS_TYPE_ARENA_LOG = 26,
        CLASS_TYPE_NET_PLAYER = 27,
        CLASS_TYPE_ARENA_BATTLESCENE = 28,


        CLASS_TYPE_GROUP = 29,
        CLASS_TYPE_GROUP_MEMBER = 30,

        CLASS_TYPE_TASK_LEVELUP = 31 ,
        CLASS_TYPE_FIGHTER = 32 ,
        CLASS_TYPE_NET_CHARACTOR = 33 ,
        CLASS_TYPE_NET_ENEMY = 34 ,

        CLASS_TYPE_NET_MAP = 35,
        CLASS_TYPE_ARENA_MAP = 36,

        CLASS_TYPE_PLANE = 37,

        CLASS_TYPE_STAR_TRADE_MAP = 38,
        CLASS_TYPE_TASK_SKILL_LEVELUP = 39,
        CLASS_TYPE_TASK_ARENA_BATTLE_COUNT = 40,
        CLASS_TYPE_TASK_ARENA_BATTLE_WIN_COUNT = 41,
        CLASS_TYPE_TASK_CHOUKA = 42,
        CLASS_TYPE_TASK_TAKE_POWER = 43,
        CLASS_TYPE_TASK_PASS_LEVEL_EVERYDAY = 44,

        CLASS_TYPE_MAP_DEFENSE = 45,

        CLASS_TYPE_SKILL = 46,
        CLASS_TYPE_ARENA_MAP_2 = 47,
        CLASS_TYPE_GROUP2 = 48,

        CLASS_TYPE_ACTIVITY_MAP = 49,
        CLASS_TYPE_MAP_UNION = 50,

        CLASS_TYPE_MAP_UNION_CHECK = 51,

        CLASS_TYPE_FRIEND_MGR = 52,
        CLASS_TYPE_DRIVER = 53,
        CLASS_TYPE_MAP_WORLD_BOSS = 54,
        CLASS_TYPE_BOSS = 55,
        CLASS_TYPE_MAP_WK = 56,
        CLASS_TYPE_MERCENARY = 57,

        CLASS_TYPE_LEVEL_INFO = 58,
        CLASS_TYPE_MAP_MIRROR_LEVEL = 59,
        CLASS_TYPE_MIRROR_SYSTEM = 60,
        CLASS_TYPE_ANTI_ADDICTION = 61,
	}

	/* Create */
	public static IObject Create(int classType)
    {
		// Casting an int that matches no enum value still runs; it matches no case and falls
		// through to the final return null, e.g. Create(99) returns null.
		switch( (ClassType)classType )
		{
        case ClassType.CLASS_TYPE_PLAYER:
            return new GamePlayer();

        case ClassType.CLASS_TYPE_WORLD:
            return new GameWorld();

        case ClassType.CLASS_TYPE_CARD:
            return new GameCard();

        case ClassType.CLASS_TYPE_MONSTER:
            return new GameMonster();

        case ClassType.CLASS_TYPE_PACKAGE:
            return new GamePackage();

        case ClassType.CLASS_TYPE_BATTLESCENE:
            return new GameBattleScene();

        // The clone is a new GameObject in the scene, and the returned component is what receives
        // the ID. If the prefab at that index lacks the component, GetComponent gives null while
        // the clone stays in the scene.
        case ClassType.CLASS_TYPE_BOX:
            {
                // Indices 0 through 19 are handed out one per prefab case, from GameBox at 0 to
                // GameMapMirrorLevel at 19. ObjectList must hold those prefabs in exactly this
                // order; inserting or reordering entries makes later cases clone the wrong prefab.
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[0]) as GameObject;
                return go.GetComponent<GameBox>();
            }

        case ClassType.CLASS_TYPE_CHARACTOR:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[1]) as GameObject;
                return go.GetComponent<GameCharactor>();
            }

        case ClassType.CLASS_TYPE_ENEMY:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[2]) as GameObject;
                return go.GetComponent<GameEnemy>();
            }

        case ClassType.CLASS_TYPE_NPC:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[3]) as GameObject;
                return go.GetComponent<GameNPC>();
            }

        case ClassType.CLASS_TYPE_TRIGGER:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[4]) as GameObject;
                return go.GetComponent<GameTrigger>();
            }

        case ClassType.CLASS_TYPE_MAP:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[5]) as GameObject;
                return go.GetComponent<GameMapFB>();
            }


        // The networked map, character and enemy use their own prefabs at 6, 7 and 8 rather than
        // the local ones at 5, 1 and 2.
        case ClassType.CLASS_TYPE_NET_MAP:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[6]) as GameObject;
                return go.GetComponent<GameNetMap>();
            }


        case ClassType.CLASS_TYPE_NET_CHARACTOR:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[7]) as GameObject;
                return go.GetComponent<GameNetCharactor>();
            }

        case ClassType.CLASS_TYPE_NET_ENEMY:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[8]) as GameObject;
                return go.GetComponent<GameNetEnemy>();
            }

        case ClassType.CLASS_TYPE_ARENA_MAP:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[9]) as GameObject;
                return go.GetComponent<GameMapArena>();
            }


        // Cases that use new build objects without a cloned prefab. Unless such an object is an
        // ObjectBase, ObjectManager.DestroyGameObject unregisters it by calling its OnDestroy
        // rather than destroying a GameObject.
        case ClassType.CLASS_TYPE_SHOP:
            return new GameShop();

        case ClassType.CLASS_TYPE_MAIL:
            return new GameMail();

        case ClassType.CLASS_TYPE_MAILBOX:
            return new GameMailBox();

        // An arena battle scene is built as the same GameBattleScene class as
        // CLASS_TYPE_BATTLESCENE, so its GetClassType reports whatever GameBattleScene returns,
        // not necessarily 28.
        case ClassType.CLASS_TYPE_ARENA_BATTLESCENE:
            return new GameBattleScene();

        case ClassType.CLASS_TYPE_ARENA_LOG:
            return new GameArenaLog();

        case ClassType.CLASS_TYPE_ARENA_MEMBER:
            return new GameArenaMember();

        case ClassType.CLASS_TYPE_GROUP:
            return new GameGroup();

        case ClassType.CLASS_TYPE_GROUP_MEMBER:
            return new GameGroupMember();

        case ClassType.CLASS_TYPE_PLANE:
            return new GamePlane();

        case ClassType.CLASS_TYPE_STAR_TRADE_MAP:
            {
                // Prefab indices resume at 10 after the arena map at 9; the new-constructed cases
                // in between take no index.
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[10]) as GameObject;
                return go.GetComponent<GameMapStarTrade>();
            }

        case ClassType.CLASS_TYPE_MAP_DEFENSE:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[11]) as GameObject;
                return go.GetComponent<GameMapDefense>();
            }

        case ClassType.CLASS_TYPE_UNION:
            return new GameUnion();

        // Skill is constructed directly, like the other non-prefab types, and must implement
        // IObject to be returned here.
        case ClassType.CLASS_TYPE_SKILL:
            {
                return new Skill();
            }

        case ClassType.CLASS_TYPE_ARENA_MAP_2:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[12]) as GameObject;
                return go.GetComponent<GameMapArena2>();
            }

        case ClassType.CLASS_TYPE_ACTIVITY_MAP:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[13]) as GameObject;
                return go.GetComponent<GameMapActivity>();
            }

        case ClassType.CLASS_TYPE_MAP_UNION:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[14]) as GameObject;
                return go.GetComponent<GameMapUnion>();
            }

        case ClassType.CLASS_TYPE_MAP_UNION_CHECK:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[15]) as GameObject;
                return go.GetComponent<GameMapUnionCheck>();
            }

        case ClassType.CLASS_TYPE_FRIEND_MGR:
            return new GameFriendMgr();

        case ClassType.CLASS_TYPE_DRIVER:
            return new GameDriver();

        case ClassType.CLASS_TYPE_MAP_WORLD_BOSS:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[16]) as GameObject;
                return go.GetComponent<GameMapWorldBoss>();
            }

        case ClassType.CLASS_TYPE_BOSS:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[17]) as GameObject;
                return go.GetComponent<GameBoss>();
            }

        case ClassType.CLASS_TYPE_MAP_WK:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[18]) as GameObject;
                return go.GetComponent<GameMapWK>();
            }

        case ClassType.CLASS_TYPE_MAP_MIRROR_LEVEL:
            {
                GameObject go = GameObject.Instantiate(Engine.Instance.ObjectList[19]) as GameObject;
                return go.GetComponent<GameMapMirrorLevel>();
            }

        case ClassType.CLASS_TYPE_MIRROR_SYSTEM:
            return new GameMirrorSystem();

        case ClassType.CLASS_TYPE_ANTI_ADDICTION:
            return new GameAntiAddiction();
		}

		// ObjectManager.CreateGameObject checks for this null, logs a warning and allocates no ID.
		return null;
	}
}
