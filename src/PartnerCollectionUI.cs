/*
 * Shows a popup that browses a partner collection by six grade tabs, with a list in Itembox2 and a
 * rotatable model preview in Itembox1. Init attaches a PartnerCollectionInventory and routes its
 * selection to CreatePartnerOBJ. BtnSet caches the tab toggles and labels. Open calls SetPage(0).
 * SetPage checks one tab, points the inventory at grade page+1, refills it and previews that
 * grade's first partner. A selected partner rebuilds the model and sets the name and grade sprite,
 * dragging the model rotates it, and the detail button opens a popup for the partner now shown.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class PartnerCollectionUI : GamePopupUI {
	
	/// <summary>
	/// Preview model; it is deleted and recreated on every CreatePartnerOBJ call.
	/// </summary>
	UIModel mUIModel;
	GameObject mPatnerObj;
	
	PartnerCollectionInventory mPartnerInventory;
	/// <summary>
	/// Partner now previewed. It stays null until CreatePartnerOBJ receives non-null data, and
	/// while null the detail button does nothing.
	/// </summary>
	PetData mPartnerData;
	
	/// <summary>
	/// Grade tabs View0 to View5. Array index i is the zero-based page, which SetPage maps to
	/// inventory grade i+1.
	/// </summary>
	UIToggle[] mGradePanel = new UIToggle[6];
	
	UILabel[] mGradeLabel = new UILabel[6];

	public override void Init() {
		
		// The inventory component is added at runtime to Itembox2 rather than fetched from it.
		mPartnerInventory = transform.FindChild("Itembox2").gameObject.AddComponent<PartnerCollectionInventory>();
		// Each item picked in the list reaches OnSelectPartnerData and so replaces the preview.
		mPartnerInventory.onSelectedItem = OnSelectPartnerData;
		
		// BtnSet runs before base.Init, so the tab arrays are filled before any later call that
		// indexes them.
		BtnSet();
		base.Init();
		
	}
	
	public override void OnTranslation()
	{
		base.OnTranslation ();
		
		// Only the title label is null-checked. Every other lookup here assumes its path exists
		// and would throw on GetComponent if it did not.
		if ( transform.FindChild("Title/Label") != null ) {
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100890);
		}
		
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
		
		// Label indices follow the tab order View0 to View5, so reordering the tabs means
		// reordering these keys.
		mGradeLabel[0].text = BiLocalization.Get(100984);
		mGradeLabel[1].text = BiLocalization.Get(100979);
		mGradeLabel[2].text = BiLocalization.Get(100980);
		mGradeLabel[3].text = BiLocalization.Get(100981);
		mGradeLabel[4].text = BiLocalization.Get(100982);
		mGradeLabel[5].text = BiLocalization.Get(100983);
		
		transform.FindChild("Itembox1/ModelStatus/Btn_Detailinfo/Label").GetComponent<UILabel>().text = BiLocalization.Get(100737); // 詳細資料
		
		//itembox2上面部分
		transform.FindChild("Itembox2/Item1/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		// Item1 through Item20 each get the same two captions, so a slot added to the prefab needs
		// its own pair of lines here.
		transform.FindChild("Itembox2/Item1/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item2/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item2/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item3/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item3/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		transform.FindChild("Itembox2/Item4/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item4/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		transform.FindChild("Itembox2/Item5/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item5/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		
		transform.FindChild("Itembox2/Item6/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item6/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		transform.FindChild("Itembox2/Item7/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item7/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item8/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item8/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item9/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item9/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		transform.FindChild("Itembox2/Item10/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item10/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);

		transform.FindChild("Itembox2/Item11/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item11/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item12/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item12/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item13/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item13/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item14/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item14/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item15/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item15/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		
		transform.FindChild("Itembox2/Item16/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item16/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item17/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item17/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item18/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item18/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
		transform.FindChild("Itembox2/Item19/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item19/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);		
		transform.FindChild("Itembox2/Item20/Lab_Bottom/Bot1").GetComponent<UILabel>().text = BiLocalization.Get(100358);
		transform.FindChild("Itembox2/Item20/Lab_Bottom/Bot2").GetComponent<UILabel>().text = BiLocalization.Get(100369);
	}
	
	void BtnSet() {
		//金幣和寶石
		var Asset =  transform.FindChild("Asset");
		
		SetChildBtn(Asset.gameObject);
		
		GameObject Gem = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject Gold = transform.FindChild("Asset/Gold/GoldButton").gameObject;
		// OnClick has no case for the Gem or Gold names, so these clicks are handled only by
		// base.OnClick.
		UIEventListenerSM.Get(Gem).onClick = this.OnClick;
		UIEventListenerSM.Get(Gold).onClick = this.OnClick;
		
		// Dragging on the model texture reaches OnDrag, which rotates the preview.
		UIEventListenerSM.Get(transform.FindChild("Itembox1/Model").gameObject).onDrag = this.OnDrag;
		UIEventListenerSM.Get(transform.FindChild("Itembox1/ModelStatus/Btn_Detailinfo").gameObject).onClick = this.OnClick;
		
		
		var mPartnerView = transform.FindChild("Asset/View");
		
		
		mGradePanel[0] = mPartnerView.FindChild("View0").GetComponent<UIToggle>();
		mGradePanel[1] = mPartnerView.FindChild("View1").GetComponent<UIToggle>();
		mGradePanel[2] = mPartnerView.FindChild("View2").GetComponent<UIToggle>();
		mGradePanel[3] = mPartnerView.FindChild("View3").GetComponent<UIToggle>();
		mGradePanel[4] = mPartnerView.FindChild("View4").GetComponent<UIToggle>();
		mGradePanel[5] = mPartnerView.FindChild("View5").GetComponent<UIToggle>();
		
		mGradeLabel[0] = mPartnerView.FindChild("View0/Label").GetComponent<UILabel>();
		mGradeLabel[1] = mPartnerView.FindChild("View1/Label").GetComponent<UILabel>();
		mGradeLabel[2] = mPartnerView.FindChild("View2/Label").GetComponent<UILabel>();
		mGradeLabel[3] = mPartnerView.FindChild("View3/Label").GetComponent<UILabel>();
		mGradeLabel[4] = mPartnerView.FindChild("View4/Label").GetComponent<UILabel>();
		mGradeLabel[5] = mPartnerView.FindChild("View5/Label").GetComponent<UILabel>();
		
		//階層按鈕
		var MaskBase = transform.FindChild("Asset/View");;
		// OnClick matches the name "View" and uses the listener's Count as the page to open.
		SetChildBtn(MaskBase.gameObject, "View");
	}
	
	public override void Open( ) {
		
		// SetPage runs before base.Open, so the inventory and preview already hold grade 1 when
		// the popup is shown.
		SetPage( 0 );
		
		base.Open();

	}
	
	public override void OnClick( GameObject go ) {
		// Count is read for every clicked object but is used only in the "View" case. There it
		// must lie in 0 to 5, because SetPage indexes the six-entry tab array with it.
		var count = UIEventListenerSM.Get(go).Count;
	
		switch( go.name ){
		
		case "View":
			SetPage( count );
			break;
			
		case "Btn_Detailinfo":
			// Without a previewed partner, for example when the open grade is empty, the detail
			// popup is not opened.
			if( mPartnerData != null ){
				CollectionPartnerDetailUI detailUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("CollectionPartnerDetailUI") as CollectionPartnerDetailUI;
				detailUI.InitItem( mPartnerData, null, string.Empty );
			}
			break;
		}
		
		// The base handler runs for every click, including those handled above.
		base.OnClick( go );
		
	}
	
	void OnSelectPartnerData( PetData partnerdata )
    {
        CreatePartnerOBJ( partnerdata );
    }
	
	/// <summary>
    /// 拖曳
    /// </summary>
    /// <param name="go">按钮</param>
    /// <param name="delta">偏移量</param>
	public override void OnDrag( GameObject go, Vector2 delta ) {

		switch( go.name ) {
		case "Model":
			if (mUIModel != null) {
				// The horizontal delta is negated before rotating. Vertical movement is ignored.
				mUIModel.Rotate(-delta.x);
            }
			break;
		}

		base.OnDrag( go, delta );

	}
	
	static Dictionary<string,int> tp;
	static Dictionary<string,int> tq;
	public void CreatePartnerOBJ( PetData data )
    {

        // Null data leaves the current model, labels and mPartnerData unchanged.
        if( data == null ) {
			return;
		}
		
		mPartnerData = data;
		// ResetModel nulls mUIModel, so the check below always passes and each call builds a fresh
		// UIModel on the Itembox1/Model texture.
		ResetModel( );
		
		string ModelName   = mPartnerData.EngName;
		
		if( mUIModel == null ) {
            Transform ModelBG = this.transform.FindChild("Itembox1/Model");
            mUIModel = UIModel.Create();
			mUIModel.Init( ModelBG.gameObject.GetComponent<UITexture>() );
		}

		// The partner's EngName is the model name passed to MakePetMode, along with the "idle01"
		// animation.
		mUIModel.MakePetMode(ModelName, "idle01", mPartnerData);
		
		ResetLabel( mPartnerData );    
    }
	
	/// <summary>
    /// 清除角色
    /// </summary>
	void ResetModel( ) {
		//角色
		UIModel.Delete( mUIModel );
    	mUIModel = null;
	}
	
	void ResetLabel( PetData data ) {
		//名稱
		transform.FindChild("Itembox1/ModelStatus/Label").GetComponent<UILabel>().text = data.Name;
		
		//稀有度
		string rarity = string.Empty;
		// Grades 1 to 6 map to D, C, B, A, S and SS. For example, grade 4 gives "A" and the sprite
		// "Bg_ClassA". Any other grade leaves rarity empty, which gives "Bg_Class".
		switch( data.Grade ) {
        case 1: { rarity = "D"; break; }
        case 2: { rarity = "C"; break; }
        case 3: { rarity = "B"; break; }
        case 4: { rarity = "A"; break; }
        case 5: { rarity = "S"; break; }
        case 6: { rarity = "SS"; break; }
        }
		
		string rarityClass = "Bg_Class" + rarity;
		transform.FindChild("Itembox1/ModelStatus/Grade").GetComponent<UISprite>().spriteName = rarityClass;	
    }
    
    /// <summary>
    /// 換頁
    /// </summary>
	void SetPage( int page ) {
        // All six tabs are cleared before one is checked. A page outside 0 to 5 throws only after
        // the clearing has already happened.
        for (int j = 0; j < mGradePanel.Length; ++j) {
			mGradePanel[j].value = false;
		}
		mGradePanel[page].value = true;	

		// The tab index is zero-based but the inventory grade is one-based. For example, page 2
		// selects grade 3.
		int newPage = page + 1;
		mPartnerInventory.mGrade = newPage;
		// The grade is set before Reset, so the rebuilt list reflects the new grade.
		mPartnerInventory.Reset();

		// 更換模型
		var partnerList = mPartnerInventory.CurrentPartnerList();
		// For an empty grade the previous model and mPartnerData stay in place, so the preview and
		// detail button still show a partner from the grade viewed before.
		if(partnerList.Count > 0)
		{
			// The first partner of the refreshed list becomes the default preview.
			var data = mPartnerInventory.CurrentPartnerList()[0];		//預設為第一個夥伴
			CreatePartnerOBJ(data);	
		}
		
	}
}
