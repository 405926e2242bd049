using UnityEngine;

/// <summary>
/// A hit effect placed where a blow lands (Actor.OnDameageEffect and friends turn it on): it plays
/// its particles and removes its object after m_LifeTime seconds.
/// </summary>
public class HitEffect : MonoBehaviour
{
	public float m_LifeTime = 1.0f;

	void OnEnable()
	{
		ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
		if (particle != null)
			particle.Play();

		Destroy(gameObject, m_LifeTime);
	}
}
