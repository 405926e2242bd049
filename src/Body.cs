using UnityEngine;

/// <summary>
/// Empty Unity behaviour; its presence on an object is all it adds.
/// </summary>
public class Body : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
