/*
 * Shows another player's name in a popup with buttons to view their equipment or pets, and runs a
 * battle flow against that player. Starting a battle goes through RequestData, which fetches
 * missing local data one request at a time. Each matching packet reply calls RequestData again
 * until the character status, the partner list and every equipped partner's info are cached and
 * m_bStart is set. Only then is a battle request sent by nickname. The battle answer fills
 * NetDataManager.battleData, and StartBattle switches to the arena scene.
 */
using UnityEngine;

public class OtherUserUI : GamePopupUI
{
	private string NickName;
	/// <summary>
	/// Set only by SetBattle. Until then RequestData returns false even when all data is cached, so
	/// packet replies alone never send a battle request.
	/// </summary>
	private bool m_bStart;
	public OtherUserUI()
	{
	}

	public override void Init()
	{
		// NickName is captured here, before base Init, so later requests and clicks can use it.
		BtnSet();
		SetUserName();

		base.Init();
	}

	public override void OnTranslation()
	{
		gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/Equip/Channel", 100978);
		gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/Pet/Channel", 100977);
		gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/Battle/Channel", 100976);		
	}

	void BtnSet()
	{
		Transform BtnPanel = transform.FindChild("BtnPanel");
		SetChildBtn(BtnPanel.gameObject);
	}

	public override void Open()
	{
		base.Open();
	}

	public override void OnRecivePacket(int packet)
	{
		if( Net.PacketCharacterStatusReq.getid() == packet ||
		    Net.PacketPartnerGetListReq.getid() == packet ||
		    Net.PacketPartnerInfoAns.getid() == packet )
		{
			// True only when every piece of data is present and m_bStart is set. Otherwise
			// RequestData has just sent the next missing request, and that request's reply arrives
			// here again.
			if( RequestData() )
			{
				Net.PacketCH_UserBattleReq Packet = new Net.PacketCH_UserBattleReq();
				Packet.NickName = NickName;
				Networker.Instance.mIOCPClient.send(Packet, false);
			}
		}
		else if( Net.PacketCH_UserBattleAns.getid() == packet )
		{
			gamemanager.Instance.bEnjoyBattle = true;
			BattleData info = new BattleData();
			info.CIDX = 0;
			info.CName = NickName;
			info.AccountLV = NetDataManager.Instance.CH_UserBattleInfo.AccLv;

			// The opponent's player data arrives serialized and is deserialized into a new
			// PlayerBinaryData.
			info.user = new PlayerBinaryData();
			info.user.deserialize(NetDataManager.Instance.CH_UserBattleInfo.playerinfo);
			NetDataManager.Instance.battleData = info;
			StartBattle();
		}

		base.OnRecivePacket(packet);
	}

	public void SetUserName()
	{
		NickName = BiSingleton<UIMgr>.Instance.OtherUserName;
		UILabel labelName = transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		labelName.text = NickName;
	}

	void SetBattle()
	{
		// Without a weapon, the battle is refused with a message and no request is sent.
		if(BaseController.CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196)
			                                        ,null );
		}
		else
		{
			m_bStart = true;
			if( RequestData() )
			{
				Net.PacketCH_UserBattleReq Packet = new Net.PacketCH_UserBattleReq();
				Packet.NickName = NickName;
				Networker.Instance.mIOCPClient.send(Packet, false);
			}
		}
	}

	void RequestPartnerInfo()
	{

	}

	void StartBattle()
	{
		// One bp is spent per battle start, with a floor of 0. For example, starting with bp 0
		// leaves it at 0 rather than -1.
		NetDataManager.Instance.userData.bp--;
		if (NetDataManager.Instance.userData.bp < 0)
			NetDataManager.Instance.userData.bp = 0;
		gamemanager.Instance.m_eGameMode = E_GAME_MODE.BATTLE;
		// prevscene must be saved before currentscene is overwritten, or the scene the popup was
		// opened from is lost.
		gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		gamemanager.Instance.currentscene = "Arena00";
		gamemanager.Instance.addscene = "BattleMode";
		loadingscene.StartLoad();
	}

	bool RequestData()
	{
		// Checks run in a fixed order: status, then partner list, then each equipped partner. Each
		// call requests only the first gap. For example, with status cached but PartnerData null,
		// only the partner list request goes out.
		if(NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			NetDataManager.Instance.characterStatusID = NetDataManager.Instance.playCharacter.CharacterIDX;
			Net.PacketCharacterStatusReq packet = new Net.PacketCharacterStatusReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packet, false);
			return false;
		}
		
		if(NetDataManager.Instance.PartnerData == null)
		{
			Net.PacketPartnerGetListReq packet = new Net.PacketPartnerGetListReq();
			packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(packet, false);
			return false;
		}
		
		// Null slots are skipped. processPartnerInfoIDX records which partner's info is pending.
		for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
		{
			if (NetDataManager.Instance.myEQPartner[i] != null)
			{
				if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
				{
					NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
					Net.PacketPartnerInfoReq packet = new Net.PacketPartnerInfoReq();
					packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					packet.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
					Networker.Instance.mIOCPClient.send(packet, false);
					return false;
				}
			}
		}
		if(!m_bStart)
		{
			return false;
		}
		
		return true;
	}

	public override void OnClick( GameObject go )
	{
		int Count = UIEventListenerSM.Get(go).Count;

		switch(go.name)
		{
		case "Equip":
			// The equipment lookup needs a name and shows a message without one. The Pet branch
			// does not check for null.
			if(NickName == null)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100469), null);
				return;
			}

			UIContainer search = BiSingleton<UIMgr>.Instance.OpenPopUp("SearchUserUI", true);
			search.transform.localPosition = new Vector3 (170,0,0);
			search.GetComponent<SearchUserUI>().SetPacket(NickName);
			break;
		case "Pet":
			UIContainer pet = BiSingleton<UIMgr>.Instance.OpenPopUp("SearchPetUI", true);
			pet.transform.localPosition = new Vector3 (170,0,0);
			pet.GetComponent<SearchPetUI>().SetPacket( NickName );
			break;
		case "Battle":
			// This button only shows a message and does not begin the request chain in SetBattle.
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100470)
			                                                    ,null);
			break;
		default :
			
			break;
		}
		
		base.OnClick (go);
	}
}
