using System;

/// <summary>
/// One active skill as the skill table describes it (a row of DataLoader.m_CharacterSkill), adjusted
/// to the owned level by CharacterSkill.CalcSkillInfo. TestUserSlotSkillInfo is its inspector copy,
/// field by field.
/// </summary>
public class skillinfo
{
	/// <summary>
	/// Number of effect slots of a skill: eEffectType, nEffectValue, nEffectLifeTime, nEffectTic and
	/// TargetType are parallel arrays of this length.
	/// </summary>
	public const int MAX_SKILL_EFFECT = 3;

	public int id;
	public string name;
	public string engname;
	public string iconname;
	/// <summary>
	/// 부모 스킬의 id
	/// </summary>
	public int ParentID;
	/// <summary>
	/// 설명
	/// </summary>
	public string intro;
	public string intro2;
	public int price;
	public string Rune;
	public int CharType;

	/// <summary>
	/// 스킬 쿨타임
	/// </summary>
	public float Cooltime;
	/// <summary>
	/// Two entries: what one use of the skill costs.
	/// </summary>
	public int[] ConsumeValue = new int[2];

	public float DamageRate;
	public E_DAMAGE_TYPE DamageType;
	public int KnockBackDist;
	public float Down;

	public E_SKILL_EFFECT_TYPE[] eEffectType = new E_SKILL_EFFECT_TYPE[MAX_SKILL_EFFECT];
	public float[] nEffectValue = new float[MAX_SKILL_EFFECT];		// 디버프나 버프에 사용되는 수치
	public float[] nEffectLifeTime = new float[MAX_SKILL_EFFECT];	// 디버프나 버프가 유지되는 시간(초)
	public float[] nEffectTic = new float[MAX_SKILL_EFFECT];		// 설정된 시간마다 1회 발동여부
	public E_SKILL_TARGET_TYPE[] TargetType = new E_SKILL_TARGET_TYPE[MAX_SKILL_EFFECT];

	public E_ADD_EFFECT AddEffect;
	public int AddEffectValue;
	public int AddEffectPower;
	public int AddEffectRange;

	public float fSpeed;
	public float fLifeTime;
	public float fDamageTick;
	/// <summary>
	/// 추가 버프 타입
	/// </summary>
	public E_SKILL_EFFECT_TYPE eAddObEffectType;
	public int AddObEffectValue;
	public float AddObEffectLifeTime;
	public E_SKILL_TARGET_TYPE AddObTargetType;
	public E_DAMAGE_TYPE AddObDamageType;
	public float AddObAttackRange;
	/// <summary>
	/// Two entries: the near and far attack range.
	/// </summary>
	public float[] attackrange = new float[2] { 0f, 0f };

	/// <summary>
	/// A copy with its own arrays, so that changing the copy (CalcSkillInfo) leaves the table row as
	/// it is.
	/// </summary>
	public skillinfo Clone()
	{
		skillinfo info = (skillinfo)this.MemberwiseClone();
		info.ConsumeValue = (int[])this.ConsumeValue.Clone();
		info.eEffectType = (E_SKILL_EFFECT_TYPE[])this.eEffectType.Clone();
		info.nEffectValue = (float[])this.nEffectValue.Clone();
		info.nEffectLifeTime = (float[])this.nEffectLifeTime.Clone();
		info.nEffectTic = (float[])this.nEffectTic.Clone();
		info.TargetType = (E_SKILL_TARGET_TYPE[])this.TargetType.Clone();
		info.attackrange = (float[])this.attackrange.Clone();
		return info;
	}
}

/// <summary>
/// The same skill row under its other name (Berserker keeps one, and the fight code reads
/// SkillData.MAX_SKILL_EFFECT).
/// </summary>
public class SkillData : skillinfo
{
}
