/*
 * Runs DataLoader.Load to completion, then gets the SoundManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnPlaySound : MonoBehaviour 
{

	// Use this for initialization
	IEnumerator Start()
	{ 
		yield return StartCoroutine( DataLoader.Load( ) );

		SoundManager.GetInstance( );
	}
}
