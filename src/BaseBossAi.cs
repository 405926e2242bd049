/*
 * Drives a boss enemy from a PlayMaker state machine on this object, reading the Animation and
 * Enemy components on its parent. Update advances every skill's cooldown timer, then runs the
 * _Update method that matches the FSM's active state name. Each state's _Begin starts a clip or a
 * motion, and its _Update polls until it sends an end event such as ATTACK_COMPLETED or DIE back
 * to the FSM. In MoveTo, checkattackvisible puts a ready skill into attackstartname. Attack_Begin
 * turns that into attackanimationname, and Attack_Update waits for that clip to finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseBossAi : MonoBehaviour {
	/// <summary>
	/// Time.time when AttackWait or Attack began; only AttackWait_Update reads it.
	/// </summary>
	protected float _prevtime;
	protected Animation _animation;
	protected Enemy enemy;
	
	/// <summary>
	/// Resolved clip started by Attack_Begin and polled by Attack_Update; null when no clip
	/// matched, which makes the base Attack_Update finish at once.
	/// </summary>
	public string attackanimationname;
	/// <summary>
	/// Skill table loaded in Start from the object's name; Update adds deltaTime to each entry's
	/// currenttime every frame.
	/// </summary>
	public EnemySkilldata skills;
	
	public List<GameObject> skillsearchobj;
	/// <summary>
	/// Skill clip picked by checkattackvisible while in MoveTo and read by Attack_Begin; null there
	/// means the default attack0N clip is used.
	/// </summary>
	public string attackstartname;
	public float animationspeed ;
	/// <summary>
	/// Set by checkanimationspeed once HP falls to a runtype 1 threshold; only Start clears it.
	/// </summary>
	public bool angryflag;
	/// <summary>
	/// How long AttackWait lasts. It is 0 until the first Attack_Begin sets it to 2, so a wait
	/// before any attack ends on the next frame.
	/// </summary>
	float attackwaittime;
	
	/// <summary>
	/// Looks up the parent's Animation on first use and caches it; if the parent has none, the
	/// lookup repeats on every access because the cache stays null.
	/// </summary>
	protected Animation animation {
		get
		{
			if( _animation == null )
			{
				_animation = this.transform.parent.GetComponent<Animation>();
			}
			
			return _animation;
		}
	}
	
	
	/// <summary>
	/// Returns the real spelling of the clip whose name matches case-insensitively, e.g. "Walk01"
	/// for "walk01". Returns null for a null name or no match; with no Animation on the parent it
	/// also deactivates this object.
	/// </summary>
	public string GetAnimationName( string name )
	{
		if( name == null ) return null;
		if (animation == null)
		{
			this.gameObject.SetActive(false);
			return null;
		}
		
		foreach( AnimationState state in animation )
		{
			if( state.name.ToLower() == name.ToLower() ) return state.name;
		}
		
		return null;
	}
	
	/// <summary>
	/// Knockback offset shared by KnockBack and Down: m_Base keeps the starting vector so the decay
	/// tier can compare the shrinking m_Impact against it.
	/// </summary>
	Vector3 m_Base;
	Vector3 m_Impact;
	
	/// <summary>
	/// Returns the SphereCollider of the first skillsearchobj entry with exactly this name, or
	/// null.
	/// </summary>
	SphereCollider getsearchcollider(string name)
	{
		foreach(GameObject t in skillsearchobj)
			if(t.name == name)
				return t.GetComponent<SphereCollider>();
		return null;
	}
	/// <summary>
	/// Scans skills in list order and returns the clip name of the first one ready to fire, or
	/// null. Only runtype 0 skills whose currenttime has passed runvalue qualify; the timer is
	/// reset in Attack_Begin, not here. Returning a capped skill increments its RunCount, so each
	/// call can use up a charge.
	/// </summary>
	string checkattackvisible( )
	{
		for(int i = 0; i < skills.skilldatas.Count; i ++)
		{
			if(skills.skilldatas[i].mobskilldata.runtype == 0)
			{
				
				if(skills.skilldatas[i].currenttime > skills.skilldatas[i].mobskilldata.runvalue)
				{
					if(skills.skilldatas[i].mobskilldata.targettype == 0)
					{
						// In this branch, which needs no target, a runmaxcount of 0 means no cap.
						if(skills.skilldatas[i].mobskilldata.runmaxcount != 0)
						{
							if(skills.skilldatas[i].mobskilldata.runmaxcount > skills.skilldatas[i].RunCount)
							{
								skills.skilldatas[i].RunCount ++;
								return skills.skilldatas[i].mobskilldata.animationname;
							}
							// A capped-out skill is skipped so later skills in the list are
							// still checked this frame.
							continue;
						}
						return skills.skilldatas[i].mobskilldata.animationname;
					}
					else
					{
						float x,y,targetdist;
						// Any active actor counts, and distance is measured on the XZ plane only,
						// so height is ignored. Example: offsets x=3, z=4 give 5, which is inside
						// a SearchRange of 5 because the test is <=.
						List<Actor> list = ZoneMng.Instance.GetAllActor( false);
						foreach(Actor actor in  list)
						{
							if( actor.gameObject.activeInHierarchy == false ) continue;
							
							x = ( actor.gameObject.transform.position.x - enemy.gameObject.transform.position.x );
							y = ( actor.gameObject.transform.position.z - enemy.gameObject.transform.position.z );
							targetdist = Mathf.Sqrt( x*x + y*y );
							
							if (  targetdist <= skills.skilldatas[i].mobskilldata.SearchRange) 
							{
								// Here -1 means no cap. The first actor in range decides: a
								// capped-out skill breaks out of the actor loop and the scan moves
								// on to the next skill.
								if(skills.skilldatas[i].mobskilldata.runmaxcount != -1)
								{
									if(skills.skilldatas[i].mobskilldata.runmaxcount > skills.skilldatas[i].RunCount)
									{
										skills.skilldatas[i].RunCount ++;
										return skills.skilldatas[i].mobskilldata.animationname;
									}
									break;
								}
								return skills.skilldatas[i].mobskilldata.animationname;
							}
						}
					}
				}	
			}
		}
		return null;
	}
	
	/// <summary>
	/// Turns the enemy to face its target around the Y axis only; does nothing without a target.
	/// </summary>
	public void lookenemy()
	{
		if(enemy.m_target == null)
			return;
		
		if(enemy.m_target!= null)
		{
			Quaternion lookRotation = new Quaternion(0,0,0,0);
			float x =  enemy.m_target.transform.position.x - enemy.transform.position.x;
			float z=  enemy.m_target.transform.position.z - enemy.transform.position.z;
			// Converts the XZ offset to a Unity yaw: a target straight along +Z gives atan2 90°,
			// so yaw 0; a target along +X gives atan2 0°, so yaw 90°.
			lookRotation.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(z, x) * 180 / Mathf.PI + 90, 0.0f);                   
			enemy.transform.rotation = lookRotation;
		}
	}
	
	/// <summary>
	/// Searches the enemy's transform hierarchy, including the enemy itself, and returns the first
	/// object with exactly this name, or null.
	/// </summary>
	GameObject findchild(string name)
	{
		Transform[] list = enemy.GetComponentsInChildren<Transform>();
		foreach(Transform t in list)
			if(t.name == name)
				return t.gameObject;		
		return null;
	}
	
	public void Start() {
		// m_Enemy and enemy both hold the parent's Enemy; Avoid uses m_Enemy and the other states
		// use enemy.
		m_Enemy = transform.parent.GetComponent<Enemy>();
		
		animationspeed = 1;
		enemy = this.transform.parent.GetComponent<Enemy>();
		angryflag = false;
		// The skill table key is the object name with every "(Clone)" and "Ai" removed, e.g.
		// "BeraAi(Clone)" becomes "Bera".
		string temp =this.gameObject.name.Replace("(Clone)", string.Empty);
		temp = temp.Replace("Ai", string.Empty);
		skills = new EnemySkilldata(temp);
	}
	// Update is called once per frame
	public void Update () {
		// Cooldown timers run in every state, so a skill can come off cooldown during stuns or
		// waits.
		float deltaTime = Time.deltaTime;
		if(skills != null)
		{
			for(int i = 0; i < skills.skilldatas.Count; ++i)
				skills.skilldatas[i].currenttime += deltaTime;
		}
		
		// Case labels must match the FSM state names exactly, including Dameage and AttackedPull.
		// States not listed, such as Idle, get no per-frame update.
		switch(GetComponent<PlayMakerFSM>().ActiveStateName ) 
		{
		case "Come":
			Come_Update();
			break;
		case "MoveTo":
			// While moving, a ready skill sends ATTACK and MoveTo_Update is skipped for this
			// frame.
			attackstartname = checkattackvisible();
			if(attackstartname != null)
			{
				this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK");
				break;
			}			
			MoveTo_Update();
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
		case "AttackWait":
			AttackWait_Update();
			break;
		case "Angry":
			Angry_Update();
			break;
		case "AttackedPull":
			AttakedPull_Update();
			break;
		case "Stun":
			Stun_Update();
			break;
		case "KnockBack":
			KnockBack_Update();
			break;
		case "Freezing":
			Freezing_Update();
			break;
		case "Fear":
			Fear_Update();
			break;
		case "Levitation":
			Levitation_Update();
			break;
		case "Down":
			Down_Update();
			break;
		case "Avoid":
			Avoid_Update();
			break;
		}
	}
	void Come_Begin() {
		string name = GetAnimationName( "come01" );
		// With no come01 clip the entrance completes immediately.
		if( name == null ) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("COME_COMPLETED");
			return;
		}
		
		animation.Play( name );
	}
	
	void Come_Update() {
		string name = GetAnimationName( "come01" );
		
		if( name == null || animation.IsPlaying(name) == false) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("COME_COMPLETED");
		}
	}
	
	void Idle_Begin () {
		// Most _Begin methods and several _Update methods start with this check, so a dead boss
		// sends DIE instead of running the state.
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string name = GetAnimationName("idle01");
		if(name == null)
			return;
		animation.Play( name );
	}
	
	void MoveTo_Begin ()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		// Without a walk01 clip this returns before the skill check; Update still makes that check
		// every frame in MoveTo.
		string name = GetAnimationName("walk01");
		if(name == null)
			return;
		animation.Play( name );
		
		
		attackstartname = checkattackvisible();
		if(attackstartname != null)
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ATTACK");
			return;
		}
		
	}
	void MoveTo_Update()
	{
	}
	
	
	/// <summary>
	/// Sets only angryflag, never animationspeed: a runtype 1 skill's runvalue is a fraction of
	/// full HP. Example: m_fullhp 1000 and runvalue 0.3 give 300, so HP of 300 or less sets the
	/// flag. It never clears the flag.
	/// </summary>
	public void checkanimationspeed()
	{
		for(int i = 0; i < skills.skilldatas.Count; i ++)
		{
			if(skills.skilldatas[i].mobskilldata.runtype == 1)
				if(enemy.m_fullhp * skills.skilldatas[i].mobskilldata.runvalue >= enemy.m_hp)
					angryflag = true;
		}
		
	}
	
	void AttackWait_Begin ()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		_prevtime = Time.time;
		// Plays the clip named exactly idle01, without the case-insensitive lookup used elsewhere.
		animation.Play("idle01");
	}
	
	void AttackWait_Update () {
		// After an attack attackwaittime is 2, so ATTACKWAIT_END is sent on the first frame more
		// than 2 seconds after AttackWait_Begin.
		if( Time.time - _prevtime > attackwaittime) {
			this.GetComponent<PlayMakerFSM>().SendEvent("ATTACKWAIT_END");
		}
	}
	
	void Attack_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string name = this.attackstartname;
		
		// Zeroing the chosen skill's currenttime restarts its runvalue cooldown in
		// checkattackvisible.
		bossskill temp = skills.getskillfromanimation(name);
		if(temp != null)
			temp.currenttime = 0;
		if(name == null)
		{
			// No skill was ready, so the basic attack is used, e.g. m_attacktype 2 gives
			// "attack02", and the boss faces the target first.
			name = GetAnimationName(string.Format("attack0{0}", enemy.m_attacktype));			
			
			lookenemy();
		}
		
		// Also resolves a skill name to its real clip spelling; a skill whose clip is missing
		// becomes null here.
		name = GetAnimationName(name);
		attackwaittime = 2.0f;
		// With no skill name and no matching attack clip, name is null and nothing is played;
		// Attack_Update then completes the attack.
		if(name != null)
		{
			animation[name].normalizedSpeed = animationspeed;
			animation.Play(name);
		}
		
		attackanimationname = name;
		this._prevtime = Time.time;
	}
	
	public virtual void OnCollisionEnter(Collision col)
	{
		
	}	
	
	public virtual void Attack_Update()
	{
		string name = GetAnimationName(attackanimationname);
		if(name==null)
		{
			this.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");
			return;
		}

		// isPlaying is true while any clip plays, not only the attack clip.
		if( animation.isPlaying  == false ) {
			this.GetComponent<PlayMakerFSM>().SendEvent("ATTACK_COMPLETED");
		}
	}
	
	public virtual void  Angry_Begin()
	{
		animation.Play("angry");
	}
	
	void	Angry_Update()
	{
		if(!animation.isPlaying)
			this.GetComponent<PlayMakerFSM>().SendEvent("ANGRY_END");
	}
	
	void Dameage_Begin()
	{
		
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		// HP is tested against the angry threshold only until the flag is set; crossing it sends
		// the FSM to Angry instead of the hit reaction.
		if(angryflag == false)
		{
			checkanimationspeed();
			if(angryflag)
			{
				this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ANGRY");
				return;
			}
		}
		
		
		if(enemy.m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
	}
	
	void Dameage_Update()
	{
		 // Once angryflag is set, every frame in this state sends ANGRY instead of waiting for
		 // hit01 to finish.
		 if(angryflag == true)
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("ANGRY");
			return;
		}
		
		if(!animation.IsPlaying("hit01")) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DAMEAGE_END");
		}
	}
	
	void Die_Begin()
	{
		// Cross-fades into die01; Die_Update is empty, so nothing here leaves the Die state.
		string name = GetAnimationName( "die01");
		if( name == null )
			
			return;
		animation.CrossFade ( name );
	}
	
	void Die_Update() {
	}	
	
	void AttakedPull_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
	}
	
	void AttakedPull_Update()
	{
		Vector3 PullPosition = this.transform.parent.gameObject.GetComponent<Enemy>().PullPosition;
		
		// A zero PullPosition means there is no pull point, so the enemy stays put and no event is
		// sent.
		if(PullPosition != Vector3.zero)
		{
			if(Vector3.Distance(this.transform.parent.transform.position,PullPosition)<2)
			{
				PullPosition = Vector3.zero;
				
				this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("IDLE");
				return;
			}
			Vector3 vDir = PullPosition - this.transform.parent.gameObject.transform.position;
			vDir.Normalize();
			// Moves 30 units per second toward the point, e.g. 0.5 units in a 60 fps frame; IDLE
			// is sent once the enemy is within 2 units.
			this.transform.parent.gameObject.transform.position += vDir * ( 30.0f * Time.deltaTime);
		}
	}
	
	void Stun_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string str = GetAnimationName("stun01");
		if( str == null ) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("STUN_END");
			return;
		}
		animation.Play(str);
		// Turns on the stun effect object and plays its animation alongside stun01.
		this.transform.parent.gameObject.GetComponent<Enemy>().effStun.active = true;
		this.transform.parent.gameObject.GetComponent<Enemy>().effStun.animation.Play();
	}
	
	void Stun_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string str = GetAnimationName("stun01");
		if( str == null )
			return;
		
		if(!animation.IsPlaying(str)) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("STUN_END");
			
		}
	}	
	void KnockBack_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		string name =  GetAnimationName("hit01");
		if(name == null)
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("KNOCKBACK_END");
			return;
		}
		
		this.animation.Play(name);
		
		// m_Impact points against the attacker's facing, scaled by m_KnockDist, so moving by
		// -m_Impact pushes the enemy along the attacker's forward direction.
		m_Impact =  -this.gameObject.transform.parent.GetComponent<Enemy>().m_vAttackerForward*  this.gameObject.transform.parent.GetComponent<Enemy>().m_KnockDist;
		
		m_Base = m_Impact;
	}
	
	void KnockBack_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		string name =  GetAnimationName("hit01");
		if(name == null)
			return;
		
		// The decay rate depends on how much impact is left: 7 while above 60% of the start, then
		// 5 if the start exceeded 0.2, then 2, else 0. Example: m_KnockDist 5 decays at rate 7
		// until the offset falls to 3.
		if( m_Impact.magnitude > m_Base.magnitude * 0.6f ) {
			m_KnockBackSpeed = 7.0f;
		} else if( m_Impact.magnitude <= m_Base.magnitude * 0.6f && m_Base.magnitude > 0.2f) {
			m_KnockBackSpeed = 5.0f;
		}
		else if( m_Impact.magnitude <= 0.2f && m_Base.magnitude > 0.1f){
			m_KnockBackSpeed = 2.0f;
		}
		else	{
			m_KnockBackSpeed = 0.0f;
		}

		// Lerp clamps its factor at 1, so a frame where m_KnockBackSpeed * deltaTime reaches 1
		// zeroes the impact at once.
		m_Impact = Vector3.Lerp( m_Impact, Vector3.zero, m_KnockBackSpeed * Time.deltaTime);
		
		// Below 0.2 the enemy stops sliding, and the state waits for hit01 to finish before
		// sending KNOCKBACK_END.
		if(m_Impact.magnitude > 0.2f)
		{
			BiUtil.MoveTo( this.gameObject.transform.parent.gameObject, (-m_Impact * Time.deltaTime) );
			
		}
		else if(!animation.IsPlaying(name))
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("KNOCKBACK_END");	
		}
		
	}
	
	/// <summary>
	/// Each KnockBack or Down frame overwrites this before reading it, so the initial 5 is never
	/// used.
	/// </summary>
	float m_KnockBackSpeed = 5.0f;
	
	public float m_CurFreezingTime;
	void Freezing_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		m_CurFreezingTime = 0.0f;
		// Stopping all clips holds the enemy in its current pose; FREEZING_END follows once more
		// than 2 seconds of frame time have passed.
		animation.Stop();
		this.transform.parent.gameObject.GetComponent<Enemy>().effFreezing.active = true;
		this.transform.parent.gameObject.GetComponent<Enemy>().effFreezing.particleSystem.Play();

	}
	
	void Freezing_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		m_CurFreezingTime += Time.deltaTime;
		if(m_CurFreezingTime > 2f)
		{
			m_CurFreezingTime = 0.0f;
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("FREEZING_END");			
		}
		
	}
	
	float m_CurFearTime;
	Vector3 m_FearMove;
	void Fear_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		m_CurFearTime = 0.0f;
		animation.Play("walk01");
		
		// Random.Range with ints returns -6 to 6 on each of X and Z. A (0,0) roll is re-rolled next
		// frame by the else branch.
		m_FearMove.x = UnityEngine.Random.Range(-6, 7);
		m_FearMove.z = UnityEngine.Random.Range (-6, 7);	
		
		Quaternion lookRotation = new Quaternion(0,0,0,0);			
		lookRotation.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(m_FearMove.z, m_FearMove.x) * 180 / Mathf.PI + 90, 0.0f);                   
		this.gameObject.transform.parent.localRotation = lookRotation;	
	       
	}
	
	void Fear_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		m_CurFearTime += Time.deltaTime;
		// Each frame the move vector shrinks by 5*deltaTime of itself. A (6,0,-6) roll, about 8.5
		// long, falls under 0.2 in roughly 0.75 s, and then a new direction is rolled; FEAR_END
		// comes after 3 s.
		if(m_FearMove.magnitude > 0.2f)
		{
			BiUtil.MoveTo( this.gameObject.transform.parent.gameObject, m_FearMove * Time.deltaTime );			
			
			Quaternion lookRotation = new Quaternion(0,0,0,0);			
			lookRotation.eulerAngles = new Vector3(0.0f, -Mathf.Atan2(m_FearMove.z, m_FearMove.x) * 180 / Mathf.PI + 90, 0.0f);   			
			Quaternion temp = this.gameObject.transform.parent.localRotation;
			// Turns gradually toward the flee direction, covering deltaTime of the remaining angle
			// each frame.
			this.gameObject.transform.parent.localRotation = Quaternion.Slerp(this.gameObject.transform.parent.localRotation, lookRotation, Time.deltaTime );			
			
		}
		else
		{
			m_FearMove.x = UnityEngine.Random.Range(-6, 7);
			m_FearMove.z = UnityEngine.Random.Range (-6, 7);			
		}
		
		m_FearMove = Vector3.Lerp( m_FearMove, Vector3.zero, 5f * Time.deltaTime);
		
		if(m_CurFearTime > 3f)
		{
			m_CurFearTime = 0.0f;
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("FEAR_END");			
		}
		
	}
	
	float m_CurLevitationTime;
	Vector3 m_LevitationMove;
	bool m_bLevitation;
	void Levitation_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		animation.Stop();
		// Vertical speed in units per second, taken from the enemy's m_AttackedAddEffectPower.
		m_LevitationMove = new Vector3(0.0f, this.transform.parent.gameObject.GetComponent<Enemy>().m_AttackedAddEffectPower,0.0f);
		m_bLevitation = false;
		m_CurLevitationTime = 0.0f;	       
	}
	
	void Levitation_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		m_CurLevitationTime+= Time.deltaTime;
		// Rises for the first 0.2 s, then descends at the same speed. Example: a power of 10 lifts
		// the enemy about 2 units before it falls.
		if(m_CurLevitationTime<0.2)
		{
			BiUtil.MoveTo( this.gameObject.transform.parent.gameObject, (m_LevitationMove * Time.deltaTime) );			
		}
		else
		{
			BiUtil.MoveTo( this.gameObject.transform.parent.gameObject, (-m_LevitationMove *Time.deltaTime) );
			m_bLevitation = true;
		}
		
		
		// The end needs both the descent to have begun and the CharacterController to report
		// grounded, so an enemy starting on the ground isn't released at once.
		if(m_bLevitation && this.gameObject.transform.parent.gameObject.GetComponent<CharacterController>().isGrounded)
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("LEVITATION_END");			
		}		
	}
	
	void Down_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string name = GetAnimationName("down01");
		if(name == null) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DOWN_END");
			return;
		}
		
		animation.Play(name);
		// Same impact setup as KnockBack; Down_Update uses the same decay tiers but waits on
		// down01.
		m_Impact =  -this.gameObject.transform.parent.GetComponent<Enemy>().m_vAttackerForward*  
			this.gameObject.transform.parent.GetComponent<Enemy>().m_KnockDist;
		
		m_Base = m_Impact;
	}
	
	void Down_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		string name = GetAnimationName("down01");
		// Unlike KnockBack_Update, a missing clip here ends the state.
		if(name == null) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DOWN_END");
			return;
		}
		
		if( m_Impact.magnitude > m_Base.magnitude * 0.6f ) {
			m_KnockBackSpeed = 7.0f;
		} else if( m_Impact.magnitude <= m_Base.magnitude * 0.6f && m_Base.magnitude > 0.2f) {
			m_KnockBackSpeed = 5.0f;
		}
		else if( m_Impact.magnitude <= 0.2f && m_Base.magnitude > 0.1f){
			m_KnockBackSpeed = 2.0f;
		}
		else	{
			m_KnockBackSpeed = 0.0f;
		}

		m_Impact = Vector3.Lerp( m_Impact, Vector3.zero, m_KnockBackSpeed * Time.deltaTime);
		
		if(m_Impact.magnitude > 0.2f)
		{			
			BiUtil.MoveTo( this.gameObject.transform.parent.gameObject, (-m_Impact * Time.deltaTime) );			
		}
		else if(!this.animation.IsPlaying(name))
		{
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DOWN_END");	
		}
	}
	public void Avoid_Begin()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		string name = GetAnimationName( "walk01" );
		if( name == null ) {
			// Falls back to run01 when there is no walk01; with neither clip the enemy still moves
			// in Avoid_Update, just without an animation.
			name = GetAnimationName( "run01" );
			if(name==null)
			return;
		}
		
		animation.Play( name );
	}
	public void Avoid_Update()
	{
		if(this.transform.parent.gameObject.GetComponent<Enemy>().m_hp <= 0) {
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("DIE");
			return;
		}
		
		// LookRotation of the vector from the avoided character to the enemy faces away from that
		// character. Slerp covers 0.5*deltaTime of the turn each frame, and the next line keeps
		// only the yaw. m_Enemy.charactertoavoid must be set while in this state.
		this.transform.parent.transform.rotation = Quaternion.Slerp(this.transform.parent.transform.rotation, Quaternion.LookRotation(this.transform.parent.transform.position - m_Enemy.charactertoavoid.transform.position), 0.5f * Time.deltaTime);
		this.transform.parent.transform.eulerAngles = new Vector3(0.0f, this.transform.parent.transform.eulerAngles.y, 0.0f);
		
		BiUtil.MoveTo( this.transform.parent.gameObject, this.transform.parent.transform.forward, m_Enemy.m_speed );
		// Avoid lasts just over 0.3 s; the timer and the enemy's avoid fields are cleared only
		// when it ends here.
		m_avoidtime += Time.deltaTime;
		if(m_avoidtime > 0.3f)
		{
			m_Enemy.avoidcharacter = false;
			m_Enemy.charactertoavoid = null;
			m_avoidtime = 0.0f;
			this.gameObject.GetComponent<PlayMakerFSM>().SendEvent("AVOID_END");	
		}
	}
	
	float m_avoidtime;
	Enemy m_Enemy;
	
}
