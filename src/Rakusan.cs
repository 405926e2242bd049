/*
 * A boss with a spinning chase and a vanish-and-strike skill. Init caches the four skill records
 * used for damage. BeginAttack faces the local player for skill02, and for skill03 makes the boss
 * invisible and picks a target. UpdateAttack chains skill02 into a timed skill02cycle spin and
 * later brings skill03 back into view with a teleport and a single hit. The spin turns off
 * collisions between the Enemy and Player layers and between Enemy layers. These are global
 * physics settings, so each exit from the spin that UpdateAttack handles turns them back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rakusan : Enemy
{
	bossskill m_skilldata2;
	bossskill m_skilldata3;
	bossskill m_skilldata1;
	bossskill m_skilldata4;
	bool m_FlagReturnInvisible;
	Actor m_ActorSkill03;
	float fCurDuringTimeSkill02;
	float fCurAttackTimeSkill02;
	
	public override void Init()
	{
		base.Init();
		
		m_skilldata1 = m_skills.getskillfromanimation("skill01");
		m_skilldata2 = m_skills.getskillfromanimation("skill02");
		m_skilldata3 = m_skills.getskillfromanimation("skill03");
		m_skilldata4 = m_skills.getskillfromanimation("skill04");

	}
	
	
	/// <summary>
	/// Replaces the base gizmo drawing with nothing.
	/// </summary>
	public override void OnDrawGizmos()
	{	
	}	
	
	public override void BeginAttack ()
	{		
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		if( pAnimName == "skill02")
			{				
				lookenemy( gamemanager.Instance.localplayer.gameObject);
			}
		
		if( pAnimName == "skill03")
			{	
				SetAlPha(0);
				// The invisible and no-critical states and the IgnorePlayer layer last until
				// UpdateAttack reverses them, once skill03 has played past 0.1 seconds.
				AddActorState( E_ACTOR_STATE.INVISIBLE_1 | E_ACTOR_STATE.NO_CRITICAL );
				gameObject.layer = LayerMask.NameToLayer("IgnorePlayer");
				m_FlagReturnInvisible = false;
				// The flag is cleared so that the reappearance runs once per cast.
				m_ActorSkill03 = BiSingleton<ZoneMng>.Instance.GetMaxDistanceActor( this, 50f );
			}
		
	}
	
	public override void UpdateAttack()
	{
		if( m_hp <= 0 )
		{
			// Dying mid-spin must restore the layer collisions, because the setting is global and
			// would otherwise stay off for every enemy.
			if( GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname ) == "skill02cycle" )
			{
				Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player") , false );
				Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy") , false );
			}
			m_ai.SendEvent("DIE");
			return;
		}
		
		string pAnimName = GetAnimationName( m_ai.GetComponent<EnemyAi>().attackanimationname );
		if( pAnimName == null )
			return;
		
		if( animControler.isPlaying == false )
		{			
			if( pAnimName == "skill02" )
			{	
				pAnimName = GetAnimationName( "skill02cycle" );
				animControler.Play( pAnimName );
				m_ai.GetComponent<EnemyAi>().attackanimationname = pAnimName;
				Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player") , true );
				Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy") , true );
				// The spin lasts until its animation stops or 8 seconds pass, whichever comes
				// first.
				fCurDuringTimeSkill02 = 0;
			}
			else
			{
				if( pAnimName == "skill02cycle" )
				{
					Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player") , false );
					Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy") , false );
				}
				m_ai.SendEvent("ATTACK_COMPLETED");
			}
		}
		else
		{
			if( pAnimName == "skill02cycle" )
			{	
				fCurDuringTimeSkill02 +=Time.deltaTime; 
				// After 8 seconds the spin is cut short with skill02return, and collisions are
				// restored at that point rather than when the animation ends.
				if( fCurDuringTimeSkill02 > 8f )
				{
					fCurDuringTimeSkill02 = 0;
					Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player") , false );
					Physics.IgnoreLayerCollision( LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy") , false );
					pAnimName = GetAnimationName( "skill02return" );
					animControler.Play( pAnimName );
					m_ai.GetComponent<EnemyAi>().attackanimationname = pAnimName;
				}
				lookenemy( gamemanager.Instance.localplayer.gameObject);
				Vector3 dir = gamemanager.Instance.localplayer.transform.position - transform.position;
				dir.Normalize();
				// While spinning, the boss chases the local player at m_speed units per second.
				BiUtil.MoveTo( gameObject, dir*m_speed*Time.deltaTime );
				
				// Every actor within 3 units is hit once every half second of the spin.
				fCurAttackTimeSkill02 +=Time.deltaTime;
				if( fCurAttackTimeSkill02 > 0.5f )
				{
					fCurAttackTimeSkill02 = 0;
					List< Actor > pActorlist = BiSingleton<ZoneMng>.Instance.GetDistanceActors( this, 3f );
					// Damage per tick is weapon damage times the skill rate as a percentage, with
					// no buff term: weapon 100 and rate 50 give 50 before GetDamageCalc, applied
					// about twice a second.
					float fWDmg = m_fWeaponDamage*(m_skilldata2.mobskilldata.damagerate*0.01f);
					for( int i=0; i<pActorlist.Count; ++i )
					{
						SkillDamageInfo sskill = new SkillDamageInfo();
						Vector3 atkdir = pActorlist[i].transform.position - transform.position;
						sskill.Set( m_skilldata2, gameObject, m_eTeam, fWDmg, atkdir );
						bool isCri = false;
						sskill.Damage = pActorlist[i].GetDamageCalc( fWDmg, ref isCri, sskill.DamageType, gameObject, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
						pActorlist[i].OnSkillDameage( sskill, true, true );
					}
				}
			}
		
			
			if( pAnimName == "skill03"  )
			{
				// The reappearance happens on the first frame in which skill03 has played past 0.1
				// seconds; the flag keeps it from repeating.
				if( animation[pAnimName].time > 0.1f )
				{ 
					if( m_FlagReturnInvisible == false )
					{
						m_FlagReturnInvisible = true;
						SetAlPha(1);
						ClearActorState( E_ACTOR_STATE.INVISIBLE_1 | E_ACTOR_STATE.NO_CRITICAL );
						gameObject.layer = LayerMask.NameToLayer("Enemy");
						// If no target was found at BeginAttack, the boss only becomes visible
						// again, with no teleport or hit.
						if( m_ActorSkill03 != null )
						{
							// Tries 12 spots on a 2-unit ring around the target, starting directly
							// behind it and stepping 30 degrees, each cast down from 2 units up
							// against the GROUND layer. The first spot with ground under it is
							// used. Each miss moves the boss onto the target itself, so if all 12
							// miss, the boss ends at the target's position.
							for(int i=0; i<12;++i)
							{
								Quaternion q = Quaternion.AngleAxis(i*30, Vector3.up);
								Vector3 Dist = q*-m_ActorSkill03.transform.forward;
								Vector3 Point = m_ActorSkill03.transform.position + Dist*2f;
								Point.y += 2f;
								LayerMask mask = (LayerMask) 1 << LayerMask.NameToLayer("GROUND");
								RaycastHit hit;
								hit = new RaycastHit();
								if( Physics.Linecast( Point, new Vector3(Point.x,Point.y-999f,Point.z), out hit, mask ) )
								{
									transform.position = hit.point;
									break;
								}
								else
								{
									transform.position = m_ActorSkill03.transform.position;
								}
							}
							
							lookenemy(m_ActorSkill03.gameObject);
							float fWDmg = m_fWeaponDamage*(m_skilldata3.mobskilldata.damagerate*0.01f);
							SkillDamageInfo sskill = new SkillDamageInfo();
							Vector3 atkdir = m_ActorSkill03.transform.position - transform.position;
							sskill.Set( m_skilldata3, gameObject, m_eTeam, fWDmg, atkdir );
							bool isCri = false;
							sskill.Damage = m_ActorSkill03.GetDamageCalc( fWDmg, ref isCri, sskill.DamageType, gameObject, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
							m_ActorSkill03.OnSkillDameage( sskill, true, true );
						}
					}
				}
			}
			
			
		}
	}
	
	void OnSkill_03()
	{		
	
	}
	
	/// <summary>
	/// Hits every actor that GetDistanceActors returns within 5 units with skill04 damage.
	/// CheckMyBuff sits inside the loop, so it runs once per actor hit and not at all when nobody
	/// is in range.
	/// </summary>
	void OnSkill_04()
	{ 		
		bossskill pSkill = m_skills.getskillfromanimation("skill04");
		List<Actor> pActorlist = BiSingleton<ZoneMng>.Instance.GetDistanceActors( this, 5f );
		for( int i=0; i<pActorlist.Count; ++i )
		{
			float fWDmg = m_fWeaponDamage*(pSkill.mobskilldata.damagerate*0.01f);
			SkillDamageInfo sskill = new SkillDamageInfo();
			Vector3 atkdir = pActorlist[i].transform.position - transform.position;
			sskill.Set( pSkill, gameObject, m_eTeam, fWDmg, atkdir );				
			bool isCri = false;
			sskill.Damage = pActorlist[i].GetDamageCalc( fWDmg, ref isCri, sskill.DamageType, gameObject, sskill.eEffectType, sskill.nEffectLifeTime, sskill.nEffectValue );
			pActorlist[i].OnSkillDameage( sskill, true, true );
			
			CheckMyBuff( pSkill );
		}
	}
}
