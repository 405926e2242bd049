/*
 * Releasing Space starts a coroutine that waits 0.5 s and then asks for a message label.
 * GetEnableMsg returns the first label whose TweenAlpha is disabled, or the first label if all are
 * busy. Each element needs a TweenAlpha, and the array must not be empty.
 */
using UnityEngine;
using System.Collections;

public class TestGetItemMsg : MonoBehaviour
{

	public UILabel[] m_GetItemMsg;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyUp(KeyCode.Space))
		{
			StartCoroutine(_ShowGeItemMsg("아이템을 획득!!!!"));
		}
	}
	IEnumerator _ShowGeItemMsg( string Msg )
	{	
		
		yield return new WaitForSeconds(0.5f);
		ShowItemGetMsg( Msg );
	}
	UILabel		GetEnableMsg()
	{
		for( int i=0; i < m_GetItemMsg.Length;++i )
		{
			if( !m_GetItemMsg[i].gameObject.GetComponent<TweenAlpha>().enabled)
			{
				return m_GetItemMsg[i];
			}
		}
		return m_GetItemMsg[0];
	}
	public void ShowItemGetMsg( string msg	)
	{
		UILabel freemsg =GetEnableMsg();
	}	


}
