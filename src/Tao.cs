/*
 * Drives a melee pet: animation events call onAttack for plain hits and onSkill for two skills,
 * while Skill03_Move and Skill03_Move_Off open and close a short dash window. onAttack and Skill01
 * choose targets the same way: they walk every active actor of another team from ZoneMng and
 * compare its distance to attackposition with that object's SphereCollider radius. Skill02 applies
 * the skill's buff slots to the pet itself. While the dash window is open, Update moves the pet
 * forward over the NavMesh and calls DamageSkill03 each frame. m_LstSkill03Target is shared
 * between them, so each actor is struck only once per dash.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tao : Pet
{
    //상태(Skill03)
    bool m_Skill03Move = false;

    //피해를 준 몬스터 리스트(Skill03, Trigger Event)
    List<GameObject> m_LstSkill03Target = new List<GameObject>();

    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;
    }

    // Update is called once per frame
    public override void Update()
    {

        //Test 용 입력키(Q):	 첫펫					
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play(TestManager.Instance.m_PetSkillName); // ("애니멜이션 이름")
        }


        //Skill03 (에러방지를 위해 UPDATE 상위로 배치)
        if (m_Skill03Move)
        {
            // This block sits above the Frenge early return, so the dash keeps moving and dealing
            // damage while the skill animation plays. Hits are tested at the position from before
            // this frame's step.
            DamageSkill03();

            //네비게이션 계산
            NavMeshPath path = new NavMeshPath();
            // The step is taken only when a complete NavMesh path reaches its end, which keeps the
            // pet on the mesh; area mask 255 allows areas 0 to 7. With m_speed 2.5 and a 0.02 s
            // frame, the step is 2.5 × 0.02 × 10 = 0.5 units.
            if (NavMesh.CalculatePath(transform.position, transform.position + transform.forward * m_speed * Time.deltaTime * 10.0f, 255, path) && path.status == NavMeshPathStatus.PathComplete)
            {
                transform.position += transform.forward * m_speed * Time.deltaTime * 10.0f;
            }
        }

        CheckSkill();

        //입력제어
        if (m_action == Action.Frenge)
        {
            //모션이 끝나는 시점인지체크
            if ((animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02")) || animControler.IsPlaying("skill03"))
            {
                // Returning skips base.Update for the whole skill animation. Once none of the
                // three clips is playing, the pet goes back to Idle and base.Update runs in that
                // same frame.
                return;
            }
            else
            {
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

        //팀이 다른 경우 해당 Layer 안에 모든 적을 가져온다...
        List<Actor> _Actor = BiSingleton<ZoneMng>.Instance.GetAllActor();

        // blow and fDistance are decided once per swing, so every target in range is pushed the
        // same distance, or none is.
        bool blow = false;
        float fDistance = 0;

        // When push data exists, the pet's own animation pauses for StiffTime. The roll succeeds
        // when the 0–1 random value is at most BlowChance, so a BlowChance of 0.3 pushes about 30%
        // of the time.
        CharacterPushType temp = gamemanager.Instance.getpushdata(player, currentanimationname);
        if (temp != null)
        {
            //스턴
            animControler.Pause(temp.StiffTime);
            //임시. 상대를 밀치는걸 확률로 함
            if (Random.Range(0.0f, 1.0f) <= temp.BlowChance)
            {
                blow = true;
                fDistance = temp.Distance;
            }
        }

        for (int i = 0; i < _Actor.Count; i ++ )
        {
            Actor actor = _Actor[i];
            if (actor.gameObject.activeInHierarchy == false)
                continue;

            //팀이 다르다면
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                //몬스터와 Attackposition간의 거리 구하기
                float dx = actor.gameObject.transform.position.x - attackposition.transform.position.x;
                float dz = actor.gameObject.transform.position.z - attackposition.transform.position.z;
                // Distance is measured in the XZ plane only, so height is ignored; for example, dx
                // 3 and dz 4 give 5, which is a hit when the radius is 5 or more. The radius is
                // the collider's own value, not scaled by the transform.
                float distance = Mathf.Sqrt(dx * dx + dz * dz);
                float radius = attackposition.GetComponent<SphereCollider>().radius;
                if (distance <= radius)
                {
                    if (blow)
                    {
                        if (actor.gameObject.GetComponent<Enemy>() != null)
                        {
                            if (actor.gameObject.GetComponent<Enemy>() != null)
                            {
                                // The push target lies fDistance behind the actor, along the
                                // actor's own facing. The actor is snapped to the last corner of
                                // the computed path, and it stays where it is when the path has no
                                // corners.
                                NavMesh.CalculatePath(actor.transform.position, actor.transform.position -  actor.transform.forward* fDistance, 255, actor.gameObject.GetComponent<Enemy>()._path);
                                if (actor.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                                {
                                    actor.gameObject.transform.position = actor.gameObject.GetComponent<Enemy>()._path.corners[actor.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
                                }
                            }
                        }
                    }
                    bool bCritical = false;
                    // Plain attacks use the pet data's AtkAtt as the damage type and go through
                    // OnDamage with no knockback, while skills use OnSkillDameage.
                    float fDamage2 = actor.GetDamageCalc(fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, this.gameObject);
                    actor.OnDamage(fDamage2, bCritical, 0, 0, Vector3.zero, this.gameObject);
                }
            }
           
        }
    }




    //skill 데미지 효과가 발생하고 싶을때 Animation Pro에 Event호출 해주세요. 함수는 animation 이랑 같아야함
    void onSkill(int index)
    {
        // Only indices 0 and 1 do anything here; the dash is started through Skill03_Move instead.
        if (m_Data != null)
        {
           if (index == 0)
            {
                Skill01();
            }
            if (index == 1)
            {
                Skill02();
            }
        }
    }

    void Skill01()
    {

        if (m_Data != null)
        {
            //현재 레벨에서 가지고 있는 스킬 레벨정보를 가져온다...
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 0).id;					//스킬 아이디 값
            int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 0).level;	//스킬 레벨
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);
            //스킬 공식을 대입한 Damage 
            float fDamage = GeAttackDamage(cPatnerActiveSkillData);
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
                    //공격 반경 영역 구하기
                    float range = attackposition.GetComponent<SphereCollider>().radius;
                    // Unlike onAttack, this test uses full 3D distance and a strict less-than, so
                    // an actor exactly on the radius is missed here but would be hit by a plain
                    // attack.
                    if (Vector3.Distance(attackposition.transform.position, actor.transform.position) < range)
                    {
                        bool bCritical = false;
                        float fDamage2 = actor.GetDamageCalc(fDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage2, this.gameObject.transform.forward);

                        actor.OnSkillDameage(cSkillDamageInfo, true, true);
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("** m_Data is null");
        }
    }

    //스킬 버프를 시전한다.
    void Skill02()
    {
        if (m_Data != null)
        {
            //현재 레벨에서 우레아가 가지고 있는 스킬 레벨정보를 가져온다...
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;	//스킬 아이디 값
            int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;	//스킬 레벨
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);


            //스킬 공식을 대입한 Damage 
            float fDamage = GeAttackDamage(cPatnerActiveSkillData);


            // Each of the MAX_SKILL_EFFECT buff slots is applied to the pet itself; only an
            // AttackSpeed slot also shows the foot effect.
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


                if (tempStatus.eType == E_BUFF_TYPE.AttackSpeed)
                {
                    SetBuffStatus(tempStatus, "Pet_Tao_skill03_ready_01", E_BUFF_POS.Foot);
                }
                else
                {
                    SetBuffStatus(tempStatus);
                }
            }
        }
    }


    void Skill03_Move()
    {
        if (m_Data != null)
        {
            // Clearing the list lets actors hit in an earlier dash be hit again. The window closes
            // after 0.1 s of scaled time. Calling this again while the window is open queues a
            // second Invoke, and the first one then ends the new dash early.
            m_Skill03Move = true;
            m_LstSkill03Target.Clear();
            Invoke("Skill03_Move_Off", 0.1f);
        }
    }

    void Skill03_Move_Off()
    {
        m_Skill03Move = false;
        m_LstSkill03Target.Clear();
    }

    //스킬03 (Update문에서 발동)
    void DamageSkill03()
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 2).id;					//스킬 아이디 값
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 2).level;	//스킬 레벨
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);


        //스킬 공식을 대입한 Damage 
        float fDamage = GeAttackDamage(cPatnerActiveSkillData);

        List<Actor> _Actor = BiSingleton<ZoneMng>.Instance.GetAllActor();
        for(int i =0; i<_Actor.Count;i++){
            Actor actor = _Actor[i];
            if (actor.gameObject.activeInHierarchy == false)
                continue;

            // This runs every frame of the window, so the list limits each actor to one hit per
            // dash; the actor is added to the list before its damage is dealt.
            if (m_LstSkill03Target.Contains(actor.gameObject)) //이미 타격을 입은 몬스터는 무시
                continue;

            //팀이 다르다면
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                //Attackposition과 액터간의 거리 
                float range = attackposition.GetComponent<SphereCollider>().radius;
                if (Vector3.Distance(attackposition.transform.position, actor.transform.position) < range)
                {
                    m_LstSkill03Target.Add(actor.gameObject);

                    bool bCritical = false;
                    float fDamage2 = actor.GetDamageCalc(fDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage2, this.gameObject.transform.forward);

                    actor.OnSkillDameage(cSkillDamageInfo, true, true);
                }

            }
        }
    }

}
