/*
 * Boomerang bullet built on StraightBullet: it flies out, pauses, then flies back and is destroyed
 * at its starting point. A three-step state machine in SetTurnAroundStep and UpdateTurnAroundStep
 * runs before StraightBullet.Loop each frame, so movement always uses the direction the step has
 * just set. GoFront records m_BasePos and m_BaseDir, and the later steps and StraightBullet's
 * range check measure against them.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// TurnAroundBullet
///////////////////////////////////////////////////////////////////////////////
public class TurnAroundBullet : StraightBullet
{
    public class ActorInTriggerStay
    {
        public Actor actor;
        public float time = 0.0f;
    }

    public float m_fowardDistance;
    public float m_delayTimeAfterfowardarrival;
    private E_BULLET_TUNAROUND_STEP m_TurnAroundStep;
    private float m_CurTurnAroundStep;
    private float m_CurTurnAroundStepDamageTic;
    private Vector3 m_BaseDir;

    // -----------------------------------------------------------------------
    protected override void Init()
    {
        // Set before base.Init so that the start position and heading are captured before
        // StraightBullet's Init runs.
        SetTurnAroundStep(E_BULLET_TUNAROUND_STEP.GoFront);
        base.Init();
    }
    // -----------------------------------------------------------------------
    protected override void Loop()
    {
        UpdateTurnAroundStep();
        base.Loop();
    }
    // -----------------------------------------------------------------------
    private void SetTurnAroundStep(E_BULLET_TUNAROUND_STEP TurnAroundStep)
    {
        m_TurnAroundStep = TurnAroundStep;

        switch (m_TurnAroundStep)
        {
            case E_BULLET_TUNAROUND_STEP.GoFront:
                m_BasePos = transform.position;
                m_CurTurnAroundStep = 0.0f;
                m_BaseDir = m_dir;
                break;

            case E_BULLET_TUNAROUND_STEP.Delay:
                m_CurTurnAroundStep = 0.0f;
                // A zero direction halts StraightBullet's movement while the delay runs.
                m_dir = Vector3.zero;
                break;

            case E_BULLET_TUNAROUND_STEP.Back:
                // Reverses the recorded heading rather than the current m_dir, because Delay set
                // m_dir to zero.
                m_dir = -m_BaseDir;
                StopAllCoroutines();
                break;
        }
    }
    // -----------------------------------------------------------------------
    private void UpdateTurnAroundStep()
    {
        switch (m_TurnAroundStep)
        {
            case E_BULLET_TUNAROUND_STEP.GoFront:
                {
                    float distance = Vector3.Distance(m_BasePos, transform.position);
                    // Speed grows on the way out: starting from an m_Acc of 1, after one second
                    // m_Acc is about 2, so the bullet moves twice as fast. m_Acc is never reset,
                    // so the return leg keeps the speed reached here.
                    m_Acc += Time.deltaTime;
                    // Uses the full 3D distance from the start; the switch happens on the first
                    // frame past m_fowardDistance, so the bullet can overshoot by up to one
                    // frame's travel.
                    if (distance > m_fowardDistance)
                    {
                        SetTurnAroundStep(E_BULLET_TUNAROUND_STEP.Delay);
                    }
                }
                break;

            case E_BULLET_TUNAROUND_STEP.Delay:
                {
                    m_CurTurnAroundStep += Time.deltaTime;
                    if (m_CurTurnAroundStep > m_delayTimeAfterfowardarrival)
                    {
                        SetTurnAroundStep(E_BULLET_TUNAROUND_STEP.Back);
                    }
                }
                break;

            case E_BULLET_TUNAROUND_STEP.Back:
                {
                    float distance = Vector3.Distance(m_BasePos, transform.position);
                    // The bullet is destroyed once it reaches or passes its origin along the
                    // original heading.
                    if (distance <= 0f || Vector3.Dot(transform.position - m_BasePos, m_BaseDir) <= 0f)
                    {
                        GameObject.Destroy(gameObject, 0.2f);
                    }
                }
                break;
        }
    }
}
