/*
 * Runs a token shop popup for one shop type, filling a fixed set of item slots from a server sale
 * list cached in NetDataManager. When the list for the current type is not cached, RequestList
 * sends a list request and returns false; the list answer in OnRecivePacket then calls it again
 * and builds the data. InitItemData turns server entries into mCashItemList rows, and
 * InitItemCliping turns those rows into display info that RebuildItem writes into the slots for
 * mCurrentPage. mSelectedIndex is shared by selection, purchase and the buy answer, which uses it
 * to pick which inventory or partner list to request again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

class TokenShopUI : GamePopupUI
{
	/// <summary>
	/// Rows built by InitItemData, in the same order as the cached server list, so an index here
	/// matches an index into that list.
	/// </summary>
	protected List<TempCahsTabe>			mCashItemList 			= new List<TempCahsTabe>();
	/// <summary>
	/// -1 means nothing is selected; OnSelectItem sets it only for indexes inside the cached list.
	/// </summary>
	protected int							mSelectedIndex 			= -1;
	
	public List<JipsySaleItemList>			mShopItemList 			= new List<JipsySaleItemList>();
	
	/// <summary>
	/// -1 means no shop type yet; Open skips building the list until the shopType setter has run.
	/// </summary>
	private int								mShopType				= -1;
	private int								mCurrentPage;
	protected  bool                         mRequest				=false;
	private List<GameObject>				ItemOBJList				= new List<GameObject>();
	
	/// <summary>
	/// Setting the type also refreshes the currency label and coin icon right away.
	/// </summary>
	public int shopType
	{
		set{
			mShopType = value;
			OnUserInfoReset();
		}
	}
	
	public override void Init()
	{
		// Slot objects and button handlers are collected before the base Init runs.
		BtnSet ();
		base.Init ();
	}
	
	public override void OnTranslation()
	{
		if (transform.FindChild ("Title/Label") != null) 
		{
				transform.FindChild ("Title/Label").GetComponent<UILabel> ().text = BiLocalization.Get (101069);
		}	
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get (100889);
		gamemanager.Instance.LocalizeTextSet(transform, "Asset/Btn_Refresh/Lab_Refresh" , 100807 );
	}
	
	public override void Open()
	{
		// Slots are built only when the list is already cached; otherwise the request just sent is
		// answered in OnRecivePacket.
		if( mShopType > -1 && RequestList() )
		{
			InitItemData();
			InitItemCliping();
		}
		
		base.Open ();
	}
	
	/// <summary>
	/// Inits the list.
	/// </summary>
	public void InitList ()
	{
		int cost=0;
		
		// Dropping the cached list forces RequestList below to ask the server again for this shop
		// type.
		NetDataManager.Instance.jipsySaleList.Remove(mShopType);
		UISprite mCoinIcon = transform.FindChild ("Coin/Coin").GetComponent<UISprite> ();
				
		// Type 4 and any type other than 5 show background Bg1, type 5 shows Bg0; the coin icon
		// uses buy type 4, 5 or 6, with 6 for every other shop type.
		if( mShopType == 4 )
		{
			cost = 4;
			transform.FindChild ("Bg/Bg0").GetComponent<UITexture>().gameObject.SetActive( false );
			transform.FindChild ("Bg/Bg1").GetComponent<UITexture>().gameObject.SetActive( true );
		}
		else if( mShopType == 5 )
		{
			cost = 5;
			transform.FindChild ("Bg/Bg0").GetComponent<UITexture>().gameObject.SetActive( true );
			transform.FindChild ("Bg/Bg1").GetComponent<UITexture>().gameObject.SetActive( false );
		}
		else
		{
			cost = 6;
			transform.FindChild ("Bg/Bg0").GetComponent<UITexture>().gameObject.SetActive( false );
			transform.FindChild ("Bg/Bg1").GetComponent<UITexture>().gameObject.SetActive( true );
		}

			
		mCoinIcon.spriteName = gamemanager.Instance.GetSpriteNameByBuyType( cost );
		
		// Since the cached entry was dropped just above, this normally sends a new request and the
		// slots are filled later when the list answer arrives.
		if( RequestList ( ) )
		{
			InitItemData();
			InitItemCliping();
		}
	}

	/// <summary>
	/// Requests the list.
	/// </summary>
	/// <returns><c>true</c>, if list was requested, <c>false</c> otherwise.</returns>
	protected virtual bool RequestList( )
	{
		// The shop type is sent as a single byte, so it must fit in 0 to 255.
		if( !NetDataManager.Instance.jipsySaleList.ContainsKey( mShopType ) )
		{
			Net.PacketJipsyMarketListReq req;
			req 				= new Net.PacketJipsyMarketListReq();
			req.Type 			= (byte)mShopType;
			Networker.Instance.mIOCPClient.send (req, false);	
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Rebuild_s the indicator.
	/// </summary>
	void Rebuild_Indicator( )
	{
		GameObject gobook 	= transform.FindChild ("Asset/Indicator/Btn_Left").gameObject;
		GameObject gonext 	= transform.FindChild ("Asset/Indicator/Btn_Right").gameObject;

		// The left arrow is hidden only on the first page.
		if( mCurrentPage <= 0 ) gobook.SetActive ( false );
		else gobook.SetActive ( true );
		
		// The right arrow hides once all items fit through the current page: 8 slots on page 1
		// cover 16 items, so 16 items hide it and 17 show it.
		if( mCashItemList.Count <= ItemOBJList.Count * ( mCurrentPage + 1 ) )
			gonext.SetActive( false );
		else gonext.SetActive( true );
	}
	
	void PrevPage( )
	{
		// The page never goes below 0, and the slots are rebuilt even when it does not change.
		mCurrentPage--;
		if( mCurrentPage < 0 )
			mCurrentPage = 0;
		
		Rebuild_Indicator( );
		InitItemCliping( );
	}
	
	void NextPage( )
	{
		// Advances only while items remain past the current page, matching the rule in
		// Rebuild_Indicator.
		if( mCashItemList.Count > ItemOBJList.Count * ( mCurrentPage + 1 ) )
			mCurrentPage++;
		
		Rebuild_Indicator();
		InitItemCliping ();	
	}
	
	public override void OnClick (GameObject go)
	{
		
		// For item slots Count is the absolute item index set in RebuildItem, not the slot's
		// position on the page.
		int state = UIEventListenerSM.Get(go).Count;
		bool isItem = false;
		
		for( int i=0;i<mCashItemList.Count; ++i )
		{
			// A button is an item slot when its name is Item followed by an index below the number
			// of loaded items.
			if( "Item"+i == go.name )
			{
				isItem = true;
				break;
			}
		}
		
		if( isItem )
		{
			OnSelectItem(go, state);
		}
		else
		{
			switch (go.name) 
			{
			case "Btn_Refresh" :
				int refreshCount 	= NetDataManager.Instance.jipsyRefreshCount;
				int refreshNeed		= gamemanager.Instance.GetRefreshNeedCubic();
				string msg = string.Format(BiLocalization.Get( 100367 ), refreshNeed, refreshCount );
				// The refresh confirm shows the cost and the current refresh count, and the early
				// return keeps this button from reaching base.OnClick.
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, RefreshMsg);
				return;
			case "Btn_Left":
				PrevPage( );
				break;
			case "Btn_Right":
				NextPage( );
				break;
			}
		}
		
		// Item slots and the arrow buttons also reach the base click handling.
		base.OnClick (go);
	}
	
	void RefreshMsg( OkPopupUI.Button button )
	{
		if( button == OkPopupUI.Button.OK )
		{
			int refreshCount 	= NetDataManager.Instance.jipsyRefreshCount;
			
			// Refreshing is refused from a count of 15 on, and the popup reports 15 as the limit.
			if( refreshCount < 15 )
			{
				// Shop type 1 only shows a message here and sends no refresh request.
				if( mShopType == 1 )
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get( 201232 ), null );
				else
				{
					Net.PacketJipsyMarketRefreshReq req;
					req 				= new Net.PacketJipsyMarketRefreshReq();
					req.Type 			= (byte)mShopType;
					req.CostCubic		= gamemanager.Instance.GetRefreshNeedCubic();
					Networker.Instance.mIOCPClient.send (req, false);	
					// The shop type being refreshed is stored so the refresh answer can be matched
					// to it.
					NetDataManager.Instance.jipsyRefreshShopType = mShopType;
				}
			}
			else
			{
				string msg = string.Format( BiLocalization.Get( 100368 ), 15 );
				BiSingleton<UIMgr>.Instance.OpenOKPopup( msg , null );
			}
		}
	}
	
	protected virtual void OnSelectItem(GameObject obj, int selectedIndex)
	{
		// Reads the cached list for the current shop type, so a list must have been received
		// before a slot is clicked.
		JipsySaleItemList val 	= NetDataManager.Instance.jipsySaleList[mShopType];

		if( val.items.Count > selectedIndex )
		{
			mSelectedIndex = selectedIndex;
			
			string tResultString = string.Empty;
			int tItemPrice = val.items[mSelectedIndex].Price;
			string tItemName = val.items[mSelectedIndex].ItemName;
		    tResultString = new StringBuilder().AppendFormat ( BiLocalization.Get ( 100557 ), val.items[mSelectedIndex].Price, tItemName ).ToString();
			
			// Sold-out items are selected but open no detail popup.
			if( val.items[mSelectedIndex].SoldOut == 0 )
			{
				SaleDetailUI orderUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("JipsySaleDetailUI") as SaleDetailUI;
				// The detail popup is set up only for buy types 4, 5 and 6, each passed through as
				// the same number.
				if( val.items[mSelectedIndex].BuyType == 4 )
					orderUI.InitItem(val.items[mSelectedIndex], 4);
				else if( val.items[mSelectedIndex].BuyType == 5 )
					orderUI.InitItem(val.items[mSelectedIndex], 5);	
				else if( val.items[mSelectedIndex].BuyType == 6 )
					orderUI.InitItem(val.items[mSelectedIndex], 6);					
			}
		}
	}
	
	protected virtual void OnSummit( ) 
	{
		// Reuses the last selection; with no selection nothing opens.
		if (mSelectedIndex != -1)
		{

			JipsySaleItemList val 	= NetDataManager.Instance.jipsySaleList[mShopType];
			if( val.items[mSelectedIndex].SoldOut == 0 )
			{
				SaleDetailUI orderUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("JipsySaleDetailUI") as SaleDetailUI;
				if( val.items[mSelectedIndex].BuyType == 4 )
					orderUI.InitItem(val.items[mSelectedIndex], 4);
				else if( val.items[mSelectedIndex].BuyType == 5 )
					orderUI.InitItem(val.items[mSelectedIndex], 5);	
				else if( val.items[mSelectedIndex].BuyType == 6 )
					orderUI.InitItem(val.items[mSelectedIndex], 6);					
			}
		}
	}
	
	/// <summary>
	/// Inits the item data.
	/// </summary>
	protected virtual void InitItemData()
	{
		// When the list is not cached the old rows stay, but the page is still reset to 0 below.
		if (NetDataManager.Instance.jipsySaleList.ContainsKey(mShopType)) 
		{
			mCashItemList.Clear();
			
			JipsySaleItemList val 	= NetDataManager.Instance.jipsySaleList[mShopType];
			for( int n=0; n<val.items.Count; ++n )
			{
				Net.JipsySaleList		jipsy 			= val.items[n];
				
				int mEventType			= mShopType;
				int mType				= mShopType;
				int mCost				= jipsy.Price;
				string mDisc 		= "";
				string mImage 		= "Token_Temp";
			
				string mName    		= string.Empty;
				int mItemIndex    		= -1;
				
				string mAtalsNameImage	= "2D renewal/Atlas/Atlas2";
				
				byte isBuyType			= jipsy.BuyType;
				byte isSoldOut			= jipsy.SoldOut;
				int itemCount			= jipsy.ItemEA;
				
				// The price token sprite comes from the entry's buy type, not from the shop type.
				mImage					= gamemanager.Instance.GetSpriteNameByBuyType( jipsy.BuyType );
				Item mItemUnit 			= null;
				PetData mPet			= null;
				// The item table is checked first and the pet table only when the code is not an
				// item; when neither has it the row keeps an empty name and index -1.
				if( gamemanager.Instance.itemlist.ContainsKey( jipsy.ItemCode ) )
				{
					mItemUnit 			= gamemanager.Instance.itemlist[jipsy.ItemCode];
					mName 				= mItemUnit.name;
					mItemIndex 			= mItemUnit.id;
					mDisc 				= mItemUnit.iconfilename;
				}
				else
				{
					mPet 			= DataLoader.m_PetDataList.GetData( jipsy.ItemCode );
					if( mPet != null )
					{
						mName 			= mPet.Name;
						mItemIndex 		= mPet.ID;
						mDisc 			= mPet.iconFileName;
					}
				}

				// Every row starts with no event and as active, and carries the server's sold-out
				// flag and unit count.
				mCashItemList.Add( new TempCahsTabe( EVENT.DONTEVENT , mEventType , mType , mCost , mDisc , mImage , mName , mItemIndex , string.Empty , mAtalsNameImage , true , isSoldOut , itemCount ) );
			}
		}
	
		// A rebuilt list always starts again at the first page.
		mCurrentPage = 0;
		Rebuild_Indicator( );
	}
	
	/// <summary>
	/// Inits the item cliping.
	/// </summary>
	protected virtual void InitItemCliping()
	{
		// Builds info for every item, not just the current page; RebuildItem picks out the page.
		List<ItemCliping.ItemInfo> aryItemInfo	= new List<ItemCliping.ItemInfo>();
		for( int n=0; n<mCashItemList.Count; ++n )
		{
			string mInfo 				= mCashItemList[n].discrip;
			string mName 				= mCashItemList[n].name;
			
			string mTargetIcon 			= mCashItemList[n].targetIcon;
			string mStuffIcon 			= mCashItemList[n].stuffIcon;
			
			// The price is shown as plain integer text.
			string mCost				= mCashItemList[n].price.ToString();

			bool   isActive 			= mCashItemList[n].isActive;
			byte   isSoldOut 			= mCashItemList[n].soldOut;
			int itemCount				= mCashItemList[n].itemEA;
			aryItemInfo.Add( new ItemCliping.ItemInfo( mCashItemList[n].eEvent , mName , mCost, mTargetIcon , mStuffIcon , mInfo , string.Empty , string.Empty , isActive, isSoldOut, itemCount ) );
		}

		RebuildItem ( aryItemInfo );
	}
	
	void RebuildItem(List<ItemCliping.ItemInfo> itemList)
	{
		// Walks the absolute indexes that the current page covers: with 8 slots, page 2 covers 16
		// to 23.
		for( int n=ItemOBJList.Count * mCurrentPage; n<ItemOBJList.Count * (mCurrentPage+1); ++n)
		{
			// num is the slot on the page, so index 18 on page 2 uses slot 2.
			int num = n - ItemOBJList.Count * mCurrentPage;
			
			UIEventListenerSM.Get( ItemOBJList[num].gameObject ).onClick = OnClick;
			// Handler and index are rebound on every rebuild because each slot shows a different
			// item on each page.
			UIEventListenerSM.Get( ItemOBJList[num].gameObject ).Count = n;
			
			// Slots past the end of the list are hidden instead of left with old content.
			if( itemList.Count > n )
			{
				ItemOBJList[num].gameObject.SetActive ( true );
				ItemOBJList[num].transform.FindChild("Lab_Name") .GetComponent<UILabel>().text = itemList[n].name;
				ItemOBJList[num].transform.FindChild("Texture") .GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/" + itemList[n].iconName );
				
				
				// A sold-out item has its token sprite cleared and a localized text in place of
				// the price.
				if( itemList[n].soldOut == 1 )
				{
					 ItemOBJList[ num ].transform.FindChild( "Token" ) .GetComponent<UISprite>().spriteName = string.Empty;
					 ItemOBJList[ num ].transform.FindChild( "Lab_Num" ) .GetComponent<UILabel>().text = BiLocalization.Get( 201248 );
				}
				else
				{
					 ItemOBJList[ num ].transform.FindChild( "Token" ) .GetComponent<UISprite>().spriteName = itemList[ n ].imageName;
					 ItemOBJList[ num ].transform.FindChild( "Lab_Num" ) .GetComponent<UILabel>().text = itemList[n].cost;
				}
				
				
			}
			else
			{
				ItemOBJList[num].gameObject.SetActive( false );
			}
		}
	}
	
	public override void OnRecivePacket (int packet)
	{
		if(Net.PacketJipsyMarketListAns.getid() == packet )
		{
			// The answer refills the cache, so RequestList now normally returns true and the slots
			// are built.
			if( RequestList() )
			{
				InitItemData();
				InitItemCliping();
			}
		}
		//지불한 Token에 따라서 이벤트 응답 , 구매 Item에 따라서 반영하는 캐릭터 , Pet 이 다름 ( 응답은 Token으로 수당 ) 
		else if(Net.PacketJipsyMarketBuyItemAns.getid() == packet )
		{
			// Assumes mSelectedIndex still points at the bought entry in the cached list.
			JipsySaleItemList val 	= NetDataManager.Instance.jipsySaleList[mShopType];
			Net.JipsySaleList 		itemUnit 	= val.items[mSelectedIndex];
			
			if( gamemanager.Instance.itemlist.ContainsKey( itemUnit.ItemCode ) )
			{
				Item item 		= gamemanager.Instance.itemlist[itemUnit.ItemCode];

				// Equipment reloads inventory type 1 and any other item reloads type 3.
				if( item.type == Item.ItemType.Equi )
				{
					Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
					req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;	
					req.type = 1;
					Networker.Instance.mIOCPClient.send (req, false);
				}
				else
				{
					Net.PacketInventoryItemListReq req = new Net.PacketInventoryItemListReq();
					req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;	
					req.type = 3;
					Networker.Instance.mIOCPClient.send (req, false);
				}
			}
			else
			{
				// A code that is not an item but is a pet reloads the partner list; a code found
				// in neither table sends nothing.
				PetData pet = DataLoader.m_PetDataList.GetData( itemUnit.ItemCode );
				if( pet != null )
				{
					Net.PacketPartnerGetListReq req;
					req 				= new Net.PacketPartnerGetListReq();
					req.CharacterIDX	= NetDataManager.Instance.playCharacter.CharacterIDX;
					Networker.Instance.mIOCPClient.send (req, false);
				}
			}
		}			
	}
	
	public override void OnUserInfoReset ()
	{
		string 	tResultString	= string.Empty;
		string 	mImageName		= gamemanager.Instance.GetSpriteNameByBuyType( mShopType );
		
		// Shop types 4, 5 and 6 show Apoint, Dpoint and Ppoint; any other type shows an empty
		// balance.
		if( mShopType == 4 )
		{	
			tResultString 	= NetDataManager.Instance.userData.Apoint.ToString();
		}
		else if( mShopType == 5 )
		{
			tResultString 	= NetDataManager.Instance.userData.Dpoint.ToString();
		}
		else if( mShopType == 6 )
		{
			tResultString 	= NetDataManager.Instance.userData.Ppoint.ToString();
		}
			
		transform.FindChild ("Coin/Lab_Num").GetComponent<UILabel> ().text = tResultString;

		// The coin icon uses the shop type as the buy type.
		transform.FindChild ("Coin/Coin").GetComponent<UISprite> ().spriteName = mImageName;
		base.OnUserInfoReset();
	}
	
	void BtnSet()
	{
		// ItemOBJList is replaced by the slots found under Token, and its size sets how many items
		// one page shows.
		ItemOBJList.Clear();
		
		Transform TokenPanel = transform.FindChild ("Token");
		ItemOBJList = SetChildBtnList2( TokenPanel.gameObject, "Item" );

		Transform mAssetPanel 								= transform.FindChild ( "Asset" );
		SetChildBtn( mAssetPanel.gameObject );

		Transform mGemBtn = transform.FindChild ( "Asset/Gem/GemButton" );
		Transform mGoldBtn = transform.FindChild ( "Asset/Gold/GoldButton" );
		
		// The gem and gold buttons sit below Asset, so they are wired here by path.
		UIEventListenerSM.Get( mGemBtn.gameObject).onClick	= OnClick;
		UIEventListenerSM.Get( mGoldBtn.gameObject).onClick	= OnClick;
		
		Transform mIndicatorPanel 							= transform.FindChild ( "Asset/Indicator" );
		SetChildBtn( mIndicatorPanel.gameObject );
	}
	
	void OkPopupBuy(OkPopupUI.Button button)
	{
		if(button == OkPopupUI.Button.OK)
		{
			BuyItem();
		}
	}
	
	void BuyItem ( )
	{
		// An index outside the loaded rows sends no request.
		if( mSelectedIndex < 0 || mSelectedIndex >= mCashItemList.Count )
		{
			return;	
		}
		
		Net.PacketMarketBuyItemReq req;
		req 				= new Net.PacketMarketBuyItemReq();
		
		// One unit of the selected row's market code is bought per request.
		req.MarketCode 		= mCashItemList[mSelectedIndex].marketCode;
		req.count			= 1;
		Networker.Instance.mIOCPClient.send (req, false);
		
		// The event is sent right after the request, without waiting for an answer.
		BiSingleton<UIMgr>.Instance.SendEvent( "GAME_ResetEventInfo", null, null );
	}
}
