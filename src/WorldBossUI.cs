/*
 * Drives the world boss screen from server answers. Open clears old models and sends the boss list
 * request, plus the one-day user data and charge cost requests when those are not cached yet.
 * OnRecivePacket sends the boss list answer to SetWorldBoss. SetWorldBoss loads the boss model,
 * starts the countdown coroutine, shows the leaderboard web view and puts the main button into
 * start or reward mode by renaming its GameObject. OnClick reads that name to pick the action.
 * Starting a fight is a chain of requests: confirm, start request, then RequestGameStart.
 * RequestGameStart fetches any missing partner info and skill lists one answer at a time. Once
 * nothing is missing, the GameStart coroutine configures gamemanager and begins scene loading. A
 * second "sub" character is chosen in CharacterChangeUI, and its job is saved under the
 * "WorldBossSelectCharacter" key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


internal class WorldBossUI : GamePopupUI
{
    /// <summary>
    /// Created by LoadBoss; Release and SetWorldBoss delete it before another is made.
    /// </summary>
    private UIModel mUIModel;                                       //보스 모델
    /// <summary>
    /// Preview model in the character change panel; CreatePlayerObject replaces it, and Btn_back,
    /// Btn_Select and Release delete it.
    /// </summary>
    private UIModel mUIModel_char;                                  //캐릭터 모델

    private UILabel mUIDamageLabel;                                 //대미지
    private UILabel mUIGameMaxLabel;                                //최대 게임수

    private UILabel mTimeLebel;                                       //시간

    private GameObject mMainButton;                                 //시작 버튼
    private GameObject mShowRanking;                                //랭킹보기

 
    /// <summary>
    /// Looked up and initialised in Open, so it must exist before the boss list answer reaches
    /// SetWorldBoss; its visibility is gated by ShowWebView.
    /// </summary>
    private WebViewControler mWebView;                              //웹뷰

    /// <summary>
    /// True only when SetWorldBoss saw a nonzero BossIDX and a positive EndDateSec; gates the web
    /// view and the start confirmation.
    /// </summary>
    private bool mIsBossAppear;                                     //보스 출현 여부
    /// <summary>
    /// Set by RequestGameStart and cleared by Init; partner info answers continue the start
    /// sequence only while it is true.
    /// </summary>
    private bool mInitStart;                                        //게임시작 시퀀스

    /// <summary>
    /// Refilled by BattleSkillSet with the battle skill codes of the job being previewed, in order,
    /// one per SkillEquip slot.
    /// </summary>
    protected List<int> battleSkillList = new List<int>();

    //-- 캐릭터 정보창
    private List<GameObject> mMyCharacterOBJList = new List<GameObject>();// 내가 가지고 있는 Obj목록
    /// <summary>
    /// Index into NetDataManager.characterList, not a job value; -1 means nothing is selected, and
    /// InitSubCharacter moves it to 0 or to the saved job's index.
    /// </summary>
    private int mSelectCharacterState = -1;                         // 선택한 캐릭터State
    private int mCurrentCharacterState = -1;                        //장착된 캐릭터State

    /// <summary>
    /// Destroyed and nulled at the start of every SelectCharacter call.
    /// </summary>
    private GameObject mPlayerOBJ;                                    //Model뿌려줄 오브젝트
    
    public WorldBossUI()
    {
    }

    public override bool IsFullUI() { return true; }

    /// <summary>
    /// Steps run in order: wire the buttons, fill the main character box and token counts, rebuild
    /// the partner slots and the character list, then restore the saved sub character; base.Init
    /// runs last.
    /// </summary>
    public override void Init()
    {
        mInitStart = false;
        BtnSet();

        mUIDamageLabel = transform.FindChild("Status/Label/ScoreCount").GetComponent<UILabel>();
        mUIGameMaxLabel = transform.FindChild("Status/Lab_RemainTotal").GetComponent<UILabel>();

        mUIDamageLabel.text = string.Empty;
        mUIGameMaxLabel.text = string.Empty;

        mTimeLebel = transform.FindChild("Status/Label/Lab_Time").GetComponent<UILabel>();
  
        GameObject top0 = transform.FindChild("Itembox1/Item0").gameObject;

        // Main hero box text is "level. name", for example "42. " followed by the job's display
        // name.
        top0.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>().text = NetDataManager.Instance.playCharacter.LV + ". " + UIBehaviour.SetCharName(NetDataManager.Instance.playCharacter.Job).ToString();

        string iconname = string.Empty;
        // Only the four listed jobs map to an icon; any other job leaves iconname empty, so the
        // texture path becomes "Icon/".
        switch (NetDataManager.Instance.playCharacter.Job)
        {
            case (int)gamemanager.Job_Type.IS_JOB_GUARDIAN: iconname = "iconGuardian"; break;
            case (int)gamemanager.Job_Type.IS_JOB_MAGE: iconname = "iconMage"; break;
            case (int)gamemanager.Job_Type.IS_JOB_BERSERKER: iconname = "iconBerserker"; break;
            case (int)gamemanager.Job_Type.IS_JOB_HUNTER: iconname = "iconHunter"; break;
        }
        top0.transform.FindChild("Item1/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + iconname);
        top0.transform.FindChild("Item1/Grade").GetComponent<UISprite>().spriteName = string.Empty;

        UILabel uiHaveTokenLabel = transform.FindChild("Status/Label/Lab_Token/Num0").GetComponent<UILabel>();
        UILabel uiMaxTokenLabel = transform.FindChild("Status/Label/Lab_Token/Num1").GetComponent<UILabel>();

        // The owned and maximum counts go into two labels, e.g. bp 3 and Maxbp 5 display as "3"
        // and "/5".
        uiHaveTokenLabel.text = NetDataManager.Instance.userData.bp.ToString();
        uiMaxTokenLabel.text = "/" + NetDataManager.Instance.userData.Maxbp.ToString();

        ResetPartnerList();

        // The slots get their original names back and the list is cleared, so CharacterListSet
        // takes its first-time path and connects the four slots again.
        for (int i = 0; i < mMyCharacterOBJList.Count; ++i)
        {
            mMyCharacterOBJList[i].name = "Character" + i;
        }
        mMyCharacterOBJList.Clear();
        CharacterListSet();                                                 //캐릭터 정보창

        // Starts as solo play; InitSubCharacter flips this to false through ResetSupportHero only
        // when a saved sub character with a different job is restored, so GameStart skips friend
        // setup otherwise.
        gamemanager.Instance.bSoloPlay = true;

        InitSubCharacter();                                                 //마지막 선택된 서브캐릭터

        base.Init();
    }

    public override void OnTranslation()
    {
        // Only the title path is checked for existence; every other lookup below expects its child
        // to be present.
        if (transform.FindChild("Title/Label") != null)
        {
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100891);
        }
		
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);

        transform.FindChild("Itembox1/Item0/Item1/Lab_Top/Hero").GetComponent<UILabel>().text = BiLocalization.Get(201225);
        transform.FindChild("Itembox1/Item0/Lab_Sup").GetComponent<UILabel>().text = BiLocalization.Get(201226);

        transform.FindChild("Itembox1/Item1/Item1/Lab_Top/Hero").GetComponent<UILabel>().text = BiLocalization.Get(201225);
        transform.FindChild("Itembox1/Item1/Lab_Sup").GetComponent<UILabel>().text = BiLocalization.Get(201227);

        // The eight partner slots Item2 through Item9 all receive the same localized caption.
        transform.FindChild("Itembox1/Item2/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);
        transform.FindChild("Itembox1/Item6/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);

        transform.FindChild("Itembox1/Item3/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);
        transform.FindChild("Itembox1/Item7/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);

        transform.FindChild("Itembox1/Item4/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);
        transform.FindChild("Itembox1/Item8/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);

        transform.FindChild("Itembox1/Item5/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);
        transform.FindChild("Itembox1/Item9/Lab_Top/Partner").GetComponent<UILabel>().text = BiLocalization.Get(201228);

        transform.FindChild("Status/Label/Lab_CurScore").GetComponent<UILabel>().text = BiLocalization.Get(201229);  
        transform.FindChild("Status/Btn_Check0/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get(100742);
        transform.FindChild("Status/Btn_Check1/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get(100740);
        transform.FindChild("Status/Btn_Token/Lab_Change").GetComponent<UILabel>().text = BiLocalization.Get(201230);
        transform.FindChild("Status/Btn_Start/Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(100614);

        transform.FindChild("Status/Lab_Remain").GetComponent<UILabel>().text = BiLocalization.Get(101087);

        transform.FindChild("CharacterChangeUI/AniPanel/Lab_FriendSelect").GetComponent<UILabel>().text = BiLocalization.Get(100773);
        transform.FindChild("CharacterChangeUI/AniPanel/Btn_Select/Label").GetComponent<UILabel>().text = BiLocalization.Get(101052);
    }

    /// <summary>
    /// Connects click handlers. Each slot under Itembox1 gets its child index stored in Count so
    /// OnClick can tell the slots apart.
    /// </summary>
    private void BtnSet()
    {
        GameObject equip0 = transform.FindChild("Asset").gameObject;
        SetChildBtn(equip0);
        GameObject equip1 = transform.FindChild("Status").gameObject;
        SetChildBtn(equip1);

        Transform charge1 = transform.FindChild("Asset/Gem/GemButton");
        Transform charge2 = transform.FindChild("Asset/Gold/GoldButton");
        UIEventListenerSM.Get(charge1.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(charge2.gameObject).onClick = OnClick;

        Transform charback = transform.FindChild("CharacterChangeUI/AniPanel/Btn_back");
        Transform charselect = transform.FindChild("CharacterChangeUI/AniPanel/Btn_Select");
        UIEventListenerSM.Get(charback.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(charselect.gameObject).onClick = OnClick;

        GameObject itembox = transform.FindChild("Itembox1").gameObject;

        // Expects the children of Itembox1 to be named Item0, Item1, ... in order, one per child.
        for (int i = 0; i < itembox.transform.childCount; ++i)
        {
            GameObject btn = itembox.transform.FindChild("Item" + i).gameObject;
            UIEventListenerSM.Get(btn.gameObject).onClick += OnClick;
            UIEventListenerSM.Get(btn.gameObject).Count = i;
        }

        // Both buttons stay hidden until SetWorldBoss or SetWorldBossFailed decides which mode to
        // show.
        mMainButton = transform.FindChild("Status/Btn_Start").gameObject;
        mMainButton.SetActive(false);

        mShowRanking = transform.FindChild("Status/Btn_Check0").gameObject;
        mShowRanking.SetActive(false);
    }

    /// <summary>
    /// The web view is initialised and hidden before RequestPacket, because answers can arrive and
    /// call ShowWebView right after the send.
    /// </summary>
    public override void Open()
    {
        base.Open();

        mWebView = transform.FindChild("Status/WebView").GetComponent<WebViewControler>();
        mWebView.Init(GetType().Name);
        mWebView.SetVisible(false);

        // Removes any models left from a previous visit before the boss list answer builds new
        // ones.
        Release();
        RequestPacket();
    }

    /// <summary>
    /// Models are deleted before base.Close so they do not outlive the popup.
    /// </summary>
    public override void Close()
    {
        Release();

        base.Close();
    }

    /// <summary>
    /// Deletes both models when present; the fields keep their references afterwards.
    /// </summary>
    void Release()
    {
        if (mUIModel != null) UIModel.Delete(mUIModel);
        if (mUIModel_char != null) UIModel.Delete(mUIModel_char);
    }

    /// <summary>
    /// Called from Open and again by the countdown coroutines when the event time runs out, so an
    /// expiry refreshes the whole screen.
    /// </summary>
    void RequestPacket()
    {
        Net.PacketWorldBossGetListReq req = new Net.PacketWorldBossGetListReq();
        Networker.Instance.mIOCPClient.send(req, false);

        // One-day user data is requested only when nothing is cached yet.
        if (NetDataManager.Instance.m_PackeOneDayUserData == null)
        {
            Net.PackeOneDayUserDataReq req2 = new Net.PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(req2, false);
        }

        // The charge cost table is fetched only while it is empty.
        if (ChargeCostTable._DataMap.Count == 0)
        {
            Net.PackeChargeCostListReq req3 = new Net.PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(req3, false);
        }
    }

    /// <summary>
    /// Routes server answers to the matching step; base.OnRecivePacket is called for every packet
    /// after the local handling.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (packet == Net.PacketWorldBossGetListAns.getid())
        {
            SetWorldBoss();
        }
        else if (packet == Net.PacketWorldBossStartAns.getid())
        {
            // The server accepted the start, so the client now gathers partner and skill data
            // before loading.
            RequestGameStart();
        }
        else if (packet == Net.PacketCharacterStatusAns.getid())
        {

        }
        else if (packet == Net.PacketPartnerInfoAns.getid())
        {
            // Partner info answers continue the start chain only after RequestGameStart has run;
            // otherwise they are ignored here.
            if (mInitStart)
            {
                RequestGameStart();
            }
        }
        else if( packet == Net.PacketSkillOwnListAns.getid())
        {
            // Two requests share this answer. If BattleSkillSet asked (flag set), the preview is
            // rebuilt for the remembered index without a model; otherwise the answer belongs to
            // RequestGameStart's skill request.
            if(waitingfor_OwnSkillList)
            {
                SelectCharacter(last_selectidx, false);
            }
            else
            {
                RequestGameStart();
            }
        }
        else if( packet == Net.PacketWorldBossGetRewardAns.getid())
        {
            // After a reward claim the mail list is refreshed, then a confirmation popup is shown.
            Net.PacketMailListReq req = new Net.PacketMailListReq();
            Networker.Instance.mIOCPClient.send(req, false);
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100503));
        }
        else if( Net.PacketChargeStaminaAns.getid() == packet )
        {
            // After a stamina charge, both the one-day data and the cost list are fetched again.
            Net.PackeOneDayUserDataReq req2 = new Net.PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(req2, false);

            Net.PackeChargeCostListReq req3 = new Net.PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(req3, false);
        }

        base.OnRecivePacket(packet);
    }

    public override void Loop()
    {
        base.Loop();
    }

    public override void OnErrorPacket(short id, short errorDetail)
    {
        // Error detail -2003 switches the screen to its ended state; every error is still passed
        // to the base handler.
        switch (errorDetail)
        {
            case -2003: //세이지 이벤트가 종료되었습니다.
                this.SetWorldBossFailed();
                break;
        }

        base.OnErrorPacket(id, errorDetail);
    }

    /// <summary>
    /// Shows the web view only when a boss is active and boss data exists; in any other case it
    /// stays hidden whatever flag says. Popup close handlers call this with true to restore it.
    /// </summary>
    void ShowWebView(bool flag)
    {
        if (mIsBossAppear && NetDataManager.Instance.worldbossdata != null)
        {
            mWebView.SetVisible(flag);
        }
        else
        {
            mWebView.SetVisible(false);
        }
    }

    //이벤트 종료 셋팅
    void SetWorldBossFailed()
    {
        mMainButton.SetActive(true);
        mShowRanking.SetActive(false);

        mMainButton.transform.FindChild("Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(100496);
        mMainButton.transform.FindChild("Lab_Challenge").GetComponent<UILabel>().text = string.Empty;
        mMainButton.transform.FindChild("UseToken").gameObject.SetActive(false);

        transform.FindChild("Status/Label/Lab_Word").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientTop = Color.white;
        // Gray gradient; the channels work out to about 0.616, 0.620 and 0.631.
        transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientBottom = new Color(157f / 255f, 158f / 255f, 161f / 255f);
        transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().text = BiLocalization.Get(100612);
        mTimeLebel.text = "00:00";

        mUIDamageLabel.text = "0";
        mUIGameMaxLabel.text = "0/0";

        transform.FindChild("Bg/Bg0").gameObject.SetActive(false);
        transform.FindChild("Bg/Bg1").gameObject.SetActive(false);

        // Random.Range with int bounds excludes the upper one, so this is 0 or 1 and activates Bg0
        // or Bg1 with equal chance.
        int random = UnityEngine.Random.Range(0, 2);
        transform.FindChild("Bg/Bg" + random.ToString()).gameObject.SetActive(true);

        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100613));
    }

    /// <summary>
    /// Rebuilds the screen from NetDataManager.worldbossdata. There are three outcomes: an active
    /// boss, an ended event (nonzero BossIDX but no time left), or no boss index at all, which puts
    /// the button into reward mode.
    /// </summary>
    void SetWorldBoss()
    {
        mMainButton.SetActive(true);
        // Resets the button name so clicks reach OnClickStart; the no-boss branch renames it to
        // "ReciveCheese" below.
        mMainButton.name = "Btn_Start";

        // Stops any running countdown before a new one starts; this also stops a running GameStart
        // coroutine.
        StopAllCoroutines();
        if (mUIModel != null) UIModel.Delete(mUIModel);

        if (NetDataManager.Instance.EventChk != null)
        {
            // The event flag mirrors boss presence (0 here, 1 below), and the GAME_ResetEventInfo
            // event lets other UI pick up the change.
            NetDataManager.Instance.EventChk.WorldBossChk = 0;
        }
        mIsBossAppear = false;

        // Both conditions are needed: e.g. BossIDX 5 with EndDateSec 0 goes to the ended state,
        // and BossIDX 0 goes to reward mode.
        if (NetDataManager.Instance.worldbossdata.BossIDX != 0 && NetDataManager.Instance.worldbossdata.EndDateSec > 0)
        {
            mIsBossAppear = true;

            if (NetDataManager.Instance.EventChk != null)
            {
                NetDataManager.Instance.EventChk.WorldBossChk = 1;
            }
        }
        BiSingleton<UIMgr>.Instance.SendEvent("GAME_ResetEventInfo", null);

        // Hides the web view while rebuilding; it is shown again once the leaderboard URL is
        // loaded.
        ShowWebView(false);

        if (mIsBossAppear)
        {
            // LoadBoss does its own monster lookup. If the monster data is missing, this method
            // returns early and leaves the labels, timer and counts as they were.
            LoadBoss();

            MonsterData monster_data = DataLoader.m_MonsterDataList.GetData(NetDataManager.Instance.worldbossdata.BossCode);
            if (monster_data == null)
            {    
                return;
            }

            QuestData quest_data = DataLoader.m_QuestDataList.GetDataFromBossId(NetDataManager.Instance.worldbossdata.BossCode);

            // Gold gradient for an active boss's name.
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientTop = new Color(229f / 255f, 175f / 255f, 70f / 255f);
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientBottom = new Color(255f / 255f, 250f / 255f, 168f / 255f);
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().text = monster_data.name;
            transform.FindChild("Status/Label/Lab_Word").GetComponent<UILabel>().text = quest_data.m_questintro;

            // Two quest IDs each pin one background; any other quest picks one at random, as in
            // the ended state.
            if (quest_data.m_questID == 99001)
            {
                transform.FindChild("Bg/Bg0").gameObject.SetActive(false);
                transform.FindChild("Bg/Bg1").gameObject.SetActive(true);
            }
            else if(quest_data.m_questID == 99002)
            {
                transform.FindChild("Bg/Bg0").gameObject.SetActive(true);
                transform.FindChild("Bg/Bg1").gameObject.SetActive(false);
            }
            else
            {
                transform.FindChild("Bg/Bg0").gameObject.SetActive(false);
                transform.FindChild("Bg/Bg1").gameObject.SetActive(false);

                int random = UnityEngine.Random.Range(0, 2);
                transform.FindChild("Bg/Bg" + random.ToString()).gameObject.SetActive(true);
            }

            // Counts down EndDateSec seconds from the current local time.
            StartCoroutine(UpdateDPTime(NetDataManager.Instance.worldbossdata.EndDateSec));

            // Query parameters for the leaderboard page: gateway index, boss index, season and the
            // language enum as an integer.
            string gidx = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
            string bidx = "bidx=" + NetDataManager.Instance.worldbossdata.BossIDX.ToString();
            string s = "s=" + NetDataManager.Instance.currentSeason.ToString();
            string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();


            mMainButton.transform.FindChild("Lab_Reward").GetComponent<UILabel>().text = string.Empty;
            mMainButton.transform.FindChild("Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100739);

            mMainButton.transform.FindChild("UseToken").gameObject.SetActive(true);
            ShowWebView(true);

            string webURL = "http://leaderboard.example/bs_test/wb/WorldBossLeaderBoard.asp?";
            // The four parameters are joined with "&" onto the page address and passed through
            // BiUtil.GetWebURL before loading.
            mWebView.LoadURL(BiUtil.GetWebURL(webURL + gidx + "&" + bidx + "&" + s + "&" + lang, false));
            mWebView.SetVisible(true);
            mShowRanking.SetActive(true);
        }
        else
        {
            transform.FindChild("Status/Label/Lab_Word").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientTop = Color.white;
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().gradientBottom = new Color(157f / 255f, 158f / 255f, 161f / 255f);
            transform.FindChild("Status/Label/Lab_Name").GetComponent<UILabel>().text = BiLocalization.Get(100612);

            transform.FindChild("Bg/Bg0").gameObject.SetActive(false);
            transform.FindChild("Bg/Bg1").gameObject.SetActive(false);

            int random = UnityEngine.Random.Range(0, 2);
            transform.FindChild("Bg/Bg" + random.ToString()).gameObject.SetActive(true);

            mTimeLebel.text = "00:00";

            // No active boss but a nonzero index means the event has ended; that path also opens
            // the ended popup.
            if (NetDataManager.Instance.worldbossdata.BossIDX != 0)
            {
                SetWorldBossFailed();
            }
            else
            {
                // Renaming the button makes OnClick route it to OnReciveCheese instead of
                // OnClickStart.
                mMainButton.name = "ReciveCheese";
                mMainButton.transform.FindChild("Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(100614);       //월드보스 보상
                mMainButton.transform.FindChild("Lab_Challenge").GetComponent<UILabel>().text = string.Empty;
                mMainButton.transform.FindChild("UseToken").gameObject.SetActive(false);

                mShowRanking.SetActive(true);
            }
        }

        // Remaining attempts are MaxCount minus AtkCount, e.g. MaxCount 3 and AtkCount 1 show
        // "2/3". When SetWorldBossFailed ran above, these lines overwrite its "0" and "0/0" with
        // the server values.
        int remain = NetDataManager.Instance.worldbossdata.MaxCount - NetDataManager.Instance.worldbossdata.AtkCount;

        mUIDamageLabel.text = NetDataManager.Instance.worldbossdata.BossDamage.ToString();
        mUIGameMaxLabel.text = remain.ToString() + "/" + NetDataManager.Instance.worldbossdata.MaxCount.ToString();
    }

    /// <summary>
    /// Counts down addSecond seconds without updating any label, and calls RequestPacket on each
    /// frame after the end time has passed.
    /// </summary>
    IEnumerator UpdateTime(int addSecond)
    {
        DateTime endTime = DateTime.Now.AddSeconds(addSecond);

        while (true)
        {
            TimeSpan ts = endTime - DateTime.Now;
            if (ts.Ticks < 0)
            {
                RequestPacket();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Redraws the time label every frame. Spans of a day or more use the localized day format with
    /// the day count; shorter spans show zero-padded hours, minutes and seconds.
    /// </summary>
    IEnumerator UpdateDPTime(int addSecond)
    {
        DateTime endTime = DateTime.Now.AddSeconds(addSecond);

        while (true)
        {
            TimeSpan ts = endTime - DateTime.Now;

            string[] time = new string[4];
            int min = ts.Minutes;
            int sec = ts.Seconds;
            int hour = ts.Hours;
            int day = ts.Days;

            // Clamps the components once the deadline has passed, so the label settles at
            // "00:00:00".
            if (min < 0) min = 0;
            if (sec < 0) sec = 0;
            if (hour < 0) hour = 0;
            if (day < 0) day = 0;

            string txt = string.Empty;
            if (day > 0)
            {
                txt = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100615), day).ToString();
            }
            else
            {
                time[0] = day.ToString();
                time[1] = hour.ToString();
                time[2] = min.ToString();
                time[3] = sec.ToString();

                for (int i = 0; i < time.Length; i++)
                {
                    // Integer division by 10 is zero only for values 0 to 9, so those get a
                    // leading zero: 7 becomes "07" and 12 stays "12".
                    if (int.Parse(time[i]) / 10 == 0) time[i] = "0" + time[i];
                }

                // Days are padded but not shown here; e.g. 1h 5m 9s remaining displays "01:05:09".
                txt = time[1] + ":" + time[2] + ":" + time[3];
            }

            mTimeLebel.text = txt;

            // After expiry, RequestPacket refreshes the screen and yield break ends this
            // coroutine.
            if (ts.Ticks < 0)
            {
                RequestPacket();
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Restores the saved sub character from the "WorldBossSelectCharacter" key, which holds a job
    /// value rather than a list index.
    /// </summary>
    void InitSubCharacter()
    {
        if (BiUtil.HasKey("WorldBossSelectCharacter"))
        {
            int defaultJob = BiUtil.GetInt("WorldBossSelectCharacter");
            if (defaultJob != NetDataManager.Instance.playCharacter.Job)
            {
                // Searches only the first four entries of characterList for the saved job. If none
                // matches, mSelectCharacterState keeps the value it held before; the initial -1
                // makes SelectCharacter hide the panels.
                for (int i = 0; i < 4 && i < NetDataManager.Instance.characterList.Count; i++)
                {
                    if (NetDataManager.Instance.characterList[i].Job == defaultJob)
                    {
                        mSelectCharacterState = i;
                        break;
                    }
                }

                // Passing false skips the preview model; ResetSupportHero fills the support box
                // and sends the status request for that character.
                SelectCharacter(mSelectCharacterState, false);
                ResetSupportHero(mSelectCharacterState);
            }
            else
            {
                // When the saved job is the one being played, index 0 is selected but the support
                // box stays empty and solo play is kept.
                mSelectCharacterState = 0;
                ResetSupportHero(-1);
            }
        }
        else
        {
            mSelectCharacterState = 0;
            ResetSupportHero(-1);
        }
    }

    /// <summary>
    /// The model is created and bound to the Status/Model texture before the monster lookup, so an
    /// unknown boss code leaves an empty model.
    /// </summary>
    void LoadBoss()
    {
        GameObject model = transform.FindChild("Status/Model").gameObject;

        mUIModel = UIModel.Create();
        mUIModel.Init(model.GetComponent<UITexture>());

        Net.PacketWorldBossGetListAns boss = NetDataManager.Instance.worldbossdata;

        MonsterData monster_data = DataLoader.m_MonsterDataList.GetData(boss.BossCode);
        if (monster_data == null)
        {
            return;
        }

        Vector3 scale = Vector3.one;
        // Boss code 99002 is drawn at scale 0.7; every other boss uses 0.4.
        if( boss.BossCode == 99002 ) //보스 3번
        {
            scale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        else
        {
            scale = new Vector3(0.4f, 0.4f, 0.4f);
        }


        // The resource path is "Enemy/" plus the monster's file name and a trailing underscore,
        // played with its idle animation.
        mUIModel.MakeDefault("Enemy/" + monster_data.file + "_", "idle01", scale);
    }

    /// <summary>
    /// -1 clears the support hero box. Any other value is used directly as an index into
    /// characterList: the box is filled, solo play is turned off, and a status request is sent for
    /// that character, whose answer this screen takes no further action on.
    /// </summary>
    public void ResetSupportHero(int selectChar)
    {
        if( selectChar == -1 )
        {
            GameObject subCharBox = transform.FindChild("Itembox1/Item1").gameObject;
            subCharBox.transform.FindChild("Item1/Grade").GetComponent<UISprite>().spriteName = string.Empty;
            subCharBox.transform.FindChild("Item1/Lab_Top/Hero").gameObject.SetActive(true);
            subCharBox.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            string char_name = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[selectChar].Job);
            string char_lv = NetDataManager.Instance.characterList[selectChar].LV.ToString();

            GameObject subCharBox = transform.FindChild("Itembox1/Item1").gameObject;
            subCharBox.transform.FindChild("Item1/Lab_Top/Hero").gameObject.SetActive(false);
            subCharBox.transform.FindChild("Item1/Lab_Top/Name").GetComponent<UILabel>().text = char_lv + ". " + char_name;

            string iconname = string.Empty;
            switch (NetDataManager.Instance.characterList[selectChar].Job)
            {
                case (int)gamemanager.Job_Type.IS_JOB_GUARDIAN: iconname = "iconGuardian"; break;
                case (int)gamemanager.Job_Type.IS_JOB_MAGE: iconname = "iconMage"; break;
                case (int)gamemanager.Job_Type.IS_JOB_BERSERKER: iconname = "iconBerserker"; break;
                case (int)gamemanager.Job_Type.IS_JOB_HUNTER: iconname = "iconHunter"; break;
            }
            subCharBox.transform.FindChild("Item1/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + iconname);
            subCharBox.transform.FindChild("Item1/Grade").GetComponent<UISprite>().spriteName = string.Empty;

            // From here GameStart builds friend data for the selected character instead of running
            // solo.
            gamemanager.Instance.bSoloPlay = false;
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.characterList[selectChar].CharacterIDX;
            Net.PacketCharacterStatusReq req = new Net.PacketCharacterStatusReq();
            req.CharacterIDX = NetDataManager.Instance.characterStatusID;
            Networker.Instance.mIOCPClient.send(req, false);
        }
    }

    /// <summary>
    /// Partner i is drawn in slot Item(i+2), e.g. partner 0 in Item2 and partner 7 in Item9; each
    /// slot is first reset to the empty look, then filled if the partner and its pet data exist.
    /// </summary>
    void ResetPartnerList()
    {
        for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
        {
            int idx = i + 2;

            GameObject item = transform.FindChild("Itembox1/Item" + idx).gameObject;

            if (item != null)
            {
                UITexture uiIcon = item.transform.FindChild("Texture").GetComponent<UITexture>();
                UILabel uiLev = item.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();

                item.transform.FindChild("Lab_Top/Partner").gameObject.SetActive(true);
                item.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
                item.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
                uiIcon.mainTexture = LoadTexture("Icon/NoneIcon");
                uiLev.text = string.Empty;

                if ( NetDataManager.Instance.myTotalPartner[i] != null )
                {
                    PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myTotalPartner[i].Code);
                    Net.PartnerInfo tempPartner = NetDataManager.Instance.myTotalPartner[i];

                    // A partner whose code has no pet data keeps the empty look set just above.
                    if (petData != null)
                    {
                        item.transform.FindChild("Lab_Top/Partner").gameObject.SetActive(false);
                        item.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = NetDataManager.Instance.myTotalPartner[i].AbilityLV + ". " + BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);
                        item.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);

                        short level = tempPartner.LV;
                        // Level text: 0 shows nothing, a level below maxLevel shows "+N" (LV 3 of
                        // max 10 gives "+3"), and a level at or above maxLevel shows "+Max".
                        if (level != 0)
                        {
                            if (petData.maxLevel > tempPartner.LV)
                            {
                                item.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+" + level.ToString();
                            }
                            else
                            {
                                item.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = "+Max";
                            }
                        }
                        else
                        {
                            item.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>().text = string.Empty;
                        }

                        uiIcon.mainTexture = LoadTexture("Icon/" + petData.iconFileName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-entered from packet answers until every prerequisite is cached. Each missing piece sends
    /// one request and returns, and its answer calls this method again.
    /// </summary>
    void RequestGameStart()
    {
        mInitStart = true;

        // Partners are fetched one per round trip: with three partners missing from partnerInfo
        // this sends three requests in turn before the skill check is reached.
        for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; ++i)
        {
            if (NetDataManager.Instance.myTotalPartner[i] == null) continue;

            if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myTotalPartner[i].IDX))
            {
                //data send
                NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myTotalPartner[i].IDX;
                Net.PacketPartnerInfoReq req = new Net.PacketPartnerInfoReq();
                req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                req.PartnerIDX = NetDataManager.Instance.myTotalPartner[i].IDX;
                Networker.Instance.mIOCPClient.send(req, false);

                return;
            }
        }

        // Skill data is keyed by the local player's job; this request uses Readtype 1, and with
        // waitingfor_OwnSkillList false its answer calls back into this method.
        if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
        {
            Net.PacketSkillOwnListReq req = new Net.PacketSkillOwnListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            req.Readtype = 1;
            Networker.Instance.mIOCPClient.send(req, false);

            return;
        }

        // Stops the countdown coroutine before loading starts.
        StopAllCoroutines();
        StartCoroutine(GameStart());
    }

    /// <summary>
    /// Sets up the game session and starts loading. In non-solo play it first builds friend data
    /// for the selected sub character from mSelectCharacterState.
    /// </summary>
    IEnumerator GameStart()
    {
        if (!gamemanager.Instance.bSoloPlay)
        {
            // When the character state is not cached yet, waits a single frame and then continues
            // either way.
            if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.characterList[mSelectCharacterState].CharacterIDX) == null)
            {
                yield return null;
            }

            PlayerBinaryData subCharacterBinaray = gamemanager.Instance.MakeBinaryInfo( (gamemanager.Job_Type)NetDataManager.Instance.characterList[mSelectCharacterState].Job);
            NetDataManager.Instance.frienddata = subCharacterBinaray;

            string name = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[mSelectCharacterState].Job);
            string level = NetDataManager.Instance.characterList[mSelectCharacterState].LV.ToString();

            // Friend name follows "level. name", e.g. level 35 gives "35. " followed by the job
            // name.
            gamemanager.Instance.FriendName = level + ". " + name;
        }

        // prevscene is copied before currentscene is overwritten below, so it keeps the scene the
        // player came from.
        gamemanager.Instance.SavePlayerPos();
        gamemanager.Instance.m_eGameMode = E_GAME_MODE.WORLDBOSS;

        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;

        Net.PacketWorldBossGetListAns boss = NetDataManager.Instance.worldbossdata;

        QuestData quest_data = DataLoader.m_QuestDataList.GetDataFromBossId(boss.BossCode);
        gamemanager.Instance.m_playquestid = quest_data.m_questID;
        
        // The dungeon map comes from the quest's m_file under "MapData/", and the quest is found
        // from the boss code.
        string strDataName = "MapData/" + DataLoader.m_QuestDataList.GetData(quest_data.m_questID).m_file;        
        BiSingleton<DungeonMap>.Instance.OpenMap(strDataName);     

        gamemanager.Instance.currentQuest = quest_data;
        gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(quest_data.m_questID).m_map;
        gamemanager.Instance.addscene = "DungeonMode";

        // The intro scene is set only before the first attack, i.e. when AtkCount is 0.
        if (NetDataManager.Instance.worldbossdata.AtkCount == 0)
            gamemanager.Instance.introScene = DataLoader.m_QuestDataList.GetData(quest_data.m_questID).Intro;

        if (TutorialManager.Instance.bTutorialMode)
        {
            // Tutorial mode uses a timeOut of 0; otherwise it is 5.
            gamemanager.Instance.timeOut = 0;
        }
        else
        {
            gamemanager.Instance.timeOut = 5;
        }

        // Loading starts only after all gamemanager fields above are set.
        loadingscene.StartLoad();
    }

    /// <summary>
    /// Hides the web view while a popup is up; every popup opened here restores it through
    /// tempUIonClose when it closes.
    /// </summary>
    void OnClickStart()
    {
        ShowWebView(false);

        // No attempts left once AtkCount reaches MaxCount, e.g. 3 of 3.
        if (NetDataManager.Instance.worldbossdata.AtkCount >= NetDataManager.Instance.worldbossdata.MaxCount)
        {
            OkPopupUI okPopup = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100617));
            okPopup.onClose = tempUIonClose;
            return;
        }

        if (mIsBossAppear)
        {
            OkPopupUI okCancelPopup = BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100618), delegate(OkPopupUI.Button button)
            {
                if (button == OkPopupUI.Button.OK)
                {

                    // A positive test boss ID starts the game directly, without the server start
                    // request or the partner and skill prefetch chain.
                    if(TestManager.Instance.m_WorldBossTestID > 0)
                    {

                        StopAllCoroutines();
                        StartCoroutine(GameStart());
                    }
                    else
                    {
                        // The answer to this request reaches OnRecivePacket, which then calls
                        // RequestGameStart.
                        Net.PacketWorldBossStartReq req = new Net.PacketWorldBossStartReq();
                        req.BossIDX = NetDataManager.Instance.worldbossdata.BossIDX;
                        Networker.Instance.mIOCPClient.send(req, false);
                    }

                }
            });
            okCancelPopup.onClose = tempUIonClose;
        }
        else
        {
            // Without an active boss, only an info popup is shown.
            OkPopupUI okPopup = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100168));
            okPopup.onClose = tempUIonClose;
        }
    }

    void tempUIonClose()
    {
        ShowWebView(true);
    }

    /// <summary>
    /// Returns false and hides the skill panel when the job has no battle skill codes cached. A
    /// skill list request (Readtype 2) is sent only when LastRquest_CharacterIDX is 0 and no
    /// request is already pending, and its answer re-runs SelectCharacter for last_selectidx.
    /// </summary>
    bool BattleSkillSet( GameObject skillPanel, int selectidx )
    {
        gamemanager.Job_Type jobtype = (gamemanager.Job_Type)NetDataManager.Instance.characterList[selectidx].Job;
        int charIndex = NetDataManager.Instance.characterList[selectidx].CharacterIDX;

        if ((NetDataManager.Instance.BattleActiveSkillCode.ContainsKey(jobtype) == false))
        {
            skillPanel.SetActive(false);

            if (NetDataManager.Instance.LastRquest_CharacterIDX == 0 && !waitingfor_OwnSkillList)
            {
                waitingfor_OwnSkillList = true;

                Net.PacketSkillOwnListReq req = new Net.PacketSkillOwnListReq();
                req.CharacterIDX = charIndex;
                req.Readtype = 2;
                Networker.Instance.mIOCPClient.send(req, false);
            }

            return false;
        }

        // Data is present, so any pending wait is over.
        waitingfor_OwnSkillList = false;

        skillPanel.SetActive(true);
        battleSkillList.Clear();

        for (int i = 0; i < NetDataManager.Instance.BattleActiveSkillCode[jobtype].Count; i++)
        {
            int code = NetDataManager.Instance.BattleActiveSkillCode[jobtype][i];

            battleSkillList.Add(code);
        }

        // Every SkillEquip slot is reset to NoneIcon, then filled from the code list. With 2 codes
        // and 4 slots, slots 2 and 3 stay empty; a code without skill info also keeps its slot
        // empty.
        for (int i = 0; i < skillPanel.transform.childCount; i++)
        {
            Transform tr = skillPanel.transform.FindChild("SkillEquip" + i);
            if (tr == null) continue;

            UITexture uiTexture = tr.FindChild("Skill").GetComponent<UITexture>();

            uiTexture.mainTexture = LoadTexture("Icon/NoneIcon");

            if (battleSkillList.Count > i)
            {
                skillinfo info = null;

                info = DataLoader.m_CharacterSkill.GetCharacterSkill(NetDataManager.Instance.characterList[selectidx].Job).GetSkill(battleSkillList[i]);

                if (info == null) continue;

                uiTexture.mainTexture = LoadTexture("Icon/" + info.iconname);
            }
        }

        return true;
    }

    //플레이어 오브젝트 생성
    public void CreatePlayerObject(int index)
    {
        if (NetDataManager.Instance.characterList.Count - 1 < index) return;

        GameObject model = transform.FindChild("CharacterChangeUI/AniPanel/ModelStatus/Model").gameObject;

        if (mUIModel_char != null)
        {
            UIModel.Delete(mUIModel_char);
        }

        mUIModel_char = UIModel.Create();
        mUIModel_char.Init(model.GetComponent<UITexture>());

        // Loads the job's dummy prefab. It gets a disabled CharacterController, and the
        // character's equipment codes are written into changepartsarray before Load so the preview
        // wears them.
        GameObject obj = (BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", "Pc/" + gamemanager.Instance.jobname[NetDataManager.Instance.characterList[index].Job] + "Dummy", true)) as GameObject;
        Player objControler = obj.GetComponent<Player>();
        CharacterController objCharacter = obj.AddComponent<CharacterController>();
        objCharacter.enabled = false;

        objControler.changepartsarray[PLAYERBODYPARTS.GLOVE] = NetDataManager.Instance.characterList[index].GloveItemCode;
        objControler.changepartsarray[PLAYERBODYPARTS.HEADGEAR] = NetDataManager.Instance.characterList[index].HeadItemCode;
        objControler.changepartsarray[PLAYERBODYPARTS.LOWER] = NetDataManager.Instance.characterList[index].LowerItemCode;        
        objControler.changepartsarray[PLAYERBODYPARTS.SHOES] = NetDataManager.Instance.characterList[index].ShoesItemCode;
        objControler.changepartsarray[PLAYERBODYPARTS.LEFTWEAPON] = NetDataManager.Instance.characterList[index].LeftWeaponItemCode;
        objControler.changepartsarray[PLAYERBODYPARTS.RIGHTWEAPON] = NetDataManager.Instance.characterList[index].RightWeaponCode;
        objControler.changepartsarray[PLAYERBODYPARTS.SHOULDER] = NetDataManager.Instance.characterList[index].ShoulderItemCode;
        objControler.changepartsarray[PLAYERBODYPARTS.UPPER] = NetDataManager.Instance.characterList[index].UpperItemCode;
        objControler.characterIDX = NetDataManager.Instance.characterList[index].CharacterIDX;
        objControler.Load(false);

		// Level is assigned after Load.
		objControler.m_Level = NetDataManager.Instance.characterList[index].LV;
		
        // Binds the object to the preview texture with its idle-cycle animation.
        mUIModel_char.SetModel(obj, "freecycle01");
    }

    /// <summary>
    /// Remembered by SelectCharacter so the skill list answer can rebuild the same preview.
    /// </summary>
    int last_selectidx = 0;
    bool last_isInit = false;
    /// <summary>
    /// True while a Readtype 2 skill list request from BattleSkillSet is outstanding;
    /// OnRecivePacket uses it to decide who owns the answer.
    /// </summary>
    bool waitingfor_OwnSkillList = false;

    //캐릭터 선택
    void SelectCharacter(int selectidx, bool isCreateModel = true)
    {
        GameObject stat = transform.FindChild("CharacterChangeUI/AniPanel/ModelStatus").gameObject;
        GameObject SkillPanel = transform.FindChild("CharacterChangeUI/AniPanel/SkillEquip").gameObject;
        GameObject selectbox = transform.FindChild("CharacterChangeUI/AniPanel/Character/Select").gameObject;

        if (mPlayerOBJ != null)
        {
            Destroy(mPlayerOBJ);
            mPlayerOBJ = null;
        }

        if (selectidx == -1 || selectidx >= NetDataManager.Instance.characterList.Count)
        {
            stat.SetActive(false);
            SkillPanel.SetActive(false);
            selectbox.SetActive(false);
            return;
        }

        // Stored before BattleSkillSet so the retry from OnRecivePacket uses the same index.
        last_selectidx = selectidx;

        if ( !BattleSkillSet(SkillPanel, selectidx) )
            return;

        if(waitingfor_OwnSkillList)
            return;

        // The selection changes only after skill data is available, so mSelectCharacterState keeps
        // its old value while waiting.
        mSelectCharacterState = selectidx;
        // Moves the highlight onto the slot's position, relying on mMyCharacterOBJList having been
        // built by CharacterListSet.
        selectbox.transform.position = mMyCharacterOBJList[mSelectCharacterState].transform.position;
        selectbox.SetActive(true);

        string job_name = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[mSelectCharacterState].Job);

        // ModelName can be a sprite or a label; the sprite is preferred, and the label branch
        // shows the local player's name.
        if (stat.transform.FindChild("ModelName") != null && stat.transform.FindChild("ModelName").GetComponent<UISprite>() != null)
        {
            stat.transform.FindChild("ModelName").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteName(NetDataManager.Instance.characterList[mSelectCharacterState].Job);
        }
        else if (stat.transform.FindChild("ModelName").GetComponent<UILabel>() != null)
        {
            stat.transform.FindChild("ModelName").GetComponent<UILabel>().text = UIBehaviour.SetCharName((byte)gamemanager.Instance.localplayer.player);
        }

        if (stat.transform.FindChild("Number") != null)
        {
            // Levels are drawn with digit sprites: below 10 one digit and Lev2 hidden, otherwise
            // tens and units, e.g. 37 gives 3 and 7.
            if (NetDataManager.Instance.characterList[mSelectCharacterState].LV < 10)
            {
                stat.transform.FindChild("Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(NetDataManager.Instance.characterList[mSelectCharacterState].LV);
                stat.transform.FindChild("Number/Lev2").gameObject.SetActive(false);
            }
            else
            {
                int lv1 = NetDataManager.Instance.characterList[mSelectCharacterState].LV / 10;
                int lv2 = NetDataManager.Instance.characterList[mSelectCharacterState].LV % 10;

                stat.transform.FindChild("Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(lv1);
                stat.transform.FindChild("Number/Lev2").gameObject.SetActive(true);
                stat.transform.FindChild("Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(lv2);
            }

        }
        else if (stat.transform.FindChild("LV").GetComponent<UILabel>() != null)
        {
            stat.transform.FindChild("LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.characterList[mSelectCharacterState].LV.ToString();
        }

        stat.SetActive(true);

        if( isCreateModel ) CreatePlayerObject(mSelectCharacterState);
    }

    /// <summary>
    /// With an empty list, takes slots Character0 to Character3, renames them "CharacterList" so
    /// OnClick routes them, stores the slot index in Count and keeps them. Later calls only refresh
    /// the contents. Slots past the number of characters are hidden.
    /// </summary>
    void CharacterListSet()
    {
        GameObject characterList = transform.FindChild("CharacterChangeUI/AniPanel/Character").gameObject;

        if (mMyCharacterOBJList.Count > 0)
        {
            for (int i = 0; i < mMyCharacterOBJList.Count; ++i)
            {
                if (i < NetDataManager.Instance.characterList.Count)
                {
                    mMyCharacterOBJList[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob(NetDataManager.Instance.characterList[i].Job));
                    mMyCharacterOBJList[i].transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = string.Empty;
                    if (NetDataManager.Instance.playCharacter.Job == NetDataManager.Instance.characterList[i].Job)
                    {
                        mMyCharacterOBJList[i].transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = BiLocalization.Get(100369);
                    }

                    if (BiUtil.HasKey("WorldBossSelectCharacter"))
                    {
                        int key = BiUtil.GetInt("WorldBossSelectCharacter");

                        // Marks the saved sub character as well, e.g. playing a Mage with Hunter
                        // saved marks both the Mage and the Hunter slots.
                        if (key != NetDataManager.Instance.playCharacter.Job && key == NetDataManager.Instance.characterList[i].Job)
                        {
                            mMyCharacterOBJList[i].transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = BiLocalization.Get(100369);
                        }
                    }

                    mMyCharacterOBJList[i].transform.FindChild("Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.characterList[i].Job);
                    mMyCharacterOBJList[i].transform.FindChild("Label/Lab_Name").GetComponent<UILabel>().text = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[i].Job);

                    string lev = NetDataManager.Instance.characterList[i].LV.ToString();

                    mMyCharacterOBJList[i].transform.FindChild("Label/Lab_Lev").GetComponent<UILabel>().text = "Lv" + lev;
                }
                else
                {
                    mMyCharacterOBJList[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                GameObject go = characterList.transform.FindChild("Character" + i).gameObject;
                go.name = "CharacterList";
                UIEventListenerSM.Get(go).onClick = OnClick;
                UIEventListenerSM.Get(go).Count = i;
                mMyCharacterOBJList.Add(go);

                if (i < NetDataManager.Instance.characterList.Count)
                {
                    go.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob(NetDataManager.Instance.characterList[i].Job));
                    go.transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = string.Empty;
                    if (NetDataManager.Instance.playCharacter.Job == NetDataManager.Instance.characterList[i].Job)
                    {
                        go.transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = BiLocalization.Get(100369);
                    }

                    if (BiUtil.HasKey("WorldBossSelectCharacter"))
                    {
                        int key = BiUtil.GetInt("WorldBossSelectCharacter");

                        if (key != NetDataManager.Instance.playCharacter.Job && key == NetDataManager.Instance.characterList[i].Job)
                        {
                            go.transform.FindChild("Label/Lab_Equip").GetComponent<UILabel>().text = BiLocalization.Get(100369);
                        }
                    }

                    go.transform.FindChild("Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.characterList[i].Job);
                    go.transform.FindChild("Label/Lab_Name").GetComponent<UILabel>().text = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[i].Job);

                    string lev = NetDataManager.Instance.characterList[i].LV.ToString();

                    go.transform.FindChild("Label/Lab_Lev").GetComponent<UILabel>().text = "Lv" + lev;
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides the embedded web view while the rank popup is open. OpenRank gets false when a boss
    /// index exists and true otherwise, and closing the popup restores the view through
    /// ShowWebView.
    /// </summary>
    void OnShowRanking()
    {
        mWebView.SetVisible(false);
        WorldBossWebViewUI webview = BiSingleton<UIMgr>.Instance.OpenPopupPopup("WorldBossWebViewUI") as WorldBossWebViewUI;

        if (NetDataManager.Instance.worldbossdata.BossIDX != 0)
        {
            webview.OpenRank(false);
        }
        else
        {
            webview.OpenRank(true);
        }

        webview.onClose += PopupWebViewClose;
    }

    /// <summary>
    /// Same flow as the ranking popup, but opens the cheese page.
    /// </summary>
    void OnShowCheese()
    {
        mWebView.SetVisible(false);
        WorldBossWebViewUI webview = BiSingleton<UIMgr>.Instance.OpenPopupPopup("WorldBossWebViewUI") as WorldBossWebViewUI;
        webview.OpenCheese();

        webview.onClose += PopupWebViewClose;
    }

    void PopupWebViewClose()
    {
        ShowWebView(true);
    }

    /// <summary>
    /// The answer triggers a mail list refresh and an OK popup in OnRecivePacket.
    /// </summary>
    void OnReciveCheese()
    {
        Net.PacketWorldBossGetRewardReq req = new Net.PacketWorldBossGetRewardReq();
        Networker.Instance.mIOCPClient.send(req, false);
    }

    /// <summary>
    /// Routes clicks by GameObject name. Count was stored per object by BtnSet or CharacterListSet;
    /// for character slots it is the list index.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "Btn_Start":
                OnClickStart();
                break;
            case "Item1":
                // Opens the change panel on the current selection, which may be -1 and then hides
                // the preview panels.
                SelectCharacter(mSelectCharacterState);
                transform.FindChild("CharacterChangeUI").gameObject.SetActive(true);
                ShowWebView(false);
                break;
            case "CharacterList":
                SelectCharacter(count);
                break;
            case "Btn_back":
                ShowWebView(true);
                transform.FindChild("CharacterChangeUI").gameObject.SetActive(false);
                if (mUIModel_char != null) UIModel.Delete(mUIModel_char);
                break;
            case "Btn_Select":
                
                // The character being played cannot also be the support character.
                if (NetDataManager.Instance.playCharacter.Job == NetDataManager.Instance.characterList[mSelectCharacterState].Job)
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100616));
                    return;
                }

                if (BiUtil.HasKey("WorldBossSelectCharacter"))
                {
                    int key = BiUtil.GetInt("WorldBossSelectCharacter");

                    // Picking the job that is already saved as the sub character is rejected with
                    // its own message.
                    if (key != NetDataManager.Instance.playCharacter.Job && key == NetDataManager.Instance.characterList[mSelectCharacterState].Job)
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201240));
                        return;
                    }
                }

                BiUtil.SetInt("WorldBossSelectCharacter", NetDataManager.Instance.characterList[mSelectCharacterState].Job);

                // Saves the job, refreshes the equip markers, drops the preview model, and then
                // restores the selection from the saved key. ResetSupportHero therefore runs twice
                // and sends two status requests.
                CharacterListSet();

                ShowWebView(true);
                if (mUIModel_char != null) UIModel.Delete(mUIModel_char);

                InitSubCharacter();                
                ResetSupportHero(mSelectCharacterState);

                transform.FindChild("CharacterChangeUI").gameObject.SetActive(false);
                break;
            case "Btn_Check0":
                OnShowRanking();
                break;
            case "Btn_Check1":
                OnShowCheese();
                break;
            // Returns early, skipping the partner check and base.OnClick.
            case "Btn_Question":
                mWebView.SetVisible(false);
                UIContainer ui = BiSingleton<UIMgr>.Instance.OpenPopupPopup("HelpUI");
                ui.onClose += PopupWebViewClose;
                return;
            case "ReciveCheese":
                OnReciveCheese();
                break;
            case "Btn_Token":
                TokenShopUI tokenShopUI = BiSingleton<UIMgr>.Instance.OpenPopUp("TokenShopUI", true) as TokenShopUI;
                // Opens the token shop set to shop type 6 before its list is built.
                tokenShopUI.shopType = 6;
                tokenShopUI.InitList();
                break;
        }

        // Both partner rows (Item2 to Item5 and Item6 to Item9) open the same partner equip popup.
        if ((go.name == "Item2") || (go.name == "Item3") || (go.name == "Item4") || (go.name == "Item5"))
        {
            PartnerEquipUI equipui = BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerEquipUI", true) as PartnerEquipUI;
        }
        else if ((go.name == "Item6") || (go.name == "Item7") || (go.name == "Item8") || (go.name == "Item9"))
        {
            PartnerEquipUI equipui = BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerEquipUI", true) as PartnerEquipUI;
        }

        // Reached for every click except Btn_Question and the two rejections in Btn_Select.
        base.OnClick(go);
    }

    public override void OnUserInfoReset()
    {
        // Shows Ppoint in the token label whenever user info is reset.
        string txt = NetDataManager.Instance.userData.Ppoint.ToString();
        
        transform.FindChild("Status/Bg/Token/Label").GetComponent<UILabel>().text = txt;

        base.OnUserInfoReset();
    }
}
