using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Companion with a fireball attack, an area hit placed on the nearest enemy, chain lightning, and
/// a debuff on the enemy with the lowest HP.
/// </summary>
public class Runa : Pet
{
    public Transform m_ShotPos;
    public Transform m_SkillPos;

    GameObject mLightingObj;

    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;
    }
    // Update is called once per frame
    public override void Update()
    {
        //Test 용 입력키(Q):	첫펫					
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill02"); // ("애니멜이션 이름")
        }

        //Test 용 입력키(W):
        if (Input.GetKeyDown(KeyCode.W))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill03"); // ("애니멜이션 이름")
        }

        CheckSkill();

        //입력제어
        if (m_action == Action.Frenge)
        {
            //모션이 끝나는 시점인지체크
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02") || animControler.IsPlaying("skill03"))
            {
                return;
            }
            else
            {
                SetAction(Action.Idle);
            }
        }

        base.Update();
    }

    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
    {
        base.OnDamage(fDamage, bCritical, fKockDist, fKnockDown, AttackerDir, goAttacker, bShowDamageHud);
    }
    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onAttack(int type)
    {
        // 일반적인 데미지 계산 방법
        float fWeaponDamage = m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f);

        //생성할 Effect Prefab 불러오기
        GameObject go_Effect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall");
        // This effect is copied with Instantiate rather than taken straight from the manager as
        // the other spawns are, so every shot is a new object.
        GameObject go_Res = (GameObject)Object.Instantiate(go_Effect);
        go_Res.transform.position = m_ShotPos.position;

		go_Res.layer = LayerMask.NameToLayer("GoInDungeon");



        //해당 오브젝트의 y값을 0으로 셋팅
        Vector3 dir = transform.forward;

        ShotObject shotObject = go_Res.GetComponent<ShotObject>();
        // The ShotObject ships disabled and must be switched on here, or the fireball never moves.
        shotObject.enabled = true;  //shotObject 스크립트를 사용 가능 하게 하기
        shotObject.m_dir = new Vector3(dir.x, 0, dir.z);
        shotObject.m_speed = 12;
        shotObject.goShotter = this.gameObject;
        // Without m_Data the shot keeps whatever damage type the prefab already had.
        if (m_Data != null)
            shotObject.m_damagetype = (E_DAMAGE_TYPE)m_Data.AtkAtt;
        shotObject.m_dameage = m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f);

        Quaternion q = new Quaternion(0, 0, 0, 0);
        // This yaw has no 90 degree offset, unlike the Rose shot, so it is set up for a prefab
        // that points along its own x axis.
        q.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.z, dir.x) * 180 / Mathf.PI, 0);

        go_Res.transform.localRotation = q;
    }

    //내가 가장 가까이 있는 적을 바라본다! 느리게 회전
    void onlookTarget()
    {
        GameObject Target = gamemanager.Instance.GetPetTarget(this.gameObject);
        if (Target != null)
        {
            lookenemy(Target);
        }
        else
        {
            Debug.LogWarning("** PetAIComponent is null");
        }
    }



    // skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    public void onSkill_01()
    {
        int skillkey = gamemanager.Instance.GetPetSkill(this.gameObject, 0).id;
        int Lvkey = gamemanager.Instance.GetPetSkill(this.gameObject, 0).level;

        PatnerActiveSkillData petskilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(skillkey, Lvkey);


        if (petskilldata == null)
            return;
        if (m_Data == null)
            return;
        // The damage variable is set but not passed on; the RunaSkill01 on the effect receives
        // only the skill data.
        float damage = petskilldata.AtkTic;
        Actor myactor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);

        // The effect appears only when the nearest actor is an enemy inside skillrange; otherwise
        // the skill does nothing.
        if (myactor != null &&
            Vector3.Distance(transform.position, myactor.transform.position) < petskilldata.skillrange &&
            GetComponent<Actor>().m_eTeam != myactor.m_eTeam)
        {

            GameObject go_Res = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Runa_skill01_ready_02", true);
            EffectShooter sh = go_Res.AddComponent<EffectShooter>();

            sh.goShotter = this.gameObject;

            RunaSkill01 rSkill01 = go_Res.GetComponent<RunaSkill01>();
            rSkill01.m_PatnerActiveSkillData = petskilldata;

            go_Res.transform.position = myactor.transform.position;
        }
    }


    /// <summary>
    /// Hits every active enemy within AtkArea of skillpos, edge included (&lt;=). Damage is the
    /// buffed weapon damage times the Damage percent.
    /// </summary>
    void ColSkillDamage(Vector3 skillpos, PatnerActiveSkillData petSkillData)
    {
        float fDamage = ((m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f)) * petSkillData.Damage) * 0.01f;

        //해당 레벨 안에 모든 액터목록 불러오기
        List<Actor> _Actor = BiSingleton<ZoneMng>.Instance.GetAllActor();
        for (int i = 0; i < _Actor.Count; i++)
        {
            Actor actor = _Actor[i];
            if (actor.gameObject.activeInHierarchy == false)
                continue;

            //팀이 다르다면
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                if (Vector3.Distance(skillpos, actor.transform.position) <= petSkillData.AtkArea)
                {
                    bool bCritical = false;
                    float fDamage2 = actor.GetDamageCalc(fDamage, ref bCritical, (E_DAMAGE_TYPE)petSkillData.DamageType, this.gameObject);


                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(petSkillData, this.gameObject, m_eTeam, fDamage2, this.gameObject.transform.forward);
                    actor.OnSkillDameage(cSkillDamageInfo, true, true);

                }
            }
        }
    }

    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onSkill(int index)
    {
        // Index 1 is chain lightning and index 2 is the lowest-HP debuff; any other index, or null
        // m_Data, is ignored.
        if (m_Data != null)
        {
            if (index == 1)
            {
                Skill02(index);
            }
            else if (index == 2)
            {
                Skill03(index);
            }
        }
    }

    void Skill02(int skillindex)
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;	//스킬 아이디 값
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;	//스킬 레벨
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);
        float fDamage = GeAttackDamage(cPatnerActiveSkillData);

        //생성할 Effect Prefab 불러오기
        mLightingObj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Runa_skill03_fire_01", true);
        lighting li = mLightingObj.GetComponent<lighting>();

        li.cSkillDamageInfo = new SkillDamageInfo();
        float fDamage2 = fDamage;
        li.cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage2, this.gameObject.transform.forward);

        // The chain is capped at 5 targets.
        li.maxnum = 5;

        li.makelist(this.gameObject);
    }
    // skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onRunSkill02()
    {
        if (mLightingObj == null)
            return;
        lighting li = mLightingObj.GetComponent<lighting>();
        li.visible = true;
    }

    void Skill03(int skillindex)
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;	//스킬 아이디 값
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;	//스킬 레벨
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);
        float fDamage = GeAttackDamage(cPatnerActiveSkillData);

        //스킬 DB 체크시 Pet 값이 1일때만 Enemy(1) 값이 체크 될수 있도록 해놓아서.. 딱 이렇게 만 사용 가능
        E_TEAM eTeam = (this.m_eTeam == 0) ? E_TEAM.Team1 : E_TEAM.Team0;


        // When no enemy is within AtkArea, _TargetActor is null and the skill does nothing.
        Actor _TargetActor = BiSingleton<ZoneMng>.Instance.GetMinHpActor(this, eTeam, cPatnerActiveSkillData.AtkArea);
        if (_TargetActor == null)
            return;

        // Applies every buff slot from the skill row. Only the damage-over-time slot gets the head
        // hit effect.
        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
        {
            BUFF_STATUS tempStatus = new BUFF_STATUS();
            tempStatus.goAttacker = this.gameObject;
            tempStatus.fLifeTime = cPatnerActiveSkillData.BuffTime[i];  //스킬 Time
            tempStatus.fSkillVal = cPatnerActiveSkillData.BuffValue[i];
            tempStatus.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
            tempStatus.fGapTime = cPatnerActiveSkillData.BuffTic[i];
            tempStatus.nSkillID = nSkillID;

            tempStatus.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[i];

            tempStatus.fSkillValExt = m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f);

            if (tempStatus.eType == E_BUFF_TYPE.WeapnDamagePercentPerSec)
            {
                _TargetActor.SetBuffStatus(tempStatus, "Pet_Runa_skill04_Hit_01", E_BUFF_POS.Head);
            }
            else
            {
                _TargetActor.SetBuffStatus(tempStatus);
            }
        }
    }
}
