/*
 * Holds one skill's stats as public fields on a MonoBehaviour, which Unity serializes and shows in
 * the Inspector, and fills them from a skillinfo record through SetData. The arrays are allocated
 * here at fixed sizes: two consume values, three slots in each effect array, and two attack
 * ranges. SetData writes into these arrays element by element rather than taking the source
 * arrays, so this component keeps its own arrays.
 */
using UnityEngine;

public class TestUserSlotSkillInfo : MonoBehaviour {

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
	/// Only index 0 and 1 are filled by SetData, so a longer array here would leave its extra slots
	/// unset.
	/// </summary>
	public int[] ConsumeValue = new int[2];

	public float DamageRate;
	public E_DAMAGE_TYPE DamageType;
	public int KnockBackDist;
	public float Down;

	/// <summary>
	/// The five arrays from here to TargetType are parallel: index i of each describes the same
	/// effect slot, and SetData fills slots 0 to 2 of all five in one loop.
	/// </summary>
	public E_SKILL_EFFECT_TYPE[] eEffectType = new E_SKILL_EFFECT_TYPE[3];
	public float[] nEffectValue = new float[3];			// 디버프나 버프에 사용되는 수치
	public float[] nEffectLifeTime = new float[3];		// 디버프나 버프가 유지되는 시간(초)
	public float[] nEffectTic = new float[3];				// 설정된 시간마다 1회 발동여부
	public E_SKILL_TARGET_TYPE[] TargetType = new E_SKILL_TARGET_TYPE[3];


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
	public float[] attackrange = new float[2] { 0f, 0f };
	
	/// <summary>
	/// Copies every field of the given record. It dereferences _skillinfo and indexes its arrays
	/// directly, so a null record or a source array shorter than two (ConsumeValue, attackrange) or
	/// three (the effect arrays) throws partway, leaving the fields copied before that point
	/// already overwritten.
	/// </summary>
	public void SetData(skillinfo _skillinfo)
	{
		this.id					= _skillinfo.id;
		this.name				= _skillinfo.name;
		this.engname			= _skillinfo.engname;
		this.iconname			= _skillinfo.iconname;
		this.ParentID			= _skillinfo.ParentID;
		this.intro				= _skillinfo.intro;
		this.intro2				= _skillinfo.intro2;
		this.price				= _skillinfo.price;
		this.Rune				= _skillinfo.Rune;
		this.CharType			= _skillinfo.CharType;

		this.Cooltime			= _skillinfo.Cooltime;
		this.ConsumeValue[0]	= _skillinfo.ConsumeValue[0];
		this.ConsumeValue[1]	= _skillinfo.ConsumeValue[1];

		this.DamageRate			= _skillinfo.DamageRate;
		this.DamageType			= _skillinfo.DamageType;
		this.KnockBackDist		= _skillinfo.KnockBackDist;
		this.Down				= _skillinfo.Down;

		this.AddEffect			= _skillinfo.AddEffect;
		this.AddEffectValue		= _skillinfo.AddEffectValue;
		this.AddEffectPower		= _skillinfo.AddEffectPower;
		this.AddEffectRange		= _skillinfo.AddEffectRange;

		this.fSpeed				= _skillinfo.fSpeed;
		this.fLifeTime			= _skillinfo.fLifeTime;
		this.fDamageTick		= _skillinfo.fDamageTick;
		for(int i = 0; i < 3; ++i)
		{
			this.eEffectType[i] = _skillinfo.eEffectType[i];
			this.nEffectValue[i] = _skillinfo.nEffectValue[i];
			this.nEffectLifeTime[i] = _skillinfo.nEffectLifeTime[i];
			this.nEffectTic[i] = _skillinfo.nEffectTic[i];
			this.TargetType[i] = _skillinfo.TargetType[i];
		}

		this.eAddObEffectType = _skillinfo.eAddObEffectType;
		this.AddObEffectValue = _skillinfo.AddObEffectValue;
		this.AddObEffectLifeTime = _skillinfo.AddObEffectLifeTime;
		this.AddObTargetType = _skillinfo.AddObTargetType;
		this.AddObDamageType = _skillinfo.AddObDamageType;
		this.AddObAttackRange = _skillinfo.AddObAttackRange;

		this.attackrange[0] = _skillinfo.attackrange[0];
		this.attackrange[1] = _skillinfo.attackrange[1];
	}	
}
