/*
 * Row views for the scrolling lists of a messenger popup, each built on InfinityItemBase. OnAwake
 * looks up the MessengerUI in the current popup and wires button clicks, and InfiniteItem_DataSet
 * fills labels, icons and button states from a data index. Most buttons carry their row index in
 * UIEventListenerSM.Count, so a click handler can find the entry that was pressed. Game-friend
 * rows read NetDataManager's friend list and send stamina or delete packets. Invite and other-user
 * rows pass clicks to MessengerUI.OnClick. Kakao rows split one index range between two friend
 * lists and act only after a confirm popup, carrying the selection through static MessengerUI
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row for one entry of NetDataManager.Instance.gameFriendList, with send-stamina, answer-stamina
/// and delete buttons.
/// </summary>
public class GameFriendPanel:InfinityItemBase {
	private MessengerUI messengerui;
	/// <summary>
	/// Row index of the last clicked button. It starts at -1 and is kept so the delete confirm
	/// callback, which receives only the pressed popup button, knows which friend to remove.
	/// </summary>
	private int mEventCount = -1;
	public override void OnAwake() {
		// Any failure while looking up MessengerUI, such as having no current popup, is swallowed
		// and leaves messengerui null. In that case the delete button does nothing.
		try {
			messengerui = BiSingleton<UIMgr>.Instance.currentPopup.GetComponentInChildren<MessengerUI>();
		}
		catch {
		}
		GameObject Obj_SendRPoint = transform.FindChild("SendRPoint").gameObject;
		// All three buttons share one handler, which tells them apart by GameObject name.
		UIEventListenerSM.Get(Obj_SendRPoint).onClick = DoingClick;
		GameObject Obj_Del = transform.FindChild("Del").gameObject;
		UIEventListenerSM.Get(Obj_Del).onClick = DoingClick;
		GameObject Obj_AnsRPoint = transform.FindChild("AnsRPoint").gameObject;
		UIEventListenerSM.Get(Obj_AnsRPoint).onClick = DoingClick;
	}
	public override void InfiniteItem_DataSet(int num) {
		// An index past the end of the list returns early, so a reused row keeps showing its
		// previous contents.
		if (NetDataManager.Instance.gameFriendList.Length <= num) {
			return ;
		}
		GameObject Obj_SendRPoint = transform.FindChild("SendRPoint").gameObject;
		UIEventListenerSM.Get(Obj_SendRPoint).Count = num;
		GameObject Obj_Del = transform.FindChild("Del").gameObject;
		UIEventListenerSM.Get(Obj_Del).Count = num;
		GameObject Obj_AnsRPoint = transform.FindChild("AnsRPoint").gameObject;
		UIEventListenerSM.Get(Obj_AnsRPoint).Count = num;
		transform.FindChild("Label/Lab_Id").GetComponent<UILabel>().text = NetDataManager.Instance.gameFriendList[num].NickName;
		transform.FindChild("Label/Lab_Count0").GetComponent<UILabel>().text = NetDataManager.Instance.gameFriendList[num].AccLV.ToString();
		transform.FindChild("Label/Lab_Count1").GetComponent<UILabel>().text = NetDataManager.Instance.gameFriendList[num].CharacterLV.ToString();
		transform.FindChild("Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.gameFriendList[num].CharacterJob);
		// Both day labels are cleared first, so after the branch below only one of them holds
		// text.
		transform.FindChild("Label/Day1").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Label/Day0").GetComponent<UILabel>().text = string.Empty;
		// LastDate is split by 24. A value of 24 or more shows whole days in Day0 (50 gives 2), 0
		// shows a fixed text in Day1, and anything from 1 to 23 shows the raw number in Day1.
		if (NetDataManager.Instance.gameFriendList[num].LastDate >= 24) {
			transform.FindChild("Label/Day0").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100564), NetDataManager.Instance.gameFriendList[num].LastDate / 24).ToString();
		}
		else if (NetDataManager.Instance.gameFriendList[num].LastDate == 0) {
			transform.FindChild("Label/Day1").GetComponent<UILabel>().text = BiLocalization.Get(100565);
		}
		else {
			transform.FindChild("Label/Day1").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100566), NetDataManager.Instance.gameFriendList[num].LastDate).ToString();
		}
		Obj_SendRPoint = transform.FindChild("SendRPoint").gameObject;
		// A positive SendRPTime is shown as minutes and seconds under the Black cover (125 gives
		// {2, 5}). DoingClick refuses to send while this value is positive.
		if (NetDataManager.Instance.gameFriendList[num].SendRPTime > 0) {
			Obj_SendRPoint.transform.FindChild("Black").gameObject.SetActive(true);
			int tmpMin = NetDataManager.Instance.gameFriendList[num].SendRPTime / 60;
			int tmpSec = NetDataManager.Instance.gameFriendList[num].SendRPTime % 60;
			Obj_SendRPoint.transform.FindChild("Lab_Time").GetComponent<UILabel>().text = BiUtil.ToTimer(new int[]{tmpMin, tmpSec});
		}
		else {
			Obj_SendRPoint.transform.FindChild("Black").gameObject.SetActive(false);
			Obj_SendRPoint.transform.FindChild("Lab_Time").GetComponent<UILabel>().text = string.Empty;
		}
		Obj_AnsRPoint = transform.FindChild("AnsRPoint").gameObject;
		// The Black cover is hidden only when bRecvRPoint is 1. This matches DoingClick, which
		// refuses the answer when the value is 0. The time label is cleared in both cases.
		if (NetDataManager.Instance.gameFriendList[num].bRecvRPoint == 1) {
			Obj_AnsRPoint.transform.FindChild("Black").gameObject.SetActive(false);
			Obj_AnsRPoint.transform.FindChild("Lab_Time").GetComponent<UILabel>().text = string.Empty;
		}
		else {
			Obj_AnsRPoint.transform.FindChild("Black").gameObject.SetActive(true);
			Obj_AnsRPoint.transform.FindChild("Lab_Time").GetComponent<UILabel>().text = string.Empty;
		}
	}
	private void DoingClick(GameObject go) {
		// The index comes from the Count set by InfiniteItem_DataSet. It is stored in the field so
		// the delete popup callback can read it later.
		mEventCount = UIEventListenerSM.Get(go).Count;
		if (go.name == "SendRPoint") {
			if (NetDataManager.Instance.gameFriendList[mEventCount].SendRPTime > 0) {
				// The friend is still on its send timer, so a message is shown and nothing is
				// sent.
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100455), null);
				return ;
			}
			// Type 1 sends stamina and type 2 answers it. Both go through the same packet.
			SendRPoint(mEventCount, 1);
		}
		else if (go.name == "AnsRPoint") {
			if (NetDataManager.Instance.gameFriendList[mEventCount].bRecvRPoint == 0) {
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100456), null);
				return ;
			}
			SendRPoint(mEventCount, 2);
		}
		else if (go.name == "Del") {
			// Delete is offered only when MessengerUI was found. The selected row stays in
			// mEventCount until the popup answers.
			if (messengerui != null) {
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100457), OkCanckePopupDel);
			}
		}
	}
	/// <summary>
	/// Builds a stamina packet from the local AccountIDX and the AccountIDX of the friend at list
	/// index firendState, then sends it.
	/// </summary>
	private void SendRPoint(int firendState, int type) {
		Net.PacketSendStaminaReq p = new Net.PacketSendStaminaReq();
		p.Type = (byte)type;
		p.CharacterIDX = NetDataManager.Instance.userData.AccountIDX;
		p.RecvAIDX = NetDataManager.Instance.gameFriendList[firendState].AccountIDX;
		Networker.Instance.mIOCPClient.send(p, false);
	}
	private void OkCanckePopupDel(OkPopupUI.Button button) {
		if (button == OkPopupUI.Button.OK) {
			// Only OK removes the friend. Cancel leaves everything as it was.
			RemoveFriend(mEventCount);
		}
	}
	private void RemoveFriend(int firendState) {
		Net.PacketMassangerDelReq p = new Net.PacketMassangerDelReq();
		// The friend id is read from MessengerUI.mGameFriendList at the stored row index, not from
		// NetDataManager's list.
		p.FriendIDX = messengerui.mGameFriendList[firendState].AccountIDX;
		Networker.Instance.mIOCPClient.send(p, false);
	}
}
/// <summary>
/// Row for one pending invite in MessengerUI.mInviteList, with Accept and Reject buttons.
/// </summary>
public class MessangerList:InfinityItemBase {
	private MessengerUI messengerUI;
	public override void OnAwake() {
		try {
			messengerUI = BiSingleton<UIMgr>.Instance.currentPopup.GetComponentInChildren<MessengerUI>();
		}
		catch {
		}
		GameObject Obj_Acc = transform.FindChild("Accept").gameObject;
		// Handlers are added with +=, so both buttons call MessengerUI.OnClick, which reads the
		// index from the Count set below.
		UIEventListenerSM.Get(Obj_Acc).onClick += messengerUI.OnClick;
		GameObject Obj_Rej = transform.FindChild("Reject").gameObject;
		UIEventListenerSM.Get(Obj_Rej).onClick += messengerUI.OnClick;
	}
	public override void InfiniteItem_DataSet(int num) {
		// The row is left untouched when MessengerUI is missing or the index is past the end of
		// the invite list.
		if (messengerUI == null) {
			return ;
		}
		if (messengerUI.mInviteList.Count <= num) {
			return ;
		}
		transform.FindChild("Label/Lab_Id").GetComponent<UILabel>().text = messengerUI.mInviteList[num].mcaNickname;
		transform.FindChild("Label/Lab_Count0").GetComponent<UILabel>().text = messengerUI.mInviteList[num].msAccLv.ToString();
		transform.FindChild("Label/Lab_Count1").GetComponent<UILabel>().text = messengerUI.mInviteList[num].msCharacterLv.ToString();
		transform.FindChild("Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(messengerUI.mInviteList[num].msCharacterJob);
		GameObject Obj_Acc = transform.FindChild("Accept").gameObject;
		UIEventListenerSM.Get(Obj_Acc).Count = num;
		GameObject Obj_Rej = transform.FindChild("Reject").gameObject;
		UIEventListenerSM.Get(Obj_Rej).Count = num;
		// Keeps the local x and y but forces z to 0.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}
}
/// <summary>
/// Row for a combined Kakao friend list. Indices below appFriends.Count are app friends, and the
/// remaining indices map into friends after subtracting that count.
/// </summary>
public class MessangerListKakao:InfinityItemBase {
	private MessengerUI messengerUI;
	/// <summary>
	/// Fallback profile texture, copied from MessengerUI on the first awake. It is shown when a
	/// friend's profile URL is empty.
	/// </summary>
	private Texture mKakaoNoneProfile;
	public override void OnAwake() {
		GameObject obj = transform.FindChild("KakaoInviteGame").gameObject;
		UIEventListenerSM.Get(obj).onClick = DoingClick;
		obj = transform.FindChild("KakaoRequestFriend").gameObject;
		UIEventListenerSM.Get(obj).onClick = DoingClick;
		obj = transform.FindChild("KakaoSendStamina").gameObject;
		UIEventListenerSM.Get(obj).onClick = DoingClick;
		try {
			messengerUI = BiSingleton<UIMgr>.Instance.currentPopup.GetComponentInChildren<MessengerUI>();
		}
		catch {
		}
		if (mKakaoNoneProfile == null) {
			mKakaoNoneProfile = messengerUI.mKakaoNoneProfile;
		}
	}
	public override void InfiniteItem_DataSet(int num) {
		// Example: 3 app friends and 10 other friends give indices 0–2 for appFriends and 3–12 for
		// friends[0..9].
		int appFriendSize = KakaoFriends.Instance.appFriends.Count;
		int friendSize = KakaoFriends.Instance.friends.Count;
		// Rows are reused for different entries, so all three buttons and the texture's default
		// and URL are reset first. Each branch then turns on only what it needs.
		transform.FindChild("KakaoInviteGame").gameObject.SetActive(false);
		transform.FindChild("KakaoSendStamina").gameObject.SetActive(false);
		transform.FindChild("KakaoRequestFriend").gameObject.SetActive(false);
		transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().mDefault = null;
		transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().imageUrl = string.Empty;
		if (num < appFriendSize) {
			// An empty URL selects the default texture and any other value sets the URL.
			// ReSetTexture then applies whichever one was set.
			if (KakaoFriends.Instance.appFriends[num].profileImageUrl == string.Empty) {
				transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().mDefault = mKakaoNoneProfile;
			}
			else {
				transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().imageUrl = KakaoFriends.Instance.appFriends[num].profileImageUrl;
			}
			transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().ReSetTexture();
			transform.FindChild("Label/Lab_Id").GetComponent<UILabel>().text = KakaoFriends.Instance.appFriends[num].nickname;
			GameObject obj_RequestFriend = transform.FindChild("KakaoRequestFriend").gameObject;
			obj_RequestFriend.SetActive(true);
			UIEventListenerSM.Get(obj_RequestFriend).Count = num;
			GameObject obj_SendStamina = transform.FindChild("KakaoSendStamina").gameObject;
			obj_SendStamina.SetActive(true);
			UIEventListenerSM.Get(obj_SendStamina).Count = num;
			// A friend already recorded by MessengerUI gets a disabled collider and
			// half-brightness sprites. Otherwise full colour and the collider are restored, which
			// undoes any greying left on a reused row.
			if (MessengerUI.IsUserSendStamina(KakaoFriends.Instance.appFriends[num].userid)) {
				obj_SendStamina.GetComponent<BoxCollider>().enabled = false;
				UISprite[] tmpImg = obj_SendStamina.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < tmpImg.Length; i++) {
					tmpImg[i].color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
				}
			}
			else {
				UISprite[] tmpImg = obj_SendStamina.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < tmpImg.Length; i++) {
					tmpImg[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				obj_SendStamina.GetComponent<BoxCollider>().enabled = true;
			}
		}
		else {
			if (KakaoFriends.Instance.friends[num - appFriendSize].profileImageUrl == string.Empty) {
				transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().mDefault = mKakaoNoneProfile;
			}
			else {
				transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().imageUrl = KakaoFriends.Instance.friends[num - appFriendSize].profileImageUrl;
			}
			transform.FindChild("Texture").GetComponent<WebImageDisplayCached>().ReSetTexture();
			transform.FindChild("Label/Lab_Id").GetComponent<UILabel>().text = KakaoFriends.Instance.friends[num - appFriendSize].nickname;
			GameObject obj_InviteGame = transform.FindChild("KakaoInviteGame").gameObject;
			obj_InviteGame.SetActive(true);
			// This Count is the index into friends. DoingClick works from the combined
			// itemDataIndex instead and subtracts the app-friend count itself.
			UIEventListenerSM.Get(obj_InviteGame).Count = num - appFriendSize;
			// Invites are greyed out and unclickable for friends who block messages or whose
			// device is not supported.
			if (KakaoFriends.Instance.friends[num - appFriendSize].messageBlocked || KakaoFriends.Instance.friends[num - appFriendSize].supportedDevice == false) {
				obj_InviteGame.GetComponent<BoxCollider>().enabled = false;
				UISprite[] tmpImg = obj_InviteGame.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < tmpImg.Length; i++) {
					tmpImg[i].color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
				}
			}
			else {
				UISprite[] tmpImg = obj_InviteGame.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < tmpImg.Length; i++) {
					tmpImg[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				obj_InviteGame.GetComponent<BoxCollider>().enabled = true;
			}
			// The stamina button is hidden for friends outside the app.
			GameObject obj_SendStamina = transform.FindChild("KakaoSendStamina").gameObject;
			obj_SendStamina.SetActive(false);
		}
	}
	private void DoingClick(GameObject go) {
		// The combined list index comes from InfiniteItemBehavior, not from the button's Count.
		int index = transform.GetComponent<InfiniteItemBehavior>().itemDataIndex;
		if (go.name == "KakaoRequestFriend") {
			// While m_CurReqfriendKakao is set, further friend requests are ignored. The selection
			// is stored before the packet is sent.
			if (MessengerUI.m_CurReqfriendKakao != null) {
				return ;
			}
			KakaoFriends.Friend curSelectFriend = KakaoFriends.Instance.appFriends[index];
			MessengerUI.m_CurReqfriendKakao = curSelectFriend;
			Net.PacketFriendsReqForKakaoReq p = new Net.PacketFriendsReqForKakaoReq();
			p.UserID = curSelectFriend.userid;
			Networker.Instance.mIOCPClient.send(p, false);
		}
		else if (go.name == "KakaoSendStamina") {
			KakaoFriends.Friend curSelectFriend = KakaoFriends.Instance.appFriends[index];
			// The selection is stored statically before the check, because the confirm callback
			// reads the friend from this field.
			MessengerUI.m_CurSendApfriendKakao = curSelectFriend;
			if (MessengerUI.IsUserSendStamina(curSelectFriend.nickname)) {
				return ;
			}
			MessengerUI.m_curSendApfriendKakaoIndex = index;
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(string.Format("{0}" + "님에게 카카오톡 메시지를 보내시겠습니까?", curSelectFriend.nickname), OkCancelPopupSendStamina);
		}
		else if (go.name == "KakaoInviteGame") {
			// Once the daily invite counter reaches 30, further invites are blocked with a
			// message.
			if (NetDataManager.Instance.mKakaoDailyInviteCnt >= 30) {
				BiSingleton<UIMgr>.Instance.OpenOKPopup("하루에 초대할 수 있는 친구는 30명입니다.", null);
				return ;
			}
			// Converts the combined index to a friends index (index 5 with 3 app friends gives 2)
			// and stores it for the confirm callback.
			MessengerUI.m_curInviteKakaoSelectIndex = index - KakaoFriends.Instance.appFriends.Count;
			KakaoFriends.Friend curSelectFriend = KakaoFriends.Instance.friends[MessengerUI.m_curInviteKakaoSelectIndex];
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(string.Format("{0}" + "님에게 카카오톡으로 메시지를 보내시겠습니까?", curSelectFriend.nickname), OkCancelPopupSendInvite);
		}
	}
	/// <summary>
	/// On OK, sends a Kakao link message and a server packet for the selected app friend, greys out
	/// this row's button, and records the friend's userid so the row renders disabled when redrawn.
	/// </summary>
	private void OkCancelPopupSendStamina(OkPopupUI.Button button) {
		if (button == OkPopupUI.Button.OK) {
			Dictionary<string, string> templateArgs = new Dictionary<string, string>();
			templateArgs.Add("sender_name", KakaoLocalUser.Instance.nickName);
			KakaoNativeExtension.Instance.SendLinkMessage("2302", MessengerUI.m_CurSendApfriendKakao.userid, null, "itemid=01&count=1", templateArgs, MessengerUI.onSendImageMessageComplete, MessengerUI.onSendImageMessageError);
			Debug.Log("PacketFriendSendApForKakaoReq(" + MessengerUI.m_CurSendApfriendKakao.userid + ", " + KakaoLocalUser.Instance.nickName + ")");
			Net.PacketFriendSendApForKakaoReq p = new Net.PacketFriendSendApForKakaoReq();
			p.TargetUserID = MessengerUI.m_CurSendApfriendKakao.userid;
			p.MyNickname = KakaoLocalUser.Instance.nickName;
			Networker.Instance.mIOCPClient.send(p, false);
			GameObject obj_SendStamina = transform.FindChild("KakaoSendStamina").gameObject;
			// The greying is applied only when the button already has its click listener
			// component.
			if (obj_SendStamina.GetComponent<UIEventListenerSM>() != null) {
				obj_SendStamina.GetComponent<BoxCollider>().enabled = false;
				UISprite[] tmpImg = obj_SendStamina.GetComponentsInChildren<UISprite>();
				for (int i = 0; i < tmpImg.Length; i++) {
					tmpImg[i].color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
				}
			}
			MessengerUI.AddUserNameSendStamina(MessengerUI.m_CurSendApfriendKakao.userid);
		}
	}
	/// <summary>
	/// On OK, reads the friend again from the static index and sends the invite link message.
	/// Success and failure are reported to the MessengerUI callbacks.
	/// </summary>
	private void OkCancelPopupSendInvite(OkPopupUI.Button button) {
		if (button == OkPopupUI.Button.OK) {
			KakaoFriends.Friend m_CurSendInviteFriendKakao = KakaoFriends.Instance.friends[MessengerUI.m_curInviteKakaoSelectIndex];
			Dictionary<string, string> templateArgs = new Dictionary<string, string>();
			templateArgs.Add("sender_name", KakaoLocalUser.Instance.nickName);
			KakaoNativeExtension.Instance.SendLinkMessage("2303", m_CurSendInviteFriendKakao.userid, null, "kakaoYOUR_KAKAO_APP_KEY://exec", templateArgs, MessengerUI.onSendInviteGameMessageComplete, MessengerUI.onSendInviteGameMessageError);
		}
	}
}
/// <summary>
/// Row for one entry of MessengerUI.mOtherUserList, with a single invite button.
/// </summary>
public class OtherUserPanel:InfinityItemBase {
	private MessengerUI messengerUI;
	public override void OnAwake() {
		try {
			messengerUI = BiSingleton<UIMgr>.Instance.currentPopup.GetComponentInChildren<MessengerUI>();
		}
		catch {
		}
		GameObject Obj_Acc = transform.FindChild("OtherUserInvite").gameObject;
		// Assigned with =, which replaces any earlier handler on this button with
		// MessengerUI.OnClick.
		UIEventListenerSM.Get(Obj_Acc).onClick = messengerUI.OnClick;
	}
	public override void InfiniteItem_DataSet(int num) {
		if (messengerUI == null) {
			return ;
		}
		// The row is left untouched when MessengerUI is missing or the index is past the end of
		// the list.
		if (messengerUI.mOtherUserList.Count <= num) {
			return ;
		}
		transform.FindChild("Label/Lab_Id").GetComponent<UILabel>().text = messengerUI.mOtherUserList[num].NickName;
		transform.FindChild("Label/Lab_Count0").GetComponent<UILabel>().text = messengerUI.mOtherUserList[num].AccLV.ToString();
		transform.FindChild("Label/Lab_Count1").GetComponent<UILabel>().text = messengerUI.mOtherUserList[num].CharacterLV.ToString();
		transform.FindChild("Mark").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteIcon(messengerUI.mOtherUserList[num].CharacterJob);
		GameObject Obj_Acc = transform.FindChild("OtherUserInvite").gameObject;
		UIEventListenerSM.Get(Obj_Acc).Count = num;
	}
}
