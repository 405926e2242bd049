/*
 * Plays an opening sequence from a text asset, one command per line with comma- or
 * semicolon-separated fields. Each Update calls processline, which waits until the elapsed time
 * exceeds the wait set by the previous command and then runs the next line. A line can set a
 * background texture, spawn a fading text label, start a fade in or out, or fade the dialog
 * backdrop.
 */
using UnityEngine;

public class OpeningScript : MonoBehaviour {
	
	public TextAsset script;
	int currentline;
	public UITexture background;
	string[] lines;
	public float waitdelta, waitlimit;
	
	public GameObject scriptobject;
	public Transform scriptparent;
	public GameObject fadeobject;

	public TextBgControl dialogback;
	
	// Use this for initialization
	void Start () {
		currentline = 0;
		// Blank lines are dropped, so they never count as commands.
		lines = script.text.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		processline();
		waitdelta = 0;
		waitlimit = 0;
	}
	
	void OnDestroy()
	{
		background = null;
	}

	void processline () {
		waitdelta+= Time.deltaTime;
		if(waitdelta > waitlimit)
		{
			waitdelta = 0;
			waitlimit = 0;
		}else
		{
			return;
		}
		
		if(currentline < lines.Length)
		{
			waitdelta = 0;
			string line = lines[currentline];
			
			
			string[] testsplit;
			testsplit = line.Split(new char[]{',', ';'}, 
			                       System.StringSplitOptions.RemoveEmptyEntries);
			// An unknown command name matches no case but still advances currentline.
			switch(testsplit[0])
			{
			case "SetBackGroundImage":
				string filename = new System.Text.StringBuilder().AppendFormat("Opening/{0}", testsplit[1]).ToString();
				Texture _t = Resources.Load(filename) as Texture;
				
				background.mainTexture = _t;
				
				break;
			case "PutText":
				GameObject newobj = Instantiate(scriptobject) as GameObject;
				newobj.transform.parent = scriptparent;
				newobj.transform.localScale = new Vector3(1,1,1);
				newobj.transform.localPosition = new Vector3(0,0,0);
				newobj.GetComponent<PutTextObject>().settime(float.Parse(testsplit[1]), float.Parse(testsplit[2]));
				newobj.GetComponentInChildren<UILabel>().text = testsplit[4];

				waitdelta = 0;
				// PutText fields are the fade-in time, the fade-out time, the wait before the next
				// line, and then the text.
				waitlimit = float.Parse(testsplit[3]);

				
				break;
			case "SetFadeIn":
				fadeobject.SetActive(true);
				fadeobject.GetComponent<FadeObject>().setfade(float.Parse(testsplit[1]), 1);

				waitdelta = 0;
				// The fade runs 12 frame steps of 1/fps each, so at fps 24 the wait is 0.5 s.
				waitlimit = 1.0f/float.Parse(testsplit[1]) * 12.0f;

				break;
			case "SetFadeOut":
				fadeobject.SetActive(true);
				fadeobject.GetComponent<FadeObject>().setfade(float.Parse(testsplit[1]), -1);

				waitdelta = 0;
				waitlimit = 1.0f/float.Parse(testsplit[1]) * 12.0f;
				break;
			case "SetDialog":
				dialogback.settime(float.Parse(testsplit[1]), float.Parse(testsplit[2]));

				waitlimit = float.Parse(testsplit[1]);
				waitdelta = 0;
				break;
			}
			
			currentline++;	
		}
	}
	
	void	Update()
	{
		processline();
	}
}
