/*
 * Looks up ZoneMng's ZoneClearCondition for ZoneID and stores its game object in variable. When
 * the condition's limit-time entry is TimeAttack or TimeDeffece, it also sets the shared
 * DungeonManager zone timer. With no condition found, variable is left unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetZoneClearConditionObject : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject variable;
		[UIHint(UIHint.Variable)]
		public FsmInt ZoneID;
		public override void Reset()
		{
			this.variable = null;
		}

		// Code that runs on entering the state.
		public override void OnEnter()
		{			
			ZoneClearCondition ZCC = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(ZoneID.Value);
			if (ZCC)
			{
				this.variable.Value = ZCC.gameObject;
			}

			if (ZCC)
			{
				ClearContionValue CCV = ZCC.GetLimitTime();
				if (CCV != null)
				{
					// Other condition types leave the zone timer untouched even when a limit-time
					// entry exists.
					if (CCV.m_eZoneClearCondition == EZoneClearCondition.TimeAttack || CCV.m_eZoneClearCondition == EZoneClearCondition.TimeDeffece)
					{
						// The first sub value is parsed as the seconds to set; for example, "60"
						// sets 60.
						DungeonManager.m_ZoneTimer.SetCurTime(int.Parse(CCV.m_SubValue[0]));
					}

				}
			}

			Finish();

		}
	}
}
