using UnityEngine;

/// <summary>
/// Holds the runtime state of one boss skill and its data.
/// </summary>
public class bossskill
{
    public enum E_RUN_TYPE : int
    {
        COOLTIME,              // 쿨타임을 주는 방식
        REMAIN_HP              // 통하는 Hp 의 비율을 가지고 있어서 타이밍이 되면 사용
    }

	//열거형 정의: BossAttackType
	//타겟 지정/ 비 지정
	public enum BossAttackType
	{
		NONTARGETED,
		TARGETED
	}
    public float currenttime;
    public float RunCount;
    public MobSkillData mobskilldata;


    /// <summary>
    /// Maps the text form to targettype, with 1 for TARGETED and 0 for NONTARGETED. Any other text
    /// leaves targettype unchanged.
    /// </summary>
    public void stringtosettargettype(string t)
    {
        if (t == "TARGETED")
        {
            mobskilldata.targettype = 1;
        }
        else if (t == "NONTARGETED")
        {
            mobskilldata.targettype = 0;
        }
    }
    

};
