/*
 * An enemy whose attack phase only watches its animation: UpdateAttack reports DIE at zero hit
 * points and ATTACK_COMPLETED when the animation stops.
 */
using UnityEngine;


public class Maggot : Enemy
{
	public float m_AttackMoveDist;
	public bool attackmovingflag = false;
	public override void BeginAttack()
	{

	}

	public override void UpdateAttack()
	{
		if(m_hp <= 0)
		{
			m_ai.SendEvent("DIE");
			return;
		}

		string anim = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if(anim == null)
			return;
		
		if(animControler.IsPlaying(anim) == false)
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
			return;
		}
		else
		{
			
		}
	}

	void Onmovingflag(string param)
	{
		string[] attrs = param.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		
		// Only the first comma-separated field is read. A value of 1 turns the flag on, sets the
		// move distance to 5 and faces the enemy.
		if(int.Parse(attrs[0]) == 1)
		{
			attackmovingflag = true;
			bossskill skill = m_skills.getskillfromanimation("skill02");
			m_AttackMoveDist = 5;
			lookenemy();
		}
		else
		{
			attackmovingflag = false;
		}
	}
}
