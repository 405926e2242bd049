/*
 * Swaps a block's base particles for its change particles. OnEnable plays the base set and stops
 * the change set, and ChangeBlockEffect does the reverse, then destroys the GameObject after a
 * delay.
 */
using System.Collections;
using UnityEngine;

public class ZoneBlockChangeEffect : MonoBehaviour
{
	public GameObject m_Base;
	public GameObject m_Change;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnEnable()
	{
		ParticleSystem[] psts = m_Base.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < psts.Length; ++i)
		{
			psts[i].Play();
		}
		psts = m_Change.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < psts.Length; ++i)
		{
			psts[i].Stop();
		}
	}

	public void ChangeBlockEffect()
	{
		ParticleSystem[] psts = m_Base.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < psts.Length; ++i)
		{
			psts[i].Stop();
		}

		psts = m_Change.GetComponentsInChildren<ParticleSystem>();
		// The delay is the duration of the last change system in the array, not the longest; with
		// no systems it stays 0.
		float delaytime = 0f;
		for(int i=0; i < psts.Length; ++i)
		{
			psts[i].Play();
			delaytime = psts[i].duration;
		}
		StartCoroutine(DelayDestroy(delaytime));
	}

	IEnumerator DelayDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
