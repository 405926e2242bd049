/*
 * Runs a gacha purchase popup. It lists products from the product table, or one fixed product in
 * tutorial step 4, in a clip panel. It confirms the cost and exchanges packets with the server,
 * then plays a stone animation and opens a result popup. Selecting a product moves mGachaStep from
 * None to SelectButton. Confirming sends an inventory or partner list request, whose answer sends
 * the gacha request; the gacha answer refetches the list, and that second answer queues the orders
 * that GachaManagered plays before GachaAction shows the result. waitforbGacha, TryReGacha and
 * mTouchStoneState carry state across these packet callbacks and decide whether a repeat draw
 * skips the stone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


class GachaUI : GamePopupUI
{
	/// <summary>
	/// One queued step for GachaManagered; param becomes GachaModel's level argument or the final
	/// gachaLevel, and UpdateGachaOrder always enqueues it as 0.
	/// </summary>
	private struct GachaOrder
	{
		public GachaOrder(GachaStep step, int param)
		{
			this.step = step;
			this.param = param;
		}

		public GachaStep step;
		public int param;
	}

	
	/// <summary>
	/// Phase of the current draw: None is idle, SelectButton covers the cost popup and the list and
	/// gacha requests, EffectStone the stone waiting for a tap, Action the explosion before the
	/// result. Closing and the back button are refused in every phase but None.
	/// </summary>
	enum GachaStep
	{
		None,
		SelectButton, //10 , 15 뽑은에 대해 긍정or부정 
		EffectStone, // Effect모델 보여주기.
		SelectStone, // 모델 부셔서 아이템 보여줌
		Action
	}
	

	private GameObject mTreasure = null;
	private int mSelectIndex = 0;
	/// <summary>
	/// One entry per product in table order; mSelectIndex indexes this list, not the clip panel
	/// positions.
	/// </summary>
	List<GachaTempData> mGachaData = new List<GachaTempData>();
	private List<int> mClipingIndex = new List<int>();
	/// <summary>
	/// When true, a list answer arriving in step None opens the result directly instead of playing
	/// the stone sequence.
	/// </summary>
	private bool mTouchStoneState;
	/// <summary>
	/// Set when the cost popup is confirmed or a repeat is requested; cleared by a failed capacity
	/// check, the listed error codes, Open, or PopupClose when no repeat is pending. While set, new
	/// selections and most button clicks are ignored.
	/// </summary>
	private bool waitforbGacha;


	private ItemCliping mItemCliping;

	/// <summary>
	/// Static, so it is shared by every instance; reset by OnSelectItem for a fresh draw and by
	/// PopupClose after a result popup closes.
	/// </summary>
	public static bool TryReGacha = false;

	private GachaStep mGachaStep;
	private GameObject mCongratulation;
	/// <summary>
	/// FIFO of steps consumed from index 0 by GachaManagered; UpdateGachaOrder appends to it.
	/// </summary>
	private List<GachaOrder> mGachaOrder = new List<GachaOrder>();
	private bool mGachaDirction;

	private GameObject mEffectObj;
	private GameObject mGachaEffect;

	// 모델터치 효과 체크
	private bool mSelectGachaModel;


	/// <summary>
	/// Order matters: the clip panel component must exist and mGachaData must be filled before
	/// InitImageCliping builds entries and hooks OnSelectItem.
	/// </summary>
	public override void Init()
	{
		base.Init();
		mItemCliping = transform.FindChild("GachaClipingPanel").gameObject.AddComponent<ItemCliping>();

		InitData();
		SetBtn();
		InitImageCliping();

		EffectObjActive(false);
	}
	public override void OnTranslation()
	{
		if (transform.FindChild("Title/Label") != null)
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100416);
		gamemanager.Instance.LocalizeTextSet(transform, "Btn_Select/Lab_Select", 100881);
		gamemanager.Instance.LocalizeTextSet(transform, "Asset/Dialbox/Label", 100889);
	}

	public override void Open()
	{
		// The clip panel is moved under this popup's parent, so it is no longer a child; Close
		// destroys it explicitly for that reason.
		mItemCliping.transform.parent = transform.parent;
		mItemCliping.transform.localScale = Vector3.one;
		// Going through SetGachaStep re-enables clip input; clearing waitforbGacha lets a new
		// selection through.
		SetGachaStep(GachaStep.None);
		mGachaDirction = false;

		waitforbGacha = false;
		base.Open();
	}
	
	////=========================================
	//// 스택 이미지에 들어갈 정보 
	////=========================================	
	private void InitImageCliping()
	{
		// Builds one ItemInfo per shown product: sprite names and grade text from gachaType,
		// target and gachaOption, a title sName and description kName from localized texts, and
		// the price as text.
		List<ItemCliping.ItemInfo> tx = new List<ItemCliping.ItemInfo>();
		mClipingIndex.Clear();
		
		for (int i = 0; i < mGachaData.Count; i++)
		{
			string sName = string.Empty;
			string sSplName = mGachaData[i].price.ToString();
			string selButtonName = string.Empty;

			//102 10회 선택 버튼.
			string selSpriteName = string.Empty;
			string selBg2Sprite = string.Empty;

			string grade = string.Empty;

			// Type 1 entries with target "영웅" are skipped with continue, so the clipping list can
			// be shorter than mGachaData. mClipingIndex maps each list position back to its
			// mGachaData index.
			if (mGachaData[i].gachaType == 1)
			{
				if (mGachaData[i].target == "인연")
				{
					selSpriteName = "Bg_Select2";
					selButtonName = "Bg_Heart1";
					grade = "D~S";
				}
				else if (mGachaData[i].target  == "큐빅")
				{
					selSpriteName = "Bg_Select1";
					selButtonName = "Bg_Gem1";
					grade = "A~SS";
				}
				// 전설인연석 기획변경
				else if (mGachaData[i].target  == "영웅")
				{
					selSpriteName = "Bg_Select2";
					selButtonName = "Bg_Heart1";
					grade = "C~SS     ";
					continue;
				}
			}
			else if (mGachaData[i].gachaType == 2)
			{
				if (mGachaData[i].target == "인연")
				{
					selSpriteName = "Bg_Select3";
					selButtonName = "Bg_Heart1";
					grade = "D~S";
				}
				else if (mGachaData[i].target == "큐빅")
				{
					selSpriteName = "Bg_Select4";
					selButtonName = "Bg_Gem1";
					grade = "C~SS";
					// Option 5 on a type 2 큐빅 product shows grade "D~S" instead of "C~SS"; the
					// same option also switches downName and sName below to text 100399.
					if(mGachaData[i].gachaOption == 5)
					{
						grade = "D~S";
					}
				}
			}

			//1042 1개 선택버튼.
			string kName = string.Empty; 
			string upName = string.Empty;
			string downName = string.Empty;

			// sName example: a type 2 큐빅 product with option 5 and Count 10 becomes text 100399, a
			// space, text 101092, a space, and format 201182 filled with 10.
			if (mGachaData[i].target == "인연")
			{
				upName = BiLocalization.Get(100398);
				downName = BiLocalization.Get(100399);
				sName = BiLocalization.Get(100399);
			}
			else
			{
				upName = BiLocalization.Get(100756);
				if (mGachaData[i].gachaOption == 5)
				{
					downName = BiLocalization.Get(100399);
					sName = BiLocalization.Get(100399);
				}
				else
				{
					downName = BiLocalization.Get(101012);
					sName = BiLocalization.Get(101012);
				}
			}

			// 선택버튼.
			if (mGachaData[i].gachaType == 1)
			{
				sName += " "+BiLocalization.Get(100865);
			}
			else
			{
				sName += " "+ BiLocalization.Get(101092);
			}

			if (mGachaData[i].Count > 1)
			{
				sName += " "+ string.Format(BiLocalization.Get(201182),mGachaData[i].Count);
			}

			// kName uses one of eight format ids chosen by target, gachaType and whether Count is
			// 1 or above; any other combination leaves it empty.
			if (mGachaData[i].target == "인연")
			{
				//일반인연석 상자 단품
				//인연 선택하기 버튼 내용
				if (mGachaData[i].gachaType == 1 &&  mGachaData[i].Count == 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201154), upName,downName).ToString();
				}
				//일반인연석 상자 X10
				else if (mGachaData[i].gachaType == 1 && mGachaData[i].Count > 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(100401), upName,downName, mGachaData[i].Count).ToString();
				}
				//고급인연석 상자 단품
				else if(mGachaData[i].gachaType == 2 && mGachaData[i].Count == 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201155), upName,downName).ToString();
				}
				//고급인연석 상자 X10
				else if (mGachaData[i].gachaType == 2 && mGachaData[i].Count > 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201156), upName, downName, mGachaData[i].Count).ToString();
				}
			}
			else if(mGachaData[i].target == "큐빅")
			{ 
				//일반큐빅 상자 단품
				if (mGachaData[i].gachaType == 1 && mGachaData[i].Count == 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201157), upName, downName).ToString();
				}
				//일반큐빅 상자 X10
				else if (mGachaData[i].gachaType == 1 && mGachaData[i].Count > 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201158), upName, downName, mGachaData[i].Count).ToString();
				}
				//고급큐빅 상자 단품
				else if (mGachaData[i].gachaType == 2 && mGachaData[i].Count == 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201159), upName, downName).ToString();
				}
				//고급큐빅 상자 X10
				else if (mGachaData[i].gachaType == 2 && mGachaData[i].Count > 1)
				{
					kName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201160), upName, downName, mGachaData[i].Count).ToString();
				}
			}

			tx.Add(new ItemCliping.ItemInfo(EVENT.DONTEVENT, sName, sSplName, selSpriteName, selButtonName, kName, string.Empty,grade, true,0,0));
			mClipingIndex.Add(i);
		}

		// The panel reports selections by position; OnSelectItem turns that position into a
		// product index through mClipingIndex.
		mItemCliping.Init("UIRenewal/GaCha_MoveParant", tx.ToArray());
		mItemCliping.onSelectedItem = OnSelectItem;
	}

	public override bool IsCloseEnable()
	{
		//가차중 닫기막기
		if(mGachaStep!= GachaStep.None)
		{
			return false;
		}

		return base.IsCloseEnable();
	}

	/// <summary>
	/// Ignored while a draw is waiting; TryReGacha is cleared because this is a first draw, not a
	/// repeat from a result popup.
	/// </summary>
	void OnSelectItem(GameObject obj, int selectindex)
	{
		if (!waitforbGacha)
		{
			mSelectIndex = mClipingIndex[selectindex];
			TryReGacha = false;
			OnClickGachaStart();
		}
	}

	/// <summary>
	/// In tutorial mode only step 4 adds a product: target 인연, Count 1, price 0, gachaType 2,
	/// gachaOption 1 (argument order as in the table branch). Other tutorial steps leave the list
	/// empty.
	/// </summary>
	void InitData()
	{
		mGachaData.Clear();

		if (TutorialManager.Instance.bTutorialMode)
		{	
			if(TutorialManager.Instance.Step == 4)
			{
				mGachaData.Add(new GachaTempData(ItemCliping.CashItem.인연.ToString(), 1, 0, 2, 1));
			}
		}
		else
		{
			foreach (var item in DataLoader.m_GachaProductList._DataMap)
			{
				var t = item.Value;
				mGachaData.Add(new GachaTempData(t.target, t.Count, t.price, t.gachaType, t.gachaOption));
			}
		}
	}

	/// <summary>
	/// Gem and gold buttons go to this class's OnClick, which passes them to the base handler
	/// unless a draw is waiting.
	/// </summary>
	void SetBtn()
	{
		Transform assetPanel = transform.FindChild("Asset");
		SetChildBtn(assetPanel.gameObject);

		GameObject gemButton = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject goldButton = transform.FindChild("Asset/Gold/GoldButton").gameObject;
		
		UIEventListenerSM.Get(gemButton).onClick = OnClick;
		UIEventListenerSM.Get(goldButton).onClick = OnClick;
	}


	/// <summary>
	/// Stopping by name works here because every StartCoroutine of GachaManagered in this class
	/// uses its string name.
	/// </summary>
	void GachaReady()
	{
		// 코루틴 그대로 돌면서 바로 뽑히는거 방지.
		StopCoroutine("GachaManagered");

		if (TutorialManager.Instance.bTutorialMode)
		{
			// The tutorial skips the cost popup and the server: it builds a one-item result list
			// (Code 1031001, id 999), jumps to EffectStone, queues the orders and starts the stone
			// sequence.
			NetDataManager.Instance.gachaItemList = new List<Net.GachaGetItem>();

			if(TutorialManager.Instance.Step == 4)
			{
				Net.GachaGetItem item = new Net.GachaGetItem();
				item.Code = 1031001;
				item.id = 999;
				NetDataManager.Instance.gachaItemList.Add(item);

				SetGachaStep(GachaStep.EffectStone);
				UpdateGachaOrder();
				StartCoroutine("GachaManagered");
			}
		}
		else
		{
			// Balance check by option: 1 uses Rpiont, 2 Cash, 3 Ppoint. For example price 300 with
			// Cash 250 gives -50, so the shortage popup opens and the step returns to None.
			// Options 4 and 5 are not checked here.
			if (mGachaData[mSelectIndex].gachaOption == 1) 
			{
				int nPoint = NetDataManager.Instance.userData.Rpiont - mGachaData[mSelectIndex].price;
				if(nPoint < 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201130), null);
					SetGachaStep(GachaStep.None);
					return;
				}
			}
			else if(mGachaData[mSelectIndex].gachaOption == 2)
			{
				int nCash = NetDataManager.Instance.userData.Cash - mGachaData[mSelectIndex].price;
				if(nCash < 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), null);
					SetGachaStep(GachaStep.None);
					return;
				}
			}
			else if(mGachaData[mSelectIndex].gachaOption == 3)
			{
				int nPPpoint = NetDataManager.Instance.userData.Ppoint - mGachaData[mSelectIndex].price;
				if(nPPpoint < 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100404), null);
					SetGachaStep(GachaStep.None);
					return;
				}
			}

			OKPopupCreate();
		}
	}

	/// <summary>
	/// Confirmation text: the option picks the cost block and gachaType the format. Option 3 fills
	/// it only for type 1, options 4 and 5 only for type 2; any other pair leaves sCostUIName
	/// empty.
	/// </summary>
	void OKPopupCreate()
	{
		string sCostUIName = string.Empty;
		string sUpName = string.Empty;
		string sDownName1 = string.Empty;
		string sDownName2 = string.Empty;
		string sDownName3 = string.Empty;
		string sDownName4 = string.Empty;
		string sDownName5 = string.Empty;
		
		if(mGachaData[mSelectIndex].target == "큐빅")
		{
			sUpName = BiLocalization.Get(100192);
		}
		else
		{
			sUpName = BiLocalization.Get(100398);
		}

		sDownName1 = BiLocalization.Get(100981);
		sDownName2 = BiLocalization.Get(100979);
		sDownName3 = BiLocalization.Get(100984);
		sDownName4 = BiLocalization.Get(100982);
		sDownName5 = BiLocalization.Get(100983);

		//코스트형태
		if(mGachaData[mSelectIndex].gachaOption == 1)
		{
			if (mGachaData[mSelectIndex].gachaType == 1)
			{
				// Example: option 1, type 1, price 50 gives format 201173 with sUpName, 50,
				// sUpName again and text 100982.
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201173), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName4).ToString();
			}
			else if(mGachaData[mSelectIndex].gachaType == 3)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201174), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName5).ToString();
			}
			else
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201175), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName4).ToString();
			}
		}
		else if(mGachaData[mSelectIndex].gachaOption == 2)
		{
			if (mGachaData[mSelectIndex].gachaType == 1)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201176), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName1,sDownName5).ToString();
			}
			else if (mGachaData[mSelectIndex].gachaType == 3)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201174), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName5).ToString();
			}
			else
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201177), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName2,sDownName5).ToString();
			}
		}
		else if (mGachaData[mSelectIndex].gachaOption == 3)
		{
			if(mGachaData[mSelectIndex].gachaType == 1)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201176), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName2, sDownName5).ToString();
			}
		}
		else if (mGachaData[mSelectIndex].gachaOption == 4)
		{
			if(mGachaData[mSelectIndex].gachaType == 2)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201177), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName2, sDownName5).ToString();
			}
		}
		else if (mGachaData[mSelectIndex].gachaOption == 5)
		{
			if(mGachaData[mSelectIndex].gachaType == 2)
			{
				sCostUIName = new System.Text.StringBuilder().AppendFormat(BiLocalization.Get(201177), sUpName, mGachaData[mSelectIndex].price, sUpName, sDownName3, sDownName4).ToString();
			}
		}
		
		// The answer arrives in OkPopUpClickOn; the step stays SelectButton until then.
		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(sCostUIName, OkPopUpClickOn);
	}

	/// <summary>
	/// OK does not buy yet: it marks the draw as waiting and requests a fresh inventory list (type
	/// 1) or partner list. OnRecivePacket sends the gacha request when that list arrives in
	/// SelectButton. Cancel ends the draw.
	/// </summary>
	void OkPopUpClickOn(OkPopupUI.Button state)
	{
		if(state == OkPopupUI.Button.OK)
		{
			waitforbGacha = true;
			if(mGachaData[mSelectIndex].gachaType == 1)
			{
				Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				req.type = 1;
				Networker.Instance.mIOCPClient.send(req,false);			
			}
			else
			{
				Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(req, false);
			}
		}
		else
		{
			SetGachaStep(GachaStep.None);
		}
	}

	
	//=============================================
	// 버튼
	//=============================================	
	public override void OnClick(GameObject go)
	{
		int v = UIEventListenerSM.Get(go).Count;
	
		// The "Gacha" tap is recorded before the waiting check, because it is what the EffectStone
		// loop in GachaManagered waits for while waitforbGacha is set.
		switch (go.name) {
		case "Gacha":
			mSelectGachaModel = true;
			break;
		}

		if(waitforbGacha)
		{
			return;
		}

		//백버튼 가차실행 중지 안하고 이미지클리핑 패스스해서 가챠가 실행되고 있었음 
		if(go.name == "Btn_Back" && mGachaStep != GachaStep.None)
		{
			return;
		}
		else
		{
			base.OnClick(go);
		}
	}

	/// <summary>
	/// Destroys spawned effects and the reparented clip panel before the base close.
	/// </summary>
	public override void Close()
	{
		if (mEffectObj != null)
			Destroy(mEffectObj.gameObject);

		if (mGachaEffect != null)
			Destroy(mGachaEffect.gameObject);

		if (mCongratulation != null)
			Destroy(mCongratulation);

		if (mItemCliping != null)
			Destroy(mItemCliping.gameObject);

		base.Close();
	}

	/// <summary>
	/// Assigned as onClose of each result popup. A pending repeat keeps waitforbGacha set so the
	/// repeat's packets are still handled; TryReGacha is cleared either way.
	/// </summary>
	void PopupClose()
	{
		SetGachaStep(GachaStep.None);

		if (!TryReGacha)
		{
			waitforbGacha = false;
		}
		TryReGacha = false;
		Destroy(mCongratulation);
	}


	void ReGachaItemButton(string name, Net.InventoryItem item)
	{
		// waitforbGacha stays set from confirmation until PopupClose or an error, so this only
		// acts while a draw's result is live. mTouchStoneState makes the later list answer open
		// the result directly instead of replaying the stone.
		if (TutorialManager.Instance.bTutorialMode ||			//튜토리얼일땐 다시뽑기 안됨.
			!waitforbGacha)			//가챠 액션들 중일 때
		{
			return;
		}

		TryReGacha = true;
		waitforbGacha = true;
		mTouchStoneState = true;
		ReqItemGacha(true);
	}

	//550 은색 한장 결과창
	void ReGachaPartnerButton(string name)
	{
		// Unlike the other repeat handlers this does not set mTouchStoneState, which
		// ShowDetailUI's partner branch left false, so the gacha answer moves the step to
		// EffectStone and the stone sequence plays again.
		if (TutorialManager.Instance.bTutorialMode ||			//튜토리얼일땐 다시뽑기 안됨.
			!waitforbGacha)			//가챠 액션들 중일 때
		{
			return;
		}

		TryReGacha = true;
		waitforbGacha = true;
		ReqItemGacha(true);
	}

	
	//550 10장 결과창
	void ReGachaPartnerButton()
	{
		// Repeat from the multi-partner result; same guard and flags as the item repeat.
		if (TutorialManager.Instance.bTutorialMode ||			//튜토리얼일땐 다시뽑기 안됨.
			!waitforbGacha)			//가챠 액션들 중일 때
		{
			return;
		}

		TryReGacha = true;
		waitforbGacha = true; //중복요청 안되게 막아줌.
		mTouchStoneState = true;
		ReqItemGacha(true);
	}


	// ========================================================
	void ShowDetailUI(int index)
	{
		// Opens the result popup for product index and records achievements. It reads the first
		// entry of gachaItemList and looks it up in the freshly fetched inventory or partner list.
		if (mGachaData[index].gachaType == 1)
		{
			Net.GachaGetItem item = NetDataManager.Instance.gachaItemList[0];

			ItemDetailUI itemUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ItemDetailUI") as ItemDetailUI;
			itemUI.mCullLev = NetDataManager.Instance.playCharacter.LV;
			// The result is found in the inventory by id, which is why the inventory list is
			// refetched after the gacha answer.
			Net.InventoryItem findItem = NetDataManager.Instance.item[ (int)E_INVEN_REG_TYPE.Inven ].Find(item.id);
			
			Item CurItem = gamemanager.Instance.itemlist[findItem.code];

			if (mGachaData[index].gachaOption == 2)
			{
				itemUI.InitItem(findItem, new ItemDetailUI.ButtonInfo[]
				{
					new ItemDetailUI.ButtonInfo(BiLocalization.Get(100416), ReGachaItemButton, true),
				}, BiLocalization.Get(100417));
			}
			else
			{
				itemUI.InitItem(findItem, new ItemDetailUI.ButtonInfo[]
				{
					new ItemDetailUI.ButtonInfo(BiLocalization.Get(100416), ReGachaItemButton, true),
				}, string.Empty);
			}

			// Achievements and the notice flag are skipped in tutorial; the grade notice below is
			// inside the same check.
			if (!TutorialManager.Instance.bTutorialMode)
			{
				//[신비로운상자(장비) 구매하기]
				dayInfo v = AchivementManager.Instance.LoadDayData();
				v.SummonEquip = AchivementManager.Instance.CheckAchieveComplete(185, v.SummonEquip);
				AchivementManager.Instance.SaveDayData(v, true);

				//관련 UI내 타업적이 아닌 알림메세지 내 기록
				BiUtil.SetInt("MainMenu_bClicked_Btn_Hero", 1);

				// Grades 5 and 6 get their own text and color; a higher grade still posts, with
				// empty grade text and the "[-]" color reset.
				if (CurItem.grade >= 5)
				{
					// 전설 등급 신비상자에서 획득 [전설 등급] [아이템 명]
					//등급은 전설이지만 만약 장비가 레어면? 보라색 레어 [아이템명]
					string szGrade = string.Empty;
					string szColor = "[-]";
					
					switch(CurItem.grade)
					{
					//전설
					case 5:
						szGrade = BiLocalization.Get(100982); 
						szColor = "[aa7200]";
						//전설 아이템 획득
						AchieveInfo anInfo = AchivementManager.Instance.LoadAchieveData();
						anInfo.SItemCollect = AchivementManager.Instance.CheckGroupComplete(104, anInfo.SItemCollect);						
						AchivementManager.Instance.SaveAchieveData(anInfo, true);	
					break;
					// 초월
					case 6: 
						szGrade = BiLocalization.Get(100983);
						szColor = "[aa0000]";
						//초월 아이템 획득
						AchieveInfo achInfo = AchivementManager.Instance.LoadAchieveData();
						achInfo.SSItemCollect = AchivementManager.Instance.CheckGroupComplete(109, achInfo.SSItemCollect);						
						AchivementManager.Instance.SaveAchieveData(achInfo, true);

						//[초월]등급 장비 하나 이상 획득
						weekInfo wkInfo = AchivementManager.Instance.LoadWeekData();
						wkInfo.SSItemGet = AchivementManager.Instance.CheckAchieveComplete(8, wkInfo.SSItemGet);
						AchivementManager.Instance.SaveWeekData(wkInfo, true);
						break;
					}
						
					BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(szGrade + " " + szColor + CurItem.name + "[-]");
				}
			}

			itemUI.onClose = PopupClose;
		}
		else
		{
			// Partner path. mTouchStoneState is cleared here, so the next draw plays the stone
			// unless a repeat handler sets it again.
			int nCode = NetDataManager.Instance.gachaItemList[0].Code;
			long nId = NetDataManager.Instance.gachaItemList[0].id;
			mTouchStoneState = false;
			Net.PartnerInfo partnerInfo = null;
			// 파트너 
			if (mGachaData[index].Count > 1)
			{
				PartnerGachaMultiplexResultUI partnerUi = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerGachaMultiplexResultUI") as PartnerGachaMultiplexResultUI;
				partnerUi.onClose = PopupClose;
				//1000 튜토리얼에선 다시 뽑기 있으면 안됨.
				if (!TutorialManager.Instance.bTutorialMode)
				{
					partnerUi.onReGacha = ReGachaPartnerButton;
				}
				partnerUi.InitData(mGachaData[index].gachaType, mGachaData[index].gachaOption, mGachaData[index]);
			}
			else
			{
				PartnerGachaResultUI partnerUi = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerGachaResultUI") as PartnerGachaResultUI;
				partnerUi.onClose = PopupClose;
			
				for (int j = 0; j < NetDataManager.Instance.PartnerData.Length; j++)
				{
					Net.PartnerInfo info = NetDataManager.Instance.PartnerData[j];

					if (nId == info.IDX)
					{
						partnerInfo = info;
						break;
					}
				}
	
				if(mGachaData[index].gachaOption == 2)
				{
					//1000 튜토리얼에선 다시 뽑기 있으면 안됨.
					if (!TutorialManager.Instance.bTutorialMode)
					{
						partnerUi.onReGacha = ReGachaPartnerButton;
					}
					partnerUi.InitItem(partnerInfo, mGachaData[index]);
				}
				else
				{
					if (!TutorialManager.Instance.bTutorialMode)
					{
						partnerUi.onReGacha = ReGachaPartnerButton;
					}
					partnerUi.InitItem(partnerInfo, mGachaData[index]);
				}
		
				// PartnerData feeds the collection entry, the group 173 check for grade 5 인연
				// products, and the chat notice.
				PetData PartnerData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);

				if (!TutorialManager.Instance.bTutorialMode)
				{
					//[신비로운상자(파트너) 구매하기]
					dayInfo v = AchivementManager.Instance.LoadDayData();
					v.SummonPartner = AchivementManager.Instance.CheckAchieveComplete(184, v.SummonPartner);
					AchivementManager.Instance.SaveDayData(v, true);

					//관련 UI내 타업적이 아닌 알림메세지 내 기록
					BiSingleton<CollectionManager>.Instance.NewPetCollection(PartnerData.ID);
					BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);
							
					//파트너 콜렉션.
					AchieveInfo anInfo = AchivementManager.Instance.LoadAchieveData();
					anInfo.PetCollect = AchivementManager.Instance.CheckGroupComplete(99, anInfo.PetCollect);
					
					// 파트너 5등급획득 업적 볼트
					if (PartnerData.Grade == 5 && mGachaData[index].target == ItemCliping.CashItem.인연.ToString())
					{
						anInfo.PetCollect = AchivementManager.Instance.CheckGroupComplete(173, anInfo.PetCollect);
					}
								
					AchivementManager.Instance.SaveAchieveData(anInfo, true);
				}
				
				if(PartnerData.Grade >= 5)
				{
					// 전설 등급 인연상자에서 획득 [전설 등급] [아이템 명]
					//등급은 전설이지만 만약 장비가 레어면? 보라색 레어 [아이템명]
					string szGrade = string.Empty;
					string szColor = "[-]";
					
					switch(PartnerData.Grade)
					{
					case 5:
						szGrade = BiLocalization.Get(100982); 
						szColor = "[aa7200]";
						break;
					case 6:
						szGrade = BiLocalization.Get(100983);
						szColor = "[aa0000]";
						break;
					}
					
					// Partner notices put the color before the grade text, while item notices put
					// it after.
					BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(szColor + szGrade + " " + PartnerData.Name + "[-]");
				}
			}
		}

		// The congratulation effect is placed on the popup layer; PopupClose, GachaModel or
		// GachaManagered destroys it.
		mCongratulation = BiSingleton<EffectMgr>.Instance.GetEffect("UIEffect/Particle_RayR");
		if (mCongratulation != null) BiUtil.LayerChange(mCongratulation.transform, "UIPopupPopup");
	}

	/// <summary>
	/// Returns the grade of the first result: item grade for type 1, otherwise the pet Grade of the
	/// partner whose IDX equals the result id. In tutorial mode the partner branch also calls
	/// StepSetting.
	/// </summary>
	int GetGachaLevel(int index)
	{
		int level = 0;
		
		if (mGachaData[index].gachaType == 1)
		{
			Net.GachaGetItem item = NetDataManager.Instance.gachaItemList[0];
			Net.InventoryItem findItem = NetDataManager.Instance.item[ (int)E_INVEN_REG_TYPE.Inven ].Find(item.id);
			Item CurItem = gamemanager.Instance.itemlist[findItem.code];
			level = CurItem.grade;
		}
		else
		{
			int nCode = NetDataManager.Instance.gachaItemList[0].Code;
			long nId = NetDataManager.Instance.gachaItemList[0].id;
			
			if (TutorialManager.Instance.bTutorialMode)
			{
				TutorialManager.Instance.StepSetting();
			}
			
			Net.PartnerInfo partnerInfo = null;
			for (int j = 0; j < NetDataManager.Instance.PartnerData.Length; j++)
			{
				Net.PartnerInfo info = NetDataManager.Instance.PartnerData[j];
				
				if (nId == info.IDX)
				{
					partnerInfo = info;
					break;
				}
			}

			PetData PartnerData = DataLoader.m_PetDataList.GetData(partnerInfo.Code);
			level = PartnerData.Grade;
		}
		return level;
	}

	IEnumerator GachaAction(int index, int level)
	{
		// Final phase: explosion, two waits, then the result popup and cleanup back to None. An
		// empty result list ends it before any popup opens.
		SetGachaStep(GachaStep.Action);

		if (mEffectObj != null)
		{	
			mEffectObj.GetComponentInChildren<Animator>().Play("Explosion");
		}

		//이펙트 애니메이션 끝났을 때 모델 뽕 보이기.
		EffectObjActive(false);

		// 0.8 s plus 0.5 s, 1.3 s in total, pass before the result list is read.
		yield return new WaitForSeconds(0.8f);
		// 여기로. 패킷이 완전히 끝난 다음에 처리해준다.
		yield return new WaitForSeconds(0.5f);

		// Tutorial step 4 reports completion and keeps the product at type 2, so ShowDetailUI
		// takes the partner branch.
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
			mGachaData[index].gachaType = 2;
		}

		if (NetDataManager.Instance.gachaItemList.Count == 0)
		{
			yield break;
		}
		
		int nLevel = GetGachaLevel(index);

		ShowDetailUI(index);

		if (mEffectObj != null)
		{
			Destroy(mEffectObj);
		}

		if (mGachaEffect != null)
		{
			Destroy(mGachaEffect);
		}

		mEffectObj = null;
		mGachaEffect = null;
		// EffectPanel is reactivated before the step returns to None, which also re-enables clip
		// input.
		GameObject effectPanel = transform.FindChild("EffectPanel").gameObject;
		effectPanel.SetActive(true);
		SetGachaStep(GachaStep.None);
	}
	
	void OnClickGachaStart()
	{
		// A second start while any step is active is ignored.
		if (mGachaStep != GachaStep.None) return;

		SetGachaStep(GachaStep.SelectButton);
		GachaReady();
	}

	/// <summary>
	/// The single place that toggles clip input: enabled for None, disabled for any other step.
	/// Direct assignments to mGachaStep elsewhere bypass this.
	/// </summary>
	void SetGachaStep(GachaStep step)
	{
		if (step == GachaStep.None)
		{
			mItemCliping.Enable(true);
		}
		else
		{
			mItemCliping.Enable(false);
		}

		mGachaStep = step;
	}

	void ReqItemGacha(bool repeat)
	{
		if (mGachaData[mSelectIndex].gachaType == 1)
		{
			// Capacity check: e.g. 95 items plus Count 10 against MaxInven 100 is 105 > 100, so
			// the full popup shows and the draw resets; reaching the max exactly is allowed.
			// Partners compare PartnerData.Length with MaxPartner the same way.
			if (NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Inven].items.Count + mGachaData[mSelectIndex].Count > NetDataManager.Instance.userData.MaxInven)
			{
				waitforbGacha = false;
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100418), null);
				SetGachaStep(GachaStep.None);
				return;
			}
		}
		else
		{
			if (NetDataManager.Instance.PartnerData.Length + mGachaData[mSelectIndex].Count > NetDataManager.Instance.userData.MaxPartner)
			{
				waitforbGacha = false;
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201172), null);
				SetGachaStep(GachaStep.None);
				return;
			}
		}

		// Cash before the request is kept so the gacha answer can tell whether cash was spent.
		NetDataManager.Instance.mTempCash = NetDataManager.Instance.userData.Cash;
		Net.PacketItemGachaReq req = new Net.PacketItemGachaReq();
		req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		req.Type = mGachaData[mSelectIndex].gachaType;
		req.Opt  = mGachaData[mSelectIndex].gachaOption;
		// ReBuy is 1 for repeats from a result popup and 0 for a first draw.
		req.ReBuy = (byte)(repeat ? 1 : 0);
		Networker.Instance.mIOCPClient.send(req,false);
	}

	void UpdateGachaOrder()
	{

		// GetGachaLevel runs first, so the result must already be in the refreshed list; then the
		// stone-tap and hit-effect steps are appended with param 0.
		int level = GetGachaLevel(mSelectIndex);

		mGachaOrder.Add(new GachaOrder(GachaStep.EffectStone, 0));
		mGachaOrder.Add(new GachaOrder(GachaStep.SelectStone, 0));
	}


	public override void OnErrorPacket(short id, short errorDetail)
	{
		// These error details end the draw: waiting is cleared and the step returns to None so a
		// new selection works. Every error still reaches the base handler.
		if (errorDetail == -2970 || errorDetail == -2964  || errorDetail == -2938 || errorDetail == -2945 || errorDetail == -2997)
		{
			waitforbGacha = false;
			SetGachaStep(GachaStep.None);
		}

		base.OnErrorPacket(id, errorDetail);
	}

	public override void OnRecivePacket(int packet)
	{
		// Gacha answer: refetch the list the result lives in. The step moves to EffectStone only
		// when mTouchStoneState is false; a repeat with it set stays in None so the list answer
		// opens the result directly.
		if (Net.PacketItemGachaAns.getid() == packet)
		{
			//추가. 장비뽑기 아닌경우에도 조람의 돌맹이로 보임.
			
			//OnReGacha에선 동작하면 안됨.
			if (mGachaData[mSelectIndex].gachaType == 1)
			{
				Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				req.type = (int)E_INVEN_REG_TYPE.Inven;
				Networker.Instance.mIOCPClient.send(req,false);

				if (!mTouchStoneState)
				{
					SetGachaStep(GachaStep.EffectStone);
				}
			}
			else
			{
				Net.PacketPartnerGetListReq req = new Net.PacketPartnerGetListReq();
				req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Networker.Instance.mIOCPClient.send(req, false);

				if (!mTouchStoneState)
				{
					SetGachaStep(GachaStep.EffectStone);
				}
			}
			
			// Tracking gets 0 for 큐빅 products and 1 for others; UseCubic fires only when cash
			// differs from the value saved in ReqItemGacha.
			Tracking.BuyItem(mGachaData[mSelectIndex].target  == "큐빅"? 0 : 1);
		
			if(NetDataManager.Instance.mTempCash != NetDataManager.Instance.userData.Cash)
			{
				Tracking.UseCubic();
			}
				
		}
		else if (Net.PacketInventoryItemListAns.getid() == packet)
		{
			// A list answer still in SelectButton is the pre-purchase refresh: the field is set to
			// None directly, leaving clip input disabled, and the gacha request goes out.
			if (mGachaStep == GachaStep.SelectButton)
			{
				mGachaStep = GachaStep.None;
				ReqItemGacha(false);
			}
			else if (mGachaStep == GachaStep.EffectStone)
			{
				UpdateGachaOrder();

				StopCoroutine("GachaManagered");
				StartCoroutine("GachaManagered");
			}
			else if(mGachaStep == GachaStep.None && mTouchStoneState)
			{
				ShowDetailUI(mSelectIndex);
			}
		}
		else if (Net.PacketPartnerGetListAns.getid() == packet)
		{
			// Partner list answers take the same three cases.
			if (mGachaStep == GachaStep.SelectButton)
			{
				mGachaStep = GachaStep.None;
				ReqItemGacha(false);
			}
			else if (mGachaStep == GachaStep.EffectStone)
			{
				UpdateGachaOrder();	

				StopCoroutine("GachaManagered");
				StartCoroutine("GachaManagered");
			}
			else if (mGachaStep == GachaStep.None && mTouchStoneState)
			{
				ShowDetailUI(mSelectIndex);
			}
		}

		base.OnRecivePacket(packet);
	}

	/// <summary>
	/// Spawns the stone model and starts its shake; effList[state] picks the prefab by product
	/// index, e.g. product 3 uses "P_Treasure_Man01". Tutorial step 4 forces entry 2 and reports
	/// completion. The tap prompt is shown at the end.
	/// </summary>
	void GachaModel(int state, int level)
	{
		int nLevel = GetGachaLevel(state);

		mGachaDirction = false;

		string[] effList = new string[]{
				"P_Treasure_Women01",
				"P_Treasure_Women01",
				"P_Treasure_Women01",
				"P_Treasure_Man01",
				"P_Treasure_Sword02",
				"P_Treasure_Sword01"};

		// 튜토리얼에선(모든 장비상자가 최하 메달 효과였는데 무조건 블루상자 이펙트 나오게)
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
		{
			TutorialManager.Instance.SendFINISHED_thisState();
			state = 2;
		}

		if (mEffectObj != null)
			Destroy(mEffectObj);

		if (mCongratulation != null)
			Destroy(mCongratulation);

		Transform t = transform.FindChild("EffectPanel/ModelPanel");
		GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect(effList[state], false);

		if (obj != null)
		{
			mEffectObj = Instantiate(obj) as GameObject;
			mEffectObj.transform.parent = t.transform;
			mEffectObj.transform.localPosition = Vector3.zero;
			mEffectObj.transform.localRotation = Quaternion.identity;
			mEffectObj.transform.localScale = Vector3.one;
			BiUtil.LayerChange(mEffectObj.transform, "UIEffect");
			mEffectObj.GetComponentInChildren<Animator>().Play("Shake");
			mEffectObj.GetComponentInChildren<Animator>().enabled = true;
		}

		EffectObjActive(true);
	}
	
	IEnumerator Gacha()
	{
		// Spawns the hit effect under UIEffect/Hit_FX01 and yields one frame, which is all
		// GachaManagered waits for in SelectStone.
		Transform t = transform.FindChild("UIEffect/Hit_FX01");

		if (mGachaEffect != null)
		{
			Destroy(mGachaEffect);
		}

		GameObject obj = BiSingleton<EffectMgr>.Instance.GetEffect("UIEffect/UIHit_FX01", false);
		
		if (obj != null)
		{
			mGachaEffect = Instantiate(obj) as GameObject;
			mGachaEffect.transform.parent = t;
			mGachaEffect.transform.localPosition = Vector3.zero;
			mGachaEffect.transform.localScale = Vector3.one;
			BiUtil.LayerChange(mGachaEffect.transform, "UIEffect");
		}

		yield return null;
	}

	void EffectObjActive(bool bActive)
	{
		// Shows or hides the tap prompt label and its background; showing restarts the label's
		// scale tween from its start.
		UILabel lable = transform.FindChild("Active/Click").gameObject.GetComponent<UILabel>();
		GameObject BG = transform.FindChild("Active/BG").gameObject;

		if (bActive)
		{
			lable.GetComponent<TweenScale>().enabled = true;
			lable.GetComponent<TweenScale>().ResetToBeginning();
		}

		lable.gameObject.SetActive(bActive);
		BG.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// /가챠 가이드
	/// </summary>
	IEnumerator GachaManagered()
	{
		// Clears leftovers from an earlier run, then consumes orders front to back, yielding a
		// frame after each. When the queue is empty, GachaAction starts with the last SelectStone
		// param.
		if (mEffectObj != null) Destroy(mEffectObj.gameObject);
		if (mGachaEffect != null) Destroy(mGachaEffect.gameObject);
		if (mCongratulation != null) Destroy(mCongratulation);

		mCongratulation = null;
		mEffectObj = null;
		mGachaEffect = null;

		BiSingleton<UIMgr>.Instance.OpenBG("UIPopup");
		int gachaLevel = 0;

		while (mGachaOrder.Count > 0)
		{
			GachaOrder order = mGachaOrder[0];

			switch (order.step)
			{
				
			case GachaStep.EffectStone:

					mSelectGachaModel = false;

					GachaModel(mSelectIndex, order.param);

					// No timeout: only OnClick on the "Gacha" button sets the flag that ends this
					// wait.
					while(!mSelectGachaModel)
					{
						yield return null;
					}

				break;
				
				case GachaStep.SelectStone:
				gachaLevel = order.param;
				yield return StartCoroutine(Gacha());
				break;
			}

			mGachaOrder.RemoveAt(0);
			yield return null;
		}
		
		StartCoroutine(GachaAction(mSelectIndex, gachaLevel));
	}
}
