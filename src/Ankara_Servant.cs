using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The servant the partner Ankara summons (Ankara.onSkill02): a turret that, once a second after
/// its start delay, hits every actor of the other team within m_AttackRange with the skill's
/// damage.
/// </summary>
public class Ankara_Servant : Turret
{
	public override void Attack()
	{
		if (m_SkillDamageInfo == null)
			return;

		List<Actor> lstActor = BiSingleton<ZoneMng>.Instance.GetAllActor();
		for (int i = 0; i < lstActor.Count; i++)
		{
			Actor actor = lstActor[i];
			if (actor == null || actor.m_eTeam == m_eTeam)
				continue;
			if (actor.m_hp <= 0 || actor.IsActorState(E_ACTOR_STATE.Death) || actor.IsActorState(E_ACTOR_STATE.NoTarget))
				continue;
			if (Vector3.Distance(transform.position, actor.transform.position) > m_AttackRange)
				continue;

			actor.OnSkillDameage(m_SkillDamageInfo, true, false);
		}
	}
}
