/*
 * Runs the arena battle popup. On opening it loads two web views, one for the leaderboard and one
 * for personal rewards. It then fetches the character's missing data from the server, one request
 * at a time, until NetDataManager holds everything needed to draw the player model, the equipped
 * partners and the battle record. RequestData and OnRecivePacket form a loop: each answer packet
 * calls RequestData again, which either sends the next missing request or returns true so Reset
 * can build the screen. The first battle-info answer sets the battle flag that decides what the
 * start button does, and clicks are ignored until that answer arrives. Starting a battle either
 * builds a tutorial opponent locally or asks the server for a match, and both paths end in
 * TempBattle, which switches scenes.
 */
using Net;
using System.Text;
using UnityEngine;

internal class BattleUI : GamePopupUI
{
    /// <summary>
    /// Static labels written by Init and read by OnUserInfoReset; because they are static, each
    /// Init replaces them with its own instance's labels.
    /// </summary>
    public static UILabel m_BpNow;
    public static UILabel m_BpMax;
    /// <summary>
    /// The Itembox1 root. Init hides it and only InitPartnerInfo shows it, so the partner slots
    /// stay hidden until all requested data has arrived and Reset runs.
    /// </summary>
    private GameObject mPartnerSlot;
    /// <summary>
    /// Player preview model. Every Reset rebuilds it, OnDrag rotates it and Close deletes it.
    /// </summary>
    private UIModel mUIModel;
    /// <summary>
    /// Set when the start button asks for fresh battle info. It drops repeated presses and tells
    /// OnRecivePacket that a later battle-info answer should lead to a match request. It is cleared
    /// by a match answer, a match error, a non-Battle flag, or the tutorial start.
    /// </summary>
    private bool mBattleDataRequst;
    private WebViewControler mWebViewRanking;
    private WebViewControler mWebViewReward;
    /// <summary>
    /// Becomes true once the first battle-info answer has been handled. While it is false,
    /// RequestData keeps asking for battle info and OnClick ignores every click. Open sets it back
    /// to false.
    /// </summary>
    private bool mResuestInfo;
    /// <summary>
    /// Mapped in OnRecivePacket from battleInfo.BattleFlag values 1 to 4; any other value leaves it
    /// as it was.
    /// </summary>
    private E_BATTLEFLAG m_eBattleFlag;

    /// <summary>
    /// Wires click handlers on the children of Asset, Status and the Equip slots, plus a drag
    /// handler on the model. It also caches the two BP labels, hides the partner box, and calls
    /// base.Init last.
    /// </summary>
    public override void Init()
    {
        GameObject asset = this.transform.FindChild("Asset").gameObject;

        this.SetChildBtn(asset);

        Transform gemBtn = this.transform.FindChild("Asset/Gem/GemButton");
        Transform goldBtn = this.transform.FindChild("Asset/Gold/GoldButton");

        UIEventListenerSM.Get(gemBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        UIEventListenerSM.Get(goldBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);

        Transform status = this.transform.FindChild("Status");
        this.SetChildBtn(status.gameObject);

        GameObject model = this.transform.FindChild("Itembox1/Model").gameObject;
        UIEventListenerSM.Get(model).onDrag = new UIEventListener.VectorDelegate(this.OnDrag);

        GameObject itembox1 = this.transform.FindChild("Itembox1").gameObject;
        this.SetChildBtnList2(itembox1, "Equip");

        m_BpMax = this.transform.FindChild("Status/Label/Lab_Token/Num1").GetComponent<UILabel>();
        m_BpNow = this.transform.FindChild("Status/Label/Lab_Token/Num0").GetComponent<UILabel>();
        this.mPartnerSlot = this.transform.FindChild("Itembox1").gameObject;

        this.mPartnerSlot.SetActive(false);

        base.Init();
    }

    /// <summary>
    /// Sets the title only when that label exists; the other texts go through LocalizeTextSet with
    /// the same trailing arguments, except the token button, which uses the short overload.
    /// </summary>
    public override void OnTranslation()
    {
        if (this.transform.FindChild("Title/Label") != null)
        {
            this.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100726);
        }

        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Label/Lab_Notice", 201201, 0, true, 12, false, null);
        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Label/Lab_Rank", 100744, 0, true, 12, false, null);
        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Btn_Check0/Lab_Rank", 100742, 0, true, 12, false, null);
        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Btn_Check1/Lab_Rank", 100740, 0, true, 12, false, null);
        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Btn_Token/Lab_Change", 201203);

        gamemanager.Instance.LocalizeTextSet(this.transform, "Status/Btn_Start/Lab_Challenge", 100499, 0, true, 12, false, null);
    }

    /// <summary>
    /// Binds the ranking web view and loads a page whose query carries the gateway index, job,
    /// season and language joined by '&amp;'. For example, gateway 3, job 1, season 5 and language
    /// 2 give "gidx=3&amp;j=1&amp;s=5&amp;lang=2" after the base address.
    /// </summary>
    private void InitRanking()
    {
        Transform tutorialRanking = this.transform.FindChild("Status/Tutorial_Ranking");
        Transform webViewRanking = this.transform.FindChild("Status/WebView_Ranking");

        this.mWebViewRanking = webViewRanking.GetComponent<WebViewControler>();
        this.mWebViewRanking.Init(this.GetType().Name);

        string gateway = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
        string job = "j=" + NetDataManager.Instance.playCharacter.Job.ToString();
        string season = "s=" + NetDataManager.Instance.currentSeason.ToString();
        // The language enum is cast to int, so the query carries its numeric value rather than its
        // name.
        string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
        string url = "http://other.arena.example/bs_test/pvp/pvpleaderboard.asp?";

        this.mWebViewRanking.LoadURL(BiUtil.GetWebURL(url + gateway + "&" + job + "&" + season + "&" + lang, false));

        // In tutorial mode the web view is hidden and the tutorial placeholder is shown instead.
        // The placeholder is optional, hence the null check.
        if (!TutorialManager.Instance.bTutorialMode)
        {
            this.mWebViewRanking.SetVisible(true);

            if (tutorialRanking != null)
                tutorialRanking.gameObject.SetActive(false);
        }
        else
        {
            this.mWebViewRanking.SetVisible(false);

            if (tutorialRanking != null)
                tutorialRanking.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors InitRanking for the reward web view, using the same four query parameters and the
    /// same tutorial switch.
    /// </summary>
    private void InitReward()
    {
        Transform tutorialReward = this.transform.FindChild("Status/Tutorial_Reward");
        Transform webViewReward = this.transform.FindChild("Status/WebView_Reward");

        this.mWebViewReward = webViewReward.GetComponent<WebViewControler>();
        this.mWebViewReward.Init(this.GetType().Name);

        string gateway = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
        string job = "j=" + NetDataManager.Instance.playCharacter.Job.ToString();
        string season = "s=" + NetDataManager.Instance.currentSeason.ToString();
        string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
        string url = "http://other.arena.example/bs_test/pvp/PvpMyReward.asp?";

        this.mWebViewReward.LoadURL(BiUtil.GetWebURL(url + gateway + "&" + job + "&" + season + "&" + lang, false));

        if (!TutorialManager.Instance.bTutorialMode)
        {
            this.mWebViewReward.SetVisible(true);

            if (tutorialReward != null)
                tutorialReward.gameObject.SetActive(false);
        }
        else
        {
            this.mWebViewReward.SetVisible(false);

            if (tutorialReward != null)
                tutorialReward.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the partner box and fills one slot per entry of myEQPartner. Slot i is the child named
    /// "Equip" + i, so array index and child name must agree, and slots without a matching child
    /// are skipped.
    /// </summary>
    private void InitPartnerInfo()
    {
        this.mPartnerSlot.SetActive(true);

        int equippedCount = 0;

        // The first pass resets every existing slot to the empty icon, blank texts, a hidden grade
        // sprite and a visible Partner placeholder, so a slot whose partner is now null keeps no
        // old data.
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            Transform slot = this.mPartnerSlot.transform.FindChild("Equip" + i.ToString());

            if (slot != null)
            {
                UITexture model = slot.FindChild("Texture").GetComponent<UITexture>();
                UILabel name = slot.FindChild("Lab_Top/Name").GetComponent<UILabel>();
                UILabel level = slot.FindChild("Lab_Top/Level").GetComponent<UILabel>();
                
                model.mainTexture = this.LoadTexture("Icon/NoneIcon");
                name.text = string.Empty;
                level.text = string.Empty;

                UISprite lightImage = slot.FindChild("Grade").GetComponent<UISprite>();
                lightImage.gameObject.SetActive(false);

                if (slot.FindChild("Partner") != null)
                {
                    slot.FindChild("Partner").gameObject.SetActive(true);
                }
            }            
        }

        // The second pass fills only the non-null entries on top of the reset state.
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myEQPartner[i] == null)
                continue;

            Transform slot = this.mPartnerSlot.transform.FindChild("Equip" + i.ToString());

            if (slot != null)
            {
                UITexture model = slot.FindChild("Texture").GetComponent<UITexture>();
                UILabel name = slot.FindChild("Lab_Top/Name").GetComponent<UILabel>();
                UILabel level = slot.FindChild("Lab_Top/Level").GetComponent<UILabel>();

                PetData petData = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myEQPartner[i].Code);

                // A code missing from the pet table leaves the slot empty but still counts it in
                // equippedCount.
                if (petData != null)
                {
                    model.mainTexture = this.LoadTexture("Icon/"+petData.iconFileName);
                    // Name text is the ability level, ". " and the localized partner name; ability
                    // level 2 gives "2. " followed by the name.
                    name.text = NetDataManager.Instance.myEQPartner[i].AbilityLV.ToString() + ". " + BiSingleton<UIMgr>.Instance.PartnerName(petData.Name);

                    // A level of 0 shows nothing. A level below the table's maxLevel shows "+LV",
                    // so level 3 with max 10 gives "+3"; a level at or above maxLevel shows
                    // "+Max".
                    if (NetDataManager.Instance.myEQPartner[i].LV != 0)
                    {
                        if (petData.maxLevel > NetDataManager.Instance.myEQPartner[i].LV)
                            level.text = "+" + NetDataManager.Instance.myEQPartner[i].LV.ToString();
                        else
                            level.text = "+Max";
                    }
                    else
                    {
                        level.text = string.Empty;
                    }

                    UISprite lightImage = slot.FindChild("Grade").GetComponent<UISprite>();
                    lightImage.gameObject.SetActive(true);
                    lightImage.spriteName = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);

                    // The placeholder is hidden only when the pet table entry was found and the
                    // slot was drawn.
                    if (slot.FindChild("Partner") != null)
                    {
                        slot.FindChild("Partner").gameObject.SetActive(false);
                    }
                }

                equippedCount++;
            }
        }
    }

    /// <summary>
    /// Supports two prefab layouts: either a job sprite with digit sprites for the level, or plain
    /// labels for name and level. The FindChild checks choose between them.
    /// </summary>
    private void InitBattleInfo()
    {
        if (this.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite") != null && 
            this.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>() != null)
        {
            this.transform.FindChild("Itembox1/Model_Status/ModelName/Sprite").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteName(NetDataManager.Instance.playCharacter.Job);
        }
        else if (this.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>() != null)
        {
            this.transform.FindChild("Itembox1/Model_Status/ModelName").GetComponent<UILabel>().text = UIBehaviour.SetCharName((byte)gamemanager.Instance.localplayer.player);
        }

        // Digit layout: a level below 10 uses Lev1 alone and hides Lev2; otherwise Lev1 shows the
        // tens and Lev2 the ones, so level 27 gives 2 and 7.
        if (this.transform.FindChild("Itembox1/Model_Status/LV/Number") != null)
        {
            if (NetDataManager.Instance.playCharacter.LV < 10)
            {
                this.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(NetDataManager.Instance.playCharacter.LV);

                this.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(false);
            }
            else
            {
                int levelTens = NetDataManager.Instance.playCharacter.LV / 10;
                int levelOnes = NetDataManager.Instance.playCharacter.LV % 10;

                this.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(levelTens);

                this.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").gameObject.SetActive(true);
                this.transform.FindChild("Itembox1/Model_Status/LV/Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(levelOnes);
            }
        }
        else if (this.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>() != null)
        {
            this.transform.FindChild("Itembox1/Model_Status/LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.playCharacter.LV.ToString();
        }

        Transform status = this.transform.FindChild("Status/Label");

        UILabel battleCount = status.transform.FindChild("Lab_Status").GetComponent<UILabel>();
        UILabel winconut = status.transform.FindChild("RunWinCount").GetComponent<UILabel>();
        UILabel winPersent = status.transform.FindChild("WinPersent").GetComponent<UILabel>();
        
        // When battleInfo is null, the three record labels keep whatever text they had.
        if (NetDataManager.Instance.battleInfo != null)
        {
            // Total battles are wins plus losses plus draws, and the localized format receives the
            // total and then the wins.
            int totalBattle = NetDataManager.Instance.battleInfo.Win + NetDataManager.Instance.battleInfo.lose + NetDataManager.Instance.battleInfo.draw;

            battleCount.text = new StringBuilder().AppendFormat(BiLocalization.Get(100491), totalBattle, NetDataManager.Instance.battleInfo.Win).ToString();

            // A streak of zero or less shows the no-streak text; otherwise the streak number is
            // formatted into the other text.
            if (NetDataManager.Instance.battleInfo.WinStreak <= 0)
            {
                winconut.text = BiLocalization.Get(100492);
            }
            else
            {
                winconut.text = new StringBuilder().AppendFormat(BiLocalization.Get(100493), NetDataManager.Instance.battleInfo.WinStreak.ToString()).ToString();
            }

            // The percentage is truncated toward zero: 3 wins of 4 gives 75 and "75%)", while 2 of
            // 3 gives 66. With zero battles the label is emptied, so there is no division.
            if (totalBattle != 0)
            {
                int tPercent = (int)(NetDataManager.Instance.battleInfo.Win / (float)totalBattle * 100.0f);

                winPersent.text = BiLocalization.Get(100494) + tPercent.ToString() + "%)";
            }
            else
            {
                winPersent.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Clears both flags so every opening fetches battle info again, then loads the web views. It
    /// builds the screen at once only when RequestData finds everything cached; otherwise Reset
    /// waits for OnRecivePacket.
    /// </summary>
    public override void Open()
    {
        this.mBattleDataRequst = false;
        this.mResuestInfo = false;

        this.InitRanking();
        this.InitReward();

        if (this.RequestData())
            this.Reset();

        base.Open();
    }

    public override void Close()
    {
        // Frees the preview model that Reset created before the popup closes.
        UIModel.Delete(this.mUIModel);
        base.Close();
    }

    /// <summary>
    /// Checks cached data in a fixed order: character status, partner list, inventory types 1, 2
    /// and 3, info for each equipped partner, then battle info. It sends a request for the first
    /// missing piece and returns false. Each answer comes back through OnRecivePacket, which calls
    /// this again, so the data arrives one piece at a time. It returns true only when nothing in
    /// the chain is missing.
    /// </summary>
    private bool RequestData()
    {
        if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
        {
            // characterStatusID is set to the character being asked for before the request goes
            // out.
            NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;

            PacketCharacterStatusReq req = new PacketCharacterStatusReq();

            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        if (NetDataManager.Instance.PartnerData == null)
        {
            PacketPartnerGetListReq req = new PacketPartnerGetListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        if (!NetDataManager.Instance.item.ContainsKey(1))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;

            req.type = 1;

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        // Inventory type 2 is requested only when CheckNotHaveWeapon returns false. When it
        // returns true, this step is skipped and checking goes on to type 3.
        if (!NetDataManager.Instance.item.ContainsKey(2))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();

            if (!BaseController.CheckNotHaveWeapon())
            {
                req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                req.type = 2;

                Networker.Instance.mIOCPClient.send(req, false);

                return false;
            }
        }

        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;

            req.type = 3;

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        // Only the first equipped partner missing from partnerInfo is requested per call, and
        // processPartnerInfoIDX records which one. Later partners are requested on later passes.
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myEQPartner[i] == null)
                continue;

            if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
            {
                NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;

                PacketPartnerInfoReq req = new PacketPartnerInfoReq();
                req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                req.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;

                Networker.Instance.mIOCPClient.send(req, false);

                return false;
            }
        }

        // This step depends on mResuestInfo rather than on a cached battleInfo, so after every
        // Open battle info is requested once more even if it is already cached.
        if (!this.mResuestInfo)
        {
            PacketBattleInfoReq req = new PacketBattleInfoReq();

            Networker.Instance.mIOCPClient.send(req, false);

            return false;
        }

        // One-day user data is requested without returning false, so the method still returns true
        // and the screen is built without waiting for it. Its answer is not among the packets that
        // call RequestData again.
        if(NetDataManager.Instance.m_PackeOneDayUserData == null)
        {
            PackeOneDayUserDataReq req = new PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(req, false);
        }

        return true;
    }

    /// <summary>
    /// Deletes any existing model, creates a new one bound to the Model texture, and loads the
    /// dummy character for the player's job with the "freecycle01" argument.
    /// </summary>
    private void CreateUIModel()
    {
        UIModel.Delete(this.mUIModel);
        this.mUIModel = null;

        if (this.mUIModel == null)
        {
            this.mUIModel = UIModel.Create();
            this.mUIModel.Init(this.transform.FindChild("Itembox1/Model").GetComponent<UITexture>());
        }

        // The model name is the jobname entry for the player's job with "Dummy" appended.
        this.mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy", "freecycle01", null);
    }

    /// <summary>
    /// 대전   데이터 요청 
    /// </summary>
    private void BattleDataRequst()
    {
        // Without a weapon, no request is sent. A notice popup opens over hidden web views, and
        // closing it shows them again.
        if (BaseController.CheckNotHaveWeapon())
        {
            this.mWebViewRanking.SetVisible(false);
            this.mWebViewReward.SetVisible(false);

            UIContainer container = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
            container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);

            return;
        }

        // A request already pending drops the press. The answer is handled by the second
        // battle-info branch of OnRecivePacket, which sends the match request.
        if (this.mBattleDataRequst)
            return;

        this.mBattleDataRequst = true;

        PacketBattleInfoReq req = new PacketBattleInfoReq();

        Networker.Instance.mIOCPClient.send(req, false);
    }
    /// <summary>
    /// 상대 정보 요청
    /// </summary>
    private void RequestPartnerInfo()
    {
        PacketBattleGetMatchReq req = new PacketBattleGetMatchReq();

        Networker.Instance.mIOCPClient.send(req, false);
    }

    /// <summary>
    /// Records the daily arena achievement, stores "job,clanLV" under the BattleStart key, saves
    /// the player position, and sets game mode, previous, current and added scene. StartLoad is
    /// called last, after every scene field is set.
    /// </summary>
    private void TempBattle()
    {
        dayInfo _LoadDayData = AchivementManager.Instance.LoadDayData();
        _LoadDayData.ArenaClear = AchivementManager.Instance.CheckAchieveComplete(176, _LoadDayData.ArenaClear);
        AchivementManager.Instance.SaveDayData(_LoadDayData, true);
        // For job 2 and clan level 5 the stored string is "2,5".
        BiUtil.SetString("BattleStart", string.Concat(new object[]
		{
			NetDataManager.Instance.playCharacter.Job,
			",",
			NetDataManager.Instance.userData.ClanLV
		}));
        gamemanager.Instance.SavePlayerPos();
        gamemanager.Instance.m_eGameMode = E_GAME_MODE.BATTLE;
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
        gamemanager.Instance.currentscene = "Arena00";
        gamemanager.Instance.addscene = "BattleMode";
        // The tutorial uses a timeout of 0; any other battle uses 5.
        if (TutorialManager.Instance.bTutorialMode)
        {
            gamemanager.Instance.timeOut = 0f;
        }
        else
        {
            gamemanager.Instance.timeOut = 5f;
        }
        loadingscene.StartLoad();
    }
    /// <summary>
    /// A horizontal drag on the Model object rotates the preview by the negated x delta; vertical
    /// movement is ignored.
    /// </summary>
    public override void OnDrag(GameObject go, Vector2 delta)
    {
        if (go.name == "Model")
        {
            this.mUIModel.Rotate(-delta.x);
        }

        base.OnDrag(go, delta);
    }

    /// <summary>
    /// Every click is dropped until the first battle-info answer has set mResuestInfo, because the
    /// start button's behaviour depends on the battle flag that answer carries.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        if (!this.mResuestInfo)
            return;

        int count = UIEventListenerSM.Get(go).Count;

        GameObject itembox1 = this.transform.FindChild("Itembox1").gameObject;

        // Matches names Equip0 up to Equip(n-1), where n is the Itembox1 child count. It hides the
        // web views, opens the partner equip popup and calls base.OnClick, then returns so the
        // switch below is skipped.
        for (int i = 0; i < itembox1.transform.childCount; i++)
        {
            if (go.name == "Equip" + i)
            {
                this.mWebViewRanking.SetVisible(false);
                this.mWebViewReward.SetVisible(false);

                UIContainer pop = BiSingleton<UIMgr>.Instance.OpenPopUp("PartnerEquipUI", true);

                base.OnClick(go);
                return;
            }
        }

        switch (go.name)
        {
            case "Btn_Start":

                // The tutorial start skips the server match and builds the opponent locally from
                // the local player's class table entry and the player's own equipped partners.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    if (TutorialManager.Instance.Step == 14)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                    }

                    mBattleDataRequst = false;
                    
                    // The opponent has CIDX 0, a localized name, the local player's level and a
                    // fixed BP of 1000.
                    BattleData data = new BattleData();
                    data.CIDX = 0;
                    data.CName = BiLocalization.Get(100495);
                    data.AccountLV = (short)gamemanager.Instance.localplayer.m_Level;
                    data.BP = 1000;
                    
                    PlayerBinaryData user = new PlayerBinaryData();
                    
                    user.ver = 0;
                    user.job = (byte)gamemanager.Instance.localplayer.player;
                    user.lv = gamemanager.Instance.localplayer.m_Level;
                    CharStatusData cclass = DataLoader.m_CharStatusDataList.GetData((int)gamemanager.Instance.localplayer.player);

                    CharacterBinaryData bdata = new CharacterBinaryData();

                    bdata.version = 0;

                    // Each main stat is the base ability plus the per-level increase times the
                    // level, times 100, then scaled. For example, base Str 10, increase 2 and
                    // level 5 give 20, then 2000, then 600 after the 0.3 factor. Dex and Vit use
                    // 0.1 and Int uses 0.3.
                    bdata.Str = (ushort)cclass.Ability[0];
                    bdata.Str += (ushort)(cclass.StrengthIncPerLevel * (gamemanager.Instance.localplayer.m_Level));
                    bdata.Str *= 100;
                    bdata.Str = (ushort)(bdata.Str * 0.3f);

                    bdata.Dex = (ushort)cclass.Ability[1];
                    bdata.Dex += (ushort)(cclass.AgilityIncPerLevel * (gamemanager.Instance.localplayer.m_Level));
                    bdata.Dex *= 100;
                    bdata.Dex = (ushort)(bdata.Dex * 0.1f);

                    bdata.Vit = (ushort)cclass.Ability[2];
                    bdata.Vit += (ushort)(cclass.VitalityIncPerLevel * (gamemanager.Instance.localplayer.m_Level));
                    bdata.Vit *= 100;
                    bdata.Vit = (ushort)(bdata.Vit * 0.1f);

                    bdata.Int = (ushort)cclass.Ability[3];
                    bdata.Int += (ushort)(cclass.IntelligencIncPerLevel * (gamemanager.Instance.localplayer.m_Level));
                    bdata.Int *= 100;
                    bdata.Int = (ushort)(bdata.Int * 0.3f);

                    // The remaining fields come from Ability indices 4 to 15 and the class weight
                    // and blow chance. MoveSpeed is fixed at 4 and Dodge at 0.
                    bdata.MoveSpeed = 4;
                    bdata.KnockDist = (ushort)cclass.Ability[4];
                    bdata.DownPW = (ushort)cclass.Ability[5];
                    bdata.Wgt = (ushort)cclass.Weight;
                    bdata.Dodge = 0;
                    bdata.BlowChance = (ushort)cclass.BlowChance;
                    bdata.StunP = (ushort)cclass.Ability[6];
                    bdata.KnocP = (ushort)cclass.Ability[7];
                    bdata.PoisP = (ushort)cclass.Ability[8];
                    bdata.PearP = (ushort)cclass.Ability[9];
                    bdata.Fre = (short)cclass.Ability[10];
                    bdata.Ire = (short)cclass.Ability[11];
                    bdata.Tre = (short)cclass.Ability[12];
                    bdata.Pre = (short)cclass.Ability[13];
                    bdata.Hre = (short)cclass.Ability[14];
                    bdata.Dre = (short)cclass.Ability[15];

                    // These fields are then multiplied by 100, like the main stats but without a
                    // scaling factor; Dodge stays 0.
                    bdata.KnockDist *= 100;
                    bdata.DownPW *= 100;
                    bdata.Wgt *= 100;
                    bdata.Dodge *= 100;
                    bdata.BlowChance *= 100;
                    bdata.StunP *= 100;
                    bdata.KnocP *= 100;
                    bdata.PoisP *= 100;
                    bdata.PearP *= 100;
                    bdata.Fre *= 100;
                    bdata.Ire *= 100;
                    bdata.Tre *= 100;
                    bdata.Pre *= 100;
                    bdata.Hre *= 100;
                    bdata.Dre *= 100;

                    user.userData = bdata;

                    // The eight costume parts are copied from localplayerparts. The four active
                    // skills, their levels and the four passive skills stay zero-filled.
                    user.custume = new int[8];
                    user.activeskills = new short[4];
                    user.activeskillsLevel = new byte[4];
                    user.passiveskills = new short[4];
                    user.custume[0] = gamemanager.Instance.localplayerparts[0];
                    user.custume[1] = gamemanager.Instance.localplayerparts[1];
                    user.custume[2] = gamemanager.Instance.localplayerparts[2];
                    user.custume[3] = gamemanager.Instance.localplayerparts[3];
                    user.custume[4] = gamemanager.Instance.localplayerparts[4];
                    user.custume[5] = gamemanager.Instance.localplayerparts[5];
                    user.custume[6] = gamemanager.Instance.localplayerparts[6];
                    user.custume[7] = gamemanager.Instance.localplayerparts[7];
                    
                    data.user = user;

                    // Partner arrays hold six entries and index i matches myEQPartner. Slots that
                    // are empty or whose partner has no cached info keep code 0, level 0 and a
                    // null pet entry.
                    PartnerBinaryData partnerData = new PartnerBinaryData();

                    partnerData.ver = 0;
                    partnerData.pCode = new int[6];
                    partnerData.pLv = new short[6];
                    partnerData.petData = new Net.PetBinaryData[6];

                    for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
                    {
                        PacketPartnerInfoAns ans = null;

                        if (NetDataManager.Instance.myEQPartner[i] == null)
                            continue;

                        NetDataManager.Instance.partnerInfo.TryGetValue(NetDataManager.Instance.myEQPartner[i].IDX, out ans);

                        if (ans != null)
                        {
                            Net.PetBinaryData per = new Net.PetBinaryData();

                            per.version = 0;
                            per.Atk = ans.Atk;
                            per.Def = ans.Def;
                            // Str, Dex, Vit and Int add AllStat and divide by 100 with truncation,
                            // so Str 1500 with AllStat 500 gives 20. Cri, CriAtk and Dodge are
                            // divided by 100 as well, and each resistance adds Allre.
                            per.Str = (ushort)((ans.Str + ans.AllStat) / 100f);
                            per.Dex = (ushort)((ans.Dex + ans.AllStat) / 100f);
                            per.Vit = (ushort)((ans.Vit + ans.AllStat) / 100f);
                            per.Int = (ushort)((ans.Int + ans.AllStat) / 100f);
                            per.Cri = (ushort)((ans.Cri) / 100f);
                            per.CriAtk = (ushort)((ans.CriAtk) / 100f);
                            per.Dodge = (ushort)((ans.Dodge) / 100f);
                            per.AtkDelay = (ushort)(ans.AtkDelay);
                            per.Fre = (short)(ans.Fre + ans.Allre);
                            per.Ire = (short)(ans.Ire + ans.Allre);
                            per.Tre = (short)(ans.Tre + ans.Allre);
                            per.Pre = (short)(ans.Pre + ans.Allre);
                            per.Hre = (short)(ans.Hre + ans.Allre);
                            per.Dre = (short)(ans.Dre + ans.Allre);
                            per.MoveSpeed = (ushort)(ans.MoveSpeed);
                            per.LifeArb = (ushort)(ans.LifeArb);

                            per.AtkSpeed = (ushort)(ans.AtkSpeed);
                            per.KnockDist = (ushort)(ans.KnockDist);
                            per.DownPW = (ushort)(ans.DownPW);
                            per.StunP = (ushort)(ans.StunP);
                            per.KnocP = (ushort)(ans.KnocP);
                            per.PoisP = (ushort)(ans.PoisP);
                            per.PearP = (ushort)(ans.PearP);
                            // HP is scaled to 30 percent, so 10000 becomes 3000.
                            per.HP = (uint)(ans.HP * 0.3f);
                            per.CriDef = (ushort)(ans.CriDef);
                            per.CoolDown = (ushort)(ans.CoolDown);
                            // Percentage bonuses are in units of 1/10000. The bonus is stat times
                            // Per divided by 10000, truncated, then multiplied by 0.3 and added:
                            // Atk 200 with PerAtk 1500 gives 30, then 9, then 209. Str to Int use
                            // the values already divided above.
                            per.Atk = (ushort)(per.Atk + ((ushort)((per.Atk * ans.PerAtk) / 10000.0f) * 0.3f));
                            per.Def = (ushort)(per.Def + ((ushort)((per.Def * ans.PerDef) / 10000.0f) * 0.3f));
                            per.Str = (ushort)(per.Str + ((ushort)((per.Str * ans.PerStr) / 10000.0f) * 0.3f));
                            per.Dex = (ushort)(per.Dex + ((ushort)((per.Dex * ans.PerDex) / 10000.0f) * 0.3f));
                            per.Vit = (ushort)(per.Vit + ((ushort)((per.Vit * ans.PerVit)  / 10000.0f) * 0.3f));
                            per.Int = (ushort)(per.Int + ((ushort)((per.Int * ans.PerInt) / 10000.0f) * 0.3f));
                            // Recovery, PCAtk, PCDef and IgnoreDef are each scaled to 30 percent.
                            per.Recovery = (ushort)(ans.Recovery * 0.3f);
                            per.PCAtk = (ushort)(ans.PCAtk * 0.3f);
                            per.PCDef = (ushort)(ans.PCDef * 0.3f);
                            per.IgnoreDef = (ushort)(ans.IgnoreDef * 0.3f);

                            partnerData.pCode[i] = NetDataManager.Instance.myEQPartner[i].Code;
                            partnerData.pLv[i] = NetDataManager.Instance.myEQPartner[i].AbilityLV;
                            partnerData.petData[i] = per;
                        }
                    }

                    data.partnerData = partnerData;
                    // The fabricated opponent goes into battleData before TempBattle switches
                    // scenes.
                    NetDataManager.Instance.battleData = data;

                    TempBattle();
                }
                else if (this.m_eBattleFlag == E_BATTLEFLAG.Battle)
                {
                    BattleDataRequst();
                }
                else if (this.m_eBattleFlag == E_BATTLEFLAG.Account)
                {
                    // Account flag shows a notice instead of starting; the web views come back
                    // when it closes.
                    this.mWebViewRanking.SetVisible(false);
                    this.mWebViewReward.SetVisible(false);
                    
                    UIContainer container = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100496), null);
                    container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
                }
                else if (this.m_eBattleFlag == E_BATTLEFLAG.Reward)
                {
                    // Reward flag sends a reward claim; its answer opens the confirmation popup in
                    // OnRecivePacket.
                    PacketBattleGetRewardReq req = new PacketBattleGetRewardReq();

                    Networker.Instance.mIOCPClient.send(req, false);
                }
                else if (this.m_eBattleFlag == E_BATTLEFLAG.FireWall)
                {
                    this.mWebViewRanking.SetVisible(false);
                    this.mWebViewReward.SetVisible(false);

                    UIContainer container = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100497), null);
                    container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
                }
                break;
            case "Btn_Check0":
                this.DisplayLeaderboard();
                break;
            case "Btn_Check1":
                this.DisplayRewardBoard();
                break;
            case "Btn_Question":
                this.mWebViewRanking.SetVisible(false);
                this.mWebViewReward.SetVisible(false);

                UIContainer helpui = BiSingleton<UIMgr>.Instance.OpenPopupPopup("HelpUI");
                helpui.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
                // Returns before base.OnClick, unlike the other cases.
                return;
            case "Btn_Token":
                // shopType is assigned before InitList is called on the opened shop.
                TokenShopUI coinCharge = BiSingleton<UIMgr>.Instance.OpenPopUp("TokenShopUI", true) as TokenShopUI;
                coinCharge.shopType = 4;
                coinCharge.InitList();
                break;
        }
        base.OnClick(go);
    }

    /// <summary>
    /// The id is compared with the negated match-request id. A failed match request clears
    /// mBattleDataRequst so the start button can send again.
    /// </summary>
    public override void OnErrorPacket(short id, short errorDetail)
    {
        if (id == (short)(-PacketBattleGetMatchReq.getid()))
        {
            this.mBattleDataRequst = false;
        }

        // For this error detail, the web views are hidden and the popup currently shown gets the
        // handler that restores them on close.
        if (errorDetail == -2968)
        {
            this.mWebViewRanking.SetVisible(false);
            this.mWebViewReward.SetVisible(false);

            UIContainer container = BiSingleton<UIMgr>.Instance.currentPopupPopup;
            container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
        }

        base.OnErrorPacket(id, errorDetail);
    }

    /// <summary>
    /// Rebuilds the model, the partner slots and the battle record, in that order, then calls
    /// base.Reset. It is reached only after RequestData has returned true.
    /// </summary>
    public override void Reset()
    {
        this.CreateUIModel();
        this.InitPartnerInfo();
        this.InitBattleInfo();
        base.Reset();
    }

    public override void OnRecivePacket(int packet)
    {
        // Answers to the data-chain requests call RequestData again, which sends the next request
        // or, when everything is cached, builds the screen.
        if (PacketCharacterStatusReq.getid() == packet ||
            PacketPartnerGetListReq.getid() == packet ||
            PacketInventoryItemListAns.getid() == packet ||
            PacketPartnerInfoAns.getid() == packet)
        {
            if (this.RequestData())
            {
                this.Reset();
            }
        }
        else if (PacketBattleInfoAns.getid() == packet)
        {
            // The first battle-info answer sets mResuestInfo and maps the flag. It then calls
            // RequestData, which now gets past the battle-info step, and relabels the start
            // button.
            if (!this.mResuestInfo)
            {
                this.mResuestInfo = true;

                switch (NetDataManager.Instance.battleInfo.BattleFlag)
                {
                    case 1: this.m_eBattleFlag = E_BATTLEFLAG.Battle;
                        break;
                    case 2: this.m_eBattleFlag = E_BATTLEFLAG.Account;
                        break;
                    case 3: this.m_eBattleFlag = E_BATTLEFLAG.Reward;
                        break;
                    case 4: 
                        this.m_eBattleFlag = E_BATTLEFLAG.FireWall;
                        break;
                }

                if (this.RequestData())
                {
                    this.Reset();
                }

                // Under the Reward flag the start button shows the claim text and hides the token
                // cost; under every other flag it shows the challenge text and the token cost.
                if(this.m_eBattleFlag == E_BATTLEFLAG.Reward)
                {
                    this.transform.FindChild("Status/Btn_Start/Lab_Challenge").GetComponent<UILabel>().text = string.Empty;
                    this.transform.FindChild("Status/Btn_Start/Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(100614);
                    this.transform.FindChild("Status/Btn_Start/UseToken").gameObject.SetActive(false);
                }
                else
                {
                    this.transform.FindChild("Status/Btn_Start/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100739);
                    this.transform.FindChild("Status/Btn_Start/Lab_Reward").GetComponent<UILabel>().text = string.Empty;
                    this.transform.FindChild("Status/Btn_Start/UseToken").gameObject.SetActive(true);
                }

            }
            else if (this.mBattleDataRequst)
            {
                switch (NetDataManager.Instance.battleInfo.BattleFlag)
                {
                    case 1: this.m_eBattleFlag = E_BATTLEFLAG.Battle;
                        break;
                    case 2: this.m_eBattleFlag = E_BATTLEFLAG.Account;
                        break;
                    case 3: this.m_eBattleFlag = E_BATTLEFLAG.Reward;
                        break;
                    case 4:
                        this.m_eBattleFlag = E_BATTLEFLAG.FireWall;
                        break;
                }

                if (this.m_eBattleFlag == E_BATTLEFLAG.Battle)
                {
                    PacketBattleGetMatchReq req = new PacketBattleGetMatchReq();

                    Networker.Instance.mIOCPClient.send(req, false);
                }
                else
                {
                    this.mBattleDataRequst = false;
                    this.mWebViewRanking.SetVisible(false);
                    this.mWebViewReward.SetVisible(false);
                    
                    UIContainer container = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100496), null);
                    container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
                }
            }
        }
        else if (PacketBattleGetMatchAns.getid() == packet)
        {
            // Clears the pending state and starts the battle scene; TempBattle does not read this
            // answer itself.
            this.mBattleDataRequst = false;
            TempBattle();
        }
        else if (PacketBattleGetRewardAns.getid() == packet)
        {
            this.mWebViewRanking.SetVisible(false);
            this.mWebViewReward.SetVisible(false);

            UIContainer container = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100500), null);
            container.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
        }
        else if (PacketChargeStaminaAns.getid() == packet)
        {
            // After a stamina charge, the one-day data and the charge cost list are both requested
            // again.
            PackeOneDayUserDataReq req = new PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(req, false);

            PackeChargeCostListReq costReq = new PackeChargeCostListReq();
            Networker.Instance.mIOCPClient.send(costReq, false);
        }

        // Every packet is also passed to the base handler, including the ones handled above.
        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Registered as the close handler of the notice, help, ranking and reward popups, so the web
    /// views hidden before opening them become visible again.
    /// </summary>
    private void WebPopupClose()
    {
        this.mWebViewRanking.SetVisible(true);
        this.mWebViewReward.SetVisible(true);
    }

    private void DisplayLeaderboard()
    {
        // Under the FireWall flag the leaderboard popup is not opened; DisplayRewardBoard has no
        // such check.
        if (this.m_eBattleFlag == E_BATTLEFLAG.FireWall)
            return;

        this.mWebViewRanking.SetVisible(false);
        this.mWebViewReward.SetVisible(false);

        UIContainer pop = BiSingleton<UIMgr>.Instance.OpenPopupPopup("BattleRankingUI");
        pop.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
    }
    private void DisplayRewardBoard()
    {
        this.mWebViewRanking.SetVisible(false);
        this.mWebViewReward.SetVisible(false);

        UIContainer pop = BiSingleton<UIMgr>.Instance.OpenPopupPopup("BattleRewardUI");
        pop.onClose += new UIContainer.deletgateClose(this.WebPopupClose);
    }

    /// <summary>
    /// BP is shown as the current value and "/" plus the maximum, so 3 of 10 reads "3" and "/10".
    /// The token label shows Apoint.
    /// </summary>
    public override void OnUserInfoReset()
    {
        BattleUI.m_BpNow.text = NetDataManager.Instance.userData.bp.ToString();
        BattleUI.m_BpMax.text = "/" + NetDataManager.Instance.userData.Maxbp;
        string text = NetDataManager.Instance.userData.Apoint.ToString();
        this.transform.FindChild("Status/Bg/Token/Label").GetComponent<UILabel>().text = text;

        base.OnUserInfoReset();
    }
}
