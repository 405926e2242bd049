// The zone and dungeon enums. The map files (Table/MapData, read by DungeonMap.OpenMap) store
// eObjectType, eMonsterCreateType, eMonsterRespanType, eTriggerType and EZoneClearCondition as
// Int32, so the map data shipped in src/Resources uses these numbers.

/// <summary>
/// The kind of a map object (ObjectData.m_ObjectType). ZoneMng.Clear walks (eObjectType)0..10, so
/// there are exactly eleven, numbered 0-10.
/// </summary>
public enum eObjectType
{
	Monster = 0,
	Trigger,
	ZoneBlock,
	CallEvent,
	ZoneClearCondition,
	Npc,
	Pet,
	StartPoint,
	DungeonClearCondition,
	Block,
	PathWay,
}

/// <summary>
/// What a zone or the dungeon needs to be cleared, with its values in
/// ClearContionValue.m_SubValue. The order follows the condition checks of
/// CheckDungeonClearCondition and DungeonClearCondition; MonsterAllKill, the default, is 0.
/// </summary>
public enum EZoneClearCondition
{
	MonsterAllKill = 0,
	Static_Monster,
	GetItem,
	Npc_Protect,
	Switch,
	TimeAttack,
	TimeDeffece,
	ZoneClear,
}

/// <summary>
/// Whether a ZoneClearCondition object holds a zone's or the dungeon's conditions.
/// </summary>
public enum EClearCondition
{
	zone = 0,
	dungeon,
}

/// <summary>
/// The kind of a trigger object (DungeonTrigger.m_eTriggerType): Start triggers open a zone,
/// CameraSwitch triggers move the camera, and the others are switches (ZoneMng._CreateObject).
/// </summary>
public enum eTriggerType
{
	Start = 0,
	Switch,
	CameraSwitch,
}

/// <summary>
/// When a map monster appears (Actor.m_eMobCreateType): at once, after m_nMobCreateValue seconds
/// (Temp), when its group is all killed, or after m_TempTime seconds or when its group is all
/// killed, whichever comes first.
/// </summary>
public enum eMonsterCreateType
{
	Normal = 0,
	Temp,
	AllKillMobGroup,
	TimeORAllKillMobGroup,
}

/// <summary>
/// Whether a map monster comes back after it dies (Repeat monsters carry E_ACTOR_STATE.Rebirth).
/// </summary>
public enum eMonsterRespanType
{
	None = 0,
	Repeat,
}

/// <summary>
/// A zone or dungeon timer's state: set and waiting (Redy), counting down, or run out.
/// </summary>
public enum ETIMERSTATE
{
	Redy = 0,
	Ing,
	End,
}

/// <summary>
/// How a zone's clear conditions came out (ZoneClearCondition.eSucces).
/// </summary>
public enum E_ZONE_SUCCESS
{
	None = 0,
	Success,
	Fail,
}

/// <summary>
/// How the dungeon came out (DungeonManager.m_eGameClearState): the same values as E_ZONE_SUCCESS.
/// </summary>
public enum E_GAME_CLEAR_STATE
{
	None	= E_ZONE_SUCCESS.None,
	Success	= E_ZONE_SUCCESS.Success,
	Fail	= E_ZONE_SUCCESS.Fail,
}
