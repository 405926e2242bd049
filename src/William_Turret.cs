/*
 * Turret variant with two animated cannons that plays a Ready intro, aims at the nearest target
 * and fires three timed shot effects per attack. Init finds the cannons, adds the Attack01 clip
 * length to m_MaxAttackDelay, starts Ready and spawns a ready effect. Loop waits while Ready or
 * Attack01 is playing, switches back to Idle afterwards, and only then runs the base turret loop.
 * Disappear plays Ready backwards and destroys the turret when that ends.
 */
using UnityEngine;
using System.Collections;

public class William_Turret : Turret {
    [SerializeField]
    GameObject m_Upper;
    [SerializeField]
    GameObject m_Lower;
    public string m_currentAnimation;

    private bool m_IsStart = false;

    private Quaternion m_toquaternion;

    public override void Init()
    {
        base.Init();

        m_Upper = transform.FindChild("Pet_Wiliam_skill04_summon/fx_cannon01").gameObject;
        m_Lower = transform.FindChild("Pet_Wiliam_skill04_summon/fx_cannon02").gameObject;

        // The delay grows by the length of the attack clip; e.g. a 1.5 second clip adds 1.5 to
        // whatever base value was set.
        m_MaxAttackDelay += m_Upper.GetComponent<Animation>()["Attack01"].length;

        playAnimation("Ready");

        GameObject MFCBUltimateReady = EffectMgr.Instance.GetEffect("Pet_Wiliam_skill04_summon_ready_01", true);
        MFCBUltimateReady.transform.parent = transform;
        MFCBUltimateReady.transform.localPosition = Vector3.zero;
        MFCBUltimateReady.transform.localRotation = Quaternion.identity;

        m_IsStart = true;
    }

    public override void Loop()
    {
        // Loop does nothing before Init and after _Disappear clears the flag.
        if (!m_IsStart)
        {
            return;
        }

        // Returning while Ready or Attack01 plays keeps base.Loop from running until the animation
        // ends.
        if (m_currentAnimation == "Ready")
        {
            if (IsPlaying("Ready"))
            {
                return;
            }
            else
            {
                playAnimation("Idle");
            }
        }
        else if (m_currentAnimation == "Attack01")
        {
            if (IsPlaying("Attack01"))
            {
                return;
            }
            else
            {
                playAnimation("Idle");
            }
        }

        base.Loop();
    }

    bool IsPlaying(string name)
    {
        // Only the upper cannon is checked, because playAnimation starts the same clip on both.
        return m_Upper.GetComponent<Animation>().IsPlaying(name);
    }

    void playAnimation(string name)
    {
        m_currentAnimation = name;
        m_Upper.GetComponent<Animation>().Play(name);
        m_Lower.GetComponent<Animation>().Play(name);
    }

    public override void Attack()
    {
        Actor target = ZoneMng.Instance.GetMinDistanceActor(transform, m_eTeam, m_AttackRange);

        if (target == null)
        {
            return;
        }

        LookTarget(target);
        playAnimation("Attack01");

        StartCoroutine(Shot());
    }

    IEnumerator Shot()
    {
        // Shots go out 0.15, 1.15 and 2.35 seconds after Attack.
        yield return new WaitForSeconds(0.15f);
        onFire();

        yield return new WaitForSeconds(1f);
        onFire();

        yield return new WaitForSeconds(1.2f);
        onFire();
    }

    void onFire()
    {
        GameObject MFCBAttackShot = EffectMgr.Instance.GetEffect("Pet_Wiliam_skill04_summon_fire_01", true);
        MFCBAttackShot.layer = LayerMask.NameToLayer("GoInDungeon");
        MFCBAttackShot.transform.parent = transform;
        MFCBAttackShot.transform.localPosition = Vector3.zero;
        MFCBAttackShot.transform.localRotation = Quaternion.identity;
        // The world rotation stored by the last LookTarget call replaces the identity local
        // rotation, so each shot uses the most recently stored aim.
        MFCBAttackShot.transform.rotation = m_toquaternion;
        NewShotObject newShotObject = MFCBAttackShot.GetComponent<NewShotObject>();
        newShotObject.goShotter = m_goShoter;
        newShotObject.SkillIndex = 2;
        newShotObject.m_Team = m_eTeam;
        newShotObject.isSkill = true;

        GameObject MFCBAttackReady = EffectMgr.Instance.GetEffect("Pet_Wiliam_skill04_summon_ready_02", true);
        MFCBAttackReady.transform.parent = transform;
        MFCBAttackReady.transform.localPosition = Vector3.zero;
        MFCBAttackReady.transform.localRotation = Quaternion.identity;
        MFCBAttackReady.transform.rotation = m_toquaternion;
    }

    void LookTarget(Actor actor)
    {
        if (actor == null)
        {
            return;
        }

        Quaternion target = new Quaternion(0, 0, 0, 0);

        float fX = actor.transform.position.x - m_Upper.transform.position.x;
        float fZ = actor.transform.position.z - m_Upper.transform.position.z;
        target.eulerAngles = new Vector3(0, -Mathf.Atan2(fZ, fX) * 180 / 3.1415927f + 90, 0);
        
        m_Upper.transform.rotation = target;

        m_toquaternion = target;
    }

    public void Disappear(float delay)
    {
        StartCoroutine(_Disappear(delay));
    }

    IEnumerator _Disappear(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_IsStart = false;

        // Speed -1 with the time set to the clip's end plays Ready in reverse from its last frame.
        // The object is destroyed once one clip length has passed.
        m_Upper.GetComponent<Animation>()["Ready"].speed = -1;
        m_Lower.GetComponent<Animation>()["Ready"].speed = -1;
        
        m_Upper.GetComponent<Animation>()["Ready"].time = m_Upper.GetComponent<Animation>()["Ready"].length;
        m_Lower.GetComponent<Animation>()["Ready"].time = m_Lower.GetComponent<Animation>()["Ready"].length;

        m_Upper.GetComponent<Animation>().Play("Ready");
        m_Lower.GetComponent<Animation>().Play("Ready");

        Destroy(gameObject, m_Upper.GetComponent<Animation>()["Ready"].length);
    }
}
