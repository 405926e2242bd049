/*
 * Handles every scene change in the game. StartLoad tears down the lobby objects, opens the
 * loading screen and, using gamemanager as the coroutine host, switches to the "sceneloader"
 * scene, frees unused assets and spawns a persistent object that carries this component. That
 * component caches the loading UI in Awake, and Start calls Load. Load maps
 * gamemanager.currentscene to dungeon flags and a mode, then runs the Load(mode) coroutine: shared
 * resets and effect loading first, then one scene-specific loader chosen by scene name or game
 * mode. Each loader queues players and partner pets into the LoadingMgr singleton, waits for it
 * (and for ZoneMng where zone objects are built) while writing progress to the loading UI, then
 * wires the resulting entities into gamemanager. Update restarts a stalled load after 60 seconds,
 * and LoadFailed falls back to a village or lobby scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

/// <summary>
/// Lives on the DontDestroyOnLoad object created by LoadLevel, so it survives the scene switches
/// made while loading, and destroys its own GameObject once Load(mode) completes.
/// </summary>
public class loadingscene : MonoBehaviour
{
	/// <summary>
	/// Seconds a load attempt may run before Update restarts it. It is counted down with the scaled
	/// Time.deltaTime, and Load(mode) forces the time scale to 1.
	/// </summary>
	const float MAX_RetryLoadCheckTime = 60;

    /// <summary>
    /// Load sets this to false and only the end of Load(mode) sets it to true. While it is false,
    /// Update keeps counting down the retry timer.
    /// </summary>
    bool m_bSuccessLoad = false;
	/// <summary>
	/// Number of timer expiries so far. It is never reset, so this object acts on at most two
	/// expiries over its lifetime, including loads restarted by LoadFailed.
	/// </summary>
	int m_RetryLoadCnt = 0;
	/// <summary>
	/// Remaining seconds before the next retry check. It is reset to the maximum after each
	/// restart.
	/// </summary>
	float m_RetryLoadCheckTime = MAX_RetryLoadCheckTime;
	
	/// <summary>
	/// Loading screen cached in Awake. Every loader writes progress through it, so it must be
	/// non-null by the time Start calls Load.
	/// </summary>
	LoadingUI m_LoadingUI;
	
    /// <summary>
    /// Entry point for a scene change. Because it is static, it runs before any loadingscene
    /// exists, so the load coroutine is hosted on gamemanager. The lobby character objects stored
    /// by LoadLobby are destroyed here. CreateOtherUser is stopped by string name, which only
    /// affects a coroutine that was also started by that string name.
    /// </summary>
    public static void StartLoad()
    {
        UIModel.Clear();

        if (MonoClearner.instance != null)
        {
            MonoClearner.instance.Remove();
        }

        for (int i = 0; i < gamemanager.Instance.lobbyGameObject.Length; i++)
        {
            UnityEngine.Object.Destroy(gamemanager.Instance.lobbyGameObject[i]);
        }

        gamemanager.Instance.StopCoroutine("CreateOtherUser");

        // The loading UI is opened first so that LoadLevel can find it as uiLoading and Awake can
        // find it as currentUI.
        BiSingleton<UIMgr>.Instance.Open("LoadingUI");

        gamemanager.Instance.StartCoroutine(LoadLevel());
    }

    /// <summary>
    /// Loads "sceneloader" asynchronously and polls isDone once per frame. It then unloads assets
    /// that nothing references any longer and forces a garbage collection. Only after both steps
    /// does it create the loadingscene host, so that host's Awake and Start run in the new scene.
    /// </summary>
    static IEnumerator LoadLevel()
    {
		LoadingUI ui = BiSingleton<UIMgr>.Instance.uiLoading as LoadingUI;
		
        AsyncOperation op = Application.LoadLevelAsync("sceneloader");

		// First step of the progress bar. Load(mode) later sets 0.3 and 0.5, and the scene loaders
		// fill the range from 0.5 to 1.0.
		ui.SetProgress(0.1f);
		
        while (op.isDone == false)
        {
            yield return null;
        }
		
		// This runs after the scene switch, so assets that were referenced only by the previous
		// scene can be released.
		AsyncOperation unloadAsyncOP = Resources.UnloadUnusedAssets();
		
		while (unloadAsyncOP.isDone == false)
		{
		    yield return null;
		}
		
		GC.Collect();
		
        // AddComponent runs Awake immediately, and Start follows before this object's first
        // Update, which begins the load.
        GameObject sceneLoader = new GameObject();
        sceneLoader.AddComponent<loadingscene>();

        // Keeps the loader alive through later scene switches, such as the blocking LoadLevel in
        // LoadIntro. The object is destroyed explicitly at the end of Load(mode).
        UnityEngine.Object.DontDestroyOnLoad(sceneLoader);
    }

    /// <summary>
    /// Village loader. It creates the selected character as a full player with the "-" suffix, and
    /// queues a "Pc/&lt;job&gt;-" object and a "Pc/&lt;job&gt;Dummy" object for each of the other
    /// three jobs. With m_selectedcharacter 2, jobs 1, 3 and 4 are queued, six objects in all.
    /// </summary>
    IEnumerator LoadVillige()
    {
		LoadingUI ui = BiSingleton<UIMgr>.Instance.currentUI as LoadingUI;
		
        int entityID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter, "-");

        // Jobs are numbered 1 to 4, and jobname is indexed by job number, so i + 1 turns the loop
        // index into a job and the selected job is skipped.
        for (int i = 0; i < 4; i++)
        {
            if (i + 1 == gamemanager.Instance.m_selectedcharacter)
            {
                continue;
            }
            string name = new StringBuilder().AppendFormat("Pc/{0}-", gamemanager.Instance.jobname[i + 1]).ToString();

            BiSingleton<LoadingMgr>.Instance.AddGameOBJ(name);

            name = new StringBuilder().AppendFormat("Pc/{0}Dummy", gamemanager.Instance.jobname[i + 1]).ToString();

            BiSingleton<LoadingMgr>.Instance.AddGameOBJ(name);
        }

        // This is started on this component, so StopAllCoroutines in Update or LoadFailed also
        // stops LoadingMgr's load.
        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
			// Maps LoadingMgr progress from 0..1 onto the bar's 0.5..1.0. A progress of 0.4 shows
			// as 0.7.
			m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.5f);
			
            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(entityID).GetComponent<Player>();

        // The local player gets a CharacterController only here. A center at y 1 with height 2
        // spans from y 0 to y 2 in local space, with radius 0.5.
        CharacterController controller = gamemanager.Instance.localplayer.gameObject.AddComponent<CharacterController>();
        controller.center = new Vector3(0.0f, 1.0f, 0.0f);
        controller.radius = 0.5f;
        controller.height = 2;

        GameObject directionLightOBJ = GameObject.Find("village000_directional_light");
        if (directionLightOBJ != null)
        {
            Light light = directionLightOBJ.GetComponent<Light>();
            // Clears the UIModel layer bit from the light's culling mask, so this light no longer
            // affects objects on that layer.
            light.cullingMask &= ~(1 << LayerMask.NameToLayer("UIModel"));
        }

        yield return null;
    }

    /// <summary>
    /// Lobby loader. It creates all four job characters with the "_Lobby" suffix and stores them in
    /// lobbyGameObject and lobbyplayer, which StartLoad destroys when the lobby is left. The slot
    /// order guardian, mage, berserker, hunter must follow Job_Type numbering, because the local
    /// player is picked by m_selectedcharacter - 1. lobbyplayer needs at least
    /// lobbyGameObject.Length slots.
    /// </summary>
    IEnumerator LoadLobby()
    {
        int guardainID = AddPlayer(gamemanager.Job_Type.IS_JOB_GUARDIAN, "_Lobby");
        int mageID = AddPlayer(gamemanager.Job_Type.IS_JOB_MAGE, "_Lobby");
        int berserkerID = AddPlayer(gamemanager.Job_Type.IS_JOB_BERSERKER, "_Lobby");
        int hunterID = AddPlayer(gamemanager.Job_Type.IS_JOB_HUNTER, "_Lobby");

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
			m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.5f);
            yield return null;
        }

        gamemanager.Instance.lobbyGameObject[0] = BiSingleton<LoadingMgr>.Instance.GetEntity(guardainID);
        gamemanager.Instance.lobbyGameObject[1] = BiSingleton<LoadingMgr>.Instance.GetEntity(mageID);
        gamemanager.Instance.lobbyGameObject[2] = BiSingleton<LoadingMgr>.Instance.GetEntity(berserkerID);
        gamemanager.Instance.lobbyGameObject[3] = BiSingleton<LoadingMgr>.Instance.GetEntity(hunterID);

        for (int i = 0; i < gamemanager.Instance.lobbyGameObject.Length; i++)
        {
            gamemanager.Instance.lobbyplayer[i] = gamemanager.Instance.lobbyGameObject[i].GetComponent<Player>();
        }

        // m_selectedcharacter is 1-based, so selecting 3 picks lobbyplayer[2], the berserker
        // entity.
        gamemanager.Instance.localplayer = gamemanager.Instance.lobbyplayer[gamemanager.Instance.m_selectedcharacter - 1];
    }

    /// <summary>
    /// Fallback loader for any scene other than Lobby and Village00 whose game mode has no
    /// dedicated loader. It has two waiting phases: LoadingMgr fills 0.5 to 0.8 of the bar, then
    /// ZoneMng.CreateObject fills 0.8 to 1.0. Entities are looked up by ID only after LoadingMgr
    /// reports done.
    /// </summary>
    IEnumerator LoadDungeon()
    {
        // Players and pets registered in ZoneMng by an earlier load are dropped before the new
        // ones are added.
        ZoneMng.Instance.ClearPlayer();
        ZoneMng.Instance.ClearPet();

        int playerID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter);
        int friendID = -1;

        // A friend is queued only when frienddata exists. Otherwise friendID stays -1, which later
        // skips CreateFriend.
        if (NetDataManager.Instance.frienddata != null)
        {
            friendID = BiSingleton<LoadingMgr>.Instance.AddPlayer((gamemanager.Job_Type)NetDataManager.Instance.frienddata.job, string.Empty, NetDataManager.Instance.frienddata.custume);
        }

        if (TutorialManager.Instance.bTutorialMode == true)
            gamemanager.Instance.timeOut = 0;
        else
            gamemanager.Instance.timeOut = 4.0f;

        // Maps each partner's IDX to the entity ID that LoadingMgr returns for its pet. Add throws
        // if two partners share an IDX. In CHALLENGE mode the dictionary stays empty, so no pets
        // are queued and m_lstPet is left untouched.
        Dictionary<long, int> dicPet = new Dictionary<long, int>();

        if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.CHALLENGE)
        {
            for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++i)
            {
                if (NetDataManager.Instance.myEQPartner[i] != null)
                {
                    int petID = BiSingleton<LoadingMgr>.Instance.AddPet(NetDataManager.Instance.myEQPartner[i].Code);
                    dicPet.Add(NetDataManager.Instance.myEQPartner[i].IDX, petID);
                }
            }
        }

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
			// Here LoadingMgr fills only 0.5..0.8. A progress of 0.5 shows as 0.65.
			m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.3f);
            yield return null;
        }

        // Zone objects are created only after every queued entity has finished loading.
        ZoneMng.Instance.CreateObject();

        // Waits while m_IsLoadingObject is false, so that flag turns true once ZoneMng has
        // finished creating objects.
        while (ZoneMng.Instance.m_IsLoadingObject == false)
		{
			m_LoadingUI.SetProgressDirect(0.8f + BiSingleton<ZoneMng>.Instance.progress * 0.2f);
			
            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(playerID).GetComponent<Player>();

        // The local player is registered in the zone before its pets are attached.
        ZoneMng.Instance.AddPlayer(gamemanager.Instance.localplayer.gameObject);
        // 파트너 셋팅

        if (dicPet.Count > 0)
        {
            // Walks the same array as the queuing loop and adds null for empty slots, so m_lstPet
            // keeps one entry per partner slot in slot order. dicPet[EqPetInfo.id] finds the
            // entity that was queued for that IDX.
            for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++i)
            {
                if (NetDataManager.Instance.myEQPartner[i] != null)
                {                    
                    EquipPetInfo EqPetInfo = new EquipPetInfo();

                    EqPetInfo.Lv = NetDataManager.Instance.myEQPartner[i].AbilityLV;
                    EqPetInfo.id = NetDataManager.Instance.myEQPartner[i].IDX;
                    EqPetInfo.code = NetDataManager.Instance.myEQPartner[i].Code;
                    EqPetInfo.entityID = dicPet[EqPetInfo.id];
                    EqPetInfo.exp = NetDataManager.Instance.myEQPartner[i].AbilityExp;

                    // Exactly three skill levels are copied, so both SkillLV and skillLV need at
                    // least three entries.
                    for (int j = 0; j < 3; ++j)
                        EqPetInfo.skillLV[j] = NetDataManager.Instance.myEQPartner[i].SkillLV[j];

                    // TryGetValue leaves stateData at its default value when partnerInfo has no
                    // entry for this IDX.
                    NetDataManager.Instance.partnerInfo.TryGetValue(EqPetInfo.id, out EqPetInfo.stateData);
                    gamemanager.Instance.localplayer.m_lstPet.Add(EqPetInfo);
                }
                else
                {
                    gamemanager.Instance.localplayer.m_lstPet.Add(null);
                }
            }
        }
        // This is called even when no pets were queued, in which case m_lstPet was not filled
        // here.
        gamemanager.Instance.localplayer.CreatePet();

        if (friendID != -1)
        {
            gamemanager.Instance.LocalFriendPlayer = BiSingleton<LoadingMgr>.Instance.GetEntity(friendID).GetComponent<Player>();
            gamemanager.Instance.localplayer.CreateFriend();
        }

        DungeonManager.PreLoadRewardParner();
    }

    /// <summary>
    /// World boss loader. It follows LoadDungeon, but queues every owned partner from
    /// myTotalPartner rather than only the equipped ones, and loads a friend unless bSoloPlay is
    /// set. Afterwards it cuts the zone's bosses down to one.
    /// </summary>
    IEnumerator LoadWorldBoss()
    {
        ZoneMng.Instance.ClearPlayer();
        ZoneMng.Instance.ClearPet();

        int playerID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter);
        int friendID = -1;

        // Unlike LoadDungeon, frienddata is read whenever bSoloPlay is false, so it must be set in
        // that case.
        if (gamemanager.Instance.bSoloPlay == false)
        {
            friendID = BiSingleton<LoadingMgr>.Instance.AddPlayer((gamemanager.Job_Type)NetDataManager.Instance.frienddata.job, string.Empty, NetDataManager.Instance.frienddata.custume);
        }

        Dictionary<long, int> dicPet = new Dictionary<long, int>();

        for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
        {
            if (NetDataManager.Instance.myTotalPartner[i] != null)
            {
                int petID = BiSingleton<LoadingMgr>.Instance.AddPet(NetDataManager.Instance.myTotalPartner[i].Code);
                dicPet.Add(NetDataManager.Instance.myTotalPartner[i].IDX, petID);
            }
        }

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
			m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.3f);
			
            yield return null;
        }

        ZoneMng.Instance.CreateObject();

        while (ZoneMng.Instance.m_IsLoadingObject == false)
        {
			m_LoadingUI.SetProgressDirect(0.8f + BiSingleton<LoadingMgr>.Instance.progress * 0.2f);
            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(playerID).GetComponent<Player>();

        ZoneMng.Instance.AddPlayer(gamemanager.Instance.localplayer.gameObject);

        // 파트너 셋팅
        for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
        {
            // Every slot of myTotalPartner adds one m_lstPet entry, null for an empty slot. There
            // is no dicPet.Count check here, unlike in LoadDungeon.
            if (NetDataManager.Instance.myTotalPartner[i] != null)
            {
                EquipPetInfo EqPetInfo = new EquipPetInfo();

                EqPetInfo.Lv = NetDataManager.Instance.myTotalPartner[i].AbilityLV;
                EqPetInfo.id = NetDataManager.Instance.myTotalPartner[i].IDX;
                EqPetInfo.entityID = dicPet[EqPetInfo.id];
                EqPetInfo.code = NetDataManager.Instance.myTotalPartner[i].Code;
                EqPetInfo.exp = NetDataManager.Instance.myTotalPartner[i].AbilityExp;

                for (int j = 0; j < 3; ++j)
                    EqPetInfo.skillLV[j] = NetDataManager.Instance.myTotalPartner[i].SkillLV[j];


                NetDataManager.Instance.partnerInfo.TryGetValue(EqPetInfo.id, out EqPetInfo.stateData);
                gamemanager.Instance.localplayer.m_lstPet.Add(EqPetInfo);
            }
            else
            {
                gamemanager.Instance.localplayer.m_lstPet.Add(null);
            }
        }

        gamemanager.Instance.localplayer.CreatePet();

        if (friendID != -1)
        {
            gamemanager.Instance.LocalFriendPlayer = BiSingleton<LoadingMgr>.Instance.GetEntity(friendID).GetComponent<Player>();
            gamemanager.Instance.localplayer.CreateFriend();
        }

        // 보스 설정
        List<GameObject> enemys = ZoneMng.Instance.GetObjectList(ZoneMng.Instance.CurZoneID, eObjectType.Monster);
        List<Enemy> bossList = new List<Enemy>();
        // Every monster in the current zone is put on the Red team, and the boss-grade ones are
        // collected.
        foreach (GameObject e in enemys)
        {
            Enemy enemy = e.GetComponent<Enemy>();

            if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
            {
                // The enemy level follows the player's clan level, so ClanLV 12 gives level 17.
                enemy.m_Level = NetDataManager.Instance.userData.ClanLV + 5;
            }
            
            enemy.m_eTeam = E_TEAM.Red;
            if (enemy == null || enemy.m_Data == null)
            {
            }
            else if (enemy.m_Data.eGrade == E_ENEMY_GRADE.Boss)
            {
                bossList.Add(enemy);
            }
        }

        // Only the first boss found is kept, and every later one is destroyed.
        for (int i = 1; i < bossList.Count; ++i)
            UnityEngine.Object.Destroy(bossList[i].gameObject);

        // The remaining boss starts with both full and current hp at the largest float value. At
        // least one boss must be present, or indexing bossList[0] throws.
        bossList[0].m_fullhp = float.MaxValue;
        bossList[0].m_hp = float.MaxValue;
    }

    /// <summary>
    /// Daily dungeon loader. It uses the same two-phase flow as LoadDungeon, but takes its pets
    /// from the OneDayDeckUI.m_EquipPartner list and loads no friend.
    /// </summary>
    IEnumerator LoadDailyDungeon()
    {
        ZoneMng.Instance.ClearPlayer();
        ZoneMng.Instance.ClearPet();

        int playerID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter);

        gamemanager.Instance.timeOut = 4.0f;

        Dictionary<long, int> dicPet = new Dictionary<long, int>();
		

         for (int i = 0; i < OneDayDeckUI.m_EquipPartner.Count; ++i)
         {
            if (OneDayDeckUI.m_EquipPartner[i] != null)
            {
                int petID = BiSingleton<LoadingMgr>.Instance.AddPet(OneDayDeckUI.m_EquipPartner[i].Code);
                dicPet.Add(OneDayDeckUI.m_EquipPartner[i].IDX, petID);
            }
         }

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
            m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.3f);
            yield return null;
        }

        ZoneMng.Instance.CreateObject();

        while (ZoneMng.Instance.m_IsLoadingObject == false)
        {
            m_LoadingUI.SetProgressDirect(0.8f + BiSingleton<ZoneMng>.Instance.progress * 0.2f);

            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(playerID).GetComponent<Player>();

        ZoneMng.Instance.AddPlayer(gamemanager.Instance.localplayer.gameObject);
        // 파트너 셋팅

        if (dicPet.Count > 0)
        {
            for (int i = 0; i < OneDayDeckUI.m_EquipPartner.Count; ++i)
            {
                if (OneDayDeckUI.m_EquipPartner[i] != null)
                {
                    EquipPetInfo EqPetInfo = new EquipPetInfo();

                    EqPetInfo.Lv = OneDayDeckUI.m_EquipPartner[i].AbilityLV;
                    EqPetInfo.id = OneDayDeckUI.m_EquipPartner[i].IDX;
                    EqPetInfo.code = OneDayDeckUI.m_EquipPartner[i].Code;
                    EqPetInfo.entityID = dicPet[EqPetInfo.id];
                    EqPetInfo.exp = OneDayDeckUI.m_EquipPartner[i].AbilityExp;

                    for (int j = 0; j < 3; ++j)
                        EqPetInfo.skillLV[j] = OneDayDeckUI.m_EquipPartner[i].SkillLV[j];

                    NetDataManager.Instance.partnerInfo.TryGetValue(EqPetInfo.id, out EqPetInfo.stateData);
                    gamemanager.Instance.localplayer.m_lstPet.Add(EqPetInfo);
                }
                else
                {
                    gamemanager.Instance.localplayer.m_lstPet.Add(null);
                }
            }
        }
        gamemanager.Instance.localplayer.CreatePet();

        DungeonManager.PreLoadRewardParner();
    }

    /// <summary>
    /// Watchdog for stalled loads. At 60 s the count becomes 1 and Load restarts from scratch. At
    /// 120 s the count becomes 2: if bInDungeon is set, the failure popup opens without a restart,
    /// otherwise Load restarts once more. After that the countdown stops for good.
    /// </summary>
    void Update()
	{
		if( m_bSuccessLoad == false && m_RetryLoadCnt < 2 )
		{
			m_RetryLoadCheckTime -= Time.deltaTime;
			if( m_RetryLoadCheckTime <= 0 )
			{
				m_RetryLoadCnt++;
				if( m_RetryLoadCnt >= 2 && gamemanager.Instance.bInDungeon == true )
				{
					// Returning leaves the timer at or below zero, but the count of 2 keeps the
					// outer check from running again.
					BiSingleton<UIMgr>.Instance.OpenOKPopup( BiLocalization.Get( 201350 ), LoadFailed );
					
					return;
				}
				
				m_RetryLoadCheckTime = MAX_RetryLoadCheckTime;
				m_bSuccessLoad = false;

				// Stops Load(mode), its scene loader and LoadingMgr's load, all started on this
				// component, before starting over.
				StopAllCoroutines();
				Load();
			}
			
		}
	}


    /// <summary>
    /// PvP loader. It queues the local player with equipped pets, plus an opponent built from
    /// battleData with up to four pets. There is no ZoneMng.CreateObject phase, so LoadingMgr fills
    /// the whole 0.5..1.0 range.
    /// </summary>
    IEnumerator LoadBattle()
    {
        ZoneMng.Instance.ClearPlayer();
        ZoneMng.Instance.ClearPet();

        int playerID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter);

        Dictionary<long, int> dicMyPet = new Dictionary<long, int>();

        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++i)
        {
            if (NetDataManager.Instance.myEQPartner[i] != null)
            {
                int petID = BiSingleton<LoadingMgr>.Instance.AddPet(NetDataManager.Instance.myEQPartner[i].Code);
                dicMyPet.Add(NetDataManager.Instance.myEQPartner[i].IDX, petID);
            }
        }

        int battleID = BiSingleton<LoadingMgr>.Instance.AddPlayer((gamemanager.Job_Type)NetDataManager.Instance.battleData.user.job, string.Empty, NetDataManager.Instance.battleData.user.custume);

        Dictionary<long, int> dicBattlePet = new Dictionary<long, int>();

        // Opponent pets are keyed by slot index rather than IDX, and a pCode of 0 marks an empty
        // slot.
        for (int i = 0; i < 4; ++i)
        {
            if (NetDataManager.Instance.battleData.partnerData.pCode[i] != 0)
            {
                int petID = BiSingleton<LoadingMgr>.Instance.AddPet(NetDataManager.Instance.battleData.partnerData.pCode[i]);
                dicBattlePet.Add(i, petID);
            }
        }

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
            m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.5f);
            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(playerID).GetComponent<Player>();
        gamemanager.Instance.battlePlayer = BiSingleton<LoadingMgr>.Instance.GetEntity(battleID).GetComponent<Player>();

        ZoneMng.Instance.AddPlayer(gamemanager.Instance.localplayer.gameObject);
        ZoneMng.Instance.AddPlayer(gamemanager.Instance.battlePlayer.gameObject);

        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++i)
        {
            if (NetDataManager.Instance.myEQPartner[i] != null)
            {
                EquipPetInfo EqPetInfo = new EquipPetInfo();

                EqPetInfo.Lv = NetDataManager.Instance.myEQPartner[i].AbilityLV;
                EqPetInfo.id = NetDataManager.Instance.myEQPartner[i].IDX;
                EqPetInfo.code = NetDataManager.Instance.myEQPartner[i].Code;
                EqPetInfo.entityID = dicMyPet[EqPetInfo.id];
                EqPetInfo.exp = NetDataManager.Instance.myEQPartner[i].AbilityExp;
                for (int j = 0; j < 3; ++j)
                    EqPetInfo.skillLV[j] = NetDataManager.Instance.myEQPartner[i].SkillLV[j];
                NetDataManager.Instance.partnerInfo.TryGetValue(EqPetInfo.id, out EqPetInfo.stateData);

                gamemanager.Instance.localplayer.m_lstPet.Add(EqPetInfo);
            }
            else
            {
                gamemanager.Instance.localplayer.m_lstPet.Add(null);
            }
        }

        // Adds null for empty slots, so the opponent's m_lstPet holds exactly four entries in slot
        // order.
        for (int i = 0; i < 4; ++i)
        {
            if (NetDataManager.Instance.battleData.partnerData.pCode[i] != 0)
            {
                EquipPetInfo EqPetInfo = new EquipPetInfo();

                // Level, code, skill levels and state come straight from battleData. id and exp
                // are left at their defaults.
                EqPetInfo.Lv = NetDataManager.Instance.battleData.partnerData.pLv[i];
                EqPetInfo.code = NetDataManager.Instance.battleData.partnerData.pCode[i];
                EqPetInfo.stateData = NetDataManager.Instance.battleData.partnerData.petData[i].ToPartnerState();
                EqPetInfo.entityID = dicBattlePet[i];
                for (int j = 0; j < 3; ++j)
                    EqPetInfo.skillLV[j] = NetDataManager.Instance.battleData.partnerData.petData[i].SkillLV[j];

                gamemanager.Instance.battlePlayer.m_lstPet.Add(EqPetInfo);
            }
            else
            {
                gamemanager.Instance.battlePlayer.m_lstPet.Add(null);
            }
        }
        gamemanager.Instance.localplayer.CreatePet();
        gamemanager.Instance.battlePlayer.CreatePet();
    }
	
	/// <summary>
	/// Crusader loader. Pets come from m_CrusaderData.petIDX, where 0 marks an empty slot and any
	/// other value is resolved through FinePartner. Unlike the other zone loaders, it does not
	/// clear ZoneMng's players and pets first.
	/// </summary>
	IEnumerator LoadCrusader()
	{
        int playerID = AddPlayer((gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter);

        Dictionary<long, int> dicPet = new Dictionary<long, int>();

        for (int i = 0; i < gamemanager.Instance.m_CrusaderData.petIDX.Length; ++i)
        {
            if (gamemanager.Instance.m_CrusaderData.petIDX[i] != 0)
            {
                Net.PartnerInfo petInfo = NetDataManager.Instance.FinePartner(gamemanager.Instance.m_CrusaderData.petIDX[i]);
                int petID = BiSingleton<LoadingMgr>.Instance.AddPet(petInfo.Code);
                // Keyed by the requested IDX. The later lookup uses petInfo.IDX, so FinePartner
                // must return a partner with that same IDX, or dicPet throws KeyNotFoundException.
                dicPet.Add(gamemanager.Instance.m_CrusaderData.petIDX[i], petID);
            }
        }

        StartCoroutine(BiSingleton<LoadingMgr>.Instance.Load());

        while (BiSingleton<LoadingMgr>.Instance.isDone == false)
        {
			m_LoadingUI.SetProgressDirect(0.5f + BiSingleton<LoadingMgr>.Instance.progress * 0.3f);
            yield return null;
        }

        ZoneMng.Instance.CreateObject();

        while (ZoneMng.Instance.m_IsLoadingObject == false)
        {
			m_LoadingUI.SetProgressDirect(0.8f + BiSingleton<ZoneMng>.Instance.progress * 0.2f);
            yield return null;
        }

        gamemanager.Instance.localplayer = BiSingleton<LoadingMgr>.Instance.GetEntity(playerID).GetComponent<Player>();

        ZoneMng.Instance.AddPlayer(gamemanager.Instance.localplayer.gameObject);

        for (int i = 0; i < gamemanager.Instance.m_CrusaderData.petIDX.Length; ++i)
        {
            if (gamemanager.Instance.m_CrusaderData.petIDX[i] != 0)
            {
                // The partner is looked up again here instead of reusing the result from the
                // queuing loop.
                Net.PartnerInfo petInfo = NetDataManager.Instance.FinePartner(gamemanager.Instance.m_CrusaderData.petIDX[i]);
                EquipPetInfo EqPetInfo = new EquipPetInfo();
                EqPetInfo.Lv = petInfo.AbilityLV;
                EqPetInfo.id = petInfo.IDX;
                EqPetInfo.code = petInfo.Code;
                EqPetInfo.exp = petInfo.AbilityExp;
                EqPetInfo.entityID = dicPet[EqPetInfo.id];

                for (int j = 0; j < 3; ++j)
                    EqPetInfo.skillLV[j] = petInfo.SkillLV[j];
                NetDataManager.Instance.partnerInfo.TryGetValue(EqPetInfo.id, out EqPetInfo.stateData);
                gamemanager.Instance.localplayer.m_lstPet.Add(EqPetInfo);
            }
            else
            {
                gamemanager.Instance.localplayer.m_lstPet.Add(null);
            }
        }
        gamemanager.Instance.localplayer.CreatePet();
    }

    /// <summary>
    /// Main loading sequence, run after Load has set bInDungeon and m_eGameMode. It resets shared
    /// managers, plays the intro if one is set, loads effects, then picks a loader: Lobby and
    /// Village00 by scene name, every other scene by m_eGameMode. On a LoadingMgr error it shows a
    /// popup and parks. Otherwise it attaches the addscene component and destroys this loader.
    /// </summary>
    IEnumerator Load(E_GAME_MODE mode)
    {
		// Reset runs first on every attempt, including restarts from Update and LoadFailed.
		BiSingleton<LoadingMgr>.Instance.Reset();

        ClearParticle();

        BiSingleton<CameraMgr>.Instance.SetMode();

        Networker.Instance.LivePacketStop();
        Networker.Instance.LivePacketStart();

        // Forcing the time scale to 1 also keeps LoadIntro's wait and Update's countdown running
        // at normal speed.
        gamemanager.Instance.OnTimeScale(1, false);

        if (!string.IsNullOrEmpty(gamemanager.Instance.introScene))
        {
            // LoadIntro hides the loading UI while the intro plays, and the bar moves to 0.3 only
            // afterwards.
            yield return StartCoroutine(LoadIntro());
        }

        LoadingUI uiLoading = BiSingleton<UIMgr>.Instance.uiLoading as LoadingUI;
        m_LoadingUI.SetProgress(0.3f);

        // Waits for EffectMgr's load to finish before adding either the town-only or the combat
        // effects.
        yield return StartCoroutine(BiSingleton<EffectMgr>.Instance.Load(false));

        if (gamemanager.Instance.IsTown())
        {
            BiSingleton<EffectMgr>.Instance.LoadUIEffect();
        }
        else
        {
            BiSingleton<EffectMgr>.Instance.LoadCommonEffect();
        }

		m_LoadingUI.SetProgress(0.5f);
		
        BiSingleton<LoadingMgr>.Instance.AddScene();

        switch (gamemanager.Instance.currentscene)
        {
            case "Lobby":
                yield return StartCoroutine(LoadLobby());
                break;
            case "Village00":
                yield return StartCoroutine(LoadVillige());
                break;
            default:
				// Every scene except Lobby and Village00 is marked in-dungeon here, including
				// scenes that Load marked otherwise, such as Maps_BaseCamp.
				gamemanager.Instance.bInDungeon = true;
                if( gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS )
                {
                    BiSingleton<EffectMgr>.Instance.Load("BattleResult");
                    yield return StartCoroutine(LoadWorldBoss());
                }
				else if( gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE ) 
				{
					BiSingleton<EffectMgr>.Instance.Load("BattleResult");
					yield return StartCoroutine(LoadBattle());
				}
				else if ( gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER )
				{
					yield return StartCoroutine(LoadCrusader());
				}
                else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.TODADYDUNGEON)
                {
                    yield return StartCoroutine(LoadDailyDungeon());
                }
				else 
				{
                    BiSingleton<EffectMgr>.Instance.Load("BG_common_UI_QuestClear_ready_01");
                    yield return StartCoroutine(LoadDungeon());
				}
                break;
        }

        BiSingleton<EffectMgr>.Instance.LoadingComplete();

        // -1 means no error. For any other value, the popup's LoadFailed callback takes over and
        // this coroutine yields forever, so nothing below runs for the failed attempt.
        if (BiSingleton<LoadingMgr>.Instance.errorCode != -1)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100028), LoadFailed);
            while (true)
                yield return null;
        }

        // One frame passes before the addscene component is attached.
        yield return null;

        GameObject addscene = new GameObject("addscene");
        // AddComponent with a string adds the component whose type has that name. It goes on its
        // own persistent object so it outlives this loader.
        addscene.AddComponent(gamemanager.Instance.addscene);
        UnityEngine.Object.DontDestroyOnLoad(addscene);

        // Cleared so a later load attaches nothing unless addscene is set again, as LoadFailed
        // does.
        gamemanager.Instance.addscene = string.Empty;

        // Destroy takes effect at the end of the frame, so the rest of this coroutine step still
        // runs.
        UnityEngine.Object.Destroy(transform.gameObject);

        gamemanager.Instance.shadowoption = BiUtil.GetInt("Shadow");

        // Stops Update's retry countdown.
        m_bSuccessLoad = true;

        gamemanager.Instance.statsList.Clear();

        // statsList has just been emptied, and stats data is rebuilt only for the world boss,
        // crusader and battle modes.
        if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS ||
           gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER  ||
           gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
        {
            gamemanager.Instance.SetStatsData();
        }
    }

    /// <summary>
    /// Drops the effect references cached in gamemanager before effects reload. HitEffects and
    /// SkillTypeHitEffects are replaced by fresh arrays of 5 and 7 entries. itemRes and
    /// m_TeamCircle keep their arrays and only have their first two slots nulled, so those arrays
    /// must already exist with at least two entries each.
    /// </summary>
    void ClearParticle()
    {
        BiSingleton<EffectMgr>.Instance.Clear();

        gamemanager.Instance.m_DicBuffEffect.Clear();
        gamemanager.Instance.m_DicDeBuffEffect.Clear();
        gamemanager.Instance.m_ResLevelUp = null;
        gamemanager.Instance.HitEffects = new GameObject[5];
        gamemanager.Instance.HitEffects[0] = null;
        gamemanager.Instance.HitEffects[1] = null;
        gamemanager.Instance.HitEffects[2] = null;
        gamemanager.Instance.HitEffects[3] = null;
        gamemanager.Instance.HitEffects[4] = null;

        // 게임오브젝트 스킬 어택 임팩트
        gamemanager.Instance.SkillTypeHitEffects = new GameObject[7];
        gamemanager.Instance.SkillTypeHitEffects[0] = null;

        // 광역기.
        gamemanager.Instance.SkillTypeHitEffects[1] = null;

        gamemanager.Instance.SkillTypeHitEffects[2] = null;

        // 근접 타켓 .
        gamemanager.Instance.SkillTypeHitEffects[3] = null;

        // 근접 일반.
        gamemanager.Instance.SkillTypeHitEffects[4] = null;

        // 원거리 .
        gamemanager.Instance.SkillTypeHitEffects[5] = null;

        gamemanager.Instance.SkillTypeHitEffects[6] = null;

        gamemanager.Instance.sumonEffect = null;

        gamemanager.Instance.EffStunRes = null;
        gamemanager.Instance.EffFreezingRes = null;

        gamemanager.Instance.EffMobComing = null;

        // 아이템
        gamemanager.Instance.itemRes[0] = null;
        gamemanager.Instance.itemRes[1] = null;

        gamemanager.Instance.putnumobj = null;

        // 아군 원형 터리 .
        gamemanager.Instance.m_TeamCircle[0] = null;
        gamemanager.Instance.m_TeamCircle[1] = null;
    }

    /// <summary>
    /// Maps currentscene to bInDungeon and a mode value, then starts Load(mode). cback stores
    /// DEFAULT in m_eGameMode, and Lobby, Village00 and Maps_BaseCamp store VILLAGE. Any other
    /// scene keeps the caller's m_eGameMode. CHALLENGE, RAIDBOSS and ELITE become DUNGEON only in
    /// the value passed along, not in m_eGameMode.
    /// </summary>
    void Load()
    {
		// Reset here as well, so a restart from Update or LoadFailed counts as a fresh, unfinished
		// attempt.
		m_bSuccessLoad = false;

        E_GAME_MODE mode = E_GAME_MODE.DEFAULT;
		
        switch (gamemanager.Instance.currentscene)
        {
            case "cback":
                gamemanager.Instance.bInDungeon = false;
				mode = E_GAME_MODE.DEFAULT;
				gamemanager.Instance.m_eGameMode = mode;
                break;
            case "Lobby":
                gamemanager.Instance.bInDungeon = false;
				mode = E_GAME_MODE.VILLAGE;
				gamemanager.Instance.m_eGameMode = mode;
                break;
            case "Village00":
                gamemanager.Instance.bInDungeon = false;
				mode = E_GAME_MODE.VILLAGE;
				gamemanager.Instance.m_eGameMode = mode;
                break;
			case "Maps_BaseCamp":
                gamemanager.Instance.bInDungeon = false;
				mode = E_GAME_MODE.VILLAGE;
				gamemanager.Instance.m_eGameMode = mode;
				
                // Only Maps_BaseCamp reactivates the UIMgr object and refreshes its button events.
                BiSingleton<UIMgr>.Instance.gameObject.SetActive(true);
                BiSingleton<UIMgr>.Instance.UpdateUIButtonEvent();
				
				break;
            default:
                gamemanager.Instance.bInDungeon = true;
				if( gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE || 
					gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS  || 
					gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE )
				{
					mode = E_GAME_MODE.DUNGEON;
				}
				else
				{
					mode = gamemanager.Instance.m_eGameMode;
				}

                break;
        }

        StartCoroutine(Load(mode));
    }

    /// <summary>
    /// Plays the scene named by introScene. It hides the loading UI, loads the bundle at
    /// "Scene/&lt;name&gt;", switches to the scene and waits 11 seconds before showing the UI
    /// again. introScene is cleared afterwards, so the intro plays on only one load.
    /// </summary>
    IEnumerator LoadIntro()
    {
        LoadingUI ui = BiSingleton<UIMgr>.Instance.uiLoading as LoadingUI;

        if (ui != null)
        {
            ui.gameObject.SetActive(false);
        }

        yield return StartCoroutine(AssetBundleManager.loadassetbundle(new StringBuilder().AppendFormat("Scene/{0}", gamemanager.Instance.introScene).ToString(), 1));
  
        AssetBundle asset = AssetBundleManager.getAssetBundle(new StringBuilder().AppendFormat("Scene/{0}", gamemanager.Instance.introScene).ToString(), 1);
        // This replaces the current scene. The loader survives only because LoadLevel made its
        // object DontDestroyOnLoad.
        Application.LoadLevel(gamemanager.Instance.introScene);

     
        // A fixed wait counted with Time.deltaTime, after Load(mode) has set the time scale to 1.
        float time = 11;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if (ui != null)
        {
            ui.gameObject.SetActive(true);
        }
        gamemanager.Instance.introScene = string.Empty;
    }

	/// <summary>
	/// Runs as soon as LoadLevel adds this component. The LoadingUI opened by StartLoad must still
	/// be UIMgr's current UI, or m_LoadingUI is null and progress updates throw.
	/// </summary>
	void Awake()
	{
		m_LoadingUI = BiSingleton<UIMgr>.Instance.currentUI as LoadingUI;
	}

	// Use this for initialization
    void Start()
    {
        // Starts the first attempt, while Update's 60-second countdown runs on the same object.
        Load();
    }

	/// <summary>
	/// Popup callback for a failed load, used by both Update and Load(mode). In raid boss mode it
	/// first sends an exit request. It then stops this component's coroutines and reloads Lobby if
	/// prevscene contains "Lobby" but not "Village00", otherwise Village00. For example, prevscene
	/// "Lobby" with a dungeon as currentscene reloads Lobby and records the dungeon as prevscene.
	/// </summary>
	void LoadFailed(OkPopupUI.Button button)
	{
		if( gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS )
		{
			Net.PacketRaidBossExitReq packet = new Net.PacketRaidBossExitReq();
			Networker.Instance.mIOCPClient.send(packet, false);
		}
		
		StopAllCoroutines();
		gamemanager.Instance.OnTimeScale(1, false);
        
		string scenename = string.Empty;
		
		if( gamemanager.Instance.prevscene.Contains("Village00") )
		{
			scenename = "Village00";			
		}		
		else if( gamemanager.Instance.prevscene.Contains("Lobby") )
		{
			scenename = "Lobby";
		}
		else
		{
			scenename = "Village00";
		}

		gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		gamemanager.Instance.currentscene = scenename;

		// VillageMode is the component that Load(mode) attaches once this reload succeeds.
		gamemanager.Instance.addscene = "VillageMode";
		// Reuses this same loader object. m_RetryLoadCnt is not reset, so once it has reached 2,
		// Update no longer watches this reload.
		Load();
	}

	/// <summary>
	/// Builds the equipment list for one job's character, queues it with LoadingMgr, and returns
	/// the entity ID later passed to GetEntity. Job numbers start at 1, so job 1 reads
	/// characterList[0]. The eight codes go in a fixed order: glove, head, shoes, shoulder, lower,
	/// upper, left weapon, right weapon. addString passes through unchanged; LoadLobby uses
	/// "_Lobby" and LoadVillige uses "-".
	/// </summary>
	int AddPlayer(gamemanager.Job_Type jobtype, string addString = "")
	{
        int i = (int)jobtype - 1;
        int[] handscale = new int[]{
				NetDataManager.Instance.characterList[i].GloveItemCode,
				NetDataManager.Instance.characterList[i].HeadItemCode, 
				NetDataManager.Instance.characterList[i].ShoesItemCode, 
				NetDataManager.Instance.characterList[i].ShoulderItemCode, 
				NetDataManager.Instance.characterList[i].LowerItemCode, 
				NetDataManager.Instance.characterList[i].UpperItemCode,
				NetDataManager.Instance.characterList[i].LeftWeaponItemCode,
				NetDataManager.Instance.characterList[i].RightWeaponCode};

        int playerID = BiSingleton<LoadingMgr>.Instance.AddPlayer(jobtype, addString, handscale);

        return playerID;
	}
}
