/*
 * Runs a pet whose skills fire from animation events. onSkill index 1 strikes the actor that
 * ZoneMng returns within the skill's AtkArea, and index 2 summons a William_Turret. Each skill
 * reads its id and level from gamemanager for this pet, then looks up its data in DataLoader's
 * table. The turret is configured once, from the skill's buff slot 141, and then left to act on
 * its own. Update adds the Q and W test keys and holds Frenge until the skill animations end.
 */
using System.Collections;
using UnityEngine;

public class William : Pet
{
    public Transform m_ShotPos;

    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;
    }
    void Loop()
	{
    }
	
	// Update is called once per frame
	void Update()
    {
        //Test 용 입력키(Q): Attak01							
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill02"); // ("애니멜이션 이름")
        }

        //Test 용 입력키(W): Skill01
        if (Input.GetKeyDown(KeyCode.W))
        {
            m_action = Action.Frenge; //이것은 고정 모션 유지
            animControler.Play("skill03"); // ("애니멜이션 이름")
        }


        CheckSkill();

        //입력제어
        if (m_action == Action.Frenge)
        {
            //모션이 끝나는 시점인지체크
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02") || animControler.IsPlaying("skill03"))
            {
                return;
            }
            else
            {
                SetAction(Action.Idle);
            }
        }

        base.Update();

    }

	//내가 가장 가까이 있는 적을 바라본다! 느리게 회전
	void onlookTarget()
	{
	    GameObject Target = gamemanager.Instance.GetPetTarget(this.gameObject);
		if(Target != null)
		{
			lookenemy(Target);
		}
		else
		{
			Debug.LogWarning("** PetAIComponent is null");
		}
	}

	void onSkill(int index)
    {
        if (m_Data != null)
        {
            // Index 0 and any value above 2 are ignored, and nothing happens at all while m_Data
            // is null.
            if (index == 1)
            {
                Skill02(index);
            }
            else if (index == 2)
            {
                Skill03(index);
            }
        }
    }

    void Skill02(int skillindex)
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;					//스킬 아이디 값
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;	//스킬 레벨
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);
        float fDamage = GeAttackDamage(cPatnerActiveSkillData);


        Actor _Actor = BiSingleton<ZoneMng>.Instance.GetMinDistanceActor(this, cPatnerActiveSkillData.AtkArea);


        // With no actor in range, there is no damage and no turn.
        if (_Actor == null)
            return;

        bool bCritical = false;
        float fDamage2 = _Actor.GetDamageCalc(fDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage2, this.gameObject.transform.forward);

        _Actor.OnSkillDameage(cSkillDamageInfo, true, true);

        // The pet turns toward the target only after the damage has been dealt.
        lookenemy(_Actor.gameObject);
    }


    void Skill03(int skillindex)
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;					
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;	
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);

        // StartCoroutine runs the coroutine up to its first yield at once, so the turret already
        // exists when this call returns.
        StartCoroutine(_CreateTurret(skillindex));
    }

    public IEnumerator _CreateTurret(int skillindex)
    {
        int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;					
        int nSKillLV = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSKillLV);

        float fStateRate = 1f;
        float fDuringTime = 0f;
        float fAttackTic = 0f;
        // Scans the first three buff slots for id 141, and a later matching slot overwrites an
        // earlier one. With no match the defaults stay, which gives a 0 s attack delay and a
        // duration of 0.
        for (int i = 0; i < 3; i++)
        {
            if (cPatnerActiveSkillData.Buff[i] == 141)		// 지상 공격 지속기
            {
                fStateRate = cPatnerActiveSkillData.BuffValue[i] * 0.01f;
                fDuringTime = cPatnerActiveSkillData.BuffTime[i];
                fAttackTic = cPatnerActiveSkillData.BuffTic[i];		// 패턴 사이의 지연시간
            }
        }

        float fDamage = 0;
        GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Wiliam_skill04_summon_01", true);
        // The turret is placed at a random safe point near the pet, taken from ZoneMng. It gets a
        // start delay of 1 and uses fAttackTic as its attack delay; for example, a BuffTic of 2
        // gives 2.
        Obj.transform.position = BiSingleton<ZoneMng>.Instance.GetSafeZoneRandom(this.transform.position);
        Obj.AddComponent<William_Turret>();
        // The damage info has to be created here, because Set below is called on this field; it is
        // built with the fDamage of 0 from above.
        Obj.GetComponent<William_Turret>().m_SkillDamageInfo = new SkillDamageInfo();
        Obj.GetComponent<William_Turret>().m_AttackRange = cPatnerActiveSkillData.AtkArea;
        Obj.GetComponent<William_Turret>().m_eTeam = m_eTeam;
        Obj.GetComponent<William_Turret>().m_MaxAttackDelay = fAttackTic;
        Obj.GetComponent<William_Turret>().m_StartDelay = 1f;
        Obj.GetComponent<William_Turret>().m_goShoter = gameObject;

        Obj.GetComponent<William_Turret>().m_SkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, this.gameObject.transform.forward);
        // Passes fDuringTime from the buff slot to Disappear.
        Obj.GetComponent<William_Turret>().Disappear(fDuringTime);
        yield return null;
    }
}
