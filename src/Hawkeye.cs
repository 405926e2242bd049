/*
 * Controls a hunter hero in Unity through a per-frame state machine. In Update, gamemanager key
 * states start a skill, a three-hit basic attack combo or a dodge, and whichever action is active
 * is then advanced until its animation clip ends and the hero drops back to idle. Each frame the
 * nearest living enemy in range is chosen again as m_target; it aims shots and drives a detached
 * eagle companion that attacks every three seconds. A skill name such as "boltstorm2" is split by
 * beginSkill into an Action and a numeric skillType, which the projectile builders later read to
 * vary arrow counts, delays, radii and lifetimes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hawkeye : Hero
{
    /// <summary>
    /// Index that gamemanager.getskillindex returns for the skill key most recently pressed in
    /// Update.
    /// </summary>
    private int skillindex;
    /// <summary>
    /// Raw skill name passed to beginSkill, with its variant suffix intact.
    /// </summary>
    private string originSkillanimation;
    /// <summary>
    /// Clip played by the current skill; UpdateSkill polls it to find when the skill ends.
    /// </summary>
    private string skillanimation;
    /// <summary>
    /// Nearest valid enemy from checktarget, or null when none is in range. It aims shots, rotates
    /// the hero and is handed to the eagle.
    /// </summary>
    public GameObject m_target;
    private int attackState;
    /// <summary>
    /// Numeric suffix of the active skill name (0 for the bare name), parsed in beginSkill and read
    /// by the projectile builders.
    /// </summary>
    private int skillType;
    public Transform eagleposition;
    public GameObject eagle;
    /// <summary>
    /// Lazily created five-slot table of skill names: the base name followed by its four numbered
    /// variants.
    /// </summary>
    private string[] m_skillset;
    /// <summary>
    /// Time.time of the last eagle basic attack. It is also reset on every frame without a usable
    /// target, so the three-second timer restarts from then.
    /// </summary>
    private float mEagleAtt;
    /// <summary>
    /// True only between the onDodge and onDodgeEnd calls; updateDodge moves the hero only while it
    /// is set.
    /// </summary>
    private bool m_bDodgeMove;
    /// <summary>
    /// Calls ondisable on every entry in m_Trails; EnableTrail below is its counterpart and calls
    /// onvisible.
    /// </summary>
    public void DisableTrail()
    {
        foreach (var trail in m_Trails)
        {
            trail.ondisable();
        }
    }
    /// <summary>
    /// Init unparents the eagle, so it no longer follows the hero's active state through the
    /// hierarchy; this handler and OnEnable toggle it by hand.
    /// </summary>
    void OnDisable()
    {
        if(eagle != null)
            eagle.SetActive(false);
    }
    void OnEnable()
    {
        if(!eagle.activeInHierarchy)
            eagle.SetActive(true);
    }

    void EnableTrail()
    {
        foreach (var trail in m_Trails)
        {
            trail.onvisible();
        }
    }

    /// <summary>
    /// Eagle basic attack that Update fires on a three-second timer: one hit, using the skill info
    /// returned by GetSkillInfo(14041, 0).
    /// </summary>
    void EagleNormalAttack()
    {
        if (m_target == null) return;
        eagle.GetComponent<eagle>().isNormalAtt = true;
        eagle.GetComponent<eagle>().m_SkillInfo = GetSkillInfo( 14041 , 0 );
        eagle.GetComponent<eagle>().attackcountlimit = 1;
        eagle.GetComponent<eagle>().SetDownHill(m_target);
    }
    /// <summary>
    /// Sends the eagle at the target with the hero's current skill info and a limit of 3 attacks,
    /// then runs CheckMyBuff for that skill.
    /// </summary>
    public void OnDownHill()
    {
        if (m_target == null) return;
        eagle.GetComponent<eagle>().isNormalAtt = false;
        eagle.GetComponent<eagle>().m_SkillInfo = m_SkillInfo;
        eagle.GetComponent<eagle>().attackcountlimit = 3;
        eagle.GetComponent<eagle>().SetDownHill(m_target);
        CheckMyBuff(m_SkillInfo);
    }
    /// <summary>
    /// Uses gamemanager's m_TempTarget when it is set and otherwise keeps m_target, then sends the
    /// eagle with the current skill info and a limit of 8. isNormalAtt is left untouched, so it
    /// keeps whatever the last eagle call set.
    /// </summary>
    public void OnConcentrate()
    {
        if (gamemanager.Instance.m_TempTarget != null)
        {
            m_target = gamemanager.Instance.m_TempTarget;
        }

        if (m_target != null)
        {
            eagle.GetComponent<eagle>().m_SkillInfo = m_SkillInfo;
            eagle.GetComponent<eagle>().attackcountlimit = 8;
            eagle.GetComponent<eagle>().SetConcentrate(m_target);
        }
    }
    /// <summary>
    /// After the base setup, clears buffs and records the current hp as full hp.
    /// </summary>
    public override void Init()
    {
        base.Init();
        player = gamemanager.Job_Type.IS_JOB_HUNTER;

        m_LstBuff.Clear();

        m_fullhp = m_hp;
        // Makes the eagle a root object that starts at the hero's position, so it moves
        // independently of the hero's transform.
        eagle.transform.parent = null;
        eagle.transform.position = transform.position;
    }
    /// <summary>
    /// Fills m_skillset for skill family 0–7, in the same order as the cases in beginSkill. Any
    /// other index leaves the array's earlier contents unchanged.
    /// </summary>
    void skillset(int index)
    {
        if (m_skillset == null)
        {
            m_skillset = new string[5];
        }

        switch (index)
        {
            case 0:
                m_skillset[0] = "rapidshot";
                m_skillset[1] = "rapidshot1";
                m_skillset[2] = "rapidshot2";
                m_skillset[3] = "rapidshot3";
                m_skillset[4] = "rapidshot4";
                break;
            case 1:
                m_skillset[0] = "boltstorm";
                m_skillset[1] = "boltstorm1";
                m_skillset[2] = "boltstorm2";
                m_skillset[3] = "boltstorm3";
                m_skillset[4] = "boltstorm4";
                break;
            case 2:
                m_skillset[0] = "flamearrow";
                m_skillset[1] = "flamearrow1";
                m_skillset[2] = "flamearrow2";
                m_skillset[3] = "flamearrow3";
                m_skillset[4] = "flamearrow4";
                break;
            case 3:
                m_skillset[0] = "bombarrow";
                m_skillset[1] = "bombarrow1";
                m_skillset[2] = "bombarrow2";
                m_skillset[3] = "bombarrow3";
                m_skillset[4] = "bombarrow4";
                break;
            case 4:
                m_skillset[0] = "downhill";
                m_skillset[1] = "downhill1";
                m_skillset[2] = "downhill2";
                m_skillset[3] = "downhill3";
                m_skillset[4] = "downhill4";
                break;
            case 5:
                m_skillset[0] = "concentrate";
                m_skillset[1] = "concentrate1";
                m_skillset[2] = "concentrate2";
                m_skillset[3] = "concentrate3";
                m_skillset[4] = "concentrate4";
                break;
            case 6:
                m_skillset[0] = "invigoration";
                m_skillset[1] = "invigoration1";
                m_skillset[2] = "invigoration2";
                m_skillset[3] = "invigoration3";
                m_skillset[4] = "invigoration4";
                break;
            case 7:
                m_skillset[0] = "multipleshot";
                m_skillset[1] = "multipleshot1";
                m_skillset[2] = "multipleshot2";
                m_skillset[3] = "multipleshot3";
                m_skillset[4] = "multipleshot4";
                break;
        }
    }

    /// <summary>
    /// Per-frame driver. It stops entirely while ActionStop is set, otherwise runs common updates
    /// and then the handler for m_action, followed by target selection, the eagle timer and a small
    /// fall while off the ground.
    /// </summary>
    void Update()
    {
        if (ActionStop) return;
        UpdateCommon();
        switch (m_action)
        {
            case Action.Idle:
            case Action.Move:
                base.Update();
                if (m_enablecontrol)
                {
                    // Every key except "shot" and "dodge" counts as a skill key. The first one
                    // found in Press state starts that skill.
                    foreach (string key in gamemanager.Instance.keystatus.Keys)
                    {
                        if (key == "shot" || key == "dodge")
                            continue;
                        if (gamemanager.Instance.keystatus[key] == gamemanager.keyStatus.Press)
                        {
                            beginSkill(key);
                            skillindex = gamemanager.Instance.getskillindex(key);
                            // Returning here skips checktarget, the eagle timer and the ground
                            // snap for this frame.
                            return;
                        }
                    }

                    // Shot counts when it is either freshly pressed or held. beginAttack1 guards
                    // itself against restarting the combo.
                    if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
                    {
                        beginAttack1();
                    }
                    else
                    {
                        attackState = 0;
                    }

                    // This check runs after the shot check, so if both are pressed in one frame,
                    // beginDodge's Dodge action replaces Attack1.
                    if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press)
                    {
                        beginDodge();
                    }
                }
                break;
            case Action.Attack1:
                updateAttack1();
                break;
            case Action.Attack2:
                updateAttack2();
                break;
            case Action.Attack3:
                updateAttack3();
                break;
            case Action.Dameage:
                updateDameage();
                break;
            case Action.Fear:
                UpdateFear();
                break;
            case Action.Levitation:
                UpdateLevitation();
                break;
            case Action.knockDown:
                updateKnockDown();
                break;
            case Action.knockBack:
                updateKnockBack();
                break;
            case Action.Dodge:
                updateDodge();
                break;
            case Action.RapidShot:
            case Action.BoltStorm:
            case Action.FlameArrow:
            case Action.BombArrow:
            case Action.DownHill:
            case Action.Concentrate:
            case Action.Invigoration:
            case Action.MultipleShot:
                UpdateSkill();
                break;
            case Action.AttackedPull:
                UpdateAttackedPull();
                break;
        }

        // Runs after the action handlers, so the m_target cleared in MultyArrow is restored on the
        // next frame.
        checktarget();

        // The eagle basic attack is skipped during the DownHill skill and after death. Example: if
        // a target first appears at t=10.0 and the previous frame had none, the first eagle attack
        // fires once Time.time exceeds about 13.0.
        if (m_target != null && m_action != Action.DownHill && !IsActorState(E_ACTOR_STATE.Death))
        {
            if (mEagleAtt + 3.0f < Time.time)
            {
                mEagleAtt = Time.time;
                EagleNormalAttack();
            }
        }
        else
        {
            mEagleAtt = Time.time;
        }

        // Pulls the hero down by a fixed 0.1 units per frame (not scaled by deltaTime) until the
        // CharacterController reports ground.
        if (m_CharacterController != null && !m_CharacterController.isGrounded)
        {
            m_CharacterController.Move(new Vector3(0, -0.1f, 0));
        }
    }

    /// <summary>
    /// Maps a skill name and its numbered variants to an Action and a clip, faces the target for
    /// most families, and parses the variant number into skillType.
    /// </summary>
    public override void beginSkill(string skillname)
    {
        base.beginSkill(skillname);
        // If m_SkillInfo is still null after the base call, the method stops before m_action or
        // the clip is changed.
        if (m_SkillInfo == null) return;
        Action act = Action.Idle;
        originSkillanimation = skillname;
        // Names that match no case leave act as Idle and skillanimation at its previous value.
        // BoltStorm and MultipleShot do not turn toward the enemy here.
        switch (skillname)
        {
            case "rapidshot":
            case "rapidshot1":
            case "rapidshot2":
            case "rapidshot3":
            case "rapidshot4":
                skillanimation = skillname;
                act = Action.RapidShot;
                lookenemy();
                break;
            case "boltstorm":
            case "boltstorm1":
            case "boltstorm2":
            case "boltstorm3":
            case "boltstorm4":
                skillanimation = skillname;
                act = Action.BoltStorm;
                break;
            case "flamearrow":
            case "flamearrow1":
            case "flamearrow2":
            case "flamearrow3":
            case "flamearrow4":
                skillanimation = "skill03";
                act = Action.FlameArrow;
                lookenemy();
                break;
            case "bombarrow":
            case "bombarrow1":
            case "bombarrow2":
            case "bombarrow3":
            case "bombarrow4":
                skillanimation = "skill04";
                act = Action.BombArrow;
                lookenemy();
                break;
            case "downhill":
            case "downhill1":
            case "downhill2":
            case "downhill3":
            case "downhill4":
                skillanimation = skillname;
                act = Action.DownHill;
                lookenemy();
                break;
            case "concentrate":
            case "concentrate1":
            case "concentrate2":
            case "concentrate3":
            case "concentrate4":
                skillanimation = skillname;
                act = Action.Concentrate;
                lookenemy();
                break;
            case "invigoration":
            case "invigoration1":
            case "invigoration2":
            case "invigoration3":
            case "invigoration4":
                skillanimation = "skill05";
                act = Action.Invigoration;
                lookenemy();
                break;
            case "multipleshot":
            case "multipleshot1":
            case "multipleshot2":
            case "multipleshot3":
            case "multipleshot4":
                skillanimation = "skill06";
                act = Action.MultipleShot;
                break;
        }
        m_action = act;
        // m_action has already been changed at this point, so a missing clip leaves the new action
        // set but skips the skillType parse and CheckSkillToApplyMe.
        if (GetAnimationName(skillanimation) == null) return;
        animControler.Play(skillanimation);

        // skill type check
        int index = skillname.IndexOf(act.ToString().ToLower());
        int length = act.ToString().Length;
        // This works because every handled name starts with its Action name in lowercase. Example:
        // "boltstorm2" gives index 0 and length 9, the Remove leaves "2", and skillType becomes 2.
        string skilltype = skillname.Remove(index, length);
        // For a bare name such as "boltstorm" the remainder is "", and int.TryParse fails and
        // writes 0, so the bare skill counts as type 0.
        if (skilltype == null)
            skillType = 0;
        else
            int.TryParse(skilltype, out skillType);
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Builds the list of enemy candidates: active actors on another team with hp above 0 and
    /// within 10 units (3D distance), sorted nearest first. It returns null while ZoneMng reports
    /// m_IsLoadingObject as false, or when it has no actor list.
    /// </summary>
    private List<Actor> Findtarget()
    {
        if (BiSingleton<ZoneMng>.Instance.m_IsLoadingObject == false)
            return null;
        List<Actor> m_allactor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        if (m_allactor == null) return null;
        List<Actor> m_enemylist = new List<Actor>();
        foreach (Actor ac in m_allactor)
        {
            if (!ac.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (ac.m_eTeam == m_eTeam)//아군이면 제외
            {
                continue;
            }
            if (ac.m_hp <= 0f) //죽은애도 제외
            {
                continue;
            }
            // This 10-unit cutoff comes before checktarget's AtkRange check, so the smaller of the
            // two limits applies.
            if (Vector3.Distance(transform.position, ac.gameObject.transform.position) > 10) continue;
            m_enemylist.Add(ac);
        }


        // The comparison recomputes both distances on every call; the resulting order puts the
        // closest enemy at index 0.
        m_enemylist.Sort(delegate(Actor lhs, Actor rhs)
        {
            return Vector3.Distance(transform.position, lhs.gameObject.transform.position).CompareTo(Vector3.Distance(transform.position, rhs.gameObject.transform.position));
        });

        return m_enemylist;
    }
    /// <summary>
    /// Replaces m_target every frame with the nearest candidate. It then points the attack
    /// collider's parent at that enemy and drops the target when it is beyond the Player's
    /// AtkRange.
    /// </summary>
    private void checktarget()
    {
        GameObject old = m_target;
        // Cleared first, so a null or empty candidate list leaves no target at all rather than the
        // previous one.
        m_target = null;
        List<Actor> m_enemylist = Findtarget();
		if (m_enemylist==null) return ;
		
        m_target = m_enemylist.Count > 0 ? m_enemylist[0].gameObject : null;
        if (m_target != null)
        {
            Quaternion tempQ = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            float X = m_target.transform.position.x - transform.position.x;
            float Z = m_target.transform.position.z - transform.position.z;
            // Yaw is measured in degrees from +Z. Example: a target straight along +X gives
            // atan2(0,1)=0 and a yaw of 90; a target along +Z gives -90+90=0.
            tempQ.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(Z, X) * 180 / Mathf.PI + 90, 0.0f);
            // The collider's parent is rotated even when the range check below then discards the
            // target.
            m_attackcollider.transform.parent.rotation = tempQ;

            // The distance is horizontal only and is measured from the attack collider, not from
            // the hero's origin.
            float targetX = m_target.transform.position.x - m_attackcollider.transform.position.x;
            float targetZ = m_target.transform.position.z - m_attackcollider.transform.position.z;
            float tDistance = Mathf.Sqrt(targetX * targetX + targetZ * targetZ);
            float maxrange = gameObject.GetComponent<Player>().m_CharStatusData.AtkRange;
            if (tDistance > maxrange)
                m_target = null;
        }
    }
    /// <summary>
    /// Turns the whole hero to face m_target on the Y axis, using the same yaw formula as
    /// checktarget. Without a target it does nothing.
    /// </summary>
    private void lookenemy()
    {
        if (m_target == null)
            return;

        if (m_target != null)
        {
            Quaternion tempQ = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            float X = m_target.transform.position.x - transform.position.x;
            float Z = m_target.transform.position.z - transform.position.z;
            tempQ.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(Z, X) * 180 / Mathf.PI + 90, 0.0f);
            transform.rotation = tempQ;
        }
    }

    /// <summary>
    /// Looks up an Animation state case-insensitively and returns its exact stored name, or null
    /// when no state matches.
    /// </summary>
    string GetAnimationName(string name)
    {
        if (name == null) return null;

        // Without an Animation component the whole hero is deactivated, which also fires OnDisable
        // and hides the eagle.
        if (animation == null)
        {
            gameObject.SetActive(false);
            return null;
        }

        foreach (AnimationState iter in animation)
        {
            if (iter.name.ToLower() == name.ToLower())
            {
                return iter.name;
            }
        }
        return null;
    }
    /// <summary>
    /// Advances the basic combo: Attack1 goes to Attack2 and Attack2 goes to Attack3. Attack3 has
    /// no follow-up. Its name is the animation event that updateAttack1 and updateAttack2 look up.
    /// </summary>
    void onNextAttack()
    {
        // With an active AutoPlay component, or for a friend character, having a target is enough
        // to chain without holding the shot key.
        if (GetComponent<AutoPlay>() != null && GetComponent<AutoPlay>().isActive)
        {
            if (m_target != null)
            {
                nextattackflag = true;
            }
        }
        if (gamemanager.Instance.IsFriend(gameObject) && m_target != null)
        {
            nextattackflag = true;
        }

        if (nextattackflag)
        {
            if (m_action == Action.Attack1)
                beginAttack2();
            else if (m_action == Action.Attack2)
                beginAttack3();
        }
    }
	
	/// <summary>
	/// Starts the first hit of the combo unless one is already running (m_bEndAttack) or the
	/// cooldown m_AttackDelay is still above zero. The random value drawn here does not affect the
	/// clip, which is always attack01.
	/// </summary>
	public override void beginAttack1()
	{
		if(m_bEndAttack)return;
		if(m_AttackDelay>0)return;
		m_bEndAttack = true;
		
		nextattackflag = false;
		lookenemy();
		
		int num = Random.Range(1, 3);
        string animationName = "attack01";
        m_action = Action.Attack1;
        animControler.Play(animationName);
	}
	
    /// <summary>
    /// While shot is held, sets the combo flag once the clip is past half of the onNextAttack event
    /// time. Example: with the event at 0.6 s, holding shot after 0.3 s queues Attack2.
    /// </summary>
    void updateAttack1()
    {
        if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
        {
            AnimationEventData eventdata = animControler.animEvent.GetAnimationEventData("attack01", "onNextAttack");
            if (animControler.IsPlaying("attack01") && animation["attack01"].time > eventdata.time / 2.0f)
            {
                nextattackflag = true;
            }
        }

        // When the clip ends without chaining, the hero goes back to idle, the cooldown restarts
        // at m_AttackDelayBase and a new combo is allowed.
        if (!animControler.IsPlaying("attack01"))
        {
            m_action = Action.Idle;
            animControler.Play("idle01", 0.5f);
			
        	m_AttackDelay = m_AttackDelayBase;
			m_bEndAttack = false;
        }
    }


    /// <summary>
    /// Second combo hit, entered only from onNextAttack; the flag is cleared so a third hit needs a
    /// fresh request.
    /// </summary>
    void beginAttack2()
    {
        m_action = Action.Attack2;
        nextattackflag = false;
        animControler.Play("attack02");
        lookenemy();
    }

    /// <summary>
    /// Same queueing and ending rules as updateAttack1, applied to attack02.
    /// </summary>
    void updateAttack2()
    {
        if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
        {
            AnimationEventData eventdata = animControler.animEvent.GetAnimationEventData("attack02", "onNextAttack");
            if (animControler.IsPlaying("attack02") && animation["attack02"].time > eventdata.time / 2.0f)
            {
                nextattackflag = true;
            }
        }

        if (!animControler.IsPlaying("attack02"))
        {
            m_action = Action.Idle;
            animControler.Play("idle01", 0.5f);
			
        	m_AttackDelay = m_AttackDelayBase;
			m_bEndAttack = false;
        }
    }
    /// <summary>
    /// Final combo hit; onNextAttack never chains beyond it.
    /// </summary>
    void beginAttack3()
    {
        m_action = Action.Attack3;
        nextattackflag = false;
        animControler.Play("attack03");
        lookenemy();
    }

    /// <summary>
    /// Returns to idle when attack03 finishes.
    /// </summary>
    void updateAttack3()
    {
        if (!animControler.IsPlaying("attack03"))
        {
            m_action = Action.Idle;
            animControler.Play("idle01", 0.5f);
        }
    }

    /// <summary>
    /// Fires the projectile for the current action, using effectType as the index into
    /// EffectChild's effects and spawn points. It first re-picks the target if there is none or the
    /// current one has exactly 0 hp.
    /// </summary>
    void onAttack(int effectType)
    {
        if (m_target == null || m_target.GetComponent<Actor>().m_hp == 0)
        {
            checktarget();
        }
        lookenemy();

        if (m_action == Action.RapidShot)
        {
            RapidShot(effectType);
        }
        else if (m_action == Action.FlameArrow)
        {
            FlameArrow(effectType);
        }
        else if (m_action == Action.BoltStorm)
        {
            BoltStrom(effectType);
        }
        else if (m_action == Action.BombArrow)
        {
            BombArrow(effectType);
        }
        else if (m_action == Action.MultipleShot)
        {
            MultyArrow(effectType);
        }
        else
        {
            // Every other action, including Attack1 and the skills without their own branch, fires
            // one plain shot. Example: weapon damage 100 gives 100, 130 for Attack2 and 180 for
            // Attack3.
            float damage = m_fWeaponDamage;
            if (m_action == Action.Attack2) damage *= 1.3f;
            else if (m_action == Action.Attack3) damage *= 1.8f;
            OneDeamage(effectType, damage);
        }
    }

    /// <summary>
    /// Single projectile that also carries the skill's damage info.
    /// </summary>
    void RapidShot(int effectType)
    {
        float damage = GetSkillWeaponDamage();
        OneDeamage(effectType, damage, true);
    }
    /// <summary>
    /// Shows the bolt effect after a delay and then attaches a repeating area-damage component to a
    /// splash object.
    /// </summary>
    IEnumerator DelayBoltStorm(int effectType, float time)
    {
        EffectChild E_C = GetComponent<EffectChild>();
        // The effect is fetched now but kept hidden until the wait ends.
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(E_C.effects[effectType], E_C.effectposition[effectType].position, E_C.effectposition[effectType].rotation, true);
        obj.SetActive(false);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        // Everything after this wait reads m_SkillInfo, skillType and the damage at the moment the
        // wait ends, not when the skill started.
        yield return new WaitForSeconds(time);
        obj.SetActive(true);
        // splash 오브젝트 생성

        GameObject shotobj = BiSingleton<EffectMgr>.Instance.GetEffect("HunterSplashOBJ", true);
        // The splash uses the effect's X and Z but the hero's height.
        shotobj.transform.position = new Vector3(obj.transform.position.x, transform.position.y, obj.transform.position.z);
        shotobj.layer = LayerMask.NameToLayer("GoInDungeon");
        // 이펙트 세팅
        SkillDamageInfo damageinfo = new SkillDamageInfo();

        // Copies the damage fields from m_SkillInfo by hand; unlike FlameArrow, skillid is not
        // copied.
        damageinfo.Damage = GetSkillWeaponDamage();
        damageinfo.DamageType = m_SkillInfo.DamageType;
        damageinfo.eEffectType = m_SkillInfo.eEffectType;
        damageinfo.m_eTeam = m_eTeam;
        damageinfo.nEffectLifeTime = m_SkillInfo.nEffectLifeTime;
        damageinfo.nEffectValue = m_SkillInfo.nEffectValue;
        damageinfo.TargetType = m_SkillInfo.TargetType;
        damageinfo.goShotter = gameObject;
        var particles = obj.GetComponentsInChildren<ParticleSystem>();
        // 이팩트 붙이기
        Object.Destroy(shotobj.GetComponent<SplashEffect>());
        SplashEffectRepeat splashRepeat = shotobj.AddComponent<SplashEffectRepeat>();
        splashRepeat.cSkillDamageInfo = damageinfo;
        splashRepeat.repeattime = 0.5f;
        splashRepeat.startdelaytime = 0.8f;	// 떨어지는 동안에는 데미지 주지 말기
        splashRepeat.lifetime = 2.0f;
        // Type 3 adds a second, weaker and longer-lasting repeating damage component on the same
        // splash object.
        if (skillType == 3)
        {
            SplashEffectRepeat lingerSplash = shotobj.AddComponent<SplashEffectRepeat>();
            SkillDamageInfo damageinfo2 = new SkillDamageInfo();
            damageinfo2.Damage = damageinfo.Damage;
            damageinfo2.DamageType = damageinfo.DamageType;
            damageinfo2.eEffectType = damageinfo.eEffectType;
            damageinfo2.m_eTeam = damageinfo.m_eTeam;
            damageinfo2.nEffectLifeTime = damageinfo.nEffectLifeTime;
            damageinfo2.nEffectValue = damageinfo.nEffectValue;
            damageinfo2.TargetType = damageinfo.TargetType;
            damageinfo2.goShotter = damageinfo.goShotter;
            lingerSplash.cSkillDamageInfo = damageinfo2;
            // For skillType 3, lingerSplash holds its own SkillDamageInfo copy, so this 0.3 multiplier
            // lowers only lingerSplash's damage.
            lingerSplash.cSkillDamageInfo.Damage = lingerSplash.cSkillDamageInfo.Damage * 0.3f;
            lingerSplash.repeattime = 1f;
            lingerSplash.startdelaytime =0.8f;
            lingerSplash.lifetime = 3f;
            for (int i = 0; i < particles.Length; ++i)
            {
                if (particles[i].name == "Hawkeye_Skill02_Arrow_Bottom01" || particles[i].name == "Hawkeye_Skill02_Arrow_Bottom02" || particles[i].name == "Hawkeye_Skill02_Arrow_Bottom03")
                    particles[i].startLifetime += 1;
            }
            // For skillType 3 the bottom particles and the effect removal are extended to match
            // the 3 second life of lingerSplash.
            obj.GetComponent<RemoveEffect>().removetime += 3f;
        }
        else
        {
            // Among the other types, only type 2 widens the splash collider's radius, by 2 units;
            // the remaining types keep its original size.
            float addAttackRange = 0;
            switch (skillType)
            {
                case 2:
                    addAttackRange = 2;
                    break;
            }
            splashRepeat.GetComponent<SphereCollider>().radius += addAttackRange;
        }
    }
    /// <summary>
    /// Chooses the delay and effect slot for the bolt storm: 2 s by default, 4 s for type 1, and
    /// for type 2 effect slot 21 replaces the passed effectType while the 2 s delay stays.
    /// </summary>
    void BoltStrom(int effectType)
    {
        float delaytime = 2f;
        switch (skillType)
        {
            case 1:
                delaytime = 4f;
                break;
            case 2:
                effectType = 21; //bolt 채워넣기
                break;
        }

        StartCoroutine(DelayBoltStorm(effectType, delaytime));
    }
    /// <summary>
    /// Launches a bomb arrow from effect slot 20, whatever effectType was passed, moving along the
    /// hero's forward at speed 5 with a limit of 10. The skill type and damage inputs go to
    /// HunterBombArrow.
    /// </summary>
    void BombArrow(int effectType)
    {
        EffectChild E_C = GetComponent<EffectChild>();
        float damage = GetSkillWeaponDamage();
        
        SkillDamageInfo skillinfo = new SkillDamageInfo();
        skillinfo.Set(m_SkillInfo, gameObject, m_eTeam, damage, gameObject.transform.forward);
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(E_C.effects[20], E_C.effectposition[20].position, E_C.effectposition[20].rotation, true);
        obj.GetComponent<HunterBombArrow>().m_dir = transform.forward;
        obj.GetComponent<HunterBombArrow>().m_speed = 5;
        obj.GetComponent<HunterBombArrow>().skilltype = skillType;
        obj.GetComponent<HunterBombArrow>().m_Team = m_eTeam;
        obj.GetComponent<HunterBombArrow>().fWeaponDamage = m_fWeaponDamage;
        obj.GetComponent<HunterBombArrow>().fDamageRate = m_SkillInfo.DamageRate;
        obj.GetComponent<HunterBombArrow>().m_Team = m_eTeam;
        obj.GetComponent<HunterBombArrow>().cSkillDamageInfo = skillinfo;
        obj.GetComponent<HunterBombArrow>().m_limit = 10f;
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckMyBuff(m_SkillInfo);
    }

    /// <summary>
    /// Fires a fan of plain-skill projectiles whose count depends on skillType: 5 for types 0, 2
    /// and 4, 9 for type 1 and 3 for type 3. Any other value gives 0 and fires nothing.
    /// </summary>
    void MultyArrow(int effectType)
    {

        EffectChild E_C = GetComponent<EffectChild>();
        float damage = GetSkillWeaponDamage();

        // With the target cleared, OneDeamage orients every shot from the hero's own rotation.
        // checktarget restores m_target on the next frame.
        m_target = null;

        int arrowCount = 0;
        switch (skillType)
        {
            case 0:
                arrowCount = 5;
                break;
            case 1:
                arrowCount = 9;
                break;
            case 2:
                arrowCount = 5;
                break;
            case 3:
                arrowCount = 3;
                break;
            case 4:
                arrowCount = 5;
                break;
        }
        for (int j = 0; j < arrowCount; j++)
        {
            GameObject obj = OneDeamage(effectType, damage, true);
            // The parent returned by OneDeamage has no parent of its own, so this sets its world
            // rotation to the hero's before the fan offset is added.
            obj.transform.localRotation = transform.rotation;
            if (j == 0) continue;
            // Arrows alternate sides in 20° steps. Example: j=1 gives +20, j=2 gives -20, j=3
            // gives +40 and j=4 gives -40; with 9 arrows the fan reaches ±80°.
            float multi = Mathf.Ceil(j / 2f);
            float angle = multi * 20f;
            if (j % 2 == 0) angle *= -1;
            obj.transform.Rotate(0, angle, 0);

        }
    }
    /// <summary>
    /// Builds one projectile under a new empty parent placed at the effect's spawn point: a visual
    /// copy of the effect plus a pooled HunterShotOBJ that carries the damage. The parent is
    /// returned so callers can re-aim it.
    /// </summary>
    GameObject OneDeamage(int effectType, float m_dameage, bool skillOn = false)
    {
        EffectChild E_C = GetComponent<EffectChild>();
        GameObject shotobj = new GameObject();
        shotobj.transform.position = E_C.effectposition[effectType].position;
        // Aims at the target using the same yaw formula as checktarget, or falls back to the
        // hero's rotation when there is no target.
        if (m_target != null)
        {
            Quaternion tempQ = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            float X = m_target.transform.position.x - transform.position.x;
            float Z = m_target.transform.position.z - transform.position.z;
            tempQ.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(Z, X) * 180 / Mathf.PI + 90, 0.0f);
            shotobj.transform.rotation = tempQ;
        }
        else
        {
            shotobj.transform.localRotation = transform.rotation;
        }
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(E_C.effects[effectType], false);
        // The pooled effect is used only as a template. A fresh copy is instantiated and parented,
        // so the pooled instance is not moved.
        GameObject magicArrow = Instantiate(obj) as GameObject;
        magicArrow.layer = LayerMask.NameToLayer("GoInDungeon");
        magicArrow.transform.parent = shotobj.transform;
        magicArrow.transform.localPosition = Vector3.zero;
        magicArrow.transform.localRotation = obj.transform.localRotation;

        GameObject shotOBj = BiSingleton<EffectMgr>.Instance.GetEffect("HunterShotOBJ", true);
        shotOBj.layer = LayerMask.NameToLayer("GoInDungeon");
        shotOBj.transform.parent = shotobj.transform;
        shotOBj.transform.localPosition = Vector3.zero;
        shotOBj.transform.localRotation = Quaternion.identity;
        HunterShotOBJ cshot = shotOBj.GetComponent<HunterShotOBJ>();
        cshot.crashtype = "Enemy";
        cshot.m_damagetype = E_DAMAGE_TYPE.Physical;
        cshot.m_dameage = m_dameage;
        cshot.m_Shotter = gameObject;
        // The shot's direction is the hero's flattened forward, set on the HunterShotOBJ
        // separately from the parent's rotation.
        cshot.m_dir = new Vector3(transform.forward.x, 0f, transform.forward.z);
        float fec = 0.6f;
        cshot.m_speed = fec;

        // Only skill shots carry SkillDamageInfo; plain combo shots pass only the raw damage,
        // damage type and shotter.
        if (skillOn)
        {
            cshot.cSkillDamageInfo = new SkillDamageInfo();
            cshot.cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, m_dameage, gameObject.transform.forward);
        }
        return shotobj;
    }

    /// <summary>
    /// Builds a flame arrow from a parent object holding the fused effect and a separate
    /// HunterFlameArrow that moves it. The parent is aimed the same way as in OneDeamage.
    /// </summary>
    void FlameArrow(int effectType)
    {
        EffectChild E_C = GetComponent<EffectChild>();
        // 화살 앞 오브젝트
        GameObject shotobj = new GameObject();
        shotobj.transform.position = E_C.effectposition[effectType].position;
        if (m_target != null)
        {
            Quaternion tempQ = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
            float X = m_target.transform.position.x - transform.position.x;
            float Z = m_target.transform.position.z - transform.position.z;
            tempQ.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(Z, X) * 180 / Mathf.PI + 90, 0.0f);
            shotobj.transform.rotation = tempQ;
        }
        else
        {
            shotobj.transform.localRotation = transform.rotation;
        }
        // 융합된 이펙트
        GameObject magicArrow = BiSingleton<EffectMgr>.Instance.GetEffect(E_C.effects[effectType], true);
        magicArrow.transform.parent = shotobj.transform;
        magicArrow.transform.localPosition = Vector3.zero;
        magicArrow.transform.localRotation = new Quaternion(0, 0.7f, 0f, -0.7f);
        // 움직이는 오브젝트
        GameObject arror = BiSingleton<EffectMgr>.Instance.GetEffect("HunterFlameArrow", true);
        arror.layer = LayerMask.NameToLayer("GoInDungeon");
        arror.transform.localRotation = shotobj.transform.localRotation;
        arror.transform.position = shotobj.transform.position;
        HunterFlameArrow cshot = arror.GetComponent<HunterFlameArrow>();
        cshot.m_speed = 0.4f;
        // The moving component is given the parent as moveOBj, so the parent and the effect
        // attached to it are what travel.
        cshot.moveOBj = shotobj;
        cshot.lifeTime = 1.0f;
        // Type 4 keeps the arrow's objects for 5 s; every other type uses 3 s.
        if (skillType == 4)
        {
            cshot.removetime = 5;
        }
        else
        {
            cshot.removetime = 3;
        }

        // 이팩트 및 스킬 설정
        SkillDamageInfo damageinfo = new SkillDamageInfo();

        // Unlike the bolt storm copy, this damage info also records the skill id.
        damageinfo.Damage = GetSkillWeaponDamage();
        damageinfo.DamageType = m_SkillInfo.DamageType;
        damageinfo.eEffectType = m_SkillInfo.eEffectType;
        damageinfo.m_eTeam = m_eTeam;
        damageinfo.nEffectLifeTime = m_SkillInfo.nEffectLifeTime;
        damageinfo.nEffectValue = m_SkillInfo.nEffectValue;
        damageinfo.TargetType = m_SkillInfo.TargetType;
        damageinfo.goShotter = gameObject;
        damageinfo.skillid = m_SkillInfo.id;
        arror.GetComponent<HunterFlameArrow>().cSkillDamageInfo = damageinfo;
    }


    /// <summary>
    /// Plays the stun clip; updateStun returns the hero to Idle when it ends, without playing the
    /// idle clip.
    /// </summary>
    private void beginStun()
    {
        OnDameageEffect(transform.position);
        m_action = Action.Stun;
        animControler.Play("stun01");
    }
    private void updateStun()
    {
        if (!animControler.IsPlaying("stun01"))
        {
            m_action = Action.Idle;
        }
    }

    /// <summary>
    /// Hit reaction: plays a hit effect at the hero and the hit01 clip. Update's Dameage case waits
    /// for the clip to finish.
    /// </summary>
    public override void beginDameage()
    {
        OnDameageEffect(transform.position);
        m_action = Action.Dameage;
        animControler.Play("hit01");
    }
    /// <summary>
    /// Sets the action back to Idle once hit01 stops, without playing an idle clip.
    /// </summary>
    private void updateDameage()
    {
        if (!animControler.IsPlaying("hit01"))
        {
            m_action = Action.Idle;
        }
    }
    /// <summary>
    /// Starts the dodge's travel; onDodgeEnd below stops it.
    /// </summary>
    void onDodge()
    {
        m_bDodgeMove = true;
    }
    void onDodgeEnd()
    {
        m_bDodgeMove = false;
    }
    /// <summary>
    /// Plays a faster dodge clip and, when the pad has input, first turns the hero toward the stick
    /// direction relative to the camera. Example: stick (0,1) becomes the camera's forward,
    /// flattened to the ground plane. With no input the hero keeps its facing.
    /// </summary>
    void beginDodge()
    {
        animControler.Play("dodge01", 0.3f);
        animation["dodge01"].speed = 1.3f;

        Vector3 v = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);

        Quaternion q = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
        Transform camera = BiSingleton<CameraMgr>.Instance.gameCamera.transform;

        if (v != Vector3.zero)
        {
            Vector3 dir = camera.transform.TransformDirection(v.normalized);
            transform.LookAt(transform.position + new Vector3(dir.x, 0, dir.z));
        }

        m_action = Action.Dodge;
    }
    /// <summary>
    /// Moves the hero along its facing at m_speed units per second only between onDodge and
    /// onDodgeEnd, and returns to idle when dodge01 ends. Example: m_speed 5 at 60 fps moves about
    /// 0.083 units per frame.
    /// </summary>
    void updateDodge()
    {
        if (m_bDodgeMove)
        {
            Vector3 v = new Vector3(0f, 0f, m_speed);
            v = transform.localRotation * v;
            v *= Time.deltaTime;
            v = new Vector3(v.x, 0f, v.z);
            BiUtil.MoveTo(gameObject, v);
        }

        if (!animControler.IsPlaying("dodge01"))
        {
            m_action = Action.Idle;
            animControler.Play("idle01", 0.5f);
        }
    }
    /// <summary>
    /// Shared update for all eight skill actions. The skill ends when its clip stops, and only the
    /// local player's character (bMe) marks the skill as completed.
    /// </summary>
    void UpdateSkill()
    {
        if (!animControler.IsPlaying(skillanimation))
        {
            m_action = Action.Idle;
            animControler.Play("idle01", 0.5f);
            if (bMe) m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
        }
        else
        {
            // Only the multiple-shot clip skill06 has extra per-frame behaviour.
            if (skillanimation == "skill06")
            {
                Skill6Doing();
            }
        }
    }
    /// <summary>
    /// Moves the hero backward 3 units per second while skill06 is between 0.3 s and 1.0 s of clip
    /// time; at normal clip speed that is about 2.1 units in total.
    /// </summary>
    void Skill6Doing()
    {

        if (animation["skill06"].time > 0.3f && animation["skill06"].time < 1f)
        {

            Vector3 v = new Vector3(0f, 0f, -3f);
            v = transform.localRotation * v;
            v *= Time.deltaTime;
            v = new Vector3(v.x, 0f, v.z);
            BiUtil.MoveTo(gameObject, v);
        }
    }
    /// <summary>
    /// Passes straight through to the base implementation with no hunter-specific handling.
    /// </summary>
    public override void SetAction(Action action)
    {
        base.SetAction(action);
    }


    static Dictionary<string, int> rp;
}
