/*
 * Runs the main in-game HUD. Init caches widgets under fixed child paths, and the HUD fills them
 * from NetDataManager, the user's data store. Button clicks go to popups or, during the tutorial,
 * only to the steps that allow them. Open and Reset subscribe UserInfoReset to resetUserInfo
 * (Close removes it), request the mail list, and start RequstInfo. RequstInfo sends one request
 * for missing data at a time, and OnRecivePacket calls it again as each answer arrives.
 * FixedUpdate ticks the AP and BP regeneration timers, hides the small chat panel when its
 * countdown ends, and may request a cash event after midnight. Main menu "New" badges are stored
 * per button through BiUtil integer keys and redrawn by RebuildByMainMenubClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Net;

using System;

//----------------------------------------------------------------------------------------//


class GameUI : UIContainer
{
    /// <summary>
    /// Current state of the bottom-right menu panel. MenuPanelOpen compares the requested state
    /// against it and does nothing when they match. It is written only after the tween's wait has
    /// passed, so during the 0.7 second animation it still holds the old state.
    /// </summary>
    bool mOpenMenu = true;

    /// <summary>
    /// Root of the small chat panel. FixedUpdate keeps it active while smallchat_timer is positive
    /// and deactivates it once the timer reaches zero.
    /// </summary>
    GameObject mSmallObj;
    UILabel mChatLabel;
    /// <summary>
    /// Badge objects on the mail and achievement buttons. RecvMaliList and UpdateAchiveCanRecieve
    /// toggle them, and OnTranslationMainManu swaps their textures per language.
    /// </summary>
    GameObject mNewMailIcon;
    GameObject mNewAchivementIcon;

    /// <summary>
    /// Countdown labels on the Request and Challenge buttons. InitTime assigns them, so UpdateAP,
    /// UpdateBP and UserInfoReset depend on Init having run first. They are blanked whenever the
    /// matching points are at or above the maximum.
    /// </summary>
    UILabel mAPTimeLabel;
    UILabel mBPTimeLabel;

    /// <summary>
    /// Last time spans written to the countdown labels. The labels are rebuilt only when the minute
    /// or second part differs from these, because FixedUpdate calls the updaters many times per
    /// second.
    /// </summary>
    TimeSpan mBPTs;
    TimeSpan mAPTs;

    // 이벤트 매니저.
    int m_iPastDate = 0;
    /// <summary>
    /// Together with m_iPastDate, holds copies of NetDataManager's iPastDay and iPastMoreDay taken
    /// in ResetEventInfo. The first positive one of the two is shown on the daily reward label.
    /// </summary>
    int m_iPastMoreDate = 0;
    
    // 월드보스.
    Transform WorldbossIcon = null;
    /// <summary>
    /// Last world boss state applied to the icon's children. Because it starts false, a first
    /// server flag of 0 changes nothing and leaves the prefab's starting children as they are.
    /// </summary>
    bool WorldbossbActive = false;
    
    //Clan이벤트 아이콘.
    UISprite ServerEventIcon; //Main menu 이벤트버튼
    /// <summary>
    /// These event widgets and the four button badges below are assigned in Init only when their
    /// child exists in the prefab. Otherwise they stay null, and ActiveEventUI checks each one
    /// before touching it.
    /// </summary>
    UISprite MyClanServerEventIcon; //클랜이벤트 아이콘
    UILabel MyClanServerEventName; //클랜이벤트 이름
    UILabel MyClanServerEventWord; //클랜이벤트 문구
    
    // 클랜이벤트 표시되는 부분.
    Transform ServerEventRequestIcon = null;
    Transform ServerEventChallengeIcon = null;
    Transform ServerEventPartnerIcon = null;
    Transform ServerEventForgeIcon = null;

    float LeftEXPEventEndTime = -1;
    float LeftGoldEventEndTime = -1;
    float LeftPartnerEnchentEventEndTime = -1;
    float LeftEquipEnchentEventEndTime = -1;


    // 시간 체크하기.
    public float smallchat_timer = 0;

    /// <summary>
    /// Key is a main menu button name, or one of the three Btn_Request_* sub-keys; value is whether
    /// that entry has been clicked. It mirrors BiUtil integers stored under the
    /// "MainMenu_bClicked_" prefix plus the key, where 1 means clicked.
    /// </summary>
    Dictionary<string, bool> MainMenu_bClicked = new Dictionary<string, bool>();
    
    // 채팅 큐
    private Queue<string> ChatList = new Queue<string>();
    private int countChat = 0;

    // 게임 시작됨 / 로비에서 끝 했다가, 뒤로가기 하면.
    public static bool isReconect = false;

        
    /// <summary>
    /// Drops the cached widget references and unsubscribes UserInfoReset. After this, a
    /// resetUserInfo broadcast no longer reaches this UI; left subscribed, it would write through
    /// references that are now null.
    /// </summary>
    public override void Close()
    {
        mSmallObj = null;
        mChatLabel = null;
        mNewMailIcon = null;
        mNewAchivementIcon = null;
        mAPTimeLabel = null;
        mBPTimeLabel = null;

        NetDataManager.Instance.resetUserInfo -= UserInfoReset;

        base.Close();
    }
    
    /// <summary>
    /// Order matters here. The optional event widgets must be found before LiveEventInfo, which
    /// clears them. InitTime must run before Open, because Open's UserInfoReset writes to the
    /// countdown labels. SetMainMenubClickedDicBtn must fill the dictionary before
    /// RebuildByMainMenubClicked reads it.
    /// </summary>
    public override void Init()
    {
        // 기존 정보 초기화.
        ResetEventInfo();

        // 이벤트 UI				 
        if (transform.FindChild("Top_Left/Ani_0/MyClan/EventIcon") != null)
        {
            // Each optional child is looked up twice: once to test for it and once to take it.
            // Missing ones leave the field null instead of throwing.
            MyClanServerEventIcon = transform.FindChild("Top_Left/Ani_0/MyClan/EventIcon").GetComponent<UISprite>();
        }
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventName") != null)
        {
            MyClanServerEventName = transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventName").GetComponent<UILabel>();
        }
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventWord") != null)
        {
            MyClanServerEventWord = transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventWord").GetComponent<UILabel>();
        }
        if (transform.FindChild("Top_Left/Ani_0/Model/EventIcon") != null)
        {
            ServerEventIcon = transform.FindChild("Top_Left/Ani_0/Model/EventIcon").GetComponent<UISprite>();
        }
        if (transform.FindChild("Bot_Right/Ani_2/Btn_Request/Lab_Event") != null)
        {
            ServerEventRequestIcon = transform.FindChild("Bot_Right/Ani_2/Btn_Request/Lab_Event");
        }
        if (transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Lab_Event") != null)
        {
            ServerEventChallengeIcon = transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Lab_Event");
        }
        if (transform.FindChild("Bot_Right/Ani_2/Btn_Partner/Lab_Event") != null)
        {
            ServerEventPartnerIcon = transform.FindChild("Bot_Right/Ani_2/Btn_Partner/Lab_Event");
        }
        if (transform.FindChild("Bot_Right/Ani_2/Btn_Forge/Lab_Event") != null)
        {
            ServerEventForgeIcon = transform.FindChild("Bot_Right/Ani_2/Btn_Forge/Lab_Event");
        }
        // 월드보스 정보.
        WorldbossIcon = transform.FindChild("Right/Ani_0/Btn_WorldBoss");

        // 이벤트 갱신.
        LiveEventInfo();

        // SmallPanel and its label are looked up without a null check. A prefab without them
        // throws at this line.
        mSmallObj = transform.FindChild("SmallPanel").gameObject;
        mChatLabel = mSmallObj.transform.FindChild("LabelPanel/Label").GetComponent<UILabel>();

        mNewMailIcon = transform.FindChild("Left/Ani_0/Btn_Mail/New").gameObject;
		mNewAchivementIcon = transform.FindChild("Left/Ani_0/Btn_Achieve/New").gameObject;

        // The children of each panel below are the buttons whose names OnClick switches on, such
        // as Btn_Request under Bot_Right/Ani_2 and GemButton under the Gem panel.
        GameObject Panel_MainMenu = transform.FindChild("Bot_Right/Ani_2").gameObject;
        /// 메뉴 버튼 이벤트 추가
        SetChildBtn(Panel_MainMenu);
         
        GameObject Panel_Gem = transform.FindChild("Top/Ani_0/Gem").gameObject;
        SetChildBtn(Panel_Gem);
        GameObject Panel_Gold = transform.FindChild("Top/Ani_0/Gold").gameObject;
        SetChildBtn(Panel_Gold);

        GameObject Panel_Top_Right = transform.FindChild("Top_Right/Ani_0").gameObject;
        SetChildBtn(Panel_Top_Right);

        GameObject Panel_Right = transform.FindChild("Right/Ani_0").gameObject;
        SetChildBtn(Panel_Right);

        GameObject Panel_Left = transform.FindChild("Left/Ani_0").gameObject;
        SetChildBtn(Panel_Left);

        GameObject Panel_Left_Bot = transform.FindChild("Bot_Left/Ani_2").gameObject;
        SetChildBtn(Panel_Left_Bot);

        ////////////////////////////////////

        GameObject btnModel = transform.FindChild("Top_Left/Ani_0/Model").gameObject;
        // The portrait and the MyClan close button are registered on their own. Their OnClick
        // cases, "Model" and "Btn_MyClanClose", only show or hide the MyClan panel.
        UIEventListenerSM.Get(btnModel).onClick = OnClick;

        GameObject btnMyClanClose = transform.FindChild("Top_Left/Ani_0/MyClan/Btn_MyClanClose").gameObject;
        UIEventListenerSM.Get(btnMyClanClose).onClick = OnClick;
        
        
        // For any account type other than 3, the Btn_Gpg button is deactivated when present. Its
        // OnClick case can then fire only for type 3 accounts.
        if (NetDataManager.Instance.AccountType != 3)
        {
            if (transform.FindChild("Left/Ani_0/Btn_Gpg") != null)
            {
                transform.FindChild("Left/Ani_0/Btn_Gpg").gameObject.SetActive(false);
            }
        }
        // Sets the town button label and the pad controller from the current scene type. The main
        // menu dictionary is filled next, from the same Bot_Right/Ani_2 panel the buttons were
        // registered on.
        ChangeUIState();
        SetMainMenubClickedDicBtn(Panel_MainMenu);
        
        // 각각의 시간 갱신 초기화.
        InitTime();


        // 마이메뉴 버튼 // 다 누르면 뱃지 없앰.
        RebuildByMainMenubClicked();

        //업적갱신
        AchieveInfo saveData = AchivementManager.Instance.LoadAchieveData();

        // Writes the login day count into the saved achievement record on every Init and saves it,
        // so the record tracks the day count even before 365 is reached.
        saveData.Login365 = NetDataManager.Instance.userData.LoginDay;

        AchivementManager.Instance.SaveAchieveData(saveData, true);

        // Fires only when LoginDay equals 365 exactly. It then queues the message for achievement
        // row 155, sends the completion packet with that row's code, and unlocks the Google
        // achievement by the row's index. On day 366 this block is skipped.
        if (NetDataManager.Instance.userData.LoginDay == 365)
        {
            //출석체크 365일 달성시 업적달성
            saveData = AchivementManager.Instance.LoadAchieveData();
            saveData.Login365 = 365;
            AchivementManager.Instance.SaveAchieveData(saveData, true);

            //업적Ui에 append시키기
            AchievementData.Achievement achData = DataLoader.m_Achievement.GetData(155);

            AchivementManager.Instance.AddAchivementMessage(achData);

            //업적달성관련 패킷 보냄
            PakcetAchieveCompleteReq achCompPKT = new PakcetAchieveCompleteReq();
            achCompPKT.CompleteCode = achData.Code;

            Networker.Instance.mIOCPClient.send(achCompPKT);

            //구글업적달성용 메서드 실행
            gamemanager.Instance.UnlockGoogleAchievement(achData.Index);

        }

        // Clears the network client's notReconnect flag. CheckGuideByReachLevel and CheckTutorial
        // also clear it on each path that starts no tutorial.
        Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다.

        base.Init();

        
    }

    /// <summary>
    /// Sets the fixed texts of the HUD. Most button labels are blanked, and a few get localized
    /// strings by id. Paths without a null check must exist in the prefab or this throws. The
    /// MyClan info labels are optional.
    /// </summary>
    public override void OnTranslation()
    {
        base.OnTranslation();

        UILabel temp;

        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Request/Label").GetComponent<UILabel>();        
        temp.text = BiLocalization.Get(101094); // 모험.
                
        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Label").GetComponent<UILabel>();
        temp.text = BiLocalization.Get(100899); // 도전.

        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Hero/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 나의 영웅.

        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Partner/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 나의 파트너.
  
        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Forge/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 단조소.

        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Shop/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 상점.
        
        temp = transform.FindChild("Bot_Right/Ani_2/Btn_Hollow/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 성유물.


        temp = transform.FindChild("Top_Right/Ani_0/Btn_Chat/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 채팅.

        temp = transform.FindChild("Top_Right/Ani_0/Btn_Friend/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 친구.

        temp = transform.FindChild("Top_Right/Ani_0/Btn_Setting/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 설정.


        temp = transform.FindChild("Left/Ani_0/Btn_Mail/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 우편.

        temp = transform.FindChild("Left/Ani_0/Btn_Attend/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 출석.

		temp = transform.FindChild("Left/Ani_0/Btn_Achieve/Label").GetComponent<UILabel>();
		temp.text = string.Empty; // 업적

        temp = transform.FindChild("Left/Ani_0/Btn_Illust/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 일러스트

        // Chooses the town button text by whether a LobbyUI component sits on this object.
        // ChangeUIState writes the same label from gamemanager.IsLobby instead, so the label shows
        // whichever of the two ran last.
        if (GetComponent<LobbyUI>() != null)
        {
            temp = transform.FindChild("Bot_Left/Ani_2/Btn_Town/Label").GetComponent<UILabel>();
            temp.text = BiLocalization.Get(100275); // 마을
        }
        else
        {
            temp = transform.FindChild("Bot_Left/Ani_2/Btn_Town/Label").GetComponent<UILabel>();
            temp.text = BiLocalization.Get(100276); // 로비
        }

        temp = transform.FindChild("Right/Ani_0/Btn_WorldBoss/Label0").GetComponent<UILabel>();
        temp.text = string.Empty; // 월드보스.

        temp = transform.FindChild("Right/Ani_0/Btn_WorldBoss/Label1").GetComponent<UILabel>();
        temp.text = BiLocalization.Get(201307); // 보스

        temp = transform.FindChild("Right/Ani_0/Btn_LevelTraning/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 레벨훈련
                
        temp = transform.FindChild("Right/Ani_0/Btn_DailyCubic/Label").GetComponent<UILabel>();
        temp.text = string.Empty; // 일일보상
        
        temp = transform.FindChild("Top/Ani_0/Dialbox/Label").GetComponent<UILabel>();
        temp.text = BiLocalization.Get(100889); // 큐빅 2배        
            
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventInfo") != null)
        {
            temp = transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_EventInfo").GetComponent<UILabel>();
            temp.text = BiLocalization.Get(201386);
        }
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info") != null)
        {
            transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201302);
        }
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info2") != null)
        {
            transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info2").GetComponent<UILabel>().text = BiLocalization.Get(201303);
        }
        
        OnTranslationMainManu();
    }

    /// <summary>
    /// Re-skins each main menu "New" badge for the current language. It keeps the texture name up
    /// to its first underscore and appends "_DE" for German. For example, "New2_DE" becomes "New2"
    /// for other languages and "New2_DE" again for German, so running it twice gives the same
    /// result.
    /// </summary>
    void OnTranslationMainManu()
    {
        GameObject Panel_MainMenu = transform.FindChild("Bot_Right/Ani_2").gameObject;

        for (int i = 0; i < Panel_MainMenu.transform.childCount; i++)
        {
            Transform child = Panel_MainMenu.transform.GetChild(i).FindChild("New"); 
            if (child == null)
                continue;

            UITexture temp = child.GetComponent<UITexture>();

            string[] ni = temp.mainTexture.name.Split('_');
            string fileName = ni[0];

            switch (PackageBuildMgr.sLocalizationLanguage)
            {
                case BiLocalizationLanguage.DE:
                    fileName += "_DE";
                    break;
            }

            temp.mainTexture = LoadTexture("Icon/" + fileName);
        }

        // The mail and achievement badges use the fixed base name "New1" instead of a name derived
        // from their current texture.
        string fileName2 = "New1";

        switch (PackageBuildMgr.sLocalizationLanguage)
        {
            case BiLocalizationLanguage.DE:
                fileName2 += "_DE";
                break;
        }

        mNewMailIcon.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + fileName2);
        mNewAchivementIcon.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + fileName2);
    }
    
    /// <summary>
    /// At tutorial step 1 the stored menu state is forced to closed before the tween starts. The -=
    /// before += keeps a single UserInfoReset subscription however often Open runs. UserInfoReset
    /// is then called directly so the labels fill at once. The mail list answer arrives later and
    /// is handled by RecvMaliList.
    /// </summary>
    public override void Open()
    {
        if (NetDataManager.Instance.HavetoDo_TurorialStep == 1) // 패킷 보내야됨
        {
            BiSingleton<UIMgr>.Instance.bMainmenu_open = false;
        }
        StartCoroutine(MenuPanelOpen(BiSingleton<UIMgr>.Instance.bMainmenu_open));
        
        smallchat_timer = 0;

        // 메일 정보 갱신.
        PacketMailListReq packet = new PacketMailListReq(); // 메일 리스트 승인
        Networker.Instance.mIOCPClient.send(packet);

        // 유저 정보 리셋.
        NetDataManager.Instance.resetUserInfo -= UserInfoReset;
        NetDataManager.Instance.resetUserInfo += UserInfoReset;
        UserInfoReset();

        RequstInfo();

        StartUIShow_Rutin();

        UpdateAchiveCanRecieve();

        UPdateABCount();
        UpdateBPCount();
    }

    /// <summary>
    /// Shows the achievement badge exactly when AchivementManager reports a reward ready to
    /// receive.
    /// </summary>
    public void UpdateAchiveCanRecieve()
    {
        if (AchivementManager.Instance.Can_Recieve())
        {
            mNewAchivementIcon.SetActive(true);
        }
        else
        {
            mNewAchivementIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes like Open, but without the menu tween, the popup routine or the achievement badge.
    /// The mail request is skipped while bLobbyChange is set, and when gamemanager has no instance.
    /// The subscription dance keeps a single handler, as in Open.
    /// </summary>
    public override void Reset()
    {
        // 채팅 정보
        smallchat_timer = 0;

        if (gamemanager.Instance != null){
            // 모바일 마을에서 로비로 나오면.      
            if (!gamemanager.Instance.bLobbyChange)
            {
                // 우편
                PacketMailListReq packet2 = new PacketMailListReq(); // 메일 리스트 승인
                Networker.Instance.mIOCPClient.send(packet2);
            }
        }

        NetDataManager.Instance.resetUserInfo -= UserInfoReset;
        NetDataManager.Instance.resetUserInfo += UserInfoReset;

        UserInfoReset();

        RequstInfo();

        UPdateABCount();
        UpdateBPCount();
    }

    /// <summary>
    /// Picks which popup follows this HUD. Coming back from CRUSADER mode opens UnderDungeonUI
    /// directly. The first open in the process shows the login event window once, or else runs the
    /// tutorial, sale or Rpoint checks. Later opens run only the tutorial check or the Rpoint
    /// reward.
    /// </summary>
    void StartUIShow_Rutin() {

        // 레이드를 나갔으면.
        if (gamemanager.Instance.m_PrevGameMode == E_GAME_MODE.CRUSADER)
        {
            UnderDungeonUI ud = BiSingleton<UIMgr>.Instance.OpenPopUp("UnderDungeonUI", true) as UnderDungeonUI;
            ud.mDirectOpen = true;
            // Copies the current mode into m_PrevGameMode so that the next open does not match
            // CRUSADER again and reopen the dungeon popup.
            gamemanager.Instance.m_PrevGameMode = gamemanager.Instance.m_eGameMode;
        }
        // 처음 접속할 때만. 보여준다.
        else if (isReconect == false)
        {
            // isReconect is static, so it stays set when this HUD object is destroyed and rebuilt,
            // and this branch runs once per process.
            isReconect = true;
            // when user login the game, first time show update or noticeUI 
            if (!gamemanager.Instance.bOnceViewEventWindowCaseLogin)
            {
                // to check update or notice UI out to user,
                // when the UI close we go to the mainMenuUI

                // user is remain check alert window of payment, 
                // Network error will weave.

                gamemanager.Instance.bOnceViewEventWindowCaseLogin = true;

                // 신규 계정.
                if (NetDataManager.Instance.userData.LastDay == 0)
                {
                    // A LastDay of 0 marks a new account, which gets EventUI. Any other account
                    // gets LoginEventUI.
                    BiSingleton<UIMgr>.Instance.OpenPopUp("EventUI", true);
                }
                else
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("LoginEventUI", true);
                }
            }
            else
            {
                // CheckGuideByReachLevel has side effects: it may start a tutorial step and it
                // updates button events. With ||, CheckCommentByReachLevel is evaluated only when
                // the guide check returned false.
                if (CheckGuideByReachLevel() || CheckCommentByReachLevel())
                {
                    // 튜토리얼 버튼 이벤트 건 설정하고.
                }
                else
                {
                    if (SaleEventUI.CheckOpen())
                    {
                        Show_SaleEventUI();
                    }
                    else
                    {
                        Show_RpointReward();
                    }
                }
            }
        }
        // 혹시 무슨 이유로 창이 닫혔으면.
        else
        {
            if (CheckGuideByReachLevel() || CheckCommentByReachLevel())
            {
                // 튜토리얼 버튼 이벤트 건 설정하고.
            }
            else
            {
                Show_RpointReward();
            }
        }
    }

    // 세일이벤트.
    public static void Show_SaleEventUI()
    {
        BiSingleton<UIMgr>.Instance.OpenPopUp("SaleEventUI", true);
    }

    // Rpoint 보상.
    public static void Show_RpointReward()
    {
        // A positive RpReward shows an OK popup with the amount formatted into string 201348 and
        // zeroes RpReward, so the popup appears once. For example, RpReward 50 inserts "50".
        // Either way SendBuyData runs: after the OK press, or immediately when there is no reward.
        if (NetDataManager.Instance.userData != null && NetDataManager.Instance.userData.RpReward > 0)
        {
            string str = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201348), NetDataManager.Instance.userData.RpReward.ToString()).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKPopup(str, ButtonEventSendBuyData);
            NetDataManager.Instance.userData.RpReward = 0;
        }
        else
        {
            ButtonEventSendBuyData(OkPopupUI.Button.OK);
        }
    }
    /// <summary>
    /// Ignores which button was pressed. Its only job is to run InApp's SendBuyData as the popup's
    /// callback.
    /// </summary>
    static void ButtonEventSendBuyData(OkPopupUI.Button button)
    {
        // Rpoint알림 창 외/내 세밀한 자료 송신부.
        BiSingleton<InApp>.Instance.SendBuyData();
    }
        
    //////////////////////////////////////

    public void SetMainMenubClickedDicBtn(GameObject parant)
    {
        // Cleared first because Dictionary.Add throws on a duplicate key, and Init can rebuild the
        // map. Two buttons with the same name under the panel would still throw.
        MainMenu_bClicked.Clear();
        // bool 값 저장할 공간 만들어주고
        for (int i = 0; i < parant.transform.childCount; i++)
        {
            if (parant.transform.GetChild(i).FindChild("New") != null)
            {
				string childName = parant.transform.GetChild(i).gameObject.name;
                // Btn_Request gets no entry of its own. Its badge is computed by NewIconByQuest
                // from the three sub-keys added below.
                if (childName == "Btn_Request")
                    continue;
                
                // BiUtil.GetInt with default 0 means a never-clicked button reads as false. Only a
                // stored 1 counts as clicked.
                bool temp = ((BiUtil.GetInt("MainMenu_bClicked_" + childName, 0) == 1) ? true : false);
                MainMenu_bClicked.Add(childName, temp);
            }
        }

        // The three request sub-keys are added whatever the panel contains. They are written by
        // code outside this class and read back in NewIconByQuest.
        bool temp1 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Normal", 0) == 1) ? true : false);
        MainMenu_bClicked.Add("Btn_Request_Normal", temp1);

        bool temp2 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Elite", 0) == 1) ? true : false);
        MainMenu_bClicked.Add("Btn_Request_Elite", temp2);


        bool temp3 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Challenge", 0) == 1) ? true : false);
        MainMenu_bClicked.Add("Btn_Request_Challenge", temp3);

    }

    /// <summary>
    /// Names not in the map, such as Btn_Menu or Btn_Request, read as not clicked.
    /// RebuildByMainMenubClicked therefore shows their badges unless a later step hides them.
    /// </summary>
    public bool GetMainMenubClicked(GameObject obj)
    {
        bool bClicked = false;

        if (MainMenu_bClicked.ContainsKey(obj.name))
        {
            MainMenu_bClicked.TryGetValue(obj.name, out bClicked);
        }
        return bClicked;
    }

    /// <summary>
    /// Flips an entry from false to true once; nothing here sets it back. The new state is stored
    /// as 1 under the prefixed key and the badges are redrawn. Clicks on names missing from the
    /// map, including Btn_Request, are ignored.
    /// </summary>
    public void SaveMainMenubClicked(GameObject obj)
    {
        if (MainMenu_bClicked.ContainsKey(obj.name))
        {
            bool bClicked;
            MainMenu_bClicked.TryGetValue(obj.name, out bClicked);

            if (!bClicked)
            {
                // 변경.
                bClicked = true;
                MainMenu_bClicked.Remove(obj.name);
                MainMenu_bClicked.Add(obj.name, bClicked);

                BiUtil.SetInt("MainMenu_bClicked_" + obj.name, (bClicked ? 1 : 0));

                RebuildByMainMenubClicked();
            }
        }
    }


    /// <summary>
    /// Shows each button's "New" badge unless the button counts as clicked. NewIconByQuest then
    /// overrides the Btn_Request badge, and LockBtnByClanLevel runs last so that locked buttons end
    /// with their badges hidden.
    /// </summary>
    void RebuildByMainMenubClicked()
    {
        Transform Panel_MainMenu = transform.FindChild("Bot_Right/Ani_2");

        for (int i = 0; i < Panel_MainMenu.childCount; i++)
        {
            // 체크 만들어.
            if (GetMainMenubClicked(Panel_MainMenu.GetChild(i).gameObject))
            {
                if (Panel_MainMenu.GetChild(i).FindChild("New") != null)
                {
                    Panel_MainMenu.GetChild(i).FindChild("New").gameObject.SetActive(false);
                }
            }
            else
            {
                if (Panel_MainMenu.GetChild(i).FindChild("New") != null)
                {
                    Panel_MainMenu.GetChild(i).FindChild("New").gameObject.SetActive(true);
                }
            }
        }

        NewIconByQuest();
        LockBtnByClanLevel();
    }

    /////////////////////////////////////    

    // 패킷으로 보내는 일일 이벤트 큐빅,골드.
    public void ResetEventInfo()
    {
        // The daily reward label is blanked when both day counts are 0. Otherwise iPastDay is
        // preferred: iPastDay 0 and iPastMoreDay 3 formats string 100273 with "3". If both are
        // nonzero but neither is positive, the label keeps its old text.
        m_iPastDate = NetDataManager.Instance.iPastDay;
        m_iPastMoreDate = NetDataManager.Instance.iPastMoreDay;

        //큐빅이벤트.
        if (m_iPastDate == 0 && m_iPastMoreDate == 0)
        {
            transform.FindChild("Right/Ani_0/Btn_DailyCubic/Take").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            string temptxt = null;

            if (m_iPastDate > 0)
            {
                temptxt = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100273), m_iPastDate.ToString()).ToString(); // "남은날 "
                transform.FindChild("Right/Ani_0/Btn_DailyCubic/Take").GetComponent<UILabel>().text = temptxt;
            }
            else if (m_iPastMoreDate > 0)
            {
                temptxt = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100273), m_iPastMoreDate.ToString()).ToString(); // "남은날 "
                transform.FindChild("Right/Ani_0/Btn_DailyCubic/Take").GetComponent<UILabel>().text = temptxt;
            }
        }
        
        // 2배.
        if (NetDataManager.Instance.bDoubleCubic == 1)
        {
            // The Dialbox banner is shown only when bDoubleCubic equals 1; any other value hides
            // it.
            transform.FindChild("Top/Ani_0/Dialbox").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Top/Ani_0/Dialbox").gameObject.SetActive(false);
        }
    }

    // 라이브 이벤트 표시.
    void LiveEventInfo()
    {
        // Does nothing while EventChk is null, so the world boss icon and event widgets keep
        // whatever state they had.
        if (NetDataManager.Instance.EventChk != null)
        {
            WorldBossRebuild();
            ActiveEventUI(NetDataManager.Instance.EventChk.eventList);
        }
    }


    // 월드보스 체크.
    void WorldBossRebuild()
    {
        // Swaps the Label0/WorldBoss0 pair against the Label1/WorldBoss1 pair, and only when the
        // server flag differs from the last applied state, so repeated refreshes leave the
        // children alone.
        if (WorldbossIcon != null)
        {
            if (WorldbossbActive != ((NetDataManager.Instance.EventChk.WorldBossChk == 1) ? true : false))
            {
                WorldbossbActive = ((NetDataManager.Instance.EventChk.WorldBossChk == 1) ? true : false);

                // 보여진다면.
                if (WorldbossbActive)
                {
                    WorldbossIcon.FindChild("Label0").gameObject.SetActive(false);
                    WorldbossIcon.FindChild("WorldBoss0").gameObject.SetActive(false);

                    WorldbossIcon.FindChild("Label1").gameObject.SetActive(true);
                    WorldbossIcon.FindChild("WorldBoss1").gameObject.SetActive(true);
                }
                // 보여지지 않는다면.
                else
                {
                    WorldbossIcon.FindChild("Label0").gameObject.SetActive(true);
                    WorldbossIcon.FindChild("WorldBoss0").gameObject.SetActive(true);

                    WorldbossIcon.FindChild("Label1").gameObject.SetActive(false);
                    WorldbossIcon.FindChild("WorldBoss1").gameObject.SetActive(false);
                }
            }
        }
    }


    //////////////////////////////////////    



    // 재화 갱신 Init.
    void InitTime()
    {
        // Both Lab_Count children are required. A missing one throws here, and the updaters that
        // read these labels depend on this having run.
        mAPTimeLabel = transform.FindChild("Bot_Right/Ani_2/Btn_Request/Lab_Count").GetComponent<UILabel>();
        mBPTimeLabel = transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Lab_Count").GetComponent<UILabel>();
    }
    
    // AP 갱신
    void UpdateAP()
    {
        // At or above the maximum, the countdown is blank and no timer runs. Otherwise the
        // remaining time is APRefreshTime minus now. Once that goes negative, one AP is added and
        // the next refresh is set 300 seconds from now. A gap of any length therefore adds a
        // single point.
        if (NetDataManager.Instance.userData.ap >= NetDataManager.Instance.userData.Maxap)
        {
            mAPTimeLabel.text = string.Empty;
            return;
        }
        
        TimeSpan timeSpan = NetDataManager.Instance.APRefreshTime - DateTime.Now;
        if (timeSpan.Ticks < 0)
        {
            NetDataManager.Instance.APRefreshTime = DateTime.Now.AddSeconds(300);
            NetDataManager.Instance.userData.ap++;

            if (NetDataManager.Instance.userData.ap >= NetDataManager.Instance.userData.Maxap)
            {
                mAPTimeLabel.text = string.Empty;
            }
            
            UPdateABCount();
            return;
        }

        // Only the Minutes and Seconds parts of the span are shown, so a span over an hour drops
        // its hour part. Skipping equal values keeps the label from being rebuilt every fixed
        // step.
        if (mAPTs.Minutes == timeSpan.Minutes && mAPTs.Seconds == timeSpan.Seconds)
        {
            return;
        }

        mAPTs = timeSpan;
        mAPTimeLabel.text = BiUtil.ToTimer(new int[] { mAPTs.Minutes, mAPTs.Seconds });

        // Mirrors the countdown to the quest detail screen's static label while it exists. Unity's
        // object truth test treats a destroyed label as false.
        if (QuestDetailUI.m_ApTime)
        {
            QuestDetailUI.m_ApTime.text = mAPTimeLabel.text;
        }
    }

    /// <summary>
    /// Writes "current/max", for example ap 7 with Maxap 10 shows "7/10". UpdateAP calls it after
    /// each regenerated point.
    /// </summary>
    public void UPdateABCount()
    {
        transform.FindChild("Bot_Right/Ani_2/Btn_Request/Lab_Number").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ap.ToString() + "/" + NetDataManager.Instance.userData.Maxap.ToString();
    }

    /////////////////////////////////////
        
    // BP 갱신
    void UpdateBPCount()
    {
        // Same "current/max" form for BP, also copied to BattleController's static labels while
        // they exist.
        transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Lab_Number").GetComponent<UILabel>().text =
                NetDataManager.Instance.userData.bp.ToString() + "/" + NetDataManager.Instance.userData.Maxbp.ToString();

        if (BattleController.m_BpMax)
            BattleController.m_BpMax.text = NetDataManager.Instance.userData.Maxbp.ToString();
        if (BattleController.m_BpNow)
            BattleController.m_BpNow.text = NetDataManager.Instance.userData.bp.ToString();
    }

    void UpdateBP()
    {
        // Same scheme as UpdateAP with a 600 second interval. Once BP reaches Maxbp, the early
        // return keeps the label blank. The countdown is also mirrored to Raid_GameStart's static
        // label while it exists.
        if (NetDataManager.Instance.userData.bp >= NetDataManager.Instance.userData.Maxbp)
        {
            mBPTimeLabel.text = string.Empty;
            return;
        }

        TimeSpan timeSpan = NetDataManager.Instance.BPRefreshTime - DateTime.Now;
        if (timeSpan.Ticks < 0)
        {
            NetDataManager.Instance.BPRefreshTime = DateTime.Now.AddSeconds(600);
            NetDataManager.Instance.userData.bp++;

            if (NetDataManager.Instance.userData.bp >= NetDataManager.Instance.userData.Maxbp)
            {
                mBPTimeLabel.text = string.Empty;
            }

            UpdateBPCount();
        }
        else
        {
            if (mBPTs.Minutes == timeSpan.Minutes && mBPTs.Seconds == timeSpan.Seconds)
            {
                return;
            }

            mBPTs = timeSpan;
        }

        mBPTimeLabel.text = BiUtil.ToTimer(new int[] { mBPTs.Minutes, mBPTs.Seconds });

        if (Raid_GameStart.m_ApTime)
        {
            Raid_GameStart.m_ApTime.text = mBPTimeLabel.text;
        }
    }

    /////////////////////////////////////

    public void MyClanActive(bool _bActive)
    {
        // Shows or hides the MyClan panel. IsCloseEnable reads the same object, so while it is
        // shown the HUD reports that it cannot close.
        transform.FindChild("Top_Left/Ani_0/MyClan/").gameObject.SetActive(
            _bActive);
    }

    // 유저의 정보를 reset
    public void UserInfoReset()
    {
        // Refills the portrait, names, clan level, currencies and point counters from
        // NetDataManager. It hides the MyClan panel each time. The countdown labels are blanked
        // when points are full, which needs InitTime to have run.
        UITexture myModel = transform.FindChild("Top_Left/Ani_0/Model/Model").GetComponent<UITexture>(); // 임시.
        myModel.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob(NetDataManager.Instance.playCharacter.Job));

        transform.FindChild("Top_Left/Ani_0/Model/Label/Lab_Name").GetComponent<UILabel>().text = NetDataManager.Instance.userName;

        transform.FindChild("Top_Left/Ani_0/Model/Label/Lab_Rank").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanLV.ToString();

        MyClanActive(false);
        transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_ID").GetComponent<UILabel>().text = NetDataManager.Instance.userData.NickName;
        transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Rank").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanLV.ToString();
        // When no clan level row exists for ClanLV, the exp text, max level text and progress bar
        // keep their old values.
        ClanLevel clanLv = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Count") != null && clanLv != null)
        {
            transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Count").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanExp.ToString() + "/" + clanLv.need.ToString();
        }
        if (transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Count2") != null && clanLv != null)
        {
            transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Count2").GetComponent<UILabel>().text = clanLv.MaxCharLv.ToString();
        }

        if (transform.FindChild("Top_Left/Ani_0/MyClan/Progress Bar") != null && clanLv != null)
        {
            // Progress is the fraction of exp toward the next level. For example, ClanExp 30 with
            // need 120 gives 0.25. The cast to float keeps the division from truncating to 0.
            transform.FindChild("Top_Left/Ani_0/MyClan/Progress Bar").GetComponent<UISlider>().value = NetDataManager.Instance.userData.ClanExp / (float)clanLv.need;
        }
        ////////////////////////////////////////////

        if (NetDataManager.Instance.playCharacter != null)
        {
            transform.FindChild("Top_Left/Ani_0/Model/Label/Lab_Lev").GetComponent<UILabel>().text = NetDataManager.Instance.playCharacter.LV.ToString();
        }

        // 유저 골드
        string myCubicStr = NetDataManager.Instance.userData.Gold.ToString();
        transform.FindChild("Top/Ani_0/Gold/Label").GetComponent<UILabel>().text = myCubicStr;

        // 유저 큐빅
        string myGoldStr = NetDataManager.Instance.userData.Cash.ToString();
        transform.FindChild("Top/Ani_0/Gem/Label").GetComponent<UILabel>().text = myGoldStr;

        // 유저 하트
        string myHeartStr = NetDataManager.Instance.userData.Rpiont.ToString();
        // The heart counter shows a fixed "/1000" after the value, not a maximum read from data.
        transform.FindChild("Top/Ani_0/Heart/Label").GetComponent<UILabel>().text = myHeartStr + "/1000";

        UPdateABCount();
        UpdateBPCount();

        if (NetDataManager.Instance.userData.ap >= NetDataManager.Instance.userData.Maxap)
        {
            mAPTimeLabel.text = string.Empty;
        }
        if (NetDataManager.Instance.userData.bp >= NetDataManager.Instance.userData.Maxbp)
        {
            mBPTimeLabel.text = string.Empty;
        }
    }

    // 유저의 정보를 trs에 set
    public void ResetPartnerList() // UserData, 슬롯 장착여부를 확인 해준다.
    {
        // 장착 안했으면 장착 안했다는걸 알려준
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            // Maps slot i of myEQPartner to the child "Partner" + i, skipping slots with no such
            // child. Each slot is first reset to NoneIcon with empty grade and level, so a slot
            // emptied since the last call shows as empty rather than keeping the old partner. A
            // null slot, or a code missing from the pet table, stops there.
            if (transform.FindChild("Top_Left/Ani_0/Model/Partner" + i) != null)
            {
                GameObject partner = transform.FindChild("Top_Left/Ani_0/Model/Partner" + i).gameObject;
                UITexture partnerImg = partner.transform.FindChild("Texture").GetComponent<UITexture>();
                UISprite partnerGrade = partner.transform.FindChild("Grade").GetComponent<UISprite>();
                UILabel partnerLv = partner.transform.FindChild("Lab_Lev").GetComponent<UILabel>();

                partnerImg.mainTexture = LoadTexture("Icon/" + "NoneIcon");
                partnerGrade.spriteName = "";
                partnerLv.text = "";

                // 장착이 안되있으면,
                if (NetDataManager.Instance.myEQPartner[i] == null)
                    continue;

                // 테이블에서 검색
                PetData pt = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myEQPartner[i].Code); //// 이쪽은 PetData로 되어 있음.

                // 정보가 없으면 넘어간
                if (pt == null)
                    continue;

                partnerImg.mainTexture = LoadTexture("Icon/" + pt.iconFileName);

                partnerGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(pt.Grade);

                partnerLv.text = (NetDataManager.Instance.myEQPartner[i].AbilityLV).ToString();
            }
        }
    }


    /// <summary>
    /// Coroutine: tweens the menu over 0.7 seconds to x 750 when closing or to x 117.17 when
    /// opening. It sets BounceIn on the tween component, waits the same 0.7 seconds, then swaps the
    /// Btn_Menu icons. The new state is stored both here and in UIMgr.bMainmenu_open, which Open
    /// reads back.
    /// </summary>
    public IEnumerator MenuPanelOpen(bool isOpen)
    {
        if (isOpen == mOpenMenu)
            yield break;

        GameObject menu = transform.FindChild("Bot_Right/Ani_2").gameObject;
                
        if (!isOpen)
        {
            TweenPosition.Begin(menu, 0.7f, new Vector3(750f, 0f));
        }
        else
        {
            TweenPosition.Begin(menu, 0.7f, new Vector3(117.17f, 0f));
        }


        TweenPosition Tpos = menu.GetComponent<TweenPosition>();
        Tpos.method = UITweener.Method.BounceIn;
        yield return new WaitForSeconds(0.7f);

        Transform MenuBtn = menu.transform.FindChild("Btn_Menu");
        if (!isOpen)
        {
            MenuBtn.FindChild("Lab_Menu").gameObject.SetActive(true);
            MenuBtn.FindChild("Menu1").gameObject.SetActive(true);
            MenuBtn.FindChild("Menu0").gameObject.SetActive(false);
        }
        else
        {
            MenuBtn.FindChild("Lab_Menu").gameObject.SetActive(false);
            MenuBtn.FindChild("Menu1").gameObject.SetActive(false);
            MenuBtn.FindChild("Menu0").gameObject.SetActive(true);
        }

        mOpenMenu = isOpen;
        BiSingleton<UIMgr>.Instance.bMainmenu_open = isOpen;
        
    }

    /// <summary>
    /// All clicks are ignored while UIMgr.isTutorialSpawning is set. In tutorial mode each button
    /// works only at the listed tutorial steps, where it reports the step finished before opening
    /// its popup. Outside the tutorial it opens the popup directly. The base handler runs after
    /// every case.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        if (BiSingleton<UIMgr>.Instance.isTutorialSpawning) return;

        int count = UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {

            /// 메뉴창. 열고 닫고.
            case ("Btn_Menu"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    if (TutorialManager.Instance.Step == 1)
                    {
                        TutorialManager.Instance.SendNEXT_thisState(); //Send Next State
                        StartCoroutine(MenuPanelOpen(!mOpenMenu));
                    }
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    StartCoroutine(MenuPanelOpen(!mOpenMenu));
                }

                break;


            /// 우측 상단.
            /// 채팅창.
            case ("Btn_Chat"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {                    
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ChattingUI", true);
                }
                break;
            // 월드보스.
            case ("Btn_WorldBoss"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // Below clan level 35 a notice with string 100274 is shown instead of the
                    // world boss popup.
                    if (NetDataManager.Instance.userData.ClanLV < 35)
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100274), null);
                    }
                    else
                    {
                        BiSingleton<UIMgr>.Instance.OpenPopUp("WorldBossUI", true);
                    }
                }
                break;

            /// 설정.
            case ("Btn_Setting"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // The Weme publish type gets its own option popup; every other type gets
                    // OptionUI.
                    if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
                    {
                        BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUIKakao", true);
                    }
                    else
                    {
                        BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUI", true);
                    }
                }
                break;

            /// 친구창.,
            case ("Btn_Friend"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("MessengerUI", true);
                }
                break;
                
            /// 좌측 상단.
            /// 우편창.
            case ("Btn_Mail"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // Opening the mailbox hides the new-mail badge at once. RecvMaliList sets it
                    // again on the next mail list answer.
                    BiSingleton<UIMgr>.Instance.OpenPopUp("MailUI", true);
                    mNewMailIcon.SetActive(false);
                }

                break;
            // 출석 버튼
            case ("Btn_Attend"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // fouceOpen is set on the popup returned by OpenPopUp. This relies on the
                    // "LoginEventUI" popup being a LoginEventUI, because the as-cast gives null
                    // otherwise.
                    LoginEventUI lEvent = BiSingleton<UIMgr>.Instance.OpenPopUp("LoginEventUI", true) as LoginEventUI;
                    lEvent.fouceOpen = true;
                }


                break;

            /// 좌측 하단
            /// 로비로
            case ("Btn_Town"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // Both mode fields are set to VILLAGE and the current scene is saved as the
                    // previous one. From a scene whose name contains "Village", the player
                    // position is saved and the target is Lobby. From the lobby the target is
                    // Village00. In any other scene, currentscene is left unchanged and the load
                    // still starts.
                    gamemanager.Instance.m_PrevGameMode = E_GAME_MODE.VILLAGE;
                    gamemanager.Instance.m_eGameMode = E_GAME_MODE.VILLAGE;
                    gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
                                       
                    if (gamemanager.Instance.currentscene.Contains("Village")) {

                        gamemanager.Instance.SavePlayerPos(); //플레이어 마을좌표저장

                        gamemanager.Instance.currentscene = "Lobby";
                    } else if (gamemanager.Instance.IsLobby()) {

                        gamemanager.Instance.currentscene = "Village00";
                    }

                    gamemanager.Instance.addscene = "VillageMode";

                    loadingscene.StartLoad();
                }

                break;

            /// 좌측 하단
            /// 업적
            case ("Btn_Achieve"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("AchieveUI", true);
                }
                break;

            /// 맨 왼쪽, 우측하단
            /// 영웅 버튼
            case ("Btn_Hero"):

                // The hero popup opens in the tutorial only at steps 2 and 5. Opening it marks
                // Btn_Hero clicked, which hides its badge for good.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    if (TutorialManager.Instance.Step == 2 || TutorialManager.Instance.Step == 5)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                        BiSingleton<UIMgr>.Instance.OpenPopUp("HeroUI", true);
                        SaveMainMenubClicked(go);
                    }
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("HeroUI", true);
                    SaveMainMenubClicked(go);
                }
                break;

            case ("Btn_Partner"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    // Partner is allowed at tutorial steps 4, 7 and 11. Shop below also accepts
                    // step 4, so both buttons respond at that step.
                    if (TutorialManager.Instance.Step == 4 || TutorialManager.Instance.Step == 7 || TutorialManager.Instance.Step == 11)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                        BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerUI", true);
                        SaveMainMenubClicked(go);
                    }
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerUI", true);
                    SaveMainMenubClicked(go);
                }

                break;
            case ("Btn_Shop"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ShopUI", true);
                    SaveMainMenubClicked(go);
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ShopUI", true);
                    SaveMainMenubClicked(go);
                }

                break;

            case ("Btn_Hollow"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 12)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                    BiSingleton<UIMgr>.Instance.OpenPopUp("HallowUI", true);
                    SaveMainMenubClicked(go);
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("HallowUI", true);
                    SaveMainMenubClicked(go);
                }

                break;

            case ("Btn_Forge"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    // Forge is allowed at tutorial steps 6, 8, 9 and 10.
                    if (TutorialManager.Instance.Step == 6 || TutorialManager.Instance.Step == 8 || TutorialManager.Instance.Step == 9 || TutorialManager.Instance.Step == 10)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                        BiSingleton<UIMgr>.Instance.OpenPopUp("ForgeUI", true);
                        SaveMainMenubClicked(go);
                    }
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ForgeUI", true);
                    SaveMainMenubClicked(go);
                }
                break;

            case ("Btn_Request"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                    BiSingleton<UIMgr>.Instance.OpenPopUp("SelectQuestUI", true);
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("SelectQuestUI", true);
                }
                break;

            case ("Btn_Challenge"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode && (TutorialManager.Instance.Step == 13 || TutorialManager.Instance.Step == 14))
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ReQuestChallengeUI", true);
                    SaveMainMenubClicked(go);
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    // The level 16 gate matches the Lock icon shown by LockBtnByClanLevel. The
                    // Challenge collider stays enabled, so this check is what stops the popup;
                    // string 201111 explains it.
                    if (NetDataManager.Instance.userData.ClanLV < 16)
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201111), null);
                    }
                    else
                    {
                        BiSingleton<UIMgr>.Instance.OpenPopUp("ReQuestChallengeUI", true);
                        SaveMainMenubClicked(go);
                    }
                }
                break;

            //큐빅버튼 클릭.
            case ("GemButton"):
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("CubicShopUI", true);
                }

                break;

            //코인버튼 클릭.
            case ("GoldButton"):
                if (TutorialManager.Instance.bTutorialMode)
                {
                    
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ExChangeUI", true);
                }
                break;

            //GPGS 버튼
            case ("Btn_Gpg"):

                // No tutorial check here, unlike the other buttons. The button is only active for
                // account type 3, as set up in Init.
                BiSingleton<UIMgr>.Instance.OpenPopupPopup("GooglePopupUI");

                break;

            case ("Btn_Illust"):
                // 튜토리얼.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerCollectionUI", true);
                }
                break;
            case ("Btn_LevelTraning"):
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("LevelTraining", true);
                }
                break;
            case ("Btn_DailyCubic"):
                // 튜토리얼 이유.
                if (TutorialManager.Instance.bTutorialMode)
                {
                }
                else if (!TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenPopUp("DailyEventUI", true);
                }
                break;

            // Tapping the portrait opens the MyClan panel; its close button hides it again.
            case ("Model"):
                MyClanActive(true);
                break;
            case ("Btn_MyClanClose"):
                MyClanActive(false);
                break;
        }
        base.OnClick(go);
    }
    
    public void OkPopUpClickOn(int state)
    {
        if (state == 0)
        {
        }
    }

    // 표시 글자 수 만큼 자르기. [] 태그는 세지 않는다.
    string ChatLength(string chat, int length)
    {
        // Cuts a chat line once `length` visible characters have been taken and appends "...". For
        // example, "abcdef" with length 4 becomes "abcd...". Characters from '[' up to the closing
        // bracket are not counted. Strings no longer than `length` come back unchanged, tags
        // included.
        string result = string.Empty;

        if (chat.Length > length)
        {
            bool inTag = false;
            int visibleCount = 0;

            for (int i = 0; i < chat.Length; i++)
            {
                if (visibleCount < length)
                {
                    if (chat[i] == '[')
                    {
                        inTag = true;
                    }
                    else if (chat[i] == ']')
                    {
                        inTag = false;
                    }

                    result += chat[i];

                    if (!inTag)
                    {
                        visibleCount++;
                    }
                }
                else if (visibleCount == length)
                {
                    result += "...";
                    break;
                }
            }
        }
        else
        {
            result = chat;
        }

        return result;
    }

    // 작은 채팅.
    public void SetSmallChatting(string chat, NORMALCHAT_VALUE _value)
    {
        // Each message restarts the 5 second display countdown. Normal chat is cut at 22 visible
        // characters and other kinds at 35. The other kinds get "[-]" appended, which in NGUI
        // label markup ends a colour run.
        smallchat_timer = 5f;

        if (_value == NORMALCHAT_VALUE.NORMAL)
        {
            chat = ChatLength(chat, 22);
        }
        else
        {
            chat = ChatLength(chat, 35);
            chat += "[-]";
        }

        // Keeps the queue small: once it holds more than three lines, the oldest is dropped before
        // the new one is added.
        if (ChatList.Count > 3)
        {
            countChat = 0;
            ChatList.Dequeue();
        }

        countChat++;

        // While the panel is visible, the label is rebuilt from the queued lines, one per row.
        // When the panel is hidden, the message is queued and shown alone, and FixedUpdate
        // activates the panel on the next step.
        if (mSmallObj.activeInHierarchy)
        {
            if (ChatList.Count >= 1)
            {
                ChatList.Enqueue(chat);
            }

            mChatLabel.text = string.Empty;
            foreach (string line in ChatList)
            {
                mChatLabel.text += line;
                mChatLabel.text += "\n";
            }
        }
        else
        {
            ChatList.Enqueue(chat);
            mChatLabel.text = chat;
        }
    }

    /// <summary>
    /// Runs on Unity's fixed step, where Time.deltaTime gives the fixed interval, so the chat timer
    /// counts down in real seconds. Once the timer reaches zero, the panel is hidden and the queued
    /// lines and label are cleared on every step.
    /// </summary>
    void FixedUpdate()
    {
        UpdateAP();
        UpdateBP();

        ///// 채팅 타이머.
        if (smallchat_timer > 0)
        {
            if (!mSmallObj.activeInHierarchy)
            {
                mSmallObj.SetActive(true);
            }

            smallchat_timer -= Time.deltaTime;
        }
        else
        {
            if (mSmallObj.activeInHierarchy)
            {
                //맨처음로그인하거나, 채널변경할때 채팅UI 비활성화
                mSmallObj.SetActive(false);
            }
            smallchat_timer = 0;
            
            ChatList.Clear();
            mChatLabel.text = string.Empty;
        }

        /// maxmore 
        if (NetDataManager.Instance.iPastDay != 0 || NetDataManager.Instance.iPastGoldDay != 0 || NetDataManager.Instance.iPastMoreDay != 0)
        {
            if (DateTime.Now.Hour == 0)
            {
                if (DateTime.Now.Minute >= 1)
                {
                    if (DateTime.Now.Day != NetDataManager.Instance.iSaveNowDay)  // 없으면 ture가 될테니.
                    {
                        //DatTime이 틀릴때
                       PacketCashEventReq packet = new PacketCashEventReq();
                       packet.Type = 1; // 다른 형식은.. 큐브형식.
                       packet.ItemID = 4001; // 큐브형식 - 4001 골드형식 - 1001 1인경우는 큐브 - 4001 2일때는 골드- 1001
                       Networker.Instance.mIOCPClient.send(packet);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends at most one request per call, in this order: partner list, info for each partner
    /// missing from partnerInfo, character status, owned skills, charge cost table. OnRecivePacket
    /// calls it again when each answer arrives. Only when nothing is missing does it draw the
    /// partner slots and, from tutorial step 5 on, send the player info.
    /// </summary>
    void RequstInfo() // 마을에서 새로 정보 갱신.
    {
        // 정보 갱신 안됨.
        if (NetDataManager.Instance.PartnerData == null)
        {
            PacketPartnerGetListReq packet1 = new PacketPartnerGetListReq();
            packet1.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet1);

            return;
        }
        else
        {
            for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; i++)
            {
                if (NetDataManager.Instance.myTotalPartner[i] != null)
                {
                    if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myTotalPartner[i].IDX))
                    {
                        // Records which partner's info is in flight before sending. With three
                        // partners, one per call is requested until partnerInfo holds all of them.
                        NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myTotalPartner[i].IDX;

                        var packet = new PacketPartnerInfoReq();

                        packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                        packet.PartnerIDX = NetDataManager.Instance.myTotalPartner[i].IDX;
                        Networker.Instance.mIOCPClient.send(packet);

                        return;
                    }
                }
            }
        }

        // 캐릭터 상태 정보 갱신 되지 않음.
        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {
            // Stores the character id whose status is being fetched. The status answer is copied
            // to the local player in OnRecivePacket.
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
            PacketCharacterStatusReq packet2 = new PacketCharacterStatusReq();
            packet2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet2);
            return;
        }

        // 스킬 정보를 갱신.
        if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player)
            && NetDataManager.Instance.LastRquest_CharacterIDX == 0)
        {
            PacketSkillOwnListReq packet2 = new PacketSkillOwnListReq();
            packet2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet2.Readtype = 1;
            Networker.Instance.mIOCPClient.send(packet2);
            return;
        }

        // 큐빅 가격 정보.
        if (ChargeCostTable._DataMap.Count == 0)
        {
            PackeChargeCostListReq packet = new PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(packet);
            return;
        }

        ResetPartnerList();

        // 튜토리얼.
        if (NetDataManager.Instance.HavetoDo_TurorialStep >= 5) // 패킷 보내야됨
        {
            gamemanager.Instance.SendPlayerBinoryInfo();
        }
    }

    /// <summary>
    /// Shows the mail badge when the list holds more mails than the count stored under "mailCount".
    /// For example, stored 4 and 6 received shows it, while 6 or fewer hides it.
    /// </summary>
    void RecvMaliList()
    {
        int mailCount = NetDataManager.Instance.mailList.Count;
        int checkCnt = BiUtil.GetInt("mailCount");
        
        if (checkCnt < mailCount)
            mNewMailIcon.SetActive(true);
        else
            mNewMailIcon.SetActive(false);
    }

    /// <summary>
    /// Dispatches string events from other UI. For GAME_SetSmallChatting, param2 must be a boxed
    /// int, because unboxing any other type to int throws InvalidCastException. Unknown names fall
    /// through to the base handler.
    /// </summary>
    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            // 작은 채팅.
            case ("GAME_SetSmallChatting"):
                SetSmallChatting((string)param, (NORMALCHAT_VALUE)((int)param2));
                break;

            // 일일 이벤트.
            case ("GAME_ResetEventInfo"):
                ResetEventInfo();
                break;


            // 라이브 이벤트 갱신 // 
            case ("GAME_LiveEventInfo"):
                LiveEventInfo();
                break;
            case ("GAME_UPdateABCount"):
                UPdateABCount();
                break;
            // 우측 하단의 동료가 변경.
            case ("GAME_ResetPartnerList"):
                ResetPartnerList();
                break;

            case ("GAME_Reset"): // 마을에서 다시 온다던가.
                Reset();
                break;

			case ("GAME_ClosePopup"):
				MyClanActive(false);
				break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }

    /// <summary>
    /// Most answers feed the RequstInfo chain. The comment reward answer opens the market link that
    /// OkPopUpCommentApp's request leads to. The character list answer rebuilds the lobby player's
    /// parts only when in the lobby. The base handler runs for every packet.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (PacketCommnetRewardAns.getid() == packet)
        {
            BiUtil.LinkMarket();
        }
        else if (PackeChargeCostListAns.getid() == packet)
        {
            RequstInfo();
        }
        else if (PacketPartnerGetListAns.getid() == packet) // 동료 정보
        {
            RequstInfo();
        }
        else if (PacketSkillOwnListAns.getid() == packet) // 스킬 정보
        {
            RequstInfo();
        }
        else if (PacketPartnerInfoReq.getid() == packet) // 동료 정보
        {
            RequstInfo();
        }
        else if (PacketCharacterStatusAns.getid() == packet)
        {
            // The fetched status is copied to the local player before the chain continues, so
            // RequstInfo's status check passes on this call.
            gamemanager.Instance.localplayer.m_CharacterStatus = NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX);
            RequstInfo();
        }
        else if (PacketCharacterListAns.getid() == packet)
        {
            int lastChar = BiUtil.GetInt("SelectCharacter", 0); // 저장된 캐릭터 정보를 가져온다.

            if (gamemanager.Instance.IsLobby())
            {
                gamemanager.Instance.LobbyPlayerPartsReset();
            }
        }
        else if (PacketMailListAns.getid() == packet) // 메일 정보 리스트
        {
            RecvMaliList();
        }
        else if (PacketCashEventAns.getid() == packet) // 큐빅/골드이벤트
        {
        }

        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Reports that the HUD cannot close while the MyClan panel is shown, and that it can close
    /// otherwise.
    /// </summary>
    public override bool IsCloseEnable()
    {
        if (transform.FindChild("Top_Left/Ani_0/MyClan/").gameObject.activeInHierarchy)
        {
            return false;
        }

        return true;
    }


    /////////////////////////////////////////
    // 앱 코멘트 체크
    /////////////////////////////////////////
    public static bool CheckCommentByReachLevel()
    {
        bool checkable = false;

        return checkable;
    }

    /// <summary>
    /// Only the OK button sends the comment reward request. OnRecivePacket opens the market link
    /// when the answer arrives.
    /// </summary>
    public static void OkPopUpCommentApp(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            PacketCommnetRewardReq packet = new PacketCommnetRewardReq();
            Networker.Instance.mIOCPClient.send(packet);
        }
    }

    /////////////////////////////////////////
    // 가이드 체크
    /////////////////////////////////////////
    public static bool CheckGuideByReachLevel()
    {
        // 로그인 이벤트가 띄워져있으면,
        if (gamemanager.Instance.bOnceViewEventWindowCaseLogin == false)
        {
            return false;
        }

        // Returns false until the login event window has been viewed, or when UIMgr has no
        // instance. Otherwise it advances a running tutorial or starts one at the stored step, if
        // the clan level meets that step's minimum. On paths that start nothing, it clears
        // isTutorialSpawning and notReconnect. Every path past the early returns updates button
        // events before returning.
        bool checkable = false;

        if (BiSingleton<UIMgr>.Instance == null)
        {
            return false;
        }

        // 튜토리얼이 존재하지 않으면, 못누르게 한다.
        if (TutorialManager.Instance.Exist_tutorialController == false)
        {
            BiSingleton<UIMgr>.Instance.isTutorialSpawning = true;
        }


        // A stored step of 0 is promoted to 1, so a fresh account begins at the first tutorial
        // step.
        if (NetDataManager.Instance.HavetoDo_TurorialStep == 0) // 패킷 보내야됨
        {
            NetDataManager.Instance.HavetoDo_TurorialStep = 1;
        }

        // 단계 가이드.
        if (NetDataManager.Instance.userData.ClanLV >= 0 && NetDataManager.Instance.HavetoDo_TurorialStep < 99)
        {
            // Step14까지.
            if (NetDataManager.Instance.HavetoDo_TurorialStep <= 14)
            {
                if (TutorialManager.Instance.bTutorialMode)
                {
                    // A tutorial already running at step 3, 13 or 14 is sent to its next state
                    // when this screen returns, and the check reports true.
                    if (TutorialManager.Instance.Step == 3)
                    {
                        TutorialManager.Instance.SendNEXT_thisState(); // Next Send 
                    }
                    if (TutorialManager.Instance.Step == 13) // 응를 누르고선 죽음.
                    {
                        TutorialManager.Instance.SendNEXT_thisState(); // Next Send 
                    }
                    if (TutorialManager.Instance.Step == 14) // 응를 누르고선 죽음.
                    {
                        TutorialManager.Instance.SendNEXT_thisState(); // Next Send 
                    }
                    checkable = true;
                }
                else
                {
                    // Minimum clan level per stored step: steps 1 to 4 need none, step 5 needs 2,
                    // and so on up to step 14 needing 20. For example, step 9 at clan level 5
                    // fails its check of 6 and falls to the final else, which starts nothing.
                    if (NetDataManager.Instance.HavetoDo_TurorialStep < 5) // 같이 잇어야함.
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 5 && NetDataManager.Instance.userData.ClanLV >= 2)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 6 && NetDataManager.Instance.userData.ClanLV >= 3)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 7 && NetDataManager.Instance.userData.ClanLV >= 4)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 8 && NetDataManager.Instance.userData.ClanLV >= 5)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }//9
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 9 && NetDataManager.Instance.userData.ClanLV >= 6)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }//10
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 10 && NetDataManager.Instance.userData.ClanLV >= 7)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }//11
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 11 && NetDataManager.Instance.userData.ClanLV >= 8)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 12 && NetDataManager.Instance.userData.ClanLV >= 10)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 13 && NetDataManager.Instance.userData.ClanLV >= 16)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 14 && NetDataManager.Instance.userData.ClanLV >= 20)
                    {
                        TutorialManager.Instance.bTutorialMode = true;

                        TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
                        TutorialManager.Instance.SetTutorialStep(NetDataManager.Instance.HavetoDo_TurorialStep);

                        checkable = true;
                    }
                    else // 위에 다 걸리지 않으면 해줘야됨..
                    {
                        // Reached when the stored step's level minimum is not met. Clearing
                        // isTutorialSpawning lets OnClick accept clicks again.
                        Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
                        BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
                    }
                }
            }
            else
            {
                Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
                BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
            }
        }
        else
        {
            Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
            BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
        }

        // 가이드가 ON 되면서 버튼들의 이벤트를 전부 풀어준다
        BiSingleton<UIMgr>.Instance.UpdateUIButtonEvent();

        return checkable;
    }


    public static bool CheckTutorial()
    {
        // 로그인 이벤트가 띄워져있으면,
        if (gamemanager.Instance.bOnceViewEventWindowCaseLogin == false)
        {
            return false;
        }

        if (BiSingleton<UIMgr>.Instance == null)
        {
            return false;
        }

        // Applies the same step and level thresholds as CheckGuideByReachLevel but starts nothing.
        // It sets isTutorialSpawning first and clears it only on the failing paths, so a true
        // result leaves clicks blocked. It does not call UpdateUIButtonEvent.
        BiSingleton<UIMgr>.Instance.isTutorialSpawning = true;

        if (NetDataManager.Instance.HavetoDo_TurorialStep == 0) // 패킷 보내야됨
        {
            NetDataManager.Instance.HavetoDo_TurorialStep = 1;
        }

        if (NetDataManager.Instance.userData.ClanLV >= 0 && NetDataManager.Instance.HavetoDo_TurorialStep < 99)
        {
            if (NetDataManager.Instance.HavetoDo_TurorialStep <= 14)
            {
                if (TutorialManager.Instance.bTutorialMode) // 같이 잇어야함.
                {
                    return true;
                }
                else
                {
                    if (NetDataManager.Instance.HavetoDo_TurorialStep < 5) // 같이 잇어야함.
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 5 && NetDataManager.Instance.userData.ClanLV >= 2)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 6 && NetDataManager.Instance.userData.ClanLV >= 3)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 7 && NetDataManager.Instance.userData.ClanLV >= 4)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 8 && NetDataManager.Instance.userData.ClanLV >= 5)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 9 && NetDataManager.Instance.userData.ClanLV >= 6)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 10 && NetDataManager.Instance.userData.ClanLV >= 7)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 11 && NetDataManager.Instance.userData.ClanLV >= 8)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 12 && NetDataManager.Instance.userData.ClanLV >= 10)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 13 && NetDataManager.Instance.userData.ClanLV >= 16)
                    {
                        return true;
                    }
                    else if (NetDataManager.Instance.HavetoDo_TurorialStep == 14 && NetDataManager.Instance.userData.ClanLV >= 20)
                    {
                        return true;
                    }
                    else // 위에 다 걸리지 않으면 해줘야됨..
                    {
                        Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
                        BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
                    }
                }
            }
            else
            {
                Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
                BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
            }
        }
        else
        {
            Networker.Instance.mIOCPClient.notReconnect = false; // 멈추진 않는다
            BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
        }

        return false;
    }

    public void NewIconByQuest()
    {
        // The three sub-keys are read from BiUtil directly rather than from the dictionary, so
        // values written elsewhere count without rebuilding the map.
        bool temp1 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Normal", 0) == 1) ? true : false);
        bool temp2 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Elite", 0) == 1) ? true : false);
        bool temp3 = ((BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Challenge", 0) == 1) ? true : false);

        // The Request badge is hidden only once all three sub-keys are stored as 1; any unclicked
        // one shows it.
        if (temp1 && temp2 && temp3)
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Request").FindChild("New").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Request").FindChild("New").gameObject.SetActive(true);
        }
    }

    public void LockBtnByClanLevel()
    {
        // Hollow unlocks at clan level 10 or in tutorial mode. Below that, its collider is
        // disabled so clicks never reach OnClick, the Lock icon shows and the badge is hidden.
        if (NetDataManager.Instance.userData.ClanLV >= 10 || TutorialManager.Instance.bTutorialMode)
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Hollow").GetComponent<Collider>().enabled = true;
            transform.FindChild("Bot_Right/Ani_2/Btn_Hollow").FindChild("Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Hollow").GetComponent<Collider>().enabled = false;
            transform.FindChild("Bot_Right/Ani_2/Btn_Hollow").FindChild("Lock").gameObject.SetActive(true);
            transform.FindChild("Bot_Right/Ani_2/Btn_Hollow").FindChild("New").gameObject.SetActive(false);
        }

        // Challenge unlocks visually at clan level 16 or in tutorial mode. Its collider is left
        // enabled, so OnClick applies the same threshold itself.
        if (NetDataManager.Instance.userData.ClanLV >= 16 || TutorialManager.Instance.bTutorialMode)
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Challenge").FindChild("Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Bot_Right/Ani_2/Btn_Challenge").FindChild("Lock").gameObject.SetActive(true);
            transform.FindChild("Bot_Right/Ani_2/Btn_Challenge").FindChild("New").gameObject.SetActive(false);
        }
    }

    // 라이브 이벤트 표시.
    void ActiveEventUI(EventList[] _eventList)
    {
        // Each event widget is blanked or hidden, and each is checked for null first, because Init
        // assigns them only when their child exists in the prefab.
        if (MyClanServerEventIcon != null) { MyClanServerEventIcon.spriteName = string.Empty; }
        if (MyClanServerEventName != null) { MyClanServerEventName.text = string.Empty; }
        if (MyClanServerEventWord != null) { MyClanServerEventWord.text = string.Empty; }

        if (ServerEventIcon != null) { ServerEventIcon.spriteName = string.Empty; }

        if (ServerEventRequestIcon != null) { ServerEventRequestIcon.gameObject.SetActive(false); }
        if (ServerEventChallengeIcon != null) { ServerEventChallengeIcon.gameObject.SetActive(false); }
        if (ServerEventPartnerIcon != null) { ServerEventPartnerIcon.gameObject.SetActive(false); }
        if (ServerEventForgeIcon != null) { ServerEventForgeIcon.gameObject.SetActive(false); }
    }

    /////////////////////////////////////////
    void ChangeUIState() {
        // In the lobby the town button shows string 100275 and the pad controller is hidden.
        // Elsewhere it shows 100276 and the pad is shown.
        if (gamemanager.Instance.IsLobby()) {
            transform.FindChild("Bot_Left/Ani_2/Btn_Town/Label").GetComponent<UILabel>().text = BiLocalization.Get(100275); // 마을
            transform.FindChild("Bot_Left/Ani_2/PadController").gameObject.SetActive(false);
        }

        else {
            transform.FindChild("Bot_Left/Ani_2/Btn_Town/Label").GetComponent<UILabel>().text = BiLocalization.Get(100276); // 로비
            transform.FindChild("Bot_Left/Ani_2/PadController").gameObject.SetActive(true);
        }
    }
}
