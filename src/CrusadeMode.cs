/*
 * Prepares a crusade run on a dungeon map. The local player goes to the map's start point, and
 * party members and pets are moved there on the Blue team. The HP of the player, the listed pets
 * and every zone monster is scaled from percentages in m_CrusaderData. SetBuff then applies the
 * crusade buffs to each actor. Load runs as a coroutine from Awake: it sets the game state to
 * Init, finishes setup, waits one frame, sets the state to Start and destroys this object.
 */
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

class CrusadeMode : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(Load());
    }

    private void Start()
    {

    }



    private IEnumerator Load()
    {
        DungeonManager.SetGameState(E_GAME_STATE.Init);

        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;

        gamemanager.Instance.localplayer.enableControl(true);

        gamemanager.Instance.localplayer.m_Level = NetDataManager.Instance.playCharacter.LV;

        Vector3 vStartPos = Vector3.zero;

        // If the map has no start point, the player keeps its current position and rotation. A
        // hunter's Hawkeye eagle is moved to the start point as well, but only when both the
        // component and the eagle exist.
        if (BiSingleton<DungeonMap>.Instance.GetStartPoint(ref vStartPos) == true)
        {
            Vector3 vRotation = BiSingleton<DungeonMap>.Instance.GetStartPointRotation();

            gamemanager.Instance.localplayer.transform.position = vStartPos;
            gamemanager.Instance.localplayer.transform.eulerAngles = vRotation;

            if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
            {
                if (gamemanager.Instance.localplayer.gameObject.GetComponent<Hawkeye>() != null)
                {
                    if (gamemanager.Instance.localplayer.gameObject.GetComponent<Hawkeye>().eagle != null)
                    {
                        gamemanager.Instance.localplayer.gameObject.GetComponent<Hawkeye>().eagle.transform.position = vStartPos;
                    }
                }
            }
        }

        Networker.Instance.players.Clear();

        foreach (Transform child in gamemanager.Instance.localplayer.transform)
        {
            if (child.name == "Blob Light Projector")
            {
                child.gameObject.SetActive(true);
            }
        }

        gamemanager.Instance.PassiveSkillSet();

        BiSingleton<SoundManager>.Instance.PlayBG(1009, true);

        // The status is assigned before CalcAbility, and both run before the local player's HP is
        // scaled further down.
        gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
        gamemanager.Instance.localplayer.CalcAbility();

        SetBuff(gamemanager.Instance.localplayer);

        List<GameObject> playerList = BiSingleton<ZoneMng>.Instance.GetPlayerList();

        // Each party member is moved to the local player, set to Blue, recalculated and reset, and
        // only then buffed.
        for (int i = 0; i < playerList.Count; ++i)
        {

            playerList[i].transform.position = gamemanager.Instance.localplayer.transform.position;
            playerList[i].GetComponent<Player>().SetTeam(E_TEAM.Blue);
            playerList[i].GetComponent<Player>().CalcAbility();
            playerList[i].GetComponent<Player>().Reset();

            SetBuff(playerList[i].GetComponent<Player>());

        }

        List<GameObject> petList = BiSingleton<ZoneMng>.Instance.GetPetList();

        for (int i = 0; i < petList.Count; ++i)
        {

            petList[i].transform.position = gamemanager.Instance.localplayer.transform.position;
            petList[i].GetComponent<Player>().SetTeam(E_TEAM.Blue);
            petList[i].GetComponent<Player>().CalcAbility();
            petList[i].GetComponent<Player>().Reset();

            SetBuff(petList[i].GetComponent<Player>());
        }


        Networker.Instance.OpenErrPopup();

        // AutoPlay is added only when it is absent, so the player never carries two of them.
        if (gamemanager.Instance.localplayer.gameObject.GetComponent<AutoPlay>() == null)
        {
            gamemanager.Instance.localplayer.gameObject.AddComponent<AutoPlay>();
        }

        // HP is the maximum times min(characterHP × 0.01, 1). A value of 45 gives 45% of full HP,
        // 150 is capped at full HP, and 0 leaves the player at 0.
        gamemanager.Instance.localplayer.m_hp = gamemanager.Instance.localplayer.m_fullhp * Mathf.Min(gamemanager.Instance.m_CrusaderData.characterHP * 0.01f ,1) ;
              
        // petIDX and petHp are parallel arrays. A zero index is skipped. The matching pet is found
        // in petList by m_IDX, and when none matches its HP is left unchanged.
        for (int i = 0; i < gamemanager.Instance.m_CrusaderData.petIDX.Length; i++)
        {
            if (gamemanager.Instance.m_CrusaderData.petIDX[i] == 0)
                continue;

            Player p = null;

            for (int j = 0; j < petList.Count; j++)
            {
                Pet pet = petList[j].GetComponent<Pet>();

                if (pet.m_IDX == gamemanager.Instance.m_CrusaderData.petIDX[i])
                {
                    p = pet;
                    break;
                }
            }



            if (p != null)
            {
                p.m_hp = p.m_fullhp * Mathf.Min(gamemanager.Instance.m_CrusaderData.petHp[i] * 0.01f, 1);
             }
        }

        // Each zone monster is treated as a Pet, recalculated and reset. Its HP is then scaled
        // from enemyHP, which is indexed by the pet's m_IDX and not by its position in the list.
        // The buff is applied last.
        List<Actor> enemyList = BiSingleton<ZoneMng>.Instance.GetAllZoneMonster();

        for (int i = 0; i < enemyList.Count; i++)
        {
            Pet p = (enemyList[i] as Pet);

            p.CalcAbility();

            p.Reset();

            p.m_hp = p.m_fullhp * Mathf.Min(gamemanager.Instance.m_CrusaderData.enemyHP[p.m_IDX] * 0.01f, 1);

            SetBuff(enemyList[i]);
        }

        BiSingleton<CameraMgr>.Instance.GameStart();

        yield return null;

        // The state moves to Start only after the one-frame wait, once setup has settled.
        DungeonManager.SetGameState(E_GAME_STATE.Start);

        Destroy(gameObject);
    }

    /// <summary>
    /// Loops over the nonzero buff codes in m_CrusaderData. Blue actors get only NUM_GUILDBUFF1,
    /// Red actors get every other code, and actors on any other team get none. Each buff uses the
    /// buffVal at the same index and the tick interval from the team buff data, with both lifetimes
    /// set to 10000. A code with no data is skipped.
    /// </summary>
    void SetBuff(Actor character)
    {
        for (int i = 0; i < gamemanager.Instance.m_CrusaderData.buff.Length; i++)
        {
            if (gamemanager.Instance.m_CrusaderData.buff[i] == 0)
                continue;

            if (character.m_eTeam == E_TEAM.Blue && gamemanager.Instance.m_CrusaderData.buff[i] == (int)E_BUFF_TYPE.NUM_GUILDBUFF1)
            {
                TeamBuffData data = DataLoader.m_DungeonTeamBuffData.GetData(gamemanager.Instance.m_CrusaderData.buff[i]);

                if (data != null)
                {
                    BUFF_STATUS buff = new BUFF_STATUS();

                    buff.fLifeTime = 10000.0f;
                    buff.fSkillVal = gamemanager.Instance.m_CrusaderData.buffVal[i];
                    buff.goAttacker = null;
                    buff.fGapTime = data.time;
                    buff.fBaseLifeTime = buff.fLifeTime;
                    buff.eType = (E_BUFF_TYPE)gamemanager.Instance.m_CrusaderData.buff[i];

                    character.SetBuffStatus(buff, null, E_BUFF_POS.None);
                }
            }

            if (character.m_eTeam == E_TEAM.Red && gamemanager.Instance.m_CrusaderData.buff[i] != (int)E_BUFF_TYPE.NUM_GUILDBUFF1)
            {
                TeamBuffData data = DataLoader.m_DungeonTeamBuffData.GetData(gamemanager.Instance.m_CrusaderData.buff[i]);

                if (data != null)
                {
                    BUFF_STATUS buff = new BUFF_STATUS();

                    buff.fLifeTime = 10000.0f;
                    buff.fSkillVal = gamemanager.Instance.m_CrusaderData.buffVal[i];
                    buff.goAttacker = null;
                    buff.fGapTime = data.time;
                    buff.fBaseLifeTime = buff.fLifeTime;
                    buff.eType = (E_BUFF_TYPE)gamemanager.Instance.m_CrusaderData.buff[i];

                    character.SetBuffStatus(buff, null, E_BUFF_POS.None);
                }
            }
        }

    }
}
