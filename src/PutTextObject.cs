/*
 * Reveals a text panel by widening its clip region from 0 to 810 over the fade-in time. It then
 * lowers the panel alpha to zero over the fade-out time and destroys the object. settime supplies
 * both durations and restarts the clock.
 */
using UnityEngine;

public class PutTextObject : MonoBehaviour {
	
	float fadeintime, fadeouttime;
	float currenttime;
	
	public void settime(float fadein, float fadeout)
	{
		currenttime = 0;
		fadeintime = fadein;
		fadeouttime = fadeout;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		currenttime += Time.deltaTime;
		
		float fadeout_alpha = 0;
		
		float fadein_alpha = currenttime / fadeintime;
		if(fadein_alpha > 1)
			fadein_alpha = 1;
		
		if(fadein_alpha == 1)
		{
			fadeout_alpha = (currenttime - fadeintime) / fadeouttime;
			
			if(fadeout_alpha > 1)
				fadeout_alpha = 1;
			
			GetComponent<UIPanel>().alpha = 1.0f - fadeout_alpha;
		}

		// Halfway through the fade-in the offset is -202.5 and the width 405, so the clip's left
		// edge stays fixed while it widens to the right.
		GetComponent<UIPanel>().clipOffset = new Vector2(-810/2 + 810/2 * fadein_alpha, 
		                                                                    GetComponent<UIPanel>().clipOffset.y);
		GetComponent<UIPanel>().baseClipRegion = new Vector4(GetComponent<UIPanel>().baseClipRegion.x, GetComponent<UIPanel>().baseClipRegion.y, 
		                                                                           810 * fadein_alpha, GetComponent<UIPanel>().baseClipRegion.w);
		
		if(fadeout_alpha == 1)
			Destroy(gameObject);
	}
}
