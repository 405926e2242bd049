/*
 * Runs one melee hero each frame. Update branches on m_action to begin/update pairs for a
 * three-step basic combo, a dodge, a hit reaction and eight skill families, each skill having a
 * base name plus variants 1 to 4. Handlers such as onAttack, onWhirlwind and onWarstamp are never
 * called inside this class. They do the actual hitting: basic hits use m_target, which checktarget
 * rebuilds at the end of every Update, and skill hits scan every actor from ZoneMng by distance.
 * Fields such as attackcheckcount, nextattackflag, attackmovingflag, skillanimation and
 * m_bSkillAttackMove carry state between the begin, update and handler methods, so the begin
 * method of a state must run before its update and handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Berserker : Hero
{
	private Dictionary<string, int> m_dicSkillSlot = new Dictionary<string, int>();
	private List<GameObject> m_lstPullTarget = new List<GameObject>();
	private List<int> m_lstDel = new List<int>();
	public int m_nTestSkillID = 104;
	
	/// <summary>
	/// Enemies in reach, sorted nearest first. checktarget rebuilds it every frame, and onAttack,
	/// lookenemy and onNextAttack read it. Init creates it, so Init has to run before the first
	/// Update.
	/// </summary>
	public List<Target> m_target;
	/// <summary>
	/// While true, Update pushes the hero forward by m_JumpMoveDist units per second. onJumpMoveEnd
	/// clears it.
	/// </summary>
	private bool m_bJumpMove = false;
	private SkillData m_SkillData;
	private float m_JumpMoveDist;
	/// <summary>
	/// Horizontal radius stored by onEnemyPullStart and reused by onEnemyPull. Until
	/// onEnemyPullStart has run it stays 0, and because the test is a strict less-than, onEnemyPull
	/// then reaches no one.
	/// </summary>
	private float m_PullRange;

	/// <summary>
	/// Set by onSkillAttackMove during a skill. While true, updateSkill lets stick input or auto
	/// play move the hero, and it is cleared when the skill ends.
	/// </summary>
	bool m_bSkillAttackMove = false;

	/// <summary>
	/// Index that gamemanager returns for the key that last started a skill in Update.
	/// </summary>
	int skillindex = 0;
	string[] m_skillset;

	/// <summary>
	/// Number of hits dealt by the current combo clip. Every beginAttack method resets it to 0, and
	/// onAttack checks it against a per-clip cap.
	/// </summary>
	int attackcheckcount;
	/// <summary>
	/// Seconds since attack02 started, reset in beginAttack2 and counted up in updateAttack2.
	/// </summary>
	float temptime;
	/// <summary>
	/// Clip of the running skill. updateSkill ends the skill when this clip stops playing, and
	/// onWarstamp checks it for "warstamp3".
	/// </summary>
	string skillanimation;
	/// <summary>
	/// Actor chased by updateSkill when auto play or a friend controls the hero and there is no
	/// stick input. Update clears it once the hero is back in Idle or Move.
	/// </summary>
	Actor whirlwindTargetByAuto;
	/// <summary>
	/// Seconds the current whirlwind has run. updateSkill ends the skill once this exceeds
	/// m_MaxWhirlwindDuring, which beginSkill sets to 6 for whirlwind1 and 5 for the other
	/// variants.
	/// </summary>
	float m_CurWhirlwindDuring;
	float m_MaxWhirlwindDuring;

	/// <summary>
	/// Fills the five-slot array with one family's base name followed by its numbered variants. For
	/// example, index 2 gives "warstamp" through "warstamp4", the same names beginSkill matches.
	/// The array is created on the first call, and an index outside 0 to 7 leaves its contents
	/// unchanged.
	/// </summary>
	void skillset(int index)
	{
		if (m_skillset == null)
		{
			m_skillset = new string[5];
		}
		switch (index) {
		case 0:
			m_skillset[0] = "whirlwind";
			m_skillset[1] = "whirlwind1";
			m_skillset[2] = "whirlwind2";
			m_skillset[3] = "whirlwind3";
			m_skillset[4] = "whirlwind4";
			break;
		case 1:
			m_skillset[0] = "battleroar";
			m_skillset[1] = "battleroar1";
			m_skillset[2] = "battleroar2";
			m_skillset[3] = "battleroar3";
			m_skillset[4] = "battleroar4";
			break;
		case 2:
			m_skillset[0] = "warstamp";
			m_skillset[1] = "warstamp1";
			m_skillset[2] = "warstamp2";
			m_skillset[3] = "warstamp3";
			m_skillset[4] = "warstamp4";
			break;
		case 3:
			m_skillset[0] = "harvest";
			m_skillset[1] = "harvest1";
			m_skillset[2] = "harvest2";
			m_skillset[3] = "harvest3";
			m_skillset[4] = "harvest4";
			break;
		case 4:
			m_skillset[0] = "iceblade";
			m_skillset[1] = "iceblade1";
			m_skillset[2] = "iceblade2";
			m_skillset[3] = "iceblade3";
			m_skillset[4] = "iceblade4";
			break;
		case 5:
			m_skillset[0] = "frenzy";
			m_skillset[1] = "frenzy1";
			m_skillset[2] = "frenzy2";
			m_skillset[3] = "frenzy3";
			m_skillset[4] = "frenzy4";
			break;
		case 6:
			m_skillset[0] = "thunderstroke";
			m_skillset[1] = "thunderstroke1";
			m_skillset[2] = "thunderstroke2";
			m_skillset[3] = "thunderstroke3";
			m_skillset[4] = "thunderstroke4";
			break;
		case 7:
			m_skillset[0] = "pulverize";
			m_skillset[1] = "pulverize1";
			m_skillset[2] = "pulverize2";
			m_skillset[3] = "pulverize3";
			m_skillset[4] = "pulverize4";
			break;
		}
	}

	/// <summary>
	/// Calls ondisable on every trail in the inherited m_Trails list. EnableTrail below does the
	/// same with onvisible.
	/// </summary>
	public void DisableTrail()
	{
		foreach (MeleeWeaponTrail trail in m_Trails)
		{
			trail.ondisable();
		}
	}
	void EnableTrail()
	{
		foreach (MeleeWeaponTrail trail in m_Trails)
		{
			trail.onvisible();
		}
	}
	/// <summary>
	/// After base setup, clears buffs, creates an empty target list and sets mana to 0. checktarget
	/// calls m_target.Clear without creating the list, so this step must come first.
	/// </summary>
	public override void Init()
	{
		base.Init();

		m_LstBuff.Clear();
		
		m_target = new List<Target>();
		
		m_mp = 0f;

	}

	/// <summary>
	/// Deals one basic hit to every actor in m_target, using the pre-defense damage computed once
	/// per call. A random roll against the push data can shove hit enemies back along the NavMesh.
	/// If any actor was hit, the hero's own animation pauses briefly.
	/// </summary>
	void onAttack()
	{
		// The cap works because attackcheckcount grows after each damaging call and is reset by
		// the begin methods. attack01 and attack02 allow one hit per play, and attack03 allows
		// two.
		if (currentanimationname == "attack01" ||
			currentanimationname == "attack02")
		{
			if (attackcheckcount > 0)
			{
				return;
			}
		}
		if (currentanimationname == "attack03")
		{
			if (attackcheckcount > 1)
			{
				return;
			}
		}
		if (m_target.Count == 0)
		{
			return;
		}
		if (m_target == null)
		{
			return;
		}

		bool breaklimit = false;
		float stiffTime = 0.0f;

		// Push data depends on the player and the current clip. A roll of Random.Range(0,1) at or
		// below BlowChance turns on the shove; with BlowChance 0.3, roughly three hits in ten
		// push. On a push, stiffTime holds Push.Distance.
		CharacterPushType Push = gamemanager.Instance.getpushdata(player, currentanimationname);
		if (Push != null)
		{
			if (UnityEngine.Random.Range(0f, 1f) <= Push.BlowChance)
			{			
				breaklimit = true;
				stiffTime = Push.Distance;
			}
		}

		// Adds the buff rate as a percent of weapon damage. For example, weapon damage 100 with a
		// buff rate of 20 gives 100 + 100*20*0.01 = 120.
		float damage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		bool isActor = false;
		foreach (Target t in m_target)
		{
			bool bCritical = false;
			// Only objects with an Actor component are damaged. isActor records whether at least
			// one was, which decides the hit pause below.
			if(t.m_object.GetComponent<Actor>() != null)
			{
				isActor = true;
				if(breaklimit && t.m_object.GetComponent<Enemy>() != null)
				{
					// Plans a NavMesh path (area mask 255) from the enemy to the point stiffTime
					// units behind its facing direction, then moves the enemy to the last corner.
					// The shove therefore ends where the path ends. With no corners the enemy
					// stays where it is.
					NavMesh.CalculatePath(t.m_object.transform.position,t.m_object.transform.position - t.m_object.transform.forward * stiffTime, 255,t.m_object.GetComponent<Enemy>()._path);
					if(t.m_object.GetComponent<Enemy>()._path.corners.Length > 0)
					{
						t.m_object.transform.position = t.m_object.GetComponent<Enemy>()._path.corners[t.m_object.GetComponent<Enemy>()._path.corners.Length-1];
					}
				}

				// Keeps the pre-defense value so that every target starts from the same base.
				// Without the restore, the second target would receive damage already reduced by
				// the first target's defense.
				float prevdmg = damage;
				damage = t.m_object.GetComponent<Actor>().GetDamageCalc(damage, ref bCritical, E_DAMAGE_TYPE.Physical, gameObject); //실제 상대 방어력 계산
				t.m_object.GetComponent<Actor>().OnDamage(damage, bCritical, 0, 0, Vector3.zero, gameObject, false); //데미지 입히기.
				damage = prevdmg;
			}
		}

		// Hit pause: the hero's animation halts for Push.StiffTime, but only when an Actor was
		// actually hit and push data exists.
		if(isActor && Push != null)
			animControler.Pause(Push.StiffTime);

		attackcheckcount++;
	}

	/// <summary>
	/// Waits one fixed-update step, then asks gamemanager to set the time scale back to 1.0.
	/// </summary>
	System.Collections.IEnumerator CriticalPause()
	{
		yield return new WaitForFixedUpdate();
		gamemanager.Instance.OnTimeScale(1.0f, true);
	}

	/// <summary>
	/// Chains the combo. When AutoPlay is active or the hero is a friend, having any target forces
	/// the chain. Otherwise it depends on nextattackflag, which player input sets in
	/// updateAttack1/2. Attack1 leads to Attack2 and Attack2 to Attack3; from Attack3 nothing
	/// follows.
	/// </summary>
	void onNextAttack()
	{
		if(GetComponent<AutoPlay>() != null && GetComponent<AutoPlay>().isActive == true && m_target.Count != 0 )
		{
			nextattackflag = true;
		}
		if(gamemanager.Instance.IsFriend(gameObject) && m_target.Count != 0)
		{
			nextattackflag = true;
		}

		if (nextattackflag)
		{
			if (m_action == Actor.Action.Attack1)
				beginAttack2();
			else if (m_action == Actor.Action.Attack2)
				beginAttack3();
		}
	}

	void onmovingflag(string param)
	{
		// Expects "flag" or "flag,distance". For example, "1,3.5" turns forward drift on at 3.5
		// units per second, while "0" turns it off and keeps the previous distance. int.Parse
		// throws if the first field is not an integer. Empty fields are dropped, so "1,,2" still
		// reads as two fields.
		string[] Param = param.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		if (int.Parse(Param[0]) == 1)
		{
			attackmovingflag = true;
		}
		else
		{
			attackmovingflag = false;
		}
		if (Param.Length == 2)
		{
			m_AttackMoveDist = Convert.ToSingle(Param[1]);
		}
	}

	/// <summary>
	/// Refused while a combo holds the lock (m_bEndAttack) or the cooldown m_AttackDelay is still
	/// above zero. It always plays attack01 and faces the nearest target first.
	/// </summary>
	public override void beginAttack1()
	{
		if (m_bEndAttack || m_AttackDelay > 0f)
		{
			return;
		}
		// The lock stays set through attack02. updateAttack1 or updateAttack2 clears it when its
		// clip ends, and also starts the m_AttackDelayBase cooldown.
		m_bEndAttack = true;
		nextattackflag = false;
		attackcheckcount = 0;

		lookenemy();

		int AttackAni = UnityEngine.Random.Range(1, 3);
		String strAniName = "attack01";
		
		m_action = Actor.Action.Attack1;
		animControler.Play(strAniName);
		currentanimationname = strAniName;
	}
	
	/// <summary>
	/// Each frame of attack01 does three things: drifts forward if attackmovingflag is set, buffers
	/// a follow-up press, and returns to idle with the cooldown once the clip ends. When
	/// onNextAttack has already switched to Attack2, this method no longer runs.
	/// </summary>
	void updateAttack1()
	{
		if (attackmovingflag)
		{
			// Turns a forward speed into a per-frame world step, then drops the vertical part so
			// the move stays on the ground plane.
			Vector3 pos = new Vector3(0.0f, 0.0f, m_AttackMoveDist);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
		
		if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
		{
			AnimationEventData _event = animControler.animEvent.GetAnimationEventData("attack01", "onNextAttack");
			// A held or pressed shot counts only after half the time of the clip's onNextAttack
			// event. If that event sits at 0.6 s, presses from 0.3 s onward set the flag.
			if (animControler.IsPlaying("attack01") && animation["attack01"].time > _event.time / 2)
			{
				nextattackflag = true;
			}
		}
		
		if (!animControler.IsPlaying("attack01"))
		{
			m_action = Actor.Action.Idle;
			animControler.Play("idle01", 0.5f);
			m_AttackDelay = m_AttackDelayBase;
			m_bEndAttack = false;
		}
	}
	
	/// <summary>
	/// Leaves m_bEndAttack set, so beginAttack1 stays blocked until updateAttack2 releases it. The
	/// 0.3 is the crossfade time from attack01.
	/// </summary>
	void beginAttack2()
	{
		attackcheckcount = 0;

		m_action = Actor.Action.Attack2;
		temptime = 0;
		nextattackflag = false;
		
		currentanimationname = "attack02";
		animControler.Play("attack02", 0.3f);
		
		lookenemy();
	}
	
	/// <summary>
	/// Same flow as updateAttack1 but for attack02, and it also counts temptime.
	/// </summary>
	void updateAttack2()
	{
		temptime += Time.deltaTime;
		if (attackmovingflag)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f, m_AttackMoveDist);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
		
		if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing)
		{
			AnimationEventData _event = animControler.animEvent.GetAnimationEventData("attack02", "onNextAttack");
			if (animControler.IsPlaying("attack02") && animation["attack02"].time > _event.time / 2)
			{
				nextattackflag = true;
			}
		}
		
		if (!animControler.IsPlaying("attack02"))
		{
			m_action = Actor.Action.Idle;
			animControler.Play("idle01", 0.5f);
			m_AttackDelay = m_AttackDelayBase;
			m_bEndAttack = false;
		}
	}
	
	/// <summary>
	/// Switches forward drift off, so attack03 stays in place until an onmovingflag event turns it
	/// back on.
	/// </summary>
	void beginAttack3()
	{
		currentanimationname = "attack03";
		m_action = Actor.Action.Attack3;
		nextattackflag = false;
		
		animControler.Play("attack03", 0.3f);
		
		attackmovingflag = false;
		
		attackcheckcount = 0;

		lookenemy();
	}
	
	/// <summary>
	/// Drifts at m_speed rather than m_AttackMoveDist. When the clip ends it returns to idle
	/// without setting m_AttackDelay or touching m_bEndAttack.
	/// </summary>
	void updateAttack3()
	{
		if (attackmovingflag)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f, m_speed);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
		
		if (!animControler.IsPlaying("attack03"))
		{
			m_action = Actor.Action.Idle;			
			animControler.Play("idle01", 0.5f);
		}
	}
	
	/// <summary>
	/// Turns to face m_target[0], the nearest target after sorting, using only the XZ offset. For
	/// example, a target straight along +Z gives atan2(1,0)=90°, so the yaw is -90+90 = 0; a target
	/// along +X gives atan2(0,1)=0, so the yaw is 90.
	/// </summary>
	void lookenemy()
	{
		if (m_target == null)
		{
			return;
		}
		if (m_target != null)
		{
			if (m_target.Count == 0)
			{
				return;
			}
			Quaternion target = new Quaternion(0, 0, 0, 0);

			float dx, dy;
			dx = m_target[0].m_object.transform.position.x - transform.position.x;
			dy = m_target[0].m_object.transform.position.z - transform.position.z;
			target.eulerAngles = new Vector3(0, -Mathf.Atan2(dy, dx) * 180 / 3.1415927f + 90, 0);
			transform.rotation = target;
		}
	}
	
	/// <summary>
	/// Rebuilds m_target each frame in two tiers. While ZoneMng.m_IsLoadingObject is false, or the
	/// actor list is null, it returns early and the previous list stays. The result is sorted
	/// nearest first, which lookenemy relies on.
	/// </summary>
	void checktarget()
	{
		if (BiSingleton<ZoneMng>.Instance.m_IsLoadingObject == false)
		{
			return;
		}
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		if (objs == null)
		{
			return;
		}

		float mindist = 0f;
		bool first = true;
		m_target.Clear();

		Vector3 diff;
		Quaternion rot = new Quaternion(0, 0, 0, 0);
		m_attackcollider.transform.parent.rotation = rot;
		float colliderRadius = m_attackcollider.GetComponent<SphereCollider>().radius;

		// First tier: an actor must be active, alive, on another team, within 10 units of the
		// hero, and within the attack sphere's radius measured flat from the collider's position.
		foreach (Actor actor in objs)
		{
			if (actor.gameObject.activeInHierarchy == false) continue;
			if (actor.m_hp <= 0) continue;
			if (actor.m_eTeam == m_eTeam) continue;
			if (Vector3.Distance(transform.position, actor.gameObject.transform.position) > 10f) continue;

			diff = actor.transform.position - m_attackcollider.transform.position;
			float dist = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);
			if (dist <= colliderRadius)
			{
				m_target.Add(new Target(actor.gameObject, dist));
			}
		}

		if (m_target.Count > 0)
		{
			m_target.Sort(CompareDistance);
		}
		else
		{
			// Second tier, used only when the first tier found nothing. It picks the nearest alive
			// enemy by full 3D distance, ignoring the active flag and the 10-unit limit, and turns
			// the collider's parent toward it.
			GameObject nearest = null;
			foreach (Actor actor in objs)
			{
				if (actor.m_hp <= 0) continue;
				if (actor.m_eTeam == m_eTeam) continue;

				if (first)
				{
					nearest = actor.gameObject;
					diff = actor.transform.position - transform.position;
					mindist = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
					first = false;
				}
				else
				{
					diff = actor.transform.position - transform.position;
					float dist = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
					if (dist < mindist)
					{
						nearest = actor.gameObject;
						mindist = dist;
					}
				}
			}

			if (nearest != null)
			{
				float dx, dy;
				dx = nearest.transform.position.x - transform.position.x;
				dy = nearest.transform.position.z - transform.position.z;
				rot = new Quaternion(0, 0, 0, 0);
				rot.eulerAngles = new Vector3(0, -Mathf.Atan2(dy, dx) * 180 / 3.1415927f + 90, 0);
				m_attackcollider.transform.parent.rotation = rot;

				foreach (Actor actor in objs)
				{
					if (actor.m_hp <= 0) continue;
					if (actor.m_eTeam == m_eTeam) continue;

					diff = actor.transform.position - transform.position;
					float dist = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
					// Then it adds every alive enemy whose 3D distance from the hero is within
					// GetAttackRange, whichever way it lies.
					if (dist <= GetAttackRange())
					{
						m_target.Add(new Target(actor.gameObject, dist));
					}
				}
				if (m_target.Count > 0)
				{
					m_target.Sort(CompareDistance);
				}
			}
		}
	}

	/// <summary>
	/// After the base call, maps the skill name to an action state and a clip. Every whirlwind
	/// variant plays the "whirlwind" clip; the other families play the clip named like the skill. A
	/// name outside these families leaves the action at Idle and skillanimation at its previous
	/// value.
	/// </summary>
	public override void beginSkill( string skillname )
	{
		base.beginSkill(skillname);

		if (m_SkillInfo == null)
			return;
		
		Actor.Action eSkillAction = Actor.Action.Idle;
		
		switch (skillname) {
		case "whirlwind":
		case "whirlwind1":
		case "whirlwind2":
		case "whirlwind3":
		case "whirlwind4":
		{
			skillanimation = "whirlwind";
			eSkillAction = Actor.Action.Whirlwind;
			
			// Sets the whirlwind time limit that updateSkill enforces: 6 seconds for whirlwind1, 5
			// for the other variants. The count restarts from 0.
			if(skillname == "whirlwind1")
				m_MaxWhirlwindDuring = 6.0f;
			else
				m_MaxWhirlwindDuring = 5.0f;
			m_CurWhirlwindDuring = 0.0f;
		}
			break;
		case "battleroar":
		case "battleroar1":
		case "battleroar2":
		case "battleroar3":
		case "battleroar4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.Battleroar;
		}
			break;
		case "warstamp":
		case "warstamp1":
		case "warstamp2":
		case "warstamp3":
		case "warstamp4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.Warstamp;
		}
			break;
		case "harvest":
		case "harvest1":
		case "harvest2":
		case "harvest3":
		case "harvest4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.Harvest;
		}
			break;
		case "iceblade":
		case "iceblade1":
		case "iceblade2":
		case "iceblade3":
		case "iceblade4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.IceBlade;
		}
			break;
		case "frenzy":
		case "frenzy1":
		case "frenzy2":
		case "frenzy3":
		case "frenzy4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.Frenze;
		}
			break;
		case "thunderstroke":
		case "thunderstroke1":
		case "thunderstroke2":
		case "thunderstroke3":
		case "thunderstroke4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.ThunderStroke;
		}
			break;
		case "pulverize":
		case "pulverize1":
		case "pulverize2":
		case "pulverize3":
		case "pulverize4":
		{
			skillanimation = skillname;
			eSkillAction = Actor.Action.Pulverize;
		}
			break;
		}
		
		m_action = eSkillAction;
		animControler.Play(skillanimation);
	}
	 
	void beginSkill(int nSkillID)
	{
		if (m_SkillData == null)
			return;
	}
	
	/// <summary>
	/// Runs every skill state. While m_bSkillAttackMove is set, it steers the hero by stick or auto
	/// play. It then ends the skill when the clip stops or the whirlwind timer runs out, and last
	/// applies forward drift if attackmovingflag is set.
	/// </summary>
	void updateSkill()
	{
		
		Transform camt = BiSingleton<CameraMgr>.Instance.gameCamera.transform;
		
		if (m_bSkillAttackMove == true)
		{	
			Vector3 vInput = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);
			
			if(vInput != Vector3.zero)
			{
				// Turns stick input into camera space and flattens it, so pushing up moves the
				// hero away from the camera. The hero then walks at m_speed.
				Vector3 newdirec = camt.transform.TransformDirection(vInput.normalized);
				transform.LookAt(transform.position + new Vector3(newdirec.x, 0, newdirec.z));
				
				Vector3 pos = new Vector3(0.0f, 0.0f,  m_speed);
				pos = transform.localRotation * pos;
				pos *= Time.deltaTime;
				pos = new Vector3(pos.x, 0.0f, pos.z);
				BiUtil.MoveTo(gameObject, pos);
			}
			else
			{
				bool bAuto = false;
				if(gameObject.GetComponent<AutoPlay>() != null && gameObject.GetComponent<AutoPlay>().isActive == true)
				{
					bAuto = true;
				}
				if(gamemanager.Instance.IsFriend(gameObject))
				{
					bAuto = true;
				}
				if(bAuto)
				{
					// With no stick input under auto play, it first picks the nearest actor via
					// ZoneMng, and on later frames walks toward that actor. A dead or missing
					// target is replaced on the next frame.
					if (whirlwindTargetByAuto == null || whirlwindTargetByAuto.IsActorState(E_ACTOR_STATE.Death) ||  whirlwindTargetByAuto.m_hp <= 0) 
					{
						whirlwindTargetByAuto = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this);
					}
					else
					{
						float fDistance = BiMath.GetDistance(whirlwindTargetByAuto.transform.position, transform.position);
						// Stops once the two radii touch. For example, radii of 0.5 and 0.5 stop
						// the approach at 1.0 units.
						if(fDistance > whirlwindTargetByAuto.radius + radius)
						{
							Vector3 vDir = whirlwindTargetByAuto.transform.position - transform.position;
							vDir.Normalize();
							vDir *= m_speed * Time.deltaTime;
							BiUtil.MoveTo(gameObject, vDir);
						}
					}
				}
			}
		}
		
		if (!animControler.IsPlaying(skillanimation))
		{
			SetAction( Actor.Action.Idle );
		
			animControler.Play("idle01", 0.5f);
			m_bSkillAttackMove = false;
			m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
		}

		if(m_action == Actor.Action.Whirlwind)
		{
			// whirlwind4 is left out of the timer, so only the end of its clip ends it.
			if(skillanimation != "whirlwind4")
			{
				m_CurWhirlwindDuring += Time.deltaTime;
				if(m_CurWhirlwindDuring > m_MaxWhirlwindDuring)
				{

					SetAction( Actor.Action.Idle );
					
					animControler.Play("idle01", 0.5f);
					
					m_bSkillAttackMove = false;
					m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
				}
			}
		}
		
		if (attackmovingflag)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f, m_AttackMoveDist);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
	}
	
	
	/// <summary>
	/// Skipped entirely in editor mode and after death. For other states it runs the common update,
	/// then the handler for the current action, and finally refreshes targets, applies jump drift
	/// and adds a downward nudge.
	/// </summary>
	void Update()
	{
		if(m_IsEditor == true)
			return;
		
		if (m_action == Actor.Action.Die)
		{
			return;
		}
		
		UpdateCommon();
		switch(m_action)
		{
		case Actor.Action.Idle:
		case Actor.Action.Move:
			base.Update();

			//whirlwindTargetByAuto는 다시 Update로 오면 없어져있다.
			if(whirlwindTargetByAuto != null)
				whirlwindTargetByAuto = null;

			if (m_enablecontrol == true)
			{
				// Any key other than shot and dodge that is in the Press state is consumed and
				// passed to beginSkill as the skill name, so the key names must match skill names
				// such as "whirlwind2". The first pressed key in dictionary order wins, and the
				// early return skips the target refresh and gravity for that frame.
				foreach (String key in gamemanager.Instance.keystatus.Keys)
				{

					if (key == "shot")
					{
						continue;
					}
					if (key == "dodge")
					{
						continue;
					}
					if (gamemanager.Instance.keystatus[key] == gamemanager.keyStatus.Press)
					{
						gamemanager.Instance.keystatus[key] = gamemanager.keyStatus.NonPress;
						beginSkill(key);
						skillindex = gamemanager.Instance.getskillindex(key);
						return;
					}
				}
				// Also returns early when beginAttack1 refuses because of the lock or the
				// cooldown.
				if (gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Press || 
				    gamemanager.Instance.keystatus["shot"] == gamemanager.keyStatus.Pressing ||
				    Input.GetKeyDown(KeyCode.A))
				{
					beginAttack1();
					return;
				}
				if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press)
				{
					beginDodge();
				}
			}
			break;
		case Actor.Action.Dodge:
			updateDodge();
			break;
		case Actor.Action.Attack1:
			updateAttack1();
			break;
		case Actor.Action.Fear:
			UpdateFear();
			break;
		case Actor.Action.Levitation:
			UpdateLevitation();
			break;
		case Actor.Action.Attack2:
			updateAttack2();
			break;
		case Actor.Action.Attack3:
			updateAttack3();
			break;
		case Actor.Action.Dameage:
			updateDameage();
			break;
		case Actor.Action.knockDown:
			updateKnockDown();
			break;
		case Actor.Action.knockBack:
			updateKnockBack();
			break;
		case Actor.Action.Whirlwind:
		case Actor.Action.Battleroar:
		case Actor.Action.Warstamp:
		case Actor.Action.Harvest:
		case Actor.Action.IceBlade:
		case Actor.Action.Frenze:
		case Actor.Action.ThunderStroke:
		case Actor.Action.Pulverize:
			updateSkill();
			break;
		case Actor.Action.AttackedPull:
			UpdateAttackedPull();
			break;
		}

		// Targets are refreshed after the state update, so the begin methods that ran this frame
		// used the previous frame's list.
		checktarget();
		if (m_bJumpMove == true)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f,  m_JumpMoveDist);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
		if (m_CharacterController != null && m_CharacterController.isGrounded ==  false)
		{
			// Moves the controller down 0.1 units per frame, not per second, while it is not
			// grounded.
			m_CharacterController.Move(new Vector3(0f, -0.1f ,0f));
		}
	}
	
	
	/// <summary>
	/// Enables stick or auto-play movement for the rest of the current skill. updateSkill clears it
	/// when the skill ends.
	/// </summary>
	void onSkillAttackMove()
	{
		m_bSkillAttackMove = true;
	}
	
	void onJumpMoveStart(float fJumpDist)
	{
	}
	
	void onJumpMoveEnd()
	{
		m_bJumpMove = false;
	}

	//적 끌어오기
	void onEnemyPull()
	{
		// Marks every active enemy within m_PullRange (flat distance) to be pulled to the hero's
		// current position. Enemy instances get the "ATTACKED_PULL" event on their AI; other
		// actors get an "AttackedPull" message.
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - this.m_Transform.position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < m_PullRange)
			{
				objs[i].PullPosition = this.m_Transform.position;
				Type oType = objs[i].GetType();
				Enemy _enemy = objs[i] as Enemy;
				if(_enemy != null)
				{
					Enemy _enemy1 = (Enemy)objs[i];
					_enemy1.m_ai.SendEvent("ATTACKED_PULL");
				}
				else
					objs[i].SendMessage("AttackedPull");
			}
		}
	}
	
	//적 끌어오기 계산
	void onEnemyPullStart(float fPullRange)
	{
		// Stores the range for onEnemyPull. It then turns toward the first enemy in ZoneMng's list
		// order that lies within range, which is not necessarily the nearest, and stops there.
		// With no enemy in range the facing does not change.
		m_PullRange = fPullRange;
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - this.m_Transform.position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < m_PullRange)
			{
				Quaternion target = new Quaternion(0, 0, 0, 0);
				float dx, dy;
				dx = objs[i].m_Transform.position.x - this.m_Transform.position.x;
				dy = objs[i].m_Transform.position.z - this.m_Transform.position.z;
				target.eulerAngles = new Vector3(0, -Mathf.Atan2(dy, dx) * 180 / 3.1415927f + 90, 0);
				transform.rotation = target;
				return;
			}
		}
	}

	/// <summary>
	/// Hits every active enemy within a fixed flat radius of 5 units around the hero. GetDamageCalc
	/// receives the damage cast to int, so 57.8 becomes 57. The damage info object is shared, so
	/// bCritical, passed by ref, carries from one target's call into the next.
	/// </summary>
	void onHarverstDamage()
	{
		if (m_SkillInfo == null)
			return;
		
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();
		
		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - this.transform.position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			
			if (tempdist < 5)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// Applies the skill helper once when the spin starts. onWhirlwind itself does not call it.
	/// </summary>
	void onWhirlwindStart()				// 스킬 도우미 적용
	{
		CheckSkillToApplyMe( m_SkillInfo);
	}

	/// <summary>
	/// Unlike the other area handlers, range is the full 3D distance to AddEffectRange. The base
	/// damage is read from cSkillDamageInfo.Damage as Set left it, and restored after each target
	/// so every target starts from the same value.
	/// </summary>
	void onWhirlwind()
	{
		if (m_SkillInfo == null)
			return;
		
		float fDamage = GetSkillWeaponDamage();
		
		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			float tempdist = Vector3.Distance(objs[i].m_Transform.position, m_Transform.position);
			if (tempdist < m_SkillInfo.AddEffectRange)
			{
				float fTempDamage = cSkillDamageInfo.Damage;
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)cSkillDamageInfo.Damage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
				cSkillDamageInfo.Damage = fTempDamage;
			}
		}
	}

	/// <summary>
	/// One area hit around the hero, plus a coroutine that drops lightning.
	/// </summary>
	void onBattleRoar_1()
	{
		SkillAttackFrame();
		StartCoroutine(RandomThunder());
	}

	/// <summary>
	/// nCreateThunder is 1, so each run drops one bolt and then waits 0.3 s. The bolt appears only
	/// when the skill's eAddObEffectType is not NONE. Its SplashEffect carries damage info set with
	/// 0 damage, and its trigger radius is AddObAttackRange.
	/// </summary>
	IEnumerator RandomThunder()
	{
		int nCreateThunder = 1;
		int nCount = 0;

		while(nCreateThunder != nCount)
		{
			Vector3 vPos = Vector3.zero;
			
			// The int overload of Random.Range excludes the max, so each offset is -2, -1, 0 or 1
			// units from the hero.
			vPos.x = UnityEngine.Random.Range(-2, 2);
			vPos.z = UnityEngine.Random.Range(-2, 2);

			vPos += m_Transform.position;
			

			// 이펙트 입력 및 유지시간 결정
			Transform[] effectposition = GetComponent<EffectChild>().effectposition;
			if( m_SkillInfo.eAddObEffectType != E_SKILL_EFFECT_TYPE.NONE )
			{
				GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("ThunderBolt", vPos, Quaternion.identity, true);
				obj.layer = LayerMask.NameToLayer("GoInDungeon");
				
				obj.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
				obj.GetComponent<SplashEffect>().cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, 0 ,gameObject.transform.forward);
				obj.GetComponent<SphereCollider>().radius = m_SkillInfo.AddObAttackRange;
			}

			nCount++;

			yield return new WaitForSeconds(0.3f);
		}
		
		yield return null;
	}

	/// <summary>
	/// Spawns a projectile from slot 4 of the EffectChild arrays and makes it a trigger sphere of
	/// radius AddEffectRange. The TurnAroundBullet goes 7 units forward, waits 2 seconds and deals
	/// damage every 0.2 s. Damage example: weapon 100, DamageRate 150 and buff 20 give
	/// 100*(150+20)*0.01 = 170.
	/// </summary>
	void onIceBlade()
	{
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		GameObject turnaround;
		int skillno = 4;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		turnaround = BiSingleton<EffectMgr>.Instance.GetEffect(effects[skillno], effectposition[skillno].position, effectposition[skillno].rotation, true);
		turnaround.layer = LayerMask.NameToLayer("GoInDungeon");
		
		turnaround.AddComponent<SphereCollider>();
		turnaround.AddComponent<TurnAroundBullet>();
		
		float fDamage = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		turnaround.GetComponent<TurnAroundBullet>().m_SkillDamageInfo = cSkillDamageInfo;
		turnaround.GetComponent<TurnAroundBullet>().m_eTeam = m_eTeam;
		turnaround.GetComponent<TurnAroundBullet>().m_dir = transform.forward;
		if (m_SkillInfo != null)
			turnaround.GetComponent<TurnAroundBullet>().m_Speed = m_SkillInfo.fSpeed;
		turnaround.GetComponent<TurnAroundBullet>().m_fowardDistance = 7;
		turnaround.GetComponent<TurnAroundBullet>().m_delayTimeAfterfowardarrival = 2;
		if (m_SkillInfo != null)
			turnaround.GetComponent<TurnAroundBullet>().m_LifeTime = m_SkillInfo.fLifeTime;
		else
			turnaround.GetComponent<TurnAroundBullet>().m_LifeTime = 5;
		
		if (m_SkillInfo != null)
		{
			turnaround.GetComponent<SphereCollider>().radius = m_SkillInfo.AddEffectRange;
			turnaround.GetComponent<SphereCollider>().isTrigger = true;
			turnaround.GetComponent<TurnAroundBullet>().m_DamageTic = 0.2f;
		}
		
		// Unity reports trigger contacts only when one of the two colliders has a Rigidbody.
		// Gravity is off, Y position is frozen and X/Z rotation is frozen, so the projectile stays
		// flat at spawn height.
		turnaround.AddComponent<Rigidbody>();
		turnaround.GetComponent<Rigidbody>().useGravity = false;
		turnaround.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
															RigidbodyConstraints.FreezeRotationX	|
															RigidbodyConstraints.FreezeRotationZ;
	}

	/// <summary>
	/// Same spawn and damage as onIceBlade, but uses StraightBullet, which has no forward distance
	/// or wait settings, with speed and lifetime taken from the skill.
	/// </summary>
	void onIceBlade_1()
	{
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		GameObject turnaround;
		int skillno = 4;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		turnaround = BiSingleton<EffectMgr>.Instance.GetEffect(effects[skillno], effectposition[skillno].position, effectposition[skillno].rotation, true);
		turnaround.layer = LayerMask.NameToLayer("GoInDungeon");
		
		turnaround.AddComponent<SphereCollider>();
		turnaround.AddComponent<StraightBullet>();
		
		float fDamage = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		turnaround.GetComponent<StraightBullet>().m_SkillDamageInfo = cSkillDamageInfo;
		turnaround.GetComponent<StraightBullet>().m_eTeam = m_eTeam;
		
		turnaround.GetComponent<StraightBullet>().m_dir = transform.forward;
		turnaround.GetComponent<StraightBullet>().m_Speed = m_SkillInfo.fSpeed;
		
		turnaround.GetComponent<StraightBullet>().m_LifeTime = m_SkillInfo.fLifeTime;
		
		turnaround.GetComponent<StraightBullet>().m_DamageTic = 0.2f;
		turnaround.GetComponent<SphereCollider>().radius = m_SkillInfo.AddEffectRange;
		turnaround.GetComponent<SphereCollider>().isTrigger = true;
		
		turnaround.AddComponent<Rigidbody>();
		turnaround.GetComponent<Rigidbody>().useGravity = false;
		turnaround.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
															RigidbodyConstraints.FreezeRotationX	|
															RigidbodyConstraints.FreezeRotationZ;
	}

	/// <summary>
	/// Same as onIceBlade, reading speed and lifetime from m_SkillInfo directly.
	/// </summary>
	void onIceBlade_2()
	{
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		GameObject turnaround;
		int skillno = 4;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		turnaround = BiSingleton<EffectMgr>.Instance.GetEffect(effects[skillno], effectposition[skillno].position, effectposition[skillno].rotation, true);
		turnaround.layer = LayerMask.NameToLayer("GoInDungeon");
		
		turnaround.AddComponent<SphereCollider>();
		turnaround.AddComponent<TurnAroundBullet>();
		
		float fDamage = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;

		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		turnaround.GetComponent<TurnAroundBullet>().m_SkillDamageInfo = cSkillDamageInfo;
		turnaround.GetComponent<TurnAroundBullet>().m_eTeam = m_eTeam;
		
		turnaround.GetComponent<TurnAroundBullet>().m_dir = transform.forward;
		turnaround.GetComponent<TurnAroundBullet>().m_Speed = m_SkillInfo.fSpeed;
		turnaround.GetComponent<TurnAroundBullet>().m_fowardDistance = 7;
		turnaround.GetComponent<TurnAroundBullet>().m_delayTimeAfterfowardarrival = 2;
		turnaround.GetComponent<TurnAroundBullet>().m_LifeTime = m_SkillInfo.fLifeTime;
		
		turnaround.GetComponent<TurnAroundBullet>().m_DamageTic = 0.2f;

		turnaround.GetComponent<SphereCollider>().radius = m_SkillInfo.AddEffectRange;
		turnaround.GetComponent<SphereCollider>().isTrigger = true;
		
		turnaround.AddComponent<Rigidbody>();
		turnaround.GetComponent<Rigidbody>().useGravity = false;
		turnaround.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
															RigidbodyConstraints.FreezeRotationX	|
															RigidbodyConstraints.FreezeRotationZ;
	}

	/// <summary>
	/// Identical setup to onIceBlade_2.
	/// </summary>
	void onIceBlade_3()
	{
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		GameObject turnaround;
		int skillno = 4;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		turnaround = BiSingleton<EffectMgr>.Instance.GetEffect(effects[skillno], effectposition[skillno].position, effectposition[skillno].rotation, true);
		turnaround.layer = LayerMask.NameToLayer("GoInDungeon");
		
		turnaround.AddComponent<SphereCollider>();
		turnaround.AddComponent<TurnAroundBullet>();
		
		float fDamage = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		turnaround.GetComponent<TurnAroundBullet>().m_SkillDamageInfo = cSkillDamageInfo;
		turnaround.GetComponent<TurnAroundBullet>().m_eTeam = m_eTeam;
		
		turnaround.GetComponent<TurnAroundBullet>().m_dir = transform.forward;
		turnaround.GetComponent<TurnAroundBullet>().m_Speed = m_SkillInfo.fSpeed;
		turnaround.GetComponent<TurnAroundBullet>().m_fowardDistance = 7;
		turnaround.GetComponent<TurnAroundBullet>().m_delayTimeAfterfowardarrival = 2;
		turnaround.GetComponent<TurnAroundBullet>().m_LifeTime = m_SkillInfo.fLifeTime;
		
		turnaround.GetComponent<TurnAroundBullet>().m_DamageTic = 0.2f;
		
		turnaround.GetComponent<SphereCollider>().radius = m_SkillInfo.AddEffectRange;
		turnaround.GetComponent<SphereCollider>().isTrigger = true;
		
		turnaround.AddComponent<Rigidbody>();
		turnaround.GetComponent<Rigidbody>().useGravity = false;
		turnaround.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
															RigidbodyConstraints.FreezeRotationX	|
															RigidbodyConstraints.FreezeRotationZ;
	}

	/// <summary>
	/// Same as onIceBlade_2, except the wait after the forward run is 5 seconds instead of 2.
	/// </summary>
	void onIceBlade_4()
	{
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		GameObject turnaround;
		int skillno = 4;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		turnaround = BiSingleton<EffectMgr>.Instance.GetEffect(effects[skillno], effectposition[skillno].position, effectposition[skillno].rotation, true);
		turnaround.layer = LayerMask.NameToLayer("GoInDungeon");
		
		turnaround.AddComponent<SphereCollider>();
		turnaround.AddComponent<TurnAroundBullet>();
		
		float fDamage = m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;

		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		turnaround.GetComponent<TurnAroundBullet>().m_SkillDamageInfo = cSkillDamageInfo;
		turnaround.GetComponent<TurnAroundBullet>().m_eTeam = m_eTeam;
		
		turnaround.GetComponent<TurnAroundBullet>().m_dir = transform.forward;
		turnaround.GetComponent<TurnAroundBullet>().m_Speed = m_SkillInfo.fSpeed;
		turnaround.GetComponent<TurnAroundBullet>().m_fowardDistance = 7;
		turnaround.GetComponent<TurnAroundBullet>().m_delayTimeAfterfowardarrival = 5;
		turnaround.GetComponent<TurnAroundBullet>().m_LifeTime = m_SkillInfo.fLifeTime;
		
		turnaround.GetComponent<TurnAroundBullet>().m_DamageTic = 0.2f;
		
		turnaround.GetComponent<SphereCollider>().radius = m_SkillInfo.AddEffectRange;
		turnaround.GetComponent<SphereCollider>().isTrigger = true;
		
		turnaround.AddComponent<Rigidbody>();
		turnaround.GetComponent<Rigidbody>().useGravity = false;
		turnaround.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
															RigidbodyConstraints.FreezeRotationX	|
															RigidbodyConstraints.FreezeRotationZ;
	}

	/// <summary>
	/// Generic area hit: every active enemy whose flat distance from the hero is below
	/// AddEffectRange takes GetSkillWeaponDamage, cast to int.
	/// </summary>
	void SkillAttackFrame()
	{
		if (m_SkillInfo == null)
			return;

		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();

		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.

		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - m_Transform.position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			
			if (tempdist < m_SkillInfo.AddEffectRange) 
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// The hit centre is effectposition[8], and the radius is the SphereCollider radius of the
	/// object returned by GetEffect(effects[8], false). Everything else follows SkillAttackFrame.
	/// </summary>
	void onPulverize()
	{
		if (m_SkillInfo == null)
			return;
		
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();
		
		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		int type= 8;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		
		GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], false);
		
		
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - effectposition[type].position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < Obj.GetComponent<SphereCollider>().radius)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// Same pattern as onPulverize, using slot 2. For warstamp3 only, it also starts a second hit
	/// one second later.
	/// </summary>
	void onWarstamp()
	{
		if (m_SkillInfo == null)
			return;
		
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();
		
		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		int type= 2;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		
		GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], false);
		
		
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false ) continue;
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - effectposition[type].position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < Obj.GetComponent<SphereCollider>().radius)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}

		//warstamp3에서만
		if(skillanimation == "warstamp3")
		{
			StartCoroutine(OnMoreTimeWarstamp(m_SkillInfo));
		}
	}

	/// <summary>
	/// The second warstamp hit. The skill info comes in as an argument, so the same object is used
	/// after the one-second wait even if m_SkillInfo changes. The anchor position is read after the
	/// wait, so the hit follows the hero's current slot-2 anchor. This spawned effect is parented
	/// to that anchor and supplies the radius.
	/// </summary>
	IEnumerator OnMoreTimeWarstamp(skillinfo _skillinfo)
	{
		yield return new WaitForSeconds(1f);
		
		CheckSkillToApplyMe( _skillinfo );
		
		// Computes damage directly instead of through GetSkillWeaponDamage. For example, weapon
		// 100, DamageRate 120 and buff 0 give 120.
		float fDamage = m_fWeaponDamage * (_skillinfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( _skillinfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
		
		int type= 2;
		
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], effectposition[type].position, effectposition[type].rotation, true);
		obj.transform.parent = effectposition[type];
		
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false ) continue;
			
			Vector3 pos = objs[i].m_Transform.position - effectposition[type].position;
			float distance = Mathf.Sqrt((pos.x * pos.x) + (pos.z * pos.z));
			if (distance < obj.GetComponent<SphereCollider>().radius)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// Same pattern as onPulverize, using slot 5 of the EffectChild arrays.
	/// </summary>
	void onFrenzy()
	{
		if (m_SkillInfo == null)
			return;
		
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();


		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);


		int type= 5;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		
		
		GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], false);
		
		
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false ) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - effectposition[type].position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < Obj.GetComponent<SphereCollider>().radius)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// Same pattern as onPulverize, using slot 7 of the EffectChild arrays.
	/// </summary>
	void onThunderStroke()
	{
		if (m_SkillInfo == null)
			return;
		
		CheckSkillToApplyMe( m_SkillInfo ); // 스킬 도우미 적용
		
		float fDamage = GetSkillWeaponDamage();
		
		//기본 데미지로만 들어온다.
		//들어온 데미지를 해당 오브젝트에 뿌리고 그 오브젝트에서 처리를 더한다.
		
		SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
		cSkillDamageInfo.Set( m_SkillInfo, gameObject, m_eTeam, fDamage, gameObject.transform.forward);

		int type= 7;
		Transform[] effectposition = GetComponent<EffectChild>().effectposition;
		string[] effects = GetComponent<EffectChild>().effects;
		GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect(effects[type], false);
		
		List<Actor> objs = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		
		for (int i = 0; i < objs.Count; i++)
		{
			if (objs[i].m_eTeam == m_eTeam)
				continue;
			
			if (objs[i].gameObject.activeInHierarchy == false ) continue;
			
			Vector3 tempf1 = new Vector3(0, 0, 0);
			tempf1 = objs[i].m_Transform.position - effectposition[type].position;
			float tempdist = Mathf.Sqrt(tempf1.x * tempf1.x + tempf1.z * tempf1.z);
			if (tempdist < Obj.GetComponent<SphereCollider>().radius)
			{
				cSkillDamageInfo.Damage = objs[i].GetDamageCalc((int)fDamage, ref cSkillDamageInfo.bCritical, cSkillDamageInfo.DamageType, cSkillDamageInfo.goShotter, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue); //실제 상대 방어력 계산
				objs[i].OnSkillDameage(cSkillDamageInfo, true, true);
			}
		}
	}

	/// <summary>
	/// Only changes the action state. updateDameage returns to Idle as soon as "hit01" is not
	/// playing, so the clip has to be started elsewhere.
	/// </summary>
	void beginDameage()
	{
		SetAction( Actor.Action.Dameage );
	}
	
	void updateDameage()
	{
		if (!animControler.IsPlaying("hit01"))
		{
			SetAction( Actor.Action.Idle );
		}
	}
	
	/// <summary>
	/// Refused while control is off. Plays the dodge with a 0.3 s crossfade and, if the stick is
	/// held, faces its camera-relative direction; otherwise the current facing is kept.
	/// </summary>
	void beginDodge()
	{
		if (m_enablecontrol == false)
		{
			return;
		}
		animControler.Play("dodge01", 0.3f);
		Transform camt = BiSingleton<CameraMgr>.Instance.gameCamera.transform;
		
		Vector3 vInput = new Vector3(gamemanager.Instance.padaxis.x, 0, gamemanager.Instance.padaxis.y);
		
		if(vInput != Vector3.zero)
		{
			Vector3 newdirec = camt.transform.TransformDirection(vInput.normalized);
			transform.LookAt(transform.position + new Vector3(newdirec.x, 0, newdirec.z));
		}
		m_action = Actor.Action.Dodge;
	}
	
	/// <summary>
	/// While control is off it returns at once, and the hero stays in Dodge until control comes
	/// back. Drift runs at twice m_speed. A fresh dodge press during the roll is consumed and only
	/// sets nextattackflag.
	/// </summary>
	void updateDodge()
	{
		if (m_enablecontrol == false)
		{
			return;
		}
		if (attackmovingflag)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f, m_speed * 2);
			pos = transform.localRotation * pos;
			pos *= Time.deltaTime;
			pos = new Vector3(pos.x, 0.0f, pos.z);
			BiUtil.MoveTo(gameObject, pos);
		}
		
		if (gamemanager.Instance.keystatus["dodge"] == gamemanager.keyStatus.Press)
		{
			gamemanager.Instance.keystatus["dodge"] = gamemanager.keyStatus.NonPress;
			nextattackflag = true;
		}
		
		if (!animControler.IsPlaying("dodge01"))
		{
			m_action = Actor.Action.Idle;
			animControler.Play("idle01", 0.5f);
		}
	}
	
	public override void SetAction(Actor.Action action)
	{
		// Passes straight to the base class. beginDameage and updateSkill change state through
		// this method.
		base.SetAction(action);
	}

	/// <summary>
	/// Orders targets by ascending distance. List.Sort is not stable, so targets at equal distance
	/// may come out in either order.
	/// </summary>
	private static int CompareDistance(Target a, Target b)
	{
		return a.m_distance.CompareTo(b.m_distance);
	}
}
