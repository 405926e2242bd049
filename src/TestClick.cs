/*
 * Clicking this object's collider enables its Animator and plays the Treasure_Shake01 state.
 */
using UnityEngine;

public class TestClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown()
	{
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().Play("Treasure_Shake01");
	}
}
