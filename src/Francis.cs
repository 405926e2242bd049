/*
 * Drives the pet Francis. Update consumes a pressed skill key from the game manager's shared
 * petSkillstatus table, plays skill02, and holds the Frenge action while skill01 or skill02 plays.
 * onAttack is a melee sweep: it may stagger the animation and knock enemies back along a navmesh
 * path, then it damages every enemy inside the attack sphere's radius. OnSkill_01 damages the
 * single nearest actor and OnSkill_02 applies buff entries to it. Both act only when that actor is
 * within the skill range, measured on the XZ plane from attackposition.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PetFrancis.
/// </summary>
public class Francis : Pet
{
    // Pet 초기화...
    public override void PrevInit() {
        base.PrevInit();        
        m_speed = 2.5f;        
    }

    // Update...
    public override void Update() {
        
        if( gamemanager.Instance.petSkillstatus.ContainsKey(skillKey) && gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press ) {
            
            // Resetting the entry to NonPress consumes the press, so one press starts the skill
            // once rather than on every frame the entry stays Press.
            gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
            
            m_action = Action.Frenge;
            animControler.Play("skill02");
        }
        
        CheckSkill();

        // Only skill01 and skill02 hold the pet in Frenge; as soon as neither plays, it returns to
        // Idle and the base update runs.
        if( m_action == Action.Frenge ) {
            if( animControler.IsPlaying("skill01") ||
                animControler.IsPlaying("skill02") ) {
                return;
            }
            SetAction(Action.Idle);
        }
        
        base.Update();

    }
    
    /// <summary>
    /// 공격시 갸주는 이벤트 / 어택...
    /// </summary>
    void onAttack( int type ) {
        float damage = m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);
        
        List<Actor> getlist = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        bool isBlowAway=false;
        float blowDisatance=0.0f;
                
        CharacterPushType effectanimationdata=gamemanager.Instance.getpushdata( this.player,this.currentanimationname );        

        // A zero normalizedSpeed is not cached, so animationnormalizespeed keeps its last non-zero
        // value; animationstoplimit is reset on every attack.
        if( base.animation[currentanimationname].normalizedSpeed != 0.0f )
            animationnormalizespeed=base.animation[currentanimationname].normalizedSpeed;

        animationstoplimit=0.0f;

        if( effectanimationdata != null ) {
            animControler.Pause( effectanimationdata.StiffTime );

            // Knockback is rolled once per attack, so every target hit by this swing shares the
            // result. BlowChance 0.3 passes on about 30% of rolls, and 1 always passes.
            if( UnityEngine.Random.Range(0.0f, 1.0f) <= effectanimationdata.BlowChance ) {
                isBlowAway=true;
                blowDisatance=effectanimationdata.Distance;
            }
        }
        
        foreach( Actor target in getlist ) {
        
            if( !target.gameObject.activeInHierarchy ) continue;
        
            if( this.GetComponent<Actor>().m_eTeam == target.m_eTeam ) continue;
        
            // Height is ignored: a target 3 units along X and 4 along Z from attackposition is 5
            // away whatever its Y. It is hit when that is at most the sphere collider's radius.
            Vector3 diff = target.gameObject.transform.position - attackposition.transform.position;    // 방향 벡터.
            float distanceXZ = Mathf.Sqrt( (diff.x * diff.x) + (diff.z * diff.z) );                    // XZ평면 거리.
            float attackRangeX = attackposition.GetComponent<SphereCollider>().radius;                        // 공격범위.

            if( distanceXZ <= attackRangeX ) {
            
                if( isBlowAway ) {

                    if( target.gameObject.GetComponent<Enemy>() != null ) {

                        // Only Enemy targets are pushed. A path runs from the target toward the
                        // point blowDisatance behind its own facing, using area mask 255; a target
                        // at the origin facing +Z with distance 2 aims at (0,0,-2).
                        NavMesh.CalculatePath( target.transform.position, 
                                            target.transform.position - (target.transform.forward * blowDisatance), 
                                            255, 
                                            target.gameObject.GetComponent<Enemy>()._path );
                    
                        // The target is moved straight to the last path corner; with no corners it
                        // stays where it is.
                        if( target.gameObject.GetComponent<Enemy>()._path.corners.Length > 0 )
                            target.gameObject.transform.position = target.gameObject.GetComponent<Enemy>()._path.corners[target.gameObject.GetComponent<Enemy>()._path.corners.Length-1];
                                                                
                    }
                                    
                }
                          
                bool isCritical = false;
                // The damage type comes from m_Data.AtkAtt, so m_Data must be set when this event
                // fires; any knockback has already happened by this point.
                float hitDamage = target.GetDamageCalc( damage, ref isCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt , this.gameObject );

                target.OnDamage( hitDamage, isCritical, 0.0f, 0.0f, Vector3.zero, this.gameObject, false );
            }
        }
    }

    void OnSkill_01() {
        if( m_Data != null ) {
            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,0).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,0).level;

            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            // Skill damage is the buffed weapon damage scaled by data.Damage as a percent: 120
            // buffed damage with Damage 150 gives 180.
            float damage=(m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * data.Damage * 0.01f;
            
            Actor target=BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
    
            if( target != null ) {
                Vector3 diff=target.gameObject.transform.position - attackposition.transform.position;           // 방향 벡터.        
                float distanceXZ=Mathf.Sqrt( (diff.x * diff.x) + (diff.z * diff.z) );                              // XZ평면 거리.
                
                // The range test is strict, so a target exactly at skillrange is missed.
                if( data.skillrange > distanceXZ ) {
                    bool isCritical=false;
                    damage = target.GetDamageCalc( damage, ref isCritical, (E_DAMAGE_TYPE)data.DamageType, gameObject );
                        
                    SkillDamageInfo cSkillDamageInfo=new SkillDamageInfo();
                    cSkillDamageInfo.Set( data, this.gameObject, this.m_eTeam, damage, gameObject.transform.forward );
                    target.OnSkillDameage( cSkillDamageInfo, true, true );
                }
            }

        } else {
            Debug.LogWarning("** m_Data is null");
        }
   
    }

    void onlookTarget() {
        if( m_Data != null ) {
            int skillid=m_Data.SkillID[0];  
        
            Actor target=BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
        
            // Turns toward the nearest actor without any range check.
            if( target != null )
                lookenemy( target.gameObject );
        } else {
            Debug.LogWarning("** m_Data is null");
        }
    }

    void OnSkill_02() {
        if( m_Data != null ) {
            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,1).level;

            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            // Unlike OnSkill_01, this returns early when no skill data matches the id and level.
            if(data==null) return;
            
            // This plain buffed weapon damage, not scaled by data.Damage, is passed to each buff
            // as fSkillValExt.
            float damage=(m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f));
        
            Actor target=BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
            if( target != null ) {
                Vector3 diff=target.gameObject.transform.position - attackposition.transform.position;            // 방향 벡터.        
                float distanceXZ=Mathf.Sqrt( (diff.x * diff.x) + (diff.z * diff.z) );                               // XZ평면 거리.    

                if( data.skillrange > distanceXZ ) {

                    for( int i=0; i < skillinfo.MAX_SKILL_EFFECT ; ++i ) {
                        // Slots are read in order and the first Buff value of 0 ends the loop, so
                        // entries after a zero slot are never applied.
                        if( data.Buff[i] == 0 ) break;                  
                 
                        BUFF_STATUS buff=new BUFF_STATUS();
                        buff.goAttacker=this.gameObject;
                        buff.fLifeTime=data.BuffTime[i];
                        buff.fSkillVal=data.BuffValue[i];
                        buff.fGapTime=data.BuffTic[i];
                        buff.nSkillID=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
                        buff.eType=(E_BUFF_TYPE)data.Buff[i];
                        buff.eDamageType=(E_DAMAGE_TYPE)data.DamageType;
                        buff.fSkillValExt=damage;
                
                        // KillDecCoolTime buffs pass an extra effect name to SetBuffStatus; all
                        // other types use the plain call.
                        if( buff.eType==E_BUFF_TYPE.KillDecCoolTime ) {
                            target.SetBuffStatus( buff, "Pet_Francis_skill03_Hit_01" );
                        } else {
                            target.SetBuffStatus( buff );
                        }
                
                    }

                }
            }
        } 
    }

}
