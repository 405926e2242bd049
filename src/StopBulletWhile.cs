/*
 * Bullet that repeats an area hit: every m_AttackTick seconds it applies SkillAttack to each
 * active actor of another team within the sphere collider's radius, measured on the XZ plane.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// StopBulletWhile
///////////////////////////////////////////////////////////////////////////////
public class StopBulletWhile : BulletBase
{
	public float m_AttackTick;

	// -----------------------------------------------------------------------
	protected override void Init()
	{
		GetComponent<SphereCollider>().isTrigger = true;
		base.Init();
	}
	// -----------------------------------------------------------------------
	protected override void Loop()
	{
		m_CurTime += Time.deltaTime;
		if (m_CurTime > m_AttackTick)
		{
			// Resetting to 0 drops the overshoot, so with a 0.5 s tick at 60 fps, hits land about
			// every 31 frames, roughly every 0.52 s.
			m_CurTime = 0.0f;
			List<Actor> objs = ZoneMng.Instance.GetAllActor(false);

			for (int i = 0; i < objs.Count; i++)
			{
				if (objs[i].m_eTeam == this.m_eTeam)
					continue;

				if (!objs[i].gameObject.activeInHierarchy)
					continue;

				Vector3 pos = objs[i].transform.position - transform.position;
				float distance = Mathf.Sqrt(pos.x * pos.x + pos.z * pos.z);
				if (distance < gameObject.GetComponent<SphereCollider>().radius)
				{
					SkillAttack(objs[i].gameObject);
				}
			}
		}
		base.Loop();

	}
}
