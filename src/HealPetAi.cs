/*
 * AI for a healing pet that targets the teammate in attack range with the lowest HP fraction,
 * falling back to its parent when nobody qualifies. findtargets collects active, living, injured
 * teammates, and FindTarget picks among them by horizontal distance and HP ratio. beginattack and
 * checkvisibleattack both refuse a dead or full-HP target. UpdateAiStatus stores FindTarget's
 * result in m_target, then chooses Attack or ToTarget from the distance and the second attack
 * range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class HealPetAi : PetAI2
{
    protected override GameObject FindTarget(float detectRange, FindBase findBase = FindBase.PARENT)
    {
        // Both arguments are overwritten, so the caller's range has no effect and the pet's
        // AtkRange is used instead.
        detectRange = m_Pet.m_Data.AtkRange;
        findBase = FindBase.ME;

        List<Actor> actors = findtargets();
        if (actors == null) return parent;
        if (actors.Count == 0) return parent;
        // m_targets_visible is emptied here and not refilled by this method.
        m_targets_visible.Clear();

        int i;
        int minhpman = -1;
        float hp = 0f;
        for (i = 0; i < actors.Count; i++)
        {
            if (!actors[i].gameObject.activeInHierarchy)    // 비 활성화면 범위에서 제외시킨다.
                continue;

            if (actors[i].IsActorState(E_ACTOR_STATE.Death))
                continue;

            // Only living, injured actors qualify. Distance is measured on x and z only, ignoring
            // height.
            if (actors[i].m_hp > 0 && actors[i].m_hp < actors[i].m_fullhp)
            {
                float dis = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(actors[i].transform.position.x, actors[i].transform.position.z));
                if (dis > m_Pet.m_Data.AtkRange)
                    continue;

                if (minhpman < 0)
                {
                    minhpman = i;
                    // The choice is made by HP fraction, not raw HP. 400/1000 = 0.4 beats 300/400
                    // = 0.75, so the actor with more HP is chosen. On ties the earlier actor is
                    // kept, because only a strictly lower ratio replaces it.
                    hp = actors[i].m_hp / actors[i].m_fullhp;
                }
                else
                {
                    if (hp > actors[i].m_hp / actors[i].m_fullhp)
                    {
                        minhpman = i;
                        hp = actors[i].m_hp / actors[i].m_fullhp;
                    }
                }
            }
        }
        
        if (minhpman > -1)
        {
            return actors[minhpman].gameObject;
        }

        return parent;
    }

    protected override List<Actor> findtargets()
    {
        // m_targets is cleared and refilled on every call, and the list returned is that same
        // field.
        List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        m_targets.Clear();
        foreach (Actor actor in targets)
        {
            if (!actor.gameObject.activeInHierarchy) // 비 활성화면 범위에서 제외시킨다.
                continue;

            if (actor.IsActorState(E_ACTOR_STATE.Death))
                continue;

            // Only same-team actors with 0 < m_hp < m_fullhp are kept.
            if (base.GetComponent<Actor>().m_eTeam == actor.GetComponent<Actor>().m_eTeam)
            {
                if (actor.GetComponent<Actor>().m_hp < actor.GetComponent<Actor>().m_fullhp)  // 최대 에이치피보다 큰사람들은 탈락시킨다.
                {
                    if (actor.GetComponent<Actor>().m_hp > 0)
                        m_targets.Add(actor.GetComponent<Actor>());
                }
            }
        }
        return m_targets;
    }

    protected override void beginattack()
    {
        // No heal animation starts against a dead or full-HP target. A null target still plays the
        // animation, just without turning.
        if (m_target != null)
        {
            if (m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
                return;
            if (m_target.GetComponent<Actor>().m_hp >= m_target.GetComponent<Actor>().m_fullhp)
                return;
        }

        if (m_target != null)
        {
            Quaternion rot = new Quaternion(0, 0, 0, 0);
            float x = m_target.transform.position.x - transform.position.x;
            float y = m_target.transform.position.z - transform.position.z;
            // Atan2 of the x/z offset gives an angle from +x, and -deg + 90 turns it into a Y
            // rotation from +z. A target straight along +z (x 0, y 1) gives 90 degrees, so the Y
            // rotation is 0.
            float rad = Mathf.Atan2(y, x);
            float deg = 180f * rad / 3.14159274f;
            rot.eulerAngles = new Vector3(0, -deg + 90, 0);
            transform.rotation = rot;
        }

        // The action value 9 is cast directly. The name attack01 is stored on the pet before the
        // same animation is played.
        int action = 9;
        GetComponent<Pet>().m_action = (Actor.Action)action;
        GetComponent<Pet>().currentanimationname = new StringBuilder().AppendFormat("attack0{0}", 1).ToString();
        animControler.Play(new StringBuilder().AppendFormat("attack0{0}", 1).ToString());
    }

    protected override bool checkvisibleattack()
    {
        if (m_target == null)
            return false;
        if (m_target.GetComponent<Actor>().m_hp >= m_target.GetComponent<Actor>().m_fullhp)
            return false;
        if (m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
            return false;

        return true;
    }

    protected virtual void UpdateAiStatus()
    {
        float sagltargetDistance = 5f;

        GameObject o = null;

        // parentGap is set to 1 before searching. FindTarget ignores the 5 passed in and uses
        // AtkRange instead.
        parentGap = 1f;
        o = FindTarget(sagltargetDistance, FindBase.PARENT); // 보호대상

        m_target = o;

        // A dead pet always gets ToTarget. Otherwise the horizontal distance decides: with
        // m_attackrange[1] at 3, a target 2 away gives Attack and one 4 away gives ToTarget.
        if (m_Pet.IsActorState(E_ACTOR_STATE.Death))
        {
            mStatus = AI_Status.ToTarget;
        }
        else
        {
            // 거리 계산 최적화 
            Vector3 vMove = m_target.transform.position - m_Pet.transform.position;
            float vDistance = Mathf.Sqrt(vMove.x * vMove.x + vMove.z * vMove.z);

            float dis = m_Pet.m_attackrange[1];
            if (vDistance < dis)
            {
                mStatus = AI_Status.Attack;
            }
            else
            {
                mStatus = AI_Status.ToTarget;
            }
        }
    }
}
