/*
 * Drives a five-slot card screen: cards from the player's owned list are dragged out of a paged
 * inventory and dropped on a slot, each equipped slot counts down to an end time, and a finished
 * slot offers a reward button. On open, RequestList sends one request at a time, and each matching
 * answer in OnRecivePacket calls it again, so the item lists, the owned-card list and the equipped
 * list arrive in that order. The equipped-list answer rebuilds every slot through OnInCard, which
 * stores an end time in tempBoxData and lets OnResetTime redraw the countdowns. All slot visuals
 * go through BoxReset, and the drop check reads back the name label it writes to tell free slots
 * from used ones. In tutorial mode the network is skipped and local data is edited to imitate the
 * server answers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Net;

internal class HallowUI : GamePopupUI
{

    /// <summary>
    /// Display states that BoxReset can give a slot: empty, counting down, finished with a reward,
    /// locked, and offering the fast-finish button.
    /// </summary>
    private enum BoxState
    {

        None = 0,
        DisCount = 1,
        Clear = 2,
        Lock = 3,
        FastClear = 4,
    }

    private bool pageMoveDoing  = false;

    /// <summary>
    /// Current and last page for CardMoving; nowPage runs from 1 to maxPage, and each step moves
    /// the list panel 600 units.
    /// </summary>
    private int nowPage;
    private int maxPage;

    private HallowItemInventory mcurrentInventory;

    /// <summary>
    /// boxOBJList holds the five slot objects halidom0 to halidom4 by slot index. OnBoxLock holds
    /// one locked flag per slot and must have five entries before BoxSet runs, because ResetEQList
    /// indexes it.
    /// </summary>
    private List<GameObject> boxOBJList = new List<GameObject>();
    private List<bool> OnBoxLock        = new List<bool>();
    /// <summary>
    /// onBoxArea[i] is true while the dragged image lies inside drop sprite boxArea[i]; AreaOBJSet
    /// rebuilds both lists with one entry per child of BoxArea.
    /// </summary>
    private List<bool> onBoxArea        = new List<bool>();
    private List<UISprite> boxArea      = new List<UISprite>();

    private UITexture dragImage;
    private bool onInven        = false;

    private Camera cam;
    
    /// <summary>
    /// selectBoxIndex is the 0-based drop slot, selectCardIndex is the index into
    /// moncardGetUserList across all pages, and selectResultIndex is the slot whose reward was
    /// clicked.
    /// </summary>
    private int selectBoxIndex;
    private int selectCardIndex;
    private int selectResultIndex;

    /// <summary>
    /// These flags mark that the owned-card list and the equipped list have been answered, so
    /// RequestList moves on to its next request.
    /// </summary>
    private bool requestGetMoncard = false;
    private bool requestEQMoncard = false;

    /// <summary>
    /// Countdown data keyed by slot index, present only for slots that hold an equipped card;
    /// OnResetTime walks it to update the labels.
    /// </summary>
    private Dictionary<int, TempBoxData> tempBoxData = new Dictionary<int, TempBoxData>();
    private int selectRemoveIndex = -1;
    private int selectFastIndex = -1;

    /// <summary>
    /// In tutorial mode this lets OnResetTime put the countdown into the fast-finish state only
    /// once, until ChangePopup clears it again.
    /// </summary>
    private bool TutorialFirstSet   = false;

    public override bool IsFullUI()
    {
        return true;
    }

    public override void Init()
    {

        // The tutorial allows six cards, which under BoxLockCheck's rule leaves none of the five
        // slots locked.
        if (TutorialManager.Instance.bTutorialMode)
        {
            NetDataManager.Instance.iMoncardMax = 6;
        }

        // All five slots start unlocked; the real lock flags come from BoxLockCheck once the
        // owned-card list arrives.
        OnBoxLock.Clear();

        for (int count = 0; count < 5; count++)
        {
            OnBoxLock.Add(false);
        }

        // BoxSet must run after OnBoxLock is filled, because it draws each slot through
        // ResetEQList.
        BoxSet();

        BtnSet();
        InitInventory();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();

        //Title
        if(this.transform.FindChild("Title/Label") != null)
        {
            this.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100887);
        }

        //Asset
        this.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        this.transform.FindChild("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201135);

        //Box
        for (int i = 0; i < boxOBJList.Count; i++)
        {
            boxOBJList[i].transform.FindChild("Btn_Reward/Lab_Get").GetComponent<UILabel>().text = BiLocalization.Get(100614);
            boxOBJList[i].transform.FindChild("Ongoing/Lab_Ongoing").GetComponent<UILabel>().text = BiLocalization.Get(201313);

            boxOBJList[i].transform.FindChild("Btn_Fast/Lab_Get").GetComponent<UILabel>().text = BiLocalization.Get(201319);
        }
    }

    public void InitInventory()
    {
        // Press and drag events from the inventory grid are routed to DoingPress and DoingDrag,
        // which run the drag-and-drop onto slots.
        GameObject inventory = transform.FindChild("Itembox2").gameObject;
        mcurrentInventory = inventory.AddComponent<HallowItemInventory>();
        
        mcurrentInventory.onSelectedItem += DoingPress;
        mcurrentInventory.onDragItem += DoingDrag;
    }

    public override void Open()
    {
        // Tutorial data is already local, so every slot is drawn straight from moncardEQList and
        // no requests are sent.
        if (TutorialManager.Instance.bTutorialMode)
        {
            for (int i = 0; i < 5; i++)
            {
                OnInCard(i);
            }

            if (TutorialManager.Instance.Step == 12)
            {
                mcurrentInventory.Reset();
            }
        }
        else
        {
            // RequestList returns false only when all four lists are present; in that case no
            // answer will refresh the inventory, so it is reset here.
            if (!this.RequestList())
            {
                mcurrentInventory.Reset();
            }
        }
        // The drop areas and the camera are fetched again on every open, before base.Open runs.
        AreaOBJSet();
        base.Open();
    }

    /// <summary>
    /// Draws a slot that has no equipped card as locked or empty, based on its OnBoxLock flag.
    /// </summary>
    private void ResetEQList(int index)
    {
        if (OnBoxLock[index])
        {
            BoxReset(BoxState.Lock, index);
        }
        else
        {
            BoxReset(BoxState.None, index);
        }
    }

    /// <summary>
    /// Packets are told apart by their id, and each list answer either asks RequestList for the
    /// next missing list or redraws the slots.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (PacketInventoryItemListAns.getid() == packet)
        {
            this.RequestList();
        }
        else if(PacketMoncardGetListAns.getid() == packet)
        {
            // Once the owned-card list is in, the locks are recomputed from iMoncardMax, the
            // inventory is redrawn, and the chain continues to the equipped-list request.
            requestGetMoncard = true;
            BoxLockCheck();
            mcurrentInventory.Reset();
            this.RequestList();
        }
        else if (PacketMoncardEQListAns.getid() == packet)
        {
            requestEQMoncard = true;

            // The equipped list is the last link in the chain, so every slot is redrawn from it
            // and RequestList is not called again.
            for (int i = 0; i < 5; i++)
            {
                OnInCard(i);
            }
        }
        else if (PacketMoncardGetRewardAns.getid() == packet)
        {
            // When a reward is taken, a message is shown whose OK button continues the tutorial
            // step. Outside the tutorial, mail and the equipped list are also requested so the
            // slots are redrawn from the server's answer.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(
                BiLocalization.Get(100485),
                this.TutorialHallowSuccess
                );

            if (TutorialManager.Instance.bTutorialMode) return;
            
            Net.PacketMailListReq packetMailListReq = new Net.PacketMailListReq();
            Networker.Instance.mIOCPClient.send(packetMailListReq, false);

            Net.PacketMoncardEQListReq req = new PacketMoncardEQListReq();
            Networker.Instance.mIOCPClient.send(req, false);
        }
    }
    
    void OnDestroy()
    {
        dragImage = null;
    }

    /// <summary>
    /// Sends at most one request, for the first missing piece in this order: item list type 1, item
    /// list type 3, owned cards, then equipped cards. It returns true when a request was sent. For
    /// example, with both item lists cached and no card list yet, only PacketMoncardGetListReq goes
    /// out.
    /// </summary>
    private bool RequestList()
    {

        if(!NetDataManager.Instance.item.ContainsKey(1))
        {
            PacketInventoryItemListReq packet       = new PacketInventoryItemListReq();
            packet.CharacterIDX                     = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet.type                             = 1;
            Networker.Instance.mIOCPClient.send(packet, false);
            return true;
        }

        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq packet       = new PacketInventoryItemListReq();
            packet.CharacterIDX                     = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet.type                             = 3;
            Networker.Instance.mIOCPClient.send(packet, false);
            return true;
        }

        if (!requestGetMoncard)
        {
            PacketMoncardGetListReq req             = new PacketMoncardGetListReq();
            Networker.Instance.mIOCPClient.send(req, false);
            return true;
        }

        if (!requestEQMoncard)
        {
            PacketMoncardEQListReq req              = new PacketMoncardEQListReq();
            Networker.Instance.mIOCPClient.send(req, false);
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Redraws the countdown of every slot in tempBoxData; the same three-entry timer array is
    /// reused for each slot.
    /// </summary>
    public override void OnResetTime()
    {
        string[] timer                  = new string[3];

        foreach (KeyValuePair<int, TempBoxData> data in tempBoxData)
        {

            //튜토리얼에서는 시간을 짧게
            if (TutorialManager.Instance.bTutorialMode)
            {
                // Only the first slot in the dictionary is handled, and only once: it shows one
                // second left and the fast-finish button.
                if (!TutorialFirstSet)
                {
                    TutorialFirstSet = true;

                    BoxTimeReset(data.Value.count, "00:00:01");

                    BoxReset(BoxState.FastClear, data.Value.count);
                }
            }
            else
            {
                // The remaining time is the end time minus now; a negative span means the cooldown
                // is over, so the slot shows its reward button.
                TimeSpan diffTime = data.Value.time - DateTime.Now;
                if (diffTime.Ticks < 0)
                {
                    BoxReset(BoxState.Clear, data.Value.count);
                }
                else
                {
                    // Hours, minutes and seconds are padded to two digits: a value below 10 gives
                    // 0 when divided by 10 and gets a leading zero. For example, 1 h 5 min 42 s
                    // becomes "01:05:42".
                    timer[0]                = diffTime.Hours.ToString();
                    timer[1]                = diffTime.Minutes.ToString();
                    timer[2]                = diffTime.Seconds.ToString();

                    for (int i = 0; i < timer.Length; i++)
                    {
                        if (int.Parse(timer[i]) / 10 == 0)
                        {
                            timer[i]        = "0" + timer[i];
                        }
                    }

                    string str              = timer[0] + ":" + timer[1] + ":" + timer[2];

                    BoxTimeReset(data.Value.count, str);
                }
            }
            
        }
    }

    void BtnSet()
    {
        // The Asset buttons are wired by SetChildBtn, and then the gem and gold buttons are routed
        // to OnClick.
        Transform Asset          = transform.FindChild("Asset");
        SetChildBtn(Asset.gameObject);

        GameObject gem           = transform.FindChild("Asset/Gem/GemButton").gameObject;
        GameObject gold          = transform.FindChild("Asset/Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(gem).onClick = OnClick;
        UIEventListenerSM.Get(gold).onClick = OnClick;
    }

    /// <summary>
    /// Rebuilds the five lock flags so that slot i is locked when i &gt;= iMoncardMax. For example,
    /// iMoncardMax 3 locks slots 3 and 4, iMoncardMax 0 locks all five, and 5 or more locks none.
    /// </summary>
    private void BoxLockCheck()
    {
        OnBoxLock.Clear();

        for (int i = 0; i < 5; i++)
        {

            bool ActionOpen = false;
            if (i > NetDataManager.Instance.iMoncardMax - 1) ActionOpen = true;
            OnBoxLock.Add(ActionOpen);
        }
    }

    /// <summary>
    /// Collects halidom0 to halidom4 into boxOBJList and draws each slot. It also tags each slot's
    /// reward and fast buttons with the slot index, so OnClick can read that index back through
    /// Count.
    /// </summary>
    private void BoxSet()
    {
        Transform Itembox1      = transform.FindChild("Itembox1");

        boxOBJList.Clear();

        for (int count = 0; count < 5; count++)
        {
            Transform boxTR     = Itembox1.FindChild("halidom" + count);

            boxOBJList.Add(boxTR.gameObject);

            ResetEQList(count);

            GameObject btn_Reward   = boxTR.FindChild("Btn_Reward").gameObject;
            UIEventListenerSM.Get(btn_Reward).onClick = OnClick;
            UIEventListenerSM.Get(btn_Reward).Count = count;


            GameObject btn_Fast   = boxTR.FindChild("Btn_Fast").gameObject;
            UIEventListenerSM.Get(btn_Fast).onClick = OnClick;
            UIEventListenerSM.Get(btn_Fast).Count = count;
        }
    }

    /// <summary>
    /// Builds one drop sprite per child of BoxArea, found by the names BoxArea0, BoxArea1 and so
    /// on; all start hidden, with their flags set to false.
    /// </summary>
    private void AreaOBJSet()
    {
        dragImage       = transform.FindChild("DragOBJPanel/DragImage").GetComponent<UITexture>();

        GameObject BoxArea          = transform.FindChild("DragOBJPanel/BoxArea").gameObject;

        boxArea.Clear();
        onBoxArea.Clear();
        for (int i = 0; i < BoxArea.transform.childCount; i++)
        {
            boxArea.Add(BoxArea.transform.FindChild("BoxArea" + i).GetComponent<UISprite>());
            onBoxArea.Add(false);
            boxArea[i].gameObject.SetActive(false);
        }

        // The UI camera is used to turn the mouse position into world space during drags.
        cam             = BiSingleton<UIMgr>.Instance.currentCamera;
    }

    /// <summary>
    /// Confirm callback for the fast-finish button on slot selectFastIndex.
    /// </summary>
    void FastResultMsg(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            // In the tutorial the fast finish is free, and the slot shows its reward button at
            // once.
            if (TutorialManager.Instance.bTutorialMode)
            {
                BoxReset(BoxState.Clear, selectFastIndex);

                if (TutorialManager.Instance.Step == 12)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                return;
            }

            // This is the cost of a fast finish, the same 10 shown in the OnClick message; with
            // less cash than that, LessCashMsg offers the cash shop.
            int atg                 = 10;
            if (NetDataManager.Instance.userData.Cash < atg)
            {
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100504), LessCashMsg);
            }
        }
    }


    void LessCashMsg(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            BiSingleton<UIMgr>.Instance.OpenPopUp("CashShopUI", true);
        }
    }


    /// <summary>
    /// OK on the reward message completes tutorial step 12; outside the tutorial this callback does
    /// nothing.
    /// </summary>
    void TutorialHallowSuccess(OkPopupUI.Button button)
    {


        if (button == OkPopupUI.Button.OK && TutorialManager.Instance.bTutorialMode)
        {
            if (TutorialManager.Instance.Step == 12)
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }
        }
    }

    //클릭한 오브젝트가 무슨 컴포넌트인지 체크합니다
    public override void OnClick(GameObject go)
    {
        // For slot buttons this is the slot index that BoxSet stored.
        int btnCount            = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Reward")
        {
            selectResultIndex       = btnCount;

            // The tutorial fakes the reward answer by calling OnRecivePacket directly.
            if (TutorialManager.Instance.bTutorialMode)
            {
                OnRecivePacket(PacketMoncardGetRewardAns.getid());

                if (TutorialManager.Instance.Step == 12)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
            }
            else
            {
                PacketMoncardGetRewardReq packetMoncardGetRewardReq     = new PacketMoncardGetRewardReq();
                // The request names the equipped card by its EQCardIDX, which FindEqCard finds
                // from the slot index.
                packetMoncardGetRewardReq.EQCardIDX         = FindEqCard(selectResultIndex).EQCardIDX;
                Networker.Instance.mIOCPClient.send(packetMoncardGetRewardReq, false);
            }
        }
        else if (go.name == "Btn_Fast")
        {
            selectFastIndex = btnCount;

            if (TutorialManager.Instance.bTutorialMode)
            {
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201318), FastResultMsg);

                if (TutorialManager.Instance.Step == 12)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
            }
            else
            {
                // The fee is formatted into the confirm text, and FastResultMsg runs whichever
                // button is pressed.
                int atg               = 10;
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(string.Format(BiLocalization.Get(100505), atg), FastResultMsg);
            }
        }
        // Base click handling runs for every click, including the slot buttons handled above.
        base.OnClick(go);
    }

    /// <summary>
    /// Confirm callback that sends the same reward request as the reward button, for the slot in
    /// selectResultIndex.
    /// </summary>
    void OnClickReward(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            PacketMoncardGetRewardReq packetMoncardGetRewardReq     = new PacketMoncardGetRewardReq();
            packetMoncardGetRewardReq.EQCardIDX         = FindEqCard(selectResultIndex).EQCardIDX;
            Networker.Instance.mIOCPClient.send(packetMoncardGetRewardReq, false);
        }
    }
    
    /// <summary>
    /// Moves the card list by one page. Up goes to the next page by shifting the panel 600 units
    /// left; otherwise it goes to the previous page by shifting 600 units right. Nothing moves at
    /// page maxPage going up or at page 1 going down. The tween takes 0.5 s and then reports to
    /// this object under the name CardMovingClear.
    /// </summary>
    void CardMoving(bool Up)
    {
        float atg               = 600;

        GameObject ListPanel    = transform.FindChild("CardClipingPanel/ListPanel").gameObject;

        if (Up)
        {
            if (nowPage == maxPage) return;
            nowPage++;
            atg                 *= -1;
        }
        else
        {
            if (nowPage == 1) return;
            nowPage--;
        }

        pageMoveDoing           = true;

        Vector3 pos             = ListPanel.transform.localPosition;

        TweenPosition tw        = TweenPosition.Begin(ListPanel, 0.5f, new Vector3(pos.x + atg, pos.y, pos.z));
        tw.eventReceiver        = base.gameObject;
        tw.callWhenFinished     = "CardMovingClear";
    }
    
    /// <summary>
    /// Handles press and release on an inventory card. The card index combines page and button:
    /// with 8 items per page, page 2 and button 3 give 8*(2-1)+3 = 11.
    /// </summary>
    public void DoingPress(GameObject go, bool pressOn)
    {
        int btnCount            = UIEventListenerSM.Get(go).Count;
        selectCardIndex         = (mcurrentInventory.MaxItem_eachPage * (mcurrentInventory.curPage - 1)) + btnCount;

        if (pressOn)
        {
            Item item           = gamemanager.Instance.itemlist[NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCode];

            // Pressing shows the card icon on the drag image, placed over the pressed button, and
            // clears every drop flag so a hit left over from the last drag is not used.
            dragImage.gameObject.SetActive(true);

            BiUtil.LayerChange(dragImage.transform, "UIPopupPopup");
            
            if (item != null)
            {
                dragImage.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
            }

            for (int i = 0; i < onBoxArea.Count; i++)
			{
                onBoxArea[i]    = false;
            }

            Vector3 pos         = go.transform.position;

            dragImage.transform.position = new Vector3(
                pos.x,
                pos.y,
                pos.z);
        }
        else
        {
            // Releasing hides the drag image and the drop sprites, then acts on the first slot
            // whose drop flag DoingDrag left set; if no flag is set, nothing happens.
            dragImage.gameObject.SetActive(false);
            
            for (int i = 0; i < boxArea.Count; i++)
            {
                boxArea[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < onBoxArea.Count; i++)
            {
                if (onBoxArea[i])
                {
                    selectBoxIndex = i;
                    // A non-empty name label means the slot already holds a card, because BoxReset
                    // empties the name only in the None and Lock states.
                    if (boxOBJList[selectBoxIndex].transform.FindChild("Status/Lab_Name").GetComponent<UILabel>().text != string.Empty)
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(
                            BiLocalization.Get(100507),
                            null
                            );
                        break;
                    }
                    else if (boxOBJList[selectBoxIndex].transform.FindChild("Lock").active)
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(
                            BiLocalization.Get(100508),
                            null
                            );
                        break;
                    }
                    else
                    {

                        // Tutorial step 12 accepts only the first slot; dropping a card there also
                        // completes the step before the confirm popup opens.
                        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 12)
                        {
                            if (selectBoxIndex != 0)
                            {
                                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100509), null);
                                break;
                            }
                            else
                            {
                                TutorialManager.Instance.SendFINISHED_thisState();
                            }
                        }

                        // ChangePopup equips the card using the selectBoxIndex and selectCardIndex
                        // set above.
                        BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(
                            BiLocalization.Get(100510),
                            ChangePopup
                            );

                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Confirm callback that equips card selectCardIndex into slot selectBoxIndex.
    /// </summary>
    void ChangePopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            if (TutorialManager.Instance.bTutorialMode)
            {
                // The tutorial edits local data instead of asking the server: one copy of the card
                // is taken from the owned list, and the entry is removed when it was the last
                // copy.
                if (NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCount == 1)
                {
                    NetDataManager.Instance.moncardGetUserList.Remove(NetDataManager.Instance.moncardGetUserList[selectCardIndex]);
                }
                else
                {
                    NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCount -= 1;
                }

                mcurrentInventory.Reset();

                if (TutorialManager.Instance.Step == 12)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }

                // The equipped list is replaced by one fixed card in slot 1 with a 100 s cooldown.
                // TutorialFirstSet is cleared so that the OnResetTime run from OnInCard below puts
                // that slot into the fast-finish state.
                NetDataManager.Instance.moncardEQList.Clear();
                MoncardEQList data      = new MoncardEQList();
                data.EQCardIDX          = 0;
                data.CardCode           = 500115;
                data.Slot               = 1;
                data.CoolTimeSec        = 100;
                NetDataManager.Instance.moncardEQList.Add(data);

                TutorialFirstSet        = false;

                for (int i = 0; i < 5; i++)
                {
                    OnInCard(i);
                }
                
                    return;
            }

            // Slots are 1-based on the server, so slot index 0 is sent as 1. The equipped-list
            // request follows, so its answer redraws all slots.
            PacketMoncardEQUIPReq moncardEQUIPReq                  = new PacketMoncardEQUIPReq();
            moncardEQUIPReq.CardIDX                     = NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardIDX;
            moncardEQUIPReq.Slot                        = (byte)(selectBoxIndex + 1);
            Networker.Instance.mIOCPClient.send(moncardEQUIPReq, false);

            PacketMoncardEQListReq packet               = new PacketMoncardEQListReq();
            Networker.Instance.mIOCPClient.send(packet, false);

            // The owned list is updated locally without waiting for an answer: a last copy removes
            // the entry, and otherwise the count drops by one.
            if (NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCount == 1)
            {
                NetDataManager.Instance.moncardGetUserList.Remove(NetDataManager.Instance.moncardGetUserList[selectCardIndex]);
            }
            else
            {
                NetDataManager.Instance.moncardGetUserList[selectCardIndex].CardCount -= 1;
            }
            mcurrentInventory.Reset();
        }
    }

    /// <summary>
    /// Moves the drag image to the mouse, using the origin of the UI camera's ray as the world
    /// point with z forced to 0, then recomputes the drop flags.
    /// </summary>
    private void DoingDrag(GameObject go, Vector2 value)
    {
        Ray ray                 = cam.ScreenPointToRay(Input.mousePosition);

        BiUtil.LayerChange(dragImage.transform, "UIPopupPopup");
        
        Vector3 pos             = new Vector3(ray.GetPoint(0).x, ray.GetPoint(0).y, 0);

        dragImage.transform.position    = pos;

        OnBoxAreaCheck();
    }

    /// <summary>
    /// Each drop sprite's flag follows BaseController.InOBJCheck on the drag image's local
    /// position. Several flags can be true at once, and the release acts on the lowest index.
    /// </summary>
    void OnBoxAreaCheck()
    {
        for (int i = 0; i < boxArea.Count; i++)
        {
            bool whereIs            = BaseController.InOBJCheck(dragImage.transform.localPosition, boxArea[i]);

            onBoxArea[i]            = whereIs;
        }
    }
    
    /// <summary>
    /// Draws the selected slot only when it has no countdown yet, so a running countdown is not
    /// restarted.
    /// </summary>
    void InCardDoing()
    {
        if (!tempBoxData.ContainsKey(selectBoxIndex))
        {
            OnInCard(selectBoxIndex);
        }
    }

    /// <summary>
    /// Slot indexes are 0-based here and 1-based in moncardEQList, so index 2 matches Slot 3.
    /// Returns the first match, or null when the slot is empty.
    /// </summary>
    private MoncardEQList FindEqCard(int slot)
    {
        for (int i = 0; i < NetDataManager.Instance.moncardEQList.Count; i++)
        {
            if (NetDataManager.Instance.moncardEQList[i].Slot == slot + 1)
            {
                return NetDataManager.Instance.moncardEQList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Draws one slot from the equipped list. With a card, the end time is now plus CoolTimeSec; it
    /// is stored in or replaced in tempBoxData, the slot is drawn as counting down, and OnResetTime
    /// then writes the real time or the finished state. For example, CoolTimeSec 90 at 12:00:00
    /// gives an end time of 12:01:30. Without a card, the timer entry is dropped and the slot goes
    /// back to empty or locked.
    /// </summary>
    private void OnInCard(int count)
    {
        MoncardEQList eqCard        = FindEqCard(count);
        if (eqCard != null)
        {
            if (tempBoxData.ContainsKey(count))
            {
                tempBoxData[count]      = new TempBoxData(count, DateTime.Now.AddSeconds(eqCard.CoolTimeSec), eqCard.CardCode);

            }
            else
            {
                tempBoxData.Add(count, new TempBoxData(count, DateTime.Now.AddSeconds(eqCard.CoolTimeSec), eqCard.CardCode));
            }

            BoxReset(BoxState.DisCount, eqCard.Slot - 1);

            OnResetTime();
        }
        else
        {
            if (tempBoxData.ContainsKey(count))
            {
                tempBoxData.Remove(count);
            }

            ResetEQList(count);
        }
    }
    
    #region 박스 수정 부분
    /// <summary>
    /// Writes the countdown text under Status/Lab_Count for one slot.
    /// </summary>
    private void BoxTimeReset(int boxCount, string text)
    {
        GameObject box              = boxOBJList[boxCount];
        UILabel count               = box.transform.FindChild("Status/Lab_Count").GetComponent<UILabel>();

        count.text                  = text;
    }

    /// <summary>
    /// Sets one slot's icon, its labels and the lock, ongoing, reward and fast overlays for the
    /// given state; each state shows at most one overlay.
    /// </summary>
    private void BoxReset(BoxState boxState, int boxCount)
    {
        GameObject box              = boxOBJList[boxCount];
        UITexture tex               = box.transform.FindChild("Texture").GetComponent<UITexture>();
        UILabel name                = box.transform.FindChild("Status/Lab_Name").GetComponent<UILabel>();
        UILabel clan                = box.transform.FindChild("Status/Lab_Clan").GetComponent<UILabel>();
        UILabel count               = box.transform.FindChild("Status/Lab_Count").GetComponent<UILabel>();
        GameObject _lock            = box.transform.FindChild("Lock").gameObject;
        GameObject _ongi            = box.transform.FindChild("Ongoing").gameObject;
        GameObject _reward          = box.transform.FindChild("Btn_Reward").gameObject;
        GameObject _fast            = box.transform.FindChild("Btn_Fast").gameObject;

        if (boxState == BoxState.None)
        {
            tex.mainTexture         = LoadTexture("Icon/NoneIcon");

            name.text               = string.Empty;
            count.text              = string.Empty;
            clan.text               = string.Empty;

            _lock.SetActive(false);
            _ongi.SetActive(false);
            _reward.SetActive(false);
            _fast.SetActive(false);
        }
        else if (boxState == BoxState.DisCount)
        {
            // The DisCount, FastClear and Clear states read the card code from tempBoxData, so the
            // slot must have an entry there; otherwise the Dictionary indexer throws
            // KeyNotFoundException.
            Item item                   = gamemanager.Instance.itemlist[tempBoxData[boxCount].code]; 
            if(item != null)
            {
                tex.mainTexture         = LoadTexture("Icon/" + item.iconfilename);
                name.text               = item.name;
            }
            
            // This placeholder stays until OnResetTime writes the hh:mm:ss countdown.
            count.text              = "00:00";
            clan.text               = string.Empty;

            _ongi.SetActive(true);
            _reward.SetActive(false);
            _lock.SetActive(false);
            _fast.SetActive(false);
        }
        else if (boxState == BoxState.FastClear)
        {
            Item item                   = gamemanager.Instance.itemlist[tempBoxData[boxCount].code]; 
            if(item != null)
            {
                tex.mainTexture         = LoadTexture("Icon/" + item.iconfilename);
                name.text               = item.name;
            }
            
            count.text              = string.Empty;
            clan.text               = string.Empty;

            _ongi.SetActive(false);
            _reward.SetActive(false);
            _lock.SetActive(false);
            _fast.SetActive(true);
        }
        else if (boxState == BoxState.Clear)
        {
            Item item                   = gamemanager.Instance.itemlist[tempBoxData[boxCount].code]; 
            if(item != null)
            {
                tex.mainTexture         = LoadTexture("Icon/" + item.iconfilename);
                name.text               = item.name;
            }
           
            count.text              = BiLocalization.Get(100511);
            clan.text               = string.Empty;

            _ongi.SetActive(false);
            _reward.SetActive(true);
            _lock.SetActive(false);
            _fast.SetActive(false);
        }
        else if (boxState == BoxState.Lock)
        {
            tex.mainTexture         = LoadTexture("Icon/NoneIcon");

            name.text               = string.Empty;
            count.text              = string.Empty;

            // The clan level that opens this slot is looked up by its 1-based slot number. A level
            // of 0 or less leaves the label empty, and level 4, for example, shows "ClanLv 4".
            int level               = DataLoader.m_ClanLevelList.GetHallowOpenLev(boxCount + 1);
            if (level > 0)
            {
                clan.text           = new StringBuilder().AppendFormat("ClanLv {0}", level.ToString()).ToString();
            }
            else
            {
                clan.text           = string.Empty;
            }
            _ongi.SetActive(false);
            _reward.SetActive(false);
            _lock.SetActive(true);
            _fast.SetActive(false);
        }
    }


    #endregion

}
