/*
 * Runs a popup that trades cash (cubic) for gold with jackpot multipliers, either one purchase or
 * ten at a time. Opening it requests the day's usage data, and the answer fills the score,
 * base-gold and cost labels and re-arms the purchase flags. A buy button opens a confirmation
 * popup, and on OK a charge request goes out. Each charge answer slides the status panel aside and
 * shows the one-row or ten-row result popup; a ten-buy keeps sending requests until ten results
 * have arrived. A timed coroutine then shows the final totals and brings back the buttons, and
 * waitforEffect blocks clicks and closing until then. Results, score and day counts are shared
 * through NetDataManager.
 */
using UnityEngine;
using Net;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

class ExChangeUI : GamePopupUI
{
    //---------------------------------------------------
    bool        waitforEffect               = false;
    /// <summary>
    /// Set in BuyOne or BuyTen before the request goes out. Every charge answer and Status_MoveDone
    /// branch on it to choose the result popup and the result path.
    /// </summary>
    E_BUY_TYPE  m_eBuyType                  = E_BUY_TYPE.BuyOne;
    /// <summary>
    /// False means the next charge answer is the first for the current purchase.
    /// SendPacketJackPot(0) clears it and that first answer sets it, so the panel slide, popup
    /// switch and day-data request run once per purchase, not once per repeat of a ten-buy.
    /// </summary>
    private bool initMove = false;
    //---------------------------------------------------
    public enum E_BUY_TYPE
    {
        BuyOne,
        BuyTen,
    }
    //---------------------------------------------------
    bool  m_IsBuyReq            = true;
    /// <summary>
    /// Set when a confirmation popup opens, so a second press cannot stack another one. It is
    /// cleared on Cancel, by SetReadyBuy when fresh day data arrives, and by OnErrorPacket.
    /// </summary>
    bool  m_bBuyOkOnce          = false;
    /// <summary>
    /// Base for every result timing. One buy unlocks after 3.0 × 0.1 = 0.3 s and ten buys after 3.0
    /// + 1.0 = 4.0 s, and each of the ten rows starts 0.3 s after the one before it.
    /// </summary>
    float m_TotalResultShowTime = 3.0f; // 총 결과보는 시간은 3초.
    //---------------------------------------------------
    int   m_PrevJackPotScore    = 0;
    //---------------------------------------------------
    bool  m_bResultOkOnce            = false;
    //---------------------------------------------------------------------
    public override bool IsFullUI() { return true; }
    //---------------------------------------------------
    public override void Init ()
    {
        // Wires the buy, check and back buttons through SetBtnOBJ and GemButton straight to
        // OnClick. The rest of Init resets the view to the buy panel with both result popups
        // hidden.
        BtnSet();

        // The remaining-count label stays hidden until the first charge answer slides the status
        // panel over.
        transform.FindChild("Status/Lab_Result/NextLabel").gameObject.SetActive(false);

        SetActiveBuy(true);
        SetActiveResultOne(false);
        SetActiveResultTen(false);

        m_IsBuyReq            = true;

        // Allocates the ten shared result entries. ClearNetJackPotData, the SetResult methods and
        // the animations all index into this array, so Init must run before any purchase.
        InitNetJackPotData();
		m_eBuyType = E_BUY_TYPE.BuyOne;

        base.Init();
    }
    //---------------------------------------------------
    public override void Open()
    {
        // The answer to this request reaches OnRecivePacket and then SetReadyBuy, which fills the
        // labels and re-arms the purchase flags.
        SendOneDayUserData();
        base.Open();
    }

    //------------------------------------------------
    public override void OnRecivePacket(int packet)
    {
        if (packet == Net.PackeOneDayUserDataAns.getid())
        {
            SetReadyBuy();
        }
        else if (packet == Net.PacketChargeStaminaAns.getid())
        {
            // Steps inside this block run once per purchase. The result handling below it runs on
            // every charge answer, including each repeat of a ten-buy.
            if (initMove == false)
            {
                initMove = true;

                SetActiveResultOne(false);
                SetActiveResultTen(false);

                // On the first purchase the status panel is not yet at x = -325, so it slides
                // there over 0.5 s, ignoring time scale, and Status_MoveDone opens the matching
                // popup when the move ends. If the panel already sits there, the popup is opened
                // right away.
                if (transform.FindChild("Status").localPosition.x != -325.0f)
                {
                    transform.FindChild("Status/Lab_Result/NextLabel").gameObject.SetActive(true);
                    // iTween MoveTo
                    Vector3 vec = new Vector3(-325.0f, 0.0f, 0.0f);
                    Hashtable table = new Hashtable();
                    table.Add("position", vec);
                    table.Add("time", 0.5f);
                    table.Add("easetype", iTween.EaseType.linear);
                    table.Add("islocal", true);

                    table.Add("oncompletetarget", this.gameObject);
                    // iTween calls this method by name on the target object, so renaming
                    // Status_MoveDone means changing this string too.
                    table.Add("oncomplete", "Status_MoveDone");
                    table.Add("ignoretimescale", true);
                    // Stopping any running tween first keeps two moves from fighting over the
                    // panel's position.
                    iTween.Stop(transform.FindChild("Status").gameObject);
                    iTween.MoveTo(transform.FindChild("Status").gameObject, table);
                }
                else
                {
                    if (m_eBuyType == E_BUY_TYPE.BuyOne)
                    {
                        SetActiveResultOne(true);
                        SetActiveResultTen(false);
                    }
                    else if (m_eBuyType == E_BUY_TYPE.BuyTen)
                    {
                        SetActiveResultOne(false);
                        SetActiveResultTen(true);
                    }
                }


                // Asks for day data again so the buy count, cost and score labels reflect this
                // purchase. Its answer also resets m_IsBuyReq and m_bBuyOkOnce through
                // SetReadyBuy.
                if (m_bResultOkOnce == false)
                {
                    SendOneDayUserData();
                    m_bResultOkOnce = true;
                }
            }

            if (m_eBuyType == E_BUY_TYPE.BuyOne)
            {
                // Blocks clicks and closing until DisableResultOkButton clears it.
                waitforEffect = true;

                SetResultBuyOne();
                SetAniEffectResultOne();

                // Stopping earlier coroutines leaves only one unlock pending, so an older, shorter
                // timer cannot show the totals early.
                StopAllCoroutines();
                StartCoroutine(DisableResultOkButton(m_TotalResultShowTime * 0.1f)); // 뒤로가기 막는시간 0.3초.

                dayInfo tmpDayInfo = AchivementManager.Instance.LoadDayData();
                // The value returned by the achievement check is stored in ReChargeGold of the day
                // data and saved. The same check runs after a finished ten-buy.
                tmpDayInfo.ReChargeGold = AchivementManager.Instance.CheckAchieveComplete((int)Defines.E_COMPLETE_TYPE.ACHIEVE_TYPE_177_JACKPOT, tmpDayInfo.ReChargeGold, 0);  //잭팟 9회 이상 성공 체크
                AchivementManager.Instance.SaveDayData(tmpDayInfo, true);
            }
            else if (m_eBuyType == E_BUY_TYPE.BuyTen)
            {
					// ClearNetJackPotData sets this count to 0 before the first request. Until it
					// reads 10, each answer sends another request, and the rows are laid out only
					// once all ten results are in.
					if(NetDataManager.Instance.m_JackPotCnt == 10)
					{
						SetResultBuyTen();
						SetAniEffectResultTen();
	 
						StopAllCoroutines();
						// Ten rows need longer. The last row starts at 9 × 0.3 = 2.7 s and its
						// bonus at 2.82 s, so unlocking at 4.0 s lets every row appear before the
						// totals are filled in.
						StartCoroutine(DisableResultOkButton(m_TotalResultShowTime+1.0f));

						dayInfo tmpDayInfo = AchivementManager.Instance.LoadDayData();
						tmpDayInfo.ReChargeGold = AchivementManager.Instance.CheckAchieveComplete((int)Defines.E_COMPLETE_TYPE.ACHIEVE_TYPE_177_JACKPOT, tmpDayInfo.ReChargeGold, 0);  //잭팟 9회 이상 성공 체크
						AchivementManager.Instance.SaveDayData(tmpDayInfo, true);
					}
					else
					{
						waitforEffect = true;

						// Repeat 1 skips the button hiding, label reset and initMove reset done by
						// the first request, so the popup stays as it is while results build up.
						SendPacketJackPot(1);

					}
            }

            // These run on every charge answer, so a ten-buy calls them once per answer received.
            Tracking.BuyGold();
            Tracking.UseCubic();
        }
    }
    //-------------------------------------------
    public override void OnClick(GameObject go)
    {
        // While a result is being revealed every click is ignored, including the back and gem
        // buttons.
        if (waitforEffect == true)
            return;

        switch(go.name)
        {
        case "Btn_Buy0"         :
            if (m_bBuyOkOnce == false)
            {
                // GoldCnt is today's purchase count. The cost is looked up for the next purchase,
                // count + 1, so with no purchases yet today the first cost tier is used.
                int todayBuyCount = NetDataManager.Instance.m_PackeOneDayUserData.GoldCnt;
                if(todayBuyCount < 20) // 20회 제한
                {
                    int nChargeCost     = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Gold, (todayBuyCount + 1)).Consume;

                    int GetGold = 0;
                    GetGold     = GetMinGetGold();

                    string strMsg;
                    StringBuilder tmpBuilder = new StringBuilder();
                    // Format arguments: {0} is the cost, {1} the gold from GetMinGetGold, {2} the
                    // purchases already made today.
                    strMsg = tmpBuilder.AppendFormat(BiLocalization.Get(100553),
                        nChargeCost, GetGold, todayBuyCount).ToString();

                    BiSingleton<UIMgr>.Instance.OpenOKCancelPopup( strMsg, OkCanclePopupBuy1);
                    // Set only once the popup is open, so the limit-message path leaves the
                    // buttons usable.
                    m_bBuyOkOnce = true;
                }
                else
                {
                    string strMsg;
                    strMsg = BiLocalization.Get(100554);
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(strMsg, null);
                }
            }
            break;
			
        case "Btn_Buy1"     :
            if (m_bBuyOkOnce == false)
            {
                int todayBuyCount = NetDataManager.Instance.m_PackeOneDayUserData.GoldCnt;
                if(todayBuyCount < 20) // 20회 제한
                {
                    // Ten purchases are priced at ten times the next single purchase's tier
                    // without stepping through later tiers; a tier cost of 5 gives 50.
                    int nChargeCost     = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Gold, (todayBuyCount + 1)).Consume * 10;


					//큐빅일 경우 보유 큐빅 검사 하여 보유 큐빅보다 많이 요구할 경우 MessagePopUP(100062) 번에 메시지 띄워주기
					if(NetDataManager.Instance.userData.Cash >= nChargeCost)
					{
						int GetGold = 0;
						// Base gold is likewise the single-purchase value times ten.
						GetGold     = GetMinGetGold() * 10;

						string strMsg;
						StringBuilder tmpBuilder = new StringBuilder();
						strMsg = tmpBuilder.AppendFormat(BiLocalization.Get(100555),
							nChargeCost, GetGold, todayBuyCount ).ToString();
							
						BiSingleton<UIMgr>.Instance.OpenOKCancelPopup( strMsg, OkCanclePopupBuy10);
						m_bBuyOkOnce = true;
					}
					else
					{
						BiSingleton<UIMgr>.Instance.OpenOKPopup( BiLocalization.Get(100062), null);
					}
                }
                else
                {
                    string strMsg;
                    strMsg = BiLocalization.Get(100554);
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(strMsg, null);
                }
            }
            break;
        }

        if (go.name == "GemButton")
        {
           // Switching to the cubic shop also removes "ExChangeUI" from the manager's mOpenPopup
           // collection, and the method returns before base.OnClick.
           BiSingleton<UIMgr>.Instance.OpenPopUp("CubicShopUI", true);
           BiSingleton<UIMgr>.Instance.mOpenPopup.Remove("ExChangeUI");
            return;
        }
        else if (go.name == "GoldButton")
        {
            // GoldButton is ignored here and is not passed on to base.OnClick.
            return;
        }
        
        // Any other name, such as the back and check buttons, is handled by base.OnClick.
        base.OnClick(go);
	}
    //-------------------------------------------
    public override void OnTranslation()
    {
        // The title label is optional. Every label below is looked up without a check, so each
        // must exist in the hierarchy.
        if (transform.FindChild("Title/Label") != null)
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101057);

        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Status/Lab_Score/Jackpot").GetComponent<UILabel>().text = BiLocalization.Get(201184); // 잭팟점수
        transform.FindChild("Status/Lab_Result/NextLabel").GetComponent<UILabel>().text = BiLocalization.Get(201185); // 오늘 남은 충전 횟수
        transform.FindChild("Status/Btn_Buy0/Lab_Buy").GetComponent<UILabel>().text = BiLocalization.Get(201186); // 1회 충전
        transform.FindChild("Status/Btn_Buy1/Lab_Buy").GetComponent<UILabel>().text = BiLocalization.Get(201190); // 10회 충전

        transform.FindChild("Popup0/Score/Lab_Jackpot").GetComponent<UILabel>().text = BiLocalization.Get(201184); // '잭팟 점수'
        transform.FindChild("Popup0/Select/Lab_Select").GetComponent<UILabel>().text = BiLocalization.Get(100753); // '선택
        transform.FindChild("Popup0/Result/Lab_Total").GetComponent<UILabel>().text = BiLocalization.Get(100752); // '총 (골드)'
        transform.FindChild("Popup0/Btn_check/Lab_Check").GetComponent<UILabel>().text = BiLocalization.Get(100032);

        transform.FindChild("Popup1/Score/Lab_Jackpot").GetComponent<UILabel>().text = BiLocalization.Get(201184); // '잭팟 점수'
        transform.FindChild("Popup1/Result/Lab_Total").GetComponent<UILabel>().text = BiLocalization.Get(100752); // '총 (골드)'
        // Each of the ten row headers gets a leading number, 1 to 10, before the localized word.
        // SetResultBuyTen later overwrites these labels row by row.
        transform.FindChild("Popup1/Select/Select0/Lab_Select").GetComponent<UILabel>().text = string.Format("1{0}", BiLocalization.Get(100753)); // '1.선택'
        transform.FindChild("Popup1/Select/Select1/Lab_Select").GetComponent<UILabel>().text = string.Format("2{0}", BiLocalization.Get(100753)); // '2.선택'
        transform.FindChild("Popup1/Select/Select2/Lab_Select").GetComponent<UILabel>().text = string.Format("3{0}", BiLocalization.Get(100753)); // '3.선택'
        transform.FindChild("Popup1/Select/Select3/Lab_Select").GetComponent<UILabel>().text = string.Format("4{0}", BiLocalization.Get(100753)); // '4.선택'
        transform.FindChild("Popup1/Select/Select4/Lab_Select").GetComponent<UILabel>().text = string.Format("5{0}", BiLocalization.Get(100753)); // '5.선택'
        transform.FindChild("Popup1/Select/Select5/Lab_Select").GetComponent<UILabel>().text = string.Format("6{0}", BiLocalization.Get(100753)); // '6.선택'
        transform.FindChild("Popup1/Select/Select6/Lab_Select").GetComponent<UILabel>().text = string.Format("7{0}", BiLocalization.Get(100753)); // '7.선택'
        transform.FindChild("Popup1/Select/Select7/Lab_Select").GetComponent<UILabel>().text = string.Format("8{0}", BiLocalization.Get(100753)); // '8.선택'
        transform.FindChild("Popup1/Select/Select8/Lab_Select").GetComponent<UILabel>().text = string.Format("9{0}", BiLocalization.Get(100753)); // '9.선택'
        transform.FindChild("Popup1/Select/Select9/Lab_Select").GetComponent<UILabel>().text = string.Format("10{0}", BiLocalization.Get(100753)); // '10.선택'

    }
    // ------------------------------------------------
    void BtnSet()
    {
        Transform tran = transform.FindChild("Status/Btn_Buy0");
        SetBtnOBJ(tran.gameObject, tran.name, 0);

        tran = transform.FindChild("Status/Btn_Buy1");
        SetBtnOBJ(tran.gameObject, tran.name, 0);

        tran = transform.FindChild("Popup0/Btn_check");
        SetBtnOBJ(tran.gameObject, tran.name, 0);

        tran = transform.FindChild("Popup1/Btn_check");
        SetBtnOBJ(tran.gameObject, tran.name, 0);

        tran = transform.FindChild("Asset/Btn_Back");
        SetBtnOBJ(tran.gameObject, tran.name, 0);

        // GemButton is not set through SetBtnOBJ; its listener is assigned directly to this
        // class's OnClick.
        Transform tmpTransform = transform.FindChild("Asset/Gem/GemButton");
        UIEventListenerSM.Get(tmpTransform.gameObject).onClick = OnClick;
    }
    // ------------------------------------------------
    void SendOneDayUserData()
    {
        PackeOneDayUserDataReq AskPacket = new PackeOneDayUserDataReq();
        Networker.Instance.mIOCPClient.send(AskPacket, false);
    }
    // ------------------------------------------------
    void BuyOne()
    {
        // Zeroes the shared results and the count before the request, so totals from a previous
        // purchase don't carry into this one.
        ClearNetJackPotData();
        m_eBuyType = E_BUY_TYPE.BuyOne;

		// Repeat 0 marks the first request of a purchase.
		SendPacketJackPot(0);
    }
    // ------------------------------------------------
    void BuyTen()
    {
        ClearNetJackPotData();
        m_eBuyType = E_BUY_TYPE.BuyTen;
		
		SendPacketJackPot(0);
    }
    // ------------------------------------------------
    void SendPacketJackPot(byte Repeat)
    {
        // For the first request of a purchase: hide both buy buttons, blank the result labels, and
        // let the next answer run the once-per-purchase steps.
        if(Repeat == 0)
        {
            transform.FindChild("Status/Btn_Buy0").gameObject.SetActive(false);
            transform.FindChild("Status/Btn_Buy1").gameObject.SetActive(false);
            
            ResetResult();
            initMove = false;
        }

        // The same charge type value is kept on NetDataManager and sent in the request.
        NetDataManager.Instance.ChargeType = 4; // Define.

        PacketChargeStaminaReq packet = new PacketChargeStaminaReq();
        packet.ChargeType = NetDataManager.Instance.ChargeType;
        packet.bRepeat = Repeat;
        Networker.Instance.mIOCPClient.send(packet, false);
    }
    // ------------------------------------------------
    void SetReadyBuy()
    {
        // Saves the score from before the next purchase, so a ten-buy's popup can show it until
        // SetResultEnd puts in the new one.
        m_PrevJackPotScore     = NetDataManager.Instance.m_JackPotScore;
        // Re-arms both buy buttons, the once-per-purchase day-data request and the OK guard.
        m_bBuyOkOnce        = false;
        m_bResultOkOnce     = false;
        m_IsBuyReq          = true;

        transform.FindChild("Status/Lab_Score/Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotScore.ToString();

        int GetGold = GetMinGetGold();
        // Shows GetMinGetGold, the base gold of the next single purchase.
        transform.FindChild("Status/Lab_Result/Result").GetComponent<UILabel>().text = string.Format("{0} {1}{2}", BiLocalization.Get(100872), GetGold.ToString(), BiLocalization.Get(100191)); // "오늘의 기본 획득 골드 "(골드)


        int todayBuyCount = NetDataManager.Instance.m_PackeOneDayUserData.GoldCnt;

        // Uses the same next-tier lookup as the buy buttons, so the cost shown matches the one-buy
        // confirmation.
        int nChargeCost     = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Gold, (todayBuyCount + 1)).Consume;
        transform.FindChild("Status/Lab_Result/Gem").GetComponent<UILabel>().text = nChargeCost.ToString();

    }
    // ------------------------------------------------
    void ResetResult()
    {
        // Blanks every result label so nothing from the previous purchase shows while the new one
        // loads.
        transform.FindChild("Popup0/Score/Lab_Score").GetComponent<UILabel>().text      = string.Empty;
        transform.FindChild("Popup0/Select/Lab_Gold0").GetComponent<UILabel>().text     = string.Empty;
        transform.FindChild("Popup0/Select/Lab_Gold1").GetComponent<UILabel>().text     = string.Empty;
        transform.FindChild("Popup0/Result/Lab_Gold").GetComponent<UILabel>().text      = string.Empty;

        transform.FindChild("Popup1/Score/Lab_Score").GetComponent<UILabel>().text      = string.Empty;
        transform.FindChild("Popup1/Result/Lab_Gold").GetComponent<UILabel>().text      = string.Empty;

        // Assumes ten rows named Select0 to Select9 under Popup1/Select.
        for (int i = 0; i < 10; ++i)
        {
            string tmpStr;

            tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Gold0", i);
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = string.Empty;

            tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Gold1", i);
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = string.Empty;

            tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Select", i);
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = string.Empty;
        }
    }
    // ------------------------------------------------
    void SetResultBuyOne()
    {
        transform.FindChild("Popup0/Score/Lab_Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotScore.ToString();
        // A single purchase reads only entry 0 for the gold and multiplier labels.
        transform.FindChild("Popup0/Select/Lab_Gold0").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotData[0].m_JackPotGetGold.ToString();
        transform.FindChild("Popup0/Select/Lab_Gold1").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotData[0].m_JackPotMul.ToString();

        // The total sums gold × multiplier over all ten entries. After ClearNetJackPotData the
        // unused entries are 0, so 120 gold at ×3 with the rest zero gives 360.
        int totalGold = 0;
        for (int i = 0; i < NetDataManager.Instance.m_JackPotData.Length; ++i)
        {
            totalGold += NetDataManager.Instance.m_JackPotData[i].m_JackPotGetGold * NetDataManager.Instance.m_JackPotData[i].m_JackPotMul;
        }

        transform.FindChild("Popup0/Result/Lab_Gold").GetComponent<UILabel>().text = totalGold.ToString();
    }
    // ------------------------------------------------
    void SetResultBuyTen()
    {
        // While the rows animate, the previous score and a total of 0 are shown. SetResultEnd
        // replaces both with the new values after the unlock delay.
        transform.FindChild("Popup1/Score/Lab_Score").GetComponent<UILabel>().text = m_PrevJackPotScore.ToString();

        transform.FindChild("Popup1/Result/Lab_Gold").GetComponent<UILabel>().text = "0";

        for(int i = 0; i < 10; ++i)
        {
            string tmpStr;
			tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Gold0", i );
			
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotData[i].m_JackPotGetGold.ToString();
			
			tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Gold1", i );			
            // The multiplier is shown with an "X" prefix here, unlike in the one-buy popup.
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = "X" + NetDataManager.Instance.m_JackPotData[i].m_JackPotMul.ToString();
            tmpStr = string.Format("Popup1/Select/Select{0}/Lab_Select", i);
            // Row header: the row number followed by two localized words.
            transform.FindChild(tmpStr).GetComponent<UILabel>().text = string.Format("{0}{1} {2}", (i + 1).ToString(), BiLocalization.Get(201202), BiLocalization.Get(100416));
        }
    }
    // ------------------------------------------------
    void SetAniEffectResultOne()
    {
        GameObject go = transform.FindChild("Popup0/Select").gameObject;

        // tmpDelay = 3.0 × 0.1 = 0.3 s. With i fixed at 0, the select label appears at once, the
        // background and gold at 0.03 s, and the bonus at 0.12 s.
        float tmpDelay = m_TotalResultShowTime * 0.1f;

        int i = 0;

        {
            GameObject goTmp = go.transform.FindChild("Lab_Select").gameObject; // 0. 선택
            // Each element starts fully transparent, and a 0.01 s TweenColor snaps it to opaque
            // once its delay passes. The delay is written on the TweenColor component that Begin
            // leaves on the object.
            goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
            TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
            goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + 0.0f ;
            
            goTmp = go.transform.FindChild("Bg_Gold0").gameObject; // 1. 배경
            goTmp.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
            TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
            goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.1f;
            
            goTmp = go.transform.FindChild("Lab_Gold0").gameObject; // 2. 골드
            goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
            goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 1, 1, 1);
            goTmp.GetComponent<UILabel>().gradientBottom = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1);
            // A multiplier above 1 gives the gold label a yellow-to-orange gradient instead of
            // white-to-grey. Both branches start the same tween.
            if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1)
			{
				TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
				goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 212.0f / 255.0f, 0.0f, 1);
				goTmp.GetComponent<UILabel>().gradientBottom = new Color(1, 99.0f / 255.0f, 0.0f, 1);
			}
			else
			{
				TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
			}
            goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.1f;
            
            goTmp = go.transform.FindChild("Lab_Gold1").gameObject; // 3. 보너스
            goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
            goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 1, 1, 1);
            goTmp.GetComponent<UILabel>().gradientBottom = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1);
            if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1)
			{
				TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
				goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 212.0f / 255.0f, 0.0f, 1);
				goTmp.GetComponent<UILabel>().gradientBottom = new Color(1, 99.0f / 255.0f, 0.0f, 1);
			}
			else
			{
				TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
			}
            goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.4f;

            // The bonus label is shown only when a multiplier above 1 applies.
            if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1)
                go.transform.FindChild("Lab_Gold1").gameObject.SetActive(true);
            else
                go.transform.FindChild("Lab_Gold1").gameObject.SetActive(false);
        }
    }
    // ------------------------------------------------
    void SetAniEffectResultTen()
    {
        GameObject go = transform.FindChild("Popup1/Select").gameObject;

        float tmpDelay = m_TotalResultShowTime * 0.1f;

        int i = 0;
        // Children are looked up by name, Select0, Select1 and so on, up to childCount. i counts
        // only the rows found, which keeps it aligned with the result index. Row i = 3 shows its
        // select label at 0.9 s, its gold at 0.93 s and its bonus at 1.02 s.
        for (int x = 0; x < go.transform.childCount; ++x)
        {
            if(go.transform.FindChild("Select" + x) != null)
            {
                GameObject goRsl = go.transform.FindChild("Select" + x).gameObject;

                GameObject goTmp = goRsl.transform.FindChild("Lab_Select").gameObject; // 0. 선택
                goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
                TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + 0.0f ;
            
                goTmp = goRsl.transform.FindChild("Bg_Gold0").gameObject; // 1. 배경
                goTmp.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
                TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.1f;
            
                goTmp = goRsl.transform.FindChild("Lab_Gold0").gameObject; // 2. 골드
                goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
                goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 1, 1, 1);
                goTmp.GetComponent<UILabel>().gradientBottom = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1);
                if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1) // 2배 이상을 경우에만
                {
                    TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                    goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 212.0f / 255.0f, 0.0f, 1);
                    goTmp.GetComponent<UILabel>().gradientBottom = new Color(1, 99.0f / 255.0f, 0.0f, 1);
                }
                else
                {
                    TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                }
                goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.1f;
            
                goTmp = goRsl.transform.FindChild("Lab_Gold1").gameObject; // 3. 보너스
                goTmp.GetComponent<UILabel>().color = new Color(1, 1, 1, 0);
                goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 1, 1, 1);
                goTmp.GetComponent<UILabel>().gradientBottom = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1);
                if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1) // 2배 이상을 경우에만
                {
                    TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                    goTmp.GetComponent<UILabel>().gradientTop = new Color(1, 212.0f / 255.0f, 0.0f, 1);
                    goTmp.GetComponent<UILabel>().gradientBottom = new Color(1, 99.0f / 255.0f, 0.0f, 1);
                }
                else
                {
                    TweenColor.Begin(goTmp, 0.01f, new Color(1, 1, 1, 1));
                }
                goTmp.GetComponent<TweenColor>().delay = i * tmpDelay + tmpDelay * 0.4f;

                if (NetDataManager.Instance.m_JackPotData[i].m_JackPotMul > 1)
                    goRsl.transform.FindChild("Lab_Gold1").gameObject.SetActive(true);
                else
                    goRsl.transform.FindChild("Lab_Gold1").gameObject.SetActive(false);
            
                // Advanced only for rows that exist, so a missing Select child does not shift
                // later rows onto the wrong result.
                i++;
            }
        }
    }
    // ------------------------------------------------
    IEnumerator DisableResultOkButton(float delay)
    {
        yield return new WaitForSeconds(delay);
        // After the delay, clicks and closing are allowed again, the buy buttons return, and the
        // final totals are filled in.
        waitforEffect = false;

        transform.FindChild("Status/Btn_Buy0").gameObject.SetActive(true);
        transform.FindChild("Status/Btn_Buy1").gameObject.SetActive(true);
        SetResultEnd();
    }
    // ------------------------------------------------
    void SetResultEnd()
    {
        // Writes the same score and total into both popups, whichever one is visible.
        transform.FindChild("Popup0/Score/Lab_Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotScore.ToString();
        transform.FindChild("Popup1/Score/Lab_Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_JackPotScore.ToString();

        // Same gold × multiplier sum as SetResultBuyOne. For a ten-buy with nine rows of 100 ×1
        // and one of 100 ×2, the total is 9 × 100 + 200 = 1100.
        int totalGold = 0;
        for(int i = 0; i < NetDataManager.Instance.m_JackPotData.Length; ++i)
        {
            totalGold += NetDataManager.Instance.m_JackPotData[i].m_JackPotGetGold * NetDataManager.Instance.m_JackPotData[i].m_JackPotMul;
        }

        transform.FindChild("Popup0/Result/Lab_Gold").GetComponent<UILabel>().text = totalGold.ToString();
        transform.FindChild("Popup1/Result/Lab_Gold").GetComponent<UILabel>().text = totalGold.ToString();

        // Calls the reset hook only if one is registered on NetDataManager.
        resetUserInfo();
        // Updated so the next ten-buy starts from this score.
        m_PrevJackPotScore = NetDataManager.Instance.m_JackPotScore; 
    }
    // ------------------------------------------------
    void InitNetJackPotData()
    {
        // Replaces the array with ten fresh zeroed entries and resets the count.
        NetDataManager.Instance.m_JackPotData = new NetJackPotData[10];

        for (int i = 0; i < NetDataManager.Instance.m_JackPotData.Length; ++i)
        {
            NetDataManager.Instance.m_JackPotData[i] = new NetJackPotData();
            NetDataManager.Instance.m_JackPotData[i].m_JackPotGetGold = 0;
            NetDataManager.Instance.m_JackPotData[i].m_JackPotMul = 0;
        }

        NetDataManager.Instance.m_JackPotCnt = 0;
    }
    // ------------------------------------------------
    void ClearNetJackPotData()
    {
        // Zeroes the entries in place rather than reallocating, so it depends on the array that
        // InitNetJackPotData made.
        for (int i = 0; i < NetDataManager.Instance.m_JackPotData.Length; ++i)
        {
            NetDataManager.Instance.m_JackPotData[i].m_JackPotGetGold = 0;
            NetDataManager.Instance.m_JackPotData[i].m_JackPotMul = 0;
        }

        NetDataManager.Instance.m_JackPotCnt = 0;
    }
    // ------------------------------------------------
    void resetUserInfo()
    {
        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();
    }
    // ------------------------------------------------
    void OkCanclePopupBuy1(OkPopupUI.Button button)
    {
		if( button == OkPopupUI.Button.OK )
		{
			// m_IsBuyReq lets only the first OK through until SetReadyBuy or OnErrorPacket sets it
			// back to true.
			if( m_IsBuyReq == true) // 8월 28일 치트로 누르면 2번 들어오는현상 때문에 하나 막아놓음.
			{
				BuyOne();
				m_IsBuyReq = false;
			}
		}
		else
		{
			// Cancel re-arms the buy buttons so the confirmation can be opened again.
			m_bBuyOkOnce = false;
		}
    }
    // ------------------------------------------------
    void OkCanclePopupBuy10(OkPopupUI.Button button)
    {
		if( button == OkPopupUI.Button.OK )
		{
			// Same one-time guard as the one-buy callback, here starting a ten-buy.
			if( m_IsBuyReq == true) // 8월 28일 치트로 누르면 2번 들어오는현상 때문에 하나 막아놓음.
			{
				BuyTen();
				m_IsBuyReq = false;
			}
		}
		else
		{
			// Cancel re-arms the buy buttons, as in the one-buy callback.
			m_bBuyOkOnce = false;
		}
	}
    // ------------------------------------------------
    int GetMinGetGold()
    {
        int Tendency    = NetDataManager.Instance.userData.ClanLV;
        // The purchase number the gold is for: today's count plus one.
        int BuyCount    = NetDataManager.Instance.m_PackeOneDayUserData.GoldCnt + 1;


        // Base gold = Parm1 + Parm3 × purchase number. With Parm1 = 100, Parm3 = 10 and two
        // purchases already made, that is 100 + 10 × 3 = 130.
        int GetGold = DataLoader.m_DefineData.m_ChargeGoldParm1 + DataLoader.m_DefineData.m_ChargeGoldParm3 * BuyCount; // DefineData.bin에 3개 있지만, 1,3 만.
        return GetGold;
    }
	public override void OnErrorPacket(Int16 id, Int16 errorDetail)
	{
        // Any error packet, whatever its id, restores every purchase flag and shows the buy
        // buttons, so the player can try again.
        m_IsBuyReq = true;
        m_bBuyOkOnce = false;
        waitforEffect = false;

        transform.FindChild("Status/Btn_Buy0").gameObject.SetActive(true);
        transform.FindChild("Status/Btn_Buy1").gameObject.SetActive(true);
	}
    // ------------------------------------------------
    void SetActiveResultOne(bool bActive)
    {
        transform.FindChild("Popup0").gameObject.SetActive(bActive);
    }
    // ------------------------------------------------
    void SetActiveResultTen(bool bActive)
    {
        transform.FindChild("Popup1").gameObject.SetActive(bActive);
    }
    // ------------------------------------------------
    public void Status_MoveDone()
    {
        // Called when the slide tween ends. It shows only the popup for the current buy type.
        if (m_eBuyType == E_BUY_TYPE.BuyOne)
        {
            SetActiveResultOne(true);
            SetActiveResultTen(false);
        }
        else if (m_eBuyType == E_BUY_TYPE.BuyTen)
        {
            SetActiveResultOne(false);
            SetActiveResultTen(true);
        }
    }
    // ------------------------------------------------
    void SetActiveBuy(bool bActive)
    {
        transform.FindChild("Status").gameObject.SetActive(bActive);
    }
    // ------------------------------------------------
    public override bool IsCloseEnable()
    {
        // Closing is refused while a result is still being revealed.
        return !waitforEffect;
    }
}
