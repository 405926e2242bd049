/*
 * Plays out the reward screen for a repeated quest run, one page per run, and lets the player page
 * back through the results afterwards. Open sends the first reward request through
 * SendPackReqReward, fetching the quest list first if it is empty. Each reward answer starts
 * ShowRewardItemPage, which fills the status labels and six item slots. It then either requests
 * the next run or, on the last page, enables the arrows and the result button. The static
 * m_QuestID and m_MaxRunCnt must be set before Open, and every page reads its items from
 * NetDataManager's m_PackeQuestAutoClearReq at the page index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net;
using System.Text;
public class RaidSuccessPopupUI : UIContainer
{
    /// <summary>
    /// Quest whose runs are requested; static, so it must be assigned before the popup opens.
    /// </summary>
    public static int m_QuestID = 0;

    /// <summary>
    /// Run number sent with each request, raised by one on every reward answer, so the first
    /// request sends 1 and the second sends 2.
    /// </summary>
    byte m_RunCount = 1;

    /// <summary>
    /// Number of runs, which is also the number of result pages; 1 or less hides the page
    /// indicator.
    /// </summary>
    public static int m_MaxRunCnt;

    /// <summary>
    /// Pause in seconds between revealing successive item slots, so six slots take about 1.2
    /// seconds.
    /// </summary>
    float m_NextItemDelay = 0.2f;

    /// <summary>
    /// Index of the page being shown, from 0 to m_MaxRunCnt - 1; it also indexes Dots and the
    /// stored reward answers.
    /// </summary>
    int m_RewardItemPageCnt;
    /// <summary>
    /// Index of the next slot ShowRewardItem fills on the current page, from 0 up to 6.
    /// </summary>
    int m_RewardItemCnt;

    bool m_bSuccess;

    /// <summary>
    /// Page indicator dots in order, so Dots[0] marks page 0; Light is moved onto the dot of the
    /// current page.
    /// </summary>
    List<GameObject> Dots = new List<GameObject>();

    GameObject Light;

    public override void Init()
    {
        SetBtn();
        InitCtrl();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();

        transform.FindChild("AniPanel/Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(201252);
        transform.FindChild("AniPanel/Status/Lab_Clan").GetComponent <UILabel>().text = BiLocalization.Get(100635);
        transform.FindChild("AniPanel/Status/Lab_Exp").GetComponent <UILabel>().text = BiLocalization.Get(101024);
        transform.FindChild("AniPanel/Status/Lab_Reward").GetComponent <UILabel>().text = BiLocalization.Get(201251);
        transform.FindChild("AniPanel/Status/Lab_Item").GetComponent <UILabel>().text = BiLocalization.Get(101018);
        transform.FindChild("AniPanel/Btn_Result/Label").GetComponent <UILabel>().text = BiLocalization.Get(100032);
    }

    public override void Open()
    {
		Light = transform.FindChild ("AniPanel/Item/Page Indicator/GameObject/Light").gameObject;

		Dots.Clear ();
		// Looks up Dot1 to Dot11 and keeps only those that exist, so pages past the last dot leave
		// Light where it was.
		for (int i = 1; i < 12; ++i) {
			Transform ret = transform.FindChild("AniPanel/Item/Page Indicator/GameObject/Dot"+i);
			if(ret != null) Dots.Add(ret.gameObject);
		}

        // The arrows stay disabled and the result button hidden until the last page has finished
        // playing.
        transform.FindChild("AniPanel/Item/Page Indicator/Btn_Left").GetComponent<BoxCollider>().enabled = false;
        transform.FindChild("AniPanel/Item/Page Indicator/Btn_Right").GetComponent<BoxCollider>().enabled = false;

        transform.FindChild("AniPanel/Btn_Result").gameObject.SetActive(false);

        if (m_MaxRunCnt <= 1)
        {
            transform.FindChild("AniPanel/Item/Page Indicator").gameObject.SetActive(false);
        }

        // With no quest list yet, the request waits for the PacketQuestListAns handled in
        // OnRecivePacket.
        if(RequestData())
        {
            SendPackReqReward(m_QuestID);
        }
    }

    /// <summary>
    /// Returns true when the quest list is loaded; otherwise it requests the list and returns false
    /// so the caller waits.
    /// </summary>
    private bool RequestData()
    {
        if (NetDataManager.Instance.questList.Count == 0)
        {
            PacketQuestListReq req = new PacketQuestListReq();
            Networker.Instance.mIOCPClient.send(req);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike Close, this also clears the quest list, so the next Open requests it again before
    /// asking for rewards.
    /// </summary>
    public override void Diconnected()
    {
        StopAllCoroutines();

        NetDataManager.Instance.item.Clear();
        NetDataManager.Instance.PartnerData = null;
        NetDataManager.Instance.m_PackeQuestAutoClearReq.Clear();
        NetDataManager.Instance.questList.Clear();

        BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);

        base.Diconnected();
    }
    
    public override void Close()
    {
        StopAllCoroutines();

        NetDataManager.Instance.item.Clear();
        NetDataManager.Instance.PartnerData = null;
        NetDataManager.Instance.m_PackeQuestAutoClearReq.Clear();

        base.Close();
    }

    /// <summary>
    /// The arrows step through pages already played, clamping at both ends: Left on page 0 goes to
    /// -1 and is reset to 0 without redrawing, and Right on the last page is reset to m_MaxRunCnt -
    /// 1.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        int clickCnt = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Left")
        {
            --m_RewardItemPageCnt;

            if (m_RewardItemPageCnt >= 0)
            {
                // Redraws the six slots of the earlier page from its stored answer; the slots are
                // not cleared first.
                SetPageRewardItemObj(m_RewardItemPageCnt);

				if(Dots.Count > m_RewardItemPageCnt)
				{
					Light.transform.localPosition = Dots[m_RewardItemPageCnt].transform.localPosition;
				}
            }
            else
            {
                m_RewardItemPageCnt = 0;
            }
        }
        else if (go.name == "Btn_Right")
        {
            ++m_RewardItemPageCnt;

            if (m_RewardItemPageCnt < m_MaxRunCnt)
            {
                SetPageRewardItemObj(m_RewardItemPageCnt);

				if(Dots.Count > m_RewardItemPageCnt)
				{
					Light.transform.localPosition = Dots[m_RewardItemPageCnt].transform.localPosition;
				}
            }
            else
            {
                m_RewardItemPageCnt = m_MaxRunCnt-1;
            }

        }
        else if (go.name == "Btn_Result")
        {
            // Leaving the result screen relocks buttons by clan level and ends tutorial mode when
            // the current UI is a GameUI; if the tutorial check passes, every popup is closed and
            // the level guide is checked.
            GameUI gUI = BiSingleton<UIMgr>.Instance.currentUI as GameUI;

            if (gUI != null)
            {
                gUI.LockBtnByClanLevel();

                TutorialManager.Instance.bTutorialMode = false;

                if (GameUI.CheckTutorial())
                {
                    BiSingleton<UIMgr>.Instance.CloseAllPopup();

                    GameUI.CheckGuideByReachLevel();
                }
            }

            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
        }
    }

    /// <summary>
    /// A reward answer advances the run counter and plays the next page; a quest list answer
    /// retries the pending reward request.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (packet == PackeQuestAutoClearAns.getid())
        {
            ++m_RunCount;
            SetCtrl();
        }
        else if (packet == PacketQuestListAns.getid())
        {
            if (RequestData())
            {
                SendPackReqReward(m_QuestID);
            }
        }
    }

    public override void OnErrorPacket(short id, short errorDetail)
    {
        // Error ids arrive as the negated packet id, so only failures of the reward request are
        // handled here. The popup closes, then each listed error detail opens an OK/Cancel prompt
        // whose OK handler opens the matching shop or offers an AP charge; the base handler still
        // runs afterwards for every error.
        if (PackeQuestAutoClearAns.getid() == -id)
        {
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);

            switch (errorDetail)
            {
                case -2997: BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100267), new OkPopupUI.OkPopUpClickOn(PopUpEquipCheck)); break;
                case -2996: BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100270), new OkPopupUI.OkPopUpClickOn(PopUpConsumableCheck)); break;
                case -2945: BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100271), new OkPopupUI.OkPopUpClickOn(PopUpPartnerCheck)); break;
                case -2969:
                    // The message shows the cost of the next charge, looked up at APCnt + 1,
                    // together with APCnt itself; with APCnt 2 the cost is taken from the third
                    // charge entry.
                    int getApCnt = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
                    int Consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, getApCnt+1).Consume;

                    StringBuilder apMentBuilder = new StringBuilder();
                    apMentBuilder.AppendFormat(BiLocalization.Get(201254), (Consume).ToString(), getApCnt);

                    string apMent = apMentBuilder.ToString();

                    BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(apMent, BiLocalization.Get(100758), BiLocalization.Get(100839), new OkPopupUI.OkPopUpClickOn(PopUpCashCheck)); break;
            }
        }

        base.OnErrorPacket(id, errorDetail);
    }

    /// <summary>
    /// On OK, removes entry 1 from the item data before opening the equipment shop as a nested
    /// popup; Cancel does nothing.
    /// </summary>
    void PopUpEquipCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            NetDataManager.Instance.item.Remove(1);

            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("EquipShopUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// On OK, removes entry 3 from the item data and opens the consumable shop as a nested popup.
    /// </summary>
    void PopUpConsumableCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            NetDataManager.Instance.item.Remove(3);

            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ConsumableShopUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// On OK, drops the cached partner data and opens the partner shop as a nested popup.
    /// </summary>
    void PopUpPartnerCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            NetDataManager.Instance.PartnerData = null;

            GamePopupUI popup = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerShopUI") as GamePopupUI;
            popup.SetPopupPopup(true);
        }
    }

    /// <summary>
    /// Recomputes the same next-charge cost shown in the prompt. With too little cash it only shows
    /// a message; otherwise it records the AP charge type and sends the charge request.
    /// </summary>
    void PopUpCashCheck(OkPopupUI.Button state)
    {
        if (state == OkPopupUI.Button.OK)
        {
            int getApCnt = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
            int Consume = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, getApCnt+1).Consume;

            if (NetDataManager.Instance.userData.Cash < Consume)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
            }
            else
            {
                NetDataManager.Instance.ChargeType = (int)E_CHARGE_COST_TYPE.Ap;

                PacketChargeStaminaReq req = new PacketChargeStaminaReq();
                req.ChargeType = (int)E_CHARGE_COST_TYPE.Ap;
                Networker.Instance.mIOCPClient.send(req);
            }
        }
    }

	List<GameObject> Items = new List<GameObject>();
    /// <summary>
    /// Wires both arrows and the result button to OnClick, and collects the item slot objects under
    /// AniPanel/Item into Items.
    /// </summary>
    void SetBtn()
    {
        Transform tr = transform.FindChild("AniPanel/Item/Page Indicator/Btn_Left");
        UIEventListenerSM.Get(tr.gameObject).onClick = this.OnClick;

        tr = transform.FindChild("AniPanel/Item/Page Indicator/Btn_Right");
        UIEventListenerSM.Get(tr.gameObject).onClick = this.OnClick;

        tr = transform.FindChild("AniPanel/Btn_Result");
        UIEventListenerSM.Get(tr.gameObject).onClick = this.OnClick;

        tr = transform.FindChild("AniPanel/Item");
		Items = SetChildBtnList(tr.gameObject, "Item");
    }

    /// <summary>
    /// Blanks the gold, EXP and level labels and empties the EXP bar so nothing shows before the
    /// first answer.
    /// </summary>
    void InitCtrl()
    {
        transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>().text   = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/Lev").GetComponent<UILabel>().text    = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text    = string.Empty;
        transform.FindChild("AniPanel/Status/ExpBar").GetComponent<UISlider>().value         = 0f;
    }

    /// <summary>
    /// Blanks the status display, then starts playing the page for the answer just received.
    /// </summary>
    void SetCtrl()
    {
        transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>().text   = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/Lev").GetComponent<UILabel>().text    = string.Empty;
        transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text    = string.Empty;
        transform.FindChild("AniPanel/Status/ExpBar").GetComponent<UISlider>().value         = 0f;

        StartCoroutine(ShowRewardItemPage());
    }

	/// <summary>
	/// Resets every slot to the empty icon with no name, count or grade.
	/// </summary>
	void ClearRewardItemObj()
	{
		for(int i = 0; i < Items.Count; ++i)
		{
			Items[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
			Items[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
			Items[i].transform.FindChild("Lab_Top/Count").GetComponent<UILabel>().text = string.Empty;
			Items[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
		}
	}

    /// <summary>
    /// Fills one slot from the stored answer of the given page. An index beyond the slot count or
    /// an item code of 0 leaves the slot as it was. Codes found in the item list are shown as
    /// items; any others are looked up as pets.
    /// </summary>
    void SetRewardItemObj(int Page, int ItemIndex)
    {
		if(Items.Count <= ItemIndex)
		{
			return;
		}

		Transform hIcon = Items[ItemIndex].transform;

		int itemId = NetDataManager.Instance.m_PackeQuestAutoClearReq[Page].itemCode[ItemIndex];

		if(itemId == 0)
			return;

		if (gamemanager.Instance.itemlist.ContainsKey(itemId))
		{
			Item getItemInfo = gamemanager.Instance.itemlist[itemId];

			hIcon.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + getItemInfo.iconfilename);

			string strName = string.Empty;
			strName += getItemInfo.name.ToString();

			// Names longer than six characters are cut to six and given "..": an eight-character
			// name keeps its first six characters.
			if(strName.Length > 6)
			{
				string tmpstr = (strName.Substring(0, 6) + "..");
				hIcon.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = tmpstr;
			}
			else
			{
				hIcon.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = strName;
			}

			hIcon.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(getItemInfo.grade);

            // Item ids from 500000 up to 599999 set a main menu flag and update the EquipCollect_5
            // group achievement.
            if (getItemInfo.id >= 500000 && getItemInfo.id < 600000)
            {
                BiUtil.SetInt("MainMenu_bClicked_Btn_Hollow", 1);

                var achieveInfo = AchivementManager.Instance.LoadAchieveData();

                achieveInfo.HoildomCnt = AchivementManager.Instance.CheckGroupComplete((int)AchievementList.EquipCollect_5, achieveInfo.HoildomCnt);
                AchivementManager.Instance.SaveAchieveData(achieveInfo);
            }

			// Only these three ids show a count, taken from expPosionCnt of the page's answer;
			// every other item shows none.
			if(getItemInfo.id == 300115 || getItemInfo.id == 300116 || getItemInfo.id == 300117)
			{
				hIcon.FindChild("Lab_Top/Count").GetComponent<UILabel>().text = "X" + NetDataManager.Instance.m_PackeQuestAutoClearReq[Page].expPosionCnt.ToString();
			}
			else
			{
				hIcon.FindChild("Lab_Top/Count").GetComponent<UILabel>().text = string.Empty;
			}

            BiUtil.SetInt("MainMenu_bClicked_Btn_Hero", 1);

            // Grade 5 updates the SItemCollect group; grade 6 updates SSItemCollect and the weekly
            // SSItemGet entry. These updates, the flags and the pet collection run on every call,
            // so they also run when a page is redrawn from the arrows.
            switch (getItemInfo.grade) 
            {
                case 5:
                    var achieveInfo = AchivementManager.Instance.LoadAchieveData();

                    achieveInfo.SItemCollect = AchivementManager.Instance.CheckGroupComplete((int)AchievementList.SItemCollect, achieveInfo.SItemCollect);
                    AchivementManager.Instance.SaveAchieveData(achieveInfo); 
                    break;

                case 6:
                    var achieveInfo2 = AchivementManager.Instance.LoadAchieveData();

                    achieveInfo2.SSItemCollect = AchivementManager.Instance.CheckGroupComplete((int)AchievementList.SSItemCollect, achieveInfo2.SSItemCollect);
                    AchivementManager.Instance.SaveAchieveData(achieveInfo2);

                    var weedAchieveInfo = AchivementManager.Instance.LoadWeekData();

                    weedAchieveInfo.SSItemGet = AchivementManager.Instance.CheckAchieveComplete((int)AchievementList.Week_SSItemGet, weedAchieveInfo.SSItemGet);
                    AchivementManager.Instance.SaveWeekData(weedAchieveInfo);
                    break;
            }
		}
		else
		{
			// A pet shows its full, untruncated name and is added to the pet collection. A code
			// that is neither an item nor a pet keeps the empty slot.
			PetData petData = DataLoader.m_PetDataList.GetData(itemId);

			if(petData != null)
			{
				hIcon.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + petData.iconFileName);

				hIcon.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = petData.Name;

				hIcon.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);

                BiSingleton<CollectionManager>.Instance.NewPetCollection(petData.ID);

                BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);

                var achieveInfo = AchivementManager.Instance.LoadAchieveData();

                achieveInfo.PetCollect = AchivementManager.Instance.CheckGroupComplete((int)AchievementList.PetCollect, achieveInfo.PetCollect);
                AchivementManager.Instance.SaveAchieveData(achieveInfo);
			}

			hIcon.FindChild("Lab_Top/Count").GetComponent<UILabel>().text = string.Empty;
		}
    }

    /// <summary>
    /// Redraws all six slots of a page at once, without the reveal delay.
    /// </summary>
    void SetPageRewardItemObj(int Page)
    {
		for(int i = 0; i < 6; ++i)
		{
			SetRewardItemObj(Page, i);
		}
    }

    IEnumerator ShowRewardTotalItem()
    {
        m_RewardItemPageCnt = 0;
        m_RewardItemCnt = 0;

        ClearRewardItemObj();

		if(Dots.Count > m_RewardItemPageCnt)
		{
			Light.transform.localPosition = Dots[m_RewardItemPageCnt].transform.localPosition;
		}

        while (m_RewardItemPageCnt < m_MaxRunCnt)
        {
            yield return StartCoroutine(ShowRewardItemPage());
        }
    }

    /// <summary>
    /// Plays one page: clears the slots, marks the page's dot, fills the status block, waits 0.3
    /// seconds, then reveals six slots one by one. It then requests the next run or finishes the
    /// screen.
    /// </summary>
    IEnumerator ShowRewardItemPage()
    {
        m_RewardItemCnt = 0;

		ClearRewardItemObj();

        if (Dots.Count > m_RewardItemPageCnt)
        {
            Light.transform.localPosition = Dots[m_RewardItemPageCnt].transform.localPosition;
        }

		// Gold and EXP default to the quest table values and are replaced by the player's quest
		// entry when findquest returns one.
		QuestData qData = DataLoader.m_QuestDataList.GetData(m_QuestID);
		Quest q = NetDataManager.Instance.findquest(m_QuestID);
        int gold = qData.m_rewardgold;
        int exp = qData.m_rewardexp;

		if(q != null)
		{
            gold                   = q.Gold;
            exp                    = q.EXP;
		}

		transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>().text   = gold.ToString();
		transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>().text = exp.ToString();
        int beforeLevel = NetDataManager.Instance.userData.ClanLV;
		ClanLevel nowlevel = DataLoader.m_ClanLevelList.GetData(beforeLevel);
		// With no clan level row the level, EXP and bar keep the blank values from SetCtrl.
		if(nowlevel != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Count/Lev").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanLV.ToString();
			transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanExp.ToString() + "/" + nowlevel.need.ToString();

			// Fill ratio of current clan EXP to the level requirement: 150 of 600 gives 0.25.
			transform.FindChild("AniPanel/Status/ExpBar").GetComponent<UISlider>().value      = NetDataManager.Instance.userData.ClanExp / (float)nowlevel.need;
		}

        yield return new WaitForSeconds(0.3f);

        while (m_RewardItemCnt < 6)
        {
            yield return StartCoroutine(ShowRewardItem());
        }

        // With three runs, page 0 and page 1 each request the next run; page 2 fails this test and
        // ends the sequence.
        if (m_RewardItemPageCnt + 1 < m_MaxRunCnt)
        {
            ++m_RewardItemPageCnt;
            SendPackReqReward(m_QuestID);
        }
        else
        {
            m_bSuccess = true;

            transform.FindChild("AniPanel/Item/Page Indicator/Btn_Left").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("AniPanel/Item/Page Indicator/Btn_Right").GetComponent<BoxCollider>().enabled = true;

            transform.FindChild("AniPanel/Btn_Result").gameObject.SetActive(true);

            dayInfo _dayInfo = AchivementManager.Instance.LoadDayData();
            weekInfo _weekInfo = AchivementManager.Instance.LoadWeekData();
            AchieveInfo _achieveinfo = AchivementManager.Instance.LoadAchieveData();
            // Reloads the day, week and achievement data and saves each back with the flag set to
            // true once every page has played.
            AchivementManager.Instance.SaveDayData(_dayInfo, true);
            AchivementManager.Instance.SaveWeekData(_weekInfo, true);
            AchivementManager.Instance.SaveAchieveData(_achieveinfo, true);
        }
    }

    /// <summary>
    /// Fills the current slot, moves to the next index and waits m_NextItemDelay before the caller
    /// continues.
    /// </summary>
    IEnumerator ShowRewardItem()
    {
        SetRewardItemObj(m_RewardItemPageCnt, m_RewardItemCnt);

        ++m_RewardItemCnt;

        yield return new WaitForSeconds(m_NextItemDelay);
    }

    void SendPackReqReward(int QuestID)
    {
        PackeQuestAutoClearReq req = new PackeQuestAutoClearReq();
        req.QuestCode = QuestID;
        // Sends the current run number; the answer handler raises it for the following request.
        req.byRunCnt = m_RunCount;

        Networker.Instance.mIOCPClient.send(req);
    }
}
