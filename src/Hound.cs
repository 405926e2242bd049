/*
 * Summoning enemy. Init creates the summon set from m_Data's count and id, and OnSkill_01
 * initialises one free summon and starts it after a delay. Its skill02 attack lunges forward while
 * attackmovingflag is set, and Onmovingflag switches that flag. OnSkill_02 hits only the current
 * target, and only when it is close enough.
 */
using UnityEngine;

public class Hound : Enemy
{
    /// <summary>
    /// Forward lunge speed in units per second, taken from skill02's SearchRange when movement is
    /// switched on.
    /// </summary>
    public float m_AttackMoveDist = 0f;
    public bool attackmovingflag = false;

	public override void Init ()
	{
		base.Init ();
		if (m_Data != null)
		{
			//소환몬스터 생성 
			int cnt = m_Data.SummonMobCnt;
			int id = m_Data.SummonMobID;
			CreateSummonMonster(gameObject, cnt, id);
		}
		else
		{
		}
	}
	
	public override void Update ()
	{
		base.Update();
		// Releasing the L key fires the summon skill directly, outside any attack animation.
		if (Input.GetKeyUp(KeyCode.L))
		{
			OnSkill_01();
		}
	}
	
	public override void BeginAttack ()
	{
		
	}
	
	public override void UpdateAttack ()
	{
		// A Hound with no HP hands control to the AI's DIE event before any attack logic runs.
		if (m_hp <= 0)
		{
			m_ai.SendEvent("DIE");
			return;
		}

		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName == null)
		{
			return;
		}
		if (animControler.IsPlaying(animationName) == false)
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		// update
		else
		{
			if (animationName == "skill02")
			{
				lookenemy();

                if (attackmovingflag)
                {
                    // The speed along local z is rotated into world space, scaled by frame time
                    // and flattened to y = 0. For speed 6 at 0.02 s per frame, each step moves
                    // 0.12 units.
                    Vector3 forward_moveDir = new Vector3(0, 0, m_AttackMoveDist);
                    forward_moveDir = transform.localRotation * forward_moveDir;
                    forward_moveDir = forward_moveDir * Time.deltaTime;
                    forward_moveDir = new Vector3(forward_moveDir.x, 0, forward_moveDir.z);
                    BiUtil.MoveTo(gameObject, forward_moveDir);
                }
			}
		}
	}
	
	
	void OnSkill_01()
	{
		// A null result means no summon is available, and then the skill does nothing.
		GameObject obj = GetCanUseSummonObject();
		if (obj == null)
		{
			return;
		}
		Enemy monst = obj.GetComponent<Enemy>();			//소환한 몬스터 Enemy Script
		InitSummonEnmey(monst);						//소환한 몬스터 초기화

		StartCoroutine(DelaySummonMobStart(monst));
	}

    void OnSkill_02()
    {
        bossskill skill = m_skills.getskillfromanimation("skill02");

        if (m_target == null)
        {
            return;
        }

        // The hit range is a third of the scaled attack region: region 6 and scale 1 give 2 units.
        if (Vector3.Distance(transform.position, m_target.gameObject.transform.position) <= m_attackregion[0] * m_ScaleAttackRange / 3.0f)
        {
            float dmg = m_fWeaponDamage * (skill.mobskilldata.damagerate + m_fAddBuffWeaponDamageRate) * 0.01f;
            SkillDamageInfo info = new SkillDamageInfo();
            info.Set(skill, gameObject, m_eTeam, dmg, gameObject.transform.forward);

            bool critical = false;
            info.Damage = m_target.GetComponent<Actor>().GetDamageCalc(dmg, ref critical, info.DamageType, gameObject, info.eEffectType, info.nEffectLifeTime, info.nEffectValue);
            m_target.GetComponent<Actor>().OnSkillDameage(info, true, true);
        }
    }

    void Onmovingflag(string param) 
    {
        string[] str;
        // param is a comma-separated list whose first field must parse as an integer. A value of 1
        // starts the lunge and any other value stops it.
        str = param.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        if (int.Parse(str[0]) == 1)
        {
            attackmovingflag = true;

            bossskill skill = m_skills.getskillfromanimation("skill02");
            // Without skill02 data the previous m_AttackMoveDist is kept.
            if (skill != null && skill.mobskilldata != null)
            {
                m_AttackMoveDist = skill.mobskilldata.SearchRange;
            }
            else
            {
                
            }
        }
        else
        {
            attackmovingflag = false;
        }
    }
}
