using UnityEngine;

/// <summary>
/// Empty Unity behaviour with no logic; it does nothing beyond being attached.
/// </summary>
public class DieBody : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
