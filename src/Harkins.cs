/*
 * Drives the pet Harkins, which takes no direct key input: Update only runs CheckSkill and holds
 * the Frenge action while a skill animation plays. onAttack fires a single arrow, and onSkill_01
 * drops a repeating splash effect on the nearest actor within the skill range. onSkill02 fires a
 * fan of arrows whose count comes from the skill's buff data. Every arrow is a fresh copy
 * instantiated from the Arrow effect and carries the buffed weapon damage.
 */
using UnityEngine;
using System;

/// <summary>
/// 펫 하킨스.
/// </summary>
public class Harkins : Pet
{

    /*
    * @brief 펫 스킬.
    */
    public Transform m_ShotPos;                // 스킬 발사 위치..
    public Transform m_ArrowShowerPos;        // 스킬2 화살들이 나가는 위치..
                
    // 펫 초기화...
    public override void PrevInit() {
        base.PrevInit();
        // Set after the base initialisation so it overrides the base speed.
        m_speed = 2.5f;
    }
                
    void Loop() {
      
    }

    // Update...
    void Update() {
        CheckSkill();
        
        // While any of the three skill animations plays, the method returns before base.Update;
        // afterwards the pet goes back to Idle.
        if( m_action == Action.Frenge ) {
            if( animControler.IsPlaying("skill01") ||
                animControler.IsPlaying("skill02") ||
                animControler.IsPlaying("skill03") ) {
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
        
        // 발싸함 했음..
        GameObject obj=BiSingleton<EffectMgr>.Instance.GetEffect("Arrow",false);
        // The fetched effect serves as a template, and a new copy is instantiated for every shot,
        // so several arrows can be in flight at once.
        GameObject o=(GameObject)GameObject.Instantiate(obj);

        o.transform.position=m_ShotPos.position;    
        o.layer=LayerMask.NameToLayer("GoInDungeon");
            
        Vector3 dir=this.transform.forward;
            
        ShotObject shot=o.GetComponent<ShotObject>();
        shot.enabled=true;

        shot.m_dir=new Vector3( dir.x, 0.0f, dir.z );
        shot.m_speed=12.0f;
        shot.goShotter=this.gameObject;

        // Without m_Data the damage type stays as the shot already had it, and no warning is
        // logged.
        if( m_Data != null ) {
            shot.m_damagetype=(E_DAMAGE_TYPE)m_Data.AtkAtt;
        }

        shot.m_dameage=m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);

        Quaternion rot=new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
        // Yaw is the negated angle of dir from +X in degrees; dir (0,0,1) gives -90.
        rot.eulerAngles=new Vector3( 0.0f, -( Mathf.Atan2(dir.z, dir.x)*180/3.1415927f ), 0.0f );
        o.transform.localRotation=rot;
        
    }

    void onlookTarget() {
        
        // The facing target comes from the game manager's record for this pet, not from a
        // nearest-actor search.
        GameObject target=gamemanager.Instance.GetPetTarget( gameObject );
        
        if( target != null ) {
            lookenemy( target );
        } else {
            Debug.LogWarning("** PetAIComponent is null");
        }        
    }

    void onSkill_01() {
        if( m_Data != null ) {
        
            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,0).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,0).level;

            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            float damage=(m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * data.Damage * 0.01f;
            
            // The search is limited to data.skillrange, so no effect spawns when nothing is that
            // close.
            Actor target=BiSingleton<ZoneMng>.Instance.GetMinDistanceActor( this, data.skillrange );
        
            if( target != null ) {
        
                GameObject obj=BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Harkins_skill01_ready_02",true);
                obj.transform.position=target.transform.position;

                // The splash component is added at runtime and set up to start dealing damage
                // after 1 second, live 1 second and tick at data.AtkTic, reporting skill index 0
                // and this pet as the shooter.
                obj.AddComponent<SplashEffectRepeat_Pet>();
                
                obj.GetComponent<SplashEffectRepeat_Pet>().m_DelayStarttimeDamage=1.0f;
                obj.GetComponent<SplashEffectRepeat_Pet>().m_Lifetime=1.0f;
                obj.GetComponent<SplashEffectRepeat_Pet>().m_AttackTic=data.AtkTic;
                obj.GetComponent<SplashEffectRepeat_Pet>().SkillIndex=0;
                obj.GetComponent<SplashEffectRepeat_Pet>().goShotter=this.gameObject;
            }

        }
        
    }

    void onSkill02() {
            
        int skid=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
        int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,1).level;

        PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
        
        float damage=(m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * data.Damage * 0.01f;
        
        float range=-(data.AtkAngle);

        // The step divides the fan into one gap fewer than the arrow count. With five arrows and
        // AtkAngle 30 the arrows fly at -30, -15, 0, 15 and 30. A single arrow flies straight ahead.
        float width=(data.AtkAngle*2.0f)/(4.0f);

        int arrowshower=0;
        
        // The arrow count is taken from the last of the first three buff slots whose type is 54;
        // if none matches, the count stays 0 and no arrows fire.
        for( int i=0; i<3 ; ++i )
            if( data.Buff[i]==54 )
                arrowshower=(int)data.BuffValue[i];

        // Two or more arrows spread evenly from -AtkAngle to +AtkAngle; a single arrow uses range
        // 0.
        if( arrowshower > 1 )
            width=(data.AtkAngle*2.0f)/(arrowshower-1);
        else
            range=0.0f;
     
        for( int i=0 ; i<arrowshower ; ++i ) {
        
            GameObject obj=BiSingleton<EffectMgr>.Instance.GetEffect("Arrow",false);
            GameObject o=(GameObject)GameObject.Instantiate(obj);
        
            o.transform.position=m_ShotPos.position;    
            o.layer=LayerMask.NameToLayer("GoInDungeon");
            
            Vector3 dir=this.transform.forward;
            
            ShotObject shot=o.GetComponent<ShotObject>();
            // Each arrow's direction is the pet's forward turned by range degrees about the world
            // up axis, then flattened onto XZ.
            Quaternion target_rotate = Quaternion.AngleAxis(range, Vector3.up);        
            Vector3 vectarget = target_rotate * dir;
                   
            shot.enabled=true;
            shot.m_dir=new Vector3( vectarget.x, 0.0f, vectarget.z );
            shot.m_speed=12.0f;
            shot.goShotter=this.gameObject;
                
            if( m_Data != null ) {                
                shot.m_damagetype=(E_DAMAGE_TYPE)m_Data.AtkAtt;
            }
                
            // Each fan arrow carries the plain buffed weapon damage, not a value scaled by
            // data.Damage.
            shot.m_dameage=m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);

            Quaternion rot=new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
            rot.eulerAngles=new Vector3( 0.0f, -( Mathf.Atan2(vectarget.z, vectarget.x)*180/3.1415927f ), 0.0f );
            o.transform.localRotation=rot;

            // Range advances only after spawning, so the first arrow keeps the starting angle.
            range+=width;
        }       
    }
}
