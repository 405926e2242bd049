/*
 * Pulses skill damage at enemies within the SphereCollider radius, once per repeattime seconds
 * after an initial delay. Update counts down the delay, deals damage on each frame where the pulse
 * timer is zero, and resets the timer once it reaches repeattime.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashEffectRepeat : MonoBehaviour
{
    public float repeattime;
    public float time;

    public float damage;
    public E_DAMAGE_TYPE damagetype;

    public float stundamage;
    public float knockdamage;

    public SkillDamageInfo cSkillDamageInfo = null;

    public float startdelaytime;
    public float curstartdelaytime;

    /// <summary>
    /// At zero or below, Start schedules no destruction.
    /// </summary>
    public float lifetime = -1;
    public virtual void Start()
    {
        time = 0;

        if (lifetime > 0)
        {
            Destroy(gameObject,lifetime + startdelaytime);	// 라이프 타임에 딜레이 타임(attackDelay)를 더해주자.
        }
	}

    public virtual void Update()
    {
        // curstartdelaytime is never reset, so the delay applies only once.
        curstartdelaytime += Time.deltaTime;
        if (curstartdelaytime < startdelaytime)
        {
            return;
        }

        // A pulse fires on the first frame after the delay and on each frame after a reset. For
        // example, repeattime 0.5 at 60 fps gives a pulse about every 30 frames.
        if (time == 0)
        {
            List<Actor> actorList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

            if (actorList != null)
            {
                for (int i = 0; i < actorList.Count; i++)
                {
                    if (actorList[i].m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                        continue;

                    if (!actorList[i].gameObject.activeInHierarchy)
                        continue;

                    Actor actor = actorList[i].GetComponent<Actor>();

                    if (actor == null)
                        continue;

                    Vector3 v = actorList[i].transform.position - this.transform.position;
                    float mag = Mathf.Sqrt(v.x * v.x + v.z * v.z);
                    // Distance ignores height and is compared with the collider's unscaled radius.
                    if (mag < this.gameObject.GetComponent<SphereCollider>().radius)
                    {
                        float currDamage = cSkillDamageInfo.Damage;

                        cSkillDamageInfo.Damage = actorList[i].GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);

                        actorList[i].OnSkillDameage(cSkillDamageInfo);
						
                        actor.transform.LookAt(new Vector3(this.transform.position.x, actor.transform.position.y, this.transform.position.z));

                        // Restores the base Damage so every actor and every pulse is calculated
                        // from the same starting value.
                        cSkillDamageInfo.Damage = currDamage;

						// Stun accumulates on the actor with each pulse that reaches it.
						actorList[i].m_stunP += stundamage;
                    }
                }
            }
        }
        time += Time.deltaTime;
        if (time >= repeattime)
        {
            time = 0;
        }
    }
}
