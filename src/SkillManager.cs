/*
 * Builds damage payloads and handles local-player death and cooldown cuts for heroes.
 * SkillDamageInfo gathers effect slots, extra effect, knockback and attacker data from one of
 * three skill sources and adds the shooter, team, damage and facing. Hero's Die handling spawns a
 * dead dummy that takes over the local-player slot and adopts the pets, keeping the dead hero in
 * tempLocalPlayer. DecCoolDown pushes the same seconds into friend skill timers, the attack AI,
 * global skill delays (local player only) and then the base class.
 */
#define DEBUG_WITH_PAWN
#define ADD_SKILL_EFFECT 
#define SOUND_NAME_IS_KEY

using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillDamageInfo
{
    public GameObject goShotter;
    public E_TEAM m_eTeam;
    public E_DAMAGE_TYPE DamageType;

    /// <summary>
    /// Parallel arrays indexed by effect slot: slot i's type, value, lifetime, tick and target all
    /// live at index i in these five arrays.
    /// </summary>
    public E_SKILL_EFFECT_TYPE[] eEffectType = new E_SKILL_EFFECT_TYPE[skillinfo.MAX_SKILL_EFFECT];
    public float[] nEffectValue = new float[skillinfo.MAX_SKILL_EFFECT];
    public float[] nEffectLifeTime = new float[skillinfo.MAX_SKILL_EFFECT];
    public float[] EffectTic = new float[skillinfo.MAX_SKILL_EFFECT];
    public E_SKILL_TARGET_TYPE[] TargetType = new E_SKILL_TARGET_TYPE[skillinfo.MAX_SKILL_EFFECT];
    public E_ADD_EFFECT AddEffect = E_ADD_EFFECT.None;
    public float AddEffectValue;
    public float AddEffectPower;
    public float KnockBackDist;
    public float Damage;
    public float DamageRate;

    public bool bCritical;
    public int skillid;
    public bool bDamageMotion = true;

    public Vector3 AttackerForward;
    public skillinfo m_skillinfo;
    //---------------------------------------------------------------------------------------------
    //constructor
    public SkillDamageInfo()
    {

    }

    /// <summary>
    /// Copies array elements into this instance's own arrays, so later edits to either object stay
    /// separate. Clone, by contrast, hands the same array instances to the new object.
    /// </summary>
    public SkillDamageInfo(SkillDamageInfo _skillInfo)
    {
        DamageType = _skillInfo.DamageType;

        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
        {
            eEffectType[i] = _skillInfo.eEffectType[i];
            nEffectValue[i] = _skillInfo.nEffectValue[i];
            nEffectLifeTime[i] = _skillInfo.nEffectLifeTime[i];
            EffectTic[i] = _skillInfo.EffectTic[i];
            TargetType[i] = _skillInfo.TargetType[i];
        }

        AddEffect = _skillInfo.AddEffect;
        AddEffectValue = _skillInfo.AddEffectValue;
        AddEffectPower = _skillInfo.AddEffectPower;
        KnockBackDist = _skillInfo.KnockBackDist;

        goShotter = _skillInfo.goShotter;
        m_eTeam = _skillInfo.m_eTeam;
        Damage = _skillInfo.Damage;
        AttackerForward = _skillInfo.AttackerForward;
        DamageRate = _skillInfo.DamageRate;
        bCritical = _skillInfo.bCritical;
        skillid = _skillInfo.skillid;
        bDamageMotion = _skillInfo.bDamageMotion;
        m_skillinfo = _skillInfo.m_skillinfo;
    }

    /// <summary>
    /// With a null skill only the attacker fields are written, so the effect fields keep whatever
    /// they held before. DamageRate, bCritical and bDamageMotion are never touched here.
    /// </summary>
    public void Set(skillinfo _skillInfo, GameObject _goShotter, E_TEAM _eTeam, float fDamage, Vector3 _AttackerForward)
    {
        if (_skillInfo != null)
        {
            m_skillinfo = _skillInfo;
            skillid = _skillInfo.id;
            DamageType = _skillInfo.DamageType;

            for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
            {
                eEffectType[i] = _skillInfo.eEffectType[i];
                nEffectValue[i] = _skillInfo.nEffectValue[i];
                nEffectLifeTime[i] = _skillInfo.nEffectLifeTime[i];
                EffectTic[i] = _skillInfo.nEffectTic[i];
                TargetType[i] = _skillInfo.TargetType[i];
            }

            AddEffect = _skillInfo.AddEffect;
            AddEffectValue = _skillInfo.AddEffectValue;
            AddEffectPower = _skillInfo.AddEffectPower;
            KnockBackDist = _skillInfo.KnockBackDist;
        }

        goShotter = _goShotter;
        m_eTeam = _eTeam;
        Damage = fDamage;
        AttackerForward = _AttackerForward;
    }

    /// <summary>
    /// Unlike the skillinfo overload, this leaves skillid and m_skillinfo unchanged. The loop
    /// covers exactly three slots whatever MAX_SKILL_EFFECT is, so any higher slots keep their old
    /// values.
    /// </summary>
    public void Set(bossskill _skillInfo, GameObject _goShotter, E_TEAM _eTeam, float fDamage, Vector3 _AttackerForward)
    {
        DamageType = (E_DAMAGE_TYPE)_skillInfo.mobskilldata.damagetype;

        for (int i = 0; i < 3; ++i)
        {
            eEffectType[i] = (E_SKILL_EFFECT_TYPE)_skillInfo.mobskilldata.effecttype[i];
            nEffectValue[i] = _skillInfo.mobskilldata.effectvalue[i];
            nEffectLifeTime[i] = _skillInfo.mobskilldata.effectlifetime[i];
            EffectTic[i] = _skillInfo.mobskilldata.effecttic[i];
            TargetType[i] = (E_SKILL_TARGET_TYPE)_skillInfo.mobskilldata.effecttarget[i]; 
        }

        AddEffect = (E_ADD_EFFECT)_skillInfo.mobskilldata.addeffecttype;
        AddEffectValue = _skillInfo.mobskilldata.addeffectvalue;
        AddEffectPower = _skillInfo.mobskilldata.addeffectPower;
        KnockBackDist = _skillInfo.mobskilldata.knockbackdist;

        goShotter = _goShotter;
        m_eTeam = _eTeam;
        Damage = fDamage;
        AttackerForward = _AttackerForward;

        // Only a stored 1 enables the damage motion; 0, 2 or any other value gives false.
        bDamageMotion = _skillInfo.mobskilldata.bDamageMotion == 1 ? true : false;
    }

    public void Set(PatnerActiveSkillData _skillInfo, GameObject _goShotter, E_TEAM _eTeam, float fDamage, Vector3 _AttackerForward)
    {
        DamageType = (E_DAMAGE_TYPE)_skillInfo.DamageType;

        for (int i = 0; i < 3; ++i)
        {
            eEffectType[i] = (E_SKILL_EFFECT_TYPE)_skillInfo.Buff[i];
            // The int cast drops any fraction before the value is stored as float, e.g. 2.7 is
            // kept as 2.
            nEffectValue[i] = (int)_skillInfo.BuffValue[i];
            nEffectLifeTime[i] = _skillInfo.BuffTime[i];
            EffectTic[i] = _skillInfo.BuffTic[i];

            TargetType[i] = (E_SKILL_TARGET_TYPE)_skillInfo.BuffTarget[i];
        }

        AddEffect = (E_ADD_EFFECT)_skillInfo.SubBuff;
        AddEffectValue = _skillInfo.SubBuffValue;
        AddEffectPower = _skillInfo.SubBuffPw;
        KnockBackDist = _skillInfo.KnockDist;

        goShotter = _goShotter;
        m_eTeam = _eTeam;
        Damage = fDamage;
        AttackerForward = _AttackerForward;

        bDamageMotion = _skillInfo.bDamageMotion == 1 ? true : false;
    }

    /// <summary>
    /// Scalar fields are copied, but the five effect arrays are shared by reference, so writing
    /// nEffectValue[0] on the clone also changes the source.
    /// </summary>
    public SkillDamageInfo Clone()
    {
        return new SkillDamageInfo()
        {
            goShotter = goShotter,
            m_eTeam = m_eTeam,
            DamageType = DamageType,
            eEffectType = eEffectType,
            nEffectValue = nEffectValue,
            nEffectLifeTime = nEffectLifeTime,
            EffectTic = EffectTic,
            TargetType = TargetType,
            AddEffect = AddEffect,
            AddEffectValue = AddEffectValue,
            AddEffectPower = AddEffectPower,
            KnockBackDist = KnockBackDist,
            Damage = Damage,
            DamageRate = DamageRate,
            bCritical = bCritical,
            skillid = skillid,

            AttackerForward = AttackerForward,
            bDamageMotion = bDamageMotion,
            m_skillinfo = m_skillinfo,

        };
    }
}

public class Hero : Player
{
    /// <summary>
    /// A dead actor ignores every later action, so a repeated Die cannot spawn a second dummy.
    /// </summary>
    public override void SetAction(Action action)
    {
        if (IsActorState(E_ACTOR_STATE.Death))
        {
            return;
        }

        base.SetAction(action);

        switch (action)
        {
            case Action.Die:
                {
                    // Only the local player's death spawns a dummy; other heroes just run the base
                    // Die handling.
                    if (this == gamemanager.Instance.localplayer)
                    {
                        // 더미 플레이어 소환
                        // 펫까지 달린 더미여야함
                        MakeDummyPlayer();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Spawns the dummy at the hero's position and rotation, already in the Death state, and moves
    /// every non-null pet onto it. It then makes the dummy the local player, after the old one is
    /// kept in tempLocalPlayer.
    /// </summary>
    private void MakeDummyPlayer()
    {
        GameObject obj = Resources.Load("DummyPlayer") as GameObject;
        GameObject newDummy = UnityEngine.Object.Instantiate(obj, transform.position, transform.rotation) as GameObject;

        dummyplayer newDummyPlayer = newDummy.GetComponent<dummyplayer>();
        newDummyPlayer.isEditor = false;
        newDummyPlayer.isRender = false;

        // The dummy points at the same player data object as the dying local player rather than a
        // copy.
        newDummyPlayer.player = gamemanager.Instance.localplayer.player;

        newDummy.AddComponent<AutoPlay>();
        newDummyPlayer.AddActorState(E_ACTOR_STATE.Death);
        newDummyPlayer.SetAction(Action.Idle);

        for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
        {
            // Entries are added before the null check, so the dummy's pet list keeps the same
            // length and indices even when a pet slot is empty.
            newDummyPlayer.m_lstPet.Add(gamemanager.Instance.localplayer.m_lstPet[i]);

            if (gamemanager.Instance.localplayer.m_lstPet[i] == null || gamemanager.Instance.localplayer.m_lstPet[i].script == null)
                continue;

            Pet pet = gamemanager.Instance.localplayer.m_lstPet[i].script;
            pet.m_ParentPlayer = newDummyPlayer;

            // pet이 놀고있지 않으려면 AI를 돌려줄만한 무언가가 있어야하지만
            // 그냥 둬도 된다고 함.
            if (TestManager.Instance.AITest)
            {
                PetAI2 petAi = pet.gameObject.GetComponent<PetAI2>();
                petAi.parent = newDummyPlayer.gameObject;
            }
            else
            {
                PetAI petAi = pet.gameObject.GetComponent<PetAI>();
                petAi.parent = newDummyPlayer.gameObject;
            }
            
        }

        // Runs while localplayer still points at the dead hero.
        gamemanager.Instance.ChangeFriendParent(newDummyPlayer.gameObject);
		// This must happen before the next line overwrites localplayer, otherwise the dead hero's
		// reference would be lost.
		gamemanager.Instance.tempLocalPlayer = gamemanager.Instance.localplayer;
        gamemanager.Instance.localplayer = newDummyPlayer;
    }

    /// <summary>
    /// Each timer here moves forward by adding fSec to its elapsed time rather than counting down a
    /// remaining time; e.g. a curcooltime of 1.5 with fSec 2 becomes 3.5.
    /// </summary>
    public override void DecCoolDown(float fSec)
    {
        var fList = gamemanager.Instance.GetFriendSkillList(this.gameObject);
        if (fList != null)
        {
            foreach (KeyValuePair<string, AiSkillInfo> item in fList)
            {
                item.Value.curcooltime += fSec;
            }
        }

        var ai = this.GetComponent<AutoPlay>();
        if (ai != null)
        {
            // Indexes the AI list by the ATTACK state value; the as-cast gives null when that
            // entry is not an AttackAI, and the cut is then skipped.
            var attackAI = ai.mAiList[(int)(E_AISTATE.ATTACK)] as AttackAI;
            if (attackAI != null)
                attackAI.DecCoolDownAll(fSec);
        }

        // Global skill delays are only cut for whichever object is currently the local player.
        // After a death that is the dummy, not this hero.
        if (this == gamemanager.Instance.localplayer)
            gamemanager.Instance.AllSkillDelayClear(string.Empty, fSec);

        // The base reduction runs last, after the friend, attack-AI and global timers have been
        // advanced.
        base.DecCoolDown(fSec);
    }
}
