/*
 * Prepares a quest dungeon run. The local player is placed at the map start point, the quest's
 * background music plays, and stats are recalculated. HP is restored to full for the player, the
 * friend player, party members and pets. Load runs as a coroutine from Awake, moving the game
 * state from Init to Start after a one-frame wait. It also clears the success flag and adds
 * AutoPlay except in challenge mode, then destroys this object.
 */
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

class DungeonMode : MonoBehaviour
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

        // A missing start point leaves the player where it is. A hunter's eagle follows to the
        // start point when it exists.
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

        // The quest record is looked up by the current quest id, and only its background sound id
        // is used here.
        QuestData qd = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);

        BiSingleton<SoundManager>.Instance.PlayBG(qd.m_BgSoundID, true);

        gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
        gamemanager.Instance.localplayer.CalcAbility();
        // HP is reset to full after CalcAbility, so it matches the recalculated maximum.
        gamemanager.Instance.localplayer.m_hp = gamemanager.Instance.localplayer.m_fullhp;

        // The friend player is recalculated and healed either way, but it stays active only in
        // WORLDBOSS mode.
        if (gamemanager.Instance.LocalFriendPlayer != null)
        {
            gamemanager.Instance.LocalFriendPlayer.CalcAbility();

            if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.WORLDBOSS)
            {
                gamemanager.Instance.LocalFriendPlayer.gameObject.SetActive(false);
            }

            gamemanager.Instance.LocalFriendPlayer.m_hp = gamemanager.Instance.LocalFriendPlayer.m_fullhp;
        }

        List<GameObject> playerList = BiSingleton<ZoneMng>.Instance.GetPlayerList();

        for (int i = 0; i < playerList.Count; ++i)
        {

            // Each party member is reset, then recalculated, then healed to full.
            playerList[i].transform.position = gamemanager.Instance.localplayer.transform.position;
            playerList[i].GetComponent<Player>().SetTeam(E_TEAM.Blue);
            playerList[i].GetComponent<Player>().Reset();
            playerList[i].GetComponent<Player>().CalcAbility();
            playerList[i].GetComponent<Player>().m_hp = playerList[i].GetComponent<Player>().m_fullhp;

        }

        List<GameObject> petList = BiSingleton<ZoneMng>.Instance.GetPetList();

        for (int i = 0; i < petList.Count; ++i)
        {
            petList[i].transform.position = gamemanager.Instance.localplayer.transform.position;
            petList[i].GetComponent<Player>().SetTeam(E_TEAM.Blue);
            petList[i].GetComponent<Player>().Reset();
            petList[i].GetComponent<Player>().CalcAbility();
            petList[i].GetComponent<Player>().m_hp = petList[i].GetComponent<Player>().m_fullhp;
        }

        // The success flag is cleared at the start of every run.
        gamemanager.Instance.m_IsDungeonSuccess = false;


        // AutoPlay is added only when absent and when the mode is not CHALLENGE.
        if (gamemanager.Instance.localplayer.gameObject.GetComponent<AutoPlay>() == null)
        {
            if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.CHALLENGE)
            {
                gamemanager.Instance.localplayer.gameObject.AddComponent<AutoPlay>();
            }
        }

        BiSingleton<CameraMgr>.Instance.GameStart();

        yield return null;

        DungeonManager.SetGameState(E_GAME_STATE.Start);

        Destroy(gameObject);
    }
}
