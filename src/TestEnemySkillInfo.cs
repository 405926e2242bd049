/*
 * Holds one monster skill row in Inspector-visible fields. SetData copies each MobSkillData field
 * and casts the integer codes for run type, damage type, effect types and effect targets to their
 * enums. The buff part is three parallel slots, where index i of effecttype, effectvalue,
 * effectlifetime, effecttic and effecttarget describes one effect.
 */
using UnityEngine;
//몬스터 스킬 테이블의 스킬을 테스트하기 위하여 DataLoader와는 분리하여 
//필요한 부분만 여기서 사용하도록 한다.

public class TestEnemySkillInfo : MonoBehaviour {

	//스킬테이블의 같은 변수명 
	public int			id;
	public string		skillname;	
	public string		animationname;	
	public string		iconfile;	
	/// <summary>
	/// An enum nested in bossskill, filled by casting the table's integer.
	/// </summary>
	public bossskill.E_RUN_TYPE			runtype;
	public float		runvalue;	
	public float		runchance;	
	public float		runmaxcount;	
	public float		movespeedToAction;	
	public int			targettype;	
	public float		SearchRange;
	public float		damagerate;	
	public E_DAMAGE_TYPE		damagetype;	
	public float		knockbackdist;	
	public float		down;	
	public int			addeffecttype;	
	public float		addeffectvalue;	
	public float		addeffectPower;	
	public float		attackrage;	
	public float		bulletspeed;	
	public float		lifetime;	
	public float		attacktick;	
	//버프 Skill
	public E_SKILL_EFFECT_TYPE[]	effecttype = new E_SKILL_EFFECT_TYPE[3];	
	/// <summary>
	/// Three slots each, matching the fixed loop count in SetData.
	/// </summary>
	public float[]		effectvalue = new float[3];	
	public float[]		effectlifetime = new float[3];	
	public float[]		effecttic = new float[3];	
	public E_SKILL_TARGET_TYPE[]	effecttarget = new E_SKILL_TARGET_TYPE[3];	


	/// <summary>
	/// The source effect arrays must have at least three elements, or the loop throws
	/// IndexOutOfRangeException. The enum casts do not check their range, so a code with no named
	/// member is stored as is.
	/// </summary>
	public void SetData(MobSkillData data )
	{
		id = data.id ;	
		skillname = data.skillname;	
		animationname = data.animationname;	
		iconfile = data.iconfile;	
		runtype = (bossskill.E_RUN_TYPE)data.runtype;	
		runvalue = data.runvalue;	
		runchance = data.runchance;	
		runmaxcount = data.runmaxcount;	
		movespeedToAction = data.movespeedToAction;
		targettype = data.targettype;	
		SearchRange = data.SearchRange;
		damagerate = data.damagerate;	
		damagetype = (E_DAMAGE_TYPE)data.damagetype;
		knockbackdist = data.knockbackdist;	
		down = data.down;	
		addeffecttype = data.addeffecttype;	
		addeffectvalue = data.addeffectvalue;	
		addeffectPower = data.addeffectPower;	
		attackrage = data.attackrage;	
		bulletspeed = data.bulletspeed;	
		lifetime = data.lifetime;	
		attacktick = data.attacktick;	
		//버프 Skill	
		for(int i=0; i<3;++i)
		{
			// Slot i of every parallel array is filled in the same pass, which keeps the five
			// arrays aligned.
			effecttype[i] = (E_SKILL_EFFECT_TYPE)data.effecttype[i];		
			effectvalue[i] = data.effectvalue[i];		
			effectlifetime[i] = data.effectlifetime[i];		
			effecttic[i] = data.effecttic[i];		
			effecttarget[i] = (E_SKILL_TARGET_TYPE)data.effecttarget[i];		
			
		}
	}

}
