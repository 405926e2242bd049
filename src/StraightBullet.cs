/*
 * Bullet that flies in a straight line along m_dir, facing its heading, and can damage every enemy
 * within m_DamageRange at a fixed interval. Init orients it and deals the first hit; Loop repeats
 * the hit, moves the bullet, and destroys it once it is past m_TartetDist from m_BasePos.
 */
using System.Collections.Generic;
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// StraightBullet
///////////////////////////////////////////////////////////////////////////////
public class StraightBullet : BulletBase
{
    public float m_DamageTic = 0.0f;
    private float m_CurDamageTic = 0.0f;
    public float m_DamageRange = 0.0f;
    public float m_Acc = 1.0f;
    public float m_Speed = 6.0f;
    public float m_TartetDist = -1.0f;

    // -----------------------------------------------------------------------
    // 회전 보정.
    protected override void Init()
    {
        Quaternion smoothdir = new Quaternion(0, 0, 0, 0);
        // Yaw comes from the XZ heading: direction (1,0,0) gives -0 + 90 = 90°, facing +X, and
        // (0,0,1) gives -90 + 90 = 0°, facing +Z; the X and Z angles are kept.
        smoothdir.eulerAngles = new Vector3(transform.localEulerAngles.x, -Mathf.Atan2(m_dir.z, m_dir.x) * 180 / 3.1415927f + 90, transform.localEulerAngles.z);
        transform.localRotation = smoothdir;

        base.Init();

        // 데미지 적용.
        if (m_DamageTic > 0.0f)
        {
            SkillDamage();
        }
    }
    // -----------------------------------------------------------------------
    // 위치 업데이트.
    protected override void Loop()
    {
        // A tick of 0 turns damage off entirely, both here and in Init.
        if (m_DamageTic > 0.0f)
        {
            m_CurDamageTic += Time.deltaTime;
            if (m_CurDamageTic > m_DamageTic)
            {
                SkillDamage();
                m_CurDamageTic = 0.0f;
            }
        }

        transform.position += m_dir * m_Speed * Time.deltaTime * m_Acc;
        // The default of -1 means no range limit; Destroy takes effect at the end of the frame, so
        // base.Loop still runs this frame.
        if (((m_TartetDist > 0.0f) && ((Vector3.Distance(m_BasePos, transform.position) > m_TartetDist))))
		{
			GameObject.Destroy(gameObject);
		}
		base.Loop();
    }

    public void SkillDamage()
    {
        List<Actor> objs = ZoneMng.Instance.GetAllActor(false);
        for (int i = 0; i < objs.Count; i++)
        {
            Actor TargetActor = objs[i];

            if (!TargetActor.gameObject.activeInHierarchy)
                continue;

            if (m_eTeam == TargetActor.m_eTeam)
                continue;

            // Uses the full 3D distance, inclusive, unlike the horizontal checks in the stop
            // bullets.
            if (Vector3.Distance(transform.position, TargetActor.transform.position)<=m_DamageRange)
            {
                // 데미지 적용.
                SkillAttack(TargetActor.gameObject);
            }
        }
    }
}
