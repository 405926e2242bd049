/*
 * Shows the result of a finished arena battle: battle points, ranking score with its change,
 * points and win streak. SetResult sends a battle info request and updates the win-streak and
 * achievement counters. The flag in the server's answer decides which buttons appear. A rematch
 * press sends a match request, and the answer to it resets the dungeon and loads the arena scene.
 * The battle point labels follow NetDataManager's resetUserInfo event from Init until OnDestroy.
 */
using UnityEngine;
using System;

class BattleResultUI : UIContainer
{
	public enum Result
	{
		Defeat = 0,
		Draw = 1,
		Win = 2,
	}

    UILabel m_BpNow;
    UILabel m_BpMax;

	/// <summary>
	/// Set on the first battle info answer, so any later answers are ignored.
	/// </summary>
	bool mResuestInfo = false;
    /// <summary>
    /// True while a match request is pending. Repeated rematch presses are dropped until the answer
    /// or an error arrives.
    /// </summary>
    bool mBattleDataRequst;

	/// <summary>
	/// Remembers which flag the battle info answer carried, so that BattleDataRequst can choose
	/// what to do.
	/// </summary>
	E_BATTLEFLAG	m_eBattleFlag;

 	private	GameObject Btn_StatusObj;
	private	GameObject Btn_ResultObj;
	private	GameObject Btn_Result1Obj;
	private	GameObject Btn_Result2Obj;


    public override void Init()
    {
        m_BpMax = transform.FindChild("Status/Lab_Bp/Num1").GetComponent<UILabel>();
        m_BpNow = transform.FindChild("Status/Lab_Bp/Num0").GetComponent<UILabel>();

        // Subscribing here keeps the battle point labels current; OnDestroy removes the handler
        // again.
        NetDataManager.Instance.resetUserInfo += resetUserData;
        resetUserData();

        string scoreValue = string.Empty;
        // Only positive scores get a "+" sign. RankingPoint 1200 with score 15 shows "1200
        // (+15)", with -10 it shows "1200  (-10)", and with 0 it shows "1200  (0)".
        if (NetDataManager.Instance.battleResult.BattleScore > 0)
            scoreValue = "+" + NetDataManager.Instance.battleResult.BattleScore.ToString();
        else
            scoreValue = NetDataManager.Instance.battleResult.BattleScore.ToString();

        transform.FindChild("Status/Count/Lab_Count2").GetComponent<UILabel>().text = NetDataManager.Instance.battleResult.RankingPoint.ToString() + "  (" + scoreValue + ")";
        transform.FindChild("Status/Count/Lab_Count1").GetComponent<UILabel>().text = NetDataManager.Instance.battleResult.Apoint.ToString();
        transform.FindChild("Status/Count/Lab_Count0").GetComponent<UILabel>().text = NetDataManager.Instance.battleResult.WinStreak.ToString();
	
		Btn_ResultObj = transform.FindChild ("Btn_Result").gameObject;
		Btn_Result1Obj = transform.FindChild ("Btn_Result1").gameObject;
		Btn_Result2Obj = transform.FindChild ("Btn_Result2").gameObject;
		UIEventListenerSM.Get(Btn_ResultObj).onClick = OnClick;
		UIEventListenerSM.Get(Btn_Result1Obj).onClick = OnClick;		
		UIEventListenerSM.Get(Btn_Result2Obj).onClick = OnClick;		
		// All result buttons stay hidden until OnRecivePacket has the battle flag.
		Btn_ResultObj.SetActive(false);
		Btn_Result1Obj.SetActive(false);
		Btn_Result2Obj.SetActive(false);
		
		// Btn_Status may be absent from the layout, so Btn_StatusObj can stay null.
		if( transform.FindChild ("Btn_Status") != null)
		{
			Btn_StatusObj = transform.FindChild ("Btn_Status").gameObject;
			UIEventListenerSM.Get (Btn_StatusObj).onClick = OnClick;
			Btn_StatusObj.SetActive (false);
		}
		
		base.Init();
    }

    /// <summary>
    /// Unsubscribes the handler so the event no longer calls into this destroyed object.
    /// </summary>
    public void OnDestroy()
    {
		NetDataManager.Instance.resetUserInfo -= resetUserData;
	}

    public void resetUserData()
    {
        m_BpNow.text = NetDataManager.Instance.userData.bp.ToString();
        m_BpMax.text = "/" + NetDataManager.Instance.userData.Maxbp.ToString();
    }

	public override void OnTranslation()
	{
        transform.FindChild("Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(100699) + "!";
		transform.FindChild("Status/Lab_Name0").GetComponent<UILabel>().text = BiLocalization.Get(100493);
		transform.FindChild("Status/Lab_Name1").GetComponent<UILabel>().text = BiLocalization.Get(201245);
        transform.FindChild("Status/Lab_Name2").GetComponent<UILabel>().text = BiLocalization.Get(201261);

		transform.FindChild("Btn_Result/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);
		if( transform.FindChild("Btn_Status") != null)
			transform.FindChild("Btn_Status/Label").GetComponent<UILabel>().text = BiLocalization.Get(201388);
		transform.FindChild("Btn_Result1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100574);
		transform.FindChild("Btn_Result2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100698);
	
	}

	public override void OnRecivePacket(int packet)
    {
		if (Net.PacketBattleInfoAns.getid() == packet)
        {
			if (mResuestInfo == false)
            {
				mResuestInfo = true;
				int battleflag = NetDataManager.Instance.battleInfo.BattleFlag;
				
				// Battle shows the rematch button, the exit button and the optional status button.
				// Account, Reward and FireWall show only Btn_Result. Any other value shows no
				// button and leaves m_eBattleFlag unchanged.
				switch(battleflag)
				{
				case (int)E_BATTLEFLAG.Battle:
					m_eBattleFlag = E_BATTLEFLAG.Battle;
					Btn_Result1Obj.SetActive(true);
					Btn_Result2Obj.SetActive(true);	
					if( Btn_StatusObj != null)
					{
						Btn_StatusObj.SetActive(true);
					}				
					break;
				case (int)E_BATTLEFLAG.Account:
					m_eBattleFlag = E_BATTLEFLAG.Account;
					Btn_ResultObj.SetActive(true);			
					break;
				case (int)E_BATTLEFLAG.Reward:
					m_eBattleFlag = E_BATTLEFLAG.Reward;
					Btn_ResultObj.SetActive(true);										
					break;
				case (int)E_BATTLEFLAG.FireWall:
					m_eBattleFlag = E_BATTLEFLAG.FireWall;
					Btn_ResultObj.SetActive(true);										
					break;					
				}
			    
			}
        }
        else if (Net.PacketBattleGetMatchAns.getid() == packet)
        {
            // Clears the pending flag before TempBattle leaves the scene.
            mBattleDataRequst = false;

            TempBattle();
        }
		else if(Net.PacketChargeStaminaAns.getid() == packet)
		{
            {
                // After a stamina charge, the one-day user data and the charge cost list are both
                // requested again.
                Net.PackeOneDayUserDataReq _req = new Net.PackeOneDayUserDataReq();
                Networker.Instance.mIOCPClient.send(_req, false);
            }
            {
                Net.PackeChargeCostListReq _req = new Net.PackeChargeCostListReq();
                Networker.Instance.mIOCPClient.send(_req, false);
            }
        }

        base.OnRecivePacket(packet);
    }

    public override void OnErrorPacket(short id, short errorDetail)
    {
        // Errors arrive with a negated packet id, hence the comparison against -id. Clearing the
        // flag lets the player press rematch again.
        if (Net.PacketBattleGetMatchAns.getid() == -id)
        {
            mBattleDataRequst = false;
        }

        base.OnErrorPacket(id, errorDetail);
    }

    public void SetResult(Result result)
    {
		// In tutorial mode no battle info is requested, so Btn_Result is shown directly; step 14
		// is also marked finished.
		if(TutorialManager.Instance.bTutorialMode)
		{	
			if(TutorialManager.Instance.Step == 14)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}

			Btn_ResultObj.SetActive(true);
		}
		else
		{	
			//배틀정보요청
	        Net.PacketBattleInfoReq _req = new Net.PacketBattleInfoReq();
	        // The answer to this request is what reveals the buttons in OnRecivePacket.
	        Networker.Instance.mIOCPClient.send(_req, false);
			
			if (result == Result.Win)
			{
				if (BiUtil.HasKey("_Arena300WIN"))
				{
					AchieveInfo achieveInfo = AchivementManager.Instance.LoadAchieveData();
					// The streak stored under "_Arena300WIN" is written back unchanged unless the
					// achievement counter reaches 300 on this win, in which case it is stored as
					// 300. On the very first win, when the key is missing, it is set to 1.
					int nCntArena = BiUtil.GetInt("_Arena300WIN");
					
					// The counter stops at 300, and when it is already there only the streak
					// update is skipped.
					if( achieveInfo.Arena300Win != 300 )
					{
					
					achieveInfo.Arena300Win++;
					
					if (achieveInfo.Arena300Win == 300)
					{
						nCntArena = achieveInfo.Arena300Win;
						// When the counter reaches 300, the achievement is saved, the completion
						// message is added, the server is told about code 172, and the platform
						// achievement is unlocked.
						AchivementManager.Instance.SaveAchieveData(achieveInfo, true);
						AchievementData.Achievement achive = DataLoader.m_Achievement.GetData(172);

						AchivementManager.Instance.AddAchivementMessage(achive);

						Net.PakcetAchieveCompleteReq completeReq = new Net.PakcetAchieveCompleteReq();
						completeReq.CompleteCode = achive.Code;
						Networker.Instance.mIOCPClient.send(completeReq, false);
						gamemanager.Instance.UnlockGoogleAchievement(achive.Index);
					}
					}
					
					BiUtil.SetInt("_Arena300WIN", nCntArena);
					PlayerPrefs.Save();
				}
				else
				{
					int nCntArena = 1;
					BiUtil.SetInt("_Arena300WIN", nCntArena);
					PlayerPrefs.Save();
				}				
				
				weekInfo wekInfo = AchivementManager.Instance.LoadWeekData();	//	주간
				// Whatever CheckAchieveComplete returns is stored as the new weekly win count.
				wekInfo.BattleWin = AchivementManager.Instance.CheckAchieveComplete(1, wekInfo.BattleWin, 0);
				AchivementManager.Instance.SaveWeekData(wekInfo, true);

				AchieveInfo acvInfo = AchivementManager.Instance.LoadAchieveData();	//누적
				acvInfo.ArenaVictoryCnt = AchivementManager.Instance.CheckGroupComplete(129, acvInfo.ArenaVictoryCnt, 0);
				AchivementManager.Instance.SaveAchieveData(acvInfo, true);
			}
            else if (result == Result.Draw)
            {
                //do nothing
            }
            else
            {
				//무한전 연승 깨짐
				if (BiUtil.HasKey("_Arena300WIN"))
				{
					//무한전 키는 있으나 숫자가 0 일 수도 있다.
					int nCntArena = BiUtil.GetInt("_Arena300WIN");
					// A loss always stores 0, whether or not the key existed.
					nCntArena = 0;
					BiUtil.SetInt("_Arena300WIN", nCntArena);
					PlayerPrefs.Save();
				}
				else
				{					
					int nCntArena = 0;
					BiUtil.SetInt("_Arena300WIN", nCntArena);
					PlayerPrefs.Save();					
				}

				AchieveInfo acvInfo = AchivementManager.Instance.LoadAchieveData();	//누적
				acvInfo.ArenaLossCnt = AchivementManager.Instance.CheckGroupComplete(124, acvInfo.ArenaLossCnt, 0);
				AchivementManager.Instance.SaveAchieveData(acvInfo, true);
            }
        }
	}

    void TempBattle()
    {
		// Resets the dungeon state and closes all popups before switching to the battle scene.
		DungeonManager.m_eGameState = E_GAME_STATE.None;
		DungeonManager.Reset();


		Networker.Instance.sendinitposition = false;
        BiSingleton<UIMgr>.Instance.CloseAllPopup();

		//일일 업적
		dayInfo dayInfo = AchivementManager.Instance.LoadDayData();
		dayInfo.ArenaClear = AchivementManager.Instance.CheckAchieveComplete(176, dayInfo.ArenaClear, 0);
		AchivementManager.Instance.SaveDayData(dayInfo, true);

        // Saved as "job,clanLV", for example "3,7".
        BiUtil.SetString("BattleStart", NetDataManager.Instance.playCharacter.Job + "," + NetDataManager.Instance.userData.ClanLV);

		gamemanager.Instance.m_eGameMode = E_GAME_MODE.BATTLE;
		// The current scene must be saved as the previous one before it is overwritten with
		// "Arena00". Otherwise the previous scene would also become "Arena00".
		gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		gamemanager.Instance.currentscene = "Arena00";
		gamemanager.Instance.addscene = "BattleMode";
		gamemanager.Instance.timeOut = 5f;
		// The scene fields above are all assigned before loading starts.
		loadingscene.StartLoad();
    }

	public override void OnClick(GameObject go)
	{
		switch (go.name)
		{
			case "Btn_Result":
			case "Btn_Result2":
			// Btn_Result2 behaves exactly like Btn_Result: both end the game state, finishing
			// tutorial step 14 first if it is active.
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 14)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			DungeonManager.SetGameState(E_GAME_STATE.End);
			break;

			case "Btn_Result1":
            BattleDataRequst();				

			break;
		// Opens the stats popup; the returned reference is not used.
		case "Btn_Status":
			StatsUI info = BiSingleton<UIMgr>.Instance.OpenPopupPopup("Stats") as StatsUI;
			break;
		}
		base.OnClick(go);
	}

    void BattleDataRequst()
    {
        // Stops a second match request while one is pending.
        if (mBattleDataRequst == true)
            return;

        mBattleDataRequst = true;

		// Only the Battle flag sends a match request; the other flags show a localized message
		// instead.
		if (  m_eBattleFlag == E_BATTLEFLAG.Battle)
		{
	        Net.PacketBattleGetMatchReq _req = new Net.PacketBattleGetMatchReq();
	        Networker.Instance.mIOCPClient.send(_req, false);
		}
		else if (  m_eBattleFlag == E_BATTLEFLAG.Reward)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201262), null );		
		}
		else if (  m_eBattleFlag == E_BATTLEFLAG.Account)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100496), null );		
		}
		else if (  m_eBattleFlag == E_BATTLEFLAG.FireWall)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100497), null );		
		}
    }

	//팝업 오픈 중 다른 팝업 열지 못 하도록 하는 클래스
	public override bool IsCloseEnable()
	{
		return false;
	}
}
