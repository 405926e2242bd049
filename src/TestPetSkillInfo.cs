/*
 * Holds one partner active-skill row in Inspector-visible fields. SetData copies a
 * PatnerActiveSkillData row field by field, casting the buff codes to E_SKILL_EFFECT_TYPE and
 * E_SKILL_TARGET_TYPE. The buffs are three parallel slots, where index i of Buff, BuffValue,
 * BuffTime, BuffTic and BuffTarget forms one effect.
 */
using UnityEngine;

public class TestPetSkillInfo : MonoBehaviour {


	public int  ID;
	public string SkillName;
	public string PatnerName;
	public string EngName;
	public string IconName;
	public string Txt;
	public int PatnerType;
	public int SkillType;
	public E_PET_SKILL_TARGET eTargetType;
	public float AtkAngle;
	public float CoolTime;
	public float Damage;
	public int DamageType;
	public float KnockDist;
	public float DownPw;
	public int SubBuff;
	public float SubBuffValue;
	public float SubBuffPw;
	public int AtkAreaOffset;
	public float AtkArea;
	public float ObSpeed;
	public float ObTime;
	public float AtkTic;

	//버프 Skill
	public float skillrange;
	/// <summary>
	/// Three slots each, matching the loop count in SetData.
	/// </summary>
	public E_SKILL_EFFECT_TYPE[]	Buff = new E_SKILL_EFFECT_TYPE[3];
	public float[]		BuffValue = new float[3];
	public float[]		BuffTime = new float[3];
	public float[]		BuffTic = new float[3];
	public E_SKILL_TARGET_TYPE[]	BuffTarget = new E_SKILL_TARGET_TYPE[3];
	public string		SkillRunText;

	public void SetData( PatnerActiveSkillData data )
	{
		ID = data.ID;
		SkillName = data.SkillName;
		PatnerName = data.PatnerName;
		EngName = data.EngName;
		IconName = data.IconName;
		Txt = data.Txt;
		PatnerType = data.PatnerType;
		SkillType = data.SkillType;
		eTargetType = data.eTargetType;
		AtkAngle = data.AtkAngle;
		
		// CoolTime takes the row's RunCondition value, because the row has no field named
		// CoolTime.
		CoolTime = 	data.RunCondition;
		
		Damage = data.Damage;
		DamageType = data.DamageType;
		KnockDist = data.KnockDist;
		
		DownPw = data.DownPw;
		SubBuff = data.SubBuff;
		SubBuffValue = data.SubBuffValue;
		SubBuffPw = data.SubBuffPw;
		AtkAreaOffset = data.AtkAreaOffset;
		AtkArea = data.AtkArea;
		ObSpeed = data.ObSpeed;
		ObTime = data.ObTime;
		AtkTic = data.AtkTic;

		// The source buff arrays need at least three elements, or this loop throws. The enum casts
		// do not check their range.
		for(int i=0; i<3;++i)
		{
			Buff[i] = (E_SKILL_EFFECT_TYPE)data.Buff[i];
			BuffValue[i] = data.BuffValue[i];
			BuffTime[i] = data.BuffTime[i];
			BuffTic[i] = data.BuffTic[i];
			BuffTarget[i] = (E_SKILL_TARGET_TYPE)data.BuffTarget[i];
		}
		
		skillrange = data.skillrange;
		SkillRunText = data.SkillRunText;
	}
}
