/*
 * Runs a boss's multi-phase attack, keyed each frame on the AI's current attack animation. Skill02
 * chains "ready", "cycle" and "return" animations: the boss switches off Enemy–Player and
 * Enemy–Enemy collisions and charges forward. Skill03 turns the boss toward the farthest active
 * opposing actor, and skill02ready and skill04 face the enemy. Animation events spawn the effects:
 * a Magron_Skill02 hit volume, a Magron_Skill03 projectile thrown at m_MaxDistEnemy, and a
 * Magron_Skill04 shot fired straight ahead. m_MaxDistEnemy links the skill03 aiming step to the
 * event that fires the projectile.
 */
using UnityEngine;
using System.Collections.Generic;


public class Magron : Enemy
{
	/// <summary>
	/// The skill03 projectile's direction runs from the effect's spawn point toward this transform.
	/// </summary>
	public Transform m_ShotDir = null;
	public GameObject m_MaxDistEnemy;

	/// <summary>
	/// Where the charge began. Together with m_Curskill02LifeTime it limits the charge to 10 units
	/// or m_Maxskill02LifeTime seconds, whichever comes first.
	/// </summary>
	Vector3 m_skill02_BasePos;

	private EnemyAi m_EnemyAi;
	private float m_Skill01_Time;
	float m_Curskill02LifeTime;
	float m_Maxskill02LifeTime = 2.0f;
	
	//////////////////////////////////////////////////////////////////////////
	//Controller.
	public override void Init()
	{
		base.Init();
		m_EnemyAi = m_ai.GetComponent<EnemyAi>();
		this.m_Skill01_Time = 0;
	}





	//////////////////////////////////////////////////////////////////////////
	//Attack Update
	public override void UpdateAttack()
	{
		string anim = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		// If no attack animation resolves, the attack ends at once.
		if (anim == null)
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
			return;
		}

		if (animControler.isPlaying == false)
		{
			//2014.12.09 임시_animationspeed 변경으로 짧아진 애니 초기화.
			if (anim == "skill01")
			{
				// When skill01 finishes, every skill01 entry's currenttime is lowered by 4.2.
				for (int i = 0; i < m_skills.skilldatas.Count; i++)
				{
					if (m_skills.skilldatas[i].mobskilldata.animationname == "skill01")
					{
						m_skills.skilldatas[i].currenttime -= 4.2f;
					}
				}
			}
			if (anim == "skill02ready")
			{
				// At the end of the ready animation the start point is recorded, the timer is
				// reset and collisions are switched off so the charge passes through actors. The
				// AI's attack animation then becomes the cycle animation, and the return skips
				// ATTACK_COMPLETED so the attack carries on.
				m_skill02_BasePos = this.transform.position;
				m_Curskill02LifeTime = 0f;
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), true);
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), true);
				anim = GetAnimationName("skill02cycle");
				animControler.Play(anim);
				m_ai.GetComponent<EnemyAi>().attackanimationname = anim;
				return;
			}
			if (anim == "skill02cycle")
			{
				// If the cycle animation ends on its own before either limit is reached,
				// collisions are restored here.
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
				Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
			}
			////////////////////////////////////////////////////////////////////////

			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else
		{
			if (anim == "skill02ready")
			{
				//look enemy
				lookenemy();
			}

			if (anim == "skill02cycle")
			{
				m_Curskill02LifeTime += Time.deltaTime;
				// At 10 units per second, movement that is not cut short reaches the 10-unit limit
				// in about 1 second. The 2-second cap takes over only if the distance grows more
				// slowly.
				if (Vector3.Distance(this.transform.position, m_skill02_BasePos) < 10.0f
					&& m_Curskill02LifeTime < m_Maxskill02LifeTime)
				{
					BiUtil.MoveTo(gameObject, transform.forward * 10.0f * Time.deltaTime);
				}
				else
				{
					// When either limit is hit, collisions are restored, the return animation is
					// played and the AI is switched to it.
					Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"), false);
					Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"), false);
					anim = GetAnimationName("skill02return");
					animControler.Play(anim);
					m_ai.GetComponent<EnemyAi>().attackanimationname = anim;
					m_Curskill02LifeTime = 0f;
					return;
				}
			}

			if (anim == "skill03")
			{
				// Dist starts at 0, so the first active opposing actor always becomes the
				// candidate. If there is none, m_MaxDistEnemy keeps what it held before.
				float Dist = 0;
				List<Actor> aliveallactors = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

				//flyingmob.
				for (var i = 0; i < aliveallactors.Count; ++i)
				{
					if (aliveallactors[i].m_eTeam == this.m_eTeam) continue;
					if (aliveallactors[i].gameObject.activeInHierarchy == false) continue;
					GameObject hitenemy = aliveallactors[i].gameObject;
					if (hitenemy == null) continue;

					float CurDist = Vector3.Distance(this.transform.position, hitenemy.transform.position);
					if (CurDist > Dist)
					{
						m_MaxDistEnemy = hitenemy;
						Dist = CurDist;
					}
				}

				Quaternion qRot = new Quaternion(0, 0, 0, 0);
				float xVal = m_MaxDistEnemy.transform.position.x - this.transform.position.x;
				float zVal = m_MaxDistEnemy.transform.position.z - this.transform.position.z;
				// Atan2(z, x) is measured from +x toward +z, while a Y rotation of 0 faces +z and
				// turns toward +x. Hence yaw = 90 - angle. A target along +x gives 90 - 0 = 90,
				// facing +x. A target along +z gives 90 - 90 = 0.
				qRot.eulerAngles = new Vector3(0, -Mathf.Atan2(zVal, xVal) * 180.0f / 3.1415926535f + 90.0f, 0);
				this.transform.rotation = qRot;
			}

			if (anim == "skill04")
			{
				//look enemy
				lookenemy();
			}

		}
	}


	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_02()
	{
		bossskill skill = m_skills.getskillfromanimation("skill02ready");
		EffectChild echild = this.GetComponent<EffectChild>();
		// Effect slot 17 is spawned at slot 17's transform and parented to it so it follows the
		// boss. goShotter tells the hit volume which actor owns it.
		GameObject Fx = BiSingleton<EffectMgr>.Instance.GetEffect(echild.effects[17], echild.effectposition[17].position, echild.effectposition[17].rotation, true);
		Fx.transform.parent = echild.effectposition[17];
		Fx.GetComponent<Magron_Skill02>().goShotter = this.gameObject;
		Fx.layer = LayerMask.NameToLayer("GoInDungeon");
	}


	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_03()
	{
		GameObject Fx;
		int nFxIndex = 13;
		Transform transPosition = this.GetComponent<EffectChild>().effectposition[nFxIndex];
		string effectname = this.GetComponent<EffectChild>().effects[nFxIndex];
		Fx = BiSingleton<EffectMgr>.Instance.GetEffect(effectname, transPosition.position, transPosition.rotation, true);
		Fx.layer = LayerMask.NameToLayer("GoInDungeon");
		

		// The projectile's direction runs from effect slot 13's spawn point toward m_ShotDir.
		Vector3 Dir = m_ShotDir.transform.position - transPosition.position;
		Dir.Normalize();

		Fx.transform.position = transPosition.position;
		Fx.GetComponent<Magron_Skill03>().m_dir = Dir;
		Fx.GetComponent<Magron_Skill03>().m_Speed = 3.0f;
		Fx.GetComponent<Magron_Skill03>().m_LifeTime = 10.0f;
		Fx.GetComponent<Magron_Skill03>().m_eTeam = this.m_eTeam;

		// Without a farthest enemy, the projectile keeps the default m_TargetPos.
		if (m_MaxDistEnemy != null)
		{
			Fx.GetComponent<Magron_Skill03>().m_TargetPos = m_MaxDistEnemy.transform.position;
		}
		else
		{
			Debug.LogWarning("** m_MaxDistEnemy is null");
		}

		Fx.GetComponent<Magron_Skill03>().m_GoShooter = this.gameObject; //shot지정, 몬스터를 이팩트에 넘겨주고 이팩트에서 컴포넌트로 체크해서 상대에게 데미지를 입혀줌..

	}

	//////////////////////////////////////////////////////////////////////////
	//AnimationEvent.
	void OnSkill_04()
	{
		GameObject Fx;
		int nFxIndex = 15;
		Transform transPosition = this.GetComponent<EffectChild>().effectposition[nFxIndex];
		string effectname = this.GetComponent<EffectChild>().effects[nFxIndex];
		Fx = BiSingleton<EffectMgr>.Instance.GetEffect(effectname, transPosition.position, transPosition.rotation, true);
		Fx.layer = LayerMask.NameToLayer("GoInDungeon");

		// The shot flies along the boss's facing at event time, which lookenemy keeps updating
		// during skill04.
		Fx.GetComponent<Magron_Skill04>().m_dir = this.transform.forward;

		Fx.GetComponent<Magron_Skill04>().m_Speed = 3.0f;
		Fx.GetComponent<Magron_Skill04>().m_LifeTime = 10.0f;
		Fx.GetComponent<Magron_Skill04>().m_eTeam = this.m_eTeam;

		Fx.GetComponent<Magron_Skill04>().m_GoShooter = this.gameObject; //shot지정, 몬스터를 이팩트에 넘겨주고 이팩트에서 컴포넌트로 체크해서 상대에게 데미지를 입혀줌..

	}

}
