/*
 * Runs an arena match between the local player and a battle player. Start gives each player a
 * pet-swap cooldown of 3 seconds and initializes the arena buffs. Update watches for one side
 * whose player and pets in slots 0-3 are all dead; it then ends the arena buffs once and sends the
 * result to the UI after 3 seconds. UpdateBattleBuff waits for the Ing state and applies arena
 * skill effects to both players and their pets. UpdateAIChangePet swaps a low-health active pet
 * for the reserve pet with the most HP, using the shared cooldown dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class BattleClearCondition : MonoBehaviour
{
    /// <summary>
    /// Set to true once a result is sent, so the end handling runs only once.
    /// </summary>
    bool isCheckEnd = false;

    /// <summary>
    /// Pet-swap cooldown in seconds for each player. UpdateCoolTime counts it down to 0, and a swap
    /// sets it to 10.
    /// </summary>
    Dictionary<Player, float> _dicTime = new Dictionary<Player, float>();

    public GameObject[] _gamePos = new GameObject[2];

    void Start()
    {
        // Dictionary.Add throws if either player is null or if both refer to the same object.
        _dicTime.Add(gamemanager.Instance.localplayer, 3.0f);
        _dicTime.Add(gamemanager.Instance.battlePlayer, 3.0f);

        gamemanager.Instance.ArenaBuffInit();
    }

    private float _battleGameTime = 0.0f;
    private bool isBuff = false;
    
    void UpdateBuff(Player user, int skillID)
    {
        if (user == null)
            return;

        MobSkillData pet_data = DataLoader.m_MonsterSkillDataList.GetData(skillID);
        if (pet_data == null)
            return;

        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
        {
            // Skips effect slots that have no effect type and no lifetime. BleedInc and
            // ShootSingle effects are never applied here.
            if (pet_data.effecttype[i] == 0 && pet_data.effectlifetime[i] <= 0.0f)
                continue;

            if (pet_data.effecttype[i] == (int)E_BUFF_TYPE.BleedInc ||
                pet_data.effecttype[i] == (int)E_BUFF_TYPE.ShootSingle)
                continue;

            BUFF_STATUS buff = new BUFF_STATUS();
            buff.nSkillID = skillID;
            buff.fLifeTime = pet_data.effectlifetime[i];
            buff.fSkillVal = pet_data.effectvalue[i];
            buff.goAttacker = null;

            // A tick of 0 or less falls back to a gap of 1 second.
            if (pet_data.effecttic[i] > 0.0f)
                buff.fGapTime = pet_data.effecttic[i];
            else
                buff.fGapTime = 1.0f;

            buff.fBaseLifeTime = buff.fLifeTime;

            if (buff.nSkillID == (int)SKILL_ID.PLAYER_ARENA || buff.nSkillID == (int)SKILL_ID.PET_ARENA)
                buff.eType = (E_BUFF_TYPE)pet_data.effecttype[i];
            else
                buff.eType = (E_BUFF_TYPE)pet_data.effecttype[i];

            user.SetBuffStatus(buff.Clone());
        }
    }

    IEnumerator UpdateBattleBuff()
    {
        // 게임이 시작하기 전까지 너무 돌아서 게임 시작후 호출되도록 변경
        while (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
        {
            yield return null;
        }

        UpdateBuff(gamemanager.Instance.localplayer, (int)SKILL_ID.PLAYER_ARENA);
        for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
        {
            if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
                continue;

            if (gamemanager.Instance.localplayer.m_lstPet[i].script == null)
                continue;

            UpdateBuff(gamemanager.Instance.localplayer.m_lstPet[i].script, (int)SKILL_ID.PET_ARENA);
        }

        UpdateBuff(gamemanager.Instance.battlePlayer, (int)SKILL_ID.PLAYER_ARENA);
        for (int i = 0; i < gamemanager.Instance.battlePlayer.m_lstPet.Count; ++i)
        {
            if (gamemanager.Instance.battlePlayer.m_lstPet[i] == null)
                continue;

            if (gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
                continue;

            UpdateBuff(gamemanager.Instance.battlePlayer.m_lstPet[i].script, (int)SKILL_ID.PET_ARENA);
        }
    }

    void AddDicPos(Player user)
    {
    }

    /// <summary>
    /// Subtracts the frame time from both cooldowns and clamps at 0; for example, 0.01 left minus
    /// 0.016 becomes 0.
    /// </summary>
    void UpdateCoolTime()
    {
        if (_dicTime.ContainsKey(gamemanager.Instance.localplayer) == true)
        {
            _dicTime[gamemanager.Instance.localplayer] -= Time.deltaTime;
            if (_dicTime[gamemanager.Instance.localplayer] < 0.0f)
                _dicTime[gamemanager.Instance.localplayer] = 0.0f;
        }

        if (_dicTime.ContainsKey(gamemanager.Instance.battlePlayer) == true)
        {
            _dicTime[gamemanager.Instance.battlePlayer] -= Time.deltaTime;
            if (_dicTime[gamemanager.Instance.battlePlayer] < 0.0f)
                _dicTime[gamemanager.Instance.battlePlayer] = 0.0f;
        }
    }
    void Update()
    {
        if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
            return;

        if (isCheckEnd == true)
            return;

        // Both sides are checked every frame. If both die in the same frame, the UI receives
        // battleUserDie as true.
        bool localUserDie = IsLocalUserDie();
        bool battleUserDie = IsBattleUserDie();

        if (localUserDie == true || battleUserDie == true)
        {
            isCheckEnd = true;
            gamemanager.Instance.ArenaBuffEnd();
			BiSingleton<UIMgr>.Instance.SendEvent(3.0f, "INGAME_BattleResult", battleUserDie, null);
        }
    }

    void UpdateAIChangePet(Player user, bool isUISend)
    {
        // Does nothing while the cooldown is above 0. The user must be a key in _dicTime, or the
        // indexer throws.
        if (_dicTime[user] > 0.0f)
            return;

        int changeIndex = -1;

        // Slots 0-2 hold the active pets. The first living one whose hp_ratio is above 0 and at
        // most 0.3 is picked for replacement.
        for (int i = 0; i < 3; ++i)
        {
            if (user.m_lstPet[i] == null)
                continue;

            if (user.m_lstPet[i].script == null)
                continue;

            if (user.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death) == true)
                continue;

            float hp_ratio = (user.m_lstPet[i].script.m_hp) / (user.m_lstPet[i].script.m_fullhp);

            if (hp_ratio > 0 && hp_ratio <= 0.3f)
            {
                changeIndex = i;
                break;
            }
        }

        if (changeIndex == -1)
            return;

        // Slots 3-5 hold the reserve pets; the reserve with the highest m_hp is brought in.
        List<Pet> lstTemp = new List<Pet>();

        for (int i = 3; i < 6; ++i)
        {
            if (user.m_lstPet[i] == null)
                continue;

            if (user.m_lstPet[i].script == null)
                continue;

            lstTemp.Add(user.m_lstPet[i].script);
        }

        if (lstTemp.Count == 0)
            return;

        // Sorts by m_hp in descending order. The comparer never returns 0, so the order of ties is
        // not fixed.
        lstTemp.Sort((Pet src, Pet dest) =>
        {
            if (src.m_hp > dest.m_hp)
                return -1;

            return 1;
        });

		// Finds the slot of the chosen reserve pet by comparing references.
		int temp = -1;
		for(int i=3; i<6;i++)
		{
			if( null == user.m_lstPet[i] )
				continue;

			if(user.m_lstPet[i].script == lstTemp[0])
				temp = i;

		}

        // The 10-second cooldown starts before the swap, so no further swap can trigger for this
        // user until it runs out.
        _dicTime[user] = 10.0f;

        // With isUISend, the swap is passed to the UI as an INGAME_ChangePet event carrying both
        // slot indices; otherwise it is done here.
        if (isUISend == true)
        {
			BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ChangePet", changeIndex, temp);
        }
        else
        {
            user.m_lstPet.Swap(changeIndex, temp);

            // changeIndex is below 3 and temp is 3 or more. After the swap, the lower slot holds
            // the incoming reserve, which is positioned and shown, and the higher slot holds the
            // outgoing pet, which is hidden behind a summon effect.
            int first = Mathf.Min(changeIndex, temp);
            int second = Mathf.Max(changeIndex, temp);

            if (user.m_lstPet[second] != null && user.m_lstPet[second].script != null)
            {
                Instantiate(gamemanager.Instance.sumonEffect, user.m_lstPet[second].script.transform.position, gamemanager.Instance.sumonEffect.transform.localRotation);
                user.m_lstPet[second].script.gameObject.SetActive(false);
            }

            if (user.m_lstPet[first] != null && user.m_lstPet[first].script != null)
            {
                Vector3 position = gamemanager.Instance.GetUserPopsition(user.m_lstPet[first].script);

                user.m_lstPet[first].script.transform.position = position;
                user.m_lstPet[first].script.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The local side counts as dead when the player is null, or when the player is dead and every
    /// non-null pet in slots 0-3 is also dead.
    /// </summary>
    bool IsLocalUserDie()
    {
        if (gamemanager.Instance.localplayer == null)
            return true;

        // 플레이어가 살아 있으면 false
        if (gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.Death) == false)
            return false;

        // 펫중에 한마리라도 살아 있으면 false
        for (int i = 0; i < 4; ++i)
        {
            if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
                continue;

            if (gamemanager.Instance.localplayer.m_lstPet[i].script == null)
                continue;

            if (gamemanager.Instance.localplayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death) == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Applies the same rule as IsLocalUserDie to battlePlayer.
    /// </summary>
    bool IsBattleUserDie()
    {
        if (gamemanager.Instance.battlePlayer == null)
            return true;

        // 플레이어가 살아 있으면 false
        if (gamemanager.Instance.battlePlayer.IsActorState(E_ACTOR_STATE.Death) == false)
            return false;

        // 펫중에 한마리라도 살아 있으면 false
        for (int i = 0; i < 4; ++i)
        {
            if (gamemanager.Instance.battlePlayer.m_lstPet[i] == null)
                continue;

            if (gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
                continue;

            if (gamemanager.Instance.battlePlayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death) == false)
                return false;
        }

        return true;
    }
}
