using UnityEngine;

/// <summary>
/// Holds the talk balloon prefab, its anchor point, and the balloon instance set through
/// talkBallon.
/// </summary>
public class NpcBallon : MonoBehaviour 
{
	public GameObject TalkBallonPrefab;
	public Transform TalkBallonPivot;
	private TalkBallon m_TalkBallon;

    public TalkBallon talkBallon
    {
		get { return m_TalkBallon; }
		set { m_TalkBallon = value; }
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	 
	}
}
