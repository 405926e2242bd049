/// <summary>
/// Wolf, an Enemy whose attack state reports DIE at zero hp or ATTACK_COMPLETED when the attack
/// animation ends, and whose skill01 applies a buff to itself.
/// </summary>
public class Wolf : Enemy
{
	public override void BeginAttack()
	{
	}

	public override void UpdateAttack()
	{
		if (m_hp <= 0f)
		{
			m_ai.SendEvent("DIE");
			return;
		}
		string animationName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if (animationName != null && !animControler.IsPlaying(animationName))
		{
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
	}

	private void OnSkill_01()
	{
		bossskill skillani = m_skills.getskillfromanimation("skill01");
		CheckMyBuff(skillani);
	}

	private void OnSkill_02()
	{
		bossskill skillAni = m_skills.getskillfromanimation("skill02");
	}
}
