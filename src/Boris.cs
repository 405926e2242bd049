/**
 * @brief   	Boris 적 펫
 * @file        Boris.cs
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boris : Pet
{
    /// <summary>
    /// Travel speed of each Skill02 tornado. Because the field is public, Unity lets it be set per
    /// object in the Inspector.
    /// </summary>
    public float m_Skill02Speed = 4f;

    /**
    * @brief   초기화
    */
    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f; 
    }

    /**
    * @brief   갱신
    */
    public override void Update()
    {
        // In editor mode the pet does nothing, including skill checks and base Update.
        if (m_IsEditor)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Actor.Action.Frenge;
            animControler.Play("skill02");
        }
        CheckSkill();

        // Frenge holds the pet while skill01 or skill02 plays. After both end, the pet drops to
        // Idle and base Update runs in the same frame.
        if (m_action == Action.Frenge)
        {
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02"))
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


    /**
    * @brief	에니메이션에서 데미지 체크 타이밍에 호출되는 함수.
    */
    private void onAttack(int type)
    {
        // The local shadows the field and holds the buffed weapon damage each target's calculation
        // starts from; a damage of 100 with buff rate 10 gives 110.
        float m_fWeaponDamage = this.m_fWeaponDamage + this.m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        bool backdumbling = false;
        float dist = 0;

        // One push lookup per swing: the animation pauses for StiffTime, and a single BlowChance
        // roll applies to every target.
        CharacterPushType pushType = gamemanager.Instance.getpushdata(player, currentanimationname);
        if (pushType != null)
        {
            animControler.Pause(pushType.StiffTime);

            if (UnityEngine.Random.Range(0.0f, 1.0f) <= pushType.BlowChance)
            {
                backdumbling = true;
                dist = pushType.Distance;
            }
        }

        foreach (Actor actor in allactor)
        {
            if (actor.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            //적일 경우
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                Vector3 target = actor.gameObject.transform.position - attackposition.transform.position;
                // Targets are hit when their XZ distance from attackposition is at most the sphere
                // radius.
                float distance = Mathf.Sqrt(target.x * target.x + target.z * target.z);
                float radius = attackposition.GetComponent<SphereCollider>().radius;

                if (distance <= radius)
                {
                    if (backdumbling && actor.gameObject.GetComponent<Enemy>() != null)
                    {
                        // The knocked-back Enemy is moved to the last corner of a route toward
                        // dist units behind its own facing.
                        NavMesh.CalculatePath(actor.transform.position, actor.transform.position - actor.transform.forward * dist, 255, actor.gameObject.GetComponent<Enemy>()._path);
                        if (actor.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                        {
                            actor.gameObject.transform.position = actor.gameObject.GetComponent<Enemy>()._path.corners[actor.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
                        }
                    }

                    bool bCritical = false;
                    float fDamageReal = actor.GetDamageCalc(m_fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
                    actor.OnDamage(fDamageReal, bCritical, 0, 0, Vector3.zero, gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Index 0 runs Skill01 and index 1 runs Skill02; any other index is ignored, and a missing
    /// m_Data only logs a warning.
    /// </summary>
    private void onSkill(int index)
    {
        if (m_Data != null)
        {
            if (index == 0)
            {
                Skill01();
            }
            else if (index == 1)
            {
                Skill02();
            }
        }
        else
        { 
            Debug.LogWarning("** m_Data is null");
        }
    }

    private void Skill01()
    {
        int skillid = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        // The skill's buff fields go to CheckMyBuff for this pet before any damage is dealt.
        CheckMyBuff(gameObject, skillid, cPatnerActiveSkillData.Buff, cPatnerActiveSkillData.BuffTime, cPatnerActiveSkillData.BuffValue, cPatnerActiveSkillData.BuffTic, cPatnerActiveSkillData.BuffTarget, cPatnerActiveSkillData.DamageType);

        // Buffed weapon damage times the Damage percent: weapon 200 with buff rate 0 and a Damage
        // of 50 gives 100.
        float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

        //광역이므로 대상을 잡아서 사용시킨다.
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        for (int i = 0; i < allactor.Count; i++)
        {
            Actor actor = allactor[i];

            if (actor.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                // Uses 3D distance, strictly below AtkArea; each target's GetDamageCalc starts
                // from the same fAttackDamage.
                if (Vector3.Distance(transform.position, actor.transform.position) < cPatnerActiveSkillData.AtkArea)
                {
                    bool bCritical = false;
                    float fAttackDamageReal = actor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);
                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fAttackDamageReal, gameObject.transform.forward);
                    actor.OnSkillDameage(cSkillDamageInfo, true);

                }
            }
        }
    }

    private void Skill02()
    {
        int skillid = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        // The tornadoes are spawned through the Hurricane coroutine using the slot 1 skill data.
        StartCoroutine(Hurricane(cPatnerActiveSkillData));
    }

    /**
    * @brief	확률 계산해서 토네이도를 구성함.
    * @param	cPatnerActiveSkillData 보리스 데이타
    * @return	IEnumerator 코루틴의 인스턴트
    */
    IEnumerator Hurricane(PatnerActiveSkillData cPatnerActiveSkillData)
    {
        // Integer Random.Range excludes its upper bound, so 3 to 6 tornadoes are made.
        int nMaxCreate = UnityEngine.Random.Range(3, 7); //3 ~ 6 사이의 숫자
        int nCount = 0;

        Vector3 vPos = Vector3.zero;


        // queDir becomes a random order of the numbers 0 to 9. Each of the nine passes (i from 10
        // down to 2) removes one random remaining number, and the last one left is enqueued after
        // the loop. At most six are dequeued, so the queue never runs empty and no number repeats.
        Queue<int> queDir = new Queue<int>();
        List<int> numberlist = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            numberlist.Add(i);
        }


        for (int i = 10; i >= 2; i--)
        {
            int index = UnityEngine.Random.Range(0, i);
            queDir.Enqueue(numberlist[index]);
            numberlist.RemoveAt(index);

        }
        queDir.Enqueue(numberlist[0]);
 

        // Every tornado is created in this loop before the first yield, so all of them appear
        // during the StartCoroutine call itself.
        while (nMaxCreate != nCount)
        {
            GameObject goCreate = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Deck_skill03_ready_02", true);
            goCreate.transform.localPosition = Vector3.zero;
            goCreate.name = "Boris_Skill02";
            // A trigger sphere plus a kinematic, gravity-free Rigidbody with Y position and X/Z
            // rotation frozen keeps the bullet moving flat while its trigger can report overlaps.
            goCreate.AddComponent<SphereCollider>();
            goCreate.AddComponent<StraightBullet>();
            goCreate.AddComponent<Rigidbody>();
            StraightBullet cBullet = goCreate.GetComponent<StraightBullet>();
            goCreate.GetComponent<Rigidbody>().useGravity = false;
            goCreate.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
            goCreate.GetComponent<Rigidbody>().isKinematic = true;
            goCreate.GetComponent<SphereCollider>().isTrigger = true;
            // Hit range and tick come from skill data, while the target distance of 10 and the
            // lifetime of 7 seconds are fixed.
            cBullet.m_DamageRange = cPatnerActiveSkillData.AtkArea;
            cBullet.m_DamageTic = cPatnerActiveSkillData.AtkTic;
            cBullet.m_TartetDist = 10.0f;

            // Every tornado gets the same damage: buffed weapon damage times the skill's Damage
            // percent.
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;
            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fAttackDamage, gameObject.transform.forward);
            cBullet.m_SkillDamageInfo = cSkillDamageInfo;





            int seldir = queDir.Dequeue();

            // Each number is a 45-degree step around the up axis from Boris's facing; a seldir of
            // 3 sends the tornado 135 degrees to the right.
            Quaternion quat = Quaternion.AngleAxis(seldir * 45, Vector3.up);
            Vector3 dir = quat * gameObject.transform.forward;
            cBullet.m_dir = dir;
            cBullet.m_LifeTime = 7.0f;
            cBullet.m_Speed = m_Skill02Speed;
            cBullet.m_eTeam = m_eTeam;
            // The tornado is placed at Boris's position only after it has been fully configured.
            goCreate.transform.position = gameObject.transform.position;
            nCount++;
        }
        yield return null;
    }

}
