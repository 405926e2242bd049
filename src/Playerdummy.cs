/*
 * A Player that loops idle animations: each time the current clip's length has elapsed, it picks
 * one of two clips at random, sets it to loop and cross-fades to it.
 */
using UnityEngine;

public class Playerdummy : Player 
{

	int	m_animation = 0;
	public float m_time = 0f;
	public float m_timelimit = 0f;
	void Update ()
	{		
		m_time += Time.deltaTime;
		if ( m_time >= m_timelimit )
		{
			m_time = 0f;
			m_timelimit = Random.Range (5f,10f);
			m_timelimit = 1f;
			string animationstr = string.Empty;
			int	randvalue = Random.Range (0,2);
			
			switch(randvalue)
			{
				case 0:  animationstr = "freecycle01"; break;
				case 1:  animationstr = "free0" + 1; break;
			}			
			
			animation[animationstr].wrapMode = WrapMode.Loop;
			
			animation.CrossFade(animationstr);
			
			m_timelimit = animation[animationstr].length;
		}
		
	}	
}
