/*
 * Deals the skill02 hit once, in Start when this object spawns, to active opposing actors near a
 * point ahead of it. The Endarasa is looked up in Awake, which runs before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Endarasa_Skill2 : MonoBehaviour
{
    Endarasa mEndrasa;

    private void Awake()
    {
        mEndrasa = GameObject.FindObjectOfType<Endarasa>();
    }
    
    void Start()
    {
        if (mEndrasa == null)
            return;

        bossskill skill = mEndrasa.m_skills.getskillfromanimation("skill02");
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();

        bool isCritical = false;

        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == mEndrasa.m_eTeam)
                continue;

            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;

            // Distance is measured on the ground plane to a point 2 units ahead, so the area is a
            // circle of radius 2 reaching from this object to 4 units ahead. An actor 3.5 ahead
            // and 1 to the side is about 1.8 away, so it is hit.
            Vector3 dis = allactor[i].transform.position - (transform.position + transform.forward * 2);
            float magnitude = Mathf.Sqrt(dis.x * dis.x + dis.z * dis.z);
            
            if (magnitude < 2)
            {
                float fDamage = allactor[i].GetDamageCalc(mEndrasa.m_fWeaponDamage, ref isCritical, (E_DAMAGE_TYPE)skill.mobskilldata.damagetype, mEndrasa.gameObject, null, null, null);

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, mEndrasa.gameObject, mEndrasa.m_eTeam, fDamage, mEndrasa.gameObject.transform.forward);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }
        }
    }
}
