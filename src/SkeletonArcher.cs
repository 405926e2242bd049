/*
 * An archer enemy that shoots one projectile with skill01 and a fan of three arrows with skill02.
 * UpdateAttack keeps it facing its enemy while either skill plays and ends the attack when the
 * animation stops. OnSkill_01 and OnSkill_02 are called from animation events. They take
 * projectiles from EffectMgr at EffectChild spawn point 1 and give each ShotObject its damage,
 * direction, speed and limit; ShotObject handles the flight and the hit.
 */
using UnityEngine;


public class SkeletonArcher : Enemy
{
	
	public override void BeginAttack ()
	{		
		
	}
	
	public override void UpdateAttack()
	{
		if( m_hp <= 0 ) {m_ai.SendEvent("DIE"); return;}
	
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		// IsPlaying checks this specific clip, so the attack ends as soon as that clip is no
		// longer playing.
		if( animControler.IsPlaying(pAnimName) == false )
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else
		{
			if( pAnimName == "skill01" || pAnimName == "skill02")
				lookenemy();
		}
	}
	
	void OnSkill_01()
	{
		bossskill pSkill = m_skills.getskillfromanimation("skill01");
		EffectChild pEffChild = GetComponent<EffectChild>();	
		int posindex=1;
        // The effect name and the spawn point both come from entry 1 of the EffectChild arrays, so
        // those arrays need at least two entries.
        Transform[] effectpositions = pEffChild.effectposition;
        string[] tableeffectnames = pEffChild.effects;
		
		GameObject pEff;
		pEff = BiSingleton<EffectMgr>.Instance.GetEffect(tableeffectnames[posindex], effectpositions[posindex].position, effectpositions[posindex].rotation, true);

		/// 충돌 옵젝.
		ShotObject pShotJect = pEff.GetComponent<ShotObject>();
			
		pEff.layer = LayerMask.NameToLayer("GoInDungeon");			
		
		
		float fDamage = 0.0f;
		// If the skill record is missing, the projectile is still spawned, but its ShotObject is
		// left unconfigured.
		if( pSkill != null && pSkill.mobskilldata != null )
	    {
			// Damage is weapon damage times the skill rate plus the buff rate, as a percentage:
			// weapon 50, rate 100 and buff 20 give 60.
			fDamage = m_fWeaponDamage*(pSkill.mobskilldata.damagerate+m_fAddBuffWeaponDamageRate)*0.01f;
			SkillDamageInfo sskill = new SkillDamageInfo();
			sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );
			pShotJect.cSkillDamageInfo = sskill;
			pShotJect.m_dir = transform.forward;
			pShotJect.m_limit = 3;
			pShotJect.m_speed = 8;
			pShotJect.goShotter = gameObject;	
		}
		else
		{
			Debug.LogWarning("** cMobSkillData or cMobSkillData.mobskilldata is null");
		}
	}
	
	void OnSkill_02()
	{		
  		bossskill pSkill = m_skills.getskillfromanimation("skill02");
		EffectChild pEffChild = GetComponent<EffectChild>();	
		int posindex =1;
        Transform[] effectpositions = pEffChild.effectposition;
        
		GameObject pEff;
		pEff = BiSingleton<EffectMgr>.Instance.GetEffect("Arrow", true);
		pEff.transform.position = effectpositions[posindex].position;
		pEff.transform.localRotation = effectpositions[posindex].rotation;
		
		pEff.layer = LayerMask.NameToLayer("GoInDungeon");			
		
		// The base direction points from the archer out through the spawn point, not along the
		// archer's facing.
		Vector3 dir = -(transform.position - effectpositions[posindex].position).normalized;
		
		/// 충돌 옵젝.
		
		float fDamage = 0.0f;
		if( pSkill != null && pSkill.mobskilldata != null )	
	    {
			fDamage = m_fWeaponDamage*(pSkill.mobskilldata.damagerate+m_fAddBuffWeaponDamageRate)*0.01f;
		
			/// 1
			SkillDamageInfo sskill = new SkillDamageInfo();
			// Each arrow gets its own SkillDamageInfo, with the archer's facing as the hit
			// direction even though the arrow flies along its own direction.
			sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );			
			ShotObject pShotJect = pEff.GetComponent<ShotObject>();
			pShotJect.cSkillDamageInfo = sskill;
			pShotJect.enabled = true;
			pShotJect.m_dir = new Vector3(dir.x,0,dir.z);
			pShotJect.m_limit = 3;
			pShotJect.m_speed = 12;
			pShotJect.goShotter = gameObject;	
			Quaternion pQ = new Quaternion(0,0,0,0);
			// The arrow's yaw is the negated atan2 of the flattened direction, in degrees:
			// direction (1,0,0) gives 0 and (0,0,1) gives -90.
			pQ.eulerAngles = new Vector3(0,-Mathf.Atan2(dir.z, dir.x)*180/Mathf.PI,0);
			pEff.transform.localRotation = pQ;
			
			
			/// 2		
			pEff = BiSingleton<EffectMgr>.Instance.GetEffect("Arrow", true);
			pEff.transform.position = effectpositions[posindex].position;
			pEff.transform.localRotation = effectpositions[posindex].rotation;
			pEff.layer = LayerMask.NameToLayer("GoInDungeon");	
			
			// The second and third arrows use the base direction turned 30 degrees each way about
			// the vertical axis, giving a 60-degree fan with the first arrow in the middle.
			Quaternion q = Quaternion.AngleAxis(30, Vector3.up);
			Vector3 d = q*dir;
			sskill = new SkillDamageInfo();
			sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );			
			pShotJect = pEff.GetComponent<ShotObject>();
			pShotJect.cSkillDamageInfo = sskill;
			pShotJect.enabled = true;
			pShotJect.m_dir = new Vector3(d.x,0,d.z);
			pShotJect.m_limit = 3;
			pShotJect.m_speed = 12;
			pShotJect.goShotter = gameObject;	
			pQ = new Quaternion(0,0,0,0);
			pQ.eulerAngles = new Vector3(0,-Mathf.Atan2(d.z, d.x)*180/Mathf.PI,0);
			pEff.transform.localRotation = pQ;
			
			/// 3
			pEff = BiSingleton<EffectMgr>.Instance.GetEffect("Arrow", true);
			pEff.transform.position = effectpositions[posindex].position;
			pEff.transform.localRotation = effectpositions[posindex].rotation;
			
			pEff.layer = LayerMask.NameToLayer("GoInDungeon");	
			
			q = Quaternion.AngleAxis(-30, Vector3.up);
			d = q*dir;
			sskill = new SkillDamageInfo();
			sskill.Set( pSkill, gameObject, m_eTeam, fDamage, gameObject.transform.forward );			
			pShotJect = pEff.GetComponent<ShotObject>();			
			pShotJect.cSkillDamageInfo= sskill;
			pShotJect.enabled = true;
			pShotJect.m_dir = new Vector3(d.x,0,d.z);
			pShotJect.m_limit = 3;
			pShotJect.m_speed = 12;
			pShotJect.goShotter = gameObject;	
			pQ = new Quaternion(0,0,0,0);
			pQ.eulerAngles = new Vector3(0,-Mathf.Atan2(d.z, d.x)*180/Mathf.PI,0);
			pEff.transform.localRotation = pQ;		
		}
		else
		{
			Debug.LogWarning("** cMobSkillData or cMobSkillData.mobskilldata is null");
		}
	}	
}
