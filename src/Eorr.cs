/*
 * Drives the pet Eorr. Update turns the Q, W and E keys into one of three skill animations and
 * keeps the pet in the Frenge action while any of them plays. Control passes back to the base Pet
 * only once those animations end. onAttack fires one projectile from m_ShotPos. onSkill sends
 * index 0 to a root on nearby enemies and index 1 to buffs on nearby allies. OnPassive attaches a
 * marker effect for each passive skill before calling the base version.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 에오르 (펫).
/// </summary>
public class Eorr : Pet
{
    //스킬 미사일 위치

    public GameObject m_ShotPos;

    private List<Actor> m_getobject;    

	// Pet 초기화...
	public override void PrevInit() {
		base.PrevInit();        
        // Overwrites the speed set by the base initialisation, so it must stay after
        // base.PrevInit.
        m_speed = 2.5f;        
	}
	
	// Update...
	public override void Update() {
        
        // Keys are read directly, and each pressed key makes its own Play call in the order Q, W,
        // E within the same frame.
        if( Input.GetKeyDown(KeyCode.Q) ) {
            // 돌진어택..
            m_action = Actor.Action.Frenge;
            animControler.Play("skill01");
        }
        if( Input.GetKeyDown(KeyCode.W) ) {
            m_action = Actor.Action.Frenge;
            animControler.Play("skill02");
        }
        if( Input.GetKeyDown(KeyCode.E) ) {
            m_action = Actor.Action.Frenge;
            animControler.Play("skill03");
        }

        CheckSkill();

        // While a skill animation is still playing the method returns early, so base.Update does
        // not run for that frame; once none plays, the pet drops back to Idle before the base
        // update.
        if( m_action == Action.Frenge ) {
            if( animControler.IsPlaying("skill01") ||
                animControler.IsPlaying("skill02") ||
                animControler.IsPlaying("skill03")       ) {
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

        // Weapon damage is raised by the buff rate taken as a percent: weapon 100 with rate 20
        // gives 100 + 100*20*0.01 = 120. The shot gets the same value computed again below.
        float damage = m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);
        
        // 발싸함 했음..
        GameObject obj=BiSingleton<EffectMgr>.Instance.GetEffect("Eorr_Atk",true);
        obj.transform.position=m_ShotPos.transform.position;    
        obj.layer=LayerMask.NameToLayer("GoInDungeon");
            
        Vector3 dir=this.transform.forward;
            
        ShotObject shot=obj.GetComponent<ShotObject>();
        shot.enabled=true;
        // The Y component is dropped so the projectile travels flat on the XZ plane.
        shot.m_dir=new Vector3( dir.x, 0.0f, dir.z );
        shot.m_speed=8.0f;

        // Without m_Data the shot keeps the damage type it already had, and only a warning is
        // logged.
        if( m_Data != null ) {                
            shot.m_damagetype = (E_DAMAGE_TYPE)m_Data.AtkAtt;
        } else {
            Debug.LogWarning("** m_Data is null");
        }
            
        shot.goShotter=this.gameObject;
        shot.m_dameage=m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);                
            
        Quaternion rot=new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
        // Yaw is the negated angle of dir from the +X axis in degrees: dir (1,0,0) gives 0, and
        // dir (0,0,1) gives atan2(1,0) = 90, so yaw -90.
        rot.eulerAngles=new Vector3( 0.0f, -( Mathf.Atan2(dir.z, dir.x)*180.0f/3.1415927f ), 0.0f );
        obj.transform.localRotation=rot;
        
	}


    /// <summary>
    /// 스킬 발동...
    /// </summary>
    void onSkill( int index ) {
        
        // Only indices 0 and 1 do anything; any other index, or a null m_Data, is ignored
        // silently.
        if( m_Data != null ) {            
            if(index==0) {
                Skill01();
            } else if(index==1) {
                Skill02();
            }
        }

    }

    /// <summary>
    /// Ex...
    /// </summary>
    private void Skill01() {

        if( m_Data!=null ) {
            
            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,0).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,0).level;

            // The skill data is looked up by the id and level that the game manager holds for this
            // pet's first skill slot.
            PatnerActiveSkillData data = DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            float damage=GeAttackDamage(data);
        
            List<Actor> getlist=BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            
            if(m_getobject==null) m_getobject=new List<Actor>();
                  
            for(int i = 0; i<getlist.Count; ++i ) {
                Actor setactor=getlist[i];
                
                if( !setactor.gameObject.activeInHierarchy ) continue;
                    
                // A target must be on another team and within data.AtkArea of the pet by full 3D
                // distance, inclusive; inactive actors were skipped above.
                if( this.m_eTeam!=setactor.m_eTeam && Vector3.Distance(this.transform.position, setactor.transform.position) <= data.AtkArea ) {
                        
                    bool bCritical=false;
                    // Damage first goes through the target's own calculation, which may set
                    // bCritical, and the skill info carries that result.
                    float criticaldamage=setactor.GetDamageCalc( damage, ref bCritical, (E_DAMAGE_TYPE)data.DamageType , this.gameObject );

                    SkillDamageInfo cSkillDamageInfo=new SkillDamageInfo();
                    cSkillDamageInfo.Set( data, this.gameObject, this.m_eTeam, criticaldamage, this.gameObject.transform.forward );
                    setactor.OnSkillDameage( cSkillDamageInfo, true, true );
                    
                    GameObject slowObj=BiSingleton<EffectMgr>.Instance.GetEffect("P_Root3", false);
                    // Each hit target is also held in place for BuffTime[0], with a P_Root3 effect
                    // passed along.
                    setactor.DontMove( data.BuffTime[0], slowObj );                    
                }
            }
            
        } else {
            Debug.LogWarning("** m_Data is null");
        }
        
    }

    private void Skill02() {
            
        int skid=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
        int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,1).level;

        PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
        
        float damage=GeAttackDamage(data);
        
        List<Actor> getlist=BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            
        for(int i = 0; i<getlist.Count; ++i ) {
            Actor listactor=getlist[i];
            
            if( !listactor.gameObject.activeInHierarchy ) continue;
                    
            // Unlike Skill01 this picks actors on the pet's own team and applies buffs instead of
            // damage.
            if( this.m_eTeam==listactor.m_eTeam && Vector3.Distance(this.transform.position, listactor.transform.position) <= data.AtkArea ) {
         
                // Every slot from 0 to MAX_SKILL_EFFECT-1 becomes its own BUFF_STATUS, built from
                // the same index of BuffTime, BuffValue, BuffTic and Buff, so those arrays need
                // that many entries.
                for( int j=0 ; j<skillinfo.MAX_SKILL_EFFECT ; ++j ) {

                    BUFF_STATUS buff=new BUFF_STATUS();
                    buff.goAttacker=this.gameObject;
                    buff.fLifeTime=data.BuffTime[j];
                    buff.fSkillVal=data.BuffValue[j];
                    buff.eDamageType=(E_DAMAGE_TYPE)data.DamageType;
                    buff.fGapTime=data.BuffTic[j];
                    buff.nSkillID=skid;
                                        
                    buff.eType=(E_BUFF_TYPE)data.Buff[j];

                    listactor.SetBuffStatus( buff );

                }
            
            }

        }

    }

    /// <summary>
    /// 패시브 스킬 발동
    /// </summary>
    public override void OnPassive() {

        // m_Data must be set here, and m_SkillLV needs an entry for each SkillID index.
        for( int i=0; i < m_Data.SkillID.Length ; ++i ) {

            // The level comes from the same skill index that is being checked.
            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData( m_Data.SkillID[i], m_SkillLV[i] );

            if( data == null ) continue;

            E_PET_SKILL_TYPE skillType = (E_PET_SKILL_TYPE)data.SkillType;

            if( skillType != E_PET_SKILL_TYPE.Passive ) continue;

            // 해당 이펙트 붙이자.
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Eorr_skill03_ready_01",true);
            // Each passive skill attaches its own child effect named passive, placed 0.2 units
            // above the pet's origin.
            obj.name = "passive";
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localPosition = new Vector3(0.0f,0.2f,0.0f);
            
        } // roof..

        base.OnPassive();

    }
    
}
