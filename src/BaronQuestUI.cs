/*
 * Runs the baron raid quest screen: it lists up to six quests for the current page, shows the
 * selected quest's background, name, level and cost, and starts a raid from it. StartGameBtn
 * stores the boss code, quest code and name in gamemanager's raidBossInfo, and RaidStart later
 * reads that quest code back, so StartGameBtn has to run first. Outside the tutorial, starting
 * sends a match request and raises m_bIngWaitMatch. The server's match answer then opens a waiting
 * popup and a coroutine that animates dots and polls match info every second. A Cancel answer, an
 * error packet or packet 6511027 stops the polling, and that packet also loads the raid.
 */
using System.Collections;
using UnityEngine;
using Net;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// @file 	BaronQuestUI.cs
/// </summary>


public class BaronQuestUI : QuestUI
{
	/// <summary>
	/// Set only when the match answer arrives, so it stays null until then; OnErrorPacket closes it
	/// only when it is non-null.
	/// </summary>
	public Popup_Baron			mPartyWaitOkPopupUI;			///< 파티 대기  UI
	/// <summary>
	/// Found as the "Label" child of the waiting popup; WaitMatch rewrites it every second, so the
	/// popup must exist before that coroutine starts.
	/// </summary>
	UILabel						mPopupText;						///< UI에 나타낼 파티 대기 텍스트

	/// <summary>
	/// Guards the WaitMatch loop. It is raised by SetStartPacket and cleared by a Cancel answer or
	/// by packet 6511027.
	/// </summary>
	public bool			m_bIngWaitMatch;			///< 레이드 매치 Ok 버튼 눌렀는지..

	/// <summary>
	/// Growing dot suffix for the waiting text; RaidCanclePopup clears it so the next wait starts
	/// again from one dot.
	/// </summary>
	string						mAnitex = string.Empty;
	/// <summary>
	/// 초기화
	/// </summary>
	public override void Init ()
	{
		// The list type and row limit are assigned before base.Init so both values are in place
		// when it runs; six rows matches the six Quest0–Quest5 rows translated in OnTranslation.
		m_eQuestList = E_QUEST_LIST.Baron;			///< 퀘스트 리스트 설정은 바론으로 합니다.
		m_MaxCntQuestList = 6;						///< 퀘스트 리스트 최대 줄수
		base.Init ();
	}
	/// <summary>
	/// UI창 킬 때 액션
	/// </summary>
	public override void Open ()
	{
		base.Open ();
	}
	/// <summary>
	/// 버튼 세팅
	/// </summary>
	public override void SetBtn ()
	{
		Transform btnchild = transform.FindChild ("Reward/Btn2");
		// Registers the start button under its own name with argument 0 before the base buttons
		// are set.
		SetBtnOBJ (btnchild.gameObject, btnchild.name, 0);
		
		base.SetBtn ();
	}
	/// <summary>
	/// 버튼 눌렸을 때 액션
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public override void OnClick (GameObject go)
	{
		base.OnClick (go);
	}
	/// <summary>
	/// HTTP GameServer 받았을 때 이벤트
	/// </summary>
	/// <param name='packet'>
	/// Packet.
	/// </param>
	/// 
	public override void OnRecivePacket (int packet)
	{
		if(PacketMoncardSetMatchAns.getid() == packet){
			// The match answer opens the waiting popup with RaidCanclePopup as its button
			// callback, then starts the dot animation and the polling.
			mPartyWaitOkPopupUI = UIMgr.Instance.OpenPopup_BaronPopup("Popup_Baron", BiLocalization.Get(100514),  BiLocalization.Get(100515), RaidCanclePopup);
			mPopupText = mPartyWaitOkPopupUI.gameObject.transform.FindChild("Label").GetComponent<UILabel>();
			mPopupText.text = BiLocalization.Get(100516);

			StartCoroutine(WaitMatch(BiLocalization.Get(100517)));
		}
		else if(packet == 6511027)
		{
			// Clearing the flag and stopping every coroutine ends the WaitMatch polling before
			// RaidStart loads the raid.
			m_bIngWaitMatch = false;
			
			StopAllCoroutines();
			RaidStart();		

		}
		base.OnRecivePacket (packet);
	}

	/// <summary>
	/// 에러 패킷
	/// </summary>
	/// <param name="id"></param>
	/// <param name="errorDetail"></param>
	public override void OnErrorPacket(short id, short errorDetail)
	{
		// Stops the WaitMatch polling on any error and closes the waiting popup if one was opened;
		// the base handler is not called here.
		StopAllCoroutines();	

		if(mPartyWaitOkPopupUI != null)
		{
			UIMgr.Instance.ClosePopUpPopUp(mPartyWaitOkPopupUI);
		}
	}

	/// <summary>
	/// 퀘스트 선택 버튼 눌렸을 때 액션
	/// </summary>
	/// <param name='EventIndex'>
	/// Event index.
	/// </param>
	public override void SelectQuestBtn (int EventIndex)									// 안에서 데이터 바뀜
	{
		// Leaves the current selection untouched when the page has no quest list or the tapped
		// index is outside the page's quests or the list objects.
		if(m_DcQuest.ContainsKey(m_PageIndex) == false || m_DcQuest[m_PageIndex].Count <= EventIndex || m_LstQuestObj.Count <= EventIndex){ return; }

		// The previous index is kept before the new one is stored.
		m_PreSelQuestIndex = m_SelQuestIndex;
		m_SelQuestIndex = EventIndex;

		Net.Quest tQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		SetRankTitle (tQuest);
		SetSelectQuestInfo (tQuest);
	}

	/// <summary>
	/// 시작 이벤트
	/// </summary>
	public override void	StartGameBtn ()
	{
		// Reads the quest under the current page and selection, so SelectQuestBtn or SetData must
		// have left a valid index.
		Net.Quest	tQuest			= m_DcQuest[m_PageIndex][m_SelQuestIndex];
		QuestData	data		= DataLoader.m_QuestDataList.GetData (tQuest.QuestCode);

		gamemanager.Instance.raidBossInfo.bossCode = data.boossid;
		gamemanager.Instance.raidBossInfo.questCode = tQuest.QuestCode;
		gamemanager.Instance.raidBossInfo.questName = data.m_name;

		SetStartPacket();
	}

	/// <summary>
	/// 순위 타이틀 세팅
	/// </summary>
	/// <param name='quest'>
	/// Quest.
	/// </param>
	public void SetRankTitle (Net.Quest quest)
	{
		QuestData questdata = DataLoader.m_QuestDataList.GetData (quest.QuestCode);
		// Hides Texture1 through Texture5 (i runs 1..5), then shows only the one whose localized
		// map name equals the quest's Map_Name; if no name matches, all five stay hidden.
		for(int i = 1; i < 6; ++ i)
			transform.FindChild ("Bg/Texture"+i).gameObject.SetActive (false);

		if(questdata.Map_Name == BiLocalization.Get(117472))
			transform.FindChild ("Bg/Texture1").gameObject.SetActive (true);
		else if(questdata.Map_Name == BiLocalization.Get(117478))
			transform.FindChild ("Bg/Texture2").gameObject.SetActive (true);
		else if(questdata.Map_Name == BiLocalization.Get(117484))
			transform.FindChild ("Bg/Texture3").gameObject.SetActive (true);
		else if(questdata.Map_Name == BiLocalization.Get(117490))
			transform.FindChild ("Bg/Texture4").gameObject.SetActive (true);
		else if(questdata.Map_Name == BiLocalization.Get(117496))
			transform.FindChild ("Bg/Texture5").gameObject.SetActive (true);

		transform.FindChild ("Quest/Quest_Title/Box_QuestTitle").GetComponent <UILabel> ().text = questdata.Map_Name;

	}

	/// <summary>
	/// 선택한 퀘스트 정보 세팅
	/// </summary>
	/// <param name='quest'>
	/// Quest.
	/// </param>
	public override void SetSelectQuestInfo (Net.Quest quest)
	{
		Transform tSelBG						= transform.FindChild("Quest/Select");
		// Moves the selection highlight onto the row object at the selected index.
		tSelBG.localPosition					= m_LstQuestObj[m_SelQuestIndex].transform.localPosition;
		
		QuestData data = DataLoader.m_QuestDataList.GetData (quest.QuestCode);
		
		transform.FindChild ("Reward/Stage/Lab_Num").GetComponent <UILabel> ().text = data.MobLevel.ToString();
		transform.FindChild ("Reward/Stage/Lab_StageName").GetComponent <UILabel> ().text = data.m_name;
		transform.FindChild ("Reward/Stage/Lab_StageWord").GetComponent <UILabel> ().text = data.m_questintro;
		transform.FindChild ("Reward/Stage/Lab_MobLevel").GetComponent <UILabel> ().text = BiLocalization.Get(100532) + data.MobLevel.ToString();

		// The displayed cost has a floor of 2: an apCost of 0 or 1 shows as 2, while 3 shows as 3.
		// Only the label changes; data.apCost itself is left alone.
		int tmpCost = data.apCost;
		if(tmpCost < 2)
		{
			tmpCost = 2;
		}

		transform.FindChild ("Reward/Btn2/Lab_Num").GetComponent <UILabel> ().text = tmpCost.ToString();
		
	}
	
	/// <summary>
	/// 퀘스트 데이터 세팅
	/// </summary>
	public override void SetData ()
	{
		// The rows are rebuilt before the selected quest's title and details are refreshed from
		// the current page and selection.
		SetQuestListObjData (m_PageIndex);
		
		Net.Quest tQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		
		SetRankTitle (tQuest);
		SetSelectQuestInfo (tQuest);

		ResetBP ();
	}

	/// <summary>
	/// 퀘스트 리스트 오브젝트 정보 세팅
	/// </summary>
	/// <param name='nPage'>
	/// N page.
	/// </param>
	public override void SetQuestListObjData (int nPage)
	{
		// Every row is hidden first, so rows beyond the page's quest count stay hidden.
		for(int i = 0; i < m_LstQuestObj.Count; ++ i)
		{
			m_LstQuestObj[i].SetActive (false);
		}

		List<Net.Quest> tList = m_DcQuest[nPage];
		for(int i = 0; i < tList.Count; ++ i)
		{
			// Quests past the sixth are skipped because only six row objects are used.
			if(i >= 6){ continue; }

			QuestData 	tQuestData 			= DataLoader.m_QuestDataList.GetData (tList[i].QuestCode);

			int Boss = NetDataManager.Instance.radbossList[i].BossCode;
			MonsterData MData = DataLoader.m_MonsterDataList.GetData(Boss);

			m_LstQuestObj[i].SetActive (true);
			int idx = i;
			// The row sprite name comes from the row index, so row 2 gets "Bg_Baron2".
			m_LstQuestObj[i].transform.FindChild("Class").GetComponent <UISprite> ().spriteName = new StringBuilder().AppendFormat("Bg_Baron{0}",idx).ToString();
		}
	}

	/// <summary>
	/// HTTP Packet을 보냅니다.
	/// </summary>
	void SetStartPacket ()
	{
		// In the tutorial no match request is sent and the raid starts at once; at tutorial step
		// 13 the tutorial is told the step is finished first.
		if(TutorialManager.Instance.bTutorialMode)
		{
			if(TutorialManager.Instance.Step == 13)
			{
				TutorialManager.Instance.SendFINISHED_thisState ();
			}	
			
			RaidStart();
			
		}
		else
		{
			Net.PacketMoncardSetMatchReq packet = new PacketMoncardSetMatchReq();
			packet.BossCode = gamemanager.Instance.raidBossInfo.bossCode;
			Networker.Instance.mIOCPClient.send (packet, false);

			gamemanager.Instance.raidbossCurHp = 1;
			gamemanager.Instance.raidbossid = gamemanager.Instance.raidBossInfo.bossCode;

			// Raised right after the request is sent, so it is already true when the match answer
			// starts WaitMatch; otherwise that loop would exit at once.
			m_bIngWaitMatch = true;

		}
	}
	
	/// <summary>
	/// 대기중 텍스트
	/// </summary>
	/// <returns>
	/// The match.
	/// </returns>
	/// <param name='tex'>
	/// Tex.
	/// </param>
	IEnumerator WaitMatch (string tex)
	{
		while(m_bIngWaitMatch){


			// The suffix cycles " ." → " . ." → … → " . . . . ." and then back to " .", so the
			// text shows one to five dots in turn, each tick also sending a match-info request.
			if(mAnitex != " . . . . ."){
				mAnitex += " .";
				mPopupText.text = tex + mAnitex;
			}
			else{
				mAnitex = " .";
				mPopupText.text = tex + mAnitex;
			}

			Net.PacketRaidBossMatchInfoReq reqMsg = new PacketRaidBossMatchInfoReq();
			Networker.Instance.mIOCPClient.send(reqMsg, false);

			yield return new WaitForSeconds(1);

		}

	}
	
	/// <summary>
	/// 레이드 onetime 대기를 취소
	/// </summary>
	public void AloneRaidCancle()
	{
		// Sends the exit request only while a wait is in progress, so a second cancel does
		// nothing.
		if(m_bIngWaitMatch){
			m_bIngWaitMatch = false;
			
			Net.PacketRaidBossExitReq reqMsg = new PacketRaidBossExitReq();
			Networker.Instance.mIOCPClient.send(reqMsg, false);
		}
	}

	/// <summary>
	/// 혼자 하기 팝업창
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void RaidCanclePopup(Popup_Baron.Button button)
	{
		mAnitex = string.Empty;

		// OK starts the raid, while Cancel leaves the match wait; any other button only clears the
		// dots.
		if (button == Popup_Baron.Button.OK){

			RaidStart();

		}
		else if(button == Popup_Baron.Button.Cancle){
			AloneRaidCancle();
		}
	}

	/// <summary>
	/// 레이드 스타트 버튼
	/// </summary>
	private void RaidStart()
	{
		// Clears the peer list and marks solo play even when the load below is skipped outside
		// town.
		NetDataManager.Instance.selectPeerList = null;
		gamemanager.Instance.bSoloPlay = true;
		
		int questCode = gamemanager.Instance.raidBossInfo.questCode;
		QuestData questdata = DataLoader.m_QuestDataList.GetData(questCode);
		if(gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode)
		{
			gamemanager.Instance.SavePlayerPos();
			
			gamemanager.Instance.currentQuest = 	questdata;
			
			UserLevel tLevelData					= DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
			
			DungeonPlayInfo.m_CharLevel			= NetDataManager.Instance.playCharacter.LV;
			DungeonPlayInfo.m_BaseCharExp		= NetDataManager.Instance.playCharacter.EXP;
			DungeonPlayInfo.m_MaxCharExp		= tLevelData.need;
			
			// prevscene is copied before currentscene is overwritten with the quest's map;
			// swapping these steps would lose the scene being left.
			gamemanager.Instance.prevscene												= gamemanager.Instance.currentscene;
			gamemanager.Instance.m_playquestid											= questCode;
			
			
			// The map file path is "MapData/" plus the quest's m_file. The map is opened before
			// the scene and game mode are set and the load begins.
			string	tFileName			= "MapData/" + DataLoader.m_QuestDataList.GetData (questCode).m_file;
			DungeonMap.Instance.OpenMap(tFileName);
			gamemanager.Instance.currentscene											= DataLoader.m_QuestDataList.GetData (questCode).m_map;

			gamemanager.Instance.addscene = "DungeonMode";
			gamemanager.Instance.m_eGameMode = E_GAME_MODE.RAIDBOSS;

			gamemanager.Instance.bSetraidbossHp = false;
			loadingscene.StartLoad();
		}		
	}

	public override void OnTranslation ()
	{
		if(transform.FindChild ("Title/Label") != null)
		{
			transform.FindChild ("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get (101043);	
		}
		transform.FindChild ("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get (100889);
		transform.FindChild ("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get (201120);
		transform.FindChild ("Quest/Quest0/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Quest/Quest1/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Quest/Quest2/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Quest/Quest3/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Quest/Quest4/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Quest/Quest5/Lab_Rank").GetComponent<UILabel>().text = BiLocalization.Get (201222);
		transform.FindChild ("Reward/Stage/Lab_Level").GetComponent<UILabel>().text = BiLocalization.Get (201223);
		transform.FindChild ("Reward/Btn2/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get (101035);
	}
}
