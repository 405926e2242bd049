/*
 * Handles this boss's fourth skill event. When the event index is 3, the caster first refreshes or
 * applies its own weapon-damage buff from the "skill04" data. It then hands each enemy-team actor
 * the skill's debuffs that do not target the caster. A visual effect is attached to each affected
 * actor for as long as the longest debuff applied to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ankalac : Enemy
{
	public override void Update()
	{
		base.Update();
	}

	public override void UpdateAttack()
	{
		base.UpdateAttack();
	}

	private void OnSkill(int index)
	{
		// Only event index 3 does anything, and it reads the "skill04" entry.
		if ( index == 3 )
		{
			bossskill sk = m_skills.getskillfromanimation("skill04");
			List<Actor> allActor    = ZoneMng.Instance.GetAllActor();
			// A live WeaponDamagePecent buff tied to this skill id sends the caster to
			// checkBossBuff; with no such buff it goes to CheckMyBuff.
			BUFF_STATUS buff = GetBuffID(E_BUFF_TYPE.WeaponDamagePecent, sk.mobskilldata.id);
			
			if(buff != null)
			{
				checkBossBuff(sk);
			}
			else
			{
				CheckMyBuff(sk);
			}			
						
			if( allActor != null )
			{
				for( int i = 0; i < allActor.Count ; i++)
				{
					// Reset per actor, so each victim's effect lasts as long as its own longest
					// debuff.
					float fDuraion = 0.0f ;
					if(m_eTeam != allActor[i].m_eTeam)
					{
						for(int j = 0; j <3 ; j ++)
						{
							BUFF_STATUS newBuff = new BUFF_STATUS();
							
							// Effect slots whose target code is 1 or 2 belong to the caster and
							// are skipped here, so at most three debuffs reach each actor.
							if(sk.mobskilldata.effecttarget[j] == 1 || sk.mobskilldata.effecttarget[j] == 2 )
							{
								continue; //스킬 시전자에게 주는 효과는 패스
							}
							
							newBuff.fLifeTime		 = sk.mobskilldata.effectlifetime[j];
							newBuff.fSkillVal		 = sk.mobskilldata.effectvalue[j];
							newBuff.goAttacker		 = gameObject;
							
							// A tick of zero or less falls back to one second between
							// applications.
							if(sk.mobskilldata.effecttic[j] > 0.0f)
								newBuff.fGapTime     = sk.mobskilldata.effecttic[j];
							else
								newBuff.fGapTime     = 1.0f;
							
							newBuff.fBaseLifeTime	 = newBuff.fLifeTime;
							// Keeps the longest lifetime. For example, applied slots lasting 3 s
							// and 5 s give 5 s. If every slot is skipped, this stays 0.
							fDuraion                 = Mathf.Max(fDuraion, newBuff.fLifeTime);
							
							newBuff.eType            = (E_BUFF_TYPE)sk.mobskilldata.effecttype[j];
							allActor[i].SetBuffStatus(newBuff);
						}
						
						EffectChild effectchild = GetComponent<EffectChild> ();	
						GameObject goEffectObj = EffectMgr.Instance.GetEffect (effectchild.effects [5]);		
						RemoveEffectNew removeeffect = goEffectObj.AddComponent<RemoveEffectNew>();
						removeeffect.m_LifeTime = fDuraion;
						
						goEffectObj.transform.parent = allActor[i].transform;
						// The effect sits at the victim's HUD pivot height, centred on its own x
						// and z.
						goEffectObj.transform.localPosition = new Vector3(0, allActor[i].HudTextPivot.localPosition.y,0);
					}
				}
			}
		}
	}
}
