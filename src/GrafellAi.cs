using UnityEngine;
/// <summary>
/// Uses the base boss behaviour unchanged.
/// </summary>
public class GrafellAi : BaseBossAi {

	// Use this for initialization
	void Start () {
		
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
