/*
 * Destroys its own GameObject `time` seconds after Start runs.
 */
using UnityEngine;

public class DestroyDelay : MonoBehaviour 
{

	public float time;
	// Use this for initialization
	void Start () 
	{
		Destroy(gameObject, time);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
