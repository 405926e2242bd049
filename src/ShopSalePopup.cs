/*
 * Popup for choosing how many of one inventory item to sell, and for sending the removal request.
 * ResetItem must be called with the chosen item first: it sets the maximum to the item's stack
 * count, starts the amount at that maximum, and fills the icon, name and grade. The amount changes
 * through the slider, which Update reads every frame through SliderChage, or through the before
 * and next buttons. OK sends a PacketInventoryItemRemoveReq for the current amount.
 */
using UnityEngine;

public class ShopSalePopup : BaseController {
	
	private UISlider slider;
	
	private Net.InventoryItem selectitem;
    private Net.PartnerInfo selectpartner;
	
	private float nowCount = 0;
	private float maxCount = 0;
	
	void Awake()
	{
		BtnSet();
	}
	
	private void BtnSet()
	{
		GameObject btn = transform.FindChild( "BtnPanel" ).gameObject;
		SetChildBtn( btn );
		
		slider = transform.FindChild( "BtnPanel/Slider" ).GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Maps the slider's 0..1 onto 1..maxCount. With maxCount 5, value 0.5 gives 0.5*4 = 2, plus 1
	/// is 3; the int cast truncates, so only value 1 reaches 5.
	/// </summary>
	public void SliderChage()
	{
		float count = slider.value * (maxCount-1);
		count ++;
		nowCount = (int)count;
		transform.FindChild( "LabelPanel/Now" ).GetComponent<UILabel>().text = nowCount.ToString();
	}
	
	public override void DoingClick(GameObject go){
		if( go.name == "Close") {
			this.gameObject.SetActive( false );
		} else if( go.name == "OK" ) {
			SaleDoing();
		} else if( go.name == "SalePopupBefore" ) {
			ResetCount( false );
		} else if( go.name == "SalePopupNext" ) {
			ResetCount( true );
		}
	}
	
	/// <summary>
	/// Steps the amount by one and clamps it to 1..maxCount, then moves the slider to match, so the
	/// next SliderChage in Update gives back the same number. Example: maxCount 5, amount 3 sets
	/// the slider to (3-1)/4 = 0.5, which maps back to 3.
	/// </summary>
	private void ResetCount( bool add )
	{
		if( add ){
			if( nowCount >= maxCount ){
				nowCount = maxCount;
			}else{
				nowCount++;
			}
		}else{
			if( nowCount <= 1 ){
				nowCount = 1;
			}else{
				nowCount--;
			}
		}
		// Guards the division: with maxCount 1 the divisor would be 0, so the slider keeps its
		// value.
		if( maxCount > 1 ){
			slider.value = ((nowCount-1) / (maxCount-1));
		}
		
		transform.FindChild( "LabelPanel/Now" ).GetComponent<UILabel>().text = nowCount.ToString();
	}
	
	public void ResetItem( Net.InventoryItem selectitem )
	{
		this.selectitem = selectitem;
		maxCount = selectitem.Count;
		nowCount = maxCount;
		transform.FindChild( "LabelPanel/Now" ).GetComponent<UILabel>().text = nowCount.ToString();
		transform.FindChild( "LabelPanel/Max" ).GetComponent<UILabel>().text = maxCount.ToString();
		// nowCount equals maxCount at this point, so the ratio is 1 and the slider starts at its
		// full end.
		slider.value = (int)(nowCount/maxCount);
		
		// Without an entry in the item list, the icon, name, level and grade labels keep whatever
		// they showed before.
		if( gamemanager.Instance.itemlist.ContainsKey( selectitem.code ) == false ) return;
		Item selectitemdata = gamemanager.Instance.itemlist[ selectitem.code ];
		
		UITexture icon = transform.FindChild( "SelectItem/IconImage" ).GetComponent<UITexture>(); 
		icon.mainTexture = LoadTexture( "Icon/" + selectitemdata.iconfilename.ToLower()  );
		
		UILabel itemname = transform.FindChild( "SelectItem/Name" ).GetComponent<UILabel>();
		itemname.text = selectitemdata.name;
		
		UILabel itemLevel = transform.FindChild( "SelectItem/Level" ).GetComponent<UILabel>();
		
		// Both item types clear the level label and show it.
		if( selectitemdata.type == Item.ItemType.Etc ){
            itemLevel.text = string.Empty;
			itemLevel.gameObject.SetActive(true);
		}else{
            itemLevel.text = string.Empty;
            itemLevel.gameObject.SetActive(true);
		}
		
		UILabel itemgrade = transform.FindChild( "SelectItem/Grade" ).GetComponent<UILabel>();
		itemgrade.text = string.Empty;
		switch( (Item.GradeType)selectitemdata.grade ){
			case Item.GradeType.None :
				itemgrade.text = "--";
				break;
			case Item.GradeType.D :
				itemgrade.text = "D";
				break;
			case Item.GradeType.C :
				itemgrade.text = "C";
				break;
			case Item.GradeType.B :
				itemgrade.text = "B";
				break;
			case Item.GradeType.A :
				itemgrade.text = "A";
				break;
			case Item.GradeType.S :
				itemgrade.text = "S";
				break;
			case Item.GradeType.SS :
				itemgrade.text = "SS";
				break;
		}
        
		return;
	}
	
	private void SaleDoing()
	{
		Net.PacketInventoryItemRemoveReq packet = new Net.PacketInventoryItemRemoveReq();
		packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;

		packet.itemIDX = selectitem.id;

		
			// Codes from 100000 to 199999 give 1 after the integer division and are sent as
			// consumables; every other code is sent as Etc.
			if( selectitem.code / 100000  == 1 ){	// 소비아이템인 경우
				packet.ItemPos = (int)Net.InventoryItemType.Consumables;
			}else{
				packet.ItemPos = (int)Net.InventoryItemType.Etc;
			}
		
		packet.DeleteType = (int)Net.ItemDelType.seal;
		// The float amount is narrowed to short both for the packet and for
		// Shop_Trade.deleteCount.
		packet.count = (short)nowCount;
		Shop_Trade.deleteCount = (short)nowCount;
		Networker.Instance.mIOCPClient.send(packet);
	}

    private void SaleDoing_partner()
    {
        Net.PacketPartnerDelReq packet = new Net.PacketPartnerDelReq();
        Networker.Instance.mIOCPClient.send(packet);
    }
	void Update()
	{
		SliderChage();
	}
}
