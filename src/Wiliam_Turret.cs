using UnityEngine;

public class Wiliam_Turret : Turret {
    [SerializeField]
    GameObject m_Upper;
    [SerializeField]
    GameObject m_Lower;

    public override void Init()
    {
        base.Init();

        m_Upper = transform.FindChild("Pet_Wiliam_skill04_summon/fx_cannon01").gameObject;
        m_Lower = transform.FindChild("Pet_Wiliam_skill04_summon/fx_cannon02").gameObject;
    }

    public override void Loop()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            Animation w = m_Upper.GetComponent<Animation>();
            m_Upper.GetComponent<Animation>().Play("Idle");
            m_Lower.GetComponent<Animation>().Play("Idle");
        }
        if (Input.GetKeyUp(KeyCode.O))
        {
            m_Upper.GetComponent<Animation>().Play("Ready");
            m_Lower.GetComponent<Animation>().Play("Ready");
        }
        if (Input.GetKeyUp(KeyCode.I))
        {
            m_Upper.GetComponent<Animation>().Play("Attack01");
            m_Lower.GetComponent<Animation>().Play("Attack01");
        }

        base.Loop();
    }

    public override void Attack()
    {
        Actor target = ZoneMng.Instance.GetMinDistanceActor(transform,m_eTeam,m_AttackRange);

        if(target == null)
        {
            return;
        }

        // 데미지 계산
        bool bCritical = false;
        float fDamage = target.GetDamageCalc(m_SkillDamageInfo.Damage, ref bCritical, m_SkillDamageInfo.DamageType, m_SkillDamageInfo.goShotter);

        // 방어력 적용된 데미지로 변경
        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo(m_SkillDamageInfo);
        cSkillDamageInfo.Damage = fDamage;
        cSkillDamageInfo.AttackerForward = -transform.forward;

        target.OnSkillDameage(cSkillDamageInfo);

        LookTarget(target);
        m_Upper.GetComponent<Animation>().Play("Attack01");
        m_Lower.GetComponent<Animation>().Play("Attack01");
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
        // Converts the xz offset into a Unity yaw: a target straight along +x gives Atan2 0 and
        // yaw 90, and one along +z gives 90 and yaw 0.
        target.eulerAngles = new Vector3(0, -Mathf.Atan2(fZ, fX) * 180 / 3.1415927f + 90, 0);

        m_Upper.transform.rotation = target;
    }

    public void Disappear()
    {
        Destroy(gameObject);
    }
}
