/*
 * Deals one burst of skill damage to enemies inside the object's SphereCollider radius after a
 * delay. Update waits dameagestarttime seconds, hits once, then destroys only this component.
 * Start schedules destruction of the whole GameObject after removetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashEffect : MonoBehaviour
{
    public float starttime;
    public float dameagestarttime;
    public float damage;
    public E_DAMAGE_TYPE damagetype;

    public float stundamage;
    public float knockdamage;

    public SkillDamageInfo cSkillDamageInfo = null;
    public float removetime;

    void Start()
    {
        starttime = Time.time;
        Destroy(this.gameObject, removetime);

    }
    void Update()
    {
        if (Time.time - starttime > dameagestarttime)
        {
            List<Actor> actorList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

            if (actorList != null)
            {
                for (int i = 0; i < actorList.Count; i++)
                {
                    // The team comes from the skill's shooter, so cSkillDamageInfo must be set
                    // before the delay ends.
                    if (actorList[i].m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                        continue;

                    if (!actorList[i].gameObject.activeInHierarchy)
                        continue;

                    Actor actor = actorList[i].GetComponent<Actor>();

                    if (actor == null)
                        continue;

                    Vector3 v = actorList[i].transform.position - this.transform.position;
                    float mag = Mathf.Sqrt(v.x * v.x + v.z * v.z);
                    // The radius check uses only X and Z and takes the collider's radius value as
                    // it is, without the object's scale.
                    if (mag < this.gameObject.GetComponent<SphereCollider>().radius)
                    {
                        float currDamage = cSkillDamageInfo.Damage;

                        cSkillDamageInfo.Damage = actorList[i].GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                        actorList[i].OnSkillDameage(cSkillDamageInfo);

                        // Turns each hit actor to face the splash centre, keeping the actor's own
                        // height.
                        actor.transform.LookAt(new Vector3(this.transform.position.x, actor.transform.position.y, this.transform.position.z));

                        // Restores the base Damage so each actor is calculated from the same
                        // starting value.
                        cSkillDamageInfo.Damage = currDamage;

						actorList[i].m_stunP += stundamage;
                    }
                }
            }
            // Destroying the component rather than the GameObject stops the checks, so damage
            // lands once while the object remains until removetime.
            Destroy(this);
        }
    }
}
