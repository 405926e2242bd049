using UnityEngine;

/// <summary>
/// One buff or debuff on an actor (Actor.m_LstBuff). fLifeTime counts down each frame
/// (Actor.UpdateBuffStatus); the per-tick buffs add to fGapTimeCheck and act each fGapTime seconds.
/// fSkillVal is the buff's value, fSkillValBase the value it started with (per-tick buffs grow
/// fSkillVal by it) and fSkillValExt a value taken from the caster (its weapon damage for a damage
/// over time). Passive buffs never run out.
/// </summary>
public class BUFF_STATUS
{
	public E_BUFF_TYPE		eType;
	public E_DAMAGE_TYPE	eDamageType;
	public GameObject		goAttacker;
	public GameObject		goEffect;
	public int				nSkillID;
	public float			fSkillVal;
	public float			fSkillValBase;
	public float			fSkillValExt;
	public float			fLifeTime;
	public float			fBaseLifeTime;
	public float			fGapTime = 1.0f;
	public float			fGapTimeCheck;
	public bool				isPassive;

	public BUFF_STATUS Clone()
	{
		return (BUFF_STATUS)this.MemberwiseClone();
	}

	/// <summary>
	/// Whether the buff still has time left.
	/// </summary>
	public bool IsLife()
	{
		return fLifeTime > 0f;
	}

	/// <summary>
	/// Ends the buff: removes its effect object from the actor and stops its time.
	/// </summary>
	public void Clear()
	{
		if (goEffect != null)
		{
			Object.Destroy(goEffect);
			goEffect = null;
		}
		fLifeTime = 0f;
		fGapTimeCheck = 0f;
	}
}
