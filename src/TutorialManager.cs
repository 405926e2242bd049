/*
 * Runs a scripted tutorial by keeping a step counter, filling NetDataManager with hand-built
 * player data for that step, and spawning a PlayMaker state machine prefab that drives the step.
 * BaseCampStart spawns the player character and then calls SetTutorialStep, which runs StepSetting
 * to seed the data before it loads the step prefab. SendNextStep advances the counter and sends
 * "NEXT" to that state machine; StepUnSetting clears the seeded data, and at step 4 it asks the
 * server for the real lists. GoVillageCaseSuccess clears the data, restores the equipment parts
 * saved on entry and loads the lobby. One persistent instance holds the step and listens for
 * packets, and the step is stored through BiUtil under "TutStep".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Members after Equip number on from 1 by auto-increment, so Skill is 2, Quest is 3 and
    /// GachaItem is 4.
    /// </summary>
    public enum E_LEAN_STEP
    {
        Equip = 1,
        Skill,
        Quest,
        GachaItem,
    }

    /// <summary>
    /// Steps that open a partner or challenge screen: GameUI opens PartnerUI in steps 4, 7 and 11,
    /// the challenge menu in 13 and 14, and BattleResultUI finishes the battle step at 14.
    /// </summary>
    public enum eTUTORIALSTEP
    {
        TUTORIAL_STEP_EQUIPPARTNER = 4,
        TUTORIAL_STEP_ENCHANT = 7,
        TUTORIAL_STEP_PARTEVOLUTION = 11,
        TUTORIAL_STP_RAIDSTART = 13,
        TUTORIAL_STEP_BATTLE = 14,
    }

    /// <summary>Step compared uncast with Step: the first dungeon (step 3) may be failed.</summary>
    public static class TT_STEP { public const int EnterCheck = 3; }

    /// <summary>The skill step (SkillBase's step 5).</summary>
    public enum eTutorialStep { TS_CHK5 = 5 }

    /// <summary>
    /// Matches the highest case in StepSetting's switch (14), although StepSetting itself never
    /// reads this constant.
    /// </summary>
    [NonSerialized] public const int MaxTutorialStep = 14;
    /// <summary>
    /// Besides being the guardian weapon code, this is the base of the per-job weapon formula
    /// GACHA_ITEM + 10000 * (job - 1) used in BaseCampStart and step 6. For example, a job value of
    /// 3 gives 117101 + 20000 = 137101.
    /// </summary>
    public const int GACHA_ITEM = 117101;
    /// <summary>
    /// StepSetting's step 4 seeds this pet as the only partner, under IDX 999.
    /// </summary>
    public const int GACHA_PET = 1031001;
    /// <summary>
    /// Step 7 seeds this pet as the first partner, under IDX 998, with ENCHENT_PET2 beside it under
    /// IDX 999.
    /// </summary>
    public const int ENCHENT_PET1 = 1133001;
    public const int ENCHENT_PET2 = 1151001;
    public const int ENCHENTRESULT_PET = 1133001;
    /// <summary>
    /// Step 11 seeds this pet and EVOLVE_PET2 under IDX 998 and 999, both at LV 5 and AbilityLV 15.
    /// </summary>
    public const int EVOLVE_PET1 = 1143001;
    public const int EVOLVE_PET2 = 1183001;
    public const int EVOLVERESULT_PET = 1062001;

    /// <summary>
    /// Holds the state machine of the most recently spawned step prefab. It stays null until a
    /// prefab with a PlayMakerFSM has been loaded, and SendNEXT_thisState and
    /// SendFINISHED_thisState do nothing while it is null.
    /// </summary>
    public PlayMakerFSM m_PlayMakerFsm;
    static TutorialManager instance;
    /// <summary>
    /// Lazy singleton accessor that first searches the loaded scenes, then creates a host object if
    /// none is found. When AddComponent runs on the new, active object, Unity calls OnEnable at
    /// once; because instance is still null at that point, OnEnable claims the singleton,
    /// subscribes to packets and marks the object DontDestroyOnLoad before the assignment on the
    /// next line stores the same component.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Search for existing instance.
                instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));

                // Create new instance if one doesn't already exist.
                if (instance == null)
                {
                    // Need to create a new GameObject to attach the singleton to.
                    GameObject singletonObject = new GameObject("_TutorialManager");
                    instance = (TutorialManager)singletonObject.AddComponent(typeof(TutorialManager));
                }
            }

            return instance;
        }
    }

    string m_BaseCampSceneName = "Maps_BaseCamp";
    public string BaseCampSceneName
    {
        get { return m_BaseCampSceneName; }
        set { m_BaseCampSceneName = value; }
    }

    /// <summary>
    /// Gates OnResivePacket: while this is false, every packet reply is ignored by this class.
    /// </summary>
    bool m_bTutorialMode = false;
    public bool bTutorialMode
    {
        get { return m_bTutorialMode; }
        set { m_bTutorialMode = value; }
    }

    /// <summary>
    /// Current tutorial step, counted from 1: LoadStep returns 1 when nothing is saved. StepSetting
    /// seeds data for steps 1 to 14. Any other value gets only the menu panel update, the partner
    /// list refresh and the isSuccess flag.
    /// </summary>
    int m_Step = 0;
    public int Step
    {
        get { return m_Step; }
        set { m_Step = value; }
    }

    short m_LV = 0;
    public short LV
    {
        get { return m_LV; }
        set { m_LV = value; }
    }

    int m_Exp = 0;
    public int Exp
    {
        get { return m_Exp; }
        set { m_Exp = value; }
    }

    int m_Gold = 0;
    public int Gold
    {
        get { return m_Gold; }
        set { m_Gold = value; }
    }

    public bool m_bReturnVillage = false;

    TutorialController tutorialController;
    /// <summary>
    /// Creates the controller on first read by instantiating the "UIItem/TutorialController" prefab
    /// from Resources. The component is stored through this property's own setter, so later reads
    /// return the same object. Code that only wants to test for the controller should use
    /// Exist_tutorialController, because reading this property creates one.
    /// </summary>
    public TutorialController m_TutorialController
    {
        get
        {
            if (this.tutorialController == null)
            {
                // TutorialController 생성
                GameObject res = (GameObject)Instantiate(Resources.Load("UIItem/TutorialController"));
                res.name = "TutorialController";
                m_TutorialController = res.GetComponent<TutorialController>();
            }

            return tutorialController;
        }
        set { tutorialController = value; }
    }

    /// <summary>
    /// Checks the backing field directly, so asking whether a controller exists never triggers the
    /// lazy creation in m_TutorialController.
    /// </summary>
    public bool Exist_tutorialController
    {
        get { return (tutorialController != null) ? true : false; }
    }

    /// <summary>
    /// Set to true by GoVillageCaseSuccess on the singleton just before the lobby load.
    /// </summary>
    bool m_bFirstTownCompleteTutorial = false;
    public bool bFirstTownCompleteTutorial
    {
        get { return m_bFirstTownCompleteTutorial; }
        set { m_bFirstTownCompleteTutorial = value; }
    }

    bool m_bOncePacketPartnerGetListReq = false;

    /// <summary>
    /// Snapshot of gamemanager's eight equipment part codes, taken in Start and again in
    /// BaseCampStart. Steps write tutorial gear into gamemanager.localplayerparts (step 3 writes
    /// slots 6 and 7), and GoVillageCaseSuccess copies this snapshot back so that gear does not
    /// outlive the tutorial.
    /// </summary>
    public int[] localplayerparts = new int[8];
	
    /// <summary>
    /// Six reward entries filled in Start at indices 0 to 5. Gold rises from 120 to 450 and Exp
    /// from 11 to 40, and every Cubic value is 0.
    /// </summary>
    public CTutorailReward[] m_TutorailReward = new CTutorailReward[6];

	void Start () {
        m_TutorailReward[0] = new CTutorailReward();
        m_TutorailReward[0].Gold = 120;
        m_TutorailReward[0].Exp = 11;
        m_TutorailReward[0].Cubic = 0;

        m_TutorailReward[1] = new CTutorailReward();
        m_TutorailReward[1].Gold = 180;
        m_TutorailReward[1].Exp = 15;
        m_TutorailReward[1].Cubic = 0;

        m_TutorailReward[2] = new CTutorailReward();
        m_TutorailReward[2].Gold = 200;
        m_TutorailReward[2].Exp = 20;
        m_TutorailReward[2].Cubic = 0;

        m_TutorailReward[3] = new CTutorailReward();
        m_TutorailReward[3].Gold = 250;
        m_TutorailReward[3].Exp = 25;
        m_TutorailReward[3].Cubic = 0;

        m_TutorailReward[4] = new CTutorailReward();
        m_TutorailReward[4].Gold = 300;
        m_TutorailReward[4].Exp = 25;
        m_TutorailReward[4].Cubic = 0;

        m_TutorailReward[5] = new CTutorailReward();
        m_TutorailReward[5].Gold = 450;
        m_TutorailReward[5].Exp = 40;
        m_TutorailReward[5].Cubic = 0;

        // Assumes gamemanager.Instance.localplayerparts holds at least eight entries; a shorter
        // array would throw here.
        for (int i = 0; i < 8; ++i)
        {
            localplayerparts[i] = gamemanager.Instance.localplayerparts[i];
        }
	}
    
	void Update () {
	}

    /// <summary>
    /// Only the first enabled component claims the singleton, subscribes to Networker packets and
    /// survives scene loads. Any later TutorialManager leaves instance alone and does not
    /// subscribe, but it is not destroyed either.
    /// </summary>
    void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
            Networker.Instance.onResivePacket += OnResivePacket;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Unsubscribes unconditionally. For a component that never subscribed, removing a handler that
    /// is not in the delegate list has no effect in C#.
    /// </summary>
    void OnDestroy()
    {
        Networker.Instance.onResivePacket -= OnResivePacket;
    }

    public void Init()
    {

    }

    /// <summary>
    /// Leaves the tutorial for the lobby by first wiping the tutorial data held in NetDataManager.
    /// It then restores the equipment parts saved on entry, drops the local player reference, flags
    /// the first town as complete, closes popups and starts the lobby load. The parts are copied
    /// back before localplayer is cleared.
    /// </summary>
    public void GoVillageCaseSuccess()
    {
        // Cleared here; StepSetting and StepUnSetting are the places in this class that set it
        // back to true.
        NetDataManager.Instance.isSuccess = false;
        NetDataManager.Instance.characterStatus.Clear();
        NetDataManager.Instance.ItemStatus = null;
        NetDataManager.Instance.PartnerData = null;
        
        NetDataManager.Instance.item.Clear();
        NetDataManager.Instance.myActiveSkillCode.Clear();
        NetDataManager.Instance.myActiveSkillLevel.Clear();
        NetDataManager.Instance.skillActiveBuyList.Clear();
        NetDataManager.Instance.item.Clear();
        NetDataManager.Instance.partnerInfo.Clear();

        for (int i = 0; i < 8; ++i)
        {
            gamemanager.Instance.localplayerparts[i] = localplayerparts[i];
        }
        gamemanager.Instance.localplayer = null;

        // Goes through the static instance rather than this, so the flag always lands on the
        // singleton.
        instance.bFirstTownCompleteTutorial = true;
        BiSingleton<UIMgr>.Instance.CloseAllPopup();

        BiSingleton<UIMgr>.Instance.gameObject.SetActive(true);

        // The three scene names are assigned before loadingscene.StartLoad is called on the last
        // line.
        gamemanager.Instance.prevscene = "cback";
        gamemanager.Instance.addscene = "VillageMode";
        gamemanager.Instance.currentscene = "Lobby";
        loadingscene.StartLoad();
    }

    /// <summary>
    /// Prepares and starts one step. It starts the camera, hides the loading UI and the dark
    /// background, seeds NetDataManager through StepSetting, then spawns the step's prefab.
    /// StepSetting reads the Step property, not nStep, so the data and the prefab only match when
    /// nStep equals Step; both calls in this class pass m_Step.
    /// </summary>
    public void SetTutorialStep(int nStep)
    {
        BiSingleton<CameraMgr>.Instance.GameStart();

        LoadingUI clone = BiSingleton<UIMgr>.Instance.currentUI as LoadingUI;

        if (clone != null)
        {
            clone.gameObject.SetActive(false);
        }

        //Dark BG
        BiSingleton<UIMgr>.Instance.transform.Find("UI Root/DarkBGPanel").gameObject.SetActive(false);

        this.StepSetting();

        string strSet = "Tutorial/TutorialNEW_" + nStep;
        // Builds a Resources path from the step number, so nStep 5 loads
        // "GLOBAL_Tutorial/TutorialNEW_5".
        strSet = "GLOBAL_Tutorial/TutorialNEW_" + nStep;

        GameObject res = (GameObject)Resources.Load(strSet);

        // Resources.Load returns null for a missing path. In that case no prefab is spawned, and
        // m_PlayMakerFsm keeps whatever machine the previous step left.
        if (res != null)
        {
            GameObject go = (GameObject)Instantiate(res);
            go.layer = LayerMask.NameToLayer("GoInDungeon");
            // Parenting the step object under this DontDestroyOnLoad manager lets it persist
            // across scene loads along with the manager and be destroyed with it.
            go.transform.parent = this.transform;
            // Removes Unity's "(Clone)" suffix so the spawned object keeps the prefab's name, for
            // example "TutorialNEW_5".
            go.name = go.name.Replace("(Clone)", string.Empty);

            // Called only after the step prefab exists in the scene.
            BiSingleton<UIMgr>.Instance.UpdateUIButtonEvent();

            // If the prefab has no PlayMakerFSM, this stores null, and the NEXT and FINISHED
            // senders then do nothing.
            m_PlayMakerFsm = go.GetComponent<PlayMakerFSM>();
        }
    }

    /// <summary>
    /// Builds the base camp for the current step. It removes the scene's camera parent, spawns the
    /// selected character at a fixed start position and gives it control. It then sets the
    /// character's part codes from gamemanager and the step, loads the character, opens GameUI and
    /// finally calls SetTutorialStep(m_Step). The scene must contain a GameObject named
    /// "startpoint", or the position assignment throws.
    /// </summary>
    public void BaseCampStart()
    {
        GameObject camparent = GameObject.Find("cameraparent");
        Destroy(camparent);

        GameObject startobject = GameObject.Find("startpoint");
        startobject.transform.position = new Vector3(-0.758639f, -0.02750003f, -2);
        
        var copy = null as GameObject;

        // character instance
        GameObject obj = gamemanager.Instance.m_otherplayer[gamemanager.Instance.m_selectedcharacter];

        copy = Instantiate(obj, startobject.transform.position, Quaternion.identity) as GameObject;

        copy.transform.position = startobject.transform.position;

        copy.GetComponent<Player>().enableControl(true);
        // localplayer has to be assigned here, before the weapon and armor formulas below read
        // gamemanager.Instance.localplayer.player.
        gamemanager.Instance.localplayer = copy.GetComponent<Player>();

        // Iterating a Transform visits only direct children, so a "Blob Light Projector" nested
        // deeper stays as it is.
        foreach (Transform child in copy.transform)
        {
            if (child.name == "Blob Light Projector")
            {
                child.gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < 8; ++i)
        {
            copy.GetComponent<Player>().changepartsarray[i] = gamemanager.Instance.localplayerparts[i];
        }
        
        // Refreshes the snapshot that GoVillageCaseSuccess will later copy back.
        for (int i = 0; i < 8; ++i)
        {
            localplayerparts[i] = gamemanager.Instance.localplayerparts[i];
        }

        // At step 1 the last two part slots are emptied with 0. From step 2 on, they get a
        // job-dependent weapon and armor: for a job value of 2, WeaponCode = 117101 + 10000 =
        // 127101 and ArmorCode = 118001 + 10000 = 128001.
        if (m_Step == 1)
        {
            copy.GetComponent<Player>().changepartsarray[6] = 0;
            copy.GetComponent<Player>().changepartsarray[7] = 0;
        }
        else
        {
            int WeaponCode = TutorialManager.GACHA_ITEM + 10000 * ((int)gamemanager.Instance.localplayer.player - 1);
            int ArmorCode = 118001 + 10000 * ((int)gamemanager.Instance.localplayer.player - 1);

            copy.GetComponent<Player>().changepartsarray[6] = WeaponCode;
            copy.GetComponent<Player>().changepartsarray[7] = ArmorCode;
        }

        // load data
        copy.GetComponent<Player>().Load(false);

        // GameUI is opened before SetTutorialStep, because StepSetting updates the menu panel and
        // the partner list only when UIMgr.currentUI is a GameUI.
        BiSingleton<UIMgr>.Instance.OpenPopUp("GameUI", true);
        BiSingleton<CameraMgr>.Instance.GameStart();

        SetTutorialStep(m_Step);

        LoadingUI clone = BiSingleton<UIMgr>.Instance.currentUI as LoadingUI;

        if (clone != null)
        {
            clone.gameObject.SetActive(false);
        }

        //Dark BG
        BiSingleton<UIMgr>.Instance.transform.Find("UI Root/DarkBGPanel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Advances the step and tells the current state machine to move on. Once the new step reaches
    /// 7 or more, it reconnects the network client and returns, so no NEXT is sent and nothing else
    /// runs. For example, 6 becomes 7 and reconnects, while 3 becomes 4, sends NEXT and then sets
    /// the dungeon game state to End. The new step is not saved here; SaveStep does that
    /// separately.
    /// </summary>
    public void SendNextStep()
    {
        m_Step++;

        if (m_Step >= 7)
        {
            Networker.Instance.mIOCPClient.ReConnect();
            return;
        }

        SendNEXT_thisState();

        if (Instance.Step == 4)
        {
            DungeonManager.SetGameState(E_GAME_STATE.End);
        }
    }

    /// <summary>
    /// Sends the "NEXT" event to the step's PlayMaker machine, and does nothing if no machine was
    /// loaded.
    /// </summary>
    public void SendNEXT_thisState()
    {
        if (m_PlayMakerFsm != null)
        {
            m_PlayMakerFsm.SendEvent("NEXT");
        }
    }

    /// <summary>
    /// Same as SendNEXT_thisState, but sends "FINISHED".
    /// </summary>
    public void SendFINISHED_thisState()
    {
        if (m_PlayMakerFsm != null)
        {
            m_PlayMakerFsm.SendEvent("FINISHED");
        }
    }

    
    /// <summary>
    /// Persists m_Step under the "TutStep" key for LoadStep to read later.
    /// </summary>
    public void SaveStep()
    {
        BiUtil.SetInt("TutStep", m_Step);
    }

    /// <summary>
    /// Returns the saved step. When no "TutStep" key exists yet, it writes 1 and returns 1, so a
    /// first run starts at step 1 and finds the key on later calls.
    /// </summary>
    public int LoadStep()
    {
        if (BiUtil.HasKey("TutStep"))
        {
            return BiUtil.GetInt("TutStep");
        }
        else
        {
            BiUtil.SetInt("TutStep", 1);
            return 1;
        }
    }

    /// <summary>
    /// Fakes the data the current step needs in two stages. First it opens or closes GameUI's menu
    /// panel. Then it rewrites NetDataManager for the value of Step. After the switch, it refreshes
    /// GameUI's partner list and sets NetDataManager.isSuccess to true.
    /// </summary>
    public void StepSetting()
    {
        #region UI 셋팅
        // Both branches differ only in the flag they store: bMainmenu_open becomes true when Step
        // is above 1, and false at step 1 or below.
        if (Step > 1)
        {
            GameUI clone = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
            if (clone != null)
            {
                BiSingleton<UIMgr>.Instance.bMainmenu_open = true;
                // The coroutine runs on this persistent manager, so its lifetime is tied to
                // TutorialManager rather than to the GameUI object.
                StartCoroutine(clone.MenuPanelOpen(BiSingleton<UIMgr>.Instance.bMainmenu_open));
            }
        }
        else
        {
            GameUI clone = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
            if (clone != null)
            {
                BiSingleton<UIMgr>.Instance.bMainmenu_open = false;
                StartCoroutine(clone.MenuPanelOpen(BiSingleton<UIMgr>.Instance.bMainmenu_open));
            }
        }
        #endregion

        #region 패킷 셋팅
        // Each of steps 1 to 4 first resets the character to LV 1 and EXP 0, resets clan LV and
        // Exp the same way, and calls resetUserInfo when that delegate is assigned. From step 5
        // on, the character and clan values are left as they are. Steps 13, 14 and any unlisted
        // value seed nothing, so data from earlier steps stays.
        switch (Step)
        {
            case 1:
                if (NetDataManager.Instance.playCharacter != null)
                {
                    NetDataManager.Instance.playCharacter.LV = 1;
                    NetDataManager.Instance.playCharacter.EXP = 0;
                }

                if (NetDataManager.Instance.userData != null)
                {
                    NetDataManager.Instance.userData.ClanLV = 1;
                    NetDataManager.Instance.userData.ClanExp = 0;
                }

                // resetUserInfo is a delegate field, so it is invoked only when something has
                // assigned it.
                if (NetDataManager.Instance.resetUserInfo != null)
                {
                    NetDataManager.Instance.resetUserInfo();
                }

                Net.PacketCharacterStatusAns charStatus = new Net.PacketCharacterStatusAns();
                charStatus.Str = 0;
                charStatus.Dex = 0;
                charStatus.Vit = 0;
                charStatus.Int = 0;
                charStatus.MoveSpeed = 0;
                charStatus.KnockDist = 0;
                charStatus.DownPW = 0;
                charStatus.Wgt = 0;
                charStatus.Dodge = 0;
                charStatus.BlowChance = 0;
                charStatus.StunP = 0;
                charStatus.KnocP = 0;
                charStatus.PoisP = 0;
                charStatus.PearP = 0;
                charStatus.Fre = 0;
                charStatus.Ire = 0;
                charStatus.Tre = 0;
                charStatus.Pre = 0;
                charStatus.Hre = 0;
                charStatus.Dre = 0;
                // Step 1 starts from an empty state: zero item stats, empty inventory lists for
                // types 1 to 3, no equipped weapons, no skills and three blank partner entries.
                NetDataManager.Instance.ItemStatus = new Net.PacketItemStatusAns();
                NetDataManager.Instance.ItemStatus.Atk = 0;
                NetDataManager.Instance.ItemStatus.Def = 0;
                NetDataManager.Instance.ItemStatus.HP = 0;
                // The inventory dictionary uses keys 1, 2 and 3, the same type numbers that
                // RequestPacketList later asks the server for. Each key is added as null, then
                // given an empty list.
                NetDataManager.Instance.item = new Dictionary<int, InventoryItemList>();
                NetDataManager.Instance.item.Add(1, null);
                NetDataManager.Instance.item.Add(2, null);
                NetDataManager.Instance.item.Add(3, null);
                Net.InventoryItem[] items = new Net.InventoryItem[0];
                NetDataManager.Instance.item[1] = new InventoryItemList(1, items);
                items = new Net.InventoryItem[0];
                NetDataManager.Instance.item[2] = new InventoryItemList(2, items);
                items = new Net.InventoryItem[0];
                NetDataManager.Instance.item[3] = new InventoryItemList(3, items);
                NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 0;
                NetDataManager.Instance.playCharacter.RightWeaponCode = 0;
                NetDataManager.Instance.skillActiveBuyList.Clear();
                NetDataManager.Instance.myActiveSkillCode.Clear();
                NetDataManager.Instance.myActiveSkillLevel.Clear();
                NetDataManager.Instance.PartnerData = new Net.PartnerInfo[3];
                NetDataManager.Instance.PartnerData[0] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[1] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[2] = new Net.PartnerInfo();
                NetDataManager.Instance.partnerInfo.Clear();
                // Nulls every slot but keeps the array and its length.
                for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; i++)
                {
                    NetDataManager.Instance.myTotalPartner[i] = null;
                }
                break;
            case 2:
                if (NetDataManager.Instance.playCharacter != null)
                {
                    NetDataManager.Instance.playCharacter.LV = 1;
                    NetDataManager.Instance.playCharacter.EXP = 0;
                }

                if (NetDataManager.Instance.userData != null)
                {
                    NetDataManager.Instance.userData.ClanLV = 1;
                    NetDataManager.Instance.userData.ClanExp = 0;
                }

                if (NetDataManager.Instance.resetUserInfo != null)
                {
                    NetDataManager.Instance.resetUserInfo();
                }

                // Clear keeps the same dictionary, and the indexer assignments below add keys 1 to
                // 3 back.
                NetDataManager.Instance.item.Clear();
                Net.InventoryItem[] items2 = null;
                // The type 1 inventory gets the job's starting gear. A guardian gets two items,
                // GACHA_ITEM with id 999 and 118101 with id 9999. The other three jobs each get
                // one item with id 9999 and a job-specific code.
                if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
                {
                    items2 = new Net.InventoryItem[2];
                    items2[0] = new Net.InventoryItem();
                    items2[0].id = 999;
                    items2[0].code = GACHA_ITEM;
                    items2[0].ItemLV = 0;
                    items2[0].Socket1 = 0;
                    items2[0].Socket2 = 0;
                    items2[0].Socket3 = 0;
                    items2[0].Count = 1;
                    items2[1] = new Net.InventoryItem();
                    items2[1].id = 9999;
                    items2[1].code = 118101;
                    items2[1].ItemLV = 0;
                    items2[1].Socket1 = 0;
                    items2[1].Socket2 = 0;
                    items2[1].Socket3 = 0;
                    items2[1].Count = 1;
                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
                {
                    items2 = new Net.InventoryItem[1];
                    items2[0] = new Net.InventoryItem();
                    items2[0].id = 9999;
                    items2[0].code = 127101;
                    items2[0].ItemLV = 0;
                    items2[0].Socket1 = 0;
                    items2[0].Socket2 = 0;
                    items2[0].Socket3 = 0;
                    items2[0].Count = 1;
                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
                {
                    items2 = new Net.InventoryItem[1];
                    items2[0] = new Net.InventoryItem();
                    items2[0].id = 9999;
                    items2[0].code = 137101;
                    items2[0].ItemLV = 0;
                    items2[0].Socket1 = 0;
                    items2[0].Socket2 = 0;
                    items2[0].Socket3 = 0;
                    items2[0].Count = 1;
                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
                {
                    items2 = new Net.InventoryItem[1];
                    items2[0] = new Net.InventoryItem();
                    items2[0].id = 9999;
                    items2[0].code = 147101;
                    items2[0].ItemLV = 0;
                    items2[0].Socket1 = 0;
                    items2[0].Socket2 = 0;
                    items2[0].Socket3 = 0;
                    items2[0].Count = 1;
                }

                NetDataManager.Instance.item[1] = new InventoryItemList(1, items2);
                items2 = new Net.InventoryItem[0];
                NetDataManager.Instance.item[2] = new InventoryItemList(2, items2);
                items2 = new Net.InventoryItem[0];
                NetDataManager.Instance.item[3] = new InventoryItemList(3, items2);
                NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 0;
                NetDataManager.Instance.playCharacter.RightWeaponCode = 0;
                break;
            case 3:
                if (NetDataManager.Instance.playCharacter != null)
                {
                    NetDataManager.Instance.playCharacter.LV = 1;
                    NetDataManager.Instance.playCharacter.EXP = 0;
                }

                if (NetDataManager.Instance.userData != null)
                {
                    NetDataManager.Instance.userData.ClanLV = 1;
                    NetDataManager.Instance.userData.ClanExp = 0;
                }

                if (NetDataManager.Instance.resetUserInfo != null)
                {
                    NetDataManager.Instance.resetUserInfo();
                }

                // Step 3 puts the job's gear into the equipped weapon codes and mirrors them into
                // gamemanager.localplayerparts slots 6 and 7; GoVillageCaseSuccess restores those
                // slots from the snapshot. ItemStatus is rebuilt for each job, and for mage,
                // berserker and hunter it is given fixed Atk, Def and HP values.
                Net.PacketCharacterStatusAns charStatus2 = new Net.PacketCharacterStatusAns();
                if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
                {
                    NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 118101;
                    NetDataManager.Instance.playCharacter.RightWeaponCode = TutorialManager.GACHA_ITEM;
                    gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
                    gamemanager.Instance.localplayerparts[7] = NetDataManager.Instance.playCharacter.RightWeaponCode;
                    NetDataManager.Instance.ItemStatus = new Net.PacketItemStatusAns();
                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
                {
                    NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 127101;
                    gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
                    NetDataManager.Instance.ItemStatus = new Net.PacketItemStatusAns();
                    NetDataManager.Instance.ItemStatus.Atk = 147;
                    NetDataManager.Instance.ItemStatus.Def =  18;
                    NetDataManager.Instance.ItemStatus.HP = 84;
                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
                {
                    NetDataManager.Instance.playCharacter.RightWeaponCode = 137101;
                    gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
                    NetDataManager.Instance.ItemStatus = new Net.PacketItemStatusAns();
                    NetDataManager.Instance.ItemStatus.Atk = 147;
                    NetDataManager.Instance.ItemStatus.Def = 18;
                    NetDataManager.Instance.ItemStatus.HP = 84;

                }
                else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
                {
                    NetDataManager.Instance.playCharacter.LeftWeaponItemCode = 147101;
                    gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
                    NetDataManager.Instance.ItemStatus = new Net.PacketItemStatusAns();
                    NetDataManager.Instance.ItemStatus.Atk = 94;
                    NetDataManager.Instance.ItemStatus.Def = 24;
                    NetDataManager.Instance.ItemStatus.HP = 96;
                }

                break;
            case 4:
                if (NetDataManager.Instance.playCharacter != null)
                {
                    NetDataManager.Instance.playCharacter.LV = 1;
                    NetDataManager.Instance.playCharacter.EXP = 0;
                }

                if (NetDataManager.Instance.userData != null)
                {
                    NetDataManager.Instance.userData.ClanLV = 1;
                    NetDataManager.Instance.userData.ClanExp = 0;
                }

                if (NetDataManager.Instance.resetUserInfo != null)
                {
                    NetDataManager.Instance.resetUserInfo();
                }

                // A fresh eight-entry myTotalPartner array drops every earlier entry before the
                // single step 4 partner is added.
                NetDataManager.Instance.myTotalPartner = new Net.PartnerInfo[8];
                Net.PacketPartnerInfoAns partnerStatus = new Net.PacketPartnerInfoAns();
                // 가장 약한펫으로 해주자 확정임
                PetData petData = DataLoader.m_PetDataList.GetData(TutorialManager.GACHA_PET);
                // Table stats are scaled by 100 into the reply's integer fields; for instance, an
                // Atk of 12 becomes 1200.
                partnerStatus.Atk = petData.Atk * 100;
                partnerStatus.Def = petData.Def * 100;
                partnerStatus.Str = petData.Str * 100;
                partnerStatus.Dex = petData.Dex * 100;
                partnerStatus.Vit = petData.Vit * 100;
                partnerStatus.Int = petData.Int * 100;
                partnerStatus.AllStat = 0;
                partnerStatus.Cri = petData.CriticalChance * 100;
                partnerStatus.CriAtk = 0;
                partnerStatus.Dodge = petData.Dod * 100;
                // The cast applies before the multiplication, so an AtkDelay of 1.5 becomes 1 and
                // then 100. MoveSpeed goes through the same order.
                partnerStatus.AtkDelay = (int)petData.AtkDelay * 100;
                partnerStatus.Fre = petData.Fre * 100;
                partnerStatus.Ire = petData.Ire * 100;
                partnerStatus.Tre = petData.Tre * 100;
                partnerStatus.Pre = petData.Pre * 100;
                partnerStatus.Hre = petData.Hre * 100;
                partnerStatus.Dre = petData.Dre * 100;
                partnerStatus.Allre = 0;
                partnerStatus.MoveSpeed = (int)petData.MoveSpeed * 100;
                partnerStatus.ExpUp = 0;
                partnerStatus.GoldUp = 0;
                NetDataManager.Instance.partnerInfo.Clear();
                // The key 999 matches the partner's IDX set below, and that match is what links
                // the partner list entry to its stat reply.
                NetDataManager.Instance.partnerInfo.Add(999, partnerStatus);
                NetDataManager.Instance.PartnerData = new Net.PartnerInfo[1];
                NetDataManager.Instance.PartnerData[0] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[0].Code = TutorialManager.GACHA_PET;
                NetDataManager.Instance.PartnerData[0].IDX = 999;
                NetDataManager.Instance.PartnerData[0].LV = 0;
                NetDataManager.Instance.PartnerData[0].AbilityLV = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[0] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[1] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[2] = 1;
                break;
            case 5:
                // Step 5 builds a skill shop from every skill in the character skill table, each
                // with ReqLV 1, Price 0 and MaxLV 4. It also gives the player's job four zero
                // entries for active skill codes and four for skill levels.
                NetDataManager.Instance.skillActiveBuyList.Clear();
                // The job's entries are removed first because Dictionary.Add throws when the key
                // already exists, which would happen if this step ran twice.
                NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
                NetDataManager.Instance.myActiveSkillLevel.Remove(gamemanager.Instance.localplayer.player);
                List<int> skill = new List<int>();
                for (int i = 0; i < DataLoader.m_CharacterSkill.GetCharacterSkill().skills.Length; i++)
                {
                    skill.Add(DataLoader.m_CharacterSkill.GetCharacterSkill().skills[i].id);
                }

                for (int i = 0; i < skill.Count; i++)
                {
                    Net.BuySkillList csb = new Net.BuySkillList();
                    csb = new Net.BuySkillList();
                    csb.SkillCode = skill[i];
                    csb.ReqLV = 1;
                    csb.Price = 0;
                    csb.MaxLV = 4;
                    NetDataManager.Instance.skillActiveBuyList.Add(csb);
                }

                List<int> temp = new List<int>();
                temp.Add(0);
                temp.Add(0);
                temp.Add(0);
                temp.Add(0);
                // The skill code and the skill level entries each get their own list, so a change
                // made through one dictionary does not show in the other.
                NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, temp);
                NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, new List<int>(temp));
                break;
            case 6:
                {
                    // Step 6 starts from fresh, empty inventory lists. Type 1 then gets the job
                    // weapon from the GACHA_ITEM formula with id 9999, plus one job-specific item
                    // with id 1.
                    NetDataManager.Instance.item = new Dictionary<int, InventoryItemList>();
                    NetDataManager.Instance.item.Add(1, null);
                    NetDataManager.Instance.item.Add(2, null);
                    NetDataManager.Instance.item.Add(3, null);
                    Net.InventoryItem[] items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[1] = new InventoryItemList(1, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[2] = new InventoryItemList(2, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[3] = new InventoryItemList(3, items3);
                    NetDataManager.Instance.item[1].items.Clear();
                    Net.InventoryItem item = new Net.InventoryItem();
                    item.id = 9999;
                    // For a job value of 4, this gives 117101 + 30000 = 147101.
                    item.code = TutorialManager.GACHA_ITEM + 10000 * ((int)gamemanager.Instance.localplayer.player - 1);
                    item.ItemLV = 0;
                    item.Socket1 = 0;
                    item.Socket2 = 0;
                    item.Socket3 = 0;
                    item.Count = 1;
                    NetDataManager.Instance.item[1].items.Add(item);
                    if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = TutorialManager.GACHA_ITEM;
                        item.ItemLV = 0;
                        item.Socket1 = 0;
                        item.Socket2 = 0;
                        item.Socket3 = 0;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 127101;
                        item.ItemLV = 0;
                        item.Socket1 = 0;
                        item.Socket2 = 0;
                        item.Socket3 = 0;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 137101;
                        item.ItemLV = 0;
                        item.Socket1 = 0;
                        item.Socket2 = 0;
                        item.Socket3 = 0;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 147101;
                        item.ItemLV = 0;
                        item.Socket1 = 0;
                        item.Socket2 = 0;
                        item.Socket3 = 0;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                }

                break;
            case 7:
                NetDataManager.Instance.myTotalPartner = new Net.PartnerInfo[8];
                // Clearing first matters because the two Add calls below use keys 998 and 999, and
                // Add throws on a key that already exists.
                NetDataManager.Instance.partnerInfo.Clear();
                Net.PacketPartnerInfoAns partnerStatus2 = new Net.PacketPartnerInfoAns();
                // 가장 약한펫으로 해주자 확정임
                PetData petData1 = DataLoader.m_PetDataList.GetData(TutorialManager.ENCHENT_PET1);
                partnerStatus2.Atk = petData1.Atk * 100;
                partnerStatus2.Def = petData1.Def * 100;
                partnerStatus2.Str = petData1.Str * 100;
                partnerStatus2.Dex = petData1.Dex * 100;
                partnerStatus2.Vit = petData1.Vit * 100;
                partnerStatus2.Int = petData1.Int * 100;
                partnerStatus2.AllStat = 0;
                partnerStatus2.Cri = petData1.CriticalChance * 100;
                partnerStatus2.CriAtk = 0;
                partnerStatus2.Dodge = petData1.Dod * 100;
                partnerStatus2.AtkDelay = (int)petData1.AtkDelay * 100;
                partnerStatus2.Fre = petData1.Fre * 100;
                partnerStatus2.Ire = petData1.Ire * 100;
                partnerStatus2.Tre = petData1.Tre * 100;
                partnerStatus2.Pre = petData1.Pre * 100;
                partnerStatus2.Hre = petData1.Hre * 100;
                partnerStatus2.Dre = petData1.Dre * 100;
                partnerStatus2.Allre = 0;
                partnerStatus2.MoveSpeed = (int)petData1.MoveSpeed * 100;
                partnerStatus2.ExpUp = 0;
                partnerStatus2.GoldUp = 0;
                NetDataManager.Instance.partnerInfo.Add(998, partnerStatus2);
                partnerStatus2 = new Net.PacketPartnerInfoAns();
                // 가장 약한펫으로 해주자 확정임
                petData1 = DataLoader.m_PetDataList.GetData(TutorialManager.ENCHENT_PET2);
                partnerStatus2.Atk = petData1.Atk * 100;
                partnerStatus2.Def = petData1.Def * 100;
                partnerStatus2.Str = petData1.Str * 100;
                partnerStatus2.Dex = petData1.Dex * 100;
                partnerStatus2.Vit = petData1.Vit * 100;
                partnerStatus2.Int = petData1.Int * 100;
                partnerStatus2.AllStat = 0;
                partnerStatus2.Cri = petData1.CriticalChance * 100;
                partnerStatus2.CriAtk = 0;
                partnerStatus2.Dodge = petData1.Dod * 100;
                partnerStatus2.AtkDelay = (int)petData1.AtkDelay * 100;
                partnerStatus2.Fre = petData1.Fre * 100;
                partnerStatus2.Ire = petData1.Ire * 100;
                partnerStatus2.Tre = petData1.Tre * 100;
                partnerStatus2.Pre = petData1.Pre * 100;
                partnerStatus2.Hre = petData1.Hre * 100;
                partnerStatus2.Dre = petData1.Dre * 100;
                partnerStatus2.Allre = 0;
                partnerStatus2.MoveSpeed = (int)petData1.MoveSpeed * 100;
                partnerStatus2.ExpUp = 0;
                partnerStatus2.GoldUp = 0;
                NetDataManager.Instance.partnerInfo.Add(999, partnerStatus2);
                // The two partner entries carry IDX 998 and 999, the keys their stat replies were
                // stored under above. Both start at LV 0 and AbilityLV 1.
                NetDataManager.Instance.PartnerData = new Net.PartnerInfo[2];
                NetDataManager.Instance.PartnerData[0] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[0].Code = TutorialManager.ENCHENT_PET1;
                NetDataManager.Instance.PartnerData[0].IDX = 998;
                NetDataManager.Instance.PartnerData[0].LV = 0;
                NetDataManager.Instance.PartnerData[0].AbilityLV = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[0] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[1] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[2] = 1;
                NetDataManager.Instance.PartnerData[1] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[1].Code = TutorialManager.ENCHENT_PET2;
                NetDataManager.Instance.PartnerData[1].IDX = 999;
                NetDataManager.Instance.PartnerData[1].LV = 0;
                NetDataManager.Instance.PartnerData[1].AbilityLV = 1;
                NetDataManager.Instance.PartnerData[1].SkillLV[0] = 1;
                NetDataManager.Instance.PartnerData[1].SkillLV[1] = 1;
                NetDataManager.Instance.PartnerData[1].SkillLV[2] = 1;
                break;
            case 8:
                {
                    // Step 8 fills the type 3 inventory with the materials listed by mix recipe
                    // 200105 and leaves types 1 and 2 empty.
                    NetDataManager.Instance.item = new Dictionary<int, InventoryItemList>();
                    NetDataManager.Instance.item.Add(1, null);
                    NetDataManager.Instance.item.Add(2, null);
                    NetDataManager.Instance.item.Add(3, null);
                    Net.InventoryItem[] items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[1] = new InventoryItemList(1, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[2] = new InventoryItemList(2, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[3] = new InventoryItemList(3, items3);
                    NetDataManager.Instance.item[3].items.Clear();
                    MixItemData mitdata = DataLoader.m_MixItemDataListList.GetData(200105);
                    for (int i = 0; i < mitdata.metCode.Length; i++)
                    {
                        // A zero material code marks an unused recipe slot and is skipped, so
                        // metCode {a, 0, b} yields two items. Counts come from metCount at the
                        // same index and are narrowed to short.
                        if (mitdata.metCode[i] == 0)
                            continue;

                        Net.InventoryItem item = new Net.InventoryItem();
                        item.id = 9999;
                        item.code = mitdata.metCode[i];
                        item.ItemLV = 0;
                        item.Socket1 = 0;
                        item.Socket2 = 0;
                        item.Socket3 = 0;
                        item.Count = (short)mitdata.metCount[i];
                        NetDataManager.Instance.item[3].items.Add(item);
                    }
                }

                break;
            case 9:
                {
                    // Step 9 gives type 1 the job's item, with socket values -1, -2, -2 in place
                    // of step 6's zeros. Type 3 gets a single item whose code, 200105, is the
                    // recipe step 8 looked up.
                    NetDataManager.Instance.item = new Dictionary<int, InventoryItemList>();
                    NetDataManager.Instance.item.Add(1, null);
                    NetDataManager.Instance.item.Add(2, null);
                    NetDataManager.Instance.item.Add(3, null);
                    Net.InventoryItem[] items3 = new Net.InventoryItem[0];
                    // Only key 1 is filled before the job branch, while keys 2 and 3 stay null
                    // until the lines after it.
                    NetDataManager.Instance.item[1] = new InventoryItemList(1, items3);
                    NetDataManager.Instance.item[1].items.Clear();
                    Net.InventoryItem item = new Net.InventoryItem();
                    if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = TutorialManager.GACHA_ITEM;
                        item.ItemLV = 0;
                        item.Socket1 = -1;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 127101;
                        item.ItemLV = 0;
                        item.Socket1 = -1;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 137101;
                        item.ItemLV = 0;
                        item.Socket1 = -1;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 147101;
                        item.ItemLV = 0;
                        item.Socket1 = -1;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[2] = new InventoryItemList(2, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[3] = new InventoryItemList(3, items3);
                    NetDataManager.Instance.item[3].items.Clear();
                    item = new Net.InventoryItem();
                    item.id = 9999;
                    item.code = 200105;
                    item.ItemLV = 0;
                    item.Count = 1;
                    NetDataManager.Instance.item[3].items.Add(item);
                }

                break;
            case 10:
                {
                    // Step 10 gives type 1 a job-specific item at ItemLV 4 with every socket set
                    // to -2, and type 3 a single item with code 300022.
                    NetDataManager.Instance.item = new Dictionary<int, InventoryItemList>();
                    NetDataManager.Instance.item.Add(1, null);
                    NetDataManager.Instance.item.Add(2, null);
                    NetDataManager.Instance.item.Add(3, null);
                    Net.InventoryItem[] items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[1] = new InventoryItemList(1, items3);
                    NetDataManager.Instance.item[1].items.Clear();
                    Net.InventoryItem item = new Net.InventoryItem();
                    if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 117120;
                        item.ItemLV = 4;
                        item.Socket1 = -2;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_MAGE)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 127120;
                        item.ItemLV = 4;
                        item.Socket1 = -2;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 137120;
                        item.ItemLV = 4;
                        item.Socket1 = -2;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    else if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_HUNTER)
                    {
                        item = new Net.InventoryItem();
                        item.id = 1;
                        item.code = 147120;
                        item.ItemLV = 4;
                        item.Socket1 = -2;
                        item.Socket2 = -2;
                        item.Socket3 = -2;
                        item.Count = 1;
                        NetDataManager.Instance.item[1].items.Add(item);
                    }
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[2] = new InventoryItemList(2, items3);
                    items3 = new Net.InventoryItem[0];
                    NetDataManager.Instance.item[3] = new InventoryItemList(3, items3);
                    NetDataManager.Instance.item[3].items.Clear();
                    item = new Net.InventoryItem();
                    item.id = 9999;
                    item.code = 300022;
                    item.ItemLV = 0;
                    item.Count = 1;
                    NetDataManager.Instance.item[3].items.Add(item);
                }

                break;
            case 11:
                // Step 11 replaces the partners with the two EVOLVE pets, using the same 998/999
                // key pairing as step 7 but at LV 5 and AbilityLV 15.
                NetDataManager.Instance.myTotalPartner = new Net.PartnerInfo[8];
                NetDataManager.Instance.partnerInfo.Clear();
                Net.PacketPartnerInfoAns partnerStatus3 = new Net.PacketPartnerInfoAns();
                // 가장 약한펫으로 해주자 확정임
                PetData petData2 = DataLoader.m_PetDataList.GetData(TutorialManager.EVOLVE_PET1);
                partnerStatus3.Atk = petData2.Atk * 100;
                partnerStatus3.Def = petData2.Def * 100;
                partnerStatus3.Str = petData2.Str * 100;
                partnerStatus3.Dex = petData2.Dex * 100;
                partnerStatus3.Vit = petData2.Vit * 100;
                partnerStatus3.Int = petData2.Int * 100;
                partnerStatus3.AllStat = 0;
                partnerStatus3.Cri = petData2.CriticalChance * 100;
                partnerStatus3.CriAtk = 0;
                partnerStatus3.Dodge = petData2.Dod * 100;
                partnerStatus3.AtkDelay = (int)petData2.AtkDelay * 100;
                partnerStatus3.Fre = petData2.Fre * 100;
                partnerStatus3.Ire = petData2.Ire * 100;
                partnerStatus3.Tre = petData2.Tre * 100;
                partnerStatus3.Pre = petData2.Pre * 100;
                partnerStatus3.Hre = petData2.Hre * 100;
                partnerStatus3.Dre = petData2.Dre * 100;
                partnerStatus3.Allre = 0;
                partnerStatus3.MoveSpeed = (int)petData2.MoveSpeed * 100;
                partnerStatus3.ExpUp = 0;
                partnerStatus3.GoldUp = 0;
                NetDataManager.Instance.partnerInfo.Add(998, partnerStatus3);
                partnerStatus3 = new Net.PacketPartnerInfoAns();
                // 가장 약한펫으로 해주자 확정임
                petData2 = DataLoader.m_PetDataList.GetData(TutorialManager.EVOLVE_PET2);
                partnerStatus3.Atk = petData2.Atk * 100;
                partnerStatus3.Def = petData2.Def * 100;
                partnerStatus3.Str = petData2.Str * 100;
                partnerStatus3.Dex = petData2.Dex * 100;
                partnerStatus3.Vit = petData2.Vit * 100;
                partnerStatus3.Int = petData2.Int * 100;
                partnerStatus3.AllStat = 0;
                partnerStatus3.Cri = petData2.CriticalChance * 100;
                partnerStatus3.CriAtk = 0;
                partnerStatus3.Dodge = petData2.Dod * 100;
                partnerStatus3.AtkDelay = (int)petData2.AtkDelay * 100;
                partnerStatus3.Fre = petData2.Fre * 100;
                partnerStatus3.Ire = petData2.Ire * 100;
                partnerStatus3.Tre = petData2.Tre * 100;
                partnerStatus3.Pre = petData2.Pre * 100;
                partnerStatus3.Hre = petData2.Hre * 100;
                partnerStatus3.Dre = petData2.Dre * 100;
                partnerStatus3.Allre = 0;
                partnerStatus3.MoveSpeed = (int)petData2.MoveSpeed * 100;
                partnerStatus3.ExpUp = 0;
                partnerStatus3.GoldUp = 0;
                NetDataManager.Instance.partnerInfo.Add(999, partnerStatus3);
                NetDataManager.Instance.PartnerData = new Net.PartnerInfo[2];
                NetDataManager.Instance.PartnerData[0] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[0].Code = TutorialManager.EVOLVE_PET1;
                NetDataManager.Instance.PartnerData[0].IDX = 998;
                NetDataManager.Instance.PartnerData[0].LV = 5;
                NetDataManager.Instance.PartnerData[0].AbilityLV = 15;
                NetDataManager.Instance.PartnerData[0].SkillLV[0] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[1] = 1;
                NetDataManager.Instance.PartnerData[0].SkillLV[2] = 1;
                NetDataManager.Instance.PartnerData[1] = new Net.PartnerInfo();
                NetDataManager.Instance.PartnerData[1].Code = TutorialManager.EVOLVE_PET2;
                NetDataManager.Instance.PartnerData[1].IDX = 999;
                NetDataManager.Instance.PartnerData[1].LV = 5;
                NetDataManager.Instance.PartnerData[1].AbilityLV = 15;
                NetDataManager.Instance.PartnerData[1].SkillLV[0] = 1;
                NetDataManager.Instance.PartnerData[1].SkillLV[1] = 1;
                NetDataManager.Instance.PartnerData[1].SkillLV[2] = 1;
                break;
            case 12:
                // Step 12 creates new monster card lists: one card with code 500115 and count 1,
                // and an empty equipped list.
                NetDataManager.Instance.moncardGetUserList = new List<Net.MoncardGetUserList>();
                NetDataManager.Instance.moncardEQList = new List<Net.MoncardEQList>();
                Net.MoncardGetUserList tempMon = new Net.MoncardGetUserList();
                tempMon.CardIDX = 0;
                tempMon.CardCode = 500115;
                tempMon.CardCount = 1;
                NetDataManager.Instance.moncardGetUserList.Add(tempMon);
                break;
            case 13:
                break;
            case 14:
                break;
        }

        // The refresh runs after any step's seeding, so a visible GameUI shows the partners just
        // written.
        GameUI partnerUI = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
        if (partnerUI != null)
        {
            partnerUI.ResetPartnerList();
        }

        NetDataManager.Instance.isSuccess = true;
        #endregion
    }

    /// <summary>
    /// Removes the tutorial data again, but only when Step is 4 or above; below 4, only GameUI's
    /// partner list is refreshed. The loop over myTotalPartner and the Clear calls on the two
    /// monster card lists need those collections to exist. Exactly at step 4, it also requests the
    /// real character, inventory and partner lists from the server.
    /// </summary>
    public void StepUnSetting()
    {
        if (Step >= 4)
        {
            NetDataManager.Instance.ItemStatus = null;
            NetDataManager.Instance.characterStatus.Clear();
            NetDataManager.Instance.partnerInfo.Clear();
            NetDataManager.Instance.PartnerData = null;
            for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; i++)
            {
                NetDataManager.Instance.myTotalPartner[i] = null;
            }
            NetDataManager.Instance.item.Clear();
            NetDataManager.Instance.skillActiveBuyList.Clear();
            NetDataManager.Instance.skillPasiveBuyList.Clear();
            // Only the current job's skill entries are removed; entries stored under other jobs
            // stay.
            NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
            NetDataManager.Instance.myActiveSkillLevel.Remove(gamemanager.Instance.localplayer.player);
            NetDataManager.Instance.moncardGetUserList.Clear();
            NetDataManager.Instance.moncardEQList.Clear();

            NetDataManager.Instance.isSuccess = true;

            // NetDataManager의 데이터들은 캐릭터 정보가 바뀔때마다 바뀌어야한다
            if (Step == 4)
            {
                // Runs as a coroutine on this manager, so the requests go out half a second later,
                // after this method has returned and the UI refresh below has run.
                StartCoroutine(RequestPacketList());
            }
        }

        GameUI clone = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
        if (clone != null)
        {
            clone.ResetPartnerList();
        }
    }

    /// <summary>
    /// After a 0.5 second wait, sends one character list request, three inventory requests for
    /// types 1, 2 and 3 of the current character, and one partner list request. The replies come
    /// back through OnResivePacket.
    /// </summary>
    IEnumerator RequestPacketList()
    {
        yield return new WaitForSeconds(0.5f);
        Net.PacketCharacterListReq reqmsg = new Net.PacketCharacterListReq();
        Networker.Instance.mIOCPClient.send(reqmsg, false);
        Net.PacketInventoryItemListReq reqmsg1 = new Net.PacketInventoryItemListReq();
        reqmsg1.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        reqmsg1.type = 1;
        Networker.Instance.mIOCPClient.send(reqmsg1, false);
        reqmsg1 = new Net.PacketInventoryItemListReq();
        reqmsg1.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        reqmsg1.type = 2;
        Networker.Instance.mIOCPClient.send(reqmsg1, false);
        reqmsg1 = new Net.PacketInventoryItemListReq();
        reqmsg1.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        reqmsg1.type = 3;
        Networker.Instance.mIOCPClient.send(reqmsg1, false);
        Net.PacketPartnerGetListReq reqmsg2 = new Net.PacketPartnerGetListReq();
        reqmsg2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        Networker.Instance.mIOCPClient.send(reqmsg2, false);
    }

    /// <summary>
    /// Handler subscribed in OnEnable. It does nothing outside tutorial mode, and among the replies
    /// it checks for, only the partner list reply triggers an action: refreshing the partner list
    /// of the current GameUI.
    /// </summary>
    public void OnResivePacket(int packet)
    {
        if (!TutorialManager.Instance.bTutorialMode)
        {
            return;
        }

        if (Net.PacketTutorialClearAns.getid() == packet)
        {
        }
        else if (Net.PacketInventoryItemListAns.getid() == packet)
        {

        }
        else if (Net.PacketPartnerGetListAns.getid() == packet)
        {
            GameUI clone = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
            if (clone != null)
            {
                clone.ResetPartnerList();
            }
        }
    }

    /// <summary>
    /// Tears down the running step and asks the player to confirm a restart. Destroy on the
    /// component removes only the PlayMakerFSM, and the step prefab's GameObject stays parented
    /// under the manager. Exist_tutorialController is checked first so that no new controller is
    /// created just to destroy it.
    /// </summary>
    public void TutorialRestart()
    {
        if (m_PlayMakerFsm != null)
        {
            Destroy(m_PlayMakerFsm);
        }

        if (Instance.Exist_tutorialController)
        {
            GameObject go = Instance.m_TutorialController.gameObject;
            Destroy(go);
        }

        // The popup text comes from localization entry 100189, and OKTutorialRestart receives the
        // button the player pressed.
        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100189), OKTutorialRestart);
    }

    /// <summary>
    /// Only the OK button replays the step: SetTutorialStep(m_Step) seeds the data again and spawns
    /// a new prefab. Any other button leaves the tutorial with no state machine and no controller.
    /// </summary>
    public void OKTutorialRestart(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            SetTutorialStep(m_Step);
        }
    }
}
