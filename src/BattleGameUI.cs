/*
 * Drives the head-up display of a two-side battle: portraits, HP sliders and pet slots for the
 * local player on the left and the opponent on the right, an optional countdown timer, and the
 * end-of-battle flow. Init wires the buttons, fills both sides through SetChangePetSlot and
 * InsertMainCharacter, and sets up shaders and the camera animator; Open then starts the intro
 * coroutine once. During play, damage events refresh single sliders through ResiveDamege, and
 * Update runs the timer and raises arena buff levels as minutes pass. A battle result, whether
 * from an event, a timeout HP comparison or leaving for town, goes through OnReciveBattleResult,
 * which either builds a local result in tutorial mode or sends a request and waits for the answer
 * packet before showing the win or defeat popup.
 */
using System.Collections;
using System.Collections.Generic;
using Net;
using UnityEngine;

internal class BattleGameUI : UIContainer
{
	/// <summary>
	/// Popup opened by DelayResult, kept so SetResult can be called on it right after opening.
	/// </summary>
	private BattleResultUI	resultUI = null;
	/// <summary>
	/// Set by GameStart so that a later Open does not replay the intro.
	/// </summary>
	private bool			AlreadyStart;
	/// <summary>
	/// True from the moment a result is reported until the server's result answer arrives; Open
	/// re-reports the stored result while it is still true.
	/// </summary>
	private bool			AlreadyTrySendResult;
	Animator				mAnimator		= null;
    UILabel                 mCountDownLabel = null;
    UILabel					mTime			= null;
    /// <summary>
    /// Count of arena buff levels already applied by Update; it rises by one per elapsed minute
    /// below four minutes, so it stops at 4.
    /// </summary>
    int						buffIndex		= 0;
    GameObject				mBattleStart	= null;
    UISlider				mMyHP			= null;
    UISlider				mAwayHP			= null;
    /// <summary>
    /// Outcome chosen in OnReciveBattleResult and read later by DelayResult, Open and
    /// SendWebBattleResult.
    /// </summary>
    BattleResultUI.Result	mResult;
    Dictionary<Pet, UISlider> mDicHp = new Dictionary<Pet, UISlider>();
	GameObject				m_PetChangeNotice = null;
	E_BATTLEPET				m_eBattlePet = E_BATTLEPET.None;
    int						m_iSaveSelectIndex = -1;
    Shader					mDieShader; 
    Shader					mDefaultShader;
    /// <summary>
    /// Copy of the local player's pet list taken in SetChangePetSlot, in the same order, so index i
    /// names the same pet as the player's own list.
    /// </summary>
    List<EquipPetInfo>		mBattlePartnerInfo = new List<EquipPetInfo>();
    float					lastInterval;
    /// <summary>
    /// Marks that the player chose to leave for town; the result answer then ends the game state
    /// instead of opening the result popup.
    /// </summary>
    bool					m_bIsExit;

	public GameObject[] mGamePos = new GameObject[2];

    /// <summary>
    /// Only skills whose first effect type equals this value get their buff fields filled in
    /// SetBuffInit.
    /// </summary>
    private E_BUFF_TYPE mGameModeBuff = E_BUFF_TYPE.WeaponDamagePecent;

    /// <summary>
    /// Last pet code shown in each of the opponent's four partner slots, written by ResetOther and
    /// ResiveDamege.
    /// </summary>
    private int[] mOhterPetList = new int[4] { 0, 0, 0, 0 };

    public override void Init()
    {
        this.AlreadyStart = false;
        this.AlreadyTrySendResult = false;

        // Both bottom buttons go to OnClick, which picks its action from the clicked object's
        // name.
        GameObject btnUseSkill1 = transform.FindChild("Bottom/Ani_4/Box_Bot1").gameObject;
        UIEventListenerSM.Get(btnUseSkill1).onClick = this.OnClick;

        GameObject btnGoTown = this.transform.FindChild("Bottom/Ani_4/Box_Bot0").gameObject;
        UIEventListenerSM.Get(btnGoTown).onClick = this.OnClick;

        this.m_PetChangeNotice = this.transform.FindChild("Top/Ani_5/None").gameObject;

        this.mBattleStart = this.transform.FindChild("Top/Ani_5/BattleStart").gameObject;
        
        this.mCountDownLabel = transform.FindChild("Top/Ani_5/CountDown").GetComponent<UILabel>();
        // The timer label is only looked up when the dungeon runs with a timeout; otherwise mTime
        // stays null and Update skips the whole countdown.
        if (DungeonManager.isTimout)
        {
            if (mTime == null && transform.FindChild("Top/Ani_5/Time") != null)
            {
                mTime = transform.FindChild("Top/Ani_5/Time/Lab_Time").GetComponent<UILabel>();
                mTime.gameObject.SetActive(true);
            }
        }
        else
        {
            if (transform.FindChild("Top/Ani_5/Time") != null)
            {
                transform.FindChild("Top/Ani_5/Time").gameObject.SetActive(false);
            }
        }
        this.mBattleStart.SetActive(false);
        // Runs before the shaders are loaded below; ResetMy and ResetOther look up the HP sliders
        // on their own when they are still null.
        this.SetChangePetSlot();
        
        this.InsertMainCharacter(true);
        this.InsertMainCharacter(false);

        mDieShader = Shader.Find("Unlit/Transparent Gray");
        mDefaultShader = Shader.Find("Unlit/Transparent Colored");
		GameObject cam = GameObject.Find("Arena_CameraSQ_002");
		mAnimator = cam.GetComponent<Animator>();
        this.mCountDownLabel.gameObject.SetActive(false);
        // The two sandbag objects are switched only when both exist, and follow the test manager's
        // flag.
        if (transform.FindChild("SandBag") != null && transform.FindChild("SandBag2") != null)
        {
            if (TestManager.Instance.m_SandBag)
            {
                transform.FindChild("SandBag").gameObject.SetActive(true);
                transform.FindChild("SandBag2").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("SandBag").gameObject.SetActive(false);
                transform.FindChild("SandBag2").gameObject.SetActive(false);
            }
        }
        base.Init();
    }
    
    /// <summary>
    /// Returns null when the skill id has no data; otherwise always returns a buff, but its fields
    /// are filled only when the first effect type matches mGameModeBuff, so a non-matching skill
    /// yields a default buff.
    /// </summary>
    public BUFF_STATUS SetBuffInit(int skillid)
    {
        MobSkillData data = DataLoader.m_MonsterSkillDataList.GetData(skillid);
        if (data == null)
	        return null;
        else
        {
            BUFF_STATUS buff = new BUFF_STATUS();
            if (data.effecttype[0] == (int)this.mGameModeBuff) //무기공격력
    	    {
                buff.nSkillID = skillid;
                buff.fLifeTime = data.effectlifetime[0];
                buff.fSkillVal = data.effectvalue[0];
                buff.goAttacker = null;
                // A tick of zero or less falls back to one second between applications.
                if (data.effecttic[0] > 0)
                {
                    buff.fGapTime = data.effecttic[0];
                }
                else
                {
                    buff.fGapTime = 1.0f;
                }

                // Keeps the starting life time so the full duration is still known after fLifeTime
                // counts down.
                buff.fBaseLifeTime = buff.fLifeTime;
                buff.eType = (E_BUFF_TYPE)data.effecttype[0];
            }
            return buff;
        }
    }

    public override void Open()
    {
        // The first Open starts the intro; a later Open while a result is still unanswered reports
        // the stored result again.
        if (this.AlreadyStart == false)
        {
            this.StartCoroutine(this.GameStart());
        }
        else if (this.AlreadyTrySendResult)
        {
            this.OnReciveBattleResult(this.mResult == BattleResultUI.Result.Win ? true : false);
        }
        base.Open();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();
        this.transform.FindChild("Bot_Left/Ani_2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100697);
        this.transform.FindChild("Bot_Right/Ani_3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100694);
        this.transform.FindChild("Bottom/Ani_4/Box_Bot0/Label").GetComponent<UILabel>().text = BiLocalization.Get(201239);
        this.transform.FindChild("Bottom/Ani_4/Box_Bot1/Label").GetComponent<UILabel>().text = BiLocalization.Get(201260);	
        this.transform.FindChild("Top/Ani_5/MapTitle").GetComponent<UILabel>().text = BiLocalization.Get(100840);
        this.transform.FindChild("Top/Ani_5/EnemyHpPanel/LabelPanel/Name").GetComponent<UILabel>().text = BiLocalization.Get(100810);
        this.transform.FindChild("Top/Ani_5/None").GetComponent<UILabel>().text = BiLocalization.Get(100696);
    }

    IEnumerator GameStart()
    {
        // Set before the first yield so a second Open during the intro cannot start another one.
        this.AlreadyStart = true;
	mAnimator.Play("PlaySQ");

		// The camera sequence plays for one second before the start banner and the battleStart UI
		// animation are shown.
		yield return new WaitForSeconds(1f);

        this.mBattleStart.SetActive(true);
        this.animation.Play("battleStart", PlayMode.StopAll);

        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// The local side reads account and character data from NetDataManager; the opponent side reads
    /// the server-sent battle data, and each side stores its HP slider for later refreshes.
    /// </summary>
    public void InsertMainCharacter(bool myTeam)
    {
        Transform model = this.transform.FindChild(myTeam ? "Top_Left/Ani_0/Model0" : "Top_Right/Ani_1/Model0");

        UILabel lbNickLV    = model.FindChild("Lab_Model/Lab_Id").GetComponent<UILabel>();
        UILabel lbName      = model.FindChild("Lab_Model/Lab_Marklev").GetComponent<UILabel>();
        UILabel lbLV        = model.FindChild("Lab_Model/Lab_Lev").GetComponent<UILabel>();
        UITexture charIcon  = model.FindChild("Model").GetComponent<UITexture>();

        if (myTeam)
        {
            lbNickLV.text   = NetDataManager.Instance.userData.ClanLV.ToString();
            lbName.text     = NetDataManager.Instance.userData.NickName;
            lbLV.text       = NetDataManager.Instance.playCharacter.LV.ToString();
            charIcon.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob(NetDataManager.Instance.playCharacter.Job));
            mMyHP			= model.FindChild("HP").GetComponent<UISlider>(); 
        }
        else
        {
            BattleData battleInfo = NetDataManager.Instance.battleData;
            lbNickLV.text       = battleInfo.AccountLV.ToString();
            lbName.text         = battleInfo.CName;
            lbLV.text           = battleInfo.user.lv.ToString();
            charIcon.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob(battleInfo.user.job));
            mAwayHP				= model.FindChild("HP").GetComponent<UISlider>();
        }
    }

    public void Result()
    {
        // The popup is opened in a coroutine because it has to wait for the exit animation and
        // effect.
        this.StartCoroutine(this.DelayResult());
    }

    void SetChangePetSlot()
    {
        // Rebuilds the copy on every call, so the partner list follows the local player's current
        // pets.
        mBattlePartnerInfo.Clear();
        for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
        {
            mBattlePartnerInfo.Add(gamemanager.Instance.localplayer.m_lstPet[i]);
        }

        this.ResetMy();
        this.ResetOther();
    }

    /// <summary>
    /// Fills the right side from gamemanager.battlePlayer: player HP ratio, a gray shader on the
    /// portrait when dead or the default shader otherwise, and one partner slot per listed pet.
    /// </summary>
    void ResetOther()
	{
		if (mAwayHP == null) {
			mAwayHP = this.transform.FindChild ("Top_Right/Ani_1/Model0/HP").GetComponent<UISlider> ();
		}
		// HP fill is current HP divided by full HP; a dead player is forced to 0 below whatever
		// the ratio gives.
		mAwayHP.value = gamemanager.Instance.battlePlayer.m_hp / gamemanager.Instance.battlePlayer.m_fullhp;
        
		Transform model = this.transform.FindChild("Top_Right/Ani_1/Model0");
		UITexture charIcon = model.FindChild("Model").GetComponent<UITexture>();
		if (gamemanager.Instance.battlePlayer.IsActorState(E_ACTOR_STATE.Death))
		{
			mAwayHP.value = 0;
			if (charIcon.shader != mDieShader)
			{
				charIcon.shader = mDieShader;
			}
		}
		else
		{
			if (charIcon.shader != mDefaultShader)
			{
				charIcon.shader = mDefaultShader;
			}
		}
		for (int i = 0; i < gamemanager.Instance.battlePlayer.m_lstPet.Count; ++i)
		{
            // Slot objects are named Partner0, Partner1 and so on, matching the pet's index in the
            // list.
            Transform otherPartner = this.transform.FindChild("Top_Right/Ani_1/Model0/Partner" + i);
            GameObject goOtherPartner = otherPartner.gameObject;
			UITexture petIcon = goOtherPartner.transform.FindChild ("Texture").GetComponent<UITexture> ();
			UISlider petHpSlider = goOtherPartner.transform.FindChild ("HP").GetComponent<UISlider> ();
			UISprite petGrade = goOtherPartner.transform.FindChild ("Grade").GetComponent<UISprite> ();
			UILabel petLV = goOtherPartner.transform.FindChild ("Lab_Lev").GetComponent<UILabel> ();

            // Each slot is first reset to the empty icon, zero HP, no grade and no level, so a
            // slot whose pet is missing or has no data stays blank.
            petIcon.mainTexture = this.LoadTexture("Icon/NoneIcon");
            petHpSlider.value = 0.0f;
            petGrade.spriteName = string.Empty;
            petLV.text = string.Empty;

			if (otherPartner == null)
			{
				continue;
			}
			PetData data = null;
			if (gamemanager.Instance.battlePlayer.m_lstPet.Count > i && gamemanager.Instance.battlePlayer.m_lstPet[i] != null)
			{
				data = DataLoader.m_PetDataList.GetData(gamemanager.Instance.battlePlayer.m_lstPet[i].code);
			}
			if (data == null)
			{
				continue;
			}
            // A pet with table data but no spawned script is left blank as well, since its HP and
            // state come from the script.
            if (gamemanager.Instance.battlePlayer.m_lstPet[i] == null ||
                gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
			{
				continue;
			}

            if (mOhterPetList[i] != gamemanager.Instance.battlePlayer.m_lstPet[i].code)
            {
                mOhterPetList[i] = gamemanager.Instance.battlePlayer.m_lstPet[i].code;
            }

			petIcon.mainTexture = this.LoadTexture("Icon/" + data.iconFileName);
			petHpSlider.value = gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_hp / gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_fullhp;
			petGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
			petLV.text = gamemanager.Instance.battlePlayer.m_lstPet[i].Lv.ToString();
			
			if (gamemanager.Instance.battlePlayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death))
			{
				petHpSlider.value = 0;
				if (petIcon.shader != mDieShader)
				{
					petIcon.shader = mDieShader;
				}
			}
			else
			{
				if (petIcon.shader != mDefaultShader)
				{
					petIcon.shader = mDefaultShader;
				}
			}
		}
	}

    void ResetPet()
    {
	}

    /// <summary>
    /// Plays the exit animation, clears zone players and pets, spawns the result effect under this
    /// UI, then after two seconds opens the popup that matches mResult.
    /// </summary>
    IEnumerator DelayResult()
    {
        animation.Play( "outbattle" );
		BiSingleton<ZoneMng>.Instance.ClearPlayer();
		BiSingleton<ZoneMng>.Instance.ClearPet();
	    GameObject effectOrg = Resources.Load ("UIEffect/BattleResult") as GameObject;
	    
	    if (effectOrg != null) {
		    GameObject effect = Instantiate(effectOrg) as GameObject;
		    // Parented to this UI at local height 15 and unit scale, then moved to the UIPopup
		    // layer so it draws with popups.
		    effect.transform.parent = transform;
		    effect.transform.localPosition = new Vector3 (0f, 15f, 0f);
		    effect.transform.localScale = Vector3.one;
            BiUtil.LayerChange(effect.transform, "UIPopup");
	    }
        
        yield return new WaitForSeconds(2f);
        
        if (this.mResult == BattleResultUI.Result.Win)
        {
            this.resultUI = BiSingleton<UIMgr>.Instance.OpenPopUp("BattleWinUI", true) as BattleResultUI;
            this.resultUI.SetResult(this.mResult);
        }
        else if (this.mResult == BattleResultUI.Result.Defeat)
        {
            this.resultUI = BiSingleton<UIMgr>.Instance.OpenPopUp("BattleDefeatUI", true) as BattleResultUI;
            this.resultUI.SetResult(this.mResult);
        }
        else
        {
            this.resultUI = BiSingleton<UIMgr>.Instance.OpenPopUp("BattleDefeatUI", true) as BattleResultUI;
            this.resultUI.SetResult(this.mResult);
        }
    }

    /// <summary>
    /// Fills the left side from gamemanager.localplayer in the same way ResetOther fills the right
    /// side, but always walks four partner slots.
    /// </summary>
    void ResetMy()
	{
		if (mMyHP == null) {
			mMyHP = this.transform.FindChild ("Top_Left/Ani_0/Model0/HP").GetComponent<UISlider> ();
		}
		mMyHP.value = gamemanager.Instance.localplayer.m_hp / gamemanager.Instance.localplayer.m_fullhp;

		Transform model = this.transform.FindChild("Top_Left/Ani_0/Model0");
		UITexture charIcon = model.FindChild("Model").GetComponent<UITexture>();
		if (gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.Death))
		{
			mMyHP.value = 0;
			if (charIcon.shader != mDieShader)
			{
				charIcon.shader = mDieShader;
			}
		}
		else
		{
			if (charIcon.shader != mDefaultShader)
			{
				charIcon.shader = mDefaultShader;
			}
		}
		// Keeps the slider at most 1 when current HP is above full HP.
		if (mMyHP.value > 1f)
		{
            mMyHP.value = 1f;
        }
        for (int i = 0; i < 4; ++i)
        {
            GameObject goMyPartner = this.transform.FindChild("Top_Left/Ani_0/Model0/Partner" + i).gameObject;
			UISlider petHpSlider = goMyPartner.transform.FindChild ("HP").GetComponent<UISlider> ();
			UITexture petIcon = goMyPartner.transform.FindChild ("Texture").GetComponent<UITexture> ();
			UISprite petGrade = goMyPartner.transform.FindChild ("Grade").GetComponent<UISprite> ();
			UILabel petLV = goMyPartner.transform.FindChild ("Lab_Lev").GetComponent<UILabel> ();
            petIcon.mainTexture = LoadTexture("Icon/NoneIcon");
            petHpSlider.value = 0.0f;
            petGrade.spriteName = string.Empty;
            petLV.text = string.Empty;

            if (gamemanager.Instance.localplayer.m_lstPet[i] == null ||
                gamemanager.Instance.localplayer.m_lstPet[i].script == null)
            {
                continue;
            }
            // HP is set from the player's pet here and set again below from mBattlePartnerInfo,
            // which holds the same pet at the same index; slots that fail the checks in between
            // keep this first value.
            petHpSlider.value = gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp / gamemanager.Instance.localplayer.m_lstPet[i].script.m_fullhp;

			PetData data = null;
			if (gamemanager.Instance.localplayer.m_lstPet.Count > i && gamemanager.Instance.localplayer.m_lstPet[i] != null)
			{
				data = DataLoader.m_PetDataList.GetData(gamemanager.Instance.localplayer.m_lstPet[i].code);
			}
			if (data == null)
			{
				continue;
			}

            if (this.mBattlePartnerInfo[i] == null ||
                this.mBattlePartnerInfo[i].script == null)
            {
                continue;
            }

			petIcon.mainTexture = LoadTexture("Icon/" + data.iconFileName);
			petHpSlider.value = this.mBattlePartnerInfo[i].script.m_hp / this.mBattlePartnerInfo[i].script.m_fullhp;
            petGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
			petLV.text = this.mBattlePartnerInfo[i].Lv.ToString();
			
			if (gamemanager.Instance.localplayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death))
			{
				petHpSlider.value = 0;
				if (petIcon.shader != mDieShader)
				{
					petIcon.shader = mDieShader;
				}
			}
			else
			{
				if (petIcon.shader != mDefaultShader)
				{
					petIcon.shader = mDefaultShader;
				}
			}
		}
	}

    /// <summary>
    /// Refreshes only the widgets of the actor that was hit; Blue team actors map to the local
    /// player's left side and Red team actors to the opponent's right side.
    /// </summary>
    public void ResiveDamege(GameObject obj, BattleOBJType type)
    {
				E_TEAM team = obj.GetComponent<Actor> ().m_eTeam;
				if (team == E_TEAM.Blue)
				{
						if (type == BattleOBJType.Player)
						{
								if (mMyHP == null)
								{
									mMyHP = this.transform.FindChild ("Top_Left/Ani_0/Model0/HP").GetComponent<UISlider> ();
								}
								mMyHP.value = gamemanager.Instance.localplayer.m_hp / gamemanager.Instance.localplayer.m_fullhp;
								Transform model = this.transform.FindChild("Top_Left/Ani_0/Model0");
								UITexture charIcon = model.FindChild("Model").GetComponent<UITexture>();
								// Death is judged here by HP at or below zero, not by the actor
								// state used in ResetMy and ResetOther.
								if (gamemanager.Instance.localplayer.m_hp <= 0)
								{
										mMyHP.value = 0;
										if (charIcon.shader != mDieShader)
										{
												charIcon.shader = mDieShader;
										}
								}
								else
								{
										if (charIcon.shader != mDefaultShader)
										{
												charIcon.shader = mDefaultShader;
										}
								}
		
								if (mMyHP.value > 1f)
								{
										mMyHP.value = 1f;
								}
						}
						else if ( type == BattleOBJType.Pet)
						{
								Pet pet = obj.GetComponent<Pet>();
								// The hit pet is matched to its slot by comparing its data ID with
								// each listed pet's code; the loop index then names the Partner
								// object to update.
								for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
								{
										if (gamemanager.Instance.localplayer.m_lstPet[i] == null ||
													gamemanager.Instance.localplayer.m_lstPet[i].script == null)
										{
												continue;
										}

										if (pet.m_Data.ID != gamemanager.Instance.localplayer.m_lstPet [i].code)
										{
												continue;
										}

										GameObject goMyPartner = this.transform.FindChild ("Top_Left/Ani_0/Model0/Partner" + i).gameObject;
										UISlider petHpSlider = goMyPartner.transform.FindChild ("HP").GetComponent<UISlider> ();
										UITexture petIcon = goMyPartner.transform.FindChild ("Texture").GetComponent<UITexture> ();
										petHpSlider.value = 0.0f;
										// The slider is first cleared and then set to the pet
										// script's current HP divided by full HP.
										petHpSlider.value = gamemanager.Instance.localplayer.m_lstPet [i].script.m_hp /	gamemanager.Instance.localplayer.m_lstPet [i].script.m_fullhp;

										if (gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp <= 0)
										{
												petHpSlider.value = 0;
												if (petIcon.shader != mDieShader)
												{
														petIcon.shader = mDieShader;
												}
										}
										else
										{
												if (petIcon.shader != mDefaultShader)
												{
														petIcon.shader = mDefaultShader;
												}
										}
								}
						}
				}
        else if (team == E_TEAM.Red)
        {
            if (type == BattleOBJType.Player)
            {
                if (mAwayHP == null)
                {
					mAwayHP = this.transform.FindChild ("Top_Right/Ani_1/Model0/HP").GetComponent<UISlider> ();
                }
                mAwayHP.value = gamemanager.Instance.battlePlayer.m_hp / gamemanager.Instance.battlePlayer.m_fullhp;
                Transform model = this.transform.FindChild("Top_Right/Ani_1/Model0");
                UITexture charIcon = model.FindChild("Model").GetComponent<UITexture>();
                if (gamemanager.Instance.battlePlayer.m_hp <= 0)
                {
                    mAwayHP.value = 0;
                    if (charIcon.shader != mDieShader)
                    {
                        charIcon.shader = mDieShader;
                    }
                }
                else
                {
                    if (charIcon.shader != mDefaultShader)
                    {
                        charIcon.shader = mDefaultShader;
                    }
                }
            }
            else if (type == BattleOBJType.Pet)
            {
				Pet petSc = obj.GetComponent<Pet> ();
				for (int i = 0; i < gamemanager.Instance.battlePlayer.m_lstPet.Count; ++i)
				{
					if (gamemanager.Instance.battlePlayer.m_lstPet[i] == null ||
						gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
					{
						continue;
					}
	
					if (petSc.m_Data.ID != gamemanager.Instance.battlePlayer.m_lstPet[i].code)
					{
						continue;
					}

                    // On the opponent side a missing slot object is skipped instead of used.
                    Transform goPartnerRoot = this.transform.FindChild("Top_Right/Ani_1/Model0/Partner" + i);
                    if (goPartnerRoot == null)
					{
						continue;
					}
                    GameObject goPartner = goPartnerRoot.gameObject; ;

                    UITexture petIcon = goPartner.transform.FindChild("Texture").GetComponent<UITexture>();
                    PetData data = null;
                    if (gamemanager.Instance.battlePlayer.m_lstPet.Count > i && gamemanager.Instance.battlePlayer.m_lstPet[i] != null)
                    {
                        data = DataLoader.m_PetDataList.GetData(gamemanager.Instance.battlePlayer.m_lstPet[i].code);
                    }

                    UISlider petHpSlider = goPartner.transform.FindChild("HP").GetComponent<UISlider>();
                    UISprite petGrade = goPartner.transform.FindChild("Grade").GetComponent<UISprite>();
                    UILabel petLV = goPartner.transform.FindChild("Lab_Lev").GetComponent<UILabel>();
                    // The slot is cleared before the data checks so a pet without data or script
                    // shows an empty slider, grade and level.
                    petHpSlider.value = 0.0f;
                    petGrade.spriteName = string.Empty;
                    petLV.text = string.Empty;

                    if (data == null ||
                        gamemanager.Instance.battlePlayer.m_lstPet[i] == null ||
                        gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
                    {
						continue;
					}

                    if (this.mOhterPetList[i] != gamemanager.Instance.battlePlayer.m_lstPet[i].code)
                    {
                        this.mOhterPetList[i] = gamemanager.Instance.battlePlayer.m_lstPet[i].code;
                    }

					petHpSlider.value = gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_hp / gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_fullhp;
					petGrade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(data.Grade);
					petLV.text = gamemanager.Instance.battlePlayer.m_lstPet[i].Lv.ToString();

					if (gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_hp <= 0)
					{
						petHpSlider.value = 0;
						if (petIcon.shader != mDieShader)
						{
							petIcon.shader = mDieShader;
						}
					}
					else
					{
						if (petIcon.shader != mDefaultShader)
						{
							petIcon.shader = mDefaultShader;
						}
					}
				}
			}
		}
	}
    
	void FixedUpdate()
	{
    }

    void Update()
    {
        // The countdown runs only when the timer label was found in Init and the dungeon state is
        // Ing.
        if (mTime != null && DungeonManager.m_eGameState == E_GAME_STATE.Ing)
        {
			// Game time is divided by gameSpeed before it is taken off the timer; for example, a
			// 0.02 second frame at speed 2 removes 0.01 seconds.
			float fAtt =((float)UnityEngine.Time.deltaTime / gamemanager.Instance.gameSpeed);
			DungeonManager.mTimeOutTime -= fAtt;
				
			string[] str = new string[2];
			// Splits the remaining seconds into minutes and seconds; for example, 125.7 gives min
			// 2 and sec 5, which the padding below turns into "02:05".
			int min = (int)(DungeonManager.mTimeOutTime / 60.0f);
			int sec = (int)(DungeonManager.mTimeOutTime % 60.0f);

			// A timer that has gone below zero shows 00:00 instead of negative numbers.
			if (min < 0)
				min = 0;
			if (sec < 0)
				sec = 0;

			str[0] = min.ToString();
			str[1] = sec.ToString();

			for (int i = 0; i < str.Length; i++)
			{
				// A value under 10 divides to 0 and gets a leading zero, so each part is always at
				// least two digits.
				if ((int.Parse(str[i]) / 10) == 0)
					str[i] = "0" + str[i];
			}

			string strTimer = str[0] + ":" + str[1]; 
			mTime.text = strTimer;

			// Hides the buff notice once the seconds drop below 55, so it stays up for roughly
			// five seconds after each new buff level.
			if (UIDgTimer.go.active == true && sec < 55f)
			{
				UIDgTimer.go.SetActive(false);
			}
			// Each time the minute count falls, one more buff level is applied; for example, when
			// min drops from 4 to 3, 4 - 3 = 1 is above 0, so buffIndex becomes 1. At min 0 the
			// level stops at 4, and any time of five minutes or more gives a negative value and no
			// buff.
			if (4 - min > buffIndex)
			{
				UIDgTimer.go.SetActive(true);
				UIDgTimer.go.GetComponent<UILabel>().text = BiLocalization.Get(201320);
				buffIndex++;
				gamemanager.Instance.SetArenaBuffUpdateAll(buffIndex);
			}
		}
    }

    IEnumerator DelayLabel()
    {
        // After 1.5 seconds the pet-change notice is hidden and its text cleared.
        yield return new WaitForSeconds(1.5f);
        this.m_PetChangeNotice.SetActive(false);
        this.m_PetChangeNotice.GetComponent<UILabel>().text = string.Empty;
    }

    void AutoPartnerOn()
    {
    }
    public override void OnClick(GameObject go)
    {
        // Only the go-town button has a case here; the other bottom button gets only the base
        // handling.
        switch (go.name)
        {
            case "Box_Bot0":
                // Leaving is refused with an OK popup during the tutorial.
                if (TutorialManager.Instance.bTutorialMode)
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100256), null);
                }
                else
                {
                    this.OnClickGoTown();
                }
                break;
        }
        base.OnClick(go);
    }

    void OnClickGoTown()
    {
        // The game is paused before the confirm popup opens; GoTown resumes it on cancel.
        gamemanager.Instance.OnTimeScale(0.0f, true);
        BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100257), this.GoTown);
    }
    
    private void GoTown( OkPopupUI.Button botton )
    {
        if (botton == OkPopupUI.Button.OK)
        {
            // Leaving counts as a defeat, and the exit flag makes the result answer end the game
            // instead of showing the result popup.
            this.m_bIsExit = true;
            this.OnReciveBattleResult(false);
        }
        else
        {
            gamemanager.Instance.OnTimeScale(1.0f, true);
        }
    }

    public override void OnErrorPacket(short id, short errorDetail)
    {
        switch (errorDetail)
        {
            // For error detail -2949 or -1 the game state is set to End before the base class
            // handles the error.
            case -2949:
            case -1:
                {
                    DungeonManager.SetGameState(E_GAME_STATE.End);
                }
                break;
        }
        base.OnErrorPacket(id, errorDetail);
    }

    /// <summary>
    /// In tutorial mode the result is built locally with fixed values and shown at once; otherwise
    /// a request is sent and the popup waits for the answer in OnRecivePacket.
    /// </summary>
    private void OnReciveBattleResult(bool isMyWin)
    {
        this.AlreadyTrySendResult = true;
        if (TutorialManager.Instance.bTutorialMode)
        {
            this.mResult = isMyWin ? BattleResultUI.Result.Win : BattleResultUI.Result.Defeat;
            NetDataManager.Instance.battleResult = new BattleResult();
            NetDataManager.Instance.userData.Apoint = 0;
            NetDataManager.Instance.battleResult.RankingPoint = 1000;
            NetDataManager.Instance.battleResult.BattleScore = 0;
            NetDataManager.Instance.battleResult.WinStreak = 0;
            NetDataManager.Instance.battleResult.StreakBonus = 0;
            NetDataManager.Instance.battleResult.Apoint = 0;
            this.m_bIsExit = false;
            this.Result();
        }
        else
        {
            PacketBattleGetResultReq p = new PacketBattleGetResultReq();
            // On the wire a win is sent as 2 and a defeat as 0.
            byte mResult = isMyWin ? (byte)2 : (byte)0;
            this.mResult = isMyWin ? BattleResultUI.Result.Win : BattleResultUI.Result.Defeat;
            p.Result = mResult;
            p.RankNo = NetDataManager.Instance.battleData.RankNo;
            Networker.Instance.mIOCPClient.send(p, false);
        }
        // The stored BattleStart key is removed in both the tutorial and the network path.
        BiUtil.DeleteKey("BattleStart");
    }

    /// <summary>
    /// Posts a form string of key=value pairs joined with "&amp;" once the server answer has
    /// arrived.
    /// </summary>
    void SendWebBattleResult()
    {
        string gId = ("gidx="+NetDataManager.Instance.GateWayIDX);
        string gName = ("gname="+NetDataManager.Instance.userName);
        string gLv = ("lv="+NetDataManager.Instance.userData.ClanLV);
        string gJob = ("j="+NetDataManager.Instance.playCharacter.Job);
        string petlist = ("j1=");

        // Always writes four pet codes separated by commas, with 0 for an empty slot; for example,
        // one pet with code 1201 gives "j1=1201,0,0,0".
        for (int i = 0; i < 4; ++i)
        {
            int nPetCode = 0;

            if (gamemanager.Instance.localplayer.m_lstPet.Count > i &&
                gamemanager.Instance.localplayer.m_lstPet[i] != null)
            {
                nPetCode = gamemanager.Instance.localplayer.m_lstPet[i].code;
            }

            if (i == 0)
            {
                petlist += nPetCode;
            }
            else
            {
                petlist += ("," + nPetCode);
            }
        }

        string strResult = ("r="+ ((this.mResult == BattleResultUI.Result.Win) ? "1" : "0"));
        // The win streak sent is the stored streak plus one on a win, and unchanged on a defeat.
        string strWinStreak = ("wp="+ (NetDataManager.Instance.battleInfo.WinStreak + ((this.mResult == BattleResultUI.Result.Win) ? 1 : 0))); // 승리시 +1  패배시 +0
        string strRankingPoint = ("p="+NetDataManager.Instance.battleResult.RankingPoint);
        string strSeason = ("s=" + NetDataManager.Instance.currentSeason);
        string strLang = ("lang=" + (int)PackageBuildMgr.sLocalizationLanguage);
        
        string postData = gId + "&" + gName + "&" + strResult + "&" + gLv + "&" + gJob + "&" + petlist + "&" + strWinStreak + "&" + strSeason + "&" + strRankingPoint + "&" + strLang;
        string url = "http://stats.gamestudio.example/bs_test/pvp/pvpdata.asp";

        WebViewControler.Try_HttpWebRequest(	
			BiUtil.GetWebURL(url, false),
			postData);
    }

    /// <summary>
    /// Decides a timed-out battle by total HP: each side sums its player's HP and the HP of up to
    /// four spawned pets, each truncated to an integer.
    /// </summary>
    void OnReciveTimeOut()
    {
        int myHPSum = (int)gamemanager.Instance.localplayer.m_hp;
        int awayHPSum = (int)gamemanager.Instance.battlePlayer.m_hp;

        for (int i = 0; i < 4; ++ i)
        {
            if (gamemanager.Instance.localplayer.m_lstPet[i] == null ||
                gamemanager.Instance.localplayer.m_lstPet[i].script == null)
            {
                continue;
            }
			myHPSum += (int)gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp;
		}

		for (int i = 0; i < 4; ++ i)
		{
			if (gamemanager.Instance.battlePlayer.m_lstPet[i] == null ||
				gamemanager.Instance.battlePlayer.m_lstPet[i].script == null)
			{
				continue;
			}
			awayHPSum += (int)gamemanager.Instance.battlePlayer.m_lstPet[i].script.m_hp;
		}
		// A tie goes to the local player; for example, 300 plus 100 against 250 plus 150 gives 400
		// to 400, which is reported as a win.
		this.OnReciveBattleResult(myHPSum >= awayHPSum ? true : false);
    }
    
    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "INGAME_ShowGoTownPopup":
                {
                    this.OnClickGoTown();
                    break;
                }
            case "INGAME_BattleResult":
                {
                    // The first parameter must be a boolean, true meaning the local player won.
                    this.OnReciveBattleResult((bool)param);
                    break;
                }
            case "INGAME_OnFail":
                {
                    // A fail event is settled by the HP comparison in OnReciveTimeOut rather than
                    // counted as a defeat.
                    this.OnReciveTimeOut();
                    break;
                }
            case "INGAME_ResciveDamege":
                {
                    // The second parameter is unboxed as an int before the cast to BattleOBJType,
                    // so it has to be sent as a boxed int.
                    this.ResiveDamege((GameObject)param, (BattleOBJType)(int)param2);
                    break;
                }
        }
        base.OnRecvEvent(eventName, param, param2);
    }

    public override void OnRecivePacket(int packet)
    {
		if (packet == PacketBattleGetResultAns.getid())
		{
			// Clearing the flag here stops Open from reporting the result again.
			this.AlreadyTrySendResult = false;
            // A normal finish shows the result popup and posts the web stats; a battle left
            // through the town button only moves the game state to End.
            if (!this.m_bIsExit)
            {
                this.Result();
                this.SendWebBattleResult();
            }
            else
            {
                DungeonManager.SetGameState(E_GAME_STATE.End);
            }
        }
        base.OnRecivePacket(packet);
    }
}
