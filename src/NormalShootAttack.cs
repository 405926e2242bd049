/*
 * Deals a single weapon hit with knockback from the shooting actor to the first enemy actor its
 * own trigger or a child OnTriggerchild touches, then destroys itself. Start reads the shooter
 * from EffectShooter, so that component and its goShotter must be present before any trigger
 * fires.
 */
using UnityEngine;

class NormalShootAttack : MonoBehaviour {
    float m_WeaponDamage;
    Actor m_Shooter;
    bool m_bHit;

    public E_DAMAGE_TYPE m_eDamageType;

	void Start () {
        OnTriggerchild child = GetComponentInChildren<OnTriggerchild>();

        if (child != null)
        {
            // Plain assignment replaces any handlers the child already had rather than adding to
            // them.
            child.onTriggerEnter = OnTriggerEnter;
            child.onTriggerStay = OnTriggerStay;
        }

        GameObject Shooter = GetComponent<EffectShooter>().goShotter;

        if (Shooter != null)
        {
            m_Shooter = Shooter.GetComponent<Actor>(); 
            m_WeaponDamage = m_Shooter.GetComponent<Actor>().m_fWeaponDamage;
        }
	}

    void OnTriggerStay(Collider coll)
    {
        Actor other = coll.gameObject.GetComponent<Actor>();

        if (other == null)
            return;

        Attack(other);
    }
	
    void Attack(Actor target)
    {
        // Destroy takes effect only at the end of the frame, so without this flag enter and stay
        // events from both triggers in that frame could each land a hit.
        if (m_bHit)
            return;
        if (target.m_eTeam == m_Shooter.m_eTeam)
            return;
        //대미지 적용시킨다 
        if (target.IsActorState(E_ACTOR_STATE.Death))
            return;

        if (target.m_hp <= 0)
            return;

        float disstun = m_Shooter.GetComponent<Actor>().m_KnockDist;
        float dpwstun = m_Shooter.GetComponent<Actor>().m_DownPw;
        Vector3 dirstun = m_Shooter.transform.forward;
        
        bool bCritical = false;
        // Weapon damage raised by the buff rate percent: 100 with rate 30 gives 130 before
        // GetDamageCalc.
        float Damage = m_Shooter.m_fWeaponDamage + (m_Shooter.m_fWeaponDamage * m_Shooter.m_fAddBuffWeaponDamageRate * 0.01f);
        float dameage = target.GetDamageCalc(Damage, ref bCritical, m_eDamageType, m_Shooter.gameObject);
        
        target.OnDamage(dameage, bCritical, disstun, dpwstun, dirstun, m_Shooter.gameObject);
        // One hit only; later calls are ignored until the object is removed.
        m_bHit = true;
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider coll)
    {
        Actor other = coll.gameObject.GetComponent<Actor>();

        if (other == null)
            return;

        Attack(other);
    }
}
