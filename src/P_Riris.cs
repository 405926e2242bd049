/*
 * Riris's passive aura and its slot-1 attack. Update runs CheckPassive every frame. While Riris
 * holds a PassiveAllResiAllEnemy buff, CheckPassive builds up frame time in m_pasvTime. Each time
 * that exceeds the buff's fGapTime, every active enemy within horizontal AtkArea gets a two-second
 * AllResi buff, and an existing one from the same skill is refreshed instead of added again.
 * OnSkill02 damages enemies within horizontal skillrange at once. OnPassive attaches a ready
 * effect for each Passive skill before running the base passive handling.
 */
using UnityEngine;

public class P_Riris : EnemyPet
{
    /// <summary>
    /// Seconds stored since the last aura tick. Each tick subtracts fGapTime rather than resetting
    /// it, so leftover time carries over.
    /// </summary>
    private float m_pasvTime = 0.0f;

    public override void Update()
    {
        base.Update();
        CheckPassive();
    }

    void CheckPassive()
    {
        Pet pet = gameObject.GetComponent<Pet>();
        BUFF_STATUS buff = GetBuff(E_BUFF_TYPE.PassiveAllResiAllEnemy);	//< 상황에 의해, 일시적으로 상대의 모든 속성에 대한 저항력이 감소
        // While the buff is absent, the timer neither grows nor resets.
        if (buff != null)
        {

            int skillid = buff.nSkillID;
            // The aura's level comes from getSkillLV for the id stored in the buff, not from a
            // skill slot.
            int skilllv = getSkillLV(skillid);
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllv);
            // Without matching skill data, the method returns before the timer is advanced.
            if (cPatnerActiveSkillData == null) return;

            // Strictly greater. With fGapTime 1, a tick fires on the first frame that finds more
            // than 1 second stored, and subtracting 1 keeps the remainder, so ticks average one
            // per second even when frame times vary.
            if (m_pasvTime > buff.fGapTime)	//빈도
            {
                float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

                //타겟 능력치 변경
                System.Collections.Generic.List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                foreach (var act in LstActor)
                {
                    if (!act.gameObject.activeInHierarchy)
                        continue;

                    if (GetComponent<Actor>().m_eTeam != act.m_eTeam)
                    {
                        //타켓 명확히 정해주고 TargetingToSkill에서 다 안함
                        Vector3 diff = act.gameObject.transform.position - this.gameObject.transform.position;
                        float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));

                        if (curdis <= cPatnerActiveSkillData.AtkArea)
                        {
                            // Every slot with a non-zero Buff refreshes or creates the same
                            // AllResi buff, so the slot's own buff type is not used here, only its
                            // BuffValue and BuffTic.
                            for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
                            {
                                if (cPatnerActiveSkillData.Buff[i] == 0) continue;

                                // Looks for an AllResi buff from this same skill id. If one is
                                // found, only its life time is reset to 2 seconds, so repeated
                                // ticks keep a single buff alive.
                                BUFF_STATUS duplBuff = act.GetBuffID(E_BUFF_TYPE.AllResi, skillid);
                                if (duplBuff != null)
                                {
                                    duplBuff.fLifeTime = 2f;
                                }
                                else
                                {
                                    BUFF_STATUS ErrBuff = new BUFF_STATUS();
                                    ErrBuff.goAttacker = this.gameObject;
                                    ErrBuff.fLifeTime = 2f;
                                    ErrBuff.fSkillVal = cPatnerActiveSkillData.BuffValue[i];
                                    ErrBuff.fGapTime = cPatnerActiveSkillData.BuffTic[i];
                                    ErrBuff.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
                                    ErrBuff.nSkillID = skillid;
                                    ErrBuff.eType = E_BUFF_TYPE.AllResi;
                                    // fSkillValExt carries the aura's scaled damage value
                                    // alongside the slot's BuffValue.
                                    ErrBuff.fSkillValExt = fAttackDamage;
                                    act.SetBuffStatus(ErrBuff, null);
                                }
                            }
                        }
                    }
                }

                m_pasvTime -= buff.fGapTime;

            }

            // Time is added after the tick check, and only while the buff exists.
            m_pasvTime += Time.deltaTime;
        }
    }

    void OnSkill02()
    {
        if (m_Data != null)
        {
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 1).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 1).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            if (cPatnerActiveSkillData == null) return;
            // This uses the same scaling as the aura: weapon damage raised by the buff rate
            // percentage, then by the skill's Damage percentage.
            float fAttackDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * cPatnerActiveSkillData.Damage * 0.01f;

            //타겟 공격
            System.Collections.Generic.List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            foreach (var act in LstActor)
            {
                if (!act.gameObject.activeInHierarchy)
                    continue;

                if (GetComponent<Actor>().m_eTeam != act.m_eTeam)
                {
                    Vector3 diff = act.gameObject.transform.position - this.gameObject.transform.position;
                    float curdis = Mathf.Sqrt((diff.x * diff.x) + (diff.z * diff.z));

                    // Unlike the aura, this skill checks skillrange, not AtkArea, using <= on
                    // horizontal distance.
                    if (curdis <= cPatnerActiveSkillData.skillrange)
                    {
                        bool bCritical = false;
                        float fDamage = act.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        // Damage lands immediately.
                        act.OnSkillDameage(cSkillDamageInfo, true, true);

                    }

                }
            }

        }
    }


    /// <summary>
    /// The order is the reverse of P_Babaroth: effects are attached first, and the base passive
    /// handling runs last.
    /// </summary>
    public override void OnPassive()
    {

        // Each skill is looked up with the level of its own slot.
        for (int i = 0; i < m_Data.SkillID.Length; ++i)
        {
            // m_SkillLV is indexed with the same i as m_Data.SkillID, so it needs at least as many
            // entries.
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
            if (cPatnerActiveSkillData == null) continue;
            E_PET_SKILL_TYPE skilltype = (E_PET_SKILL_TYPE)cPatnerActiveSkillData.SkillType;
            if (skilltype != E_PET_SKILL_TYPE.Passive) continue;

            // One child effect named passive is created per Passive skill entry, placed 0.2 units
            // above this pet's origin.
            GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Riris_skill03_ready_01", true);

            obj.name = "passive";
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localPosition = new Vector3(0, 0.2f, 0);
        }


        base.OnPassive();
    }



}
