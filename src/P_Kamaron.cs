/*
 * Gives an enemy-side pet an area skill that damages every active actor of another team near its
 * attack position. OnSkill02 reads the row for skill slot 1 and stops if there is none. Each hit
 * goes through the target's damage calculation before being delivered as skill damage.
 */
using UnityEngine;
using System.Collections.Generic;
public class P_Kamaron : EnemyPet 
{
	public P_Kamaron()
	{}

	void OnSkill02()
	{
		if( m_Data != null )
	    {

		  int Skillid = gamemanager.Instance.GetPetSkill ( gameObject, 1 ).id;
		  int Skilllevl = gamemanager.Instance.GetPetSkill ( gameObject, 1 ).level;
          PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);

			if( attacker == null )	return;
			
			float attackdamage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
			
            List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		      foreach( Actor aEnemy in EnemyList )
		      {
			  if(!aEnemy.gameObject.activeInHierarchy)
			  {
				continue;
			  }
			
			  if(GetComponent<Actor>().m_eTeam != aEnemy.m_eTeam)
			  {
				  #region
				
				// and soot the distance between attack target setting search
				Vector3 vecTarget = aEnemy.gameObject.transform.position - attackposition.transform.position;
				// Only horizontal distance counts, so a target 3 units away and 5 units above is
				// at distance 3.
				float fxDist = Mathf.Sqrt(vecTarget.x * vecTarget.x + vecTarget.z * vecTarget.z );
				float fRadius = attackposition.GetComponent<SphereCollider>().radius;	
				
				if( fxDist <= attacker.AtkArea )
				{
					//a critical hit and whether the defense
					bool bCritical = false;

					// The base is buffed weapon damage, not scaled by the skill's Damage percent;
					// the row's DamageType selects the damage type.
					float fDamage = aEnemy.GetDamageCalc(attackdamage, ref bCritical,
						(E_DAMAGE_TYPE)attacker.DamageType, gameObject);
					
					
					SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
					cSkillDamageInfo.Set(attacker,gameObject,m_eTeam,fDamage, gameObject.transform.forward);
					aEnemy.OnSkillDameage(cSkillDamageInfo,true,true);	
				}
				#endregion
			}
		}	
	  }
	}
}
