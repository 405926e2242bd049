/*
 * Boss AI whose skill02 attack runs as three chained clips: when skill02a ends skill02b plays,
 * when skill02b ends skill02c plays, and any other finished clip completes the attack.
 */
using UnityEngine;

//보스 좀비
public class BossZombieAi : BaseBossAi {
	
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
			if(name == "skill02a")
			{
				name = GetAnimationName("skill02b");
				this.animation.Play(name);
				this.attackanimationname =name;
			}
			else if(name == "skill02b")
			{
				name = GetAnimationName("skill02c");
				this.animation.Play(name);
				this.attackanimationname =name;			
			}
			else this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");
		}
		else
		{
		
			// During skill02a the boss keeps facing its target. During skill02b it charges forward
			// at m_speed and cuts to skill02c once a step leaves its position unchanged.
			if(name == "skill02a")
			{
				lookenemy();		
			}
			if(name == "skill02b")
			{
				bossskill temp = skills.getskillfromanimation("skill02a");
				{
					Vector3 oldpos = enemy.transform.position;
					BiUtil.MoveTo( enemy.gameObject, enemy.transform.forward, enemy.m_speed );
					oldpos -= enemy.transform.position;
					if(oldpos == Vector3.zero)
					{
						name = GetAnimationName("skill02c");
						this.animation.Play(name);
						this.attackanimationname = name;
					}
				}
			}
			
		}	
	}
}
