/*
 * Shows the player's mailbox as a popup, lets the player open a mail, claim or delete it, or claim
 * many at once. Open sends a mail-list request, and the list answer copies NetDataManager.mailList
 * into mMailList and fills a pool of row objects. Clicking a row runs ReadMail, which records
 * mSelectMailIndex and, for item mails, mMailItem. The claim and delete buttons later act on that
 * mail. Each claim or delete sends PacketReadMailReq; its answer asks for the list again and, when
 * bYes is set, asks for the inventory or partner list, whose answers open a detail popup, update
 * achievements and may post a chat system message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Net;

internal class MailUI : GamePopupUI
{
	/// <summary>
	/// Index into mMailList of the mail whose popup was opened last; ReadMail sets it, and the OK,
	/// Remove and OkCancleClick handlers read it, so they act on that mail even after the list has
	/// been rebuilt.
	/// </summary>
	private int mSelectMailIndex = 0;
	private int mCurrentMailCount = 0;
	/// <summary>
	/// Set true by the single-mail claim button and false by delete; OnRecivePacket only refreshes
	/// inventory or partners while it is true. The claim-all path sets it false and OkCancleClick
	/// never changes it.
	/// </summary>
	private bool bYes = false;
	/// <summary>
	/// Item-table row for the mail opened last, set by ReadMail only for types 1 and 16 when the
	/// item exists, and reset to null for every other mail; OnRecivePacket reads its type to choose
	/// which inventory to reload.
	/// </summary>
	private Item mMailItem = null;

	/// <summary>
	/// Copy of NetDataManager.mailList taken at each list answer; row object i displays entry i,
	/// and a row's listener Count holds that same i.
	/// </summary>
	private List<Net.MailList> mMailList = new List<Net.MailList>();
	/// <summary>
	/// Pool of row objects that only grows: rows beyond the current mail count are hidden, not
	/// destroyed, and reused when the list is filled again.
	/// </summary>
	private List<GameObject> mMailOBJList = new List<GameObject>();

	public MailUI()
		: base()
	{
	}

	public override void Init()
	{
		// The back and take-all buttons are routed to OnClick here; the OK, Remove and Close_popup
		// names that OnClick also handles sit under the Popup object, which is passed to
		// SetChildBtn.
		Transform tBack = transform.FindChild("Btn_Back");
		UIEventListenerSM.Get(tBack.gameObject).onClick = OnClick;

		Transform tForget = transform.FindChild("TakeItAll");
		UIEventListenerSM.Get(tForget.gameObject).onClick = OnClick;

		GameObject popup = transform.FindChild("Popup").gameObject;
		SetChildBtn(popup);

		base.Init();
	}

	public override void OnTranslation()
	{
		base.OnTranslation();

		transform.FindChild("Lab_Setting").GetComponent<UILabel>().text = BiLocalization.Get(201180);

		transform.FindChild("TakeItAll/Get").GetComponent<UILabel>().text = BiLocalization.Get(100942);
		transform.FindChild("Bg/NoMail").GetComponent<UILabel>().text = BiLocalization.Get(100941);
		transform.FindChild("Popup/Lab_Attend").GetComponent<UILabel>().text = BiLocalization.Get(201181);
		transform.FindChild("Popup/OK/Label").GetComponent<UILabel>().text = BiLocalization.Get(100940);
		transform.FindChild("Popup/Remove/Label").GetComponent<UILabel>().text = BiLocalization.Get(100939);
		transform.FindChild("Lab_Notice").GetComponent<UILabel>().text = BiLocalization.Get(201189);
	}

	public override void Open()
	{
		// The cached mail count is stored before the request goes out and again when the list
		// answer arrives, so the stored value first holds the count from the last list seen and
		// then the fresh one.
		SaveMailCount();
		RequstData();
		base.Open();
	}

	private void SaveMailCount()
	{
		// Writes the number of mails under the "mailCount" key and saves PlayerPrefs at once so
		// the value is on disk straight away.
		BiUtil.SetInt("mailCount", NetDataManager.Instance.mailList.Count);
		PlayerPrefs.Save();
	}

	private void RequstData()
	{
		// Only sends the request; the rows are built later, when OnRecivePacket sees
		// PacketMailListAns.
		Net.PacketMailListReq req = new Net.PacketMailListReq();
		Networker.Instance.mIOCPClient.send(req);
	}

	/// <summary>
	/// 메일 리스트 풀 세팅
	/// </summary>
	private void MailListSet()
	{
		// mMailList is cleared and refilled entry by entry, so it always matches the shared list
		// at the moment of the answer.
		mMailList.Clear();
		List<Net.MailList> tDataMailList = NetDataManager.Instance.mailList;

		// The "no mail" label is shown only when the list is empty; the loop below then adds
		// nothing and every pooled row stays hidden.
		if (tDataMailList.Count <= 0)
			transform.FindChild("Bg/NoMail").gameObject.SetActive(true);
		else
			transform.FindChild("Bg/NoMail").gameObject.SetActive(false);

		for (int i = 0; i < tDataMailList.Count; i++)
			mMailList.Add(tDataMailList[i]);

		// Must run after mMailList is filled, because the row count and each row's contents come
		// from it.
		ResetMailListOBJ();
	}

	/// <summary>
	/// 메일 리스트 오브젝트 재활용
	/// 처음 OPEN시 현재 메일 리스트 수 만큼 오브젝트 생성
	/// </summary>
	private void ResetMailListOBJ()
	{
		// New rows are made only when there are more mails than pooled objects; with 3 pooled rows
		// and 5 mails, rows 3 and 4 are created at local y -270 and -360.
		if (mMailOBJList.Count < mMailList.Count)
		{
			GameObject listPanel = transform.FindChild("ClipingPanel/ListPanel").gameObject;
			for (int i = mMailOBJList.Count; i < mMailList.Count; ++i)
			{
				// Each row is a fresh instance of the "UIRenewal/MailList" prefab, placed under
				// ListPanel and moved to this popup's layer so it renders with the rest of the
				// popup.
				GameObject obj = (GameObject)Object.Instantiate(Resources.Load("UIRenewal/MailList"));

				obj.transform.parent = listPanel.transform;
				// Rows are stacked 90 units apart, downward from the top, by their index.
				obj.transform.localPosition = new Vector3(0, i * -90, 0);
				obj.transform.localScale = Vector3.one;
				BiUtil.LayerChange(obj.transform, LayerMask.LayerToName(gameObject.layer));
				obj.name = "MailList";

				UIEventListenerSM.Get(obj).onClick += OnClick;
				// The row stores its index in Count; OnClick reads it back and passes it to
				// ReadMail, so the pool order must match mMailList order.
				UIEventListenerSM.Get(obj).Count = i;

				mMailOBJList.Add(obj);
			}
			// The scroll view is reset only when rows were added, which returns the list to its
			// start position after it grows.
			UIScrollView scrollView = transform.FindChild("ClipingPanel").GetComponent<UIScrollView>();
			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}
		}

		// Every pooled row is hidden first, and the loop below shows just the first
		// mMailList.Count rows, so a shorter list leaves the extra rows hidden.
		for (int i = 0; i < mMailOBJList.Count; ++i)
		{
			mMailOBJList[i].SetActive(false);
		}

		// Each visible row gets its message, reward text, remaining time and icon from the mail's
		// Type; types with no case here, such as 13, leave curContent and iconName empty.
		for (int i = 0; i < mMailList.Count; ++i)
		{
			string curContent = string.Empty;
			string iconName = string.Empty;

			UILabel lb_RewardName = mMailOBJList[i].transform.FindChild("Lab_RewardName").GetComponent<UILabel>();

			UILabel lb_Reward = mMailOBJList[i].transform.FindChild("Lab_Reward").GetComponent<UILabel>();
			UILabel lb_day = mMailOBJList[i].transform.FindChild("Lab_Remain").GetComponent<UILabel>();
			UITexture itemTexture = mMailOBJList[i].transform.FindChild("Texture").GetComponent<UITexture>();
			UISprite itemIcon = mMailOBJList[i].transform.FindChild("Icon").GetComponent<UISprite>();

			// Msg is treated as a localization key and replaced by its translated text in the list
			// entry itself, before the switch reads it.
			mMailList[i].Msg =  BiLocalization.Get(mMailList[i].Msg);

			// Types 1, 11, 12 and 16 look AttachValue up in the item table; if the item is
			// missing, the row keeps an empty message and an empty icon name.
			switch (mMailList[i].Type)
			{
				#region 골드 일반메일(0)
				case 0:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100431);
					iconName = "MailGold";
					break;
				#endregion

				#region 일반 아이템(1)
				case 1:
					if (gamemanager.Instance.itemlist.ContainsKey(mMailList[i].AttachValue) == true)
					{
						Item tData = gamemanager.Instance.itemlist[mMailList[i].AttachValue];
						curContent = mMailList[i].Msg;
						lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100432), tData.name).ToString();
						iconName = tData.iconfilename;
					}
					break;
				#endregion
				#region 골드 보너스 메일(2)
				case 2:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100431);
					iconName = "MailGold";
					break;
				#endregion

				#region 큐빅 균형(3)
				case 3:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100433);
					iconName = "MailCubic";
					break;
				#endregion

				#region 월드 토큰 균형(4)
				case 4:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(201191), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailWorldToken";
					break;
				#endregion

				#region AC포인트 보상(5)
				case 5:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100436), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailBp";
					break;
				#endregion

				#region 친구 전체보상(6)
				case 6:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100437), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailFriend";
					break;
				#endregion

				#region 골드 전체보상(7)
				case 7:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100432), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailGold";
					break;
				#endregion

				#region PVP AP 포인트 보상(8)
				case 8:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100439);
					iconName = "MailAp";
					break;
				#endregion

				#region PVP BP 포인트 보상(9)
				case 9:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100440);
					iconName = "MailBp";
					break;
				#endregion

				#region UP 포인트 보상(10)
				case 10:
					curContent = mMailList[i].Msg;
					lb_Reward.text = mMailList[i].AttachValue.ToString() + BiLocalization.Get(100441);
					iconName = "mailItem8";
					break;
				#endregion

				#region 장비 인벤토리(11)
				// Types 11 and 12 show a fixed equipment or partner sprite instead of the item's
				// own icon file, while types 1 and 16 use the item's iconfilename.
				case 11:
					if (gamemanager.Instance.itemlist.ContainsKey(mMailList[i].AttachValue) == true)
					{
						Item tData = gamemanager.Instance.itemlist[mMailList[i].AttachValue];
						curContent = mMailList[i].Msg;
						lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100432), tData.name).ToString();
						iconName = "MailEquip";
					}
					break;
				#endregion

				#region 파트너 인벤토리(12)
				case 12:
					if (gamemanager.Instance.itemlist.ContainsKey(mMailList[i].AttachValue) == true)
					{
						Item tData = gamemanager.Instance.itemlist[mMailList[i].AttachValue];
						curContent = mMailList[i].Msg;
						lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100432), tData.name).ToString();
						iconName = "MailPartner";
					}
					break;
				#endregion

				#region 남작 토큰 균형(14)
				case 14:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(201192), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailBaronToken";
					break;
				#endregion

				#region 언더 토큰 균형(15)
				case 15:
					curContent = mMailList[i].Msg;
					lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(201193), mMailList[i].AttachValue.ToString()).ToString();
					iconName = "MailUnderToken";
					break;
				#endregion

				#region 일반 장비 인벤토리(16)
				case 16:
					if (gamemanager.Instance.itemlist.ContainsKey(mMailList[i].AttachValue) == true)
					{
						Item tData = gamemanager.Instance.itemlist[mMailList[i].AttachValue];
						curContent = mMailList[i].Msg;
						lb_Reward.text = new StringBuilder().AppendFormat(BiLocalization.Get(100432), tData.name).ToString();
						iconName = tData.iconfilename;
					}
					break;
				#endregion
			}

			// MakePixelPerfect resizes the reward label to fit the text that was just set.
			lb_RewardName.text = curContent;
			lb_Reward.MakePixelPerfect();

			// LastDate is split by integer division into whole days, hours or minutes: 3000 gives
			// 3000/1440 = 2 in the day format, 90 gives 90/60 = 1 in the hour format, and 45 stays
			// 45 in the minute format.
			if (mMailList[i].LastDate >= 1440)
			{
				// n일
				lb_day.text = new StringBuilder().AppendFormat(BiLocalization.Get(100273), (mMailList[i].LastDate / 1440).ToString()).ToString();
			}
			else if (mMailList[i].LastDate < 1440 && mMailList[i].LastDate >= 60)
			{
				// n시
				lb_day.text = new StringBuilder().AppendFormat(BiLocalization.Get(100444), (mMailList[i].LastDate / 60).ToString()).ToString();
			}
			else if (mMailList[i].LastDate < 60)
			{
				// n분
				lb_day.text = new StringBuilder().AppendFormat(BiLocalization.Get(100445), mMailList[i].LastDate.ToString()).ToString();
			}

			// Every type except 1 and 16 shows the sprite named by iconName; types 1 and 16
			// usually load a texture from Resources-style path "Icon/" plus the item's icon file.
			switch (mMailList[i].Type)
			{
				#region 아이콘 표시(0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15)
				case 0:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 14:
				case 15:
					itemIcon.gameObject.SetActive(true);
					itemIcon.spriteName = iconName;
					itemTexture.gameObject.SetActive(false);
					break;
				#endregion
				#region 장비(1, 16)
				case 1:
				case 16:
					// string.Compare returns 0 only for an exact match, so only the icon file
					// names "mailPartner" and "mailEquip" switch the row to a sprite; any other
					// name goes to the texture branch.
					if (string.Compare(iconName, "mailPartner") == 0
						|| string.Compare(iconName, "mailEquip") == 0)
					{
						if (string.Compare(iconName, "mailPartner") == 0)
						{
							itemTexture.gameObject.SetActive(false);
							itemIcon.gameObject.SetActive(true);
							itemIcon.spriteName = "MailPartner";
						}
						else if (string.Compare(iconName, "mailEquip") == 0)
						{
							itemTexture.gameObject.SetActive(false);
							itemIcon.gameObject.SetActive(true);
							itemIcon.spriteName = "MailEquip";
						}
					}
					else
					{
						itemIcon.gameObject.SetActive(false);
						itemTexture.gameObject.SetActive(true);
						itemTexture.mainTexture = LoadTexture("Icon/" + iconName);
					}
					break;
				#endregion
			}
			
			mMailOBJList[i].SetActive(true);
		}
	}

	/// <summary>
	/// 목록에서 우편 선택
	/// </summary>
	private void ReadMail(int readState)
	{
		// Opens the detail popup for mail readState and fills its message, value and picture from
		// the mail's Type; readState comes from the row's Count, so it indexes mMailList directly.
		transform.FindChild("Popup").gameObject.SetActive(true);

		UILabel reciveContent = transform.FindChild("Popup/Lab_Attend").GetComponent<UILabel>();
		UILabel lb_Value = transform.FindChild("Popup/Lab_Number").GetComponent<UILabel>();

		UITexture itemTexture = transform.FindChild("Popup/Bg_Wealth/Texture").GetComponent<UITexture>();
		UISprite itemIcon = transform.FindChild("Popup/Bg_Wealth/Icon").GetComponent<UISprite>();

		// Cleared first so that a mail of any other type never leaves an older item behind for
		// OnRecivePacket to use.
		mMailItem = null;
		// The message is localized again in place, using whatever Msg currently holds as the key.
		mMailList[readState].Msg = BiLocalization.Get(mMailList[readState].Msg);

		// Types without a case here show only the message, with no value or icon. Type 10 turns
		// on the icon without setting its sprite.
		switch (mMailList[readState].Type)
		{
			#region 골드(0)
			// Gold mail shows a fixed localized line instead of the mail's own message, unlike the
			// other types.
			case 0:
				reciveContent.text = BiLocalization.Get(201188);
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(115102);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailGold";
				break;
			#endregion
			#region 일반 아이템(1)
			case 1:
				// Only when the item exists is mMailItem set; otherwise the popup keeps its
				// previous labels and pictures for this mail.
				if (gamemanager.Instance.itemlist.ContainsKey(mMailList[readState].AttachValue) == true)
				{
					Item tData = gamemanager.Instance.itemlist[mMailList[readState].AttachValue];
					mMailItem = tData;
					reciveContent.text = mMailList[readState].Msg;
					lb_Value.text = tData.name;
					// Same exact-name test as the list rows: "mailPartner" or "mailEquip" selects
					// a sprite, and any other icon file is loaded as a texture.
					if (string.Compare(tData.iconfilename, "mailPartner") == 0
						|| string.Compare(tData.iconfilename, "mailEquip") == 0)
					{
						if (string.Compare(tData.iconfilename, "mailPartner") == 0)
						{
							itemTexture.gameObject.SetActive(false);
							itemIcon.gameObject.SetActive(true);
							itemIcon.spriteName = "MailPartner";
						}
						else if (string.Compare(tData.iconfilename, "mailEquip") == 0)
						{
							itemTexture.gameObject.SetActive(false);
							itemIcon.gameObject.SetActive(true);
							itemIcon.spriteName = "MailEquip";
						}
					}
					else
					{
						itemTexture.gameObject.SetActive(true);
						itemIcon.gameObject.SetActive(false);
						itemTexture.mainTexture = LoadTexture("Icon/" + tData.iconfilename);
					}
				}
				break;
			#endregion

			#region 골드 보너스 메일(2)
			case 2:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(115102);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailGold";
				break;
			#endregion

			#region 큐빅 균형 보상(3)
			case 3:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(115107);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailCubic";
				break;
			#endregion

			#region 월드 토큰 균형 보상(4)
			case 4:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(201194);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailWorldToken";
				break;
			#endregion

			#region 친구보상(6)
			case 6:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(201195);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailFriend";
				break;
			#endregion
			#region PVP AP 포인트 보상(8)
			case 8:
				{
					reciveContent.text = mMailList[readState].Msg;
					lb_Value.text = mMailList[readState].AttachValue.ToString() + "AP";
					itemTexture.gameObject.SetActive(false);
					itemIcon.gameObject.SetActive(true);
					itemIcon.spriteName = "MailAp";
				}

				break;
			#endregion

			#region PVP BP 포인트 보상(9)
			case 9:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + "BP";
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailBp";
				break;
			#endregion

			#region UP 포인트 보상(10)
			case 10:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + "SP";
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				break;
			#endregion

			#region 장비 인벤토리(11)
			// The equipment sprite is set before the lookup, so the icon shows even when the item
			// is missing from the table and the labels are not updated.
			case 11:
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailEquip";
				if (gamemanager.Instance.itemlist.ContainsKey(mMailList[readState].AttachValue) == true)
				{
					Item tData = gamemanager.Instance.itemlist[mMailList[readState].AttachValue];
					reciveContent.text = mMailList[readState].Msg;
					lb_Value.text = tData.name;
				}
				break;
			#endregion

			#region 파트너 인벤토리(12)
			case 12:
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailPartner";
				if (gamemanager.Instance.itemlist.ContainsKey(mMailList[readState].AttachValue) == true)
				{
					Item tData = gamemanager.Instance.itemlist[mMailList[readState].AttachValue];
					reciveContent.text = mMailList[readState].Msg;
					lb_Value.text = tData.name;
				}
				break;
			#endregion

			#region 남작 토큰 균형 보상(14)
			case 14:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(201194);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailBaronToken";
				break;
			#endregion

			#region 언더 토큰 균형 보상(15)
			case 15:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = mMailList[readState].AttachValue.ToString() + BiLocalization.Get(201194);
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(true);
				itemIcon.spriteName = "MailUnderToken";
				break;
			#endregion

			// Placed before case 16, but switch order does not change matching; types 5, 7 and 13
			// and any unknown type land here and show the message with no value or picture.
			default:
				reciveContent.text = mMailList[readState].Msg;
				lb_Value.text = string.Empty;
				itemTexture.gameObject.SetActive(false);
				itemIcon.gameObject.SetActive(false);
				break;

			#region 일반 장비 인벤토리(16)
			// The texture is switched on before the lookup, and mMailItem is set only when the
			// item is found.
			case 16:
				itemTexture.gameObject.SetActive(true);
				itemIcon.gameObject.SetActive(false);
				if (gamemanager.Instance.itemlist.ContainsKey(mMailList[readState].AttachValue) == true)
				{
					Item tData = gamemanager.Instance.itemlist[mMailList[readState].AttachValue];
					mMailItem = tData;
					reciveContent.text = mMailList[readState].Msg;
					lb_Value.text = tData.name;
					itemTexture.mainTexture = LoadTexture("Icon/" + tData.iconfilename);
				}
				break;
			#endregion
		}

		// Recorded last, after the popup has been filled, so the claim and delete handlers act on
		// this mail.
		mSelectMailIndex = readState;
	}

	// YES, NO
	private void OkCancleClick(OkPopupUI.Button button)
	{
		// Only OK sends anything; any other button leaves the mail unclaimed.
		if (button == OkPopupUI.Button.OK)
		{
			// For type 1 the shared inventory cache is emptied before the claim, so the later
			// inventory answer refills it from scratch.
			if (mMailList[mSelectMailIndex].Type == 1)
			{
				NetDataManager.Instance.item.Clear();
				Net.PacketReadMailReq _req = new Net.PacketReadMailReq();
				_req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
				_req.bYes = 1;
				Networker.Instance.mIOCPClient.send(_req);
			}
			else if (mMailList[mSelectMailIndex].Type == 6)
			{
				// Friend-point mail is capped at 2000 in total: with 1950 points and an
				// AttachValue of 100 the sum is 2050, so only a notice opens; 1900 plus 100 gives
				// exactly 2000 and the claim is sent.
				if (NetDataManager.Instance.userData.Rpiont + mMailList[mSelectMailIndex].AttachValue > 2000)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201196));
				}
				else
				{
					Net.PacketReadMailReq _req = new Net.PacketReadMailReq();
					_req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
					_req.bYes = 1;
					Networker.Instance.mIOCPClient.send(_req);
				}
				
			}
			else
			{
				Net.PacketReadMailReq _req = new Net.PacketReadMailReq();
				_req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
				_req.bYes = 1;
				Networker.Instance.mIOCPClient.send(_req);
			}
		}
	}

	public override void OnClick(GameObject go)
	{
		// Count is read for every clicked object but is only meaningful for list rows, where it is
		// the row index.
		int count = UIEventListenerSM.Get(go).Count;
		if (go.name == "MailList")
		{
			ReadMail(count);
		}
		#region 팝업 닫기
		else if (go.name == "Close_popup")
		{
			transform.FindChild("Popup").gameObject.SetActive(false);
		}
		#endregion
		#region 삭제 버튼
		else if (go.name == "Remove")
		{
			// Deletion is not sent here; the confirm popup calls RemoveMail with the button the
			// player pressed.
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201197), RemoveMail);
		}
		#endregion
		#region 받기버튼
		else if (go.name == "OK")
		{
			// Same 2000 friend-point cap as OkCancleClick; bYes is set only when a claim is really
			// sent, so a refused claim does not change it.
			if (mMailList[mSelectMailIndex].Type == 6)
			{
				if (NetDataManager.Instance.userData.Rpiont + mMailList[mSelectMailIndex].AttachValue > 2000)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201196));
				}
				else
				{
					bYes = true;
					Net.PacketReadMailReq req = new Net.PacketReadMailReq();
					req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
					req.bYes = 1;
					Networker.Instance.mIOCPClient.send(req);
				}
			}
			else
			{
				bYes = true;
				Net.PacketReadMailReq req = new Net.PacketReadMailReq();
				req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
				req.bYes = 1;
				Networker.Instance.mIOCPClient.send(req);
			}
		}
		#endregion
		#region 전부 받기 버튼
		else if (go.name == "TakeItAll")
		{
			// Sends one claim per mail in a loop and skips types 11, 12 and 6, which are the
			// equipment, partner and capped friend-point mails. bYes is cleared, so these claims
			// never open item or partner detail popups.
			bYes = false;
			// oCheck records whether at least one claim was sent.
			bool oCheck = false;
			for (int i = 0; i < mMailList.Count; ++i)
			{
				if(mMailList[i].Type == 11 || mMailList[i].Type == 12 || mMailList[i].Type == 6)
				{
					continue;
				}
				else
				{
					Net.PacketReadMailReq req = new Net.PacketReadMailReq();
					req.MailIDX = mMailList[i].MailIDX;
					req.bYes = 1;
					Networker.Instance.mIOCPClient.send(req);
					oCheck = true;
				}
				
			}
			// When every mail was skipped or the list is empty, a notice opens and the method
			// returns without calling base.OnClick.
			if (oCheck == false)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201198));
				return;
			}
		}
		#endregion

		// Reached for every other button, including after a claim or a row click.
		base.OnClick(go);
	}

	/// <summary>
	/// 삭제 YES, NO
	/// </summary>
	/// <param name="button"></param>
	private void RemoveMail(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			// Clearing bYes keeps the read answer for this deletion from asking for inventory or
			// partner lists.
			bYes = false;
			Net.PacketReadMailReq req = new Net.PacketReadMailReq();
			req.MailIDX = mMailList[mSelectMailIndex].MailIDX;
			// The same request type serves claim and delete; bYes 0 here marks a delete, while
			// claims send 1.
			req.bYes = 0;
			Networker.Instance.mIOCPClient.send(req);
		}
	}

	public override void OnRecivePacket(int packet)
	{
		if (PacketMailListAns.getid() == packet)
		{
			// The count is stored again from the fresh list before the rows are rebuilt.
			SaveMailCount();
			MailListSet();
		}
		else if (PacketReadMailAns.getid() == packet)
		{
			// Every claim or delete answer triggers a new list request, so the rows are rebuilt
			// from the server's list instead of being edited locally.
			Net.PacketMailListReq req = new Net.PacketMailListReq();
			Networker.Instance.mIOCPClient.send(req);
			// For type 1, mMailItem.type picks the inventory to reload: type 0 reloads list 1,
			// anything else list 3. No reload is asked when mMailItem is null because the item was
			// not in the table when the mail was opened.
			if (NetDataManager.Instance.MailreadType == 1 && bYes && mMailItem != null)
			{
				// Worked case: a claimed type-1 mail whose item has type 0 requests inventory list
				// 1; an item of type 2 requests list 3.
				if (mMailItem.type == 0)
				{
					Net.PacketInventoryItemListReq _req = new Net.PacketInventoryItemListReq();
					_req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					_req.type = 1;
					Networker.Instance.mIOCPClient.send(_req);
				}
				else
				{
					Net.PacketInventoryItemListReq _req = new Net.PacketInventoryItemListReq();
					_req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
					_req.type = 3;
					Networker.Instance.mIOCPClient.send(_req);
				}
			}
			// MailreadType comes from NetDataManager for the answered read; types 11 and 16 reload
			// lists 1 and 3, and type 12 requests the partner list, each only when bYes is set.
			if (NetDataManager.Instance.MailreadType == 11 && bYes)
			{
				Net.PacketInventoryItemListReq _req = new Net.PacketInventoryItemListReq();
				_req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				_req.type = 1;
				Networker.Instance.mIOCPClient.send(_req);
			}
			if(NetDataManager.Instance.MailreadType == 12 && bYes)
			{
				Net.PacketPartnerGetListReq _req = new Net.PacketPartnerGetListReq();
				_req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(_req);
			}
			if (NetDataManager.Instance.MailreadType == 16 && bYes)
			{
				Net.PacketInventoryItemListReq _req = new Net.PacketInventoryItemListReq();
				_req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				_req.type = 3;
				Networker.Instance.mIOCPClient.send(_req);
			}
			// The detail popup closes on every read answer, whether it was a claim, a delete or
			// part of take-all.
			transform.FindChild("Popup").gameObject.SetActive(false);
		}

		else if (PacketInventoryItemListAns.getid() == packet)
		{
			// Looks for the claimed item by MailAttachValue, first in inventory list 1 and then in
			// list 3; inside a list there is no break, so the last match wins.
			InventoryItem tData = null;
			if (tData == null && NetDataManager.Instance.item.ContainsKey(1) == true)
			{
				for (int index = 0; index < NetDataManager.Instance.item[1].items.Count; index++)
				{
					if (NetDataManager.Instance.item[1].items[index].id == NetDataManager.Instance.MailAttachValue)
					{
						tData = NetDataManager.Instance.item[1].items[index];
					}
				}
			}

			// List 3 is searched only when nothing matched in list 1.
			if (tData == null && NetDataManager.Instance.item.ContainsKey(3) == true)
			{
				for (int index = 0; index < NetDataManager.Instance.item[3].items.Count; index++)
				{
					if (NetDataManager.Instance.item[3].items[index].id == NetDataManager.Instance.MailAttachValue)
					{
						tData = NetDataManager.Instance.item[3].items[index];
					}
				}
			}

			// With no match the method returns here, so the detail popup, achievement updates and
			// base.OnRecivePacket are all skipped for this answer.
			if (tData == null)
				return;

			// The item detail popup is opened with the player's level and the found inventory
			// entry; the item's table row is then looked up by its code for grade and name.
			ItemDetailUI popup = (BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI")) as ItemDetailUI;
			popup.mCullLev = NetDataManager.Instance.playCharacter.LV;
			popup.InitItem(tData);
			// The daily equipment-summon achievement is checked and saved for every item shown
			// here, whatever its grade.
			Item itemInfo = gamemanager.Instance.itemlist[tData.code];

			dayInfo dayAchieveData = AchivementManager.Instance.LoadDayData();
			dayAchieveData.SummonEquip = AchivementManager.Instance.CheckAchieveComplete(185, dayAchieveData.SummonEquip);
			AchivementManager.Instance.SaveDayData(dayAchieveData);

			BiUtil.SetInt("MainMenu_bClicked_Btn_Hero", 1);

			// Only grade 5 and above are announced; grades 5 and 6 also update collection
			// achievements, and grade 6 adds a weekly one.
			if (itemInfo.grade >= 5)
			{
				string gradestrKR = string.Empty;
				string gradecolor = "[-]";
				// Grades above 6 keep the empty grade text and the "[-]" colour, so the message is
				// just a space and the name.
				switch (itemInfo.grade)
				{
					case 5:
						gradestrKR = BiLocalization.Get(100982);
						gradecolor = "[aa7200]";
						AchieveInfo achieveData = AchivementManager.Instance.LoadAchieveData();
						achieveData.SItemCollect = AchivementManager.Instance.CheckGroupComplete(104, achieveData.SItemCollect);
						AchivementManager.Instance.SaveAchieveData(achieveData);
						break;
					case 6:
						gradestrKR = BiLocalization.Get(100983);
						gradecolor = "[aa0000]";
						AchieveInfo achieveData2 = AchivementManager.Instance.LoadAchieveData();
						achieveData2.SSItemCollect = AchivementManager.Instance.CheckGroupComplete(109, achieveData2.SSItemCollect);
						AchivementManager.Instance.SaveAchieveData(achieveData2);

						weekInfo weekAchieveData = AchivementManager.Instance.LoadWeekData();
						weekAchieveData.SSItemGet = AchivementManager.Instance.CheckAchieveComplete(8, weekAchieveData.SSItemGet);
						AchivementManager.Instance.SaveWeekData(weekAchieveData);
						break;
				}
				// The text is wrapped in NGUI colour tags: for grade 5 it is "[aa7200]", then the
				// grade text, a space, the item name and "[-]".
				BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(gradecolor + gradestrKR + " " + itemInfo.name + "[-]");
			}
		}

		else if (PacketPartnerGetListAns.getid() == packet)
		{
			// The partner detail popup opens first, then PartnerData is searched for the entry
			// whose IDX equals MailAttachValue, stopping at the first match.
			CollectionPartnerDetailUI popup = (BiSingleton<UIMgr>.Instance.OpenPopupPopup("CollectionPartnerDetailUI")) as CollectionPartnerDetailUI;
			PartnerInfo data = null;
			for (int j = 0; j < NetDataManager.Instance.PartnerData.Length; ++j)
			{
				PartnerInfo p = NetDataManager.Instance.PartnerData[j];
				if (NetDataManager.Instance.MailAttachValue == p.IDX)
				{
					data = p;
					break;
				}
			}
			popup.InitItem(data);

			// The partner's code picks its pet data, which supplies the collection ID, grade and
			// name used below.
			PetData resource = DataLoader.m_PetDataList.GetData(data.Code);

			dayInfo dayAchieveData = AchivementManager.Instance.LoadDayData();
			dayAchieveData.SummonPartner = AchivementManager.Instance.CheckAchieveComplete(184, dayAchieveData.SummonPartner);
			AchivementManager.Instance.SaveDayData(dayAchieveData);
			
			BiSingleton<CollectionManager>.Instance.NewPetCollection(resource.ID);

			BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);

			// The pet collection group is checked into the loaded achievement data here.
			AchieveInfo achieveData = AchivementManager.Instance.LoadAchieveData();
			achieveData.PetCollect = AchivementManager.Instance.CheckGroupComplete(99, achieveData.PetCollect);

			// Partners of grade 5 or 6 get the same coloured chat announcement as items; higher
			// grades use the default "[-]" colour and no grade text.
			if (resource.Grade >= 5)
			{
				string gradestrKR = string.Empty;
				string gradecolor = "[-]";
				switch (resource.Grade)
				{
					case 5:
						gradestrKR = BiLocalization.Get(100982);
						gradecolor = "[aa7200]";
						break;
					case 6:
						gradestrKR = BiLocalization.Get(100983);
						gradecolor = "[aa0000]";
						break;
				}

				BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(gradecolor + gradestrKR + " " + resource.Name + "[-]");
			}
		}
		// Reached for every packet except an inventory answer with no matching item.
		base.OnRecivePacket(packet);
	}
}
