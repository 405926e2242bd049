/*
 * Pet with three skills read from pet skill slots 0, 1 and 2. The first is a cone strike in front
 * of the pet, the second a single hit on the pet's target, and the third an immediate-damage skill
 * handled by ImmediatelyDamageSkill.
 */
using UnityEngine;
using System.Collections.Generic;

public class bathory : EnemyPet {
	
	
	void onSkill01() {
		if( m_Data != null  )
		{			
			int skillid = gamemanager.Instance.GetPetSkill(gameObject,0).id;
			int skilllv = gamemanager.Instance.GetPetSkill(gameObject,0).level;
		
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			if( skilldata == null )
			{
				return;
			}
			float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * skilldata.Damage * 0.01f;
			
			List<Actor> ActorList = BiSingleton<ZoneMng>.Instance.GetAllActor();
			for (int i = 0; i < ActorList.Count; i++) {
				Actor tempActor = ActorList[i];
				if(tempActor.gameObject.activeInHierarchy == false)
					continue;
				
				if (GetComponent<Actor>().m_eTeam == tempActor.m_eTeam)
					continue;
				
				
				// The area circle is centred AtkAreaOffset units ahead of the pet, but the angle
				// is measured from the pet itself. AtkAngle is a half-angle, so 45 gives a 90°
				// cone. Example: AtkArea 3 with offset 2 reaches enemies almost 5 units ahead
				// inside the cone.
				if (Vector3.Distance(transform.position + transform.forward * skilldata.AtkAreaOffset, tempActor.transform.position) < skilldata.AtkArea) {
					Vector3 dir = tempActor.transform.position - gameObject.transform.position;
					Vector3 realDir = dir;
					realDir.Normalize();
					
					if (Vector3.Angle(transform.forward, realDir) > skilldata.AtkAngle)
						continue;
					bool bCritical = false;
					float realdamage = tempActor.GetDamageCalc( damage, ref bCritical,( E_DAMAGE_TYPE )(skilldata.DamageType), gameObject );
					SkillDamageInfo DamageInfo = new SkillDamageInfo();
				
					DamageInfo.Set( skilldata,gameObject ,m_eTeam, realdamage, gameObject.transform.forward );
					tempActor.OnSkillDameage( DamageInfo ,true ,true );
				}
			}
		}
	}
	
	void onSkill02() {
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
			
			
			// The nearest actor acts only as a gate: if there is none, or it is on the pet's team,
			// nothing happens. The damage then goes to the pet's current target from gamemanager,
			// which can be a different actor.
			Actor closeActor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
			if (closeActor == null || GetComponent<Actor>().m_eTeam == closeActor.m_eTeam)
				return;
			
			if(gamemanager.Instance.GetPetTarget(gameObject) != null){
				closeActor = gamemanager.Instance.GetPetTarget(gameObject).GetComponent<Actor>();
				if (closeActor != null) {
					bool bCritical = false;
					float realdamage = closeActor.GetDamageCalc( damage, ref bCritical,( E_DAMAGE_TYPE )(skilldata.DamageType), gameObject );
					SkillDamageInfo DamageInfo = new SkillDamageInfo();
						
					DamageInfo.Set( skilldata,gameObject ,m_eTeam, realdamage, gameObject.transform.forward );
					closeActor.OnSkillDameage( DamageInfo ,true ,true );
				}
			
			}
		}
	}
	void OnSkill()
	{
		if( m_Data != null)
		{
			int skillid = gamemanager.Instance.GetPetSkill(gameObject,2).id;
			int skilllv = gamemanager.Instance.GetPetSkill(gameObject,2).level;

			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			if( skilldata == null )
			{
				return;
			}
			
			// Slot 2's skill data is handed to ImmediatelyDamageSkill with skill index 0.
			ImmediatelyDamageSkill( skilldata, 0 );	
		}
	}
}
