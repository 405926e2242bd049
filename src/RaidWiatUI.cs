/*
 * Runs the raid party wait screen from a comma separated party string. SetPartyMem fills the four
 * member cards and starts fetching each member's character data one request at a time. binCardNum
 * records which card the pending answer belongs to, and each answer builds that card's model and
 * asks for the next missing one. SetWaitStartPacket sends the boss match info request, and its
 * answer triggers RaidStart, which sets up the dungeon and starts scene loading. Cancelling by
 * button or popup sends a refusal over chat and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System;
using Net;
using System.Collections.Generic;

public class RaidWiatUI : UIContainer
{
	string RiadPartyInfo;
	string[] mPartyMemArr;
	string mMyname;
	GameObject rotateParantOBJ;
	/// <summary>
	/// Card index, 0 to 3, that the next account data answer is drawn on; only one request is
	/// tracked, so a second request sent before the answer arrives overwrites it.
	/// </summary>
	int binCardNum;
	bool bPacketEnd;
	public OkPopupUI partyWaitPopup = null;
	UILabel popupText;
	bool m_bIngWaitMatch = false;
	string[] partsinfo = new string[8];
	List<FriendList> m_FriendList = new List<FriendList>();
	
	string anitex = string.Empty;
	UIModel[] mUIModel = new UIModel[4];

	void Start()
	{
		
	}
	
	public override void Init()
	{
		GameObject okobj = transform.FindChild("BtnPanel").gameObject;
		SetChildBtn(okobj);
		base.Init();
		
	}
	public override void Diconnected()
	{
		base.Diconnected();
	}
	
	public void SetWaitStartPacket(string info)
	{
		RiadPartyInfo = info;
		// The party string is comma separated: index 0 is the quest code, and member slots
		// start at 3, 6 and 9, each holding an id followed by a name and a clan level.
		mPartyMemArr = RiadPartyInfo.Split(',');
		PacketRaidBossMatchInfoFriendsReq p = new PacketRaidBossMatchInfoFriendsReq (); 
		// The quest code at index 0 selects the quest whose boss is requested, and raid damage and
		// boss HP are reset to 0 and 1 before the answer arrives.
		p.BossCode = DataLoader.m_QuestDataList.GetData(int.Parse(mPartyMemArr [0])).boossid;
		gamemanager.Instance.m_RaidBossHitDamage = 0;
		gamemanager.Instance.raidbossCurHp = 1;
		gamemanager.Instance.raidbossid = p.BossCode;
		Networker.Instance.mIOCPClient.send (p);
	}
	
	void RaidStart()
	{
		mPartyMemArr = RiadPartyInfo.Split(',');
		int code = int.Parse(mPartyMemArr[0]);

		QuestData data = DataLoader.m_QuestDataList.GetData(code);
		//start
		if(gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode)
		{
			gamemanager.Instance.SavePlayerPos();
			
			gamemanager.Instance.currentQuest = data;
			
			UserLevel level_data = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
			
			DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
			DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
			DungeonPlayInfo.m_MaxCharExp = level_data.need;
			
			// prevscene must be captured before currentscene is overwritten below.
			gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
			gamemanager.Instance.m_playquestid = code;
			
			string str = "MapData/" + DataLoader.m_QuestDataList.GetData(code).m_file;
			BiSingleton<DungeonMap>.Instance.OpenMap( str );
			
			gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(code).m_map;
			gamemanager.Instance.addscene = "DungeonMode";
			gamemanager.Instance.m_eGameMode = E_GAME_MODE.RAIDBOSS;
			gamemanager.Instance.bSetraidbossHp = false;
			// Tutorial raids get no timeout, other raids 5 seconds.
			if(TutorialManager.Instance.bTutorialMode)
			{
				gamemanager.Instance.timeOut = 0.0f;	
			}
			else
			{
				gamemanager.Instance.timeOut = 5.0f;				
			}
			loadingscene.StartLoad();
		}
	}

	public void SetPartyMem(string partyinfo, string myName, string hostname)
	{
		mMyname= myName;
		RiadPartyInfo = partyinfo;
		mPartyMemArr = RiadPartyInfo.Split(',');
		GameObject Card0 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card0").gameObject;
		// Card 0 uses the account id at index 2; if its model already exists, the chain resumes
		// with the next member card still lacking one.
		if(mUIModel[0] == null)
		{
			binCardNum = 0;
			PacketAccounGetBINReq p = new PacketAccounGetBINReq();
			p.Aidx = int.Parse(mPartyMemArr[2]);
			Networker.Instance.mIOCPClient.send(p);
		}
		else
		{
			RequestPacket();
		}
		UILabel QuestName = transform.FindChild ("InvitePanel/FriendSelectPanel/LabelPanel/QuestName").GetComponent<UILabel>();
		
		int code = int.Parse(mPartyMemArr[0]);
		
		QuestName.text = DataLoader.m_QuestDataList.GetData (code).m_name;
		
		Card0.transform.FindChild ("LabelPanel/Name").GetComponent<UILabel>().text = hostname;
		// Index 12 follows the three member slots of three fields each and holds the level shown
		// on card 0.
		Card0.transform.FindChild ("LabelPanel/Level").GetComponent<UILabel>().text = "ClanLv " + mPartyMemArr[12];

		GameObject Card1 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card1").gameObject;
		GameObject Card2 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card2").gameObject;
		GameObject Card3 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card3").gameObject;
		
		SetCard(Card1, 3, 1);
		SetCard(Card2, 6, 2);
		SetCard(Card3, 9, 3);
		
	}
	
	void RequestPacket()
	{
		// Requests the first card, in order 1 to 3, that has a member and no model yet, and sends
		// nothing once all are filled, which ends the chain. Example: members in slots 1 and 3
		// with card 1 already built give a request for card 3.
		if(mUIModel[1] == null && mPartyMemArr[3] != "없")
		{
			GameObject Card1 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card1").gameObject;
			binCardNum = 1;
			PacketAccounGetBINReq p = new PacketAccounGetBINReq();
			p.Aidx = int.Parse(mPartyMemArr[3]);
			Networker.Instance.mIOCPClient.send(p);
		}
		else if(mUIModel[2] == null && mPartyMemArr[6] != "없")
		{
			GameObject Card2 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card2").gameObject;
			binCardNum = 2;
			PacketAccounGetBINReq p = new PacketAccounGetBINReq();
			p.Aidx = int.Parse(mPartyMemArr[6]);
			Networker.Instance.mIOCPClient.send(p);
		}
		else if(mUIModel[3] == null && mPartyMemArr[9] != "없")
		{
			GameObject Card3 = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card3").gameObject;
			binCardNum = 3;
			PacketAccounGetBINReq p = new PacketAccounGetBINReq();
			p.Aidx = int.Parse(mPartyMemArr[9]);
			Networker.Instance.mIOCPClient.send(p);
		}
	}
	void SetCard(GameObject card, int arrNum, int cardnum)
	{
		bPacketEnd = false;
		// The marker string in the id field means the slot is empty: its model is removed, and the
		// card shows the waiting text and the imgCard1 sprite.
		if(mPartyMemArr[arrNum] != "없")
		{
			card.transform.FindChild ("LabelPanel/Name").GetComponent<UILabel>().text = mPartyMemArr[arrNum+1];
			card.transform.FindChild ("LabelPanel/Level").GetComponent<UILabel>().text = "ClanLv " + mPartyMemArr[arrNum+2];
			card.transform.FindChild ("LabelPanel/Label").GetComponent<UILabel>().text = string.Empty;
			card.transform.FindChild ("Sprite").GetComponent<UISprite>().spriteName = "imgCard";
		}
		else
		{
			if(mUIModel[cardnum] != null)
			{
				UIModel.Delete(mUIModel[cardnum]);
			}
			card.transform.FindChild ("LabelPanel/Name").GetComponent<UILabel>().text = string.Empty;
			card.transform.FindChild ("LabelPanel/Level").GetComponent<UILabel>().text = string.Empty;
			card.transform.FindChild ("LabelPanel/Label").GetComponent<UILabel>().text = "방장의 초대를 기다리고 있습니다";
			card.transform.FindChild ("Sprite").GetComponent<UISprite>().spriteName = "imgCard1";
		}
		
	}
	
	public void ReadyStart()
	{
		// The popup's label is cached so WaitMatch can rewrite it every second.
		partyWaitPopup = BiSingleton<UIMgr>.Instance.OpenOKStrPopup("방장이 바론퀘스트 입장을 등록하였습니다\n잠시만 기다려주시기 바랍니다", "취소하기", PartyCanclePopup);
		popupText = partyWaitPopup.gameObject.transform.FindChild ("LabelPanel/Text").GetComponent<UILabel> ();
		StartCoroutine (WaitMatch ("방장이 바론퀘스트 입장을 등록하였습니다\n잠시만 기다려주시기 바랍니다\n\n"));
	}
	
	void PartyCanclePopup (OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK) {
			SendCanclePacket();
		} else if (button == OkPopupUI.Button.Cancel) {
			SendCanclePacket();
		}
	}
	
	private IEnumerator WaitMatch(string tex)
	{
		while (true) {
			// Dots grow by one each second from one to five and then restart at one: " .", " . .",
			// up to " . . . . .", then " ." again. The loop ends only when Unity stops the
			// coroutine, as when this object is disabled or destroyed.
			if (anitex != " . . . . .") {
				anitex += " .";
				popupText.text = tex + anitex;
			}
			else {
				anitex = " .";
				popupText.text = tex + anitex;
			}
			
			yield return new WaitForSeconds (1.0f);
		}
	}

	public override void OnClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;
		if(go.name == "Close")
		{
			SendCanclePacket();
		}
		base.OnClick(go);
	}
	void SendCanclePacket()
	{
		// Sends match message type 3 with the field at index 1 and the full party string, then
		// shows the refusal popup, clears the invite flag and closes this popup.
		BiSingleton<NetWorkChat>.Instance.SendRaidBossMatch(3, mPartyMemArr[1], RiadPartyInfo);
		BiSingleton<UIMgr>.Instance.OpenOKPopup("바론 퀘스트를 거절하였습니다.", null);
		BiSingleton<NetWorkChat>.Instance.InviteActive = false;
		BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
	}

	public override void Close()
	{
		for(int i = 0; i < 4; i ++)
		{
			if(mUIModel[i] != null)
			{
				UIModel.Delete(mUIModel[i]);
			}
		}
		base.Close ();
	}

	/// <summary>
	/// Builds a card model from a job byte and a parts string; unlike the overload below, it does
	/// not continue the request chain.
	/// </summary>
	public void createplayerobject(byte job, int cardNum, string parts)
	{
		if(mUIModel[cardNum] != null)
		{
			UIModel.Delete(mUIModel[cardNum]);
		}
		// The card path is built from cardNum, so cardNum must be 0 to 3 to match both mUIModel and the
		// Card0 to Card3 objects.
		GameObject modelpanel = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card"+ cardNum+"/ModelPanel").gameObject;
		
		mUIModel[cardNum] = UIModel.Create ();
		mUIModel[cardNum].Init(modelpanel.GetComponent<UITexture>());
		mUIModel[cardNum].MakeUserChar( gamemanager.Instance.jobname[job] + "Dummy","freecycle01", parts);
	}
	void createplayerobject(PlayerBinaryData _binary, int cardNum)
	{
		if(mUIModel[cardNum] != null)
		{
			UIModel.Delete(mUIModel[cardNum]);
		}
		
		GameObject modelpanel = transform.FindChild("InvitePanel/FriendSelectPanel/CardPanel/Card"+ cardNum+"/ModelPanel").gameObject;
		
		mUIModel[cardNum] = UIModel.Create ();
		mUIModel[cardNum].Init(modelpanel.GetComponent<UITexture>());
		mUIModel[cardNum].MakeUserChar( gamemanager.Instance.jobname[_binary.job] + "Dummy", "freecycle01", _binary);
		// Continues the chain with the next card still lacking a model.
		RequestPacket ();
	}
	public override void OnRecivePacket (int packet)
	{
		if (PacketRaidBossMatchInfoFriendsAns.getid () == packet)
		{
			RaidStart ();
		}
		else if (PacketAccounGetBINAns.getid() == packet)
		{
			// The answer's bytes are read from the shared NetDataManager buffer and drawn on the
			// card saved in binCardNum when the request was sent.
			PlayerBinaryData binary = new PlayerBinaryData ();
			binary.deserialize(NetDataManager.Instance.BinaryData.buffer);
			
			createplayerobject(binary, binCardNum);
			
		}
	}
}
