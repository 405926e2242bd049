/*
 * Calls UpdateSpline on the attached Spline every frame, in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class testspline : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Spline>().UpdateSpline();
	}
}
