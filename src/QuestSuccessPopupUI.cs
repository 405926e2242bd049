/*
 * Shows the result screen after a quest run and drives what happens next. Opening plays a clear
 * effect. After fixed delays and an optional rating popup, the result panel appears, the clan,
 * character and partner exp bars are set to their pre-reward values, and a reward request goes to
 * the server. The reward answer fills the gold, exp, AP and item slots, then animates each bar
 * with self-restarting coroutines that roll over once per level gained and write the new levels
 * into NetDataManager when done. The buttons return to town or start another quest through peer
 * selection, partner-info requests and a quest accept, and questStartRequst guards against
 * starting twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Net;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////
//	퀘스트 끝나고 결과창
//////////////////////////////////////////////////////////////////////////////////////
class QuestSuccessPopupUI : UIContainer
{
	/// <summary>
	/// Slot objects for reward icons, replaced in SetBtn by the list SetChildBtnList returns.
	/// ItemImageResetReward indexes slots 0 to 5 directly, so the list needs at least six entries.
	/// </summary>
	protected List<GameObject> ItemListOBJ = new List<GameObject>();
	/// <summary>
	/// Reward items followed by items picked up in the dungeon; slot i shows ItemList[i].
	/// OnRecivePacket only appends to it, and only the tutorial path in RequestReward clears it.
	/// </summary>
	protected List<Item> ItemList= new List<Item>();

	private int itemSelectState = 0;
	public enum E_GetItemType
	{
		Reward,
		Obtain
	}
	/// <summary>
	/// Instance of the quest-clear ready effect, parented to this popup in EffectStart with a 5
	/// second lifetime.
	/// </summary>
	private GameObject mUIEffect = null;

	/// <summary>
	/// Character level and exp copied from the reward answer when it arrives.
	/// </summary>
	protected short CharLevel;
	protected int CharExp;
	/// <summary>
	/// Clan exp slider, cached by SetExpBar. ClanExpMove and ExpEventEnd read it, so SetExpBar must
	/// run before the reward answer starts the clan animation.
	/// </summary>
	private UISlider expbar;
	/// <summary>
	/// Clan level before the reward; it is the baseline for counting level-ups and for the level-up
	/// popup.
	/// </summary>
	private int beforeLevel;
	/// <summary>
	/// Clan level the animation has reached; it goes up by one on each bar rollover in ExpEventEnd.
	/// </summary>
	private int lastlevel;
	/// <summary>
	/// Rollovers still to animate for the clan bar; at zero the next finish writes the final
	/// values.
	/// </summary>
	private int targetCount;
	/// <summary>
	/// Slider fraction where the current clan climb stops: 1 while more rollovers remain, otherwise
	/// the final fraction.
	/// </summary>
	private float targetValue;

	/// <summary>
	/// Character counterparts of the clan fields above, used by CharExpEventDoing, CharExpMove and
	/// CharExpEventEnd.
	/// </summary>
	private int beforeCharLevel;
	private int lastCharlevel;
	private int ChartargetCount;
	private float ChartargetValue;
	
	/// <summary>
	/// Pre-reward ability levels of partner slots 1 to 4, recorded in SetPetExpBar from
	/// myEQPartner[0..3].
	/// </summary>
	private int beforePetLv;
	private int beforePetLv2;
	private int beforePetLv3;
	private int beforePetLv4;
	/// <summary>
	/// Rollovers still to animate per partner slot, counted against the reward answer's per-slot
	/// levels.
	/// </summary>
	private int PettargetCount;
	private int PettargetCount2;
	private int PettargetCount3;
	private int PettargetCount4;
	/// <summary>
	/// Stop fractions per partner slot; PetExpEventDoing sets a slot's value to 1 when its rollover
	/// count is nonzero.
	/// </summary>
	private float PettargetValue;
	private float PettargetValue2;
	private float PettargetValue3;
	private float PettargetValue4;

	private E_GetItemType m_eGetItemType = E_GetItemType.Reward;

	// 보상 타입
	public enum E_REWARDTYPE
	{
		ER_CLAN,			// 클랜보상
		ER_CHAR,			// 캐릭터 보상
		ER_PET,				// 펫 보상
	}

	private E_REWARDTYPE meRewordType = E_REWARDTYPE.ER_CLAN;

	/// <summary>
	/// Set on the first Open; a later Open skips the remaining waits and goes straight to the
	/// result panel.
	/// </summary>
	private bool AlreadyShowEffect = false;
	/// <summary>
	/// Quest just played, taken from gamemanager.currentQuest. Its LastQuest id names the follow-on
	/// quest behind Btn_Result2.
	/// </summary>
	private QuestData nowQuestInfo = null;
	/// <summary>
	/// Quest the next start will use. The buttons and the continue path set it, and
	/// RequestPartnerInfo and QuestStart read its id, so it must be set before either runs.
	/// </summary>
	protected QuestData selectQuest = null;
	/// <summary>
	/// OnClick ignores every click until this is true. It is set when the quest list answer arrives
	/// or on the tutorial path of RequestReward.
	/// </summary>
	protected bool isQuestSetup = false;
	/// <summary>
	/// Account index of the chosen helper. The solo and continue paths set it to 0, which keeps any
	/// friend index out of the quest accept packet.
	/// </summary>
	private int userSelectChaID = -1;
	/// <summary>
	/// Preview model of the selected helper, rendered into the selection popup; it is deleted
	/// before a new one is built.
	/// </summary>
	public UIModel mUIModel;
	GameObject m_playerobject = null;
	private GameObject rotateParantOBJ;

	private int iSuccessQuestNum = 0;
	protected List<Net.Quest> questList= new List<Net.Quest>();

	private Dictionary<int, List<Net.Quest>> Dic_questList = new Dictionary<int, List<Net.Quest>>();

	/// <summary>
	/// Index of the highlighted helper in both questPeerUserList and userListObj; -1 hides the
	/// highlight.
	/// </summary>
	private int userSelectState = -1;
	/// <summary>
	/// Row objects of the helper list. They are created once per peer index and reused when the
	/// popup reopens; the list never shrinks.
	/// </summary>
	private List<GameObject> userListObj = new List<GameObject>();
	/// <summary>
	/// Set when the reward answer arrives; RequestReward sends nothing once it is true.
	/// </summary>
	protected bool bRequestReward = false;

	/// <summary>
	/// True after the peer list answer; later start buttons then reopen the popup instead of asking
	/// the server again.
	/// </summary>
	private bool PeerPacket = false;

	/// <summary>
	/// Guard against sending a second quest start. It is set when a start begins and cleared by
	/// OnErrorPacket and IsCloseEnable.
	/// </summary>
	private bool questStartRequst = false;
	/// <summary>
	/// Level-up effect, destroyed by ReturnTown when set.
	/// </summary>
	private UIEffect mLevelUpEffect = null;

	public override void Init()
	{
		// Resets the open-state flag. The result panel and the follow-on button stay hidden until
		// EffectEnd and the quest list answer decide what to show.
		AlreadyShowEffect = false;

		transform.FindChild("AniPanel").gameObject.SetActive(false);
		transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);

		SetBtn();
		BiSingleton<SoundManager>.Instance.Play(6005);
		// Keeps the AP labels current when NetDataManager raises resetUserInfo; OnDestroy removes
		// this handler.
		NetDataManager.Instance.resetUserInfo += resetUserData;
	}

	public override void Open()
	{
		// 클릭시 바로 열림
		if(AlreadyShowEffect)
		{
			StopAllCoroutines();

			OnRatePopupClose();
			return;
		}

		AlreadyShowEffect = true;
		StartCoroutine(EffectDelay());

		// base.Open runs only on the first call; the early return above skips it.
		base.Open();
	}
	public override void OnTranslation()
	{
		// Each label is looked up first, so a prefab without that child keeps working and just
		// skips that text.
		if(transform.FindChild("AniPanel/Status/Lab_QuestSuccess") != null)
		{
			transform.FindChild("AniPanel/Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(201252);
		}

		if(transform.FindChild("AniPanel/Status/Lab_Clan") != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Clan").GetComponent<UILabel>().text = BiLocalization.Get(100635);
		}

		if(transform.FindChild("AniPanel/Status/Lab_Exp") != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Exp").GetComponent<UILabel>().text = BiLocalization.Get(101024) + ":";
		}

		if(transform.FindChild("AniPanel/Status/Lab_Reward") != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(201251) + ":";
		}

		if(transform.FindChild("AniPanel/Status/Lab_Item") != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Item").GetComponent<UILabel>().text = BiLocalization.Get(201253);
		}

		if(transform.FindChild("AniPanel/Btn_Result0/Label") != null)
		{
			transform.FindChild("AniPanel/Btn_Result0/Label").GetComponent<UILabel>().text = BiLocalization.Get(101025);
		}

		if(transform.FindChild("AniPanel/Btn_Result1/Label") != null)
		{
			transform.FindChild("AniPanel/Btn_Result1/Label").GetComponent<UILabel>().text = BiLocalization.Get(101026);
		}

		if(transform.FindChild("AniPanel/Btn_Result2/Label") != null)
		{
			transform.FindChild("AniPanel/Btn_Result2/Label").GetComponent<UILabel>().text = BiLocalization.Get(101027);
		}

		if(transform.FindChild("AniPanel/UserSelectPopup/Lab_FriendSelect") != null)
		{
			transform.FindChild("AniPanel/UserSelectPopup/Lab_FriendSelect").GetComponent<UILabel>().text = BiLocalization.Get(101007);
		}

		if(transform.FindChild("AniPanel/UserSelectPopup/Btn_Select/Label") != null)
		{
			transform.FindChild("AniPanel/UserSelectPopup/Btn_Select/Label").GetComponent<UILabel>().text = BiLocalization.Get(101052);
		}

		if(transform.FindChild("AniPanel/UserSelectPopup/ModelStatus/Lab_Point") != null)
		{
			transform.FindChild("AniPanel/UserSelectPopup/ModelStatus/Lab_Point").GetComponent<UILabel>().text = BiLocalization.Get(100194);
		}

		base.OnTranslation();
		}

	private void QuestSetup()
	{
		// Decides whether a follow-on quest is offered and records the highest quest cleared in
		// each id range in stored ints.
		QuestData lastquestData = null;

		nowQuestInfo = gamemanager.Instance.currentQuest;
		
		lastquestData = DataLoader.m_QuestDataList.GetData(nowQuestInfo.LastQuest);
		
		GameObject Imobj0 = transform.FindChild("AniPanel/Btn_Result0").gameObject;
		GameObject Imobj2 = transform.FindChild("AniPanel/Btn_Result2").gameObject;

		// No follow-on quest (id 0 or no data row): the follow-on button and its cost mark are
		// hidden, and the normal request flag is set to 1.
		if(lastquestData == null || nowQuestInfo.LastQuest == 0)
		{
			BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Normal", 1);
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);
			transform.FindChild("AniPanel/Mark1").gameObject.SetActive(false);
		}
		else
		{
			// Ranges: below 2000 normal (default 1000), 2000 to 8999 elite (default 8000), 9000 to
			// 9999 challenge (default 9000); ids of 10000 and up record nothing. Example: clearing
			// 1012 with 1010 stored saves 1012 and sets the normal flag to 0. Clearing 1005
			// changes neither.
			if(nowQuestInfo.m_questID<2000)
			{
				int idum = BiUtil.GetInt("LastSuccess_QuestID", 1000);
				if(nowQuestInfo.m_questID > idum)
				{
					BiUtil.SetInt("LastSuccess_QuestID", nowQuestInfo.m_questID);
					BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Normal", 0);
				}
			}
			else if(nowQuestInfo.m_questID<9000)
			{
				int idum = BiUtil.GetInt("LastSuccess_EliteQuestID", 8000);
				if(nowQuestInfo.m_questID > idum)
				{
					BiUtil.SetInt("LastSuccess_EliteQuestID", nowQuestInfo.m_questID);
					BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Elite", 0);
				}
			}
			else if(nowQuestInfo.m_questID<10000)
			{
				int idum = BiUtil.GetInt("LastSuccess_ChallengeQuestID", 9000);
				if(nowQuestInfo.m_questID > idum)
				{
					BiUtil.SetInt("LastSuccess_ChallengeQuestID", nowQuestInfo.m_questID);
					BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Challenge", 0);
				}
			}
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(true);
			transform.FindChild("AniPanel/Mark1").gameObject.SetActive(true);
			// Mark1 shows the follow-on quest's AP cost; Mark0 below shows the current quest's
			// cost.
			transform.FindChild("AniPanel/Mark1/Label").GetComponent<UILabel>().text = lastquestData.apCost.ToString();
		}
		
		transform.FindChild("AniPanel/Mark0").gameObject.SetActive(true);
		transform.FindChild("AniPanel/Mark0/Label").GetComponent<UILabel>().text = nowQuestInfo.apCost.ToString();
		transform.FindChild("AniPanel/Btn_Result0").gameObject.SetActive(true);

		// Runs after the follow-on button was enabled above, so in elite mode this hides it again.
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
		{
			//연속출격 불가
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);
		}

		// The tutorial check comes last so that it overrides every SetActive(true) above and
		// leaves no start button or cost mark.
		if(true == GameUI.CheckTutorial())
		{
			transform.FindChild("AniPanel/Mark0").gameObject.SetActive(false);
			transform.FindChild("AniPanel/Btn_Result0").gameObject.SetActive(false);
			transform.FindChild("AniPanel/Mark1").gameObject.SetActive(false);
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);
		}
	}

	IEnumerator EffectDelay()
	{
		// Fixed one second pause before the clear effect starts.
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(EffectStart());
	}

	IEnumerator EffectStart()
	{
		// Places the effect at this popup's origin with unit scale on the UIEffect layer. The 5
		// second wait below matches the effect's lifetime.
		mUIEffect = BiSingleton<EffectMgr>.Instance.GetEffect("BG_common_UI_QuestClear_ready_01");
		mUIEffect.transform.parent = transform;
		mUIEffect.transform.localPosition = Vector3.zero;
		mUIEffect.transform.localScale = Vector3.one;
		VfxController script = mUIEffect.GetComponent<VfxController>();
		script.m_LifeTime = 5.0f;
		BiUtil.LayerChange(mUIEffect.transform, "UIEffect");
		yield return new WaitForSeconds(5);

		// When RatePopupUI.IsOpen() is true the rating popup opens first, and its close callback
		// continues to the result panel; otherwise the panel opens now.
		if(RatePopupUI.IsOpen())
		{
			RatePopupUI container = BiSingleton<UIMgr>.Instance.OpenPopupPopup("RatePopupUI") as RatePopupUI;
			container.isQuest = true;
			container.onClose = OnRatePopupClose;
		}
		else
		{
			OnRatePopupClose();
		}
	}

	//퀘스트 클리어창 끝나는 효과
	IEnumerator EffectEnd()
	{
		// Shows the result panel and sets all bars to pre-reward values before asking for the
		// reward. SetExpBar also caches expbar and the before-levels that the reward animations
		// start from.
		transform.FindChild("AniPanel").gameObject.SetActive(true);

		SetExpBar();
		SetCharExpBar();
		SetPetExpBar();

		// One second pause, then the reward request.
		yield return new WaitForSeconds(1);

		RequestReward();
	}

	private void OnRatePopupClose()
	{
		// Shared by the rating popup's close, the direct path in EffectStart and a repeated Open.
		StartCoroutine(EffectEnd());
	}

	#region------ recvPacket ------
	public override void OnRecivePacket(int packet)
	{
		// Reward answer. From here the answers chain: inventory list, then quest list, which
		// finally enables the buttons.
		if(PacketRewardAns.getid() == packet)
		{
			// Set before anything else so that a later RequestReward call sends nothing more.
			bRequestReward = true;

			// Requests the inventory list. That answer sends the quest list request, and the quest
			// list answer turns on isQuestSetup.
			Consumable_ShopPacket();
			// 보상
			PacketRewardAns temp = NetDataManager.Instance.packetRewardAns;
			CharLevel = temp.CharLevel;
			CharExp = temp.CharExp;

			// Each of the five reward item ids is used only when it is a key in itemlist; other
			// ids add nothing.
			Item tempItem1 = null;
			if(gamemanager.Instance.itemlist.ContainsKey(temp.RewardItem1))
			{
				tempItem1 = gamemanager.Instance.itemlist[temp.RewardItem1];
			}
			Item tempItem2 = null;
			if(gamemanager.Instance.itemlist.ContainsKey(temp.RewardItem2))
			{
				tempItem2 = gamemanager.Instance.itemlist[temp.RewardItem2];
			}
			Item tempItem3 = null;
			if(gamemanager.Instance.itemlist.ContainsKey(temp.RewardItem3))
			{
				tempItem3 = gamemanager.Instance.itemlist[temp.RewardItem3];
			}
			Item tempItem4 = null;
			if(gamemanager.Instance.itemlist.ContainsKey(temp.RewardItem4))
			{
				tempItem4 = gamemanager.Instance.itemlist[temp.RewardItem4];
			}
			Item tempItem5 = null;
			if(gamemanager.Instance.itemlist.ContainsKey(temp.RewardItem5))
			{
				tempItem5 = gamemanager.Instance.itemlist[temp.RewardItem5];
			}

			if(tempItem1 != null)
			{
				ItemList.Add(tempItem1);
			}

			if(tempItem2 != null)
			{
				ItemList.Add(tempItem2);
			}

			if(tempItem3 != null)
			{
				ItemList.Add(tempItem3);
			}

			if(tempItem4 != null)
			{
				ItemList.Add(tempItem4);
			}
			
			if(tempItem5 != null)
			{
				ItemList.Add(tempItem5);
			}

			// Items picked up in the dungeon are added after the rewards. A zero id is skipped,
			// and any other id is read without a ContainsKey check, so it must be present in
			// itemlist.
			for(int i=0; i<DungeonPlayInfo.m_TotalGainItemCont; ++i)
			{
				int itemID = DungeonPlayInfo.m_lstGetItem[i];
				if(0 == itemID)
					continue;

				Item tempItem = gamemanager.Instance.itemlist[itemID];
				ItemList.Add(tempItem);
			}
			
			UILabel clanex = transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>();
			UILabel clanlev = transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>();
			
			// The gold label shows reward plus bonus; for example 120 reward and 30 bonus shows
			// "150".
			clanex.text = (temp.RewardGold + temp.BonusGold).ToString();
			clanlev.GetComponent<UILabel>().text = temp.RewardExp.ToString();
			
			UILabel clanAPcur = transform.FindChild("AniPanel/Mark2/Lab_MarkNum0").GetComponent<UILabel>();
			UILabel clanAPmax = transform.FindChild("AniPanel/Mark2/Lab_MarkNum1").GetComponent<UILabel>();
			
			// AP shown as current and "/max" from the answer; resetUserData later rewrites the
			// same labels from userData.
			clanAPcur.text = temp.AccountAp.ToString();
			clanAPmax.text = "/" + temp.AccountMaxAp.ToString();

			// Starts the character and partner bar animations, fills the item slots, then starts
			// the clan animation. All three read packetRewardAns, which holds the answer by now.
			SetCharacterPanel();
			ItemImageResetReward();

			ExpEventDoing();

			// Auto-continue: while continueCount is above zero, a 2 second popup appears and its
			// close starts the same quest solo through OnContinuePopupClose.
			if(gamemanager.Instance.continueCount > 0)
			{
				UIContainer container =  BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(100260), 2.0f, true);
				container.onClose += OnContinuePopupClose;
			}
		}
		else if(PacketQuestAcceptAns.getid() == packet)
		{
			// Quest accept answer: the chosen peer's nickname is copied into questFriendData when
			// one exists, then the dungeon loads.
			if(NetDataManager.Instance.questFriendData != null)
			{
				NetDataManager.Instance.questFriendData.nickName = NetDataManager.Instance.questPeerUserList[userSelectState].NickName;
			}
			QuestStart();
		}
		else if(PacketInventoryItemListAns.getid() == packet)
		{
			// The inventory answer asks for the quest list, but only until the quest list answer
			// has set isQuestSetup.
			if(isQuestSetup == false)
			{
				Net.PacketQuestListReq sendpect = new Net.PacketQuestListReq();
				Networker.Instance.mIOCPClient.send(sendpect);
			}
		}
		else if(PacketQuestGetPeerListAns.getid() == packet)
		{
			// Peer list answer opens the helper popup and records that the list is loaded.
			UserSelectPopupOpen(true);
			PeerPacket = true;
		}
		else if(PacketChargeStaminaAns.getid() == packet)
		{
		}
		else if(PacketQuestListAns.getid() == packet)
		{
			// Quest list answer enables clicks. Elite mode offers only a retry with its cost.
			// Other modes that are not dungeon hide every start button and cost mark, which leaves
			// only the return button. Dungeon mode runs QuestSetup.
			isQuestSetup = true;
			if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE)
			{
				//여벌 출격 불가
				transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);
				transform.FindChild("AniPanel/Btn_Result0").gameObject.SetActive(true);
				transform.FindChild("AniPanel/Mark0").gameObject.SetActive(true);
				transform.FindChild("AniPanel/Mark1").gameObject.SetActive(false);
				nowQuestInfo = gamemanager.Instance.currentQuest;
				GameObject nextbtn = transform.FindChild("AniPanel/Btn_Result0").gameObject;
				transform.FindChild("AniPanel/Mark0/Label").GetComponent<UILabel>().text = nowQuestInfo.apCost.ToString();

			}
			else if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.DUNGEON)
			{
				transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(false);
				transform.FindChild("AniPanel/Btn_Result0").gameObject.SetActive(false);
				transform.FindChild("AniPanel/Mark0").gameObject.SetActive(false);
				transform.FindChild("AniPanel/Mark1").gameObject.SetActive(false);
				nowQuestInfo = gamemanager.Instance.currentQuest;
				GameObject nextbtn = transform.FindChild("AniPanel/Btn_Result0").gameObject;
				transform.FindChild("AniPanel/Mark0/Label").GetComponent<UILabel>().text = nowQuestInfo.apCost.ToString();
			}
			else
			{
				QuestSetup();
			}
		}
		else if(PacketPartnerGetListAns.getid() == packet)
		{

		}
	}
	
	public void resetUserData()
	{
		// Rewrites the AP labels from userData; it runs whenever NetDataManager raises
		// resetUserInfo.
		UILabel btndiasum =  transform.FindChild("AniPanel/Mark2/Lab_MarkNum0").GetComponent<UILabel>();
		btndiasum.text = NetDataManager.Instance.userData.ap.ToString();
		UILabel btndiamax =  transform.FindChild("AniPanel/Mark2/Lab_MarkNum1").GetComponent<UILabel>();
		btndiamax.text = "/" + NetDataManager.Instance.userData.Maxap.ToString();
	}

	public override void OnErrorPacket(short id, short errorDetail)
	{
		// Four error details are handled. While a shop popup is already open, each shows a plain
		// message. Otherwise each shows an OK/Cancel prompt: -2997 leads to the equip shop, -2996
		// to the consumables shop, -2945 to the partner shop and -2969 to an AP charge.
		if(BiSingleton<UIMgr>.Instance.IsOpen("EquipShopUI") ||
		   BiSingleton<UIMgr>.Instance.IsOpen("PartnerShopUI") ||
		   BiSingleton<UIMgr>.Instance.IsOpen("ConsumableShopUI"))
		{
			switch(errorDetail)
			{
			case -2997:
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100085), null);
				break;
			}

			case -2996: 
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100086), null);
				break;
			}

			case -2945: 
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100265), null);
				break;
			}

			case -2969:
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100266), null);
				break;
			}

			}
		}
		else
		{
			switch(errorDetail)
			{
			case -2997:
			{
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100267), BiLocalization.Get(100268), BiLocalization.Get(100269), PopUpEquipCheck);

				break;
			}

			case -2996: 
			{
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100270), BiLocalization.Get(100268), BiLocalization.Get(100269), PopUpConsumableCheck);
				break;
			}

			case -2945: 
			{
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100271), BiLocalization.Get(100268), BiLocalization.Get(100269), PopUpPartnerCheck);
				break;
			}

			case -2969:
			{
				// next is today's AP charge count, and the cost looked up is for charge next+1.
				// After 2 charges the prompt shows the price of the third. Format argument 0 is
				// that cost and argument 1 is the count.
				int next = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
				int nextcash = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, next + 1).Consume;
				
				StringBuilder Dstr = new StringBuilder().AppendFormat(BiLocalization.Get(201254), nextcash.ToString(), next);
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(Dstr.ToString(), BiLocalization.Get(100067), BiLocalization.Get(100068), PopUpCashCheck );
				break;
			}

			}
		}
		// Clears the start guard on any error so the player can try the start again.
		questStartRequst = false;
		base.OnErrorPacket(id, errorDetail);
	}

	#endregion
	
	// 플레이어 오브젝트(캐릭) 생성
	public void createplayerobject(PlayerBinaryData _PlayerBinaryInfo)
	{
		// Builds the helper's preview from serialized equipment. custume slots: 0 glove, 1 head, 2
		// shoes, 3 shoulder, 4 lower, 5 upper, 6 left weapon, 7 right weapon. Any previous model
		// is deleted first; a null input does nothing.
		if(_PlayerBinaryInfo == null)
			return;
		
		if(mUIModel != null)
			UIModel.Delete(mUIModel);
		//=============================================================================================장비장착
		Net.CharacterListCharacterInfo mCharInfo = new Net.CharacterListCharacterInfo();
		mCharInfo.GloveItemCode =_PlayerBinaryInfo.custume[0];
		mCharInfo.HeadItemCode =_PlayerBinaryInfo.custume[1];
		mCharInfo.LowerItemCode =_PlayerBinaryInfo.custume[4];
		mCharInfo.ShoesItemCode =_PlayerBinaryInfo.custume[2];
		mCharInfo.LeftWeaponItemCode =_PlayerBinaryInfo.custume[6];
		mCharInfo.RightWeaponCode =_PlayerBinaryInfo.custume[7];
		mCharInfo.ShoulderItemCode =_PlayerBinaryInfo.custume[3];
		mCharInfo.UpperItemCode =_PlayerBinaryInfo.custume[5];
		// jobname is indexed by the job number, so the job must be a valid index.
		LoadModel(gamemanager.Instance.jobname[_PlayerBinaryInfo.job],mCharInfo);				
	}
	
	private void LoadModel(string job, Net.CharacterListCharacterInfo parts)
	{
		// The model renders into the UITexture under ModelStatus/Model; the prefab name is the job
		// name with "Dummy" appended.
		mUIModel = UIModel.Create();
		GameObject ModelPanel = transform.FindChild("AniPanel/UserSelectPopup/ModelStatus/Model").gameObject;
		mUIModel.Init(ModelPanel.GetComponent<UITexture>());
		mUIModel.param = job;
		mUIModel.MakeUserChar(job + "Dummy", "freecycle01", parts);
	}
	
	private void LoadModelComplete(object param)
	{
	}

	protected void QuestStart()
	{
		// Prepares and launches the next run. It needs selectQuest set and a UserLevel row for the
		// character's current level.
		if(m_playerobject)
			Destroy(m_playerobject);
		
		DungeonManager.Reset();
		
		int idDum = selectQuest.m_questID;
		
		gamemanager.Instance.currentQuest = selectQuest;
		//스폰위치 서버로 보내기
		Networker.Instance.sendinitposition = false;

		UserLevel temp = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);

		// Records the character's level, exp and exp needed before the run in DungeonPlayInfo;
		// these are the values the next run starts from.
		DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
		DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
		DungeonPlayInfo.m_MaxCharExp = temp.need;
		
		BiSingleton<UIMgr>.Instance.CloseAllPopup();
		
		// 다음 액션 정보
		gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		// The quest's data row supplies both the map file loaded into DungeonMap and the scene
		// name that loadingscene loads.
		gamemanager.Instance.m_playquestid = idDum;
		string mapFileName = "MapData/" + DataLoader.m_QuestDataList.GetData(idDum).m_file;

		BiSingleton<DungeonMap>.Instance.OpenMap(mapFileName);

		gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(idDum).m_map;

		gamemanager.Instance.addscene = "DungeonMode";
		loadingscene.StartLoad();
	}
	
	private void UserSelectPopupOpen(bool open)
	{
		// Rows are built, and the first one selected, only when no rows exist yet. Reopening keeps
		// the earlier rows and selection.
		transform.FindChild("AniPanel/UserSelectPopup").gameObject.SetActive(open);
		
		if(open == true && userListObj.Count == 0)
		{
			UserListObjReset();
			
			if(userListObj.Count != 0)
			{
				userSelectState = 0;
				UserSelect();
			}
		}
	}
	
	private void UserSelect()
	{
		// Moves the highlight onto the chosen row's world position, then refreshes the helper
		// details; -1 only hides the highlight.
		GameObject Select = transform.FindChild("AniPanel/UserSelectPopup/Friend/Select").gameObject;
		
		if(userSelectState == -1)
		{
			Select.SetActive(false);
			return;
		}
		
		Select.transform.position = userListObj[userSelectState].transform.position;
		
		Select.SetActive(true);
		ResetUserSeletInfo();
	}

	private void ResetUserSeletInfo()
	{
		// Fills the details panel for userSelectState: a bonus label of "+2" for friends and "+1"
		// otherwise, and the helper's account index for the accept packet.
		GameObject objUserPopup = transform.FindChild("AniPanel/UserSelectPopup").gameObject;
		QuestPeerUserList tempUserList = NetDataManager.Instance.questPeerUserList[userSelectState];

		if(tempUserList.bFriend)
		{
			objUserPopup.transform.FindChild("ModelStatus/Lab_PointCount").GetComponent<UILabel>().text = "+2";
		}
		else
		{
			objUserPopup.transform.FindChild("ModelStatus/Lab_PointCount").GetComponent<UILabel>().text = "+1";
		}
		
		userSelectChaID = tempUserList.AccountIDX;
		int CharacterIDX = NetDataManager.Instance.questPeerUserList[userSelectState].CharacterIDX;

		PlayerBinaryData _PlayerBinaryInfo = new PlayerBinaryData();
		// The peer's buff is deserialized into equipment and skills. The result also becomes
		// frienddata, which the Btn_Select weapon check reads.
		_PlayerBinaryInfo.deserialize(NetDataManager.Instance.questPeerUserList[userSelectState].buff);
		
		if(_PlayerBinaryInfo != null)
		{
			createplayerobject(_PlayerBinaryInfo);
		}
		
		NetDataManager.Instance.frienddata = _PlayerBinaryInfo;
		
		// Skill slot j maps to child SkillEquip{j}/Skill. A zero id or a skill the table does not
		// know shows NoneIcon, and slots the prefab lacks are skipped.
		for(int j=0 ; j < NetDataManager.Instance.frienddata.activeskills.Length ; j++)
		{
			if(NetDataManager.Instance.frienddata.activeskills[j] != 0)
			{
				int skillid = NetDataManager.Instance.frienddata.activeskills[j];
				skillinfo sinfo = DataLoader.m_CharacterSkill.GetSkillInfo((gamemanager.Job_Type)NetDataManager.Instance.frienddata.job, skillid);
				
				if(sinfo == null)
				{
					if(transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill") != null)
					{
						transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
					}
				}
				else 
				{
					if(transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill") != null)
					{
						transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + sinfo.iconname);
					}
				}
				
			}
			else
			{
				if(transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill") != null)
				{
					transform.FindChild("AniPanel/UserSelectPopup/SkillEquip/SkillEquip" +j+ "/Skill").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
				}
			}				
		}
	}
	
	private void UserListObjReset()
	{
		// New rows are created only for peer indices without one. Row i sits at y = -103*i, so row
		// 2 is at -206. Its listener Count holds i, which OnClick reads back as userSelectState.
		if(userListObj.Count < NetDataManager.Instance.questPeerUserList.Count)
		{
			GameObject UserObj = transform.FindChild("AniPanel/UserSelectPopup/Friend/ListPanel").gameObject;
			
			for(int i = userListObj.Count ; i < NetDataManager.Instance.questPeerUserList.Count ; i++)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("UIRenewal/UserSelectList"));
				
				obj.transform.parent = UserObj.transform;
				obj.transform.localPosition = new Vector3(0, i * -103, 0) ;
				obj.transform.localScale = Vector3.one;
				
				BiUtil.LayerChange(obj.transform, LayerMask.LayerToName(gameObject.layer));
				
				obj.name = "UserList";
				UIEventListenerSM.Get(obj).onClick += OnClick;
				UIEventListenerSM.Get(obj).Count = i;
				
				userListObj.Add(obj);
			}
		}
		
		// Refreshes text for every peer; after the growth above there is at least one row per
		// peer.
		for(int j = 0 ; j < NetDataManager.Instance.questPeerUserList.Count ; j++)
		{
			UISprite jobsprite = userListObj[j].transform.FindChild("Mark/Mark").GetComponent<UISprite>();
			jobsprite.spriteName = UIBehaviour.SetCharSpriteIcon(NetDataManager.Instance.questPeerUserList[j].CharacterJob);
			
			
			string nickname = NetDataManager.Instance.questPeerUserList[j].NickName;
			// The nickname is cut at the fixed marker substring when present. Names over 8
			// characters are then cut to 8 plus "..", so "abcdefghij" shows "abcdefgh..".
			int end = nickname.IndexOf("@weldato");
			
			if(end != -1)
			{
				nickname=nickname.Remove(end);
			}
			
			string userName = string.Empty;
			
			userName += nickname.ToString();
			
			if(userName.Length > 8)
			{
				string str = userName.Substring(0, 8) + "..";
				userListObj[j].transform.FindChild("Lab_ClanName").GetComponent<UILabel>().text = str;
			}
			else
			{
				userListObj[j].transform.FindChild("Lab_ClanName").GetComponent<UILabel>().text = userName;
			}
			
			userListObj[j].transform.FindChild("Lab_ClanlvCount").GetComponent<UILabel>().text = "Lv " + NetDataManager.Instance.questPeerUserList[j].AccLV.ToString();
			
			// An exact type check, so only QuestPeerFriendList entries show a cooldown; every
			// other peer shows as available.
			if(NetDataManager.Instance.questPeerUserList[j].GetType() == typeof(QuestPeerFriendList))
			{
				QuestPeerFriendList friendInfo = (QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[j];
				
				if(friendInfo.CoolTime <= 0)
				{
					userListObj[j].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = BiLocalization.Get(100248);
				}
				else
				{
					// CoolTime is in seconds, split without zero padding: 125 shows "2:5".
					int min = friendInfo.CoolTime / 60;
					int sec = friendInfo.CoolTime % 60;
					
					string dum = new StringBuilder().AppendFormat("{0} {1}:{2}", BiLocalization.Get(100249),  min.ToString(), sec.ToString()).ToString();
					userListObj[j].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = dum;
				}
			}
			else
			{
				userListObj[j].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = BiLocalization.Get(100248);
			}
			
			
			QuestPeerUserList tempCha = NetDataManager.Instance.questPeerUserList[j];
			
			if(tempCha.bFriend)
			{
				userListObj[j].transform.FindChild("Vote/Lab_VoteFriend").GetComponent<UILabel>().text = BiLocalization.Get(100250);
			}
			else
			{
				userListObj[j].transform.FindChild("Vote/Lab_VoteFriend").GetComponent<UILabel>().text = BiLocalization.Get(100251);
			}
		}
	}
	
		/// <summary>
		/// Fills the character slot Model0 and partner slots Model1..N with pre-reward values and
		/// starts their bar animations. Virtual, so subclasses may replace it.
		/// </summary>
		public virtual void SetCharacterPanel()
		{

				// 캐릭터
				GameObject Char = transform.FindChild("AniPanel/Model/Model0").gameObject;

				// Without a UserLevel row for the current level, the bar, level label and
				// character animation are all skipped.
				UserLevel temp = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);

				if(temp != null)
				{
					//캐릭터 경험치바
					Char.transform.FindChild("ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.playCharacter.EXP / (float)temp.need;

					// Tutorial step 3 always shows level 1 on the character slot.
					if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
					{
						Char.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = "1";
					}
					else
					{
						Char.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = NetDataManager.Instance.playCharacter.LV.ToString();
					}
					CharExpEventDoing();
				}

				Char.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIcon2ByJob(NetDataManager.Instance.playCharacter.Job));

				// 펫(파트너)
			if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE)
			{
				// Slot i shows myEQPartner[i-1], so one Model child must exist for each partner
				// entry. Challenge mode blanks every partner slot.
				for(int i = 1; i < NetDataManager.Instance.myEQPartner.Length + 1; ++i)
				{
					GameObject Pet = transform.FindChild("AniPanel/Model/Model" + i.ToString()).gameObject;
		
					Pet.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;

					Pet.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");

					Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = string.Empty;
				}
			}
			else
			{
				for(int i = 1; i < NetDataManager.Instance.myEQPartner.Length + 1; ++i)
				{
					if(NetDataManager.Instance.myEQPartner[i-1] != null)
					{
						PetData temppd = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myEQPartner[i-1].Code);
						Net.PartnerInfo temp2 = NetDataManager.Instance.myEQPartner[i-1];
						
						GameObject Pet = transform.FindChild("AniPanel/Model/Model" + i.ToString()).gameObject;
						
						Pet.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(temppd.Grade);
						
						Pet.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + temppd.iconFileName);
						
						Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = temp2.AbilityLV.ToString();
						
						// Only filled partner slots start an animation; empty slots stay blank
						// with no bar change here.
						PetExpEventDoing(i);
					}
					else
					{
						GameObject Pet = transform.FindChild("AniPanel/Model/Model" + i.ToString()).gameObject;
						
						Pet.transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
						
						Pet.transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
						
						Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = string.Empty;
					}
				}
			}
		}
		
		private void SetBtn()
		{
			// Buttons under AniPanel and UserSelectPopup go through SetChildBtn. The item slot
			// objects come from SetChildBtnList under AniPanel/Item.
			GameObject BtnList = transform.FindChild("AniPanel").gameObject;
			SetChildBtn(BtnList);

			GameObject BtnList2 = transform.FindChild("AniPanel/UserSelectPopup").gameObject;
			SetChildBtn(BtnList2);

			GameObject BtnList3 = transform.FindChild("AniPanel/Item").gameObject;
			ItemListOBJ = SetChildBtnList(BtnList3, "Item");
		}
		
		private void SetExpBar()		
		{
		// Both the before-level and the walking level start at the current clan level. Label and
		// bar are set only when the level has a data row, which leaves expbar cached but unset
		// otherwise.
		beforeLevel = NetDataManager.Instance.userData.ClanLV;
		lastlevel = NetDataManager.Instance.userData.ClanLV;
			ClanLevel maxExpupdata = DataLoader.m_ClanLevelList.GetData(beforeLevel);
			expbar = transform.FindChild("AniPanel/Status/ExpBar").GetComponent<UISlider>();
		if(maxExpupdata != null)
		{
			transform.FindChild("AniPanel/Status/Lab_Count/Lev").GetComponent<UILabel>().text = beforeLevel.ToString();
			transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanExp.ToString() + "/" + maxExpupdata.need.ToString();
			ResetExpBar();
		}

	}
	private void SetCharExpBar()
	{
		// Character version of SetExpBar: records the level baseline and shows the pre-reward
		// level and bar.
		beforeCharLevel = NetDataManager.Instance.playCharacter.LV;
		lastCharlevel = NetDataManager.Instance.playCharacter.LV;

		UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(beforeCharLevel);

		if(maxExpupdata != null)
		{
			transform.FindChild("AniPanel/Model/Model0/Lab_Lev").GetComponent<UILabel>().text = beforeCharLevel.ToString();
			ResetCharExpBar();
		}

	}
	public virtual void SetPetExpBar()
	{
		// Exactly four partner slots are read, so outside challenge mode myEQPartner needs at
		// least four entries. Partner exp uses the UserLevel table, the same one the character
		// uses.
		for(int i = 0; i < 4; ++i)
		{
			if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.CHALLENGE)
			{
				if(NetDataManager.Instance.myEQPartner[i] != null)
				{
					PetData temppd = DataLoader.m_PetDataList.GetData(NetDataManager.Instance.myEQPartner[i].Code);

					Net.PartnerInfo temp2 = NetDataManager.Instance.myEQPartner[i];

					UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(temp2.AbilityLV);

					if(i == 0)
					{
						beforePetLv = temp2.AbilityLV;
					}
					else if(i == 1)
					{
						beforePetLv2 = temp2.AbilityLV;
					}
					else if(i == 2)
					{
						beforePetLv3 = temp2.AbilityLV;
					}
					else if(i == 3)
					{
						beforePetLv4 = temp2.AbilityLV;
					}

					// Bar fraction is AbilityExp over the level's need; for example 300 of 1200
					// gives 0.25.
					transform.FindChild("AniPanel/Model/Model" + (i+1) + "/ExpBar").GetComponent<UISlider>().value = temp2.AbilityExp / (float)maxExpupdata.need;

				}
				else
				{
					transform.FindChild("AniPanel/Model/Model" + (i+1) + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
				}
			}
			else
			{
				transform.FindChild("AniPanel/Model/Model" + (i+1) + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
			}
		}
	}
	private void ResetExpBar()
	{
		// Redraws the clan bar from userData. Called after ExpEventEnd writes the new values, it
		// shows the final fraction.
		ClanLevel maxExpupdata = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);
		
		if(maxExpupdata != null)
		{
			expbar.value = NetDataManager.Instance.userData.ClanExp / (float)maxExpupdata.need;
		}
	}
	
	private void ResetCharExpBar()
	{
		// Redraws the character bar from playCharacter; after CharExpEventEnd writes the new
		// values it shows the final fraction.
		UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
		
		if(maxExpupdata != null)
		{
			transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.playCharacter.EXP / (float)maxExpupdata.need;
		}
	}

	private void ResetPetExpBar(int petNum)
	{
		// Draws slot petNum's bar from the reward answer's level and exp for that slot; values
		// other than 1 to 4 change nothing.
		if(petNum == 1)
		{
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.packetRewardAns.PetAbilityLv_1);

			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_1 / (float)maxExpupdata.need;
		}
		else if(petNum == 2)
		{
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.packetRewardAns.PetAbilityLv_2);
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_2 / (float)maxExpupdata.need;
		}
		else if(petNum == 3)
		{
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.packetRewardAns.PetAbilityLv_3);
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_3 / (float)maxExpupdata.need;
		}
		else if(petNum == 4)
		{
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.packetRewardAns.PetAbilityLv_4);
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_4 / (float)maxExpupdata.need;
		}
	}

	public virtual void RequestReward()
	{
		//튜토리얼모드일 때
		if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
		{
			GameObject Char = transform.FindChild("AniPanel/Model/Model0").gameObject;
			//레벨
			Char.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = "1";

			transform.FindChild("AniPanel/Status/Lab_Count/Gold").GetComponent<UILabel>().text = "0";
			transform.FindChild("AniPanel/Status/Lab_Count/AddExp").GetComponent<UILabel>().text = "0";

			transform.FindChild("AniPanel/Btn_Result0").gameObject.SetActive(true);
			transform.FindChild("AniPanel/Btn_Result2").gameObject.SetActive(true);

			ItemList.Clear();

			SetCharacterPanel();
			ItemImageResetReward();

			TutorialManager.Instance.SendNEXT_thisState();

			isQuestSetup = true;
		}
		else if(bRequestReward == false)
		{
			// 리워드 패킷
			Net.PacketRewardReq sendPack = new Net.PacketRewardReq();
			
			// Exp and gold sent are capped at the run's maximum: 5400 gained with a 5000 cap sends
			// 5000. ClearGrade is always 1.
			sendPack.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			sendPack.ClearGrade = 1;
			sendPack.TotalExp = Mathf.Min(DungeonPlayInfo.m_TotalGainExp, DungeonPlayInfo.m_MaxTotalExp);
			
			int[] totalExp = new int[4];
			
			// Partner exp per slot from the local player's pets; null pets and pets without a
			// script send 0. The array holds four, so the pet list must not be longer.
			for(int i=0; i<gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
			{
				if(gamemanager.Instance.localplayer.m_lstPet[i] == null)
					continue;
				
				if(gamemanager.Instance.localplayer.m_lstPet[i].script != null)
				{
					totalExp[i] = gamemanager.Instance.localplayer.m_lstPet[i].script.m_TotalExp;
				}
			}
			
			sendPack.TotalPetExp1 = totalExp[0];
			sendPack.TotalPetExp2 = totalExp[1];
			sendPack.TotalPetExp3 = totalExp[2];
			sendPack.TotalPetExp4 = totalExp[3];
			// Item count comes from the run; PetCorps is the stored PartnerCorps value plus one.
			sendPack.TotalGainItem = (short)DungeonPlayInfo.m_TotalGainItemCont;
			// 지역에 어느 파트너 용병단인지 서버에 보내준다.
			sendPack.PetCorps = (byte)(BiUtil.GetInt("PartnerCorps")+1);
			
			// When a relic was gained the item count drops by one, and the relic goes separately
			// in IsGainRelic.
			if(DungeonPlayInfo.m_IsGainRelic == 1)
			{
				sendPack.TotalGainItem -= 1;
			}
			
			sendPack.TotalGold = Mathf.Min(DungeonPlayInfo.m_TotalGainGold, DungeonPlayInfo.m_MaxTotalGold);
			sendPack.IsGainRelic = DungeonPlayInfo.m_IsGainRelic;
			
			Networker.Instance.mIOCPClient.send(sendPack);
		}
	}

	public void OnDestroy()
	{
		// Removes the handler that Init added.
		NetDataManager.Instance.resetUserInfo -= resetUserData;
	}
	
	public override void OnClick(GameObject go)
	{
		// No button works until the quest list answer or the tutorial path sets isQuestSetup.
		if(isQuestSetup == false)
			return;

		// Count is the row index for UserList rows; other buttons do not use this value.
		int objectIndex = UIEventListenerSM.Get(go).Count;
		
		if(go.name == "Btn_Result1")
		{
			//튜토리얼 모드 일 경우
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
			{
				// In tutorial step 3 the tutorial is marked finished before the popup closes and
				// the game returns to town.
				TutorialManager.Instance.SendFINISHED_thisState();
			}

			// 마을로 갑니다.
			BiSingleton<UIMgr>.Instance.ClosePopUp(this);
			ReturnTown();
		}
		else if(go.name == "Btn_Result0")
		{
			// 다음 출격
			selectQuest = gamemanager.Instance.currentQuest;

			// Retry of the same quest. The first press asks the server for peers, and the answer
			// opens the popup; later presses open it straight away.
			if(PeerPacket == false)
			{
				Net.PacketQuestGetPeerListReq sendPacket = new PacketQuestGetPeerListReq();
				Networker.Instance.mIOCPClient.send(sendPacket);
			}
			else
			{
				UserSelectPopupOpen(true);
			}
			
			// Resets SoundManager when a start button is pressed.
			BiSingleton<SoundManager>.Instance.Reset();
		}
		else if(go.name == "Btn_Result2")
		{
			// 여벌 출격
			selectQuest = DataLoader.m_QuestDataList.GetData(nowQuestInfo.LastQuest);

			// Follow-on quest start, selected from the just-played quest's LastQuest; the peer
			// list is handled as for the retry.
			if(PeerPacket == false)
			{
				Net.PacketQuestGetPeerListReq sendPacket = new PacketQuestGetPeerListReq();
				Networker.Instance.mIOCPClient.send(sendPacket);
			}
			else
			{
				UserSelectPopupOpen(true);
			}
			
			BiSingleton<SoundManager>.Instance.Reset();
		}
		else if(go.name == "Item")
		{
		}
		else if(go.name == "AloneStart")
		{
			// Starts without a helper.
			AloneStart_afterInvite();
		}
		else if(go.name == "Btn_Select")
		{
			// Checks in order: own weapon, then the helper's weapon in frienddata, then a friend's
			// cooldown. Only a friend with CoolTime of 0 or less, or any non-friend peer, gets to
			// the start, and the guard stops a second tap.
			if(CheckNotHaveWeapon())
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
			}
			else
			{
				if(CheckNotHaveWeapon(NetDataManager.Instance.frienddata))
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100246), null);
				}
				else
				{
					if(NetDataManager.Instance.questPeerUserList[userSelectState].GetType() == typeof(QuestPeerFriendList))
					{
						QuestPeerFriendList friendInfo = (QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[userSelectState];
						
						if(friendInfo.CoolTime > 0)
						{
							BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100247), null);
						}
						else
						{
							if(questStartRequst == true)
								return;

							ChaSelectOn_afterInvite();
						}
					}
					else
					{
						if(questStartRequst == true)
							return;

						ChaSelectOn_afterInvite();
					}
				}
			
			}
		}
		else if(go.name == "UserList")
		{
			// Row taps select that peer and redraw the highlight and details.
			userSelectState = objectIndex;
			UserSelect();
		}
		else if(go.name == "Btn_back")
		{
			// Only hides the popup; its rows and selection stay for the next opening.
			UserSelectPopupOpen(false);
		}
	}
	
	private void AloneStart_afterInvite()
	{
		// Solo setup: no selected peer, and userSelectChaID 0 keeps any friend index out of the
		// accept packet. The start time is recorded before the request.
		NetDataManager.Instance.selectPeerList = null;
		gamemanager.Instance.bSoloPlay = true;
		userSelectChaID = 0;

		gamemanager.Instance.m_fStartTime = Time.realtimeSinceStartup;
		
		QuestRequst();
	}
	
	private void ChaSelectOn_afterInvite()
	{
		// Helper start: the guard is set first. The peer is deserialized again into frienddata and
		// stored as selectPeerList. It calls RequestPartnerInfo directly, because OnClick has
		// already done the weapon checks that QuestRequst would do.
		gamemanager.Instance.FriendName = NetDataManager.Instance.questPeerUserList[userSelectState].NickName;
		gamemanager.Instance.bSoloPlay = false;
		
		questStartRequst = true;
		
		int CharacterIDX = NetDataManager.Instance.questPeerUserList[userSelectState].CharacterIDX;
		
		PlayerBinaryData _PlayerBinaryInfo = new PlayerBinaryData();
		_PlayerBinaryInfo.deserialize(NetDataManager.Instance.questPeerUserList[userSelectState].buff);
		
		NetDataManager.Instance.frienddata = _PlayerBinaryInfo;		
		NetDataManager.Instance.selectPeerList = NetDataManager.Instance.questPeerUserList[userSelectState];
		
		RequestPartnerInfo();
	}
	
	protected void QuestRequst()
	{
		// Solo start path: checks own weapon, then the guard, then sets the guard and continues to
		// RequestPartnerInfo.
		if(CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
		}
		else
		{
			if(questStartRequst == true)
				return;

			questStartRequst = true;
			
			RequestPartnerInfo();
		}
	}
	
	public virtual void RequestPartnerInfo()
	{
		// Each call requests info for at most one equipped partner not yet in partnerInfo, records
		// its IDX and returns. Slots [cached A, empty, uncached B] request B and stop. The accept
		// packet goes out only on a call where every equipped partner is cached.
		for(int i = 0 ; i < NetDataManager.Instance.myEQPartner.Length ; i++)
		{
			if(NetDataManager.Instance.myEQPartner[i] == null)
				continue;
			
			if(!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
			{
				NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
				
				Net.PacketPartnerInfoReq Packet = new Net.PacketPartnerInfoReq();
				Packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				Packet.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
				Networker.Instance.mIOCPClient.send(Packet);
				
				return;
			}
		}
		
		int nextQuestID = selectQuest.m_questID;
		
		Net.PacketQuestAcceptReq temp = new Net.PacketQuestAcceptReq();
		temp.QuestCode = nextQuestID;
		
		// A nonzero userSelectChaID is sent as the friend account index.
		if(userSelectChaID != 0)
		{
			temp.LFriendAIdx = userSelectChaID;
		}

		Networker.Instance.mIOCPClient.send(temp);
	}
	
	private bool CheckNotHaveWeapon()
	{
		// A weapon is required by job: job 1 needs both right and left, jobs 2 and 4 need left,
		// job 3 needs right. Any other job counts as having none. Example: job 1 with right weapon
		// 0 returns true.
		bool bNoWeapon = true;
		
		if(NetDataManager.Instance.playCharacter.Job == 1)
		{
			if(NetDataManager.Instance.playCharacter.RightWeaponCode != 0 && NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(NetDataManager.Instance.playCharacter.Job == 2)
		{
			if(NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(NetDataManager.Instance.playCharacter.Job == 3)
		{
			if(NetDataManager.Instance.playCharacter.RightWeaponCode != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(NetDataManager.Instance.playCharacter.Job == 4)
		{
			if(NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				bNoWeapon = false;
			}
		}
		
		return bNoWeapon;
	}
	
	private bool CheckNotHaveWeapon(PlayerBinaryData _binary)
	{
		// Same rule for serialized data, with custume[6] as left weapon and [7] as right, matching
		// createplayerobject's mapping. Jobs outside the four named ones return true.
		bool bNoWeapon = true;
		
		if(_binary.job == (int)gamemanager.Job_Type.IS_JOB_GUARDIAN)
		{
			if(_binary.custume[6] != 0 && _binary.custume[7] != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(_binary.job == (int)gamemanager.Job_Type.IS_JOB_MAGE)
		{
			if(_binary.custume[6] != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(_binary.job == (int)gamemanager.Job_Type.IS_JOB_BERSERKER)
		{
			if(_binary.custume[7] != 0)
			{
				bNoWeapon = false;
			}
		}
		else if(_binary.job == (int)gamemanager.Job_Type.IS_JOB_HUNTER)
		{
			if(_binary.custume[6] != 0)
			{
				bNoWeapon = false;
			}
		}
		
		return bNoWeapon;
	}
	
	protected void ReturnTown()
	{
		// Stops if the gamemanager instance is gone; otherwise removes any level-up effect and
		// sets the game state to End.
		if(!gamemanager.Instance)
			return;
		
		if(mLevelUpEffect != null)
			Destroy(mLevelUpEffect.gameObject);
		
		DungeonManager.SetGameState(E_GAME_STATE.End);
	}
	
	public virtual void ItemImageResetReward()
	{
		// All six slots are blanked first, so slots beyond the item count end up empty.
		for(int i = 0 ; i < 6 ; i++)
		{
			ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
			ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
			ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
		}
		
		for(int i = 0 ; i < ItemList.Count && i < ItemListOBJ.Count ; i++)
		{
			// Null entries or entries with id 0 leave their slot blank; the next item does not
			// move up to fill it.
			if(ItemList[i] == null || ItemList[i].id == 0)
				continue;
			
			UITexture tempTex = ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>();
			tempTex.mainTexture = LoadTexture("Icon/" + ItemList[i].iconfilename);
			
			UISprite tempSprite = ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>();
			
			string itemName = string.Empty;
			itemName = ItemList[i].name;
			
			// Names over 6 characters are cut to 6 plus "..": "Longsword" shows "Longsw..".
			if(itemName.Length > 6)
			{
				string str = itemName.Substring(0, 6) + "..";
				ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = str;
			}
			else
			{
				ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = itemName;
			}
			
			tempSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(ItemList[i].grade);
		}
		
	}
	
	protected void ExpEventDoing()
	{
		// targetCount is the answer's clan level minus beforeLevel. Any level change makes the
		// first climb target a full bar; with no change the target is the current userData
		// fraction. Before 5 and after 7 gives 2 rollovers, with target 1.
		if(NetDataManager.Instance.packetRewardAns != null)
		{
			targetCount = NetDataManager.Instance.packetRewardAns.AccountLevel - beforeLevel;

			if(targetCount != 0)
			{
				targetValue = 1;
			}
			else
			{
				ClanLevel maxExpupdata = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);	
				targetValue = NetDataManager.Instance.userData.ClanExp / (float)maxExpupdata.need;
			}
			
			StartCoroutine(ClanExpMove());
		}
	}

	private void CharExpEventDoing()
	{
		// Character version: the level gain from the answer sets the number of rollovers and the
		// first target.
		if(NetDataManager.Instance.packetRewardAns != null)
		{
			ChartargetCount = NetDataManager.Instance.packetRewardAns.CharLevel - beforeCharLevel;

			if(ChartargetCount != 0)
			{
				ChartargetValue = 1;
			}
			else
			{
				UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);	
				ChartargetValue = NetDataManager.Instance.playCharacter.EXP / (float)maxExpupdata.need;
			}
			
			StartCoroutine(CharExpMove());
		}
	}

	private void PetExpEventDoing(int petNum)
	{
		// Computes slot petNum's level gain. When the slot goes from below 60 to 60 or more, the
		// PetLv60 achievement is checked and saved. Before 58 and after 61 gives 3 rollovers and
		// triggers the check.
		if(NetDataManager.Instance.packetRewardAns != null)
		{
			if(petNum == 1)
			{
				PettargetCount = NetDataManager.Instance.packetRewardAns.PetAbilityLv_1 - beforePetLv;

				if(PettargetCount > 0)
				{
					if(NetDataManager.Instance.packetRewardAns.PetAbilityLv_1 >= 60 && beforePetLv < 60)
					{
						AchieveInfo temp = AchivementManager.Instance.LoadAchieveData();

						temp.PetLv60 = AchivementManager.Instance.CheckGroupComplete(74, temp.PetLv60, 0);

						AchivementManager.Instance.SaveAchieveData(temp);
					}
				}

			}
			else if(petNum == 2)
			{
				PettargetCount2 = NetDataManager.Instance.packetRewardAns.PetAbilityLv_2 - beforePetLv2;

				if(PettargetCount2 > 0)
				{
					if(NetDataManager.Instance.packetRewardAns.PetAbilityLv_2 >= 60 && beforePetLv2 < 60)
					{
						AchieveInfo temp = AchivementManager.Instance.LoadAchieveData();

						temp.PetLv60 = AchivementManager.Instance.CheckGroupComplete(74, temp.PetLv60, 0);

						AchivementManager.Instance.SaveAchieveData(temp);
					}
				}
			}
			else if(petNum == 3)
			{
				PettargetCount3 = NetDataManager.Instance.packetRewardAns.PetAbilityLv_3 - beforePetLv3;

				if(PettargetCount3 > 0)
				{
					if(NetDataManager.Instance.packetRewardAns.PetAbilityLv_3 >= 60 && beforePetLv3 < 60)
					{
						AchieveInfo temp = AchivementManager.Instance.LoadAchieveData();
						
						temp.PetLv60 = AchivementManager.Instance.CheckGroupComplete(74, temp.PetLv60, 0);
						
						AchivementManager.Instance.SaveAchieveData(temp);
					}
				}
			}
			else if(petNum == 4)
			{
				PettargetCount4 = NetDataManager.Instance.packetRewardAns.PetAbilityLv_4 - beforePetLv4;

				if(PettargetCount4 > 0)
				{
					if(NetDataManager.Instance.packetRewardAns.PetAbilityLv_4 >= 60 && beforePetLv4 < 60)
					{
						AchieveInfo temp = AchivementManager.Instance.LoadAchieveData();
						
						temp.PetLv60 = AchivementManager.Instance.CheckGroupComplete(74, temp.PetLv60, 0);
						
						AchivementManager.Instance.SaveAchieveData(temp);
					}
				}
			}

			// All four counters are checked on every call, so a slot's target can be set by a call
			// made for another slot.
			if(PettargetCount != 0)
			{
				PettargetValue = 1;
			}
			
			if(PettargetCount2 != 0)
			{
				PettargetValue2 = 1;
			}
			
			if(PettargetCount3 != 0)
			{
				PettargetValue3 = 1;
			}
			
			if(PettargetCount4 != 0)
			{
				PettargetValue4 = 1;
			}

			// Starts the climb coroutine that belongs to this slot.
			if(petNum == 1)
			{
				StartCoroutine(PetExpMove1(petNum));
			}
			else if(petNum == 2)
			{
				StartCoroutine(PetExpMove2(petNum));
			}
			else if(petNum == 3)
			{
				StartCoroutine(PetExpMove3(petNum));
			}
			else if(petNum == 4)
			{
				StartCoroutine(PetExpMove4(petNum));
			}
		}
	}

	IEnumerator ClanExpMove()
	{
		// Each step adds 0.02 and waits 0.01 s, so a climb from empty to full takes 50 steps. The
		// label shows need times fraction using beforeLevel's row: need 1000 at 0.42 shows
		// "420/1000".
		expbar.value += 0.02f;
		ClanLevel nextLevel = DataLoader.m_ClanLevelList.GetData(beforeLevel);
		
		if(nextLevel != null)
			transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text = ((int)(nextLevel.need * expbar.value)).ToString() + "/" + nextLevel.need.ToString();

		yield return new WaitForSeconds(0.01f);
		
		// Starts itself again until the target is reached, then ExpEventEnd decides between a
		// rollover and the final write.
		if(expbar.value < targetValue)
		{
			StartCoroutine(ClanExpMove());
		}
		else
		{
			ExpEventEnd();
		}
	}

	IEnumerator CharExpMove()
	{
		// Same 0.02-per-step climb for the character bar, ending in CharExpEventEnd.
		transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value += 0.02f;
		
		yield return new WaitForSeconds(0.01f);
		
		if(transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value < ChartargetValue)
		{
			StartCoroutine(CharExpMove());
		}
		else
		{
			CharExpEventEnd();
		}
	}

	public override bool IsCloseEnable()
	{
		// Clears the start guard and returns false.
		questStartRequst = false;
		return false;
	}

	IEnumerator PetExpMove1(int petNum)
	{
		UserLevel nextLevel = null;
		
		// Slot 1 climb, 0.02 per step, until PettargetValue, then PetExpEventEnd1.
		UISlider petSlider =  transform.FindChild("AniPanel/Model/Model1/ExpBar").GetComponent<UISlider>();
		petSlider.value += 0.02f;
		
		nextLevel = DataLoader.m_UserLevelList.GetData(beforePetLv);
		
		yield return new WaitForSeconds(0.01f);
		
		if(petSlider.value < PettargetValue)
		{
			StartCoroutine(PetExpMove1(petNum));
		}
		else
		{
			PetExpEventEnd1(petNum);
		}
	}

	IEnumerator PetExpMove2(int petNum)
	{
		UserLevel nextLevel = null;
		
		// Slot 2 version of PetExpMove1, stopping at PettargetValue2.
		UISlider petSlider =  transform.FindChild("AniPanel/Model/Model2/ExpBar").GetComponent<UISlider>();
		petSlider.value += 0.02f;
		
		nextLevel = DataLoader.m_UserLevelList.GetData(beforePetLv2);
		
		yield return new WaitForSeconds(0.01f);
		
		if(petSlider.value < PettargetValue2)
		{
			StartCoroutine(PetExpMove2(petNum));
		}
		else
		{
			PetExpEventEnd2(petNum);
		}
	}

	IEnumerator PetExpMove3(int petNum)
	{
		UserLevel nextLevel = null;
		
		// Slot 3 version of PetExpMove1, stopping at PettargetValue3.
		UISlider petSlider =  transform.FindChild("AniPanel/Model/Model3/ExpBar").GetComponent<UISlider>();
		petSlider.value += 0.02f;
		
		nextLevel = DataLoader.m_UserLevelList.GetData(beforePetLv3);

		yield return new WaitForSeconds(0.01f);
		
		if(petSlider.value < PettargetValue3)
		{
			StartCoroutine(PetExpMove3(petNum));
		}
		else
		{
			PetExpEventEnd3(petNum);
		}
	}

	IEnumerator PetExpMove4(int petNum)
	{
		UserLevel nextLevel = null;
		
		// Slot 4 version of PetExpMove1, stopping at PettargetValue4.
		UISlider petSlider =  transform.FindChild("AniPanel/Model/Model4/ExpBar").GetComponent<UISlider>();
		petSlider.value += 0.02f;
		
		nextLevel = DataLoader.m_UserLevelList.GetData(beforePetLv4);

		yield return new WaitForSeconds(0.01f);
		
		if(petSlider.value < PettargetValue4)
		{
			StartCoroutine(PetExpMove4(petNum));
		}
		else
		{
			PetExpEventEnd4(petNum);
		}
	}

	private void ExpEventEnd()
	{
		// With no rollovers left, the answer's clan level and exp go to the labels and are written
		// into userData, then the bar is redrawn from them. A popup follows if the level rose and
		// is at most 150.
		if(targetCount <= 0)
		{
			int levelDum = NetDataManager.Instance.packetRewardAns.AccountLevel;
			ClanLevel nextLevel = DataLoader.m_ClanLevelList.GetData(levelDum);
			
			transform.FindChild("AniPanel/Status/Lab_Count/Lev").GetComponent<UILabel>().text = NetDataManager.Instance.packetRewardAns.AccountLevel.ToString();
			transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text = NetDataManager.Instance.packetRewardAns.AccountExp.ToString() + "/" + nextLevel.need.ToString();
			
			NetDataManager.Instance.userData.ClanLV = NetDataManager.Instance.packetRewardAns.AccountLevel;
			NetDataManager.Instance.userData.ClanExp = NetDataManager.Instance.packetRewardAns.AccountExp;

			ResetExpBar();

			if(NetDataManager.Instance.packetRewardAns.AccountLevel > beforeLevel && NetDataManager.Instance.packetRewardAns.AccountLevel <= 150)
			{
				StartCoroutine(LevelUpEffectCreat());
			}
		}
		else
		{
			// Rollover: lastlevel moves up one and the label uses that level's need. The next
			// target is full while rollovers remain, otherwise the userData exp fraction, and the
			// bar restarts at 0. Before 5 and after 7 climbs to level 6's full bar, then level 7's
			// fraction, then writes the values.
			lastlevel = lastlevel + 1;
			ClanLevel nextLevel = DataLoader.m_ClanLevelList.GetData(lastlevel);
			targetCount -= 1;
			
			if(nextLevel != null)
			{
				transform.FindChild("AniPanel/Status/Lab_Count/Exp").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanExp.ToString() + "/" + nextLevel.need.ToString();
				
				if(targetCount >= 1)
				{
					targetValue = 1.0f;
				}
				else
				{
					targetValue = expbar.value = NetDataManager.Instance.userData.ClanExp / (float)nextLevel.need;
				}

				expbar.value = 0.0f;
			}
			else
			{
				// With no row for the next level, the climb stops at 0.99 from an empty bar.
				targetValue = 0.99f;
				expbar.value = 0.0f;
			}

			StartCoroutine(ClanExpMove());
		}
	}

	private void CharExpEventEnd()
	{
		// With no rollovers left, the answer's level and exp are written into playCharacter and
		// the bar is redrawn from them.
		if(ChartargetCount <= 0)
		{
			int levelDum = NetDataManager.Instance.packetRewardAns.CharLevel;
			
			transform.FindChild("AniPanel/Model/Model0/Lab_Lev").GetComponent<UILabel>().text = NetDataManager.Instance.packetRewardAns.CharLevel.ToString();
			
			NetDataManager.Instance.playCharacter.LV = NetDataManager.Instance.packetRewardAns.CharLevel;
			NetDataManager.Instance.playCharacter.EXP = NetDataManager.Instance.packetRewardAns.CharExp;

			ResetCharExpBar();
		}
		else
		{
			// Rollover for the character bar: the next level's row sets the final fraction, the
			// bar restarts at 0, and 0.99 is used when no row exists.
			lastCharlevel = lastCharlevel + 1;
			UserLevel nextLevel = DataLoader.m_UserLevelList.GetData(lastCharlevel);
			ChartargetCount -= 1;
			
			if(nextLevel != null)
			{
				if(ChartargetCount >= 1)
				{
					ChartargetValue = 1.0f;
				}
				else
				{
					ChartargetValue = transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.playCharacter.EXP / (float)nextLevel.need;
				}
				
				transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value = 0.0f;
			}
			else
			{
				ChartargetValue = 0.99f;
				transform.FindChild("AniPanel/Model/Model0/ExpBar").GetComponent<UISlider>().value = 0.0f;
			}
			
			StartCoroutine(CharExpMove());
		}
	}

	private void PetExpEventEnd1(int petNum)
	{
		// With no rollovers left, slot 1's bar is drawn from the answer, then the answer's level
		// and exp are written into myEQPartner[0].
		if(PettargetCount <= 0)
		{	
			ResetPetExpBar(petNum);

			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];

			NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV = NetDataManager.Instance.packetRewardAns.PetAbilityLv_1;
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityExp = NetDataManager.Instance.packetRewardAns.PetExp_1;

			UserLevel maxExpupdata2 = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV);
		}
		else
		{
			// On a rollover the label jumps straight to the final level. The final fraction uses
			// the need of the partner's stored level, which is written only at the end. The bar
			// then restarts at 0.
			PettargetCount -= 1;

			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			int levelDum = NetDataManager.Instance.packetRewardAns.PetAbilityLv_1;
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(temp.AbilityLV);

			GameObject Pet = transform.FindChild("AniPanel/Model/Model" + petNum).gameObject;
			
			Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = levelDum.ToString();
			
			if(PettargetCount >= 1)
			{
				PettargetValue = 1.0f;
			}
			else
			{
				PettargetValue = transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_1 / (float)maxExpupdata.need;
			}
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
			
			StartCoroutine(PetExpMove1(petNum));
		}
	}

	private void PetExpEventEnd2(int petNum)
	{
		// Slot 2 version of PetExpEventEnd1, reading PetAbilityLv_2 and PetExp_2.
		if(PettargetCount2 <= 0)
		{	
			ResetPetExpBar(petNum);
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV = NetDataManager.Instance.packetRewardAns.PetAbilityLv_2;
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityExp = NetDataManager.Instance.packetRewardAns.PetExp_2;
			
			UserLevel maxExpupdata2 = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV);
		}
		else
		{
			PettargetCount2 -= 1;
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			int levelDum = NetDataManager.Instance.packetRewardAns.PetAbilityLv_2;
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(temp.AbilityLV);
			
			GameObject Pet = transform.FindChild("AniPanel/Model/Model" + petNum).gameObject;
			
			Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = levelDum.ToString();
			
			if(PettargetCount2 >= 1)
			{
				PettargetValue2 = 1.0f;
			}
			else
			{
				PettargetValue2 = transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_2 / (float)maxExpupdata.need;
			}
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
			
			StartCoroutine(PetExpMove2(petNum));
		}
	}

	private void PetExpEventEnd3(int petNum)
	{
		// Slot 3 version of PetExpEventEnd1, reading PetAbilityLv_3 and PetExp_3.
		if(PettargetCount3 <= 0)
		{	
			ResetPetExpBar(petNum);
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV = NetDataManager.Instance.packetRewardAns.PetAbilityLv_3;
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityExp = NetDataManager.Instance.packetRewardAns.PetExp_3;
			
			UserLevel maxExpupdata2 = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV);
		}
		else
		{
			PettargetCount3 -= 1;
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			int levelDum = NetDataManager.Instance.packetRewardAns.PetAbilityLv_3;
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(temp.AbilityLV);
			
			GameObject Pet = transform.FindChild("AniPanel/Model/Model" + petNum).gameObject;
			
			Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = levelDum.ToString();
			
			if(PettargetCount3 >= 1)
			{
				PettargetValue3 = 1.0f;
			}
			else
			{
				PettargetValue3 = transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_3 / (float)maxExpupdata.need;
			}
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
			
			StartCoroutine(PetExpMove3(petNum));
		}
	}

	private void PetExpEventEnd4(int petNum)
	{
		// Slot 4 version of PetExpEventEnd1, reading PetAbilityLv_4 and PetExp_4.
		if(PettargetCount4 <= 0)
		{	
			ResetPetExpBar(petNum);
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV = NetDataManager.Instance.packetRewardAns.PetAbilityLv_4;
			NetDataManager.Instance.myEQPartner[petNum-1].AbilityExp = NetDataManager.Instance.packetRewardAns.PetExp_4;
			
			UserLevel maxExpupdata2 = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.myEQPartner[petNum-1].AbilityLV);
		}
		else
		{
			PettargetCount4 -= 1;
			
			Net.PartnerInfo temp = NetDataManager.Instance.myEQPartner[petNum-1];
			
			int levelDum = NetDataManager.Instance.packetRewardAns.PetAbilityLv_4;
			UserLevel maxExpupdata = DataLoader.m_UserLevelList.GetData(temp.AbilityLV);
			
			GameObject Pet = transform.FindChild("AniPanel/Model/Model" + petNum).gameObject;
			
			Pet.transform.FindChild("Lab_Lev").GetComponent<UILabel>().text = levelDum.ToString();
			
			if(PettargetCount4 >= 1)
			{
				PettargetValue4 = 1.0f;
			}
			else
			{
				PettargetValue4 = transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = NetDataManager.Instance.packetRewardAns.PetExp_4 / (float)maxExpupdata.need;
			}
			
			transform.FindChild("AniPanel/Model/Model" + petNum + "/ExpBar").GetComponent<UISlider>().value = 0.0f;
			
			StartCoroutine(PetExpMove4(petNum));
		}
	}

	IEnumerator LevelUpEffectCreat()
	{
		// Waits 0.3 s, then opens the clan level-up popup with beforeLevel and beforeLevel+1; from
		// level 5 it gets (5, 6).
		yield return new WaitForSeconds(0.3f);
		
		ClanLevelUp container = BiSingleton<UIMgr>.Instance.OpenAchivementPopup("ClanLevelUp") as ClanLevelUp;
		
		if(container != null)
		{
			container.SetData(beforeLevel, beforeLevel+1);
		}
	}

	private void OnContinuePopupClose()
	{
		// Continue path: solo, no friend index, same quest. It decrements continueCount (3 becomes
		// 2) and goes straight to RequestPartnerInfo without the weapon check or the start guard.
		NetDataManager.Instance.frienddata = null;
		gamemanager.Instance.bSoloPlay = true;
		userSelectChaID = 0;
		selectQuest = gamemanager.Instance.currentQuest;

		gamemanager.Instance.continueCount --;
		
		RequestPartnerInfo();
	}

	private void PopUpEquipCheck( OkPopupUI.Button state)
	{
		// OK ends the game state. Cancel removes key 1 from the item collection and opens the
		// equip shop on top of this popup.
		if(state == OkPopupUI.Button.OK)
		{
			DungeonManager.SetGameState(E_GAME_STATE.End);
		}
		else if(state == OkPopupUI.Button.Cancle)
		{
			NetDataManager.Instance.item.Remove(1);
			GamePopupUI container = BiSingleton<UIMgr>.Instance.OpenPopupPopup("EquipShopUI") as GamePopupUI;
			container.SetPopupPopup(true);
		}
	}


	private void PopUpConsumableCheck(OkPopupUI.Button state)
	{
		// OK ends the game state. Cancel removes key 3 from the item collection and opens the
		// consumables shop on top of this popup.
		if(state == OkPopupUI.Button.OK)
		{
			DungeonManager.SetGameState(E_GAME_STATE.End);
		}
		else if(state == OkPopupUI.Button.Cancle)
		{
			NetDataManager.Instance.item.Remove(3);
			GamePopupUI container = BiSingleton<UIMgr>.Instance.OpenPopupPopup("ConsumableShopUI") as GamePopupUI;
			container.SetPopupPopup(true);
		}
	}

	private void PopUpPartnerCheck(OkPopupUI.Button state)
	{
		// OK ends the game state. Cancel clears PartnerData and opens the partner shop on top of
		// this popup.
		if(state == OkPopupUI.Button.OK)
		{
			DungeonManager.SetGameState(E_GAME_STATE.End);
		}
		else if(state == OkPopupUI.Button.Cancle)
		{
			NetDataManager.Instance.PartnerData = null;
			GamePopupUI container = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerShopUI") as GamePopupUI;
			container.SetPopupPopup(true);
		}
	}

	private void PopUpCashCheck(OkPopupUI.Button state)
	{
		// On OK the next charge cost is computed again, as in OnErrorPacket. Too little Cash shows
		// a message whose OK returns to town; otherwise a stamina charge of type 1 is requested.
		if(state == OkPopupUI.Button.OK)
		{
			
			int next = NetDataManager.Instance.m_PackeOneDayUserData.APCnt;
			int nextcash = ChargeCostTable.GetChargeCost(E_CHARGE_COST_TYPE.Ap, next+1).Consume;
			
			if(NetDataManager.Instance.userData.Cash < nextcash)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100062), OnOkOutDungone);
			}
			else
			{
				NetDataManager.Instance.ChargeType = 1;

				Net.PacketChargeStaminaReq sendPacket = new Net.PacketChargeStaminaReq();
				sendPacket.ChargeType = 1;
				Networker.Instance.mIOCPClient.send(sendPacket);
			}
			
		}
	}

	private void OnOkOutDungone(OkPopupUI.Button state)
	{
		// Sends a click to OnClick from a new object named Btn_Result1, which runs the
		// return-to-town path. OnClick ignores it while isQuestSetup is false.
		if(state == OkPopupUI.Button.OK)
		{
			OnClick(new GameObject("Btn_Result1"));
		}
	}

	private void Partner_ShopPacket()
	{
		// Requests the partner list for the current character.
		Net.PacketPartnerGetListReq sendpacket = new Net.PacketPartnerGetListReq();
		sendpacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		Networker.Instance.mIOCPClient.send(sendpacket);
	}
	
	private void Consumable_ShopPacket()
	{
		// Requests the inventory list of type 3 for the current character; its answer sends the
		// quest list request.
		Net.PacketInventoryItemListReq sendpacket = new Net.PacketInventoryItemListReq();
		sendpacket.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		sendpacket.type = 3;
		Networker.Instance.mIOCPClient.send(sendpacket);
	}

}
