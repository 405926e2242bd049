/**
 * @brief   	Blacktower 적 펫
 * @file        Blacktower_1.cs
 */

using UnityEngine;
using System.Collections.Generic;

public class Blacktower_1 : Pet
{
    /// <summary>
    /// Centre of the Skill01 hit area; its SphereCollider radius sets the range.
    /// </summary>
    public Transform skillPosition;

    /**
    * @brief   초기화
    */
    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;
        m_AttackType = 1;
    }

    /**
    * @brief   갱신
    */
    public override void Update()
    {
        // Q sets Frenge and plays skill02 directly, even in the middle of another skill.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Actor.Action.Frenge;
            animControler.Play("skill02");
        }
        CheckSkill();

        // While skill01 or skill02 plays, base Update is skipped. Once both have ended, the pet
        // returns to Idle and base Update still runs in the same frame.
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

    /// <summary>
    /// Passes every argument unchanged to the base OnDamage.
    /// </summary>
    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
    {
        base.OnDamage(fDamage, bCritical, fKockDist, fKnockDown, AttackerDir, goAttacker, bShowDamageHud);     
    }
	

    private void onAttack(int type)
    {
        float m_fWeaponDamage = this.m_fWeaponDamage + this.m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        bool backdumbling = false;
        float dist = 0;

        // When push data exists, the attacker pauses for StiffTime, and one BlowChance roll
        // decides knockback for all targets of this swing. With a BlowChance of 0.3, every enemy
        // hit by the swing is knocked back about 30% of the time.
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
                // The XZ distance from attackposition is compared, inclusive, with its sphere
                // radius; height is ignored.
                float distance = Mathf.Sqrt(target.x * target.x + target.z * target.z);
                float radius = attackposition.GetComponent<SphereCollider>().radius;

                if (distance <= radius)
                {
                    // Each hit target takes this pet's animationstoplimit and has its stop timer
                    // reset to 0.
                    actor.animationstoplimit = animationstoplimit;
                    actor.animationstoptime = 0;

                    if (backdumbling && actor.gameObject.GetComponent<Enemy>() != null)
                    {
                        // The Enemy's own _path is overwritten with a route to dist units behind
                        // its facing, and the target is moved to that route's last corner.
                        NavMesh.CalculatePath(actor.transform.position, actor.transform.position - actor.transform.forward * dist, 255, actor.gameObject.GetComponent<Enemy>()._path);
                        if (actor.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                        {
                            actor.gameObject.transform.position = actor.gameObject.GetComponent<Enemy>()._path.corners[actor.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
                        }
                    }

                    bool bCritical = false;
                    // Each target is calculated from the same shadowed local, so damage does not
                    // compound across targets in the sphere.
                    float fDamage = actor.GetDamageCalc(m_fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
                    actor.OnDamage(fDamage, bCritical, 0, 0, Vector3.zero, gameObject);             
                }
            }
        }
    }





    /// <summary>
    /// Index 0 runs Skill01 and index 1 runs Skill02. Any other index, or a missing m_Data, does
    /// nothing.
    /// </summary>
    private void onSkill(int index)
    {
        if (m_Data != null)
        {
            if ( index == 0)
            {
                Skill01(index);
            }
            else if ( index == 1)
            {
                Skill02(index);
            }

        }
        else
        {
        }
    }


    /// <summary>
    /// Hits active opposing actors inside skillPosition's sphere, measured on XZ and inclusive. The
    /// damage is buffed weapon damage times the skill's Damage percent, sent through OnSkillDameage
    /// with an extra true argument.
    /// </summary>
    private void Skill01(int skillindex)
    {

        int skillid = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;


        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        float drain = 0;

        foreach (Actor actor in allactor)
        {
            if (actor.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            //적일 경우
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                Vector3 target = actor.gameObject.transform.position - skillPosition.transform.position;
                float distance = Mathf.Sqrt(target.x * target.x + target.z * target.z);
                float radius = skillPosition.GetComponent<SphereCollider>().radius;

                if (distance <= radius)
                {
                    bool bCritical = false;
                    float attdamage = actor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);
                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, attdamage, gameObject.transform.forward);
                    actor.OnSkillDameage(cSkillDamageInfo, true, true);

                    drain += attdamage * 0.3f;
                }
            }
        }
    }


    /// <summary>
    /// Skill slot 2 selects opposing active actors whose 3D distance is strictly below AtkArea.
    /// </summary>
    private void Skill02(int skillindex)
    {
        int skillid = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        float fAttackDamage = GeAttackDamage(cPatnerActiveSkillData);

        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        for (int i = 0; i < allactor.Count; i++)
        {
            Actor actor = allactor[i];

            if (actor.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            if (m_eTeam != actor.m_eTeam)
            {
                if (Vector3.Distance(transform.position, actor.transform.position) < cPatnerActiveSkillData.AtkArea)
                {
                    bool bCritical = false;
                    fAttackDamage = actor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);

                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    // The damage info is built with 0 damage and is passed only to CheckBuff,
                    // never to OnSkillDameage.
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, 0, gameObject.transform.forward);
                    actor.CheckBuff(cSkillDamageInfo);

                }
            }
        }
    }
}
