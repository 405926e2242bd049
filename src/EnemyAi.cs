/*
 * Drives one enemy's attack choices and animations for a PlayMakerFSM on the same GameObject,
 * reading health, targets and skills from the Enemy component on the parent. Start caches the
 * parent's components and the names of its animation states. GetAnimationName resolves requested
 * names against that cache without regard to case. State callbacks named X_Begin and X_Update play
 * animations or send FSM events such as DIE, IDLE and ATTACKDELAY_END. checkattackvisible and
 * CheckConditionSkillReachHp pick a skill by cooldown, chance, target range, health threshold and
 * use count, return its animation name and bump its RunCount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class EnemyAi : MonoBehaviour
{
	private float _prevtime;

	private AnimationControler _animation;

	public Vector3 dameagedir;

	public float dameagedelta;

	private float effectdelta;

	public float m_CurAttackWaitTime;

	public string attackanimationname;

	private Vector3 m_Base;

	private Vector3 m_Impact;

	public float m_CurFreezingTime;

	private float m_CurFearTime;

	private Vector3 m_FearMove;

	private float m_CurLevitationTime;

	private Vector3 m_LevitationMove;

	private bool m_bLevitation;

	private string m_name;

	private float m_avoidtime;

	/// <summary>
	/// Filled once in Start; until then every name lookup returns null.
	/// </summary>
	private List<AnimationState> m_lstAnimationState = new List<AnimationState>();

	private Enemy m_Enemy;

	private PlayMakerFSM m_PlayMakerFSM;

	private CharacterController m_CharacterController;

	private float m_KnockBackSpeed = 5f;

	public string attackstartname;

	public float animationspeed;

	public bool angryflag;

	/// <summary>
	/// Looked up on the parent transform the first time it is read, then cached, so the AI object
	/// must have a parent carrying an AnimationControler.
	/// </summary>
	public AnimationControler animControler
	{
		get
		{
			if (_animation == null)
			{
				_animation = base.transform.parent.GetComponent<AnimationControler>();
			}
			return _animation;
		}
	}

	/// <summary>
	/// Compares lowercase forms, so "Attack01" finds a state named "attack01", and returns the
	/// state's own spelling so it can be passed to animControler; null input or no match returns
	/// null.
	/// </summary>
	public string GetAnimationName(string name)
	{
		if (name == null)
		{
			return null;
		}
		int i = 0;
		for (int count = m_lstAnimationState.Count; i < count; i++)
		{
			if (m_lstAnimationState[i].name.ToLower() == name.ToLower())
			{
				return m_lstAnimationState[i].name;
			}
		}
		return null;
	}

	private void OnDie()
	{
		if (gamemanager.Instance.localplayer == null)
		{
			return;
		}
	}

	private void Come_Begin()
	{
	}

	private void Come_Update()
	{
	}

	private void Idle_Begin()
	{
	}

	private void MoveTo_Begin()
	{
	}

	private void AttackWait_Begin()
	{
	}

	private void AttackWait_Update()
	{
	}

	/// <summary>
	/// Sends DIE when health is gone, or IDLE when checktarget returns 0; otherwise the checktarget
	/// result is discarded and the clip comes from m_attacktype, so 2 builds "attack02".
	/// </summary>
	public virtual void Attack_Begin()
	{
		if (m_Enemy.m_hp <= 0f)
		{
			m_PlayMakerFSM.SendEvent("DIE");
			return;
		}
		int num = m_Enemy.checktarget();
		if (num == 0)
		{
			m_PlayMakerFSM.SendEvent("IDLE");
			return;
		}
		num = m_Enemy.m_attacktype;
		string animationName = GetAnimationName(new StringBuilder().AppendFormat("attack0{0}", num).ToString());
		animControler.Play(animationName);
		// Stored so the Enemy subclasses' UpdateAttack can watch the same clip and send
		// ATTACK_COMPLETED when it stops.
		attackanimationname = animationName;
	}

	public virtual void Attack_Update()
	{
	}

	private void AttackDelay_Begin()
	{
		if (m_Enemy.m_hp <= 0f)
		{
			m_PlayMakerFSM.SendEvent("DIE");
		}
		else
		{
			string animationName = GetAnimationName("idle01");
			// A missing idle01 clip leaves the current animation running.
			if (animationName == null)
			{
				return;
			}
			animControler.Play(animationName, 0.6f);
		}
	}

	/// <summary>
	/// Fires on the first update, so the delay state lasts only one frame here.
	/// </summary>
	private void AttackDelay_Update()
	{
		m_PlayMakerFSM.SendEvent("ATTACKDELAY_END");
	}

	private void Dameage_Begin()
	{
	}

	private void Dameage_Update()
	{
	}

	private void Die_Begin()
	{
		string animationName = GetAnimationName("die01");
		if (animationName != null)
		{
			animControler.Play(animationName);
		}
	}

	private void Die_Update()
	{
	}

	private void AttakedPull_Begin()
	{
	}

	private void AttakedPull_Update()
	{
	}

	private void Stun_Begin()
	{
	}

	private void Stun_Update()
	{
	}

	private void KnockBack_Begin()
	{
	}

	private void KnockBack_Update()
	{
	}

	private void Freezing_Begin()
	{
	}

	private void Freezing_Update()
	{
	}

	private void Fear_Begin()
	{
	}

	private void Fear_Update()
	{
	}

	private void Levitation_Begin()
	{
	}

	private void Levitation_Update()
	{
	}

	private void Down_Begin()
	{
	}

	private void Down_Update()
	{
	}

	public void Avoid_Begin()
	{
	}

	public void Avoid_Update()
	{
	}

	/// <summary>
	/// Picks a periodic skill (runtype 0) that is off cooldown, passes its chance roll, has uses
	/// left and, for targeted skills, has an opposing actor in range. It also refills
	/// m_Enemy.m_LstSkillTarget with opponents in range. Returns null when skill data is absent or
	/// nothing qualifies.
	/// </summary>
	public string checkattackvisible()
	{
		m_Enemy.m_LstSkillTarget.Clear();
		if (m_Enemy.m_skills == null)
		{
			return null;
		}
		if (m_Enemy.m_skills.skilldatas == null)
		{
			return null;
		}
		List<int> candidates = new List<int>();
		List<int> sureCandidates = new List<int>();
		for (int i = 0; i < m_Enemy.m_skills.skilldatas.Count; i++)
		{
			if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runtype != 0)
			{
				continue;
			}
			float runChance = m_Enemy.m_skills.skilldatas[i].mobskilldata.runchance;
			// A positive test override replaces every skill's chance.
			if (TestManager.Instance.MobSkillChance > 0)
			{
				runChance = TestManager.Instance.MobSkillChance;
			}
			// Integer Random.Range excludes its upper bound, so the roll is 0..100; with runChance
			// 30 the skill passes on 31 of 101 rolls, and at 100 it always passes.
			if (m_Enemy.m_skills.skilldatas[i].currenttime <= m_Enemy.m_skills.skilldatas[i].mobskilldata.runvalue || UnityEngine.Random.Range(0, 101) > runChance)
			{
				// A ready skill that failed its roll restarts its wait from zero instead of
				// retrying on the next call.
				if (m_Enemy.m_skills.skilldatas[i].currenttime > m_Enemy.m_skills.skilldatas[i].mobskilldata.runvalue)
				{
					m_Enemy.m_skills.skilldatas[i].currenttime = 0f;
				}
			}
			else if (m_Enemy.m_skills.skilldatas[i].mobskilldata.targettype == 0)
			{
				// A runmaxcount of zero means unlimited uses; otherwise RunCount must still be
				// below it.
				if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount != 0f)
				{
					if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount > m_Enemy.m_skills.skilldatas[i].RunCount)
					{
						candidates.Add(i);
						if (runChance == 100f)
						{
							sureCandidates.Add(i);
						}
					}
				}
				else
				{
					candidates.Add(i);
					if (runChance == 100f)
					{
						sureCandidates.Add(i);
					}
				}
			}
			else
			{
				// Targeted skills first collect opponents within SearchRange by full 3D distance,
				// skipping self, teammates and inactive objects.
				List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(true);
				foreach (Actor item in allActor)
				{
					if (!(item.gameObject == m_Enemy.gameObject))
					{
						if (item.m_eTeam == m_Enemy.m_eTeam)
						{
							continue;
						}
						if (!item.gameObject.activeInHierarchy)
						{
							continue;
						}
						if (Vector3.Distance(item.transform.position, m_Enemy.transform.position) <= m_Enemy.m_skills.skilldatas[i].mobskilldata.SearchRange)
						{
							m_Enemy.m_LstSkillTarget.Add(item);
						}
					}
				}
				// This second pass decides candidacy by ground (x,z) distance and does not skip
				// inactive actors; the index is added once per opponent in range, so it can appear
				// several times. These never join sureCandidates.
				foreach (Actor otherActor in allActor)
				{
					if (otherActor.gameObject == m_Enemy.gameObject)
					{
						continue;
					}
					if (otherActor.m_eTeam == m_Enemy.m_eTeam)
					{
						continue;
					}
					float x = otherActor.gameObject.transform.position.x - m_Enemy.gameObject.transform.position.x;
					float z = otherActor.gameObject.transform.position.z - m_Enemy.gameObject.transform.position.z;
					float groundDistance = Mathf.Sqrt(x * x + z * z);
					if (!(groundDistance <= m_Enemy.m_skills.skilldatas[i].mobskilldata.SearchRange))
					{
						continue;
					}
					if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount != 0f)
					{
						if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount > m_Enemy.m_skills.skilldatas[i].RunCount)
						{
							candidates.Add(i);
						}
					}
					else
					{
						candidates.Add(i);
					}
				}
			}
		}
		if (candidates.Count == 0)
		{
			return null;
		}
		int index = 0;
		// Any 100-percent candidate wins, chosen at random; otherwise the last one added, which is
		// the highest qualifying index.
		index = ((sureCandidates.Count != 0) ? sureCandidates[UnityEngine.Random.Range(0, sureCandidates.Count)] : candidates[candidates.Count - 1]);
		// Only limited skills count uses, which is what eventually stops them qualifying.
		if (m_Enemy.m_skills.skilldatas[index].mobskilldata.runmaxcount != 0f)
		{
			m_Enemy.m_skills.skilldatas[index].RunCount++;
		}
		return m_Enemy.m_skills.skilldatas[index].mobskilldata.animationname;
	}

	/// <summary>
	/// Sets angryflag once any health-triggered skill (runtype 1) has its threshold reached, where
	/// runvalue is a fraction of full health: fullhp 1000 and runvalue 0.3 trip at hp 300 or below.
	/// Nothing here clears it again.
	/// </summary>
	public void checkanimationspeed()
	{
		if (m_Enemy.m_skills == null)
		{
			return;
		}
		for (int i = 0; i < m_Enemy.m_skills.skilldatas.Count; i++)
		{
			if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runtype == 1 && m_Enemy.m_fullhp * m_Enemy.m_skills.skilldatas[i].mobskilldata.runvalue >= m_Enemy.m_hp)
			{
				angryflag = true;
			}
		}
	}

	/// <summary>
	/// Returns the first health-triggered skill that passes a 0..100 chance roll while health is at
	/// or below fullhp times runvalue. A failed roll resets that skill's currenttime. A limited
	/// skill whose uses are spent ends the search with null rather than trying later skills.
	/// </summary>
	public string CheckConditionSkillReachHp()
	{
		if (m_Enemy.m_skills == null)
		{
			return null;
		}
		for (int i = 0; i < m_Enemy.m_skills.skilldatas.Count; i++)
		{
			if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runtype != 1)
			{
				continue;
			}
			if (UnityEngine.Random.Range(0, 101) <= m_Enemy.m_skills.skilldatas[i].mobskilldata.runchance)
			{
				if (m_Enemy.m_fullhp * m_Enemy.m_skills.skilldatas[i].mobskilldata.runvalue >= m_Enemy.m_hp)
				{
					if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount != 0f)
					{
						if (m_Enemy.m_skills.skilldatas[i].mobskilldata.runmaxcount > m_Enemy.m_skills.skilldatas[i].RunCount)
						{
							m_Enemy.m_skills.skilldatas[i].RunCount++;
							return m_Enemy.m_skills.skilldatas[i].mobskilldata.animationname;
						}
						return null;
					}
					return m_Enemy.m_skills.skilldatas[i].mobskilldata.animationname;
				}
			}
			else
			{
				m_Enemy.m_skills.skilldatas[i].currenttime = 0f;
			}
		}
		return null;
	}

	/// <summary>
	/// The parent must carry Enemy, CharacterController and AnimationControler; enumerating the
	/// controller's animation yields its AnimationState entries.
	/// </summary>
	private void Start()
	{
		m_Enemy = base.transform.parent.GetComponent<Enemy>();
		m_PlayMakerFSM = GetComponent<PlayMakerFSM>();
		m_CharacterController = base.transform.parent.GetComponent<CharacterController>();
		foreach (AnimationState item in animControler.animation)
		{
			m_lstAnimationState.Add(item);
		}
		animationspeed = 1f;
		angryflag = false;
	}

	private void Update()
	{
		// Skips all work until the Enemy has started, while its actions are stopped, or in the FSM
		// state named Wait.
		if (!m_Enemy.m_IsStart)
		{
			return;
		}
		if (m_Enemy.ActionStop)
		{
			return;
		}
		if (m_PlayMakerFSM.ActiveStateName == "Wait")
		{
			return;
		}
		// The FSM lives on this GameObject, so sandbag mode deactivates this AI object itself,
		// which also halts this Update.
		if (TestManager.Instance.m_SandBag)
		{
			m_PlayMakerFSM.gameObject.SetActive(false);
			m_Enemy.ClearActorState(E_ACTOR_STATE.NoTarget);
		}
		// Grows only while the checks above pass; nothing in this class resets it.
		m_CurAttackWaitTime += Time.deltaTime;
	}
}
