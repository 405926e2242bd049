/*
 * Shows the details of one market sale entry and lets the player buy it. InitItem stores the
 * entry, the market type and the character level, then SetDetailInfo fills the labels and sprites
 * from the game item table or, when the code is not there, from the pet data list. Pressing the
 * buy button runs CheckBuyItem against the balance for the entry's currency: if it suffices, a buy
 * request packet is sent and the Cash balance is snapshotted, otherwise a message popup explains
 * the shortfall. When the buy answer packet arrives, the popup closes and the snapshot is compared
 * with the current Cash. InitItem must run before any click, since both handlers read mSaleItem.
 */
using System;
using Net;
using UnityEngine;

public class SaleDetailUI : UIContainer
{
	/// <summary>
	/// Selectors for GetDisplayItemInfo: 1 asks for the grade icon sprite name, 2 for the socket
	/// text and 3 for the option text.
	/// </summary>
	private enum E_ITEM_INFO
	{
		gradeicon = 1,
		gradesocket,
		gradeoption
	}

	/// <summary>
	/// Character level read in InitItem; SetDetailInfo compares it with the item's limit level to
	/// choose the label colors.
	/// </summary>
	public int mCullLev;

	private GameObject mBuyButton;

	/// <summary>
	/// Sale entry shown by this popup; null until InitItem, and read by the buy check, the message
	/// lookup and the answer handler.
	/// </summary>
	private JipsySaleList mSaleItem;

	/// <summary>
	/// Market type from InitItem, sent as the byte Type of the buy request.
	/// </summary>
	private int mMarketType;

	public override void Init()
	{
		Transform backButton = base.transform.FindChild("Btn_back");
		UIEventListenerSM.Get(backButton.gameObject).onClick = OnClick;
		mBuyButton = base.transform.FindChild("Btn_Kind/Btn_0").gameObject;
		// Both the back and the buy button route to OnClick, which dispatches by GameObject name.
		UIEventListenerSM.Get(mBuyButton).onClick = OnClick;
		base.Init();
	}

	public override void OnTranslation()
	{
		base.OnTranslation();
		base.transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = BiLocalization.Get(201241);
		base.transform.FindChild("Btn_Kind/Btn_0/Label").GetComponent<UILabel>().text = BiLocalization.Get(100067);
	}

	public override void OnClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;
		switch (go.name)
		{
		case "Btn_0":
			// The request is sent only when the balance covers the price; otherwise the popup
			// shows the message chosen by the entry's BuyType.
			if (CheckBuyItem())
			{
				PacketJipsyMarketBuyItemReq packet = new PacketJipsyMarketBuyItemReq();
				packet.Type = (byte)mMarketType;
				packet.ItemCode = mSaleItem.ItemCode;
                Networker.Instance.mIOCPClient.send(packet, false);
                // Cash is snapshotted here so OnRecivePacket can tell whether the Cash balance
                // differs when the answer arrives.
                NetDataManager.Instance.mTempCash = NetDataManager.Instance.userData.Cash;
			}
			else
			{
                string strByBuyType = GetStringByBuyType();
                // Pressing OK on the message popup also closes this detail popup.
                BiSingleton<UIMgr>.Instance.OpenOKPopup(strByBuyType, OkPopupClickOn);
			}
			break;
		case "Btn_back":
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			break;
		}
		base.OnClick(go);
	}
    public void OkPopupClickOn(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
        }
    }
	public override void OnRecivePacket(int packet)
	{
		if (PacketJipsyMarketBuyItemAns.getid() == packet)
		{
			// BuyType 3 entries whose code is missing from the item table are the ones
			// SetDetailInfo shows from pet data; for those the cached PartnerData is cleared.
			if (mSaleItem.BuyType == 3 && !gamemanager.Instance.itemlist.ContainsKey(mSaleItem.ItemCode))
			{
				NetDataManager.Instance.PartnerData = null;
			}
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
            UnityEngine.Debug.Log(">>>TempCash:" + NetDataManager.Instance.mTempCash.ToString());
            UnityEngine.Debug.Log(">>>Cash:" + NetDataManager.Instance.userData.Cash.ToString());
            // Tracking.UseCubic is called only when the Cash balance differs from the snapshot
            // taken when the request was sent.
            if (NetDataManager.Instance.mTempCash != NetDataManager.Instance.userData.Cash)
            {
                Tracking.UseCubic();
            }
		}
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Maps BuyType to the localized message shown when the balance is too low; an unlisted BuyType
	/// yields an empty string.
	/// </summary>
	private string GetStringByBuyType()
	{
		string empty = string.Empty;
		switch (mSaleItem.BuyType)
		{
		case 1:
            empty = BiLocalization.Get(100087);
			break;
		case 2:
			empty = BiLocalization.Get(100062);
			break;
		case 4:
			empty = BiLocalization.Get(100171);
			break;
		case 5:
			empty = BiLocalization.Get(100170);
			break;
		case 6:
			empty = BiLocalization.Get(100488);
			break;
        case 3:
            empty = BiLocalization.Get(100235);
			break;
		}
		return empty;
	}

	/// <summary>
	/// Compares the entry price with the balance for its currency: 1 Gold, 2 Cash, 4 Apoint, 5
	/// Dpoint, 6 Ppoint, and 3 the number of SoulItemCode items in the general inventory. A price
	/// equal to the balance passes, and an unlisted BuyType returns false.
	/// </summary>
	private bool CheckBuyItem()
	{
		switch (mSaleItem.BuyType)
		{
		case 1:
			if (mSaleItem.Price <= NetDataManager.Instance.userData.Gold)
			{
				return true;
			}
			break;
		case 2:
			if (mSaleItem.Price <= NetDataManager.Instance.userData.Cash)
			{
				return true;
			}
			break;
		case 4:
			if (mSaleItem.Price <= NetDataManager.Instance.userData.Apoint)
			{
				return true;
			}
			break;
		case 5:
			if (mSaleItem.Price <= NetDataManager.Instance.userData.Dpoint)
			{
				return true;
			}
			break;
		case 6:
			if (mSaleItem.Price <= NetDataManager.Instance.userData.Ppoint)
			{
				return true;
			}
			break;
		case 3:
		{
			InventoryItemList inventoryItemList = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.General];
			// For example, a Price of 50 with 40 soul items held fails the check, while 50 held
			// passes.
			int soulCount = inventoryItemList.IsCount(mSaleItem.SoulItemCode);
			if (mSaleItem.Price <= soulCount)
			{
				return true;
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// Must be called before the popup is used; it stores the entry, the market type and the
	/// current character level, then fills the display.
	/// </summary>
	public void InitItem(JipsySaleList saleItem, int marketType)
	{
		mSaleItem = saleItem;
		mMarketType = marketType;
		mCullLev = NetDataManager.Instance.playCharacter.LV;
		SetDetailInfo(saleItem);
	}

	private void SetDetailInfo(JipsySaleList saleItem)
	{
		string itemInfo = string.Empty;
		Item item = null;
		PetData petData = null;
		// The item table is checked first; only codes missing from it are looked up as pets.
		if (gamemanager.Instance.itemlist.ContainsKey(saleItem.ItemCode))
		{
			item = gamemanager.Instance.itemlist[saleItem.ItemCode];
		}
		else
		{
			petData = DataLoader.m_PetDataList.GetData(saleItem.ItemCode);
		}
		if (item == null && petData == null)
		{
			// When the code is in neither source, the method returns without touching the display.
			return;
		}
		int grade;
		int optionCount;
		int optionCap;
		int socketAbleCount;
		int job;
		int limitLevel = 0;
		string iconfilename = string.Empty;
		string name = string.Empty;
		string introText = string.Empty;
		string countText = string.Empty;
		if (item != null)
		{
			grade = item.grade;
			optionCount = item.OptionCount;
			optionCap = item.OptionCap;
			socketAbleCount = item.OptionWithSocket;
			job = (int)item.ownerjob;
			limitLevel = item.limitlevel;
			iconfilename = item.iconfilename;
			name = item.name;
			introText = item.introduce;
			// Only items other than equipment (type 0) show a count; an ItemEA of 1 or less shows "x1".
			if (item.type != Item.ItemType.Equi)
			{
				if (saleItem.ItemEA > 1)
				{
					countText = "x" + saleItem.ItemEA.ToString();
				}
				else
				{
					countText = "x1";
				}
			}
		}
		else
		{
			// Pets have no options, sockets, level limit or stack count, so those fields stay zero
			// or empty.
			grade = petData.Grade;
			optionCount = 0;
			optionCap = 0;
			socketAbleCount = 0;
			job = petData.jobType;
			limitLevel = 0;
			iconfilename = petData.iconFileName;
			name = petData.Name;
			introText = petData.RewardAppearText;
			countText = string.Empty;
		}
		base.transform.FindChild("Item/Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(grade);
		base.transform.FindChild("Status/Price/Price").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByBuyType(saleItem.BuyType);
		UISprite topGradeSprite = base.transform.FindChild("Top/Grade").GetComponent<UISprite>();
		itemInfo = GetDisplayItemInfo((byte)E_ITEM_INFO.gradeicon, grade, optionCount, optionCap, socketAbleCount, job);
		// Grade 0 or an unlisted grade gives an empty name, which hides the top grade sprite.
		if (itemInfo == string.Empty)
		{
			topGradeSprite.gameObject.SetActive(false);
		}
		else
		{
			topGradeSprite.spriteName = itemInfo;
		}
		// A limit level of 0, which is always the case for pets, hides the limit label and clears
		// the level text.
		if (limitLevel > 0)
		{
			// Green gradient when the character level meets the limit, orange to red otherwise;
			// for example, limit 30 with level 25 shows red, and level 30 shows green.
			if (limitLevel <= mCullLev)
			{
                base.transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color(0.7647059f, 0.99215686f, 0.1254902f);
                base.transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color(0.0627451f, 0.8392157f, 0f);
                base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color(0.7647059f, 0.99215686f, 0.1254902f);
                base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color(0.0627451f, 0.8392157f, 0f);
			}
			else
			{
				base.transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color(1f, 0.3882353f, 0f);
				base.transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color(0.9529412f, 0.08235294f, 0.02745098f);
				base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color(1f, 0.3882353f, 0f);
				base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color(0.9529412f, 0.08235294f, 0.02745098f);
			}
			base.transform.FindChild("Item/Lab_Limit").gameObject.SetActive(true);
			base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = limitLevel.ToString();
		}
		else
		{
			base.transform.FindChild("Item/Lab_Limit").gameObject.SetActive(false);
			base.transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = string.Empty;
		}
		base.transform.FindChild("Item/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + iconfilename);
		base.transform.FindChild("Top/Name").GetComponent<UILabel>().text = name;
		base.transform.FindChild("Status/Lab_Word0").GetComponent<UILabel>().text = introText;
		base.transform.FindChild("Status/Lab_Count").GetComponent<UILabel>().text = countText;
		// Soul-priced entries show the held count beside the price, for example 40 and "/50" for
		// 40 held of 50 needed; other entries show only the price.
		if (saleItem.BuyType == 3)
		{
			base.transform.FindChild("Status/Price/Price_Count").gameObject.SetActive(false);
			base.transform.FindChild("Status/Price/Soul").gameObject.SetActive(true);
			base.transform.FindChild("Status/Price/SoulTotal").gameObject.SetActive(true);
			InventoryItemList inventoryItemList = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.General];
			int soulCount = inventoryItemList.IsCount(saleItem.SoulItemCode);
			base.transform.FindChild("Status/Price/Soul").GetComponent<UILabel>().text = soulCount.ToString();
			base.transform.FindChild("Status/Price/SoulTotal").GetComponent<UILabel>().text = "/" + saleItem.Price;
		}
		else
		{
			base.transform.FindChild("Status/Price/Price_Count").gameObject.SetActive(true);
			base.transform.FindChild("Status/Price/Soul").gameObject.SetActive(false);
			base.transform.FindChild("Status/Price/SoulTotal").gameObject.SetActive(false);
			base.transform.FindChild("Status/Price/Price_Count").GetComponent<UILabel>().text = saleItem.Price.ToString();
		}
		if (item != null)
		{
			base.transform.FindChild("Status/Lab_Job").GetComponent<UILabel>().text = gamemanager.Instance.GetJobInfoByJob(job);
			Transform statusPanel = base.transform.FindChild("Status");
			if (item.type == Item.ItemType.Equi)
			{
				// The first stat line is attack if it is positive, else defence, else blank.
				if (item.attak > 0f)
				{
					statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100300);
					statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = item.attak.ToString();
				}
				else if (item.defence > 0f)
				{
					statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100301);
					statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = item.defence.ToString();
				}
				else
				{
					statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = string.Empty;
					statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = string.Empty;
				}
				// statNames and statValues are parallel: the name at each index labels the value
				// at the same index, so both arrays must change together and keep the same length.
				string[] statNames = new string[15]
				{
					BiLocalization.Get(100223),
					BiLocalization.Get(100224),
					BiLocalization.Get(100225),
					BiLocalization.Get(100226),
					BiLocalization.Get(100317),
					BiLocalization.Get(100228),
					BiLocalization.Get(100318),
					BiLocalization.Get(100231),
					BiLocalization.Get(100319),
					BiLocalization.Get(100716),
					BiLocalization.Get(100320),
					BiLocalization.Get(100321),
					BiLocalization.Get(100322),
					BiLocalization.Get(100323),
					BiLocalization.Get(201247)
				};
				float[] statValues = new float[15]
				{
					item.Str,
					item.Dex,
					item.Int,
					item.Vit,
					item.AllStat,
					item.Cri,
					item.CriAtk,
					item.Dod,
					item.Allre,
					item.MoveSpeed,
					item.ExpUp,
					item.GoldUp,
					item.BossAtk,
					item.LifeArb,
					item.AttackSpeed
				};
				int statIndex = 0;
				int shownStatCount = 0;
				for (; statIndex < statValues.Length; statIndex++)
				{
					if (statValues[statIndex] > 0f)
					{
						// The first positive stat replaces the text only when no attack or defence
						// line was written; every other positive stat is appended on a new line.
						// For example, attack 0, defence 12 and Str 5 give the value label
						// "12\n5".
						if (shownStatCount == 0 && item.attak <= 0f && item.defence <= 0f)
						{
							statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = statNames[statIndex];
							statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = statValues[statIndex].ToString();
						}
						else
						{
							UILabel nameLabel = statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>();
							nameLabel.text = nameLabel.text + "\n" + statNames[statIndex];
							UILabel valueLabel = statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>();
							valueLabel.text = valueLabel.text + "\n" + statValues[statIndex].ToString();
						}
						shownStatCount++;
					}
				}
				Transform socketLabel = base.transform.FindChild("Status/Lab_Socket");
				// Socket and option text come from GetDisplayItemInfo and stay empty when the item
				// has no options.
				socketLabel.GetComponent<UILabel>().text = GetDisplayItemInfo((byte)E_ITEM_INFO.gradesocket, item.grade, item.OptionCount, item.OptionCap, item.OptionWithSocket, job);
				Transform optionLabel = base.transform.FindChild("Status/Lab_Option");
				optionLabel.GetComponent<UILabel>().text = GetDisplayItemInfo((byte)E_ITEM_INFO.gradeoption, item.grade, item.OptionCount, item.OptionCap, item.OptionWithSocket, job);
			}
			else
			{
				// Non-equipment items show no stats, sockets or options.
				statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = string.Empty;
				statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = string.Empty;
				Transform socketLabel = base.transform.FindChild("Status/Lab_Socket");
				socketLabel.GetComponent<UILabel>().text = string.Empty;
				Transform optionLabel = base.transform.FindChild("Status/Lab_Option");
				optionLabel.GetComponent<UILabel>().text = string.Empty;
			}
		}
		else
		{
			// Pet entries clear the job label and every stat, socket and option label, including
			// the second stat pair.
			base.transform.FindChild("Status/Lab_Job").GetComponent<UILabel>().text = string.Empty;
			Transform statusPanel = base.transform.FindChild("Status");
			statusPanel.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = string.Empty;
			statusPanel.FindChild("Lab_Status0").GetComponent<UILabel>().text = string.Empty;
			statusPanel.FindChild("Lab_StatusName1").GetComponent<UILabel>().text = string.Empty;
			statusPanel.FindChild("Lab_Status1").GetComponent<UILabel>().text = string.Empty;
			Transform socketLabel = base.transform.FindChild("Status/Lab_Socket");
			socketLabel.GetComponent<UILabel>().text = string.Empty;
			Transform optionLabel = base.transform.FindChild("Status/Lab_Option");
			optionLabel.GetComponent<UILabel>().text = string.Empty;
		}
	}

	/// <summary>
	/// For the grade icon, grades 1 to 6 map to class sprite names and any other grade to an empty
	/// string. For socket and option text the result is empty unless OptionCount is above 0 and
	/// OptionCap is 0 or 1, which picks one of two localized format strings; socket text also needs
	/// OptionWithSocket equal to 1.
	/// </summary>
	private string GetDisplayItemInfo(byte type, int grade, int OptionCount, int OptionCap, int OptionWithSocket, int job)
	{
		string result = string.Empty;
		if (type == (byte)E_ITEM_INFO.gradeicon)
		{
			switch (grade)
			{
			case 0:
				result = string.Empty;
				break;
			case 1:
				result = "Bg_ClassD";
				break;
			case 2:
				result = "Bg_ClassC";
				break;
			case 3:
				result = "Bg_ClassB";
				break;
			case 4:
				result = "Bg_ClassA";
				break;
			case 5:
				result = "Bg_ClassS";
				break;
			case 6:
				result = "Bg_ClassSS";
				break;
			}
		}
		else if (type == (byte)E_ITEM_INFO.gradesocket || type == (byte)E_ITEM_INFO.gradeoption)
		{
			int count = OptionCount;
			if (count > 0)
			{
				if (type == (byte)E_ITEM_INFO.gradesocket && OptionWithSocket == 1)
				{
					if (OptionCap == 0)
					{
                        string str = BiLocalization.Get(201322);
						// For example, an OptionCount of 3 fills the format string's first
						// placeholder with 3.
						result = new System.Text.StringBuilder().AppendFormat(str, count).ToString();
					}
					else if (OptionCap == 1)
					{
                        string str = BiLocalization.Get(100909);
                        result = new System.Text.StringBuilder().AppendFormat(str, count).ToString();
					}
				}
				else if (type == (byte)E_ITEM_INFO.gradeoption)
				{
					if (OptionCap == 0)
					{
                        string str = BiLocalization.Get(201321);
                        result = new System.Text.StringBuilder().AppendFormat(str, count).ToString();
					}
					else if (OptionCap == 1)
					{
                        string str = BiLocalization.Get(100908);
                        result = new System.Text.StringBuilder().AppendFormat(str, count).ToString();
					}
				}
			}
		}
		return result;
	}
}
