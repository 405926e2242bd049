/*
 * Shows a paged grid of shop item cells and slides between pages with iTween. OnInit copies the
 * item list and hands off to the base setup, which leads to InitListPannel creating one page
 * object per eachPageCell items. UpdateSlot then binds every cell to its item index and draws it
 * through ResetItemData. Clicks on a cell report that index to onSelectedItem. NextPage and
 * PrevPage first update the arrow buttons for the target page, then move mCurPage, tween every
 * page sideways by one panel width, and redraw all cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/************************************************************************
 * Jipsy 상점을 위한 클립. 노출/구매 정보를 이 객체에서 관리 한다
 ************************************************************************/
public class ShopItemClipingPage : ItemClipingPage
{
	/// <summary>
	/// Clipping panel under BGPanel; InitListPannel sets it, and it must be set before anything
	/// reads PanelSize.
	/// </summary>
	Transform 	mImageCliping									= null;
	
	/// <summary>
	/// Shop type 1 switches cells to a texture icon, an item count label and a sold-out marker, and
	/// stops the image sprite being resized to its atlas size.
	/// </summary>
	public 		int					mShopType 					= 0;
	
	/// <summary>
	/// Cell at global index i*eachPageCell+j reads the entry at that same position; indexes past
	/// the end are drawn as blank cells.
	/// </summary>
	List<ItemCliping.ItemInfo>	mItemInfo						= new List<ItemCliping.ItemInfo>();

	/// <summary>
	/// The list is replaced, not appended to, before the parameterless OnInit runs, so page
	/// building sees only these items.
	/// </summary>
	public void OnInit(ItemCliping.ItemInfo[] itemList)
	{
		mItemInfo.Clear();
		mItemInfo.AddRange( itemList );
		
		OnInit ();
	}
	
	protected override void InitListPannel( )
	{
		mImageCliping = transform.FindChild ("BGPanel/ImageClipingPanel");
	
		// Resetting the panel position and clip offset makes the first page line up with the view
		// on every rebuild.
		UIPanel mPanel = mImageCliping.GetComponent<UIPanel>();
		
		mImageCliping.transform.localPosition	= Vector3.zero;
		mImageCliping.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		
		// One page step in NextPage and PrevPage moves every page by this view width.
		PanelSize = mPanel.GetViewSize().x;
		
		GameObject mPanelItem = mImageCliping.transform.FindChild ("ListPanel").gameObject;

		float posX = 0;
		float posY = 0;
		
		// Rounds up: 7 items with 3 cells per page give 7/3 = 2, plus 1 for the remainder, so 3
		// pages; an empty list gives 0 pages.
		int totalPage = mItemInfo.Count / eachPageCell;
		if( mItemInfo.Count % eachPageCell > 0 ) totalPage++;
		
		for (int i = 0; i < totalPage; i++) 
		{
			GameObject obj 				= (GameObject)Instantiate(mPagePrefab);
			obj.transform.parent		= mPanelItem.transform;
			obj.name					= "Page "+i;
			obj.transform.localPosition 	= new Vector3(posX, posY, 0);
			obj.transform.localScale 	= Vector3.one;
			
			// The copied prefab takes this object's layer so the UI camera that draws this panel
			// also draws the new page.
			BiUtil.LayerChange( obj.transform, LayerMask.LayerToName( gameObject.layer ) );			

			mItemPageOBJ.Add( obj );
		}
		
		// The first page is shown here, so Next appears only when a second page exists and
		// Previous starts hidden.
		if (transform.FindChild ("BtnPanel/NextBtn") != null) 
		{
				transform.FindChild ("BtnPanel/NextBtn").gameObject.SetActive (false);
			if( totalPage > 1 )
				transform.FindChild ("BtnPanel/NextBtn").gameObject.SetActive (true);
		}
		
		if( transform.FindChild("BtnPanel/PreviousBtn") != null )
		{
				transform.FindChild ("BtnPanel/PreviousBtn").gameObject.SetActive ( false );			
		}
		
		// Cells are bound and filled before ResetPage runs.
		UpdateSlot(  );
		ResetPage();
	}
	
	/// <summary>
	/// Rebinds and redraws every cell on every page, not only the visible one, so it is safe to
	/// call after any change to mItemInfo.
	/// </summary>
	public override void UpdateSlot(  )
	{
		for( int i=0; i<mItemPageOBJ.Count; ++i )
		{
			for( int j = 0; j <eachPageCell; ++j )
			{
				Transform itemObj 		= mItemPageOBJ[i].transform.FindChild("item"+ j);
				if( itemObj == null ) continue;
				
				GameObject btnObj		= itemObj.transform.FindChild("OBJPanel").gameObject;

				// Count holds the global item index, for example page 2, cell 1 with 4 cells per
				// page gives 2*4+1 = 9; OnClick reads it back.
				UIEventListenerSM.Get(btnObj).Count = i * eachPageCell + j;
				UIEventListenerSM.Get(btnObj).onClick 	= OnClick;
				
				UIEventListenerSM.Get(btnObj).onPress	= Press;
				UIEventListenerSM.Get(btnObj).onDrag 	= Drag;
				
				ResetItemData( i * eachPageCell + j, btnObj );
			}
		
			// The page background gets press and drag but no click, so dragging from empty space
			// still reaches Press and Drag.
			GameObject obj =  mItemPageOBJ[i].transform.FindChild("BGPanel") .gameObject;
			UIEventListenerSM.Get(obj).onPress	= Press;
			UIEventListenerSM.Get(obj).onDrag 	= Drag;	
		}
	}
	
	/// <summary>
	/// Every entry whose event equals fromEvent is changed to toEvent, then all cells are redrawn
	/// to show it.
	/// </summary>
	public void ResetEventInfo( EVENT fromEvent , EVENT toEvent )
	{
		for( int i=0; i<mItemInfo.Count; ++i )
		{
			if( mItemInfo[ i ].eEvent == fromEvent )
				mItemInfo[ i ].eEvent = toEvent;
		}
		
		UpdateSlot();	
	}
	
	/// <summary>
	/// state is the global item index; indexes within the list draw that item, and any larger index
	/// hides the cell's sprites and labels.
	/// </summary>
	void ResetItemData( int state, GameObject obj)
	{
		if( mItemInfo.Count > state )
		{
			switch( mItemInfo[state].eEvent )
			{
				// DOUBLE only turns DoubleTime on and leaves BG, BG1 and Event as they already
				// were on this reused cell.
				case EVENT.DOUBLE :
					obj.transform.FindChild("DoubleTime").gameObject.SetActive( true );
				break;
				
				case EVENT.FIRSTBUY : 
					obj.transform.FindChild("BG").gameObject.SetActive( false );
					obj.transform.FindChild("BG1").gameObject.SetActive( true );
					obj.transform.FindChild("Event").gameObject.SetActive( true );
				break;
				
				// Any other event restores the plain background and hides all three event markers.
				default :
					obj.transform.FindChild("BG").gameObject.SetActive( true );
					obj.transform.FindChild("BG1").gameObject.SetActive( false );
					obj.transform.FindChild("Event").gameObject.SetActive( false );
					obj.transform.FindChild("DoubleTime").gameObject.SetActive( false );
				break;
				
			} 
			
			obj.transform.FindChild("Day").GetComponent<UILabel>().text = mItemInfo[state].day;
			obj.transform.FindChild("Left").GetComponent<UILabel>().text = mItemInfo[state].dayleft;
			
			obj.transform.FindChild("Text").GetComponent<UILabel>().text = mItemInfo[state].name;
			obj.transform.FindChild("Price").GetComponent<UILabel>().text = mItemInfo[state].cost;
			
			UISprite iconSprite									= obj.transform.FindChild("IconImage0")  .GetComponent<UISprite>();
			UISprite imageSprite								= obj.transform.FindChild("IconImage1")  .GetComponent<UISprite>();
			
			if( iconSprite != null )
			{
				iconSprite.spriteName							= mItemInfo[state].iconName;
				if( iconSprite.GetAtlasSprite() != null )
				{
					// The icon is drawn at half its atlas size, so a 128x96 atlas sprite shows as
					// 64x48; integer division drops an odd pixel.
					iconSprite.width = iconSprite.GetAtlasSprite().width / 2;
					iconSprite.height = iconSprite.GetAtlasSprite().height / 2;
				}
			}
			if( imageSprite != null )
			{
				imageSprite.spriteName							= mItemInfo[state].imageName;
				// In shop type 1 the image sprite keeps its current size instead of taking the
				// atlas size.
				if( imageSprite.GetAtlasSprite() != null && mShopType != 1  )
				{
					imageSprite.width = imageSprite.GetAtlasSprite().width;
					imageSprite.height = imageSprite.GetAtlasSprite().height;
				}
			}			
			if( mShopType == 1 )
			{
				obj.transform.FindChild("Icon").gameObject.SetActive( true );
				
				UITexture mIcon = obj.transform.FindChild("Icon") .GetComponent<UITexture>();
				if( mIcon != null )
				{
					mIcon.mainTexture = LoadTexture ( "Icon/" + mItemInfo[state].iconName );
				}
				
				// The count label shows only for more than one unit; an itemEA of 1 or 0 hides it.
				if( mItemInfo[state].itemEA > 1 )
				{
					obj.transform.FindChild("Count").gameObject.SetActive( true );
					
					UILabel mCount = obj.transform.FindChild("Count") .GetComponent<UILabel>();
					if( mCount != null )
					{
						mCount.text = mItemInfo[state].itemEA.ToString();
					}
				}
				else
				{
					obj.transform.FindChild("Count").gameObject.SetActive( false );				
				}
				
				if( mItemInfo[state].soldOut == 1 )
				{
					obj.transform.FindChild("SoldOut").gameObject.SetActive( true );
				}
				else
				{
					obj.transform.FindChild("SoldOut").gameObject.SetActive( false );
				}
			}

			// Inactive items get a dark grey tint on all sprites while their labels stay fully
			// opaque.
			if( !mItemInfo[state].isActive )
			{
				foreach(UISprite sprite in obj.GetComponentsInChildren<UISprite>() )
				{
					sprite.color = new Color(0.254901969f, 0.254901969f, 0.254901969f);
				}
				
				foreach(UILabel label in obj.GetComponentsInChildren<UILabel>() )
				{
					label.alpha = 1;
				}				
			}
			else
			{
				// Setting the colour to white also sets alpha to 1, so a cell hidden earlier as a
				// blank becomes visible again when it gets an item.
				foreach(UISprite sprite in obj.GetComponentsInChildren<UISprite>() )
				{
					sprite.color = Color.white;
				}
				
				foreach(UILabel label in obj.GetComponentsInChildren<UILabel>() )
				{
					label.alpha = 1;
				}					
			}
		}
		else
		{
			// Alpha 0 hides the cell's sprites and labels while the cell object stays active.
			foreach(UISprite sprite in obj.GetComponentsInChildren<UISprite>() )
			{
				sprite.alpha = 0;
			}
			
			foreach(UILabel label in obj.GetComponentsInChildren<UILabel>() )
			{
				label.alpha = 0;
			}				
		}

	}
	
	/// <summary>
	/// Buttons are told apart by object name; any other object with a listener is treated as an
	/// item cell.
	/// </summary>
	protected override void OnClick( GameObject go )
	{
		if( go.name == "NextBtn" )
		{
			NextPage();
		}
		else if( go.name == "PreviousBtn" )
		{
			PrevPage();
		}
		else if( go.name == "Select" )
		{
			onSummit();
		}
		else if( UIEventListenerSM.Get(go) != null )
		{
			// Count is the global item index that UpdateSlot stored on this cell.
			int state = UIEventListenerSM.Get(go).Count;
			onSelectedItem( go, state );
		}
	}
	
	/// <summary>
	/// Clamps the target page into 0 to last page and shows Next only before the last page and
	/// Previous only after the first; for 3 pages and target 2, Next hides and Previous shows.
	/// </summary>
	void CheckNextPrevBtn( int page )
	{
		if( page < 0 ) page = 0;
		if( page >= mItemPageOBJ.Count ) page = mItemPageOBJ.Count - 1;
		
		if (transform.FindChild ("BtnPanel/NextBtn") != null) 
		{
				transform.FindChild ("BtnPanel/NextBtn").gameObject.SetActive (false);

			if( page < mItemPageOBJ.Count - 1 )
				transform.FindChild ("BtnPanel/NextBtn").gameObject.SetActive (true);
		}
		
		if( transform.FindChild("BtnPanel/PreviousBtn") != null )
		{
				transform.FindChild ("BtnPanel/PreviousBtn").gameObject.SetActive ( false );			
			
			if( page > 0 )
				transform.FindChild ("BtnPanel/PreviousBtn").gameObject.SetActive ( true );			
		}
	}
	
	public override void PrevPage()
	{
		// The buttons are set for the page being moved to, before mCurPage changes; the clamp
		// inside keeps them right even at the first page.
		CheckNextPrevBtn( mCurPage - 1 );
		
		mCurPage--;
		// On the first page the index is restored and nothing moves.
		if( mCurPage < 0 ) 
		{
			mCurPage = 0;
			return;
		}
		
		for( int i=0; i<mItemPageOBJ.Count; ++i )
		{
			// Each page moves right by one panel width from where it stands now, so the earlier
			// page slides into view.
			Vector3 	tPosition 		= new Vector3( mItemPageOBJ[i].transform.localPosition.x + PanelSize, mItemPageOBJ[i].transform.localPosition.y, mItemPageOBJ[i].transform.localPosition.z );
	
			Hashtable 	tHashTable 		= new Hashtable();
			tHashTable.Add ("position", 			tPosition);
			tHashTable.Add ("time", 				0.2f);
			tHashTable.Add ("easetype", 			iTween.EaseType.linear);
			tHashTable.Add ("islocal",				true);
			tHashTable.Add ("onstarttarget",		gameObject);
			tHashTable.Add ("onstart",				"MoveStart");	
			tHashTable.Add ("onstartparams",		gameObject);
			tHashTable.Add ("oncompletetarget",		gameObject);
			tHashTable.Add ("oncomplete",			"MoveDone");	
			tHashTable.Add ("oncompleteparams",		gameObject);
	
			// Each tween takes 0.2 seconds and calls MoveStart and MoveDone on this object at its
			// start and end.
			iTween.MoveTo(mItemPageOBJ[i].gameObject, 	tHashTable);
		}
		
		UpdateSlot();
	}
	
	public override void NextPage()
	{	
		CheckNextPrevBtn( mCurPage + 1 );
		
		mCurPage++;
		// On the last page the index is restored and nothing moves.
		if( mCurPage > mItemPageOBJ.Count-1 ) 
		{
			mCurPage = mItemPageOBJ.Count -1;
			return;
		}
		
		for( int i=0; i<mItemPageOBJ.Count; ++i )
		{
			// Each page moves left by one panel width, bringing the next page into view.
			Vector3 	tPosition 		= new Vector3( mItemPageOBJ[i].transform.localPosition.x - PanelSize, mItemPageOBJ[i].transform.localPosition.y, mItemPageOBJ[i].transform.localPosition.z );
	
			Hashtable 	tHashTable 		= new Hashtable();
			tHashTable.Add ("position", 			tPosition);
			tHashTable.Add ("time", 				0.2f);
			tHashTable.Add ("easetype", 			iTween.EaseType.linear);
			tHashTable.Add ("islocal",				true);
			tHashTable.Add ("onstarttarget",		gameObject);
			tHashTable.Add ("onstart",				"MoveStart");	
			tHashTable.Add ("onstartparams",		gameObject);
			tHashTable.Add ("oncompletetarget",		gameObject);
			tHashTable.Add ("oncomplete",			"MoveDone");	
			tHashTable.Add ("oncompleteparams",		gameObject);
	
			iTween.MoveTo(mItemPageOBJ[i].gameObject, 	tHashTable);
		}
		
		// Cells are redrawn while the tween is still running.
		UpdateSlot();
	}		
}
