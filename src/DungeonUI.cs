/*
 * Runs the dungeon battle HUD. Init finds child widgets by path, ties the skill, dodge and friend
 * buttons to gamemanager's cool-time entries, and loads the portrait, partner and buff icons. It
 * also spawns a direction arrow on the player. Touch input becomes keystatus entries: Press or
 * Release is written here, and LateUpdate turns them into Pressing or NonPress after the frame.
 * Loop advances the dungeon timer, the chat panel, the postion cool-down, the buff icons and the
 * item-message queue from Time.deltaTime. Named game events arrive through OnRecvEvent, and the
 * server's item-removal answer arrives through OnRecivePacket, which heals the party and redraws
 * the HP bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net;
using UnityEngine;

internal class DungeonUI : UIContainerSingleton<DungeonUI>
{
	protected GameObject mHP;

	protected GameObject skillPanel;

	/// <summary>
	/// Page index of skillPanel: 0 or 1, flipped by PageChange. While movePageOn is true,
	/// PageChange does nothing.
	/// </summary>
	protected int PageState;

	protected bool movePageOn;

	protected GameObject optionPopup;

	/// <summary>
	/// Set when a killing hit or a success asks HpBarHide to fade the enemy panel. A later
	/// non-fatal hit clears it, which cancels that fade.
	/// </summary>
	protected bool hpBarHideOn;

	protected UISlider mHPTextureUI;

	/// <summary>
	/// [0] is the postion cool-down time left in seconds; [1] is the full duration that
	/// OnRecivePacket copies into [0].
	/// </summary>
	protected float[] postionDelay = new float[2];

	/// <summary>
	/// Lines shown in the small chat panel, at most two at a time.
	/// </summary>
	protected Queue<string> ChatList = new Queue<string>();

	protected UILabel mFriendLifeTime;

	protected InventoryItem postion;

	protected GameObject m_EnemyHpPanel;

	protected GameObject m_goPadController;

	protected UILabel mTimer;

	protected Shader mPetDieShader;

	protected Shader mPetDefaultShader;

	/// <summary>
	/// Set when SumonFriend starts. This class never clears it, so OnClick allows one summon per
	/// instance.
	/// </summary>
	private bool mIsSumonFriend;

	/// <summary>
	/// Popup opened by ShowGoTownPopup. While it is non-null, no new popup is opened.
	/// </summary>
	private UIContainer mGoTownContainer;

	private GameObject mSmallObj;

	private UILabel mChatLabel;

	/// <summary>
	/// Seconds the small chat panel stays visible, counted down by UpdateChatting.
	/// </summary>
	protected float smallchat_timer;

	protected int countChat;

	private bool m_OnceUpdate;

	private float lastInterval;

	public UILabel m_CharacterLevel;

	public UILabel PlayerLevel;

	public UILabel PlayerID;

	public UILabel[] m_GetItemMsg;

	/// <summary>
	/// Pending item-gain messages, shown one at a time by ProcessGetItemMsg.
	/// </summary>
	private Queue<string> m_queItemMsg = new Queue<string>();

	/// <summary>
	/// Seconds since the last item message was shown. ProcessGetItemMsg only dequeues a message
	/// after more than one second.
	/// </summary>
	private float m_fCurItemMsg;

	public UILabel m_MapTitle;

	public UISprite m_MapTitleBg;

	private static OkPopupUI.OkPopUpClickOn st;

	private static Dictionary<string, int> su;

	public override void Init()
	{
		// The order below matters. BtnSet stores skill buttons in mCoolTime before
		// BattleSkillIconSet reads them. PartnerImageSet loads the shaders that ResiveDamege
		// swaps, and mHPTextureUI must be found before any player HP refresh.
		mHP = base.transform.FindChild("Top_Left/Ani_0/Model0/HP").gameObject;
		mHPTextureUI = mHP.GetComponent<UISlider>();
		RefreshGetItemValue();
		// SetGoal ignores a null list, so this call leaves the mission label as authored.
		SetGoal(null);
		BiUtil.LayerChange(mHP.transform, "UIPopup");
		mSmallObj = base.transform.FindChild("SmallPanel").gameObject;
		mChatLabel = mSmallObj.transform.FindChild("LabelPanel/Label").GetComponent<UILabel>();
		base.gameObject.name = "DungeonUIManager";
		skillPanel = base.transform.FindChild("Bot_Right").gameObject;
		// Outside challenge mode the auto toggle is only switched off. Challenge mode also hides
		// the toggle and the friend panel (Model1).
		if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.CHALLENGE)
		{
			base.transform.FindChild("Bottom/Ani_4/Box_Bot3").GetComponent<UIToggle>().value = false;
			if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON && gamemanager.Instance.currentQuest.questType != (int)QuestType.Boss)
			{
				// Normal dungeon quests other than boss quests move the small chat panel to y = 16,
				// keeping its x and z.
				mSmallObj.transform.localPosition = new Vector3(mSmallObj.transform.localPosition.x, 16f, mSmallObj.transform.localPosition.z);
			}
		}
		else
		{
			base.transform.FindChild("Bottom/Ani_4/Box_Bot3").GetComponent<UIToggle>().value = false;
			base.transform.FindChild("Bottom/Ani_4/Box_Bot3").gameObject.SetActive(false);
			base.transform.FindChild("Top_Left/Ani_0/Model1").gameObject.SetActive(false);
		}
		m_goPadController = base.transform.FindChild("Bot_Left/Ani_2/PadController").gameObject;
		m_EnemyHpPanel = base.transform.FindChild("Top/Ani_5/EnemyHpPanel").gameObject;
		m_EnemyHpPanel.SetActive(false);
		LabelSet();
		BtnSet();
		BattleSkillIconSet();
		postionSet();
		ArrowSet();
		FriendSet();
		InitBuffIcon();
		ShowGetItemMsg(string.Empty);
		InitQuestInfo();
		PartnerImageSet();
		// The SandBag child is optional. When present, its visibility follows TestManager's
		// m_SandBag flag.
		if (base.transform.FindChild("SandBag") != null)
		{
			if (TestManager.Instance.m_SandBag)
			{
				base.transform.FindChild("SandBag").gameObject.SetActive(true);
			}
			else
			{
				base.transform.FindChild("SandBag").gameObject.SetActive(false);
			}
		}
		base.Init();
	}

	public override void OnTranslation()
	{
		gamemanager.Instance.LocalizeTextSet(base.transform, "Bottom/Ani_4/Box_Bot3/Label", 100809);
	}

	public override void Open()
	{
		base.Open();
		// With m_HideUI set, the HUD moves to the BackGround layer and auto play turns on, the
		// same as the HideUI event.
		if (gamemanager.Instance.m_HideUI)
		{
			BiUtil.LayerChange(base.transform, "BackGround");
			gamemanager.Instance.SetAuto(true);
		}
	}

	public override void Close()
	{
		// Clearing these makes later code treat them as absent. UpdateTimer skips while mTimer is
		// null, InitQuestInfo looks mTimer up again, and SumonFriend stops itself when
		// mFriendLifeTime is null.
		mFriendLifeTime = null;
		mTimer = null;
		mPetDieShader = null;
		mPetDefaultShader = null;
		base.Close();
	}

	protected virtual void InitQuestInfo()
	{
		// The stage label is optional. It shows the current quest's name, or nothing when there is
		// no quest.
		Transform stageLabelTransform = base.transform.FindChild("Top_Right/Ani_1/Stage/Lab_Stage");
		if ((bool)stageLabelTransform)
		{
			UILabel stageLabel = stageLabelTransform.GetComponent<UILabel>();
			if (gamemanager.Instance.currentQuest != null)
			{
				stageLabel.text = gamemanager.Instance.currentQuest.m_name;
			}
			else
			{
				stageLabel.text = string.Empty;
			}
		}
		// The countdown label is only shown in timed dungeons. mTimer is looked up once and kept;
		// otherwise the Time object is hidden and UpdateTimer stays idle.
		if (DungeonManager.isTimout)
		{
			if (mTimer == null && base.transform.FindChild("Top/Ani_5/Time") != null)
			{
				mTimer = base.transform.FindChild("Top/Ani_5/Time/Lab_Time").GetComponent<UILabel>();
				mTimer.gameObject.SetActive(true);
			}
		}
		else if (base.transform.FindChild("Top/Ani_5/Time") != null)
		{
			base.transform.FindChild("Top/Ani_5/Time").gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// A zero chat timer makes the next UpdateChatting hide the panel and clear the queued
		// lines.
		smallchat_timer = 0f;
		m_OnceUpdate = false;
	}

	public override void OnRecivePacket(int packet)
	{
		// Only the item-removal answer is handled. It replies to the request UsePostion sends, so
		// each answer means one postion was used.
		if (PacketInventoryItemRemoveAns.getid() != packet)
		{
			return;
		}
		postion.Count--;
		// Starts the cool-down by copying the full duration (10 s from postionSet) into the
		// remaining slot. UsePostion refuses while that slot is non-zero.
		postionDelay[0] = postionDelay[1];
		Actor localplayer = gamemanager.Instance.localplayer;
		if (!gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.Death))
		{
			// The heal is 30% of full HP plus that amount scaled by m_PosionP. For example,
			// m_fullhp 1000 and m_PosionP 0.2 give 300 + 60 = 360, and the result is capped at
			// m_fullhp. An actor at zero HP or in Death state gets nothing.
			float baseHeal = localplayer.m_fullhp * 0.3f;
			if (localplayer.m_hp > 0f && !localplayer.IsActorState(E_ACTOR_STATE.Death))
			{
				localplayer.m_hp += baseHeal + baseHeal * localplayer.m_PosionP;
				if (localplayer.m_hp > localplayer.m_fullhp)
				{
					localplayer.m_hp = localplayer.m_fullhp;
				}
				ResiveDamege(null, BattleOBJType.player);
			}
		}
		// Active pets and an active friend get the same 30% heal, each from its own full HP but
		// always scaled by the local player's m_PosionP. Inactive objects are skipped.
		List<GameObject> petList = BiSingleton<ZoneMng>.Instance.GetPetList();
		for (int i = 0; i < petList.Count; i++)
		{
			if (!petList[i].activeInHierarchy)
			{
				continue;
			}
			Actor pet = petList[i].GetComponent<Actor>();
			float petBaseHeal = pet.m_fullhp * 0.3f;
			if (pet.m_hp > 0f && !pet.IsActorState(E_ACTOR_STATE.Death))
			{
				pet.m_hp += petBaseHeal + petBaseHeal * localplayer.m_PosionP;
				if (pet.m_hp > pet.m_fullhp)
				{
					pet.m_hp = pet.m_fullhp;
				}
				ResiveDamege(pet.gameObject, BattleOBJType.Pet);
			}
		}
		Actor localFriendPlayer = gamemanager.Instance.LocalFriendPlayer;
		if (localFriendPlayer != null && localFriendPlayer.gameObject.activeInHierarchy)
		{
			float friendBaseHeal = localFriendPlayer.m_fullhp * 0.3f;
			if (localFriendPlayer.m_hp > 0f && !localFriendPlayer.IsActorState(E_ACTOR_STATE.Death))
			{
				localFriendPlayer.m_hp += friendBaseHeal + friendBaseHeal * localplayer.m_PosionP;
				if (localFriendPlayer.m_hp > localFriendPlayer.m_fullhp)
				{
					localFriendPlayer.m_hp = localFriendPlayer.m_fullhp;
				}
				ResiveDamege(localFriendPlayer.gameObject, BattleOBJType.Friend);
			}
		}
		ResetPostionCount();
	}

	/// <summary>
	/// Writes the non-empty goals, joined by newlines, into the Mission0 label. Index 0 replaces
	/// the old text and later entries append, so ["A", "", "B"] gives "A\nB". If entry 0 is empty,
	/// the goals are appended to the existing text. A null list or a missing label leaves the label
	/// unchanged.
	/// </summary>
	public void SetGoal(List<string> goalList)
	{
		Transform missionSlot = base.transform.FindChild("Top_Right/Ani_1/Mission0");
		if (goalList != null && !(missionSlot == null) && !(missionSlot.FindChild("Lab_Mission") == null))
		{
			UILabel missionLabel = missionSlot.FindChild("Lab_Mission").GetComponent<UILabel>();
			for (int i = 0; i < goalList.Count; i++)
			{
				if (!string.IsNullOrEmpty(goalList[i]))
				{
					if (i == 0)
					{
						missionLabel.text = goalList[i];
						continue;
					}
					missionLabel.text = missionLabel.text + "\n" + goalList[i];
				}
			}
		}
	}

	private void BtnSet()
	{
		GameObject skillButtons = base.transform.FindChild("Bot_Right/Ani_3").gameObject;
		SetChildBtn(skillButtons);
		GameObject bottomButtons = base.transform.FindChild("Bottom/Ani_4").gameObject;
		SetChildBtn(bottomButtons);
		UIEventListenerSM.Get(base.transform.FindChild("Bot_Right/Ani_3/Btn0").gameObject).onPress = OnPress;
		UIEventListenerSM.Get(base.transform.FindChild("Bot_Right/Ani_3/Btn1").gameObject).onPress = OnPress;
		// Btn1 becomes the Dodge cool-time button, which OnPress checks through
		// IsCoolTime("Dodge").
		gamemanager.Instance.mCoolTime["Dodge"].button = base.transform.FindChild("Bot_Right/Ani_3/Btn1").gameObject;
		// Children named Skill0, Skill1, and so on are renamed to "Skill" and tagged with their
		// index in Count. OnPress matches the shared name and indexes skillinfoList with Count.
		// Renaming one child does not disturb the search, because each lookup uses a different
		// numbered name.
		for (int i = 0; i < skillButtons.transform.childCount; i++)
		{
			Transform skillButton = skillButtons.transform.FindChild("Skill" + i);
			if (skillButton != null)
			{
				skillButton.gameObject.name = "Skill";
				UIEventListenerSM.Get(skillButton.gameObject).onPress = OnPress;
				UIEventListenerSM.Get(skillButton.gameObject).Count = i;
				// Only slots that hold a skill get their button stored in mCoolTime under the
				// skill's engname.
				if (i < gamemanager.Instance.skillinfoList.Count && gamemanager.Instance.skillinfoList[i] != null)
				{
					gamemanager.Instance.mCoolTime[gamemanager.Instance.skillinfoList[i].engname].button = skillButton.gameObject;
				}
			}
		}
		UIEventListenerSM.Get(skillPanel).onPress = OnPress;
		JopImageSet();
	}

	private void JopImageSet()
	{
		UISprite attackSprite = base.transform.FindChild("Bot_Right/Ani_3/Btn0/Sprite").GetComponent<UISprite>();
		string jobSprite = string.Empty;
		// The attack button's sprite depends on the player's job. A job not listed leaves the
		// sprite name empty.
		switch (gamemanager.Instance.localplayer.player)
		{
		case gamemanager.Job_Type.IS_JOB_GUARDIAN:
			jobSprite = "Bg_Quest1";
			break;
		case gamemanager.Job_Type.IS_JOB_MAGE:
			jobSprite = "Bg_Quest4";
			break;
		case gamemanager.Job_Type.IS_JOB_BERSERKER:
			jobSprite = "Bg_Quest3";
			break;
		case gamemanager.Job_Type.IS_JOB_HUNTER:
			jobSprite = "Bg_Quest2";
			break;
		}
		attackSprite.spriteName = jobSprite;
		UITexture portrait = base.transform.FindChild("Top_Left/Ani_0/Model0/Model").GetComponent<UITexture>();
		portrait.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob((int)gamemanager.Instance.localplayer.player));
	}

	private void LabelSet()
	{
		// The level label must exist; Lab_Id and Lab_Marklev are optional. Lab_Id is filled with
		// the clan level (field PlayerLevel) and Lab_Marklev with the nickname (field PlayerID).
		m_CharacterLevel = base.transform.FindChild("Top_Left/Ani_0/Model0/Lab_Model/Lab_Lev").GetComponent<UILabel>();
		m_CharacterLevel.text = NetDataManager.Instance.playCharacter.LV.ToString();
		if (base.transform.FindChild("Top_Left/Ani_0/Model0/Lab_Model/Lab_Id") != null)
		{
			PlayerLevel = base.transform.FindChild("Top_Left/Ani_0/Model0/Lab_Model/Lab_Id").GetComponent<UILabel>();
			PlayerLevel.text = NetDataManager.Instance.userData.ClanLV.ToString();
		}
		if (base.transform.FindChild("Top_Left/Ani_0/Model0/Lab_Model/Lab_Marklev") != null)
		{
			PlayerID = base.transform.FindChild("Top_Left/Ani_0/Model0/Lab_Model/Lab_Marklev").GetComponent<UILabel>();
			PlayerID.text = NetDataManager.Instance.userData.NickName;
		}
	}

	/// <summary>
	/// Every non-null skill's engname must already have a button in mCoolTime, which BtnSet sets
	/// up. Each icon is loaded from the skill's iconname.
	/// </summary>
	private void BattleSkillIconSet()
	{
		for (int i = 0; i < gamemanager.Instance.skillinfoList.Count; i++)
		{
			if (gamemanager.Instance.skillinfoList[i] == null)
			{
				continue;
			}
			Transform skillButton = gamemanager.Instance.mCoolTime[gamemanager.Instance.skillinfoList[i].engname].button.transform;
			UITexture skillIcon = skillButton.FindChild("Skill").GetComponent<UITexture>();
			skillIcon.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.skillinfoList[i].iconname);
			// A skill seen for the first time also gets a NonPress keystatus entry. Both branches
			// find the skill's level by locating its id in myActiveSkillCode for the player's job
			// and reading myActiveSkillLevel at the same index. For example, codes [11,12,13] with
			// levels [3,1,5] give level 1 for id 12; an id that is not found gives 0.
			if (!gamemanager.Instance.keystatus.ContainsKey(gamemanager.Instance.skillinfoList[i].engname))
			{
				gamemanager.Instance.keystatus.Add(gamemanager.Instance.skillinfoList[i].engname, gamemanager.keyStatus.NonPress);
				int newSkillLevel = 0;
				for (int j = 0; j < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
				{
					if (gamemanager.Instance.skillinfoList[i].id == NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j])
					{
						newSkillLevel = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][j];
						break;
					}
				}
				// Dictionary.Add throws on a key that is already present, so each engname must be
				// absent from the player's slot dictionaries when this runs.
				gamemanager.Instance.localplayer.m_DicSkillSlotID.Add(gamemanager.Instance.skillinfoList[i].engname, gamemanager.Instance.skillinfoList[i].id);
				gamemanager.Instance.localplayer.m_DicSkillSlotLevel.Add(gamemanager.Instance.skillinfoList[i].engname, newSkillLevel);
				continue;
			}
			int skillLevel = 0;
			for (int k = 0; k < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; k++)
			{
				if (gamemanager.Instance.skillinfoList[i].id == NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][k])
				{
					skillLevel = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][k];
					break;
				}
			}
			gamemanager.Instance.localplayer.m_DicSkillSlotID.Add(gamemanager.Instance.skillinfoList[i].engname, gamemanager.Instance.skillinfoList[i].id);
			gamemanager.Instance.localplayer.m_DicSkillSlotLevel.Add(gamemanager.Instance.skillinfoList[i].engname, skillLevel);
		}
	}

	public virtual void PartnerImageSet()
	{
		// ResiveDamege switches the player portrait and pet icons between these two shaders to
		// show dead or alive.
		mPetDieShader = Shader.Find("Unlit/Transparent Gray");
		mPetDefaultShader = Shader.Find("Unlit/Transparent Colored");
		Transform partnerPanel = base.transform.FindChild("Top_Left/Ani_0/Model0");
		// Slots Partner0, Partner1, and so on are filled from m_lstPet by index. A slot beyond the
		// list, with a null entry or with no PetData is shown blank: NoneIcon, empty bar, no level
		// and no grade. A known pet starts with a full bar.
		for (int i = 0; i < partnerPanel.childCount; i++)
		{
			Transform partnerSlot = base.transform.FindChild("Top_Left/Ani_0/Model0/Partner" + i);
			if (partnerSlot == null)
			{
				continue;
			}
			UITexture partnerIcon = partnerSlot.FindChild("Texture").GetComponent<UITexture>();
			if (gamemanager.Instance.localplayer.m_lstPet.Count <= i || gamemanager.Instance.localplayer.m_lstPet[i] == null)
			{
				partnerIcon.mainTexture = LoadTexture("Icon/NoneIcon");
				partnerSlot.FindChild("HP").GetComponent<UISlider>().value = 0f;
				partnerSlot.FindChild("Lab_Lev").GetComponent<UILabel>().text = string.Empty;
				partnerSlot.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
				continue;
			}
			PetData data = DataLoader.m_PetDataList.GetData(gamemanager.Instance.localplayer.m_lstPet[i].code);
			if (data == null)
			{
				partnerIcon.mainTexture = LoadTexture("Icon/NoneIcon");
				partnerSlot.FindChild("HP").GetComponent<UISlider>().value = 0f;
				partnerSlot.FindChild("Lab_Lev").GetComponent<UILabel>().text = string.Empty;
				partnerSlot.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
				continue;
			}
			partnerIcon.mainTexture = LoadTexture("Icon/" + data.iconFileName);
			partnerSlot.FindChild("HP").GetComponent<UISlider>().value = 1f;
			partnerSlot.FindChild("Lab_Lev").GetComponent<UILabel>().text = gamemanager.Instance.localplayer.m_lstPet[i].Lv.ToString();
			partnerSlot.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
		}
	}

	public void SetPartnerLevel(int nSlot, int nlevel)
	{
		Transform partnerSlot = base.transform.FindChild("Top_Left/Ani_0/Model0/Partner" + nSlot);
		// Slots that do not exist are ignored.
		if (!(partnerSlot == null))
		{
			partnerSlot.FindChild("Lab_Lev").GetComponent<UILabel>().text = nlevel.ToString();
		}
	}

	protected void postionSet()
	{
		// Cool-down starts at 0 left, with a full duration of 10 seconds.
		postionDelay = new float[2]
		{
			0f,
			10f
		};
		// The field stays a fresh InventoryItem when group 3 is missing or holds no code 300001.
		// When several entries match, the last one wins.
		postion = new InventoryItem();
		if (!NetDataManager.Instance.item.ContainsKey(3))
		{
			return;
		}
		for (int i = 0; i < NetDataManager.Instance.item[3].items.Count; i++)
		{
			if (NetDataManager.Instance.item[3].items[i].code == 300001)
			{
				postion = NetDataManager.Instance.item[3].items[i];
			}
		}
		ResetPostionCount();
	}

	protected virtual void ResetPostionCount()
	{
		// The Btn_Hp button is optional. When present, its label shows the postion count.
		if (base.transform.FindChild("Bot_Right/Ani_3/Btn_Hp") != null)
		{
			UILabel countLabel = base.transform.FindChild("Bot_Right/Ani_3/Btn_Hp/Label").GetComponent<UILabel>();
			countLabel.text = postion.Count.ToString();
		}
	}

	private void UsePostion()
	{
		// Nothing is sent while the cool-down runs or no postion is left. The count, the heal and
		// the cool-down only change when OnRecivePacket gets the answer.
		if (postionDelay[0] != 0f || postion.Count == 0)
		{
			return;
		}
		Networker.Instance.mIOCPClient.send(new PacketInventoryItemRemoveReq
		{
			CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX,
			itemIDX = postion.id,
			ItemPos = 3,
			DeleteType = 2,
			count = 1
		}, false);
	}

	public override bool IsReconnectEnable()
	{
		// Depends on the declaration order of E_GAME_STATE: any state declared after Option allows
		// reconnecting.
		if (DungeonManager.m_eGameState > E_GAME_STATE.Option)
		{
			return true;
		}
		return false;
	}

	private void ArrowSet()
	{
		GameObject playerObject = gamemanager.Instance.localplayer.GetComponent<Player>().gameObject;
		// The arrow is spawned one unit ahead along the player's yaw and 0.1 up, laid flat by a
		// 90° x rotation with the same yaw. It is parented to the player so it follows them. A
		// Mage also keeps a reference to it.
		Quaternion playerYaw = Quaternion.Euler(new Vector3(0f, playerObject.transform.localRotation.eulerAngles.y, 0f));
		GameObject arrow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("arrow"), playerObject.transform.position + playerYaw * new Vector3(0f, 0f, 1f) + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(new Vector3(90f, playerObject.transform.localRotation.eulerAngles.y, 0f)));
		arrow.transform.parent = playerObject.transform;
		Mage mage = playerObject.GetComponent<Mage>();
		if (mage != null)
		{
			mage.m_Arrow = arrow;
		}
	}

	protected virtual void FriendSet()
	{
		GameObject friendPanel = base.transform.FindChild("Top_Left/Ani_0/Model1").gameObject;
		// Without a friend player, the Model1 panel is hidden and never wired.
		if (gamemanager.Instance.LocalFriendPlayer == null)
		{
			friendPanel.SetActive(false);
			return;
		}
		base.transform.FindChild("Top_Left/Ani_0/Model1/HP").gameObject.SetActive(true);
		base.transform.FindChild("Top_Left/Ani_0/Model1/HP").GetComponent<UISlider>().value = 1f;
		mFriendLifeTime = friendPanel.transform.FindChild("LifeTime").GetComponent<UILabel>();
		mFriendLifeTime.text = string.Empty;
		UITexture friendIcon = friendPanel.transform.FindChild("Texture").GetComponent<UITexture>();
		friendIcon.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob((int)gamemanager.Instance.LocalFriendPlayer.player));
		friendPanel.transform.FindChild("Lab_ModelName").GetComponent<UILabel>().text = gamemanager.Instance.FriendName;
		friendPanel.SetActive(true);
		// The panel serves as the Friend cool-time button, and its clicks reach OnClick under the
		// name Model1.
		gamemanager.Instance.mCoolTime["Friend"].button = friendPanel;
		UIEventListenerSM.Get(friendPanel).onClick += OnClick;
	}

	/// <summary>
	/// Undoes the Box_Bot1 click: time runs again and the HUD open animation replays.
	/// </summary>
	protected void OnOptionClose()
	{
		gamemanager.Instance.OnTimeScale(1f, true);
		ResetGameUI(open: true);
	}

	/// <summary>
	/// Places the friend at a safe spot near the player, shows a summon effect and runs a 45-second
	/// life shown in the LifeTime label. It must be started by name, as OnClick does, because this
	/// method and ResiveDamege stop it with StopCoroutine("SumonFriend").
	/// </summary>
	private IEnumerator SumonFriend()
	{
		base.transform.FindChild("Top_Left/Ani_0/Model1/HP").gameObject.SetActive(true);
		GameObject friend = gamemanager.Instance.LocalFriendPlayer.gameObject;
		friend.transform.position = BiSingleton<ZoneMng>.Instance.GetSafeZone(gamemanager.Instance.localplayer.transform.position);
		friend.SetActive(true);
		UnityEngine.Object.Instantiate(gamemanager.Instance.sumonEffect, friend.transform.position, gamemanager.Instance.sumonEffect.transform.localRotation);
		mIsSumonFriend = true;
		float currentTime = 0f;
		while (currentTime < 45f && friend.activeInHierarchy)
		{
			if (mFriendLifeTime != null)
			{
				mFriendLifeTime.text = ((int)(45f - currentTime)).ToString();
			}
			else
			{
				StopCoroutine("SumonFriend");
			}
			// Life time only advances in state Ing, so any other state freezes the countdown. The
			// loop ends when 45 s have passed or the friend is deactivated.
			if (DungeonManager.m_eGameState == E_GAME_STATE.Ing)
			{
				currentTime += UnityEngine.Time.deltaTime;
			}
			yield return null;
		}
		UnityEngine.Object.Instantiate(gamemanager.Instance.sumonEffect, friend.transform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, 0f));
		// If the friend vanished early, the rest of the 45 s still counts down, this time whatever
		// the game state. For example, losing the friend at 30 s leaves 15 s shown before the
		// cool-down begins.
		while (currentTime < 45f)
		{
			mFriendLifeTime.text = ((int)(45f - currentTime)).ToString();
			currentTime += UnityEngine.Time.deltaTime;
			yield return null;
		}
		// Dims the friend icon to a dark gray (equal RGB) and hides its HP bar. A friend that is
		// still active is then made to die, reset, redrawn and hidden.
		base.transform.FindChild("Top_Left/Ani_0/Model1/Texture").GetComponent<UITexture>().color = new Color(0.15686275f, 0.15686275f, 0.15686275f, 1f);
		base.transform.FindChild("Top_Left/Ani_0/Model1/HP").gameObject.SetActive(false);
		mFriendLifeTime.text = string.Empty;
		if (friend.activeInHierarchy)
		{
			gamemanager.Instance.LocalFriendPlayer.SetAction(Actor.Action.Die);
		}
		gamemanager.Instance.LocalFriendPlayer.Reset();
		ResiveDamege(friend, BattleOBJType.Friend);
		friend.SetActive(false);
		// The Friend cool-time is set to its full length, with isNotUpdate set.
		gamemanager.Instance.mCoolTime["Friend"].isNotUpdate = true;
		gamemanager.Instance.mCoolTime["Friend"].currentCoolTime = gamemanager.Instance.mCoolTime["Friend"].maxCoolTime;
	}

	protected virtual void GoTown(OkPopupUI.Button button)
	{
		// Every answer resumes normal time, undoing the pause from ShowGoTownPopup. Only OK also
		// moves the game to the End state.
		if (button == OkPopupUI.Button.OK)
		{
			DungeonManager.SetGameState(E_GAME_STATE.End);
			gamemanager.Instance.OnTimeScale(1f, true);
		}
		else if (button == OkPopupUI.Button.Cancle)
		{
			gamemanager.Instance.OnTimeScale(1f, true);
		}
		else if (button == OkPopupUI.Button.Close)
		{
			gamemanager.Instance.OnTimeScale(1f, true);
		}
	}

	public virtual void ShowGoTownPopup()
	{
		// A popup only opens when none is held in mGoTownContainer, chat is closed and the game
		// state is Ing. Time is paused first.
		if (mGoTownContainer != null)
		{
			return;
		}
		if (BiSingleton<UIMgr>.Instance.IsOpen("ChattingUI"))
		{
			return;
		}
		if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
		{
			return;
		}
		gamemanager.Instance.OnTimeScale(0f, true);
		// Tutorial mode shows an OK-only notice whose callback resumes time. Otherwise GoTown
		// answers an OK/Cancel popup.
		if (TutorialManager.Instance.bTutorialMode)
		{
			mGoTownContainer = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201365), delegate
			{
				gamemanager.Instance.OnTimeScale(1f, true);
			});
		}
		else
		{
			mGoTownContainer = BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100258), GoTown);
		}
	}

	private void ChattingUIClose()
	{
		// Registered by OnClick on the chat popup, so closing chat resets the time scale to 1.
		gamemanager.Instance.OnTimeScale(1f, true);
	}

	public override void OnClick(GameObject go)
	{
		// Clicks are routed by object name.
		int count = UIEventListenerSM.Get(go).Count;
		if (go.name == "Box_Bot0")
		{
			UIContainer chattingUI = BiSingleton<UIMgr>.Instance.OpenPopUp("ChattingUI", true);
			chattingUI.onClose += ChattingUIClose;
		}
		else if (go.name == "Model1")
		{
			// Summoning needs the Friend cool-time ready, the friend inactive and no earlier
			// summon.
			if (gamemanager.Instance.IsCoolTime("Friend") && !gamemanager.Instance.LocalFriendPlayer.gameObject.activeInHierarchy && !mIsSumonFriend)
			{
				StartCoroutine("SumonFriend");
			}
		}
		else if (go.name == "Box_Bot1")
		{
			// Pauses time and picks one of two option popups by publish type. The HUD close
			// animation plays, and OnOptionClose reverses both.
			gamemanager.Instance.OnTimeScale(0f, true);
			UIContainer optionUI = ((DqGlobal.ePublishType != E_PUBLISH_TYPE.Weme) ? BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUI", true) : BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUIKakao", true));
			optionUI.onClose += OnOptionClose;
			ResetGameUI(open: false);
		}
		else if (go.name == "Box_Bot2")
		{
			if (TutorialManager.Instance.bTutorialMode)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201365), null);
			}
			else
			{
				ShowGoTownPopup();
			}
		}
		else if (go.name == "Btn_Hp")
		{
			UsePostion();
		}
		else if (go.name == "Box_Bot3")
		{
			// Auto play follows the toggle's new value.
			gamemanager.Instance.SetAuto(go.GetComponent<UIToggle>().value);
		}
	}

	public override void OnRecvEvent(string eventName, object param, object param2)
	{
		// Each case casts param and param2 to the type its handler needs, so a sender passing
		// another type gets an InvalidCastException. Every event, matched or not, also goes to
		// base.OnRecvEvent.
		switch (eventName)
		{
		case "HideUI":
			gamemanager.Instance.SetAuto(true);
			BiUtil.LayerChange(base.gameObject.transform, "BackGround");
			break;
		case "INGAME_ShowMapTitle":
			ShowMapTitle((string)param);
			break;
		case "INGAME_ShowGetItemMsg":
			ShowGetItemMsg((string)param);
			break;
		case "INGAME_OnSucess":
			OnSucess();
			break;
		case "INGAME_OnFail":
			OnFail();
			break;
		case "INGAME_LevelUP":
			OnLevelUP((int)param);
			break;
		case "INGAME_SetGoal":
			SetGoal((List<string>)param);
			break;
		case "INGAME_ResetGameUI":
			ResetGameUI((bool)param);
			break;
		case "INGAME_ShowBossHPUI":
			ShowBossHPUI((string)param);
			break;
		case "INGAME_ShowGoTownPopup":
			ShowGoTownPopup();
			break;
		case "INGAME_SetPartnerLevel":
			SetPartnerLevel((int)param, (int)param2);
			break;
		case "INGAME_ResciveDamege":
			ResiveDamege((GameObject)param, (BattleOBJType)param2);
			break;
		case "INGAME_ResiveEnumyDamege":
			ReciveEnemyDamege((GameObject)param);
			break;
		case "GAME_SetSmallChatting":
			SetSmallChatting((string)param, (NORMALCHAT_VALUE)param2);
			break;
		case "RefreshGetItemValue":
			RefreshGetItemValue();
			break;
		}
		base.OnRecvEvent(eventName, param, param2);
	}

	private void OnLevelUP(int level)
	{
		m_CharacterLevel.text = level.ToString();
	}

	private void PageChange()
	{
		// The first call turns skillPanel about a quarter turn around z over 0.3 s and sets
		// PageState 1; the next call tweens it back and sets 0. movePageOn must be false to start.
		if (!movePageOn)
		{
			movePageOn = true;
			if (PageState == 0)
			{
				PageState = 1;
				TweenRotation.Begin(skillPanel, 0.3f, new Quaternion(0f, 0f, 0.7f, -0.7f));
			}
			else
			{
				if (PageState != 1)
				{
					movePageOn = false;
					return;
				}
				PageState = 0;
				TweenRotation.Begin(skillPanel, 0.3f, new Quaternion(0f, 0f, 0f, 0f));
			}
		}
	}

	public override void OnPress(GameObject go, bool state)
	{
		// No input is taken while the player is dead.
		if (gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.Death))
		{
			return;
		}
		int count = UIEventListenerSM.Get(go).Count;
		if (go.name == "Btn0")
		{
			// Attack writes Press only when attacking is allowed. A release always writes Release,
			// so a held attack ends even if conditions have changed.
			if (!gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.NoAttack) && (bool)gamemanager.Instance && state)
			{
				gamemanager.Instance.keystatus["shot"] = gamemanager.keyStatus.Press;
			}
			if (!state)
			{
				gamemanager.Instance.keystatus["shot"] = gamemanager.keyStatus.Release;
			}
		}
		else if (go.name == "Btn1")
		{
			// Dodge cancels the base attack and starts the Dodge cool-time at the moment of the
			// press.
			if (gamemanager.Instance.localplayer.IsCanSkill() && gamemanager.Instance.IsCoolTime("Dodge") && (bool)gamemanager.Instance && state)
			{
				gamemanager.Instance.localplayer.CancelBaseAttack();
				gamemanager.Instance.keystatus["dodge"] = gamemanager.keyStatus.Press;
				gamemanager.Instance.CoolTimeStart("Dodge");
			}
			if (!state)
			{
				gamemanager.Instance.keystatus["dodge"] = gamemanager.keyStatus.Release;
			}
		}
		else if (go.name == "Skill")
		{
			if (state)
			{
				// A skill press needs the player able to cast, not in NoAttack, a skill in slot
				// Count and its cool-time ready. A release writes Release for any filled slot.
				if (go.name == "Skill" && gamemanager.Instance.localplayer.IsCanSkill() && !gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.NoAttack) && count < gamemanager.Instance.skillinfoList.Count && gamemanager.Instance.skillinfoList[count] != null && gamemanager.Instance.skillinfoList[count] != null && gamemanager.Instance.IsCoolTime(gamemanager.Instance.skillinfoList[count].engname))
				{
					gamemanager.Instance.localplayer.CancelBaseAttack();
					gamemanager.Instance.keystatus[gamemanager.Instance.skillinfoList[count].engname] = gamemanager.keyStatus.Press;
				}
			}
			else if (count < gamemanager.Instance.skillinfoList.Count && gamemanager.Instance.skillinfoList[count] != null)
			{
				gamemanager.Instance.keystatus[gamemanager.Instance.skillinfoList[count].engname] = gamemanager.keyStatus.Release;
			}
		}
	}

	/// <summary>
	/// Truncates to length counted characters. A '[' and the characters after it are copied without
	/// being counted until ']', which itself counts as one. Once the count reaches length, the next
	/// character adds "..." and stops. For example, length 3 and "abcdef" give "abc...". A string
	/// no longer than length is returned as is. A longer string whose counted length never reaches
	/// the limit is returned whole, without "...".
	/// </summary>
	private string ChatLength(string chat, int length)
	{
		string shortChat = string.Empty;
		if (chat.Length > length)
		{
			bool inTag = false;
			int i = 0;
			int countedLength = 0;
			for (; i < chat.Length; i++)
			{
				if (countedLength < length)
				{
					if (chat[i] == '[')
					{
						inTag = true;
					}
					else if (chat[i] == ']')
					{
						inTag = false;
					}
					shortChat += chat[i].ToString();
					if (!inTag)
					{
						countedLength++;
					}
				}
				else if (countedLength == length)
				{
					shortChat += "...";
					break;
				}
			}
		}
		else
		{
			shortChat = chat;
		}
		return shortChat;
	}

	public void SetSmallChatting(string chat, NORMALCHAT_VALUE _value)
	{
		// The panel stays for 5 s, counted down by UpdateChatting. Normal chat is cut at 22
		// counted characters; other kinds are cut at 35 and get "[-]", which closes an NGUI colour
		// tag.
		smallchat_timer = 5f;
		if (_value == NORMALCHAT_VALUE.NORMAL)
		{
			chat = ChatLength(chat, 22);
		}
		else
		{
			chat = ChatLength(chat, 35);
			chat += "[-]";
		}
		// When two lines are queued, the oldest is dropped before adding.
		if (ChatList.Count >= 2)
		{
			countChat = 0;
			ChatList.Dequeue();
		}
		countChat++;
		// While the panel is visible, the new line is queued only if one line is already there,
		// and the label is rebuilt from every queued line plus a newline. While hidden, the line
		// is queued and the label is left showing the last queued line.
		if (mSmallObj.activeInHierarchy)
		{
			if (ChatList.Count >= 1)
			{
				ChatList.Enqueue(chat);
			}
			mChatLabel.text = string.Empty;
			foreach (string line in ChatList)
			{
				mChatLabel.text += line;
				mChatLabel.text += "\n";
			}
		}
		else
		{
			ChatList.Enqueue(chat);
			foreach (string line in ChatList)
			{
				mChatLabel.text = line;
			}
		}
	}

	protected void UpdateTimer()
	{
		// Runs only in state Ing. The remaining time drops by deltaTime divided by gameSpeed.
		if (mTimer != null && DungeonManager.m_eGameState == E_GAME_STATE.Ing)
		{
			float elapsed = UnityEngine.Time.deltaTime / gamemanager.Instance.gameSpeed;
			DungeonManager.mTimeOutTime -= elapsed;
			string[] timeParts = new string[2];
			// For example, 125.4 s gives 2 minutes and 5 seconds, shown as "02:05". Negative time
			// is clamped, so it shows "00:00".
			int minutes = (int)(DungeonManager.mTimeOutTime / 60f);
			int seconds = (int)(DungeonManager.mTimeOutTime % 60f);
			if (minutes < 0)
			{
				minutes = 0;
			}
			if (seconds < 0)
			{
				seconds = 0;
			}
			timeParts[0] = minutes.ToString();
			timeParts[1] = seconds.ToString();
			for (int i = 0; i < timeParts.Length; i++)
			{
				// Values under 10 get a leading "0".
				if (int.Parse(timeParts[i]) / 10 == 0)
				{
					timeParts[i] = "0" + timeParts[i];
				}
			}
			mTimer.text = timeParts[0] + ":" + timeParts[1];
		}
	}

	protected void UpdateChatting()
	{
		// While the timer is positive, the panel is shown and the timer counts down. At zero, the
		// panel is hidden and the queue and label are emptied.
		if (smallchat_timer > 0f)
		{
			if (mSmallObj != null && !mSmallObj.activeInHierarchy)
			{
				mSmallObj.SetActive(true);
			}
			smallchat_timer -= UnityEngine.Time.deltaTime;
			return;
		}
		if (mSmallObj != null && mSmallObj.activeInHierarchy)
		{
			mSmallObj.SetActive(false);
		}
		smallchat_timer = 0f;
		ChatList.Clear();
		if (mChatLabel != null)
		{
			mChatLabel.text = string.Empty;
		}
	}

	public override void Loop()
	{
		// Per-tick work; each step reads Time.deltaTime itself.
		UpdateTimer();
		UpdateChatting();
		ReSetBuffIcon();
		PostionCoolTimeCheck();
		ProcessGetItemMsg();
	}

	private void LateUpdate()
	{
		if (gamemanager.Instance == null)
		{
			return;
		}
		// Advances edges after the frame: Press becomes Pressing and Release becomes NonPress, so
		// Press and Release each last one frame for readers. Keys are copied into a list so values
		// can be reassigned while iterating.
		List<string> keys = new List<string>(gamemanager.Instance.keystatus.Keys);
		foreach (string key in keys)
		{
			if (gamemanager.Instance.keystatus[key] == gamemanager.keyStatus.Press)
			{
				gamemanager.Instance.keystatus[key] = gamemanager.keyStatus.Pressing;
			}
			else if (gamemanager.Instance.keystatus[key] == gamemanager.keyStatus.Release)
			{
				gamemanager.Instance.keystatus[key] = gamemanager.keyStatus.NonPress;
			}
		}
	}

	public void ResiveDamege(GameObject obj, BattleOBJType type)
	{
		if (type == BattleOBJType.player)
		{
			// Player bar ratio, clamped to 0..1; for example, 250 of 1000 HP gives 0.25. At zero
			// the portrait gets the gray shader and the bar empties. Nothing changes when
			// mHPTextureUI is null.
			float hpRatio = gamemanager.Instance.localplayer.m_hp / gamemanager.Instance.localplayer.m_fullhp;
			if (hpRatio < 0f)
			{
				hpRatio = 0f;
			}
			if (hpRatio > 1f)
			{
				hpRatio = 1f;
			}
			if (mHPTextureUI != null)
			{
				UITexture portrait = base.transform.FindChild("Top_Left/Ani_0/Model0/Model").GetComponent<UITexture>();
				if (hpRatio <= 0f)
				{
					if (portrait.shader != mPetDieShader)
					{
						portrait.shader = mPetDieShader;
					}
					mHPTextureUI.value = 0f;
					return;
				}
				if (portrait.shader != mPetDefaultShader)
				{
					portrait.shader = mPetDefaultShader;
				}
				mHPTextureUI.gameObject.SetActive(true);
				mHPTextureUI.value = hpRatio;
				return;
			}
		}
		else if (type == BattleOBJType.Friend)
		{
			UISlider friendHpBar = base.transform.FindChild("Top_Left/Ani_0/Model1/HP").GetComponent<UISlider>();
			// obj must carry a Player. At zero HP the life-time label hides, the icon dims, the
			// bar hides and the summon countdown stops.
			float value = obj.GetComponent<Player>().m_hp / obj.GetComponent<Player>().m_fullhp;
			if (value <= 0f)
			{
				value = 0f;
				GameObject friendPanel = base.transform.FindChild("Top_Left/Ani_0/Model1").gameObject;
				if (friendPanel.transform.FindChild("LifeTime") != null)
				{
					friendPanel.transform.FindChild("LifeTime").gameObject.SetActive(false);
				}
				base.transform.FindChild("Top_Left/Ani_0/Model1/Texture").GetComponent<UITexture>().color = new Color(0.15686275f, 0.15686275f, 0.15686275f, 1f);
				base.transform.FindChild("Top_Left/Ani_0/Model1/HP").gameObject.SetActive(false);
				StopCoroutine("SumonFriend");
			}
			if (value > 1f)
			{
				value = 1f;
			}
			friendHpBar.value = value;
		}
		else
		{
			if (type != BattleOBJType.Pet)
			{
				return;
			}
			// A pet slot updates only when a list entry's script object is obj and the pet's
			// m_Data.ID equals that entry's code. The entry's index picks Partner i. The shader
			// follows raw m_hp, while the bar value is clamped.
			Pet pet = obj.GetComponent<Pet>();
			for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; i++)
			{
				if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
				{
					continue;
				}
				if (gamemanager.Instance.localplayer.m_lstPet[i].script.gameObject != obj)
				{
					continue;
				}
				if (pet.m_Data.ID != gamemanager.Instance.localplayer.m_lstPet[i].code)
				{
					continue;
				}
				Transform partnerSlot = base.transform.FindChild("Top_Left/Ani_0/Model0/Partner" + i);
				if (partnerSlot == null)
				{
					continue;
				}
				UISlider petHpBar = partnerSlot.FindChild("HP").GetComponent<UISlider>();
				float hpRatio = pet.m_hp / pet.m_fullhp;
				if (hpRatio < 0f)
				{
					hpRatio = 0f;
				}
				if (hpRatio > 1f)
				{
					hpRatio = 1f;
				}
				petHpBar.value = hpRatio;
				UITexture petIcon = partnerSlot.FindChild("Texture").GetComponent<UITexture>();
				if (pet.m_hp <= 0f)
				{
					if (petIcon.shader != mPetDieShader)
					{
						petIcon.shader = mPetDieShader;
					}
				}
				else if (petIcon.shader != mPetDefaultShader)
				{
					petIcon.shader = mPetDefaultShader;
				}
			}
		}
	}

	/// <summary>
	/// The bar value is not clamped here. A killing hit schedules HpBarHide; any later non-fatal
	/// hit clears hpBarHideOn, so the pending fade does nothing. For example, if the next enemy is
	/// hit within a second of a kill, the panel stays visible.
	/// </summary>
	public virtual void ReciveEnemyDamege(GameObject obj)
	{
		Enemy enemy = obj.GetComponent<Enemy>();
		UIPanel hpPanel = m_EnemyHpPanel.GetComponent<UIPanel>();
		float value = enemy.m_hp / enemy.m_fullhp;
		UISlider hpBar = hpPanel.transform.FindChild("BGPanel/HPBar").GetComponent<UISlider>();
		hpBar.value = value;
		UILabel nameLabel = hpPanel.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		nameLabel.text = enemy.m_name;
		hpPanel.alpha = 1f;
		if (enemy.m_hp <= 0f)
		{
			hpBarHideOn = true;
			StartCoroutine(HpBarHide());
		}
		else
		{
			hpBarHideOn = false;
		}
	}

	/// <summary>
	/// Waits one second, then hides the enemy panel by alpha, but only if nothing cleared
	/// hpBarHideOn in the meantime.
	/// </summary>
	protected IEnumerator HpBarHide()
	{
		yield return new WaitForSeconds(1f);
		if (hpBarHideOn)
		{
			UIPanel hpPanel = m_EnemyHpPanel.GetComponent<UIPanel>();
			if ((bool)hpPanel)
			{
				hpPanel.alpha = 0f;
			}
		}
	}

	protected void PostionCoolTimeCheck()
	{
		// Counts the cool-down to zero and shows it as the icon fill. For example, 4 s left of 10
		// gives a fill of 0.4. Once it reaches 0 the check stops and UsePostion works again.
		if (postionDelay.Length != 0 && postionDelay[0] != 0f)
		{
			postionDelay[0] -= UnityEngine.Time.deltaTime;
			if (postionDelay[0] < 0f)
			{
				postionDelay[0] = 0f;
			}
			float fillAmount = postionDelay[0] / postionDelay[1];
			UISprite coolTimeIcon = base.transform.FindChild("Bot_Right/Ani_3/Btn_Hp/CoolTimeIconImage").GetComponent<UISprite>();
			coolTimeIcon.fillAmount = fillAmount;
		}
	}

	/// <summary>
	/// Schedules the enemy panel fade, opens the success popup and plays the HUD close animation.
	/// </summary>
	public virtual void OnSucess()
	{
		hpBarHideOn = true;
		StartCoroutine(HpBarHide());
		BiSingleton<UIMgr>.Instance.OpenPopUp("QuestSuccessPopupUI", true);
		ResetGameUI(open: false);
	}

	public virtual void OnFail()
	{
		// Setting every key to Release lets LateUpdate turn each one to NonPress, which ends any
		// held input. The fail popup follows 2 s later, with its own popup in raid boss mode.
		List<string> keys = new List<string>(gamemanager.Instance.keystatus.Keys);
		foreach (string key in keys)
		{
			gamemanager.Instance.keystatus[key] = gamemanager.keyStatus.Release;
		}
		StartCoroutine(DelayFailPopup());
	}

	private IEnumerator DelayFailPopup()
	{
		yield return new WaitForSeconds(2f);
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS)
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp("RaidBossFailPopup", true);
		}
		else
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp("QuestFailedPopupUI", true);
		}
	}

	/// <summary>
	/// Opening plays the clip forward at double speed from the start; closing plays it backward at
	/// double speed from its end. Nothing happens without an animation or the clip.
	/// </summary>
	public void ResetGameUI(bool open)
	{
		if (!(base.gameObject.animation == null) && !(base.gameObject.animation.GetClip("DungeonUIOpen_New") == null))
		{
			if (open)
			{
				base.gameObject.animation["DungeonUIOpen_New"].speed = 2f;
				base.gameObject.animation["DungeonUIOpen_New"].time = 0f;
			}
			else
			{
				base.gameObject.animation["DungeonUIOpen_New"].speed = -2f;
				base.gameObject.animation["DungeonUIOpen_New"].time = base.gameObject.animation["DungeonUIOpen_New"].length;
			}
			base.gameObject.animation.Play();
		}
	}

	/// <summary>
	/// Sets the boss name now; the panel appears later through RaidBossHpUIActive.
	/// </summary>
	public void ShowBossHPUI(string bossName)
	{
		UILabel nameLabel = m_EnemyHpPanel.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		nameLabel.text = bossName;
		StartCoroutine(RaidBossHpUIActive());
	}

	/// <summary>
	/// Waits for the HUD animation to finish, then 2 s more, then fades the panel in while filling
	/// the bar at 0.3 per second, which takes about 3.3 s. At the end, both values are set to
	/// exactly 1.
	/// </summary>
	protected virtual IEnumerator RaidBossHpUIActive()
	{
		while (base.gameObject.animation.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(2f);
		m_EnemyHpPanel.SetActive(true);
		UIPanel hpPanel = m_EnemyHpPanel.GetComponent<UIPanel>();
		hpPanel.alpha = 0f;
		UISlider bar = hpPanel.transform.FindChild("BGPanel/HPBar").GetComponent<UISlider>();
		bar.value = 0f;
		while (hpPanel.alpha < 1f)
		{
			hpPanel.alpha += 0.3f * UnityEngine.Time.deltaTime;
			bar.value += 0.3f * UnityEngine.Time.deltaTime;
			yield return null;
		}
		bar.value = 1f;
		hpPanel.alpha = 1f;
	}

	/// <summary>
	/// The Option prefab is instantiated once, named and parented to the HUD; later calls
	/// reactivate it. Both paths play the close animation. If the prefab cannot be loaded, nothing
	/// happens.
	/// </summary>
	private void OptionCreat()
	{
		if (!optionPopup)
		{
			if (!Resources.Load("Prefabs/Common/MainPopup/Option"))
			{
				return;
			}
			optionPopup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Common/MainPopup/Option"));
			optionPopup.name = "Option";
			optionPopup.transform.parent = base.gameObject.transform;
		}
		else
		{
			optionPopup.SetActive(true);
		}
		ResetGameUI(open: false);
	}

	private void InitBuffIcon()
	{
		// Resets slots Buff0 to Buff9 to the empty icon.
		for (int i = 0; i < 10; i++)
		{
			UITexture buffIcon = base.transform.FindChild("Top_Left/Ani_0/Buff/Buff" + i).GetComponent<UITexture>();
			if (buffIcon != null)
			{
				buffIcon.mainTexture = LoadTexture("Icon/NoneIcon");
			}
		}
	}

	/// <summary>
	/// Called every tick from Loop. It clears all ten slots, then fills them in list order with
	/// live buffs, up to ten. A buff whose skill info is missing takes no slot.
	/// </summary>
	public void ReSetBuffIcon()
	{
		InitBuffIcon();
		Player localplayer = gamemanager.Instance.localplayer;
		int buffSlot = 0;
		for (int i = 0; i < localplayer.m_LstBuff.Count; i++)
		{
			if (!localplayer.m_LstBuff[i].IsLife())
			{
				continue;
			}
			if (buffSlot > 9)
			{
				continue;
			}
			skillinfo skillInfo = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.localplayer.player, localplayer.m_LstBuff[i].nSkillID);
			if (skillInfo != null)
			{
				UITexture buffIcon = base.transform.FindChild("Top_Left/Ani_0/Buff/Buff" + buffSlot).GetComponent<UITexture>();
				if (buffIcon != null)
				{
					buffIcon.mainTexture = LoadTexture("Icon/" + skillInfo.iconname);
					buffSlot++;
				}
			}
		}
	}

	/// <summary>
	/// Init queues an empty string, so the first message shown, after the first second, is blank.
	/// </summary>
	public void ShowGetItemMsg(string msg)
	{
		m_queItemMsg.Enqueue(msg);
	}

	private void ProcessGetItemMsg()
	{
		// The timer keeps growing while the queue is empty, so a message arriving after a quiet
		// spell shows on the next tick.
		m_fCurItemMsg += UnityEngine.Time.deltaTime;
		if (m_queItemMsg.Count > 0 && m_fCurItemMsg > 1f)
		{
			m_fCurItemMsg = 0f;
			string text = m_queItemMsg.Dequeue();
			UILabel enableMsg = GetEnableMsg();
			enableMsg.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			enableMsg.gameObject.GetComponent<TweenAlpha>().enabled = true;
			enableMsg.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			enableMsg.gameObject.GetComponent<TweenPosition>().enabled = true;
			enableMsg.text = text;
		}
	}

	/// <summary>
	/// Returns the first label whose TweenAlpha is not running. If all are busy, the first label is
	/// reused and its tweens restart.
	/// </summary>
	private UILabel GetEnableMsg()
	{
		for (int i = 0; i < m_GetItemMsg.Length; i++)
		{
			if (!m_GetItemMsg[i].gameObject.GetComponent<TweenAlpha>().enabled)
			{
				return m_GetItemMsg[i];
			}
		}
		return m_GetItemMsg[0];
	}

	public void ShowMapTitle(string msg)
	{
		StartCoroutine(_ShowMapTitle(msg));
	}

	public IEnumerator _ShowMapTitle(string msg)
	{
		// m_MapTitleBg must be set even when m_MapTitle is null. After a one-second wait, the
		// title and its background restart their fade-in.
		m_MapTitleBg.gameObject.SetActive(false);
		if (!(m_MapTitle == null))
		{
			m_MapTitleBg.gameObject.SetActive(false);
			yield return new WaitForSeconds(1f);
			m_MapTitle.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			m_MapTitle.gameObject.GetComponent<TweenAlpha>().enabled = true;
			m_MapTitle.text = msg;
			m_MapTitleBg.gameObject.SetActive(true);
			m_MapTitleBg.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			m_MapTitleBg.gameObject.GetComponent<TweenAlpha>().enabled = true;
		}
	}

	public void RefreshGetItemValue()
	{
		// Both labels are optional and show the running gold and item totals from DungeonPlayInfo.
		if (base.transform.FindChild("Top_Right/Ani_1/Gold/Lab_Count") != null)
		{
			base.transform.FindChild("Top_Right/Ani_1/Gold/Lab_Count").GetComponent<UILabel>().text = DungeonPlayInfo.m_TotalGainGold.ToString();
		}
		if (base.transform.FindChild("Top_Right/Ani_1/Treasure/Lab_Count") != null)
		{
			base.transform.FindChild("Top_Right/Ani_1/Treasure/Lab_Count").GetComponent<UILabel>().text = DungeonPlayInfo.m_TotalGainItemCont.ToString();
		}
	}
}
