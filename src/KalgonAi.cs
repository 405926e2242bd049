/*
 * Drives a boss through the PlayMaker FSM on the same object: each frame, Update advances the
 * cooldown timers and then calls the Update method that matches the FSM's active state name. The
 * Begin methods start clips on the parent's Animation; the Update methods poll those clips and the
 * dameaageOn flag and send events back to the FSM. Attack_Begin picks a cooled-down skill, a
 * one-time buff at low hp or a random basic attack, and AttackDelay_Update then waits before
 * asking to attack again.
 */
using UnityEngine;
using System.Collections.Generic;

public class KalgonAi : MonoBehaviour {

	private float _prevtime;
	
	private Animation _animation;
	
	private Animation animation
	{
		get
		{
			// The Animation and Enemy components are read from the parent object.
			if(_animation == null) _animation = transform.parent.GetComponent<Animation>();
			return _animation;
		}
	}
	
	
	
	void Start()
    {
        // Sized to match skilldeltalimit so both arrays share indices; any values set earlier are
        // replaced with zeros.
        skilldelta = new float[skilldeltalimit.Length];

        attackAniName.Add("attack01");
        attackAniName.Add("attack02");
    }



    void Update()
    {
        for( int i = 0; i < skilldeltalimit.Length; i++ )
        {
            // Cooldowns keep counting in every state, including during attacks.
            skilldelta[i] += Time.deltaTime;
        }
        skillDelay += Time.deltaTime;
        attackDelay += Time.deltaTime;


        //디버그용
        TextMesh txtmesh = transform.parent.GetComponentInChildren<TextMesh>();
        if( txtmesh != null )
        {
            txtmesh.text = string.Empty+ skilldelta;
        }
        
		// Any active state not listed here gets no per-frame call.
		switch (GetComponent<PlayMakerFSM>().ActiveStateName)
		{
		    
            case "Come":
                        Come_Update();
                        break;
            case "MoveTo":
                        MoveTo_Update();
                        break;
            case "AttackWait":
                        AttackWait_Update();
                        break;
            case "Attack":
                        Attack_Update();
                        break;
            case "AttackDelay":
                        AttackDelay_Update();
                        break;
            case "Dameage":
                        Dameage_Update();
                        break;
            case "Die":
                        Die_Update();
                        break;
		}
	}
	
	/// <summary>
	/// Case-insensitive lookup that returns the clip's real name, or null when nothing matches; for
	/// example, "skill01" returns "Skill01".
	/// </summary>
	string GetAnimationName(string name)
	{
		if(name == null) return null;
		if(animation == null) gameObject.SetActive(false);
		
		foreach(AnimationState ast in animation)
		{
			if(ast.name.ToLower() == name.ToLower())
				return ast.name;
		}
		
		return null;	
	}
	
	
	void Come_Begin()
	{
		string animName = GetAnimationName("come01");
		
		if(animName == null)
		{
			return;
		}
		
		animation.Play(animName);
		
		
	}
	
	void Come_Update()
	{
		string animName = GetAnimationName("come01");
		
		if(animName == null || !animation.IsPlaying(animName))
		{
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("COME_COMPLETED");
			return;
		}
		
	}
	
	
	void Idle_Begin()
	{
		string animName = GetAnimationName("idle01");
		
		if(animName == null)
		{
			return;
		}
		
		animation.CrossFade(animName,0.3f);	
	}
	
	
	
	void MoveTo_Begin()
	{
		string animName = GetAnimationName("walk01");
		
		if(animName == null)
		{
			animName = GetAnimationName("run01");
			if(animName == null)
			{
				return;
			}
		}
		
		animation.Play(animName);
		
		
	}

	void MoveTo_Update()
	{
		if(dameaageOn == true)
		{
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE");
			return;
		}
	}
	
	
	
	void AttackWait_Begin()
	{
		string animName = GetAnimationName("idle01");
		
		if(animName == null)
		{
			return;
		}	
		
		animation.CrossFade(animName,0.3f);
	
		_prevtime = Time.time;
	}
	
	void AttackWait_Update()
	{
		if(dameaageOn == true)
		{
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE");
			return;
		}
		
		
		gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACKWAIT_END");

	}
	
	
	
	
	void Attack_Begin()
	{
        // attackDelay restarts here, so time spent in the attack clip counts toward the delay that
        // follows.
        attackDelay = 0;
        string animName = null;

        // Skills are tried only after the shared gap has passed, and skillDelay resets whether or
        // not a skill is found.
        if (skillDelaylimit < skillDelay)
        {
            skillDelay = 0;

            // Walks skills in skillsort order, and a limit of 0 disables a skill. Example:
            // skillsort {2,0,1}, limits {5,0,8}, delta {6,9,3}: index 2 has 3 < 8, index 0 has 6 ≥
            // 5, so skill01 plays and delta[0] resets.
            for (int i = 0; i < skilldeltalimit.Length; i++)
            {
                if (skilldeltalimit[skillsort[i]] == 0)
                {
                    continue;
                }
                if (skilldelta[skillsort[i]] >= skilldeltalimit[skillsort[i]])
                {
                    // Index i maps to clip skill0(i+1), so an index of 9 or more gives names such
                    // as skill010.
                    int j = skillsort[i] + 1;
                    animName = GetAnimationName("skill0" + j);
                    if (animName != null)
                    {
                        skilldelta[skillsort[i]] = 0;
                        break;
                    }
                }
            }
        }
        //보스몬스터 버프
        if ( transform.parent.GetComponent<Enemy>().m_hp / transform.parent.GetComponent<Enemy>().m_fullhp <= 0.3f && !bufflag )
        {
            // At or below 30% hp, skill05 replaces any skill chosen above, once; bufflag then
            // stays set, so later clips play at 1.5 speed.
            animName = "skill05";
            bufflag = true;
        }

        if (animName == null)
        {
            //default
            int defaultaniindex = Random.Range(0, attackAniName.Count);
            // Picks attack01 or attack02 with equal chance and turns the parent toward the target
            // over one second.
            animName = GetAnimationName(attackAniName[defaultaniindex]);


            Enemy enemy = transform.parent.GetComponent<Enemy>();
            iTween.LookTo(enemy.gameObject, enemy.m_target.transform.position, 1);

        }



        if (animName == null)
        {
            return;
        }
        animation[animName].speed = bufflag ? 1.5f : 1;
		animation.Play(animName);
        attackanimationname = animName;

	}
	
	void Attack_Update()
	{
        //피격상태가 되면 다른 애니의 스킬들로 바로넘어간다
		if(dameaageOn == true)
		{
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE");
			return;
		}
		
		//공격이 끝나면 delay대기로 넘어간다.
		string animName = GetAnimationName(attackanimationname);
		
		if(animName == null)
		{
			return;
		}
		
		if( !animation.IsPlaying(animName) )
		{
			_prevtime = Time.time;
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");

            // Cleared so that the next skill03 recomputes its path.
            skillReady = false;
			return;
		}
        else if( animName == "skill03" )
        {
            Skill3Doing(animName);
        }
		
	}


    void Skill3Doing(string name)
    {
        if( !skillReady )
        {
            // On the first skill03 frame, computes a per-frame step toward a point 2 units along
            // -x from the parent's SkilWayPoint child; with no waypoint, the step stays zero.
            skillReady = true;
            movex = 0;
            movez = 0;


            if (!transform.parent.FindChild("SkilWayPoint")) return;


            GameObject moveto =  transform.parent.FindChild("SkilWayPoint").gameObject;
            Vector3 tempvec = moveto.transform.position;
            tempvec = new Vector3(tempvec.x - 2, tempvec.y, tempvec.z);
            Vector3 tempvec2 = gameObject.transform.position;

            // The offset is split into 134 per-call steps, so the distance covered depends on
            // frame count. Example: waypoint x 52 and own x 10 give target 50 and movex = 40 / 134
            // ≈ 0.30.
            movex = (tempvec.x - tempvec2.x) / 134; ;
            movez = (tempvec.z - tempvec2.z) / 134;
        }

        else
        {
            // Movement happens only while the clip is earlier than its last half second.
            float time = animation[name].length - 0.5f ;
            if( animation[name].length >= time && animation[name].time < time )
            {
              BiUtil.MoveTo(transform.parent.gameObject, new Vector3( movex, 0, movez));
            }
        }
    }
	
	
	
	void AttackDelay_Begin()
	{
		string animName = GetAnimationName("idle01");

		if(animName == null)
		{
			return;
		}
            animation.CrossFade(animName, 0.6f);

        _prevtime = Time.time;
		
	}
	
	void AttackDelay_Update()
	{
		//피격상태가 되면 다른 애니의 스킬들로 바로넘어간다
		if(dameaageOn == true)
		{
			gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE");
			return;
		}
				
		// 맞은데서 몇 초 후 몬스터 공격 실행
		// 보스몹은 공격텀이 반으로감소한다
        Enemy enemy = transform.parent.GetComponent<Enemy>();

        Vector3 otherpos = enemy.m_target.transform.position;
        Vector3 mypos = gameObject.transform.position;

        otherpos = new Vector3(otherpos.x, 0, otherpos.z);
        mypos = new Vector3(mypos.x, 0, mypos.z);
        float dist = Vector3.Distance( otherpos, mypos );

        // Compares flat distance; beyond attack range plus 1, the delay ends with ATTACKDELAY_END
        // instead of attacking.
        if (dist > enemy.attackregion[0] + 1)
        {
            gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACKDELAY_END");
        }
        else
        {
            // Example: attackDelaylimit 4 becomes 2 after the buff; at attackDelay 2.1,
            // ATTACK_REPLAY is sent, otherwise the parent keeps turning toward the target.
            float delayTime = bufflag ? (attackDelaylimit / 2) : attackDelaylimit;
            
            if (delayTime > attackDelay)
            {
                iTween.LookTo(enemy.gameObject, enemy.m_target.transform.position, 1);
            }
            else
            {
                gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_REPLAY");
            }
        }
		
	}



    void Dameage_Begin()
    {
        //hp가 0이면 죽는다
        if( transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0 )
        {
            gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
            return;
        }


        // Int bounds give 0 or 1, so knock01 and hit01 are equally likely.
        int random = Random.Range(0, 2);
        string animName;

        if( random == 1 )   animName = GetAnimationName("knock01");
        else                animName = GetAnimationName("hit01");
		
		// If the chosen clip is missing, dameaageOn stays set.
		if(animName == null)
		{
			return;
		}

        animation.Stop();
		animation.Play(animName);
        dameageAnimationname = animName;
        // Cleared so that one hit gives one reaction; it must be set again for another.
        dameaageOn = false;
    }

    string dameageAnimationname;

    void Dameage_Update()
    {   
        string animName = dameageAnimationname;

        if( animName == null )
        {
            return;
        }

        if (!animation.IsPlaying(animName))
        {
            gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE_END");
            return;
        }
        
    }

    void Die_Begin()
    {
        string animName = GetAnimationName("knock01");

        if (animName == null)
        {
            return;
        }
        animation.Stop();
        // At 0.35 speed, the 1-second clip mark checked in Die_Update arrives after about 1 / 0.35
        // ≈ 2.9 real seconds.
        animation[animName].speed = 0.35f;
        animation.Play(animName);

    }

    void Die_Update()
    {

        string animName = GetAnimationName("knock01");

        if (animName == null)
        {
            return;
        }

        float lastframetime = 1f;

        if (animation[animName].time > lastframetime )
        {
            animation.Stop();

            // Removes the whole parent object one second after the clip is stopped.
            Destroy(transform.parent.gameObject, 1);
        }
    }



    public string attackanimationname;

    // 스킬 쿨타임
    public float[] skilldeltalimit;
    public float[] skilldelta;
    /// <summary>
    /// Priority order of skill indices; each entry must be a valid index into skilldeltalimit.
    /// </summary>
    public int[] skillsort;
    /// <summary>
    /// Set once at low hp and never cleared in this class.
    /// </summary>
    public bool bufflag;

    // 스킬후 딜레이
    public float skillDelaylimit;
    public float skillDelay;

    //일반공격후 딜레이
    public float attackDelaylimit;
    public float attackDelay;



    private bool skillReady = false;

    float movex;
    float movez;

    /// <summary>
    /// This class only reads it and clears it in Dameage_Begin; while it is set, the MoveTo,
    /// AttackWait, Attack and AttackDelay updates send DAMEAGE.
    /// </summary>
    public bool dameaageOn;

    private List<string> attackAniName = new List<string>();
}
