/*
 * Deals one skill hit to the first actor of another team that enters its trigger, then destroys
 * itself; Start plays its particle system together with its children.
 */
using UnityEngine;

public class lightingshiled : MonoBehaviour {
    public SkillDamageInfo cSkillDamageInfo = null;//데미지계산
    /// <summary>
    /// Set on the first hit, so further trigger events before the Destroy takes effect are ignored.
    /// </summary>
    private bool m_bHit = false;

	void OnTriggerEnter(Collider col){
        if (!m_bHit && col.gameObject.GetComponent<Actor>() != null && col.gameObject.GetComponent<Actor>().m_eTeam != cSkillDamageInfo.m_eTeam)
        {
            m_bHit = true;
            // Damage is replaced by the result after the target's defense before the hit is
            // applied.
            cSkillDamageInfo.Damage = col.gameObject.GetComponent<Actor>().GetDamageCalc((int)cSkillDamageInfo.Damage,
                                                                    ref cSkillDamageInfo.bCritical,
                                                                    cSkillDamageInfo.DamageType,
                                                                    cSkillDamageInfo.goShotter,
                                                                    cSkillDamageInfo.eEffectType,
                                                                    cSkillDamageInfo.nEffectLifeTime,
                                                                    cSkillDamageInfo.nEffectValue);
            col.gameObject.GetComponent<Actor>().OnSkillDameage(cSkillDamageInfo);
            Destroy(this.gameObject);
        }
    }
	
	// Use this for initialization
	void Start () {
        particleSystem.Play(true);
    }
	
	// Update is called once per frame
	void Update () {
        
	}
}
