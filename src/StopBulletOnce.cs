/*
 * Bullet that performs a single area hit on its first Loop: SkillAttack is applied to every active
 * actor of another team within the sphere collider's radius, and m_bOnceFlag prevents any later
 * sweep.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// StopBulletOnce
///////////////////////////////////////////////////////////////////////////////
public class StopBulletOnce : BulletBase
{
    private bool m_bOnceFlag;

    // -----------------------------------------------------------------------
    protected override void Init()
    {
        // Made a trigger so the sphere produces no physical collisions; its radius is reused below
        // as the hit range.
        GetComponent<SphereCollider>().isTrigger = true;
        base.Init();
    }
    // -----------------------------------------------------------------------
    protected override void Loop()
    {
        base.Loop();

        if (!m_bOnceFlag)
        {
            List<Actor> objs = ZoneMng.Instance.GetAllActor(false);

            for (int i = 0; i < objs.Count; i++)
            {
                if (objs[i].m_eTeam == this.m_eTeam)
                    continue;

                if (!objs[i].gameObject.activeInHierarchy)
                    continue;

                Vector3 pos = objs[i].transform.position - transform.position;
                // Distance is taken on the XZ plane, so an actor above or below still counts if it
                // is horizontally within the radius, which is the collider's local, unscaled
                // value.
                float distance = Mathf.Sqrt(pos.x * pos.x + pos.z * pos.z);
                if (distance < gameObject.GetComponent<SphereCollider>().radius)
                {
                    SkillAttack(objs[i].gameObject);
                }
            }
            m_bOnceFlag = true;
        }
        base.Loop();

    }
}
