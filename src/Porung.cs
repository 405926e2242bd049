/*
 * Pet whose second skill hits every active enemy within skillrange of its attack point. Its
 * passive setup attaches a marker effect for each passive skill slot, then runs the base passive
 * handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class Porung : EnemyPet {



	void OnSkill02( ) 
	{
		if( m_Data != null )
		{
			int skillid = gamemanager.Instance.GetPetSkill(gameObject,1).id;
			int skilllv = gamemanager.Instance.GetPetSkill(gameObject,1).level;
		
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
			if( skilldata == null )
			{
				return;
			}
			// This damage is the buffed weapon damage only; no skill Damage percentage is applied.
			float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) );
			List<Actor> AllActors = BiSingleton<ZoneMng>.Instance.GetAllActor();
			foreach ( Actor actor in AllActors )
			{
				if ( actor.gameObject.activeInHierarchy == false )
					continue;
						
				if(GetComponent<Actor>().m_eTeam != actor.m_eTeam)
				{
					
					// Range is the horizontal (XZ) distance from attackposition and is inclusive,
					// so an enemy exactly skillrange away is hit.
					Vector3 dist = actor.gameObject.transform.position - attackposition.transform.position;
					float distance = Mathf.Sqrt(dist.x * dist.x + dist.z * dist.z);
					if(distance <= skilldata.skillrange) {
						
						bool bCritical = false;
						float realdamage = actor.GetDamageCalc( damage, ref bCritical,( E_DAMAGE_TYPE )(skilldata.DamageType), gameObject );
						SkillDamageInfo DamageInfo = new SkillDamageInfo();

						DamageInfo.Set( skilldata,gameObject ,m_eTeam, damage, gameObject.transform.forward );
						actor.OnSkillDameage( DamageInfo ,true ,true );
					}
				}
			}
		}
	}

	public override void OnPassive()
	{
		for (int i = 0; i < m_Data.SkillID.Length; i++) 
		{
            // Every skill slot is looked up at its own level.
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
			if (skilldata == null)
				continue;
			
			E_PET_SKILL_TYPE skillType = (E_PET_SKILL_TYPE)skilldata.SkillType;
			
			if (E_PET_SKILL_TYPE.Passive == skillType) 
			{                
				
				// The effect is parented to the pet 0.2 units above its origin and named
				// "passive". One is added per passive slot.
				GameObject effect = BiSingleton<EffectMgr>.Instance.GetEffect( "Pet_Porung_skill03_ready_01", true);
				effect.name = "passive";
				effect.transform.parent = gameObject.transform;
				effect.transform.localPosition = new Vector3(0, 0.2f, 0);
			}
			
		}

		base.OnPassive();
	}

}
