using UnityEngine;

/// <summary>
/// The cooldown of one skill button (gamemanager.mCoolTime, by the skill's engname, plus "Dodge"
/// and "Friend"). currentCoolTime counts down to zero from maxCoolTime; isSkill marks the real
/// skills that AllSkillDelayClear and SkillNotUseCheck touch.
/// </summary>
public class CoolTime
{
	public float currentCoolTime;
	public float maxCoolTime;
	public GameObject button;
	public bool isEffectShow;
	public bool isNotUpdate;
	public bool isSkill;

	public CoolTime(float max, bool isSkill)
	{
		this.maxCoolTime = max;
		this.currentCoolTime = 0f;
		this.isSkill = isSkill;
	}
}
