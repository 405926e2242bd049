using UnityEngine;

/// <summary>
/// Casts two rays along +Z from fixed world points. Whatever list item they hit gets MoveBelowHighest(50) at
/// the top edge and MoveAboveLowest(0) at the bottom edge.
/// </summary>
public class ScrollListController : MonoBehaviour {
	private Vector3 topVec = new Vector3();
	private Vector3 bottomVec = new Vector3();
	
	RaycastHit Rhit;
	private Ray topRay;
	private Ray bottomRay;
	// Use this for initialization
	void Start () {
		topVec = new Vector3(0,1,-1);
		
		bottomVec = new Vector3(0,-2,-1);

		topRay = new Ray(topVec, Vector3.forward);
		bottomRay = new Ray(bottomVec,Vector3.forward);
	}
	
	void FixedUpdate () {
		if(Physics.Raycast(topRay.origin, topRay.direction, out Rhit,10)){
			// Any collider within 10 units must have a SetActiveGrid component, or this throws.
			Rhit.collider.gameObject.transform.GetComponent<SetActiveGrid>().MoveBelowHighest(50);
			
		}
		if(Physics.Raycast(bottomRay.origin, bottomRay.direction, out Rhit,10)){
			Rhit.collider.gameObject.transform.GetComponent<SetActiveGrid>().MoveAboveLowest(0);
		}
		
		
		
		Debug.DrawRay(topVec,Vector3.forward*10,Color.red);
		Debug.DrawRay(bottomVec,Vector3.forward*10,Color.red);
	}
}
