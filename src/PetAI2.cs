/*
 * Drives a pet's behaviour each frame as a small state machine. Update ticks skill cooldowns and
 * the attack timer, then asks UpdateAiStatus to choose a status from the nearest enemy and the
 * distance to the parent, and dispatches on that status. Parent and target states re-plan a
 * NavMesh path every frame and follow its corners with UpdateMove. Spread, Escape and AwayTarget
 * plan once and run CourseMove until arrival. The planners and movers share mPath, mCurPathIndex
 * (-1 meaning no path), mStartPos, mTargetPos and mArriveTime. Skills are picked by getskill and
 * started by PlaySkill, and starting one skips movement for that frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Start fills m_Pet and mActor from this GameObject, and most methods read them, so Start must run
/// before Update or OnDamage. GetPetIndex reads a Player component from the parent, and PlaySkill
/// reads one from this object.
/// </summary>
public class PetAI2 : MonoBehaviour {
	/// <summary>
	/// Spread, Escape and AwayTarget are course states: while one is active, Update does not call
	/// UpdateAiStatus, and CourseMove leaves the state by switching to Attack or ToParent.
	/// UpdateAiStatus sets the other states.
	/// </summary>
	public enum AI_Status {
		Idle, 
		ToParent, 
		ToForcedParent, 
		ToTarget, 
		Spread, 
		Escape, 
		AwayTarget, 
		Attack
	};

	/// <summary>
	/// Outside battle mode this picks the centre of FindTarget's detect-range test. PARENT_AREA
	/// also makes FindTarget keep a sticky choice among enemies clustered around the nearest one.
	/// </summary>
	public enum FindBase {
		ME, 
		PARENT, 
		PARENT_AREA
	};

	private Actor mActor = null;
	protected PetAI2.AI_Status mStatus = PetAI2.AI_Status.ToParent;
	private NavMeshPath mPath = new NavMeshPath();
	/// <summary>
	/// Planners set this to 1 after a successful plan, because corners[0] of a NavMeshPath is the
	/// start position itself.
	/// </summary>
	private int mCurPathIndex = -1;

	/// <summary>
	/// The movers rewrite this every frame. The end of Update reads it to choose between the Move
	/// and Idle actions.
	/// </summary>
	private bool mIsMove = false;

	/// <summary>
	/// When true, FindTarget measures from the pet and skips the detect-range test.
	/// </summary>
	public bool mIgnoreDetectRange = false;

	/// <summary>
	/// Makes the pet alternate its step-back style. It becomes true when an AwayTarget course
	/// arrives or when GetAwayPath finds no edge. The next step back then uses GetEscapePath, which
	/// clears it.
	/// </summary>
	private bool mEscapeMove = false;

	/// <summary>
	/// True while this pet is spreading. IsCrowd on any teammate returns false as soon as it sees a
	/// spreading pet.
	/// </summary>
	private bool mSpread = false;
	/// <summary>
	/// Grows by 10 degrees per attempt in GetSpreadPath, with its sign picked at random when it is
	/// zero.
	/// </summary>
	private float mSpreadAngle = 0f;

	/// <summary>
	/// These four fields describe the current CourseMove segment: its start, its end, the time
	/// spent on it and the expected travel time.
	/// </summary>
	private Vector3 mStartPos = Vector3.zero;
	private Vector3 mTargetPos = Vector3.zero;
	private float mCurMoveTime = 0f;
	private float mArriveTime = 0f;

	public float spreadGap = 1f;

	public float parentGap = 2.8f; // 동료와 떨어지는 거리
	public float maxParentGap = 5f; // 강제로 원복시키는 거리
	public float maxOutParentTime = 3f; // 강제로 원복시키는 시간
	private float outParentTime = 0f; // parent와 멀어진 시간 체크

	/// <summary>
	/// The enemy FindTarget keeps returning in PARENT_AREA mode while that enemy stays in the
	/// cluster.
	/// </summary>
	private GameObject mAreaTarget = null;

	/// <summary>
	/// Set once when the pet enters the AttackedPull action. The next escape or away plan then
	/// targets mAttackedPullPos instead of a computed point, and the flag also doubles the
	/// step-back chance.
	/// </summary>
	private bool mAttackedPull = false;
	private Vector3 mAttackedPullPos = Vector3.zero;

	public NavMeshPath _path;
	public int _pathcount;
	public GameObject parent;
	public GameObject m_target;

	public float waittime; //타겟없을때 대기시간
	public float currentwaittime;

	public Vector3 targetadder;

	private float aligndistance;

	/// <summary>
	/// Grows by deltaTime in Update. Attack compares it with AtkDelay, less any attack-speed buff.
	/// </summary>
	public float m_CurAttackDelay = 0f; //팬시같은 무기를가진 펫이므로 일단 쿨타임을 주자!.

	public PlayerAi.Status m_status;
	public float outrangedeltatime;
	public float outrange;

	public List<AiSkillInfo> skillList = new List<AiSkillInfo>();
	public List<AiSkillInfo> passiveList = new List<AiSkillInfo>();
	public List<bool> activePassiveList;

	AnimationControler _animation;
	protected Pet m_Pet;
	Transform uiParent;
	protected int attacktype = 0; //0. normal 1. face attack 2. face friend
	protected List<Actor> m_targets = new List<Actor>();
	protected List<GameObject> m_targets_visible = new List<GameObject>();
	
	public string nameHit;//using battle

	private string[] skillname;
	/// <summary>
	/// Replaced by run01 in Start when the legacy Animation holds a clip of that name.
	/// </summary>
	private string walkani = "walk01";
	/// <summary>
	/// Time.time of the last skill that restarted the global delay. getskill refuses all skills
	/// until refreshskilltime has passed since then.
	/// </summary>
	private float skillDeleyTimer;
	
	/// <summary>
	/// Returns this pet's position in the parent Player's childs list. It returns 0 when there is
	/// no parent or no list, and childs.Count when the pet is absent. GetParentPath uses the result
	/// to give each pet its own slot.
	/// </summary>
	public int GetPetIndex() {
		if(parent == null || parent.GetComponent<Player>().childs == null) {
			return 0;
		}
		for(int i = 0; i < parent.GetComponent<Player>().childs.Count; i++) {
			if(parent.GetComponent<Player>().childs[i] == m_Pet.gameObject) {
				return i;
			}
		}
		return parent.GetComponent<Player>().childs.Count;
	}

	/// <summary>
	/// Casts from 30 units above to 30 units below the actor against the GROUND layer. Returns the
	/// hit height, or the current y when nothing is hit.
	/// </summary>
	public float LandCheck() {
		LayerMask layerMask = 1 << LayerMask.NameToLayer("GROUND");
		RaycastHit hit = new RaycastHit();
		if(Physics.Linecast(mActor.transform.position + new Vector3(0f, 30f, 0f), mActor.transform.position + new Vector3(0f, -30f, 0f), out hit, layerMask)) {
			return hit.point.y;
		}
		return mActor.transform.position.y;
	}

	/// <summary>
	/// Plans a path to a slot behind m_target: gap units opposite its forward direction, rotated by
	/// one of four angles. Pets 0 to 3 use gap 2.8 with angles 15, -15, 45 and -45. Pet 5 gives
	/// raim 1 and slot 1, so gap 4.0 at -15 degrees.
	/// </summary>
	public void GetParentPath() {
		if(m_target != null) {
			float[] angle = { 15f, -15f, 45f, -45f };
			float gap = parentGap;
			int petCnt = GetPetIndex();
			// Every further group of four pets moves out by another 1.2 units.
			if(petCnt >= 4) {
				int raim = petCnt / 4;
				petCnt %= 4;
				gap += 1.2f * raim;
			}
			Vector3 len = -m_target.transform.forward * gap;
			Vector3 targetPos = m_target.transform.position + len;
			// Keeps the slot at the target's height.
			Vector3 targetPos2 = new Vector3(targetPos.x, m_target.transform.position.y, targetPos.z);
			Vector3 pos = m_target.transform.position;
			bool bSuccess = false;
			// Tries up to four slots. After each failed plan it moves to the next angle, wrapping
			// 3 back to 0.
			for(int i = 0; i < 4; i++) {
				Vector3 vec = gamemanager.Instance.RotatePosition(pos, targetPos2, angle[petCnt]);
				bSuccess = NavMesh.CalculatePath(m_Pet.transform.position, vec, 255, mPath);
				if(bSuccess) {
					break;
				} else {
					petCnt++;
					if(petCnt >= 4) {
						petCnt = 0;
					}
				}
			}
			mCurPathIndex = 1;
		}
	}

	/// <summary>
	/// Plans a direct path to the target. Update calls it every frame in ToTarget. On failure the
	/// path is cleared, so UpdateMove does not move the pet that frame.
	/// </summary>
	public void GetTargetPath() {
		if(m_target != null) {
			bool bSuccess = NavMesh.CalculatePath(mActor.transform.position, m_target.transform.position, 255, mPath);
			if(!bSuccess) {
				mCurPathIndex = -1;
				return;
			} else {
				mCurPathIndex = 1;
			}
		}
	}

	/// <summary>
	/// Searches up to 12 candidate points around the target, starting from the pet's position. Each
	/// candidate is built from the previous one with a 10 degree larger angle. The first point that
	/// is not crowded and gives a path with at least two corners is accepted.
	/// </summary>
	public void GetSpreadPath() {
		Vector3 startPos = m_Pet.transform.position;
		Vector3 targetPos = Vector3.zero;
		mCurPathIndex = -1;
		for(int i = 0; i < 12; i++) {
			if(mSpreadAngle == 0f) {
				int r = UnityEngine.Random.Range(0, 2);
				if(r == 0) {
					mSpreadAngle += 10f;
				} else {
					mSpreadAngle -= 10f;
				}
			} else if(mSpreadAngle > 0f) {
				mSpreadAngle += 10f;
			} else {
				mSpreadAngle -= 10f;
			}

			// In battle the angle resets to 0 once it passes ±90, so the next attempt picks a new
			// random side.
			if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE) {
				if(mSpreadAngle > 90f || mSpreadAngle < -90f) {
					mSpreadAngle = 0f;
				}
			}


			targetPos = gamemanager.Instance.RotatePosition(m_target.transform.position, startPos, mSpreadAngle);
			startPos = targetPos;
			if(!IsCrowd(targetPos)) {
				bool bSuccess = NavMesh.CalculatePath(mActor.transform.position, targetPos, 255, mPath);
				if(bSuccess && mPath.corners.Length > 1) {
					mCurPathIndex = 1;
					break;
				} else {
					// A failed plan drops the spreading mark, letting teammates' IsCrowd checks
					// run again.
					mSpread = false;
				}
			}
		}

		// Example: a horizontal distance of 3 at m_speed 2 gives mArriveTime 1.5 seconds.
		if(mCurPathIndex == 1) {
			mStartPos = m_Pet.transform.position;
			mTargetPos = targetPos;
			mCurMoveTime = 0f;
			float dist = Vector3.Distance(new Vector3(mStartPos.x, 0f, mStartPos.z), new Vector3(mTargetPos.x, 0f, mTargetPos.z));
			mArriveTime = dist / mActor.m_speed;
		}
	}

	/// <summary>
	/// Plans a retreat point at half the sum of the two attack ranges from m_target. In battle with
	/// a live parent it is offset along the parent-to-target direction; otherwise it lies in front
	/// of the target's forward direction, at the target's height. Up to ten random rotations are
	/// tried. A try is accepted only when the path has at least two corners and no enemy is within
	/// minimum attack range of the checked corner.
	/// </summary>
	public void GetEscapePath(GameObject attacker) {
		GameObject target = attacker;
		Vector3 startPos = m_Pet.transform.position;
		Vector3 targetPos = Vector3.zero;
		mCurPathIndex = -1;

		Vector3 dir;
		Vector3 dir2;
		Vector3 newDir;

		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE && parent != null && !parent.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
			dir = m_target.transform.position - parent.transform.position;
			dir2 = new Vector3(dir.x, 0f, dir.z);
			newDir = m_target.transform.position + (dir2.normalized * (m_Pet.m_attackrange[0] + m_Pet.m_attackrange[1]) * 0.5f);
		} else {
			dir = m_target.transform.forward * (m_Pet.m_attackrange[0] + m_Pet.m_attackrange[1]) * 0.5f;
			dir2 = m_target.transform.position + dir;
			newDir = new Vector3(dir2.x, m_target.transform.position.y, dir2.z);
		}


		for(int i = 0; i < 10; i++) {
			// The integer overload of Random.Range excludes the maximum, so angles run from -60 to
			// 59.
			mSpreadAngle = UnityEngine.Random.Range(-60, 60);
			targetPos = gamemanager.Instance.RotatePosition(m_target.transform.position, newDir, mSpreadAngle);

			if(mAttackedPull) {
				targetPos = mAttackedPullPos;
				mAttackedPull = false;
			}

			bool bSuccess = NavMesh.CalculatePath(mActor.transform.position, targetPos, 255, mPath);
			if(bSuccess && mPath.corners.Length > 1 && i < mPath.corners.Length && GetEnemyCountInArea(mPath.corners[i]) == 0) {
				mCurPathIndex = 1;
				break;
			}
		}

		// Entering Escape makes Update stop re-evaluating the status until CourseMove ends the
		// course.
		if(mCurPathIndex == 1) {
			mStatus = PetAI2.AI_Status.Escape;
			mStartPos = m_Pet.transform.position;
			mTargetPos = targetPos;
			mCurMoveTime = 0f;
			float dist = Vector3.Distance(new Vector3(mStartPos.x, 0f, mStartPos.z), new Vector3(mTargetPos.x, 0f, mTargetPos.z));
			mArriveTime = dist / mActor.m_speed;
		}
	}

	/// <summary>
	/// Plans a short step away from the attacker, 0.3 of the summed attack ranges. Ranges 2 and 8
	/// give 3 units. The step points from the attacker towards the live parent, or towards the pet
	/// when there is no live parent.
	/// </summary>
	private void GetAwayPath(GameObject attacker) {
		float dist = (m_Pet.m_attackrange[0] + m_Pet.m_attackrange[1]) * 0.3f;

		mCurPathIndex = -1;
		Vector3 dir;
		if(parent != null && !parent.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
			dir = parent.transform.position - attacker.transform.position;
		} else {
			dir = m_Pet.transform.position - attacker.transform.position;
		}
		dir.y = 0f;
		float distance = (float)System.Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
		Vector3 targetPos = m_Pet.transform.position + dir.normalized * dist;

		if(mAttackedPull) {
			targetPos = mAttackedPullPos;
			mAttackedPull = false;
		}

		bool bSuccess = NavMesh.CalculatePath(mActor.transform.position, targetPos, 255, mPath);
		if(bSuccess) {
			mCurPathIndex = 1;
		} else {
			// If the point is unreachable, the nearest NavMesh edge is tried. The parent's
			// position is the last fallback.
			NavMeshHit hit;
			if(NavMesh.FindClosestEdge(targetPos, out hit, -1)) {
				// The edge is only used when a parent exists and the edge lies near it.
				if(parent != null && Vector3.Distance(parent.transform.position, hit.position) < dist) {
					bSuccess = NavMesh.CalculatePath(mActor.transform.position, hit.position, 255, mPath);
					if(bSuccess) {
						mCurPathIndex = 1;
					} else {
						bSuccess = NavMesh.CalculatePath(mActor.transform.position, parent.transform.position, 255, mPath);
						if(bSuccess) {
							mCurPathIndex = 1;
						}
					}
				}
			} else {
				// With no edge at all the step back is abandoned, and the next one will use
				// GetEscapePath.
				mCurPathIndex = -1;
				mEscapeMove = true;
				return;
			}
		}

		// The course covers only the segment to the first corner after the start. CourseMove moves
		// on to later corners.
		if(mCurPathIndex == 1 && mPath.corners.Length > 1) {
			mStatus = PetAI2.AI_Status.AwayTarget;
			mStartPos = mActor.transform.position;
			mTargetPos = mPath.corners[mCurPathIndex];
			mCurMoveTime = 0f;
			float dist2 = Vector3.Distance(new Vector3(mStartPos.x, 0f, mStartPos.z), new Vector3(mTargetPos.x, 0f, mTargetPos.z));
			mArriveTime = dist2 / mActor.m_speed;
		}
	}

	/// <summary>
	/// Each frame, turns the actor towards the current corner (with ground height from LandCheck)
	/// and steps m_speed × deltaTime forward. If the step would overshoot, the actor snaps to the
	/// corner and the index advances. Past the last corner the path is cleared. Example: speed 4
	/// and dt 0.02 give 0.08, so a corner 0.05 away is snapped to.
	/// </summary>
	private void UpdateMove() {
		mIsMove = false;
		if(mCurPathIndex > -1) {
			Vector3 myPos = mActor.transform.position;
			if(mCurPathIndex < mPath.corners.Length) {
				Vector3 targetPos = mPath.corners[mCurPathIndex];
				float y = LandCheck();
				targetPos = new Vector3(targetPos.x, y, targetPos.z);
				float dirx = targetPos.x - myPos.x;
				float diry = targetPos.z - myPos.z;

				Quaternion newrotate = new Quaternion(0f, 0f, 0f, 0f);
				// Converts atan2 in radians to a Unity yaw. Direction (0, 1) gives 0 degrees and
				// faces +z; direction (1, 0) gives 90 and faces +x.
				newrotate.eulerAngles = new Vector3(0f, (-Mathf.Atan2(diry, dirx) * 180f) / 3.1415927f + 90f, 0f);
				mActor.transform.rotation = newrotate;

				Vector3 vSrc = new Vector3(0f, 0f, 1f);
				vSrc = newrotate * vSrc;
				vSrc *= mActor.m_speed;
				vSrc *= Time.deltaTime;

				vSrc = new Vector3(vSrc.x, 0f, vSrc.z);
				float magnitude = (float)System.Math.Sqrt(vSrc.x * vSrc.x + vSrc.z * vSrc.z);
				float speed = (float)System.Math.Sqrt(dirx * dirx + diry * diry);

				if(magnitude > speed) {
					mActor.transform.position = targetPos; // 골인
					mCurPathIndex++;
				} else {
					mActor.transform.position += vSrc;
				}
				mIsMove = true;
			} else {
				mCurPathIndex = -1;
			}
		}
	}

	/// <summary>
	/// Moves along mStartPos to mTargetPos through BiUtil.MoveTo. When MoveTo reports arrival, the
	/// course ends and the pet switches to Attack facing its target. Otherwise, once the elapsed
	/// time reaches mArriveTime, the next corner becomes the segment. With no active path the pet
	/// returns to ToParent.
	/// </summary>
	private void CourseMove() {
		mIsMove = false;
		if(mCurPathIndex > -1) {
			mCurMoveTime += Time.deltaTime;
			// If mArriveTime is 0, float division gives infinity, so the next corner is taken at
			// once.
			float forward = mCurMoveTime / mArriveTime;
			mActor.transform.LookAt(new Vector3(mTargetPos.x, mActor.transform.position.y, mTargetPos.z));
			Vector3 vDir = mTargetPos - mStartPos;
			vDir.Normalize();

			bool bArrive = BiUtil.MoveTo(mActor.gameObject, vDir, m_Pet.m_speed);
			if(bArrive) {
				// An AwayTarget arrival arms mEscapeMove so the next step back uses an escape
				// path. Other arrivals disarm it.
				if(mStatus == PetAI2.AI_Status.AwayTarget) {
					mEscapeMove = true;
				} else {
					mEscapeMove = false;
				}
				ClearSpreadData();
				mCurPathIndex = -1;
				mStatus = PetAI2.AI_Status.Attack;
				if(m_target != null) {
					m_Pet.transform.LookAt(m_target.transform.position);
				}
			} else {
				mIsMove = true;
				if(forward >= 1f) {
					mCurPathIndex++;
					mCurMoveTime = 0f;
					mArriveTime = 0f;
					if(mCurPathIndex < mPath.corners.Length) {
						mStartPos = mActor.transform.position;
						mTargetPos = mPath.corners[mCurPathIndex];
						float y = LandCheck();
						mTargetPos = new Vector3(mTargetPos.x, y, mTargetPos.z);
						float dist = Vector3.Distance(new Vector3(mStartPos.x, 0f, mStartPos.z), new Vector3(mTargetPos.x, 0f, mTargetPos.z));
						mArriveTime = dist / mActor.m_speed;
					} else {
						ClearSpreadData();
						mCurPathIndex = -1;
						mStatus = PetAI2.AI_Status.Attack;
						if(m_target != null) {
							m_Pet.transform.LookAt(m_target.transform.position);
						}
					}
				}
			}
		} else {
			ClearSpreadData();
			mStatus = PetAI2.AI_Status.ToParent;
		}
	}

	private void ClearSpreadData() {
		mSpreadAngle = 0f;
		mSpread = false;
	}

	/// <summary>
	/// Looks up the AnimationControler once and caches it.
	/// </summary>
	public AnimationControler animControler {
		get {
			if(_animation == null) {
				_animation = transform.GetComponent<AnimationControler>();
			}
			return _animation;
		}
	}

	/// <summary>
	/// Sets up the pet: disables an older PetAI on the same object, resets the targeting fields and
	/// picks a random offset within the parent's controller or capsule radius. It also caches Pet
	/// and Actor and records the current UI root, logging a warning when UIMgr or its current UI is
	/// missing.
	/// </summary>
	void Start() {
		// 기존 펫은 사용 하지 않음
		PetAI petai = transform.gameObject.GetComponent<PetAI>();
		if(petai) {
			petai.enabled = false;
		}

		m_status = PlayerAi.Status.FindTarget;
		outrangedeltatime = 0.0f;
		outrange = 5.0f;
		_path = new NavMeshPath();
		_pathcount = 0;
		waittime = 0.0f;
		currentwaittime = 0.0f;
		m_target = null;
		targetadder = new Vector3(0f, 0f, 0f);
		if(parent != null) {
			float charSize = 0f;
			if(parent.GetComponent<CharacterController>() != null) {
				charSize = parent.GetComponent<CharacterController>().radius;
			} else if(parent.GetComponent<CapsuleCollider>() != null) {
				charSize = parent.GetComponent<CapsuleCollider>().radius;
			}
			aligndistance = UnityEngine.Random.Range(-charSize, charSize);
		}

		// Enumerating the legacy Animation component yields one AnimationState per clip.
		foreach(AnimationState st in animation) {
			if(st.name == "run01") {
				walkani = "run01";
			}
		}

		m_Pet = GetComponent<Pet>();
		mActor = GetComponent<Actor>();

		if(BiSingleton<UIMgr>.Instance != null) {
			if(BiSingleton<UIMgr>.Instance.currentUI != null) {
				uiParent = BiSingleton<UIMgr>.Instance.currentUI.transform;
			} else {
				Debug.LogWarning("** UIMgr.Instance.currentUI is null");
			}
		} else {
			Debug.LogWarning("** UIMgr.Instance is null");
		}
	}

	/// <summary>
	/// Reports whether m_target is a living enemy whose horizontal distance is below the maximum
	/// attack range. A dead or zero-HP target is cleared first.
	/// </summary>
	protected virtual bool checkvisibleattack() {
		if(m_target == null)
			return false;

		if(m_target == parent) {
			return false;
		}

		if(m_target.GetComponent<Actor>().m_hp <= 0) {
			m_target = null;
			return false;
		}

		if(m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
			m_target = null;
			return false;
		}

		Vector3 subvec = m_target.transform.position - transform.position;
		float distance = (float)System.Math.Sqrt(subvec.x * subvec.x + subvec.z * subvec.z);
		Pet m = GetComponent<Pet>();
		if(m.m_attackrange == null || m.m_attackrange.Length == 0)
			return false;

		float attackrange = m.m_attackrange[1];
		if(distance < m.m_attackrange[1]) {
			return true;
		}

		return false;
	}



	/// <summary>
	/// Returns a skill clip name only when ZoneMng's lowest-HP teammate is alive and wounded.
	/// PetType 1 uses skill0N and other types use pskill0N, where N = num + 1; num 0 gives skill01.
	/// </summary>
	public virtual string getHealString(int num) {
		Actor parentActor = GetComponent<Actor>();
		if(BiSingleton<ZoneMng>.Instance.GetMinHpActor(parentActor, parentActor.m_eTeam, 9999f) == null) {
			return null;
		}
		Actor actor = BiSingleton<ZoneMng>.Instance.GetMinHpActor(parentActor, parentActor.m_eTeam, 9999f);
		if(actor.m_fullhp > actor.m_hp && actor.m_hp > 0) {
			if(m_Pet.m_Data.PetType == 1) {
				return new StringBuilder().AppendFormat("skill0{0}", num + 1).ToString();
			} else {
				return new StringBuilder().AppendFormat("pskill0{0}", num + 1).ToString();
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the clip name for skill num if any living enemy lies horizontally within the skill's
	/// [min, max] range, and turns the pet to face the first such enemy. Example: range [0, 6]
	/// matches an enemy 4 units away.
	/// </summary>
	public virtual string getDealString(int num) {
		Actor[] targets = findtargets().ToArray();
		if(targets == null)
			return null;

		if(targets.Length == 0)
			return null;

		List<GameObject> visibletargets = new List<GameObject>();

		for(int i = 0; i < targets.Length; i++) {
			if(targets[i].GetComponent<Actor>().m_hp > 0) {
				visibletargets.Add(targets[i].gameObject);
			}
		}


		if(visibletargets.Count == 0) {
			return null;
		}

		for(int i = 0; i < visibletargets.Count; i++) {
			Vector3 subvec = visibletargets[i].transform.position - transform.position;
			float distance = (float)System.Math.Sqrt(subvec.x * subvec.x + subvec.z * subvec.z);
			if(skillList[num].attackrange[0] <= distance && skillList[num].attackrange[1] >= distance) {

				//방향을잡아주어야한ㄷ
				Quaternion newrotate = new Quaternion(0f, 0f, 0f, 0f);
				newrotate.eulerAngles = new Vector3(0f, -(float)Mathf.Atan2(subvec.z, subvec.x) * 180f / 3.141592654f + 90f, 0);
				transform.rotation = newrotate;
				if(m_Pet.m_Data.PetType == 1) {
					return new StringBuilder().AppendFormat("skill0{0}", num + 1).ToString();
				} else {
					return new StringBuilder().AppendFormat("pskill0{0}", num + 1).ToString();
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns a skill index or -1. It gives -1 when silenced, or while refreshskilltime has not
	/// passed since the last delayed skill. A skill whose curcooltime is below its RunCondition is
	/// skipped. RunTypes 1, 2, 4 and 5 return at once, in list order, when their condition holds.
	/// RunTypes 0, 3 and 6 go into a pool, and one entry is picked at random.
	/// </summary>
	public virtual int getskill() {
		Actor a = gameObject.GetComponent<Actor>();
		if(a.IsBuff(E_BUFF_TYPE.Silence)) {
			return -1;
		}
		if(Time.time - skillDeleyTimer < gamemanager.Instance.refreshskilltime) {
			return -1;
		}

		List<int> canlist = new List<int>();

		for(int i = 0; i < skillList.Count; i++) {
			if(skillList[i] == null)
				continue;
			if(skillList[i].RunCondition > skillList[i].curcooltime) {
				continue;
			}

			if(skillList[i].RunType == 0) // 무조나가능
			{
				canlist.Add(i);
			} else if(skillList[i].RunType == 5) // 아군디버프확인
			  {
				if(IsHaveDebufTeam()) {
					return i; // 없애러가기!
				}
			} else if(skillList[i].RunType == 4) // 나의디버프확인
			  {
				if(IsHaveDebufMe()) {
					return i; // 없애러가기!
				}
			} else if(skillList[i].RunType == 1) // 나의체력확인
			  {
				// RunCondition is used here as a fraction of full HP. With fullhp 1000 and 0.3 the
				// skill fires below 300 HP, using up one RunCount.
				if(m_Pet.m_hp < m_Pet.m_fullhp * skillList[i].RunCondition && skillList[i].RunCount > 0) {
					skillList[i].RunCount--;
					return i;
				}
			} else if(skillList[i].RunType == 3)
			  {
				if(BiSingleton<ZoneMng>.Instance.GetDeathAllActor(m_Pet.m_eTeam).Count > 0)
					canlist.Add(i);
			} else if(skillList[i].RunType == 2) // 부활
			  {
				if(m_Pet.IsActorState(E_ACTOR_STATE.Rebirth) && m_Pet.IsActorState(E_ACTOR_STATE.NoDamage)) {
					skillList[i].RunCount--;
					return i; // 부활스킬불러!
				}
			} else if(skillList[i].RunType == 6) {
				if(m_Pet.GetSummonCnt() < 3)
					canlist.Add(i);
			}

		}

		int mydeal = -1;
		
		if(canlist.Count == 0) {
			return mydeal;
		}

		// Example: canlist [0, 2] gives a random slot of 0 or 1, returning skill 0 or skill 2.
		mydeal = UnityEngine.Random.Range(0, canlist.Count);

		return canlist[mydeal];
	}

	/// <summary>
	/// Rebuilds the skill lists from the parallel id and LV arrays, so LV must be at least as long
	/// as id. Loading stops at the first id of 0 or at the first missing data row. SkillType 4
	/// entries go to passiveList, and all others go to skillList.
	/// </summary>
	public void initskill(int[] id, int[] LV) {

		skillList = new List<AiSkillInfo>();
		passiveList = new List<AiSkillInfo>();
		activePassiveList = new List<bool>();
		for(int i = 0; i < id.Length; i++) {
			if(id[i] == 0) {
				return;
			}
			PatnerActiveSkillData data = DataLoader.m_PatnerActiveSkillDataList.GetData(id[i], LV[i]);
			if(data == null) {
				return;
			}
			AiSkillInfo s= new AiSkillInfo(0f, data.skillrange, data.Runtype,data.RunCount,data.RunCondition, 0f,id[i],LV[i],string.Empty);

			if(data.SkillType == 4) {
				passiveList.Add(s);
			} else {
				skillList.Add(s);
			}
		}
	}

	public void sortskill() {
	}

	private bool IsHaveDebufTeam() {
		List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		for(int i = 0; i < targets.Count; i++) {
			if(targets[i].m_eTeam != m_Pet.m_eTeam)
				continue;
			if(targets[i].IsDebufState()) {
				return true;
			}
		}
		return false;
	}

	private bool IsHaveDebufMe() {

		if(m_Pet.IsDebufState()) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Like checkvisibleattack, and also false under Banish. It measures from m_Pet and treats the
	/// parent as no target.
	/// </summary>
	private bool IsPossibleAttack() {
		if(m_Pet.IsBuff(E_BUFF_TYPE.Banish)) {
			return false;
		}
		if(m_target == null || m_target == parent) {
			return false;
		}

		if(m_target.GetComponent<Actor>().m_hp <= 0) {
			m_target = null;
			return false;
		}

		if(m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
			m_target = null;
			return false;
		}

		Vector3 subvec = m_target.transform.position - m_Pet.transform.position;
		float distance = (float)System.Math.Sqrt(subvec.x * subvec.x + subvec.z * subvec.z);
		if(m_Pet.m_attackrange == null || m_Pet.m_attackrange.Length == 0)
			return false;
		
		if(distance < m_Pet.m_attackrange[1]) {
			return true;
		}

		return false;
	}



	/// <summary>
	/// Once the cooldown allows, either attacks or steps back. Ranged pets (max range above 3) that
	/// are inside their minimum range step back with 40% chance, or 80% after a pull. A target out
	/// of range switches the pet to ToTarget.
	/// </summary>
	private void Attack() {
		if(IsPossibleAttack()) {
			mIsMove = false;
			if(!m_Pet.animation.IsPlaying("idle01")) {
				m_Pet.SetAction(Actor.Action.Idle);
			}

			float attackSpeed = 0f;
			if(m_Pet.GetBuff(E_BUFF_TYPE.AttackSpeed) != null) {
				// The buff value is a percentage of AtkDelay. Example: AtkDelay 2 and a buff of 25
				// give 0.5, so the attack fires after 1.5 seconds.
				attackSpeed = m_Pet.m_Data.AtkDelay * m_Pet.GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;
			}
			if(m_CurAttackDelay >= m_Pet.m_Data.AtkDelay - attackSpeed) {
				Vector3 subvec = m_target.transform.position - m_Pet.transform.position;
				float distance = (float)System.Math.Sqrt(subvec.x * subvec.x + subvec.z * subvec.z);

				bool bStepBack = false;
				if(m_Pet.m_attackrange[1] > 3f && distance < m_Pet.m_attackrange[0]) {
					int rate = 40;
					if(mAttackedPull) {
						rate *= 2;
					}
					if(UnityEngine.Random.Range(0, 100) < rate) {
						bStepBack = true;
						if(mEscapeMove) {
							mEscapeMove = false;
							GetEscapePath(m_target);
						} else {
							GetAwayPath(m_target);
						}
					}
				}

				if(!bStepBack) {
					beginattack();
				}
			}
		} else {
			mStatus = PetAI2.AI_Status.ToTarget;
		}
	}

	/// <summary>
	/// Faces the target on the horizontal plane, then plays attack01 or attack02 at random. The
	/// action is set to enum value 9 or 10 to match the clip.
	/// </summary>
	protected virtual void beginattack() {
		m_Pet.transform.LookAt(new Vector3(m_target.transform.position.x, m_Pet.transform.position.y, m_target.transform.position.z));
		int animationInd = 9;
		int randomAni = UnityEngine.Random.Range(1, 3);
		animationInd += randomAni - 1;
		m_Pet.m_action = (Actor.Action)animationInd;
		m_Pet.currentanimationname = new StringBuilder().AppendFormat("attack0{0}", randomAni).ToString();
		m_Pet.animControler.Play(new StringBuilder().AppendFormat("attack0{0}", randomAni).ToString());
	}


	/// <summary>
	/// Starts the skill from getskill with a clip name from the heal helper, the deal helper or a
	/// fixed pattern. When a name is found, it shows the skill name above the pet for 1.5 seconds
	/// and plays the clip. It also resets that skill's cooldown, stores the clip length in
	/// skillLenth and marks the skill as in progress.
	/// </summary>
	protected virtual bool PlaySkill() {
		int skillnumber = getskill();
		string skillname = null;
		if(skillnumber != -1) {
			Pet m = GetComponent<Pet>();
			PatnerActiveSkillData skd = DataLoader.m_PatnerActiveSkillDataList.GetData(skillList[skillnumber].id);
			if(skd.SkillType == 2) {
				skillname = getHealString(skillnumber);
			} else if(skd.Runtype == 0 || skd.Runtype == 6) {
				skillname = getDealString(skillnumber);
				skillDeleyTimer = Time.time;
			} else {
				if(m_Pet.m_Data.PetType == 1) {
					skillname = new StringBuilder().AppendFormat("skill0{0}", skillnumber + 1).ToString();
				} else {
					skillname = new StringBuilder().AppendFormat("pskill0{0}", skillnumber + 1).ToString();
				}
				skillDeleyTimer = Time.time;
			}
			if(skillname != null) {
				GameObject szsm = Resources.Load("UIItem/skillname") as GameObject;
				GameObject damage = UnityEngine.Object.Instantiate(szsm) as GameObject;
				damage.GetComponentInChildren<UILabel>().text = skd.SkillName;
				damage.GetComponent<nameTag>().putpos = GetComponent<Player>().HudTextPivot;
				// The label background is 16 units wide per character of the clip name, 40 high,
				// and centred on the pivot.
				damage.GetComponentInChildren<UISprite>().drawRegion = new Vector4(-skillname.Length * 16 * 0.5f, -20f, skillname.Length * 16, 40f);
				// Maps screen pixels to a UI 720 units tall, centred on the screen. A
				// 1080-pixel-high screen scales by about 0.667.
				float _scaleX = 720.0F / Screen.height;
				Vector3 popupPos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(this.transform.position);
				popupPos = new Vector3(popupPos.x - Screen.width * 0.5f, popupPos.y - Screen.height * 0.5f, 10f) * _scaleX;
				damage.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform;
				damage.transform.localScale = new Vector3(1, 1, 1);
				damage.transform.position = popupPos;
				Destroy(damage, 1.5f);

				m_Pet.curskill = skillname;
				animControler.Play(skillname);
				GetComponent<Player>().StartSkill();
				m_Pet.m_action = Actor.Action.Frenge;
				skillList[skillnumber].curcooltime = 0f;
				GetComponent<Actor>().skillLenth = animation[skillname].length;
				m_Pet.m_eSKILL_COMPELET = Player.E_SKILL_COMPELET.Ing;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reacts to a hit by sometimes stepping back. Gacha and village modes, and pets with AtkRange
	/// below 3, never react. A roll from 0 to 99 must not exceed rate, so 21 of the 100 values
	/// pass, or 41 after a pull. A pet already retreating or forced home is left alone.
	/// </summary>
	public void OnDamage(GameObject attacker) {
		int rate = 20;
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.GACHA || gamemanager.Instance.m_eGameMode == E_GAME_MODE.VILLAGE) {
			return;
		}

		if(GetComponent<Pet>().m_Data.AtkRange < 3f) {
			return;
		}
		if(mAttackedPull) {
			rate *= 2;
		}
		if(UnityEngine.Random.Range(0, 100) > rate) {
			return;
		}

		if(mStatus != PetAI2.AI_Status.AwayTarget && mStatus != PetAI2.AI_Status.Escape && mStatus != PetAI2.AI_Status.ToForcedParent) {
			if(mEscapeMove) {
				mEscapeMove = false;
				GetEscapePath(attacker);
			} else {
				GetAwayPath(attacker);
			}
		}
	}

	/// <summary>
	/// Runs only while the dungeon state is Ing. Timers tick every such frame. Movement and attacks
	/// run only for the Idle, Move and Die actions, and Die stops after the skill attempt.
	/// </summary>
	void Update() {
		if(DungeonManager.m_eGameState != E_GAME_STATE.Ing) {
			return;
		}

		for(int i = 0; i < skillList.Count; i++) {
			if(skillList[i] == null)
				continue;

			skillList[i].curcooltime += Time.deltaTime;
		}

		m_CurAttackDelay += Time.deltaTime;

		if(mStatus != AI_Status.AwayTarget && mStatus != AI_Status.Spread && mStatus != AI_Status.Escape) {
			// Status is re-evaluated only when the pet is not busy with an action such as an
			// attack or a skill.
			if(m_Pet.m_action == Actor.Action.Idle || m_Pet.m_action == Actor.Action.Move) {
				UpdateAiStatus();
			}
		}

		switch(m_Pet.m_action) {
		case Actor.Action.Wait:
			break;
		case Actor.Action.Idle:
		case Actor.Action.Move:
		case Actor.Action.Die:
			// In the sandbag test setup an allied pet within 5 units of its target just idles.
			if(TestManager.Instance.m_SandBag && m_Pet.m_eTeam == E_TEAM.ALLY && gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE) {
				if((m_Pet.transform.position - m_target.transform.position).magnitude < 5.0f) {
					if(!m_Pet.animation.IsPlaying("idle01")) {
						m_Pet.SetAction(Actor.Action.Idle);
					}
					return;
				}
			} else if(!this.gameObject.GetComponent<Pet>().IsBuff(E_BUFF_TYPE.Banish))
			  {
				if(PlaySkill()) {
					return;
				}
			}

			if(m_Pet.m_action == Actor.Action.Die) {
				return;
			}

			switch(mStatus) {
			case PetAI2.AI_Status.Idle:
				mIsMove = false;
				break;
			case PetAI2.AI_Status.ToParent:
			case PetAI2.AI_Status.ToForcedParent:
				GetParentPath();
				UpdateMove();
				break;
			case PetAI2.AI_Status.ToTarget:
				GetTargetPath();
				UpdateMove();
				break;
			case PetAI2.AI_Status.Spread:
			case PetAI2.AI_Status.Escape:
			case PetAI2.AI_Status.AwayTarget:
				CourseMove();
				break;
			case PetAI2.AI_Status.Attack:
				Attack();
				break;
			}

			// During Attack the attack animation is left playing; other states pick run or idle
			// from mIsMove.
			if(mStatus != PetAI2.AI_Status.Attack) {
				if(mIsMove) {
					if(!m_Pet.animation.IsPlaying("run01")) {
						m_Pet.SetAction(Actor.Action.Move);
					}
				} else {
					if(!m_Pet.animation.IsPlaying("idle01")) {
						m_Pet.SetAction(Actor.Action.Idle);
					}
				}
			}

			break;
		case Actor.Action.knockDown:
			m_Pet.updateKnockDown();
			break;
		case Actor.Action.AttackedPull:
			// Records the position only on the first frame of a pull.
			if(!mAttackedPull) {
				mAttackedPull = true;
				mAttackedPullPos = m_Pet.transform.position;
			}
			break;
		}

	}

	/// <summary>
	/// Collects active enemies that are not marked NoTarget and have HP above zero. Returns null
	/// when ZoneMng gives no list.
	/// </summary>
	protected virtual List<Actor> findtargets() {
		List<Actor> result = new List<Actor>();
		List<Actor> lAllActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		if(lAllActor == null)
			return null;
		
		for(int i = 0; i < lAllActor.Count; i++) {
			if(lAllActor[i] == null)
				continue;
			Actor info = lAllActor[i];
			if(!info.gameObject.activeInHierarchy) {
				continue;
			}
			if(info.m_eTeam == m_Pet.m_eTeam)
				continue;

			if(info.IsActorState(E_ACTOR_STATE.NoTarget))
				continue;

			if(info.m_hp > 0) {
				result.Add(info);
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the parent when no enemy qualifies. In battle mode, or when mIgnoreDetectRange is
	/// set, the centre is the pet and there is no range limit. Otherwise the centre is the parent
	/// (or the pet for ME or when there is no parent), with a detectRange limit.
	/// </summary>
	protected virtual GameObject FindTarget(float detectRange, FindBase findBase = PetAI2.FindBase.PARENT) {
		List<Actor> targets = findtargets();
		if(targets == null || targets.Count == 0) {
			return parent;
		}

		List<GameObject> atargets = new List<GameObject>();

		Vector3 pos;

		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE || mIgnoreDetectRange) {
			pos = m_Pet.transform.position;
		} else {
			if(findBase == PetAI2.FindBase.ME || parent == null) {
				pos = m_Pet.transform.position;
			} else {
				pos = parent.transform.position;
			}
		}

		Vector2 pos2d = new Vector2(pos.x, pos.z);

		for(int i = 0; i < targets.Count; i++) {
			if(targets[i].IsActorState(E_ACTOR_STATE.Death)) {
				continue;
			}

			Vector2 target2d = new Vector2(targets[i].transform.position.x, targets[i].transform.position.z);
			if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE && (!mIgnoreDetectRange && Vector2.Distance(pos2d, target2d) > detectRange)) {
				continue;
			}
			atargets.Add(targets[i].gameObject);
		}

		if(atargets.Count == 0) {
			return parent;
		}

		// Only enemies closer than 10 units, measured in 3D, can replace the default. If none are
		// that close, the first qualifying enemy is chosen.
		float mindist = 10f;
		int find = 0;
		for(int i = 0; i < atargets.Count; i++) {
			Vector3 subVec = atargets[i].transform.position - pos;
			float dist = (float)Math.Sqrt(subVec.x * subVec.x + subVec.y * subVec.y + subVec.z * subVec.z);
			if(dist < mindist) {
				mindist = dist;
				find = i;
			}
		}

		// The cluster is every enemy within 3 units of the nearest one, plus the nearest itself. A
		// random member becomes mAreaTarget and stays the answer while it remains in the cluster.
		// Otherwise it is cleared and the nearest is returned.
		if(findBase == PetAI2.FindBase.PARENT_AREA) {
			GameObject temptarget = atargets[find];
			List<GameObject> nearlist = new List<GameObject>();
			for(int i = 0; i < atargets.Count; i++) {
				if(i != find) {
					Vector3 subVec = atargets[i].transform.position - temptarget.transform.position;
					if(subVec.magnitude < 3f) {
						nearlist.Add(atargets[i]);
					}
				}
			}
			nearlist.Add(atargets[find]);
			if(nearlist.Count > 0 && mAreaTarget == null) {
				mAreaTarget = nearlist[UnityEngine.Random.Range(0, nearlist.Count)];
			}
			for(int i = 0; i < nearlist.Count; i++) {
				if(mAreaTarget == nearlist[i]) {
					return mAreaTarget;
				}
			}
		}

		mAreaTarget = null;

		return atargets[find];
	}

	/// <summary>
	/// Sets mStatus and m_target. Leaving the parent for more than maxParentGap for longer than
	/// maxOutParentTime forces a return: 5 units for 3 seconds by default. Otherwise it searches
	/// for enemies within 7 units, or 9 while attacking, doubled without a parent to 14 or 18.
	/// </summary>
	protected virtual void UpdateAiStatus() {
		float detectRange = 7f;

		GameObject findTarget = null;
		if(parent != null) {
			Vector3 dist = parent.transform.position - m_Pet.transform.position;
			float pgap = dist.magnitude;
			if(pgap > maxParentGap) {
				outParentTime += Time.deltaTime;
				if(outParentTime > maxOutParentTime) {
					m_target = parent;
					mStatus = PetAI2.AI_Status.ToForcedParent;
					return;
				}
			} else {
				outParentTime = 0f;
			}
		}

		if(mStatus == PetAI2.AI_Status.Attack) {
			detectRange += 2f;
		}

		if(parent == null) {
			detectRange *= 2;
		}
		findTarget = FindTarget(detectRange, PetAI2.FindBase.PARENT_AREA);


		if(findTarget == null || findTarget == parent) {
			findTarget = FindTarget(detectRange, PetAI2.FindBase.PARENT);
		}

		m_target = findTarget;

		if(findTarget == null || findTarget == parent) {
			GameObject member = CheckMyTeamState();
			if(member != null) {
				m_target = member;
				mStatus = PetAI2.AI_Status.ToTarget;
				return;
			}
		}

		if(findTarget == null) {
			mStatus = PetAI2.AI_Status.ToParent;
		} else if(findTarget == parent) {
			Vector3 dist = parent.transform.position - m_Pet.transform.position;
			// With parentGap 2.8 the pet idles between 1.4 and 2.8 units from the parent and moves
			// back outside that band.
			if(dist.magnitude < parentGap && dist.magnitude > parentGap * 0.5f) {
				mStatus = PetAI2.AI_Status.Idle;
			} else {
				mStatus = PetAI2.AI_Status.ToParent;
			}
		} else {
			if(m_Pet.IsActorState(E_ACTOR_STATE.Death)) {
				mStatus = PetAI2.AI_Status.ToParent;
				return;
			}
			Vector3 subvec = m_target.transform.position - m_Pet.transform.position;
			float distance = (float)System.Math.Sqrt(subvec.x * subvec.x + subvec.z * subvec.z);
			if(distance < m_Pet.m_attackrange[1]) {
				// A crowded in-range pet spreads first and attacks only after CourseMove arrives.
				if(IsCrowd(m_Pet.transform.position)) {
					mStatus = PetAI2.AI_Status.Spread;
					mSpread = true;
					GetSpreadPath();
				} else {
					mStatus = PetAI2.AI_Status.Attack;
				}
			} else {
				mStatus = PetAI2.AI_Status.ToTarget;
			}
		}
	}

	/// <summary>
	/// True if a live same-team PetAI2 pet or the live parent is within spreadGap of vec. Ranged
	/// pets ignore nearby melee pets. Returns false as soon as any teammate pet is spreading, so a
	/// pet does not start spreading while another does.
	/// </summary>
	private bool IsCrowd(Vector3 vec) {
		List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		List<Pet> allpets = new List<Pet>();
		foreach(Actor actor in targets) {
			if(!actor.gameObject.activeInHierarchy) {
				continue;
			}

			if(actor.IsActorState(E_ACTOR_STATE.Death)) {
				continue;
			}

			if(actor.GetComponent<Pet>() == null) {
				continue;
			}
			if(actor.GetComponent<PetAI2>() == null) {
				continue;
			}
			if(m_Pet.m_eTeam != actor.m_eTeam) {
				continue;
			}
			if(m_Pet == actor.GetComponent<Pet>()) {
				continue;
			}
			PetAI2 petai = actor.GetComponent<PetAI2>();
			if(petai.mSpread) {
				return false;
			}
			allpets.Add(actor.GetComponent<Pet>());
		}

		for(int i = 0; i < allpets.Count; i++) {
			float d = Vector3.Distance(vec, allpets[i].transform.position);
			if(d < spreadGap) {
				if(m_Pet.m_Data.AtkRange > 3f && allpets[i].m_Data.AtkRange < 3f) {
					continue;
				}
				return true;
			}
		}

		if(parent != null && !parent.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
			float d = Vector3.Distance(vec, parent.transform.position);
			if(d < spreadGap) {
				return true;
			}
		}

		return false;
	}



	private GameObject CheckMyTeamState()
	{
		return null;
	}




	/// <summary>
	/// Counts active, living actors of other teams closer to pos than the pet's minimum attack
	/// range.
	/// </summary>
	private int GetEnemyCountInArea(Vector3 pos) {
		int enemyCount = 0;
		List<Actor> targets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		List<GameObject> enemys = new List<GameObject>();
		foreach(Actor actor in targets) {
			if(!actor.gameObject.activeInHierarchy) {
				continue;
			}

			if(actor.IsActorState(E_ACTOR_STATE.Death)) {
				continue;
			}
			if(m_Pet.m_eTeam == actor.m_eTeam) {
				continue;
			}

			enemys.Add(actor.gameObject);
		}

		for(int i = 0; i < enemys.Count; i++) {
			if((enemys[i].transform.position - pos).magnitude < m_Pet.m_attackrange[0]) {
				enemyCount++;
			}
		}

		return enemyCount;
	}
}
