using UnityEngine;

/// <summary>
/// Balloon view; mLabel is the label its text is shown in.
/// </summary>
public class TalkBallon : MonoBehaviour 
{
    public UILabel mLabel;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
