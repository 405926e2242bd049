/*
 * Destroys its own GameObject when Start runs, before any Update.
 */
using UnityEngine;

public class DestoryStart : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
        Destroy(gameObject);
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	

	}
}
