/*
 * A full-screen challenge menu whose buttons Rhm1 to Rhm4 under Btn_Rhm-Kind open BattleUI,
 * BaronQuestUI, WorldBossUI and UnderDungeonUI. Init clears gamemanager's direct-quest fields,
 * wires the buttons, hides the event icons, loads the clicked flags and applies clan-level locks.
 * Open drops the local player's cached skill codes and calls RequestData. RequestData stops at the
 * first missing piece of data, sends its request and returns. OnRecivePacket calls RequestData
 * again when a listed reply arrives, so the requests form a chain that advances one step per
 * reply. During the raid tutorial step, the raid boss list is filled with fixed values instead of
 * being fetched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReQuestChallengeUI : GamePopupUI
{
	/// <summary>
	/// Optional Event children of Rhm1 and Rhm4; each stays null if the prefab lacks it.
	/// </summary>
	Transform ServerEventBattleIcon;
	Transform ServerEventUnderDungeonIcon;
	
	/// <summary>
	/// Set once the raid boss list has been requested or stubbed, so later passes skip that step.
	/// Nothing in this class clears it.
	/// </summary>
	bool m_bRaidBossListReqOnce;

	/// <summary>
	/// The key is the child name plus the child index; for example, Rhm1 at index 0 gives "Rhm10".
	/// The saved int uses "ChallengeUI_bClicked_" plus that key.
	/// </summary>
	Dictionary<string , bool> ChallengeUI_bClicked = new Dictionary<string , bool>();

	public override bool IsFullUI()
	{
		return true;
	}

	public override void Init()
	{
		gamemanager.Instance.m_IsDirectQuestPopup = false;
		gamemanager.Instance.m_DirectQuestID = 0;
		gamemanager.Instance.m_DirectQuestGrade = 0;

		BtnSet();
		base.Init();

		if(transform.FindChild("Btn_Rhm-Kind/Rhm1/Event") != null)
			ServerEventBattleIcon                  = transform.FindChild("Btn_Rhm-Kind/Rhm1/Event");

		if(transform.FindChild("Btn_Rhm-Kind/Rhm4/Event") != null)
			ServerEventUnderDungeonIcon                   = transform.FindChild("Btn_Rhm-Kind/Rhm4/Event");

		LiveEventInfo();

		SetChallengeUIbClickedDicBtnList(transform.FindChild("Btn_Rhm-Kind").gameObject);
		RebuildByChallengeUIbClickedList();
	}

	public override void Open()
	{
		// Removing these entries makes RequestData request the skill list again on each open, once
		// the partner-info checks before it pass.
		NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
		NetDataManager.Instance.myPasiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
		RequestData();
		base.Open();
	}

	/// <summary>
	/// The Lab_Open texts format one string with 20, 16, 35 and 30 for Rhm1 to Rhm4. These are the
	/// clan levels LockBtnByClanLevel checks, so a change to one must be matched in the other.
	/// </summary>
	public override void OnTranslation() {
		if(transform.FindChild("Title/Label") != null)
			transform.FindChild("Title/Label").GetComponent<UILabel>().text	= BiLocalization.Get(100899);

		if(transform.FindChild("Btn_Rhm-Kind/Rhm1/Title") != null)
			transform.FindChild("Btn_Rhm-Kind/Rhm1/Title").GetComponent<UILabel>().text	= BiLocalization.Get(100726);
		
		if(transform.FindChild("Btn_Rhm-Kind/Rhm2/Title") != null)
			transform.FindChild("Btn_Rhm-Kind/Rhm2/Title").GetComponent<UILabel>().text	= BiLocalization.Get(101043);

		if(transform.FindChild("Btn_Rhm-Kind/Rhm3/Title") != null)
			transform.FindChild("Btn_Rhm-Kind/Rhm3/Title").GetComponent<UILabel>().text	= BiLocalization.Get(100891);

		if(transform.FindChild("Btn_Rhm-Kind/Rhm4/Title") != null)
			transform.FindChild("Btn_Rhm-Kind/Rhm4/Title").GetComponent<UILabel>().text	= BiLocalization.Get(101044);
		
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text	= BiLocalization.Get(100889);

		transform.FindChild("Btn_Rhm-Kind/Rhm1/Lab_Explain").GetComponent<UILabel>().text	= BiLocalization.Get(201210);
		transform.FindChild("Btn_Rhm-Kind/Rhm1/Lab_Open").GetComponent<UILabel>().text	= new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201211), 20).ToString();

		transform.FindChild("Btn_Rhm-Kind/Rhm2/Lab_Explain").GetComponent<UILabel>().text	= BiLocalization.Get(201212);
		transform.FindChild("Btn_Rhm-Kind/Rhm2/Lab_Open").GetComponent<UILabel>().text	= new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201211), 16).ToString();

		transform.FindChild("Btn_Rhm-Kind/Rhm3/Lab_Explain").GetComponent<UILabel>().text	= BiLocalization.Get(201213);
		transform.FindChild("Btn_Rhm-Kind/Rhm3/Lab_Open").GetComponent<UILabel>().text	= new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201211), 35).ToString();

		transform.FindChild("Btn_Rhm-Kind/Rhm4/Lab_Explain").GetComponent<UILabel>().text	= BiLocalization.Get(201214);
		transform.FindChild("Btn_Rhm-Kind/Rhm4/Lab_Open").GetComponent<UILabel>().text	= new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201211), 30).ToString();
	}
	
	/// <summary>
	/// SetChildBtn covers the children of Asset and Btn_Rhm-Kind. The nested gem and gold buttons
	/// get OnClick assigned directly.
	/// </summary>
	private void BtnSet()
	{
		Transform _asset = transform.FindChild("Asset");
		Transform _kind = transform.FindChild("Btn_Rhm-Kind");
		
		GameObject _btnGem = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject _btnGold =   transform.FindChild("Asset/Gold/GoldButton").gameObject;

		SetChildBtn(_asset.gameObject);
		SetChildBtn(_kind.gameObject);
		
		UIEventListenerSM.Get(_btnGem).onClick = OnClick;
		UIEventListenerSM.Get(_btnGold).onClick 	= OnClick;
		
	}
	
	/// <summary>
	/// 버튼 클릭 처리
	/// </summary>
	public override void OnClick(GameObject go)
	{
		int mode = UIEventListenerSM.Get(go).Count;

		// Like PartnerUI, dispatch goes by child name, and any name not listed only reaches
		// base.OnClick.
		if(go.name == "Rhm1") // 투기장
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STEP_BATTLE)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			
			BiSingleton<UIMgr>.Instance.OpenPopUp("BattleUI" , true);
		}
		else if(go.name == "Rhm2") // 길드레이드
		{
			// BaronQuestUI opens only when radbossList has entries. Otherwise an OK popup shows a
			// localized message. In the raid tutorial step, RequestData fills the list with a
			// single stub boss.
			if(NetDataManager.Instance.radbossList.Count > 0)
			{
				if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STP_RAIDSTART)
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}
				
				BiSingleton<UIMgr>.Instance.OpenPopUp( "BaronQuestUI" , true );
			}
			else
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100512), null);
			}
		}
		else if(go.name == "Rhm3") // 월드보스
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp( "WorldBossUI" , true );
		}
		else if(go.name == "Rhm4") // 지하던전
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp( "UnderDungeonUI" , true );
		}

		base.OnClick(go);
	}
	
	/// <summary>
	/// Checks cached data in a fixed order. At the first gap it sends one request and returns
	/// false; the reply re-enters through OnRecivePacket, and the next pass gets one step further.
	/// For example, with partner info cached but no skill list, the call sends
	/// PacketSkillOwnListReq and returns; the next pass moves on to the character state.
	/// </summary>
	bool RequestData()
	{
		// Null slots are skipped. Only the first equipped partner without cached info is
		// requested, and processPartnerInfoIDX records its IDX.
		for(int i =0 ; i < NetDataManager.Instance.myEQPartner.Length; ++i)
		{
			if(NetDataManager.Instance.myEQPartner[i] == null)
				continue;
			
			if( !NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
			{
				NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
				
				Net.PacketPartnerInfoReq p = new Net.PacketPartnerInfoReq();
				p.CharacterIDX		= NetDataManager.Instance.playCharacter.CharacterIDX;
				p.PartnerIDX 		= NetDataManager.Instance.myEQPartner[i].IDX;
				Networker.Instance.mIOCPClient.send(p, false);
				
				return false;
			}
		}
		
		// Both the active and passive code sets must be present for the local player. If either is
		// missing, one request with Readtype 1 is sent.
		if(!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player) || !NetDataManager.Instance.myPasiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
		{
			Net.PacketSkillOwnListReq p			= new Net.PacketSkillOwnListReq();
			p.CharacterIDX						= NetDataManager.Instance.playCharacter.CharacterIDX;
			p.Readtype  						= 1;
			Networker.Instance.mIOCPClient.send(p, false);
			return false;
		}
		
		if( NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			NetDataManager.Instance.characterStatusID 	= NetDataManager.Instance.playCharacter.CharacterIDX;
			Net.PacketCharacterStatusReq p				= new Net.PacketCharacterStatusReq();
			p.CharacterIDX								= NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(p, false);
			return false;
		}
	
		if(NetDataManager.Instance.PartnerData == null)
		{
			Net.PacketPartnerGetListReq p 				= new Net.PacketPartnerGetListReq();
			p.CharacterIDX								= NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(p, false);
			return false;
		}
		
		//EquipSlot에 착용할 수 잇는 무기를 들고오는 패킷.
		if(!NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.Inven))
		{
			Net.PacketInventoryItemListReq p 			= new Net.PacketInventoryItemListReq();
			p.CharacterIDX								= NetDataManager.Instance.playCharacter.CharacterIDX;
			p.type										= (int)E_INVEN_REG_TYPE.Inven;
			Networker.Instance.mIOCPClient.send(p, false);
			return false;
		}
		
		// When BaseController.CheckNotHaveWeapon returns true, the equip list is not requested and
		// the chain goes on to the general list.
		if(!NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.Equip))
		{
			Net.PacketInventoryItemListReq p 			= new Net.PacketInventoryItemListReq();
			if(!BaseController.CheckNotHaveWeapon()){
				p.CharacterIDX							= NetDataManager.Instance.playCharacter.CharacterIDX;
				p.type									= (int)E_INVEN_REG_TYPE.Equip;
				Networker.Instance.mIOCPClient.send(p, false);
				return false;
			}
		}
		
		
		if(!NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.General))
		{
			Net.PacketInventoryItemListReq p 			= new Net.PacketInventoryItemListReq();
			p.CharacterIDX								= NetDataManager.Instance.playCharacter.CharacterIDX;
			p.type										= (int)E_INVEN_REG_TYPE.General;
			Networker.Instance.mIOCPClient.send(p, false);
			return false;
		}


		// Runs on the first pass only. At the tutorial raid-start step no packet is sent: quest
		// mode 4 gets a single quest, code 98000 with zero rewards and costs, and radbossList is
		// replaced by one boss, code 98001. With nothing sent, the next pass comes only from
		// another listed packet or from Open.
		if(!m_bRaidBossListReqOnce)
		{
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STP_RAIDSTART)
			{
				Net.Quest t0 = new Net.Quest();
				t0.QuestCode = 98000;
				t0.Gold = 0;
				t0.EXP = 0;
				t0.APCost = 0;
				t0.ClearCnt = 0;
				t0.ChargeCnt = 0;
				List<Net.Quest> t1 = new List<Net.Quest>();
				t1.Clear();
				t1.Add(t0);
			
				if(NetDataManager.Instance.m_DicModeQuestList.ContainsKey(4))
				{
					// An existing entry is replaced with a copy of t1; a new key stores t1 itself.
					NetDataManager.Instance.m_DicModeQuestList[4] = new List<Net.Quest>( t1 );
				}
				else
				{
					NetDataManager.Instance.m_DicModeQuestList.Add(4, t1);
				}
				
				NetDataManager.Instance.radbossList.Clear();
				Net.RaidBossBossList p0 = new Net.RaidBossBossList();
				p0.BossCode = 98001;
				p0.BossAtk = 150;
				p0.BossHP = 500;
				p0.BossDef = 150;
				p0.RewardGold = 0;
				p0.LimitLV = 1;
				NetDataManager.Instance.radbossList.Add(p0);

				m_bRaidBossListReqOnce = true;
				
				return false;
			}

			Net.PacketRaidBossBossListReq p 			= new Net.PacketRaidBossBossListReq();
			Networker.Instance.mIOCPClient.send(p, false);
			// The flag is set once the request is sent, so the PacketRaidBossBossListAns reply
			// re-enters and moves past this step instead of asking again.
			m_bRaidBossListReqOnce = true;
			return false;
		}
		
		// These two requests don't return, so both can go out in the same pass and RequestData
		// still returns true. They are sent again on every pass that reaches this point while
		// their data is still missing.
		if(NetDataManager.Instance.m_PackeOneDayUserData == null)
		{
			Net.PackeOneDayUserDataReq p				= new Net.PackeOneDayUserDataReq();
			Networker.Instance.mIOCPClient.send(p, false);
		}
		
		
		if(ChargeCostTable._DataMap.Count == 0)
		{
			Net.PackeChargeCostListReq p				= new Net.PackeChargeCostListReq();
			Networker.Instance.mIOCPClient.send(p, false);
		}
		
		return true;
	}
	
	public override void OnRecvEvent( string eventName , object param, object param2 )
	{
		switch( eventName )
		{
		case "GAME_LiveEventInfo":
			LiveEventInfo( );
			break;
		}
		base.OnRecvEvent( eventName , param, param2 );
	}

	private void LiveEventInfo()
	{
		if(NetDataManager.Instance.EventChk != null)
		{
			Net.EventList[] list = NetDataManager.Instance.EventChk.eventList;

			if(ServerEventBattleIcon != null)
			{
				ServerEventBattleIcon.gameObject.SetActive(false);
			}

			if(ServerEventUnderDungeonIcon != null)
			{
				ServerEventUnderDungeonIcon.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Any packet id in these groups triggers another RequestData pass, which continues the chain.
	/// Every packet is then passed to the base.
	/// </summary>
	public override void OnRecivePacket( int packet ) {
		if( Net.PacketSkillOwnListReq.getid( ) == packet ||
		   Net.PacketCharacterStatusReq.getid( ) == packet ||
		   Net.PacketPartnerGetListReq.getid( ) == packet ||
		   Net.PacketInventoryItemListAns.getid( ) == packet ||
		   Net.PacketPartnerInfoReq.getid( ) == packet)
		{
			RequestData( );
		}
		else if(Net.PacketRaidBossBossListAns.getid( ) == packet)
		{
			RequestData( );
		}
		else if(Net.PacketEventCheckAns.getid( ) == packet)
		{
			RequestData( );
		}
		
		base.OnRecivePacket(packet);
	}

	/// <summary>
	/// Keys append the child index, so names that repeat get distinct keys. Clearing first lets
	/// Init run again without Add throwing.
	/// </summary>
	public void SetChallengeUIbClickedDicBtnList(GameObject parant)
	{
		ChallengeUI_bClicked.Clear();
		
		for(int i=0; i<parant.transform.childCount; ++i)
		{
			string _name = parant.transform.GetChild(i).gameObject.name;
			bool _bclick = (BiUtil.GetInt("ChallengeUI_bClicked_"+_name+i , 0) == 1) ? true : false;
			
			ChallengeUI_bClicked.Add(_name+i , _bclick);
		}
	}
	
	/// <summary>
	/// Looks up the name plus the listener's Count, so it finds an entry only when Count equals the
	/// child index used at load. Otherwise it returns false.
	/// </summary>
	public bool GetChallengeUIbClickedList( GameObject obj)
	{
		bool _result = false;
		
		if(ChallengeUI_bClicked.ContainsKey(obj.name + UIEventListenerSM.Get(obj).Count))	ChallengeUI_bClicked.TryGetValue(obj.name + UIEventListenerSM.Get(obj).Count, out _result);
		
		return _result;
	}

	/// <summary>
	/// Only the first save for a matching key counts: it sets true, persists 1 and reapplies the
	/// locks. Unmatched keys and flags already set do nothing.
	/// </summary>
	public void SaveChallengeUIbClickedList(GameObject obj)
	{
		if(ChallengeUI_bClicked.ContainsKey(obj.name + UIEventListenerSM.Get(obj).Count))
		{
			bool _result = false;
			
			ChallengeUI_bClicked.TryGetValue(obj.name+ UIEventListenerSM.Get(obj).Count, out _result);
			
			if(!_result)
			{
				_result = true;
				ChallengeUI_bClicked.Remove(obj.name + UIEventListenerSM.Get(obj).Count);
				ChallengeUI_bClicked.Add(obj.name + UIEventListenerSM.Get(obj).Count, _result);
				BiUtil.SetInt("ChallengeUI_bClicked_"+obj.name + UIEventListenerSM.Get(obj).Count, (_result) ? 1 : 0);

				RebuildByChallengeUIbClickedList();
			}
		}
	}
	
	private void RebuildByChallengeUIbClickedList()
	{
		LockBtnByClanLevel();
	}
	
	
	/// <summary>
	/// Unlock levels are 16 for Rhm2, 20 for Rhm1, 30 for Rhm4 and 35 for Rhm3, and tutorial mode
	/// unlocks all of them. A locked button loses its collider and shows Bg_Lock and Lab_Open. For
	/// example, ClanLV 25 leaves Rhm2 and Rhm1 open and Rhm4 and Rhm3 locked.
	/// </summary>
	private void LockBtnByClanLevel()
	{
		
		if(NetDataManager.Instance.userData.ClanLV >= 16 || TutorialManager.Instance.bTutorialMode)
		{//길드 레이드
			transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm2").FindChild("Bg_Lock").gameObject.SetActive(false);
			transform.FindChild("Btn_Rhm-Kind/Rhm2").FindChild("Lab_Open").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm2").FindChild("Bg_Lock").gameObject.SetActive(true);
			transform.FindChild("Btn_Rhm-Kind/Rhm2").FindChild("Lab_Open").gameObject.SetActive(true);
		}

		if(NetDataManager.Instance.userData.ClanLV >= 20 || TutorialManager.Instance.bTutorialMode)
		{//투기장
			transform.FindChild("Btn_Rhm-Kind/Rhm1").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm1").FindChild("Bg_Lock").gameObject.SetActive(false);
			transform.FindChild("Btn_Rhm-Kind/Rhm1").FindChild("Lab_Open").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm1").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm1").FindChild("Bg_Lock").gameObject.SetActive(true);
			transform.FindChild("Btn_Rhm-Kind/Rhm1").FindChild("Lab_Open").gameObject.SetActive(true);
		}
		
		if(NetDataManager.Instance.userData.ClanLV >= 30 || TutorialManager.Instance.bTutorialMode)
		{//지하던전
			transform.FindChild("Btn_Rhm-Kind/Rhm4").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm4").FindChild("Bg_Lock").gameObject.SetActive(false);
			transform.FindChild("Btn_Rhm-Kind/Rhm4").FindChild("Lab_Open").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm4").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm4").FindChild("Bg_Lock").gameObject.SetActive(true);
			transform.FindChild("Btn_Rhm-Kind/Rhm4").FindChild("Lab_Open").gameObject.SetActive(true);
		}
		
		if(NetDataManager.Instance.userData.ClanLV >= 35 || TutorialManager.Instance.bTutorialMode)
		{//월드보스
			transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm3").FindChild("Bg_Lock").gameObject.SetActive(false);
			transform.FindChild("Btn_Rhm-Kind/Rhm3").FindChild("Lab_Open").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm3").FindChild("Bg_Lock").gameObject.SetActive(true);
			transform.FindChild("Btn_Rhm-Kind/Rhm3").FindChild("Lab_Open").gameObject.SetActive(true);
		}
	}
}
