using UnityEngine;

/// <summary>
/// Holds one object reference and has no behaviour of its own.
/// </summary>
public class EffectShooter : MonoBehaviour {

	public GameObject goShotter;
    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
