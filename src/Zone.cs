/*
 * Per-zone registry that files GameObjects into lists keyed by object type and applies activation,
 * removal and lookup to them. Add creates a list the first time a type is seen. SetActiveAll,
 * SetActive, Del, SetMonsterAIStart and SetActiveStartTrigger index the dictionary directly and
 * throw for a type never added, while the other lookups check ContainsKey first. Removing an
 * object that was found in its list makes ZoneMng recheck its kill groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zone
{
	public static int MAX_CLEAR_GOAL_CNT = 6;
	
	public bool m_Open = false;     // 이 구역이 열렸는지.
	public Dictionary<eObjectType, List<GameObject>> m_ZoneObject = new Dictionary<eObjectType, List<GameObject>>();      // 각 오브젝트들을 저장하여 관리한다.
	
	public void Add(eObjectType objecttype, GameObject add)
	{
		if (m_ZoneObject.ContainsKey(objecttype))
		{
			List<GameObject> ListObj = m_ZoneObject[objecttype];
			ListObj.Add(add);
		}
		else
		{
			m_ZoneObject.Add(objecttype, new List<GameObject>());
			List<GameObject> ListObj = m_ZoneObject[objecttype];
			ListObj.Add(add);
		}
	}
	
	public void SetActiveAll(eObjectType objecttype, bool bActive)
	{
		// Throws KeyNotFoundException if no object of this type was ever added.
		List<GameObject> ListObj = m_ZoneObject[objecttype];
			
		for(int i=0 ; i < ListObj.Count; ++i)
		{
			ListObj[i].SetActive(bActive);
		}
	}

	public void SetActive(eObjectType objecttype, GameObject target, bool bActive)
	{
		List<GameObject> ListObj = m_ZoneObject[objecttype];

		for(int i=0; i < ListObj.Count; ++i)
		{
			if(ListObj[i] == target)
			{
				ListObj[i].SetActive(bActive);
			}
		}
	}

	public void Del(eObjectType objecttype, GameObject del)
	{
		List<GameObject> ListObj = m_ZoneObject[objecttype];
		if (ListObj.Contains( del ))
		{
			if (del.GetComponent<Enemy>() != null)
			{
				// An enemy whose once-only rebirth passive is still unused (PassiveRebirthCurCnt
				// below 1) stays in the list with its controller and collider untouched.
				if (del.GetComponent<Enemy>().PassiveRebirthCurCnt < 1 && del.GetComponent<Enemy>().IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
				{
				}
				else
				{
					if(del.GetComponent<Enemy>().m_diebody != null)
						del.GetComponent<Enemy>().m_diebody.gameObject.SetActive(false);
					
					del.GetComponent<CharacterController>().enabled = false;	// 캐릭터컨트롤러가 있으면 죽어서 넉백되어질 때 딸려가는 현상이 있음(충돌 현상..ex.소환될 때 튀는 현상)
					if (del.GetComponent<BoxCollider>())
						del.GetComponent<BoxCollider>().enabled = false;
					
					ListObj.Remove(del);	// 타겟이 죽을 때, 죽는 모션동안 공격이 안들어가도록.
				}
				// Destruction runs whether or not the enemy was removed above, but only in
				// GameObjectDestroy state; otherwise the object lives on through its death motion.
				if (del.GetComponent<Enemy>().IsActorState(E_ACTOR_STATE.GameObjectDestroy))
				{
					GameObject.Destroy(del);
				}

				del.GetComponent<Enemy>().SimpleShadowSet( false );
			}
			else
			{
				
				ListObj.Remove(del);
				GameObject.Destroy(del);
			}
			
			// Runs only when del was found in the list, after the removal above.
			BiSingleton<ZoneMng>.Instance.CheckAllKillMobGroup();
		}
	}
	
	public void Del(eObjectType objecttype, int nMobID)
	{
		List<GameObject> ListObj = m_ZoneObject[objecttype];

		for (int i = 0; i < ListObj.Count; i++)
		{
			GameObject CheckObj = ListObj[i];

			switch (objecttype)
			{
				case eObjectType.Monster:
					{

					}
					break;
				default:
					break;
			}
		}
	}
	
	public void DelAll(eObjectType objecttype)
	{
		if (m_ZoneObject.ContainsKey(objecttype) == false)
			return;
		List<GameObject> ListObj = m_ZoneObject[objecttype];
		for(int i = 0; i < ListObj.Count; ++i)
		{
			// Entries are not removed, so once Unity finishes the destroys the list holds
			// destroyed references.
			GameObject.Destroy(ListObj[i]);
		}
	}
	
	
	public int GetAliveMonsterCount()
	{
		// With no mobs on the map, 0 is returned without reading the monster list, which would
		// otherwise throw if no monster was ever added.
		if (BiSingleton<ZoneMng>.Instance.MapMobCount == 0)
			return 0;

		return m_ZoneObject[eObjectType.Monster].Count;
	}
	
	public List<GameObject> GetObjectList(eObjectType objectType)
	{
		if (m_ZoneObject.ContainsKey(objectType) == false)
			return null;

		// Monster lookups return null while ZoneMng's map mob count is 0, even when the list
		// exists, so callers must handle null.
		if (BiSingleton<ZoneMng>.Instance.MapMobCount == 0)
		{
			if (objectType == eObjectType.Monster)
				return null;
		}

			
		List<GameObject> ListObj = m_ZoneObject[objectType];

		// Returns the live list, so changes made by the caller alter this registry; GetOjbectArray
		// returns a copy instead.
		return ListObj;
	}
	
	public void SetMonsterAIStart()
	{
		List<GameObject> ListObj = m_ZoneObject[eObjectType.Monster];
		for (int i = 0; i < ListObj.Count; ++i )
		{
			ListObj[i].gameObject.SetActive(true);
		}
	}
	
	public void SetActiveStartTrigger(bool bActive)
	{
		List<GameObject> ListObj = m_ZoneObject[eObjectType.Trigger];
			
		for (int i = 0; i < ListObj.Count; ++i)
		{
			// Only triggers that carry ZoneStartDungeonTrigger are toggled; other triggers keep
			// their state.
			if (ListObj[i].GetComponent<ZoneStartDungeonTrigger>() == null)
				continue;
			ListObj[i].SetActive(bActive);
		}
	}

	public GameObject[] GetOjbectArray( eObjectType objectType )
	{
		if (m_ZoneObject.ContainsKey(objectType) == false)
			return null;

		List<GameObject> ListObj = m_ZoneObject[objectType];
		return ListObj.ToArray();
	}
	
	public bool CheckVisibleMonster(GameObject obj)
	{
		if (m_ZoneObject.ContainsKey(eObjectType.Monster) == false)
			return false;

		List<GameObject> ListObj = m_ZoneObject[eObjectType.Monster];

		foreach (GameObject monster in ListObj)
		{
			if (obj == monster)
				return true;
		}

		return false;
	}
	
	public void SetActiveZoneBlock(bool bActive)
	{
		if (m_ZoneObject.ContainsKey(eObjectType.ZoneBlock) == false)
			return;

		List<GameObject> ListObj = m_ZoneObject[eObjectType.ZoneBlock];

		for ( int i = 0; i < ListObj.Count; ++i )
		{
			if ( bActive )
			{
				ListObj[i].SetActive( bActive );
			}
			else
			{
				// Deactivation is animated. A block with ZoneBlockChangeEffect swaps particles and
				// is then destroyed, an active plain block stops looping and hides a frame later,
				// and an already inactive plain block is left alone.
				if ( ListObj[i].GetComponent<ZoneBlockChangeEffect>() )
				{
					ListObj[i].GetComponent<ZoneBlockChangeEffect>().ChangeBlockEffect();
				}
				else if ( ListObj[i].activeInHierarchy )
				{
					ListObj[i].GetComponent<ZoneBlock>().StopEffect();
				}
			}
		}
	}
}
