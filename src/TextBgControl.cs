/*
 * Fades a UITexture's alpha from its current value to a target over a given time. settime starts a
 * fade, and Update does nothing while the start and target alphas are equal.
 */
using UnityEngine;

public class TextBgControl : MonoBehaviour {
	
	float timelimit, deltatime, alphato, alphafrom;
	
	public void settime(float time, float to)
	{
		alphafrom = GetComponent<UITexture>().alpha;
		alphato = to;
		
		timelimit = time;
		deltatime = 0;
	}
	// Use this for initialization
	void Start () {
		alphato = 0;
		alphafrom = 0;
		timelimit = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if(alphafrom == alphato) { return;}
		
		deltatime += Time.deltaTime;
		
		GetComponent<UITexture>().alpha = Mathf.Lerp(alphafrom, alphato, deltatime / timelimit);
	}
}
