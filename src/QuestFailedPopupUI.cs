/*
 * Shows the dungeon failure popup: a revive-or-return panel while DungeonManager.mTimeOutTime is
 * above zero, otherwise a timeout panel, plus up to six slots for collected items. Init builds the
 * slot objects and looks up the collected item ids, and Open then fills the slots from both.
 * Revival is two-step: confirming sends PacketAccountRevivalReq, and only the answer in
 * OnRecivePacket runs onQuestFail(true), which swaps in the stored spare player and closes the
 * popup. Returning runs onQuestFail(false), which ends the game state. When continueCount is
 * positive, Open also starts an automatic retry that ends in QuestStart after the quest accept
 * answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Net;

/// <summary>
/// 퀘스트 실패진행.
/// </summary>
class QuestFailedPopupUI : UIContainer
{

    /// <summary>
    /// Slot objects found under the "Item" child; SetBtn replaces this list, and
    /// ItemImageResetReward indexes entries 0 to 5 directly, so it must hold at least six.
    /// </summary>
    List<GameObject> ItemListOBJ = new List<GameObject>();
    /// <summary>
    /// Items in the order DungeonPlayInfo.m_lstGetItem collected them; a null entry or one with id
    /// 0 leaves its slot showing the empty icon.
    /// </summary>
    List<Item> ItemList = new List<Item>();

    /// <summary>
    /// Builds buttons and slots first, then the item list, so both exist before Open reads them.
    /// </summary>
    public override void Init()
    {
        SetBtn();

        // Indexes itemlist by each collected item id; Open later fills one slot per entry, up to
        // the slot count, in the same order.
        for (int i = 0; i < DungeonPlayInfo.m_lstGetItem.Count; i++)
        {
            Item data = gamemanager.Instance.itemlist[DungeonPlayInfo.m_lstGetItem[i]];
            ItemList.Add(data);
        }
    }
    /// <summary>
    /// OnTranslation also writes Lab_Word with 201236, while SetBtn writes 201237 in the timeout
    /// case; whichever of the two runs last decides the text.
    /// </summary>
    public override void OnTranslation()
    {
        
        gamemanager.Instance.LocalizeTextSet(transform, "Status/Lab_QuestSuccess", 101016);
        gamemanager.Instance.LocalizeTextSet(transform, "Status/Lab_Item", 101018); 
        gamemanager.Instance.LocalizeTextSet(transform, "Status/Lab_Word", 201236);
        gamemanager.Instance.LocalizeTextSet(transform, "Die/Btn_Result0/Label", 101017); 
        gamemanager.Instance.LocalizeTextSet(transform, "Die/Btn_Result1/Label", 101016);
        gamemanager.Instance.LocalizeTextSet(transform, "TimeOut/Btn_Result1/Label", 101016);
    }
    /// <summary>
    /// Reports false unconditionally, so this popup cannot be closed through the generic close
    /// check.
    /// </summary>
    public override bool IsCloseEnable()
    {
        return false;
    }

    public override void Open()
    {
        AniStart();
        ItemImageResetReward();

        // Example: with continueCount 1 the delay popup opens; its close drops the count to 0, so
        // a later Open skips the retry.
        if (gamemanager.Instance.continueCount > 0)
        {
            UIContainer continueprocess = BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(100260), 2, true);
            continueprocess.onClose += OnContinuePopupClose;
        }

        base.Open();
    }

    void SetBtn()
    {
        // Both panels get button handling even though only one is made active below.
        GameObject missionblock = transform.FindChild("Die").gameObject;
        GameObject timeout = transform.FindChild("TimeOut").gameObject;

     
        SetChildBtn(missionblock);
         
        SetChildBtn(timeout);

        // A positive timer means the player died with time left and may revive; otherwise the
        // TimeOut panel, whose only localized button is Btn_Result1, is shown.
        if (DungeonManager.mTimeOutTime > 0)
        {
            missionblock.SetActive(true);
            timeout.SetActive(false);
        }
        else
        {
            timeout.SetActive(true);
            missionblock.SetActive(false);

            transform.FindChild("Status/Lab_Word").GetComponent<UILabel>().text = BiLocalization.Get(201237);
        }

        GameObject item = transform.FindChild("Item").gameObject;
        ItemListOBJ = SetChildBtnList(item, "Item");


    }
    
    /// <summary>
    /// Every object tagged Enemy must carry an Actor component; the revival path later sets the
    /// same clip with 1f instead of 0.1f.
    /// </summary>
    void AniStart()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].GetComponent<Actor>().animControler.SetInfo("attack01", 0.1f);
        }
        StartCoroutine(anidelay());
    }

    IEnumerator anidelay()
    {
        // WaitForSeconds runs on scaled time, so the sound waits longer or never plays if
        // Time.timeScale is slowed or zero.
        yield return new WaitForSeconds(5);
        BiSingleton<SoundManager>.Instance.Play(6006, null);
    }
    /// <summary>
    /// Cancel does nothing and leaves the popup open.
    /// </summary>
    void BacktownPopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            onQuestFail(false);
        }
    }

    /// <summary>
    /// Local state does not change here; the revival is applied only when PacketAccountRevivalAns
    /// arrives in OnRecivePacket.
    /// </summary>
    void ResurrectionPopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            PacketAccountRevivalReq Req = new PacketAccountRevivalReq();
            Networker.Instance.mIOCPClient.send(Req, false);
        }
    }

    public override void OnClick(GameObject go)
    {
        int EvtCnt = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Result1") // 돌아감
        {
            // When the dungeon has timed out with no time left, the player returns without a
            // confirmation popup.
            if (DungeonManager.isTimout && DungeonManager.mTimeOutTime <= 0)
            {
                onQuestFail(false);
                return;
            }

            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100261), BacktownPopup);

        }
        else if (go.name == "Btn_Result0") // 부활
        {
            // mCubicContinueCnt rises on each revival answer, so after one revival this button
            // only shows notice 201238. Example: count 0 opens the confirm popup, count 1 does
            // not.
            if (DungeonManager.mCubicContinueCnt > 0)
            {
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201238), null);
            }
            else
            {
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100262), ResurrectionPopup);
            }
        }
        else if (go.name == "Item")
        {
        }
    }

    /// <summary>
    /// Runs on the quest accept answer; it records the character's level, experience and that
    /// level's need value in DungeonPlayInfo before loading the quest's map again.
    /// </summary>
    void QuestStart()
    {
        int questid = gamemanager.Instance.currentQuest.m_questID;

        Networker.Instance.sendinitposition = false;

        UserLevel leveldata = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
        DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
        DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
        DungeonPlayInfo.m_MaxCharExp = leveldata.need;

        BiSingleton<UIMgr>.Instance.CloseAllPopup();

        // The previous scene must be saved before currentscene is overwritten with the quest's
        // map.
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
        gamemanager.Instance.m_playquestid = questid;
        string filename = "MapData/" + DataLoader.m_QuestDataList.GetData(questid).m_file;
        BiSingleton<DungeonMap>.Instance.OpenMap(filename);

        gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(questid).m_map;
        gamemanager.Instance.addscene = "DungeonMode";
        loadingscene.StartLoad();
    }

    /// <summary>
    /// Called when the delay popup from Open closes; it clears friend data, forces solo play and
    /// uses up one continue before requesting the quest again.
    /// </summary>
    void OnContinuePopupClose()
    {
        NetDataManager.Instance.frienddata = null;
        gamemanager.Instance.bSoloPlay = true;
        gamemanager.Instance.continueCount--;

        RequestPartnerInfo();
    }

    /// <summary>
    /// The reply to this request is handled in OnRecivePacket, which calls QuestStart.
    /// </summary>
    void RequestPartnerInfo()
    {
        int questid = gamemanager.Instance.currentQuest.m_questID;
        PacketQuestAcceptReq Req = new PacketQuestAcceptReq();
        Req.QuestCode = questid;
        Networker.Instance.mIOCPClient.send(Req, false);
    }

    /// <summary>
    /// Resets all six slots to an empty state and then draws each valid collected item's icon,
    /// shortened name and grade sprite.
    /// </summary>
    void ItemImageResetReward()
    {
        // Six slots are cleared to the empty icon every time; the loop below fills only as many
        // collected items as there are slots.
        for (int i = 0; i < 6; i++) //0~5번까지 슬롯정리
        {
            ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
            ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
            ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
        }

        for (int i = 0; i < ItemList.Count && i < ItemListOBJ.Count; i++)
        {
            if (ItemList[i] != null && ItemList[i].id != 0)
            {
                UITexture iconTexture = ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>();
                iconTexture.mainTexture = LoadTexture("Icon/" + ItemList[i].iconfilename);

                UISprite gradeSprite = ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>();
                string tempname = string.Empty;
                tempname = ItemList[i].name;
                // Names over six characters are cut and marked, e.g. "Longsword" (9) becomes
                // "Longsw..".
                if (tempname.Length > 6)
                {
                    string temptext = tempname.Substring(0, 6) + "..";
                    ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = temptext;
                }
                else
                {
                    ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = tempname;
                }

                gradeSprite.spriteName = gamemanager.Instance.GetSpriteNameByGrade(ItemList[i].grade);
            }
        }
    }

    /// <summary>
    /// With false, the run ends through game state End, finishing the tutorial step first if it is
    /// at EnterCheck; with true, the stored spare player replaces the dead one in place.
    /// </summary>
    public void onQuestFail(bool reswapn)
    {
        // Relies on Unity's object bool conversion, so a destroyed or missing gamemanager stops
        // here.
        if (!gamemanager.Instance)
            return;

        if (reswapn == false)
        {
            if (TutorialManager.Instance.bTutorialMode == true && TutorialManager.Instance.Step == TutorialManager.TT_STEP.EnterCheck)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }

            DungeonManager.SetGameState(E_GAME_STATE.End);
        }
        else// 부활
        {
            if (gamemanager.Instance.localplayer)
            {
                // After the swap localplayer is the spare player and tempLocalPlayer the dead one,
                // whose position and rotation are copied before it is destroyed.
                Player temp = gamemanager.Instance.localplayer;
                gamemanager.Instance.localplayer = gamemanager.Instance.tempLocalPlayer;
                gamemanager.Instance.tempLocalPlayer = temp;


                gamemanager.Instance.localplayer.transform.position = gamemanager.Instance.tempLocalPlayer.transform.position;
                gamemanager.Instance.localplayer.transform.rotation = gamemanager.Instance.tempLocalPlayer.transform.rotation;

                for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; i++)
                {
                    if ((gamemanager.Instance.localplayer.m_lstPet[i] != null) && (gamemanager.Instance.localplayer.m_lstPet[i].script != null))
                    {
                        Pet pet = gamemanager.Instance.localplayer.m_lstPet[i].script;
                        pet.m_ParentPlayer = gamemanager.Instance.localplayer;

                        // The AI component that receives the new parent depends on
                        // TestManager.Instance.AITest.
                        if (TestManager.Instance.AITest)
                        {
                            PetAI2 petAI = pet.gameObject.GetComponent<PetAI2>();
                            petAI.parent = gamemanager.Instance.localplayer.gameObject;
                        }
                        else
                        {
                            PetAI petAI = pet.gameObject.GetComponent<PetAI>();
                            petAI.parent = gamemanager.Instance.localplayer.gameObject;
                        }
                    }
                }

                gamemanager.Instance.ChangeFriendParent(gamemanager.Instance.localplayer.gameObject);

                // Destruction must come after the transform copy and the pet and friend rebinding,
                // which still reference the dead player.
                if (gamemanager.Instance.tempLocalPlayer != null)
                {
                    GameObject.Destroy(gamemanager.Instance.tempLocalPlayer.gameObject);
                    gamemanager.Instance.tempLocalPlayer = null;
                }
                gamemanager.Instance.localplayer.gameObject.SetActive(true);
                gamemanager.Instance.localplayer.GetComponent<Player>().Reset();
                gamemanager.Instance.localplayer.GetComponent<Player>().RebirthInvisible(3);

                BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResetGameUI", true, null);
                BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gamemanager.Instance.localplayer.gameObject, BattleOBJType.player);
 
                List<GameObject> pets = BiSingleton<ZoneMng>.Instance.GetPetList();
                // Each scene pet that is not null and not in the NotCubicRebirth state is
                // re-enabled, reset and moved onto the revived player.
                for (int i = 0; i < pets.Count; i++)
                {
                    if (pets[i] == null)
                        continue;

                    //큐빅이 나는 죽고 펫은 살아나지 않아야함
                    if (pets[i].GetComponent<Pet>() != null && pets[i].GetComponent<Pet>().IsActorState(E_ACTOR_STATE.NotCubicRebirth))
                        continue;

                    pets[i].SetActive(true);
                    pets[i].GetComponent<Pet>().Reset();
                    pets[i].GetComponent<Pet>().RebirthInvisible(3);
                    pets[i].transform.position = gamemanager.Instance.localplayer.transform.position;
                    BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", pets[i], BattleOBJType.Pet);
                }

                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                for (int i = 0; i < enemies.Length; i++)
                {
                    enemies[i].GetComponent<Actor>().animControler.SetInfo("attack01", 1f);
                }

                // The timer restarts from timeOut * 60, e.g. timeOut 10 gives 600.
                DungeonManager.mTimeOutTime = gamemanager.Instance.timeOut * 60;

                BiSingleton<UIMgr>.Instance.ClosePopUp(gameObject.GetComponent<QuestFailedPopupUI>());
            }
        }

    }

    /// <summary>
    /// On the revival answer the counter, game state and AI resume are updated before
    /// onQuestFail(true) swaps the player, and time scale returns to 1 afterwards.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketAccountRevivalAns.getid() == packet)
        {
            DungeonManager.mCubicContinueCnt++;
            
            DungeonManager.SetGameState(E_GAME_STATE.Ing);
            BiSingleton<ZoneMng>.Instance.AiPause(false);
            onQuestFail(true);

            gamemanager.Instance.m_IsDungeonSuccess = false;

            gamemanager.Instance.OnTimeScale(1, true);
        }

        else if (Net.PacketQuestAcceptAns.getid() == packet)
        {
            QuestStart();
        }
 
    }
}
