/*
 * Delivers the skill03 hit of the scene's Endarasa through trigger events relayed from
 * OnTriggerchild components in its hierarchy. Its children start hidden and appear after 0.1
 * seconds. Hits count only after OnAttack has set mActive. Each new colliding object sets off one
 * round of damage to every active opposing actor and is then recorded so it cannot set off
 * another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Endarasa_Skill3 : MonoBehaviour
{
    Endarasa mEndarasa;

    List<GameObject> mCollisionList = new List<GameObject>();

    bool mActive = false;

    private void Awake()
    { 
        mEndarasa = GameObject.FindObjectOfType<Endarasa>();

        // GetComponentsInChildren includes this object itself, so a relay placed here is
        // subscribed too.
        OnTriggerchild[] childs = gameObject.GetComponentsInChildren<OnTriggerchild>();
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].onTriggerEnter += new OnTriggerchild.OnTrigger(OnTrigger);
        }
    }

    private void Start()
    {
        Show(false);
        StartCoroutine(DelayShow(true));
    }

    IEnumerator DelayShow(bool flag)
    {
        yield return new WaitForSeconds(0.1f);
        Show(flag);
    }

    void Show(bool flag)
    {
        // Only direct children are toggled; deeper objects follow their parent's active state.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            if (child != null)
            {
                child.gameObject.SetActive(flag);
            }
        }
    }

    void OnAttack()
    {
        mActive = true;
    }

    void OnTrigger(Collider collider)
    {
        if (mActive == false)
            return;

        // Each colliding object counts once for the life of this instance.
        if (mCollisionList.Contains(collider.gameObject))
            return;

        if (collider && mEndarasa != null)
        {
            bossskill skill = mEndarasa.m_skills.getskillfromanimation("skill03");

            List<Actor> allactor = ZoneMng.Instance.GetAllActor();

            bool isCritical = false;

            for (int i = 0; i < allactor.Count; i++)
            {
                if (allactor[i].m_eTeam == mEndarasa.m_eTeam)
                    continue;

                if (allactor[i].gameObject.activeInHierarchy == false)
                    continue;

                float fDamage = allactor[i].GetDamageCalc(mEndarasa.m_fWeaponDamage, ref isCritical, (E_DAMAGE_TYPE)skill.mobskilldata.damagetype, mEndarasa.gameObject, null, null, null);

                SkillDamageInfo skillDamageinfo = new SkillDamageInfo();
                skillDamageinfo.Set(skill, mEndarasa.gameObject, mEndarasa.m_eTeam, fDamage, mEndarasa.gameObject.transform.forward);
                allactor[i].OnSkillDameage(skillDamageinfo);
            }

            mCollisionList.Add(collider.gameObject);
        }
    }
}
