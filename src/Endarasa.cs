/*
 * Runs a boss that fades, teleports and dashes. Each frame, Update advances any pending
 * straight-line move through MoveAttack and pushes the alpha field into each skinned mesh's _Alpha
 * value. When the first attack clip ends, UpdateAttack hides the boss, loops a cycle clip and
 * starts SkillAction. SkillAction teleports the boss, makes four one-second dashes at the local
 * player using the shared fields mFrom, mTo, mCurTime and mMoveTime, then lands beside the player
 * and plays down01. OnMoveStart and OnMoveEnd drive the same move fields, and OnSkill_06 runs a
 * timed outline and a series of effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Endarasa : Enemy
{
    /// <summary>
    /// Written to every mesh material each frame, so changing it fades the whole body.
    /// </summary>
    public float alpha;
    
    public SkinnedMeshRenderer[] meshes;
    public bool hidenflag = false;

    private List<GameObject> mCheckAttack = new List<GameObject>();

    /// <summary>
    /// A move is pending while mMoveTime is non-zero; MoveAttack lerps from mFrom to mTo over
    /// mMoveTime seconds as mCurTime grows.
    /// </summary>
    Vector3 mFrom;
    Vector3 mTo;
    float mCurTime;
    float mMoveTime;

    public void Hiden()
    {
        hidenflag = true;
    }

    public override void Init()
    {
        // Filled before base.Init; Update reads this array every frame, so Init must run first.
        meshes = GetComponentsInChildren<SkinnedMeshRenderer>();

        base.Init();
    }

    public override void Update()
    {
        MoveAttack();

        foreach (SkinnedMeshRenderer sm in meshes)
        {
            sm.material.SetFloat("_Alpha", alpha);
        }
        
        base.Update();
    }

    public override void BeginAttack()
    {

        
    }

    public override void UpdateAttack()
    {

        // A dead boss leaves the attack through DIE before any clip logic runs.
        if (m_hp <= 0)
        {
            m_ai.SendEvent("DIE");
            return;
        }

        string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
        if (animationname == null)
        {
            return;
        }

        if (animControler.IsPlaying() == false)
        {
            switch (animationname)
            {
                case "skill01": // 즉시 반응형
                    SetVisible(false);
                    // The Loop wrap mode keeps the cycle clip playing, so this branch does not run
                    // again; the coroutine ends the cycle by switching to down01.
                    animation["skill01cycle"].wrapMode = WrapMode.Loop;
                    animControler.Play("skill01cycle");
                    m_ai.GetComponent<EnemyAi>().attackanimationname = "skill01cycle";
                    StartCoroutine(SkillAction());
                    break;
                case "skill01cycle":
                    break;
                default:
                    m_ai.SendEvent("ATTACK_COMPLETED");
                    break;
            }
        }
        else
        {
            switch (animationname)
            {
                case "skill01cycle":break;
            }
        }

    }

    IEnumerator SkillAction()
    {
        int count = 0;

        yield return new WaitForSeconds(1f);

        Quaternion rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
        Vector3 direction = rotation * Vector3.forward;
        Vector3 target = transform.position + (direction * 10f);
        bool isSuccess = false;
        // Tries random headings, one a frame, until a ray from 5 units above the target, cast 10
        // units down, hits one of the listed layers.
        do
        {
            rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
            direction = rotation * Vector3.forward;
            target = transform.position + (direction * 10f);

            int layerMask = (1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain"));

            if (Physics.Raycast(target + new Vector3(0, 5f, 0), Vector3.down, 10f, layerMask))
            {
                isSuccess = true;
            }
            else
            {
                yield return null;
            }
        }
        while (isSuccess == false);

        // Teleports while hidden, since SetVisible(false) ran before the coroutine started.
        transform.position = target;


        // Four dash passes, each about one second of movement followed by a one-second hidden
        // pause.
        while (count < 4)
        {
            mCheckAttack.Clear();

            SetVisible(true);

            direction = gamemanager.Instance.localplayer.transform.position - transform.position;

            mFrom = transform.position;
            // The target is 20 units along the direction to the player, including any height
            // difference; MoveAttack covers it in one second.
            mTo = transform.position + (direction.normalized * 20f);
            mMoveTime = 1f;
            mCurTime = 0f;

            // Effect slot 21 is parented to its anchor with a reset transform so it travels with
            // the boss; it is destroyed when the pass ends.
            GameObject go1 = BiSingleton<EffectMgr>.Instance.GetEffect(GetComponent<EffectChild>().effects[21],true);
            go1.transform.parent = GetComponent<EffectChild>().effectposition[21];
            go1.transform.localPosition = Vector3.zero;
            go1.transform.localRotation = Quaternion.identity;
            go1.transform.localScale = Vector3.one;
            

            // Waits for MoveAttack, which runs in Update and sets mMoveTime to zero once the time
            // is up.
            while (IsMoveEnd() == false)
            {
                yield return null;
            }

            GameObject.Destroy(go1);

            count++;

            SetVisible(false);
            yield return new WaitForSeconds(1f);
        }

        Vector3 userPos = gamemanager.Instance.localplayer.transform.position;

        isSuccess = false;

        // Landing spot: a random point 2 units from where the player stood, retried each frame
        // until a ray hits the GROUND layer.
        do
        {
            rotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
            direction = rotation * Vector3.forward;
            target = userPos + (direction * 2f);

            if (Physics.Raycast(target + new Vector3(0, 5f, 0), Vector3.down, 10f, 1 << LayerMask.NameToLayer("GROUND")))
            {
                isSuccess = true;
            }
            else
            {
                yield return null;
            }
        }
        while (isSuccess == false);

        transform.position = target;
        transform.LookAt(new Vector3(userPos.x, transform.position.y, userPos.z));

        SetVisible(true);

        // Setting attackanimationname passes the chain back to UpdateAttack, which checks the new
        // clip on later frames.
        m_ai.GetComponent<EnemyAi>().attackanimationname = "down01";
        animControler.Play("down01");
    }

    void OnSkill_06()
    {
        bossskill skill = m_skills.getskillfromanimation("skill06");
        CheckMyBuff(skill);
        angryoutlinesetmaterial(gameObject, true,new Color(0.1f, 0.1f, 0.1f));

        if (skill != null && skill.mobskilldata != null)
        {
            // Both coroutines need skill data; without it, this method does not turn off the
            // outline set above.
            StartCoroutine(Skill_06_End(skill.mobskilldata.lifetime));
            StartCoroutine(ActiveSkill_06());
        }
    }

    private IEnumerator Skill_06_End(float time)
    {
        // A lifetime of 0 leaves the outline on; otherwise it is cleared after that many seconds.
        if (time == 0)
            yield break;

        yield return new WaitForSeconds(time);
        angryoutlinesetmaterial(gameObject, false);
    }

    private IEnumerator ActiveSkill_06()
    {
        EffectChild effectCtrl = GetComponent<EffectChild>();

        string[] effects = effectCtrl.effects;
        Transform[] effectposition = effectCtrl.effectposition;

        for (int i = 0; i < 5; i++)
        {
            // Integer Random.Range excludes the maximum, so the index is 4 to 15, and the effects
            // and effectposition arrays need at least 16 entries. Effects spawn at 0, 3, 6, 9 and
            // 12 seconds.
            int index = UnityEngine.Random.Range(4, 16);

            BiSingleton<EffectMgr>.Instance.GetEffect(effects[index], effectposition[index].position, effectposition[index].rotation, true);
            yield return new WaitForSeconds(3);
        }
    }

    void OnMoveStart()
    {
        List<Actor> allactor = ZoneMng.Instance.GetAllActor();
        List<Actor> validactor = new List<Actor>();


        for (int i = 0; i < allactor.Count; i++)
        {
            if (allactor[i].m_eTeam == m_eTeam)
                continue;
            
            if (allactor[i].gameObject.activeInHierarchy == false)
                continue;
            validactor.Add(allactor[i]);
        }

        // With no opposing active actor, the move fields are left unchanged.
        if (validactor.Count == 0)
        {
            return;
        }

        mFrom = transform.position;
        // Aims at the chosen actor's current position; the move does not follow the actor
        // afterwards.
        mTo = validactor[Random.Range(0, validactor.Count)].transform.position;
        mMoveTime = 1f;
        mCurTime = 0f;
    }

    void OnMoveEnd()
    {
        mMoveTime = 0;
    }

    bool IsMoveEnd()
    {
        // A zero mMoveTime means no move is pending, and that counts as finished.
        if (mCurTime >= mMoveTime || mMoveTime == 0)
            return true;
        return false;
    }

    void MoveAttack()
    {
        if (mMoveTime == 0)
            return;

        mCurTime += Time.deltaTime;

        // Example: with mMoveTime 1, after 0.25 s the boss is a quarter of the way; the clamp
        // holds it at mTo once the rate passes 1.
        float rate = mCurTime / mMoveTime;

        Vector3 pos = Vector3.Lerp(mFrom, mTo, Mathf.Clamp01(rate));

        Vector3 dir = pos - transform.position;

        RaycastHit hit;
        int layerMask = (1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain"));
        // Casts a ray from just above the feet toward this frame's step. If an obstacle layer is
        // in the way, the step stops 1.1 times the controller radius short of the hit, for example
        // 0.55 units for a radius of 0.5.
        if (Physics.Raycast(transform.position + new Vector3(0,0.1f,0), dir.normalized, out hit, dir.magnitude, layerMask))
        {
            pos = hit.point - (dir.normalized * m_CharacterController.radius * 1.1f);
        }

        // Faces the step horizontally before moving, so the boss turns toward its travel
        // direction.
        transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
        transform.position = pos;

        if (IsMoveEnd())
        {
            mMoveTime = 0;
        }
    }
}
