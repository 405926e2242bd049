using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One object of a dungeon map as DungeonMap.OpenMap reads it from the map file: what it is, where
/// it stands, which zone it belongs to, and the monster, trigger and clear-condition settings of its
/// kind.
/// </summary>
public class ObjectData
{
	public eObjectType m_ObjectType;
	public Vector3 m_position;
	public float m_RotY;
	public Vector3 m_Range;
	public int m_nZoneID;
	public int m_ObjectID;

	public int m_nMobGroupID;
	public eMonsterCreateType m_eMobCreateType;
	public int m_nMobCreateValue;
	public eMonsterRespanType m_eMonsterRespanType;
	public eTriggerType m_eTriggerType;
	public float m_DelayRegen;

	public List<ClearContionValue> m_ClearConditionList = new List<ClearContionValue>();

	public Color m_Color = Color.white;
	public string m_EventFile = string.Empty;
	public int m_nWayIndex;
	public int m_Temp;
}
