/*
 * Boss AI that runs the base state machine but changes two states. Attack_Update does nothing
 * while no attack clip resolves, and the Angry state plays skill04 instead of angry.
 */
using UnityEngine;
using System.Collections.Generic;
public class BeraAi : BaseBossAi {
	
	// Use this for initialization
	void Start () {
		
		base.Start();
		
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();


		
	}
	
	
	void OnCollisionEnter(Collision col)
	{
		
		
	}	
	
	public override void Attack_Update()
	{
		
		string name = GetAnimationName(this.attackanimationname);
		if(name==null)
			return;
		
		if(!this.animation.isPlaying)
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");
		}
		else if(name == "skill01")
		{
			// While skill01 plays, each frame stores the farthest active actor on another team in
			// m_MaxDistEnemy and turns toward it; if no actor qualifies, the previous target is
			// kept.
			float Maxdist = 0;
			List<Actor> list = ZoneMng.Instance.GetAllActor( false);
			for( int i = 0 ; i < list.Count ; ++i ){
				
				if( enemy.m_eTeam == list[i].m_eTeam || list[i].gameObject.activeInHierarchy==false ) 
					continue;
				
				GameObject GOb = list[i].gameObject;
				
				
				if( GOb == null ) continue;
				
				
				float dist = Vector3.Distance(enemy.transform.position, GOb.transform.position );
				
				if(dist > Maxdist)
				{
					(enemy as Bera).m_MaxDistEnemy = GOb;
					Maxdist = dist;
				}
			}
		
			Quaternion lookRotation = new Quaternion(0,0,0,0);
			float x =  (enemy as Bera).m_MaxDistEnemy.transform.position.x - enemy.transform.position.x;
			float z = (enemy as Bera).m_MaxDistEnemy.transform.position.z - enemy.transform.position.z;
			lookRotation.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(z, x) * 180 / Mathf.PI + 90, 0.0f);
			
			enemy.transform.rotation = lookRotation;
		}
		
	}
	
	public override void Angry_Begin()
	{
		animation.Play("skill04");
	}
}
