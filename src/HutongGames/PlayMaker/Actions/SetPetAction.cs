/*
 * On entry, sets ActionStop on every non-null pet in ZoneMng's list to the inverse of bActive.
 * True lets pets act and false stops them; the action then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class SetPetAction : FsmStateAction
	{		
		public bool bActive;

		public override void OnEnter()
		{
			if(BiSingleton<ZoneMng>.Instance.m_lstPet != null)
			{
				for(int i = 0; i < BiSingleton<ZoneMng>.Instance.m_lstPet.Count; i++)
				{
					if(BiSingleton<ZoneMng>.Instance.m_lstPet[i] == null)
						continue;

					BiSingleton<ZoneMng>.Instance.m_lstPet[i].GetComponent<Actor>().ActionStop = !bActive;
				}
			}
			this.Finish();
		}
	}
}
