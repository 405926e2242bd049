/*
 * Zone block that moves itself to the ZoneBlock layer and caches its child particle systems in
 * Start.
 */
using System.Collections;
using UnityEngine;

public class ZoneBlock : ObjectInfo
{
	public int m_BlockObjectID;
	ParticleSystem[] m_Pts;


	public override void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("ZoneBlock");
		m_Pts = GetComponentsInChildren<ParticleSystem>();

	}

	public override void Update()
	{
	}

	#region Control function
	/// <summary>
	/// Needs Start to have run first; stops looping and hides the object one frame later.
	/// </summary>
	public void StopEffect()
	{
		for ( int i = 0; i < m_Pts.Length; ++i )
		{
			m_Pts[i].loop = false;
		}

		StartCoroutine( WaitEffectStop() );
	}

	IEnumerator WaitEffectStop()
	{
		yield return null;
		if ( gameObject )
		{
			gameObject.SetActive( false );
		}
	}	
	#endregion
}
