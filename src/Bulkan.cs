/*
 * Bulkan is a pet the player can trigger. Update turns a pressed skill key in gamemanager's status
 * table, or the Q key, into a skill animation, and it holds the Frenge action until that animation
 * ends. onAttack damages enemies inside the attack sphere and may knock Enemy targets back along
 * the navigation mesh. onSkill routes index 0 to Skill01 and index 1 to Skill02.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;

public class Bulkan : Pet
{
    public Bulkan()
    {
    }

    public override void PrevInit()
    {
        base.PrevInit();
        m_speed = 2.5f;
    }

    public override void Update()
    {
        if (gamemanager.Instance.petSkillstatus.ContainsKey(skillKey))
            if (gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press)
            {
                // Resetting the status to NonPress consumes the press, so one press starts skill01
                // only once.
                gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
                m_action = Action.Frenge;
                animControler.Play("skill01");
            }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Action.Frenge;
            animControler.Play("skill02");
        }

        CheckSkill();

        // While a skill animation plays, Update returns before base.Update, so the base pet logic
        // pauses for those frames; once both animations stop, the pet returns to Idle.
        if (m_action == Action.Frenge)
        {
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02"))
                return;
            SetAction(Action.Idle);
        }
        base.Update();
    }
    private void onAttack(int type)
    {
        float damage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        List<Actor> list = ZoneMng.Instance.GetAllActor(false);

        bool isImpulse = false;
        float distance = 0;
        CharacterPushType pushdata = gamemanager.Instance.getpushdata(player, currentanimationname);
        // Only a non-zero speed is stored, so animationnormalizespeed keeps the last non-zero
        // value whenever the clip's speed is zero.
        if (animation[currentanimationname].normalizedSpeed != 0)
        {
            animationnormalizespeed = animation[currentanimationname].normalizedSpeed;
        }
        if (pushdata != null)
        {
            animControler.Pause(pushdata.StiffTime);
            // The knockback roll happens once per swing, so every enemy hit by this swing is
            // pushed or none is; a BlowChance of 0.3 pushes on about 30% of swings.
            if (Random.Range(0.0f, 1.0f) <= pushdata.BlowChance)
            {
                isImpulse = true;
                distance = pushdata.Distance;
            }
        }

        foreach (Actor item in list)
        {
            if (!item.gameObject.activeInHierarchy)
                continue;

            if (GetComponent<Actor>().m_eTeam != item.m_eTeam)
            {
                Vector3 temp = item.gameObject.transform.position - attackposition.transform.position;
                float distancllength = Mathf.Sqrt(temp.x * temp.x + temp.z * temp.z);
                float attackrange = attackposition.GetComponent<SphereCollider>().radius;
                if (distancllength <= attackrange)
                {
                    if (isImpulse)
                    {
                        if (item.gameObject.GetComponent<Enemy>() != null)
                        {
                            // The knockback point lies distance units behind the target's own
                            // facing, and the target is placed on the path's last corner, so it
                            // lands where the path ends on the mesh. Actors without an Enemy
                            // component are still damaged but are not moved.
                            NavMesh.CalculatePath(item.gameObject.transform.position, item.gameObject.transform.position - item.gameObject.transform.forward * distance, 255, item.gameObject.GetComponent<Enemy>()._path);
                            if (item.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                                item.gameObject.transform.position = item.gameObject.GetComponent<Enemy>()._path.corners[item.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];

                        }
                    }

                    bool isCritical = false;
                    float finalDamage = item.GetDamageCalc(damage, ref isCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject, null, null, null);
                    item.OnDamage(finalDamage, isCritical, 0, 0, Vector3.zero, gameObject, false);
                }
            }
        }
    }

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

    void Skill01()
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

        CheckMyBuff(gameObject, id, skilldata.Buff, skilldata.BuffTime, skilldata.BuffValue, skilldata.BuffTic, skilldata.BuffTarget, skilldata.DamageType);
    }

    void Skill02()
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);
    }
}
