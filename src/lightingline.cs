using UnityEngine;

/// <summary>
/// Keeps a two-point line stretched between start and end every frame while both exist.
/// </summary>
public class lightingline : MonoBehaviour {
	public Transform start;//라인 시작 포지션
	public Transform end;//라인 끝 포지션

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (GetComponent<LineRenderer >()!= null && start != null && end != null) {
			GetComponent<LineRenderer >().SetPosition(0, start.position);
			GetComponent<LineRenderer >().SetPosition(1, end.position);
			
		}
	}
}
