/**
 * @brief   	Ani 알약 캐릭터 
 * @file        Ani.cs
 */

using UnityEngine;
using System.Collections.Generic;

public class Ani : Pet
{
    /// <summary>
    /// True while the pet is sliding backwards along _dumpath. onBackDumbling sets it. It is
    /// cleared by onBackDumblingStop, by a failed or too short path, by reaching the last corner,
    /// or when skill01, skill02 and skill011 have all stopped playing.
    /// </summary>
    bool backdumblingflag = false;
    public NavMeshPath _dumpath;
    /// <summary>
    /// Index of the corner the pet last reached. Update steers toward corners[_dumpathcount + 1],
    /// so the index must stay below corners.Length - 1 while sliding.
    /// </summary>
    public int _dumpathcount;
    /**
    * @brief   초기화
    */
    public override void PrevInit()
    {
        base.PrevInit();

        // Assigned after the base initialization, so this speed overrides whatever the base set.
        m_speed = 2.5f;

        backdumblingflag = false;
    }

    /**
    * @brief   갱신
    */
    public override void Update()
    {
        // A pressed skill key is reset to NonPress only when the pet is not already in Frenge, so
        // a press made during the skill stays pending until the skill ends.
        if (gamemanager.Instance.petSkillstatus.ContainsKey(skillKey) && gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press)
        {
            if( m_action != Actor.Action.Frenge)
            { 
                gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
                m_action = Actor.Action.Frenge;
                animControler.Play("skill01");
            }
        }

        // Q starts the same skill directly, without reading or consuming the skill key state, and
        // restarts it even mid-skill.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Actor.Action.Frenge;
            animControler.Play("skill01");
        }

        CheckSkill();
        // While in Frenge, the base Update is skipped every frame, because this block always
        // returns; it runs again only in a later frame after the action has changed.
        if (m_action == Action.Frenge)
        {
            // While skill01 or skill02 plays, nothing else runs, including the backward slide.
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02") )
            {
                return;
            }
             else
            {
                // While skill011 plays, the pet stays in Frenge and the slide below can continue.
                // Otherwise the slide flag is cleared and the pet goes Idle, so the slide block
                // below does nothing this frame.
                if( animControler.IsPlaying("skill011"))
                {}
                else
                {
                    backdumblingflag = false;
                    SetAction(Action.Idle);
                }
            }

            if (backdumblingflag)
            {

                // A path with zero or one corner has no segment to follow, so the slide ends at
                // once.
                if(_dumpath.corners.Length <= 1)
                {
                    backdumblingflag = false;
                    return;
                }

                float speed = 5;

                // Only the horizontal distance to the next corner limits the step taken below.
                Vector3 dir = _dumpath.corners[_dumpathcount + 1] - transform.position;
                float distnace = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
                dir.Normalize();



                Vector3 saveDir = dir;

                Quaternion dirangel = new Quaternion(0, 0, 0, 0);
                float time = Time.deltaTime;
                // Converts the XZ direction to a yaw where 0 degrees faces +Z. For dir (1,0,0),
                // Atan2(0,1) is 0, so the yaw is 90 and the pet faces +X.
                dirangel.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.z, dir.x) * 180 / 3.1415927f + 90, 0);
                transform.localRotation = dirangel;

                // The step follows the pet's new forward, so it matches the rotation just applied.
                // At speed 5 and a deltaTime of 0.02, the step is 0.1 units.
                dir = new Vector3(0, 0, 1);
                dir = transform.localRotation * dir;
                
                dir *= speed;
                dir *= time;

                dir = new Vector3(dir.x, 0, dir.z);


                float move = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
                // If the step would overshoot the corner, the pet snaps onto it instead.
                if (move > distnace)
                {
                    transform.position = _dumpath.corners[_dumpathcount + 1];
                }
                else
                {
                    BiUtil.MoveTo(gameObject, dir);
                }

                float x = _dumpath.corners[_dumpathcount + 1].x - transform.position.x;
                float y = _dumpath.corners[_dumpathcount + 1].y - transform.position.y;
                float z = _dumpath.corners[_dumpathcount + 1].z - transform.position.z;
                float distanceSum = Mathf.Sqrt(x * x + y * y + z * z);
                // Arrival compares the 3D distance against one frame's travel (speed * deltaTime);
                // when the pet is that close, the next corner becomes the target.
                if (distanceSum < speed * time)
                {
                    _dumpathcount++;
                    // Reaching the last corner ends the slide; for a path with 3 corners, this
                    // happens when the count reaches 2.
                    if (_dumpathcount >= _dumpath.corners.Length - 1)
                    {
                        backdumblingflag = false;
                    }
                }

            }

            return;
        }

        base.Update();
    }

    public void onBackDumblingStop()
    { 
        backdumblingflag = false;
    }

    /// <summary>
    /// Starts a backward slide by planning a NavMesh path from the pet to a point 5 units behind
    /// its horizontal facing.
    /// </summary>
    public void onBackDumbling()
    {
        backdumblingflag = true;

        _dumpath = new NavMeshPath();
        _dumpathcount = 0;

        Vector3 dir = new Vector3(transform.forward.x, 0, transform.forward.z);

        dir = dir.normalized;

        // Area mask 255 covers NavMesh areas 0 to 7. When CalculatePath returns false, the slide
        // is cancelled immediately.
        bool sample = NavMesh.CalculatePath(transform.position, transform.position + -dir * 5.0f, 255, _dumpath);
        _dumpathcount = 0;
        if (!sample)
        {
            backdumblingflag = false;
        }
    }

    public void onNextSkill()
    { 
        // Teleports onto the position of the actor GetMinDistanceActor returns, then plays
        // skill011. With no actor, the animation still plays in place.
        Actor cClosestActor = ZoneMng.Instance.GetMinDistanceActor(this);
        if (cClosestActor != null)
        {
            transform.position = cClosestActor.transform.position;
        }

        animControler.Play("skill011");
    }
    /// <summary>
    /// Skill slot 0 hits only the actor GetMinDistanceActor returns; this method itself checks
    /// neither team nor range.
    /// </summary>
    public void onSkill()
    {
        Actor cActor = ZoneMng.Instance.GetMinDistanceActor(this);
        if (cActor == null)
        {
            return;
        }

        int skillid = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 0).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        // Buffed weapon damage is scaled by the skill's Damage percent. Weapon damage 100 with
        // buff rate 20 gives 120, and a Damage of 150 turns that into 180.
        float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;
        bool bCritical = false;
        // The target's GetDamageCalc, using the skill's damage type, produces the final number
        // placed in the damage info.
        fAttackDamage = cActor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);
        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
        cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fAttackDamage, gameObject.transform.forward);
        cActor.OnSkillDameage(cSkillDamageInfo, true);
    }
 
 


    private void onAttack(int type)
    {
        // This local shadows the field and holds the buffed base damage that every target's
        // calculation starts from.
        float m_fWeaponDamage = this.m_fWeaponDamage + this.m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;

        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        bool backdumbling = false;
        float dist = 0;

        // Push data is looked up by player and current animation. When it exists, the attacker's
        // animation pauses for StiffTime, and one BlowChance roll decides knockback for every
        // target of this swing.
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
            if(actor.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            //적일 경우
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                Vector3 target = actor.gameObject.transform.position - attackposition.transform.position;
                // Range is measured on the XZ plane from attackposition and compared, inclusive,
                // against its SphereCollider radius, so height differences are ignored.
                float distance = Mathf.Sqrt(target.x * target.x + target.z * target.z);
                float radius = attackposition.GetComponent<SphereCollider>().radius;

                if (distance <= radius)
                {
                    if (backdumbling && actor.gameObject.GetComponent<Enemy>() != null)
                    {
                        // Knockback plans a path from the target to dist units behind its own
                        // facing and teleports it to the path's last corner; on a partial path
                        // that corner stops short of the goal.
                        NavMesh.CalculatePath(actor.transform.position, actor.transform.position - actor.transform.forward * dist, 255, actor.gameObject.GetComponent<Enemy>()._path);
                        if (actor.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                        {
                            actor.gameObject.transform.position = actor.gameObject.GetComponent<Enemy>()._path.corners[actor.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];
                        }
                    }

                    bool bCritical = false;
                    float fDamage = actor.GetDamageCalc(m_fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
                    actor.OnDamage(fDamage, bCritical, 0, 0, Vector3.zero, gameObject);
                }
            }
        }
    }



    /// <summary>
    /// Skill slot 1 hits every active opposing actor whose XZ distance from the pet is at most
    /// AtkArea. Each target's GetDamageCalc starts from the same pre-scaled damage.
    /// </summary>
    public void onSkill02()
    {
        if (m_Data != null)
        {

            int skillid = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
            int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);

            if (cPatnerActiveSkillData == null)
            {
                return;
            }


            //skill02는 광역이므로 대상잡아서 사용 시킨다.
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

            List<Actor> allactor = ZoneMng.Instance.GetAllActor();

            foreach (Actor actor in allactor)
            {
                if (actor.gameObject.activeInHierarchy == false)
                {
                    continue;
                }

                //적일 경우
                if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
                {
                    Vector3 target = actor.gameObject.transform.position - gameObject.transform.position;
                    float distance = Mathf.Sqrt(target.x * target.x + target.z * target.z);
                    float radius = attackposition.GetComponent<SphereCollider>().radius;

                    if (distance <= cPatnerActiveSkillData.AtkArea)
                    {
                        bool bCritical = false;
                        float fDamage = actor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject);
                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        actor.OnSkillDameage(cSkillDamageInfo, true);
                    }
                }
            }


        }
    }


    /// <summary>
    /// Skill slot 2 passes its data to ImmediatelyDamageSkill with index 2. Nothing happens when
    /// m_Data or the skill data is missing.
    /// </summary>
    public void onSkill03()
    {
        if (m_Data != null)
        {
            int skillid = gamemanager.Instance.GetPetSkill(gameObject, 2).id;
            int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 2).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
            if (cPatnerActiveSkillData == null)
            {
                return;
            }
            ImmediatelyDamageSkill(cPatnerActiveSkillData, 2);
        }
    }
}
