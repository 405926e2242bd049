/*
 * Shows a popup for one partner: its 3D model, grade, level, stats, equipped items and three
 * skills, and lets the player raise the selected skill's level. There are two entry points.
 * InitItem with a PetData fills every label at once from catalogue data. InitItem with a
 * PartnerInfo stores the partner and sends an equipment-list request. OnRecivePacket then either
 * uses the cached partner info or requests it, and finally InitPartener rebuilds the info labels,
 * equipment slots, model and name in that order. mPartener, mPetData, selectskill_idx and
 * mLocalSkillLevel are shared by the click, refresh and packet handlers, and Init must run before
 * anything else because it caches the transforms these methods use.
 */
using System.Text;
using UnityEngine;
using Net;
using System.Collections.Generic;

public class PartnerDetailUI : UIContainer
{
	/// <summary>
	/// Pairs the caption written on one Btn_Kind button with the callback run when it is clicked;
	/// the array position is the button position.
	/// </summary>
	public class ButtonInfo
	{
		public string name;
		public onButtonEvent onButtonEvent;
		
		public ButtonInfo(string name, onButtonEvent onButtonEvent)
		{
			this.name = name;
			this.onButtonEvent = onButtonEvent;
		}
	}
	
	/// <summary>
	/// Receives the clicked button's label text, which OnClick reads from its Label child, not an
	/// index.
	/// </summary>
	public delegate void onButtonEvent(string buttonName);
	/// <summary>
	/// Set only by the first InitItem call that passes a non-null array; later calls leave it, and
	/// the visible buttons, unchanged.
	/// </summary>
	private  ButtonInfo[] mButtonInfo = null;
	
	/// <summary>
	/// The ModelStatus/Model transform; its UITexture is the render target handed to mUIModel, and
	/// its rotation is reset to zero by each InitItem.
	/// </summary>
	private Transform mCharacterParent;
	
	/// <summary>
	/// Created on the first CreatePartner call and reused after that; Close deletes it and sets it
	/// to null, so the next open makes a fresh one.
	/// </summary>
	private UIModel mUIModel;
	
	private UISprite mGrade;
	
	private UILabel mLabelInfo;
	private UILabel mLabelSkillName;				
	private UILabel mLabelSkillInfo;
	private PacketPartnerInfoAns mPartnerData = null;
	
	/// <summary>
	/// Holds up to three buttons, in the order Btn_0 to Btn_2. If a child is missing, later buttons
	/// move down one position here while their Count keeps the child number.
	/// </summary>
	private List<GameObject> mButton = new List<GameObject>();	
	
	public delegate void onCloseEvent();
	/// <summary>
	/// Invoked by Close and then cleared, so an assigned handler fires for a single close only.
	/// </summary>
	public onCloseEvent onClose = null;
	
	/// <summary>
	/// Selected skill slot, 0 to 2, used to index mSkillOBJ, SkillLV and SkillID; it is kept across
	/// InitItem calls and is read again when the level-up answer arrives.
	/// </summary>
	int selectskill_idx = 0;
	private GameObject[] mSkillOBJ = new GameObject[3];
	GameObject mButtonOBJ = null;
		/// <summary>
		/// Level of the selected skill at the moment the level-up request is sent, compared with
		/// the refreshed value when the answer comes back.
		/// </summary>
		short mLocalSkillLevel = 0;
	/// <summary>
	/// Null while the panel shows catalogue data; otherwise the owned partner whose Code, IDX, LV,
	/// AbilityLV and SkillLV drive the display and the network requests.
	/// </summary>
	PartnerInfo mPartener;
	
	/// <summary>
	/// Looks up child objects once and renames the clickable ones, so OnClick can route them by
	/// name, with their position kept in the listener Count.
	/// </summary>
	public override void Init()
	{
		Transform _BackBtn = transform.FindChild("Btn_back");
		// The back button keeps its own name, which OnClick matches directly.
		UIEventListenerSM.Get(_BackBtn.gameObject).onClick = OnClick;
		
		Transform _SubButton = transform.FindChild("Btn_Kind");
		if(_SubButton != null)
		{	
			for(int i=0;i<3;i++)
			{
				Transform _Button = _SubButton.FindChild("Btn_"+i);
				if(_Button != null)
				{
					mButton.Add(_Button.gameObject);
					// Giving all three buttons one shared name lets OnClick and OnTranslation
					// handle them in one case; their Btn_ number survives only in Count.
					_Button.gameObject.name = "Button";
					// Count is the index OnClick uses into mButtonInfo, so it must match the order
					// of the array passed to InitItem.
					UIEventListenerSM.Get(_Button.gameObject).Count = i;
					UIEventListenerSM.Get(_Button.gameObject).onClick = OnClick;
				}
			}	
		}	
		
		Transform _LevelUpBtn = transform.FindChild("Btn_LevelUp");
		if(_LevelUpBtn != null)
		{
			UIEventListenerSM.Get(_LevelUpBtn.gameObject).onClick = OnClick;
		}
		
		mCharacterParent = transform.FindChild("ModelStatus/Model");		
		// The same object serves as the render parent and the drag source, so dragging on the
		// model rotates it through OnDrag.
		UIEventListenerSM.Get(transform.FindChild("ModelStatus/Model").gameObject).onDrag += OnDrag;
		
		mCostLabel = transform.FindChild("Status/Gold/Gold_Count").GetComponent<UILabel>();
		// Stays empty until ResetNameLabel writes the partner's price.
		mCostLabel.text = string.Empty;
		
		mGrade = transform.FindChild("ModelStatus/Grade").GetComponent<UISprite>();
		// Hidden until one of the ResetInfoLabel overloads shows it with a grade sprite.
		mGrade.gameObject.SetActive(false);
		
		if(transform.FindChild("Info/Info")!=null)
		{
			mLabelInfo = transform.FindChild("Info/Info").GetComponent<UILabel>();
		}
		
		mLabelSkillName = transform.FindChild("Status/Lab_Skill").GetComponent<UILabel>();
		mLabelSkillInfo = transform.FindChild("Status/Lab_SkillWord").GetComponent<UILabel>();
		
		
		for(int i = 0; i < 3; i++)
		{
			// Nothing here checks for null, so the prefab must contain SkillTreeIcon0 to
			// SkillTreeIcon2 under Status/My_Skill.
			mSkillOBJ[i] = transform.FindChild("Status/My_Skill/SkillTreeIcon" + i).gameObject;
			// All icons share this name so OnClick needs one case; the slot number 0 to 2 goes
			// into Count and is passed on to SelectSkillIcon.
			mSkillOBJ[i].name = "SkillTreeIcon";
			UIEventListenerSM.Get(mSkillOBJ[i]).onClick = OnClick;
			UIEventListenerSM.Get(mSkillOBJ[i]).Count = i;
		}
		
		base.Init();
		
	}
	
	/// <summary>
	/// Writes localized captions into fixed label paths; most go through a "{0}:" format, so a
	/// returned text "X" is shown as "X:".
	/// </summary>
	public override void OnTranslation()
	{
		base.OnTranslation();
		
        transform.FindChild("Status/Lab_Info0").GetComponent<UILabel>().text = BiLocalization.Get(100991);
        transform.FindChild("Status/Lab_Info1").GetComponent<UILabel>().text = BiLocalization.Get(100985);
		
		string str0 = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100990)).ToString();		//힘
		transform.FindChild("Status/Name/Lab_StatusName0").GetComponent<UILabel>().text = str0;
		
		str0 = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100986)).ToString();		//민첩
		transform.FindChild("Status/Name/Lab_StatusName1").GetComponent<UILabel>().text = str0;
		
		str0 = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100717)).ToString();		//지능
		transform.FindChild("Status/Name/Lab_StatusName2").GetComponent<UILabel>().text = str0;
		
		// This caption and the one for Lab_StatusName5 are written as returned, with no colon
		// appended.
		transform.FindChild("Status/Name/Lab_StatusName3").GetComponent<UILabel>().text = BiLocalization.Get(100301);	//체력
		
		str0 = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100720)).ToString();		//치명
		transform.FindChild("Status/Name/Lab_StatusName4").GetComponent<UILabel>().text = str0;
		
		transform.FindChild("Status/Name/Lab_StatusName5").GetComponent<UILabel>().text = BiLocalization.Get(201141);	//공격
		
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100231)).ToString();		//방어
		transform.FindChild("Status/Name/Lab_StatusName6").GetComponent<UILabel>().text = str0;
		
			
		str0 = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100779)).ToString();		//회피
		transform.FindChild("Status/Name/Lab_StatusName7").GetComponent<UILabel>().text = str0;
			
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100989)).ToString();		//생명
		transform.FindChild("Status/Name/Lab_StatusName8").GetComponent<UILabel>().text = str0;
		
		
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100778)).ToString();		//화속성
		transform.FindChild("Status/Name/Lab_StatusName9").GetComponent<UILabel>().text = str0;
		
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100775)).ToString();
		transform.FindChild("Status/Name/Lab_StatusName10").GetComponent<UILabel>().text = str0;
		
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100777)).ToString();
		transform.FindChild("Status/Name/Lab_StatusName11").GetComponent<UILabel>().text = str0;
		
		str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(100774)).ToString();
		transform.FindChild("Status/Name/Lab_StatusName12").GetComponent<UILabel>().text = str0;
        
        
        str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(114040)).ToString();		//빛속성
		transform.FindChild("Status/Name/Lab_StatusName13").GetComponent<UILabel>().text = str0;
        
        str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(114087)).ToString();		//어둠속성
		transform.FindChild("Status/Name/Lab_StatusName14").GetComponent<UILabel>().text = str0;
        
        str0 = new StringBuilder().AppendFormat("{0}:",BiLocalization.Get(114181)).ToString();		//대지
					transform.FindChild("Status/Name/Lab_StatusName15").GetComponent<UILabel>().text = str0;
				
				str0 = new StringBuilder().AppendFormat("{0}:" ,BiLocalization.Get(114134)).ToString();		//바람
					transform.FindChild("Status/Name/Lab_StatusName16").GetComponent<UILabel>().text = str0;
                	
				str0 = new StringBuilder().AppendFormat("{0}:" ,BiLocalization.Get(201258)).ToString();
					transform.FindChild("Status/Name/Lab_StatusName17").GetComponent<UILabel>().text = str0;
				
				str0 = new StringBuilder().AppendFormat("{0}:" ,BiLocalization.Get(201259)).ToString();		//승급제	
				// The level-up button label is optional, and the lookup is skipped when the prefab
				// has none.
				if(transform.FindChild("Btn_LevelUp/Label") != null)
				{
					transform.FindChild("Btn_LevelUp/Label").GetComponent<UILabel>().text = str0;
				}
		
		// Only children renamed to "Button" by Init get this shared caption. InitItem writes
		// ButtonInfo names into the same labels, so whichever of the two runs last decides the
		// text.
		if(transform.FindChild("Btn_Kind")!=null)
		{
			for(int i=0;i<transform.FindChild("Btn_Kind").GetChildCount();i++)
			{
				if(transform.FindChild("Btn_Kind").GetChild(i).name != "Button")
					continue;
				
				transform.FindChild("Btn_Kind").GetChild(i).FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100217);
			}
		}
	}
	
	/// <summary>
	/// Only drags on the object named Model rotate the preview, and the horizontal delta is
	/// negated, so a drag of +10 on x passes -10 to Rotate.
	/// </summary>
	public override void OnDrag(GameObject go, Vector2 delta)
	{
		if(go.name == "Model")
		{
			mUIModel.Rotate(-delta.x);
		}
		
		base.OnDrag(go, delta);
	}
	
	
	/// <summary>
	/// First clears all four Equip slots to a placeholder icon with empty grade, level and name. It
	/// then fills one slot per item in the shared partnerItemList, choosing the slot by partstype:
	/// 5 goes to Equip0, 6 or 7 to Equip1, 8 to Equip2, 9 to Equip3, and other types are not shown.
	/// When two items map to the same slot, the later one in the list overwrites the earlier one.
	/// </summary>
	private void ResetEQItem()
	{
		for(int i = 0; i < 4; i++)
		{
            Transform _EQ = transform.FindChild("Equip" + i);
            if (_EQ != null)
            {
                UITexture _Texture = _EQ.FindChild("Texture").GetComponent<UITexture>();
                UISprite _Grade = _EQ.FindChild("Grade").GetComponent<UISprite>();
                UILabel _Level = _EQ.FindChild("Lab_Top/Level").GetComponent<UILabel>();
                UILabel _Name = _EQ.FindChild("Lab_Top/Name").GetComponent<UILabel>();

                _Texture.mainTexture = LoadTexture("Icon/NoneIcon");
                _Grade.spriteName = string.Empty;
                _Level.text = string.Empty;
                _Name.text = string.Empty;
            }
		}
		// Walks the shared list in NetDataManager; each entry's code indexes gamemanager's item
		// table for the name, grade, icon and maxLevel.
		for(int i = 0; i < NetDataManager.Instance.partnerItemList.Count; i++)
		{
			int type = 0;
			int job = 0;
			
			Item itemInfo = gamemanager.Instance.itemlist[ NetDataManager.Instance.partnerItemList[i].code ];
			
			if(NetDataManager.Instance.partnerItemList[i] != null)
			{
				Item item = gamemanager.Instance.itemlist[ NetDataManager.Instance.partnerItemList[i].code ];
				type = (int)(item.partstype);
				job = (int)(item.ownerjob);
				
				string grade = string.Empty;
				// The grade sprite name comes from gamemanager for the item's grade and is applied
				// to whichever slot is chosen below.
				grade = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
				
				if(type == 5) //millitary
				{
					GameObject equip0 = transform.FindChild("Equip0").gameObject;
					
					UILabel name0 = equip0.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name0.text = itemInfo.name.ToString();
					
					UILabel level0 = equip0.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
					level0.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
					
					UISprite gradeImg0 = equip0.transform.FindChild("Grade").GetComponent<UISprite>();
					gradeImg0.spriteName = grade;
					
					UITexture texture0 = equip0.transform.FindChild("Texture").GetComponent<UITexture>();
					texture0.mainTexture = LoadTexture("Icon/"+item.iconfilename);
					
					// Replaces the plain number written above. Level 0 gives an empty label; below
					// maxLevel it gives "+level"; equal to maxLevel it gives "+Max"; above it
					// gives "+Max" plus the excess. For example, maxLevel 10 and ItemLV 12 give
					// "+Max2".
					if(NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if(item.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level0.text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if(item.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level0.text = "+Max";
						}
						else
						{
							int overValue = NetDataManager.Instance.partnerItemList[i].ItemLV-item.maxLevel;
							level0.text = new StringBuilder().AppendFormat("+Max{0}",overValue).ToString();
						}
					}
					else
					{
						level0.text = string.Empty;
					}
				}
				else if(type == 6 || type ==7) //wear
				{
					GameObject equip1 = transform.FindChild("Equip1").gameObject;
					
					UILabel name1 = equip1.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name1.text = itemInfo.name.ToString();
					
					UILabel level1 = equip1.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
					level1.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
					
					UISprite gradeImg1 = equip1.transform.FindChild("Grade").GetComponent<UISprite>();
					gradeImg1.spriteName = grade;
					
					UITexture texture1 = equip1.transform.FindChild("Texture").GetComponent<UITexture>();
					texture1.mainTexture = LoadTexture("Icon/"+item.iconfilename);
					
					if(NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if(item.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level1.text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if(item.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level1.text = "+Max";
						}
						else
						{
							int overValue = NetDataManager.Instance.partnerItemList[i].ItemLV-item.maxLevel;
							level1.text = new StringBuilder().AppendFormat("+Max{0}",overValue).ToString();
						}
					}
					else
					{
						level1.text = string.Empty;
					}
				}
				else if(type == 8) //access
				{
					GameObject equip2 = transform.FindChild("Equip2").gameObject;
					
					UILabel name2 = equip2.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name2.text = itemInfo.name.ToString();
					
					UILabel level2 = equip2.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
					level2.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
					
					
					UISprite gradeImg = equip2.transform.FindChild("Grade").GetComponent<UISprite>();
					gradeImg.spriteName = grade;
					
					UITexture texture2 = equip2.transform.FindChild("Texture").GetComponent<UITexture>();
					texture2.mainTexture = LoadTexture("Icon/"+item.iconfilename);
					
					if(NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if(item.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level2.text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if(item.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level2.text = "+Max";
						}
						else
						{
							int overValue = NetDataManager.Instance.partnerItemList[i].ItemLV-item.maxLevel;
							level2.text = new StringBuilder().AppendFormat("+Max{0}",overValue).ToString();
						}
					}
					else
					{
						level2.text = string.Empty;
					}
				}
				else if(type == 9) //useritem
				{
					GameObject equip3 = transform.FindChild("Equip3").gameObject;
					

					UILabel name3 = equip3.transform.FindChild("Lab_Top/Name").GetComponent<UILabel>();
					name3.text = itemInfo.name.ToString();
					
					UILabel level3 = equip3.transform.FindChild("Lab_Top/Level").GetComponent<UILabel>();
					level3.text = NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
					
					UISprite gradeImg = equip3.transform.FindChild("Grade").GetComponent<UISprite>();
					gradeImg.spriteName = grade;
					
					UITexture texture3 = equip3.transform.FindChild("Texture").GetComponent<UITexture>();
					texture3.mainTexture = LoadTexture("Icon/"+item.iconfilename);
					
					if(NetDataManager.Instance.partnerItemList[i].ItemLV != 0)
					{
						if(item.maxLevel > NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level3.text = "+" + NetDataManager.Instance.partnerItemList[i].ItemLV.ToString();
						}
						else if(item.maxLevel == NetDataManager.Instance.partnerItemList[i].ItemLV)
						{
							level3.text = "+Max";
						}
						else
						{
							int overValue = NetDataManager.Instance.partnerItemList[i].ItemLV-item.maxLevel;
							level3.text = new StringBuilder().AppendFormat("+Max{0}",overValue).ToString();
						}
					}
					else
					{
						level3.text = string.Empty;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing until a ResetInfoLabel overload has set mPetData. Otherwise it stores the slot,
	/// moves the Select marker onto that icon's local position, and refreshes the price button and
	/// the skill text for that slot.
	/// </summary>
	private void SelectSkillIcon(int index)
	{
		if(mPetData != null)
		{
			selectskill_idx = index;
			
			Transform _Select = transform.FindChild("Status/My_Skill/Select");
			_Select.localPosition = mSkillOBJ[index].transform.localPosition;
			
			UpdateSkillLevelUpBtn(selectskill_idx);
			UpdateSkillLabel(selectskill_idx);
		}
	}
	
	/// <summary>
	/// The button starts hidden and is shown only for an owned partner whose skill level is below
	/// AbilityLV and whose skill record exists. The price is price + (lv-1)*UpPrice; for example,
	/// price 100, UpPrice 50 and lv 3 give 200.
	/// </summary>
	private void UpdateSkillLevelUpBtn(int index)
	{
		Transform _LevelUpBtn = transform.FindChild("Btn_LevelUp");
		if(_LevelUpBtn != null)
		{
			_LevelUpBtn.gameObject.SetActive(false);
			if(mPetData != null)
			{
				int lv = 1;
				
				if(mPartener != null)
				{
					lv = mPartener == null ? 1 : mPartener.SkillLV[index];
					if(lv < mPartener.AbilityLV)
					{
						_LevelUpBtn.gameObject.SetActive(true);
						
						// This lookup passes only the skill ID, unlike the level-qualified lookups
						// elsewhere, so the price uses whatever record the ID alone returns.
						PatnerActiveSkillData _Data = DataLoader.m_PatnerActiveSkillDataList.GetData(mPetData.SkillID[index]);
						if(_Data == null)
						{
							_LevelUpBtn.gameObject.SetActive(false);
							return;
						}
						int _Price = _Data.price + ((lv-1)*_Data.UpPrice);
						
						_LevelUpBtn.FindChild("Lab_Count").GetComponent<UILabel>().text = _Price.ToString();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Both labels are cleared first, so a missing skill record leaves them blank. The level is 1
	/// for catalogue data, otherwise the partner's SkillLV for the slot, and it selects which skill
	/// record is read.
	/// </summary>
	private void UpdateSkillLabel(int index)
	{
		mLabelSkillName.text = string.Empty;
		mLabelSkillInfo.text = string.Empty;
		
		if(mPetData != null)
		{
			int lv = mPartener == null ? 1 : mPartener.SkillLV[index];
			PatnerActiveSkillData _Data = DataLoader.m_PatnerActiveSkillDataList.GetData(mPetData.SkillID[index], lv);
			if(_Data == null)
				return;
			
			
			StringBuilder _SB = new StringBuilder();	
			string buff0 = string.Empty;
			
			string.Format("{0:0.0}", _Data.BuffValue[0]);
			// Each buff value becomes a one-decimal string only when it is nonzero; for example,
			// 2.5 gives "2.5" and 0 stays empty.
			if(_Data.BuffValue[0] != 0)
			{
				buff0 = string.Format("{0:0.0}", _Data.BuffValue[0]);
			}
			
			string buff1 = string.Empty;
			if(_Data.BuffValue[1] != 0)
			{
				buff1 = string.Format("{0:0.0}", _Data.BuffValue[1]);
			}
			
			string buff2 = string.Empty;
			if(_Data.BuffValue[2] != 0)
			{
				buff2 = string.Format("{0:0.0}", _Data.BuffValue[2]);
			}
			
			// Arguments are passed in order: Damage first when it is nonzero, then buffs up to the
			// first empty one. With Damage 120 and buffs 2.5, 0, 3, the arguments are (120,
			// "2.5"), and the third buff is dropped. SkillText must use no placeholder beyond the
			// arguments passed, or AppendFormat throws a FormatException.
			if(_Data.Damage != 0)
			{
				if(string.IsNullOrEmpty(buff0))
					_SB.AppendFormat(mPetData.SkillText[index], _Data.Damage);
				else if(string.IsNullOrEmpty(buff1))
					_SB.AppendFormat(mPetData.SkillText[index], _Data.Damage, buff0);
				else if(string.IsNullOrEmpty(buff2))
					_SB.AppendFormat(mPetData.SkillText[index], _Data.Damage, buff0, buff1);
				else
 					_SB.AppendFormat(mPetData.SkillText[index], _Data.Damage, buff0, buff1, buff2);
			}
			else
			{
				if(string.IsNullOrEmpty(buff0))
					_SB.AppendFormat(mPetData.SkillText[index]);
				else if(string.IsNullOrEmpty(buff1))
					_SB.AppendFormat(mPetData.SkillText[index], buff0);
				else if(string.IsNullOrEmpty(buff2))
					_SB.AppendFormat(mPetData.SkillText[index], buff0, buff1);
				else
 					_SB.AppendFormat(mPetData.SkillText[index], buff0, buff1, buff2);				
			}
			// Produces text of the form "Lv 3 " followed by the skill name, using the same level
			// that chose the record.
			mLabelSkillName.text = "Lv " + lv + " " + _Data.SkillName;
			mLabelSkillInfo.text = _SB.ToString();
		}
	}
	
	/// <summary>
	/// Routes clicks by object name. Count is read for every object but is meaningful only for the
	/// Button and SkillTreeIcon cases, where Init set it.
	/// </summary>
	public override void OnClick(GameObject go)
	{

		int i = UIEventListenerSM.Get(go).Count;


		
		switch(go.name)
		{
		case "Button":
			UILabel label = go.transform.FindChild("Label").GetComponent<UILabel>();
			// The callback receives the button's current caption; the popup then closes, so the
			// callback runs before ClosePopUpPopUp.
			mButtonInfo[i].onButtonEvent(label.text);
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			break;
						
		case "Btn_back":
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			break;
		
		case "SkillTreeIcon":
			SelectSkillIcon(i);
			break;
		
		case "Btn_LevelUp":
			// Level-up works only for an owned partner. The current level is saved so the answer
			// handler can tell whether the cached value has already risen.
			if(mPartener != null)
			{
				mLocalSkillLevel = mPartener.SkillLV[selectskill_idx];

			
				PacketPartnerSkillLvUpReq _Packet = new PacketPartnerSkillLvUpReq();
				_Packet.PartnerIDX = mPartener.IDX;
				// The server position is one-based, so slot 0 is sent as 1 and slot 2 as 3.
				_Packet.SkillPosition = (byte)(selectskill_idx+1);
				Debug.Log("PartnerDetailUI => PacketPartnerSkillLvUpReq!! mLocalSkillLevel(" + mLocalSkillLevel + ") , IDX : " + _Packet.PartnerIDX + ", SkillPos : " + _Packet.SkillPosition);
				Networker.Instance.mIOCPClient.send(_Packet);
			}
			break;
		}

		
		// Runs after every case, including those that have just closed the popup.
		base.OnClick(go);
	}
	
	
	/// <summary>
	/// The close handler runs before the model is deleted, and it is cleared so it cannot fire
	/// again on a later close.
	/// </summary>
	public override void Close()
	{
		if(onClose != null)
		{
			onClose();
		}				
		
		onClose = null;
		
		if(mUIModel != null)
		{
			UIModel.Delete(mUIModel);
			mUIModel = null;
		}
		
		base.Close();
	}
	
	/// <summary>
	/// Requires mPartener. It reloads mPetData from the partner's Code, then writes the level,
	/// grade, stat labels, skill selection and skill icons.
	/// </summary>
	private void ResetInfoLabel()
	{
		mPetData = DataLoader.m_PetDataList.GetData(mPartener.Code);
		
		int lev = mPartener.AbilityLV;
		
		mGrade.gameObject.SetActive(true);
		
		if(transform.FindChild("ModelStatus/LV/Number")!=null)
		{
			// Levels below 10 use one digit sprite. Otherwise a tens sprite and a units sprite are
			// used; for example, 27 shows sprites for 2 and 7.
			if(lev < 10)
			{
				transform.FindChild("ModelStatus/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(lev);
				transform.FindChild("ModelStatus/LV/Number/Lev2").gameObject.SetActive(false);
			}
			else
			{
				int tenth = (lev/10);
				int units = (lev%10);
				
				transform.FindChild("ModelStatus/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(tenth);
				transform.FindChild("ModelStatus/LV/Number/Lev2").gameObject.SetActive(true);
				transform.FindChild("ModelStatus/LV/Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(units);
			}
		}
		else if(transform.FindChild("ModelStatus/LV")!=null
			&& transform.FindChild("ModelStatus/LV").GetComponent<UILabel>()!=null)
		{
			transform.FindChild("ModelStatus/LV").GetComponent<UILabel>().text = "LV" + mPartener.AbilityLV;	
		}
		
		// Grades 0 to 6 map to a background sprite, with 0 giving none; any other value leaves the
		// previous sprite in place.
		switch(mPetData.Grade)
		{
		case 0:
			mGrade.spriteName = string.Empty;
			break;
		case 1:
			mGrade.spriteName = "Bg_ClassD";
			break;
		case 2:
			mGrade.spriteName = "Bg_ClassC";
			break;
		case 3:
			mGrade.spriteName = "Bg_ClassB";
			break;
		case 4:
			mGrade.spriteName = "Bg_ClassA";
			break;
		case 5:
			mGrade.spriteName = "Bg_ClassS";
			break;
		case 6:
			mGrade.spriteName = "Bg_ClassSS";
			break;
		}
		
		// Every child of Status/Status gets its text rewritten. Children whose names match no case
		// get an empty string, and each child must carry a UILabel.
		GameObject statusParent = transform.FindChild("Status/Status").gameObject;
		
		for(int i=0;i<statusParent.transform.childCount;i++)
		{
			GameObject status = statusParent.transform.GetChild(i).gameObject;
			if(status != null)
			{
				UILabel goLabel = status.GetComponent<UILabel>();
				
				string str = string.Empty;
				
				string key = status.name;
				
				switch(key)
				{
				case "Lab_Status0":	//runStyle
					
                // Style values 1 to 4 map to localized text; any other value leaves the label
                // empty.
                if(mPetData.Style == 1)  //근접
                {   
                    str = BiLocalization.Get(100354);
                }else
                if(mPetData.Style == 2) //원거리
                {    
                    str = BiLocalization .Get(100355);
                }else
                if(mPetData.Style == 3) //보조
                {
                    str = BiLocalization.Get(100356);
                }else
                if(mPetData.Style == 4)
                {
                    str = BiLocalization.Get(100357);
                }
					break;
				case "Lab_Status1":	//atk property
                    str = SetAtkAtt(mPetData.AtkAtt);
					
					break;
				case "Lab_Status13"://str
                    // Numeric stats are computed by UIBehaviour.PartnerStatus from the owned
                    // partner, so they can include whatever that method adds beyond catalogue
                    // values.
                    str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Str).ToString();
					break;
				case "Lab_Status14"://dex
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Dex).ToString();
					break;			
				case "Lab_Status16"://int
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Int).ToString();
					break;		
				case "Lab_Status15"://vit
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Vit).ToString();
					break;		
				case "Lab_Status2"://
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Atk).ToString();
					break;
				case "Lab_Status4":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Cri).ToString();
					break;
				case "Lab_Status3":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Def).ToString();
					break;
				case "Lab_Status5":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Life).ToString();
					break;
				case "Lab_Status6":	//회피
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Dod).ToString();
					break;
				case "이동속도":
					break;
				case "Lab_Status7":
                        str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Fire).ToString();
					break;
				case "Lab_Status9":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Ice).ToString();
					break;
				case "Lab_Status11":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Thunder).ToString();
					break;
				case "Lab_Status8":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Nature).ToString();
					break;
				case "Lab_Status10":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Holy).ToString();
					break;	
				case "Lab_Status12":
					str = UIBehaviour.PartnerStatus(mPartener,E_PARTNERINFO.Dark).ToString();
					break;
				case "Lab_Status17":	//main
					// Main stat values outside the four handled enum members leave the label
					// empty.
					if(mPetData.eMainStats == PetData.E_MAIN_STAT.Strong)
					{
						str = BiLocalization.Get(100724);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Dex)
					{
						str = BiLocalization.Get(100723);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Vit)
					{
						str = BiLocalization.Get(100722);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Int)
					{
						str = BiLocalization.Get(100721);
					}
					break;
				}
				goLabel.text = str;
			}
		}
		
		
		
		
		
		
		// The highlight and description are refreshed before the icon loop below. A skill without
		// data only has its icon hidden here, and UpdateSkillLabel leaves its labels empty.
		SelectSkillIcon(selectskill_idx);
		
		// Writes the level caption for every slot and loads its icon from the record for that ID
		// and level; a slot with no record has its icon object deactivated.
		for(int i = 0; i < mSkillOBJ.Length; i++)
		{
			int lv = mPartener == null? 1 :  mPartener.SkillLV[i];
			mSkillOBJ[i].transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = "LV " + lv;
			
			PatnerActiveSkillData _Data = DataLoader.m_PatnerActiveSkillDataList.GetData(mPetData.SkillID[i], lv);
			if(_Data != null)
			{
				mSkillOBJ[i].transform.FindChild("Skill").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + _Data.IconName);
			}
			else
			{
				mSkillOBJ[i].SetActive(false);
			}
			
		}
	}
	
	
	/// <summary>
	/// Fills the same labels from catalogue data alone. The level is fixed at 1, stats are computed
	/// from the PetData, and skill levels read 1 because InitItem clears mPartener first. Unlike
	/// the other overload it has no plain-label fallback, so if ModelStatus/LV exists it must
	/// contain the Number digit sprites.
	/// </summary>
	private void ResetInfoLabel(PetData petData)
	{
        //임시 1레벨 아이템수치
		int lev = 1;
		mPetData = petData;
        
		mGrade.gameObject.SetActive(true);
		
		if(transform.FindChild("ModelStatus/LV")!=null)
		{
			if(lev < 10)
			{
				transform.FindChild("ModelStatus/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(lev);
				transform.FindChild("ModelStatus/LV/Number/Lev2").gameObject.SetActive(false);
			}
			else
			{
				int tenth = (lev/10);
				int units = (lev%10);
				
				transform.FindChild("ModelStatus/LV/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(tenth);
				transform.FindChild("ModelStatus/LV/Number/Lev2").gameObject.SetActive(true);
				transform.FindChild("ModelStatus/LV/Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(units);
			}
		}
		
		// Uses the same grade-to-sprite mapping as the owned-partner overload.
		switch(petData.Grade)
		{
		case 0:
			mGrade.spriteName = string.Empty;
			break;
		case 1:
			mGrade.spriteName = "Bg_ClassD";
			break;
		case 2:
			mGrade.spriteName = "Bg_ClassC";
			break;
		case 3:
			mGrade.spriteName = "Bg_ClassB";
			break;
		case 4:
			mGrade.spriteName = "Bg_ClassA";
			break;
		case 5:
			mGrade.spriteName = "Bg_ClassS";
			break;
		case 6:
			mGrade.spriteName = "Bg_ClassSS";
			break;
		}
		
		GameObject statusParent = transform.FindChild("Status/Status").gameObject;
		
		for(int i=0;i<statusParent.transform.childCount;i++)
		{
			GameObject status = statusParent.transform.GetChild(i).gameObject;
			if(status != null)
			{
				UILabel goLabel = status.GetComponent<UILabel>();
				
				string str = string.Empty;
				
				string key = status.name;
				
				switch(key)
				{
				case "Lab_Status0":	//runStyle
					if(mPetData.Style == 1)  //근접
                {   
                    str = BiLocalization.Get(100354);
                }else
                if(mPetData.Style == 2) //원거리
                {    
                    str = BiLocalization .Get(100355);
                }else
                if(mPetData.Style == 3) //보조
                {
                    str = BiLocalization.Get(100356);
                }else
                if(mPetData.Style == 4)
                {
                    str = BiLocalization.Get(100357);
                }
					break;
				case "Lab_Status1":	//atk property
					str = SetAtkAtt(mPetData.AtkAtt);
					
					break;
				case "Lab_Status13"://str
                    str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Str).ToString();
					break;
				case "Lab_Status14"://dex
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Dex).ToString();
					break;			
				case "Lab_Status16"://int
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Int).ToString();
					break;		
				case "Lab_Status15"://vit
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Vit).ToString();
					break;		
				case "Lab_Status2":	//atk
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Atk).ToString();
					break;
				case "Lab_Status4":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Cri).ToString();
					break;
				case "Lab_Status3":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Def).ToString();
					break;
				case "Lab_Status5":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Life).ToString();
					break;
				case "Lab_Status6":	//dod
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Dod).ToString();
					break;
				case "이동속도":
					break;
				case "Lab_Status7":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Fire).ToString();
					break;
				case "Lab_Status9":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Ice).ToString();
					break;
				case "Lab_Status11":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Thunder).ToString();
					break;
				case "Lab_Status8":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Nature).ToString();
					break;
				case "Lab_Status10":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Holy).ToString();
					break;	
				case "Lab_Status12":
					str = UIBehaviour.PartnerStatus(mPetData,E_PARTNERINFO.Dark).ToString();
					break;
				case "Lab_Status17":	//mainstatus
					if(mPetData.eMainStats == PetData.E_MAIN_STAT.Strong)
					{
						str = BiLocalization.Get(100724);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Dex)
					{
						str = BiLocalization.Get(100723);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Vit)
					{
						str = BiLocalization.Get(100722);
					}
					else if(mPetData.eMainStats == PetData.E_MAIN_STAT.Int)
					{
						str = BiLocalization.Get(100721);
					}
					break;
				}
				goLabel.text = str;
			}
		}
		
		
		// Runs after mPetData is assigned above. With mPartener null, the level-up button stays
		// hidden and the skill text uses level 1.
		SelectSkillIcon(selectskill_idx);
		
		for(int i = 0; i < mSkillOBJ.Length; i++)
		{
			int lv = mPartener == null? 1 :  mPartener.SkillLV[i];
			mSkillOBJ[i].transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = "LV " + lv;
			
			PatnerActiveSkillData _Data = DataLoader.m_PatnerActiveSkillDataList.GetData(mPetData.SkillID[i], lv);
			if(_Data != null)
			{
				mSkillOBJ[i].transform.FindChild("Skill").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + _Data.IconName);
			}
			else
			{
				mSkillOBJ[i].SetActive(false);
			}
			
		}
	}
	
	
	
	
	/// <summary>
	/// Maps attack attribute values 0 to 6 to localized text; any other value returns an empty
	/// string.
	/// </summary>
	private string SetAtkAtt(int value)
	{
		string str = string.Empty;
		switch(value)
		{
		case 0:
			str= BiLocalization.Get(100471);
			break;
		case 1:
			str= BiLocalization.Get(100472);
			break;
		case 2:
			str= BiLocalization.Get(100473);
			break;
		case 3:
			str= BiLocalization.Get(100474);
			break;
		case 4:
			str= BiLocalization.Get(100475);
			break;
		case 5:
			str= BiLocalization.Get(100476);
			break;
		case 6:
			str= BiLocalization.Get(100477);
			break;
		}
		return str;
	}
	
	/// <summary>
	/// Shows the catalogue name plus an enhancement suffix, using the same rule as the equipment
	/// slots. LV 0 adds nothing, and maxLevel 5 with LV 7 gives "+Max2". The catalogue price goes
	/// into the gold label.
	/// </summary>
	private void ResetNameLabel()
	{	
		PetData petData = DataLoader.m_PetDataList.GetData(mPartener.Code);
		
		string strPetName = string.Empty;
		if (mPartener.LV!=0)
			{
			if(petData.maxLevel > mPartener.LV)
				{
					strPetName = new StringBuilder().AppendFormat("+{0}",(int)mPartener.LV).ToString();
				}		
			else if(petData.maxLevel == mPartener.LV)
				{
					strPetName="+Max";
				}
			else 
				{
					int overValue=mPartener.LV-petData.maxLevel;
					strPetName = new StringBuilder().AppendFormat("+Max{0}",overValue).ToString();
				}
			}
		else 
			{
				strPetName = string.Empty;
			}
		
		transform.FindChild("Status/Gold/Gold_Count").GetComponent<UILabel>().text = petData.Price.ToString();
		transform.FindChild("ModelStatus/Lab_PartnerName").GetComponent<UILabel>().text = petData.Name +strPetName;
	}
	
	/// <summary>
	/// The catalogue version shows the bare name with no suffix, since there is no owned level.
	/// </summary>
	private void ResetNameLabel(PetData petData)
	{			
		transform.FindChild("Status/Gold/Gold_Count").GetComponent<UILabel>().text = petData.Price.ToString();
		transform.FindChild("ModelStatus/Lab_PartnerName").GetComponent<UILabel>().text = petData.Name;
	}
				
	private UILabel mCostLabel;
	
	/// <summary>
	/// Builds the preview from the catalogue EngName with the "idle01" animation, passing the owned
	/// partner so MakePetMode receives its instance data.
	/// </summary>
	private void CreatePartner()
	{			
		
		PetData petData = DataLoader.m_PetDataList.GetData(mPartener.Code);

		string name = petData.EngName;
		
		if(mUIModel == null)
		{
			mUIModel = UIModel.Create();
			mUIModel.Init(mCharacterParent.GetComponent<UITexture>());
		}
		
		mUIModel.MakePetMode(name, "idle01", mPartener);
	}
	
	/// <summary>
	/// Same as the owned version, but hands MakePetMode the catalogue entry instead of a
	/// PartnerInfo.
	/// </summary>
	private void CreatePartner(PetData petData)
	{			
		string name = petData.EngName;
		
		if(mUIModel == null)
		{
			mUIModel = UIModel.Create();
			mUIModel.Init(mCharacterParent.GetComponent<UITexture>());
		}
		mUIModel.MakePetMode(name, "idle01", petData);
	}
	
	
	/// <summary>
	/// Displays a catalogue partner without any network traffic; mPartener is cleared first so
	/// skill levels read 1 and the level-up button stays hidden. On the first non-null array, all
	/// buttons are hidden and then one is shown per non-null entry at the same position, so the
	/// array must be no longer than mButton. With both arrays null, every button is hidden.
	/// </summary>
	public void InitItem(PetData partner, ButtonInfo[] buttonInfo, string info="")
	{
		mPartener = null;
		if(mButtonInfo == null && buttonInfo != null)
		{
			mButtonInfo = buttonInfo;
                		
			for(int i=0;i<mButton.Count;i++)
			{
				mButton[i].SetActive(false);
			}
			
			for(int i=0;i<buttonInfo.Length;i++)
			{
				if(buttonInfo[i] == null)
					continue;
				
				mButton[i].SetActive(true);
				
				UILabel label = mButton[i].transform.FindChild("Label").GetComponent<UILabel>();
				label.text = buttonInfo[i].name;			
			}
		}
		else if(buttonInfo == null && mButtonInfo == null)
		{
			for(int i=0;i<mButton.Count;i++)
			{
				mButton[i].SetActive(false);
			}
		}
		
		
        if (mLabelInfo != null)
        {
            mLabelInfo.text = info;
            mLabelInfo.text = string.Empty;
        }
		// The Info object is shown only when info is non-empty; the default empty string hides it.
		Transform _InfoLabel = transform.FindChild("Info");
		if(_InfoLabel != null)
		{
			if(info==string.Empty)
			{
				_InfoLabel.gameObject.SetActive(false);
			}
			else
			{
				_InfoLabel.gameObject.SetActive(true);
			}
		}
		
		// Resets any rotation left from an earlier drag, so each open starts from the model's
		// default facing.
		mCharacterParent.transform.localEulerAngles = Vector3.zero;
        // ResetInfoLabel must run first because it sets mPetData, which SelectSkillIcon and the
        // skill icon loop require.
        ResetInfoLabel(partner);
				CreatePartner(partner);
        ResetNameLabel(partner);
		
			
			
	}
	
	/// <summary>
	/// A null partner returns before any button or label is touched, leaving the previous content.
	/// Otherwise the buttons and info label are set as in the catalogue overload, and the display
	/// itself is filled later from OnRecivePacket.
	/// </summary>
	public void InitItem(PartnerInfo partner, ButtonInfo[] buttonInfo = null, string info="")
	{
		mPartener = partner;
	    if ( mPartener == null )
	    {
	        return;
	    }
		if(mButtonInfo == null && buttonInfo != null)
		{
			mButtonInfo = buttonInfo;
			
			for(int i=0;i<mButton.Count;i++)
			{
				mButton[i].SetActive(false);
			}
			
			for(int i=0;i<buttonInfo.Length;i++)
			{
				if(buttonInfo[i] == null)
					continue;
				
				mButton[i].SetActive(true);
			
				UILabel label = mButton[i].transform.FindChild("Label").GetComponent<UILabel>();
				label.text = buttonInfo[i].name;			
			}
		}
		else if(buttonInfo == null && mButtonInfo == null)
		{
			for(int i=0;i<mButton.Count;i++)
			{
				mButton[i].SetActive(false);
			}
		}
		
		
		if(mLabelInfo != null)
		{
			mLabelInfo.text = info;
		}
		Transform _InfoLabel = transform.FindChild("Info");
		if(_InfoLabel != null)
		{
			if(info==string.Empty)
			{
				_InfoLabel.gameObject.SetActive(false);
			}
			else
			{
				_InfoLabel.gameObject.SetActive(true);
			}
		}
		
		mCharacterParent.transform.localEulerAngles = Vector3.zero;
		// Outside tutorial mode it asks the server for the partner's equipment. In tutorial mode
		// it calls the answer handler directly, which then uses cached partner info or sends an
		// info request.
		if(!TutorialManager.Instance.bTutorialMode)
		{	
			PacketPartnerEQListReq packet = new PacketPartnerEQListReq();
			packet.PartnerIDX = mPartener.IDX;
			Networker.Instance.mIOCPClient.send(packet);
		}
		else
		{
			OnRecivePacket(PacketPartnerEQListAns.getid());
		}
	}
	
	/// <summary>
	/// Order matters: ResetInfoLabel sets mPetData for the skill methods, ResetEQItem reads the
	/// shared item list, and then the model and name are built.
	/// </summary>
	private void InitPartener()
	{		
        ResetInfoLabel();
		ResetEQItem();
				
				CreatePartner();
        ResetNameLabel();
	}
		
	
	/// <summary>
	/// The equipment-list and partner-info answers take the same path. If the partner's info is
	/// cached, the screen is rebuilt. If not, the partner IDX is recorded in processPartnerInfoIDX
	/// and an info request is sent with the playing character's IDX. Both paths read mPartener,
	/// which only InitItem with a PartnerInfo sets.
	/// </summary>
	public override void OnRecivePacket(int packet)
	{
		if(PacketPartnerEQListAns.getid() == packet)
		{	
			if(NetDataManager.Instance.partnerInfo.ContainsKey(mPartener.IDX))
			{
			    
				mPartnerData = NetDataManager.Instance.partnerInfo[mPartener.IDX];
				InitPartener();
			}else
			{
				NetDataManager.Instance.processPartnerInfoIDX = mPartener.IDX;
				PacketPartnerInfoReq packets = new PacketPartnerInfoReq();
				packets.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				packets.PartnerIDX = mPartener.IDX;
				Networker.Instance.mIOCPClient.send(packets);
			}
		}
		else if(PacketPartnerInfoAns.getid() == packet)
		{
			if(NetDataManager.Instance.partnerInfo.ContainsKey(mPartener.IDX))
			{
				mPartnerData = NetDataManager.Instance.partnerInfo[mPartener.IDX];
				InitPartener();
			}else
			{
				NetDataManager.Instance.processPartnerInfoIDX = mPartener.IDX;
				PacketPartnerInfoReq packets = new PacketPartnerInfoReq();
				packets.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				packets.PartnerIDX = mPartener.IDX;
				Networker.Instance.mIOCPClient.send(packets);
			}
		}
		else if(packet == PacketPartnerSkillLvUpAns.getid())
		{
			// Takes the partner again from the shared data after a level-up answer. If its level
			// still equals the one saved when sending, the cached value has not changed yet; in
			// that case the level is set to the saved value plus one, so the screen
			// shows one step above the old level.
			mPartener = NetDataManager.Instance.FinePartner(mPartener.IDX);

			if(mPartener.SkillLV[selectskill_idx] == mLocalSkillLevel)
				{
				short tempLV = (short)(mLocalSkillLevel+1);
				mPartener.SkillLV[selectskill_idx] = tempLV;
			}

			// Only the info labels are redrawn after a level-up, which refreshes the stats, skill
			// text, price button and icon levels; equipment, model and name are left as they were.
			ResetInfoLabel();
		}
        base.OnRecivePacket(packet);
	}
	
	/// <summary>
	/// Catalogue entry for the partner on screen, set by both ResetInfoLabel overloads; until it is
	/// set, SelectSkillIcon and UpdateSkillLabel do nothing.
	/// </summary>
	private PetData mPetData;
}
