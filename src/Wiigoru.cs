/*
 * Pet that deals a periodic area pulse while it holds an AreaWeaponDamagePerSec buff, checked
 * every frame before the base update. It also has a repeating splash skill and a skill that
 * applies the slot-1 buffs to the nearest actor. Passive setup attaches a marker effect for each
 * passive skill.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wiigoru : EnemyPet {

	/// <summary>
	/// Seconds built up toward the next pulse. It only grows while the buff exists and keeps any
	/// leftover between buffs.
	/// </summary>
	float m_pasvTime;
	


	public void checkPassive() {


		Pet pet = gameObject.GetComponent<Pet>();
		BUFF_STATUS buf = GetBuff(E_BUFF_TYPE.AreaWeaponDamagePerSec);
		if(buf != null) {
			int skillid  = buf.nSkillID;   // 타입이 다를 수도 있으니 채택
			int skilllv = getSkillLV(skillid);
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			if (skilldata == null) 
				return;
			
			
			

			// A pulse fires when the timer exceeds the buff's gap. The gap is then subtracted
			// rather than the timer being reset, so leftover time carries over: a timer of 1.02
			// with gap 1.0 drops to 0.02. At most one pulse fires per frame, and time is added
			// only after the check.
			if ( m_pasvTime > buf.fGapTime) {		
				float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * skilldata.Damage * 0.01f;

				List<Actor> AllActors = BiSingleton<ZoneMng>.Instance.GetAllActor();
				foreach ( Actor actor in AllActors )
				{
					if ( actor.gameObject.activeInHierarchy == false )
						continue;
							
					if(GetComponent<Actor>().m_eTeam != actor.m_eTeam)
					{
						
						// Targets every active enemy within AtkArea on the XZ plane around the pet
						// itself, not around the attack point.
						Vector3 dist = actor.gameObject.transform.position - gameObject.transform.position;
						float distance = Mathf.Sqrt(dist.x * dist.x + dist.z * dist.z);
						if(distance <= skilldata.AtkArea) {
							
							bool bCritical = false;
							float realdamage = actor.GetDamageCalc( damage, ref bCritical,( E_DAMAGE_TYPE )(skilldata.DamageType), gameObject );
							SkillDamageInfo DamageInfo = new SkillDamageInfo();
							
							DamageInfo.Set( skilldata,gameObject, m_eTeam, damage, gameObject.transform.forward );
							actor.OnSkillDameage( DamageInfo ,false ,false );
						}
					}
				}
			
				m_pasvTime -= buf.fGapTime;
			}
			m_pasvTime += Time.deltaTime;
		}

	}

	public override void Update()
	{
		checkPassive();
		
		base.Update();
	}

	void OnPSkill( int SkillIndex = 0 )
	{
		
		PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[0], m_SkillLV[0]);
		float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * (skilldata.Damage*0.01f);

		GameObject objClone;
		int count = 0;
		// A child named Bera_Skill02_Pos must exist, because its position and rotation are read
		// without a null check.
		Transform tr = transform.FindChild("Bera_Skill02_Pos");

		GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect( "Bera_Skill02" , false);
		objClone  = Instantiate( go, tr.position, tr.rotation ) as GameObject;				

		// The splash repeats every 0.3 s over 3 s, about ten hits, each carrying the same damage
		// info.
		SplashEffectRepeat repeat = objClone.AddComponent<SplashEffectRepeat>();
		repeat.lifetime = 3.0f;
		repeat.repeattime = 0.3f;
		repeat.cSkillDamageInfo = new SkillDamageInfo();        
		repeat.cSkillDamageInfo.Set( skilldata ,gameObject , m_eTeam, damage, transform.forward );
	}

	void OnSkill_02( ) 
	{
		if( m_Data != null)
		{
			int skillid = gamemanager.Instance.GetPetSkill(gameObject,1).id;
			int skilllv = gamemanager.Instance.GetPetSkill(gameObject,1).level;
		
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			if( skilldata == null )
			{
				return;
			}
			float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * skilldata.Damage * 0.01f;
			// Only the nearest actor from ZoneMng is considered, and only if it is strictly closer
			// than skillrange horizontally from attackposition. Its team is not checked here.
			Actor actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);

			if (actor != null) {

				Vector3 distDir = actor.gameObject.transform.position - attackposition.transform.position;
				float distance = Mathf.Sqrt(distDir.x * distDir.x + distDir.z * distDir.z);				
				if ( skilldata.skillrange > distance){

					// One buff is applied per effect slot up to MAX_SKILL_EFFECT, each copying
					// that slot's type, duration, value and tick. The buff's skill ID is read
					// again from slot 1.
					for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++) {
						BUFF_STATUS bufInfo = new BUFF_STATUS();
						bufInfo.goAttacker = gameObject;
						bufInfo.fLifeTime = skilldata.BuffTime[i];
						bufInfo.fSkillVal = skilldata.BuffValue[i];
						bufInfo.fGapTime = skilldata.BuffTic[i];
						bufInfo.nSkillID = gamemanager.Instance.GetPetSkill(gameObject,1).id;
						bufInfo.eType	 = (E_BUFF_TYPE)skilldata.Buff[i];
						bufInfo.eDamageType = (E_DAMAGE_TYPE)skilldata.DamageType;
						actor.SetBuffStatus(bufInfo, null, E_BUFF_POS.None);
					}
				}
			}
		}
	}

	public override void OnPassive()
	{

		for (int i = 0; i < m_Data.SkillID.Length; i++) 
		{
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
			if (skilldata == null)
				continue;
			
			E_PET_SKILL_TYPE skillType = (E_PET_SKILL_TYPE)skilldata.SkillType;
			
			if (E_PET_SKILL_TYPE.Passive == skillType) 
			{                

				GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect( "Pet_North_skill03_ready_01" , true);
				effect.name = "passive";
				effect.transform.parent = gameObject.transform;
				effect.transform.localPosition = new Vector3(0, 0.2f, 0);
				

			}
			
		}
		
		base.OnPassive();
	}

}
