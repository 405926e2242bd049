/*
 * Drives the daily-quest result popup. When the reward answer packet arrives, it looks up the
 * reward item ids in the global item table and adds each one it finds to ItemList. It then fills
 * the gold and exp labels, redraws the character, partner and reward panels, and hides Btn_Result2
 * while showing Btn_Result0. The reward data comes from the static m_PacketDaliyQuestRewardAns
 * rather than from the packet argument, so that field must hold the current answer before the
 * reward id is delivered. bRequestReward is set by the answer and stops RequestReward from sending
 * again. An accept answer packet leads to QuestStart.
 */
using UnityEngine;

class DailyQuestSuccessPopupUI : QuestSuccessPopupUI
{

	/// <summary>
	/// Static, so every instance shares it; it is only read in this class, by OnRecivePacket and by
	/// ItemImageResetReward for its RewardCnt counts.
	/// </summary>
	public static Net.PacketDaliyQuestRewardAns m_PacketDaliyQuestRewardAns;


	public DailyQuestSuccessPopupUI( ) : base( ){
	
	}

	public override void OnClick( GameObject go )
	{

		int nCount = UIEventListenerSM.Get( go.gameObject ).Count;

		
		if (go.name == "Btn_Result1")
		{
			// In tutorial mode at step 3, the tutorial state is finished before the popup closes.
			if( TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3 )
			{
				TutorialManager.Instance.SendFINISHED_thisState();
				
			}
			
			BiSingleton<UIMgr>.Instance.ClosePopUp( this );
			this.ReturnTown();
			
		}
		else if( go.name == "Btn_Result0" ) //퀘스트 하기 버튼 눌렀을 때
		{
			// Reloads the current play quest's data into selectQuest before sound is reset and
			// QuestRequst is called.
			selectQuest = DataLoader.m_QuestDataList.GetData( gamemanager.Instance.m_playquestid );

			BiSingleton<SoundManager>.Instance.Reset();

			QuestRequst();
		}
	}
	public override void OnRecivePacket(int packet)
	{
		if(Net.PacketDaliyQuestRewardAns.getid() == packet)
		{
			// Set first, so any later RequestReward call sends nothing.
			bRequestReward = true;
			
			Net.PacketDaliyQuestRewardAns Ans = m_PacketDaliyQuestRewardAns;
			
			
			// Only ids found in itemlist become items; missing ids stay null and are not added, so
			// ItemList can end up with fewer than four entries.
			Item item1 = null;
			if( gamemanager.Instance.itemlist.ContainsKey(Ans.Reward[0]) )
				item1 = gamemanager.Instance.itemlist[ Ans.Reward[0] ];
			Item item2 = null;
			if( gamemanager.Instance.itemlist.ContainsKey(Ans.Reward[1]) )
				item2 = gamemanager.Instance.itemlist[ Ans.Reward[1] ];

			Item item3 = null;
			if( gamemanager.Instance.itemlist.ContainsKey(Ans.Reward[2]) )
				item3 = gamemanager.Instance.itemlist[ Ans.Reward[2] ];

			Item item4 = null;
			if( gamemanager.Instance.itemlist.ContainsKey(Ans.Reward[3]) )
				item4 = gamemanager.Instance.itemlist[ Ans.Reward[3] ];

			if( item1 != null ) ItemList.Add( item1 );
			if( item2 != null ) ItemList.Add( item2 );
			if( item3 != null ) ItemList.Add( item3 );
			if( item4 != null ) ItemList.Add( item4 );
			
			
			UILabel UI_labelGold = transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>();
			UILabel UI_labelExp = transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>();
			
			
			UI_labelGold.text = Ans.Gold.ToString();
			UI_labelExp.GetComponent<UILabel>().text = Ans.Exp.ToString();
			
			UILabel UI_labelUserlv = transform.FindChild("AniPanel/Mark2/Lab_MarkNum0").GetComponent<UILabel>();
			UILabel UI_labelscore = transform.FindChild("AniPanel/Mark2/Lab_MarkNum1").GetComponent<UILabel>();
			
			// The character and partner panels are filled before the reward slots are redrawn and
			// the exp event runs.
			this.SetCharacterPanel();
			
			this.ItemImageResetReward();
			
			ExpEventDoing();
			
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive( false );
			
			
			GameObject blackMarketOBJ = transform.FindChild("AniPanel/Btn_Result0").gameObject;
			blackMarketOBJ.SetActive(true);
		}
		else if(Net.PacketDaliyQuestAcceptAns.getid() == packet)
		{
			QuestStart();
		}
	}
	
	
	public override void RequestReward()
	{
		// Only the first request is sent; once the reward answer has set bRequestReward, repeated
		// calls do nothing.
		if(bRequestReward == false)
		{
			Net.PacketDaliyQuestRewardReq Ans = new Net.PacketDaliyQuestRewardReq();
			Ans.QuestCode = gamemanager.Instance.m_playquestid;
			Networker.Instance.mIOCPClient.send( Ans, false );
		}		
	}	
	/// <summary>
	/// Partner i is shown in Model(i+1) for i from 0 to 3, so m_EquipPartner needs at least four
	/// entries. The bar value is AbilityExp divided by the need of level AbilityLV, so 30 exp with
	/// a need of 120 gives 0.25. Empty slots get 0.
	/// </summary>
	public override void SetPetExpBar()
	{
		for (int i = 0; i < 4; ++i)
		{
			if( OneDayDeckUI.m_EquipPartner[ i ] != null )
			{
				PetData pd = DataLoader.m_PetDataList.GetData(OneDayDeckUI.m_EquipPartner[i].Code);
				Net.PartnerInfo PInfo = OneDayDeckUI.m_EquipPartner[i];
				UserLevel UL = DataLoader.m_UserLevelList.GetData(PInfo.AbilityLV);
				transform.FindChild("AniPanel/Model/Model"+(i+1)+"/ExpBar").GetComponent<UISlider>().value = PInfo.AbilityExp/(float)UL.need;
			}
			else
			{
				transform.FindChild("AniPanel/Model/Model"+(i+1)+"/ExpBar").GetComponent<UISlider>().value = 0f;
			}
		}
	}		
	/// <summary>
	/// Model0 shows the player character; its exp bar is set only when a level row exists for LV.
	/// </summary>
	public override void SetCharacterPanel()
	{
		
		GameObject model = transform.FindChild("AniPanel/Model/Model0").gameObject;
		UserLevel UL = DataLoader.m_UserLevelList.GetData( NetDataManager.Instance.playCharacter.LV );
		
		if( UL != null )
			model.transform.FindChild("ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.playCharacter.EXP/(float)UL.need;
		
		model.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/"+gamemanager.Instance.GetCharIcon2ByJob( NetDataManager.Instance.playCharacter.Job ) );
		
		// The loop counts from 1 so that Model i shows partner i-1, covering every entry of
		// m_EquipPartner.
		for (int i = 1; i < OneDayDeckUI.m_EquipPartner.Count +1; ++i)
		{
			if(OneDayDeckUI.m_EquipPartner[i-1] != null)
			{
				PetData pd = DataLoader.m_PetDataList.GetData(OneDayDeckUI.m_EquipPartner[i-1].Code);
				Net.PartnerInfo PInfo = OneDayDeckUI.m_EquipPartner[i-1];
				GameObject _model = transform.FindChild("AniPanel/Model/Model"+(i)).gameObject;
				
				_model.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(pd.Grade);
				
				
				
				_model.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/"+pd.iconFileName);
				_model.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = PInfo.AbilityLV.ToString();
			}
			else
			{
				// An empty partner slot is blanked: no grade sprite, the NoneIcon texture and no
				// level text.
				GameObject _model = transform.FindChild("AniPanel/Model/Model"+(i)).gameObject;
				
				
				_model.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "";
				_model.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/"+"NoneIcon");
				_model.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = "";
			}
		}		
		
	}			
	/// <summary>
	/// Sends a daily-quest accept request for the current play quest id; its answer is handled by
	/// the accept branch of OnRecivePacket.
	/// </summary>
	public override void RequestPartnerInfo()
	{
		int Code = gamemanager.Instance.m_playquestid;
		
		Net.PacketDaliyQuestAcceptReq Ans = new Net.PacketDaliyQuestAcceptReq();
		Ans.QuestCode = Code;
		Networker.Instance.mIOCPClient.send( Ans, false );
	}
	
	/// <summary>
	/// All six slots are cleared first so that slots without a reward show NoneIcon and empty
	/// labels. Items whose id is 0 are skipped and keep the cleared look.
	/// </summary>
	public override void ItemImageResetReward()
	{
		for (int i = 0; i < 6; ++i)
		{
			ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/"+"NoneIcon" );
			ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "";
			ItemListOBJ[i].transform.FindChild("Count").GetComponent<UILabel>().text = "";
			ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = "";
		}
		
		for (int i = 0; i < ItemList.Count; ++i)
		{
			if( ItemList[i] != null )
			{
				if( ItemList[i].id == 0 )
				{
					continue;
				}
				
				UITexture _UITexture = ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>();
				
				_UITexture.mainTexture = LoadTexture( "Icon/"+ItemList[i].iconfilename );
				UISprite _UISprite = ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>();
				string Check = string.Empty;
				
				Check = ItemList[i].name;
				
				// Names longer than six characters are cut to six plus "..", so "ABCDEFGH" becomes
				// "ABCDEF..".
				if( Check.Length > 6 )
				{
					string combine = Check.Substring(0, 6) + "..";
					ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = combine;
				}
				else
				{
					ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = Check;
				}
				
				_UISprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(ItemList[i].grade);
				
				// The count is taken from RewardCnt at the same index as the slot in ItemList.
				ItemListOBJ[i].transform.FindChild("Count").GetComponent<UILabel>().text = m_PacketDaliyQuestRewardAns.RewardCnt[i].ToString();
			}
		}
	}
}
