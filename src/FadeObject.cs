/*
 * Steps a UISprite through twelve frames named "Comp 1_00" to "Comp 1_11", one frame every 1/fps
 * seconds. setfade picks the start frame and the direction. A fade-out deactivates the object once
 * it has reached frame 0 and one more step has elapsed.
 */
using UnityEngine;

public class FadeObject : MonoBehaviour {
	
	int frame;
	float framerate, deltatime;
	int framedir;
	
	public void setfade(float fps, int fadetype)
	{
		if(fadetype > 0)
		{
			frame = 0;
		}
		else
		{
			frame = 11;
		}
		deltatime = 0;
		
		framedir = fadetype;
		framerate = 1.0f / (float)fps;
		GetComponent<UISprite>().spriteName = new System.Text.StringBuilder().AppendFormat("Comp 1_{0}", frame.ToString("00")).ToString();
		
	}
	// Update is called once per frame
	void Update () {
		deltatime += Time.deltaTime;
		if(deltatime > framerate)
		{
			if(framedir < 0 &&
				 frame == 0)
			{
				gameObject.SetActive(false);
				return;
			}
			deltatime = 0;
			frame += framedir;
			
			if(frame < 0) frame = 0;
			if(frame > 11) frame = 11;
			
			GetComponent<UISprite>().spriteName = new System.Text.StringBuilder().AppendFormat("Comp 1_{0}", frame.ToString("00")).ToString();
		}
	}
}
