using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Companion that fires a projectile from one of two muzzle points, opens a delayed area hit at
/// m_SkillPos and strikes every enemy near itself.
/// </summary>
public class Rose_1 : Pet {

    public Transform m_Attack01Pos;
    public Transform m_Attack02Pos;
    public Transform m_SkillPos;

    GameObject cloneRes;
    SkillDamageInfo cSkillDamageInfo;
    float m_fSkillBaseDamage;

    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;
    }

    /// <summary>
    /// While Frenge is set, base.Update is skipped until none of skill01, skill02 or skill03 is
    /// playing, so a skill animation is never cut short by movement or AI.
    /// </summary>
    public override void Update()
    {
        //Test 용 입력키(Q):
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill02"); // ("애니멜이션 이름")
        }

        //Test 용 입력키(W):
        if (Input.GetKeyDown(KeyCode.W))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill01"); // ("애니멜이션 이름")
        }

        // CheckSkill runs before the Frenge test, so it still runs on frames where the skill lock
        // returns early.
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
                // A Frenge action whose animation has ended falls back to Idle on the same frame,
                // so base.Update sees Idle.
                SetAction(Action.Idle);
            }
        }

        base.Update();
    }

    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onAttack(int type)
    {
        // 일반적인 데미지 계산 방법
        float fWeaponDamage = m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f);

        //생성할 Effect Prefab 불러오기
        GameObject go_Res;
        go_Res = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rose_attack01_fire_01", true);

        // Type 0 fires from m_Attack01Pos; any other value fires from m_Attack02Pos.
        if (type == 0)
        {
            go_Res.transform.position = m_Attack01Pos.position;
        }
        else
        {
            go_Res.transform.position = m_Attack02Pos.position;
        }

		go_Res.layer = LayerMask.NameToLayer("GoInDungeon");

        // The aim point sits 10 units straight ahead of the pet, so a shot from an offset muzzle
        // angles slightly toward the pet's facing line.
        float dist = 10;
        Vector3 _Target = this.transform.position + transform.forward * dist;

        Vector3 dir;

        //shot오브젝트는 pet transform position 값이 아니라  skill02base 즉 _Target는 skilbase에서 obj 끝 지점
        dir = (_Target - go_Res.transform.position);

        Vector3 dir_2 = dir.normalized;

        ThrowAttack_1 ta = go_Res.GetComponent<ThrowAttack_1>();

        //setdata는 Throwattack_1 에 구문 참고 , 공격자=Rose

        ta.SetData(this.gameObject, m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f), go_Res.transform.position, new Vector3(dir_2.x, 0, dir_2.z), 12);

        Quaternion q = new Quaternion(0, 0, 0, 0);
        // Turns the direction into a yaw: facing +x gives 90 - 0 = 90 degrees and facing +z gives
        // 90 - 90 = 0, matching Unity's clockwise yaw from +z.
        q.eulerAngles = new Vector3(0, 90 - Mathf.Atan2(dir_2.z, dir_2.x) * 180 / Mathf.PI, 0);

        go_Res.transform.localRotation = q;
    }




    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onSkill01()
    {
        // onSkill01 only spawns the effect and saves the damage info; onSkill01_2 applies the hit
        // later, so the two events must run in this order.
        if (m_Data != null)
        {
            // 일반적인 데미지 계산 방법, skillDB에서 데미지를 불러와서 %동시에 적용후 쏴줌. 
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 0).id;	//스킬 아이디 값
            int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 0).level;	//스킬 레벨
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);

            // The skill Damage column is a percent of buffed weapon damage: 120 weapon damage with
            // Damage 150 gives 120 * 1.5 = 180.
            float fDamage = (m_fWeaponDamage + m_fWeaponDamage * (m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;

            //생성할 Effect Prefab 불러오기
            GameObject go_Res = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rose_skill01_ready_01", true); //셋팅
            go_Res.transform.position = m_SkillPos.position;

			go_Res.layer = LayerMask.NameToLayer("GoInDungeon");

            // Kept so onSkill01_2 can test hits against this effect's collider; until onSkill01
            // has run, onSkill01_2 does nothing.
            cloneRes = go_Res;

            Vector3 dir = transform.forward;

            Quaternion q = new Quaternion(0, 0, 0, 0);
            q.eulerAngles = new Vector3(0, 90 - Mathf.Atan2(dir.z, dir.x) * 180 / Mathf.PI, 0);

            go_Res.transform.localRotation = q;

            cSkillDamageInfo = new SkillDamageInfo();
            cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
            m_fSkillBaseDamage = fDamage;
        }
        else
            Debug.LogWarning("** m_Data is null");
    }

    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함

    void onSkill01_2()
    {
        // Hits every living, active enemy whose collider bounds overlap the saved effect's
        // collider at the moment this event fires.
        if (cloneRes != null)
        {
            List<Actor> _Actor = BiSingleton<ZoneMng>.Instance.GetAllActor();
            foreach (Actor actor in _Actor)
            {
                if (actor.gameObject.activeInHierarchy == false)
                    continue;

                if (actor.IsActorState(E_ACTOR_STATE.Death))
                    continue;

                //팀이 다르다면
                if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
                { 
                    if (cloneRes.collider.bounds.Intersects(actor.collider.bounds))
                    {
                        if (cSkillDamageInfo != null)
                        {
                            // The result is written back into the shared cSkillDamageInfo, but each
                            // target starts from the skill's saved base damage.
                            cSkillDamageInfo.Damage = actor.GetDamageCalc((int)m_fSkillBaseDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                            actor.OnSkillDameage(cSkillDamageInfo, true, true);

                            //스킬에 디버프가 포함되는것이 있다면 
                            if (IsBuff(E_BUFF_TYPE.SkillAddToDebuff))
                            {
                                BUFF_STATUS _buff = GetBuff(E_BUFF_TYPE.SkillAddToDebuff);

                                //스킬의 ID 값을 가져온다.   스킬의 레벨 값을	가져온다.
                                int skillid = _buff.nSkillID;
                                int skillLv = getSkillLV(skillid);

                                PatnerActiveSkillData skilldb = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skillLv);


                                BUFF_STATUS addbuff = new BUFF_STATUS();
                                addbuff.eType = E_BUFF_TYPE.WeapnDamagePercentPerSec; //스킬이 속해있는 디버프로 변경
                                addbuff.goAttacker = this.gameObject;
                                addbuff.fLifeTime = skilldb.BuffTime[1];
                                addbuff.fSkillVal = skilldb.BuffValue[1];
                                addbuff.fGapTime = skilldb.BuffTic[1];
                                addbuff.eDamageType = (E_DAMAGE_TYPE)skilldb.DamageType;
                                addbuff.nSkillID = skillid;
                                addbuff.fSkillValExt = m_fWeaponDamage;
                                actor.SetBuffStatus(addbuff);
                            }
                        }
                    }
                }
            }   //END OF FOREACH
        }
    }
    //내가 가장 가까이 있는 적을 바라본다! 느리게 회전 PetAIComponent 활용
    void onlookTarget()
    {
        // Only turns toward a target the game manager reports; with none it just logs a warning.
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
    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onSkill02()
    {
        // 일반적인 데미지 계산 방법  , 현재 레벨에서 우레아가 가지고 있는 스킬 레벨정보를 가져온다...
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;	//스킬 아이디 값
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;	//스킬 레벨
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);

        //스킬 공식을 대입한 Damage 
        float fDamage = GeAttackDamage(cPatnerActiveSkillData);

        //해당 레벨 안에 모든 액터목록 불러오기
        List<Actor> _Actor = BiSingleton<ZoneMng>.Instance.GetAllActor();
        // Unlike onSkill01_2, this loop does not skip dead actors; it only skips inactive ones.
        for (int i = 0; i < _Actor.Count; i++)
        {
            Actor actor = _Actor[i];
            if (actor.gameObject.activeInHierarchy == false)
                continue;

            //팀이 다르다면
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                // 시전자와 대상간의 거리가 스킬 공격 범위 이내에 있다면
                if (Vector3.Distance(this.transform.position, actor.transform.position) < cPatnerActiveSkillData.AtkArea)
                {
                    bool bCritical = false;
                    float fDamage2 = actor.GetDamageCalc(fDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fDamage2, gameObject.transform.forward);

                    actor.OnSkillDameage(cSkillDamageInfo, true, true);

                    //스킬에 디버프가 포함되는것이 있다면 
                    if (IsBuff(E_BUFF_TYPE.SkillAddToDebuff))
                    {
                        BUFF_STATUS _buff = GetBuff(E_BUFF_TYPE.SkillAddToDebuff);

                        //스킬의 ID 값을 가져온다.   스킬의 레벨 값을	가져온다.
                        int skillid = _buff.nSkillID;
                        int skillLv = getSkillLV(skillid);

                        PatnerActiveSkillData skilldb = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skillLv);


                        BUFF_STATUS addbuff = new BUFF_STATUS();
                        addbuff.eType = E_BUFF_TYPE.WeapnDamagePercentPerSec; //스킬이 속해있는 디버프로 변경
                        addbuff.goAttacker = this.gameObject;
                        addbuff.fLifeTime = skilldb.BuffTime[1];
                        addbuff.fSkillVal = skilldb.BuffValue[1];
                        addbuff.fGapTime = skilldb.BuffTic[1];
                        addbuff.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
                        addbuff.nSkillID = skillid;
                        addbuff.fSkillValExt = m_fWeaponDamage;
                        actor.SetBuffStatus(addbuff);
                    }




                }
            }
        }
    }

}
