/*
 * Sets the start trigger of zone ZoneID to bActive, then scans the monsters of ZoneMng's current
 * zone for a Boss-grade Enemy. For the first boss found it sets isBossMap, fills an empty display
 * name from its data, and sends the UI event that shows boss HP with that name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetActiveZoneStartTrigger : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public bool bActive;
		public override void OnEnter()
		{			
			BiSingleton<ZoneMng>.Instance.SetActiveStartTrigger(ZoneID.Value, bActive);			

			// Cleared first so the flag stays false when the current zone has no boss.
			gamemanager.Instance.isBossMap = false;

            // The scan uses CurZoneID, not the ZoneID given to this action.
            List<GameObject> lstMonster = BiSingleton<ZoneMng>.Instance.GetObjectList(BiSingleton<ZoneMng>.Instance.CurZoneID, eObjectType.Monster);
			if(lstMonster != null)
			{
				foreach(GameObject monster in lstMonster)
				{
					
					Enemy script = monster.GetComponent<Enemy>();
					if(script == null || script.m_Data == null)
						continue;
					if(script.m_Data.eGrade == E_ENEMY_GRADE.Boss)
					{
						gamemanager.Instance.isBossMap = true;

						if(string.IsNullOrEmpty(script.m_name))
							script.m_name = script.m_Data.name;

						BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowBossHPUI", script.m_name, null);
						// Only the first boss found gets the HP display.
						break;
					}
				}
			}

			this.Finish();
		}
	}
}
