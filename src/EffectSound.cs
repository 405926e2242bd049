/*
 * Plays one sound effect per spawn: when the object starts, a coroutine waits DelayTime seconds
 * and then hands SoundID to the shared SoundManager queue.
 */
using UnityEngine;
using System.Collections;

///////////////////////////////////////////////////////////////////////////////
// 이펙트사운드.
///////////////////////////////////////////////////////////////////////////////
public class EffectSound : MonoBehaviour 
{
	public int SoundID;
	public float DelayTime;
	private float CurTime;
	
	// -----------------------------------------------------------------------
	// 딜레이 후 사운드 플레이.
	private void Start () 
	{
		StartCoroutine( PlaySound(DelayTime) );
	}
	// -----------------------------------------------------------------------
	private void Update ()
	{
	}
	// -----------------------------------------------------------------------
	IEnumerator PlaySound(float delay)
	{
		yield return new WaitForSeconds(delay);

        // Passing this object lets SoundManager skip the sound inside a dungeon when it is more
        // than 20 units from the local player.
        SoundManager.Instance.Play(SoundID, gameObject);
	}
	// -----------------------------------------------------------------------
	void OnEnable()
	{
	}
}
