/*
 * Runs a shop popup with two lists for the Etc item type: the player's own items and a shop
 * listing. Open drops the cached listing so it is fetched again; RequestData asks for the
 * inventory, then the listing, one at a time, and each reply rechecks until both are cached and
 * both lists reset. Picking an owned item opens a detail popup whose sell button leads to a sale
 * popup and a removal request. Picking a shop entry opens a purchase popup unless it is sold out,
 * and the removal reply adjusts the cached inventory locally.
 */
using System.Collections.Generic;
using UnityEngine;
using Net;

class ConsumableShopUI : GamePopupUI
{
	ConsumableItemInventory mMyInven;
	JipsySaleItemInventory mShopInven;

	Net.JipsySaleList mBuyItem;

	/// <summary>
	/// Item chosen for sale; OnSaleDoing and SuccessInventoryItemRemove read it, and it is cleared
	/// after the removal reply.
	/// </summary>
	Net.InventoryItem mSellItem;

	/// <summary>
	/// Count sent in the last removal request, subtracted locally when the reply arrives.
	/// </summary>
	short mSaleCount;

    public ConsumableShopUI() : base() { }

	public override void Init()
	{
		InitInventory();

		SetBtn();

		base.Init();
	}

	void SetBtn()
	{
		Transform btnPanel = transform.FindChild ( "Asset" );
		SetChildBtn ( btnPanel.gameObject );
		
		Transform gemBtn = transform.FindChild ( "Asset/Gem/GemButton" );
		Transform goldBtn = transform.FindChild ( "Asset/Gold/GoldButton" );
		UIEventListenerSM.Get ( gemBtn.gameObject ).onClick = OnClick;
		UIEventListenerSM.Get ( goldBtn.gameObject ).onClick = OnClick;
	}

	public override void Open()
	{
		// Removing the cached listing makes RequestData fetch it anew, so the lists reset only
		// after the reply.
		NetDataManager.Instance.jipsySaleList.Remove ( (int)Item.ItemType.Etc );
		
		if ( RequestData ( ) )
		{
			mMyInven.Reset ( );
			mShopInven.Reset ( );
		}

		base.Open();
	}

	public override void OnTranslation()
	{
		// Only the title label is checked for null; the other labels are looked up directly.
		if ( transform.FindChild ( "Title/Label" ) != null )
		{
			transform.FindChild ( "Title/Label" ).GetComponent<UILabel>().text = BiLocalization.Get ( 100803 );
		}
		transform.FindChild ( "Asset/Dialbox/Label" ).GetComponent<UILabel>().text = BiLocalization.Get ( 100889 );
		transform.FindChild ( "Itembox1/Btn_Fix/Fix" ).GetComponent<UILabel>().text = BiLocalization.Get ( 100807 );
		transform.FindChild ( "Itembox2/Btn_Drop down list/All" ).GetComponent<UILabel>().text = BiLocalization.Get ( 100343);
		transform.FindChild ( "Itembox2/P_MessageBox/Message" ).GetComponent<UILabel>().text = BiLocalization.Get ( 201120 );
	}

	void InitInventory()
	{
		mMyInven = transform.FindChild ( "Itembox2" ).gameObject.AddComponent<ConsumableItemInventory> ( );
		mShopInven = transform.FindChild ( "Itembox1" ).gameObject.AddComponent<JipsySaleItemInventory> ( );

		mMyInven.onSelectedItem += SelectMyItem;
		mShopInven.onSelectedItem += SelectShopItem;

		mShopInven.shopType = (int)Item.ItemType.Etc;
	}

	void SelectMyItem(Net.InventoryItem item)
	{
		mSellItem = item;

		ItemDetailUI itemDetailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup ( "ItemDetailUI" ) as ItemDetailUI;

		Item splitItem = gamemanager.Instance.itemlist[item.code];

		// Pot items get a second button that opens the LevelTraining popup; onButtonEvent tells
		// the buttons apart by comparing their text with the localized strings.
		if ( splitItem != null && splitItem.type == Item.ItemType.Pot )
		{
			itemDetailUI.InitItem ( item, new ItemDetailUI.ButtonInfo [] { new ItemDetailUI.ButtonInfo ( BiLocalization.Get ( 100240 ), onButtonEvent, true ), new ItemDetailUI.ButtonInfo ( BiLocalization.Get ( 100502 ), onButtonEvent, true ) }, "" );
		}
		else
		{
			itemDetailUI.InitItem ( item, new ItemDetailUI.ButtonInfo [] { new ItemDetailUI.ButtonInfo ( BiLocalization.Get ( 100240 ), onButtonEvent, true ) }, "" );
		}
	}

	void SelectShopItem(Net.JipsySaleList saleItem)
	{
		mBuyItem = saleItem;

		Item item = gamemanager.Instance.itemlist [ saleItem.ItemCode ];

		// Entries with a nonzero SoldOut open nothing.
		if ( saleItem.SoldOut == 0 )
		{
			SaleDetailUI saleUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup ( "JipsySaleDetailUI" ) as SaleDetailUI;
			saleUI.InitItem ( saleItem, ( int ) Item.ItemType.Etc );
		}
	}

	void onButtonEvent(string buttonName, Net.InventoryItem item)
	{
		if ( buttonName == BiLocalization.Get ( 100240 ) )
		{
			TradeSale ( );
		}
		else if ( buttonName == BiLocalization.Get ( 100502 ) )
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp ( "LevelTraining", true );
		}
	}

	void TradeSale()
	{
		if ( mSellItem == null ) { return; }

		SalePopupUI salePopip = BiSingleton<UIMgr>.Instance.OpenPopupPopup ( "SalePopupUI" ) as SalePopupUI;

		salePopip.ResetItem ( mSellItem );

		salePopip.onSaleDoing = OnSaleDoing;
	}

	void OnSaleDoing(short count)
	{
		PacketInventoryItemRemoveReq req = new PacketInventoryItemRemoveReq ( );

		req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		req.itemIDX = mSellItem.id;

		// Integer division picks the position: code 123456 gives 1 and ItemPos 1, while code
		// 234567 gives 2 and ItemPos 3.
		if(mSellItem.code / 100000 == 1)
			req.ItemPos = 1;
		else
			req.ItemPos = 3;

		req.DeleteType = 1;
		req.count = count;
		mSaleCount = count;

		Networker.Instance.mIOCPClient.send ( req );
	}

	/// <summary>
	/// Returns false after sending the first missing request; true only when both the Etc inventory
	/// and the listing are cached.
	/// </summary>
	bool RequestData()
	{
		if ( NetDataManager.Instance.item.ContainsKey ( (int)Item.ItemType.Etc ) == false )
		{
			PacketInventoryItemListReq req = new PacketInventoryItemListReq ( );

			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = (int)Item.ItemType.Etc;
			Networker.Instance.mIOCPClient.send ( req );

			return false;
		}

		if ( NetDataManager.Instance.jipsySaleList.ContainsKey ( (int)Item.ItemType.Etc ) == false )
		{
			PacketJipsyMarketListReq req = new PacketJipsyMarketListReq ( );
			req.Type = (int)Item.ItemType.Etc;
			Networker.Instance.mIOCPClient.send ( req );
			return false;
		}

		return true;
	}

	public override void OnRecivePacket(int packet)
	{
		if ( PacketInventoryItemListAns.getid ( ) == packet )
		{
			if ( RequestData ( ) )
			{
				mMyInven.Reset ( );
				mShopInven.Reset ( );
			}
		}
		else if ( PacketJipsyMarketListAns.getid ( ) == packet )
		{
			if ( RequestData ( ) )
			{
				mMyInven.Reset ( );
				mShopInven.Reset ( );
			}
		}
		else if ( PacketMarketBuyItemAns.getid ( ) == packet )
		{
			// After a purchase the Etc inventory is requested again; its reply resets both lists
			// through RequestData.
			PacketInventoryItemListReq req = new PacketInventoryItemListReq ( );
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = ( int ) Item.ItemType.Etc;
			Networker.Instance.mIOCPClient.send ( req );
		}
		else if ( PacketInventoryItemRemoveAns.getid ( ) == packet )
		{
			// Runs before mSellItem is cleared because it reads that item's id.
			SuccessInventoryItemRemove ( );
			mSellItem = null;
			mSaleCount = 0;
			mMyInven.Reset ( );
		}

		base.OnRecivePacket ( packet );
	}

	public override void OnClick(GameObject go)
	{
		
		base.OnClick ( go );
	}

	/// <summary>
	/// A matching stack with a count of 1 or less is removed outright; otherwise the sold count is
	/// subtracted and the stack is removed if it reaches 0 (5 minus 3 leaves 2, 5 minus 5 removes
	/// it).
	/// </summary>
	void SuccessInventoryItemRemove()
	{
		List<Net.InventoryItem> items = NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items;

		for ( int i = 0; i < items.Count; ++i )
		{
			if ( mSellItem.id == items [ i ].id )
			{
				if ( NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items [ i ].Count <= 1 )
				{
					NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items.RemoveAt ( i );
				}
				else
				{
					NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items [ i ].Count -= mSaleCount;
					if ( NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items [ i ].Count <= 0 )
					{
						NetDataManager.Instance.item [ (int)Item.ItemType.Etc ].items.RemoveAt ( i );
					}
				}
				break;
			}
		}
	}
}
