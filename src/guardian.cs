/*
 * Drives one Guardian hero each frame. Update runs a state machine over m_action, sending each
 * state to a begin/update pair: a three-hit melee combo, dodge, knockdown, hit reaction and eight
 * skill families. A skill starts in beginSkill from a key name, which picks an action state and an
 * animation. The on* spawners, which nothing in the class calls directly, then create effects from
 * EffectChild's parallel effects/effectposition arrays and fill each effect's SkillDamageInfo.
 * Targets live in m_target, which checktarget or findrangetarget rebuild and lookenemy and
 * sorttargets narrow; currenttarget carries the chosen enemy into OnAttackTarget, OnMoveToTarget
 * and the holy shield. Update also expires the holy sword and both light barriers by comparing
 * Time.time with the spawn times stored when they were created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Guardian : Hero
{
    float prevcasttime;
    float _prevrushtime = -1.0f;
    public Transform[] effectposition;
    /// <summary>
    /// Enemy candidates for the current swing or skill. checktarget or findrangetarget rebuild it,
    /// sorttargets trims it, and onAttack, onShiledAttack, onNextAttack and lookenemy read it. Init
    /// creates the list, so any method that touches it needs Init to have run first.
    /// </summary>
    public List<Target> m_target;
    /// <summary>
    /// Time.time when onLightBarrier spawned the static barrier; Update removes that barrier once
    /// more than _shiledLifetime seconds have passed since this stamp.
    /// </summary>
    float _prevshiledtime = 0;
    /// <summary>
    /// Time.time when a rotating barrier was spawned. Update gives the barrier a 5-second window
    /// from this stamp before fading it out.
    /// </summary>
    float _prevlightingtime = 0;
    /// <summary>
    /// Lifetime of the static barrier in seconds. Update sets it to 3 or 8 when a rotating barrier
    /// runs out of children, and it starts at 0.
    /// </summary>
    float _shiledLifetime = 0;

    /// <summary>
    /// At most one rotating barrier exists at a time. Both rotate spawners return early while this
    /// is non-null, and Update nulls it when the barrier is replaced or faded.
    /// </summary>
    public GameObject lightbarrierrotate;
    /// <summary>
    /// The static barrier instance. onLightBarrier refuses to spawn a second one until Update nulls
    /// this after expiry.
    /// </summary>
    public GameObject lightbarrier;

    /// <summary>
    /// Holds the five names of one skill family, the base name and variants 1 to 4, as written by
    /// skillset.
    /// </summary>
    private string[] m_skillset;


    /// <summary>
    /// Holy sword skill data that onTargetKill reads for its kill-triggered cooldown effects while
    /// the HolyWeaponDamageCaseBaseAttack buff is active.
    /// </summary>
    private skillinfo mHolySwardSkill = null;

    /// <summary>
    /// Reference to the most recent shield effect spawned by OnShiledEffect; each cast reassigns
    /// it.
    /// </summary>
    GameObject shiledeffect;
    /// <summary>
    /// Prefab that onShiledAttack instantiates at the first target's DameageBody.
    /// </summary>
    public GameObject holyshiledeffect;

    /// <summary>
    /// Set by OnMoveLightRush and cleared by OnStopLightRush; while true, updateLightRush pushes
    /// the hero forward every frame.
    /// </summary>
    bool lightrushmove = false;
    /// <summary>
    /// The single live light rush effect. createLightRush does nothing until removeLightRush has
    /// cleared this.
    /// </summary>
    GameObject lightrusheffect;
    public GameObject holysword;
    /// <summary>
    /// Live instance of the holysword prefab, parented to the hero's "bottom" child.
    /// RemoveHolyEffect destroys it and sets it back to null.
    /// </summary>
    public GameObject holyswordeffects;
    /// <summary>
    /// holyswordtime is the Time.time of the spawn and MaxholyswordLifeTime is the duration copied
    /// from the skill. Update compares the two every frame to expire the sword.
    /// </summary>
    public float holyswordtime;
    public float MaxholyswordLifeTime;
    /// <summary>
    /// Selects the last argument of OnDamage in the basic-attack hits, so normal swings are flagged
    /// differently while the holy sword is in use.
    /// </summary>
    bool m_bUsingHolySword = false;

    /// <summary>
    /// Seconds spent in Attack2. beginAttack2 resets it and updateAttack2 adds Time.deltaTime to it
    /// each frame.
    /// </summary>
    float temptime;
    Vector3 dodgemoving;
    /// <summary>
    /// Lets onAttack deal damage once per armed window. beginAttack1 and onNextAttack set it, and
    /// onAttack clears it before applying hits.
    /// </summary>
    bool checkonattack;
    float lightrushtime;
    /// <summary>
    /// Name of the clip beginSkill started. updateSkill watches it to detect the end of the skill,
    /// and Update checks it for "lightbarrier3" when choosing the barrier buff.
    /// </summary>
    string skillanimation;

    public Guardian() : base()
    {
    }    


    #region SKILL
    /// <summary>
    /// Writes the base name and the four numbered variants of one skill family into m_skillset,
    /// following the case groups in beginSkill. The array is created once and reused, so each call
    /// overwrites the previous family. An index outside 0-7 leaves the array as it was, which is
    /// all nulls on the first call.
    /// </summary>
    private void skillset(int index)
    {
        // Created on first use with exactly five slots, one per variant.
        if (m_skillset == null)
            m_skillset = new string[5];

        switch (index)
        {
            case 0:
                {
                    m_skillset[0] = "holylight";
                    m_skillset[1] = "holylight1";
                    m_skillset[2] = "holylight2";
                    m_skillset[3] = "holylight3";
                    m_skillset[4] = "holylight4";
                } break;
            case 1:
                {
                    m_skillset[0] = "holyshield";
                    m_skillset[1] = "holyshield1";
                    m_skillset[2] = "holyshield2";
                    m_skillset[3] = "holyshield3";
                    m_skillset[4] = "holyshield4";
                } break;
            case 2:
                {
                    m_skillset[0] = "heavenlyhammer";
                    m_skillset[1] = "heavenlyhammer1";
                    m_skillset[2] = "heavenlyhammer2";
                    m_skillset[3] = "heavenlyhammer3";
                    m_skillset[4] = "heavenlyhammer4";
                } break;
            case 3:
                {
                    m_skillset[0] = "lightrush";
                    m_skillset[1] = "lightrush1";
                    m_skillset[2] = "lightrush2";
                    m_skillset[3] = "lightrush3";
                    m_skillset[4] = "lightrush4";
                } break;
            case 4:
                {
                    // Spelled the same as the case labels in beginSkill; both must change together
                    // or the names stop matching.
                    m_skillset[0] = "scnctuary";
                    m_skillset[1] = "scnctuary1";
                    m_skillset[2] = "scnctuary2";
                    m_skillset[3] = "scnctuary3";
                    m_skillset[4] = "scnctuary4";
                } break;
            case 5:
                {
                    m_skillset[0] = "lightbarrier";
                    m_skillset[1] = "lightbarrier1";
                    m_skillset[2] = "lightbarrier2";
                    m_skillset[3] = "lightbarrier3";
                    m_skillset[4] = "lightbarrier4";
                } break;
            case 6:
                {
                    m_skillset[0] = "holysword";
                    m_skillset[1] = "holysword1";
                    m_skillset[2] = "holysword2";
                    m_skillset[3] = "holysword3";
                    m_skillset[4] = "holysword4";
                } break;
            case 7:
                {
                    m_skillset[0] = "holyguardian";
                    m_skillset[1] = "holyguardian1";
                    m_skillset[2] = "holyguardian2";
                    m_skillset[3] = "holyguardian3";
                    m_skillset[4] = "holyguardian4";
                } break;
        }
    }

    static private int CompareDistance(Target a, Target b)
    {
        if (a.m_distance > b.m_distance)
            return 0;  // sorting left to right with long to short.

        return 1;
    }

    /// <summary>
    /// Spawns the static barrier from EffectChild slot 5 and parents it to that slot's anchor so it
    /// follows the hero. It also stamps _prevshiledtime for the expiry check in Update. The method
    /// returns at once if a barrier already exists. Update calls it when a rotating barrier has
    /// lost all its children.
    /// </summary>
    private void onLightBarrier()
    {
        if (lightbarrier != null)
            return;
        
        // The effect spawns tilted 270 degrees about X and ignores the anchor's own rotation.
        Quaternion rotation = new Quaternion();
        rotation.eulerAngles = new Vector3(270, 0, 0);

        // The effects and effectposition arrays are parallel, so index 5 picks both the prefab
        // name and the anchor it spawns at.
        int type = 5;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;

        _prevshiledtime = Time.time;
        lightbarrier = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, rotation, true);
        lightbarrier.transform.parent = posarray[type];
        // Moves the effect onto the "GoInDungeon" layer, like the other effects spawned in this
        // class.
        lightbarrier.layer = LayerMask.NameToLayer("GoInDungeon");
    }

    /// <summary>
    /// Works like onLightBarrierRotate but uses EffectChild slot 13. Both variants share
    /// lightbarrierrotate, so whichever runs first blocks the other until Update clears the field.
    /// Each lightingshiled child is armed with damage from the current skill, and the arming is
    /// skipped when m_SkillInfo is null.
    /// </summary>
    private void onLightBarrierRotate4()
    {
        if (lightbarrierrotate != null)
            return;   
        
        Quaternion rotation = new Quaternion();
        rotation.eulerAngles = new Vector3(270, 0, 0);

        int type = 13;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;

        _prevlightingtime = Time.time;        
        lightbarrierrotate = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, rotation, true);
        lightbarrierrotate.layer = LayerMask.NameToLayer("GoInDungeon");
        lightbarrierrotate.transform.parent = posarray[type];

        // Every lightingshiled child gets its own new SkillDamageInfo, so the children never share
        // one damage object.
        lightingshiled[] lightshiledarray = lightbarrierrotate.GetComponentsInChildren<lightingshiled>();
        //이부분에 스킬데미지를 설정해준다. 
        if (m_SkillInfo != null)
        {
            // Computed once and used for every child, so all children of one barrier carry the
            // same base damage.
            float fBaseDamage = GetSkillWeaponDamage();

            for (int i = 0; i < lightshiledarray.Length; i++)
            {
                lightshiledarray[i].cSkillDamageInfo = new SkillDamageInfo();
                lightshiledarray[i].cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);
            }

            // Runs only after the children are armed, and is skipped together with them when there
            // is no skill info.
            CheckSkillToApplyMe(m_SkillInfo);
        }
    }

    /// <summary>
    /// Spawns the rotating barrier from EffectChild slot 6 and stamps _prevlightingtime. It then
    /// arms each lightingshiled child with the current skill's damage. Update watches the barrier:
    /// if every child disappears within 5 seconds, the barrier is replaced by the static one.
    /// </summary>
    private void onLightBarrierRotate()
    {
        if (lightbarrierrotate != null)
            return;

        Quaternion rotation = new Quaternion();
        rotation.eulerAngles = new Vector3(270, 0, 0);

        int type = 6;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;

        _prevlightingtime = Time.time;
        lightbarrierrotate = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, rotation, true);
        lightbarrierrotate.layer = LayerMask.NameToLayer("GoInDungeon");
        lightbarrierrotate.transform.parent = posarray[type];
        lightingshiled[] lightshiledarray = lightbarrierrotate.GetComponentsInChildren<lightingshiled>();
        //이부분에 스킬데미지를 설정해준다. 
        if (m_SkillInfo != null)
        {
            float fBaseDamage = GetSkillWeaponDamage();

            for (int i = 0; i < lightshiledarray.Length; i++)
            {
                lightshiledarray[i].cSkillDamageInfo = new SkillDamageInfo();
                lightshiledarray[i].cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);
            }

            CheckSkillToApplyMe(m_SkillInfo);
        }
    }

    /// <summary>
    /// On a kill, a KillInitLifeTime buff refreshes its own timer and the holy weapon buff's timer
    /// to their base lifetimes. While the holy weapon buff is active and holy sword data is held,
    /// the sword's effect slots are scanned for kill-triggered cooldown effects. The base class
    /// handling runs last, after these changes.
    /// </summary>
    public override void onTargetKill()
    {
        if (IsBuff(E_BUFF_TYPE.KillInitLifeTime) == true)
        {
            // Restores the buff's remaining time to its base value; for example, a 10-second buff
            // with 2 seconds left goes back to 10.
            GetBuff(E_BUFF_TYPE.KillInitLifeTime).fLifeTime = GetBuff(E_BUFF_TYPE.KillInitLifeTime).fBaseLifeTime;

            //스킬시전시 쿨타임으로 해당값을 주는것이 아니라 타수효과로 처리하기에 타격시에 쿨타임으로 처리한다다. 
            GetBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack).fLifeTime = GetBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack).fBaseLifeTime;
        }

        // Both conditions are needed, because mHolySwardSkill is null whenever the sword has been
        // removed.
        if (IsBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack) && mHolySwardSkill != null)
        {
            //어느스킬인지 알려줘야되므로 랩핑하여 처리한다. 
            for (int j = 0; j < skillinfo.MAX_SKILL_EFFECT; j++)
            {
                // mHolySwardSkill is set in onHolySword and cleared in RemoveHolyEffect. This loop
                // reads it only while the buff is active and the skill data is still set.
                if (mHolySwardSkill.eEffectType[j] == E_SKILL_EFFECT_TYPE.KillDecCoolTime)//특정스킬 쿨타임 감소
                {
                    // engname selects which skill's cooldown is shortened, here the holy sword's
                    // own, and nEffectValue[j] is the amount.
                    gamemanager.Instance.SkillDelayShortening(mHolySwardSkill.engname, mHolySwardSkill.nEffectValue[j]);
                }
                if (mHolySwardSkill.eEffectType[j] == E_SKILL_EFFECT_TYPE.KillDecAllSkillCoolTime)//모든스킬 쿨타임 감소
                {
                    gamemanager.Instance.AllSkillDelayClear(string.Empty, mHolySwardSkill.nEffectValue[j]);
                }
            }
        }

        // Runs after the buff refresh, so the base class sees the refreshed buff timers.
        base.onTargetKill();
    }


    #region TRAIL
    /// <summary>
    /// Calls ondisable on every MeleeWeaponTrail in m_Trails.
    /// </summary>
    public void DisableTrail()
    {
        foreach (MeleeWeaponTrail trail in m_Trails)
        {
            trail.ondisable();
        }
    }

    /// <summary>
    /// Counterpart of DisableTrail: calls onvisible on every trail in m_Trails.
    /// </summary>
    void EnableTrail()
    {
        foreach (MeleeWeaponTrail trail in m_Trails)
        {
            trail.onvisible();
        }
    }
    #endregion

    #region GUARDIANSKILL

    //이펙트 위치를 기준으로 원형 범위안에 있는 모든 타겟을 찾는다.
    private void findrangetarget(int type)
    {
        // Range is measured from EffectChild anchor `type`, not from the hero. The limit is the
        // SphereCollider radius of that slot's effect plus each actor's CharacterController
        // radius. Nothing is collected unless ZoneMng.m_IsLoadingObject is true, and in that case
        // m_target keeps its previous contents.
        if ( !BiSingleton<ZoneMng>.Instance.m_IsLoadingObject)
            return;

        List<Actor> listactor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        // A null actor list also returns before the clear below, leaving the old targets and
        // currenttarget in place.
        if (listactor == null)
            return;

        currenttarget = null;
        float totalradian = 0f;
        bool checkrotation = true;        
        m_target.Clear();

        Vector3 dist;
        Quaternion quat = new Quaternion(0, 0, 0, 0);
        m_attackcollider.transform.parent.rotation = quat;

        // The effect fetched here is used only to read its sphere radius.
        GameObject collidereffect = BiSingleton<EffectMgr>.Instance.GetEffect(gameObject.GetComponent<EffectChild>().effects[type], false);
        float colliderradius = collidereffect.GetComponent<SphereCollider>().radius;

        foreach (Actor actor in listactor)
        {
            if( !actor.gameObject.activeInHierarchy)
                continue;

            if (actor.m_hp <= 0)    // 죽었으면 continue
                continue;

            if( actor.m_eTeam == m_eTeam )
                continue;            

            #region SORTTARGET
            // Measured on the x,z plane only, so height is ignored: an offset of (3, 10, 4) gives
            // a distance of 5.
            dist = actor.transform.position - gameObject.GetComponent<EffectChild>().effectposition[type].position;
            float distance = Mathf.Sqrt(dist.x * dist.x + dist.z * dist.z);

            // Actors without a CharacterController are never collected here. checktarget, by
            // contrast, falls back to a CapsuleCollider.
            if (actor.GetComponent<CharacterController>() != null)
            {
                if (distance <= colliderradius + actor.GetComponent<CharacterController>().radius)
                {
                    // Each Target stores the horizontal distance computed above.
                    m_target.Add(new Target(actor.gameObject, distance));
                }
            }
            #endregion
            
        }
    }
       
    #region HOLYLIGHT
    /// <summary>
    /// Applies the skill's self effects first, then spawns the slot 0 effect at its anchor's pose
    /// and gives it the skill's lifetime and damage. m_SkillInfo is read without a null check;
    /// beginSkill only enters the HolyLight state when m_SkillInfo is set.
    /// </summary>
    private void OnHolylight()
    {
        CheckSkillToApplyMe(m_SkillInfo);

        int type = 0;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;
        GameObject holylight = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, posarray[type].rotation, true);        
        // The repeating splash runs for the skill's fLifeTime.
        holylight.GetComponent<SplashEffectRepeat>().lifetime = m_SkillInfo.fLifeTime;
        holylight.GetComponent<SplashEffectRepeat>().cSkillDamageInfo = new SkillDamageInfo();
        holylight.layer = LayerMask.NameToLayer("GoInDungeon");        

        float fBaseDamage = GetSkillWeaponDamage();
        holylight.GetComponent<SplashEffectRepeat>().cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);
    }

    /// <summary>
    /// Spawns the slot 1 shield effect, parented to its anchor so it moves with the hero, and then
    /// applies the skill's self effects.
    /// </summary>
    private void OnShiledEffect()
    {
        int type = 1;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;
        shiledeffect = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, posarray[type].rotation, true);
        shiledeffect.transform.parent = posarray[type];
        shiledeffect.layer = LayerMask.NameToLayer("GoInDungeon");

        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Hits only m_target[0]. For holy shield, beginSkill narrows the list to currenttarget, and
    /// Update skips checktarget in the HolyShiled state so the choice holds. Damage goes through
    /// the target's GetDamageCalc and is applied directly with OnSkillDameage. The effect's
    /// stundamage is then added to the target's stun meter. An empty list returns before anything
    /// is spawned.
    /// </summary>
    private void onShiledAttack()
    {
        if ( m_target.Count == 0)
            return;
        
        GameObject go = Instantiate(holyshiledeffect, m_target[0].m_object.GetComponent<Actor>().DameageBody.transform.position, Quaternion.identity) as GameObject;
        go.layer = LayerMask.NameToLayer("GoInDungeon");
        go.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();

        float fBaseDamage = GetSkillWeaponDamage();
        go.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);

        // Replaces the info's Damage with the target-side result. bCritical is passed by ref, so
        // the calculation can set the critical flag inside the info itself.
        go.GetComponent<SplashEffect>().cSkillDamageInfo.Damage = m_target[0].m_object.GetComponent<Actor>().GetDamageCalc((int)go.GetComponent<SplashEffect>().cSkillDamageInfo.Damage, ref go.GetComponent<SplashEffect>().cSkillDamageInfo.bCritical, go.GetComponent<SplashEffect>().cSkillDamageInfo.DamageType, go.GetComponent<SplashEffect>().cSkillDamageInfo.goShotter, go.GetComponent<SplashEffect>().cSkillDamageInfo.eEffectType, go.GetComponent<SplashEffect>().cSkillDamageInfo.nEffectLifeTime, go.GetComponent<SplashEffect>().cSkillDamageInfo.nEffectValue);
        m_target[0].m_object.GetComponent<Actor>().OnSkillDameage(go.GetComponent<SplashEffect>().cSkillDamageInfo, false, true);

        // Adds to the target's stun meter rather than setting it, so repeated shield hits build
        // up.
        m_target[0].m_object.GetComponent<Actor>().m_stunP += go.GetComponent<SplashEffect>().stundamage;

        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Slows the current clip to a quarter of its normal speed and stores the normal speed for
    /// RemoveShiledEffect. For example, a speed of 1.2 is stored and the clip drops to 0.3. Both
    /// methods do nothing when there is no target.
    /// </summary>
    public void StopShiledEffect()
    {
        if (m_target.Count == 0)
            return;

        // A clip already frozen at 0 does not overwrite the stored speed, so the later restore
        // does not freeze it.
        if (animation[currentanimationname].normalizedSpeed != 0)
            animationnormalizespeed = animation[currentanimationname].normalizedSpeed;

        animation[currentanimationname].normalizedSpeed = animationnormalizespeed * 0.25f;
    }
    /// <summary>
    /// Restores the speed that StopShiledEffect stored.
    /// </summary>
    private void RemoveShiledEffect()
    {
        if (m_target.Count == 0)
            return;

        animation[currentanimationname].normalizedSpeed = animationnormalizespeed;
    }
    #endregion

    #region LIGHT_RUSH

    /// <summary>
    /// OnMoveLightRush and OnStopLightRush only toggle lightrushmove; the movement itself happens
    /// in updateLightRush.
    /// </summary>
    public void OnMoveLightRush()
    {
        lightrushmove = true;
    }

    public void OnStopLightRush()
    {
        lightrushmove = false;
    }

    /// <summary>
    /// Spawns the slot 3 light rush effect, parented to its anchor, as a repeating splash with the
    /// current skill's damage and lifetime. It then applies the self effects. Only one instance
    /// exists until removeLightRush clears the field.
    /// </summary>
    private void createLightRush()
    {
        if (lightrusheffect != null)
            return;

        int type = 3;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;
        lightrusheffect = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, posarray[type].rotation, true);
        lightrusheffect.transform.parent = posarray[type];
        lightrusheffect.layer = LayerMask.NameToLayer("GoInDungeon");

        float fBaseDamage = GetSkillWeaponDamage();
   
        lightrusheffect.GetComponent<SplashEffectRepeat>().cSkillDamageInfo = new SkillDamageInfo();
        lightrusheffect.GetComponent<SplashEffectRepeat>().cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);

        // Set after the damage info, so the effect lasts the skill's fLifeTime.
        lightrusheffect.GetComponent<SplashEffectRepeat>().lifetime = m_SkillInfo.fLifeTime;

        CheckSkillToApplyMe(m_SkillInfo);
    }

     /// <summary>
     /// Spawns the sanctuary from EffectChild slot 4. The effect is not parented and is always
     /// destroyed after 3 seconds. With skill info, it gets damage, the self effects run, and
     /// same-team actors within 3 units of the hero receive the skill's recovery effect through
     /// CheckRecoverySkill.
     /// </summary>
     private void createSanctuary()
    {
        Quaternion rotation = new Quaternion();
        // Tilted 270 degrees about X and turned to the hero's yaw plus 180, so the effect faces
        // the opposite way to the hero.
        rotation.eulerAngles = new Vector3(270, transform.eulerAngles.y + 180, 0);       

        float currentyangle = transform.eulerAngles.y;
        int type = 4;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, rotation, true);
        go.layer = LayerMask.NameToLayer("GoInDungeon");

        if (m_SkillInfo != null)
        {                      
            float fBaseDamage = GetSkillWeaponDamage();
            SkillDamageInfo dicskillDamageInfo = new SkillDamageInfo();
            dicskillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);

            go.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
            go.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);

            CheckSkillToApplyMe(m_SkillInfo);

            //20150218 관련 요청으로 서로 팀애들만 준다.
            List<Actor> listactor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            // Walks every actor the zone reports, with no check for active objects or remaining
            // hp.
            for (int i = 0; i < listactor.Count; i++)
            {
                if (m_eTeam == listactor[i].m_eTeam)
                {
                    // Uses full 3D distance, unlike the flat distance in checktarget. An actor 2
                    // units away horizontally and 2.5 units higher is 3.2 away and gets nothing.
                    if (Vector3.Distance(listactor[i].transform.position, transform.position) < 3)
                        listactor[i].CheckRecoverySkill(m_SkillInfo.eEffectType, m_SkillInfo.nEffectLifeTime, m_SkillInfo.nEffectValue);
                }
            }
        }
        // The 3-second destroy applies whether or not skill info was present.
        Destroy(go, 3);      
    }

    /// <summary>
    /// Stops the root particle system and the particle systems on its direct children, then
    /// destroys the object 2 seconds later so live particles can fade. The field is cleared at
    /// once, so createLightRush can spawn a new effect during that fade.
    /// </summary>
    private void removeLightRush()
    {
        if (lightrusheffect == null)
            return;

        // particleSystem is Unity's legacy shortcut property for the object's ParticleSystem.
        lightrusheffect.particleSystem.Stop();
        // Enumerating a Transform visits only its direct children; deeper particle systems are not
        // stopped here.
        foreach (Transform item in lightrusheffect.transform)
        {
            if (item.gameObject.GetComponent<ParticleSystem>() == null)
                continue;

            item.gameObject.particleSystem.Stop();
        }
        Destroy(lightrusheffect, 2);
        lightrusheffect = null;
    }

    #endregion

    #region HEAVENLY_HAMMER
    /// <summary>
    /// Spawns the slot 2 effect by default at its anchor's pose. The SplashEffectRepeat always gets
    /// a new damage info object, but the info is only filled, and the tick interval only set, when
    /// skill info exists.
    /// </summary>
    private void OnHeavenly(int type = 2)
    {
        Transform[] posarray = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effectname = gameObject.GetComponent<EffectChild>().effects;
        GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect(effectname[type], posarray[type].position, posarray[type].rotation, true);
        go.layer = LayerMask.NameToLayer("GoInDungeon");

        go.GetComponent<SplashEffectRepeat>().cSkillDamageInfo = new SkillDamageInfo();
        // repeattime takes the skill's fDamageTick, so the splash hits once per tick.
        if (m_SkillInfo != null)
        {            
            float fBaseDamage = GetSkillWeaponDamage();            
            go.GetComponent<SplashEffectRepeat>().cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, fBaseDamage, gameObject.transform.forward);            
            //가동 효과에 대한 틱수를 반영하면 된다. 
            go.GetComponent<SplashEffectRepeat>().repeattime = m_SkillInfo.fDamageTick;

            CheckSkillToApplyMe(m_SkillInfo);
        }
    }
    #endregion

    #region HOLY SWORD
    /// <summary>
    /// Starts the holy sword. Any previous sword is removed instantly, a new one is spawned on the
    /// hero's "bottom" child, and its duration and skill data are recorded. Update later uses
    /// holyswordtime and MaxholyswordLifeTime to expire it, and onTargetKill reads the stored skill
    /// data.
    /// </summary>
    private void onHolySword()
    {
        m_bUsingHolySword = true;
        CheckSkillToApplyMe(m_SkillInfo);

        GameObject righthand = BiUtil.FindChild(transform, "righthandweapon").gameObject;
        GameObject top = BiUtil.FindChild(transform, "top").gameObject;
        GameObject bottom = BiUtil.FindChild(transform, "bottom").gameObject;

        // Clears any sword still alive before the new one is made. The call also nulls
        // mHolySwardSkill, which is why that field is assigned at the end of this method.
        RemoveHolyEffect(0);

        // Instantiated at the bottom child, parented to it so it moves with the hero, and turned
        // 180 degrees about local Y.
        holyswordeffects = Instantiate(holysword, bottom.transform.position, Quaternion.identity) as GameObject;
        holyswordeffects.transform.parent = bottom.transform;
        holyswordeffects.transform.position = bottom.transform.position;
        holyswordeffects.transform.localEulerAngles = new Vector3(0, 180, 0);
        // Spawn time for the expiry check in Update.
        holyswordtime = Time.time;
        holyswordeffects.layer = LayerMask.NameToLayer("GoInDungeon");

        MaxholyswordLifeTime = m_SkillInfo.fLifeTime;  //생성할때 지속시간을 정한다.

        mHolySwardSkill = m_SkillInfo;  //이후 데미지 발생시 쿨타임 감소를 주기위해서 담아둔다. 
    }
    #endregion

    #region HOLYGUARDIAN
    /// <summary>
    /// Clones the whole hero GameObject as a temporary ally. The clone loses its
    /// CharacterController and is registered with gamemanager as friend AI owned by this hero. Its
    /// skinned meshes switch to an alpha shader, and it receives the guardian's non-zero active
    /// skill codes. Control is then disabled, NoDamage is added, and a coroutine on this hero
    /// destroys the clone after the skill's fLifeTime.
    /// </summary>
    private void onHolyGuardian()
    {
        // The clone carries its own copy of this Guardian component, so it runs its own Update.
        GameObject go = Instantiate(gameObject) as GameObject;        
        Destroy(go.GetComponent<CharacterController>());
        go.GetComponent<Player>().m_egoflag = true;
        gamemanager.Instance.AddFriendAI(go, gameObject);                
        #region 알파처리
        foreach (Transform mytransform in go.transform)
        {
            if (mytransform.gameObject.GetComponent<SkinnedMeshRenderer>() != null)
            {
                // Reading SkinnedMeshRenderer.materials gives the renderer its own material
                // instances, so the shader swap affects the clone only. Only direct children of
                // the clone are visited.
                foreach (Material material in mytransform.gameObject.GetComponent<SkinnedMeshRenderer>().materials)
                {
                    material.shader = Shader.Find("Custom/AlphaShading");    
                }            
            }
        }
        #endregion

        string jobname = gamemanager.Instance.jobname[(int)player];
        // Iterates the guardian job's active skill codes; entries equal to 0 are skipped.
        for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Job_Type.IS_JOB_GUARDIAN].Count; i++)
        {
            if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Job_Type.IS_JOB_GUARDIAN][i] == 0)
                continue;

            skillinfo skillinfo = DataLoader.m_CharacterSkill.GetCharacterSkill(jobname).GetSkill(NetDataManager.Instance.myActiveSkillCode[gamemanager.Job_Type.IS_JOB_GUARDIAN][i]);
            gamemanager.Instance.InitFriendSkill(go, skillinfo.engname);
        }
        gamemanager.Instance.SortFriendSkill(go);
        go.GetComponent<Guardian>().m_enablecontrol = false;
        go.GetComponent<Guardian>().m_fWeaponDamage = go.GetComponent<Guardian>().m_fWeaponDamage;
        // The list is created and filled only when it is null, so a clone made while the list
        // already exists is not added to it.
        if (childs == null)
        {
            childs = new List<GameObject>();
            childs.Add(go); 
        }

        CheckSkillToApplyMe(m_SkillInfo);

        go.GetComponent<Guardian>().AddActorState(E_ACTOR_STATE.NoDamage);
        // The coroutine runs on this hero. If this hero is disabled or destroyed first, the
        // coroutine stops and the clone is not destroyed by it.
        StartCoroutine(DestoryHolyGuardian(go, m_SkillInfo.fLifeTime));
    }

    #endregion

    #endregion
    #endregion


    /// <summary>
    /// Base initialisation runs first. The holy sword reference and the buff list are then reset,
    /// and a fresh m_target is created, which every target-gathering method needs.
    /// </summary>
    public override void Init()
    {
        base.Init();
        holyswordeffects = null;
        m_LstBuff.Clear();
        m_target = new List<Target>();
    }
    void OnColliderEnter(Collider col)
    {
        if ( attackmovingflag == true)        
            attackmovingflag = true;
        
    }

    void OnColliderStay(Collider col)
    {
        if( attackmovingflag == true)
            attackmovingflag = true;
    }

    /// <summary>
    /// Removes targets whose flat direction from the hero lies more than the given angle from the
    /// hero's forward. Vector3.Angle returns degrees from 0 to 180, so 90 keeps the front half. A
    /// target straight to the side measures 90: it is kept by beginAttack1's 90 and dropped by
    /// onNextAttack's 45.
    /// </summary>
    void sorttargets(float radian)
    {
        List<Target> deletelist = new List<Target>();
        foreach (Target target in m_target)
        {
            // Both points are flattened to y = 0, so height differences do not change the angle.
            Vector3 targetdir = new Vector3(target.m_object.transform.position.x, 0, target.m_object.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z);
            //-180~180
            if (Mathf.Abs(Vector3.Angle(transform.forward, targetdir.normalized)) > radian)
                deletelist.Add(target);
        }

        // Removals are collected first and applied afterwards, because removing from m_target
        // inside its own foreach would throw.
        foreach (Target target in deletelist)
            m_target.Remove(target);
    }

    /// <summary>
    /// 첫타격 타겟 결정하기.
    /// </summary>
    void lookenemy()
    {
        // With a currenttarget, the hero just turns to face it. Otherwise the method averages the
        // x,z positions of all targets and picks the target nearest that centroid, storing it as
        // currenttarget and facing it. For example, targets at x 0, 2 and 10 (z 0) average to 4,
        // so the one at 2 is chosen. An empty list leaves currenttarget null.
        float dist_x, dist_z;
        if (currenttarget != null)
        {
            Quaternion quat = new Quaternion(0, 0, 0, 0);

            dist_x = currenttarget.m_object.transform.position.x - transform.position.x;
            dist_z = currenttarget.m_object.transform.position.z - transform.position.z;
            // Looking at a point at the hero's own height keeps the turn to yaw only.
            transform.LookAt(new Vector3(currenttarget.m_object.transform.position.x, transform.position.y, currenttarget.m_object.transform.position.z));
        }
        else if (m_target != null)
        {
            // Leaves currenttarget null, which makes OnAttackTarget and OnMoveToTarget do nothing.
            if (m_target.Count == 0)
                return;

            currenttarget = null;
            Quaternion quat = new Quaternion(0, 0, 0, 0);

            dist_x = m_target[0].m_object.transform.position.x;
            dist_z = m_target[0].m_object.transform.position.z;

            // Counts the targets as a float so the divisions below produce the average.
            float differenceaverage = 1;
            for (int i = 1; i < m_target.Count; i++)
            {
                dist_x += m_target[i].m_object.transform.position.x;
                dist_z += m_target[i].m_object.transform.position.z;

                differenceaverage++;
            }

            // dist_x and dist_z now hold the centroid, not a distance.
            dist_x /= differenceaverage;
            dist_z /= differenceaverage;

            int targetindex = 0;

            float dx = m_target[0].m_object.transform.position.x - dist_x;
            float dz = m_target[0].m_object.transform.position.z - dist_z;
            float mindist = Mathf.Sqrt(dx * dx + dz * dz);
            for (int i = 1; i < m_target.Count; i++)
            {
                dx = m_target[i].m_object.transform.position.x - dist_x;
                dz = m_target[i].m_object.transform.position.z - dist_z;
                float dist = Mathf.Sqrt(dx * dx + dz * dz);
                if (mindist > dist)
                {
                    targetindex = i;
                    mindist = dist;
                }
            }

            dist_x = m_target[targetindex].m_object.transform.position.x - transform.position.x;
            dist_z = m_target[targetindex].m_object.transform.position.z - transform.position.z;
            currenttarget = m_target[targetindex];      //타격한 객체를 별도 저장하여 공격시 호출, 에니메이션에 따른 타격 효과를 표현
            transform.LookAt(new Vector3(m_target[targetindex].m_object.transform.position.x, transform.position.y, m_target[targetindex].m_object.transform.position.z));
        }
    }

    //돌진 혹은 슬라이드 모션시 타격이 되면 발동되어 공격을 받은 대상으로 이동한다.
    void movingattack()
    {
        // Moves one step along the hero's local forward, flattened to y = 0, with length up to 1
        // and no Time.deltaTime scaling, unlike the slides in updateAttack2 and updateAttack3.
        Vector3 moveDir = new Vector3(0, 0, 1);
        moveDir = transform.localRotation * moveDir;
        moveDir = new Vector3(moveDir.x, 0, moveDir.z);


        BiUtil.MoveTo(gameObject, moveDir);
    }

#region 일반공격1
    /// <summary>
    /// Starts the first combo hit. The method refuses while a swing is unfinished or the attack
    /// delay is still running. m_bEndAttack stays true until updateAttack1 or updateAttack2 sees
    /// the clip end. The method arms checkonattack, gathers targets within 2 units, aims, then
    /// keeps only those within 90 degrees of the new facing.
    /// </summary>
    public override void beginAttack1()
    {
        // Holding shot calls this every Idle/Move frame, so these guards are what space the swings
        // apart.
        if (m_bEndAttack == true || m_AttackDelay > 0 )
            return;

        m_bEndAttack = true;

        if (nextattackflag)
        {
            int rand = 3;
        }
            
        nextattackflag = false;
        checkonattack = true;
        int choice = Random.Range(1, 3);
        
        currentanimationname = "attack01";
        m_action = Actor.Action.Attack1;        
        // lookenemy runs before sorttargets, so currenttarget is chosen from the full 2-unit list.
        checktarget(2f);
        lookenemy();
        sorttargets(90f);

        // Rewinds the clip so a repeated Play starts from the beginning.
        animation[currentanimationname].time = 0;
        animControler.Play(currentanimationname);
    }

    /// <summary>
    /// While the player holds shot past half of the onNextAttack event time, the combo is queued.
    /// For example, with the event at 0.6 seconds, a press after 0.3 seconds counts. When the clip
    /// stops, the hero returns to Idle and the attack delay restarts.
    /// </summary>
    void updateAttack1()
    {
        #region 다음 동작 공격 확인하기
        if ( m_enablecontrol)
        {            
            if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
            {                
                AnimationEventData animeventdata = animControler.animEvent.GetAnimationEventData("attack01", "onNextAttack");
                // The flag is consumed later by onNextAttack, which moves the combo into Attack2.
                if (animControler.IsPlaying("attack01") && animation["attack01"].time >  animeventdata.time / 2.0f )
                    nextattackflag = true;                    
                 
            }
        }
        #endregion

        // While the clip is frozen at speed 0, the end-of-clip check below is skipped.
        if (animation[currentanimationname].normalizedSpeed == 0)
            return;
        
        // Resetting m_bEndAttack and m_AttackDelay here is what lets beginAttack1 run again.
        if (animControler.IsPlaying("attack01") == false)
        {
            SetAction(Actor.Action.Idle);
            currentanimationname = "idle01";
            m_AttackDelay = m_AttackDelayBase;
            m_bEndAttack = false;
        }
    }
    #endregion
#region 일반공격2 1으로부터 돌입한다.
    /// <summary>
    /// Entered only from onNextAttack during Attack1. It resets temptime, crossfades into attack02
    /// over 0.3 seconds and re-aims.
    /// </summary>
    void beginAttack2()
    {       
        m_action = Actor.Action.Attack2;
        temptime = 0;
        
       
        nextattackflag = false;
        animControler.Play("attack02", 0.3f);
        lookenemy();
    }
    /// <summary>
    /// 에니메이션 키값에 대지게 지정되어있다. OnAttack, OnMoveToTarget, OnAttackTarget
    /// </summary>
    public void OnAttackTarget()
    {        
        // Hits only currenttarget and then clears it, so a second event in the same swing does
        // nothing. The hero's own animation pauses for 0.15 seconds. Buffed weapon damage goes
        // through the target's GetDamageCalc, and the holy buff extras follow through OnAddDamage.
        if (currenttarget == null)
            return;

        animControler.Pause(0.15f);
        
        // Adds the buff rate as a percent: weapon damage 100 with a rate of 20 gives 120.
        float dmg = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        bool critical = false;

        if (currenttarget.m_object.GetComponent<Actor>() != null)
        {
            currenttarget.m_object.GetComponent<Actor>().animationstoplimit = animationstoplimit;
            float origindmg = dmg;
            // The same critical flag is passed by ref to every later calculation in this method.
            dmg = currenttarget.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref critical, E_DAMAGE_TYPE.Physical, gameObject, null, null, null);

            if ( m_bUsingHolySword == true )
                currenttarget.m_object.GetComponent<Actor>().OnDamage(dmg, critical, 0f, 0f, Vector3.zero, gameObject, true );
            else
                currenttarget.m_object.GetComponent<Actor>().OnDamage(dmg, critical, 0f, 0f, Vector3.zero, gameObject, false );
            
            //기본어택시에 BUFF
            if (IsBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack))
            {
               //추가로 스킬에 대한 추가 데미지 처리를 한다. 
                dmg = dmg * GetBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack).fSkillVal * 0.01f; //몬스터 공격력에 스킬 발동값 곱하여 홀리 지속타격 데미지를 준다. 
                // The holy extra is a percentage of the already calculated hit: 120 with fSkillVal
                // 30 gives 36 before its own calculation.
                dmg = currenttarget.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref critical, E_DAMAGE_TYPE.Holy, gameObject, null, null, null);
                currenttarget.m_object.GetComponent<Actor>().OnAddDamage(dmg, gameObject);
            }

            //기본어택시 BUFF SKILL 
            if (IsBuff(E_BUFF_TYPE.AddDamagePerEnemyHpCaseBaseAttack))
            {
                //추가로 스킬에 대한 추가 데미지 처리를 한다. 
                dmg = (currenttarget.m_object.GetComponent<Actor>().m_hp ) * GetBuff(E_BUFF_TYPE.AddDamagePerEnemyHpCaseBaseAttack).fSkillVal * 0.01f; //몬스터 hp를 가져와서 해당값것을 나눠준다.
                // Based on the target's hp after the main hit: 2000 hp with fSkillVal 5 gives 100
                // before calculation. This path has no 5 percent roll, unlike the one in onAttack.
                dmg = currenttarget.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref critical, E_DAMAGE_TYPE.Holy, gameObject, null, null, null);
                currenttarget.m_object.GetComponent<Actor>().OnAddDamage(dmg, gameObject);
            }

            dmg = origindmg;
        }
        // Cleared for every call that got past the null check, including when the target has no
        // Actor.
        currenttarget = null;
    }

    /// <summary>
    /// 타격 순간 타격할 대상으로 이동한다.
    /// </summary>
    public void OnMoveToTarget()
    {
        // Snaps the hero to 1.5 units from currenttarget on the side the hero came from. With the
        // hero at (0,0,0) and the target at (4,0,3), the direction is (-0.8,0,-0.6) and the hero
        // lands at (2.8,0,2.1). The direction is normalised before y is dropped, so a height gap
        // shortens the offset.
        if (currenttarget == null)
            return;

        Vector3 dir = transform.position - currenttarget.m_object.transform.position;
        dir.Normalize();
        // Sets the position directly, so the hero's CharacterController does not resolve
        // collisions for the jump.
        transform.position = currenttarget.m_object.transform.position + new Vector3( dir.x, 0, dir.z) * 1.5f;
    }

    /// <summary>
    /// The enemy chosen for the current swing. lookenemy sets it; checktarget, findrangetarget and
    /// OnAttackTarget clear it; holy shield narrows m_target to it.
    /// </summary>
    Target currenttarget=null;
    /// <summary>
    /// Slides the hero forward at m_AttackMoveDist per second while onmovingflag has switched
    /// sliding on. It queues the third hit on a shot press past half of the event time, and returns
    /// to Idle when attack02 ends. This check, unlike updateAttack1's, has no m_enablecontrol gate
    /// and tolerates a missing event.
    /// </summary>
    void updateAttack2()
    {
        temptime += Time.deltaTime;

        // attackmovingflag is driven by onmovingflag from animation events, so the slide follows
        // the clip's timing.
        if (attackmovingflag == true)
        {
            Vector3 moveDir = new Vector3(0, 0, m_AttackMoveDist);
            moveDir = transform.localRotation * moveDir * Time.deltaTime;
            moveDir = new Vector3(moveDir.x, 0, moveDir.z);

            BiUtil.MoveTo(gameObject, moveDir);
        }     

        #region 다음동작 공격 확인하기
        // Same half-of-event-time rule as updateAttack1: with the event at 0.8 seconds, pressing
        // after 0.4 seconds queues the next hit.
        if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
        {
            AnimationEventData animeventdata = animControler.animEvent.GetAnimationEventData("attack02", "onNextAttack");
            
            if (animeventdata != null && animControler.IsPlaying("attack02") && animation["attack02"].time > animeventdata.time / 2.0f)
                nextattackflag = true;
        }
        #endregion

        // Assigns m_action directly and does not go through SetAction.
        if (animControler.IsPlaying("attack02") == false)
        {
            m_action = Actor.Action.Idle;            
            animControler.Play("idle01", 0.5f);
            m_AttackDelay = m_AttackDelayBase;
            m_bEndAttack = false;
        }
    }
#endregion
#region 일반공격3 2으로부터 돌입한다.
    /// <summary>
    /// Third and final combo hit, entered from Attack2 through onNextAttack.
    /// </summary>
    void beginAttack3()
    {     
        m_action = Actor.Action.Attack3;
        
        nextattackflag = false;
        animControler.Play("attack03", 0.3f);
        // Sliding stays off until an animation event turns it on again.
        attackmovingflag = false;
    }

    /// <summary>
    /// Applies the same per-second slide as Attack2, then goes idle when attack03 ends. No further
    /// hit can be chained from here.
    /// </summary>
    void updateAttack3()
    {
        if (attackmovingflag == true)
        {
            Vector3 moveDir = new Vector3(0, 0, m_AttackMoveDist);
            moveDir = transform.localRotation * moveDir * Time.deltaTime;
            moveDir = new Vector3(moveDir.x, 0, moveDir.z);
            BiUtil.MoveTo(gameObject, moveDir);
        }

        //해당 공격 완료되면
        if (animControler.IsPlaying("attack03") == false)
        {
            m_action = Actor.Action.Idle;            
            animControler.Play("idle01", 0.5f);
        }
    }
#endregion
#region 회피
    /// <summary>
    /// Only a controllable hero dodges. When the pad is tilted, the pad axis is read as a
    /// camera-relative direction and the hero turns toward it on the flat plane; with no input it
    /// dodges along its current facing.
    /// </summary>
    void beginDodge()
    {

        if (!m_enablecontrol)
            return;
        
        animControler.Play("dodge01", 0.3f);
        
        Transform camtransform = BiSingleton<CameraMgr>.Instance.gameCamera.transform;
        // Pad x and y map to camera right and forward before TransformDirection turns them into
        // world space.
        Vector3 camForward = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);        

        Quaternion quat = new Quaternion(0, 0, 0, 0);
        if (camForward != Vector3.zero)
        {            
            Vector3 dodgedir = camtransform.transform.TransformDirection(camForward.normalized);
            // Only yaw changes, because the look point is flattened.
            transform.LookAt(transform.position + new Vector3(dodgedir.x, 0, dodgedir.z));
        }
        m_action = Actor.Action.Dodge;
    }

    /// <summary>
    /// While sliding is on, moves the hero at twice m_speed per second in its facing direction. A
    /// dodge press during the roll sets nextattackflag. When the clip ends, the hero returns to
    /// Idle. Without control, nothing happens.
    /// </summary>
    void updateDodge()
    {
        if (!m_enablecontrol)
            return;
        if ( attackmovingflag == true)
        {
            Vector3 moveDir = new Vector3(0, 0, m_speed * 2.0f);
            moveDir = transform.localRotation * moveDir * Time.deltaTime;
            moveDir = new Vector3(moveDir.x, 0, moveDir.z);
            BiUtil.MoveTo(gameObject, moveDir);
        }

        //다음 동작 예약 확인하기
        if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press)
        {
            // Only a fresh Press counts here; holding the key does not.
            nextattackflag = true;
        }

        // The end of the dodge crossfades to idle over 0.5 seconds.
        if (animControler.IsPlaying("dodge01") == false)
        {
            m_action = Actor.Action.Idle;
            animControler.Play("idle01", 0.5f);
        }
    }

#endregion
#region 타격체크 - endpoint  shield 제외

    /// <summary>
    /// 실질적으로 타격되어지는 부분.
    /// </summary>
    private void onAttack()
    {
        // Applies the melee hit to every target in m_target, once per checkonattack window. The
        // push data for this clip may pause the hero and, on a roll, push every target. Each
        // target takes physical damage, plus the holy buff extras when those buffs are active.
        if (!checkonattack)
            return;

        if (m_target.Count == 0)
            return;

        if (m_target == null)
            return;

        checkonattack = false;
                               

        if (currentanimationname == "attack01")
            animation[currentanimationname].time = 0.46f;

        // Same buffed base as OnAttackTarget: 100 with a rate of 20 gives 120.
        float dmg = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        bool critical = false;

        float origindmg = 1;
        // Looked up per player and clip; with no data there is no pause and no push.
        CharacterPushType pushdata = gamemanager.Instance.getpushdata(player, currentanimationname);
        animationstoplimit = 0;
        if (pushdata != null)
        {
            animControler.Pause(pushdata.StiffTime);
            // BlowChance works as a probability: a value of 0.3 pushes on about 3 swings in 10.
            // critical only drives the push here, while the per-target critical result goes into
            // temp. origindmg holds the push distance.
            if (Random.Range(0f, 1f) <= pushdata.BlowChance)
            {
                critical = true;
                origindmg = pushdata.Distance;
            }
        }

        foreach (Target item in m_target)
        {
            //안전장치
            if (item.m_object == null)
            {
                continue;
            }

            if( item.m_object.GetComponent<Actor>() == null )
            {
                continue;
            }
            
            bool temp = false;
            if ( item.m_object.GetComponent<Actor>() != null )
            {
                item.m_object.GetComponent<Actor>().animationstoplimit = animationstoplimit;
                item.m_object.GetComponent<Actor>().animationstoptime = 0;
                if (critical)
                {
                    Enemy _en = item.m_object.GetComponent<Enemy>();
                    if (_en != null)
                    {
                        // Plans a NavMesh path from the enemy to a point origindmg units behind it
                        // (opposite its facing), using area mask 255, and stores it in the enemy's
                        // _path.
                        NavMesh.CalculatePath(item.m_object.transform.position, item.m_object.transform.position - (item.m_object.transform.forward * origindmg), 255, _en._path);
                        // The enemy is moved to the path's last corner; an empty path leaves it
                        // where it was.
                        if (_en._path.corners.Length > 0)
                            item.m_object.transform.position = _en._path.corners[_en._path.corners.Length - 1];
                    }
                }
                // dmg is overwritten by the calculation below, so basedmg lets the next target
                // start again from the same base value.
                float basedmg = dmg;
                // temp starts false for each target and is passed by ref through every calculation
                // for that target.
                dmg = item.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref temp, E_DAMAGE_TYPE.Physical, gameObject, null, null, null);

                // Unlike OnAttackTarget, the holy extras below use OnDamage rather than
                // OnAddDamage.
                if (m_bUsingHolySword == true)
                    item.m_object.GetComponent<Actor>().OnDamage(dmg, temp, 0f, 0f, Vector3.zero, gameObject, true );
                else
                    item.m_object.GetComponent<Actor>().OnDamage(dmg, temp, 0f, 0f, Vector3.zero, gameObject, false );

                #region BUFF
                #region 기본어택시 BUFF
                // A percentage of the calculated physical hit: 120 with fSkillVal 30 gives 36
                // before its own calculation.
                if (IsBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack))
                {
                  //추가로 스킬에 대한 추가 데미지 처리를 한다. 
                    dmg = dmg * GetBuff(E_BUFF_TYPE.HolyWeaponDamageCaseBaseAttack).fSkillVal * 0.01f; //몬스터 공격력에 스킬 발동값 곱하여 홀리 지속타격 데미지를 준다. 
                    dmg = item.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref temp, E_DAMAGE_TYPE.Holy, gameObject, null, null, null);
                    item.m_object.GetComponent<Actor>().OnDamage(dmg, temp, 0f, 0f, Vector3.zero, gameObject, true);
                }
                #endregion
                #region 기본어택시 BUFF SKILL
                //5% 확률로 기본어택 성공에 따라 타격당할 때에만 발생한다.
                if (IsBuff(E_BUFF_TYPE.AddDamagePerEnemyHpCaseBaseAttack) && UnityEngine.Random.Range(0, 100) < 5)
                {
                    //추가로 스킬에 대한 추가 데미지 처리를 한다.                     
                    float maxhp = item.m_object.GetComponent<Actor>().m_hp;
                    //오프라인(허수아비)던전 전용
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
                    {
                        //허수아비 정보를 검색한다. 몬스터인덱스에 9999 로 지정
                        MobSkillData dicMobSkillData = DataLoader.m_MonsterSkillDataList.GetData(9999);
                        // A missing record returns from onAttack entirely, so targets later in
                        // m_target get no hit from this swing.
                        if (dicMobSkillData == null)
                            return;

                        //스킬 데이터를 하나씩 뒤져가며 효과를 적용한다.
                        for (int j = 0; j < skillinfo.MAX_SKILL_EFFECT; j++)
                        {
                            // Slots with effect type 0 and no positive lifetime are treated as
                            // empty and skipped.
                            if (dicMobSkillData.effecttype[j] == 0 && dicMobSkillData.effectlifetime[j] <= 0)
                                continue;

                            if (dicMobSkillData.effecttype[j] == 12)//방어구 관통 스킬데이터
                            {
                                // effectvalue is a percentage divisor, e.g. hp 1000 with a
                                // value of 50 gives 2000.
                                maxhp = item.m_object.GetComponent<Actor>().m_hp / (dicMobSkillData.effectvalue[j] * 0.01f); //추가 
                            }
                        }
                    }

                    // A percentage of the chosen hp value: 2000 with fSkillVal 5 gives 100 before
                    // calculation.
                    dmg = (maxhp) * GetBuff(E_BUFF_TYPE.AddDamagePerEnemyHpCaseBaseAttack).fSkillVal * 0.01f; //몬스터 hp를 가져와서 해당값것을 나눠준다.
                    dmg = item.m_object.GetComponent<Actor>().GetDamageCalc(dmg, ref temp, E_DAMAGE_TYPE.Holy, gameObject, null, null, null);
                    item.m_object.GetComponent<Actor>().OnDamage(dmg, temp, 0f, 0f, Vector3.zero, gameObject, true);

                    //대상이 죽었을 경우 홀리가디안 효과 보상 쿨타임 감소
                    if (item.m_object.GetComponent<Actor>().m_hp <= 0)
                    {
                        // Checked after all hits on this target, so a kill by the physical hit
                        // also triggers the cooldown cut when this branch ran.
                        gamemanager.Instance.SkillDelayShortening("holysword4", 15);
                    }
                }
                #endregion
                #endregion

                // Restores the base for the next target, as noted where basedmg is saved.
                dmg = basedmg;
            }
        }         
    }
#endregion

    /// <summary>
    /// 연타시 필요한것. 다음 공격 준비하기.
    /// </summary>
    private void onNextAttack()
    {
        // Re-arms onAttack for the next hit. Auto-play and friend-controlled heroes queue the next
        // hit whenever targets exist; a player queues it with shot in updateAttack1 and
        // updateAttack2. A queued hit moves Attack1 to Attack2 and Attack2 to Attack3,
        // re-gathering targets within 2 units and keeping those within 45 degrees.
        checkonattack = true;
        //Auto Play 로 활성화된 경우 자동으로 다음공격이 이루어져야하므로 
        if (GetComponent<AutoPlay>() != null && GetComponent<AutoPlay>().isActive && m_target.Count > 0)
            nextattackflag = true;

        if (gamemanager.Instance.IsFriend(gameObject) && m_target.Count > 0)
            nextattackflag = true;

        // In any other state, such as Attack3, the flag stays set and nothing starts.
        if (nextattackflag)
        {
            if (m_action == Action.Attack1)
            {
                checktarget(2f);
                lookenemy();                
                sorttargets(45);
                beginAttack2();   // 여기서 Action.Attack2 로 바뀜.
            }
            else if (m_action == Action.Attack2)
            {
                checktarget(2f);
                lookenemy();                
                sorttargets(45);
                beginAttack3();
            }
        }
    }
    //에니메이션 시간정리용
    void onmovingflag(string param)
    {
        // Parses an animation-event string such as "1,3.5". A first field of 1 turns sliding on
        // and any other integer turns it off. An optional second field sets m_AttackMoveDist, so
        // "1,3.5" slides at 3.5 units per second. An empty string, or one made only of commas,
        // turns sliding off.
        string[] separator = { "," };        
        string[] paramarray = param.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

        if (paramarray.Length == 0)
        {
            attackmovingflag = false;
            return;
        }

        // int.Parse throws when the first field is not an integer.
        if (int.Parse(paramarray[0]) == 1)
            attackmovingflag = true;
        else
            attackmovingflag = false;

        // The distance changes only when exactly two fields are present; "0" or "1" alone keep the
        // previous distance.
        if (paramarray.Length == 2)
            m_AttackMoveDist = System.Convert.ToSingle(paramarray[1]);

    }
#region 방금생각난 기술들.

    /// <summary>
    /// Plays the skill02 clip and does nothing else.
    /// </summary>
    void beginShiledOfJustice()
    {
        animControler.Play("skill02");
    }
    /// <summary>
    /// Backward speed of the knockdown in units per second: beginKnockDown sets it to 16, and each
    /// OnDemoving call halves it, so 16 becomes 8 and then 4.
    /// </summary>
    float knockmoving;
    /// <summary>
    /// Starts the knockdown. It sets the backward speed, turns sliding on, faces the enemy and
    /// plays knockback01.
    /// </summary>
    void beginKnockDown()
    {                
        knockmoving = 16f;        
        attackmovingflag = true;        
        lookenemy();
        animControler.Play("knockback01");
    }
    /// <summary>
    /// Halves the knockdown speed on each call.
    /// </summary>
    public void OnDemoving()
    {
        knockmoving *= 0.5f;
    }

    /// <summary>
    /// While sliding is on, moves the hero backward at knockmoving per second, away from the enemy
    /// lookenemy faced. It returns to Idle when the clip ends.
    /// </summary>
    void updateKnockDown()
    {        
        if (attackmovingflag == true)
        {
            // The negative z turns local forward into a backward slide.
            Vector3 moveDir = new Vector3(0, 0, -knockmoving);
            moveDir = transform.localRotation * moveDir * Time.deltaTime;
            moveDir = new Vector3(moveDir.x, 0, moveDir.z);
            BiUtil.MoveTo(gameObject, moveDir);
        }

        //해당 공격 완료되면
        if (animControler.IsPlaying("knockback01") == false)
        {
            m_action = Actor.Action.Idle;
            return;
        }
    }

    /// <summary>
    /// Plays only the hit01 clip; updateDameage reports when it has finished.
    /// </summary>
    public override void beginDameage()
    {       
        animControler.Play("hit01");
    }

    /// <summary>
    /// Does not change m_action itself. Each Update that finds hit01 stopped sends
    /// DAMEAGE_COMPLETED to the PlayMakerFSM on this object.
    /// </summary>
    void updateDameage()
    {
        if (animControler.IsPlaying("hit01") == false)
        {
            // Sent again every frame until something else moves the hero out of the Dameage state.
            GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE_COMPLETED");
            return;
        }
    }


    /// <summary>
    /// Index that gamemanager.getskillindex returns for the last skill key started from Idle or
    /// Move.
    /// </summary>
    private int skillindex;
    /// <summary>
    /// Pushes the hero forward while lightrushmove is set, then lets updateSkill end the state when
    /// the clip stops. The LightRush case in Update returns right after this call.
    /// </summary>
    void updateLightRush()
    {
        // The third argument 8.0 is passed through to BiUtil.MoveTo together with the forward
        // direction.
        if (lightrushmove)
            BiUtil.MoveTo(gameObject, transform.forward, 8.0f );
                    
        updateSkill();
    }
    #endregion

#region 모든스킬에서 일어나는 이벤트.

    /// <summary>
    /// Maps a skill name to an action state and a clip; every family accepts its base name and
    /// variants 1 to 4. Holy sword and holy guardian variants all play their base clip, while the
    /// others play the exact name. The base call runs first, and the method stops if it leaves no
    /// skill info. A name that matches no case leaves the action Idle.
    /// </summary>
    public override void beginSkill(string skillname)
    {
        base.beginSkill(skillname);
        // Returning here leaves m_action and the playing clip unchanged.
        if (m_SkillInfo == null)
            return;

        Actor.Action action = Action.Idle;
        switch (skillname)
        {
            case "holylight":
            case "holylight1":
            case "holylight2":
            case "holylight3":
            case "holylight4":

                // Gathers targets around EffectChild anchor 0, not around the hero.
                findrangetarget(0);

                skillanimation = skillname;
                action = Actor.Action.HolyLight;
                break;
            case "holyshield":
            case "holyshield1":
            case "holyshield2":
            case "holyshield3":
            case "holyshield4":

                // Chooses a target before the list is narrowed; lookenemy only leaves
                // currenttarget null when m_target is empty.
                lookenemy();

                if (currenttarget != null)
                {
                    // Narrows the list to the one target, which onShiledAttack then hits.
                    m_target.Clear();
                    m_target.Add(currenttarget);
                }

                // currentanimationname is set as well because StopShiledEffect and
                // RemoveShiledEffect change that clip's speed.
                currentanimationname = skillanimation = skillname;
                action = Actor.Action.HolyShiled;
                break;
            case "heavenlyhammer":      // 분노의 망치
            case "heavenlyhammer1":
            case "heavenlyhammer2":
            case "heavenlyhammer3":
            case "heavenlyhammer4":

                skillanimation = skillname;
                action = Actor.Action.HeavenlyHammer;
                break;
            case "lightrush":           // 인핸스 - Enhance
            case "lightrush1":
            case "lightrush2":
            case "lightrush3":
            case "lightrush4":

                lightrushmove = false;
                skillanimation = skillname;
                m_action = Actor.Action.LightRush; // 2015-0520, 쿨타임 끝난 버튼 클릭 이펙트 업데이트 위해
                action = Actor.Action.LightRush;
                break;
            case "scnctuary":           // 성소 - Sanctuary
            case "scnctuary1":
            case "scnctuary2":
            case "scnctuary3":
            case "scnctuary4":

                // Uses the same slot 0 range as holy light; Update rebuilds m_target from the hero
                // every frame while Scnctuary is active.
                findrangetarget(0);

                skillanimation = skillname;
                action = Actor.Action.Scnctuary;
                break;
            case "lightbarrier":        // 광무식 - LightingBarrier
            case "lightbarrier1":
            case "lightbarrier2":
            case "lightbarrier3":
            case "lightbarrier4":

                skillanimation = skillname;
                action = Actor.Action.LightBarrier;
                break;
            case "holysword":           // HolySword
            case "holysword1":
            case "holysword2":
            case "holysword3":
            case "holysword4":

                // Every holy sword variant shares one clip, so updateSkill waits on "holysword".
                skillanimation = "holysword";
                action = Actor.Action.HolySword;
                break;
            case "holyguardian":        // HolyGuardian
            case "holyguardian1":
            case "holyguardian2":
            case "holyguardian3":
            case "holyguardian4":

                skillanimation = "holyguardian";
                action = Actor.Action.HolyGuardian;
                break;
        }

        m_action = action;
        // Resets the clip's playback speed to 1 before playing it.
        animation[skillanimation].speed = 1f;
        animControler.Play(skillanimation);
    }

    /// <summary>
    /// Ends any skill state once its clip stops: the hero returns to Idle with a 0.5-second
    /// crossfade to idle01.
    /// </summary>
    void updateSkill()
    {
        if ( animControler.IsPlaying(skillanimation) == false )
        {            
            m_action = Actor.Action.Idle;            
            animControler.Play("idle01", 0.5f);
            // Only the hero with bMe set reports skill completion as End.
            if( bMe )
                m_eSKILL_COMPELET = Player.E_SKILL_COMPELET.End;
        }
               
    }
    #endregion

    #region 유틸: 범위체크  캐릭터에서 중심으로

    /// <summary>
    /// Moves List 전부 취합.
    /// </summary>
    private void checktarget(float radius)
    {
        // Collects active, living enemies within radius plus each actor's collider radius of the
        // hero, measured on x,z. For example, with radius 2 and a controller radius of 0.5, an
        // actor 2.4 units away is included. Update calls this every frame except during holy
        // shield and holy light.
        if (!BiSingleton<ZoneMng>.Instance.m_IsLoadingObject)
            return;

        List<Actor> listactor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        if (listactor == null)
            return;

        // Cleared only after the loading and null-list checks pass, so an early return keeps the
        // previous targets.
        currenttarget = null;
        m_target.Clear();

        Vector3 dist;
        Quaternion quat = new Quaternion(0, 0, 0, 0);
        m_attackcollider.transform.parent.rotation = quat;
        foreach (Actor actor in listactor)
        {
            if (!actor.gameObject.activeInHierarchy)
                continue;

            if (actor.m_hp <= 0)    // 죽었으면 continue
                continue;

            if( actor.m_eTeam == m_eTeam )
                continue;               
             
            #region SORTTARGET
            // Measured from the hero's own position, unlike findrangetarget, which measures from
            // an effect anchor.
            dist = actor.transform.position - transform.position;
            float distance = Mathf.Sqrt(dist.x * dist.x + dist.z * dist.z);

            // A CharacterController takes priority; an actor out of range by its controller does
            // not get a second check against its capsule.
            if (actor.GetComponent<CharacterController>() != null)
            {
                if (distance <= radius + actor.GetComponent<CharacterController>().radius)
                {                    
                    m_target.Add(new Target(actor.gameObject, distance ));
                    continue;
                }
            }
            else if (actor.GetComponent<CapsuleCollider>() != null)
            {
                // Fallback for actors with no CharacterController, using the CapsuleCollider
                // radius.
                if (distance <= radius + actor.GetComponent<CapsuleCollider>().radius)
                    m_target.Add(new Target(actor.gameObject, distance));
            }
            #endregion
        }
    }
   
#endregion


    #region effect
    #region 기본 에니메이션은 간단하다 
    /// <summary>
    /// Any visibility change, showing or hiding, removes the holy sword at once.
    /// </summary>
    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        RemoveHolyEffect(0);
    }
    #endregion
    #endregion


    /// <summary>
    /// Ends the holy sword: its particles stop looping and stop emitting, and the object is
    /// destroyed after `time` seconds so the live particles can fade. The references, the stored
    /// skill data and m_bUsingHolySword are cleared at once.
    /// </summary>
    void RemoveHolyEffect(float time)
    {
        m_bUsingHolySword = false;
        if (holyswordeffects != null)
        {
            // Turning loop off before Stop lets the particles already emitted finish instead of
            // restarting.
            holyswordeffects.GetComponent<ParticleSystem>().loop = false;
            holyswordeffects.GetComponent<ParticleSystem>().Stop();
        }
        // Update passes 3 for a fade, while onHolySword and SetVisible pass 0 to remove the sword
        // immediately.
        Destroy(holyswordeffects, time);
        holyswordeffects = null;
        mHolySwardSkill = null;
    }
    /// <summary>
    /// Runs every frame in a fixed order: editor exit, holy sword expiry, the ActionStop gate,
    /// common update, the state dispatch, target gathering, gravity, and finally the light barrier
    /// lifecycle. The attack and light rush states return from the dispatch, so none of the later
    /// steps run for them.
    /// </summary>
    void Update()
    {
        if (m_IsEditor)
            return;

        // Checked before the ActionStop gate, so the sword expires even while actions are stopped.
        // A sword spawned at t = 10 with a lifetime of 12 starts its 3-second fade on the first
        // frame after t = 22.
        if (holyswordeffects != null && Time.time - holyswordtime > MaxholyswordLifeTime)
        {
            RemoveHolyEffect(3);
        }

        // Everything below stops, but the barrier timers are based on Time.time, so time spent
        // stopped still counts toward their expiry.
        if (ActionStop)
            return;

        // Runs only when actions are not stopped, and always before the state dispatch.
        UpdateCommon();

        switch (m_action)
        {
            #region IDLE  <=>   MOVE
            case Actor.Action.Idle:
            case Actor.Action.Move:                
                base.Update();

                #region 키감응
                if (m_enablecontrol )
                {
                    // Every key other than shot and dodge is treated as a skill name; the first
                    // one found pressed starts that skill and ends this frame's Update.
                    foreach (string key in gamemanager.Instance.keystatus.Keys)
                    {
                        if (key == "shot" || key == "dodge")
                            continue;

                         if (gamemanager.Instance.keystatus[key] == gamemanager.keyStatus.Press)
                         {
                             beginSkill(key);
                             // Read after beginSkill has already run for the same key.
                             skillindex = gamemanager.Instance.getskillindex(key);
                             return;
                         }
                    }

                    // Holding shot keeps calling beginAttack1, whose guards decide when the next
                    // swing may start.
                    if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press)                                    
                    {
                        beginAttack1();   
                        return;
                    }
                    else if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press)  
                        beginDodge();
                }
                #endregion
                break;
            #endregion
            #region DODGE
            case Actor.Action.Dodge:

                updateDodge();
                break;
            #endregion
            #region ATTACK1  <=>   ATTACK2  <=>   ATTACK3
            // The combo states return, skipping target gathering, gravity and barrier handling for
            // this frame.
            case Actor.Action.Attack1:

                updateAttack1();
                return;                

            case Actor.Action.Attack2:

                updateAttack2();
                return;                

            case Actor.Action.Attack3:

                updateAttack3();
                return;
            #endregion
            #region DAMEAGE
            case Actor.Action.Dameage:

                updateDameage();

                break;
            #endregion
            #region FEAR
            case Actor.Action.Fear:
                UpdateFear();
                break;
            #endregion
            #region BEFORE_LEVITAION
            case Actor.Action.Levitation:
                UpdateLevitation();
                break;
            #endregion
            #region KNOCKDOWN
            case Actor.Action.knockDown:

                updateKnockDown();
                break;
            #endregion
            #region KNOCKBACK
            case Actor.Action.knockBack:
                updateKnockBack();
                break;
            #endregion
            #region skillstate
            // Returns like the combo states, so the LightRush state also skips the rest of Update.
            case Actor.Action.LightRush:

                updateLightRush();
                return;                

            case Actor.Action.HolyLight:
            case Actor.Action.HolyShiled:
            case Actor.Action.HeavenlyHammer:
            case Actor.Action.Scnctuary:
            case Actor.Action.LightBarrier:
            case Actor.Action.HolySword:             
            case Actor.Action.HolyGuardian:
                
                updateSkill();
                break;
            #endregion
            case Actor.Action.AttackedPull:
                UpdateAttackedPull();
                break;
        }
        

        // Targets are gathered every frame within 2 units after the state update, so onAttack and
        // the animation events always see a list built around the hero's current position. Only
        // the Idle, Move, Dodge, Dameage, Fear, Levitation, knockDown, knockBack, skill and
        // AttackedPull states reach this line, because the Attack1-3 and LightRush states return
        // early. Holy light and holy shield keep the targets chosen when the skill began.
        if (m_action != Actor.Action.HolyShiled && m_action != Actor.Action.HolyLight)
            checktarget(2);

        //해당 state 중력 적용
        if (m_CharacterController != null && !m_CharacterController.isGrounded)
            m_CharacterController.Move(new Vector3(0, -0.1f, 0));

        #region 나중에 들어간 스킬이펙트 들을 어떤시기에 꺼주는거.

        // Lifecycle of the rotating barrier. Within 5 seconds of spawning, once it has no children
        // left, it is destroyed and replaced by the static barrier together with a DamagePercent
        // buff. After 5 seconds its particles stop and it is destroyed 2 seconds later. The static
        // barrier's expiry is checked only when no rotating barrier exists.
        if (lightbarrierrotate != null)
        {
            //elapsed time
            if ((Time.time - _prevlightingtime) <= 5)
            {
                // Counts direct children only; zero means every child object has already gone.
                int count = 0;
                foreach (Transform child in lightbarrierrotate.transform)
                    count++;
                
                //destroy all
                if (count == 0)
                {
                    Destroy(lightbarrierrotate);
                    lightbarrierrotate = null;
                    onLightBarrier();

                    // Reads skillanimation at the moment the children run out, so a different
                    // skill begun in between selects the 8-second branch.
                    if (skillanimation == "lightbarrier3")
                    {
                        // Matches the buff's lifetime, so the static barrier and its buff last the
                        // same length of time.
                        _shiledLifetime = 3;
                        BUFF_STATUS buff = new BUFF_STATUS();
                        buff.goAttacker = gameObject;
                        buff.fLifeTime = 3;
                        buff.fSkillVal = 100;
                        buff.fGapTime = 1;
                        buff.eType = E_BUFF_TYPE.DamagePercent;

                        SetBuffStatus(buff, null, E_BUFF_POS.None);
                    }
                    else
                    {
                        _shiledLifetime = 8;
                        //버프 넣기 30% 데미지 감소
                        BUFF_STATUS buff = new BUFF_STATUS();
                        buff.goAttacker = gameObject;
                        buff.fLifeTime = 8;
                        buff.fSkillVal = 30;
                        buff.fGapTime = 1;
                        buff.eType = E_BUFF_TYPE.DamagePercent;

                        SetBuffStatus(buff, null, E_BUFF_POS.None);
                    }

                }
            }
            //destroy trigger
            else
            {

                // Every particle system in the barrier's hierarchy is stopped, so it fades during
                // the 2-second destroy delay.
                ParticleSystem[] particlear = lightbarrierrotate.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particle in particlear)
                    particle.Stop();

                // Nulling the field right away lets a new rotating barrier spawn while the old one
                // is still fading.
                Destroy(lightbarrierrotate, 2);
                lightbarrierrotate = null;
            }
        } //lightbarrier 방어막이 풀리는 시점을 체크한다.
        else if (lightbarrier != null && (Time.time - _prevshiledtime) > _shiledLifetime)
        {
            // Expires the static barrier once its lifetime has passed: spawned at t = 20 with a
            // lifetime of 8, it starts fading on the first frame after t = 28.
            ParticleSystem[] particlear = lightbarrier.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particlear)
                particle.Stop();

            Destroy(lightbarrier, 2);
            lightbarrier = null;
        }
        #endregion
    }

    public override void SetAction(Actor.Action action)
    {
        Actor.Action prev = m_action;
        base.SetAction(action);
        Actor.Action after = m_action;

        switch (after)
        {
            case Action.Die:
                break;
        }
    }

    /// <summary>
    /// Destroys the holy guardian clone after fDelay seconds. WaitForSeconds counts scaled time, so
    /// slowing Time.timeScale stretches the clone's life.
    /// </summary>
    IEnumerator DestoryHolyGuardian(GameObject goDestroy, float fDelay)
    {
        // Runs on this hero, so the wait stops if this hero is disabled or destroyed first.
        yield return new WaitForSeconds(fDelay);

        Destroy( goDestroy );
    }
}
