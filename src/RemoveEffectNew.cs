/*
 * Keeps an effect for m_LifeTime seconds, fades the _TintColor alpha of its child particle
 * materials to zero over about one second, then destroys the object one second later.
 */
using UnityEngine;
using System.Collections;

public class RemoveEffectNew : MonoBehaviour {

    ParticleSystem[] m_ParticleSystems;

    public float m_LifeTime = 2.0f;

	void Start () {
        // Particle systems are gathered once at Start; ones added later are not faded.
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        StartCoroutine(DestoryEffect(m_LifeTime));
	}
	
	void Update () {
	
	}

    IEnumerator DestoryEffect(float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);

        float alpha = 1.0f;
        // Alpha drops by frame time each frame from 1, so the fade lasts about one second;
        // materials without _TintColor keep their look.
        while (alpha > 0)
        {
            alpha -= Time.deltaTime;
            for (int i = 0; i < m_ParticleSystems.Length; i++)
            {
                for (int j = 0; j < m_ParticleSystems[i].renderer.materials.Length; j++)
                {
                    if (m_ParticleSystems[i].renderer.materials[j].HasProperty("_TintColor"))
                    {
                        Color c = m_ParticleSystems[i].renderer.materials[j].GetColor("_TintColor");
                        c.a = alpha;
                        m_ParticleSystems[i].renderer.materials[j].SetColor("_TintColor", c);
                    }
                }
            }

            yield return null;
        }


        // Total lifetime is about m_LifeTime plus two seconds.
        Destroy(gameObject, 1.0f);
    }
}
