/*
 * Drives an enemy's animations from the active state of the PlayMakerFSM on the same object. Each
 * "<State>_Begin" method plays or cross-fades a clip on the parent's Animation, and Update
 * dispatches to the matching "<State>_Update", which sends completion events back to the FSM.
 * Every frame, Update grows the per-skill timers in skilldelta and the shared skillDelay.
 * Attack_Begin uses these timers to choose a ready skill, checking skills in the order Start
 * builds in skillsort. Health is read from the Enemy component on the parent.
 */
using UnityEngine;

public class AresheAi : MonoBehaviour 
{
	float _prevtime;
	Animation _animation;
	
	/// <summary>
	/// Finds the Animation on the parent object on first use and caches it; the new modifier hides
	/// the inherited member of the same name.
	/// </summary>
	new Animation animation
	{
		get 
		{
			if(_animation == null)
				_animation = transform.parent.GetComponent<Animation>();
			return _animation;
		}
	}
	public float[] skilldeltalimit;
	public float[] skilldelta;
	public int[] skillsort;
	public float skillDelaylimit = 3.0f;
	public bool bufflag;
		
	/// <summary>
	/// Matches case-insensitively against every state in the parent Animation and returns the
	/// clip's own spelling, so "come01" finds "Come01"; returns null for a null name or no match,
	/// which callers use to skip playing.
	/// </summary>
	string GetAnimationName(string name)
	{
        if (name == null)
            return null;
		
		foreach(AnimationState state in animation)
        {
			if(state.name.ToLower() == name.ToLower())
				return state.name;
		}
		return null;
	}
		
	void Come_Begin()
	{	
		string animationname = GetAnimationName("come01");
		if(animationname == null)
			return;
		
		animation.Play(animationname);
	}
	
	void Come_Update()
	{	
		string animationname = GetAnimationName("come01");
		if(animationname == null)
			GetComponent<PlayMakerFSM>().SendEvent("COME_COMPLETED");
		
		// When the entrance clip stops playing, the FSM is told the entrance has finished.
		if(!animation.IsPlaying(animationname))
			GetComponent<PlayMakerFSM>().SendEvent("COME_COMPLETED");
    }
	
	void Idle_Begin()
	{	
		string animationname = GetAnimationName("idle01");
		if(animationname == null)
			return;
		
		animation.CrossFade(animationname,0.3f);
	}
	
	
	void MoveTo_Begin()
	{	
		string animationname = GetAnimationName("walk01");
		// Falls back from walk01 to run01; if neither clip exists, nothing is played.
		if(animationname == null)
		{
			animationname = GetAnimationName("run01");
			if(animationname == null)
				return;
		}
		
		animation.Play(animationname);
	}
	
	public string attackanimationname;
	
	void AttackWait_Begin()
	{	
		string animationname = GetAnimationName("idle01");
		if(animationname == null)
			return;
		
		animation.CrossFade(animationname,0.3f);
		
		_prevtime = Time.time;
	}
	
	void AttackWait_Update()
	{	
		// The FSM is told to leave the wait on the first frame Update sees this state.
		GetComponent<PlayMakerFSM>().SendEvent("ATTACKWAIT_END");
    }
	public float skillDelay;
	void Attack_Begin()
	{
		string animationname = null;
		
		// Skills are only considered once skillDelay, grown each frame in Update, passes
		// skillDelaylimit (default 3 seconds); the delay is reset even when no skill turns out
		// ready.
		if(skillDelaylimit < skillDelay)
		{
			skillDelay = 0;
			// Walks skills in skillsort order, and a zero limit skips that slot. The first skill
			// whose timer has reached its limit and whose clip "skill0N" exists is chosen, and its
			// timer is reset; N is the index plus one, so index 2 looks up "skill03". If the clip
			// is missing, the search continues.
			for(int i = 0; i < skilldeltalimit.Length; i++)
			{
				if(skilldeltalimit[skillsort[i]] == 0)
					continue;
				if(skilldelta[skillsort[i]] >= skilldeltalimit[skillsort[i]])
				{
                    int num = skillsort[i] + 1;
                    animationname = GetAnimationName("skill0" + num);
					if(animationname != null)
					{
						skilldelta[skillsort[i]] = 0;
						break;
					}
				}
			}
		}
		
		// Below thirty percent hp the buff skill skill05 replaces the chosen skill once; bufflag then
		// speeds up the later attacks.
		if(transform.parent.GetComponent<Enemy>().m_hp / transform.parent.GetComponent<Enemy>().m_fullhp <= 0.3f && !bufflag)
		{
			animationname = "skill05";
			bufflag = true;
		}
		if(animationname != null)
		{
			if(bufflag)
				animation[animationname].normalizedSpeed = 1.5f;
			else
				animation[animationname].normalizedSpeed = 1.0f;
			// skill05 always plays at normal speed, overriding the 1.5 just set.
			if(animationname == "skill05")
				animation[animationname].normalizedSpeed = 1.0f;
			animation.Play(animationname);
			// Remembered so Attack_Update polls the same clip for completion.
			attackanimationname = animationname;
		}
		else
		{
			// With no skill chosen, the plain attack01 clip is used.
			animationname = GetAnimationName("attack01");
			
			if(bufflag)
				animation[animationname].normalizedSpeed = 1.5f;
			else
				animation[animationname].normalizedSpeed = 1.0f;
			animation.Play(animationname);
			attackanimationname = animationname;
		}
	}
	
	void Attack_Update()
	{
		string animationname = GetAnimationName(attackanimationname);
		if(animationname == null)
			return;
		
		if(!animation.IsPlaying(animationname))
		{
			_prevtime = Time.time;
			GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");
		}
    }
    
    void AttackDelay_Begin()
	{	
		string animationname = GetAnimationName("idle01");
		if(animationname == null)
			return;
		
		animation.CrossFade(animationname,0.6f);
		
		_prevtime = Time.time;
	}
	
	void AttackDelay_Update()
	{	
		GetComponent<PlayMakerFSM>().SendEvent("ATTACKDELAY_END");
    }
	
	
	void Dameage_Begin()
	{	
		string animationname = GetAnimationName("hit01");
		if(animationname == null)
			return;
			
		animation.Play(animationname);
	}
	
	void Dameage_Update()
	{	
		string animationname = GetAnimationName("hit01");
		if(animationname == null)
			return;
			
		if(!animation.IsPlaying(animationname))
		{
			// When the hit clip ends, the FSM returns via DAMEAGE_END if health remains, otherwise
			// it goes to DIE.
			if(transform.parent.gameObject.GetComponent<Enemy>().m_hp > 0.0f)
				GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE_END");
			else
				GetComponent<PlayMakerFSM>().SendEvent("DIE");
		}
	}
    
	void Die_Begin()
	{
		// The death state plays the same come01 clip as the entrance.
		string animationname = GetAnimationName("come01");
		if(animationname == null)
			return;
		
		animation.Play(animationname);
	}
	
	void Die_Update()
	{
		string animationname = GetAnimationName("come01");
		if(animationname == null)
			return;
			
		if(!animation.IsPlaying(animationname))
		{
			// Once the clip has stopped, the whole parent object is destroyed one second later.
			Destroy(transform.parent.gameObject, 1.0f);
		}
	}
	
	void Start()
	{
		// Builds skillsort as 0..n-1, then swaps so indices with larger limits come first. For
		// example, limits {5, 12, 8} give {1, 0, 2} after i=0 and {1, 2, 0} after i=1.
		skillsort = new int[skilldeltalimit.Length];
		skilldelta = new float[skilldeltalimit.Length];
		for(int i = 0; i < skilldeltalimit.Length; i++)
		{
			skillsort[i] = i;
			skilldelta[i] = 0;
		}
		
		for(int i = 0; i < skilldeltalimit.Length; i++)
		{
			for(int j = i + 1; j < skilldeltalimit.Length; j++)
			{
				if(skilldeltalimit[skillsort[i]] < skilldeltalimit[skillsort[j]])
				{
					int temp = skillsort[i];
					skillsort[i] = skillsort[j];
					skillsort[j] = temp;
				}
			}
		}
	}
	
	void Update()
	{
		// Every skill timer advances each frame, whatever the FSM state.
		for(int i = 0; i < skilldeltalimit.Length; i++)
		{
			skilldelta[i] += Time.deltaTime;
		}
		
		skillDelay += Time.deltaTime;
			
		TextMesh textmesh = transform.parent.GetComponentInChildren<TextMesh>();
		if(textmesh != null)
		{
			textmesh.text = skilldelta.ToString();
		}
 
        // States without a case here, such as Idle and MoveTo, do no work per frame.
        switch (GetComponent<PlayMakerFSM>().ActiveStateName)
        {
            case "AttackWait":
                AttackWait_Update();
                break;
            case "AttackDelay":
                AttackDelay_Update();
                break;
            case "Attack":
                Attack_Update();
                break;
            case "Dameage":
                Dameage_Update();
                break;
            case "Die":
                Die_Update();
                break;
            case "Come":
                Come_Update();
                break;
        }
    }
}
