/*
 * Holds an inspector-assigned array of GameObjects; Start and Update contain no code.
 */
using UnityEngine;

public class DestroyChildCaseEnemyDie : MonoBehaviour {

	public GameObject[] DestoryGo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
