/*
 * Drives a gift-box screen where the player drags monster cards from a paged list into timed box
 * slots and collects rewards when a slot's cooldown ends. Setup runs once from Update: it resets
 * paging, starts a chain of server requests, computes slot locks from clan level and builds the
 * card list and drop areas. Server answers arrive through OnResivePacket, which continues the
 * request chain and starts box timers. Each box's expiry time lives in tempBoxData, and ResetTime,
 * fired by the timer event, turns it into a countdown or flips the box to its cleared state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GiftBoxController : BaseController
{
    /// <summary>
    /// True while a page tween is running; DoingClick ignores the page buttons until
    /// CardMovingClear resets it.
    /// </summary>
    private bool pageMoveDoing = false;

    /// <summary>
    /// Current list page, 1-based once PageSet has run; maxPage is its upper bound.
    /// </summary>
    private int nowPage = 0;
    private int maxPage = 0;

	private UITexture dragImage = null;
	private bool onInven = false;
	private GameObject invenArea = null;
	private Camera cam = null;

    List<GameObject> boxOBJList = new List<GameObject>();
	List<bool> OnBoxLock = new List<bool> { };
	List<bool> onBoxArea = new List<bool>{ };
	List<UISprite> boxArea = new List<UISprite>{ };

	/// <summary>
	/// Keyed by box slot index; each entry holds the slot, its expiry time and the equipped card
	/// code, and is read by ResetTime and BoxReset.
	/// </summary>
	private Dictionary<int, TempBoxData> tempBoxData = new Dictionary<int, TempBoxData>{ };

	private int selectBoxIndex = 0;
	private int selectCardIndex = 0;
	/// <summary>
	/// Remembered when a Result button is pressed so the reward answer knows which box to restart.
	/// </summary>
	private int selectResultIndex = 0;

	/// <summary>
	/// Set when the matching list answer arrives and cleared in OnDisable, so RequestList asks for
	/// each list only once per enable.
	/// </summary>
	private bool requestGetMoncard =false;
	private bool requestEQMoncard =false;

	enum BoxState
	{
		None = 0,
		DisCount,
		Clear,
		Lock,
	}

    void Start()
    {
		BtnSet ();

		m_bOnceUpdate = false;
    }

    /// <summary>
    /// Order matters: PageSet must reset the list position before CardSet rebuilds the cards, and
    /// CardMovingClear is called directly here to set the initial arrow visibility.
    /// </summary>
    void Init()
    {
		PageSet ();
		RequestList ();
		BoxLockCheck ();
        BoxSet();
        CardSet();
        CardMovingClear();
		AreaOBJSet ();
    }

	void OnEnable()
	{
		Networker.Instance.onResivePacket += OnResivePacket;
		TimeController.Inst().onTimeComplete += ResetTime;
	}
	void OnDisable()
	{
		// Unsubscribing mirrors OnEnable, so a disabled screen reacts to no packets or ticks, and
		// clearing the flags makes the next enable fetch fresh lists.
		Networker.Instance.onResivePacket -= OnResivePacket;
		TimeController.Inst().onTimeComplete -= ResetTime;

		requestEQMoncard = false;
		requestGetMoncard = false;

		m_bOnceUpdate = false;
	}

	void OnResivePacket(int packet)
	{
		if (Net.PacketInventoryItemListAns.getid() == packet)
		{
			RequestList();
		}
		else if (Net.PacketMoncardGetListAns.getid() == packet)
		{
			// The flag is set before RequestList so the chain moves on to the equipped-card list
			// instead of asking for this one again.
			requestGetMoncard = true;
			for (int i = 0; i < NetDataManager.Instance.moncardGetUserList.Count; i++)
			{
			}
			CardSet();
			RequestList();
		}
		else if (Net.PacketMoncardEQListAns.getid() == packet)
		{
			requestEQMoncard = true;
			for (int i = 0; i < NetDataManager.Instance.moncardEQList.Count; i++)
			{
				// For each equipped entry, its index is treated as a box slot and its timer is
				// started or refreshed.
				selectBoxIndex = i;
				InCardDoing();
				OnInCard(selectBoxIndex);
			}
		}
		else if (Net.PacketMoncardGetRewardAns.getid() == packet)
		{
			// Counts items of types 1 and 3 plus the one reward item; if that exceeds MaxInven,
			// only the warning popup is shown and no box is restarted.
			if (NetDataManager.Instance.item[1].items.Count + NetDataManager.Instance.item[3].items.Count + 1 > NetDataManager.Instance.userData.MaxInven)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100418));
				return;
			}
			if (NetDataManager.Instance.rewardItemCode != 0)
			{
				Item rewardItem = gamemanager.Instance.itemlist [NetDataManager.Instance.rewardItemCode];

				BiSingleton<UIMgr>.Instance.OpenOKPopup (string.Format (BiLocalization.Get (201316),
				                                                       NetDataManager.Instance.rewardGold, rewardItem.name));
				// Restarts the collected box with the cooldown now held in moncardEQList for that
				// slot.
				OnInCard(selectResultIndex);

			}
			else
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup (string.Format (BiLocalization.Get (201317),
				                                                       NetDataManager.Instance.rewardGold));
				OnInCard(selectResultIndex);
			}
		}
	}

	/// <summary>
	/// Sends at most one request per call and returns; each answer calls back here, so the fetch
	/// runs in order: item type 1, item type 3, collected-card list, then equipped-card list.
	/// </summary>
	void RequestList()
	{
		if (!NetDataManager.Instance.item.ContainsKey(1))
		{
			Net.PacketInventoryItemListReq jqReq = new Net.PacketInventoryItemListReq();
			jqReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			jqReq.type = 1;
			Networker.Instance.mIOCPClient.send(jqReq);
			return;
		}
		if (!NetDataManager.Instance.item.ContainsKey(3))
		{
			Net.PacketInventoryItemListReq jqReq = new Net.PacketInventoryItemListReq();
			jqReq.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			jqReq.type = 3;
			Networker.Instance.mIOCPClient.send(jqReq);
			return;
		}
		if (!requestGetMoncard)
		{
			Net.PacketMoncardGetListReq jqReq = new Net.PacketMoncardGetListReq();
			Networker.Instance.mIOCPClient.send(jqReq);
			return;
		}
		if (!requestEQMoncard)
		{
			Net.PacketMoncardEQListReq jqReq = new Net.PacketMoncardEQListReq();
			Networker.Instance.mIOCPClient.send(jqReq);
			return;
		}
	}

	void ResetTime()
	{
		string[] timeBlock = new string[2];
		foreach (KeyValuePair<int, TempBoxData> data in tempBoxData)
		{
			// Remaining time is the stored expiry minus now; a negative span means the cooldown
			// has ended.
			TimeSpan time = data.Value.time - System.DateTime.Now;

			if (time.Ticks < 0)
			{
				BoxReset (BoxState.Clear, data.Value.count);
				continue;
			}
			// TimeSpan.Minutes is the minutes component only, so hours are not shown.
			timeBlock [0] = time.Minutes.ToString();
			timeBlock [1] = time.Seconds.ToString();

			for (int i = 0; i < timeBlock.Length; i++)
			{
				// A value below 10 gets a leading zero, e.g. 4 minutes 7 seconds becomes "04:07".
				if (int.Parse (timeBlock [i]) / 10 == 0)
				{
					timeBlock [i] = "0" + timeBlock [i];
				}
			}

			string timeString = timeBlock [0] + ":" + timeBlock [1];

			BoxTimeReset (data.Value.count, timeString);
		}
	}

    void BtnSet()
    {
        //닫기 버튼 셋팅
        GameObject btnPanel = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(btnPanel);
    }

    void PageSet()
    {
		int boxLine = 40;

		// Each forward page moved the list 600 left, so it is shifted back by (nowPage - 1) * 600;
		// from page 3 that is +1200.
		if (nowPage > 1)
		{
			Transform listPanel = transform.FindChild("CardClipingPanel/ListPanel");
			Vector3 pos = listPanel.localPosition;
			listPanel.localPosition = new Vector3(pos.x + (nowPage - 1) * 600.0f, pos.y, pos.z);
		}

		nowPage = 1;

		// 40 / 16 = 2.5, which CeilToInt rounds to 3 pages.
		float pageLine = boxLine / 16.0f;

		maxPage = Mathf.CeilToInt (pageLine);
    }

	void BoxLockCheck()
	{
		OnBoxLock.Clear ();

		int lockIndex = -1;

		// Clan level maps to the highest unlocked slot index: below 10 none, 10 to 39 slot 0, 40
		// to 89 up to 1, 90 to 150 up to 2, above 150 up to 3.
		if (NetDataManager.Instance.userData.ClanLV < 10)
		{
			lockIndex = -1;
		}
		else if (NetDataManager.Instance.userData.ClanLV >= 10 &&
		         NetDataManager.Instance.userData.ClanLV <= 39)
		{
			lockIndex = 0;
		}
		else if (NetDataManager.Instance.userData.ClanLV >= 40 &&
		         NetDataManager.Instance.userData.ClanLV <= 89)
		{
			lockIndex = 1;
		}
		else if (NetDataManager.Instance.userData.ClanLV >= 90 &&
		         NetDataManager.Instance.userData.ClanLV <= 150)
		{
			lockIndex = 2;
		}
		else
		{
			lockIndex = 3;
		}

		// Five slots; slot i is locked when i > lockIndex, e.g. clan level 45 gives lockIndex 1,
		// so slots 2, 3 and 4 are locked.
		for (int i = 0; i < 5; i++)
		{
			bool boxLock = false;
			if (i > lockIndex)
			{
				boxLock = true;
			}
			OnBoxLock.Add(boxLock);
		}
	}

    void CardSet()
    {
		int cardCount = NetDataManager.Instance.moncardGetUserList.Count;

        GameObject cardListPanel = transform.FindChild("CardClipingPanel/ListPanel").gameObject;

        // Unity's Destroy takes effect at frame end, so childCount stays fixed while this loop
        // walks the children by index.
        for (int i = 0; i < cardListPanel.gameObject.transform.childCount; i++)
        {
            Destroy(cardListPanel.gameObject.transform.GetChild(i).gameObject);
        }

        int objCount = 0;
        for (int i = 0; i < cardCount; i++)
        {
            GameObject cardPanel = (GameObject)Instantiate(Resources.Load("Prefabs/MainMenu/GiftBox/CardPanel"));
            cardPanel.transform.parent = cardListPanel.transform;

            // Cards fill two rows: i % 2 picks the row and the column advances every second card,
            // so cards 0 to 4 sit at (0,0), (0,-100), (75,0), (75,-100), (150,0).
            if (i != 0 && i % 2 == 0) objCount++;
            cardPanel.transform.localPosition = new Vector3(objCount * 75, i % 2 * -100, 0);

            cardPanel.transform.localScale = Vector3.one;
            BiUtil.LayerChange(cardPanel.transform, LayerMask.LayerToName(gameObject.layer));

            cardPanel.name = "CardPanel";
			UIEventListenerSM.Get(cardPanel).onDrag = DoingDrag;
			UIEventListenerSM.Get(cardPanel).onPress = DoingPress;
            // Count holds the card's index in moncardGetUserList, which DoingPress uses to find
            // the pressed card.
            UIEventListenerSM.Get(cardPanel).Count = i;

			Item gameitem = gamemanager.Instance.itemlist [NetDataManager.Instance.moncardGetUserList [i].CardCode];

			if (gameitem != null)
			{
                cardPanel.transform.FindChild("IconImage").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + gameitem.iconfilename);
                cardPanel.transform.FindChild("Name").GetComponent<UILabel>().text = gameitem.name;
			}
        }
    }

	void AreaOBJSet()
	{
		dragImage = transform.FindChild ("DragOBJPanel/DragImage").GetComponent<UITexture> ();
		invenArea = transform.FindChild ("DragOBJPanel/InvenArea").gameObject;
		GameObject boxAreaOBJ = transform.FindChild ("DragOBJPanel/BoxArea").gameObject;

		boxArea.Clear ();
		onBoxArea.Clear ();
		// Children must be named BoxArea0, BoxArea1 and so on; boxArea and onBoxArea are filled in
		// step and stay the same length.
		for (int i = 0; i < boxAreaOBJ.transform.childCount; i++)
		{
			boxArea.Add (boxAreaOBJ.transform.FindChild ("BoxArea" + i).GetComponent<UISprite> ());
			onBoxArea.Add(false);
			boxArea [i].gameObject.SetActive (false);
		}

		cam = UICamera.mainCamera;
	}

	public override void DoingClick(GameObject go)
	{
		int count = UIEventListenerSM.Get (go).Count;

		if (go.name == "Close")
		{
		}
		else if (go.name == "BeforeBtn" && !pageMoveDoing)
		{
			CardMoving (false);
		}
		else if (go.name == "NextBtn" && !pageMoveDoing)
		{
			CardMoving (true);
		}
		else if (go.name == "Result")
		{
			// Count on a Result button is taken as both the box slot and the moncardEQList index.
			selectResultIndex = count;

			Net.PacketMoncardGetRewardReq jqReq = new Net.PacketMoncardGetRewardReq();
			jqReq.EQCardIDX = NetDataManager.Instance.moncardEQList[count].EQCardIDX;
			Networker.Instance.mIOCPClient.send(jqReq);
		}
	}

    void CardMoving(bool Up)
    {
		float value = 600.0f;
        GameObject parant = transform.FindChild("CardClipingPanel/ListPanel").gameObject;

        if (Up)
        {
            if (nowPage == maxPage) return;
            nowPage++;

            // Moving forward slides the list 600 left and moving back slides it 600 right; the
            // page bounds stop it at either end.
            value *= -1;
        }
        else
        {
            if (nowPage == 1) return;
            nowPage--;
        }

        pageMoveDoing = true;
        Vector3 before = parant.transform.localPosition;
		// When the tween finishes, NGUI calls CardMovingClear on this object by name, which clears
		// pageMoveDoing.
		TweenPosition tp = TweenPosition.Begin(parant, 0.5f, new Vector3(before.x + value, before.y, before.z));
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "CardMovingClear";
    }

    void CardMovingClear()
    {
        pageMoveDoing = false;
        if (nowPage == 1)
        {
            transform.FindChild("BtnPanel/BeforeBtn").gameObject.SetActive(false);
            transform.FindChild("BtnPanel/NextBtn").gameObject.SetActive(true);
        }
        else if (nowPage == maxPage)
        {
            transform.FindChild("BtnPanel/NextBtn").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("BtnPanel/NextBtn").gameObject.SetActive(true);
            transform.FindChild("BtnPanel/BeforeBtn").gameObject.SetActive(true);
        }
    }

	public void DoingPress(GameObject go, bool pressOn)
	{
		int count = UIEventListenerSM.Get (go).Count;
		if (go.name == "CardPanel")
		{
			selectCardIndex = count;

			if (pressOn)
			{
				Item gameitem = gamemanager.Instance.itemlist[NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCode];

				dragImage.gameObject.SetActive (true);
				if (gameitem != null)
                    dragImage.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + gameitem.iconfilename);

				// Drop flags are cleared on each press so that only areas marked during this drag
				// count on release.
				for (int i = 0; i < onBoxArea.Count; i++)
				{
					onBoxArea [i] = false;
				}

				Vector3 cardPos = go.transform.position;
				dragImage.transform.position = new Vector3 (cardPos.x, cardPos.y, cardPos.z);	
			}
			else
			{
				dragImage.gameObject.SetActive (false);

				for (int i = 0; i < boxArea.Count; i++)
				{
					boxArea [i].gameObject.SetActive (false);
				}


				for (int i = 0; i < onBoxArea.Count; i++)
				{
					if (onBoxArea [i])
					{
						selectBoxIndex = i;

						Net.PacketMoncardEQUIPReq jqReq = new Net.PacketMoncardEQUIPReq();
						// The server gets 1-based values: card index plus one, and box slot plus
						// one as a byte.
						jqReq.CardIDX = selectCardIndex +1;
						jqReq.Slot = (byte)(selectBoxIndex + 1);
						Networker.Instance.mIOCPClient.send(jqReq);
						
						// The equipped list is requested again at once; its answer starts the box
						// timer through OnResivePacket.
						Net.PacketMoncardEQListReq jqReq2 = new Net.PacketMoncardEQListReq();
						Networker.Instance.mIOCPClient.send(jqReq2);
					}
				}
			}
		}
	}

	void DoingDrag(GameObject go, Vector2 value)
	{
		int count = UIEventListenerSM.Get(go).Count;
		
		if (go.name == "CardPanel") 
		{
			Ray ray = cam.ScreenPointToRay (Input.mousePosition);
			// GetPoint(0) is the ray's origin, the mouse point on the camera's near plane, so the
			// drag image follows the pointer in world space.
			dragImage.transform.position = ray.GetPoint(0.0f);
			OnBoxAreaCheck ();
		}
	}

	void OnBoxAreaCheck()
	{
		for (int i = 0; i < onBoxArea.Count; i++)
		{

		}
	}

	void InCardDoing()
	{
		if (!tempBoxData.ContainsKey (selectBoxIndex))
		{
			OnInCard(selectBoxIndex);
		}
	}
	/// <summary>
	/// Stores an expiry of now plus the slot's CoolTimeSec and its card code, overwriting any
	/// earlier entry, then draws the box as counting down; ResetTime then replaces the "00:00"
	/// placeholder or marks the box cleared if the expiry has already passed.
	/// </summary>
	void OnInCard(int count)
	{
		if (tempBoxData.ContainsKey (count))
		{
			tempBoxData[count] = new TempBoxData(count, System.DateTime.Now.AddSeconds(NetDataManager.Instance.moncardEQList[count].CoolTimeSec)
			                                     												, NetDataManager.Instance.moncardEQList[count].CardCode);
		} 
		else
		{
			tempBoxData.Add(count, new TempBoxData(count, System.DateTime.Now.AddSeconds(NetDataManager.Instance.moncardEQList[count].CoolTimeSec)
			                                                            , NetDataManager.Instance.moncardEQList[count].CardCode));
		}

		BoxReset (BoxState.DisCount, count);
		ResetTime ();
	}

	void BoxTimeReset(int boxCount, string text)
	{
		// boxOBJList must hold an entry for every slot index passed here and to BoxReset.
		GameObject box = boxOBJList [boxCount];

		UILabel time = box.transform.FindChild ("LabelPanel/Time").GetComponent<UILabel> ();
		time.text = text;
	}


	/// <summary>
	/// Redraws one box for a state: None is empty, DisCount shows the card with a running timer,
	/// Clear shows the card with the Result button, and Lock shows the unlock requirement for that
	/// slot.
	/// </summary>
	void BoxReset(BoxState boxState, int boxCount)
	{
		GameObject box = boxOBJList [boxCount];
		
		UISprite boxImage = box.transform.FindChild ("BGPanel/BG").GetComponent<UISprite> ();
		
		UITexture iconImage = box.transform.FindChild ("BGPanel/IconImage").GetComponent<UITexture> ();
		UILabel name = box.transform.FindChild ("LabelPanel/Name").GetComponent<UILabel> ();
		UILabel time = box.transform.FindChild ("LabelPanel/Time").GetComponent<UILabel> ();
		UILabel progress = box.transform.FindChild ("LabelPanel/Progress").GetComponent<UILabel> ();
		
		GameObject resultBtn = box.transform.FindChild ("BtnPanel/Result").gameObject;
		GameObject lockImage = box.transform.FindChild("BGPanel/LockImage").gameObject;

		if (boxState == BoxState.None)
		{
			boxImage.spriteName = "cardPro";

            iconImage.mainTexture = LoadTexture("Icon/NoneIcon");
			name.text = string.Empty;
			time.text = string.Empty;
			progress.text = string.Empty;
			resultBtn.SetActive (false);
			lockImage.SetActive (false);
		}
		else if (boxState == BoxState.DisCount)
		{
			boxImage.spriteName = "cardPro";

			// DisCount and Clear read the card code from tempBoxData, so OnInCard must have stored
			// the slot first.
			Item gameitem = gamemanager.Instance.itemlist [tempBoxData[boxCount].code];

			if (gameitem != null)
			{
                iconImage.mainTexture = LoadTexture("Icon/" + gameitem.iconfilename);
				name.text = gameitem.name;
			}
			time.text = "00:00";
			time.color = Color.white;
			progress.text = BiLocalization.Get (201313);
			progress.color = new Color (1.0f, 0.63f, 0.3f);
			resultBtn.SetActive (false);
			lockImage.SetActive (false);
		}
		else if (boxState == BoxState.Clear)
		{
			boxImage.spriteName = "cardCom";

			Item gameitem = gamemanager.Instance.itemlist [tempBoxData[boxCount].code];
			if (gameitem != null)
			{
                iconImage.mainTexture = LoadTexture("Icon/" + gameitem.iconfilename);
				name.text = gameitem.name;
			}
			time.text = BiLocalization.Get(201315);
			time.color = new Color (1.0f, 0.63f, 0.3f);
			progress.text = BiLocalization.Get(100614);
			progress.color = Color.white;
			resultBtn.SetActive (true);
			lockImage.SetActive (false);
		}
		else if (boxState == BoxState.Lock)
		{
			boxImage.spriteName = "cardPro";
            iconImage.mainTexture = LoadTexture("Icon/NoneIcon");
			name.text = string.Empty;
			// Slots 0 to 2 show the clan levels that match the thresholds in BoxLockCheck; slots 3
			// and 4 show VIP requirements.
			switch (boxCount)
			{
				case 0 :
					time.text = "ClanLv 10";
					break;
				case 1 :
					time.text = "ClanLv 40";
					break;
				case 2 :
					time.text = "ClanLv 90";
					break;
				case 3 :
					time.text = "VipLv 5";
					break;
				case 4 :
					time.text = "VipLv 10";
					break;
				default :
					time.text = string.Empty;
					break;
			}
			progress.text = BiLocalization.Get(201314);
			progress.color = Color.red;
			resultBtn.SetActive (false);
			lockImage.SetActive (true);
		}
	}

	void Update()
	{
		// Init runs on the first frame after Start or after a re-enable, since Start and OnDisable
		// both clear this flag.
		if (!m_bOnceUpdate)
		{
			Init ();
			m_bOnceUpdate = true;
		}
	}
}
