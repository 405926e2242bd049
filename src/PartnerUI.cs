/*
 * A full-screen partner menu whose buttons Rhm1 to Rhm4 under Btn_Rhm-Kind open the
 * PartnerEquipUI, EnchentPartnerUI, EvolutionPartnerUI and PartnerShopUI popups. Init wires the
 * buttons to OnClick, finds the optional enchant event icon and hides it through LiveEventInfo,
 * then loads each menu button's clicked flag from saved ints and applies the clan-level locks. A
 * click on a menu button opens its popup through UIMgr, finishes the tutorial step if it matches,
 * and marks the button clicked. Marking a button clicked saves the flag and reruns the lock pass.
 */
using UnityEngine;
using System.Collections.Generic;

internal class PartnerUI : GamePopupUI {
	/// <summary>
	/// Optional Event child of Rhm2; it stays null when the prefab lacks it, so LiveEventInfo
	/// checks it before use.
	/// </summary>
	Transform ServerEventEnchentIcon;

	/// <summary>
	/// Clicked flag keyed by child name of Btn_Rhm-Kind, mirrored in BiUtil ints under
	/// "PartnerUI_bClicked_" plus the name; it is rebuilt on every Init.
	/// </summary>
	Dictionary<string , bool> PartnerUI_bClicked = new Dictionary<string , bool>();
	public PartnerUI() { }

	public override bool IsFullUI()
	{
		return true;
	}
	
	public override void Init() {
		BtnSet();
		base.Init();

		if(transform.FindChild("Btn_Rhm-Kind/Rhm2/Event") != null)
			ServerEventEnchentIcon                  = transform.FindChild("Btn_Rhm-Kind/Rhm2/Event");

		LiveEventInfo();

		// Btn_Rhm-Kind is not null-checked here, so it must exist. The flags are loaded before
		// RebuildByPartnerUIbClicked applies the locks.
		SetPartnerUIbClickedDicBtn(transform.FindChild("Btn_Rhm-Kind").gameObject);
		RebuildByPartnerUIbClicked();
	}

	/// <summary>
	/// SetChildBtn registers the children of Asset and Btn_Rhm-Kind. The gem and gold buttons,
	/// which sit one level deeper, get OnClick assigned directly.
	/// </summary>
	private void BtnSet()
	{
		Transform _asset = transform.FindChild("Asset");
		Transform _kind = transform.FindChild("Btn_Rhm-Kind");
		
		GameObject _btnGold = transform.FindChild("Asset/Gem/GemButton").gameObject;
		GameObject _btnGem =   transform.FindChild("Asset/Gold/GoldButton").gameObject;

		SetChildBtn(_asset.gameObject);
		SetChildBtn(_kind.gameObject);
		
		UIEventListenerSM.Get(_btnGold).onClick = OnClick;
		UIEventListenerSM.Get(_btnGem).onClick 	= OnClick;
		
	}
	
	/// <summary>
	/// The title and menu labels are null-checked and optional, but Guide/Name and Guide/Word must
	/// exist. All text comes from BiLocalization by numeric id.
	/// </summary>
	public override void OnTranslation() {
		
		base.OnTranslation();
		
		if(transform.FindChild("Title/Label") != null)
		{
			transform.FindChild("Title/Label").GetComponent<UILabel>().text	= BiLocalization.Get(101092);
		}
		
		if(transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite") != null)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite").GetComponent<UILabel>().text	= BiLocalization.Get(100725);
		}

		if(transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite") != null)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite").GetComponent<UILabel>().text	= BiLocalization.Get(100847);
		}//100847

		if(transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite") != null)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite").GetComponent<UILabel>().text	= BiLocalization.Get(100869);
		}//100869

		if(transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite") != null)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite").GetComponent<UILabel>().text	= BiLocalization.Get(101099);
		}

		UILabel text = transform.FindChild("Guide/Name").GetComponent<UILabel>();
		text.overflowMethod 	= UILabel.Overflow.ShrinkContent;	// 깜빡임 현상 처리.
		text.text				= BiLocalization.Get(100998); //동료 소개
		
		text = transform.FindChild("Guide/Word").GetComponent<UILabel>();
		text.overflowMethod 	= UILabel.Overflow.ShrinkContent;
		text.text				= BiLocalization.Get(201121);
	}
	
	/// <summary>
	/// 버튼 클릭 처리
	/// </summary>
	public override void OnClick(GameObject go)
	{
		// Dispatch goes by GameObject name, so the prefab children must be named Rhm1 to Rhm4. Any
		// other name only reaches base.OnClick.
		switch(go.name)
		{
		case "Rhm1":
			{
				// The tutorial step is finished only when the current step matches. At any other
				// step the click just opens the popup.
				if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STEP_EQUIPPARTNER)
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}
				BiSingleton<UIMgr>.Instance.OpenPopUp( "PartnerEquipUI" , true );
				SavePartnerUIbClicked( go );
			}
			break;
		case "Rhm2":
			{
				if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STEP_ENCHANT)
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}
				BiSingleton<UIMgr>.Instance.OpenPopUp( "EnchentPartnerUI" , true );
				SavePartnerUIbClicked( go );
			}
			break;
			
		case "Rhm3":
			{
				// Rhm3 opens its popup before finishing the tutorial step, while Rhm1 and Rhm2
				// finish the step first.
				BiSingleton<UIMgr>.Instance.OpenPopUp( "EvolutionPartnerUI" , true );
				SavePartnerUIbClicked( go );

				if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialManager.eTUTORIALSTEP.TUTORIAL_STEP_PARTEVOLUTION)
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}
			}
			break;

		case "Rhm4":
			{
				BiSingleton<UIMgr>.Instance.OpenPopUp( "PartnerShopUI" , true );
				SavePartnerUIbClicked( go );
			}
			break;

		}
		// base.OnClick runs for every click, including the gem and gold buttons, which no case
		// handles.
		base.OnClick(go);
	}
	
	/// <summary>
	/// A saved value of 1 gives true; anything else, including the default 0, gives false. Clearing
	/// first lets Init run again without Add throwing, but two children with the same name would
	/// still throw.
	/// </summary>
	public void SetPartnerUIbClickedDicBtn(GameObject parant)
	{
		PartnerUI_bClicked.Clear();
		
		for(int i=0; i<parant.transform.childCount; ++i)
		{
			string _name = parant.transform.GetChild(i).gameObject.name;
			bool _bclick = (BiUtil.GetInt("PartnerUI_bClicked_"+_name , 0) == 1) ? true : false;
			
			PartnerUI_bClicked.Add(_name , _bclick);
		}
	}
	
	/// <summary>
	/// Returns false for any name that is not in the dictionary.
	/// </summary>
	public bool GetPartnerUIbClicked( GameObject obj)
	{
		bool _result = false;
		
		if(PartnerUI_bClicked.ContainsKey(obj.name))	PartnerUI_bClicked.TryGetValue(obj.name , out _result);
		
		return _result;
	}
	
	/// <summary>
	/// Only the first click counts: the flag becomes true, is saved as 1, and the locks are
	/// reapplied. Later clicks and unknown names do nothing. Remove followed by Add replaces the
	/// entry.
	/// </summary>
	public void SavePartnerUIbClicked(GameObject obj)
	{
		if(PartnerUI_bClicked.ContainsKey(obj.name))
		{
			bool _result = false;
			
			PartnerUI_bClicked.TryGetValue(obj.name , out _result);
			
			if(!_result)
			{
				_result = true;
				PartnerUI_bClicked.Remove(obj.name);
				PartnerUI_bClicked.Add(obj.name , _result);
				BiUtil.SetInt("PartnerUI_bClicked_"+obj.name, (_result) ? 1 : 0);
				
				RebuildByPartnerUIbClicked();
			}
		}
	}
	
	private void RebuildByPartnerUIbClicked()
	{
		LockBtnByClanLevel();
	}
	
	
	/// <summary>
	/// Rhm2 unlocks at clan level 4 and Rhm3 at 7, or always in tutorial mode. A locked button
	/// loses its BoxCollider, so it can't be clicked, and shows its Lock child. For example, ClanLV
	/// 5 outside the tutorial leaves Rhm2 open and Rhm3 locked.
	/// </summary>
	private void LockBtnByClanLevel()
	{
		if(NetDataManager.Instance.userData.ClanLV >= 4 || TutorialManager.Instance.bTutorialMode)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm2/Lock").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm2/Lock").gameObject.SetActive(true);
		}
		
		if(NetDataManager.Instance.userData.ClanLV >= 7 || TutorialManager.Instance.bTutorialMode)
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = true;
			transform.FindChild("Btn_Rhm-Kind/Rhm3/Lock").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = false;
			transform.FindChild("Btn_Rhm-Kind/Rhm3/Lock").gameObject.SetActive(true);
		}
	}


	public override void OnRecvEvent( string eventName , object param, object param2 )
	{
		switch( eventName )
		{
		case "GAME_LiveEventInfo":
			LiveEventInfo( );
			break;
		}
		// Every event, handled here or not, is passed on to the base.
		base.OnRecvEvent( eventName , param, param2 );
	}

	/// <summary>
	/// When event data exists, the enchant icon is hidden. With no EventChk, the icon keeps
	/// whatever state it has.
	/// </summary>
	private void LiveEventInfo()
	{
		if(NetDataManager.Instance.EventChk != null)
		{
			Net.EventList[] list = NetDataManager.Instance.EventChk.eventList;

			if(ServerEventEnchentIcon != null)
			{
				ServerEventEnchentIcon.gameObject.SetActive(false);
			}
		}
	}
}
