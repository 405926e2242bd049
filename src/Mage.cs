/*
 * Drives a mage hero as a per-frame state machine: Update runs the shared per-frame work, destroys
 * any beam pieces once the action leaves the beam states, then dispatches on m_action to a
 * matching update routine. In Idle or Move, a pressed key starts a named skill through beginSkill,
 * the shot key starts the three-step basic attack chain and the dodge key starts a dodge. Skill
 * states return to idle when their clip stops, while the beam runs its own ready, firing and
 * return cycle that drains MP and damages the nearest unblocked enemy. The parameterless
 * on-prefixed handlers spawn effect objects from EffectChild slots and attach a SkillDamageInfo
 * built from m_SkillInfo and GetSkillWeaponDamage. m_target is refreshed by checktarget near the
 * end of most frames and used to face enemies before attacks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every behaviour of this hero is a value of m_action. Code that assigns m_action directly
/// (beginSkill, the attack and dodge starters) bypasses the SetAction override below, so that
/// override's beam cleanup only runs for actions set through SetAction.
/// </summary>
public class Mage : Hero {
	


    float prevcasttime = 0;
    string prevname = "";
    /// <summary>
    /// Nearest living enemy chosen by checktarget: first within 10 units, then dropped when beyond
    /// AtkRange from the attack collider. lookenemy turns toward it, and onNextAttack only
    /// auto-chains while it is set.
    /// </summary>
    public GameObject m_target = null;
    GameObject m_lastattack = null;
    /// <summary>
    /// Beam damage timer. updateLazer deals damage only on frames where this is exactly 0, then
    /// adds the frame time and resets it to 0 once it reaches fDamageTick; it is not reset when a
    /// new beam starts.
    /// </summary>
    private float lazerrefreshtime = 0;
    /// <summary>
    /// Five level names of one skill family, filled by skillset; the strings match the case labels
    /// in beginSkill.
    /// </summary>
    string[] m_skillset = null;
    /// <summary>
    /// Indicator object hidden by beginDodge and shown again when the dodge clip ends.
    /// </summary>
    public GameObject m_Arrow;
    /// <summary>
    /// Set true by onLazer; nothing in this class clears it.
    /// </summary>
    public bool lazer = false;
    /// <summary>
    /// Beam start piece, parented to shotposition[0] so it follows the muzzle. The three beam
    /// fields are created together in onLazer and destroyed together by releaselazerobject or
    /// ClearLazerObject.
    /// </summary>
    public GameObject lazerobj;
    /// <summary>
    /// Beam body; updateLazer stretches its LineRenderer from the muzzle to lazerendobj every
    /// frame.
    /// </summary>
    public GameObject lazermiddleobj;
    /// <summary>
    /// Beam tip, moved each frame to the hit point or to the 8-unit default end.
    /// </summary>
    public GameObject lazerendobj;
    public float _lazerprevtime = 0;
    /// <summary>
    /// Muzzle transforms. Only index 0 is read here: as the spawn point for fireballs, as the
    /// chain-lightning search origin and for the beam.
    /// </summary>
    public Transform[] shotposition;
    /// <summary>
    /// Meteor templates cached in Init and cloned with Instantiate by the meteor handlers. They
    /// must be set before any meteor handler runs, because Instantiate cannot clone a null
    /// original.
    /// </summary>
    GameObject Meteor02Res = null;
    GameObject Meteor01Res = null;
    /// <summary>
    /// Chain-lightning carrier, fetched only by the chainlighting branch of beginSkill. onLighting
    /// and onLighting1 dereference it, so that branch has to run first.
    /// </summary>
    GameObject LightingObj = null;
    /// <summary>
    /// Last tornado fired by onShotTonado. While it is non-null, an acanegust key press calls its
    /// shot() instead of starting a new cast.
    /// </summary>
    public tonado m_tonado = null;
    /// <summary>
    /// Template handed to each tornado from onShotTonado as m_shotobject.
    /// </summary>
    GameObject m_Mage_Tonado = null;
    /// <summary>
    /// Clip that updateSkill and the beam ready state poll. For the beam it holds the ready clip
    /// name rather than the key name.
    /// </summary>
    public string skillanimation;
    KeyCode lazerkeycode;
    /// <summary>
    /// Key name that started the beam; a Release status on this key ends the beam in updateLazer
    /// and in updateAcanebeam.
    /// </summary>
    string lazerkey;
    /// <summary>
    /// Slot index of the last pressed skill key, taken from gamemanager.getskillindex.
    /// </summary>
    int skillindex;
    float beamtime;
    /// <summary>
    /// Reset when the second attack starts and accumulated each frame in updateAttack2.
    /// </summary>
    float temptime;
    static Dictionary<string, int> rr = new Dictionary<string, int>();



    /// <summary>
    /// Writes the five level names of one skill family into m_skillset, creating the array on first
    /// use. Index 0 to 7 picks fire strike, meteor, ice field, blizzard, chain lightning, thunder
    /// strike, gust or beam; for example, index 1 yields "meteo" through "meteo4". Any other index
    /// leaves the existing entries untouched, which means all null if the array was just created.
    /// </summary>
    void skillset(int index)
    {
        if (m_skillset == null)
        {
            m_skillset = new string[5];
        }
        switch (index)
        {
            case 0://fireball
                m_skillset[0] = "firestrike";
                m_skillset[1] = "firestrike1";
                m_skillset[2] = "firestrike2";
                m_skillset[3] = "firestrike3";
                m_skillset[4] = "firestrike4";
                break;
            case 1://Meteo
                m_skillset[0] = "meteo";
                m_skillset[1] = "meteo1";
                m_skillset[2] = "meteo2";
                m_skillset[3] = "meteo3";
                m_skillset[4] = "meteo4";
                break;
            case 2:
                m_skillset[0] = "icefield";
                m_skillset[1] = "icefield1";
                m_skillset[2] = "icefield2";
                m_skillset[3] = "icefield3";
                m_skillset[4] = "icefield4";
                break;
            case 3:
                m_skillset[0] = "blizzard";
                m_skillset[1] = "blizzard1";
                m_skillset[2] = "blizzard2";
                m_skillset[3] = "blizzard3";
                m_skillset[4] = "blizzard4";
                break;
            case 4:
                m_skillset[0] = "chainlighting";
                m_skillset[1] = "chainlighting1";
                m_skillset[2] = "chainlighting2";
                m_skillset[3] = "chainlighting3";
                m_skillset[4] = "chainlighting4";
                break;
            case 5:
                m_skillset[0] = "thunderstrike";
                m_skillset[1] = "thunderstrike1";
                m_skillset[2] = "thunderstrike2";
                m_skillset[3] = "thunderstrike3";
                m_skillset[4] = "thunderstrike4";
                break;
            case 6:
                m_skillset[0] = "acanegust";
                m_skillset[1] = "acanegust1";
                m_skillset[2] = "acanegust2";
                m_skillset[3] = "acanegust3";
                m_skillset[4] = "acanegust4";
                break;
            case 7:
                m_skillset[0] = "acanebeam";
                m_skillset[1] = "acanebeam1";
                m_skillset[2] = "acanebeam2";
                m_skillset[3] = "acanebeam3";
                m_skillset[4] = "acanebeam4";
                break;
        }
    }


    /// <summary>
    /// Runs the base setup, tags the hero with the mage job, empties the buff list and caches three
    /// effect templates. The meteor handlers and onShotTonado read these cached fields, so Init
    /// must run before them.
    /// </summary>
    public override void Init()
    {
        
        base.Init();
        player = gamemanager.Job_Type.IS_JOB_MAGE;
        this.m_LstBuff.Clear();

        this.Meteor02Res = BiSingleton<EffectMgr>.Instance.GetEffect("Meteor02", false);
        this.Meteor01Res = BiSingleton<EffectMgr>.Instance.GetEffect("Meteor01");
        this.m_Mage_Tonado = BiSingleton<EffectMgr>.Instance.GetEffect("Mage_Tonado", false);

    }


    public void OnDemoving()
    {
    }

    /// <summary>
    /// If the component is disabled mid-beam, the beam pieces are destroyed and the return clip
    /// starts. In every case the skill is flagged End.
    /// </summary>
    private void OnDisable()
    {
        if (m_action == Actor.Action.AcaneBeamReady || m_action == Actor.Action.AcaneBeam)
            releaselazerobject();
        this.m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
    }

    /// <summary>
    /// 아케인 스톱 빔 취소 하기~
    /// </summary>
    public void StopAcainLazer()
    {
        // Used both on key release and on MP exhaustion. It destroys the beam pieces, plays the
        // return clip, switches to AcaneBeamEnd and then flags the skill End.
        releaselazerobject();
        this.m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
    }

    /// <summary>
    /// Clones the cached Meteor02 template at effect slot 4 and gives its SplashEffect a fresh
    /// damage record holding the current skill, owner, team, damage and facing. CheckSkillToApplyMe
    /// then runs once for the cast.
    /// </summary>
    void onDefaultMeteo() {
        GameObject obj;
        int index = 4;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;

        obj = (GameObject)GameObject.Instantiate(Meteor02Res, pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Same spawn as onDefaultMeteo: one Meteor02 clone at slot 4 with its own damage record.
    /// </summary>
    void onKangTaMeteo() {
        GameObject obj;
        int index = 4;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;

        obj = (GameObject)GameObject.Instantiate(Meteor02Res, pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);

    }


    /// <summary>
    /// Identical to onDefaultMeteo except that it clones the Meteor01 template.
    /// </summary>
    void onFastMeteo() {
        GameObject obj;
        int index = 4;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;

        obj = (GameObject)GameObject.Instantiate(Meteor01Res, pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Spawns three Meteor02 clones: one at slot 4, and two offset by a random amount in -4..4 on
    /// both x and z, so each extra lands inside an 8 by 8 square centred on the slot. Each clone
    /// gets its own damage record with a fresh GetSkillWeaponDamage value, but CheckSkillToApplyMe
    /// runs only once.
    /// </summary>
    void onTrippleMeteo() {
        GameObject obj;
        int index = 4;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;

        GameObject resobj = Meteor02Res;
        obj = (GameObject)GameObject.Instantiate(resobj, pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj = (GameObject)GameObject.Instantiate(resobj, pos[index].position + new Vector3(UnityEngine.Random.Range(-4.0f, 4.0f), 0, UnityEngine.Random.Range(-4.0f, 4.0f)), pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj = (GameObject)GameObject.Instantiate(resobj, pos[index].position + new Vector3(UnityEngine.Random.Range(-4.0f, 4.0f), 0, UnityEngine.Random.Range(-4.0f, 4.0f)), pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
    }


    /// <summary>
    /// Same spawn as onDefaultMeteo: one Meteor02 clone at slot 4.
    /// </summary>
    void onUnknowMeteo() {
        GameObject obj;
        int index = 4;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;

        obj = (GameObject)GameObject.Instantiate(Meteor02Res, pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// Spawns the effect named in EffectChild.effects[5] through EffectMgr at slot 5 and attaches a
    /// damage record to its SplashEffect. The ice field variants below follow the same steps.
    /// </summary>
    void onDefaultIceField() {
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);

        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    void onIceField() {
        // Only this variant calls OnReturnCamera before spawning; otherwise it matches
        // onDefaultIceField.
        this.OnReturnCamera("0.1,0.1");
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// onIceField1 through onIceField4 repeat onDefaultIceField unchanged, using slot 5.
    /// </summary>
    void onIceField1() {
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    void onIceField2() {
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    void onIceField3() {
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    void onIceField4() {
        GameObject obj;
        int index = 5;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;

        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }


    //base lighting
    void onLighting() {
        // Spawns the visual at effect slot 11, then rearms LightingObj. maxnum becomes 4,
        // replacing the 3 or 4 set in beginSkill, and a new damage record replaces the one
        // beginSkill attached.
        EffectChild spec = gameObject.GetComponent<EffectChild>();
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(spec.effects[11], spec.effectposition[11].position, spec.effectposition[11].rotation);
        LightingObj.GetComponent<lighting>().maxnum = 4;
        LightingObj.GetComponent<lighting>().visible = true;
        LightingObj.GetComponent<lighting>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        LightingObj.GetComponent<lighting>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        LightingObj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);

    }

    void onLighting1() {
        // Same as onLighting, but keeps the maxnum chosen in beginSkill.
        EffectChild spec = gameObject.GetComponent<EffectChild>();
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(spec.effects[11], spec.effectposition[11].position, spec.effectposition[11].rotation);
        LightingObj.GetComponent<lighting>().visible = true;
        LightingObj.GetComponent<lighting>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        LightingObj.GetComponent<lighting>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        LightingObj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// tonado call
    /// </summary>
    void onShotTonado() {
        // Spawns the tornado from effect slot 8 and sends it along the hero's local forward at
        // speed 5 with a wait limit of 5. It is stored in m_tonado with this hero as parent and
        // the current skill name. Storing it is what makes the next acanegust press in beginSkill
        // fire this tornado instead of casting again.
        GameObject obj;
        EffectChild tempeffect = gameObject.GetComponent<EffectChild>();
        obj = BiSingleton<EffectMgr>.Instance.GetEffect(tempeffect.effects[8], tempeffect.effectposition[8].position, tempeffect.effectposition[8].rotation);
        obj.GetComponent<tonado>().dir = this.transform.localRotation * new Vector3(0, 0, 1);
        obj.GetComponent<tonado>().m_speed = 5.0f;
        obj.GetComponent<tonado>().m_waittimelimit = 5.0f;
        obj.GetComponent<tonado>().m_shotobject = m_Mage_Tonado;
        obj.GetComponent<tonado>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<tonado>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        this.m_tonado = obj.GetComponent<tonado>();
        this.m_tonado.parent = this;
        this.m_tonado.skillname = this.skillanimation;
        obj.layer = LayerMask.NameToLayer("GoInDungeon");

        CheckSkillToApplyMe(m_SkillInfo);
    }




    /// <summary>
    /// Spawns another tornado from slot 8 with speed 0.05 and a random direction. The new object is
    /// not stored; the skill name is written to the tornado already held in m_tonado, so
    /// onShotTonado must have run first.
    /// </summary>
    void onShotTonado3() {
        GameObject obj;
        EffectChild tempeffect = gameObject.GetComponent<EffectChild>();
        obj = BiSingleton<EffectMgr>.Instance.GetEffect(tempeffect.effects[8], tempeffect.effectposition[8].position, tempeffect.effectposition[8].rotation);
        // Unity's integer Random.Range(-1, 1) excludes the maximum, so x and z are each -1 or 0
        // before the rotation is applied.
        obj.GetComponent<tonado>().dir = this.transform.localRotation * new Vector3(UnityEngine.Random.Range(-1, 1), 0, UnityEngine.Random.Range(-1, 1));
        obj.GetComponent<tonado>().m_speed = 0.05f;
        obj.GetComponent<tonado>().m_waittimelimit = 5.0f;
        obj.GetComponent<tonado>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<tonado>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        this.m_tonado.skillname = this.skillanimation;
        obj.layer = LayerMask.NameToLayer("GoInDungeon");

        CheckSkillToApplyMe(m_SkillInfo);
    }


    /// <summary>
    /// Builds a fireball from the "FireBall" effect at shotposition[0] and swaps its ShotObject
    /// mover for a ShotObject2. The new mover flies along the hero's local forward, collides with
    /// "Enemy", and uses AddEffectRange as its attack range and fSpeed as its speed.
    /// onShotFireball1 through onShotFireball4 repeat it unchanged.
    /// </summary>
    void onShotFireball() {

        GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall", shotposition[0].position, shotposition[0].localRotation);
        goEffect.layer = LayerMask.NameToLayer("GoInDungeon");
        goEffect.transform.position = shotposition[0].position;
        goEffect.transform.localRotation = shotposition[0].localRotation;
        // Destroy removes the old mover at the end of the frame, so both components exist for the
        // rest of this frame. The GetComponent<ShotObject2> calls below still find the newly added
        // one.
        Destroy(goEffect.GetComponent<ShotObject>());
        goEffect.AddComponent<ShotObject2>();
        goEffect.GetComponent<ShotObject2>().enabled = true;
        goEffect.GetComponent<ShotObject2>().crashtype = "Enemy";
        goEffect.GetComponent<ShotObject2>().m_dir = this.transform.localRotation * new Vector3(0, 0, 1);
        goEffect.GetComponent<ShotObject2>().m_AttackRange = m_SkillInfo.AddEffectRange;
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
        goEffect.GetComponent<ShotObject2>().m_speed = m_SkillInfo.fSpeed;
    }

    void onShotFireball1() {
        GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall", shotposition[0].position, shotposition[0].localRotation);
        goEffect.layer = LayerMask.NameToLayer("GoInDungeon");
        goEffect.transform.position = shotposition[0].position;
        goEffect.transform.localRotation = shotposition[0].localRotation;
        Destroy(goEffect.GetComponent<ShotObject>());
        goEffect.AddComponent<ShotObject2>();
        goEffect.GetComponent<ShotObject2>().enabled = true;
        goEffect.GetComponent<ShotObject2>().crashtype = "Enemy";
        goEffect.GetComponent<ShotObject2>().m_dir = this.transform.localRotation * new Vector3(0, 0, 1);
        goEffect.GetComponent<ShotObject2>().m_AttackRange = m_SkillInfo.AddEffectRange;
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
        goEffect.GetComponent<ShotObject2>().m_speed = m_SkillInfo.fSpeed;
    }

    void onShotFireball2() {
        GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall", shotposition[0].position, shotposition[0].localRotation);
        goEffect.layer = LayerMask.NameToLayer("GoInDungeon");
        goEffect.transform.position = shotposition[0].position;
        goEffect.transform.localRotation = shotposition[0].localRotation;
        Destroy(goEffect.GetComponent<ShotObject>());
        goEffect.AddComponent<ShotObject2>();
        goEffect.GetComponent<ShotObject2>().enabled = true;
        goEffect.GetComponent<ShotObject2>().crashtype = "Enemy";
        goEffect.GetComponent<ShotObject2>().m_dir = this.transform.localRotation * new Vector3(0, 0, 1);
        goEffect.GetComponent<ShotObject2>().m_AttackRange = m_SkillInfo.AddEffectRange;
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
        goEffect.GetComponent<ShotObject2>().m_speed = m_SkillInfo.fSpeed;
    }


    void onShotFireball3() {
        GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall", shotposition[0].position, shotposition[0].localRotation);
        goEffect.layer = LayerMask.NameToLayer("GoInDungeon");
        goEffect.transform.position = shotposition[0].position;
        goEffect.transform.localRotation = shotposition[0].localRotation;
        Destroy(goEffect.GetComponent<ShotObject>());
        goEffect.AddComponent<ShotObject2>();        
        goEffect.GetComponent<ShotObject2>().enabled = true;
        goEffect.GetComponent<ShotObject2>().crashtype = "Enemy";
        goEffect.GetComponent<ShotObject2>().m_dir = this.transform.localRotation * new Vector3(0, 0, 1);
        goEffect.GetComponent<ShotObject2>().m_AttackRange = m_SkillInfo.AddEffectRange;
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
        goEffect.GetComponent<ShotObject2>().m_speed = m_SkillInfo.fSpeed;
    }

    void onShotFireball4() {
        GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("FireBall", shotposition[0].position, shotposition[0].localRotation);
        goEffect.layer = LayerMask.NameToLayer("GoInDungeon");
        goEffect.transform.position = shotposition[0].position;
        goEffect.transform.localRotation = shotposition[0].localRotation;
        Destroy(goEffect.GetComponent<ShotObject>());
        goEffect.AddComponent<ShotObject2>();
        goEffect.GetComponent<ShotObject2>().enabled = true;
        goEffect.GetComponent<ShotObject2>().crashtype = "Enemy";
        goEffect.GetComponent<ShotObject2>().m_dir = this.transform.localRotation * new Vector3(0, 0, 1);
        goEffect.GetComponent<ShotObject2>().m_AttackRange = m_SkillInfo.AddEffectRange;
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        goEffect.GetComponent<ShotObject2>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        CheckSkillToApplyMe(m_SkillInfo);
        goEffect.GetComponent<ShotObject2>().m_speed = m_SkillInfo.fSpeed;
    }



    /// <summary>
    /// Spawns the blizzard visual from slot 6 and parents it to that slot so it follows the hero.
    /// It then starts the Blizzard coroutine, which lays down the damage zones.
    /// </summary>
    void onBlizzard() {
        int index = 6;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.transform.parent = pos[index];
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckSkillToApplyMe(m_SkillInfo);
        StartCoroutine(Blizzard());
    }

    /// <summary>
    /// Creates six invisible damage spheres, one every 0.5 seconds (at 0, 0.5, up to 2.5 s), each
    /// placed at the hero's position at its own creation time. Each sphere is a trigger with radius
    /// attackrange[1], a kinematic gravity-free Rigidbody and a StraightBullet with speed 0 and a 7
    /// second lifetime, so it stays where it was dropped.
    /// </summary>
    IEnumerator Blizzard()
    {
        int    nCreateThunder   = 6;
        int    nCount           = 0;
        Vector3 vPos            = Vector3.zero;        
        while (nCreateThunder != nCount)
        {
            GameObject goCreate             = new GameObject();
            goCreate.transform.localPosition = Vector3.zero;            
            goCreate.name                   = "StraightBullet";            
            goCreate.AddComponent<SphereCollider>();
            goCreate.AddComponent<StraightBullet>();
            goCreate.AddComponent<Rigidbody>();
            StopBulletOnce cBullet = goCreate.GetComponent<StopBulletOnce>();
            goCreate.GetComponent<Rigidbody>().useGravity   = false;
            goCreate.GetComponent<Rigidbody>().constraints  = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            goCreate.GetComponent<Rigidbody>().isKinematic  = true;
            goCreate.GetComponent<SphereCollider>().isTrigger = true;
            goCreate.GetComponent<SphereCollider>().radius    = m_SkillInfo.attackrange[1];
            goCreate.GetComponent<StraightBullet>().m_TartetDist = 8.0f;
            // Damage is computed here rather than through GetSkillWeaponDamage: weapon damage
            // times (DamageRate + buff rate) percent. Weapon 100, DamageRate 150 and buff 20 give
            // 100 * 170 * 0.01 = 170.
            float Damage                        = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
            SkillDamageInfo cSkillDamageInfo    = new SkillDamageInfo();
            cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
            goCreate.GetComponent<StraightBullet>().m_SkillDamageInfo       = cSkillDamageInfo;
            goCreate.GetComponent<BulletBase>().m_dir                       = gameObject.transform.forward;
            goCreate.GetComponent<StraightBullet>().m_LifeTime              = 7f;
            goCreate.GetComponent<StraightBullet>().m_Speed                 = 0;
            goCreate.transform.position                                     = gameObject.transform.position;
            nCount++;
            yield return new WaitForSeconds(0.5f);            
        }
        yield return null;
    }

    /// <summary>
    /// One thunder strike from effect slot 7, whose SplashEffect removetime is set to 5.
    /// </summary>
    void onThunderStrike() {
        int index = 7;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;
        GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
        float Damage = GetSkillWeaponDamage();
        obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
        obj.GetComponent<SplashEffect>().removetime = 5.0f;
        CheckSkillToApplyMe(m_SkillInfo);
    }

    /// <summary>
    /// CheckSkillToApplyMe runs once up front; ThunderStrike5 then spreads five strikes over time.
    /// </summary>
    void onThunderStrike3()
    {
        CheckSkillToApplyMe(m_SkillInfo);
        StartCoroutine(ThunderStrike5());
    }

    /// <summary>
    /// Looks up the skill table entry for this job and m_SkillInfo.engname; with no entry it ends
    /// without any strike. Otherwise five strikes land at slot 7's position captured at the start,
    /// one per second from 0 to 4 s, so they stay put even if the hero moves. Their damage records
    /// use the table entry rather than m_SkillInfo.
    /// </summary>
    IEnumerator ThunderStrike5()
    {
        int nCreate = 5;
        int nCount = 0;
        skillinfo cSkillInfo = DataLoader.m_CharacterSkill.GetSkillInfo(player, m_SkillInfo.engname);
        
        if (cSkillInfo == null)
            yield break;

        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;
        int index = 7;
        Vector3 vPos = pos[index].position;
        
        while (nCreate != nCount)
        {
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index]
                , vPos, Quaternion.identity);
            obj.layer = LayerMask.NameToLayer("GoInDungeon");
            obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
            float Damage = GetSkillWeaponDamage();
            obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set(cSkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
            obj.GetComponent<SplashEffect>().removetime = 5.0f;
            nCount++;
            yield return new WaitForSeconds(1.0f);
        }
        yield return null;
    }

    /// <summary>
    /// Starts the beam visuals. The direction from the hero to the muzzle is normalized before its
    /// y is zeroed, so the tip placed "10 units" away is nearer when the muzzle sits above or below
    /// the hero's origin. The start piece follows the muzzle, while the tip and body are free
    /// objects that updateLazer repositions. Unlike the damage handlers, this calls CheckMyBuff.
    /// </summary>
    void onLazer()
    {
        lazer = true;
        Vector3 changedir = shotposition[0].position - transform.position;
        changedir.Normalize();
        changedir = new Vector3(changedir.x, 0, changedir.z);
        int index = 9;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;
        lazerobj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[9], shotposition[0].position, Quaternion.identity);
        lazerobj.transform.parent = shotposition[0];
        lazerendobj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[9], shotposition[0].position + changedir * 10, Quaternion.identity);
        lazermiddleobj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[10], shotposition[0].position, Quaternion.identity);
        lazerobj.layer = LayerMask.NameToLayer("GoInDungeon");
        lazerendobj.layer = LayerMask.NameToLayer("GoInDungeon");
        lazermiddleobj.layer = LayerMask.NameToLayer("GoInDungeon");
        CheckMyBuff(m_SkillInfo);
    }

    /// <summary>
    /// Enters the hit state through SetAction; updateDameage returns to Idle as soon as "hit01" is
    /// no longer playing.
    /// </summary>
    public override void beginDameage() {
        SetAction(Actor.Action.Dameage);        
    }

    void updateDameage() {
        if (!animControler.IsPlaying("hit01")) {
            SetAction(Actor.Action.Idle);
        }
    }

    public void OnMeteoCamera()
    {
    }

    /// <summary>
    /// base.beginSkill runs first; if m_SkillInfo is null afterwards, nothing else changes.
    /// Otherwise the name picks the action and the clip to play. A name matching no case leaves the
    /// action as Idle and replays whatever skillanimation already held.
    /// </summary>
    public override void beginSkill(string skillname)
    {
        base.beginSkill(skillname);
        if (m_SkillInfo == null)
            return;

        Actor.Action action    = Actor.Action.Idle;        
        switch (skillname)
        {
            case "firestrike": case "firestrike1": case "firestrike2": case "firestrike3": case "firestrike4":
                skillanimation = skillname;
                action = Actor.Action.FireStrike;
                break;
            case "meteo": case "meteo1": case "meteo2": case "meteo3": case "meteo4":
                skillanimation = skillname;
                action = Actor.Action.Meteo;
                break;
            case "icefield": case "icefield1": case "icefield2": case "icefield3": case "icefield4":
                skillanimation = skillname;
                action = Actor.Action.IceField;
                break;
            case "blizzard": case "blizzard1": case "blizzard2": case "blizzard3": case "blizzard4":
                skillanimation = skillname;
                action = Actor.Action.Blizzard;
                break;
            case "chainlighting": case "chainlighting1": case "chainlighting2": case "chainlighting3": case "chainlighting4":
                {
                    skillanimation = skillname;
                    // For chain lightning the carrier is prepared before the clip starts: it gets
                    // a damage record and a maxnum of 3, or 4 for chainlighting1. makelist then
                    // builds its targetlist from the muzzle, and with at least two entries the
                    // hero turns to face entry 1, using the yaw formula explained at lookenemy.
                    LightingObj = BiSingleton<EffectMgr>.Instance.GetEffect("Mage_LightingBolt", true);
                    lighting obj = LightingObj.GetComponent<lighting>();
                    obj.cSkillDamageInfo = new SkillDamageInfo();
                    {
                        float Damage = GetSkillWeaponDamage();
                        obj.cSkillDamageInfo.Set(m_SkillInfo, this.gameObject, m_eTeam, Damage, gameObject.transform.forward);
                    }
                    obj.maxnum = 3;
                    if (skillname == "chainlighting1")
                    {
                        obj.maxnum = 4;
                    }
                    obj.makelist(shotposition[0].gameObject);

                    if (obj.targetlist != null && obj.targetlist.Count > 1)
                    {
                        Quaternion rot = new Quaternion(0, 0, 0, 0);
                        float rotx = obj.targetlist[1].transform.position.x - this.transform.position.x;
                        float rotz = obj.targetlist[1].transform.position.z - this.transform.position.z;
                        rot.eulerAngles = new Vector3(0, -Mathf.Atan2(rotz, rotx) * 180 / 3.141592f + 90.0f, 0);
                        this.transform.localRotation = rot;
                    }
                    skillanimation = skillname;
                    action = Actor.Action.ChainLighting;
                    break;
                }
            case "thunderstrike": case "thunderstrike1": case "thunderstrike2": case "thunderstrike3": case "thunderstrike4":
                skillanimation = skillname;
                action = Actor.Action.ThenderStroke;
                break;
            case "acanegust": case "acanegust1": case "acanegust2": case "acanegust3": case "acanegust4":
                // A live tornado is fired on this press instead of starting a new cast, and the
                // method returns before m_action or the clip change.
                if (this.m_tonado != null)
                {
                    m_tonado.shot();
                    return;
                }
                skillanimation = skillname;
                action = Actor.Action.AcaneGust;
                break;
            case "acanebeam": case "acanebeam1": case "acanebeam2": case "acanebeam3": case "acanebeam4":
                // The beam begins with its ready clip; lazerkey keeps the pressed key so that
                // releasing it can end the beam later.
                skillanimation = "acanebeam_1ready";
                action = Actor.Action.AcaneBeamReady;
                lazerkey = skillname;
                break;

        }
        // m_action is assigned directly, not through SetAction, so the Die/Stun/knockDown cleanup
        // override does not run here.
        m_action = action;        
        animControler.Play(skillanimation);
    }

    /// <summary>
    /// Once the skill clip stops, switches to Idle with a 0.5 crossfade to "idle01". Every skill
    /// except AcaneGust is flagged End here.
    /// </summary>
    void updateSkill()
    {
        if (!animControler.IsPlaying(skillanimation))
        {
            Actor.Action prevaction = m_action;
            m_action = Actor.Action.Idle;            
            animControler.Play("idle01", 0.5f);

            if(prevaction!=Actor.Action.AcaneGust)
                this.m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
        }
    }

    /// <summary>
    /// Moves from the ready clip to the beam cycle clip. updateAcanebeam performs the same
    /// transition and also spawns the beam.
    /// </summary>
    void updateAcanebeamready() {
        if (!animControler.IsPlaying(skillanimation)) {
            m_action = Actor.Action.AcaneBeam;
            beamtime = 0;            
            animControler.Play("acanebeam_2cycle");
        }
    }

    /// <summary>
    /// A Unity object whose native side has been destroyed compares false, so each Destroy only
    /// runs on a live piece. The fields are then nulled and the return clip starts; AcaneBeamEnd
    /// tells updateAcanebeam to wait for that clip.
    /// </summary>
    void releaselazerobject() {
        if (lazerendobj)
            Destroy(lazerendobj);
        if (lazermiddleobj)
            Destroy(lazermiddleobj);
        if (lazerobj)
            Destroy(lazerobj);

        lazerendobj = null;
        lazermiddleobj = null;
        lazerobj = null;

        animControler.Play("acanebeam_3return");
        m_action = Actor.Action.AcaneBeamEnd;
    }


    /// <summary>
    /// Time since the last MP charge, compared against fDamageTick.
    /// </summary>
    private float m_CurDownMpLazer = 0.0f;
    /// <summary>
    /// Seconds the beam has been firing; reset in updateAcanebeam when firing starts and exposed as
    /// currentLazeTime.
    /// </summary>
    private float m_LazerTime = 0.0f;
    public float currentLazeTime { get { return this.m_LazerTime; } }

    /// <summary>
    /// Handles one firing frame of the beam. It charges MP, finds the nearest visible enemy along
    /// the flattened aim, deals periodic damage, redraws the beam and applies steering or release
    /// from input.
    /// </summary>
    void updateLazer() {

        m_LazerTime += Time.deltaTime;

        m_CurDownMpLazer += Time.deltaTime;
        // Each time the accumulator passes fDamageTick, ConsumeValue[0] is added to m_mp, so it
        // lowers MP only when negative. With a tick of 0.5, a value of -5 and 12 MP, MP reads 7,
        // then 2, then -3, and the beam stops.
        if (m_CurDownMpLazer > m_SkillInfo.fDamageTick)
        {
            this.m_mp += m_SkillInfo.ConsumeValue[0];           
            m_CurDownMpLazer = 0.0f;

            if (this.m_mp <= 0.0f)
            {
                this.StopAcainLazer();
                return;
            }
        }            
        
        Vector3 changedir = shotposition[0].position - transform.position;
        changedir.Normalize();
        changedir = new Vector3(changedir.x, 0, changedir.z);
        RaycastHit hit;
        // The ray starts at the hero's x and z, at muzzle height minus 0.4, and runs horizontally.
        // destpos defaults to 8 units past the muzzle.
        Vector3 trworld = new Vector3(transform.position.x, shotposition[0].position.y, transform.position.z);
        Ray ray = new Ray(trworld - new Vector3(0, 0.4f, 0), changedir);
        RaycastHit hitt = new RaycastHit();
        Vector3 destpos = shotposition[0].position + ray.direction * 8;
        float mindist = 10000.0f;
        Actor boo = null;
        Vector3 linecolpos = Vector3.zero;
        List<Actor> lstZoneActorParty = BiSingleton<ZoneMng>.Instance.GetAllActor();
        for (int i = 0; i < lstZoneActorParty.Count; i++)
        {
            // Skips actors with negative hp, actors in Death state and actors on this hero's team.
            if (lstZoneActorParty[i].m_hp < 0)
                continue;
            if (lstZoneActorParty[i].IsActorState(E_ACTOR_STATE.Death))
                continue;
            if (lstZoneActorParty[i].m_eTeam == m_eTeam)
                continue;

            if (lstZoneActorParty[i].collider.Raycast(ray, out hit, 10000.0f)) {
                // Distances are measured in the x-z plane from the muzzle. A BACKGROUNDOBJECT hit
                // closer than the actor's hit point means a wall blocks the line, and that actor
                // is skipped.
                Vector2 dist2d = new Vector2(shotposition[0].position.x - hit.point.x, shotposition[0].position.z - hit.point.z);
                if (Physics.Raycast(ray, out hitt, dist2d.magnitude, 1 << LayerMask.NameToLayer("BACKGROUNDOBJECT"))) {
                    Vector2 dist3d = new Vector2(shotposition[0].position.x - hitt.point.x, shotposition[0].position.z - hitt.point.z);
                    if (dist2d.magnitude > dist3d.magnitude) {
                        continue;
                    }
                }

                // Keeps the closest unblocked actor and its hit point.
                if (dist2d.magnitude < mindist) {
                    mindist = dist2d.magnitude;
                    boo = lstZoneActorParty[i];
                    linecolpos = hit.point;
                }
            }
        }

        if (boo != null) {
            // Only a target within 8 units shortens the drawn beam. A farther target is still
            // damaged while the beam is drawn at 8.
            if (mindist <= 8) {
                destpos = shotposition[0].position + ray.direction * mindist;
            }

            // Example with fDamageTick 0.3: damage lands on a frame where the timer is 0, the
            // timer then grows each frame and resets to 0 once it reaches 0.3, and the next hit
            // comes on the frame after that reset. The raw damage passes through the target's
            // GetDamageCalc before OnSkillDameage.
            if (lazerrefreshtime == 0) {
                float Damage = GetSkillWeaponDamage();
                bool Critical = false;
                Damage = boo.GetDamageCalc(Damage, ref Critical, this.m_SkillInfo.DamageType, this.gameObject, null);
                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(m_SkillInfo, gameObject, m_eTeam, Damage, gameObject.transform.forward);
                boo.OnSkillDameage(cSkillDamageInfo, true);
                CheckSkillToApplyMe(m_SkillInfo);
            }
        }
        lazerrefreshtime += Time.deltaTime;
        if (lazerrefreshtime >= m_SkillInfo.fDamageTick) {
            lazerrefreshtime = 0;
        }

        lazerendobj.transform.position = destpos;

        lazermiddleobj.GetComponent<LineRenderer>().SetPosition(0, shotposition[0].position);
        lazermiddleobj.GetComponent<LineRenderer>().SetPosition(1, lazerendobj.transform.position);
        Vector3 distanceVector = lazerendobj.transform.position - shotposition[0].position;
        mindist = Mathf.Sqrt(distanceVector.x * distanceVector.x + distanceVector.y * distanceVector.y + distanceVector.z * distanceVector.z);
        // Texture tiling follows the beam's length: a 5 unit beam gets scale 0.5 and a 10 unit
        // beam gets scale 1, so the pattern keeps its size. mindist is reused here to hold the
        // drawn length.
        lazermiddleobj.GetComponent<LineRenderer>().materials[0].mainTextureScale = new Vector2(mindist / 10.0f, 1.0f);
        if (m_enablecontrol) {
            // Releasing the beam key stops the beam. Otherwise, a pad direction converted through
            // the game camera's orientation and flattened turns the hero, so the beam sweeps with
            // the stick.
            if (gamemanager.Instance.keystatus[lazerkey] == gamemanager.keyStatus.Release)
            {
                this.StopAcainLazer();
                return;
            }            
            Vector3 padaxis = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);
            padaxis.Normalize();
            if (padaxis != Vector3.zero) {
                GameObject gamecamera = BiSingleton<CameraMgr>.Instance.gameCamera.gameObject;
                Vector3 touchDirection = gamecamera.transform.TransformDirection(padaxis.normalized);
                this.transform.LookAt(this.transform.position + new Vector3(touchDirection.x, 0, touchDirection.z));
            }
        }


    }

    /// <summary>
    /// Runs the three beam states. A Release on lazerkey is checked first: it starts the return
    /// unless the beam is already returning, and in every case it ends this frame's update.
    /// </summary>
    void updateAcanebeam() {
        if (m_enablecontrol) {
            if (gamemanager.Instance.keystatus[lazerkey] == gamemanager.keyStatus.Release) {
                if (m_action != Actor.Action.AcaneBeamEnd)
                {
                    releaselazerobject();
                }
                return;
            }
        }
        switch (m_action) {
            case Actor.Action.AcaneBeamReady:
                // When the ready clip ends, firing begins: onLazer creates the beam pieces, and
                // the MP accumulator and firing time start from 0.
                if (!animControler.IsPlaying(skillanimation)) {
                    m_action = Actor.Action.AcaneBeam;
                    beamtime = 0;
                    animControler.Play("acanebeam_2cycle");
                    onLazer();
                    m_CurDownMpLazer = 0.0f;
                    m_LazerTime = 0.0f;
                }
                break;
            case Actor.Action.AcaneBeam:
                updateLazer();
                break;
            case Actor.Action.AcaneBeamEnd:
                // After the return clip finishes, the hero goes Idle and skillanimation is
                // cleared.
                if (!animControler.IsPlaying("acanebeam_3return")) {
                    m_action = Actor.Action.Idle;
                    skillanimation = null;
                }
                break;
        }
    }

    /// <summary>
    /// Basic-attack projectile at 8 units per second along the flattened facing. The buffed Damage
    /// is what gets assigned.
    /// </summary>
    void onAttack() {
        // Weapon 100 with buff rate 20 gives 100 + 100 * 20 * 0.01 = 120. The projectile spawns
        // from effect slot 3 and records this object as its shooter.
        float Damage = m_fWeaponDamage + m_fWeaponDamage * this.m_fAddBuffWeaponDamageRate * 0.01f;
        GameObject obj;
        int index = 3;
        Transform[] pos = gameObject.GetComponent<EffectChild>().effectposition;
        string[] effects = gameObject.GetComponent<EffectChild>().effects;
        obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], pos[index].position, pos[index].rotation);
        obj.layer = LayerMask.NameToLayer("GoInDungeon");
        Vector3 dir = this.transform.forward;
        ShotObject shotobj = obj.GetComponent<ShotObject>();
        shotobj.enabled = true;
        shotobj.m_dir = new Vector3(dir.x, 0, dir.z);
        shotobj.m_speed = 8f;
        shotobj.goShotter = gameObject;
        shotobj.m_dameage = Damage;
    }





    /// <summary>
    /// Chains the basic attack: Attack1 moves to Attack2, and Attack2 to Attack3, when
    /// nextattackflag is set; Attack3 has no follow-up. An active AutoPlay component with a target,
    /// or a friend hero with a target, forces the flag on. This is also the event name that
    /// updateAttack1 and updateAttack2 look up on their clips.
    /// </summary>
    void onNextAttack() {
        if (GetComponent<AutoPlay>() != null && GetComponent<AutoPlay>().isActive && m_target != null) {
            nextattackflag = true;
        }
        if (gamemanager.Instance.IsFriend(gameObject) && m_target != null) {
            nextattackflag = true;
        }
        if (nextattackflag) {
            if (m_action == Actor.Action.Attack1) {
                beginAttack2();
            } else if (m_action == Actor.Action.Attack2) {
                beginAttack3();
            }
        }
    }


    /// <summary>
    /// Turns the hero to face m_target on the ground plane. The yaw is 90 minus atan2(dz, dx) in
    /// degrees. A target straight along +z gives atan2 = 90 and yaw 0, and one along +x gives yaw
    /// 90, matching Unity's convention that yaw 0 faces +z.
    /// </summary>
    public void lookenemy(){
        
            if (this.m_target == null)
                return;
            if (this.m_target != null) {
            Quaternion rot=new Quaternion(0,0,0,0);
            float rotx= this.m_target.transform.position.x-this.transform.position.x;
            float rotz= this.m_target.transform.position.z-this.transform.position.z;
            rot.eulerAngles = new Vector3(0,-Mathf.Atan2(rotz, rotx)*180/3.141592f+90.0f, 0);
            this.transform.rotation = rot;
        }
       
    }

    void looknearenemy() {
       
    }

    /// <summary>
    /// Passes the flattened local-forward unit vector to BiUtil.MoveTo.
    /// </summary>
    void movingattack() {
        Vector3 dir = new Vector3(0, 0, 1);
        dir = this.transform.localRotation * dir;
        dir = new Vector3(dir.x, 0, dir.z);
        BiUtil.MoveTo(this.gameObject, dir);
    }


    /// <summary>
    /// Ignored while an attack is still marked running or the attack delay is positive. Otherwise
    /// it marks the attack running, clears any queued follow-up, faces the target and plays
    /// "attack01" with a 0.2 crossfade.
    /// </summary>
    public override void beginAttack1()
    {
        if (this.m_bEndAttack || this.m_AttackDelay > 0.0f)
            return;

        m_bEndAttack = true;
        nextattackflag = false;
        int i = UnityEngine.Random.Range(1, 3);
        string anim = "attack01";
        lookenemy();
        m_action = Actor.Action.Attack1;
        animControler.Play(anim, 0.2f);
    }
    /// <summary>
    /// Holding shot queues the next attack only after half of the time of the clip's onNextAttack
    /// event has played; with the event at 0.6 s, queuing works from 0.3 s on. For a friend hero,
    /// IsPossibleAttack overwrites the flag every frame. When the clip ends without chaining, the
    /// hero idles, the attack delay restarts from m_AttackDelayBase and a new chain may start.
    /// </summary>
    void updateAttack1() {
        if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing) {
            AnimationEventData aa = animControler.animEvent.GetAnimationEventData("attack01", "onNextAttack");
            if (animControler.IsPlaying("attack01") && animation["attack01"].time > (aa.time / 2.0f)) {
                nextattackflag = true;
            }
        }
        if (gamemanager.Instance.IsFriend(gameObject)) {
            if (gamemanager.Instance.IsPossibleAttack(gameObject)) {
                nextattackflag = true;
            } else {
                nextattackflag = false;
            }
        }
        if (animControler.IsPlaying("attack01") == false) {
            this.m_action = Hero.Action.Idle;
            animControler.Play("idle01", 0.5f);
            m_AttackDelay = m_AttackDelayBase;
            m_bEndAttack = false;
        }
    }

    /// <summary>
    /// Starts the second hit. It clears the queued flag so that a new request is needed to reach
    /// Attack3, resets temptime and faces the target.
    /// </summary>
    void beginAttack2() {
        m_action = Actor.Action.Attack2;
        temptime = 0;
        nextattackflag = false;
        animControler.Play("attack02",0.2f);
        lookenemy();
    }
    void updateAttack2() {
        temptime += Time.deltaTime;
        // While the movement flag set by onmovingflag is on, the hero advances m_AttackMoveDist
        // units per second along its facing, flattened to the ground.
        if (attackmovingflag) {
            Vector3 dir = new Vector3(0, 0, m_AttackMoveDist);
            dir = this.transform.localRotation * dir;
            dir *= Time.deltaTime;
            dir = new Vector3(dir.x, 0, dir.z);
            BiUtil.MoveTo(this.gameObject, dir);
        }
        if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing) {
            AnimationEventData aa = animControler.animEvent.GetAnimationEventData("attack02", "onNextAttack");
            if (animControler.IsPlaying("attack02") && animation["attack02"].time > (aa.time / 2.0f)) { 
                nextattackflag = true;
            }
        }
        if (gamemanager.Instance.IsFriend(gameObject)) {
            if (gamemanager.Instance.IsPossibleAttack(gameObject)) {
                nextattackflag = true;
            } else {
                nextattackflag = false;
            }
        }

        if (animControler.IsPlaying("attack02") == false) {
            this.m_action = Hero.Action.Idle;
            animControler.Play("idle01", 0.5f);
            m_AttackDelay = m_AttackDelayBase;
            m_bEndAttack = false;
        }
    }

    /// <summary>
    /// Third hit. attackmovingflag is cleared so the previous hit's forward step does not carry
    /// over until onmovingflag turns it on again.
    /// </summary>
    void beginAttack3() {
        m_action = Actor.Action.Attack3;
        nextattackflag = false;
        animControler.Play("attack03",0.2f);
        attackmovingflag = false;
        lookenemy();
    }

    void updateAttack3() {
        if (attackmovingflag) {
            Vector3 dir = new Vector3(0, 0, m_AttackMoveDist);
            dir = this.transform.localRotation * dir;
            dir *= Time.deltaTime;
            dir = new Vector3(dir.x, 0, dir.z);
            BiUtil.MoveTo(this.gameObject, dir);
        }if (gamemanager.Instance.keystatus["shot"] != gamemanager.keyStatus.Press && gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing) {

        }
        if (animControler.IsPlaying("attack03") == false) {
            this.m_action = Hero.Action.Idle;
            animControler.Play("idle01", 0.5f);

        }
    }

    /// <summary>
    /// Parses "flag[,distance]". "1,3.5" turns movement on with distance 3.5, "0" turns it off and
    /// keeps the old distance, and an empty string does nothing. The distance is read only when
    /// there are exactly two fields, and int.Parse throws if the first field is not an integer.
    /// </summary>
    void onmovingflag(string param){
        string[] temparam = param.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (temparam.Length == 0)
            return;
        if (int.Parse(temparam[0]) == 1)
            attackmovingflag = true;
        else
            attackmovingflag = false;
        if (temparam.Length == 2) {
            m_AttackMoveDist = Convert.ToSingle(temparam[1]);
        }
    }


    /// <summary>
    /// Runs only while ZoneMng.m_IsLoadingObject is true. It picks the nearest active enemy-team
    /// actor with hp above 0 within 10 units. m_target is not cleared first, so with no candidate
    /// the old target stays and is re-checked below.
    /// </summary>
    public void checktarget()
    {
        if (!BiSingleton<ZoneMng>.Instance.m_IsLoadingObject)
            return;

        GameObject tempobj = m_target;
        List<Actor> lstZoneActor = BiSingleton<ZoneMng>.Instance.GetAllActor();
        if (lstZoneActor == null)
            return;
        float distance = 0.0f;
        bool first = true;

        foreach (Actor boo in lstZoneActor)
        {
            if (!boo.gameObject.activeInHierarchy)
                continue;

            if (boo.m_eTeam == m_eTeam)
                continue;

            if (boo.m_hp <= 0)
                continue;

            if (Vector3.Distance(this.transform.position, boo.gameObject.transform.position) > 10)
                continue;

            if (first) {
                this.m_target = boo.gameObject;
                Vector3 dist = boo.transform.position - this.transform.position;
                distance = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
                first = false;
            } else {
                Vector3 dist = boo.transform.position - this.transform.position;
                float tempdist = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
                if (tempdist < distance) {
                    this.m_target = boo.gameObject;
                    distance = tempdist;
                }
            }
        }

        // Aims the attack collider's parent at the target, then drops the target if its x-z
        // distance from the collider exceeds the character's AtkRange. With AtkRange 6, a target 7
        // units away is cleared.
        if (this.m_target != null) {
            Quaternion rot = new Quaternion(0, 0, 0, 0);
            float rotx = this.m_target.transform.position.x - this.transform.position.x;
            float rotz = this.m_target.transform.position.z - this.transform.position.z;
            rot.eulerAngles = new Vector3(0, -Mathf.Atan2(rotz, rotx) * 180 / 3.141592f + 90.0f, 0);
            m_attackcollider.transform.parent.rotation = rot;
            rotx = this.m_target.transform.position.x - this.m_attackcollider.transform.position.x;
            rotz = this.m_target.transform.position.z - this.m_attackcollider.transform.position.z;
            distance = Mathf.Sqrt(rotx * rotx + rotz * rotz);

            float skillrange = gameObject.GetComponent<Player>().m_CharStatusData.AtkRange;

            if (distance > skillrange)
                m_target = null;

        }
    }

    /// <summary>
    /// Hides the indicator, plays "dodge01" and, if the pad is pushed, faces the pad direction as
    /// seen through the game camera. The actual movement waits for onDodge.
    /// </summary>
    void beginDodge() {
        m_bDodgeMove = false;
        m_Arrow.SetActive(false);
        m_action = Actor.Action.Dodge;
        animControler.Play("dodge01",0.3f);
        Vector3 padaxis = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);
        Quaternion retRot = new Quaternion(0, 0, 0, 0);
        Transform gamecameratransform = BiSingleton<CameraMgr>.Instance.gameCamera.transform;
        if (padaxis != Vector3.zero) {
            Vector3 touchDirection = gamecameratransform.transform.TransformDirection(padaxis.normalized);
            this.transform.LookAt(this.transform.position + new Vector3(touchDirection.x, 0, touchDirection.z));
        }
    }

    bool m_bDodgeMove = false;

    /// <summary>
    /// Starts the dash. Collisions between the Enemy and Player layers, and among Player objects,
    /// are switched off for the whole physics scene, and the hero becomes fully transparent;
    /// onDodgeEnd restores both.
    /// </summary>
    void onDodge() {
        m_bDodgeMove = true;
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), true);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"), true);
        SetAlPha(0.0f);        
    }

    void onDodgeEnd() {
        m_bDodgeMove = false;
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"), false);
        SetAlPha(1f);
    }

    /// <summary>
    /// Dashes along the facing while m_bDodgeMove is set, and fades copyobj's direct children from
    /// alpha 1 to 0 over the clip; halfway through, alpha is 0.5. When the clip ends, the copy is
    /// destroyed and the hero idles with the indicator shown again.
    /// </summary>
    void updateDodge() {
        if (m_bDodgeMove)
        {
            BiUtil.MoveTo(this.gameObject, transform.forward, 40.0f);
        }
        copyobjalpha = 1.0f - animation["dodge01"].time / animation["dodge01"].length;
        if (this.copyobj != null) {
            foreach (Transform trans in this.copyobj.transform) {
                if (trans.renderer != null) {
                    trans.renderer.material.SetFloat("_Alpha", this.copyobjalpha);
                }
            }
        }
        if (animControler.IsPlaying("dodge01") == false) {
            Destroy(copyobj);
            copyobj = null;
            m_action = Actor.Action.Idle;            
            animControler.Play("idle01", 0.5f);
            m_Arrow.SetActive(true);
        }  
    }


    public GameObject copyobj;
    public float copyobjalpha;

    /// <summary>
    /// base.SetAction runs first. If the resulting action is Die, Stun or knockDown, the beam
    /// pieces are destroyed without playing the return clip.
    /// </summary>
    public override void SetAction(Actor.Action action)
    {
        Actor.Action prevaction = this.m_action;
        base.SetAction(action);
        switch (this.m_action)
        {
            case Actor.Action.Die:
                this.ClearLazerObject();
                break;

            case Actor.Action.Stun:
            case Actor.Action.knockDown:
                this.ClearLazerObject();
                break;
        }
    }

    /// <summary>
    /// 라이저 obj 날림.
    /// </summary>
    private void ClearLazerObject()
    {
        // Destroys and nulls the three beam pieces without touching the animation or the action,
        // unlike releaselazerobject.
        if (lazerendobj)
            Destroy(lazerendobj);
        if (lazermiddleobj)
            Destroy(lazermiddleobj);
        if (lazerobj)
            Destroy(lazerobj);

        lazerendobj = null;
        lazermiddleobj = null;
        lazerobj = null;
    }

    void Update() {
        
        // Editor instances and stopped actors skip everything, including the gravity step.
        if (m_IsEditor)
            return;
        if (ActionStop)
            return;

        UpdateCommon();

        // Beam pieces are destroyed whenever the action is outside the three beam states, so they
        // never outlive the beam by more than this frame.
        if (this.m_action != Actor.Action.AcaneBeamReady && this.m_action != Actor.Action.AcaneBeam && this.m_action != Actor.Action.AcaneBeamEnd)
        {
            this.ClearLazerObject();
        }

        switch(m_action){
        // A dead hero does nothing else, including the target refresh.
        case Actor.Action.Die:
            return;

        case Actor.Action.Idle:
        case Actor.Action.Move:
		 		
                base.Update();			
                if (m_enablecontrol) {
                    // Every key other than "shot" and "dodge" is treated as a skill name. The
                    // first one found in Press starts that skill and ends the frame.
                    foreach (string keyitem in gamemanager.Instance.keystatus.Keys) {
                        if (keyitem == "shot") {
                        } else if (keyitem == "dodge") {

                        } else {
                            if (gamemanager.Instance.keystatus[keyitem] == gamemanager.keyStatus.Press) {
                                beginSkill(keyitem);
                                skillindex = gamemanager.Instance.getskillindex(keyitem);

                                return;
                            }
                        }
                    }
                }
                // Shot and dodge are checked in that order. If both are pressed, beginDodge runs
                // last and its Dodge action overwrites Attack1.
                if (m_enablecontrol) {
                    if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing) {
                        beginAttack1();
                    }
                }
                if (m_enablecontrol) {
                    if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press) {
                        beginDodge();
                    }
                }
            break;
        
        case Actor.Action.Attack1:
            updateAttack1();
            break;

        case Actor.Action.Attack2:
            updateAttack2();
            break;

        case Actor.Action.Attack3:
            updateAttack3();
            break;
        case Actor.Action.Dameage:
            updateDameage();
            break;
        case Hero.Action.Fear:
            this.UpdateFear();
            break;

        case Hero.Action.Levitation:
            this.UpdateLevitation();
            break;

        case Hero.Action.knockDown:
            this.updateKnockDown();
            break;

        case Hero.Action.knockBack:
            this.updateKnockBack();
            break;
        case Actor.Action.Dodge:
            updateDodge();
            break;
        // Beam and skill states return here, skipping checktarget and the gravity step.
        case Actor.Action.AcaneBeamReady:
        case Actor.Action.AcaneBeam:
        case Actor.Action.AcaneBeamEnd:
            updateAcanebeam();
            return;
        case Actor.Action.FireStrike: case Actor.Action.Meteo: case Actor.Action.IceField: case Actor.Action.Blizzard:
        case Actor.Action.ChainLighting: case Actor.Action.ThenderStroke: case Actor.Action.AcaneGust:
            updateSkill();
            return;
        case Hero.Action.AttackedPull:  
            this.UpdateAttackedPull();
            break;

        }
        // Refreshes m_target. Then, if a CharacterController exists and is not grounded, the hero
        // is pushed down 0.1 units each frame.
        checktarget();

        if (m_CharacterController == null)
            return;

        if (m_CharacterController != null && !m_CharacterController.isGrounded)
        {
            m_CharacterController.Move(new Vector3(0, -0.1f, 0));
        }
    }



}
