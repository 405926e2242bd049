/*
 * Runs the in-dungeon HUD for a crusade run on top of DungeonUI and reports how the run ended. The
 * outcome comes either as a success or fail event through OnRecvEvent or as a give-up confirmed in
 * the go-to-town popup. Each of these sets mCrusadeResult and calls OnResult, which acts only once
 * per instance. OnResult copies the remaining HP of enemies, player and partners into
 * gamemanager's m_CrusaderData as percentages and sends a PacketPrisonResultReq. When the matching
 * PacketPrisonResultAns arrives, OnRecivePacket opens the success or failure popup, or ends the
 * game state for a give-up, and then clears the pending result.
 */
using UnityEngine;
using Net;
using System.Collections.Generic;

class CrusadeDungeonUI : DungeonUI
{
	/// <summary>
	/// None (-1) means no outcome is pending. OnRecivePacket returns the field to None after the
	/// server answers, and Open checks it to see whether a request is still outstanding.
	/// </summary>
	enum CrusadeResult
	{
		None = -1,
		Failed,
		Success,
		GiveUP
	}
	/// <summary>
	/// Set by the first OnResult call and not cleared anywhere in this class, so only the first
	/// ending is recorded and sent. A later success, fail or give-up still overwrites
	/// mCrusadeResult, which is what OnRecivePacket then acts on.
	/// </summary>
	private bool AlreadyResult = false;

	private CrusadeResult mCrusadeResult = CrusadeResult.None;

	public override void Init()
	{
		base.Init();

		//Set HP
		float playerHpPercent = gamemanager.Instance.m_CrusaderData.characterHP * 0.01f;
		if (playerHpPercent < 0) playerHpPercent = 0;
		if (playerHpPercent > 1) playerHpPercent = 1;
		mHPTextureUI.value = playerHpPercent;

		// Only timed runs show the clock. The label is looked up only while mTimer is unset and
		// only if the Time node exists in this layout; untimed runs hide the whole Time node.
		if (DungeonManager.isTimout)
		{
			if (mTimer == null && transform.FindChild("Top/Ani_5/Time") != null)
			{
				mTimer = transform.FindChild("Top/Ani_5/Time/Lab_Time").GetComponent<UILabel>();
				mTimer.gameObject.SetActive(true);
			}
		}
		else
		{
			if (transform.FindChild("Top/Ani_5/Time") != null)
				transform.FindChild("Top/Ani_5/Time").gameObject.SetActive(false);
		}
	}

	public override void Open()
	{
		// While an outcome is pending and OnResult has already sent it, reopening this UI builds
		// and sends the request again from the values now stored in m_CrusaderData, not from the
		// live actors. The three branches fill the packet the same way and differ only in isClear.
		if (mCrusadeResult != CrusadeResult.None)
		{
			if (AlreadyResult)
			{
				switch (mCrusadeResult)
				{
					case CrusadeResult.Success:
						PacketPrisonResultReq packetsucess = new PacketPrisonResultReq();

						packetsucess.Floor = (byte)NetDataManager.Instance.SelectDungeonFloor;
						packetsucess.isClear = 1;
						// Stored HP values are percentages of at most 100, so rounding up fits in
						// a byte; 41.3 becomes 42, and any value above 0 is reported as at least
						// 1.
						packetsucess.Enemy1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[0]);
						packetsucess.Enemy2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[1]);
						packetsucess.Enemy3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[2]);
						packetsucess.Enemy4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[3]);
						packetsucess.Enemy5HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[4]);
						packetsucess.Partner1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[0]);
						packetsucess.Partner2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[1]);
						packetsucess.Partner3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[2]);
						packetsucess.Partner4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[3]);
						packetsucess.Partner1IDX = gamemanager.Instance.m_CrusaderData.petIDX[0];
						packetsucess.Partner2IDX = gamemanager.Instance.m_CrusaderData.petIDX[1];
						packetsucess.Partner3IDX = gamemanager.Instance.m_CrusaderData.petIDX[2];
						packetsucess.Partner4IDX = gamemanager.Instance.m_CrusaderData.petIDX[3];
						packetsucess.PlayerIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
						packetsucess.PlayerHP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.characterHP);

						Networker.Instance.mIOCPClient.send(packetsucess, false);
						break;
					case CrusadeResult.Failed:
						PacketPrisonResultReq packetfild = new PacketPrisonResultReq();

						packetfild.Floor = (byte)NetDataManager.Instance.SelectDungeonFloor;
						packetfild.isClear = 0;
						packetfild.Enemy1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[0]);
						packetfild.Enemy2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[1]);
						packetfild.Enemy3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[2]);
						packetfild.Enemy4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[3]);
						packetfild.Enemy5HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[4]);
						packetfild.Partner1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[0]);
						packetfild.Partner2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[1]);
						packetfild.Partner3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[2]);
						packetfild.Partner4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[3]);
						packetfild.Partner1IDX = gamemanager.Instance.m_CrusaderData.petIDX[0];
						packetfild.Partner2IDX = gamemanager.Instance.m_CrusaderData.petIDX[1];
						packetfild.Partner3IDX = gamemanager.Instance.m_CrusaderData.petIDX[2];
						packetfild.Partner4IDX = gamemanager.Instance.m_CrusaderData.petIDX[3];
						packetfild.PlayerIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
						packetfild.PlayerHP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.characterHP);

						Networker.Instance.mIOCPClient.send(packetfild, false);
						break;
					case CrusadeResult.GiveUP:
						PacketPrisonResultReq packetgiveup = new PacketPrisonResultReq();

						packetgiveup.Floor = (byte)NetDataManager.Instance.SelectDungeonFloor;
						// Giving up marks the floor not cleared, matching what OnResult sends.
						packetgiveup.isClear = 0;
						packetgiveup.Enemy1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[0]);
						packetgiveup.Enemy2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[1]);
						packetgiveup.Enemy3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[2]);
						packetgiveup.Enemy4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[3]);
						packetgiveup.Enemy5HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[4]);
						packetgiveup.Partner1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[0]);
						packetgiveup.Partner2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[1]);
						packetgiveup.Partner3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[2]);
						packetgiveup.Partner4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[3]);
						packetgiveup.Partner1IDX = gamemanager.Instance.m_CrusaderData.petIDX[0];
						packetgiveup.Partner2IDX = gamemanager.Instance.m_CrusaderData.petIDX[1];
						packetgiveup.Partner3IDX = gamemanager.Instance.m_CrusaderData.petIDX[2];
						packetgiveup.Partner4IDX = gamemanager.Instance.m_CrusaderData.petIDX[3];
						packetgiveup.PlayerIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
						packetgiveup.PlayerHP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.characterHP);

						Networker.Instance.mIOCPClient.send(packetgiveup, false);
						break;
				}
			}
		}
		// The base Open runs in every case, after the optional resend.
		base.Open();
	}

	public override void OnTranslation()
	{
		transform.FindChild("Top_Right/Ani_1/Mission0/Lab_Mission").GetComponent<UILabel>().text = BiLocalization.Get(117199);
		transform.FindChild("Bottom/Ani_4/Box_Bot3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100809);

		transform.FindChild("Top/Ani_5/EnemyHpPanel/LabelPanel/Name").GetComponent<UILabel>().text = BiLocalization.Get(100810);
	}

	public override void PartnerImageSet()
	{
		// UpdateHPUI swaps each partner portrait between these two shaders, using gray once that
		// partner's HP reaches 0.
		mPetDieShader = Shader.Find("Unlit/Transparent Gray");
		mPetDefaultShader = Shader.Find("Unlit/Transparent");

		// Here the list index i picks both the Partner UI node and petHp[i], while UpdateHPUI and
		// OnResult match partners to slots by IDX. An index with no matching UI node is skipped.
		for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
		{
			Transform tr = transform.FindChild("Top_Left/Ani_0/Model0/Partner"+i.ToString());
			if (tr == null)
				continue;
			UITexture tex = tr.FindChild("Texture").GetComponent<UITexture>();
			// An empty list entry shows the placeholder icon with an empty bar and blank grade and
			// level.
			if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
			{
				tex.mainTexture = LoadTexture("Icon/NoneIcon");
				tr.FindChild("HP").GetComponent<UISlider>().value = 0;
				tr.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
				tr.FindChild("Lab_Lev").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				PetData petData = DataLoader.m_PetDataList.GetData(gamemanager.Instance.localplayer.m_lstPet[i].code);
				// A pet code with no data entry gets the placeholder icon and an empty bar, but
				// its grade and level labels keep whatever they showed before.
				if (petData == null)
				{
					tex.mainTexture = LoadTexture("Icon/NoneIcon");
					tr.FindChild("HP").GetComponent<UISlider>().value = 0;
					continue;
				}

				float petHpPercent = 0;
				// petHp holds percentages, so 40 shows as 0.4 on the bar, clamped to 0..1.
				petHpPercent = gamemanager.Instance.m_CrusaderData.petHp[i]  * 0.01f;
				if (petHpPercent < 0) petHpPercent = 0;
				if (petHpPercent > 1) petHpPercent = 1;

				tex.mainTexture = LoadTexture("Icon/" + petData.iconFileName);
				tr.FindChild("HP").GetComponent<UISlider>().value = petHpPercent;

				tr.FindChild("Lab_Lev").GetComponent<UILabel>().text = gamemanager.Instance.localplayer.m_lstPet[i].Lv.ToString();
				tr.FindChild("Grade").GetComponent<UISprite>().spriteName = gamemanager.Instance.GetSpriteNameByGrade(petData.Grade);
			}
		}
	}

	public void OnSucessOpen()
	{
		BiSingleton<UIMgr>.Instance.OpenPopUp("UnderDungeonSuccessPopupUI", true);

		// Success also runs the UnderDungeonClear entry of the saved day data through the
		// achievement check and saves it straight away.
		dayInfo tempInfo = AchivementManager.Instance.LoadDayData();
		tempInfo.UnderDungeonClear = AchivementManager.Instance.CheckAchieveComplete(171, tempInfo.UnderDungeonClear, 0);
		AchivementManager.Instance.SaveDayData(tempInfo, true);
	}

	public void OnFailedOpen()
	{
		BiSingleton<UIMgr>.Instance.OpenPopUp("UnderDungeonFailedPopupUI", true);
	}

	public override void Loop()
	{
		UpdateTimer();

		UpdateChatting();
		ReSetBuffIcon();

		PostionCoolTimeCheck();
	}

	/// <summary>
	/// Refreshes partner bars and portraits from the live pet actors, not from m_CrusaderData. Each
	/// non-zero petIDX entry is a slot. The pet whose script m_IDX equals that entry drives the
	/// node named Partner plus the slot index, so a match for petIDX[2] updates Partner2 wherever
	/// the pet sits in m_lstPet.
	/// </summary>
	public void UpdateHPUI()
	{
		//Update Player hp
		float playerHpPercent = 0;

		if (gamemanager.Instance.localplayer.m_fullhp > 0)
		{
			playerHpPercent = gamemanager.Instance.localplayer.m_hp / gamemanager.Instance.localplayer.m_fullhp;
		}
		if (playerHpPercent < 0) playerHpPercent = 0;
		if (playerHpPercent > 1) playerHpPercent = 1;

		//Update pet hp
		for (int idx = 0; idx < gamemanager.Instance.m_CrusaderData.petIDX.Length; ++idx)
		{
			// A zero IDX marks an unused partner slot.
			if (gamemanager.Instance.m_CrusaderData.petIDX[idx] == 0)
				continue;

			for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
			{
				if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
					continue;
				if (gamemanager.Instance.localplayer.m_lstPet[i].script == null)
					continue;

				if (gamemanager.Instance.localplayer.m_lstPet[i].script.m_IDX == gamemanager.Instance.m_CrusaderData.petIDX[idx])
				{
					string petBarName = "Top_Left/Ani_0/Model0/Partner" + idx.ToString();

					Transform tr = transform.FindChild(petBarName);
					if (tr == null)
						continue;
					UISlider barUISlider = tr.FindChild("HP").GetComponent<UISlider>();
					float barvalue = gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp / gamemanager.Instance.localplayer.m_lstPet[i].script.m_fullhp;
					if (barvalue < 0) barvalue = 0;
					if (barvalue > 1) barvalue = 1;
					barUISlider.value = barvalue;

					UITexture partnerTexturUI = tr.FindChild("Texture").GetComponent<UITexture>();
					// The shader is reassigned only when it differs, going gray at 0 HP or below
					// and back to normal once the partner has HP again.
					if (gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp <= 0)
					{
						if (partnerTexturUI.shader != mPetDieShader)
							partnerTexturUI.shader = mPetDieShader;
					}
					else
					{
						if (partnerTexturUI.shader != mPetDefaultShader)
							partnerTexturUI.shader = mPetDefaultShader;
					}
				}
			}
		}
	}

	/// <summary>
	/// UpdateHPUI runs first so the bars show the final state before they are hidden and the game
	/// UI is reset.
	/// </summary>
	private void OnResult()
	{
		///// 끝났을 때
		if (AlreadyResult == false)
		{
			UpdateHPUI();

			// Set before any further work, so an ending event that arrives later is ignored.
			AlreadyResult = true;
			hpBarHideOn = true;

			StartCoroutine(HpBarHide());

			ResetGameUI(false);

			// A give-up skips the snapshot, so the request carries whatever HP values
			// m_CrusaderData already held.
			if (mCrusadeResult != CrusadeResult.GiveUP)
			{
				List<Actor> enemyList = BiSingleton<ZoneMng>.Instance.GetAllZoneMonster();

				// All enemy slots are zeroed first, so an enemy that is no longer in the zone is
				// reported with 0 HP.
				for (int i = 0; i < gamemanager.Instance.m_CrusaderData.enemyCode.Length; ++i )
				{
					gamemanager.Instance.m_CrusaderData.enemyHP[i] = 0;
				}

				for (int i = 0; i < enemyList.Count; ++i)
				{
					// Each zone monster is read as a Pet. Its passives and buffs are cleared, its
					// m_IDX picks the enemyHP slot, and its HP is stored as a percentage capped at
					// 100.
					Pet pet = enemyList[i] as Pet;
					pet.ClearPassiveSkill();
					pet.CleraBuffAll();
					float playerHpPercent = pet.m_hp / pet.m_fullhp;
					gamemanager.Instance.m_CrusaderData.enemyHP[pet.m_IDX] = Mathf.Min(playerHpPercent * 100, 100);
				}

				float playerHpPercent_2 = 0;

				// If full HP is not positive, the player is stored as 0 and keeps its passives and
				// buffs; otherwise these are cleared before the ratio is taken.
				if (gamemanager.Instance.localplayer.m_fullhp > 0)
				{
					gamemanager.Instance.localplayer.ClearPassiveSkill();
					gamemanager.Instance.localplayer.CleraBuffAll();
					playerHpPercent_2 = gamemanager.Instance.localplayer.m_hp / gamemanager.Instance.localplayer.m_fullhp;
				}
				gamemanager.Instance.m_CrusaderData.characterHP = Mathf.Min(playerHpPercent_2 * 100, 100);

				// Partners are matched to slots by IDX as in UpdateHPUI, and the search stops at
				// the first match. A slot with no matching live pet keeps its earlier petHp value.
				for (int idx = 0; idx < gamemanager.Instance.m_CrusaderData.petIDX.Length; ++idx)
				{
					if (gamemanager.Instance.m_CrusaderData.petIDX[idx] == 0)
						continue;

					for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; ++i)
					{
						if (gamemanager.Instance.localplayer.m_lstPet[i] == null)
							continue;
						if (gamemanager.Instance.localplayer.m_lstPet[i].script == null)
							continue;

						if (gamemanager.Instance.localplayer.m_lstPet[i].script.m_IDX == gamemanager.Instance.m_CrusaderData.petIDX[idx])
						{
							// 상태이상 풀림
							gamemanager.Instance.localplayer.m_lstPet[i].script.ClearPassiveSkill();
							gamemanager.Instance.localplayer.m_lstPet[i].script.CleraBuffAll();
							float barvalue = gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp / gamemanager.Instance.localplayer.m_lstPet[i].script.m_fullhp;
							gamemanager.Instance.m_CrusaderData.petHp[idx] = Mathf.Min(barvalue * 100, 100);
							break;
						}
					}
				}
			}

			PacketPrisonResultReq packet = new PacketPrisonResultReq();

			packet.Floor = (byte)NetDataManager.Instance.SelectDungeonFloor;
			// Only Success reports a clear; Failed and GiveUP both send 0.
			packet.isClear = mCrusadeResult == CrusadeResult.Success ? (byte)1 : (byte)0;
			packet.Enemy1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[0]);
			packet.Enemy2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[1]);
			packet.Enemy3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[2]);
			packet.Enemy4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[3]);
			packet.Enemy5HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.enemyHP[4]);
			packet.Partner1HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[0]);
			packet.Partner2HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[1]);
			packet.Partner3HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[2]);
			packet.Partner4HP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.petHp[3]);
			packet.Partner1IDX = gamemanager.Instance.m_CrusaderData.petIDX[0];
			packet.Partner2IDX = gamemanager.Instance.m_CrusaderData.petIDX[1];
			packet.Partner3IDX = gamemanager.Instance.m_CrusaderData.petIDX[2];
			packet.Partner4IDX = gamemanager.Instance.m_CrusaderData.petIDX[3];
			packet.PlayerIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			packet.PlayerHP = (byte)Mathf.CeilToInt(gamemanager.Instance.m_CrusaderData.characterHP);

			Networker.Instance.mIOCPClient.send(packet, false);
			
		}
	}

	/// <summary>
	/// The result is set before OnResult so both the request and the later popup use it; all other
	/// events are passed to DungeonUI.
	/// </summary>
	public override void OnRecvEvent(string eventName, object param, object param2)
	{
		switch (eventName)
		{
			case "INGAME_OnSucess":
				mCrusadeResult = CrusadeResult.Success;
				OnResult();
				break;
			case "INGAME_OnFail":
				mCrusadeResult = CrusadeResult.Failed;
				OnResult();
				break;
			default:
				base.OnRecvEvent(eventName, param, param2);
				break;
		}
	}

	/// <summary>
	/// Every button of the confirm popup restores time scale 1, but only OK gives up and ends the
	/// run through OnResult.
	/// </summary>
	protected override void GoTown(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			gamemanager.Instance.OnTimeScale(1f, true);

			mCrusadeResult = CrusadeResult.GiveUP;
			OnResult();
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

	protected override void ResetPostionCount()
	{
		base.ResetPostionCount();
	}

	/// <summary>
	/// Left empty, so the base quest setup does not run for this UI.
	/// </summary>
	protected override void InitQuestInfo()
	{
	}

	public override void OnRecivePacket(int packet)
	{
		// Only the answer to the result request is handled here, and every packet, this one
		// included, still goes on to the base handler.
		if (PacketPrisonResultAns.getid() == packet)
		{
			// None matches no case, so an answer that arrives with nothing pending only resets the
			// field.
			switch (mCrusadeResult)
			{
				case CrusadeResult.Success:
					OnSucessOpen();
					break;
				case CrusadeResult.Failed:
					OnFailedOpen();
					break;
				case CrusadeResult.GiveUP:
					// A give-up opens no popup; it restores normal time scale and moves the
					// dungeon straight to the End state.
					gamemanager.Instance.OnTimeScale(1f, true);
					DungeonManager.SetGameState(E_GAME_STATE.End);
					break;
			}
			mCrusadeResult = CrusadeResult.None;
		}

		base.OnRecivePacket(packet);
	}
}
