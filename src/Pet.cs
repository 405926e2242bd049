/*
 * Models a pet fighter as a Player: it builds its stats, takes and mitigates hits, runs its
 * per-frame state, and casts damage, bullet and heal skills against actors that ZoneMng lists.
 * CalcAbility derives every stat from the server partner packet, or from the PetData table row
 * when that packet yields no hp, and then layers on live buffs and the owning player's passives.
 * Because m_LstBuff feeds both CalcAbility and the damage formulas, SetBuffStatus and
 * ClearBuffStatus recalculate after every change. Incoming damage goes through GetDamageCalc for
 * mitigation and then OnDamage or OnSkillDameage to change hp, spread effects and handle death.
 * The required order is Init(petData, lv, idx), which sets m_Data before CalcAbility; then
 * LoadingComplete runs Reset, which refills AI skill cooldowns and reapplies passives through
 * OnPassive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net;

public class Pet : Player
{
    /// <summary>
    /// Table row for this pet. OnPassive and CalcAbility return early while it is null, but
    /// getSkillLV reads it without a check.
    /// </summary>
    public PetData m_Data;
    public long m_IDX;
    public float[] m_attackrange = new float[] { 0.0f, 1.5f};
    public int grade;
    public string skillKey;
    /// <summary>
    /// Levels stored by position, parallel to m_Data.SkillID. getSkillLV and OnPassive index this
    /// array with the same position, so SkillID must not hold more than three entries.
    /// </summary>
    public int []m_SkillLV = new int[3];
    /// <summary>
    /// Sent with the new level in the INGAME_SetPartnerLevel event so the UI knows which partner
    /// slot leveled up.
    /// </summary>
    public int m_SkillButtonIndex;
    public int m_AttackType;
    public Transform attackposition;
    private string m_curSkill = string.Empty;
    [HideInInspector]
    public Player m_ParentPlayer;
    /// <summary>
    /// Server stat packet read by CalcAbility. Flat values arrive multiplied by 100 and percentages
    /// by 10000. CalcAbility creates an empty packet when this is null.
    /// </summary>
    public Net.PacketPartnerInfoAns m_stateData;
    public int m_SummonerId;
    /// <summary>
    /// Filled by Init() with animation states whose names are already lowercased; GetAnimationName
    /// searches it.
    /// </summary>
    List<AnimationState> m_lstAnimationState = new List<AnimationState>();
    public string curskill
    {
        get { return m_curSkill; }
        set { m_curSkill = value; }
    }

    /// <summary>
    /// Linear search of m_Data.SkillID that returns the level stored at the same position. With
    /// duplicate IDs the first match wins, and an ID that is not found gives level 0.
    /// </summary>
    public int getSkillLV(int skillid)
    {
        for (int i = 0; i < m_Data.SkillID.Length; ++i)
        {
            if (m_Data.SkillID[i] == skillid)
            {
                return m_SkillLV[i];
            }
        }

        return 0;
    }
    public int m_CurExp;             // 현재 경험치
    public int m_MaxExp;             // 최고경험치
    /// <summary>
    /// Running total that AddGainExp increases on every accepted gain and never resets, unlike
    /// m_CurExp.
    /// </summary>
    public int m_TotalExp;

    /// <summary>
    /// Works out the damage this pet would take from a hit of fWeaponDamage by goAttacker, without
    /// touching hp. It also rolls the critical and reports it through bCritical. The steps are: a
    /// defence ratio in percent, penetration and debuffs, attacker bonuses and pet reductions,
    /// skill effect bonuses, the crit roll, then damage-type mitigation, received-damage buffs, the
    /// owner's passive, a floor of zero and battle-mode scaling.
    /// </summary>
    public override float GetDamageCalc(float fWeaponDamage, ref bool bCritical,
                    E_DAMAGE_TYPE eDamageType, GameObject goAttacker, E_SKILL_EFFECT_TYPE[] eEffectType = null,
                    float[] nEffectLifeTime = null, float[] nEffectValue = null)
    {

        bCritical = false;
        float damage = fWeaponDamage;
        float deffenceratio = 0.0f;
        if (goAttacker.GetComponent<Actor>() != null)
        {
            // Defence is weighed against the attacker's level. Example: 1000 defence against a
            // level 10 attacker gives 1000 / (5000 + 1000 + 5000) = 0.0909, which becomes 9.09
            // percent on the next line.
            deffenceratio = m_fDefence / (500f * goAttacker.GetComponent<Actor>().m_Level + m_fDefence + 5000f);
            deffenceratio *= 100f;
            // Each level the attacker has over the pet takes 2 points off the ratio, with the gap
            // capped at 20 levels (40 points). A level 10 attacker against a level 5 pet turns
            // 9.09 into -0.91, which the clamp below raises to 0. A negative gap has no cap and
            // raises the ratio instead.
            int LvDiff = Mathf.Min(20, goAttacker.GetComponent<Actor>().m_Level - m_Level);
            deffenceratio -= LvDiff * 2f;
        }

        // Each resistance is its own value plus the all-resistance value, capped at 100. At 100,
        // the second subtraction for that element in the switch below removes all of the remaining
        // damage.
        int colddef = Mathf.Min(m_nColdResi + m_nAllResi, 100);
        int firedef = Mathf.Min(m_nFireResi + m_nAllResi, 100);
        int thunderdef = Mathf.Min(m_nThunderResi + m_nAllResi, 100);
        int poisondef = Mathf.Min(m_nPoisonResi + m_nAllResi, 100);
        int holydef = Mathf.Min(m_nHolyResi + m_nAllResi, 100);
        int darkdef = Mathf.Min(m_nDarkResi + m_nAllResi, 100);

        // The ratio is capped at 70 before penetration and debuffs cut it, so physical mitigation
        // can never exceed 70 percent.
        deffenceratio = System.Math.Min(70f, deffenceratio);

        //방어구 관통

        if (goAttacker.GetComponent<Actor>() != null && goAttacker.GetComponent<Actor>().IsPassive(E_PASSIVE_SKILL.IgnorDefence))
        {
            PassiveSkillInfo passive = goAttacker.GetComponent<Actor>().GetPassiveSkill(E_PASSIVE_SKILL.IgnorDefence);
            {
                // Penetration removes addvalue percent of the current ratio, not a flat amount: a
                // ratio of 40 with addvalue 25 becomes 30.
                deffenceratio -= ((deffenceratio * passive.addvalue) * 0.01f);
            }
        }

        //방어력 감소 debuf 
        if (goAttacker.GetComponent<Actor>() != null)
        {
            // Reads the DecDefenceByEnemy buff from the attacker's buff list, not the pet's. It
            // cuts the ratio the same relative way, so it compounds with penetration: 40 becomes
            // 30 after 25 percent, then 27 after a further 10 percent.
            BUFF_STATUS t = goAttacker.GetComponent<Actor>().GetBuff(E_BUFF_TYPE.DecDefenceByEnemy);
            if (t != null)
            {
                deffenceratio -= ((deffenceratio * t.fSkillValBase) * 0.01f);
            }
        }

        // Keeps the level penalty from leaving a negative ratio, which would make the mitigation
        // steps add damage.
        if (deffenceratio < 0f)
        {
            deffenceratio = 0f;
        }

        // m_PCAtk is a fraction, so 0.2 raises damage by 20 percent. Pets also pass this check
        // because Pet derives from Player.
        if (goAttacker.GetComponent<Player>() != null && goAttacker.GetComponent<Player>().m_PCAtk > 0f)
        {
            damage += damage * goAttacker.GetComponent<Player>().m_PCAtk;
        }

        // Pet is a Player subclass, so GetComponent<Player> also finds attacking pets. The second
        // test keeps m_PCDef (a fraction) for attacks from non-pet players only.
        if (goAttacker.GetComponent<Player>() != null && goAttacker.GetComponent<Pet>() == null)
        {
            damage -= damage * m_PCDef;
        }

        // Crit chance drops 3 points for each level the attacker is above the pet and rises when
        // the attacker is below: 20 percent from a level 12 attacker against a level 10 pet
        // becomes 14.
        float crirate = (goAttacker.GetComponent<Actor>().m_CriticalChance - ((goAttacker.GetComponent<Actor>().m_Level - m_Level) * 3));
        // When eEffectType is given, all three arrays are read by the same index up to
        // SkillData.MAX_SKILL_EFFECT, so each must be at least that long.
        if (eEffectType != null)
        {
            for (int i = 0; i < SkillData.MAX_SKILL_EFFECT; ++i)
            {
                // A NONE slot with a positive lifetime is skipped at once. A NONE slot with no
                // lifetime reaches the switch and matches no case, so it has no effect either.
                if (eEffectType[i] == E_SKILL_EFFECT_TYPE.NONE && nEffectLifeTime[i] > 0)
                {
                    continue;
                }
                switch (eEffectType[i])
                {
                    case E_SKILL_EFFECT_TYPE.EnemyAddDamageRateHpForAddObject:
                    case E_SKILL_EFFECT_TYPE.EnemyAddDamageRateHp:
                        // The bonus comes from the pet's current hp: 2000 hp with an effect value
                        // of 5 adds 100 damage.
                        damage += m_hp * nEffectValue[i] * 0.01f;
                        break;

                    case E_SKILL_EFFECT_TYPE.IncCriticalChanceBySkill:
                        // The crit chance rises in proportion to itself: 20 with a value of 50
                        // becomes 30.
                        crirate = crirate + (crirate * nEffectValue[i] * 0.01f);
                        break;

                    case E_SKILL_EFFECT_TYPE.MyAddAttackDamageRateHp:
                        // This bonus uses the attacker's own current hp, not the pet's.
                        damage = damage + (goAttacker.GetComponent<Actor>().m_hp * nEffectValue[i] * 0.01f);
                        break;
                }
            }
        }

        // The integer Random.Range gives 0 to 99. A chance of 0 still crits on a roll of 0 (1
        // percent), and any chance of 99 or more always crits.
        if (crirate >= UnityEngine.Random.Range(0, 100))
        {
            bCritical = true;
            // m_CriticalDamage is a percent bonus: 150 multiplies the damage by 2.5.
            damage = damage + (damage * goAttacker.GetComponent<Actor>().m_CriticalDamage * 0.01f);
            if (goAttacker.GetComponent<Player>() != null)
            {
                // Unlike m_PCDef above, the critical reduction m_CriDef (a fraction) also applies
                // when the attacker is a pet.
                damage -= damage * m_CriDef;
            }
        }
        // Physical damage is cut by the full ratio. Each element is cut by half the ratio, then by
        // its resistance. With damage 1000, ratio 40 and fire resistance 30, Fire gives 800, then
        // 560, while Physical gives 600. Damage types not listed here pass through unmitigated.
        switch (eDamageType)
        {
            case E_DAMAGE_TYPE.Physical:
                damage -= ((damage * deffenceratio) * 0.01f);
                break;

            case E_DAMAGE_TYPE.Cold:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * colddef * 0.01f;
                break;

            case E_DAMAGE_TYPE.Fire:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * firedef * 0.01f;
                break;

            case E_DAMAGE_TYPE.Thunder:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * thunderdef * 0.01f;
                break;

            case E_DAMAGE_TYPE.Poison:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * poisondef * 0.01f;
                break;

            case E_DAMAGE_TYPE.Dark:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * darkdef * 0.01f;
                break;

            case E_DAMAGE_TYPE.Holy:
                damage -= damage * (deffenceratio * 0.5f) * 0.01f;
                damage -= damage * holydef * 0.01f;
                break;
        }

        //받는 데미지증가, 감소 버프.
        for (int i = 0; i < m_LstBuff.Count; ++i)
        {
            // Each live DamagePercent buff multiplies the running damage, so the buffs compound:
            // two buffs of +10 give 1.21 times the damage.
            if (m_LstBuff[i].IsLife())
            {
                //감소는 작용 안함(CreateBuffList에서 자신한테 걸린 감소 효과는 다 제거함)
                E_BUFF_TYPE type = m_LstBuff[i].eType;
                switch (type)
                {
                    case E_BUFF_TYPE.DamagePercent: damage += damage * (m_LstBuff[i].fSkillVal * 0.01f); break;
                }
            }
        }

        // The owner's passive reduces every hit this pet takes by addvalue percent.
        if (m_ParentPlayer != null && m_ParentPlayer.IsPassive(E_PASSIVE_SKILL.DecAllDamageToPet))
        {
            damage -= damage * m_ParentPlayer.GetPassiveSkill(E_PASSIVE_SKILL.DecAllDamageToPet).addvalue * 0.01f;
        }

        // The floor is applied before battle-mode scaling, so the last multiplication can never
        // make the damage negative.
        damage = Mathf.Max(0.0f, damage);

        //펫 스킬 공격으로 올라간 만큼 데미지 감소.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE && gamemanager.Instance.mPetBuff != null)
        {
            // In BATTLE mode the final damage is scaled by the shared pet buff's fSkillVal taken
            // as a percent: 50 halves the damage.
            damage *= gamemanager.Instance.mPetBuff.fSkillVal * 0.01f;
        }

        return damage;
    }

    /// <summary>
    /// Stats come from summing live buffs, so every buff change triggers a full recalculation
    /// through CalcAbility.
    /// </summary>
    public override void SetBuffStatus(BUFF_STATUS pBuffStatus, string effName = null, E_BUFF_POS eBuffPOs = E_BUFF_POS.Head)
    {
        base.SetBuffStatus(pBuffStatus, effName, eBuffPOs);
        CalcAbility();
    }

    /// <summary>
    /// As in SetBuffStatus, removing a buff recalculates the stats so the removed bonus stops
    /// counting.
    /// </summary>
    public override void ClearBuffStatus(int index)
    {
        base.ClearBuffStatus(index);
        CalcAbility();
    }


    /// <summary>
    /// Applies this pet's passive-type skills as buffs, each looked up at its own slot's level.
    /// </summary>
    public virtual void OnPassive()
    {
        if (m_Data == null)
        {
            return;
        }

        for (int i = 0; i < m_Data.SkillID.Length; ++i)
        {
            // Each slot's row is fetched with that slot's ID and level. A slot without a matching
            // row, such as an unset one, is skipped.
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
            if (cPatnerActiveSkillData == null)
            {
                continue;
            }

            E_PET_SKILL_TYPE eSkillType = ((E_PET_SKILL_TYPE)cPatnerActiveSkillData.SkillType);


            // Active skills are handled by the AI and skill methods, so only Passive rows are
            // applied here.
            if (eSkillType != E_PET_SKILL_TYPE.Passive)
            {
                continue;
            }
            CheckMyBuff(gameObject, m_Data.SkillID[i],
               cPatnerActiveSkillData.Buff, cPatnerActiveSkillData.BuffTime,
               cPatnerActiveSkillData.BuffValue, cPatnerActiveSkillData.BuffTic,
               cPatnerActiveSkillData.BuffTarget, cPatnerActiveSkillData.DamageType, true);
        }

        // After the passives are applied, any child object named "passive" is destroyed.
        Transform tm = transform.FindChild("passive");

        if (tm != null)
        {
            Destroy(tm.gameObject);
        }
    }


    /// <summary>
    /// Clears the isPassive flag on every buff this pet applied to actors of its own team, and
    /// removes its "passive" child object. The buffs stay in each actor's list. SetAction calls
    /// this when a pet with an owner dies.
    /// </summary>
    public void OffPassive()
    {
        List<Actor> monsterList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        {
            BUFF_STATUS pbuffStatus;
            for (int i = 0; i < monsterList.Count; ++i)
            {
                if (monsterList[i].m_eTeam != this.m_eTeam)
                {
                    continue;
                }

                for (int j = 0; j < monsterList[i].m_LstBuff.Count; ++j)
                {
                    pbuffStatus = monsterList[i].m_LstBuff[j];
                    // Both tests are needed: the buff must come from this pet's GameObject and
                    // must still be marked passive.
                    if(gameObject == pbuffStatus.goAttacker &&  pbuffStatus.isPassive)
                    {
                        pbuffStatus.isPassive = false;
                    }
                }
            }
        }
        Transform tm = transform.FindChild("passive");

        if (tm != null)
        {
            Destroy(tm.gameObject);
        }
    }

    /// <summary>
    /// Shortens one skill's cooldown for the kill-reward buff: curcooltime counts up to RunCondition.
    /// </summary>
    public void SetSkillEnable(int id, float addCooltime)
    {
        List<AiSkillInfo> ai = null;

        // A null list means the game manager holds no skills for this pet, and nothing changes.
        // Every entry with a matching id receives the full addCooltime.
        ai = gamemanager.Instance.GetPetSkillList(gameObject);
        
        if (ai != null)
        {
            for (int i = 0; i < ai.Count; ++i)
            {
                if (ai[i].id == id)
                {
                    ai[i].curcooltime += addCooltime;
                }
            }
        }
    }

    /// <summary>
    /// Applies an ordinary hit that has already been calculated. The order is: a dodge roll, gating
    /// checks, a random spread, level scaling, the hp change, lifesteal, reflection and death.
    /// After that come stun and knock-down thresholds and finally the effect and HUD number.
    /// </summary>
    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
    {
        // Dodge is rolled before every other check, so a "miss" can show even when the pet cannot
        // be damaged or the stage is over.
        bool bDodge = checkDodge(goAttacker);

        if (bDodge == true)
        {
            ShowMiss();
            return;
        }

        // Depends on the game-state enum order: any state after Clear ignores hits completely.
        if (DungeonManager.m_eGameState > E_GAME_STATE.Clear)
        {
            return;
        }

        if (IsActorState(E_ACTOR_STATE.NoDamage))
        {
            return;
        }

        if (IsActorState(E_ACTOR_STATE.invisible))
        {
            return;
        }

        // An already dead pet ignores further hits, so kill credit and Die run only once.
        if (m_hp <= 0)
        {
            return;
        }

        if (fDamage < 0)
        {
            fDamage = 0;
        }

        // The random spread only lowers damage: 100 becomes 80 to 100.
        float rndRate = UnityEngine.Random.Range(-fDamage * 0.2f, 0.0f);
        fDamage = fDamage + rndRate;

        if (goAttacker.GetComponent<Actor>() != null)
        {
            // Each level of gap changes damage by 5 percent, capped at ±80 percent. An attacker 5
            // levels above adds 25 percent; 20 levels above would give +100, capped at +80.
            float lvrangedamage = (goAttacker.GetComponent<Actor>().m_Level - m_Level) * 5f;
            if (lvrangedamage > 80f)
            {
                lvrangedamage = 80f;
            }
            else if (lvrangedamage < -80f)
            {
                lvrangedamage = -80f;
            }

            fDamage += fDamage * (lvrangedamage * 0.01f);
        }

        // Hp may drop below zero here. The death branch later sets it to exactly 0.
        m_hp = m_hp - fDamage;

        gamemanager.Instance.UpdateStatsData(fDamage,goAttacker);

        // In sandbag test mode the hit is recorded and hp is refilled. With a positive m_fullhp,
        // the death branch below is then never reached.
        if (TestManager.Instance.m_SandBag == true)
        {
            m_hp = m_fullhp;
            TestManager.Instance.AddSandbagData(fDamage, goAttacker, false, 0);
        }

        // m_BloodSuckingCaseHit is a fraction of the damage dealt: 500 damage at 0.1 heals the
        // attacking player 50, capped at full hp. Dead attackers get nothing.
        if (goAttacker.GetComponent<Player>() != null &&
                goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit > 0)
        {
            float recoverval = fDamage * goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit;
            
            if (goAttacker.GetComponent<Player>().m_hp > 0 && 
                    goAttacker.GetComponent<Player>().IsActorState(E_ACTOR_STATE.Death) == false)
            {
                goAttacker.GetComponent<Player>().m_hp += recoverval;
                if (goAttacker.GetComponent<Player>().m_hp > goAttacker.GetComponent<Player>().m_fullhp)
                {
                    goAttacker.GetComponent<Player>().m_hp = goAttacker.GetComponent<Player>().m_fullhp;
                }

                goAttacker.GetComponent<Player>().RefreshUIHp();
                goAttacker.GetComponent<Player>().CreateHud(recoverval, putnum.PutnumType.HealType);
            }
        }

        //반사 데미지 걸린 만큼 반사 
        if (IsBuff(E_BUFF_TYPE.ReflectionDamage))
        {

            // Reflection returns fSkillVal percent of the final damage to the attacker through its
            // OnDamage, with this pet as the attacker. The reflected hit carries no critical, no
            // knock distance and no direction.
            BUFF_STATUS pBuffStatus = GetBuff(E_BUFF_TYPE.ReflectionDamage); 
            if (pBuffStatus != null)
            {
                float dmg2 = fDamage * (pBuffStatus.fSkillVal * 0.01f);

                Actor acat = goAttacker.GetComponent<Actor>();
                acat.OnDamage(dmg2, false, 0, 0, Vector3.zero, gameObject);
            }

            
        }
        ///////////////////////////////
        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.Pet);

        // On death the kill is credited first. Then each KillDecCoolTime buff on this pet sends
        // its skill ID and value to the Pet that applied it, which advances that skill's cooldown.
        // The applier must carry a Pet component.
        if (m_hp <= 0)
        {
            if (goAttacker.GetComponent<Actor>())
            {
                goAttacker.GetComponent<Actor>().onTargetKill();
            }

            for (int i = 0; i < m_LstBuff.Count; ++i)
            {
                if (m_LstBuff[i].eType == E_BUFF_TYPE.KillDecCoolTime)
                {
                    m_LstBuff[i].goAttacker.GetComponent<Pet>().SetSkillEnable(m_LstBuff[i].nSkillID, m_LstBuff[i].fSkillVal);
                }
            }
             
            // Hp is set to exactly 0 so the negative overshoot from the subtraction does not show
            // in UI or later checks.
            m_hp = 0.0f;

            SetAction(Action.Die);
            return;
        }

        // Stun and knock-down thresholds end the hit early, so no damage effect or HUD number is
        // shown for that hit. The != 0 guards stop an unset threshold of 0 from acting on every hit.
        if (m_stundameage != 0 && m_stundameage >= m_stunP)
        {
            m_stundameage = 0;
            UpdateState(E_ADD_EFFECT.Stun, 0);
            return;
        }

        if (m_Downdameage != 0 && m_Downdameage >= m_DownP)
        {
            m_Downdameage = 0;
            beginKnockDown();
            return;
        }
        
        DamageEffect(bCritical, goAttacker.transform.position);
        
        // In ELITE and CRUSADER modes a damage number appears only on pets of the local player's
        // team. Elsewhere, Blue pets use the damage style for normal hits and other teams use the
        // default style.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE
            || gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
        {
            if (m_eTeam == gamemanager.Instance.localplayer.m_eTeam)
            {
                if (bCritical)
                {
                    DamageHud(bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
                }
                else
                {
                    DamageHud(bCritical, fDamage, putnum.PutnumType.DemageType);
                }
            }
        }
        else if (m_eTeam == E_TEAM.Blue)
        {
            if (bCritical)
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.DemageType);
            }
        }
        else
        {
            if (bCritical)
                DamageHud(bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            else
                DamageHud(bCritical, fDamage, putnum.PutnumType.Default);
        }

        // In AI test mode the hit is reported to PetAI2 when present, otherwise to PetAI, so the
        // AI can react to the attacker.
        if (TestManager.Instance.AITest == true)
        {
            if (this.GetComponent<PetAI2>() != null)
            {
                this.GetComponent<PetAI2>().OnDamage(goAttacker);
            }

            else if (this.GetComponent<PetAI>() != null)
            {
                this.GetComponent<PetAI>().OnDamage(goAttacker);
            }
        }
    }

    /// <summary>
    /// Applies a skill hit whose damage the caster has already run through GetDamageCalc. It uses
    /// the same gating as OnDamage but has no dodge roll, and it ignores hits from the pet itself.
    /// It adds skill buffs, hit effects and crowd-control build-up before and after the hp change.
    /// </summary>
    public override void OnSkillDameage(SkillDamageInfo cSkillDamageInfo, bool useeffect = true, bool useShake = true)
    {
        if (cSkillDamageInfo == null)
        {
            return;
        }

        if (DungeonManager.m_eGameState > E_GAME_STATE.Clear)
        {
            return;
        }

        if (IsActorState(E_ACTOR_STATE.NoDamage))
        {
            return;
        }

        if (IsActorState(E_ACTOR_STATE.invisible))
        {
            return;
        }

        if (m_hp <= 0)
        {
            return;
        }

        // A pet never takes damage from its own skills.
        if (gameObject == cSkillDamageInfo.goShotter)
        {
            return;
        }

		float damage = cSkillDamageInfo.Damage;

		if (damage < 0)
        {
			damage = 0;
		}

        float hpDmg = 0; //대상 체력에 의한 데미지 증가
        // Each TargetHpPercentAddDamage buff on the shooter adds its value while this pet is below
        // half hp. Buffs of 10 and 15 raise the damage by 25 percent.
        for (int i = 0; i < cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff.Count; ++i)
        {
            //hp반값이하일때 추가데미지
            if (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff[i].eType == E_BUFF_TYPE.TargetHpPercentAddDamage && m_hp / m_fullhp < 0.5)
            {
                hpDmg += cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff[i].fSkillVal;
            }
        }
        if (hpDmg > 0)
        {
            damage = damage + (damage * hpDmg * 0.01f);
        }


        ///////////////////////////////
        float rndRate = UnityEngine.Random.Range(-damage * 0.1f, damage * 0.1f);
        // This spread is symmetric at ±10 percent, unlike OnDamage's -20 to 0 percent: 1000
        // becomes 900 to 1100.
        damage = damage + rndRate;
		
		// Uses the same 5 percent per level scaling, capped at ±80 percent, as OnDamage.
		float lvrangedamage = (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_Level - m_Level) * 5f;
		if (lvrangedamage > 80f)
        {
			lvrangedamage = 80f; 
		}
        else if (lvrangedamage < -80f)
        {
			lvrangedamage = -80f; 
		}
		
		damage += damage * (lvrangedamage * 0.01f);
        ///////////////////////////////

        CheckBuff(cSkillDamageInfo);
        // Recovery effects in the skill apply only when the shooter is on this pet's team.
        if (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam == m_eTeam)
        {
            CheckRecoverySkill(cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
        }

        // The hit and kill checks receive the damage after spread and level scaling, before it is
        // taken from hp.
        CheckSkillByHit(damage, cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);
        CheckSkillByKill(damage, cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);

        DamageEffectBySkillType(cSkillDamageInfo.DamageType);

        // The HUD number is shown before hp changes. This path has no ELITE or CRUSADER branch:
        // Blue uses the damage style and every other team the default style.
        if (m_eTeam == E_TEAM.Blue)
        {
            if (cSkillDamageInfo.bCritical)
            {
                DamageHud(cSkillDamageInfo.bCritical, damage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(cSkillDamageInfo.bCritical, damage, putnum.PutnumType.DemageType);
            }
        }
        else
        {
            if (cSkillDamageInfo.bCritical)
                DamageHud(cSkillDamageInfo.bCritical, damage, putnum.PutnumType.CriticalSkillHitType);
            else
                DamageHud(cSkillDamageInfo.bCritical, damage, putnum.PutnumType.Default);
        }

        // The hp change happens after effects and HUD, unlike OnDamage where it comes first.
        m_hp = m_hp - damage;

        gamemanager.Instance.UpdateStatsData(damage, cSkillDamageInfo.goShotter);

        if (TestManager.Instance.m_SandBag == true)
        {
            m_hp = m_fullhp;
            TestManager.Instance.AddSandbagData(damage, cSkillDamageInfo.goShotter, false, 1);
        }

        //반사 데미지 걸린 만큼 반사 
        if (IsBuff(E_BUFF_TYPE.ReflectionDamage))
        {

            BUFF_STATUS pBuffStatus = GetBuff(E_BUFF_TYPE.ReflectionDamage);
            if (pBuffStatus != null)
            {
                float dmg2 = damage * (pBuffStatus.fSkillVal * 0.01f);

                Actor acat = cSkillDamageInfo.goShotter.GetComponent<Actor>();
                acat.OnDamage(dmg2, false, 0, 0, Vector3.zero, gameObject);
            }
        }
        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.Pet);

        if (TestManager.Instance.AITest == true)
        {
            if (this.GetComponent<PetAI2>() != null)
            {
                this.GetComponent<PetAI2>().OnDamage(cSkillDamageInfo.goShotter);
            }

            else if (this.GetComponent<PetAI>() != null)
            {
                this.GetComponent<PetAI>().OnDamage(cSkillDamageInfo.goShotter);
            }
        }

        // Death credits the shooter's kill and switches to Die. Because of the return, the
        // additional effects below never apply to a dead pet.
        if (m_hp <= 0)
        {
            cSkillDamageInfo.goShotter.GetComponent<Actor>().onTargetKill();            

            SetAction(Action.Die);
            return;
        }

        // Levitation applies immediately. Stun and Fear instead accumulate AddEffectValue toward
        // their thresholds: with m_stunP at 100 and 30 per hit, the fourth hit (120) stuns and the
        // counter restarts at 0.
        if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Levitation)
            UpdateState(E_ADD_EFFECT.Levitation, 10000);
        else if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Stun)
            m_stundameage += cSkillDamageInfo.AddEffectValue;
        else if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Fear)
            m_feardamage += cSkillDamageInfo.AddEffectValue;

        // These checks do not return, so a single hit can trigger both stun and fear.
        if (m_stundameage != 0 && m_stundameage >= m_stunP)
        {
            m_stundameage = 0;
            UpdateState(E_ADD_EFFECT.Stun, cSkillDamageInfo.AddEffectPower);
        }

        if (m_feardamage != 0 && m_feardamage >= m_fearP)
        {
            m_feardamage = 0;
            UpdateState(E_ADD_EFFECT.Fear, cSkillDamageInfo.AddEffectPower);
        }
    }


    /// <summary>
    /// Each time loading completes, skill cooldowns are reset and passives are reapplied through
    /// Reset.
    /// </summary>
    protected override void LoadingComplete()
    {
        base.LoadingComplete();
        Reset();
    }

    //모델링 완료 이전에 설정(rigidbody)
    public override void PrevInit()
    {
        // Control and the ego flag are turned off before the base setup runs, and the pet is moved
        // to the "Pet" layer after it.
        m_enablecontrol = false;
        m_egoflag = false;
        base.PrevInit();

        BiUtil.LayerChange(transform, "Pet");
    }

    /// <summary>
    /// Order matters here. m_Data must be set before CalcAbility, and old buffs are cleared so they
    /// do not feed the new stats. Hp is filled only after full hp has been calculated.
    /// </summary>
    public void Init(PetData petData, int nLv, long IDX)
    {
        m_Data = petData;
        m_Level = nLv;
        m_IDX = IDX;

        m_LstBuff.Clear();

        PartnerInfo cPartnerInfo = NetDataManager.Instance.FinePartner(m_IDX);

        SetAction(Action.Idle);
        this.CalcAbility();

        // If CalcAbility returned early (for example with m_IsCalcAbility false), this refills to
        // the previous m_fullhp.
        m_hp = m_fullhp;

        m_HitSoundType = m_Data.HItSound;
        LoadingComplete();
    }


    /// <summary>
    /// Rebuilds every combat stat from scratch and writes the results to the actor's fields at the
    /// end. The sources are the server packet, or the table when the packet gives no hp, plus live
    /// buffs, the owner's passives, and either battle-mode table effects or enemy-team scaling.
    /// </summary>
    public override void CalcAbility()
    {
        if (m_Data == null)
        {
            return;
        }

        // While this flag is false the stats are left unchanged; the buff changes that call this
        // method also have no effect on stats.
        if (m_IsCalcAbility == false)
        {
            return;
        }

        // With no server data, an empty packet is used so the reads below still work.
        if (m_stateData == null)
        {
            m_stateData = new PacketPartnerInfoAns();
        }

        PacketPartnerInfoAns cPartnerStateData = m_stateData;

        int i = 0;
        int lv = m_Level;
        float weaponDamage = 0;
        float addBuffWeaponDamageRate = 0;
        float speed = m_Data.MoveSpeed;
        float hp = 0;
        float addBufferHpRate = 0;
        float mp = 100;
        float defence = 0;
        float AddBufferDedanceRate = 0;
        float fCriticalChance = 0;
        float CriticalRate = 0;
        float AddBufferCriticalRate = 0;
        float fCriticalDamage = 0;
        float CriticalDamage = 0;
        float AddBufferCriticalDamage = 0;

        int AddBufferFirereSistance = 0;
        int AddBufferColdResistance = 0;
        int AddBufferThunderResistance = 0;
        int AddBufferPoisonResistance = 0;
        int AddBufferHolyResistance = 0;
        int AddBufferDarkResistance = 0;
        int AddBufferAllResistance = 0;

        int Str = 0;
        int Dex = 0;
        int Int = 0;
        int Vit = 0;

        float fDodgeRate = 0;
        float fBaseDodgeRate = 0;
        float fAddBufferdodgeRate = 0;
        float attackSpeed = 1;

        // Flat packet values are scaled by 100 and truncated by integer division: Fre 2599 gives a
        // fire resistance of 25.
        AddBufferFirereSistance = cPartnerStateData.Fre / 100;
        AddBufferColdResistance = cPartnerStateData.Ire / 100;
        AddBufferThunderResistance = cPartnerStateData.Tre / 100;
        AddBufferPoisonResistance = cPartnerStateData.PoisP / 100;
        AddBufferHolyResistance = cPartnerStateData.Hre / 100;
        AddBufferDarkResistance = cPartnerStateData.Dre / 100;

        AddBufferAllResistance = 0 / 100;


        //스텟 (단순히 스텟만 증가(체력 가방연산))
        float all = cPartnerStateData.AllStat / 100.0f;
        // AllStat is divided by 100, truncated, and added to each of the four stats.
        Str = (cPartnerStateData.Str / 100) + ((int)all);
        Dex = (cPartnerStateData.Dex / 100) + ((int)all);
        Int = (cPartnerStateData.Int / 100) + ((int)all);
        Vit = (cPartnerStateData.Vit / 100) + ((int)all);

        // Stat percentages are in hundredths of a percent: Str 200 with PerStr 1500 gains 30 and
        // becomes 230.
        Str += (int)(Str * (cPartnerStateData.PerStr / 10000.0f));
        Dex += (int)(Dex * (cPartnerStateData.PerDex / 10000.0f));
        Int += (int)(Int * (cPartnerStateData.PerInt / 10000.0f));
        Vit += (int)(Vit * (cPartnerStateData.PerVit / 10000.0f));


        weaponDamage += cPartnerStateData.Atk / 100.0f;
        hp += cPartnerStateData.HP / 100.0f;
        defence += cPartnerStateData.Def / 100.0f;

        // The percentage bonus is truncated to an integer before it is added: 123.4 with PerAtk
        // 1000 gains 12 and becomes 135.4.
        weaponDamage += (int)(weaponDamage * (cPartnerStateData.PerAtk / 10000.0f));
        defence += (int)(defence * (cPartnerStateData.PerDef / 10000.0f));

        CriticalRate = cPartnerStateData.Cri / 100.0f;
        CriticalDamage = cPartnerStateData.CriAtk / 100.0f;
        fBaseDodgeRate = cPartnerStateData.Dodge / 100.0f;

        // These values are kept as fractions of 1, which is the form GetDamageCalc and OnDamage
        // use for m_CriDef and m_BloodSuckingCaseHit.
        m_BossAtk = cPartnerStateData.BossAtk / 10000.0f;
        m_BossDef = cPartnerStateData.BossDef / 10000.0f;
        m_BloodSuckingCaseHit = cPartnerStateData.LifeArb / 10000.0f;
        m_IgonreDef = cPartnerStateData.IgnoreDef / 10000.0f;
        m_Recovery = cPartnerStateData.Recovery / 100.0f;
        m_CriDef = cPartnerStateData.CriDef / 10000.0f;

        // When the packet gives no hp, table growth replaces Str, Dex, Vit, weapon damage, defence
        // and hp, while Int keeps the packet value. Str 10 with UpStr 1.5 at level 5 gives 10 + 6
        // = 16.
        if (hp <= 0)
        {
            Str = m_Data.Str + (int)(m_Data.UpStr * Mathf.Max(lv - 1, 0));
            Dex = m_Data.Dex + (int)(m_Data.UpDex * Mathf.Max(lv - 1, 0));
            Vit = m_Data.Vit + (int)(m_Data.UpVit * Mathf.Max(lv - 1, 0));
            weaponDamage = m_Data.Atk + m_Data.UpAtk * Mathf.Max(lv - 1, 0);
            defence = m_Data.Def + m_Data.UpDef * Mathf.Max(lv - 1, 0);
            hp = m_Data.Life;
        }

        // Only live buffs count. Flat weapon damage and stat buffs are added now; percentage buffs
        // are summed and applied further down.
        for (i = 0; i < m_LstBuff.Count; ++i)
        {
            if (m_LstBuff[i].IsLife())
            {
                switch (m_LstBuff[i].eType)
                {
                    case E_BUFF_TYPE.WeaponDamagePecent: addBuffWeaponDamageRate += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.WeaponDamage: weaponDamage += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.CriticalHitChance: AddBufferCriticalRate += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.CriticalDamage: AddBufferCriticalDamage += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.Defence: AddBufferDedanceRate += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.Hp: addBufferHpRate += m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.RecoveryHpPerSecond: break;
                    case E_BUFF_TYPE.FireResi: AddBufferFirereSistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.ColdResi: AddBufferColdResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.ThunderResi: AddBufferThunderResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.PoisonResi: AddBufferPoisonResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.HolyResi: AddBufferHolyResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.DarkResi: AddBufferDarkResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.AllResi: AddBufferAllResistance += (int)m_LstBuff[i].fSkillVal; break;
                    case E_BUFF_TYPE.MoveSpeed:
                        speed = speed + (speed * m_LstBuff[i].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.IncStrengh:
                        Str += (int)m_LstBuff[i].fSkillVal;
                        break;
                    case E_BUFF_TYPE.IncDexterity:
                        Dex += (int)m_LstBuff[i].fSkillVal;
                        break;
                    case E_BUFF_TYPE.IncInteligence:
                        Int += (int)m_LstBuff[i].fSkillVal;
                        break;
                    case E_BUFF_TYPE.IncVitality:
                        Vit += (int)m_LstBuff[i].fSkillVal;
                        break;
                    case E_BUFF_TYPE.IncStat:
                        Str += (int)m_LstBuff[i].fSkillVal;
                        Dex += (int)m_LstBuff[i].fSkillVal;
                        Int += (int)m_LstBuff[i].fSkillVal;
                        Vit += (int)m_LstBuff[i].fSkillVal;
                        break;

                }
            }
        }
        if (m_ParentPlayer != null)
        {
            // The owner's three pet passives are each looked up, and any the owner lacks is
            // skipped.
            E_PASSIVE_SKILL[] ePassiveSkills = { E_PASSIVE_SKILL.IncDpToPet, E_PASSIVE_SKILL.IncCriticalToPet, E_PASSIVE_SKILL.IncHpToPet };

            for (int i2 = 0; i2 < ePassiveSkills.Length; ++i2)
            {
                PassiveSkillInfo passive = m_ParentPlayer.GetPassiveSkill(ePassiveSkills[i2]);
                if (passive == null)
                {
                    continue;
                }
                switch (ePassiveSkills[i2])
                {
                    case E_PASSIVE_SKILL.IncDpToPet:
                        weaponDamage = weaponDamage + (weaponDamage * passive.addvalue * 0.01f);
                        break;

                    case E_PASSIVE_SKILL.IncCriticalToPet:
                        // This scales the summed critical-damage buff, so with no CriticalDamage
                        // buffs (a sum of 0) the passive changes nothing.
                        AddBufferCriticalDamage = AddBufferCriticalDamage + (AddBufferCriticalDamage * passive.addvalue * 0.01f);
                        break;

                    case E_PASSIVE_SKILL.IncHpToPet:
                        Vit += (int)(Vit * passive.addvalue * 0.01f);
                        break;
                }
            }
        }

        // The two rates are combined as independent chances: 10 from the packet and 20 from buffs
        // give 100 - 90 × 80 × 0.01 = 28, then 1 plus the table chance is added.
        fCriticalChance = 1f + m_Data.CriticalChance + (100f - ((100f - CriticalRate) * (100f - AddBufferCriticalRate)) * 0.01f);
        // Critical damage starts at a 50 percent bonus and adds the combined packet and buff
        // values in the same way.
        fCriticalDamage = 50f + (100f - ((100f - CriticalDamage) * (100f - AddBufferCriticalDamage)) * 0.01f);

        float resultratio = 0f;
        // Hp per level depends on the main stat. A main stat outside these four gives no per-level
        // hp.
        if (m_Data.eMainStats == PetData.E_MAIN_STAT.Strong)
        {
            resultratio = 22f; 
        }
        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Dex)
        {
            resultratio = 15f; 
        }
        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Int)
        {
            resultratio = 12f; 
        }
        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Vit)
        {
            resultratio = 24f; 
        }
        // Example: level 10 with Vit as the main stat (24), Vit 20 and base hp 1000 gives 240 +
        // 500 + 1000 = 1740, before the hp buff percentage.
        hp = lv * (resultratio) + 25 * Vit + hp;

        hp = hp + (hp * addBufferHpRate * 0.01f);

        // Dex / 22 is integer division, so Dex 50 adds 2 dodge.
        fDodgeRate = m_Data.Dod + (Dex / 22) +
            (100f - ((100f - fBaseDodgeRate) * (100f - fAddBufferdodgeRate)) * 0.01f);

        // The main stat adds its own percentage and then itself: weapon damage 100 with Str 30
        // gives 100 + 30 + 30 = 160.
        if (m_Data.eMainStats == PetData.E_MAIN_STAT.Strong)
        {
            weaponDamage = weaponDamage + (weaponDamage * (Str * 0.01f)) + Str;
        }
        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Dex)
        {
            weaponDamage = weaponDamage + (weaponDamage * (Dex * 0.01f)) + Dex;
        }

        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Int)
        {
            weaponDamage = weaponDamage + (weaponDamage * (Int * 0.01f)) + Int;
        }

        else if (m_Data.eMainStats == PetData.E_MAIN_STAT.Vit)
        {
            weaponDamage = weaponDamage + (weaponDamage * (Vit * 0.01f)) + Vit;
        }

        // Every point of Str adds 12 defence, whatever the main stat is.
        defence = defence + (Str * 12);

        defence = defence + (defence * AddBufferDedanceRate * 0.01f);


        // IncDpToPet was already applied in the passive loop above. This applies its percentage
        // again to the value scaled by the main stat, so the two applications compound.
        if (m_ParentPlayer != null && m_ParentPlayer.IsPassive(E_PASSIVE_SKILL.IncDpToPet))
        {
            PassiveSkillInfo passive = m_ParentPlayer.GetPassiveSkill(E_PASSIVE_SKILL.IncDpToPet);
            weaponDamage = weaponDamage + (weaponDamage * passive.addvalue * 0.01f);
        }

        // In BATTLE mode outside the tutorial, a fixed monster skill row adds its WeaponDamageAdd
        // and HpAdd effects as percentages.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE && !TutorialManager.Instance.bTutorialMode)
        {
            MobSkillData cMobSkillData = DataLoader.m_MonsterSkillDataList.GetData(9998);

            // If that row is missing, the method returns before any field is written, so all stats
            // keep their previous values.
            if (cMobSkillData == null)
            {
                return;
            }

            for (int i3 = 0; i3 < skillinfo.MAX_SKILL_EFFECT; ++i3)
            {
                if (cMobSkillData.effecttype[i3] == (int)E_SKILL_EFFECT_TYPE.NONE && cMobSkillData.effectlifetime[i3] <= 0)
                {
                    continue;
                }

                if (cMobSkillData.effecttype[i3] == (int)E_SKILL_EFFECT_TYPE.WeaponDamageAdd)
                {
                    weaponDamage = weaponDamage + (weaponDamage * cMobSkillData.effectvalue[i3] * 0.01f);
                }

                if (cMobSkillData.effecttype[i3] == (int)E_SKILL_EFFECT_TYPE.HpAdd)
                {
                    hp = hp + (hp * cMobSkillData.effectvalue[i3] * 0.01f);
                }
            }

        }
        else if (m_eTeam == E_TEAM.Red)
        {
            // Red-team pets outside battle have weapon damage, defence and hp replaced by
            // level-based formulas that use the table's enemyAtk, enemyDef and enemyHP values.
            weaponDamage = 10 + (m_Level * 1) + weaponDamage * (m_Level / m_Data.enemyAtk);
            defence = defence * ((1 * m_Level) + m_Level / m_Data.enemyDef);
            hp = ((m_Level * m_Level) + hp) * (1 + (m_Level / m_Data.enemyHP));


        }

        // Everything above is written to the actor's fields only here. Critical chance and
        // critical damage are truncated to whole numbers.
        m_fullmp = mp;
        m_nStrengh = Str;
        m_nDexterity = Dex;
        m_nInteligence = Int;
        m_nVitality = Vit;

        m_fWeaponDamage = weaponDamage;
        m_fAddBuffWeaponDamageRate = addBuffWeaponDamageRate;
        m_fDefence = defence;
        m_speed = speed;
        m_fullhp = hp;

        m_CriticalChance = (int)fCriticalChance;
        m_CriticalDamage = (int)fCriticalDamage;

        m_nFireResi = AddBufferFirereSistance;
        m_nColdResi = AddBufferColdResistance;
        m_nThunderResi = AddBufferThunderResistance;
        m_nPoisonResi = AddBufferPoisonResistance;
        m_nHolyResi = AddBufferHolyResistance;
        m_nDarkResi = AddBufferDarkResistance;
        m_nAllResi = AddBufferAllResistance;

        // Crowd-control thresholds and knock values come straight from the table each time.
        m_DownP = m_Data.DownP;
        m_KnockDist = m_Data.KnockDist;
        m_DownPw = m_Data.DownPw;
        m_Wgt = m_Data.Wgt;
        m_stunP = m_Data.StunP;

        m_fdodgeRate = fDodgeRate;
        m_AttackSpeed = attackSpeed;

        // Attack speed is fixed at 1 here and then passed on through UpdateAttackSpeed.
        UpdateAttackSpeed();
    }


    /// <summary>
    /// When a Red-team pet finishes dying outside BATTLE, it is removed from the current zone's
    /// monster list and the zone and dungeon clear conditions are re-checked before the base
    /// cleanup.
    /// </summary>
    protected override void CharacterDieComplete()
    {
        //몬스터 
        if (m_eTeam == E_TEAM.Red && gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE)
        {
            BiSingleton<ZoneMng>.Instance.Del(BiSingleton<ZoneMng>.Instance.CurZoneID, eObjectType.Monster, gameObject);
            ZoneClearCondition mZoneClearCondition = BiSingleton<ZoneMng>.Instance.GetZoneClearCondition(BiSingleton<ZoneMng>.Instance.CurZoneID);
            if ((null != mZoneClearCondition))
                mZoneClearCondition.CheckZoneClearCondition();

            DungeonClearCondition mDungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();
            if ((null != mDungeonClearCondition))
                mDungeonClearCondition.CheckDungeonClearCondition();
        }
        base.CharacterDieComplete();
    }



    public override void SimpleShadowSet(bool sflag)
    {
        if (m_action == Action.Wait)
        { // 대기중에는 그림자를 켜지 않는다.
            return;
        }

        base.SimpleShadowSet(sflag);
    }

    /// <summary>
    /// Once the Death state is set, every action change is ignored. The switch reads m_action after
    /// the base call, so it acts on the action the base actually set.
    /// </summary>
    public override void SetAction(Action action)
    {
        if (IsActorState(E_ACTOR_STATE.Death))
        {
            return;
        }

        base.SetAction(action);

        switch (m_action)
        {
            // On death with an owner, the two all-pets-dead passives fire when no pet in the
            // zone's pet list is still alive, and this pet's passives are then turned off.
            case Action.Die:
                // 파트너에게 영향을 주는 패시브 스킬 처리
                if (m_ParentPlayer != null)
                {
                    // 모든 펫이 죽으면 회복
                    if (GetParentAlivePetCount() == 0)
                    {
                        if (m_ParentPlayer.IsPassive(E_PASSIVE_SKILL.RecoveryHpCaseAllDiePet))
                        {
                            // The heal is a percentage of the owner's current hp, not full hp: 800
                            // hp at 25 heals 200, capped at full hp, and only while the owner is
                            // alive.
                            float value = m_ParentPlayer.m_hp * m_ParentPlayer.GetPassiveSkill(E_PASSIVE_SKILL.RecoveryHpCaseAllDiePet).addvalue * 0.01f;
                            if (m_ParentPlayer.m_hp > 0 && m_ParentPlayer.IsActorState(E_ACTOR_STATE.Death) == false)
                            {
                                m_ParentPlayer.m_hp += value;
                                if (m_ParentPlayer.m_hp >= m_ParentPlayer.m_fullhp)
                                {
                                    m_ParentPlayer.m_hp = m_ParentPlayer.m_fullhp;
                                }
                                m_ParentPlayer.CreateHud(value, putnum.PutnumType.HealType);
                                m_ParentPlayer.RefreshUIHp();
                            }
                        }

                        if (m_ParentPlayer.IsPassive(E_PASSIVE_SKILL.CriticalChanceCaseAllDiePet))
                        {
                            // The owner receives a 10-second CriticalHitChance buff with a
                            // 1-second gap, recorded as coming from this pet.
                            float value = m_ParentPlayer.GetPassiveSkill(E_PASSIVE_SKILL.CriticalChanceCaseAllDiePet).addvalue;
                            //Player로 넘긴다.
                            BUFF_STATUS pBuffStatus = new BUFF_STATUS();
                            pBuffStatus.goAttacker = gameObject;
                            pBuffStatus.eType = E_BUFF_TYPE.CriticalHitChance;
                            pBuffStatus.fLifeTime = 10; 
                            pBuffStatus.fSkillVal = value;
                            pBuffStatus.fGapTime = 1;
                            pBuffStatus.fBaseLifeTime = pBuffStatus.fLifeTime;
                            m_ParentPlayer.SetBuffStatus(pBuffStatus, null, E_BUFF_POS.None);
                        }
                    }
                    OffPassive();
                }
                break;

            case Action.knockDown:

                animControler.Play("down01");

                // The knock-back vector points opposite the attacker's facing and is scaled by
                // this pet's table knock distance.
                m_vKnockBack = -m_vAttackerForward * m_KnockDist;
                m_vBaseKnockBack = m_vKnockBack;

                break;

            case Action.AttackedPull:
                break;
        }
        
    }
    public override void beginKnockDown()
    {
        SetAction(Action.knockDown);
    }
    /// <summary>
    /// Each frame the pet slides back along the navmesh. The distance then halves each second,
    /// independent of frame rate.
    /// </summary>
    public override void updateKnockDown()
    {
        if (isKnockback)
        {
            float distance = knockbackdistance * Time.deltaTime;
            // A path is requested to the point behind the pet, and the pet is moved to the path's
            // last corner, so it does not leave the navmesh. With no corners its position stays
            // the same.
            NavMesh.CalculatePath(transform.position, transform.position - transform.forward.normalized * distance, 255, _path);

            if (_path.corners.Length > 0)
                transform.position = _path.corners[_path.corners.Length - 1];

            // Over frames whose deltaTime adds up to one second, the factor 0.5^deltaTime
            // multiplies out to exactly one half.
            knockbackdistance *= Mathf.Pow(0.5f, Time.deltaTime);
        }
    }


    /// <summary>
    /// Case-insensitive lookup that returns the stored name, which Init() has already lowercased.
    /// It returns null for a null name or no match.
    /// </summary>
    public string GetAnimationName(string name)
    {
        if (name == null)
        {
            return null;
        }

        for (int i = 0; i < m_lstAnimationState.Count; ++i)
        {
            if (m_lstAnimationState[i].name.ToLower() == name.ToLower())
            {
                return m_lstAnimationState[i].name;
            }
        }

        return null;
    }

    public override void Init()
    {
        base.Init();

        // A missing Rigidbody is added as kinematic and without gravity, so physics does not move
        // the pet and scripts keep control of its position.
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            Rigidbody rig = gameObject.AddComponent<Rigidbody>();
            rig.useGravity = false;
            rig.isKinematic = true;
        }

        if (transform.FindChild("attackcollider") != null)
        {
            attackposition = transform.FindChild("attackcollider");
        }

        // PetAI is added automatically only outside AI test mode. In test mode the AI components
        // must already be on the object.
        if (TestManager.Instance.AITest == false)
        {
            if (gameObject.GetComponent<PetAI>() == null)
            {
                gameObject.AddComponent<PetAI>();
            }
        }

        EyeTm = BiUtil.FindChild(transform, "Eye");
		setcolor(new Color(0f, 0f, 0f, 0f));

        foreach (AnimationState anim in animation)
        {
            // Names are lowercased before caching, which lets GetAnimationName compare in
            // lowercase. Calling Init() again appends the states a second time.
            anim.name = anim.name.ToLower();
            m_lstAnimationState.Add(anim);
        }

        EffectChild m_EffectChild = GetComponent<EffectChild>();

        // Shadow option 0 turns the simple shadow on, 1 and 2 turn it off, and any other value
        // leaves it unchanged.
        if (gamemanager.Instance.shadowoption == 0)
        {
            SimpleShadowSet(true);
        }
        else if (gamemanager.Instance.shadowoption == 1)
        {
            SimpleShadowSet(false);
        }
        else if (gamemanager.Instance.shadowoption == 2)
        {
            SimpleShadowSet(false);
        }


        // With this passive, every Init() gives the owner a 30-second IncStat buff of addvalue,
        // recorded as coming from this pet.
        if (m_ParentPlayer != null && m_ParentPlayer.IsPassive(E_PASSIVE_SKILL.IncStatStaticTimeAfterStartGame))
        {
            float value = m_ParentPlayer.GetPassiveSkill(E_PASSIVE_SKILL.IncStatStaticTimeAfterStartGame).addvalue;
            
            //Player로 넘긴다.
            BUFF_STATUS pBuffStatus = new BUFF_STATUS();
            pBuffStatus.goAttacker = gameObject;
            pBuffStatus.eType = E_BUFF_TYPE.IncStat;
            pBuffStatus.fLifeTime = 30;
            pBuffStatus.fSkillVal = value;
            pBuffStatus.fGapTime = 1;
            pBuffStatus.fBaseLifeTime = pBuffStatus.fLifeTime;
            m_ParentPlayer.SetBuffStatus(pBuffStatus, null, E_BUFF_POS.None);
        }
    }


    #region Update

    /// <summary>
    /// Runs only while the stage state is Ing. It finishes skill and attack animations, reacts to
    /// interrupting states, catches death, snaps the pet to the ground, and advances buffs,
    /// passives and special movement states.
    /// </summary>
    public virtual void Update()
    {
        if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
        {
            return;
        }

        CheckOutNavigation();

        // The Frenge action counts as finished once the skill01 animation stops playing.
        if (m_action == Action.Frenge && animControler.IsPlaying("skill01") == false)
        {
            m_eSKILL_COMPELET = E_SKILL_COMPELET.End;
        }

        // Being pulled, knocked, stunned or hit interrupts a running skill, so its completion
        // state drops from Ing to None.
        if (m_action == Action.AttackedPull || m_action == Action.knockBack || m_action == Action.knockDown || m_action == Action.Stun || m_action == Action.Dameage)
        {
            if (m_eSKILL_COMPELET == E_SKILL_COMPELET.Ing)
            {
                m_eSKILL_COMPELET = E_SKILL_COMPELET.None;
            }
        }

        // Hp that reaches zero without going through a death branch, for example when other code
        // writes m_hp, is turned into Die here.
        if (IsActorState(E_ACTOR_STATE.Death) == false && m_hp <= 0)
        {
            SetAction(Action.Die);
            return;
        }


        LayerMask layer = (LayerMask)(1 << LayerMask.NameToLayer("GROUND"));
        RaycastHit hitinfo = new RaycastHit();
        // A line from 3 units above to 3 units below the pet, tested against the GROUND layer,
        // sets its height to the ground. With no ground in that range the height stays the same.
        if (Physics.Linecast(transform.position + new Vector3(0, 3, 0), transform.position + new Vector3(0, -3, 0), out hitinfo, (int)layer))
        {
            transform.position = new Vector3(transform.position.x, hitinfo.point.y, transform.position.z);
        }

        UpdateBuffStatus();

        UpdatePassive();

        
        // When an attack animation ends, the AI's attack delay is reset to 0 (PetAI2 in AI test
        // mode, otherwise PetAI) and the pet goes back to Idle.
        if (m_action == Action.Attack1)
        {
            if (animControler.IsPlaying("attack01") == false)
            {
                if (TestManager.Instance.AITest == true)
                {
                    if (this.GetComponent<PetAI2>() != null)
                    {
                        this.GetComponent<PetAI2>().m_CurAttackDelay = 0.0f;
                    }
                }

                else
                {
                    if (this.GetComponent<PetAI>() != null)
                    {
                        this.GetComponent<PetAI>().m_CurAttackDelay = 0.0f;
                    }
                }
                SetAction(Action.Idle);
            }
        }
        else if (m_action == Action.Attack2)
        {
            if (animControler.IsPlaying("attack02") == false)
            {
                if (TestManager.Instance.AITest == true)
                {
                    if (this.GetComponent<PetAI2>() != null)
                    {
                        this.GetComponent<PetAI2>().m_CurAttackDelay = 0.0f;
                    }
                }

                else if (this.GetComponent<PetAI>() != null)
                {
                    this.GetComponent<PetAI>().m_CurAttackDelay = 0.0f;
                }
                SetAction(Action.Idle);
            }
        }

		if(m_action == Action.Fear)
		{
			UpdateFear();
		}

        if (m_action == Action.Levitation)
        {
            UpdateLevitation();
        }

        if (m_action == Action.AttackedPull)
        {
            UpdateAttackedPull();
        }

        
        
        
    }

    #endregion distance


    #region SetExp, GainExp

    /////////////////////////////////////////////////////////////
    // 파트너 로비 순서 변경 후 경험치 및 레벨이 틀어지기 때문에... 함수 추가..
    public void SetCurExp(int exp)         // 현재 경험치 설정
    {
        m_CurExp = exp;
    }

    public void SetMaxExp(int exp)         // 최고 경험치 설정
    {
        m_MaxExp = exp;
    }

    // 경험치를 얻어서 설정하는 함수 입니다.
    public virtual void AddGainExp(int exp)
    {
        if (IsActorState(E_ACTOR_STATE.NotGainExp))
        {
            return;
        }

        //클랜 레벨에 의한 파트너 성장 제한이 걸린다.
        ClanLevel cClanData = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);
        // Once the pet's level reaches the clan level's MaxCharLv, the gain is dropped entirely,
        // including from the running total.
        if (cClanData.MaxCharLv <= m_Level)
        {
            return;
        }
        
        
        m_TotalExp += exp;            // 펫 전체 경험치 증가(어차피 파트너로 채치한다.)
        m_CurExp += exp;              // 현재 경험치 증가

        // 레벨업 체크
        if (m_CurExp > m_MaxExp)
        {
            ++m_Level;                // 레벨 증가
            m_CurExp = 0;             // 경험치 초기화
            ShowLevelUpEffect();

            // 레벨에 따른 최고 경험치 설정
            UserLevel cUserLevel = DataLoader.m_UserLevelList.GetData(m_Level);
            // The next threshold comes from the user level table row for the new level.
            m_MaxExp = cUserLevel.need;                

            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_SetPartnerLevel", m_SkillButtonIndex, m_Level);
        }
    }

    #endregion

    public void ShowLevelUpEffect()
    {
        // A new effect is created only when none is showing. Unity reports a destroyed object as
        // equal to null, so after the two-second Destroy the next level-up can spawn another.
        if (LevelUpEffect == null)
        {
            if (gamemanager.Instance.m_ResLevelUp != null)
            {
                LevelUpEffect = Instantiate(gamemanager.Instance.m_ResLevelUp) as GameObject;
            }

            LevelUpEffect.layer = LayerMask.NameToLayer("GoInDungeon");
            LevelUpEffect.transform.parent = transform;
            LevelUpEffect.transform.localPosition = gamemanager.Instance.m_ResLevelUp.transform.localPosition;
            Destroy(LevelUpEffect, 2f);
        }
    }

    public override void RefreshUIHp()
    {
        // Sends the same event the damage paths use, so the UI rereads this pet's hp.
        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.Pet);
    }

    /// <summary>
    /// Counts every pet in the zone's pet list whose hp is above zero, not only pets with the same
    /// owner. Each entry must carry a Pet component.
    /// </summary>
    public int GetParentAlivePetCount()
    {
        int cnt = 0;
        List<GameObject> list = BiSingleton<ZoneMng>.Instance.GetPetList();
        for(int i = 0; i < list.Count; ++i)
        {
            if(list[i].GetComponent<Pet>().m_hp > 0)
            {
                ++cnt;
            }
        }

        return cnt;
    }


    #region 펫 스킬 공통 함수

    /// <summary>
    /// 스킬 사용시 대상에게 이펙트 생성.
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="nSkillIndex"></param>
    protected void SetEffectApplyTarget(GameObject goTarget, int nSkillIndex)
    {
        // The effect for this skill position is spawned 0.05 above the target. It is not parented
        // to the target and is not destroyed here.
        if (GetComponent<PetSkillEffectByTarget>() != null && GetComponent<PetSkillEffectByTarget>().m_EffectApplyTarget.Length > 0)
        {
            GameObject goEffectApplyTarget = GetComponent<PetSkillEffectByTarget>().m_EffectApplyTarget[nSkillIndex];
            if (goEffectApplyTarget != null)
            {
                GameObject goObject = Instantiate(goEffectApplyTarget) as GameObject;
                goObject.layer = LayerMask.NameToLayer("GoInDungeon");
                goObject.transform.position = goTarget.transform.position + new Vector3(0.0f, 0.05f, 0.0f);
            }

        }
    }

    /// <summary>
    /// 즉정 데미지 스킬 사용.
    /// </summary>
    /// <param name="cPatnerActiveSkillData"></param>
    protected void ImmediatelyDamageSkill(PatnerActiveSkillData cPatnerActiveSkillData, int SkillIndex)
    {
        // Skill damage is the weapon damage raised by the buff percentage, then taken as a
        // percentage of the skill's Damage: weapon 200, buff rate 10 and Damage 150 give 220 × 1.5
        // = 330.
        float damage = (m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;

        E_PET_SKILL_TARGET eTargetType = cPatnerActiveSkillData.eTargetType;

        List<Actor> monsterList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        if (eTargetType == E_PET_SKILL_TARGET.Target)
        {
            Actor pm = null;

            // Single-target skills take the pet AI's target: PetAI2 or PetAI in AI-test mode, PetAI
            // otherwise. With no such AI pm stays null and nothing happens.
            if (TestManager.Instance.AITest == true)
            {
                if (this.GetComponent<PetAI2>() != null)
                {
                    pm = this.GetComponent<PetAI2>().m_target.GetComponent<Actor>();
                }

                else if (this.GetComponent<PetAI>() != null)
                {
                    pm = this.GetComponent<PetAI>().m_target.GetComponent<Actor>();
                }
            }
            else if (this.GetComponent<PetAI>() != null)
            {
                pm = this.GetComponent<PetAI>().m_target.GetComponent<Actor>();
            }

            if(pm != null)
            {
                bool bCritical = false;
                // The target mitigates the raw skill damage first; the result then travels in the
                // SkillDamageInfo to the target's OnSkillDameage.
                float dmg_c = pm.GetDamageCalc(damage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject, null, null, null);

                SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, dmg_c, gameObject.transform.forward);
                pm.OnSkillDameage(cSkillDamageInfo);

                SetEffectApplyTarget(pm.gameObject, SkillIndex);
            }
        }

        else if (eTargetType == E_PET_SKILL_TARGET.AllTarget)
        {
            for (int nm = 0; nm < monsterList.Count; ++nm)
            {
                Actor pm = monsterList[nm];

                if (pm.gameObject.activeInHierarchy == false)
                {
                    continue;
                }
                
				// Buff entries whose BuffTarget is 2 are applied to every active actor on the
				// pet's team, including the pet itself. A BuffTic of 0 or less becomes a 1-second
				// gap.
				for (int j = 0; j < 3; ++j)
                {					
					//BuffTarget바로 펫 자신에게 셀프일때 호출..
					if(GetComponent<Actor>().m_eTeam != pm.m_eTeam) continue;
					
					if (cPatnerActiveSkillData.BuffTarget[j] == 2) //Self
					{
						BUFF_STATUS pBUFF_STATUS = new BUFF_STATUS();
                        pBUFF_STATUS.goAttacker = gameObject;
						pBUFF_STATUS.fLifeTime = cPatnerActiveSkillData.BuffTime[j];
						pBUFF_STATUS.fSkillVal = cPatnerActiveSkillData.BuffValue[j];
						pBUFF_STATUS.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
						if (cPatnerActiveSkillData.BuffTic[j] > 0)
						{
							pBUFF_STATUS.fGapTime = cPatnerActiveSkillData.BuffTic[j];
						}
						else
						{
							pBUFF_STATUS.fGapTime = 1;
						}
						pBUFF_STATUS.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[j];
						pm.SetBuffStatus(pBUFF_STATUS, null, E_BUFF_POS.None);
					}
				}
				

                // Enemies qualify within AtkArea of a point AtkAreaOffset ahead of the pet. The
                // angle is then measured from the pet itself: an AtkAngle of 60 covers a
                // 120-degree cone.
                if (GetComponent<Actor>().m_eTeam != pm.m_eTeam && Vector3.Distance(transform.position + (transform.forward * cPatnerActiveSkillData.AtkAreaOffset), pm.transform.position) < cPatnerActiveSkillData.AtkArea)
                {
                    Vector3 dir = (pm.transform.position - gameObject.transform.position);
                    Vector3 dirn = dir; dirn.Normalize();

                    //Dir
                    if (Vector3.Angle(transform.forward, dirn) > cPatnerActiveSkillData.AtkAngle)
                    {
                        continue;
                    }
                    

                    bool bCritical = false;
                    float dmg_c = pm.GetDamageCalc(damage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject, null, null, null);

                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, dmg_c, gameObject.transform.forward);
                    pm.OnSkillDameage(cSkillDamageInfo);
                    
                    SetEffectApplyTarget(pm.gameObject, SkillIndex);
                }
            }
        }

        else if (eTargetType == E_PET_SKILL_TARGET.RandomTarget)
        {
            List<Actor> SkillTarget = new List<Actor>();
            for (int nm = 0; nm < monsterList.Count; ++nm)
            {
                if (m_eTeam == monsterList[nm].m_eTeam)
                {
                    continue;
                }

                // Candidates are enemies within AtkArea, inclusive, of the pet. Unlike AllTarget,
                // inactive actors are not filtered out.
                if (Vector3.Distance(transform.position, monsterList[nm].transform.position) <= cPatnerActiveSkillData.AtkArea)
                {
                    SkillTarget.Add(monsterList[nm]);
                }
            }

            if (SkillTarget.Count == 0)
            {
                return;
            }

            // The integer Random.Range excludes its upper bound, so every candidate has an equal
            // chance.
            int rnd = UnityEngine.Random.Range(0, SkillTarget.Count);
            Actor pm = SkillTarget[rnd];
            
            bool bCritical = false;
            float dmg_c = pm.GetDamageCalc(damage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, gameObject, null, null, null);

            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, dmg_c, gameObject.transform.forward);
            pm.OnSkillDameage(cSkillDamageInfo);

            SetEffectApplyTarget(pm.gameObject, SkillIndex);
        }
    }

    /// <summary>
    /// 탄환 형태의 펫 스킬.
    /// </summary>
    /// <param name="cPatnerActiveSkillData"></param>
    protected void BulletSkill(PatnerActiveSkillData cPatnerActiveSkillData, int SkillIndex)
    {
        E_PET_BULLET_TYPE eBulletType = E_PET_BULLET_TYPE.Straight;
        if (GetComponent<PetBulletInfo>() != null)
        {
            // Without PetBulletInfo the type stays Straight, but both branches then return without
            // firing.
            eBulletType = GetComponent<PetBulletInfo>().m_eBulletType;
        }

        float damage = (m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;

        if (eBulletType == E_PET_BULLET_TYPE.Straight)
        {
            if (GetComponent<PetBulletInfo>() == null)
            {
                return;
            }

            GameObject goBulletPos = GetComponent<PetBulletInfo>().m_BulletPostion;
            GameObject goBulletRes = GetComponent<PetBulletInfo>().m_BulletRes;

            GameObject pobj = goBulletRes;

            GameObject obj = Instantiate(pobj) as GameObject;
            obj.transform.position = goBulletPos.transform.position;
            obj.transform.rotation = goBulletPos.transform.rotation;

            Vector3 vRot = goBulletPos.transform.eulerAngles;
            obj.layer = LayerMask.NameToLayer("GoInDungeon");
     
            // The shot travels from the pet's centre through the muzzle object. If the two
            // coincide, the direction falls back to the pet's forward vector.
            Vector3 direct = -(transform.position - goBulletPos.transform.position).normalized;
            if (direct == Vector3.zero)
            {
                direct = transform.forward;
            }
			
            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            // Bullet damage is not mitigated here. The projectile carries the raw skill damage in
            // its SkillDamageInfo.
            cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, damage, gameObject.transform.forward);

            if (obj.GetComponent<ShotObject>() != null)
            {
                ShotObject cShotObject = obj.GetComponent<ShotObject>();
                cShotObject.cSkillDamageInfo = cSkillDamageInfo;
                cShotObject.enabled = true;
                // The direction is flattened to the ground plane, so shots always travel level.
                cShotObject.m_dir = new Vector3(direct.x, 0.0f, direct.z);
                cShotObject.m_limit = 3;
                cShotObject.m_speed = 12;
                cShotObject.goShotter = gameObject;
                cShotObject.m_Team = m_eTeam;
            }
            else
            {
                // A prefab without ShotObject gets an EffectShooter instead and no damage info is
                // attached to it.
                EffectShooter c = obj.AddComponent<EffectShooter>();
                c.goShotter = gameObject;
            }
    
            Quaternion qRot = new Quaternion(0, 0, 0, 0);
            // Yaw comes from atan2 of the flattened direction: along +x it is 0, along +z it is
            // -90 degrees.
            qRot.eulerAngles = new Vector3(0, -(Mathf.Atan2(direct.z, direct.x) * 180.0f / (float)Math.PI), 0);
            obj.transform.localRotation = qRot;
        }

        else
        {
            if (GetComponent<PetBulletInfo>() == null)
            {
                return;
            }

            GameObject goBulletPos = GetComponent<PetBulletInfo>().m_BulletPostion;
            GameObject goBulletRes = GetComponent<PetBulletInfo>().m_BulletRes;

            GameObject pobj = goBulletRes;

            GameObject obj = Instantiate(pobj) as GameObject;
            obj.transform.position = goBulletPos.transform.position;
            obj.transform.localRotation = goBulletPos.transform.rotation;
            obj.layer = LayerMask.NameToLayer("GoInDungeon");

            Vector3 oritation = -(transform.position - goBulletPos.transform.position).normalized;
			
            SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
            cSkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, damage, gameObject.transform.forward);

            // This branch needs the bullet prefab to carry ShotObject and has no fallback for a
            // zero direction.
            ShotObject cShotObject = obj.GetComponent<ShotObject>();
            cShotObject.cSkillDamageInfo = cSkillDamageInfo;
            cShotObject.enabled = true;
            cShotObject.m_dir = new Vector3(oritation.x, 0.0f, oritation.z);
            cShotObject.m_limit = 3;
            cShotObject.m_speed = 12;
            cShotObject.goShotter = gameObject;

            Quaternion qRot = new Quaternion(0, 0, 0, 0);
            qRot.eulerAngles = new Vector3(0, -(Mathf.Atan2(oritation.z, oritation.x) * 180.0f / (float)Math.PI), 0);
            obj.transform.localRotation = qRot;
        }
    }

    /// <summary>
    /// 힐
    /// </summary>
    /// <param name="cPatnerActiveSkillData"></param>
    protected void HealSkill(PatnerActiveSkillData cPatnerActiveSkillData, int SkillIndex)
    {
        // The heal amount uses the same formula as skill damage and skips mitigation.
        float damage = (m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;

        E_PET_SKILL_TARGET eTargetType = cPatnerActiveSkillData.eTargetType;

        List<Actor> monsterList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

        GameObject resobj = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", false);

        GameObject sfxObj;

        if (eTargetType == E_PET_SKILL_TARGET.Target)
        {
            // A single-target heal goes to the actor returned by GetMinHpActor for this team, and
            // only if it is a living ally.
            Actor pm = BiSingleton<ZoneMng>.Instance.GetMinHpActor(this, m_eTeam, 9999f);

            if (pm != null && m_eTeam == pm.m_eTeam && pm.m_hp > 0 && pm.IsActorState(E_ACTOR_STATE.Death) == false)
            {
                pm.m_hp += damage;

                sfxObj = Instantiate(resobj) as GameObject;
                sfxObj.layer = LayerMask.NameToLayer("GoInDungeon");
                sfxObj.transform.position = pm.transform.position;

                // Hp is capped at full, but the HUD still shows the whole heal: 900 of 1000 healed
                // by 330 ends at 1000 and shows 330.
                if (pm.m_fullhp < pm.m_hp)
                {
                    pm.m_hp = pm.m_fullhp;
                }

                pm.DamageHud(false, damage, putnum.PutnumType.HealType);
                pm.RefreshUIHp();
            }
        }
        else if (eTargetType == E_PET_SKILL_TARGET.AllTarget)
        {
            for (int nm = 0; nm < monsterList.Count; ++nm)
            {
                Actor pm = monsterList[nm];

                // Only negative hp is skipped here. Actors at exactly 0 pass, but the hp > 0 test
                // below keeps them from being healed.
                if(pm.m_hp < 0)
                {
                    continue;
                }

                if (pm.gameObject.activeInHierarchy == false)
                {
                    continue;
                }
                
                //BuffTarget바로 펫 자신에게 셀프일때 호출..
				for (int j = 0; j < 3; ++j)
                {					
					if(GetComponent<Actor>().m_eTeam != pm.m_eTeam) continue;

					if (cPatnerActiveSkillData.BuffTarget[j] == 2) //Self
					{
						BUFF_STATUS pBUFF_STATUS = new BUFF_STATUS();
                        pBUFF_STATUS.goAttacker = gameObject;
						pBUFF_STATUS.fLifeTime = cPatnerActiveSkillData.BuffTime[j];
						pBUFF_STATUS.fSkillVal = cPatnerActiveSkillData.BuffValue[j];
						pBUFF_STATUS.eDamageType = (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType;
						if (cPatnerActiveSkillData.BuffTic[j] > 0)
						{
							pBUFF_STATUS.fGapTime = cPatnerActiveSkillData.BuffTic[j];
						}
						else
						{
							pBUFF_STATUS.fGapTime = 1;
						}
						pBUFF_STATUS.eType = (E_BUFF_TYPE)cPatnerActiveSkillData.Buff[j];
						pm.SetBuffStatus(pBUFF_STATUS, null, E_BUFF_POS.None);
					}
				}

                // Area heals reach every living ally within AtkArea of the pet itself, with no
                // angle or offset.
                if (GetComponent<Actor>().m_eTeam == pm.m_eTeam && Vector3.Distance(transform.position, pm.transform.position) < cPatnerActiveSkillData.AtkArea && pm.m_hp > 0 && pm.IsActorState(E_ACTOR_STATE.Death) == false)
                {
                    pm.m_hp += damage;

                    sfxObj = Instantiate(resobj) as GameObject;
                    sfxObj.layer = LayerMask.NameToLayer("GoInDungeon");
                    sfxObj.transform.position = pm.transform.position;

                    if (pm.m_fullhp < pm.m_hp)
                    {
                        pm.m_hp = pm.m_fullhp;
                    }
                    pm.DamageHud(false, damage, putnum.PutnumType.HealType);
                    pm.RefreshUIHp();
                }
            }
        }
    }

    /// <summary>
    /// Returns the same pre-mitigation skill damage the skill methods compute, without casting
    /// anything.
    /// </summary>
    public float GeAttackDamage(PatnerActiveSkillData cPatnerActiveSkillData)
    {
        return (m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * cPatnerActiveSkillData.Damage * 0.01f;
    }
    #endregion
        
    public override void DecCoolDown(float fSec)
    {
        List<AiSkillInfo> ai = null;

        ai = gamemanager.Instance.GetPetSkillList(gameObject);

        if (ai != null)
        {
            for (int i = 0; i < ai.Count; ++i)
            {
                // Adds fSec to every pet skill's curcooltime before the base cooldown handling
                // runs.
                ai[i].curcooltime += fSec;
            }
        }

        base.DecCoolDown(fSec);
    }

    public virtual int GetSummonCnt()
    {
        return 0;
    }

    public override void Reset()
    {
        base.Reset();
        List<AiSkillInfo> ai = null;

        ai = gamemanager.Instance.GetPetSkillList(gameObject);

        if (ai != null)
        {
            for (int i = 0; i < ai.Count; ++i)
            {
                // Use counts are refilled, and each cooldown starts at half of RunCondition: 10
                // starts at 5, so the first use comes sooner than a full cycle.
                ai[i].RunCount = ai[i].MaxRunCount;
                ai[i].curcooltime = ai[i].RunCondition * .5f;
            }
        }

        // Passives are reapplied after every reset.
        OnPassive();
    }

}
