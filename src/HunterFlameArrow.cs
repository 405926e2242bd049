/*
 * Maintains a flame strip from this object out to the moving object moveOBj: each frame the box
 * trigger is stretched to cover the gap, fire effects are dropped on the ground under moveOBj at a
 * fixed interval, and enemy actors inside the trigger are collected. Every half second the
 * collected actors take the skill damage. OnTriggerEnter and OnTriggerExit keep the obj list in
 * step with the box, which Damage reads; Start removes the whole object after removetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class HunterFlameArrow : MonoBehaviour {
    public GameObject moveOBj;
    public float m_speed;
    public float moveOBjDestroyTime = 0;
    public float lifeTime = 0.5f;
    public float stundamage = 0;
    public float knockdamage = 0;
    public SkillDamageInfo cSkillDamageInfo;
    private float DamageDelay = 0;
    /// <summary>
    /// OnTimer interval in seconds.
    /// </summary>
    private float timerDelay = 0.05f;
    /// <summary>
    /// Starting below zero delays the first fire effect: the first OnTimer runs after 0.07 s, then
    /// every 0.05 s.
    /// </summary>
    private float timer = -0.02f;
    public float removetime;


    /// <summary>
    /// Enemy actors currently inside the trigger box, filled by OnTriggerEnter and emptied by
    /// OnTriggerExit.
    /// </summary>
    public List<GameObject> obj = new List<GameObject>();  

	void Start () {
        Destroy(gameObject, removetime);
	}
	
	void Update () {
        if (moveOBj != null)
        {
            // Moves m_speed units per frame along moveOBj's local z, not scaled by frame time.
            moveOBj.transform.Translate(new Vector3(0, 0, m_speed));
            BoxCollider col = GetComponent<BoxCollider>();
            Vector3 center = GetComponent<BoxCollider>().center;
            // The box grows along local z to the head's distance and is centred halfway; a head 6
            // units away gives size z 6 and center z 3.
            float length = Vector3.Distance(moveOBj.transform.position, transform.position);
            col.size = new Vector3(col.size.x, col.size.y, length);
            col.center = new Vector3(col.center.x, col.center.y, length / 2.0f);

            timer += Time.deltaTime;
            if (timer >= timerDelay)
            {
                timer = 0.0f;
                OnTimer();
            }
            moveOBjDestroyTime += Time.deltaTime;
            // Once lifeTime has passed moveOBj is destroyed, after which the null check above
            // stops the stretching and fire effects while damage ticks continue.
            if (lifeTime < moveOBjDestroyTime) 
            { 
                Destroy(moveOBj, 0.1f);
            }
        }
        // Damage fires roughly every 0.5 s, counted by frame time whether or not moveOBj still
        // exists.
        if (DamageDelay < 0.5f)
        {
            DamageDelay += Time.deltaTime;
        }
        else 
        {
            DamageDelay = 0;
            Damage();

            // The two translations cancel out, leaving the position unchanged.
            transform.Translate(new Vector3(0, 0, 0.1f));
            transform.Translate(new Vector3(0, 0, -0.1f));
        }
	}

    void OnTimer()
    {
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("GROUND");
        Vector3 vLoc = new Vector3(moveOBj.transform.position.x, moveOBj.transform.position.y, moveOBj.transform.position.z);
        // Casts down from 10 units above the head over 50 units against the GROUND layer; on a hit
        // the effect sits 0.2 units above the ground, otherwise at the head's own position.
        if (Physics.Raycast(vLoc + new Vector3(0, 10, 0), Vector3.down, out hit, 50.0f, layerMask))
        {
            vLoc = hit.point + new Vector3(0, 0.2f, 0);
        }

        // Exactly 3.0 selects the 3-second fire effect; any other removetime uses the 8-second
        // one.
        if (removetime == 3.0f)
        {
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Hawkeye_Skill03_Fire01_3Sec");
            obj.transform.position = vLoc;
            obj.layer = LayerMask.NameToLayer("GoInDungeon");
        }
        else
        {
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Hawkeye_Skill03_Fire01_8Sec");
            obj.transform.position = vLoc;
            obj.layer = LayerMask.NameToLayer("GoInDungeon");
        }
    }

    void Damage()
    {

        for (int i = 0; i < obj.Count; i++)
        {
            // Entries whose actor has been destroyed compare equal to null and are skipped.
            if (obj[i] != null)
            {
                // GetDamageCalc's result overwrites Damage, so the base value is saved and
                // restored to keep each actor and each tick starting from the same base.
                float temp = cSkillDamageInfo.Damage;
                cSkillDamageInfo.Damage = obj[i].GetComponent<Actor>().GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, 
                    cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
                obj[i].GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo);
                cSkillDamageInfo.Damage = temp;
            }
        }
    }

    void removeobject()
    {
        Destroy(moveOBj);
    }

    void OnTriggerEnter(Collider col)
    {
        Actor other = col.gameObject.GetComponent<Actor>();
        if (other == null)
            return;
        if (other.m_hp <= 0)
            return;
        if (other.IsActorState(E_ACTOR_STATE.Death))
            return;

        if (other.m_eTeam != cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam )
        {
            obj.Add(col.gameObject);
        }
    }

    void OnTriggerExit(Collider col) { 
        for(int i = 0 ; i < obj.Count ; i++){
            if(obj[i] == col.gameObject)
            {
                // Removes only the first matching entry.
                obj.RemoveAt(i);
                return;
            }
        }
    }
}
