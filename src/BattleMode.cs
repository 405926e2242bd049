/*
 * Sets up a one-on-one battle between the local player on the Blue team and an opponent on the Red
 * team. The opponent is built from server battle data. Each side takes its start points from the
 * child markers of one object tagged "SpawnPlayer". Awake starts Load as a coroutine, and Load
 * configures both sides in the same order: turn off input, add friend AI, register skills, sort
 * them, set level, light and status, then place the leader and pets. After one frame it opens the
 * intro UI, starts the camera and destroys this loader.
 */
using UnityEngine;
using System.Collections;

class BattleMode : MonoBehaviour
{
    /// <summary>
    /// Loading runs as a coroutine so its last steps can be put off by one frame with yield.
    /// </summary>
    private void Awake()
    {
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        BiSingleton<SoundManager>.Instance.PlayBG(1009, true);

        DungeonManager.SetGameState(E_GAME_STATE.Init);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("SpawnPlayer");

        // The first tagged object supplies the local player's start points, and the second
        // supplies the opponent's.
        if (objs[0] != null)
        {
            gamemanager.Instance.localplayer.enableControl(false);

            gamemanager.Instance.AddFriendAI(gamemanager.Instance.localplayer.gameObject, null);

            // Walks the local player's equipped battle skill codes for its job. A code of 0 is an
            // empty slot and is skipped, and so is a code with no matching skill info.
            for (int i = 0; i < NetDataManager.Instance.BattleActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
            {
                int code = NetDataManager.Instance.BattleActiveSkillCode[gamemanager.Instance.localplayer.player][i];

                if (code == 0)
                    continue;

                skillinfo skill = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.localplayer.player, code);

                if (skill == null)
                    continue;

                gamemanager.Instance.InitFriendSkill(gamemanager.Instance.localplayer.gameObject, skill.engname);

                // Both slot dictionaries are keyed by the skill's engname. Dictionary.Add throws
                // when the same name is added twice, so each slot must resolve to a distinct
                // skill.
                gamemanager.Instance.localplayer.m_DicSkillSlotID.Add(skill.engname, skill.id);

                // The level is found by position: the code scans the owned skill codes for this id
                // and takes the level at the same index. For example, codes [101, 205] with levels
                // [3, 7] give skill 205 level 7. The level stays 0 when the id is not found.
                int skillLV = 0;
                for (int j = 0; j < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
                {
                    if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count <= j)
                        break;

                    if (skill.id == NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j])
                    {
                        skillLV = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][j];
                        break;
                    }
                }
                gamemanager.Instance.localplayer.m_DicSkillSlotLevel.Add(skill.engname, skillLV);
            }

            // Sorting runs only after every skill has been registered, so it sees the complete
            // set.
            gamemanager.Instance.SortFriendSkill(gamemanager.Instance.localplayer.gameObject);

            gamemanager.Instance.localplayer.m_Level = NetDataManager.Instance.playCharacter.LV;

            // Only direct children are visited. The one whose name is exactly "Blob Light
            // Projector" is switched on.
            foreach (Transform child in gamemanager.Instance.localplayer.transform)
            {
                if (child.name == "Blob Light Projector")
                {
                    child.gameObject.SetActive(true);
                }
            }

            // Status and item status are assigned here, before the start-point loop runs
            // CalcAbility and Reset for the player.
            gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
            gamemanager.Instance.localplayer.m_ItemStatus = NetDataManager.Instance.ItemStatus;
            gamemanager.Instance.localplayer.SetTeam(E_TEAM.Blue);

            // Markers startpoint_0 to startpoint_4 are read. Index 0 places the player, and
            // indexes 1 to 4 place pets m_lstPet[i-1], so i = 3 uses m_lstPet[2]. A missing
            // marker, a null pet entry or a pet without a script is skipped.
            for (int i = 0; i < 5; i++)
            {
                Transform pos = objs[0].transform.FindChild("startpoint_" + i);
                if (pos == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    gamemanager.Instance.localplayer.transform.position = pos.position;
                    gamemanager.Instance.localplayer.transform.rotation = pos.rotation;
                    gamemanager.Instance.localplayer.CalcAbility();
                    gamemanager.Instance.localplayer.Reset();
                }
                else
                {
                    if (gamemanager.Instance.localplayer.m_lstPet[i - 1] != null)
                    {
                        if (gamemanager.Instance.localplayer.m_lstPet[i - 1].script == null)
                        {
                            continue;
                        }
                        gamemanager.Instance.localplayer.m_lstPet[i - 1].script.SetTeam(E_TEAM.Blue);
                        gamemanager.Instance.localplayer.m_lstPet[i - 1].script.transform.position = pos.position;
                        gamemanager.Instance.localplayer.m_lstPet[i - 1].script.transform.rotation = pos.rotation;
                        gamemanager.Instance.localplayer.m_lstPet[i - 1].script.CalcAbility();
                        gamemanager.Instance.localplayer.m_lstPet[i - 1].script.Reset();
                    }
                }
            }
        }


        // The opponent is filled from battleData.user rather than from the local player's own
        // data.
        if (objs[1] != null)
        {
            gamemanager.Instance.battlePlayer.enableControl(false);

            gamemanager.Instance.AddFriendAI(gamemanager.Instance.battlePlayer.gameObject, null);

            // Skill codes are stored as shorts and widened to int for lookup. Their levels come
            // from activeskillsLevel at the same index. A level of 0 becomes 1 and values above 10
            // are capped at 10, so 0→1, 4→4 and 12→10.
            for (int i = 0; i < NetDataManager.Instance.battleData.user.activeskills.Length; i++)
            {
                short skilldata = NetDataManager.Instance.battleData.user.activeskills[i];

                if (skilldata == 0)
                    continue;

                int skillid = skilldata;

                skillinfo skill = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.battlePlayer.player, skillid);

                if (skill != null)
                {
                    gamemanager.Instance.InitFriendSkill(gamemanager.Instance.battlePlayer.gameObject, skill.engname);
                    int skillLV = NetDataManager.Instance.battleData.user.activeskillsLevel[i];
                    gamemanager.Instance.battlePlayer.m_DicSkillSlotID.Add(skill.engname, skill.id);
                    gamemanager.Instance.battlePlayer.m_DicSkillSlotLevel.Add(skill.engname, Mathf.Min(skillLV == 0 ? 1 : skillLV, 10));
                }
            }


            // Every nonzero passive skill code is added to the opponent's passive list, and zeros
            // are skipped.
            for (int i = 0; i < NetDataManager.Instance.battleData.user.passiveskills.Length; i++)
            {

                if (NetDataManager.Instance.battleData.user.passiveskills[i] == 0)
                    continue;

                gamemanager.Instance.battlePlayer.m_PassiveSkill.Add(NetDataManager.Instance.battleData.user.passiveskills[i]);
            }



            gamemanager.Instance.SortFriendSkill(gamemanager.Instance.battlePlayer.gameObject);

            gamemanager.Instance.battlePlayer.m_Level = NetDataManager.Instance.battleData.user.lv;

            foreach (Transform child in gamemanager.Instance.battlePlayer.transform)
            {
                if (child.name == "Blob Light Projector")
                {
                    child.gameObject.SetActive(true);
                }
            }

            // The status is converted from the server user data. CalcAbility and Reset run here
            // and again once startpoint_0 has placed the opponent.
            gamemanager.Instance.battlePlayer.m_CharacterStatus = NetDataManager.Instance.battleData.user.userData.ToCharacterState();
            gamemanager.Instance.battlePlayer.SetTeam(E_TEAM.Red);
            gamemanager.Instance.battlePlayer.CalcAbility();
            gamemanager.Instance.battlePlayer.Reset();

            for (int i = 0; i < 5; i++)
            {
                Transform pos = objs[1].transform.FindChild("startpoint_" + i);
                if (pos == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    gamemanager.Instance.battlePlayer.transform.position = pos.position;
                    gamemanager.Instance.battlePlayer.transform.rotation = pos.rotation;
                    gamemanager.Instance.battlePlayer.CalcAbility();
                    gamemanager.Instance.battlePlayer.Reset();
                }
                else
                {
                    if (gamemanager.Instance.battlePlayer.m_lstPet[i - 1] != null)
                    {
                        if (gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script == null)
                        {
                            continue;
                        }
                        gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script.SetTeam(E_TEAM.Red);
                        gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script.transform.position = pos.position;
                        gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script.transform.rotation = pos.rotation;
                        gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script.CalcAbility();
                        gamemanager.Instance.battlePlayer.m_lstPet[i - 1].script.Reset();
                    }
                }
            }


        }

        Networker.Instance.OpenErrPopup();

        // The clear-condition component lives on its own new GameObject, so it is not removed when
        // this loader's object is destroyed.
        GameObject battleClear = new GameObject("BattleClearCondition");
        BattleClearCondition clearContition = battleClear.AddComponent<BattleClearCondition>();

        // Waiting one frame lets newly added components, such as BattleClearCondition, run their
        // Start before the intro UI opens and the camera starts.
        yield return null;


        BiSingleton<UIMgr>.Instance.Open("BattleIntro");
        gamemanager.Instance.InitUserPosition();
        BiSingleton<CameraMgr>.Instance.GameStart();

        // Removes the loader object once setup is done, which also ends the coroutine.
        Destroy(gameObject);
    }

}
