/*
 * Runs the dungeon session as a static state machine. SetGameState does each state's work once
 * when the state changes. Update is called every frame and drives the timed moves: from Start to
 * Ing, from Ing to success or failure, and from the success countdown to the reward-partner step.
 * On success, achievement counters are loaded, updated and saved for the current game mode. After
 * that, an optional reward partner is revealed (preloaded by PreLoadRewardParner, shown by the
 * RewardPet coroutine) before the result UI event. End calls Reset, clears per-run data and loads
 * the village scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class DungeonManager
{
    /// <summary>
    /// The older names of the game state the enemy states compare m_eGameState with: past GAMECLEAR
    /// (Clear) the fight is over and monsters stop acting; the party's fall (Die) keeps them for a revive.
    /// </summary>
    public static class GAMESTATE { public const E_GAME_STATE GAMECLEAR = E_GAME_STATE.Clear; }
    /// <summary>
    /// Gives the Ing state the alias GAME_ING, in the same way GAMESTATE aliases Clear.
    /// </summary>
    public static class DungeonGameState { public const E_GAME_STATE GAME_ING = E_GAME_STATE.Ing; }

    /// <summary>
    /// Set back to 0 each time the Init state is entered.
    /// </summary>
    public static int mCubicContinueCnt = 0;                                // 큐빅 몬스터가 도주한 횟수.
    /// <summary>
    /// Current session state. It is changed only through SetGameState, whose same-state guard stops
    /// an entry body from running twice in a row.
    /// </summary>
    public static E_GAME_STATE m_eGameState = E_GAME_STATE.None;    
    /// <summary>
    /// Read by Update while in Ing: Success or Fail here moves the session into the matching state.
    /// This file never assigns it.
    /// </summary>
    public static E_GAME_CLEAR_STATE m_eGameClearState = E_GAME_CLEAR_STATE.None;

    /// <summary>
    /// Advanced each frame only while in Ing. Reset sets its time back to 0 and its state to Redy.
    /// </summary>
    public static ZoneTimernew m_ZoneTimer = new ZoneTimernew();
    public static DungeonTimerNew m_DungeonTimer = new DungeonTimerNew();               // 던전 진행시간 타이머.

    /// <summary>
    /// Length of the post-success countdown in seconds. Update compares with a strict greater-than,
    /// so the move happens on the first frame after more than 3 seconds have built up.
    /// </summary>
    private const float m_MaxSuccessDelay = 3f;

    /// <summary>
    /// Seconds built up in Success_Result_Delay. Entering that state sets it to 0, and Update adds
    /// Time.deltaTime each frame.
    /// </summary>
    public static float m_CurSuccessDelay = 0f;
    /// <summary>
    /// Static and never cleared by Reset, so the hit-effect warm-up in Start runs once per process,
    /// not once per dungeon.
    /// </summary>
    static bool m_bOnceHitEffectPreLoad = false;

    private const float mTimeOutMaxTime = 5 * 60f;
    /// <summary>
    /// Seconds left for a timed quest. Start sets it from gamemanager.Instance.timeOut. Ing treats
    /// a value of 0 or less as time up, but only when mTimeOutQuest is true.
    /// </summary>
    public static float mTimeOutTime = 0f;

    /// <summary>
    /// Set in Init from whether gamemanager.Instance.timeOut is above zero. Start and Ing read it
    /// to decide whether the time limit applies.
    /// </summary>
    private static bool mTimeOutQuest = false;
    
    /// <summary>
    /// Countdown before Start moves to Ing. Set through the startDelay property and zeroed by
    /// Reset.
    /// </summary>
    private static float mStartDelay = 0f;

    /// <summary>
    /// Switches the session to a new state and runs that state's entry work once. Some states chain
    /// straight into another by calling this method again (Success goes to Success_Result_Delay).
    /// Others are left for Update to advance later.
    /// </summary>
    public static void SetGameState(E_GAME_STATE eGameState)
    {
        // Calling with the state already current does nothing. For example, a second
        // SetGameState(End) will not reload the scene.
        if (m_eGameState == eGameState)
            return;

        m_eGameState = eGameState;

        switch (m_eGameState)
        {
            case E_GAME_STATE.Init:
                {
                    // Clears per-run counters and sets the game speed for the mode (2 for
                    // CHALLENGE, 1.3 otherwise) before the dungeon begins. It also loads battle
                    // skills and resets cooldowns.
                    DungeonManager.mCubicContinueCnt = 0;

                    // 텔레포트현황 없앰
                    NetDataManager.Instance.questList.Clear();


                    // 게임 속도 초기화.
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
                        gamemanager.Instance.gameSpeed = 2f;
                    else
                        gamemanager.Instance.gameSpeed = 1.3f;
                    gamemanager.Instance.OnTimeScale(1f,true);
                    // Skill 로딩
                    gamemanager.Instance.BattleSkillSet();
                    // 해당 던전 쿨타임 초기화.
                    gamemanager.Instance.InitCoolTime();

                    // 이밴트 라우드를 체크하라.
                    if (gamemanager.Instance.timeOut > 0f)
                    {
                        // Only a positive timeOut makes this a timed run. Start turns that value
                        // into seconds, and End sets it back to 0 after the scene load begins.
                        mTimeOutQuest = true;
                    }
                    else
                    {
                        mTimeOutQuest = false;
                    }
                }
                break;
            case E_GAME_STATE.Start:
                {
                    // Auto mode is turned off, then the dungeon UI chosen by game mode is opened.
                    // Modes not listed fall back to "DungeonUI".
                    gamemanager.Instance.SetAuto(false);

                    // Dungeon UI 열기.
                    switch (gamemanager.Instance.m_eGameMode)
                    {
                        case E_GAME_MODE.RAIDBOSS:
                            BiSingleton<UIMgr>.Instance.Open("RaidDungeonUI");
                            break;
                        case E_GAME_MODE.WORLDBOSS:
                            BiSingleton<UIMgr>.Instance.Open( "WorldDungeonUI" );
                            break;
                        case E_GAME_MODE.BATTLE:
                            BiSingleton<UIMgr>.Instance.Open("BattleGameUI");
                            break;
                        case E_GAME_MODE.CRUSADER:
                            BiSingleton<UIMgr>.Instance.Open("CrusadeDungeonUI");
                            break;
                        case E_GAME_MODE.CHALLENGE:
                            BiSingleton<UIMgr>.Instance.Open("ChallengeDungeonUI");
                            break;
                        default:
                            BiSingleton<UIMgr>.Instance.Open("DungeonUI");
                            break;
                    }

                    //PreLoad HitEffect
                    if (m_bOnceHitEffectPreLoad == false)
                    {
                        // Creates and at once destroys one copy of each non-null hit-effect
                        // prefab. Null entries are skipped. The static flag set below keeps this
                        // from running again.
                        for (int i = 0; i < gamemanager.Instance.HitEffects.Length; i++)
                        {
                            if (gamemanager.Instance.HitEffects[i] == null)
                                continue;
                            GameObject clone = (GameObject)GameObject.Instantiate(gamemanager.Instance.HitEffects[i]);
                            Object.Destroy(clone);
                        }
                        m_bOnceHitEffectPreLoad = true;
                    }

                    // Sound is reset and ZoneMng is marked as loading objects before the
                    // mode-specific network calls and the quest goal setup.
                    BiSingleton<SoundManager>.Instance.Reset();
                    BiSingleton<ZoneMng>.Instance.m_IsLoadingObject = true;

                    // Only raid-boss runs begin sending hit damage, and only DUNGEON runs send
                    // player info here.
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS)
                    {
                        // 패킷보냄 시작 알림.
                        gamemanager.Instance.StartSendRaidBossHItDamage();
                    }

                    if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
                    {
                        gamemanager.Instance.SendPlayerBinoryInfo();
                    }

                    // The map title event is sent only when a current quest exists. Without one,
                    // no title is shown.
                    if (gamemanager.Instance.currentQuest != null)
                    {
                        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowMapTitle", gamemanager.Instance.currentQuest.Map_Name);
                    }

                    // Sets the quest goal in ZoneMng. The pet list is fetched and walked after
                    // this.
                    BiSingleton<ZoneMng>.Instance.SetQuestGoal();

                    List<GameObject> t = BiSingleton<ZoneMng>.Instance.GetPetList();
                    for (int i = 0; i < t.Count; i++)
                    {
                        if (t[i].GetComponent<Pet>() == null)
                            continue;

                        Pet p = t[i].GetComponent<Pet>();
                    }

                    // 시간제한 배틀이면 제한시간 조정하기.
                    if (mTimeOutQuest)
                    {
                        // Turns the limit from minutes into seconds. For example, timeOut 3 gives
                        // mTimeOutTime 180.
                        mTimeOutTime = gamemanager.Instance.timeOut * 60f;
                    }

                    Tracking.Quest();
                }
                break;
            case E_GAME_STATE.Ing:
                break;
            // Records clears for achievements by mode, ends the zone, shows the success message,
            // and then chains into the reward countdown. DUNGEON, CHALLENGE and ELITE each bump
            // the daily and weekly dungeon-clear counters. CRUSADER bumps only its own daily
            // counter, and other modes record nothing.
            case E_GAME_STATE.Success:
                {
                    //던전클리어 업적 체크
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
                    {
                        // Each update follows the same steps: load the stored record, replace the
                        // counter field with CheckAchieveComplete's return value, then save. The
                        // saved value is whatever that call returns for the code and current
                        // count.
                        dayInfo DayInfo = AchivementManager.Instance.LoadDayData();
                        //던전 입장 2회 - 일일
                        DayInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.DUNGEONCLEAR, DayInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo, true);

                        QuestData qdata = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
                        // Quest grades 1 to 6 each update their own rank-clear group field. Any
                        // other grade changes no rank achievement.
                        switch (qdata.questGrade)
                        {
                            case 1:
                                AchieveInfo AInfo = AchivementManager.Instance.LoadAchieveData();
                                AInfo.one_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.one_RankClear_SliverClear, AInfo.one_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo, true);
                                break;
                            case 2:
                                AchieveInfo AInfo2 = AchivementManager.Instance.LoadAchieveData();
                                AInfo2.two_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.two_RankClear_SliverClear, AInfo2.two_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo2, true);
                                break;
                            case 3:
                                AchieveInfo AInfo3 = AchivementManager.Instance.LoadAchieveData();
                                AInfo3.three_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.three_RankClear_SliverClear, AInfo3.three_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo3, true);
                                break;
                            case 4:
                                AchieveInfo AInfo4 = AchivementManager.Instance.LoadAchieveData();
                                AInfo4.four_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.four_RankClear_SliverClear, AInfo4.four_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo4, true);
                                break;
                            case 5:
                                AchieveInfo AInfo5 = AchivementManager.Instance.LoadAchieveData();
                                AInfo5.five_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.five_RankClear_SliverClear, AInfo5.five_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo5, true);
                                break;
                            case 6:
                                AchieveInfo AInfo6 = AchivementManager.Instance.LoadAchieveData();
                                AInfo6.six_RankClear = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.six_RankClear_SliverClear, AInfo6.six_RankClear, 0);
                                AchivementManager.Instance.SaveAchieveData(AInfo6, true);
                                break;
                        }


                        weekInfo weekInfo = AchivementManager.Instance.LoadWeekData();
                        //던전 입장 10회 - 주간
                        weekInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)WEEK_ACHIEVE_CODE.DUNGEONCLEAR, weekInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveWeekData(weekInfo, true);

                    }
                    else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
                    {
                        dayInfo DayInfo = AchivementManager.Instance.LoadDayData();
                        //던전 입장 2회 - 일일
                        DayInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.DUNGEONCLEAR, DayInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo, true);

                        QuestData qdata = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
                        // The day record is loaded again after the save above, so the challenge
                        // counter is updated on top of the dungeon-clear count just written.
                        dayInfo DayInfo2 = AchivementManager.Instance.LoadDayData();
                        DayInfo2.ChallengeClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.CHALLENGECLEAR, DayInfo2.ChallengeClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo2, true);

                        weekInfo weekInfo = AchivementManager.Instance.LoadWeekData();
                        //던전 입장 10회 - 주간
                        weekInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)WEEK_ACHIEVE_CODE.DUNGEONCLEAR, weekInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveWeekData(weekInfo, true);
                    }
                    else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
                    {
                        dayInfo DayInfo = AchivementManager.Instance.LoadDayData();
                        //던전 입장 2회 - 일일
                        DayInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.DUNGEONCLEAR, DayInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo, true);

                        // Same steps as above: reload the day data already saved with the dungeon
                        // clear, then bump the elite clear counter.
                        dayInfo DayInfo2 = AchivementManager.Instance.LoadDayData();
                        DayInfo2.EliteClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.ELITECLEAR, DayInfo2.EliteClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo2, true);

                        QuestData qData = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
                        //불, 땅, 얼음, 바람 3단계 클리어
                        if (qData.m_questID == 8003 || qData.m_questID == 8006 || qData.m_questID == 8009 || qData.m_questID == 8012 || qData.m_questID == 8015)
                        {
                            AchieveInfo AInfo = AchivementManager.Instance.LoadAchieveData();
                            // The first step needs only SummonPiece 0 and quest 8003. Its result
                            // comes from CheckGroupComplete with step value 1.
                            if (AInfo.SummonPiece == 0 && qData.m_questID == 8003)
                            {
                                AInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.SummonPiece_ClickPieceFire, AInfo.SummonPiece, 1);
                            }
                            else if (AInfo.SummonPiece == 1 && qData.m_questID == 8006)
                            {
                                // Later steps also need the reward entry for the previous step's
                                // code to show AlreadyRecive of at least 1. For example,
                                // SummonPiece 1 with quest 8006 and the fire reward already
                                // received moves to step 2. If the fire reward has not been
                                // received, the field stays 1. The loop stops at the first entry
                                // with the matching code.
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.SummonPiece_ClickPieceFire)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.SummonPiece_ClickPieceFire, AInfo.SummonPiece, 2);
                                        }
                                        break;
                                    }
                                }
                            }
                            else if (AInfo.SummonPiece == 2 && qData.m_questID == 8009)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    // The step from 2 to 3 checks the ground reward entry. The
                                    // step value passed in is 3, and the group code passed is
                                    // still SummonPiece_ClickPieceFire.
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.SummonPiece_ClickPieceGround)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.SummonPiece_ClickPieceFire, AInfo.SummonPiece, 3);
                                        }
                                        break;
                                    }
                                }

                            }
                            else if (AInfo.SummonPiece == 3 && qData.m_questID == 8012)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    // The step from 3 to 4 after quest 8012 checks the ice reward
                                    // entry.
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.SummonPiece_ClickPieceIce)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.SummonPiece_ClickPieceFire, AInfo.SummonPiece, 4);
                                        }
                                        break;
                                    }
                                }

                            }
                            else if (AInfo.SummonPiece == 4 && qData.m_questID == 8015)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    // The step from 4 to 5 after quest 8015 checks the wind reward
                                    // entry.
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.SummonPiece_ClickPieceWind)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.SummonPiece = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.SummonPiece_ClickPieceFire, AInfo.SummonPiece, 5);
                                        }
                                        break;
                                    }
                                }

                            }
                            // Saved whenever one of the five quest IDs matched, even if no step
                            // moved forward.
                            AchivementManager.Instance.SaveAchieveData(AInfo, true);
                        }

                        //트라이던 옛 동전 클리어
                        if (qData.m_questID == 8018 || qData.m_questID == 8021 || qData.m_questID == 8024 || qData.m_questID == 8027 || qData.m_questID == 8030)
                        {
                            AchieveInfo AInfo = AchivementManager.Instance.LoadAchieveData();
                            if (AInfo.FacePartner == 0 && qData.m_questID == 8018)
                            {
                                // The first step needs only FacePartner 0 and quest 8018.
                                AInfo.FacePartner = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.FacePartner_Clickone, AInfo.FacePartner, 1);
                            }
                            else if (AInfo.FacePartner == 1 && qData.m_questID == 8021)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    // For example, FacePartner 1 with quest 8021 moves to 2 only
                                    // if the Clicktwo reward entry has AlreadyRecive of at least
                                    // 1.
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.FacePartner_Clicktwo)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.FacePartner = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.FacePartner_Clickone, AInfo.FacePartner, 2);
                                        }
                                        break;
                                    }
                                }
                            }
                            else if (AInfo.FacePartner == 2 && qData.m_questID == 8024)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.FacePartner_Clickthree)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.FacePartner = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.FacePartner_Clickone, AInfo.FacePartner, 3);
                                        }
                                        break;
                                    }
                                }

                            }
                            else if (AInfo.FacePartner == 3 && qData.m_questID == 8027)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.FacePartner_Clickfour)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.FacePartner = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.FacePartner_Clickone, AInfo.FacePartner, 4);
                                        }
                                        break;
                                    }
                                }

                            }
                            else if (AInfo.FacePartner == 4 && qData.m_questID == 8030)
                            {
                                for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == (int)ACHIEVE_CODE.FacePartner_Clickfive)
                                    {
                                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                                        {
                                            AInfo.FacePartner = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.FacePartner_Clickone, AInfo.FacePartner, 5);
                                        }
                                        break;
                                    }
                                }

                            }
                            AchivementManager.Instance.SaveAchieveData(AInfo, true);
                        }

                        // The weekly clear count for ELITE is updated after both chain checks.
                        weekInfo weekInfo = AchivementManager.Instance.LoadWeekData();
                        //던전 입장 10회 - 주간
                        weekInfo.DungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)WEEK_ACHIEVE_CODE.DUNGEONCLEAR, weekInfo.DungeonClear, 0);
                        AchivementManager.Instance.SaveWeekData(weekInfo, true);
                    }
                    else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
                    {
                        //'지하미궁 - 일일'
                        dayInfo DayInfo = AchivementManager.Instance.LoadDayData();
                        // CRUSADER records only the daily underground-dungeon clear. It does not
                        // touch the daily or weekly dungeon-clear counters.
                        DayInfo.UnderDungeonClear = AchivementManager.Instance.CheckAchieveComplete((int)DAY_ACHIEVE_CODE.UnderDungeonClear, DayInfo.UnderDungeonClear, 0);
                        AchivementManager.Instance.SaveDayData(DayInfo, true);
                    }

                    gamemanager.Instance.OnTimeScale(1f, true);
                    // The dungeon timer object is hidden and its label emptied before the zone is
                    // ended.
                    UIDgTimer.go.SetActive(false);
                    UIDgTimer.go.GetComponent<UILabel>().text = string.Empty;

                    // 성공 이후 종료.
                    BiSingleton<ZoneMng>.Instance.GameEnd();
                    // This flag is also set to true in Fail and Die. Only End sets it back to
                    // false.
                    gamemanager.Instance.m_IsDungeonSuccess = true;
                    BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowGetItemMsg", BiLocalization.Get(201234));
                    UIDgTimer.go.GetComponent<UILabel>().text = string.Empty;
                    // Stops every coroutine running on ZoneMng. Later coroutines, such as
                    // RewardPet, are started on ZoneMng after this call.
                    BiSingleton<ZoneMng>.Instance.StopAllCoroutines();

                    // 배경음 잠시 더 들어보자.
                    BiSingleton<SoundManager>.Instance.DelayDownBGVolume(1.0f, 0.0f, 3f);

                    // 리워드 파츠너 출현.         
                    SetGameState(E_GAME_STATE.Success_Result_Delay);
                }
                break;
            case E_GAME_STATE.Success_Result_Delay:
                // 시간 정지.
                gamemanager.Instance.OnTimeScale(1.0f, false);
                // The countdown starts from zero, and the timer label is enabled so Update can
                // write the seconds left into it.
                m_CurSuccessDelay = 0f;

                UIDgTimer.go.GetComponent<UILabel>().enabled = true;
                break;
            case E_GAME_STATE.Success_Result_Reward_Pet:
                // 시간 정지.
                gamemanager.Instance.OnTimeScale(1.0f, false);

                // If a reward partner was preloaded, its reveal coroutine runs. The coroutine
                // later leads to the invite popup or Success_Result.
                if (m_RewardParner != null)
                    BiSingleton<ZoneMng>.Instance.StartCoroutine(RewardPet());
                else if (NetDataManager.Instance.selectPeerList != null)
                {
                    var data = NetDataManager.Instance.selectPeerList;
                    // A peer who is not a friend and has a nonzero CharacterIDX gets the dungeon
                    // invite popup. The state stays at Success_Result_Reward_Pet in that case. A
                    // peer who is a friend, or has CharacterIDX 0, and the no-peer case both go
                    // straight to Success_Result.
                    if (data.bFriend == false && data.CharacterIDX != 0)
                    {
                        var container = BiSingleton<UIMgr>.Instance.OpenPopUp("DungeonInvitePopupUI", true);
                    }
                    else
                    {
                        SetGameState(E_GAME_STATE.Success_Result);
                    }
                }
                else
                    SetGameState(E_GAME_STATE.Success_Result);
                break;
            case E_GAME_STATE.Success_Result:
                {
                    gamemanager.Instance.OnTimeScale(1.0f, false);


                    // RAIDBOSS sends no event here. CRUSADER sends the success event but leaves
                    // the timer label alone. Every other mode hides the label first.
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS)
                    {
                        //레이드 보스 팝업 호출을 RaidBossKill에서 대기하며 지원해서 던전매니저 요청 처리를 제거하였습니다.
                    }
                    else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
                    {
                        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_OnSucess");
                    }
                    else
                    {
                        UIDgTimer.go.GetComponent<UILabel>().gameObject.SetActive(false);
                        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_OnSucess");
                    }
                }
                break;
            // Fail and Die share the same handling: hide and empty the timer if it exists, mark
            // the run as finished, and send the fail event.
            case E_GAME_STATE.Fail:
            case E_GAME_STATE.Die:
                {
                    gamemanager.Instance.OnTimeScale(1.0f, false);
                    if (UIDgTimer.go != null)
                    {
                        UIDgTimer.go.SetActive(false);
                        UIDgTimer.go.GetComponent<UILabel>().text = string.Empty;
                    }
                    gamemanager.Instance.m_IsDungeonSuccess = true;

                    // World-boss runs send the fail event after 3 seconds. All other modes send it
                    // with no delay.
                    float delay = gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS ? 3.0f : 0.0f;

                    BiSingleton<UIMgr>.Instance.SendEvent(delay, "INGAME_OnFail");
                }
                break;
            // Leaves the dungeon. It resets session state, drops per-run network data and shop and
            // bag lists, sets the mode back to VILLAGE, and starts loading the village scene.
            case E_GAME_STATE.End:
                {
                    Reset();

                    NetDataManager.Instance.frienddata = null;
                    gamemanager.Instance.m_IsDungeonSuccess = false;
                    NetDataManager.Instance.selectPeerList = null;

                    gamemanager.Instance.m_IsDirectQuestPopup = false;
                    gamemanager.Instance.m_DirectQuestID = 0;
                    NetDataManager.Instance.PartnerData = null;

                    NetDataManager.Instance.item.Clear();                   // 가방 초기화.
                    NetDataManager.Instance.saleList.Clear();               // 잡화상인 초기화.
                    NetDataManager.Instance.jipsySaleList.Clear();          // 집시상인 초기화.
                    NetDataManager.Instance.partnerInfo.Clear();            // 파트너 장착정보 초기화.

                    gamemanager.Instance.m_eGameMode = E_GAME_MODE.VILLAGE;
                    gamemanager.Instance.OnTimeScale(1.0f, false);

                    // If the dungeon was entered from a scene whose name contains Village or
                    // Lobby, prevscene and currentscene are swapped so the return goes back there.
                    // For example, prevscene "Village1" with currentscene "Dungeon" becomes
                    // currentscene "Village1" and prevscene "Dungeon". Any other prevscene sends
                    // the player to "Lobby".
                    if (gamemanager.Instance.prevscene.Contains("Village") || gamemanager.Instance.prevscene.Contains("Lobby"))
                    {
                        string temp = gamemanager.Instance.prevscene;
                        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
                        gamemanager.Instance.currentscene = temp;

                    }
                    else
                    {
                        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
                        gamemanager.Instance.currentscene = "Lobby";
                    }

                    NetDataManager.Instance.characterStatus.Clear();

                    gamemanager.Instance.addscene = "VillageMode";
                    // timeOut is set back to 0 after the load starts, so the next Init treats the
                    // run as untimed unless timeOut is set again.
                    loadingscene.StartLoad();
                    gamemanager.Instance.timeOut = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Clears per-dungeon state in gamemanager, NetDataManager, ZoneMng, DungeonMap and
    /// SoundManager. It also drops the preloaded reward partner, so the next success skips the
    /// reveal unless PreLoadRewardParner runs again. Called from End, and public for other callers.
    /// </summary>
    public static void Reset()
    {
        gamemanager.Instance.SetAuto(false);
        mStartDelay = 0;
        gamemanager.Instance.mCoolTime.Clear();
        gamemanager.Instance.skillinfoList.Clear();

        // 보스아이밴트 초기화.
        gamemanager.Instance.bEnjoyBattle = false;

        // 레이드 패킷 보냄 처리 초기화.
        gamemanager.Instance.m_RaidBossHitDamage = 0;
        // 월드보스 패킷 보냄 처리 초기화.
        gamemanager.Instance.m_WorldBossAttDamage = 0;

        // 레이드 리워드 받기 한번만 수행 처리 초기화.
        NetDataManager.Instance.m_RaidBossGetRewardReqOnce = false;

        // With this null, Success_Result_Reward_Pet skips the RewardPet coroutine.
        m_RewardParner = null;
              
        // Monster cleanup and the timer-label reset each run only if their objects exist, so Reset
        // can be called when no dungeon scene objects are present.
        if (MonoClearner.instance != null)
        {
            // 던전 몬스터
            MonoClearner.instance.Remove();
        }
        // 보스잡았을때 연출용.
        if (UIDgTimer.go != null)
        {
            UIDgTimer.go.SetActive(false);
            UIDgTimer.go.GetComponent<UILabel>().text = string.Empty;
        }
        if (m_ZoneTimer != null)
        {
            m_ZoneTimer.m_CurTime = 0;
            // Puts the zone timer back to 0 and its Redy state, ready for the next Ing phase.
            m_ZoneTimer.m_eTimerState = ETIMERSTATE.Redy;
        }

        // 버프이펙트 컨테이너 리셋.
        gamemanager.Instance.m_DicBuffEffect.Clear();
        gamemanager.Instance.m_DicDeBuffEffect.Clear();

        // The time scale is set once here and again after the managers are cleared.
        gamemanager.Instance.OnTimeScale(1.0f, false);
        NetDataManager.Instance.questPeerUserList.Clear();       
        gamemanager.Instance.LocalFriendPlayer = null;

        BiSingleton<ZoneMng>.Instance.Clear();
        BiSingleton<DungeonMap>.Instance.Clear();
        BiSingleton<SoundManager>.Instance.Reset();
        gamemanager.Instance.OnTimeScale(1.0f, false);

        // 이벤트 NPC 던전 입장 나갈 경우 
        // 정상적으로 Hide된것 예외 처리.

        if (gamemanager.Instance.eventlist.ContainsKey(gamemanager.Instance.m_playquestid)
            && NetDataManager.Instance.findquest(gamemanager.Instance.eventlist[gamemanager.Instance.m_playquestid].nextquestid) == null)
        {
            // If the played quest has an event entry and its next quest is not found in
            // NetDataManager, the event's script filename becomes the current event script.
            gamemanager.Instance.currenteventscript = gamemanager.Instance.eventlist[gamemanager.Instance.m_playquestid].filename;
        }
    }

    /// <summary>
    /// Reports whether the current run is timed, as decided in Init.
    /// </summary>
    static public bool isTimout
    {
        get { return mTimeOutQuest; }
    }

    /// <summary>
    /// Seconds Start waits before moving to Ing. A value of 0 or less moves to Ing on the first
    /// Update after Start.
    /// </summary>
    public static float startDelay
    {
        get
        {
            return mStartDelay;
        }
        set
        {
            mStartDelay = value;
        }
    }

    /// <summary>
    /// Advances the state machine each frame. It returns early while there is no local player,
    /// which also pauses the start countdown and the success countdown.
    /// </summary>
    public static void Update()
    {
        if (gamemanager.Instance.localplayer == null)
            return;


        switch (m_eGameState)
        {
            case E_GAME_STATE.Init:
                break;
            case E_GAME_STATE.Start:
                // For example, a startDelay of 1.5 at about 60 frames per second reaches Ing after
                // roughly 90 frames.
                mStartDelay -= Time.deltaTime;
                if (mStartDelay <= 0.0f)
                {
                    SetGameState(E_GAME_STATE.Ing);
                }
                break;
            case E_GAME_STATE.Ing:
                // The zone timer runs only during Ing. The clear state is then turned into Success
                // or Fail.
                m_ZoneTimer.Update();

                if (m_eGameClearState == E_GAME_CLEAR_STATE.Success)
                {
                    // 보상 때문에 딜레이 시간 처리 필요.
                    SetGameState(E_GAME_STATE.Success);
                }
                else if (m_eGameClearState == E_GAME_CLEAR_STATE.Fail)
                {
                    SetGameState(E_GAME_STATE.Fail);
                }

                // When the time limit runs out, WORLDBOSS counts as a success and every other mode
                // as a failure.
                if (mTimeOutQuest && mTimeOutTime <= 0)
                {
                    // 월드보스는 성공처리 레이드는 실패.
                    if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
                    {
                        SetGameState(E_GAME_STATE.Success);   
                    }
                    else
                    {
                        SetGameState(E_GAME_STATE.Fail);                                             
                    }
                }
                break;
            case E_GAME_STATE.Success:
                break;
            case E_GAME_STATE.Success_Result_Delay:


                // Shows the timer label and writes the whole seconds left. For example, at 1.4
                // seconds built up it shows 3 - 1 = 2. At 3.2 seconds it shows Max(0, 0) = 0, and
                // because 3.2 is more than 3 the state moves to Success_Result_Reward_Pet.
                UILabel l = UIDgTimer.go.GetComponent<UILabel>();
                l.gameObject.SetActive(true);

                m_CurSuccessDelay += Time.deltaTime;
                UIDgTimer.go.GetComponent<UILabel>().text = Mathf.Max(0, 3 - (int)m_CurSuccessDelay).ToString();

                // 딜레이 체크.
                if (m_CurSuccessDelay > m_MaxSuccessDelay)
                {
                    SetGameState(E_GAME_STATE.Success_Result_Reward_Pet);
                }
                break;
            case E_GAME_STATE.Success_Result:
                break;
            case E_GAME_STATE.Fail:
                break;
            case E_GAME_STATE.End:
                break;
        }
    }

    /// <summary>
    /// Holds the preloaded reward-partner model. Its being null or not decides whether the reveal
    /// coroutine runs. It is cleared by Reset.
    /// </summary>
    static GameObject m_RewardParner = null;

    /// <summary>
    /// Loads the reward partner model ahead of the success countdown, using the code in
    /// DropItemInfo.m_RewardPartnerCode. A code of 0, pet data that is not found, or an asset that
    /// fails to load each leave m_RewardParner as it was.
    /// </summary>
    public static void PreLoadRewardParner()
    {
        int RewardPartnerCode = DropItemInfo.m_RewardPartnerCode;

        if (RewardPartnerCode == 0)
            return;
        PetData pd = DataLoader.m_PetDataList.GetData(RewardPartnerCode);

        if (pd == null)
            return;

        // The asset name is built from the pet's EngName. For example, EngName "Cat" gives
        // "Pet/P_Cat" under "04.Models/".
        m_RewardParner = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", new StringBuilder().AppendFormat("Pet/P_{0}", pd.EngName).ToString(), true, false) as GameObject;

        if (m_RewardParner == null)
            return;
        // The model is placed far from the play area at (9999, 0, 9999), set up with pet data at
        // level 1, then hidden until RewardPet activates it.
        m_RewardParner.transform.position = new Vector3(9999f, 0f, 9999f);
        m_RewardParner.GetComponent<Pet>().Init(pd, 1, -1L);
       
        m_RewardParner.SetActive(false);
    }

    /// <summary>
    /// Reveals the preloaded reward partner. It places the partner on ground near the player, shows
    /// a speech tag and a grade-and-name line, records the pet collection and achievement, and may
    /// send a system chat message. After 3 seconds it moves on to the invite popup or
    /// Success_Result. It assumes m_RewardParner is not null, which is only checked by the caller.
    /// </summary>
    public static IEnumerator RewardPet()
    {
        m_RewardParner.SetActive(true);
        m_RewardParner.animation.Play("idle01");
        // 자주 보일만한위치 12군대로 주변에서 튜토리를하고싶었던곳이 나올확률이 저 만큼임 .

        for (int i = 0; i < 12; i++)
        {
            // Tries 12 directions 30 degrees apart, starting straight behind the player. Each
            // sample point is 1.5 units out from the player and 2 units above.
            Quaternion q = Quaternion.AngleAxis(i * 30f, Vector3.up);

            Vector3 ChangeDir = q * -gamemanager.Instance.localplayer.transform.forward;
            Vector3 CheckPostion = gamemanager.Instance.localplayer.transform.position + ChangeDir * 1.5f;
            CheckPostion.y += 2f;
            // Shifting 1 by the GROUND layer index gives a mask that hits only that layer.
            LayerMask lay = 1 << LayerMask.NameToLayer("GROUND");

            RaycastHit hit = new RaycastHit();

            if (Physics.Linecast(CheckPostion, new Vector3(CheckPostion.x, CheckPostion.y - 999f, CheckPostion.z), out hit, lay))
            {
                m_RewardParner.transform.position = hit.point;
                m_RewardParner.transform.localRotation *= Quaternion.Euler(0, 180, 0);
                break;
            }
            // Before each next direction is tried, the partner is put at the player's position. If
            // none of the 12 directions hits ground, it stays there.
            m_RewardParner.transform.position = gamemanager.Instance.localplayer.transform.position;
        }

        GameObject nameobj = Resources.Load("UIItem/PetAppearTalk") as GameObject;
        if (nameobj != null)
        {
            GameObject nt = GameObject.Instantiate(nameobj) as GameObject;
            nt.GetComponentInChildren<UILabel>().text = m_RewardParner.GetComponent<Pet>().m_Data.RewardAppearText;
            nt.GetComponent<nameTag>().putpos = m_RewardParner.GetComponent<Actor>().HudTextPivot;
            // Scales screen pixels to a 720-pixel-high UI. For example, on a 1920x1080 screen adju
            // is 0.667, and a screen point (1200, 700) becomes (240, 160) from centre, then about
            // (160, 107).
            float adju = 720f / Screen.height;

            Vector3 p = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(m_RewardParner.transform.position);
            p = new Vector3(p.x - (Screen.width * 0.5f), p.y - (Screen.height * 0.5f), 0f) * adju;
            nt.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform;
            nt.transform.localScale = new Vector3(1, 1, 1);
            nt.transform.position = p;
            // The speech tag is destroyed after 3 seconds, the same length as the coroutine's wait
            // below.
            UnityEngine.Object.Destroy(nt, 3f);
        }

        Pet pet = m_RewardParner.GetComponent<Pet>();

        string gradeText = string.Empty;
        // Grades 1 to 6 map to D, C, B, A, S and SSb. Any other grade leaves the grade text empty.
        switch (pet.m_Data.Grade)
        {
            case 1:
                gradeText = "D";
                break;
            case 2:
                gradeText = "C";
                break;
            case 3:
                gradeText = "B";
                break;
            case 4:
                gradeText = "A";
                break;
            case 5:
                gradeText = "S";
                break;
            case 6:
                gradeText = "SSb";
                break;
        }
        // Writes the reward line into the timer label, using localized format 100040 filled with
        // the grade text and the pet name.
        UIDgTimer.go.GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100040), gradeText, pet.m_Data.Name).ToString();
        BiSingleton<CollectionManager>.Instance.NewPetCollection(pet.m_Data.ID);
        // Stores 1 under the key MainMenu_bClicked_Btn_Partner.
        BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);

        // 보상에서 파트너 획득시
        AchieveInfo AInfo = AchivementManager.Instance.LoadAchieveData();
        // 파트너 2회 뽑기 - 업적
        AInfo.PetCollect = AchivementManager.Instance.CheckGroupComplete((int)ACHIEVE_CODE.PetCollect_Gacha, AInfo.PetCollect, 0);
        // Gaining a partner through the reward bumps the PetCollect group using the same load,
        // check and save steps as the clear achievements.
        AchivementManager.Instance.SaveAchieveData(AInfo, true);

        // 파트너 등급 SS이상일 때 월드 채팅 출력
        if (pet.m_Data.Grade >= 5)
        {
			// 보상 파트너 출현시 채팅창 출력.
			string system_grade = string.Empty;
            // The text uses NGUI colour tags: "[-]" ends a colour, and each grade case sets its
            // own opening colour code.
            string system_gradeColor = "[-]";
            switch (pet.m_Data.Grade)
			{
				case 5:
					system_grade = BiLocalization.Get(100982);
                    system_gradeColor = "[aa7200]";
					
					break;

				case 6:
					system_grade = BiLocalization.Get(100983);
                    system_gradeColor = "[aa0000]";
					break;
			}
            // For example, grade 5 sends "[aa7200]" + text 100982 + " " + name + "[-]". A grade
            // above 6 passes this branch with an empty grade text and only the closing "[-]"
            // colour tag.
            BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage( new System.Text.StringBuilder().AppendFormat("{0} {1}", system_gradeColor+system_grade, pet.m_Data.Name+"[-]").ToString());		

        }

        // After the reveal, the same peer check as Success_Result_Reward_Pet decides between the
        // invite popup and Success_Result.
        yield return new WaitForSeconds(3);
        if (NetDataManager.Instance.selectPeerList != null)
        {
            var data = NetDataManager.Instance.selectPeerList;
            if (data.bFriend == false && data.CharacterIDX != 0)
            {
                var dungeonInvitePopup =  BiSingleton<UIMgr>.Instance.OpenPopUp("DungeonInvitePopupUI", true);
            }
            else
            {
                SetGameState(E_GAME_STATE.Success_Result);
            }
        }
        else
        {
            SetGameState(E_GAME_STATE.Success_Result);
        }

    }
}
