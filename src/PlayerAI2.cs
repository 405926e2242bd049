/*
 * Drives an AI-controlled party member that finds enemies, uses skills, attacks and follows or
 * flees from its parent character. Each frame, Update raises every skill cooldown and, while the
 * character is idle or moving, UpdateAiStatus picks a target and sets mStatus. Update then runs
 * the matching mode: GetTargetPath with UpdateMove walks a NavMesh path at speed per frame,
 * CourseMove follows a flee path on a timer, and Attack starts a basic attack. OnDamage can start
 * a flee through GetAwayPath, which uses the pull position Update records during AttackedPull.
 * mPath and mCurPathIndex are shared by all movement methods, and -1 means no active path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerAI2 : MonoBehaviour {

    /// <summary>
    /// Mode used by Update: walk the current path, follow the timed flee path, or attack in place.
    /// </summary>
    public enum AI_Status {

        ToTarget = 0,
        AwayTarget = 1,
        Attack = 2,
    }
	public enum Status{
		BackToParent,
		FindTarget,
		MoveToAttackPosition
	}
    public enum FindBase {

        ME = 0,
        PARENT,

    }

    private Actor mActor;
    private Player m_Player;
    /// <summary>
    /// Set by UpdateAiStatus, GetAwayPath, CourseMove and Attack. While it is AwayTarget,
    /// UpdateAiStatus is skipped, so only CourseMove ends a flee.
    /// </summary>
    private AI_Status mStatus;
    private NavMeshPath mPath = new NavMeshPath();
    /// <summary>
    /// Starts at 1 when a path is set, because corner 0 is the start position.
    /// </summary>
    private int mCurPathIndex = -1;
    private bool mIsMove;
    /// <summary>
    /// Time spent on the current flee segment. CourseMove compares it with mArriveTime, the
    /// segment's horizontal length divided by speed.
    /// </summary>
    private float mCurMoveTime;
    private float mArriveTime;
    private Vector3 mStartPos = Vector3.zero;
    private Vector3 mTargetPos = Vector3.zero;

	public NavMeshPath _path;
	public int _pathcount;
	public GameObject parent;
	public GameObject m_target;
	public float waittime;
	public float currentwaittime;
	public Vector3 targetadder;
	private float aligndistance;
	/// <summary>
	/// The follow point lies parentGap * 0.6 = 1.68 units behind the parent.
	/// </summary>
	private float parentGap = 2.8f;
	public Dictionary<string,AiSkillInfo> skills;
	public List<string> skillnames;
    public float outrangedeltatime;
	public float outrange;

    /// <summary>
    /// Set once when Update sees the AttackedPull action. The next GetAwayPath uses
    /// mAttackedPullPos as its goal and clears the flag.
    /// </summary>
    private bool mAttackedPull = false;
    private Vector3 mAttackedPullPos = Vector3.zero;

	private skillinfo currentSkill;

	public Status m_status;

	/// <summary>
	/// Cleared for one second by UseSkill after each skill starts. getskill returns null until it
	/// is set again.
	/// </summary>
	private bool mUseSkillEnable = true;

	/// <summary>
	/// Casts a line from 30 units above to 30 units below the character against the GROUND layer.
	/// Returns the ground height it hits, or the current height if nothing is hit.
	/// </summary>
	public float LandCheck(){
		
		LayerMask Ground= 1<<LayerMask.NameToLayer("GROUND");
		RaycastHit hit =new RaycastHit();
		if (Physics.Linecast(transform.position+new Vector3(0.0f,30.0f,0.0f), transform.position+new Vector3(0.0f, -30.0f, 0.0f), out hit, Ground))
		{	
			return hit.point.y;
		}
		return transform.position.y;
	}
	/// <summary>
	/// Sets mPath and sets mCurPathIndex to 1. An enemy path is recalculated every call. A path to
	/// the parent is recalculated only when none exists or the walker is at or beyond the
	/// second-to-last corner.
	/// </summary>
	public virtual void GetTargetPath()
	{
		if( m_target != null )
		{
			if( m_target == parent)
			{
                if (mCurPathIndex == -1 || mCurPathIndex >= mPath.corners.Length - 2 )
                {
                    // Candidate angles in degrees for rotating the point behind the parent around
                    // the parent. Tried in the order -15, 45, -45, 15, since target starts at 1
                    // and wraps from 3 to 0.
                    float[] angs = new float[] { 15, -15, 45, -45 };
                    float dist = parentGap * 0.6f;
                    Vector3 diff = m_target.transform.forward * dist;
                    // The point 1.68 units opposite the parent's facing, at the parent's height.
                    Vector3 gotovector = m_target.transform.position + (-diff);
                    Vector3 gotovector2 = new Vector3(gotovector.x, m_target.transform.position.y, gotovector.z);
                    Vector3 standpos = m_target.transform.position;
                    int target = 1;

                    float ang = angs[target] * Mathf.PI / 180;
                    // This is a standard 2D rotation in the XZ plane around the parent. For
                    // example, with angle 0 the point stays directly behind the parent.
                    float returnx = (gotovector2.x - standpos.x) * Mathf.Cos(ang) - (gotovector2.z - standpos.z) * Mathf.Sin(ang) + standpos.x;
                    float returnz = (gotovector2.x - standpos.x) * Mathf.Sin(ang) + (gotovector2.z - standpos.z) * Mathf.Cos(ang) + standpos.z;
                    Vector3 targetvector = new Vector3(returnx, gotovector2.y, returnz);

                    // Each pass tries the current angle and prepares the next one. All four angles
                    // get one attempt before the loop gives up. The index is set to 1 even if
                    // every attempt fails and mPath keeps its last result.
                    for (int i=0;i<4;i++)
                    {
                        bool pathcheck= NavMesh.CalculatePath(transform.position, targetvector, 255, mPath);
                        if (pathcheck)
                        {
                            break;
                        }
                        target++;
                        if (target >= 4)
                        {
                            target = 0;
                        }

                        ang = angs[target] * Mathf.PI / 180;
                        returnx = (gotovector2.x - standpos.x) * Mathf.Cos(ang) - (gotovector2.z - standpos.z) * Mathf.Sin(ang) + standpos.x;
                        returnz = (gotovector2.x - standpos.x) * Mathf.Sin(ang) + (gotovector2.z - standpos.z) * Mathf.Cos(ang) + standpos.z;
                        targetvector = new Vector3(returnx, gotovector2.y, returnz);
                    }
                    
                    mCurPathIndex = 1;
                }
			}
			else
			{
                NavMesh.CalculatePath(transform.position, m_target.transform.position, 255, mPath);
                mCurPathIndex = 1;
			}
		}
	}

	/// <summary>
	/// Plans a flee path away from the attacker, measured from the parent if it is alive and
	/// otherwise from this character. A goal is the base moved 2 units along the horizontal
	/// attacker-to-base direction, or the recorded pull position.
	/// </summary>
	private void GetAwayPath(GameObject attacker){
        mCurPathIndex = -1;

        Vector3 BasePos = Vector3.zero;
        if (parent != null && !parent.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)){
            BasePos = parent.transform.position;
        }else{
            BasePos = m_Player.transform.position;
        }


        Vector3 awayVector = BasePos - attacker.transform.position;        
        awayVector.y = 0;


		Vector3 awayTargetVector = BasePos + awayVector.normalized * 2f;

        if (mAttackedPull)
        {
            awayTargetVector = mAttackedPullPos;
            mAttackedPull = false;
        }
        
        // If no full path exists, the goal becomes the nearest NavMesh edge. That edge is used
        // only if it lies within 2 units of the base.
        if (NavMesh.CalculatePath(m_Player.transform.position, awayTargetVector, 255, mPath))
        {
			mCurPathIndex = 1;

        }else{
            NavMeshHit hit;
            if (NavMesh.FindClosestEdge(awayTargetVector, out hit, -1) && Vector3.Distance(BasePos, hit.position) < 2f)
            {
                if (NavMesh.CalculatePath(m_Player.transform.position, hit.position, 255, mPath))
                {                   
					mCurPathIndex = 1;
                }
            }
		}

        // A path with a second corner switches to AwayTarget and sets up the first timed segment.
        // Arrival time is horizontal distance over speed, so 6 units at speed 3 gives 2 seconds.
        if (mCurPathIndex == 1 && mPath.corners.Length > 1 ){
            mStatus = AI_Status.AwayTarget;
            mStartPos = transform.position;
            mTargetPos = mPath.corners[mCurPathIndex];
            mCurMoveTime = 0f;
			float dist = Vector3.Distance(new Vector3(mStartPos.x,0,mStartPos.z), new Vector3(mTargetPos.x, 0, mTargetPos.z));
            mArriveTime = dist / mActor.m_speed;
        }
	}
		

	/// <summary>
	/// Moves at most speed * deltaTime towards the current corner and advances to the next corner
	/// once it is reached.
	/// </summary>
	private void UpdateMove(){
        mIsMove = false;
		if( mCurPathIndex > -1 )
		{
            // Positions are read from mActor but written to this transform, so this assumes both
            // components are on the same object.
            Vector3 curPos = mActor.transform.position;
			if( mCurPathIndex < mPath.corners.Length )
			{
				Vector3 targetPos = mPath.corners[mCurPathIndex];

				// The corner's height is replaced with the ground under the character, so it moves
				// over terrain rather than toward the NavMesh height.
				float landY = LandCheck();
				targetPos = new Vector3(targetPos.x, landY, targetPos.z);

                transform.position = Vector3.MoveTowards(curPos, targetPos, mActor.m_speed * Time.deltaTime);

                //===== 방향 바라보기 ==========================
                float angleX = targetPos.x - curPos.x;
                float angleZ = targetPos.z - curPos.z;
                Quaternion rot = new Quaternion(0, 0, 0, 0);
                // Unity yaw is 90 minus atan2(dz, dx) in degrees. A target in +x gives 90 degrees
                // and a target in +z gives 0, so the character faces its direction of travel.
                rot.eulerAngles = new Vector3(0, -Mathf.Atan2(angleZ, angleX) * 180 / Mathf.PI + 90, 0.0f);
                mActor.transform.rotation = rot;
                //=============================================


				if (transform.position == targetPos)
					mCurPathIndex++;
                mIsMove = true;
			}
			else
			{
				// Passing the last corner ends the path, so the next GetTargetPath recalculates
				// it.
				mCurPathIndex = -1;
			}
		}
	}

    /// <summary>
    /// Follows the flee path by time instead of by position. A segment ends when mArriveTime has
    /// passed, wherever BiUtil.MoveTo has actually placed the character.
    /// </summary>
    private void CourseMove()
    {
        mIsMove = false;
        if( mCurPathIndex > -1 )
        {
			mCurMoveTime += Time.deltaTime;
			float fPercent = mCurMoveTime / mArriveTime;


            
			mActor.transform.LookAt(new Vector3(mTargetPos.x, mActor.transform.position.y, mTargetPos.z));

			Vector3 dir = mTargetPos - mStartPos;
			dir.Normalize();

            // Movement goes in the segment's fixed direction. If the move reports a block, the
            // flee is abandoned and the AI turns to attack its target.
            bool isBlock = BiUtil.MoveTo(mActor.gameObject, dir, mActor.m_speed);
            if (isBlock){
                mCurPathIndex = -1;
                mStatus = AI_Status.Attack;
                if( m_target != null )
                {
                    mActor.transform.LookAt(m_target.transform.position);
                }
                return;
            }

            mIsMove = true;
			// On a finished segment, the next one starts from the actual position. After the last
			// corner the status returns to ToTarget, which ends the flee.
			if( fPercent >= 1f )
			{
				mCurPathIndex++;
				mCurMoveTime = 0f;
				mArriveTime = 0f;

                if( mCurPathIndex < mPath.corners.Length )
				{
					mStartPos = mActor.transform.position;
					mTargetPos = mPath.corners[mCurPathIndex];
					float landY = LandCheck();
					mTargetPos = new Vector3(mTargetPos.x, landY, mTargetPos.z);
					float dist = Vector3.Distance(new Vector3(mStartPos.x,0,mStartPos.z), new Vector3(mTargetPos.x, 0, mTargetPos.z));
					mArriveTime = dist / mActor.m_speed;
				}
				else
				{
					mCurPathIndex = -1;

                    mStatus = AI_Status.ToTarget;
				}
			}
        }
    }

	void Start () {

		// An older PlayerAi component on the same object is disabled so that only one component
		// drives the character.
		PlayerAi old = gameObject.GetComponent<PlayerAi>();
		if( old != null )
			old.enabled = false;

        m_status = Status.FindTarget;
        outrangedeltatime = 0.0f;
		outrange = 5.0f;
		_path = new NavMeshPath();
		_pathcount = 0;
		waittime = 0.0f;
		currentwaittime = 0.0f;
		m_target = null;
		targetadder = new Vector3(0.0f,0.0f,0.0f);
        m_Player = GetComponent<Player>();
		mActor = GetComponent<Actor>();

        if ( parent != null )
        {
            float mAiSize = parent.GetComponent<CharacterController>().radius;
            // Random offset within the parent's controller radius, for example from -0.5 to 0.5
            // for a radius of 0.5.
            aligndistance = UnityEngine.Random.Range(-mAiSize, mAiSize);
        }
	}

	/// <summary>
	/// Decides whether an attack is allowed now. At least one active, living enemy must be within
	/// AtkRange on the horizontal plane, and the job's own combat component must hold a valid
	/// target.
	/// </summary>
	public bool checkvisibleattack(){
		// 근처에 몬스터가 있는가?
		List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		int attackarea=0;

		float attackrange=GetComponent<Player> ().m_CharStatusData.AtkRange;

		foreach( Actor actor in allActor )
		{
            if (!actor.gameObject.activeInHierarchy) continue;

			if(actor.IsActorState (E_ACTOR_STATE.Death)) continue;
            if (actor.m_eTeam == GetComponent<Player>().m_eTeam) continue;

			float tmpdistx=this.transform.position.x-actor.transform.position.x;
			float tmpdistz=this.transform.position.z-actor.transform.position.z;
			float dist=Mathf.Sqrt(tmpdistx*tmpdistx+tmpdistz*tmpdistz);
		
			if(dist<=attackrange){
				attackarea++;
			}

		}
		if (attackarea == 0)
			return false;
		
		// While the ego-flagged character is moving, it holds its attack if another PlayerAI2
		// within 1 horizontal unit shares its target. This keeps two party members from crowding
		// one spot.
		if (GetComponent<Player> ().m_egoflag && GetComponent<Player> ().m_action == Actor.Action.Move) {
			//나를 제외한 나머지 PLAYERAI를 찾자
			PlayerAI2[] aiLists = FindObjectsOfType (typeof(PlayerAI2)) as PlayerAI2[];
			for(int i=0;i< aiLists.Length;i++){
				//같은 애가 나오면 계속
				if(aiLists[i]==this){
					continue;
				}
				//두캐릭간의 거리가 1 미만
				Vector3 dir=aiLists[i].transform.position-this.transform.position;
				float dist=Mathf.Sqrt(dir.x*dir.x+dir.z*dir.z);
				if(dist<1.0f){
					//둘의 타겟이 같으면
					if(m_target==aiLists[i].m_target){
						//ai 중지!!
						return false;
					}
				}
			}
		}







		// Jobs not listed here fall through to false.
		switch(GetComponent<Player>().player){
			
		case gamemanager.Job_Type.IS_JOB_MAGE:
			if(GetComponent<Mage>().m_target!=null){
				if(GetComponent<Mage>().m_target.GetComponent<Actor>()!=null){
					if(GetComponent<Mage>().m_target.GetComponent<Actor>().m_hp>0)
						return true;
				}
			}
			break;
		case gamemanager.Job_Type.IS_JOB_GUARDIAN:
			if(GetComponent<Guardian>().m_target==null){
				return false;
			}
			if(GetComponent<Guardian>().m_target.Count==0){
				return false;
			}
			return true;

		case gamemanager.Job_Type.IS_JOB_HUNTER:
			if(GetComponent<Hawkeye>().m_target==null){
				return false;
			}
			return true;
		case gamemanager.Job_Type.IS_JOB_BERSERKER:
			if(GetComponent<Berserker>().m_target==null){
				return false;
			}
			if(GetComponent<Berserker>().m_target.Count==0){
				return false;
			}
			return true;



		}
		return false;
	}

	private string[] skillname;

    /// <summary>
    /// Returns the first skill that is off cooldown and has a living enemy within its [min, max]
    /// horizontal range, and turns the character toward that enemy. Skills are checked in skillname
    /// order, so sortskill must have run after the last addskill.
    /// </summary>
    private string getskill()
    {
        Actor actor = GetComponent<Actor>();
        // 침묵 상태면 스킬을 사용하지 않는다.
        if (actor.IsBuff(E_BUFF_TYPE.Silence))
            return null;
        
        if( mUseSkillEnable == false ) return null;

		if (skills == null)
			return null;

		if (skillname == null)
			return null;

		for (int i1=0;i1<skillname.Length;i1++) { 
			string suprice=skillname[i1];
			//스킬 쿨타임이 다되었다면
			if(skills[suprice].RunCondition<=skills[suprice].curcooltime){
				GameObject[] target=findtargets();
				if(target==null){
					continue;
				}
				if(target.Length==0){
					continue;
				}
				List<GameObject> ScanArea=new List<GameObject>();
				for(int j=0;j<target.Length;j++){
					if(target[j].GetComponent<Actor>().IsActorState (E_ACTOR_STATE.Death)) continue;
					if(target[j].GetComponent<Actor>().m_hp>0){
						ScanArea.Add(target[j]);
					}
				}
				if(ScanArea.Count==0){
					continue;
				}
				for(int k=0;k<ScanArea.Count;k++){
					Vector3 diff=ScanArea[k].transform.position - this.transform.position;
					float dist = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z );
					//타겟이 현재 스킬 사거리안에 있으면
					if(skills[suprice].attackrange[0]<=dist&&skills[suprice].attackrange[1]>=dist){
						this.transform.LookAt(new Vector3(ScanArea[k].transform.position.x,this.transform.position.y,ScanArea[k].transform.position.z));
						return suprice;
					}
				}
			}
		}
		return null;
    }

	/// <summary>
	/// Starts the skill through Player and keeps its skillinfo, which UpdateMage reads for the beam
	/// range. It also starts the one-second skill lockout.
	/// </summary>
	public void beginskill(string name){
		GetComponent<Player> ().beginSkill (name);
		this.currentSkill = GetComponent<Player> ().m_SkillInfo;
        StartCoroutine(UseSkill());
	}

	/// <summary>
	/// Dictionary.Add throws if the same name is added twice. Names with no skill data for this job
	/// are skipped without an error.
	/// </summary>
	public void addskill(string name){
		if (skills == null) {
			skills = new Dictionary<string, AiSkillInfo> ();
		}
		skillinfo sinfo = DataLoader.m_CharacterSkill.GetSkillInfo (GetComponent<Player> ().player, name);
		if (sinfo != null)
			skills.Add (name, new AiSkillInfo (sinfo.attackrange [0], sinfo.attackrange [1], 0, 0,sinfo.Cooltime, sinfo.nEffectValue[0],0,0,string.Empty));
	}

	/// <summary>
	/// Copies the dictionary keys into skillname in enumeration order without sorting them.
	/// getskill checks skills in that order.
	/// </summary>
	public void sortskill(){
		if (skills == null)
			return;
		skillname = new string[skills.Count];
		int counter = 0;
		foreach (KeyValuePair<string, AiSkillInfo> item in skills) {
			this.skillname[counter]=(item.Key);
			counter++;
		}
	}

	/// <summary>
	/// Returns this AI's position in the parent's child list, 0 if the list is null, or the list
	/// count if this AI is not in it.
	/// </summary>
	private int getrotindex(){
		if(parent.GetComponent<Player>().childs==null){
			return 0;
		}
		for(int i=0;i<parent.GetComponent<Player>().childs.Count;i++){
			if(parent.GetComponent<Player>().childs[i]==this) return i;
		}
		return parent.GetComponent<Player>().childs.Count;
	
	}

	private int getainums(){
		if(parent.GetComponent<Player>().childs==null){
			return 0;
		}
		return parent.GetComponent<Player>().childs.Count;
	}

	private void Attack()
    {
		// Attacks start only from Idle or Move, so an attack or skill already running is not
		// interrupted.
		if (m_Player.m_action != Actor.Action.Idle && m_Player.m_action != Actor.Action.Move)
			return;

		if (checkvisibleattack ()) {
			m_Player.beginAttack1 ();
		} else {
			mStatus=AI_Status.ToTarget;
		}
    }

	public void beginattack(){
		switch (GetComponent<Player> ().player) {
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
	/// On success, the skill's cooldown goes back to 0 and the caster records the length of the
	/// skill's animation clip, if the clip exists.
	/// </summary>
	private bool PlaySkill()
	{
		string skill = getskill ();
		if (skill != null) {
			beginskill(skill);
			skills[skill].curcooltime=0.0f;
            Actor caster = GetComponent<Actor>();
            if (caster != null && animation.GetClip(skill) != null)
            {
                caster.skillLenth = animation[skill].length;
            }
			return true;
		}
		return false;

	}

    /// <summary>
    /// Randomly starts a flee when hit. This happens only in combat modes and only for characters
    /// with AtkRange of at least 3.
    /// </summary>
    public void OnDamage(GameObject attacker)
    {

        
        int EscapeProbability = 20;

        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.HOME || gamemanager.Instance.m_eGameMode == E_GAME_MODE.VILLAGE) return;

        if (GetComponent<Player>().m_CharStatusData.AtkRange < 3) return;



        if (mAttackedPull) EscapeProbability *= 2;

        // Random.Range(0, 100) returns 0 to 99. Values up to 20 pass, so the chance is 21%, or 41%
        // after a pull.
        if (UnityEngine.Random.Range(0, 100) > EscapeProbability) return;

        if (mStatus != AI_Status.AwayTarget){
            GetAwayPath(attacker);
        }
    }


    private IEnumerator UseSkill()
    {
        mUseSkillEnable = false;
        yield return new WaitForSeconds(1);
        mUseSkillEnable = true;
    }


	void Update () {
	
        // Nothing runs until the dungeon is in the Ing state and the zone has finished loading its
        // objects.
        if (DungeonManager.m_eGameState != E_GAME_STATE.Ing) return;

        if (!BiSingleton<ZoneMng>.Instance.m_IsLoadingObject) return;

		
		Player act = GetComponent<Player> ();

		if (this.skills != null) {
			// Cooldowns rise every frame for every skill, whatever the character is doing.
			foreach(string skillname in skills.Keys){
				skills[skillname].curcooltime+=Time.deltaTime;
			}
		}

        if (mStatus != AI_Status.AwayTarget)
        {
            if (act.m_action == Actor.Action.Idle || act.m_action == Actor.Action.Move)
            {
                UpdateAiStatus();
            }
        }
		
		switch (act.m_action) {
		
		case Actor.Action.Idle:
		case Actor.Action.Move:
			// In sandbag test battles, the AI stops within 5 units of its target and stays idle.
			// This branch reads m_target without a null check.
			if(TestManager.Instance.m_SandBag && gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE){
				if((this.m_Player.transform.position-m_target.transform.position).magnitude<5.0f)
				{
					if(!m_Player.animation.IsPlaying("idle01"))
						m_Player.SetAction (Actor.Action.Idle);
					return;
				}
			}else if(m_target!=parent){
				if(PlaySkill())
					return;
			}
				switch (mStatus) 
				{
					case AI_Status.ToTarget:
						GetTargetPath();
                        UpdateMove();                        
						
						break;
					case AI_Status.AwayTarget:
                        CourseMove();
						break;
					case AI_Status.Attack:
						Attack();
						break;
					
				}
            // The animation follows mIsMove, which the movement method just set. Attack mode
            // leaves the animation alone so attack animations are not overridden.
            if (mStatus != AI_Status.Attack)
            {
                if (mIsMove)
                {
                    if (!m_Player.animation.IsPlaying("run01"))
                    {
                        m_Player.SetAction(Actor.Action.Move);
                    }
                }
                else
                {
                    if (!m_Player.animation.IsPlaying("idle01"))
                    {
                        m_Player.SetAction(Actor.Action.Idle);
                    }
                }
            }


			break;
        case Actor.Action.AttackedPull:
           
            if (mAttackedPull == false)
            {
                mAttackedPull = true;
                // The position is recorded on the first frame of the pull only. It stays until
                // GetAwayPath uses it.
                mAttackedPullPos = m_Player.transform.position;
            }

            break;
        }

	}

	/// <summary>
	/// Collects active, living enemies with hp above 0. The result is never null, though it may be
	/// empty.
	/// </summary>
	private GameObject[] findtargets(){
		List<GameObject> returntargets=new List<GameObject>();
		List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		foreach( Actor actor in allActor )
		{
            if (!actor.gameObject.activeInHierarchy) continue;

			if(actor.IsActorState (E_ACTOR_STATE.Death)) continue;

			if (this.GetComponent<Actor>().m_eTeam!= actor.m_eTeam && actor.GetComponent<Actor>().m_hp>0) 
			{
				returntargets.Add (actor.gameObject);
			}

		}
		return returntargets.ToArray();
	}
	/// <summary>
	/// Returns the nearest enemy, or the parent when none is left. Outside BATTLE mode, enemies
	/// more than 7 horizontal units away are ignored. Nearest is measured in 3D, unlike the
	/// horizontal range checks elsewhere.
	/// </summary>
	private GameObject findtarget(){
		GameObject[] targets = findtargets();
		if (targets == null)
			return parent;
		if (targets.Length == 0)
			return parent;
		List<GameObject> ScanArea = new List<GameObject>();
		for (int i=0;i<targets.Length;i++) {
			if(targets[i].GetComponent<Actor>().m_hp>0){
				if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE)
					if(Vector2.Distance(new Vector2(this.transform.position.x,this.transform.position.z),new Vector2(targets[i].transform.position.x,targets[i].transform.position.z))>7.0f)
						continue;
				ScanArea.Add(targets[i]);
			}
		}
		if (ScanArea.Count == 0)
			return parent;
		GameObject m_target=ScanArea[0];
		Vector3 diff=m_target.transform.position - this.transform.position;
		float dist = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z );
		for (int i=1;i<ScanArea.Count;i++) {
			diff=ScanArea[i].transform.position - this.transform.position;
			float tmp_dist=Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z *diff.z );
			if(tmp_dist<dist){
				m_target=ScanArea[i];
				dist=tmp_dist;
			}
		}
		
		return m_target;
	}

	private void UpdateAiStatus()
    {
        GameObject target = null;
		target = findtarget ();


        m_target = target;

        // A missing target, the parent as target, or a dead player all lead to ToTarget, which
        // follows the parent or walks the path.
        if( target == null || target == parent)
        {
            mStatus = AI_Status.ToTarget;
           
        }
        else if (m_Player.IsActorState(E_ACTOR_STATE.Death))
        {
            mStatus = AI_Status.ToTarget;
        }
        else
        {

			// Attack is chosen only when the 3D distance is strictly less than AtkRange.
			float mDistance = Vector3.Distance(m_Player.transform.position, target.transform.position);
            float mAtkRange = m_Player.m_CharStatusData.AtkRange;
        
            if( mDistance < mAtkRange )
            {
                mStatus = AI_Status.Attack;
            }
            else
            {
                mStatus = AI_Status.ToTarget;
            }
        }
    }

	/// <summary>
	/// While the arcane beam is active, retargets the beam each physics step to the nearest enemy
	/// inside currentSkill's horizontal range ring. The beam stops after more than 3 seconds of
	/// firing, or at once if no enemy is in range.
	/// </summary>
	private void UpdateMage()
	{
		Mage mg = GetComponent<Mage> ();

		if (mg.m_action == Actor.Action.AcaneBeam) {
			List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
			List<Actor> targetActor = new List<Actor>();
			
			foreach( Actor actor in allActor )
			{
                if (!actor.gameObject.activeInHierarchy) continue;

				if(mg.m_eTeam != actor.GetComponent<Actor>().m_eTeam && actor.GetComponent<Actor>().m_hp>0)
				{
					targetActor.Add(actor.GetComponent<Actor>());
				}
			}

			List<Actor> scanArea = new List<Actor> ();
			for(int i=0;i<targetActor.Count;i++)
			{
				if(currentSkill.attackrange[0]>
				  Vector3.Distance(new Vector3(transform.position.x,0,transform.position.z),new Vector3(targetActor[i].transform.position.x,0,targetActor[i].transform.position.z))||
				   currentSkill.attackrange[1]<
				   Vector3.Distance(new Vector3(transform.position.x,0,transform.position.z),new Vector3(targetActor[i].transform.position.x,0,targetActor[i].transform.position.z)))
					continue;
				scanArea.Add(targetActor[i]);
			}
			if(scanArea.Count>0)
			{
				// Candidates are sorted by full 3D distance, so the closest one is aimed at.
				scanArea.Sort((Actor lhs, Actor rhs)=>
				              Vector3.Distance(transform.position,lhs.transform.position).CompareTo(
					Vector3.Distance(transform.position,rhs.transform.position)));
				mg.m_target=scanArea[0].gameObject;
				mg.lookenemy();

			}
			if(mg.currentLazeTime>3.0f||scanArea.Count==0)
			{
				mg.StopAcainLazer();
			}
				
		}
		
	}

	/// <summary>
	/// Only the mage has physics-step logic. The other listed jobs do nothing here.
	/// </summary>
	private void FixedUpdate()
	{
		switch(GetComponent<Player>().player)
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

	

	public float curtime1 = 0;
	public float curtime2 = 0;
	public float curtime3 = 0;
}
