/*
 * Drives the pet Ikaile, whose basic attack changes while a ten-second lightning mode is on.
 * Update consumes a pressed skill key from the game manager's petSkillstatus table and plays
 * skill01. OnSkill_03 turns the mode on and schedules offLighting to turn it off. While the mode
 * is on, onAttackReady prepares a lightning effect for the third skill slot and turns the pet
 * toward a target, and the next onAttack reveals that effect instead of firing an arrow.
 * OnSkill_01 fires one skill arrow straight ahead, and OnSkill_02 applies buff entries to every
 * enemy inside an area ahead of the pet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 이카일 CSharp..
/// </summary>
public class Ikaile : Pet {
        
    public GameObject m_ShotPos;
    /// <summary>
    /// Set by OnSkill_03 and cleared by offLighting; while true, onAttackReady prepares lightning.
    /// </summary>
    private bool m_isLighting;
    /// <summary>
    /// Holds the effect prepared by onAttackReady until the next onAttack reveals it and clears the
    /// reference.
    /// </summary>
    private GameObject LightingObj;

    public override void PrevInit() {
        base.PrevInit();        
        m_speed = 2.5f;        
    }
    public override void Update() {
        if( gamemanager.Instance.petSkillstatus.ContainsKey(skillKey) && gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press )
        {
            // Resetting the entry to NonPress consumes the press, so the skill starts once per
            // press.
            gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
            m_action = Action.Frenge;
            animControler.Play("skill01");
        }
        CheckSkill();
        if (m_action == Action.Frenge) {
            if( animControler.IsPlaying("skill01") ||
                animControler.IsPlaying("skill02") ||
                animControler.IsPlaying("skill03") ) {
                return;
            }
            SetAction(Action.Idle);
        }
        base.Update();
    }
    void onAttackReady()
    {
        if (m_isLighting)
        {
            int skid = gamemanager.Instance.GetPetSkill(this.gameObject,2).id;
            // The level comes from getSkillLV for the skill id rather than from the slot's level
            // field used by the other skills.
            int sklv = getSkillLV(skid);
            PatnerActiveSkillData data = DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            float damage = (m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * data.Damage * 0.01f;
            skillinfo SkillInfo = new skillinfo();
            LightingObj = BiSingleton<EffectMgr>.Instance.GetEffect("Mage_LightingBolt",true);
            lighting ltScript = LightingObj.GetComponent<lighting>();
            ltScript.cSkillDamageInfo = new SkillDamageInfo();
            ltScript.cSkillDamageInfo.Set( data, this.gameObject, this.m_eTeam, damage, this.gameObject.transform.forward );
            ltScript.maxnum = 5;
            ltScript.makelist(m_ShotPos.gameObject);
            // The pet turns only when the list has at least two entries, and it faces the entry at
            // index 1.
            if(ltScript.targetlist != null &&ltScript.targetlist.Count > 1 )
            {
                Quaternion rotation1 = new Quaternion(0, 0, 0, 0);
                float vecx1 = ltScript.targetlist[1].transform.position.x - this.transform.position.x;
                float vecz1 = ltScript.targetlist[1].transform.position.z - this.transform.position.z;



                // The +90 moves the angle from +X into Unity's yaw, where 0 faces +Z: a target
                // straight along +Z gives -90 + 90 = 0, and one along +X gives 90.
                rotation1.eulerAngles = new Vector3(0, -(Mathf.Atan2(vecz1, vecx1) * 180.0f / 3.1415927f) + 90, 0);
                this.transform.localRotation = rotation1;
            }
        }
    }
    /// <summary>
    /// 이카일 평타 발사 이벤트
    /// </summary>
    void onAttack( int type ) {
        // A prepared effect is shown once and the reference is cleared, so a later attack fires an
        // arrow unless onAttackReady prepares a new one. An attack in lightning mode with nothing
        // prepared also fires an arrow.
        if (m_isLighting && LightingObj != null)
        {
            LightingObj.GetComponent<lighting>().visible = true;
            LightingObj.layer = LayerMask.NameToLayer("GoInDungeon");
            LightingObj = null;
        }
        else
        {
            float damage = m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);

            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Arrow",false);
            // Each arrow is a new copy of the Arrow effect, which serves as a template.
            GameObject o = (GameObject)GameObject.Instantiate(obj);
            o.transform.position = m_ShotPos.transform.position;
            o.layer = LayerMask.NameToLayer("GoInDungeon");

            Vector3 dir = this.transform.forward;

            ShotObject shot = o.GetComponent<ShotObject>();
            shot.enabled = true;
            shot.m_dir = new Vector3(dir.x, 0.0f, dir.z);
            shot.m_speed = 8.0f;
            if (m_Data != null)
            {
                shot.m_damagetype = (E_DAMAGE_TYPE)m_Data.AtkAtt;
            }
            shot.goShotter = this.gameObject;
            shot.m_dameage = m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);

            Quaternion rot = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            rot.eulerAngles = new Vector3(0.0f, -(Mathf.Atan2(dir.z, dir.x) * 180.0f / 3.1415927f), 0.0f);
            o.transform.localRotation = rot;
        }
    }
    
    void onlookTarget() {
        
        GameObject target=gamemanager.Instance.GetPetTarget( gameObject );
        
        if( target != null ) {
            lookenemy( target );
        } else {
            Debug.LogWarning("** PetAIComponent is null");
        }        
    }
    void OnSkill_01()
    {
        if( m_Data != null ) {

            // Looking at the target first makes transform.forward, read below, point the arrow at
            // it.
            onlookTarget();

            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,0).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,0).level;

            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            float damage=(m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * data.Damage * 0.01f;
        
            {
                GameObject obj=BiSingleton<EffectMgr>.Instance.GetEffect("Arrow",false);
                GameObject o=(GameObject)GameObject.Instantiate(obj);

                o.transform.position=m_ShotPos.transform.position;    
                o.layer=LayerMask.NameToLayer("GoInDungeon");

                Vector3 dir=this.transform.forward;
            
                ShotObject shot=o.GetComponent<ShotObject>();
                shot.enabled=true;
                shot.m_dir=new Vector3( dir.x, 0.0f, dir.z );
                shot.m_speed=8.0f;
                // This skill arrow carries a team and a SkillDamageInfo scaled by data.Damage,
                // instead of the m_dameage value that basic attacks set.
                shot.m_Team=m_eTeam;
                shot.goShotter=this.gameObject;

                SkillDamageInfo cSkillDamageInfo=new SkillDamageInfo();
                cSkillDamageInfo.Set( data, this.gameObject, this.m_eTeam, damage, this.gameObject.transform.forward );
                shot.cSkillDamageInfo=cSkillDamageInfo;

                Quaternion rot=new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
                rot.eulerAngles=new Vector3( 0.0f, -( Mathf.Atan2(dir.z, dir.x)*180/3.1415927f ), 0.0f );
                o.transform.localRotation=rot;
           }
        } else {
            Debug.LogWarning("** m_Data is null");
        }
    }
    void OnSkill_03()
    {
        m_isLighting = true;
        // Unity's Invoke does not cancel an earlier pending call, so using the skill again inside
        // the window still ends the mode ten seconds after the first use.
        Invoke("offLighting", 10);
    }
    void offLighting()
    {
        m_isLighting = false;
    }
    void OnSkill_02() {
        if( m_Data != null ) {
            int skid=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
            int sklv=gamemanager.Instance.GetPetSkill(this.gameObject,1).level;
            PatnerActiveSkillData data=DataLoader.m_PatnerActiveSkillDataList.GetData(skid, sklv);
            // No buffs are applied when no skill data matches the id and level.
            if(data==null) return;
        
            float damage=(m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * data.Damage * 0.01f;
        
            List<Actor> getlist=BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            
            for(int i = 0; i<getlist.Count ; ++i ) {
                Actor target=getlist[i];
                
                if( target == null ) continue;
                
                // Null entries and actors on the pet's team are skipped; there is no
                // active-in-hierarchy check here.
                if( this.GetComponent<Actor>().m_eTeam == target.m_eTeam ) continue;

                // The area's centre sits data.AtkAreaOffset ahead of the pet. With offset 2,
                // facing +Z and AtkArea 3, a target 4.5 ahead is 2.5 from the centre and is hit,
                // while one exactly 3 from the centre is not.
                if( Vector3.Distance(this.transform.position + this.transform.forward * data.AtkAreaOffset, target.transform.position) < data.AtkArea ) {
                                        
                    // All MAX_SKILL_EFFECT slots are applied, each carrying the skill-scaled
                    // damage as fSkillValExt.
                    for( int j=0; j < skillinfo.MAX_SKILL_EFFECT ; ++j ) {

                        BUFF_STATUS buff=new BUFF_STATUS();
                        buff.goAttacker=this.gameObject;
                        buff.fLifeTime=data.BuffTime[j];
                        buff.fSkillVal=data.BuffValue[j];
                        buff.fGapTime=data.BuffTic[j];
                        buff.nSkillID=gamemanager.Instance.GetPetSkill(this.gameObject,1).id;
                        buff.eDamageType=(E_DAMAGE_TYPE)data.DamageType;
                        buff.eType=(E_BUFF_TYPE)data.Buff[j];
                        buff.fSkillValExt=damage;
                        
                        target.SetBuffStatus( buff );
                        
                    }

                }
            } // roof..

        }
    }
}
