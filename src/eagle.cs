/*
 * A companion bird that trails an anchor transform and, when told, dives at enemies to deal
 * damage. The anchor's parent must carry the owning Actor, which supplies team and weapon damage.
 * Update dispatches on the action enum. SetDownHill starts one dive, as a normal attack or a
 * skill: damage is dealt on arrival, then the bird flies off and returns to following.
 * SetConcentrate starts repeated dives: DownHill hits, DownHillNext flies away for one second and
 * DownHillNext1 curves back for one second. The cycle repeats until attackcount reaches
 * attackcountlimit, retargeting the nearest enemy when the current one reaches zero hp. Moveto and
 * nexttime carry state between these phases.
 */
using UnityEngine;

public class eagle : MonoBehaviour
{
    /// <summary>
    /// Follow anchor; its parent's Actor is read as the owner in every damage and team check.
    /// </summary>
    public Transform targetposition;
    /// <summary>
    /// Chooses which dive handler runs for DownHillAttack: plain half-damage hit or skill hit.
    /// </summary>
    public bool isNormalAtt;
    public EagleAction action;
    public Transform targetpos;
    public GameObject TargetEnemy;
    /// <summary>
    /// Number of concentrated dives before the bird returns to following.
    /// </summary>
    public int attackcountlimit;
    public int attackcount;
    public GameObject downhilltarget;
    /// <summary>
    /// Skill data that sets damage rate, type and effects for skill dives.
    /// </summary>
    public skillinfo m_SkillInfo;
    public GameObject m_GroundHitRes;
    public GameObject m_GroundHit;

    private ParticleSystem[] m_GroundParticles;
    /// <summary>
    /// Owner's facing, used only to yaw the ground-hit effect.
    /// </summary>
    public Vector3 m_OwnerDir;

    public enum EagleAction
    {
        Normal,
        DownHillAttack,
        DownHill,
        DownHillNext,
        DownHillNext1
    }

    /// <summary>
    /// Set first as a world point past the target, then overwritten with the normalized retreat
    /// direction.
    /// </summary>
    private Vector3 Moveto;
    /// <summary>
    /// Seconds spent in the current retreat phase; each retreat phase ends once it passes 1.
    /// </summary>
    private float nexttime;
    void Start()
    {
        action = EagleAction.Normal;
        // Disabling the component stops Update, so the bird neither follows nor dives in town.
        if (gamemanager.Instance.IsTown()) { enabled = false; }
        else { enabled = true; }
    }

    void OnTriggerEnter(Collider col)
    {

    }

    public void SetDownHill(GameObject target)
    {
        downhilltarget = target;

        action = EagleAction.DownHillAttack;
        animation.CrossFade("attack01", 0.1f);
    }
    public void SetConcentrate(GameObject target)
    {
        TargetEnemy = target;

        // Dives aim at the target's DameageBody transform, not its root.
        targetpos = target.GetComponent<Actor>().DameageBody.transform;
        action = EagleAction.DownHill;
        animation.CrossFade("attack02", 0.1f);
        attackcount = 0;
    }
    /// <summary>
    /// Heads toward the anchor at 3.5 units per second, yawed by atan2(x, z), until within 0.5
    /// units.
    /// </summary>
    void processdefaultmoving()
    {
        if (targetposition == null) { return; }
        Vector3 dist = targetposition.position - transform.position;
        float distance = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);

        if (distance >= 0.5f)
        {
            if (animation.IsPlaying("run01") == false)
            {
                animation.CrossFade("run01", 0.1f);
            }

            dist.Normalize();
            transform.position += dist * 3.5f * Time.deltaTime;

            Quaternion rot;
            rot = new Quaternion();
            rot.eulerAngles = new Vector3(0, Mathf.Atan2(dist.x, dist.z) / 3.1415926535f * 180.0f, 0);
            transform.localRotation = rot;
        }
        else
        {
        
            if (animation.IsPlaying("idle01") == false)
            {
                animation.CrossFade("idle01", 0.1f);
            }
            // Close in, the bird moves 20% of the remaining offset each frame and turns toward the
            // owner's facing, so it settles on the anchor.
            transform.position += dist * 0.2f;
            transform.localRotation = Quaternion.Slerp(transform.localRotation, targetposition.parent.localRotation, Time.deltaTime * 2);
        }
    }
    /// <summary>
    /// Picks the active actor nearest the bird on a team other than the owner's, using distance to
    /// DameageBody. It returns false and leaves the targets unchanged when no such actor exists.
    /// </summary>
    bool chagetarget()
    {
        System.Collections.Generic.List<Actor> charlist = ZoneMng.Instance.GetAllActor(false);
        if(charlist.Count == 0)
        {
            return false;
        }
        int i;
        int aliveKCount = 0;
        int minIndex = 0;
        // Placeholder only; the first matching actor overwrites it through bFirst.
        float mindist = -10.0f;
        bool bFirst = true;
        for (i = 0; i < charlist.Count; i++)
        {
            Actor ownchar = charlist[i];
            if (ownchar.gameObject.activeInHierarchy == false)
            {
                continue;
            }
            if (ownchar.m_eTeam != targetposition.parent.GetComponent<Actor>().m_eTeam)
            {
                Vector3 dist;
                aliveKCount++;
                if (bFirst)
                {
                    minIndex = i;
                    dist = transform.position - ownchar.DameageBody.transform.position;
                    mindist = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
                    bFirst = false;
                }
                else
                {
                    dist = transform.position - ownchar.DameageBody.transform.position;
                    float nowdist = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
                    if (nowdist < mindist)
                    {
                        minIndex = i;
                        mindist = nowdist;
                    }
                }
            }
        }

        if (aliveKCount == 0)
        {
            return false;
        }
        
        TargetEnemy = charlist[minIndex].gameObject;

        targetpos = charlist[minIndex].DameageBody.transform;
        
        return true;
    }
    void processdownhillNormalAtt()
    {
        if (downhilltarget == null) { action = EagleAction.Normal; return; }
        
        Vector3 dir = downhilltarget.transform.position - transform.position;
        dir.Normalize();
        
        Vector3 temp = dir;


        // Dives at 16 units per second. At 60 frames that is about 0.27 per frame, enough to land
        // inside the 0.5 hit radius.
        transform.position += dir * 16.0f * Time.deltaTime;
        transform.LookAt(downhilltarget.transform.position);
        
        Vector3 dist = downhilltarget.transform.position - transform.position;
        float distance = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
        if (distance < 0.5f)
        {
            // Exit point is 2.5 units past the target along the approach line, raised 1 to 2.5
            // units above the target.
            Moveto = downhilltarget.transform.position + temp * 2.5f;
            Moveto = new Vector3(Moveto.x, downhilltarget.transform.position.y + Random.Range(1.0f, 2.5f), Moveto.z);

            transform.LookAt(Moveto);
            action = EagleAction.DownHillNext;
            
            animation.CrossFade("run01", 0.1f);

            // From here Moveto is a unit direction used by processdownhillnext.
            Moveto = Moveto - transform.position;
            Moveto.Normalize();
            nexttime = 0;
            
            // Setting the count to the limit makes DownHillNext1 return to Normal, so this is a
            // single dive.
            attackcount = attackcountlimit;
            m_GroundHit = Instantiate(m_GroundHitRes) as GameObject;
            m_GroundHit.layer = LayerMask.NameToLayer("GoInDungeon");
            
            m_GroundHit.transform.position = downhilltarget.transform.position;
            m_OwnerDir.Normalize();
            float dit = Mathf.Atan2(m_OwnerDir.x, m_OwnerDir.z) * Mathf.Rad2Deg;

            Quaternion Dir = new Quaternion(0, 0, 0, 0);

            // Pitch -90 with yaw from m_OwnerDir lays the ground effect flat, facing the owner's
            // direction.
            Dir.eulerAngles = new Vector3(-90, dit, 0);
            m_GroundHit.transform.localRotation = Dir;


            GameObject Own = targetposition.parent.gameObject;
            Actor ownChar = Own.GetComponent<Actor>();
            Actor enChar = downhilltarget.GetComponent<Actor>();

            enChar.OnDameageEffect(Actor.DameageEffectType.Hawkeye_Eagle_Hit01);
            // Half of buffed weapon damage, e.g. (100 + 100*20*0.01) * 0.5 = 60.
            float fWeaponDamage = (ownChar.m_fWeaponDamage + ownChar.m_fWeaponDamage * ownChar.m_fAddBuffWeaponDamageRate * 0.01f) * 0.5f;
            bool bCritical = false;
            fWeaponDamage = enChar.GetDamageCalc(fWeaponDamage, ref bCritical, E_DAMAGE_TYPE.Physical, Own);
            enChar.OnDamage(fWeaponDamage, bCritical, 0, 0, transform.forward, this.gameObject, true);
            if (Own.GetComponent<Player>() != null)
            {
                // Only a Player owner gains 5 MP per hit.
                Own.GetComponent<Player>().SetAddMp(5);
            }
        }
    }


    void processdownhillattack()
    {
        if (downhilltarget == null) { action = EagleAction.Normal; return; }

        Vector3 dir = downhilltarget.transform.position - transform.position;
        dir.Normalize();
        
        Vector3 temp = dir;


        transform.position += dir * 16.0f * Time.deltaTime;
        transform.LookAt(downhilltarget.transform.position);

        Vector3 dist = downhilltarget.transform.position - transform.position;
        float distance = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
        if (distance < 0.5f)
        {
            Moveto = downhilltarget.transform.position + temp * 2.5f;
            Moveto = new Vector3(Moveto.x, downhilltarget.transform.position.y + Random.Range(1.0f, 2.5f), Moveto.z);

            transform.LookAt(Moveto);
            action = EagleAction.DownHillNext;
            
            animation.CrossFade("run01", 0.1f);

            Moveto = Moveto - transform.position;
            Moveto.Normalize();
            nexttime = 0;
            
            attackcount = attackcountlimit;
            m_GroundHit = Instantiate(m_GroundHitRes) as GameObject;
            m_GroundHit.layer = LayerMask.NameToLayer("GoInDungeon");
            
            m_GroundHit.transform.position = downhilltarget.transform.position;
            m_OwnerDir.Normalize();
            float dit = Mathf.Atan2(m_OwnerDir.x, m_OwnerDir.z) * Mathf.Rad2Deg;

            Quaternion Dir = new Quaternion(0, 0, 0, 0);

            Dir.eulerAngles = new Vector3(-90, dit, 0);
            m_GroundHit.transform.localRotation = Dir;

            GameObject Own = targetposition.parent.gameObject;
            Actor ownChar = Own.GetComponent<Actor>();
            Actor enChar = downhilltarget.GetComponent<Actor>();

            enChar.OnDameageEffect(Actor.DameageEffectType.Hawkeye_Eagle_Hit01);
            // Skill rate and buff rate are summed before scaling, e.g. 100 * (150 + 20) * 0.01 =
            // 170.
            float fWeaponDamage = ownChar.m_fWeaponDamage * (m_SkillInfo.DamageRate + ownChar.m_fAddBuffWeaponDamageRate) * 0.01f;
            bool bCritical = false;
            fWeaponDamage = enChar.GetDamageCalc(fWeaponDamage, ref bCritical, m_SkillInfo.DamageType, Own,
                m_SkillInfo.eEffectType, m_SkillInfo.nEffectLifeTime, m_SkillInfo.nEffectValue);
            SkillDamageInfo skillInfo = new SkillDamageInfo();
            skillInfo.Set(m_SkillInfo, Own, ownChar.m_eTeam, fWeaponDamage, transform.forward);
            enChar.OnSkillDameage(skillInfo, true, true);
        }

    }
    void processdownhill()
    {
        if (targetpos == null)
        {
            action = EagleAction.Normal;
            return;
        }
        
        Vector3 dir = targetpos.position - transform.position;
        dir.Normalize();
        
        Vector3 temp = dir;


        transform.position += dir * 16.0f * Time.deltaTime;
        transform.LookAt(targetpos.position);

        Vector3 dist = targetpos.position - transform.position;
        float distance = Mathf.Sqrt(dist.x * dist.x + dist.y * dist.y + dist.z * dist.z);
        if (distance < 0.5f)
        {
            Moveto = targetpos.position + temp * 2.5f;
            // Concentrated dives exit lower, 1 to 1.5 units above the target, and play no ground
            // effect.
            Moveto = new Vector3(Moveto.x, targetpos.position.y + Random.Range(1.0f, 1.5f), Moveto.z);

            transform.LookAt(Moveto);
            action = EagleAction.DownHillNext;

            Moveto = Moveto - transform.position;
            Moveto.Normalize();
            nexttime = 0;

            GameObject Own = targetposition.parent.gameObject;
            Actor ownChar = Own.GetComponent<Actor>();
            Actor enChar = TargetEnemy.GetComponent<Actor>();

            float fWeaponDamage = ownChar.m_fWeaponDamage * (m_SkillInfo.DamageRate + ownChar.m_fAddBuffWeaponDamageRate) * 0.01f;
            bool bCritical = false;
            fWeaponDamage = enChar.GetDamageCalc(fWeaponDamage, ref bCritical, m_SkillInfo.DamageType, Own,
                m_SkillInfo.eEffectType, m_SkillInfo.nEffectLifeTime, m_SkillInfo.nEffectValue);
            SkillDamageInfo skillInfo = new SkillDamageInfo();
            skillInfo.Set(m_SkillInfo, Own, ownChar.m_eTeam, fWeaponDamage, transform.forward);
            enChar.OnSkillDameage(skillInfo, true, true);

            // When the target reaches 0 hp, the nearest other enemy is chosen. If there is none,
            // attackcount is set to the limit, so the ++ below pushes it past the limit and the
            // cycle ends.
            if (TargetEnemy.GetComponent<Actor>().m_hp == 0)
            {
                if (chagetarget() == false)
                {
			    	TargetEnemy = null;
                    attackcount = attackcountlimit;
                }
            }
            attackcount++;

        }

    }
    void processdownhillnext()
    {
        // Flies along the stored direction at 5.5 units per second for one second.
        transform.position += Moveto * 5.5f * Time.deltaTime;

        nexttime += Time.deltaTime;

        if (nexttime > 1.0f)
        {
            action = EagleAction.DownHillNext1;
            animation.CrossFade("run01", 0.1f);
            nexttime = 0;
        }
    }
    void processdownhillnext1()
    {
        Vector3 dir = targetposition.position - transform.position;
        dir.Normalize();
        

        Quaternion rot;
        rot = new Quaternion();
        // -atan2(z, x) + 90 degrees gives the same heading as atan2(x, z), so the bird turns
        // toward the anchor.
        rot.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.z, dir.x) * 180.0f / 3.1415926535f + 90.0f, 0);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, rot, Time.deltaTime * 2.5f);

        // Moves 2 units per second along its current facing, so the path curves back as the
        // rotation slerps.
        dir = transform.localRotation * new Vector3(0, 0, 2) * Time.deltaTime;
        transform.position += dir;

        nexttime += Time.deltaTime;

        if (nexttime > 1.0f)
        {
            // Another dive starts only while dives remain; otherwise control goes back to
            // following.
            if (attackcount >= attackcountlimit)
            {
                action = EagleAction.Normal;
            }
            else
            {
                action = EagleAction.DownHill;
                animation.CrossFade("attack01", 0.1f);
            }
        }
    }

    void Update()
    {
        switch (action)
        {
            case EagleAction.Normal:
                processdefaultmoving();
                break;
            case EagleAction.DownHillAttack:
                if (isNormalAtt)
                {
                    processdownhillNormalAtt();
                }
                else
                {
                    processdownhillattack();
                }
                break;
            case EagleAction.DownHill:
                processdownhill();
                break;
            case EagleAction.DownHillNext:
                processdownhillnext();
                break;
            case EagleAction.DownHillNext1:
                processdownhillnext1();
                break;
        }
    }
}
