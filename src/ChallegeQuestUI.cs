/*
 * Runs the challenge quest screen and its start flow. Open first refreshes the remaining-chance
 * label, shown as five minus the chances used, never below zero. Pressing start is refused once
 * five chances are used; otherwise a confirm popup leads to GameStartBtn. That method checks for a
 * weapon and a pending request, then calls ReqNeedDataBeforeGameStart. It asks for one missing
 * partner's info at a time, or sends the quest accept request once none is missing. When
 * PacketQuestAcceptAns arrives, QuestStart records the character's progress and loads the quest's
 * dungeon map.
 */
using UnityEngine;
using Net;
/// <summary>
/// @file 	ChallegeQuestUI.cs
/// </summary>
public class ChallegeQuestUI : QuestUI
{
	/// <summary>
	/// 적 보스 데이터 HTTP 받았는지 체크
	/// </summary>
	public bool mQuestStartRequst;

	/// <summary>
	/// 초기화
	/// </summary>
	public override void Init ()
	{
		// The select texture is looked up before base.Init, so it is available when base
		// initialisation runs.
		m_eQuestList = E_QUEST_LIST.Challege;
		m_SelectTexture = transform.FindChild ("Quest/Select").GetComponent <UITexture> ();
		
		base.Init ();
	}
	/// <summary>
	/// 다국어 설정
	/// </summary>
	public override void OnTranslation ()
	{
		// The base translation runs first; the title is set only when the Title/Label child
		// exists, and all ten Stage labels (Quest0–Quest9) get the same text.
		base.OnTranslation ();
		if(transform.FindChild ("Title/Label") != null)
		{
			transform.FindChild ("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get (201291);
		}
		
		transform.FindChild ("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get (100889);
		transform.FindChild ("Quest/Quest0/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest1/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest2/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest3/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest4/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest5/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest6/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest7/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest8/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest9/Stage").GetComponent<UILabel>().text = BiLocalization.Get (201206);

		transform.FindChild ("Quest/Chance/Lab_Chance").GetComponent <UILabel> ().text = BiLocalization.Get(101002);
		transform.FindChild ("Reward/Reward/Desc/Label").GetComponent<UILabel>().text = BiLocalization.Get (201231);
		transform.FindChild ("Reward/Btn2/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get (100541);
	}
	/// <summary>
	/// 화면 출력합니다.
	/// </summary>
	public override void Open ()
	{
		// The chance count is refreshed before base.Open, so the label is current when the screen
		// opens.
		ResetChallegeCount ();
		base.Open ();
	}

	/// <summary>
	/// 순위 타이틀 세팅
	/// </summary>
	public override void SetRankTitle ()
	{
		// The title text comes from the challenge rank-name table keyed by the current page index.
		transform.FindChild ("Quest/Quest_Title/Box_QuestTitle").GetComponent <UILabel> ().text = DataLoader.m_QuestRankNameList.m_DicChallenge[m_PageIndex].Txt;
	}

	/// <summary>
	/// HTTP로 받았을 때 액션 처리
	/// </summary>
	/// <param name='packet'>
	/// Packet.
	/// </param>
	public override void OnRecivePacket (int packet)
	{
		// A quest accept answer starts the quest directly from the current page and selection.
		if(PacketQuestAcceptAns.getid() == packet){
			QuestStart();
		}

		base.OnRecivePacket (packet);
	}
	/// <summary>
	/// 버튼 초기화
	/// </summary>
	public override void SetBtn ()
	{
		Transform btnchild = transform.FindChild ("Reward/Btn2");

		SetBtnOBJ (btnchild.gameObject, btnchild.name, 0);
		
		btnchild = transform.FindChild ("Quest/Indicator/Btn_Left");
		SetBtnOBJ (btnchild.gameObject, btnchild.name, 0);
		
		btnchild = transform.FindChild ("Quest/Indicator/Btn_Right");
		SetBtnOBJ (btnchild.gameObject, btnchild.name, 0);

		base.SetBtn ();
	}
	/// <summary>
	/// 퀘스트 버튼 세팅
	/// </summary>
	public override void SetQuestListObj ()										//페이지 리스트
	{
		base.SetQuestListObj ();
	}
	/// <summary>
	/// 선택한 퀘스트 정보 세팅
	/// </summary>
	/// <param name='quest'>
	/// Quest.
	/// </param>
	public override void SetSelectQuestInfo (Net.Quest quest)
	{
		base.SetSelectQuestInfo (quest);
	}
	/// <summary>
	/// 챌린저 시작 버튼
	/// </summary>
	public override void StartGameBtn ()
	{
		// Five or more used chances show a notice instead of the confirm popup, matching the
		// five-chance limit in ResetChallegeCount.
		if(NetDataManager.Instance.m_ChallengerChance >= 5)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100519), null);
			return;
		}
		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100520), OkPopUpClickOn);	
	}
	/// <summary>
	/// 게임 시작 버튼 이벤트
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	void OkPopUpClickOn (OkPopupUI.Button state)
	{
		if(state == OkPopupUI.Button.OK)
		{
			GameStartBtn ();
		}
	}
	/// <summary>
	/// HTTP로 퀘스트 시작 요청
	/// </summary>
	void GameStartBtn ()
	{
		// These start settings are written before the weapon and pending-request checks, so they
		// change even when the method returns early.
		NetDataManager.Instance.selectPeerList = null;
		gamemanager.Instance.bSoloPlay = true;
		gamemanager.Instance.m_fStartTime = Time.realtimeSinceStartup;
		
		if(BaseController.CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get (100196), null);
			return;
		}
		// While one start request is pending, further presses are ignored.
		if(mQuestStartRequst)
		{ 
			return; 
		}
		
		if(TutorialManager.Instance.bTutorialMode)
		{
			// The timeout is 0 in the tutorial and 5 otherwise.
			gamemanager.Instance.timeOut = 0;
		}
		else
		{
			gamemanager.Instance.timeOut = 5;
		}
		
		mQuestStartRequst = true;
		
		ReqNeedDataBeforeGameStart();
	}


	/// <summary>
	/// 펫 관련 패킷 보내는 부분
	/// </summary>
	public void ReqMyEQPartner ()
	{
		// Sends a request for only the first equipped partner whose info is missing and returns;
		// the accept request goes out only after every equipped partner's info is present.
		for(int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++ i)
		{
			if(NetDataManager.Instance.myEQPartner[i] == null) 
			{ 
				continue;
			}
			
			if(NetDataManager.Instance.partnerInfo.ContainsKey (NetDataManager.Instance.myEQPartner[i].IDX) == false)
			{
				NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
				
				PacketPartnerInfoReq reqMsg 				= new PacketPartnerInfoReq();
				reqMsg.CharacterIDX 						= NetDataManager.Instance.playCharacter.CharacterIDX;
				reqMsg.PartnerIDX 							= NetDataManager.Instance.myEQPartner[i].IDX;
				
				Networker.Instance.mIOCPClient.send(reqMsg, false);
				return;
			}
		}
		
		ReqQuestAccept ();
	}
	
	/// <summary>
	/// HTTP 퀘스트 시작 요청 (패킷에 성공 결과까지 보냄)
	/// </summary>
	public void ReqQuestAccept ()
	{
		Net.Quest	quest				= m_DcQuest[m_PageIndex][m_SelQuestIndex];
		
		int questCode							= quest.QuestCode;
		// The friend index sent with the accept request is always 0 here.
		int nFNickKey = 0;
		
		if(TutorialManager.Instance.bTutorialMode == false)
		{
			PacketQuestAcceptReq reqMsg 		= new PacketQuestAcceptReq();
			reqMsg.QuestCode					= questCode;
			reqMsg.LFriendAIdx = nFNickKey;
			Networker.Instance.mIOCPClient.send(reqMsg, false);
		}
	}
	/// <summary>
	/// Returns false after requesting one missing partner's info, and true once the accept step is
	/// reached. In the tutorial it returns true without sending any accept packet.
	/// </summary>
	public bool ReqNeedDataBeforeGameStart ()
	{
		for(int i = 0; i < NetDataManager.Instance.myEQPartner.Length; ++ i)
		{
			if(NetDataManager.Instance.myEQPartner[i] == null) 
			{ 
				continue;
			}
			
			if(NetDataManager.Instance.partnerInfo.ContainsKey (NetDataManager.Instance.myEQPartner[i].IDX) == false)
			{
				NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
				
				PacketPartnerInfoReq reqMsg 				= new PacketPartnerInfoReq();
				reqMsg.CharacterIDX 						= NetDataManager.Instance.playCharacter.CharacterIDX;
				reqMsg.PartnerIDX 							= NetDataManager.Instance.myEQPartner[i].IDX;
				
				Networker.Instance.mIOCPClient.send(reqMsg, false);
				return false;
			}
		}
		
		Net.Quest	quest				= m_DcQuest[m_PageIndex][m_SelQuestIndex];
		
		int questCode							= quest.QuestCode;
		int nFNickKey = 0;
		
		if(TutorialManager.Instance.bTutorialMode == false)
		{
			PacketQuestAcceptReq reqMsg 		= new PacketQuestAcceptReq();
			reqMsg.QuestCode					= questCode;
			reqMsg.LFriendAIdx = nFNickKey;
			Networker.Instance.mIOCPClient.send(reqMsg, false);
		}
		return true;
	}
	
	/// <summary>
	/// 퀘스트 시작 관련
	/// </summary>
	public void QuestStart ()
	{
		gamemanager.Instance.SavePlayerPos ();
		Net.Quest		 quest				= m_DcQuest[m_PageIndex][m_SelQuestIndex];
		QuestData	    questdata			= DataLoader.m_QuestDataList.GetData (quest.QuestCode);
		int QuestCode						= quest.QuestCode;
		
		// The setup and load run only in town or in the tutorial; elsewhere only the player
		// position is saved.
		if(gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode)
		{
			if(NetDataManager.Instance.selectPeerList != null)
			{
				gamemanager.Instance.FriendName = NetDataManager.Instance.selectPeerList.NickName;
			}

			gamemanager.Instance.currentQuest = 	questdata;
			
			Networker.Instance.sendinitposition										= false;
			
			UserLevel tLevelData											= DataLoader.m_UserLevelList.GetData (NetDataManager.Instance.playCharacter.LV);
			
			DungeonPlayInfo.m_CharLevel										= NetDataManager.Instance.playCharacter.LV;
			DungeonPlayInfo.m_BaseCharExp									= NetDataManager.Instance.playCharacter.EXP;
			DungeonPlayInfo.m_MaxCharExp									= tLevelData.need;
			UIMgr.Instance.CloseAllPopup ();

			QuestData pData													= questdata;
			// Only quest IDs below 10000 take this branch. With no saved value the last success
			// defaults to 9000, so quest 9003 sets the menu flag to 1, while quest 8999 leaves it
			// alone.
			if(pData.m_questID < 10000)				// 챌린지 퀘스트면!!
			{
				int nLastSuccess_ChallengeQuestID = BiUtil.GetInt ("LastSuccess_ChallengeQuestID", 9000);
				if(pData.m_questID > nLastSuccess_ChallengeQuestID)
				{
					BiUtil.SetInt ("MainMenu_bClicked_Btn_Request_Challenge", 1);
				}
			}

			// prevscene is copied before currentscene is replaced by the quest's map.
			gamemanager.Instance.prevscene											= gamemanager.Instance.currentscene;
			gamemanager.Instance.m_playquestid										= QuestCode;
			
			string	tFileName														= "MapData/" + DataLoader.m_QuestDataList.GetData (QuestCode).m_file;
			DungeonMap.Instance.OpenMap(tFileName);
			gamemanager.Instance.currentscene										= DataLoader.m_QuestDataList.GetData (QuestCode).m_map;

			gamemanager.Instance.addscene = "DungeonMode";
			
			// The continue count is reset to 0 for each new quest before loading starts.
			gamemanager.Instance.continueCount = 0;
			loadingscene.StartLoad();
		}
	}

	/// <summary>
	/// 챌린지 Count-Reset
	/// </summary>
	private void ResetChallegeCount ()
	{
		// Remaining chances are five minus those used, floored at zero: 2 used shows 3, and 7 used
		// gives −2, which shows 0.
		int nChallengeMax												= 5 - (	NetDataManager.Instance.m_ChallengerChance);
		int nChallengerChance											= Mathf.Max (0, nChallengeMax);
		
		transform.FindChild ("Quest/Chance/Lab_ChanceNum").GetComponent <UILabel> ().text = nChallengerChance.ToString();	
	}
}
