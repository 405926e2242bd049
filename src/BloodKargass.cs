/*
 * An Enemy that prepares its summoned monsters at Init, using the count and mob ID from m_Data.
 * OnSkill_01 releases one of them: it takes an available summon, initializes it and starts
 * DelaySummonMobStart. Attack completion and death go to m_ai as FSM events.
 */
using UnityEngine;

public class BloodKargass : Enemy 
{
    public override void Init()
    {
        base.Init();

        if (m_Data != null)
        {
            int SummonCnt = m_Data.SummonMobCnt;
            int SummonMobID = m_Data.SummonMobID;
            CreateSummonMonster(this.gameObject, SummonCnt, SummonMobID);
        }
        else
        {
        }
    }

	public override void BeginAttack()
    {
	}
	
	public override void UpdateAttack()
    {
		if(m_hp <= 0.0f)
        {	
			m_ai.SendEvent("DIE");
			return;						  
		}
		
		string animationname = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);
		if(animationname == null)
			return;
			
		if(!animControler.IsPlaying(animationname))
        {
			m_ai.SendEvent("ATTACK_COMPLETED");
		}
		else
		{
		}
	}
	
	void OnSkill_01()
	{
		GameObject go = GetCanUseSummonObject();
		// When no summon is available, the skill does nothing.
		if(go == null)
			return;

		Enemy eff = go.GetComponent<Enemy>();
        InitSummonEnmey(eff);
        StartCoroutine(DelaySummonMobStart(eff));
	}
}
