/*
 * Bat checks its HP first in UpdateAttack and sends DIE at 0 or below. Otherwise it sends
 * ATTACK_COMPLETED once animControler reports that the named attack animation is no longer
 * playing. BeginAttack only resolves the animation name.
 */
using UnityEngine;

public class Bat : Enemy
{
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
    public override void BeginAttack()
    {
        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;

        if (pName == "skill02")
        {

        }
    }
    public override void UpdateAttack()
    {
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        string pName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

        if (null == pName)
            return;
        if (!animControler.IsPlaying(pName))
        {
            m_ai.SendEvent("ATTACK_COMPLETED");
        }
        else
        {

        }

    }
}
