using UnityEngine;

/// <summary>
/// Times a menu effect (LevelTraining's "ready" glow, QuestSuccessPopupUI's clear effect): the
/// effect object removes itself m_LifeTime seconds after it starts, or at once on Stop.
/// </summary>
public class VfxController : MonoBehaviour
{
	/// <summary>Seconds the effect lives; LevelTraining sets a huge value and ends it with Stop.</summary>
	public float m_LifeTime = 5.0f;

	float mTime;
	bool mStopped;

	void OnEnable()
	{
		mTime = 0f;
	}

	void Update()
	{
		if (mStopped)
			return;
		mTime += Time.deltaTime;
		if (mTime >= m_LifeTime)
			Stop();
	}

	/// <summary>Ends the effect now: its particles stop and the object goes.</summary>
	public void Stop()
	{
		if (mStopped)
			return;
		mStopped = true;
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++)
			particles[i].Stop();
		Destroy(gameObject);
	}
}
