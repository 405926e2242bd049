/*
 * An Enemy whose skill01 targets the farthest actor on another team. While that clip plays,
 * UpdateAttack scans ZoneMng's active actors, stores the farthest in m_MaxDistEnemy and turns to
 * face it. OnSkill_01 then spawns a Bera_Skill01 projectile aimed at that actor's position. Skills
 * 02 to 04 only apply buffs through CheckMyBuff.
 */
using UnityEngine;

public class Bera : Enemy 
{
	public Transform m_ShotDir;
	public GameObject m_MaxDistEnemy;
	
	public override void Update()
    {
		base.Update();
	}
	
	public override void UpdateAttack()
    {
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if(animationname == null)
			return;
			
		if(!animControler.IsPlaying(animationname))
        {
			m_ai.SendEvent("ATTACK_COMPLETED");

		}
		else
		{
			if(animationname == "skill01")
			{
				// maxdist restarts at zero each frame, but m_MaxDistEnemy is not cleared, so an
				// earlier pick stays when no actor qualifies.
				float maxdist = 0.0f;
				System.Collections.Generic.List<Actor> actors = BiSingleton<ZoneMng> .Instance.GetAllActor(false);
				for(int i = 0; i < actors.Count; i++)
                {
					if(actors[i].m_eTeam == m_eTeam)
						continue;
					
					if(actors[i].gameObject.activeInHierarchy == false)
						continue;
					
					GameObject target = actors[i].gameObject;
					if(target == null)
						continue;
					
					float sumdist = Vector3.Distance(transform.position, target.transform.position);
					if(sumdist > maxdist)
                    {
						m_MaxDistEnemy = target;	
						maxdist = sumdist;
					}
				}

				if(m_MaxDistEnemy != null)
				{
					Quaternion q = new Quaternion(0, 0, 0, 0);
					float x = m_MaxDistEnemy.transform.position.x - transform.position.x;
					float z = m_MaxDistEnemy.transform.position.z - transform.position.z;
					// Converts the XZ angle to Unity's Y rotation as 90 − atan2(z, x) in degrees;
					// a target straight along +x (z = 0) gives 90°, which faces +x.
					q.eulerAngles = new Vector3(0, -(Mathf.Atan2(z, x) * 180 / 3.141592f) + 90, 0);
					transform.rotation = q;
				}
			}
		}
	}
	
	void OnSkill_01(int nSkillID)
	{
		GameObject target= null;
		// Index 3 selects the effect prefab and spawn point in EffectChild.
		int nEffectID = 3;
		Transform[] effectpos = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		target = BiSingleton<EffectMgr>.Instance.GetEffect(effects[nEffectID], effectpos[nEffectID].position, effectpos[nEffectID].rotation, true);
		target.layer = LayerMask.NameToLayer("GoInDungeon");
		Vector3 shotDir = m_ShotDir.transform.position - effectpos[nEffectID].position;
		shotDir.Normalize();
		target.transform.position = effectpos[nEffectID].position;
		target.GetComponent<Bera_Skill01>().m_dir = shotDir;
		target.GetComponent<Bera_Skill01>().m_Speed = 3.0f;
		target.GetComponent<Bera_Skill01>().m_LifeTime = 10.0f;
		target.GetComponent<Bera_Skill01>().m_eTeam = m_eTeam;
		// Without a target, m_TargetPos keeps whatever value the spawned effect already had.
		if(m_MaxDistEnemy != null)
		{
			target.GetComponent<Bera_Skill01>().m_TargetPos = m_MaxDistEnemy.transform.position;
		}
		else
		{
		}
		target.GetComponent<Bera_Skill01>().m_GoShooter = gameObject;
	}
	
	void OnSkill_02(int nSkillID)
	{
		bossskill skill = m_skills.getskillfromanimation("skill02");
		CheckMyBuff(skill);
	}
	
	void OnSkill_03(int nSkillID)
	{
		bossskill skill = m_skills.getskillfromanimation("skill03");
		CheckMyBuff(skill);
	}
	
	void OnSkill_04(int nSkillID)
	{
		bossskill skill = m_skills.getskillfromanimation("skill04");
		CheckMyBuff(skill);
	}
}
