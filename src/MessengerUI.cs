/*
 * Runs a friends popup with tabs for game friends, channel users (search), incoming friend
 * requests and, for E_PUBLISH_TYPE.Weme, a Kakao friend tab. Switching tabs sends a list request,
 * and OnRecivePacket rebuilds the matching list from NetDataManager when the answer arrives,
 * feeding row counts to an InfiniteListPopulator. Clicks are routed by GameObject name, with
 * UIEventListenerSM.Count giving the tab or row index. The send-all and receive-all stamina
 * actions run as a chain: AllRPoint sends one packet, its answer starts WaitSendStamina, and that
 * calls AllRPoint again. Static helpers keep a per-day list of user ids in prefs under numbered
 * keys.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net;

internal class MessengerUI : GamePopupUI
{
	/// <summary>
	/// Cleared to null when PacketFriendSendApForKakaoAns arrives; it is static, so it outlives
	/// this popup instance.
	/// </summary>
	public static KakaoFriends.Friend m_CurSendApfriendKakao = null;

	/// <summary>
	/// Its nickname is read when PacketFriendsReqForKakaoAns arrives, so it must be set by then; it
	/// is cleared after that answer or its error packet.
	/// </summary>
	public static KakaoFriends.Friend m_CurReqfriendKakao = null;

	public static int m_curSendApfriendKakaoIndex = 0;

	public static int m_curInviteKakaoSelectIndex = 0;

	/// <summary>
	/// Mirrors the prefs keys SendStaminaUser0 to SendStaminaUserN-1: the entry at position i is
	/// stored under key suffix i.
	/// </summary>
	public static List<string> m_LstUser = new List<string>();

	/// <summary>
	/// Row in mInviteList. The Accept and Reject clicks set it just before InviteAnswer reads it.
	/// </summary>
	private int mInviteIndex;

	/// <summary>
	/// Holds 1 for sending and 2 for answering. WaitSendStamina reads it to continue the same batch
	/// type.
	/// </summary>
	private int mRPointType;

	/// <summary>
	/// Row or tab index of the most recent click. It is read later by OkCanckePopupDel, because the
	/// popup callback receives only the button.
	/// </summary>
	private int mEventCount;

	[NonSerialized]
	public List<Net.FriendList> mGameFriendList = new List<Net.FriendList>();

	[NonSerialized]
	public List<Net.OtherUserList> mOtherUserList = new List<Net.OtherUserList>();

	[NonSerialized]
	public List<Net.FriendsReqList> mInviteList = new List<Net.FriendsReqList>();

	private List<GameObject> mGameFriendOBJList = new List<GameObject>();

	private List<KakaoFriends.Friend> mKakaofriends = new List<KakaoFriends.Friend>();

	private List<GameObject> mKakaoUserOBJList = new List<GameObject>();

	/// <summary>
	/// Tab buttons, in the same index order as mTapPanle, because ChangeTap uses one index for
	/// both.
	/// </summary>
	private List<GameObject> mTapBtnPanle = new List<GameObject>();

	private List<GameObject> mTapPanle = new List<GameObject>();

	/// <summary>
	/// Starts at -1 so the first ChangeTap(0) is not skipped as a repeat.
	/// </summary>
	private int mCurrentTapIndex = -1;

	/// <summary>
	/// Nickname shown in the popup when PacketFreindsREQAns arrives, then reset.
	/// </summary>
	private string mIviteNickName = string.Empty;

	private bool m_bRefresh = true;

	public GameObject m_KakaoTabBtn;

	public Texture mKakaoNoneProfile;

	private UILabel mKakaoInviteCnt;

	/// <summary>
	/// AllReqRP and AllAnsRP are true while a send-all or receive-all batch is running.
	/// OnRecivePacket checks them to decide between continuing the batch and refreshing the list.
	/// </summary>
	private bool AllReqRP;

	private bool AllAnsRP;

	/// <summary>
	/// Progress popup reused across batch rounds and closed when the batch ends.
	/// </summary>
	private UIContainer m_DelayPopup;

	/// <summary>
	/// Index of the friend handled in the current batch round; WaitSendStamina reads that friend's
	/// nickname for the progress text.
	/// </summary>
	private int AllfirendState;

	private bool mInviteAccepted;

	private TimeSpan mBPTs;

	public override void Init()
	{
		// Wires Back and Invite to OnClick and builds the tab buttons. The Kakao tab button,
		// placeholder texture and invite-count label are only set up for E_PUBLISH_TYPE.Weme.
		Transform btnBack = base.transform.FindChild("Btn_Back");
		UIEventListenerSM.Get(btnBack.gameObject).onClick = OnClick;
		Transform btnFriend = base.transform.FindChild("Btn_Friend");
		mTapBtnPanle = SetChildBtnList(btnFriend.gameObject, "TabBtn");
		GameObject btnInvite = base.transform.FindChild("ChanelUserPanel/SearchPanel/Invite").gameObject;
		UIEventListenerSM.Get(btnInvite).onClick = OnClick;
		if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
		{
			if (m_KakaoTabBtn != null)
			{
				m_KakaoTabBtn.SetActive(true);
			}
			mKakaoNoneProfile = LoadTexture("Icon/NoneIcon");
			if (base.transform.FindChild("KakaoUserPanel/InfoPanel/LabelPanel/InvitedFriend") != null)
			{
				// mKakaoInviteCnt is assigned only here, when the label exists, and both
				// invite-count answers write to it.
				mKakaoInviteCnt = base.transform.FindChild("KakaoUserPanel/InfoPanel/LabelPanel/InvitedFriend").GetComponent<UILabel>();
				mKakaoInviteCnt.text = "0";
			}
		}
		else if (m_KakaoTabBtn != null)
		{
			m_KakaoTabBtn.SetActive(false);
		}
		GameObject gameFriendPanel = base.transform.FindChild("GameFriendPanel").gameObject;
		this.SetChildBtn(gameFriendPanel);
		this.InitTapPanel();
		base.Init();
		// Prefs keep the date of the last reset. On a new calendar day the stored sent-to list is
		// wiped and the date is rewritten; otherwise the saved list is read back into m_LstUser.
		if (CheckResetUserListSendStamina())
		{
			ClearUserListSendStamina();
		}
		else
		{
			LoadUserListSendStamina();
		}
	}

	public override void OnTranslation()
	{
		base.OnTranslation();
		// Indexes 0 to 3 need at least four tab buttons, including the Kakao one, which is only
		// hidden and not removed.
		mTapBtnPanle[0].gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100947);
		mTapBtnPanle[1].gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100946);
		mTapBtnPanle[2].gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100956);
		mTapBtnPanle[3].gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100945);
		transform.FindChild("GameFriendPanel/AllSend/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100955);
		transform.FindChild("GameFriendPanel/AllRecieve/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(100954);
		transform.FindChild("ChanelUserPanel/SearchPanel/Input/Lab_Count1").GetComponent<UILabel>().text = BiLocalization.Get(100944);
		transform.FindChild("KakaoUserPanel/InfoPanel/BG/Vote0/Label_Vote0").GetComponent<UILabel>().text = BiLocalization.Get(100952);
		transform.FindChild("KakaoUserPanel/InfoPanel/BG/Vote1/Label_Vote0").GetComponent<UILabel>().text = BiLocalization.Get(100951);
		transform.FindChild("KakaoUserPanel/InfoPanel/BG/Vote2/Label_Vote0").GetComponent<UILabel>().text = BiLocalization.Get(100950);
		transform.FindChild("KakaoUserPanel/InfoPanel/BG/Vote3/Label_Vote0").GetComponent<UILabel>().text = BiLocalization.Get(100949);
		transform.FindChild("KakaoUserPanel/InfoPanel/LabelPanel/Lab_Count1").GetComponent<UILabel>().text = BiLocalization.Get(201187);
	}

	public override void Open()
	{
		// Opening selects tab 0 and requests the friend list. If tab 0 is already current,
		// ChangeTap does nothing and no request is sent.
		this.ChangeTap(0);
		base.Open();
	}

	private void InitTapPanel()
	{
		// Panel order is 0 game friends, 1 channel users, 2 requests, then 3 Kakao only for Weme.
		// The tab index equals the panel index.
		mTapPanle.Add(base.transform.FindChild("GameFriendPanel").gameObject);
		mTapPanle.Add(base.transform.FindChild("ChanelUserPanel").gameObject);
		mTapPanle.Add(base.transform.FindChild("RequestFriendPanel").gameObject);
		if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
		{
			mTapPanle.Add(base.transform.FindChild("KakaoUserPanel").gameObject);
		}
	}

	private void ChangeTap(int tapIndex)
	{
		// Reselecting the current tab is a no-op, so no duplicate list request is sent.
		if (mCurrentTapIndex != tapIndex)
		{
			for (int i = 0; i < mTapPanle.Count; i++)
			{
				// Shows only the panel and check image whose index matches. The list contents
				// arrive later through OnRecivePacket.
				mTapPanle[i].SetActive((i != tapIndex) ? false : true);
			}
			for (int j = 0; j < mTapBtnPanle.Count; j++)
			{
				mTapBtnPanle[j].transform.FindChild("CheckImage").gameObject.SetActive((j != tapIndex) ? false : true);
			}
			switch (tapIndex)
			{
			case 0:
			{
				Net.PacketFriendListReq packetFriendListReq = new Net.PacketFriendListReq();
				Networker.Instance.mIOCPClient.send(packetFriendListReq, false);
				break;
			}
			case 1:
			{
				PacketOtherUserListReq packetOtherUserListReq = new PacketOtherUserListReq();
				// Tab 1 sends an empty SearchCName, whereas SearchUser sends the typed text.
				packetOtherUserListReq.SearchCName = string.Empty;
				Networker.Instance.mIOCPClient.send(packetOtherUserListReq, false);
				break;
			}
			case 2:
			{
				PacketFreindsREQListReq packetFreindsREQListReq = new PacketFreindsREQListReq();
				Networker.Instance.mIOCPClient.send(packetFreindsREQListReq, false);
				break;
			}
			case 3:
				if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
				{
					// An empty hashedTalkUserId shows a popup instead of fetching friends. A
					// successful fetch calls onFriendsComplete, which fills the list. The invite
					// count is requested in every tab 3 case.
					if (KakaoLocalUser.Instance.hashedTalkUserId == string.Empty)
					{
						BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100446));
					}
					else
					{
						KakaoNativeExtension.Instance.Friends(onFriendsComplete, onFriendsError);
					}
				}
				PacketKakaoFriendInviteCntReq packetKakaoFriendInviteCntReq = new PacketKakaoFriendInviteCntReq();
				Networker.Instance.mIOCPClient.send(packetKakaoFriendInviteCntReq, false);
				break;
			}
			// Recorded only after the requests are sent, so the next click on the same tab is
			// skipped.
			mCurrentTapIndex = tapIndex;
		}
	}

	private void InviteDoing()
	{
		// Sends a friend request by the typed nickname and remembers it for the
		// PacketFreindsREQAns popup.
		UIInput searchInput = base.transform.FindChild("ChanelUserPanel/SearchPanel/Input").GetComponent<UIInput>();
		Net.PacketFreindsREQReq packetFreindsREQReq = new Net.PacketFreindsREQReq();
		packetFreindsREQReq.NickName = searchInput.value;
		Networker.Instance.mIOCPClient.send(packetFreindsREQReq, false);
		mIviteNickName = searchInput.value.ToString();
	}

	/// <summary>
	/// Handles one friend per call: it finds the first eligible friend, marks that friend locally,
	/// sends one packet and returns true. With none left it clears both batch flags and returns
	/// false. Example: if SendRPTime is [0, 3, -1], the first call sends to 0 and sets it to 6. The
	/// second call skips 0 and 1 and sends to 2. The third call finds none.
	/// </summary>
	private bool AllRPoint(int type)
	{
		mRPointType = type;
		bool result = false;
		// The flags are set before the scan so that the answer to the packet sent here is routed
		// to WaitSendStamina.
		if (type == 1)
		{
			AllReqRP = true;
		}
		else if (type == 2)
		{
			AllAnsRP = true;
		}
		for (int i = 0; i < mGameFriendList.Count; i++)
		{
			if (mGameFriendList[i].SendRPTime <= 0 && type == 1)
			{
				AllfirendState = i;
				// Marking the friend here stops the next round from picking the same friend again.
				mGameFriendList[i].SendRPTime = 6;
				Net.PacketSendStaminaReq packetSendStaminaReq = new Net.PacketSendStaminaReq();
				packetSendStaminaReq.Type = (byte)type;
				packetSendStaminaReq.CharacterIDX = NetDataManager.Instance.userData.AccountIDX;
				packetSendStaminaReq.RecvAIDX = mGameFriendList[i].AccountIDX;
				Networker.Instance.mIOCPClient.send(packetSendStaminaReq, false);
				result = true;
				return result;
			}
			// Type 2 picks friends with a nonzero bRecvRPoint and zeroes it, for the same reason.
			if (mGameFriendList[i].bRecvRPoint != 0 && type == 2)
			{
				AllfirendState = i;
				mGameFriendList[i].bRecvRPoint = 0;
				Net.PacketSendStaminaReq packetSendStaminaReq = new Net.PacketSendStaminaReq();
				packetSendStaminaReq.Type = (byte)type;
				packetSendStaminaReq.CharacterIDX = NetDataManager.Instance.userData.AccountIDX;
				packetSendStaminaReq.RecvAIDX = mGameFriendList[i].AccountIDX;
				Networker.Instance.mIOCPClient.send(packetSendStaminaReq, false);
				result = true;
				return result;
			}
		}
		AllReqRP = false;
		AllAnsRP = false;
		return result;
	}

	private void SendRPoint(int firendState, int type)
	{
		// Single-friend send. The batch flags stay false, so the answer only triggers a
		// friend-list refresh.
		Net.PacketSendStaminaReq packetSendStaminaReq = new Net.PacketSendStaminaReq();
		packetSendStaminaReq.Type = (byte)type;
		packetSendStaminaReq.CharacterIDX = NetDataManager.Instance.userData.AccountIDX;
		packetSendStaminaReq.RecvAIDX = mGameFriendList[firendState].AccountIDX;
		Networker.Instance.mIOCPClient.send(packetSendStaminaReq, false);
		mRPointType = type;
	}

	private void RemoveFriend(int firendState)
	{
		// Deletes by AccountIDX. The answer shows a popup and fetches the friend list again.
		Net.PacketMassangerDelReq packetMassangerDelReq = new Net.PacketMassangerDelReq();
		packetMassangerDelReq.FriendIDX = mGameFriendList[firendState].AccountIDX;
		Networker.Instance.mIOCPClient.send(packetMassangerDelReq, false);
	}

	private void GameFriendListSet()
	{
		// Destroys the tracked row objects, copies the friend array, and restarts the populator
		// with 3 extra buffer rows.
		for (int i = 0; i < mGameFriendOBJList.Count; i++)
		{
			UnityEngine.Object.Destroy(mGameFriendOBJList[i].gameObject);
		}
		mGameFriendOBJList.Clear();
		mGameFriendList.Clear();
		for (int j = 0; j < NetDataManager.Instance.gameFriendList.Length; j++)
		{
			mGameFriendList.Add(NetDataManager.Instance.gameFriendList[j]);
		}
		transform.FindChild("GameFriendPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().PextraBuffer = 3;
		transform.FindChild("GameFriendPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().StartDemo(mGameFriendList.Count, "UIRenewal/Messanger_FriendList");
		GameObject listPanel = base.transform.FindChild("GameFriendPanel/ClipingPanel/ListPanel").gameObject;
		// The cap label comes from the ClanLevel row for the user's ClanLV. For example, 12
		// friends and a friend value of 30 show "12" and "/30".
		ClanLevel data = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);
		transform.FindChild("GameFriendPanel/Count/Lab_Count0").GetComponent<UILabel>().text = mGameFriendList.Count.ToString();
		transform.FindChild("GameFriendPanel/Count/Lab_Count1").GetComponent<UILabel>().text = "/" + data.friend;
	}

	private void OtherUserListSet()
	{
		// The list is cleared before the empty check, so with zero results it stays empty and only
		// a popup is shown.
		mOtherUserList.Clear();
		if (NetDataManager.Instance.otherUserList.Length == 0)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100447));
			return;
		}
		for (int i = 0; i < NetDataManager.Instance.otherUserList.Length; i++)
		{
			mOtherUserList.Add(NetDataManager.Instance.otherUserList[i]);
		}
		transform.FindChild("ChanelUserPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().PextraBuffer = 3;
		transform.FindChild("ChanelUserPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().StartDemo(mOtherUserList.Count, "UIRenewal/Messanger_RecommandList");
		GameObject listPanel = base.transform.FindChild("ChanelUserPanel/ClipingPanel/ListPanel").gameObject;
	}

	private void InviteUserListSet()
	{
		mInviteList.Clear();
		// A null request array leaves mInviteList empty and returns.
		if (NetDataManager.Instance.friendREQlist == null)
		{
			return;
		}
		for (int i = 0; i < NetDataManager.Instance.friendREQlist.Length; i++)
		{
			mInviteList.Add(NetDataManager.Instance.friendREQlist[i]);
		}
		// The populator is restarted only while the request panel is active. Answers that arrive
		// while another tab is shown update the data alone.
		if (base.transform.FindChild("RequestFriendPanel/ClipingPanel").gameObject.active)
		{
			transform.FindChild("RequestFriendPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().PextraBuffer = 3;
			transform.FindChild("RequestFriendPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().StartDemo(mInviteList.Count, "UIRenewal/Messanger_RequestList");
		}
		GameObject listPanel = base.transform.FindChild("RequestFriendPanel/ClipingPanel/ListPanel").gameObject;
	}

	private void KakaoUserListSet()
	{
		// Row count is app friends plus other friends; for example, 4 + 20 gives 24 rows.
		int appFriendCount = KakaoFriends.Instance.appFriends.Count;
		int otherFriendCount = KakaoFriends.Instance.friends.Count;
		transform.FindChild("KakaoUserPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().PextraBuffer = 3;
		transform.FindChild("KakaoUserPanel/ClipingPanel").GetComponent<InfiniteListPopulator>().StartDemo(appFriendCount + otherFriendCount, "UIRenewal/Messanger_KakaoList");
	}

	private void FixedUpdate()
	{
	}

	private void SetPacket()
	{
		if (mInviteAccepted)
		{
			Net.PacketFreindsREQListReq packetFreindsREQListReq = new Net.PacketFreindsREQListReq();
			Networker.Instance.mIOCPClient.send(packetFreindsREQListReq, false);
		}
		else
		{
			Net.PacketFreindsREQListReq packetFreindsREQListReq = new Net.PacketFreindsREQListReq();
			Networker.Instance.mIOCPClient.send(packetFreindsREQListReq, false);
		}
	}

	private IEnumerator WaitSendStamina()
	{
		// The 0.3 second pause comes before the next batch round. AllRPoint then sends to the next
		// eligible friend, or returns false when none remain.
		yield return new WaitForSeconds(0.3f);
		if (!AllRPoint(mRPointType))
		{
			// Batch finished: close the progress popup, clear the flags, and request a fresh
			// friend list.
			if (m_DelayPopup != null)
			{
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
			}
			m_DelayPopup = null;
			AllAnsRP = false;
			AllReqRP = false;
			Net.PacketFriendListReq reqmsg = new Net.PacketFriendListReq();
			Networker.Instance.mIOCPClient.send(reqmsg, false);
		}
		else
		{
			string msg = string.Empty;
			// The text names the friend picked in this round, with the message chosen by send or
			// receive type.
			if (mRPointType == 1)
			{
				msg = new StringBuilder().AppendFormat(BiLocalization.Get(100450), mGameFriendList[AllfirendState].NickName).ToString();
			}
			else
			{
				msg = new StringBuilder().AppendFormat(BiLocalization.Get(100451), mGameFriendList[AllfirendState].NickName).ToString();
			}
			if (m_DelayPopup != null)
			{
				m_DelayPopup.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = msg;
				// The very long delay keeps the popup open between rounds; it is closed by
				// ClosePopUpPopUp when the batch ends.
				m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999f;
			}
			else
			{
				m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(msg, 99999f, false);
			}
		}
	}

	public override void OnRecivePacket(int packet)
	{
		// Dispatches on packet id. base.OnRecivePacket runs at the end for every packet, including
		// ones not matched here.
		if (PacketFriendListAns.getid() == packet)
		{
			// A friend-list answer is ignored unless the friends tab is current.
			if (mCurrentTapIndex == 0)
			{
				GameFriendListSet();
			}
		}
		else if (PacketOtherUserListAns.getid() == packet)
		{
			OtherUserListSet();
		}
		else if (PacketMassangerDelAns.getid() == packet)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100452));
			Net.PacketFriendListReq packetFriendListReq = new Net.PacketFriendListReq();
			Networker.Instance.mIOCPClient.send(packetFriendListReq, false);
		}
		else if (PacketSendInviteAns.getid() == packet)
		{
			UIInput searchInput = base.transform.FindChild("ChanelUserPanel/SearchPanel/Input").GetComponent<UIInput>();
			BiSingleton<UIMgr>.Instance.OpenOKPopup(new StringBuilder().AppendFormat(BiLocalization.Get(100453), searchInput.value.ToString()).ToString());
		}
		else if (PacketSendStaminaAns.getid() == packet)
		{
			// Single sends refresh the list. During a batch, each answer schedules the next round,
			// so the chain moves forward one packet at a time.
			if (!AllAnsRP && !AllReqRP)
			{
				Net.PacketFriendListReq packetFriendListReq = new Net.PacketFriendListReq();
				Networker.Instance.mIOCPClient.send(packetFriendListReq, false);
			}
			if (AllAnsRP || AllReqRP)
			{
				StartCoroutine(WaitSendStamina());
			}
		}
		else if (PacketFreindsREQListAns.getid() == packet)
		{
			InviteUserListSet();
		}
		else if (PacketFreindsREQAcceptAns.getid() == packet)
		{
			SetPacket();
		}
		else if (PacketFreindsREQAns.getid() == packet)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(new StringBuilder().AppendFormat(BiLocalization.Get(100453), mIviteNickName.ToString()).ToString());
			Net.PacketFreindsREQListReq packetFreindsREQListReq = new Net.PacketFreindsREQListReq();
			Networker.Instance.mIOCPClient.send(packetFreindsREQListReq, false);
			mIviteNickName = string.Empty;
		}
		else if (PacketFriendSendApForKakaoAns.getid() == packet)
		{
			m_CurSendApfriendKakao = null;
		}
		else if (PacketFriendsReqForKakaoAns.getid() == packet)
		{
			// Reads m_CurReqfriendKakao.nickname, then clears it after asking for the request list
			// again.
			BiSingleton<UIMgr>.Instance.OpenOKPopup(new StringBuilder().AppendFormat(BiLocalization.Get(100453), m_CurReqfriendKakao.nickname.ToString()).ToString());
			Net.PacketFreindsREQListReq packetFreindsREQListReq = new Net.PacketFreindsREQListReq();
			Networker.Instance.mIOCPClient.send(packetFreindsREQListReq, false);
			m_CurReqfriendKakao = null;
		}
		else if (PacketKakaoFriendInviteCntAns.getid() == packet)
		{
			// Both the count answer and the reward answer show the total from NetDataManager.
			mKakaoInviteCnt.text = NetDataManager.Instance.mKakaoTotalInviteCnt.ToString();
		}
		else if (PacketKakaoFriendInviteRewardAns.getid() == packet)
		{
			mKakaoInviteCnt.text = NetDataManager.Instance.mKakaoTotalInviteCnt.ToString();
		}
		base.OnRecivePacket(packet);
	}

	private void OtherUserInvite(int otherUserState)
	{
		Net.PacketFreindsREQReq packetFreindsREQReq = new Net.PacketFreindsREQReq();
		// otherUserState is a row in mOtherUserList; its nickname is kept for the answer popup.
		packetFreindsREQReq.NickName = mOtherUserList[otherUserState].NickName;
		Networker.Instance.mIOCPClient.send(packetFreindsREQReq, false);
		mIviteNickName = mOtherUserList[otherUserState].NickName;
	}

	private void SearchUser()
	{
		// The answer is handled by OtherUserListSet, which replaces the shown channel-user list.
		UIInput searchInput = base.transform.FindChild("ChanelUserPanel/SearchPanel/Input").GetComponent<UIInput>();
		Net.PacketOtherUserListReq packetOtherUserListReq = new Net.PacketOtherUserListReq();
		packetOtherUserListReq.SearchCName = searchInput.value;
		Networker.Instance.mIOCPClient.send(packetOtherUserListReq, false);
	}

	/// <summary>
	/// The server protocol uses Accept 0 for accepting and 1 for rejecting. mInviteAccepted records the choice
	/// for SetPacket, which requests the request list again either way.
	/// </summary>
	private void InviteAnswer(bool ans)
	{
		if (ans)
		{
			mInviteAccepted = true;
			Net.PacketFreindsREQAcceptReq packetFreindsREQAcceptReq = new Net.PacketFreindsREQAcceptReq();
			packetFreindsREQAcceptReq.FIDX = mInviteList[mInviteIndex].miAIdx;
			packetFreindsREQAcceptReq.Accept = 0;
			Networker.Instance.mIOCPClient.send(packetFreindsREQAcceptReq, false);
		}
		else
		{
			mInviteAccepted = false;
			Net.PacketFreindsREQAcceptReq packetFreindsREQAcceptReq = new Net.PacketFreindsREQAcceptReq();
			packetFreindsREQAcceptReq.FIDX = mInviteList[mInviteIndex].miAIdx;
			packetFreindsREQAcceptReq.Accept = 1;
			Networker.Instance.mIOCPClient.send(packetFreindsREQAcceptReq, false);
		}
	}

	private void OkCanckePopupDel(OkPopupUI.Button button)
	{
		// mEventCount is overwritten by every OnClick, so it names the row of the most recent
		// click when the OK button is pressed.
		if (button == OkPopupUI.Button.OK)
		{
			RemoveFriend(mEventCount);
		}
	}

	public override void OnClick(GameObject go)
	{
		// Count is the index attached to the clicked object, used as a tab index or a list row
		// depending on the name.
		int count = UIEventListenerSM.Get(go).Count;
		mEventCount = count;
		if (go.name == "Invite")
		{
			// The "Invite" button runs a search; an empty input shows a popup and stops.
			if (base.transform.FindChild("ChanelUserPanel/SearchPanel/Input").GetComponent<UIInput>().value.Length == 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100454));
				return;
			}
			SearchUser();
		}
		else if (go.name == "TabBtn")
		{
			ChangeTap(count);
		}
		else if (go.name == "SendRPoint")
		{
			// A positive SendRPTime refuses the send with a popup, the same test AllRPoint uses
			// when skipping friends.
			if (mGameFriendList[count].SendRPTime > 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100454));
				return;
			}
			SendRPoint(count, 1);
		}
		else if (go.name == "AnsRPoint")
		{
			// A zero bRecvRPoint means there is nothing to answer, so a popup is shown instead.
			if (mGameFriendList[count].bRecvRPoint == 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100456));
				return;
			}
			SendRPoint(count, 2);
		}
		else if (go.name == "Del")
		{
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100457), OkCanckePopupDel);
		}
		else if (go.name == "OtherUserInvite")
		{
			OtherUserInvite(count);
		}
		else if (go.name == "Accept")
		{
			mInviteIndex = count;
			InviteAnswer(true);
		}
		else if (go.name == "Reject")
		{
			mInviteIndex = count;
			InviteAnswer(false);
		}
		else if (go.name == "AllRecieve")
		{
			// Starts a receive-all batch; when no friend is eligible a popup is shown and
			// base.OnClick is skipped.
			if (!AllRPoint(2))
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100458));
				return;
			}
		}
		else if (go.name == "AllSend" && !AllRPoint(1))
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100459));
			return;
		}
		// Reached for every name except the early-return cases above.
		base.OnClick(go);
	}

	private void onFriendsComplete()
	{
		// Success callback of KakaoNativeExtension.Friends from ChangeTap.
		KakaoUserListSet();
	}

	private void onFriendsError(string status, string message)
	{
		gamemanager.Instance.showAlertErrorMessage(status, message);
		GlobalKakao.ErrorMessage(status);
	}

	public static void onSendImageMessageComplete()
	{
	}

	public static void onSendImageMessageError(string status, string message)
	{
		GlobalKakao.ErrorMessage(status);
	}

	public static void onSendInviteGameMessageComplete()
	{
		// Asks for the invite reward; its answer updates the invite-count label.
		Net.PacketKakaoFriendInviteRewardReq packetKakaoFriendInviteRewardReq = new Net.PacketKakaoFriendInviteRewardReq();
		Networker.Instance.mIOCPClient.send(packetKakaoFriendInviteRewardReq, false);
	}

	public static void onSendInviteGameMessageError(string status, string message)
	{
		gamemanager.Instance.showAlertErrorMessage(status, message);
		GlobalKakao.ErrorMessage(status);
	}

	public static void LoadUserListSendStamina()
	{
		// Reads consecutive keys from 0 until the first missing one, so a gap ends the read: keys
		// 0, 1 and 3 load two ids.
		m_LstUser.Clear();
		int keyIndex = 0;
		while (true)
		{
			if (!BiUtil.HasKey("SendStaminaUser" + keyIndex))
			{
				break;
			}
			string userId = BiUtil.GetString("SendStaminaUser" + keyIndex);
			m_LstUser.Add(userId);
			keyIndex++;
		}
	}

	public static void SaveUserListSendStamina()
	{
		// Writes each entry under its own index and saves once at the end.
		for (int i = 0; i < m_LstUser.Count; i++)
		{
			BiUtil.SetString("SendStaminaUser" + i, m_LstUser[i]);
		}
		PlayerPrefs.Save();
	}

	public static void AddUserNameSendStamina(string userid)
	{
		// The key suffix is the index the id takes in m_LstUser, which keeps the list and the keys
		// aligned; it saves immediately.
		int count = m_LstUser.Count;
		m_LstUser.Add(userid);
		BiUtil.SetString("SendStaminaUser" + count, userid);
		PlayerPrefs.Save();
	}

	public static bool IsUserSendStamina(string userid)
	{
		// Linear search of the in-memory list only, with no prefs read.
		return m_LstUser.Contains(userid);
	}

	public static bool CheckResetUserListSendStamina()
	{
		// A first run reads the defaults of 0, which cannot match the current date, so it returns
		// true and causes a reset.
		int savedYear = BiUtil.GetInt("SendStaminaUserYear", 0);
		int savedMonth = BiUtil.GetInt("SendStaminaUserMonth", 0);
		int savedDay = BiUtil.GetInt("SendStaminaUserday", 0);
		if (DateTime.Now.Year != savedYear || DateTime.Now.Month != savedMonth || DateTime.Now.Day != savedDay)
		{
			return true;
		}
		return false;
	}

	public static void ClearUserListSendStamina()
	{
		// Stamps today's date, deletes consecutive SendStaminaUser keys from 0 until the first
		// missing one, saves, and empties the list.
		BiUtil.SetInt("SendStaminaUserYear", DateTime.Now.Year);
		BiUtil.SetInt("SendStaminaUserMonth", DateTime.Now.Month);
		BiUtil.SetInt("SendStaminaUserday", DateTime.Now.Day);
		int keyIndex = 0;
		while (true)
		{
			if (!BiUtil.HasKey("SendStaminaUser" + keyIndex))
			{
				break;
			}
			BiUtil.DeleteKey("SendStaminaUser" + keyIndex);
			keyIndex++;
		}
		PlayerPrefs.Save();
		m_LstUser.Clear();
	}

	public override void OnErrorPacket(short id, short errorDetail)
	{
		// Error ids arrive as negated answer ids, so they are compared with -getid().
		if (id == -PacketFriendsReqForKakaoAns.getid())
		{
			m_CurReqfriendKakao = null;
		}
		if (id == -PacketFriendsReqForKakaoAns.getid())
		{
			m_CurReqfriendKakao = null;
		}
		if (id == -PacketFreindsREQAns.getid())
		{
			string errorMessage = string.Empty;
			// Maps the server's errorDetail for a failed friend request to a localized popup
			// message.
			switch (errorDetail)
			{
			case -2947:
				errorMessage = BiLocalization.Get(100132);
				break;
			case -2929:
				errorMessage = BiLocalization.Get(100151);
				break;
			case -2015:
				errorMessage = BiLocalization.Get(100166);
				break;
			case -2977:
				errorMessage = BiLocalization.Get(100105);
				break;
			case -2978:
				errorMessage = BiLocalization.Get(100104);
				break;
			case -2958:
				errorMessage = BiLocalization.Get(100121);
				break;
			case -2928:
				errorMessage = BiLocalization.Get(100152);
				break;
			case -2930:
				errorMessage = BiLocalization.Get(100150);
				break;
			case -2940:
				errorMessage = BiLocalization.Get(100138);
				break;
			case -2004:
				errorMessage = BiLocalization.Get(100201);
				break;
			}
			BiSingleton<UIMgr>.Instance.OpenOKPopup(errorMessage);
		}
	}
}
