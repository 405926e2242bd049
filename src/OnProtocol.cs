/*
 * Turns server reply packets into client state. Each static handler takes the raw bytes of one
 * reply, decodes them into the matching Net answer type, and writes the result into the
 * NetDataManager singleton, the achievement store, local preferences or the scene. Several
 * handlers drive the protocol forward by sending the next request from inside a reply, for example
 * nickname set to world list, character add or remove to character list, and market purchase to
 * inventory refresh. That next reply then lands in another handler here. Many handlers read a
 * field set before their request went out, such as ChargeType, InchantMainItemLV,
 * LastRquest_CharacterIDX or processPartnerInfoIDX, so the caller must set it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class OnProtocol
{

	public GameObject lastsplinenode;
	private static OkPopupUI.OkPopUpClickOn ra;
	
	/// <summary>
	/// Matches the shape of the reply handlers below: one raw packet body in, nothing returned,
	/// with every result written to shared state.
	/// </summary>
	public delegate void onRecive(byte[] msg);


	public static void ResponseLive(byte[] msg)
	{
		Net.PacketEventCheckAns ansmsg = new Net.PacketEventCheckAns();
		ansmsg.deserialize(msg);
		// The whole decoded answer is stored before the UI event is raised, so a listener for the
		// event can read EventChk at once.
		NetDataManager.Instance.EventChk = ansmsg;
		BiSingleton<UIMgr>.Instance.SendEvent("GAME_LiveEventInfo", null, null);
	}


	public static void ResponseGateWayLogin(byte[] msg)
	{

		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>> ResponseGateWayLogin()");

		Networker.Instance.m_CheckCompleteLogin = false;

		Net.PacketLoginAns ansmsg = new Net.PacketLoginAns();
		ansmsg.deserialize(msg);

		// The gateway's account index is kept as GateWayIDX; ResponseWorldLogin later stores
		// AccountIDX from the world server separately.
		NetDataManager.Instance.GateWayIDX = ansmsg.AccountIDX;

		// The ID and password are taken from what NetDataManager already holds, not from the
		// reply, and are written only when no value is stored yet, so a later login never
		// overwrites them.
		if (EncryptedPlayerPrefs.HasKey("UserID") == false)
		{
			EncryptedPlayerPrefs.SetString("UserID", NetDataManager.Instance.AccountID);
		}

		if (EncryptedPlayerPrefs.HasKey("UserPW") == false)
		{
			EncryptedPlayerPrefs.SetString("UserPW", NetDataManager.Instance.userPass);
		}

		// AutoLogin defaults to 1 only when the key is missing; a stored 0 is left as it is.
		if (PlayerPrefs.HasKey("AutoLogin") == false)
		{
			PlayerPrefs.SetInt("AutoLogin", 1);
		}

		Debug.Log("ansmsg.Nick :" + ansmsg.Nick);
		// The reply's nickname is copied into three name fields; ResponseWorldLogin overwrites the
		// same three when its own reply carries a non-empty nickname.
		NetDataManager.Instance.ClanName = ansmsg.Nick;
		NetDataManager.Instance.userName = ansmsg.Nick;
		NetDataManager.Instance.NicName = ansmsg.Nick;
		NetDataManager.Instance.currentSeason = ansmsg.ConSeason;
		NetDataManager.Instance.m_IsLogin = true;

		// Re-enables reconnecting on the socket client; ResponseCharacterSelect reads notReconnect
		// to choose between the reconnect popup and an immediate OnReConnect.
		Networker.Instance.mIOCPClient.notReconnect = false;

		// FirstLogin must equal 1 exactly; any other value skips the one-day login tracking.
		if (ansmsg.FirstLogin == 1)
		{
			Tracking.OneDayLogin();
		}

	}

	public static void ResponseSetNick(byte[] msg)
	{
		Net.PacketSetNickAns ansmsg = new Net.PacketSetNickAns();
		ansmsg.deserialize(msg);
		Debug.Log(">>>>>>>>>>>> ResponseSetNick()");
		// The nickname reply refreshes GateWayIDX the same way the gateway login reply does.
		NetDataManager.Instance.GateWayIDX = ansmsg.AccountIDX;

		// The handler moves login along itself: it sends a world list request, whose reply is
		// handled by ResponseWorldList.
		Net.PacketWorldListReq ans = new Net.PacketWorldListReq();
		Networker.Instance.mIOCPClient.send(ans, false);

		Debug.Log("닉네임 설정 완료했고 채널로 접속한다.");
	}

	public static void ResponseWorldList(byte[] msg)
	{
		Debug.Log(">>>>>>>>>>>> ResponseWorldList()");
		Net.PacketWorldListAns ansmsg = new Net.PacketWorldListAns();
		ansmsg.deserialize(msg);
		// Server list and chat endpoint are stored before the empty check, so even an empty list
		// replaces the previous serverInfo and chat address. On a fresh login ResponseWorldLogin
		// connects chat with chatIp and chatPort, so this reply has to arrive first.
		NetDataManager.Instance.serverInfo = ansmsg.serverInfo;
		NetDataManager.Instance.chatIp = ansmsg.ChatIP;
		NetDataManager.Instance.chatPort = ansmsg.ChatPort;

		// An empty list only logs and returns; nothing here retries the request.
		if (ansmsg.serverInfo.Length == 0)
		{
			Debug.Log("채널 없음!! ");
			return;
		}
		Debug.Log("채널 있음!! ");
	}

	/// <summary>
	/// 계정의 업적 정보.
	/// </summary>
	/// <param name="msg"></param>
	public static void ResponseAchieveRewardList(byte[] msg)
	{
		Net.PacketAchieveRewardListAns ansmsg = new Net.PacketAchieveRewardListAns();
		ansmsg.deserialize(msg);
		// The whole decoded reply is kept, not copied field by field.
		NetDataManager.Instance.AchieveRewardList = ansmsg;
	}

	public static void ResponseAchieveComplete(byte[] msg)
	{
		Net.PakcetAchieveCompleteAns ansmsg = new Net.PakcetAchieveCompleteAns();
		ansmsg.deserialize(msg);
		bool bLevelUp = false;

		// The level-up test reads the stored ClanLV before the assignment below overwrites it. The
		// popup therefore gets old and new levels, for example 9 and 10. Any change counts as a
		// level-up, not only an increase.
		if (NetDataManager.Instance.userData.ClanLV != ansmsg.ClanLev)
		{
			//레벨 업 한것!
			NetDataManager.Instance.questList.Clear();
			// On level-up the quest list is cleared. The cast yields null when the opened popup is
			// not a ClanLevelUp, and SetData is then skipped.
			ClanLevelUp popupClan = BiSingleton<UIMgr>.Instance.OpenAchivementPopup("ClanLevelUp") as ClanLevelUp;
			if (popupClan != null)
				popupClan.SetData(NetDataManager.Instance.userData.ClanLV, ansmsg.ClanLev);

			bLevelUp = true;
		}

		NetDataManager.Instance.userData.ClanLV = ansmsg.ClanLev;
		NetDataManager.Instance.userData.ClanExp = ansmsg.ClanExp;

		// The clan-level achievement group is checked against the new level and saved before any
		// level-up UI work.
		AchieveInfo dayInfo = AchivementManager.Instance.LoadAchieveData();
		dayInfo.ClanLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_ClanLv, dayInfo.ClanLv, NetDataManager.Instance.userData.ClanLV);
		AchivementManager.Instance.SaveAchieveData(dayInfo, true);
		
		if (bLevelUp)
		{
			// Button locks and tutorial guidance are refreshed only when the current UI is GameUI;
			// on any other screen a level-up leaves them untouched.
			GameUI gameUi = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
			if (gameUi != null)
			{
				gameUi.LockBtnByClanLevel();

				// Tutorial mode is switched off before CheckTutorial is asked, and popups are
				// closed only when that check passes.
				TutorialManager.Instance.bTutorialMode = false;
				if (GameUI.CheckTutorial())
				{
					BiSingleton<UIMgr>.Instance.CloseAllPopup();
					GameUI.CheckGuideByReachLevel();
				}
			}
		}


		// Stamina values and timer seconds are copied raw. Unlike ResponseWorldLogin, no absolute
		// refresh time is rebuilt here.
		NetDataManager.Instance.userData.ap = ansmsg.ap;
		NetDataManager.Instance.userData.Maxap = ansmsg.Maxap;
		NetDataManager.Instance.userData.APTimeSec = ansmsg.APTimeSec;

		NetDataManager.Instance.userData.bp = ansmsg.bp;
		NetDataManager.Instance.userData.Maxbp = ansmsg.Maxbp;
		NetDataManager.Instance.userData.BPTimeSec = ansmsg.BPTimeSec;


		// Every achievement completion ends with a mail list request, answered by
		// ResponseMailList.
		Net.PacketMailListReq MailListReq = new Net.PacketMailListReq();
		Networker.Instance.mIOCPClient.send(MailListReq, false);


		// resetUserInfo is an optional callback; the null test avoids a NullReferenceException
		// when nothing is subscribed. Handlers that change currency end the same way.
		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}


	// 월드서버에 접속성공 했을때.
	public static void ResponseWorldLogin(byte[] msg)
	{

		Net.PacketWorldLoginAns ansmsg = new Net.PacketWorldLoginAns();
		ansmsg.deserialize(msg);
		// The decoded reply itself becomes userData. Later handlers that set userData fields are
		// therefore editing this same object.
		NetDataManager.Instance.userData = ansmsg;
		// Refresh times are absolute: the current local time plus the seconds left. For example,
		// 90 seconds gives a moment one and a half minutes from now.
		DateTime time = DateTime.Now.AddSeconds(ansmsg.APTimeSec);
		DateTime time2 = DateTime.Now.AddSeconds(ansmsg.BPTimeSec);
		NetDataManager.Instance.APRefreshTime = time;
		NetDataManager.Instance.BPRefreshTime = time2;

		// A blank nickname keeps the names set by the gateway login.
		if (ansmsg != null && !string.IsNullOrEmpty(ansmsg.NickName))
		{
			NetDataManager.Instance.ClanName = ansmsg.NickName;
			NetDataManager.Instance.userName = ansmsg.NickName;
			NetDataManager.Instance.NicName = ansmsg.NickName;
		}
		NetDataManager.Instance.AccountIDX = ansmsg.AccountIDX;

		// The three binary buffers come from the reply just stored as userData.
		byte[] achieveBackup = NetDataManager.Instance.userData.Daybuffer;
		byte[] weekBackup = NetDataManager.Instance.userData.Weekbuffer;
		byte[] Achivebackup = NetDataManager.Instance.userData.Achievebuffer;

		// The first four bytes of the week and day buffers are read as an Int32 in machine byte
		// order. An empty buffer leaves its flag at 0.
		int weekiszero = 0;
		if (weekBackup.Length > 0)
		{
			weekiszero = BitConverter.ToInt32(weekBackup, 0);
		}
		else
		{
			// An empty week buffer is replaced by a freshly serialized default WeekBinaryInfo, and
			// an empty day buffer gets the same treatment, so something is still written below.
			WeekBinaryInfo wbi = new WeekBinaryInfo();
			weekBackup = wbi.serialize();
		}

		int dayiszero = 0;
		if (achieveBackup.Length > 0)
		{
			dayiszero = BitConverter.ToInt32(achieveBackup, 0);
		}
		else
		{
			DayBinaryInfo dbi = new DayBinaryInfo();
			achieveBackup = dbi.serialize();
		}

		// Both branches store the three buffers as Base64 strings under the same three keys,
		// saving PlayerPrefs after each write. The achieve buffer has no empty-buffer default:
		// Convert.ToBase64String gives an empty string for an empty array and throws on null.
		if (weekiszero == 0 || dayiszero == 0)
		{
			string base64String = System.Convert.ToBase64String(Achivebackup);
			BiUtil.SetString("JbkAchieve", base64String);
			PlayerPrefs.Save();

			string base64String2 = System.Convert.ToBase64String(weekBackup);
			BiUtil.SetString("JbkWeek", base64String2);
			PlayerPrefs.Save();

			string base64String3 = System.Convert.ToBase64String(achieveBackup);
			BiUtil.SetString("JbkDay", base64String3);
			PlayerPrefs.Save();
		}
		else
		{
			string base64String = System.Convert.ToBase64String(Achivebackup);
			BiUtil.SetString("JbkAchieve", base64String);
			PlayerPrefs.Save();

			string base64String2 = System.Convert.ToBase64String(weekBackup);
			BiUtil.SetString("JbkWeek", base64String2);
			PlayerPrefs.Save();

			string base64String3 = System.Convert.ToBase64String(achieveBackup);
			BiUtil.SetString("JbkDay", base64String3);
			PlayerPrefs.Save();
		}

		// onReChannelConnect and onReConnect are set before this reply arrives. Either flag makes
		// the current character be selected again, and ResponseCharacterSelect clears the flag
		// when the select reply comes back.
		if (Networker.Instance.onReChannelConnect == true)
		{
			//Character Init
			Net.PacketCharacterSelectReq ans2 = new Net.PacketCharacterSelectReq();
			ans2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(ans2, false);
		}

		// 재접속을 시도하면.
		if (Networker.Instance.onReConnect == true)
		{
			// On a plain reconnect the character is re-selected only in town or in a dungeon.
			// Elsewhere no select request goes out, so the flag stays set until some later select
			// reply.
			if (gamemanager.Instance.IsTown() || gamemanager.Instance.bInDungeon)
			{
				//Character Init
				Net.PacketCharacterSelectReq ans2 = new Net.PacketCharacterSelectReq();
				ans2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(ans2, false);
			}
		}

		// Only a fresh login, with neither flag set, requests the character list, connects chat,
		// pushes achievement data and closes the connecting popup.
		if (Networker.Instance.onReChannelConnect == false
			&& Networker.Instance.onReConnect == false)
		{
			// 처음 로그인 할때.
			Net.PacketCharacterListReq ans2 = new Net.PacketCharacterListReq();
			Networker.Instance.mIOCPClient.send(ans2, false);

			// Send the chat login info.
			if(BiSingleton<NetWorkChat>.Instance != null)
			{
				// Chat connects to the address stored earlier by ResponseWorldList.
				BiSingleton<NetWorkChat>.Instance.ConnetChatServer(NetDataManager.Instance.chatIp, NetDataManager.Instance.chatPort);
			}

#region 업적연동
			//업적 
			Net.PacketAchieveSetBINReq achievesetbin = new Net.PacketAchieveSetBINReq();

			// The upload is built from locally loaded week, achievement and day records, not from
			// the buffers the server just sent. Each record is wrapped in its binary info type and
			// serialized into its own field of one request.
			WeekBinaryInfo wbi = new WeekBinaryInfo();
			wbi.week = AchivementManager.Instance.LoadWeekData();

			achievesetbin.Weekbuffer = wbi.serialize();

			AchieveBinaryInfo abi = new AchieveBinaryInfo();

			abi.achieve = AchivementManager.Instance.LoadAchieveData();
			achievesetbin.Achievebuffer = abi.serialize();

			DayBinaryInfo dbi = new DayBinaryInfo();

			dbi.day = AchivementManager.Instance.LoadDayData();
			achievesetbin.Daybuffer = dbi.serialize();

			Networker.Instance.mIOCPClient.send(achievesetbin, false);
#endregion
			BiSingleton<UIMgr>.Instance.CloseIsConnetPopup();
		}

		// The reconnect-complete flag is set after every world login.
		if (Networker.Instance.mIOCPClient.m_bCompleteReConect == false)
		{
			Networker.Instance.mIOCPClient.m_bCompleteReConect = true;
		}

		// onLogout is cleared and BeforeClanLv is taken from the fresh userData at the end of
		// every world login, fresh or reconnect.
		NetDataManager.Instance.onLogout = false;
		gamemanager.Instance.BeforeClanLv = NetDataManager.Instance.userData.ClanLV;
	}

	public static void ResponseCollectGet(byte[] msg)
	{
		Net.PacketCollectGetAns ansmsg = new Net.PacketCollectGetAns();
		ansmsg.deserialize(msg);
		byte[] Collectbuffer = ansmsg.Collectbuffer;

		// The collection buffer is stored as Base64 and saved before CollectionManager.Load runs,
		// so the load sees the new value if it reads this key.
		string base64String = System.Convert.ToBase64String(Collectbuffer);
		BiUtil.SetString("NewCollectPet", base64String);
		PlayerPrefs.Save();
		BiSingleton<CollectionManager>.Instance.Load();
	}

	public static void ResponseWorldLogOut(byte[] msg)
	{


		Net.PacketWorldLogoutAns ansmsg = new Net.PacketWorldLogoutAns();
		ansmsg.deserialize(msg);

	}

	// 채널서버 리스트 받았을 때. 이거는 실제로 보진 않지만 이벤트가 있다면...
	public static void ResponseChannelList(byte[] msg)
	{
		Net.PacketChannelListAns ansmsg = new Net.PacketChannelListAns();
		ansmsg.deserialize(msg);
		// Unlike ResponseWorldList, only serverInfo is replaced; the empty check returns with
		// nothing after it.
		NetDataManager.Instance.serverInfo = ansmsg.serverInfo;


		if (ansmsg.serverInfo.Length == 0)
		{
			return;
		}

	}

	// 한 계정에서 최대 3개까지의 캐릭터 리스트를 받았을 때
	public static void ResponseCharacterList(byte[] msg)
	{
		Net.PacketCharacterListAns ansmsg = new Net.PacketCharacterListAns();
		ansmsg.deserialize(msg);
		// Clearing before replacing empties the old list object, so any other holder of that
		// object sees it emptied. characterList then points to a new list built from the reply.
		NetDataManager.Instance.characterList.Clear();
		NetDataManager.Instance.characterList = ansmsg.charInfos.ToList<Net.CharacterListCharacterInfo>();
	}

	// 캐릭터 생성
	public static void ResponseCharacterAdd(byte[] msg)
	{
		Net.PacketCharacterAddAns ansmsg = new Net.PacketCharacterAddAns();
		ansmsg.deserialize(msg);

		// 캐릭터 생성하면 다시 캐릭터 리스트 요청.
		Net.PacketCharacterListReq ans = new Net.PacketCharacterListReq();
		// Creation does not read a list from its own reply; it asks for the full list again,
		// answered by ResponseCharacterList.
		Networker.Instance.mIOCPClient.send(ans, false);
	}

	// 캐릭터 삭제
	public static void ResponseCharacterRemove(byte[] msg)
	{
		Net.PacketCharacterRemoveAns ansmsg = new Net.PacketCharacterRemoveAns();
		ansmsg.deserialize(msg);
		// 캐릭터 생성하면 다시 캐릭터 리스트 요청.
		Net.PacketCharacterListReq ans = new Net.PacketCharacterListReq();
		// Removal takes the same refresh path as creation.
		Networker.Instance.mIOCPClient.send(ans, false);
	}

	// 캐릭터 선택.
	public static void ResponseCharacterSelect(byte[] msg)
	{
		Net.PacketCharacterSelectAns ansmsg = new Net.PacketCharacterSelectAns();
		ansmsg.deserialize(msg);

		// Channel reconnect path. The flag is cleared first, so a second select reply does not
		// repeat this work, and a 4-second wait popup is shown.
		if (Networker.Instance.onReChannelConnect == true)
		{
			Networker.Instance.onReChannelConnect = false;
			BiSingleton<UIMgr>.Instance.CloseIsConnetPopup();
			BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get((int)eLanguage.LANG_1227_PLEASE_WAIT), 4.0f, true);
			// In a village scene the town position is sent again. The zone ID is the scene name
			// with Village removed, parsed, cast to byte and incremented: Village2 gives 2, sent
			// as 3. A remainder that is not an integer makes Int32.Parse throw.
			if (gamemanager.Instance.currentscene.Contains("Village"))
			{
				Net.PacketTownInitReq town_ans = new Net.PacketTownInitReq();

				string town_id = gamemanager.Instance.currentscene;
				town_id = town_id.Replace("Village", string.Empty);
				town_ans.TownZoneID = (byte)Int32.Parse(town_id);
				// byte 라서 서버에서 town id 0 부터 시작. 클라에서는 1부터 시작. 그래서 보낼때 +1 해준다.
				town_ans.TownZoneID++;
				// Positions go out in hundredths, with the cast truncating: x of 12.345 becomes
				// 1234. A short holds -32768 to 32767, so positions fit only within about plus or
				// minus 327 units.
				town_ans.x = (short)(gamemanager.Instance.localplayer.transform.position.x * 100);
				town_ans.z = (short)(gamemanager.Instance.localplayer.transform.position.z * 100);
				// angle별도 추가!

				town_ans.angle = gamemanager.Instance.localplayer.transform.localRotation.eulerAngles.y;
				Networker.Instance.mIOCPClient.send(town_ans, false);
			}


			// Time scale resumes at 1 and a chat re-login is sent on every channel reconnect, in a
			// village or not.
			gamemanager.Instance.OnTimeScale(1.0f, false);
			BiSingleton<NetWorkChat>.Instance.SendChatReLogin();
		}

		// 재접속 했을 때.
		if (Networker.Instance.onReConnect == true)
		{
			Networker.Instance.onReConnect = false;
			BiSingleton<UIMgr>.Instance.CloseIsConnetPopup();

			// 던전 중간에 꺼지거나 스킬 쓰는 도중에 에러나는거 방지.
			if (BiSingleton<UIMgr>.Instance.isOpenPopup == false
				&& BiSingleton<UIMgr>.Instance.isOpenPopupPopup == false)
			{
				// Time scale is restored only when neither a popup nor a nested popup is open;
				// otherwise it is left as it was. The second argument passes whether the player is
				// in a dungeon.
				gamemanager.Instance.OnTimeScale(1.0f , gamemanager.Instance.bInDungeon);
			}
			// Off시 팝업.
			if (Networker.Instance.mIOCPClient.notReconnect == false)
			{
				// When reconnecting is allowed, the reconnect notice shows for 4 seconds and
				// OnReConnect runs when it closes; otherwise OnReConnect runs at once. Either way,
				// notReconnect is reset to false afterwards.
				UIContainer popup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get((int)eLanguage.LANG_1250_RECONNECT), 4.0f, true);
				popup.onClose += OnReConnect;
			}
			else
			{
				OnReConnect();
			}
			Networker.Instance.mIOCPClient.notReconnect = false;

			// Same town re-entry request as the channel reconnect path, with the same zone ID and
			// coordinate encoding.
			if (gamemanager.Instance.currentscene.Contains("Village"))
			{
				Net.PacketTownInitReq town_ans = new Net.PacketTownInitReq();

				string town_id = gamemanager.Instance.currentscene;
				town_id = town_id.Replace("Village", string.Empty);
				town_ans.TownZoneID = (byte)Int32.Parse(town_id);
				// byte 라서 서버에서 town id 0 부터 시작. 클라에서는 1부터 시작. 그래서 보낼때 +1 해준다.
				town_ans.TownZoneID++;
				town_ans.x = (short)(gamemanager.Instance.localplayer.transform.position.x * 100);
				town_ans.z = (short)(gamemanager.Instance.localplayer.transform.position.z * 100);
				// angle별도 추가!

				town_ans.angle = gamemanager.Instance.localplayer.transform.localRotation.eulerAngles.y;
				Networker.Instance.mIOCPClient.send(town_ans, false);
			}
		}

		// The reconnect branches above have already cleared their flags, so after a reconnect
		// these two tests also read false. In practice the achievement reward request is gated by
		// bLobbyChange and bHeroChange.
		if (Networker.Instance.onReChannelConnect == false
			&& Networker.Instance.onReConnect == false
			&& gamemanager.Instance.bLobbyChange == false
			&& gamemanager.Instance.bHeroChange == false)

		{
			Net.PacketAchieveRewardListReq ans = new Net.PacketAchieveRewardListReq();
			Networker.Instance.mIOCPClient.send(ans, false);
		}

		// Outside a dungeon, lobby change, tutorial and hero change, the whole item dictionary and
		// PartnerData are dropped. On a hero change only inventory key 2 is removed and the flag
		// is reset. All other cases keep the cached inventory.
		if (gamemanager.Instance.m_bInDungeon == false && gamemanager.Instance.bLobbyChange == false && TutorialManager.Instance.bTutorialMode == false && gamemanager.Instance.bHeroChange == false)
		{
			NetDataManager.Instance.item.Clear();
			NetDataManager.Instance.PartnerData = null;
		}
		else if (gamemanager.Instance.bHeroChange == true)
		{
			NetDataManager.Instance.item.Remove(2);
			gamemanager.Instance.bHeroChange = false;
		}
		

		// A select reply that arrives during a raid boss dungeon shows the time-over notice, and
		// its OK callback sets the game state to End.
		if (gamemanager.Instance.m_bInDungeon == true)
		{
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get((int)eLanguage.LANG_1238_RAID_TIMEOVER), delegate(OkPopupUI.Button button)
				{
					DungeonManager.SetGameState(E_GAME_STATE.End);
				});
			}
		}
	}

	/// <summary>
	/// Used as the reconnect popup's close handler and also called directly; it forwards to UIMgr.
	/// </summary>
	private static void OnReConnect()
	{
		BiSingleton<UIMgr>.Instance.OnReConnected();
	}

	/// 캐릭터의 스테이터스 정보.
	public static void ResponseCharacterStatus(byte[] msg)
	{
		Net.PacketCharacterStatusAns ansmsg = new Net.PacketCharacterStatusAns();
		ansmsg.deserialize(msg);
		// The reply has no key of its own. It is filed under characterStatusID, which must name
		// the requested character before the request goes out.
		NetDataManager.Instance.AddCharacterState(NetDataManager.Instance.characterStatusID, ansmsg);
	}

	/// 아이템 능력치 정보.
	public static void ResponseItemStatus(byte[] msg)
	{
		Net.PacketItemStatusAns ansmsg = new Net.PacketItemStatusAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.ItemStatus = ansmsg;
		// bChangeItemStatus is cleared only after the new item status is stored.
		NetDataManager.Instance.bChangeItemStatus = false;
	}

	/// 장착, 인첸트등 아이템 슬롯이 변경 되었을 때.
	public static void ResponseAccountOpenSlot(byte[] msg)
	{
		Net.PacketAccountOpenSlotAns ansmsg = new Net.PacketAccountOpenSlotAns();
		ansmsg.deserialize(msg);
	}

	/// 스테미너 충전 Ansr:요청의 응답.
	public static void ResponseChargeStamina(byte[] msg)
	{
		Net.PacketChargeStaminaAns ansmsg = new Net.PacketChargeStaminaAns();
		ansmsg.deserialize(msg);
		// ChargeType, set before the request, says what TypeStamina refills: 1 ap, 2 bp, 3 sp, and
		// 4 a jackpot roll paid into Gold. Any other value changes only Cash.
		if (NetDataManager.Instance.ChargeType == 1)
			NetDataManager.Instance.userData.ap = ansmsg.TypeStamina;
		else if (NetDataManager.Instance.ChargeType == 2)
			NetDataManager.Instance.userData.bp = ansmsg.TypeStamina;
		else if (NetDataManager.Instance.ChargeType == 3)
			NetDataManager.Instance.userData.sp = ansmsg.TypeStamina;
		else if (NetDataManager.Instance.ChargeType == 4)
		{
			// Each jackpot roll fills the next m_JackPotData entry and advances m_JackPotCnt. The
			// stored gold is the reply total divided by the multiplier, so 3000 at multiplier 3
			// stores 1000. The array needs room at the current index, and the multiplier must be
			// nonzero.
			NetDataManager.Instance.m_JackPotData[NetDataManager.Instance.m_JackPotCnt].m_JackPotMul = ansmsg.JackPotMul;
			NetDataManager.Instance.m_JackPotData[NetDataManager.Instance.m_JackPotCnt].m_JackPotGetGold = ansmsg.JackPotGetGold / ansmsg.JackPotMul;
			NetDataManager.Instance.m_JackPotCnt++;
			NetDataManager.Instance.userData.Gold = ansmsg.TypeStamina;
			NetDataManager.Instance.m_JackPotScore = ansmsg.TotalJackPotScore;
		}


		// Cash is taken from the reply for every charge type.
		NetDataManager.Instance.userData.Cash = ansmsg.Cubic;

		// resetUserInfo is not called for jackpot rolls.
		if (NetDataManager.Instance.resetUserInfo != null && NetDataManager.Instance.ChargeType != 4)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void ResponsePartnerItemEquip(byte[] msg)
	{

		Net.PacketPartnerItemEQAns ansmsg = new Net.PacketPartnerItemEQAns();
		ansmsg.deserialize(msg);
	}

	// 파트너 장비 리스트 가져오기
	public static void ResponsePartnerItemList(byte[] msg)
	{

		// partnerItemList is nulled before decoding, so a failed decode leaves it null rather than
		// holding the old list.
		NetDataManager.Instance.partnerItemList = null;
		Net.PacketPartnerEQListAns ansmsg = new Net.PacketPartnerEQListAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.partnerItemList = ansmsg.partnereqlist.ToList<Net.PartnerEQList>();
	}

	// TOWN 정보.
	public static void ResponseCH_UserInfoAns(byte[] msg)
	{
		Net.PacketCH_UserInfoAns ansmsg = new Net.PacketCH_UserInfoAns();
        ansmsg.deserialize(msg);
		NetDataManager.Instance.ch_UserInfo = ansmsg;
	}

	public static void ResponseCH_PetInfoAns(byte[] msg)
	{
		Net.PacketCH_UserPetInfoAns ansmsg = new Net.PacketCH_UserPetInfoAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.ch_PetInfo = ansmsg;
	}

	/// 인벤토리 리스트 1: Equipment, 2: Hero, 3: General
	public static void ResponseInventoryItemList(byte[] msg)
	{
		// The reply is decoded into its answer type, but the items below are read again by hand
		// from the same bytes with a PacketReader, starting at the inventory type byte.
		Net.PacketInventoryItemListAns ansmsg = new Net.PacketInventoryItemListAns();
		ansmsg.deserialize(msg);


		PacketReader r = new PacketReader(msg);

		byte invenType;
		// Layout: one type byte, a short count, then that many records. Types 1 and 2 hold id,
		// code, level, four options, three sockets and accrued success rate, with type 2 adding
		// EqPos. Type 3 holds only id, code and count.
		r.Read(out invenType);

		// 여기 이거 때문에 문제 생겼던거임.
		if (NetDataManager.Instance.item.ContainsKey(invenType) == true)
		{
			if (invenType == 1)     // 장착 아이템.
			{
				short len;
				r.Read(out len);
				// A negative count in the packet makes the array allocation throw.
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					r.Read(out items[i].ItemLV);
					r.Read(out items[i].Option1);
					r.Read(out items[i].Option2);
					r.Read(out items[i].Option3);
					r.Read(out items[i].Option4);
					r.Read(out items[i].Socket1);
					r.Read(out items[i].Socket2);
					r.Read(out items[i].Socket3);
					r.Read(out items[i].AccrueSuccessRate);
					// Count is not part of type 1 or type 2 records, so it is set to 1 for each
					// entry.
					items[i].Count = 1;
				}
				// An existing key is overwritten through the indexer. The else arm below uses Add,
				// which runs only when the key is absent, so it never meets a duplicate. Type
				// values other than 1 to 3 are read but stored nowhere.
				NetDataManager.Instance.item[invenType] = new InventoryItemList(invenType, items);
			}
			else if (invenType == 2)        // 영웅 아이템
			{
				short len;
				r.Read(out len);
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					r.Read(out items[i].ItemLV);
					r.Read(out items[i].Option1);
					r.Read(out items[i].Option2);
					r.Read(out items[i].Option3);
					r.Read(out items[i].Option4);
					r.Read(out items[i].Socket1);
					r.Read(out items[i].Socket2);
					r.Read(out items[i].Socket3);
					r.Read(out items[i].AccrueSuccessRate);
					// EqPos is read only for hero items, one field more than type 1.
					r.Read(out items[i].EqPos);
					items[i].Count = 1;
				}
				NetDataManager.Instance.item[invenType] = new InventoryItemList(invenType, items);
			}
			else if (invenType == 3)    // 일반 아이템
			{
				short len;
				r.Read(out len);
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					// General items take their stack count from the packet.
					r.Read(out items[i].Count);
				}
				NetDataManager.Instance.item[invenType] = new InventoryItemList(invenType, items);
			}
		}
		else
		{
			if (invenType == 1)     // 장착 아이템.
			{
				short len;
				r.Read(out len);
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					r.Read(out items[i].ItemLV);
					r.Read(out items[i].Option1);
					r.Read(out items[i].Option2);
					r.Read(out items[i].Option3);
					r.Read(out items[i].Option4);
					r.Read(out items[i].Socket1);
					r.Read(out items[i].Socket2);
					r.Read(out items[i].Socket3);
					r.Read(out items[i].AccrueSuccessRate);
					items[i].Count = 1;
				}
				NetDataManager.Instance.item.Add(invenType, new InventoryItemList(invenType, items));
			}
			else if (invenType == 2)        // 영웅 아이템
			{
				short len;
				r.Read(out len);
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					r.Read(out items[i].ItemLV);
					r.Read(out items[i].Option1);
					r.Read(out items[i].Option2);
					r.Read(out items[i].Option3);
					r.Read(out items[i].Option4);
					r.Read(out items[i].Socket1);
					r.Read(out items[i].Socket2);
					r.Read(out items[i].Socket3);
					r.Read(out items[i].AccrueSuccessRate);
					r.Read(out items[i].EqPos);
					items[i].Count = 1;
				}
				NetDataManager.Instance.item.Add(invenType, new InventoryItemList(invenType, items));
			}
			else if (invenType == 3)    // 일반 아이템
			{
				short len;
				r.Read(out len);
				Net.InventoryItem[] items = new Net.InventoryItem[len];
				for (int i = 0; i < len; i++)
				{
					items[i] = new Net.InventoryItem();
					r.Read(out items[i].id);
					r.Read(out items[i].code);
					r.Read(out items[i].Count);
				}
				NetDataManager.Instance.item.Add(invenType, new InventoryItemList(invenType, items));
			}
		}
	}

	public static void onBattleInfoAns(byte[] msg)
	{
		Net.PacketBattleInfoAns ansmsg = new Net.PacketBattleInfoAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.battleInfo = ansmsg;
	}

	public static void onRecommentRewardAns(byte[] msg)
	{
		Net.PacketRecommendRewardAns ansmsg = new Net.PacketRecommendRewardAns();
		ansmsg.deserialize(msg);
	}

	public static void onRecommentAdd(byte[] msg)
	{
		Net.PacketRecommendAddAns ansmsg = new Net.PacketRecommendAddAns();
		ansmsg.deserialize(msg);
	}

	public static void onRecommentList(byte[] msg)
	{
		// The list is cleared before the empty check, so a null or empty body leaves recommendList
		// empty rather than stale.
		NetDataManager.Instance.recommendList.Clear();

		if (msg == null || msg.Length == 0)
		{
			return;
		}

		Net.PacketRecommendListAns ansmsg = new Net.PacketRecommendListAns();
		ansmsg.deserialize(msg);
		for (int i = 0; i < ansmsg.recommendlist.Length; i++)
		{
			NetDataManager.Instance.recommendList.Add(ansmsg.recommendlist[i]);
		}
	}

	public static void ResponseGacha(byte[] msg)
	{
		Net.PacketItemGachaAns ansmsg = new Net.PacketItemGachaAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.userData.Rpiont = ansmsg.Rpoint;

		// Rpoint is capped at 2000: a reply of 2150 is stored as 2000, and 1800 is kept as it is.
		// ResponseStamina and ResponseReadMail apply the same cap.
		if(NetDataManager.Instance.userData.Rpiont > 2000)
        {
			NetDataManager.Instance.userData.Rpiont = 2000;
        }

		NetDataManager.Instance.userData.Cash = ansmsg.Cash;
		NetDataManager.Instance.userData.Ppoint = ansmsg.Ppoint;

		// The old gacha list object is emptied, then replaced by a new list built from the reply.
		NetDataManager.Instance.gachaItemList.Clear();
		NetDataManager.Instance.gachaItemList = ansmsg.items.ToList<Net.GachaGetItem>();

		// Indexing the first entry assumes the reply has at least one item; an empty list throws
		// here.
		int code = NetDataManager.Instance.gachaItemList[0].Code;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

        // bFitstBuy equal to 1 reports a first purchase to Tracking.
        if (ansmsg.bFitstBuy == 1)
		{
			Tracking.FirstBuy();
		}
	}

	public static void onItemMove(byte[] msg)
	{
	}

	/// 강화 결과
	public static void onItemInchant(byte[] msg)
	{

		Net.PacketItemInChantAns ansmsg = new Net.PacketItemInChantAns();
		ansmsg.deserialize(msg);

		// Success means the main item's level differs from InchantMainItemLV, which must be
		// recorded before the request. A level of 7 before and 8 in the reply is a success; 7 and
		// 7 is a failure.
		if (ansmsg.MainItemLV != NetDataManager.Instance.InchantMainItemLV)
			NetDataManager.Instance.isSuccess = true;
		else
			NetDataManager.Instance.isSuccess = false;

		// The accrued success rate and gold are taken from the reply regardless of the outcome.
		NetDataManager.Instance.ItemSuccessRate = ansmsg.AccrueSuccessRate;
		NetDataManager.Instance.userData.Gold = ansmsg.gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void onItemOverInchant(byte[] msg)
	{

		Net.PacketItemOverInchantAns ansmsg = new Net.PacketItemOverInchantAns();
		ansmsg.deserialize(msg);

		// Same level comparison as onItemInchant, but ItemSuccessRate is not updated.
		if (ansmsg.MainItemLV != NetDataManager.Instance.InchantMainItemLV)
			NetDataManager.Instance.isSuccess = true;
		else
			NetDataManager.Instance.isSuccess = false;

		NetDataManager.Instance.userData.Gold = ansmsg.gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	/// 보석 장착
	public static void onItemInSocket(byte[] msg)
	{
		// An empty body returns before gold is touched.
		if (msg == null || msg.Length == 0)
		{
			return;
		}
		Net.PacketInSocketAns ansmsg = new Net.PacketInSocketAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

	}



	/// 보석 합성
	public static void onItemCraft(byte[] msg)
	{
		// The reply body is not read. Crafting is followed by a fresh request for inventory type
		// 3, answered by ResponseInventoryItemList.
		Net.PacketInventoryItemListReq sendmsg = new Net.PacketInventoryItemListReq();
		sendmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		sendmsg.type = 3;	// 일반아이템을 가지고있는 4번 인벤토리.
		Networker.Instance.mIOCPClient.send(sendmsg, false);
	}

	///던전 클리어 보상
	public static void onReward(byte[] msg)
	{
		Net.PacketRewardAns ansmsg = new Net.PacketRewardAns();
		ansmsg.deserialize(msg);

		// Gold gained is computed before Gold is overwritten: new character gold minus current
		// gold, plus bonus. Holding 1000, a reply of 1500 and a bonus of 200 gives 700, which
		// feeds the reward-gold achievement sum below.
		int giveGold = (ansmsg.CharGold - NetDataManager.Instance.userData.Gold) + ansmsg.BonusGold;
		NetDataManager.Instance.userData.ClanLV = ansmsg.AccountLevel;
		NetDataManager.Instance.userData.ClanExp = ansmsg.AccountExp;

		NetDataManager.Instance.playCharacter.LV = ansmsg.CharLevel;
		NetDataManager.Instance.playCharacter.EXP = ansmsg.CharExp;
		NetDataManager.Instance.userData.Gold = ansmsg.CharGold;
		NetDataManager.Instance.userData.ap = ansmsg.AccountAp;
		NetDataManager.Instance.userData.Maxap = ansmsg.AccountMaxAp;
		NetDataManager.Instance.userData.APTimeSec = ansmsg.AccountTime;
		// The AP refresh moment is rebuilt from the new timer seconds.
		NetDataManager.Instance.APRefreshTime = System.DateTime.Now.AddSeconds(NetDataManager.Instance.userData.APTimeSec);
		NetDataManager.Instance.packetRewardAns = ansmsg;

		AchieveInfo achi = AchivementManager.Instance.LoadAchieveData();

		// Job 1 to 4 selects which class-level achievement group is checked against the new
		// character level; any other job checks none.
		if (NetDataManager.Instance.playCharacter.Job == 1)
		{
			achi.GuardianLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_GuardianLv, achi.GuardianLv, NetDataManager.Instance.playCharacter.LV);
		}
		else if (NetDataManager.Instance.playCharacter.Job == 2)
		{
			achi.MageLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_MageLv, achi.MageLv, NetDataManager.Instance.playCharacter.LV);

		}
		else if (NetDataManager.Instance.playCharacter.Job == 3)
		{
			achi.BerserkerLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_BerserkerLv, achi.BerserkerLv, NetDataManager.Instance.playCharacter.LV);
		}
		else if (NetDataManager.Instance.playCharacter.Job == 4)
		{
			achi.HunterLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_HunterLv, achi.HunterLv, NetDataManager.Instance.playCharacter.LV);
		}

		// The all-classes level achievement is checked only when all four listed keys exist.
		if (BiUtil.HasKey("Achieve13") && BiUtil.HasKey("Achieve18") && BiUtil.HasKey("Achieve23") && BiUtil.HasKey("Achieve28"))
		{
			achi.AllCharLv = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_AllCharLv, achi.AllCharLv, 0);
		}
		achi.ClanLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_ClanLv, achi.ClanLv, NetDataManager.Instance.userData.ClanLV);

		achi.RewardGoldCollect = AchivementManager.Instance.CheckSumComplete((int)eAchievment.eA_RewardGoldCollect, achi.RewardGoldCollect, giveGold);

		// 캐릭터 선택한 파트너 최신화.
		int partnerCorps = BiUtil.GetInt("PartnerCorps");
		// Partners are grouped four per corps: corps c uses myTotalPartner slots 4c to 4c+3, so
		// corps 1 uses slots 4 to 7. Each filled slot takes the matching PetLv_n and
		// PetAbilityLv_n. The stored PartnerCorps must keep these indices inside the array.
		if (NetDataManager.Instance.myTotalPartner[partnerCorps * 4] != null)
		{
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4].LV = (byte)ansmsg.PetLv_1;
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4].AbilityLV = ansmsg.PetAbilityLv_1;
		}

		if (NetDataManager.Instance.myTotalPartner[partnerCorps * 4 +1] != null)
		{
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 1].LV = (byte)ansmsg.PetLv_2;
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 1].AbilityLV = ansmsg.PetAbilityLv_2;
		}

		if (NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 2] != null)
		{
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 2].LV = (byte)ansmsg.PetLv_3;
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 2].AbilityLV = ansmsg.PetAbilityLv_3;
		}

		if (NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 3] != null)
		{
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 3].LV = (byte)ansmsg.PetLv_4;
			NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + 3].AbilityLV = ansmsg.PetAbilityLv_4;
		}


		// One save covers all the level, clan and gold checks made above.
		AchivementManager.Instance.SaveAchieveData(achi, true);

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	/// <summary>
	/// Orders quests by descending m_questID. When quest data is missing for either side it returns
	/// 1, placing a after b; 0 is returned only for equal IDs.
	/// </summary>
	private static int CompareQuestList(Net.Quest a, Net.Quest b)
	{
		QuestData aData = DataLoader.m_QuestDataList.GetData(a.QuestCode);
		QuestData bData = DataLoader.m_QuestDataList.GetData(b.QuestCode);
		if (aData == null)
			return 1;
		if (bData == null)
			return 1;
		if (aData.m_questID < bData.m_questID)
			return 1;
		else if (aData.m_questID > bData.m_questID)
			return -1;
		return 0;
	}

	/// 아레나 결과
	public static void onBattleResult(byte[] msg)
	{
		Net.PacketBattleGetResultAns ansmsg = new Net.PacketBattleGetResultAns();
		ansmsg.deserialize(msg);

		// A new BattleResult replaces the previous one each time. userData.Apoint takes the new
		// total, while battleResult.Apoint takes the amount gained in this battle.
		NetDataManager.Instance.battleResult = new BattleResult();

		NetDataManager.Instance.userData.Apoint = ansmsg.Apoint; //원정대 명성(랭킹)
		NetDataManager.Instance.battleResult.RankingPoint = ansmsg.RankingPoint;
		NetDataManager.Instance.battleResult.BattleScore = ansmsg.BattleScore;
		NetDataManager.Instance.battleResult.WinStreak = ansmsg.WinStreak;
		NetDataManager.Instance.battleResult.StreakBonus = ansmsg.StreakBonus;
		NetDataManager.Instance.battleResult.Apoint = ansmsg.GetApoint;
		#region 아레나 승리 리더보드
		// The ranking score is submitted to the leaderboard only when AccountType is 3.
		if (NetDataManager.Instance.AccountType == 3) {
			GoogleManager.Instance.SubmitScore("LEADERBOARD_ID_PLACEHOLDER", NetDataManager.Instance.battleResult.RankingPoint);
		}
#endregion

	}

	/// 레이드보스 리스트.
	public static void onRaidBossList(byte[] msg)
	{
		Net.PacketRaidBossBossListAns ans = new Net.PacketRaidBossBossListAns();
		ans.deserialize(msg);

		// The raid boss list is rebuilt from scratch on each reply.
		NetDataManager.Instance.radbossList.Clear();
		foreach (Net.RaidBossBossList _bossinfo in ans.RBbossList)
		{
			NetDataManager.Instance.radbossList.Add(_bossinfo);
		}


		// 빈 리스트 생성. 퀘스트에 레이드보스 리스트 넣으려고.
		int modeIndex = 4;
		// Mode 4 is removed and rebuilt with one made-up quest per boss that has quest data: 1 AP,
		// 0 EXP and the boss's reward gold. Bosses without quest data are skipped, and if none
		// match, key 4 stays absent. onQuestList clears the whole dictionary, so this reply must
		// come after it for mode 4 to remain.
		NetDataManager.Instance.m_DicModeQuestList.Remove(modeIndex);

		for (int i = 0; i < NetDataManager.Instance.radbossList.Count; i++)
		{
			Net.RaidBossBossList Item = NetDataManager.Instance.radbossList[i];


			QuestData questdata = DataLoader.m_QuestDataList.GetDataFromBossId(Item.BossCode);
			if (questdata != null)
			{
				Net.Quest quest = new Net.Quest();
				quest.APCost = 1;
				quest.EXP = 0;

				quest.Gold = Item.RewardGold;


				quest.QuestCode = questdata.m_questID;

				if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(modeIndex) == false)
				{
					NetDataManager.Instance.m_DicModeQuestList.Add(modeIndex, new List<Net.Quest>());
					NetDataManager.Instance.m_DicModeQuestList[modeIndex].Add(quest);
				}
				else
				{
					NetDataManager.Instance.m_DicModeQuestList[modeIndex].Add(quest);
				}
			}

		}
	}



	/// 퀘스트 목록.
	public static void onQuestList(byte[] msg)
	{
		Net.PacketQuestListAns ansmsg = new Net.PacketQuestListAns();
		ansmsg.deserialize(msg);
		// The old quest list object is emptied, then questList points to a new list from the
		// reply.
		NetDataManager.Instance.questList.Clear();

		NetDataManager.Instance.questList = ansmsg.quests.ToList<Net.Quest>();

		// 도전자 찬스 이건 2개 다 죽으면 갱신이루어진다.
		NetDataManager.Instance.m_ChallengerChance = ansmsg.ChallengerChance;
		NetDataManager.Instance.m_ChallengerCharType = ansmsg.ChallengerCharType;

		// The whole mode dictionary is cleared, including modes 4 and 5 filled by onRaidBossList
		// and PacketDaliyQuestListAns, so those replies must arrive after this one.
		NetDataManager.Instance.m_DicModeQuestList.Clear();

		foreach (Net.Quest _quest in NetDataManager.Instance.questList)
		{
			int tempContentType = 0;
			// Quests are bucketed by integer division by 1000. Code 9012 gives 9 and mode 3, 8100
			// gives 8 and mode 2, and anything else, such as 1205 or 12000, goes to mode 1.
			if (_quest.QuestCode / 1000 == 9)//델라타
			{
				tempContentType = 3;
			}
			else if (_quest.QuestCode / 1000 == 8)//검은십자군
			{
				tempContentType = 2;
			}
			else
			{
				tempContentType = 1;
			}

			if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(tempContentType) == false)
			{
				NetDataManager.Instance.m_DicModeQuestList.Add(tempContentType, new List<Net.Quest>());
				NetDataManager.Instance.m_DicModeQuestList[tempContentType].Add(_quest);
			}
			else
			{
				NetDataManager.Instance.m_DicModeQuestList[tempContentType].Add(_quest);
			}

		}

	}

	/// 퀘스트 시작.
	public static void onQuestAcceptAns(byte[] msg)
	{
		// 다시 한번 들어가면 도전자 모드때문에 친구 정보 갱신한다.
		NetDataManager.Instance.questFriendData = null;

		Net.PacketQuestAcceptAns ansmsg = new Net.PacketQuestAcceptAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.ap = ansmsg.ap;
		NetDataManager.Instance.userData.bp = ansmsg.bp;
		NetDataManager.Instance.userData.sp = ansmsg.sp;
		NetDataManager.Instance.useSP = ansmsg.UseSP;

		// AP and BP refresh moments become now plus the seconds in the reply.
		DateTime apTime = DateTime.Now.AddSeconds(ansmsg.APTimeSec);
		DateTime time2 = DateTime.Now.AddSeconds(ansmsg.bptime);
		NetDataManager.Instance.APRefreshTime = apTime;
		NetDataManager.Instance.BPRefreshTime = time2;

		// The drop queue and dungeon play info are reset before filling, so drops from the
		// previous quest never carry over.
		DropItemInfo.m_QueItemCode.Clear();
		DungeonPlayInfo.Init();
		for (int i = 0; i < ansmsg.DropItems.Length; i++)
		{
			// Only item codes above zero are queued, in reply order.
			if (ansmsg.DropItems[i].ItemCode > 0)
			{
				DropItemInfo.m_QueItemCode.Enqueue(ansmsg.DropItems[i].ItemCode);
			}
		}

		DropItemInfo.m_RelicCode = ansmsg.Relic;
		DropItemInfo.m_RewardPartnerCode = ansmsg.PartnerCode;
		NetDataManager.Instance.userData.Rpiont = ansmsg.Rpoint;

		DungeonPlayInfo.m_MaxTotalGold = ansmsg.MaxGold;
		DungeonPlayInfo.m_MaxTotalExp = ansmsg.MaxEXP;

	}

	// 레이드보스 매칭 정보.
	public static void onRaidBossMatch(byte[] msg)
	{
		Net.PacketRaidBossMatchInfoAns ansmsg = new Net.PacketRaidBossMatchInfoAns();

		ansmsg.deserialize(msg);
		// A positive MatchIDX means a match was found. The raid start response is then dispatched
		// locally through Networker.onResivePacket instead of waiting for another packet. BP is
		// updated either way.
		if (ansmsg.MatchIDX > 0)
		{
			Networker.Instance.onResivePacket((int)MessageManager.PACKET_ID.eNET_RESPONSE_PacketRaidBossStartAns);
		}

		NetDataManager.Instance.userData.bp = ansmsg.BP;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

	}

	//! 레이드 보스 친구 매칭 설정.
	public static void onRaidBossSetFriendMatch(byte[] msg)
	{
		Net.PacketRaidBossSetmatchFriendsAns ansmsg = new Net.PacketRaidBossSetmatchFriendsAns();

		ansmsg.deserialize(msg);
	}

	//! 레이드 보스 친구 매칭 정보.
	public static void onRaidBossGetFriendMatch(byte[] msg)
	{
		Net.PacketRaidBossMatchInfoFriendsAns ansmsg = new Net.PacketRaidBossMatchInfoFriendsAns();


		ansmsg.deserialize(msg);
		// Same local dispatch as onRaidBossMatch, without touching BP.
		if (ansmsg.MatchIDX > 0)
		{
			Networker.Instance.onResivePacket((int)MessageManager.PACKET_ID.eNET_RESPONSE_PacketRaidBossStartAns);
		}

	}

	/// 보유 스킬 목록.
	public static void onSkillOwnList(byte[] msg)
	{
		Net.PacketSkillOwnListAns ansmsg = new Net.PacketSkillOwnListAns();
		ansmsg.deserialize(msg);
		// The job defaults to guardian and is replaced by the job of the character whose index
		// equals LastRquest_CharacterIDX. The caller must set that index before the request; it is
		// reset to 0 at the end.
		gamemanager.Job_Type job = gamemanager.Job_Type.IS_JOB_GUARDIAN;

		for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
		{
			if (NetDataManager.Instance.characterList[i].CharacterIDX == NetDataManager.Instance.LastRquest_CharacterIDX)
			{
				job = (gamemanager.Job_Type)NetDataManager.Instance.characterList[i].Job;
				break;
			}
		}

		// Four active and five passive slots, with codes and levels kept in slot order.
		List<int> activeSkillCode = new List<int>();
		activeSkillCode.Add(ansmsg.activeSkillCode0);
		activeSkillCode.Add(ansmsg.activeSkillCode1);
		activeSkillCode.Add(ansmsg.activeSkillCode2);
		activeSkillCode.Add(ansmsg.activeSkillCode3);

		List<int> pasiveSkillCode = new List<int>();
		pasiveSkillCode.Add(ansmsg.pasiveSkillCode0);
		pasiveSkillCode.Add(ansmsg.pasiveSkillCode1);
		pasiveSkillCode.Add(ansmsg.pasiveSkillCode2);
		pasiveSkillCode.Add(ansmsg.pasiveSkillCode3);
		pasiveSkillCode.Add(ansmsg.pasiveSkillCode4);

		List<int> activeSkillLevel = new List<int>();
		activeSkillLevel.Add(ansmsg.activeSkillLv0);
		activeSkillLevel.Add(ansmsg.activeSkillLv1);
		activeSkillLevel.Add(ansmsg.activeSkillLv2);
		activeSkillLevel.Add(ansmsg.activeSkillLv3);

		List<int> pasiveSkillLevel = new List<int>();
		pasiveSkillLevel.Add(ansmsg.passiveSkillLv0);
		pasiveSkillLevel.Add(ansmsg.passiveSkillLv1);
		pasiveSkillLevel.Add(ansmsg.passiveSkillLv2);
		pasiveSkillLevel.Add(ansmsg.passiveSkillLv3);
		pasiveSkillLevel.Add(ansmsg.passiveSkillLv4);

		// Each dictionary entry is overwritten or added for the job. The my and Battle code
		// dictionaries receive the same List instances, so a later change to one list shows
		// through both.
		if (NetDataManager.Instance.myActiveSkillCode.ContainsKey(job))
		{
			NetDataManager.Instance.myActiveSkillCode[job] = activeSkillCode;
		}
		else
		{
			NetDataManager.Instance.myActiveSkillCode.Add(job, activeSkillCode);
		}

		if (NetDataManager.Instance.myPasiveSkillCode.ContainsKey(job))
		{
			NetDataManager.Instance.myPasiveSkillCode[job] = pasiveSkillCode;
		}
		else
		{
			NetDataManager.Instance.myPasiveSkillCode.Add(job, pasiveSkillCode);
		}

		if (NetDataManager.Instance.myActiveSkillLevel.ContainsKey(job))
		{
			NetDataManager.Instance.myActiveSkillLevel[job] = activeSkillLevel;
		}
		else
		{
			NetDataManager.Instance.myActiveSkillLevel.Add(job, activeSkillLevel);
		}

		if (NetDataManager.Instance.myPasiveSkillLevel.ContainsKey(job))
		{
			NetDataManager.Instance.myPasiveSkillLevel[job] = pasiveSkillLevel;
		}
		else
		{
			NetDataManager.Instance.myPasiveSkillLevel.Add(job, pasiveSkillLevel);
		}

		if (NetDataManager.Instance.BattleActiveSkillCode.ContainsKey(job))
		{
			NetDataManager.Instance.BattleActiveSkillCode[job] = activeSkillCode;
		}
		else
		{
			NetDataManager.Instance.BattleActiveSkillCode.Add(job, activeSkillCode);
		}

		if (NetDataManager.Instance.BattlePasiveSkillCode.ContainsKey(job))
		{
			NetDataManager.Instance.BattlePasiveSkillCode[job] = pasiveSkillCode;
		}
		else
		{
			NetDataManager.Instance.BattlePasiveSkillCode.Add(job, pasiveSkillCode);
		}

		// 시작 할 때 스킬 코드가 없어서 스킬필드에 테스트 할 때 스킬이 0인 문제 해결.
		// 던전 접속 도중에 갱신되고 아웃겜도 스킬 나오도록 변경.
		if (gamemanager.Instance.localplayer.player == job)
		{
			// When the reply is for the job the local player uses and an earlier passive skill
			// setup failed, the setup is retried now that codes exist.
			if (gamemanager.Instance.trybutfail_PassiveSkillSet == true)
				gamemanager.Instance.PassiveSkillSet();
		}

		NetDataManager.Instance.LastRquest_CharacterIDX = 0;
	}


	/// 구매 가능한 스킬 목록
	public static void onSkillBuyList(byte[] msg)
	{
		Net.PacketSkillBuyListAns ansmsg = new Net.PacketSkillBuyListAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.skillActiveBuyList.Clear();
		NetDataManager.Instance.skillPasiveBuyList.Clear();

		NetDataManager.Instance.skillActiveBuyList = ansmsg.activeSkillCode.ToList<Net.BuySkillList>();
		NetDataManager.Instance.skillPasiveBuyList = ansmsg.pasiveSkillCode.ToList<Net.BuySkillList>();
	}

	public static void onSkillLearn(byte[] msg)
	{
		Net.PacketSkillLearnAns ansmsg = new Net.PacketSkillLearnAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.userData.Gold = ansmsg.Gold;
		NetDataManager.Instance.buySkill = ansmsg;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	///계정 부활
	public static void onAccountRevival(byte[] msg)
	{
		Net.PacketAccountRevivalAns ansmsg = new Net.PacketAccountRevivalAns();
		ansmsg.deserialize(msg);
		//ret : 0=Success, 1=NeedChargeCubic, -1=Fail
		NetDataManager.Instance.userData.Cash = ansmsg.Cubic;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	/// 보유 파트너 목록
	public static void onPartnerGetList(byte[] msg)
	{
		Net.PacketPartnerGetListAns ansmsg = new Net.PacketPartnerGetListAns();
		ansmsg.deserialize(msg);

		// Partner info keys missing from the reply are collected first and removed afterwards,
		// because removing from a Dictionary while enumerating it throws. The search is a nested
		// loop over both collections.
		List<long> removeKeys = new List<long>();
		foreach (KeyValuePair<long, Net.PacketPartnerInfoAns> v in NetDataManager.Instance.partnerInfo)
		{
			bool bFind = false;
			foreach (Net.PartnerInfo info in ansmsg.arrPartnerInfo)
			{
				if (v.Key == info.IDX)
				{
					bFind = true;
					break;
				}
			}
			if (bFind == false)
				removeKeys.Add(v.Key);
		}

		for (int i = 0; i < removeKeys.Count; i++)
		{
			NetDataManager.Instance.partnerInfo.Remove(removeKeys[i]);
		}


		// All slot arrays are emptied before filling, so partners absent from the reply do not
		// linger.
		NetDataManager.Instance.myEQPartner[0] = null;
		NetDataManager.Instance.myEQPartner[1] = null;
		NetDataManager.Instance.myEQPartner[2] = null;
		NetDataManager.Instance.myEQPartner[3] = null;

		// 던전 파트너 리스트 buff 지워줌
		NetDataManager.Instance.myDungeonEQPartner[0] = null;
		NetDataManager.Instance.myDungeonEQPartner[1] = null;
		NetDataManager.Instance.myDungeonEQPartner[2] = null;
		NetDataManager.Instance.myDungeonEQPartner[3] = null;

		// 전체 파트너 리스트.
		// 분대/ 리테 슬롯 추가함
		for (int i = 0; i < NetDataManager.Instance.myTotalPartner.Length; i++)
		{
			NetDataManager.Instance.myTotalPartner[i] = null;
		}
		NetDataManager.Instance.PartnerData = null;

		List<Net.PartnerInfo> lastPartner = new List<Net.PartnerInfo>();
		for (int i = 0; i < ansmsg.arrPartnerInfo.Length; i++)
		{
			// EQPosition is 1-based across the whole slot array: 1 goes to index 0, and 5 to index
			// 4, corps 1's first slot. A value of 0 means not placed, and those partners are
			// collected into PartnerData. A position beyond the array length throws.
			byte slot = ansmsg.arrPartnerInfo[i].EQPosition;
			if (slot != 0)
			{
				NetDataManager.Instance.myTotalPartner[slot - 1] = ansmsg.arrPartnerInfo[i];
			}
			else
			{
				lastPartner.Add(ansmsg.arrPartnerInfo[i]);
			}
		}

		// PartnerCorps defaults to 0 when the key is absent.
		int partnerCorps = 0;
		if (BiUtil.HasKey("PartnerCorps"))
			partnerCorps = BiUtil.GetInt("PartnerCorps");

		// 마을   NetDataManager.Instance.myEQPartner 데이타 !!!!!!!!!
		for (int i = 0; i < 4; i++)
		{
			// Town slots copy the four entries of the chosen corps; corps 2 reads indices 8 to 11.
			// The dungeon slots stay empty.
			NetDataManager.Instance.myEQPartner[i] = NetDataManager.Instance.myTotalPartner[partnerCorps * 4 + i];
		}

		// 던전 NetDataManager.Instance.myDungeonEQPartner 데이타 !!!!!
		for (int i = 0; i < 4; i++)
		{
			NetDataManager.Instance.myDungeonEQPartner[i] = null;
		}

		NetDataManager.Instance.PartnerData = lastPartner.ToArray();
	}

	/// 보유 파트너를 파트너 슬롯에 장착
	public static void onPartnerEquip(byte[] msg)
	{
		Net.PacketPartnerEquipAns ansmsg = new Net.PacketPartnerEquipAns();
		ansmsg.deserialize(msg);


	}

	/// 보유 파트너 삭제(제물)
	public static void onPartnerDel(byte[] msg)
	{
		Net.PacketPartnerDelAns ansmsg = new Net.PacketPartnerDelAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	/// 보유 파트너 정보
	public static void onPartnerInfo(byte[] msg)
	{
		Net.PacketPartnerInfoAns ansmsg = new Net.PacketPartnerInfoAns();
		ansmsg.deserialize(msg);
		// The reply has no key of its own. It is filed under processPartnerInfoIDX, which must be
		// set before the request; onPartnerGetList later prunes keys that are no longer owned.
		if (NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.processPartnerInfoIDX))
		{
			NetDataManager.Instance.partnerInfo[NetDataManager.Instance.processPartnerInfoIDX] = ansmsg;
		}
		else
		{
			NetDataManager.Instance.partnerInfo.Add(NetDataManager.Instance.processPartnerInfoIDX, ansmsg);
		}
	}

	/// <summary>
	/// Linear search over the reply's characters. onTownStatus calls it once per known player, so
	/// the check costs players times characters.
	/// </summary>
	public static bool checkmsguser(Net.PacketTownGetStatusAns ansmsg, int id)
	{
		for (int i = 0; i < ansmsg.chars.Length; i++)
		{
			if (ansmsg.chars[i].id == id)
				return true;
		}

		return false;
	}

	public static void onGPTLive(byte[] msg)
	{
		Net.PacketGPTLiveAns ansmsg = new Net.PacketGPTLiveAns();
		ansmsg.deserialize(msg);
	}

	/// 계정의 저장된 버로너리 데이터
	public static void onAccountGetBin(byte[] msg)
	{

		Net.PacketAccounGetBINAns ansmsg = new Net.PacketAccounGetBINAns();
		ansmsg.deserialize(msg);
		// Only the decoded reply is kept on NetDataManager.
		NetDataManager.Instance.BinaryData = ansmsg;
		PlayerBinaryData pbd = new PlayerBinaryData();
		pbd.deserialize(ansmsg.buffer);
	}

	/** 마을에서 현재 상태.
        */
	public static void onTownStatus(byte[] msg)
	{

		Net.PacketTownGetStatusAns ansmsg = new Net.PacketTownGetStatusAns();
		ansmsg.deserialize(msg);

		int i;


		List<int> deleteList = new List<int>();

		// Players missing from the status reply are collected first and removed in a second loop,
		// since removing from the dictionary while enumerating its Keys would throw.
		foreach (int k in Networker.Instance.players.Keys)
		{
			OtherPlayer otherPlayer = Networker.Instance.players[k];

			if (checkmsguser(ansmsg, k) == false)
			{
				deleteList.Add(k);
			}
		}

		foreach (int k in deleteList)
		{
			OtherPlayer otherPlayer = Networker.Instance.players[k];

			// 여기서 오브젝트 날리기.
			Networker.Instance.players.Remove(k);
			// The GameObject is destroyed only when present; the dictionary entry is removed
			// either way.
			if (otherPlayer.gameObject != null)
			{
				UnityEngine.Object.Destroy(otherPlayer.gameObject);
			}
		}

		bool force_request = false;
		for (i = 0; i < ansmsg.chars.Length; i++)
		{
			// Positions arrive in hundredths and are divided back, with y fixed at 5.0: x of 1234
			// becomes 12.34.
			PositionInfo charM = new PositionInfo(ansmsg.chars[i].id, new Vector3(ansmsg.chars[i].x / 100.0f,
				5.0f, 
				ansmsg.chars[i].z / 100.0f),
				ansmsg.chars[i].angle, ansmsg.chars[i].action);

			// An unknown id sets force_request and the loop carries on. After the loop, one town
			// re-entry request is sent however many ids were new.
			if (!Networker.Instance.players.ContainsKey(ansmsg.chars[i].id) == true)
			{
				// 강제 요청 한 번만.
				force_request = true;
			}
			else
			{
				OtherPlayer otherPlayer = Networker.Instance.players[ansmsg.chars[i].id];
				if (otherPlayer.gameObject != null)
				{
					Player _p = otherPlayer.gameObject.GetComponent<Player>();

					// 캐릭터 진입 처리 부분.
					if (_p.waypoint == null)
					{
						// The first status for a player moves it straight to the reported position
						// and yaw and seeds its waypoint list with that point.
						_p.waypoint = new List<PositionInfo>();
						
						otherPlayer.gameObject.transform.position = charM.pos;
						Quaternion localEulerAngles;
						localEulerAngles = new Quaternion();
						localEulerAngles.eulerAngles = new Vector3( otherPlayer.gameObject.transform.localRotation.eulerAngles.x, charM.angle, 
						otherPlayer.gameObject.transform.localRotation.eulerAngles.z);
						otherPlayer.gameObject.transform.localRotation = localEulerAngles;
						_p.waypoint.Add(charM);
					}

					// 리스트 맨 끝에 있는 지점과 같지 않을경우에만 list에 추가 합니다.
					if (_p.waypoint.Count > 0)
					{
						// Later points are appended only when their x and z differ from the last
						// waypoint, so a player standing still adds nothing.
						if (new Vector2(_p.waypoint[_p.waypoint.Count - 1].pos.x, _p.waypoint[_p.waypoint.Count - 1].pos.z) != new Vector2(charM.pos.x, charM.pos.z))
						{
							_p.waypoint.Add(charM);
						}
					}
					// 리스트 개수가 0개일경우에도, 리스트 개수를 채워놔야합니다.
					else
					{
						// An emptied waypoint list is compared with the object's current position
						// instead.
						if (new Vector2(otherPlayer.gameObject.transform.position.x, otherPlayer.gameObject.transform.position.z) != new Vector2(charM.pos.x, charM.pos.z))
						{
							_p.waypoint.Add(charM);
						}
					}
				}
				
				// The stored position is updated for every known player, whether or not it has a
				// GameObject.
				otherPlayer.position = charM.pos;
			}
		}

		// Re-entry is sent only when a local player exists and the scene is a village. Zone ID and
		// coordinates are encoded as in ResponseCharacterSelect.
		if (force_request == true && gamemanager.Instance.localplayer != null && gamemanager.Instance.currentscene.Contains("Village"))
		{
			// 마을 재진입.
			Net.PacketTownInitReq town_ans = new Net.PacketTownInitReq();

			string town_id = gamemanager.Instance.currentscene;
			town_id = town_id.Replace("Village", string.Empty);
			town_ans.x = (short)(gamemanager.Instance.localplayer.transform.position.x * 100);
			town_ans.z = (short)(gamemanager.Instance.localplayer.transform.position.z * 100);
			town_ans.angle = gamemanager.Instance.localplayer.transform.eulerAngles.y;
			town_ans.TownZoneID = (byte)Int32.Parse(town_id);
			// byte 라서 서버에서 town id 0 부터 시작. 클라에서는 1부터 시작. 그래서 보낼때 +1 해준다.
			town_ans.TownZoneID++;
			Networker.Instance.mIOCPClient.send(town_ans, false);
		}
	}

	/// 출전한 문장 목록
	public static void ResponseMoncardGetList(byte[] msg)
	{
		Net.PacketMoncardGetListAns ansmsg = new Net.PacketMoncardGetListAns();
		ansmsg.deserialize(msg);
		// The list is reset to empty first, so a null array in the reply leaves an empty list
		// rather than the old one. MaxSlot is stored either way.
		NetDataManager.Instance.moncardGetUserList = new List<Net.MoncardGetUserList>();
		NetDataManager.Instance.iMoncardMax = ansmsg.MaxSlot;
		if (ansmsg.moncardGetUserList != null)
		{
			NetDataManager.Instance.moncardGetUserList = ansmsg.moncardGetUserList.ToList<Net.MoncardGetUserList>();
		}
	}

	/// 장착 문장 목록
	public static void ResponseMoncardEQList(byte[] msg)
	{
		Net.PacketMoncardEQListAns ansmsg = new Net.PacketMoncardEQListAns();
		ansmsg.deserialize(msg);

		// Same empty-first pattern: a null array in the reply leaves an empty equipped list.
		NetDataManager.Instance.moncardEQList = new List<Net.MoncardEQList>();
		if (ansmsg.moncardEQList != null)
		{
			NetDataManager.Instance.moncardEQList = ansmsg.moncardEQList.ToList<Net.MoncardEQList>();
		}
	}

	/// 장비 출전
	public static void ResponseMoncardEQUIP(byte[] msg)
	{
		Net.PacketMoncardEQUIPtAns ansmsg = new Net.PacketMoncardEQUIPtAns();
		ansmsg.deserialize(msg);
	}

	///  강제 해체
	public static void ResponseItemGradeDEL(byte[] msg)
	{
		Net.PacketItemGradeDelAns ansmsg = new Net.PacketItemGradeDelAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	///    할로윈 이벤트
	public static void ResponseMoncardGetReward(byte[] msg)
	{
		Net.PacketMoncardGetRewardAns ansmsg = new Net.PacketMoncardGetRewardAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.HallowRewardInfo = ansmsg;
	}

	// 누적된 데미지량 
	public static void onRaidBossGetDamage(byte[] msg)
	{

		// Returns before decoding when no zone manager exists, so damage replies outside a zone
		// are dropped.
		if (BiSingleton<ZoneMng>.Instance == null)
		{
			return;
		}

		Net.PacketRaidBossGetDamageAns ansmsg = new Net.PacketRaidBossGetDamageAns();
		ansmsg.deserialize(msg);

		BiSingleton<UIMgr>.Instance.SendEvent("INGAME_onRaidBossGetDamage", ansmsg, null);
	}

	/// <summary>
	/// Orders raid users by descending damage: 500 comes before 300, and equal damage compares as
	/// 0.
	/// </summary>
	private static int Comparison(TempSortRaidBossUser a, TempSortRaidBossUser b)
	{
		if (a.Damage < b.Damage)
			return 1;
		else if (a.Damage > b.Damage)
			return -1;
		return 0;
	}



	// 레이드보스 보상
	public static void onRaidBossGetReward(byte[] msg)
	{
		Net.PacketRaidBossGetRewardAns ansmsg = new Net.PacketRaidBossGetRewardAns();
		ansmsg.deserialize(msg);

		// Only reward entries whose Nick equals the player's NickName are acted on.
		for (int i = 0; i < ansmsg.RBossResultReward.Length; i++)
		{
			// 나라면 ticker 띄워준다
			if (NetDataManager.Instance.userData.NickName == ansmsg.RBossResultReward[i].Nick)
			{
				// 보라색 보정
				if (gamemanager.Instance.itemlist.ContainsKey(ansmsg.RBossResultReward[i].DropCode))
				{
					// Any own drop found in the item list sets the hero button flag. Grades 5 and
					// 6 also update achievement records, and any grade of 5 or above sends a
					// system chat message.
					Item item = gamemanager.Instance.itemlist[ansmsg.RBossResultReward[i].DropCode];
					BiUtil.SetInt("MainMenu_bClicked_Btn_Hero", 1);
					if (item.grade >= 5)
					{
						string grade = string.Empty;
						string gradeColor = "[-]";
						// Grades 5 and 6 set a label and colour. A higher grade keeps an empty
						// label with [-] as the colour.
						switch (item.grade)
						{
							case 5: grade = BiLocalization.Get(100982);
								gradeColor = "[aa7200]";

								// 전설 장비 템 제경험치.
								AchieveInfo achi = AchivementManager.Instance.LoadAchieveData();
								achi.SItemCollect = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_SItemCollect, achi.SItemCollect, 0);

								AchivementManager.Instance.SaveAchieveData(achi, true);
								break;
							case 6: grade = BiLocalization.Get(100983);
								gradeColor = "[aa0000]";
								AchieveInfo achi2 = AchivementManager.Instance.LoadAchieveData();
								achi2.SSItemCollect = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_SSItemCollect, achi2.SSItemCollect, 0);

								AchivementManager.Instance.SaveAchieveData(achi2, true);
								weekInfo week = AchivementManager.Instance.LoadWeekData();
								week.SSItemGet = AchivementManager.Instance.CheckAchieveComplete((int)eWeek.eW_SSItemGet, week.SSItemGet, 0);

								AchivementManager.Instance.SaveWeekData(week, true);
								break;
						}

						// The message is the colour tag and grade label, then the item name
						// followed by [-].
						BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(new StringBuilder().AppendFormat("{0} {1}", gradeColor + grade, item.name + "[-]").ToString());
					}
				}
			}
		}

		// The reward request is sent later through a gamemanager coroutine that receives this
		// reply.
		gamemanager.Instance.StartCoroutine(gamemanager.Instance.DelayPacketRaidBossGetRewardReq(ansmsg));

		#region 업적연동
		// Every reward reply counts as a raid boss clear for the daily, weekly and overall
		// records, each loaded, updated and saved in turn.
		dayInfo dayinfo = AchivementManager.Instance.LoadDayData();

		dayinfo.RaidBossClear = AchivementManager.Instance.CheckAchieveComplete((int)eDay.eD_RaidBossClear, dayinfo.RaidBossClear, 0);

		AchivementManager.Instance.SaveDayData(dayinfo, true);

		weekInfo weekinfo = AchivementManager.Instance.LoadWeekData();
		weekinfo.RaidBossClear = AchivementManager.Instance.CheckAchieveComplete((int)eWeek.eW_RaidBossClear, weekinfo.RaidBossClear, 0);

		AchivementManager.Instance.SaveWeekData(weekinfo, true);

		AchieveInfo achinfo = AchivementManager.Instance.LoadAchieveData();
		achinfo.RaidBossClear = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_RaidBossClear, achinfo.RaidBossClear, 0);

		AchivementManager.Instance.SaveAchieveData(achinfo, true);

		// A second achievement record is loaded after the first save. raidbossid selects one of
		// sixteen per-boss clears, 98001 to 98016; any other id saves the record unchanged.
		AchieveInfo achinfo2 = AchivementManager.Instance.LoadAchieveData();

		switch (gamemanager.Instance.raidbossid)
		{
			case 98001:
				achinfo2.BossZombieClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_BossZombieClear, achinfo2.BossZombieClear, 0);
				break;
			case 98002:
				achinfo2.BakuClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_BakuClear, achinfo2.BakuClear, 0);
				break;
			case 98003:
				achinfo2.GrafellClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_GrafellClear, achinfo2.GrafellClear, 0);
				break;
			case 98004:
				achinfo2.AresheClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_AresheClear, achinfo2.AresheClear, 0);
				break;
			case 98005:
				achinfo2.RaFruzeClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_RaFruzeClear, achinfo2.RaFruzeClear, 0);
				break;
			case 98006:
				achinfo2.BeraClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_BeraClear, achinfo2.BeraClear, 0);
				break;
			case 98007:
				achinfo2.MagronClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_MagronClear, achinfo2.MagronClear, 0);
				break;
			case 98008:
				achinfo2.JargonClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_JargonClear, achinfo2.JargonClear, 0);
				break;
			case 98009:
				achinfo2.JomaClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_JomaClear, achinfo2.JomaClear, 0);
				break;
			case 98010:
				achinfo2.ArkmaClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_ArkmaClear, achinfo2.ArkmaClear, 0);
				break;
			case 98011:
				achinfo2.TartosClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_TartosClear, achinfo2.TartosClear, 0);
				break;
			case 98012:
				achinfo2.AstradClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_AstradClear, achinfo2.AstradClear, 0);
				break;
			case 98013:
				achinfo2.EndarasaClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_EndarasaClear, achinfo2.EndarasaClear, 0);
				break;
			case 98014:
				achinfo2.KargassClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_KargassClear, achinfo2.KargassClear, 0);
				break;
			case 98015:
				achinfo2.RakusanClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_RakusanClear, achinfo2.RakusanClear, 0);
				break;
			case 98016:
				achinfo2.ViperClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_ViperClear, achinfo2.ViperClear, 0);
				break;
		}

		AchivementManager.Instance.SaveAchieveData(achinfo2, true);
		#endregion
	}


	/// 레이드보스 클리어후 캐시 보상
	public static void onRaidBossCashReward(byte[] msg)
	{
		Net.PacketRaidBossCashRewardAns ansmsg = new Net.PacketRaidBossCashRewardAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Cash = ansmsg.CurCash;
		NetDataManager.Instance.raidCashRewardItem = ansmsg.ItemCode;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void OnWorldBossListAns(byte[] msg)
	{
		Net.PacketWorldBossGetListAns ansmsg = new Net.PacketWorldBossGetListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.worldbossdata = ansmsg;

		// A positive test boss ID overrides the decoded boss, setting index 1 and that code.
		if (TestManager.Instance.m_WorldBossTestID > 0)
		{
			NetDataManager.Instance.worldbossdata.BossIDX = 1;
			NetDataManager.Instance.worldbossdata.BossCode = TestManager.Instance.m_WorldBossTestID;
		}
	}

	public static void onTownInit(byte[] msg)
	{
		// 마을 진입전 캐릭터의 정보를 요청함.
		// 진입한 시점이니. 본인은 제외해야함.
		// 해당 정보엔 캐릭터 들의 좌표와 룩정보(현재 보유 장비)를 받아옴.

		// 로비에 있을때만	
		if (gamemanager.Instance.currentscene.Contains("Village") == false)
		{
			return;
		}

		Net.PacketTownInitAns ansmsg = new Net.PacketTownInitAns();
		ansmsg.deserialize(msg);
		
		for (int i = 0; i < ansmsg.chars.Length; i++)
		{
			// Only characters not already in players are added, as data only; existing entries are
			// left as they are. Positions are divided by 100, with y fixed at 5.5.
			if (!Networker.Instance.players.ContainsKey(ansmsg.chars[i].characterId))
			{
				OtherPlayer otherPlayer = new OtherPlayer();
				otherPlayer.job = ansmsg.chars[i].jobCode;
				otherPlayer.nick = ansmsg.chars[i].Nick;
				otherPlayer.id = ansmsg.chars[i].characterId;
				otherPlayer.position = new Vector3(ansmsg.chars[i].x / 100.0f, 5.5f, ansmsg.chars[i].z / 100.0f);
				otherPlayer.rot = ansmsg.chars[i].angle;

				// Costume slots 0 to 7 hold glove, head, shoes, shoulder, lower, upper, left
				// weapon and right weapon codes, in that order.
				otherPlayer.custume[0] = ansmsg.chars[i].GloveItemCode;
				otherPlayer.custume[1] = ansmsg.chars[i].HeadItemCode;
				otherPlayer.custume[2] = ansmsg.chars[i].ShoesItemCode;
				otherPlayer.custume[3] = ansmsg.chars[i].ShoulderItemCode;
				otherPlayer.custume[4] = ansmsg.chars[i].LowerItemCode;
				otherPlayer.custume[5] = ansmsg.chars[i].UpperItemCode;
				otherPlayer.custume[6] = ansmsg.chars[i].LeftWeaponItemCode;
				otherPlayer.custume[7] = ansmsg.chars[i].RightWeaponItemCode;

				Networker.Instance.players.Add(ansmsg.chars[i].characterId, otherPlayer);
			}
		}
	}

    #region <MarketList>
    ///마켓 구매 리스트
    public static void ResponseMarketList(byte[] msg)
    {
        Net.PacketMarketListAns ansmsg = new Net.PacketMarketListAns();
        ansmsg.deserialize(msg);

        // Each market type keeps one list, overwritten when the same type arrives again.
        if(NetDataManager.Instance.saleList.ContainsKey(ansmsg.Type))
        {
            NetDataManager.Instance.saleList[ansmsg.Type] = new SaleItemList(ansmsg.Type, ansmsg.SaleItem);
        }
        else
        {
            NetDataManager.Instance.saleList.Add(ansmsg.Type, new SaleItemList(ansmsg.Type, ansmsg.SaleItem));
        }
    }

    public static void ResponseMarketBuyItem(byte[] msg)
    {
        Net.PacketMarketBuyItemAns ansmsg = new Net.PacketMarketBuyItemAns();
        ansmsg.deserialize(msg);

        NetDataManager.Instance.userData.Gold = ansmsg.Gold;
        NetDataManager.Instance.userData.Cash = ansmsg.Cash;

        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();

        // After a purchase, gold and cash come from the reply and inventory type 3 is requested
        // again.
        Net.PacketInventoryItemListReq sendmsg = new Net.PacketInventoryItemListReq();
        sendmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
        sendmsg.type = 3; // 일반아이템을 가지고있는 4번 인벤토리.
		Networker.Instance.mIOCPClient.send(sendmsg, false);
    }

    public static void ResponseMarketSaleItem(byte[] msg)
    {
        Net.PacketInventoryItemRemoveAns ansmsg = new Net.PacketInventoryItemRemoveAns();
        ansmsg.deserialize(msg);

        NetDataManager.Instance.userData.Gold = ansmsg.Gold;

        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();
    }
	#endregion


	#region <JipsyMarketList>
	public static void ResponseJipsyMarketList(byte[] msg)
	{
		Debug.Log("ResponseJipsyMarketList");

		Net.PacketJipsyMarketListAns ansmsg = new Net.PacketJipsyMarketListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.jipsyRefreshCount = ansmsg.RefreshCount;
		
		// Type 1 is removed before the key test, so it is always added fresh; other types are
		// overwritten in place. RefreshCount is stored for every type.
		if (ansmsg.Type == 1)
		{
			NetDataManager.Instance.jipsySaleList.Remove(1);
		}
		
		if (NetDataManager.Instance.jipsySaleList.ContainsKey(ansmsg.Type))
		{
			NetDataManager.Instance.jipsySaleList[ansmsg.Type] = new JipsySaleItemList(ansmsg.Type, ansmsg.SaleItem);
		}
		else
		{
			NetDataManager.Instance.jipsySaleList.Add(ansmsg.Type, new JipsySaleItemList(ansmsg.Type, ansmsg.SaleItem));
		}
	}

	public static void ResponseJipsyMarketRefresh(byte[] msg)
	{
		Net.PacketJipsyMarketRefreshAns ansmsg = new Net.PacketJipsyMarketRefreshAns();
		ansmsg.deserialize(msg);

		// The confirmation popup opens before cash is updated, and then the list of the same type
		// is requested again.
		BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100070), null);

		NetDataManager.Instance.userData.Cash = ansmsg.RemainCubic;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

		Net.PacketJipsyMarketListReq sendmsg = new Net.PacketJipsyMarketListReq();
		sendmsg.Type = ansmsg.Type;
		Networker.Instance.mIOCPClient.send(sendmsg, false);
	}

	public static void ResponseJipsyMarketBuyItem(byte[] msg)
	{

		Debug.Log("ResponseJipsyMarketBuyItem");
		Net.PacketJipsyMarketBuyItemAns ansmsg = new Net.PacketJipsyMarketBuyItemAns();
		ansmsg.deserialize(msg);
		
		Debug.Log("RemainGold : " + ansmsg.RemainGold);
		Debug.Log("RemainCubic : " + ansmsg.RemainCubic);
		Debug.Log("RemainArenaP : " + ansmsg.RemainArenaP);
		Debug.Log("RemainCrusaderP : " + ansmsg.RemainCrusaderP);
		Debug.Log("RemainWorldBossP : " + ansmsg.RemainWorldBossP);


		// All five currencies are taken from the reply as new totals.
		NetDataManager.Instance.userData.Gold = ansmsg.RemainGold;
		NetDataManager.Instance.userData.Cash = ansmsg.RemainCubic;
		NetDataManager.Instance.userData.Apoint = ansmsg.RemainArenaP;
		NetDataManager.Instance.userData.Dpoint = ansmsg.RemainCrusaderP;
		NetDataManager.Instance.userData.Ppoint = ansmsg.RemainWorldBossP;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
		byte Type = ansmsg.Type;
		// The market list of the bought type is requested again, then the affected holdings: type
		// 2 refreshes inventory 1, type 3 inventory 3, and type 1 the partner list and inventory
		// 3.
		Net.PacketJipsyMarketListReq marketlistmsg = new Net.PacketJipsyMarketListReq();
		marketlistmsg.Type = Type;
		Networker.Instance.mIOCPClient.send(marketlistmsg, false);

		if (Type == 2 || Type == 3)
		{
			Net.PacketInventoryItemListReq sendmsg = new Net.PacketInventoryItemListReq();
			sendmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			if (Type == 2)
				sendmsg.type = 1;   //장비아이템을 가지고있는 2번 인벤토리.
			else if (Type == 3)
				sendmsg.type = 3;   //일반아이템을 가지고있는 4번 인벤토리.

			Networker.Instance.mIOCPClient.send(sendmsg, false);
		}
		else if (Type == 1)
		{
			Net.PacketPartnerGetListReq sendmsg = new Net.PacketPartnerGetListReq();
			sendmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;

			Networker.Instance.mIOCPClient.send(sendmsg, false);

			Net.PacketInventoryItemListReq sendmsg2 = new Net.PacketInventoryItemListReq();
			sendmsg2.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			sendmsg2.type = 3;   //일반아이템을 가지고있는 4번 인벤토리.

			Networker.Instance.mIOCPClient.send(sendmsg2, false);
		}

		if (ansmsg.bFitstBuy == 1)
		{
			Tracking.FirstBuy();
		}
	}
	#endregion


    #region <MarketGoodsList>
    public static void ResponseExtendInven(byte[] msg)
    {
        Net.PacketExtendInvenAns ansmsg = new Net.PacketExtendInvenAns();
        ansmsg.deserialize(msg);
		// InvenType, set before the request, decides whether Max is the item capacity (1) or the
		// partner capacity (2); other values update only Cash.
		if (NetDataManager.Instance.InvenType == 1)
		{
			NetDataManager.Instance.userData.MaxInven = ansmsg.Max;
		}
		else if (NetDataManager.Instance.InvenType == 2)
		{
			NetDataManager.Instance.userData.MaxPartner = ansmsg.Max;
		}
		NetDataManager.Instance.userData.Cash = ansmsg.Cash;

        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();
    }
	#endregion


	#region <Friend>
	
	public static void ResponseFriendList(byte[] msg)
	{
		Net.PacketFriendListAns ansmsg = new Net.PacketFriendListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.gameFriendList = ansmsg.friendList;
	}

	public static void ResponseFriendREQ(byte[] msg)
	{
		Net.PacketFreindsREQAns ansmsg = new Net.PacketFreindsREQAns();
		ansmsg.deserialize(msg);
	}

	public static void ResponseFriendREQAccept(byte[] msg)
	{
	
		Net.PacketFreindsREQAcceptAns ansmsg = new Net.PacketFreindsREQAcceptAns();
		ansmsg.deserialize(msg);
	}

	public static void ResponseFriendDel(byte[] msg)
	{
	
		Net.PacketMassangerDelAns ansmsg = new Net.PacketMassangerDelAns();
		ansmsg.deserialize(msg);
	}


	public static void ResponseFriendREQList(byte[] msg)
	{
		Net.PacketFreindsREQListAns ansmsg = new Net.PacketFreindsREQListAns();
		ansmsg.deserialize(msg);
        NetDataManager.Instance.friendREQlist = ansmsg.friendreqlist;
	}
	

	//! 이름검색
	public static void ResponseOtherUserList(byte[] msg)
	{
		Net.PacketOtherUserListAns ansmsg = new Net.PacketOtherUserListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.otherUserList = ansmsg.otherUserList;
	}
    #endregion

    #region <friend_channel>
    public static void ResponseStamina(byte[] msg)
    {
        Net.PacketSendStaminaAns ansmsg = new Net.PacketSendStaminaAns();
        ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Rpiont = ansmsg.Rpoint;
		// Same 2000 cap on Rpoint as ResponseGacha.
		if(NetDataManager.Instance.userData.Rpiont > 2000)
        {
			NetDataManager.Instance.userData.Rpiont = 2000;

		}

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
    }

	public static void ResponseSendInvite(byte[] msg)
	{
	}
	#endregion


	#region < mail >
	/// 보유 메일 목록
	public static void ResponseMailList(byte[] msg)
    {
        Net.PacketMailListAns ansmsg = new Net.PacketMailListAns();
        ansmsg.deserialize(msg);

        NetDataManager.Instance.mailList.Clear();
        NetDataManager.Instance.mailList = ansmsg.mailList.ToList<Net.MailList>();
    }


    /// 메일읽기
    public static void ResponseReadMail(byte[] msg)
    {
        Net.PacketReadMailAns ansmsg = new Net.PacketReadMailAns();
        ansmsg.deserialize(msg);
       
        // The mail type and attached value are kept for the UI before the switch applies them.
        NetDataManager.Instance.MailreadType = ansmsg.Type;
        NetDataManager.Instance.MailAttachValue = ansmsg.AttachValue;

        switch (ansmsg.Type)
        {
            case (int)MAIL_TYPE.MT_ITEMSEND:    //아이템 보상
                break;
            case (int)MAIL_TYPE.MT_PGOLD_SEND:  //원정대 명성
				// The premium point gain is computed against the current Ppoint before it is
				// overwritten below. Holding 120 with 170 in the reply gives 50 for the
				// collect-sum achievement.
				int getNum = ansmsg.Ppoint - NetDataManager.Instance.userData.Ppoint;
				AchieveInfo achi = AchivementManager.Instance.LoadAchieveData();
				achi.PrimiumPtCollect = AchivementManager.Instance.CheckSumComplete((int)eAchievment.eA_PrimiumPtCollect, achi.PrimiumPtCollect, getNum);
				AchivementManager.Instance.SaveAchieveData(achi, true);
                break;
            case (int)MAIL_TYPE.MT_AP_SEND: //Ap보상
                // AP, BP and SP take the attached value as their new total, while PvP and PvE
                // points add it to the current amount.
                NetDataManager.Instance.userData.ap = ansmsg.AttachValue;
                break;
            case (int)MAIL_TYPE.MT_BP_SEND: //Bp보상
                NetDataManager.Instance.userData.bp = ansmsg.AttachValue;
                break;
            case (int)MAIL_TYPE.MT_SP_SEND: //Sp보상
                NetDataManager.Instance.userData.sp = ansmsg.AttachValue;
                break;
            case (int)MAIL_TYPE.MT_PVPABILITY_SEND: //PvP보상.
                NetDataManager.Instance.userData.Apoint += ansmsg.AttachValue;
                break;
            case (int)MAIL_TYPE.MT_PVEABILITY_SEND: //Pve보상.
                NetDataManager.Instance.userData.Dpoint += ansmsg.AttachValue;
                break;
            case (int)MAIL_TYPE.MT_MSG:     //메세지만 받을 경우
                break;
            default: //default
                break;
        }

        // Gold, Cash, Ppoint and RPoint are taken from every read reply, with RPoint capped at
        // 2000.
        NetDataManager.Instance.userData.Gold = ansmsg.Gold;
        NetDataManager.Instance.userData.Cash = ansmsg.Cash;
        NetDataManager.Instance.userData.Ppoint = ansmsg.Ppoint;
        NetDataManager.Instance.userData.Rpiont = ansmsg.RPoint;

		if (NetDataManager.Instance.userData.Rpiont > 2000)
		{
			NetDataManager.Instance.userData.Rpiont = 2000;
		}

		if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();

	}
    #endregion

    #region <Tutorial>

    //! 튜토리얼 정보 받기
    public static void ResponseTutorialGetStep(byte[] msg)
	{
		Net.PacketTutorialGetStepAns ansmsg = new Net.PacketTutorialGetStepAns();
		ansmsg.deserialize(msg);

		// The locally stored step defaults to 0 when absent.
		int HaveToDo_TutorialStep = BiUtil.GetInt("HavetoDo_TurorialStep", 0);

		// Below the village step, a local step of 0 turns tutorial mode on, and a nonzero local
		// step turns it off and resumes that step. At or past the village step the server step
		// wins and tutorial mode is off.
		if (ansmsg.Step < (int)eTutorialStep.STEP_005_GOTO_VILLAGE)
		{
			if (HaveToDo_TutorialStep== 0)
			{
				TutorialManager.Instance.bTutorialMode = true;
				NetDataManager.Instance.HavetoDo_TurorialStep = 0;

			}
			else
			{
				TutorialManager.Instance.bTutorialMode = false;
				NetDataManager.Instance.HavetoDo_TurorialStep = HaveToDo_TutorialStep;

			}
		}
		else //오프라인 튜토리얼 끝나면
		{
			TutorialManager.Instance.bTutorialMode = false;
			NetDataManager.Instance.HavetoDo_TurorialStep = ansmsg.Step;
		}
      
    }

        //! 튜토리얼 스킵 및 끝.
        public static void ResponseTutorialClearAns(byte[] msg)
    {
		Net.PacketTutorialClearAns ansmsg = new Net.PacketTutorialClearAns();
		ansmsg.deserialize(msg);
	
		NetDataManager.Instance.userData.ClanExp = ansmsg.AccExp;
		NetDataManager.Instance.userData.ClanLV = ansmsg.AccLV;

		NetDataManager.Instance.playCharacter.EXP = ansmsg.CharExp;
		NetDataManager.Instance.playCharacter.LV = ansmsg.CharLV;

		NetDataManager.Instance.userData.Cash = ansmsg.Cubic;
		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		// The button lock is refreshed only when GameUI is the current UI.
		GameUI _GameUI = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
		if (_GameUI != null)
		{
			_GameUI.LockBtnByClanLevel();
		}


		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

		// 튜토리얼 단계가 변경 되었을때. 경험치를 받으면서 보상받은 튜토리얼 단계가 서버 단계보다 높을 경우 
		if (ansmsg.ServerKnowStep > 0 && NetDataManager.Instance.HavetoDo_TurorialStep !=  ansmsg.ServerKnowStep)
        {
			// A positive server step that differs from the local one restarts the tutorial at the
			// server step.
			NetDataManager.Instance.HavetoDo_TurorialStep = ansmsg.ServerKnowStep;
			TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
			TutorialManager.Instance.TutorialRestart();
        }

		// Reaching the village step uploads the player binary info.
		if (ansmsg.ServerKnowStep == (int)eTutorialStep.STEP_005_GOTO_VILLAGE)
		{
			gamemanager.Instance.SendPlayerBinoryInfo();
		}
	}
	#endregion


	// 유저의 정보를 가져옴.
	public static void ResponseCh_UserBattle(byte[] msg)
    {
		Net.PacketCH_UserBattleAns ansmsg = new Net.PacketCH_UserBattleAns();
        ansmsg.deserialize(msg);
		NetDataManager.Instance.CH_UserBattleInfo = ansmsg;
	}


	/// 결투장에 정보?
	public static void ResponseBattleData(byte[] msg)
	{
		Net.PacketBattleGetMatchAns ansmsg = new Net.PacketBattleGetMatchAns();
		ansmsg.deserialize(msg);

		BattleData tempData = new BattleData();
		tempData.CIDX = ansmsg.CIDX;
		tempData.CName = ansmsg.CName;
		tempData.AccountLV = ansmsg.AccountLV;
		 

		// The opponent's player and partner data are rebuilt from two binary buffers in the reply.
		tempData.user = new PlayerBinaryData();
		tempData.user.deserialize(ansmsg.buff);

		tempData.partnerData = new PartnerBinaryData();
		tempData.partnerData.deserialize(ansmsg.partnerBuff);
		tempData.BP = ansmsg.BP;

		// The reply also carries the player's own BP, so BP and its refresh moment are updated
		// here too.
		NetDataManager.Instance.userData.bp = ansmsg.BP;
		NetDataManager.Instance.userData.BPTimeSec = ansmsg.BPTime;
		DateTime dt = DateTime.Now.AddSeconds(ansmsg.BPTime);
		NetDataManager.Instance.BPRefreshTime = dt;

		tempData.RankNo = ansmsg.RankNo;

		NetDataManager.Instance.battleData = tempData;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

    /// 퀘스트 목록.
    public static void ResponseQuestGetPeerList(byte[] msg)
    {
        Net.PacketQuestGetPeerListAns ansmsg = new Net.PacketQuestGetPeerListAns();
        ansmsg.deserialize(msg);
        // Final order: friends sorted by cooldown with ready ones first, then other users, or one
        // entry made from the player's own character when there are none, then friends still on
        // cooldown.
        NetDataManager.Instance.questPeerFriendList.Clear();
        NetDataManager.Instance.questPeerUserList.Clear();

        for(int i =0;i < ansmsg.friend.Length;i++)
        {
            NetDataManager.Instance.questPeerFriendList.Add(ansmsg.friend[i]);
        }

        NetDataManager.Instance.questPeerFriendList.Sort(ComparePeerFriendList);

        int highFriendCount = 0;
        for (int i = 0; i < NetDataManager.Instance.questPeerFriendList.Count; i++)
        {
            // A CoolTime of 0 or less counts as ready; highFriendCount counts these friends.
            if (NetDataManager.Instance.questPeerFriendList[i].CoolTime <= 0)
            {
                NetDataManager.Instance.questPeerUserList.Add(NetDataManager.Instance.questPeerFriendList[i]);
                ++highFriendCount;
            }
        }

        if (ansmsg.otherUser.Length > 0)
        {
            for (int i = 0; i < ansmsg.otherUser.Length; i++)
            {
                NetDataManager.Instance.questPeerUserList.Add(ansmsg.otherUser[i]);
            }
        }
        else
        {
            // 원래는 NPC 정보를 요청해오지만, 없어서 강제로 만들어준다.
            byte characterJob = NetDataManager.Instance.playCharacter.Job;
            // The matching character is the last one in characterList with the current job. If
            // none matches it stays null, and reading its LV throws.
            Net.CharacterListCharacterInfo playChracter = null;
            for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
            {
                if (NetDataManager.Instance.characterList[i].Job == characterJob)
                {
                    playChracter = NetDataManager.Instance.characterList[i];
                }
            }

            Net.QuestPeerUserList tempOtherUser = new Net.QuestPeerUserList();
            tempOtherUser.bFriend = false;
            tempOtherUser.AccountIDX = 0;
            tempOtherUser.AccLV = NetDataManager.Instance.userData.ClanLV;
            tempOtherUser.NickName = UIBehaviour.SetCharName(characterJob);
			tempOtherUser.CharacterIDX = 0;
			tempOtherUser.CharacterJob = characterJob;
            tempOtherUser.CharacterLV = playChracter.LV;
            tempOtherUser.RPointValue = 1;   // 이거 뭔지 모르겠는데 원조에 1 떠서 일단 1줌.
            // The serialized binary info is copied into a 150-byte buffer, so it must be at most
            // 150 bytes or BlockCopy throws.
            tempOtherUser.buff = new byte[150];
			PlayerBinaryData binaryData = gamemanager.Instance.MakeBinaryInfo((gamemanager.Job_Type)tempOtherUser.CharacterJob);
			byte[] startBinaryInfo = binaryData.serialize();
			System.Buffer.BlockCopy(startBinaryInfo, 0, tempOtherUser.buff, 0, startBinaryInfo.Length);

			NetDataManager.Instance.questPeerUserList.Add(tempOtherUser);
        }

        for (int i = 0; i < NetDataManager.Instance.questPeerFriendList.Count; i++)
        {
            if (NetDataManager.Instance.questPeerFriendList[i].CoolTime > 0)
            { 
                NetDataManager.Instance.questPeerUserList.Add(NetDataManager.Instance.questPeerFriendList[i]);
            }
        }

        // m_PlayingOtherCount is the reply's other-user count, which is 0 when the built entry was
        // used.
        NetDataManager.Instance.m_PlayingOtherCount = ansmsg.otherUser.Length;
        NetDataManager.Instance.m_PlayingFriendCount = highFriendCount;
    }

    /// <summary>
    /// Ascending by CoolTime, so 0 comes before 30.
    /// </summary>
    private static int ComparePeerFriendList(Net.QuestPeerFriendList a, Net.QuestPeerFriendList b)
    {
        if (a.CoolTime > b.CoolTime)
            return 1;
        else if (a.CoolTime < b.CoolTime)
            return -1;
        return 0;
    }
	

	/// 보유한 코스튬 리스트
	public static void ResponseCharacterGetCos(byte[] msg)
	{
		Net.PacketCharacterGetCosAns ansmsg = new Net.PacketCharacterGetCosAns();
		ansmsg.deserialize(msg);
	}


    /// 아이템 승급 카드가 대체된 코드 셋
    public static void ResponseItemRankUp(byte[] msg)
    {
        Net.PacketItemRankUpAns ansmsg = new Net.PacketItemRankUpAns();
        ansmsg.deserialize(msg);

        NetDataManager.Instance.rankUpItemCode = ansmsg.ItemCode;

        NetDataManager.Instance.userData.Gold = ansmsg.Gold;

        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();
    }

	/// 아이템 오버승급 카드가 대체된 코드 셋
	public static void ResponseItemOverRankUp(byte[] msg)
	{
		Net.PacketItemOverRankUpAns ansmsg = new Net.PacketItemOverRankUpAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.rankUpItemCode = ansmsg.ItemCode;

		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}



    /// <summary>
    /// 푸시 등록 응답.
    /// </summary>
    /// <param name="msg"></param>
    public static void ResponseRegid(byte[] msg)
    {
        Net.PacketRegidAns ansmsg = new Net.PacketRegidAns();
        ansmsg.deserialize(msg);
        // A push registration reply moves on to channel login with argument 1.
        Networker.Instance.SendChannelLogin(1);
    }


    /// <summary>
    /// 우편 발송 응답.
    /// </summary>
    /// <param name="msg"></param>
    public static void ResponseMailSend(byte[] msg)
    {
        Net.PacketMailSendAns ansmsg = new Net.PacketMailSendAns();
        ansmsg.deserialize(msg);
		BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(100200) /*메시지를 전달했습니다*/, 1.0f, true);
    }

    /// <summary>
    /// 영수증 검증 성공 응답.
    /// </summary>
    /// <param name="msg"></param>
    public static void onPacketPaymentAns(byte[] msg)
    {
    }

	/// <summary>
	/// 구매 성공 응답.
	/// </summary>
	/// <param name="msg"></param>
	public static void onPacketPaymentRecvAns(byte[] msg)
	{
		Net.PacketPaymentRecvAns ansmsg = new Net.PacketPaymentRecvAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.maketSuccess = ansmsg;
	}

    /// <summary>
    /// 문장 출전 응답.
    /// </summary>
    /// <param name="msg"></param>
    public static void PacketMoncardSetMatchAns(byte[] msg)
    {
    }

    public static void PacketPacketRaidBossExitAns(byte[] msg)
    {
    }

    public static void ResponseCommentReward(byte[] msg)
    {
        Net.PacketCommnetRewardAns ansmsg = new Net.PacketCommnetRewardAns();
        ansmsg.deserialize(msg);

        NetDataManager.Instance.userData.Cash = ansmsg.Cash;

        if (NetDataManager.Instance.resetUserInfo != null)
            NetDataManager.Instance.resetUserInfo();

    }
	#region <월드보스 Network 정보>
	public static void onPacketWordBossStart(byte[] msg)
	{
		Net.PacketWorldBossStartAns ansmsg = new Net.PacketWorldBossStartAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.bp = ansmsg.BP;
		NetDataManager.Instance.userData.BPTimeSec = ansmsg.BPTimeSec;
		System.DateTime dt = System.DateTime.Now.AddSeconds(ansmsg.BPTimeSec);
		NetDataManager.Instance.BPRefreshTime = dt;
		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void onPacketWorldBossGetRewardAns(byte[] msg)
	{
	}

	public static void onPacketWordBossResult(byte[] msg)
	{
		Net.PacketWorldBossResultAns ansmsg = new Net.PacketWorldBossResultAns();
		ansmsg.deserialize(msg);

		// addPPoint keeps the points from this result, and the world boss fight counts toward the
		// overall and weekly records.
		NetDataManager.Instance.addPPoint = ansmsg.PPoint;

		AchieveInfo achieve = AchivementManager.Instance.LoadAchieveData();
		achieve.WorldBossCnt = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_WorldBossCnt, achieve.WorldBossCnt, 0);
		AchivementManager.Instance.SaveAchieveData(achieve, true);

		weekInfo week = AchivementManager.Instance.LoadWeekData();
		week.WorldBossCnt = AchivementManager.Instance.CheckAchieveComplete((int)eWeek.eW_WorldBossCnt, week.WorldBossCnt, 0);
		AchivementManager.Instance.SaveWeekData(week, true);
	}
	#endregion

	#region <월드보스 Network 정보>
	public static void onPacketCashEventAns(byte[] msg)
	{
		Net.PacketCashEventAns ansmsg = new Net.PacketCashEventAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.iLastCheck_CashEventList_ItemID = ansmsg.iItemID;

		NetDataManager.Instance.m_PackageProductList.Clear();
		for (int i = 0; i < ansmsg.Code.Length; i++)
		{
			NetDataManager.Instance.m_PackageProductList.Add(ansmsg.Code[i]);
		}

		NetDataManager.Instance.curItemID = ansmsg.curItemID;
        NetDataManager.Instance.bDoubleCubic = ansmsg.bDoubleCubic; // 더블어택 패키지.

        // iCalcBaseGold is reset to 30000 on every reply.
        NetDataManager.Instance.iCalcBaseGold = 30000;

		
        // curItemID selects which of three day-tracking groups takes PastDay, DailyReward and
        // LastGetDay from the reply: 4001 the base group, 4002 the More group, 4003 the Gold
        // group. The other groups are zeroed. Every group's saved day is today's day of month, and
        // any other ID zeroes all three groups.
        if(NetDataManager.Instance.curItemID == 4001)
        {
			NetDataManager.Instance.iSaveNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastDay = ansmsg.PastDay;
			NetDataManager.Instance.bDailyReward = ansmsg.DailyReward;
			NetDataManager.Instance.bLastGetDay = ansmsg.LastGetDay;

			
			NetDataManager.Instance.iSaveMoreNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastMoreDay = 0;
			NetDataManager.Instance.bDailyMoreReward = 0;
			NetDataManager.Instance.bLastMoreGetDay = 0;

			NetDataManager.Instance.iSaveGoldNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastGoldDay = 0;
			NetDataManager.Instance.bDailyGoldReward = 0;
			NetDataManager.Instance.bLastGoldGetDay = 0;
		}
		else if (NetDataManager.Instance.curItemID == 4002)
		{
			NetDataManager.Instance.iSaveNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastDay = 0;
			NetDataManager.Instance.bDailyReward = 0;
			NetDataManager.Instance.bLastGetDay = 0;


			NetDataManager.Instance.iSaveMoreNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastMoreDay = ansmsg.PastDay;
			NetDataManager.Instance.bDailyMoreReward = ansmsg.DailyReward;
			NetDataManager.Instance.bLastMoreGetDay = ansmsg.LastGetDay;

			NetDataManager.Instance.iSaveGoldNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastGoldDay = 0;
			NetDataManager.Instance.bDailyGoldReward = 0;
			NetDataManager.Instance.bLastGoldGetDay = 0;
		}
		else if (NetDataManager.Instance.curItemID == 4003)
		{
			NetDataManager.Instance.iSaveNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastDay = 0;
			NetDataManager.Instance.bDailyReward = 0;
			NetDataManager.Instance.bLastGetDay = 0;


			NetDataManager.Instance.iSaveMoreNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastMoreDay = 0;
			NetDataManager.Instance.bDailyMoreReward = 0;
			NetDataManager.Instance.bLastMoreGetDay = 0;

			NetDataManager.Instance.iSaveGoldNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastGoldDay = ansmsg.PastDay;
			NetDataManager.Instance.bDailyGoldReward = ansmsg.DailyReward;
			NetDataManager.Instance.bLastGoldGetDay = ansmsg.LastGetDay;
		}
		else
		{
			NetDataManager.Instance.iSaveNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastDay = 0;
			NetDataManager.Instance.bDailyReward = 0;
			NetDataManager.Instance.bLastGetDay = 0;

			NetDataManager.Instance.iSaveMoreNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastMoreDay = 0;
			NetDataManager.Instance.bDailyMoreReward = 0;
			NetDataManager.Instance.bLastMoreGetDay = 0;

			NetDataManager.Instance.iSaveGoldNowDay = System.DateTime.Now.Day;
			NetDataManager.Instance.iPastGoldDay = 0;
			NetDataManager.Instance.bDailyGoldReward = 0;
			NetDataManager.Instance.bLastGoldGetDay = 0;
		}

		BiSingleton<UIMgr>.Instance.SendEvent("GAME_ResetEventInfo", null, null);
	}

	//! 일일충전 보상
	public static void onPacketDailyReward(byte[] msg)
    {
        Net.PacketDailyCubicRewardAns ansmsg = new Net.PacketDailyCubicRewardAns();
        ansmsg.deserialize(msg);

		// Beyond decoding, the reply is not used. A cash event request for item 4001 follows,
		// answered by onPacketCashEventAns.
		Net.PacketCashEventReq eventReq = new Net.PacketCashEventReq();
		eventReq.Type = 1; // 추천 유도 패키지 셋팅하라.
		eventReq.ItemID = 4001;    // 아이템 아이디.	
		Networker.Instance.mIOCPClient.send(eventReq, false);

	}

	#endregion


	#region 트래킹 마스터
	#region 카카오 연동

	//! Kakako 전용 Ap 전달 응답
	public static void onPacketFriendSendApForKakaoAns(byte[] msg)
	{
	}

	//! Kakao 초대(SSO) 응답.
	public static void onPacketFriendsReqForKakaoAns(byte[] msg)
	{
	}

	//! kakao 초대 보상 응답
	public static void onPacketKakaoFriendInviteRewardAns(byte[] msg)
	{
	    Net.PacketKakaoFriendInviteRewardAns ansmsg = new Net.PacketKakaoFriendInviteRewardAns();
	    ansmsg.deserialize(msg);

        //! 전체 횟수 및 Daily 정보 갱신.
	    NetDataManager.Instance.mKakaoTotalInviteCnt = ansmsg.InviteCnt;
	    NetDataManager.Instance.mKakaoDailyInviteCnt = ansmsg.DailyCnt;
	}

	//! Kakako 초대 횟수 응답.
	public static void onPacketKakaoFriendInviteCntAns(byte[] msg)
	{
		Net.PacketKakaoFriendInviteCntAns ansmsg = new Net.PacketKakaoFriendInviteCntAns();
		ansmsg.deserialize(msg);

		//! 전체 횟수 및 Daily 정보 갱신.
		NetDataManager.Instance.mKakaoTotalInviteCnt = ansmsg.InviteCnt;
		NetDataManager.Instance.mKakaoDailyInviteCnt = ansmsg.DailyCnt;
	}

	//! Kakao 계정 스퀴즈 응답.
	public static void onPacketKakaoRemoveAccountAns(byte[] msg)
	{
	}

	//! 아레나 클리어 보상
	public static void onPacketBattleGetRewardReq(byte[] msg)
	{
	}
	#endregion
	#endregion





	// 가차승급 획득시 실행함수.
	public static void onPackeOneDayUserDataAns(byte[] msg)
	{
		Net.PackeOneDayUserDataAns ansmsg = new Net.PackeOneDayUserDataAns();
		ansmsg.deserialize(msg);
		NetDataManager.Instance.m_PackeOneDayUserData = ansmsg;
		NetDataManager.Instance.m_JackPotScore = ansmsg.TotalJackPotScore;
	}

	/// 등급 퀘스트 자동 클리어
	public static void onQuestAutoClearAns(byte[] msg)
	{
		Net.PackeQuestAutoClearAns ansmsg = new Net.PackeQuestAutoClearAns();
		ansmsg.deserialize(msg);

		// Same level-up detection and popup as ResponseAchieveComplete, without the tutorial and
		// button handling.
		if (NetDataManager.Instance.userData.ClanLV != ansmsg.ClanLV)
		{
			//레벨 업 한것!
			NetDataManager.Instance.questList.Clear();
			ClanLevelUp popupClan = BiSingleton<UIMgr>.Instance.OpenAchivementPopup("ClanLevelUp") as ClanLevelUp;
			if (popupClan != null)
				popupClan.SetData(NetDataManager.Instance.userData.ClanLV, ansmsg.ClanLV);
		}


		// Each reply is appended to m_PackeQuestAutoClearReq; this handler only adds to it.
		NetDataManager.Instance.m_PackeQuestAutoClearReq.Add(ansmsg);

		NetDataManager.Instance.userData.ClanExp = ansmsg.ClanExp;
		NetDataManager.Instance.userData.ClanLV = ansmsg.ClanLV;

		AchieveInfo dayInfo = AchivementManager.Instance.LoadAchieveData();
		dayInfo.ClanLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_ClanLv, dayInfo.ClanLv, NetDataManager.Instance.userData.ClanLV);

		// Gold gained is the reply's gold minus current gold, floored at 0. Holding 500 with 800
		// in the reply gives 300; holding 800 with 500 gives 0.
		int giveGold = ansmsg.Gold - NetDataManager.Instance.userData.Gold;

		if (giveGold < 0)
		{
			giveGold = 0;
		}
		dayInfo.RewardGoldCollect = AchivementManager.Instance.CheckSumComplete((int)eAchievment.eA_RewardGoldCollect, dayInfo.RewardGoldCollect, giveGold);
		AchivementManager.Instance.SaveAchieveData(dayInfo, false);

		NetDataManager.Instance.userData.Gold = ansmsg.Gold;
		NetDataManager.Instance.userData.ap = ansmsg.AP;
		NetDataManager.Instance.userData.APTimeSec = ansmsg.APTime;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	/// <summary>
	/// 시즌 기간 요청
	/// </summary>
	public static void onGetSeasonListAns(byte[] msg)
	{
		Net.PacketGetSeasonListAns ansmsg = new Net.PacketGetSeasonListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.seasonInfo = ansmsg.seasonInfo;
	}

	public static void onPrisonRefreshAns(byte[] msg)
	{
		Net.PacketPrisonRefreshAns ansmsg = new Net.PacketPrisonRefreshAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Cash = ansmsg.Cubic;
		NetDataManager.Instance.CanunderDungeonRefresh = ansmsg.RefreshFlag;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

		
	}

	public static void onPrisonGetListAns(byte[] msg)
	{
		Net.PacketPrisonGetListAns ansmsg = new Net.PacketPrisonGetListAns();
		ansmsg.deserialize(msg);

		// A new array is sized to the reply's floor count, and each floor goes to FloorIDX minus
		// 1. FloorIDX must run from 1 to the count, so floors 1, 2 and 3 fill indices 0 to 2; any
		// gap leaves a null slot.
		NetDataManager.Instance.underDungeonFloorList = new Net.UnderDungeonFloorList[ansmsg.floorList.Length];

		for (int i = 0; i < ansmsg.floorList.Length; i++)
		{
			Net.UnderDungeonFloorList temp = ansmsg.floorList[i];
			NetDataManager.Instance.underDungeonFloorList[temp.FloorIDX - 1] = temp;
		}
		NetDataManager.Instance.CanunderDungeonRefresh = ansmsg.RefreshFlag;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();

	}

	public static void onPackeEliteQuestRefillAns(byte[] msg)
	{
		Net.PackeEliteQuestRefillAns ansmsg = new Net.PackeEliteQuestRefillAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Cash = ansmsg.TotalCubic;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void PacketGiveMeCubicAns(byte[] msg)
	{
		Net.PacketGiveMeCubicAns ansmsg = new Net.PacketGiveMeCubicAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.userData.Cash = ansmsg.Cubic;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void PacketPartnerSkillLvUpAns(byte[] msg)
	{
		Net.PacketPartnerSkillLvUpAns ansmsg = new Net.PacketPartnerSkillLvUpAns();
		ansmsg.deserialize(msg);

		// SkillPosition is 1-based. If the stored level differs from the reply, it takes the
		// reply's level; if they match, it is raised by one, so stored 3 with reply 3 becomes 4. A
		// partner that is not found leaves skills untouched, and gold still updates.
		Net.PartnerInfo Info = NetDataManager.Instance.FinePartner(ansmsg.PartnerIDX);

		if (Info != null)
		{
            if (Info.SkillLV[ansmsg.SkillPosition - 1] != ansmsg.SkillLV)
            {
                Info.SkillLV[ansmsg.SkillPosition - 1] = ansmsg.SkillLV;
            }
            else
            {
                Info.SkillLV[ansmsg.SkillPosition - 1] = (byte)(Info.SkillLV[ansmsg.SkillPosition - 1] + 1);
			}

        }

		NetDataManager.Instance.userData.Gold = ansmsg.Gold;

		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void onPackeChargeCostListAns(byte[] msg)
	{
		Net.PackeChargeCostListAns ansmsg = new Net.PackeChargeCostListAns();
		ansmsg.deserialize(msg);

		// The charge cost table is rebuilt from scratch, grouping entries by type in reply order.
		ChargeCostTable._DataMap.Clear();
		for (int i = 0; i < ansmsg.chargecosts.Length; i++)
		{
			Net.ChargeCost temp = ansmsg.chargecosts[i];

			ChargeCostData chargeCostData = new ChargeCostData();
			chargeCostData.Charge = temp.Charge;
			chargeCostData.Consume = temp.Consume;
			chargeCostData.FillCount = temp.FillCount;

			if(ChargeCostTable._DataMap.ContainsKey((E_CHARGE_COST_TYPE)temp.Type) == false)
            {
				List<ChargeCostData> chargeCostDatas = new List<ChargeCostData>();
				chargeCostDatas.Add(chargeCostData);
				ChargeCostTable._DataMap.Add((E_CHARGE_COST_TYPE)temp.Type, chargeCostDatas);
			}
            else
            {
				ChargeCostTable._DataMap[(E_CHARGE_COST_TYPE)temp.Type].Add(chargeCostData);
			}
		}
	}

	public static void onPrisonPartnerGetListAns(byte[] msg)
	{
		Net.PacketPrisonPartnerGetListAns ansmsg = new Net.PacketPrisonPartnerGetListAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.underDungeonPartnerList = ansmsg.partenrList;

	}

	public static void onPrisonPlayerInfoAns(byte[] msg)
	{
		Net.PacketPrisonPlayerInfoAns ansmsg = new Net.PacketPrisonPlayerInfoAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.underDungeonPlayerList = ansmsg.playerList;
	}

	public static void onPrisonResultAns(byte[] msg)
	{
		Net.PacketPrisonResultAns ansmsg = new Net.PacketPrisonResultAns();
		ansmsg.deserialize(msg);

		NetDataManager.Instance.packetPrisonResultAns = ansmsg;
		NetDataManager.Instance.userData.Dpoint = ansmsg.TotalDungeonPoint;
		NetDataManager.Instance.userData.Gold = ansmsg.TotalGold;
		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	
	public static void onPacketItemUse(byte[] msg)
	{
		Net.PacketItemUseAns ansmsg = new Net.PacketItemUseAns();
		ansmsg.deserialize(msg);

		// For targetType 3, a character: ret1 is the new level and ret2 the new EXP. Class-level
		// achievements are checked first, then the character list entry is updated, along with
		// playCharacter's level when it is the active one.
		if (ansmsg.targetType == 3)
		{
			for (int i = 0; i < NetDataManager.Instance.characterList.Count; i++)
			{
				if (NetDataManager.Instance.characterList[i].CharacterIDX == ansmsg.targetIDX)
				{
					AchieveInfo achi = AchivementManager.Instance.LoadAchieveData();
					if (NetDataManager.Instance.characterList[i].Job == 1)
					{
						achi.GuardianLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_GuardianLv, achi.GuardianLv, (short)ansmsg.ret1);
					}
					else if (NetDataManager.Instance.characterList[i].Job == 2)
					{
						achi.MageLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_MageLv, achi.MageLv, (short)ansmsg.ret1);
					}
					else if (NetDataManager.Instance.characterList[i].Job == 3)
					{
						achi.BerserkerLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_BerserkerLv, achi.BerserkerLv, (short)ansmsg.ret1);
					}
					else if (NetDataManager.Instance.characterList[i].Job == 4)
					{
						achi.HunterLv = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_HunterLv, achi.HunterLv, (short)ansmsg.ret1);
					}
					if (BiUtil.HasKey("Achieve13") && BiUtil.HasKey("Achieve18") && BiUtil.HasKey("Achieve23") && BiUtil.HasKey("Achieve28"))
					{
						achi.AllCharLv = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_AllCharLv, achi.AllCharLv, 0);
					}

					AchivementManager.Instance.SaveAchieveData(achi, true);

					NetDataManager.Instance.characterList[i].LV = (short)ansmsg.ret1;
					NetDataManager.Instance.characterList[i].EXP = ansmsg.ret2;

					if (NetDataManager.Instance.playCharacter.CharacterIDX == ansmsg.targetIDX)
					{
						NetDataManager.Instance.playCharacter.LV = (short)ansmsg.ret1;
					}
					break;
				}
			}
		}
		else if (ansmsg.targetType == 2)
		{
			// For targetType 2, a partner: the level-60 achievement is checked only when AbilityLV
			// crosses from below 60 to 60 or more, for example 58 to 61.
			Net.PartnerInfo fine = NetDataManager.Instance.FinePartner(ansmsg.targetIDX);
			if (fine != null)
			{
				if (fine.AbilityLV != (short)ansmsg.ret1 && ansmsg.ret1 >= 60 && fine.AbilityLV < 60)
				{
					AchieveInfo achi = AchivementManager.Instance.LoadAchieveData();
					achi.PetLv60 = AchivementManager.Instance.CheckGroupComplete((int)eAchievment.eA_PetLv60, achi.PetLv60, 0);
					AchivementManager.Instance.SaveAchieveData(achi, true);
				}
				fine.AbilityLV = (short)ansmsg.ret1;
				fine.AbilityExp = ansmsg.ret2;
			}
		}

		// The used item is looked up in inventory 3, which must already be loaded or the indexer
		// throws. ret3 becomes its count, an entry at 0 or below is removed, and the loop stops at
		// the first match.
		InventoryItemList invenitem = NetDataManager.Instance.item[3];
		List<Net.InventoryItem> equipItems = NetDataManager.Instance.item[3].items;
		for (int i = 0; i < equipItems.Count; i++)
		{
			if (equipItems[i].id == ansmsg.itemIDX)
			{
				equipItems[i].Count = (short)ansmsg.ret3;

				// 100%면 0이 가끔 뜸. 그래서 0일 경우 리스트에서 빼준다.
				if (equipItems[i].Count <= 0)
				{
					equipItems[i].Count = 0;
					equipItems.RemoveAt(i);
				}

				break;
			}
		}


		if (NetDataManager.Instance.resetUserInfo != null)
			NetDataManager.Instance.resetUserInfo();
	}

	public static void PacketAccountGuestChangeAns(byte[] msg)
	{
		Net.PacketAccountGuestChangeAns ansmsg = new Net.PacketAccountGuestChangeAns();
		ansmsg.deserialize(msg);
	}



	// 일일 모드.
	public static void PacketDaliyQuestListAns(byte[] msg)
	{
		Net.PacketDaliyQuestListAns ansmsg = new Net.PacketDaliyQuestListAns();
		// The daily mode job is taken from the first quest, so the reply must contain at least
		// one.
		ansmsg.deserialize(msg);
		//일일모드의 직업.
		NetDataManager.Instance.DailyCharType = ansmsg.dailyQuest[0].Job;
		NetDataManager.Instance.DailyQuestRunCount = ansmsg.RunCount;
		Debug.Log(">>>>>>DailyCharType :"+ NetDataManager.Instance.DailyCharType);
		Debug.Log(">>>>>>DailyQuestRunCount :"+ NetDataManager.Instance.DailyQuestRunCount);
		

		 // Mode 5's old list is cleared, then replaced by a new list through the indexer, which
		 // adds the key if it is missing.
		 int modeIndex = 5;
		 if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(modeIndex) == true)
		 {
			 NetDataManager.Instance.m_DicModeQuestList[modeIndex].Clear();
		 }
		// 리스트 변경.
		List<Net.Quest> dailyQuestList = new List<Net.Quest>();
		for (int i = 0; i < ansmsg.dailyQuest.Length; i++)
        {
			dailyQuestList.Add(ansmsg.dailyQuest[i]);
		}
		NetDataManager.Instance.m_DicModeQuestList[modeIndex] = dailyQuestList;
	}

	public static void PacketDaliyQuestAcceptAns(byte[] msg)
	{
		Net.PacketDaliyQuestAcceptAns ansmsg = new Net.PacketDaliyQuestAcceptAns();
		ansmsg.deserialize(msg);
	}

	public static void PacketDaliyQuestRewardAns(byte[] msg)
	{
		Net.PacketDaliyQuestRewardAns ansmsg = new Net.PacketDaliyQuestRewardAns();
		ansmsg.deserialize(msg);

		// Stored statically for the daily quest success popup to read.
		DailyQuestSuccessPopupUI.m_PacketDaliyQuestRewardAns = ansmsg;
	}
}
