/*
 * Drives a companion that follows a parent object and fights nearby enemies. Update runs each
 * frame while the dungeon is in progress. It pulls the companion back when it strays from the
 * parent and advances skill cooldowns. While the companion is idle or moving, Update walks a
 * NavMesh path through processmoving or starts a ready skill or a basic attack. Skills must be
 * registered with addskill and then listed by sortskill before getskill can pick them. FixedUpdate
 * adds beam retargeting for the mage job only.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-skill AI state. attackrange holds the minimum and maximum horizontal use distance,
/// RunCondition the cooldown in seconds, and curcooltime the seconds accumulated since the last
/// use.
/// </summary>
public class AiSkillInfo
{
	public string skillName;
	public int RunType;
	public int RunCount;
	public float RunCondition;
	public float curcooltime;
	public int MaxRunCount;
	public float[] attackrange;
	public float mp;
	public int id;
	public int level;
	public AiSkillInfo(float attack,float attack1,int runtype,int runcount,float cooltimelim,float needmp,int _id,int _level,string skillName = "")
	{
		this.skillName = skillName;
		attackrange = new float[2];
		attackrange[0] = attack;
		attackrange[1] = attack1;
		// Starting at half the cooldown brings the first use forward: a 10 second cooldown is
		// first ready after 5 seconds of Update ticks.
		curcooltime = cooltimelim * 0.5f;
		RunType = runtype;
		RunCount = runcount;
		MaxRunCount = runcount;
		RunCondition = cooltimelim;
		mp = needmp;
		id = _id;
		level = _level;
	}

}
public class PlayerAi : MonoBehaviour 
{	
	public enum Status
	{
		BackToParent = 0,
		FindTarget,
		MoveToAttackPosition,
	};
	
	/// <summary>
	/// The next waypoint is corners[_pathcount + 1], so _pathcount is the index of the corner last
	/// reached.
	/// </summary>
	public NavMeshPath _path = null;
	public  int _pathcount = 0;
	
	public GameObject parent = null;		
	public GameObject m_target = null;				
	public float waittime = 0f;				
	public float currentwaittime = 0f;		
	
	/// <summary>
	/// Offset added to the target position when planning a path: a formation slot around the
	/// parent, or a random spot around an enemy.
	/// </summary>
	public Vector3 targetadder = new Vector3(0,0,0);			
	/// <summary>
	/// Random value in [-r, r] of the parent's controller radius, added to this companion's
	/// formation distance.
	/// </summary>
	float aligndistance = 0f;		
	/// <summary>
	/// getskill scans only skillname, a snapshot of these keys built by sortskill.
	/// </summary>
	public Dictionary<string,AiSkillInfo> skills = null;
	public List<string> skillnames;
	public float outrangedeltatime = 0f;
	public float outrange;
	private skillinfo currentSkill = null;
	public Status m_status;
	string[] skillname = null;
	public float curtime1;
	public float curtime2;
	public float curtime3;
	/// <summary>
	/// False for one second after each skill start; during that time getskill returns null.
	/// </summary>
	private bool	mUseSkillEnable	= true;
		
	private void Start() 
	{
		m_status = Status.FindTarget;
		outrangedeltatime  = 0f;
		outrange = 5f;
		_path = new NavMeshPath();
		_pathcount = 0;
		waittime = 0f;
		currentwaittime = 0f;
		m_target = null;		
		targetadder = new Vector3(0,0,0);
		if ( parent != null )
		{
			float r = parent.GetComponent<CharacterController>().radius;			
			aligndistance = UnityEngine.Random.Range(-r,r);
		} 

	}	
	
	public void addskill( string name )
	{
		if ( skills == null )
			skills = new Dictionary<string, AiSkillInfo>();
		
		// Unknown names add nothing. Dictionary.Add throws on a name already added, so each skill
		// can be registered once.
		skillinfo skill = DataLoader.m_CharacterSkill.GetSkillInfo(GetComponent<Player>().player,name);		
		if ( skill != null )
		{
			// Only range, cooldown and the first effect value (kept as mp) come from the table.
			// Run type, count, id and level are zero.
			skills.Add(name, new AiSkillInfo(skill.attackrange[0],skill.attackrange[1],0,0,skill.Cooltime,skill.nEffectValue[0],0,0));		
		}
	}	
	
	/// <summary>
	/// Returns this companion's position in the parent's childs list, which is its formation slot.
	/// It returns 0 when there is no list, and the list's count when this companion is absent from
	/// it.
	/// </summary>
	int getrotindex()
	{
		if ( parent.GetComponent<Player>().childs == null )
			return 0;
		
		for( int i = 0; i < parent.GetComponent<Player>().childs.Count; ++i )
		{
			if ( parent.GetComponent<Player>().childs[i] == this )
				return i;
		}		
		
		return parent.GetComponent<Player>().childs.Count;
	}
	
	int getainums()
	{
		if ( parent.GetComponent<Player>().childs == null )
			return 0;
		
		return parent.GetComponent<Player>().childs.Count;
	}
	
	public void beginskill( string name )
	{
		GetComponent<Player>().beginSkill(name);
		currentSkill = GetComponent<Player>().m_SkillInfo;
				
		StartCoroutine(UseSkill());
	}		

	public void beginattack()
	{
		switch ( GetComponent<Player>().player )
		{
		case gamemanager.Job_Type.IS_JOB_MAGE:
			GetComponent<Mage>().beginAttack1();
			break;
		case gamemanager.Job_Type.IS_JOB_GUARDIAN:
			GetComponent<Guardian>().beginAttack1();				
			break;					
		case gamemanager.Job_Type.IS_JOB_HUNTER:
			GetComponent<Hawkeye>().beginAttack1();
			break;
		case gamemanager.Job_Type.IS_JOB_BERSERKER:
			GetComponent<Berserker>().beginAttack1();
			break;
		}		
	}

	/// <summary>
	/// A basic attack first needs at least one active, living enemy of another team within AtkRange
	/// on the horizontal plane.
	/// </summary>
	public bool checkvisibleattack()
	{		
		int enemyIndex = 0;
		float AttackRange = GetComponent<Player>().m_CharStatusData.AtkRange;
		List<Actor> kPlayerList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		foreach( Actor kTarget in kPlayerList )
		{
            if (kTarget.gameObject.activeInHierarchy == false)
                continue;
			if ( kTarget.IsActorState(E_ACTOR_STATE.Death) )
				continue;
			if (kTarget.m_eTeam == GetComponent<Player>().m_eTeam)
			{
				continue;
			}
						
			float dx = transform.position.x - kTarget.transform.position.x;
			float dz = transform.position.z - kTarget.transform.position.z;			
			float distance = Mathf.Sqrt( dx * dx + dz * dz );			
			
			if ( distance <= (float)AttackRange )
			{
				enemyIndex++;
			}
		}
		
		if ( enemyIndex == 0 )
		{			
			return false;
		}
		
		// While moving under m_egoflag, the companion declines to attack if another PlayerAi
		// stands within 1 unit and has the same m_target.
		if ( GetComponent<Player>().m_egoflag && GetComponent<Player>().m_action == Actor.Action.Move )
		{
			PlayerAi[] obj = FindObjectsOfType(typeof(PlayerAi)) as PlayerAi[];			
			for( int i = 0; i < obj.Length; ++i )
			{
				if ( obj[i] == this )
					continue;
								
				Vector3 diff = obj[i].transform.position - transform.position;				
				float distance = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);
								
				if ( distance < 1.0f && m_target == obj[i].m_target )
				{
					return false;
				}
			}				
		}
		
		// The job component must also hold a target. A mage needs one whose Actor has hp above 0,
		// guardian and berserker need a non-empty list, and a hunter needs any target; other jobs
		// get false.
		switch ( GetComponent<Player>().player )
		{
		case gamemanager.Job_Type.IS_JOB_MAGE:
			if ( GetComponent<Mage>().m_target != null && 
				 GetComponent<Mage>().m_target.GetComponent<Actor>() != null &&
				 GetComponent<Mage>().m_target.GetComponent<Actor>().m_hp > 0 )
			{				
				return true;
			}
		break;
		case gamemanager.Job_Type.IS_JOB_GUARDIAN:
			if ( GetComponent<Guardian>().m_target == null )
			{			
				return false;
			}
			if ( GetComponent<Guardian>().m_target.Count == 0 )
			{			
				return false;
			}
			
			return true;
		case gamemanager.Job_Type.IS_JOB_HUNTER:
			if ( GetComponent<Hawkeye>().m_target == null )
			{
				return false;
			}
			return true;
		case gamemanager.Job_Type.IS_JOB_BERSERKER:
			if ( GetComponent<Berserker>().m_target == null )
			{
				return false;
			}
				
			if ( GetComponent<Berserker>().m_target.Count == 0 )
			{
				return false;
			}
			
			return true;
		}		

		return false;
	}
	
	GameObject[] findtargets()
	{
		List<GameObject> result = new List<GameObject>();
		
		List<Actor> kPlayerList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		foreach( Actor kTarget in kPlayerList )
		{
            if (kTarget.gameObject.activeInHierarchy == false)
                continue;
			if ( kTarget.IsActorState(E_ACTOR_STATE.Death) )
				continue;
			if ( GetComponent<Actor>().m_eTeam != kTarget.m_eTeam && kTarget.GetComponent<Actor>().m_hp > 0 )
			{
				result.Add(kTarget.gameObject);
			}
		}		
		return result.ToArray();
	}
	
	GameObject findtarget()
	{
		GameObject[] objs = findtargets();
		if ( objs == null )
		{
			return parent;
		}
		if ( objs.Length == 0 )
		{
			return parent;
		}
		
		List<GameObject> result = new List<GameObject>();
		for ( int i= 0; i < objs.Length; ++i )
		{
			if ( objs[i].GetComponent<Actor>().m_hp > 0 )
			{
				// Outside BATTLE mode only enemies within 7 horizontal units count; in BATTLE any
				// distance qualifies.
				if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE)
				{
					if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(objs[i].transform.position.x, objs[i].transform.position.z)) > 7)
				{
					continue;
				}
				}
					
				result.Add(objs[i]);
			}
		}
		
		if ( result.Count == 0 )
		{
			return parent;
		}
		
		// The nearest enemy wins by 3D distance, and ties keep the earlier entry. When there is no
		// candidate the parent is returned, which processmoving treats as formation movement.
		GameObject target = result[0];
		Vector3 diff = result[0].transform.position - transform.position;
		float distance = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
		for ( int i= 1; i < result.Count; ++i )
		{
			diff = result[i].transform.position - transform.position;
			float d = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
			
			if ( d < distance )
			{
				target = result[i];
				distance = d;
			}
		}

		
		return target;
	}
		
	public void sortskill()
	{
		if ( skills == null )
			return;
		
		// Copies keys in dictionary enumeration order; that order decides which ready skill
		// getskill tries first.
		skillname = new string[skills.Count];
		int i = 0;
		foreach (KeyValuePair<string,AiSkillInfo> kvp in skills)
		{
			skillname[i] = kvp.Key;
			++i;
		}
	}

	IEnumerator UseSkill()
	{
		mUseSkillEnable = false;
		yield return new WaitForSeconds(1.0f);
		mUseSkillEnable = true;
	}
	
	string getskill()
	{
		if(!mUseSkillEnable)
			return null;
		
		if ( skills == null )
		{
			return null;
		}
		
		if ( skillname == null )
			return null;
		
		for ( int i = 0; i < skillname.Length; ++i )
		{
			string keyname = skillname[i];
			
			// A skill is ready once curcooltime reaches RunCondition. For example, cooldown 4 and
			// curcooltime 4.02 qualifies.
			if ( skills[keyname].RunCondition <= skills[keyname].curcooltime )
			{
				GameObject[] objs = findtargets();
				if ( objs == null )
				{
					continue;
				}
				if ( objs.Length == 0 )
				{
					continue;
				}
				
				List<GameObject> result = new List<GameObject>();
				for ( int j = 0; j < objs.Length; ++j )
				{
					if ( objs[j].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death) )
						continue;
					if ( objs[j].GetComponent<Actor>().m_hp > 0 )
					{
						result.Add(objs[j]);
					}
				}
				
				if ( result.Count == 0 )					
				{
					continue;
				}
				
				for ( int j = 0; j < result.Count; ++j )
				{
					Vector3 diff = result[j].transform.position - transform.position;
					float distance = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z );
					
					// The test is horizontal and inclusive: with range [1, 3] an enemy 3 units
					// away qualifies and one 0.5 away does not. The first fitting enemy in list
					// order is chosen, not the nearest.
					if ( skills[keyname].attackrange[0] <= distance && skills[keyname].attackrange[1] >= distance )					
					{						
						// 회전
						transform.LookAt(new Vector3(result[j].transform.position.x,transform.position.y,result[j].transform.position.z));						
						return keyname;
					}
				}
				
			}
		}
		
		return null;
	}
	
	void processmoving()
	{
		Player playercomp = GetComponent<Player>();			
		// Re-plans when the last corner is reached, when there is no target, or when the target is
		// the parent, so formation slots track the parent each frame.
		if ( (_pathcount+1) >= _path.corners.Length   ||  
			 m_target == null || 
			 m_target == parent )
		{
			int index,snums;
			GameObject target = null;
			
			if ( m_status == Status.BackToParent )
			{
				m_target = target = parent;
			}else{
				target = findtarget();
			}
			
			// findtarget falls back to the parent, so null here means there is no parent.
			if ( target == null )
			{
				if ( !animation.IsPlaying("idle01") )
				{
					playercomp.SetAction(Actor.Action.Idle);
				}
				waittime = 0f;
				
				return;
			}
			
			Vector3 targetpos =target.transform.position;
			
			CharacterController control = target.GetComponent<CharacterController>();
			
			Quaternion rot1 = new Quaternion(0,0,0,0);
			
			if ( target == parent )
			{
				// Slots fan out behind the parent's facing in 30 degree steps, centred by snums,
				// with 13 per ring, and each further ring lies 2 radii farther out. With 3
				// companions (snums 1) and radius 0.5, slots 0, 1 and 2 sit at parent yaw + 150,
				// 180 and 210 degrees, 2 units away plus aligndistance.
				index = getrotindex();
				snums = (getainums()-1) / 2;
				
				rot1.eulerAngles = new Vector3(0,(index%13)*30+180+parent.transform.localEulerAngles.y-(snums)*(30)-(30*(index%1)),0);	
				
				targetadder = new Vector3(0,0,control.radius*2*(index/13+2)+aligndistance);
				
				targetadder = rot1 * targetadder;
			}else {			
				// A newly chosen enemy gets one of 8 directions in 45 degree steps, at 1 to 2
				// controller radii. A target kept from before reuses the previous offset.
				if ( control != null && m_target != target )
				{
					rot1.eulerAngles = new Vector3(0,UnityEngine.Random.Range(0,8)%8*45,0);	
					
					targetadder = new Vector3(0,0,UnityEngine.Random.Range(control.radius,control.radius*2));
					
					targetadder = rot1 * targetadder;
					
					control = target.GetComponent<CharacterController>();
				}
			}
						
			bool result = NavMesh.CalculatePath(transform.position, targetpos + targetadder, 255, _path);
		
			_pathcount = 0;
			
			// With fewer than two corners there is no next waypoint, so the companion idles but
			// still records the target.
			if ( _path.corners.Length < 2 )
			{
				playercomp.SetAction(Actor.Action.Idle);
				waittime = 0f;
				
				m_target = target;
				return;
			}

			// If the slot is unreachable, the ring distance is recomputed from index + snums and
			// the path is calculated again; m_target is left unchanged.
			if ( result == false && target == parent )
			{
				index = getrotindex();
				snums = (getainums()-1) / 2;
				rot1.eulerAngles = new Vector3(0,(index%13)*30+180+parent.transform.localEulerAngles.y-(snums)*(30)-(30*(index%1)),0);	
				
				targetadder = new Vector3(0,0,control.radius*2*((index+snums)/13+2)+aligndistance);
				
				targetadder = rot1 * targetadder;
				
				NavMesh.CalculatePath(transform.position, targetpos + targetadder, 255, _path);
				
				return;
			}
			
			m_target = target;
		}
	
		if ( m_target == null )
		{
			if ( playercomp.m_action != Actor.Action.Idle )
			{
				playercomp.SetAction(Actor.Action.Idle);
				return;
			}
		}else if ( m_target.GetComponent<Actor>().m_hp <= 0 )
		{
			if ( playercomp.m_action != Actor.Action.Idle )
			{
				playercomp.SetAction(Actor.Action.Idle);
				return;			
			}
		}
		
		if ( playercomp.m_action == Actor.Action.Idle )
		{
			animation.CrossFade("run01",0.1f);
			playercomp.m_action = Actor.Action.Move;
		}			

		// In BATTLE the path is recomputed straight to m_target every frame, without targetadder,
		// and restarts at corner 0.
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			Vector3 targetpos = m_target.transform.position;

			CharacterController control = m_target.GetComponent<CharacterController>();

			Quaternion rot1 = new Quaternion(0, 0, 0, 0);
			bool result = NavMesh.CalculatePath(transform.position, targetpos, 255, _path);
			_pathcount = 0;

			if (_path.corners.Length < 2)
			{
				playercomp.SetAction(Actor.Action.Idle);
				waittime = 0f;
				return;
			}
		}
				
		Vector3 position = _path.corners[_pathcount+1] - transform.position;
		
		float directiondistance = Mathf.Sqrt(position.x * position.x + position.z*position.z);
		
		position.Normalize();
		
		Vector3 changetodir = position;
		
		Quaternion qt1 = new Quaternion(0,0,0,0);		
		
		float	deltatime 		= Time.deltaTime;		

		// Converts the x/z direction into a Unity yaw where 0 faces +z. For example, (1, 0, 0)
		// gives atan2(0, 1) = 0 and a yaw of 90, facing +x.
		qt1.eulerAngles = new Vector3(0,-Mathf.Atan2(position.z,position.x)*180/3.141592f+90,0);
										
		transform.localRotation = qt1;
		
		position = new Vector3(0,0,1);
		
		position = transform.localRotation * position;
		
		position *= playercomp.m_speed;
	
		position *= deltatime;
		
		position = new Vector3(position.x, 0.0f, position.z );
		
		float distance = Mathf.Sqrt(position.x * position.x + position.z * position.z);
		
		// A step that would pass the corner snaps onto it instead of overshooting.
		if ( distance > directiondistance )
		{
			transform.position = _path.corners[_pathcount+1];
			
		}else{
			BiUtil.MoveTo(gameObject,position);
		}
				
		float disx = _path.corners[_pathcount+1].x - transform.position.x;
		float disy = _path.corners[_pathcount+1].y - transform.position.y;
		float disz = _path.corners[_pathcount+1].z - transform.position.z;
		
		
		float d = Mathf.Sqrt(disx*disx + disy*disy + disz*disz);
		
		// A corner counts as reached once it is closer than one frame's travel; at m_speed 5 and a
		// 0.02 second frame that is 0.1 units.
		if ( d < playercomp.m_speed * deltatime )
		{
			_pathcount++;
		}
	}

	void FixedUpdate ()
	{
		switch( GetComponent<Player>().player )
		{
		case gamemanager.Job_Type.IS_JOB_MAGE:
			UpdateMage();
			break;
		case gamemanager.Job_Type.IS_JOB_GUARDIAN:				
			break;					
		case gamemanager.Job_Type.IS_JOB_HUNTER:
			break;
		case gamemanager.Job_Type.IS_JOB_BERSERKER:
			break;
		}	
	}

	void Update () 
	{		
        // AI runs only while the dungeon state is Ing and ZoneMng's m_IsLoadingObject is true.
        if ( DungeonManager.m_eGameState != E_GAME_STATE.Ing)
            return;

        if (BiSingleton<ZoneMng>.Instance.m_IsLoadingObject == false)
            return;

		if ( m_target != null )
		{
			if ( m_target.GetComponent<Actor>().m_hp <= 0 )
			{
				m_target = null;
			}
		}
				
		// Time spent beyond outrange accumulates. After 3 seconds the companion switches to
		// BackToParent, and it resumes FindTarget within half of outrange (2.5 with Start's
		// value). The timer clears only when such a return finishes, so separate excursions add
		// up.
		if (parent != null)
        {
            float dx = parent.transform.position.x - transform.position.x;
            float dz = parent.transform.position.z - transform.position.z;

            if (Mathf.Sqrt(dx * dx + dz * dz) > outrange)
            {
                outrangedeltatime += Time.deltaTime;
                if (m_status != Status.BackToParent)
                {
                    // 복귀 시간체크
                    if (outrangedeltatime > 3)
                    {
                        m_status = Status.BackToParent;
                    }
                }
            }
            else
            {
                // 복귀했다면.. 다시 원래 모드로 돌아간다.
                if (m_status == Status.BackToParent && Mathf.Sqrt(dx * dx + dz * dz) < outrange * 0.5f)
                {
                    m_status = Status.FindTarget;
                    outrangedeltatime = 0f;
                }
            }
        }
		
		Player playercomp = GetComponent<Player>();
			
		if ( skills != null )
		{			
			foreach (string keyname in skills.Keys)
			{
				skills[keyname].curcooltime += Time.deltaTime;				
			}
		}
		
		// Decisions happen only in Idle or Move; under any other action the frame ends here.
		switch ( playercomp.m_action )
		{			
		case Actor.Action.Idle:
		case Actor.Action.Move:			
			
			// Returning to the parent overrides attacking; otherwise movement pauses whenever a
			// basic attack is possible.
			if ( checkvisibleattack() == false || m_status == Status.BackToParent )
			{				
				processmoving();
			}
				
						
			if ( m_status == Status.BackToParent )
			{
				return;
			}
			
			// 스킬 선
			string skillname = getskill();
			if ( skillname != null )
			{				
					// The cooldown restarts after the skill begins, and skillLenth gets the clip
					// length when an animation clip named after the skill exists.
					beginskill(skillname);
					skills[skillname].curcooltime = 0;
					
					Actor tempObj = GetComponent<Actor>();
					if( tempObj != null )
					{
						if( animation.GetClip ( skillname ) != null )
							tempObj.skillLenth = animation[skillname].length;
					}
			}else
			{				
				if ( checkvisibleattack() )
				{
					beginattack();					
				}
			}						
			break;
		}		
	}

	void UpdateMage()
	{
		Mage mage = GetComponent<Mage>();
		
		// During AcaneBeam the mage is retargeted each physics step to the nearest living enemy in
		// the current skill's range. The beam stops after 3 seconds or when no enemy is in range.
		if ( mage.m_action == Actor.Action.AcaneBeam )
		{
			List<Actor> elements = new List<Actor>();
			
			List<Actor> kPlayerList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			foreach( Actor kTarget in kPlayerList )
			{
                if (kTarget.gameObject.activeInHierarchy == false)
                    continue;
				if ( mage.m_eTeam != kTarget.GetComponent<Actor>().m_eTeam &&
					 kTarget.GetComponent<Actor>().m_hp > 0 )
				{
					elements.Add(kTarget.gameObject.GetComponent<Actor>());
				}
			}					
			// 먼저 타겟을 찾는다.
			List<Actor> candidate = new List<Actor>();
			for ( int j = 0; j < elements.Count; ++j )
			{			
				float distance = Vector3.Distance(new Vector3(transform.position.x,0,transform.position.z),new Vector3(elements[j].transform.position.x,0,elements[j].transform.position.z));
				// currentSkill comes from the last beginskill. The range check is horizontal and
				// inclusive, while the sort below uses 3D distance.
				if ( currentSkill.attackrange[0] > distance ||
					 currentSkill.attackrange[1] < distance )
				{
					continue;
				}
				
				candidate.Add(elements[j]);
			}
			
			if ( candidate.Count > 0 )
			{
				candidate.Sort(delegate(Actor lhs, Actor rhs) 
				{   
					return (Vector3.Distance(transform.position,lhs.transform.position).CompareTo(Vector3.Distance(transform.position,rhs.transform.position)));  
				});
				
				mage.m_target = candidate[0].gameObject;
				
				mage.lookenemy();
			}
			
			if ( mage.currentLazeTime > 3.0f 
				 || candidate.Count == 0 )
			{
				mage.StopAcainLazer();
			}
		}
	}
};
