/*
 * Full-screen popup for choosing a quest mode (normal, elite, challenge, daily) that opens the
 * matching quest popup. Init resets the direct-quest values on gamemanager, caches the optional
 * event icons and hides them, registers the buttons and disables the four mode buttons. It then
 * gets the quest list in one of three ways: a tutorial stub, cached NetDataManager data, or a
 * server reply that arrives through OnRecivePacket. Each way ends in AnsQuestList, which sets the
 * challenge mark and re-enables the buttons, locking elite, challenge and daily when
 * m_DicModeQuestList lacks key 2, 3 or 5. Choosing challenge with the wrong character first asks
 * to switch character through SetChallengeChar.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SelectQuestUI : GamePopupUI
{
    //이벤트 퀘스트 
    Transform ServerEventNormalIcon = null;
    Transform ServerEventEliteIcon = null;
    Transform ServerEventChallengeIcon = null;

    private static Dictionary<string, int> dicbtn_lock;
    private static Dictionary<string, int> dicbtn_open;

    #region CallBack

    /// <summary>
    /// Returns true unconditionally, so the base class always treats this popup as full-screen.
    /// </summary>
    public override bool IsFullUI()
    {
        return true;
    }

    /// <summary>
    /// The direct-quest flag, ID and grade on gamemanager are cleared every time this popup
    /// initialises.
    /// </summary>
    public override void Init()
    {
        gamemanager.Instance.m_IsDirectQuestPopup = false;
        gamemanager.Instance.m_DirectQuestID = 0;
        gamemanager.Instance.m_DirectQuestGrade = 0;

        // The elite lock overlay and its open label start hidden; EnableButtons(true) shows them
        // again when key 2 is missing from m_DicModeQuestList.
        transform.FindChild("Quest/Btn_Elite/Bg_Lock").gameObject.SetActive(false);
        transform.FindChild("Quest/Btn_Elite/Lab_Open").gameObject.SetActive(false);
        // The Event children are optional in the hierarchy, so a field stays null when its child
        // is absent, and LiveEventInfo checks for null before using it.
        if (transform.FindChild("Quest/Btn_Normal/Event") != null)
        {
            ServerEventNormalIcon = transform.FindChild("Quest/Btn_Normal/Event");
        }
        if (transform.FindChild("Quest/Btn_Elite/Event") != null)
        {
            ServerEventEliteIcon = transform.FindChild("Quest/Btn_Elite/Event");
        }
        if (transform.FindChild("Quest/Btn_Challenge/Event") != null)
        {
            ServerEventChallengeIcon = transform.FindChild("Quest/Btn_Challenge/Event");
        }
        // This must run after the three icons are cached, or it has nothing to hide.
        LiveEventInfo();
        
        BtnSet();
        // The mode buttons start with their colliders off, so none can be pressed until the quest
        // list is known; this call also refreshes the New badges.
        EnableButtons(false);

        // This may finish synchronously (tutorial or cached list) and re-enable the buttons before
        // base.Init runs, or it may only send a request whose reply arrives later in
        // OnRecivePacket.
        ReqQuestList();

        base.Init();
    }

    public override void OnTranslation()
    {
        base.OnTranslation();

        // The title labels are null-checked, but the explain and open labels below are not, so
        // those children must exist or the chained GetComponent call throws.
        if (transform.FindChild("Title/Label") != null)
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101094);
        if (transform.FindChild("Quest/Btn_Normal/Title") != null)
            transform.FindChild("Quest/Btn_Normal/Title").GetComponent<UILabel>().text = BiLocalization.Get(201290);
        if (transform.FindChild("Quest/Btn_Elite/Title") != null)
            transform.FindChild("Quest/Btn_Elite/Title").GetComponent<UILabel>().text = BiLocalization.Get(100528);
        if (transform.FindChild("Quest/Btn_Challenge/Title") != null)
            transform.FindChild("Quest/Btn_Challenge/Title").GetComponent<UILabel>().text = BiLocalization.Get(201291);
        if (transform.FindChild("Quest/Btn_Daily/Title") != null)
            transform.FindChild("Quest/Btn_Daily/Title").GetComponent<UILabel>().text = BiLocalization.Get(201389);

        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Quest/Btn_Normal/Lab_Explain").GetComponent<UILabel>().text = BiLocalization.Get(201215);
        transform.FindChild("Quest/Btn_Elite/Lab_Explain").GetComponent<UILabel>().text = BiLocalization.Get(201216);
        transform.FindChild("Quest/Btn_Elite/Lab_Open").GetComponent<UILabel>().text = BiLocalization.Get(201217);
        transform.FindChild("Quest/Btn_Challenge/Lab_Explain").GetComponent<UILabel>().text = BiLocalization.Get(201218);
        transform.FindChild("Quest/Btn_Challenge/Lab_Open").GetComponent<UILabel>().text = BiLocalization.Get(201219);
        transform.FindChild("Quest/Btn_Daily/Lab_Explain").GetComponent<UILabel>().text = BiLocalization.Get(201220);
        transform.FindChild("Quest/Btn_Daily/Lab_Open").GetComponent<UILabel>().text = BiLocalization.Get(201221);
       
        // A suffix is added only for German, so DE loads "Icon/New0_DE" and every other language
        // loads "Icon/New0".
        string tex = "New0";
        BiLocalizationLanguage lang = PackageBuildMgr.sLocalizationLanguage;
        switch (lang)
        {
            case BiLocalizationLanguage.DE: tex += "_DE"; break;
        }
        // The same New badge texture goes on the Normal, Elite and Challenge buttons; the Daily
        // button gets none here.
        transform.FindChild("Quest/Btn_Normal").FindChild("New").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/"+ tex);
        transform.FindChild("Quest/Btn_Elite").FindChild("New").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + tex);
        transform.FindChild("Quest/Btn_Challenge").FindChild("New").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + tex);
    }

    
    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name, so these cases depend on the hierarchy names
    /// staying as they are.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        string sName = go.name;

        switch (sName)
        {
            case "Btn_Normal":
                // During tutorial step 3, pressing Normal advances the tutorial state before the
                // quest popup opens.
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3) {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                // The game mode is set before the popup opens, so the opened popup sees the new
                // mode.
                gamemanager.Instance.m_eGameMode = E_GAME_MODE.DUNGEON;
                BiSingleton<UIMgr>.Instance.OpenPopUp("NormalQuestUI", _Update: true);
                break;

            case "Btn_Elite":
                gamemanager.Instance.m_eGameMode = E_GAME_MODE.ELITE;
                BiSingleton<UIMgr>.Instance.OpenPopUp("EliteQuestUI", _Update: true);
                break;

            case "Btn_Challenge":

                // Challenge opens directly only when the play character's Job equals
                // m_ChallengerCharType cast to byte; otherwise a confirm popup shows the required
                // character's name in localized text 201224, and OK runs SetChallengeChar.
                if ((byte)NetDataManager.Instance.m_ChallengerCharType == NetDataManager.Instance.playCharacter.Job)
                {
                    gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;
                    BiSingleton<UIMgr>.Instance.OpenPopUp("ChallegeQuestUI", _Update: true);
                }
                else
                {
                    StringBuilder cmd = new StringBuilder();
                    cmd.AppendFormat(BiLocalization.Get(201224), SetCharName((byte)NetDataManager.Instance.m_ChallengerCharType));
                    BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(cmd.ToString(), new OkPopupUI.OkPopUpClickOn(SetChallengeChar));
                }
                break;
            // Daily only shows a message and returns, so unlike the other cases this click never
            // reaches base.OnClick.
            case "Btn_Daily":
                 string msg = BiLocalization.Get(100513);
                 BiSingleton<UIMgr>.Instance.OpenOKPopup(msg, null);
                 return;
        }


        // Names not handled above, such as the back, gem and gold buttons, are left to the base
        // class.
        base.OnClick(go);
    }
    
    #endregion

    #region Event

    /// <summary>
    /// On "GAME_LiveEventInfo" the event icons are refreshed; every event, handled or not, is then
    /// passed to the base class.
    /// </summary>
    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "GAME_LiveEventInfo":  //이벤트 체크 후 값
                LiveEventInfo();
                break;

            default: break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }

    /// <summary>
    /// Runs only when EventChk is set, and then hides each cached event icon; with EventChk null
    /// the icons keep their current state.
    /// </summary>
    void LiveEventInfo() {
        if (NetDataManager.Instance.EventChk != null) {
            Net.EventList[] eventlist = NetDataManager.Instance.EventChk.eventList;

            if (ServerEventNormalIcon != null) {
                ServerEventNormalIcon.gameObject.SetActive(false);
            }

            if (ServerEventEliteIcon != null) {
                ServerEventEliteIcon.gameObject.SetActive(false);
            }

            if (ServerEventChallengeIcon != null) {
                ServerEventChallengeIcon.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Network

    /// <summary>
    /// Both packet IDs end in the same refresh (SetData and EnableButtons(true)); the two checks
    /// are separate ifs, not an else chain.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketDaliyQuestListReq.getid() == packet)
        {
            AnsDailyQuesttList();
        }

        if (Net.PacketQuestListReq.getid() == packet)
        {
            AnsQuestList();
        }

    }

    /// <summary>
    /// Does nothing unless the player pressed OK.
    /// </summary>
    private void SetChallengeChar(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            // m_ChallengerCharType is used as a 1-based index, e.g. type 3 selects
            // characterList[2], so it must be at least 1 and within the list.
            NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[NetDataManager.Instance.m_ChallengerCharType - 1];
            Net.PacketCharacterSelectReq packet = new Net.PacketCharacterSelectReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            // The server is told about the new play character before the local model is swapped.
            Networker.Instance.mIOCPClient.send(packet);

            // In the village the player position is saved before ChangeCharacter is called with
            // false; in the lobby it is called with true; anywhere else the model is not changed
            // here.
            if (gamemanager.Instance.IsVillage())
            {
                gamemanager.Instance.SavePlayerPos();
                gamemanager.Instance.ChangeCharacter(NetDataManager.Instance.m_ChallengerCharType - 1, false);
            }
            else if (gamemanager.Instance.IsLobby())
            {
                gamemanager.Instance.ChangeCharacter(NetDataManager.Instance.m_ChallengerCharType - 1, true);
            }

            gamemanager.Instance.bLobbyInit = true;

            gamemanager.Instance.m_eGameMode = E_GAME_MODE.CHALLENGE;


            // The challenge popup opens only after the character switch and mode change above.
            BiSingleton<UIMgr>.Instance.OpenPopUp("ChallegeQuestUI", _Update: true);
        }
    }

    /// <summary>
    /// Same switch flow as SetChallengeChar, but indexed by DailyCharType (1-based), setting
    /// TODADYDUNGEON mode and opening OneDayQuestUI.
    /// </summary>
    private void SetDailyQuestChar(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[NetDataManager.Instance.DailyCharType - 1];
            Net.PacketCharacterSelectReq packet = new Net.PacketCharacterSelectReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet);

            if (gamemanager.Instance.IsVillage())
            {
                gamemanager.Instance.SavePlayerPos();
                gamemanager.Instance.ChangeCharacter(NetDataManager.Instance.DailyCharType - 1, false);
            }
            else if (gamemanager.Instance.IsLobby())
            {
                gamemanager.Instance.ChangeCharacter(NetDataManager.Instance.DailyCharType - 1, true);
            }

            gamemanager.Instance.bLobbyInit = true;

            gamemanager.Instance.m_eGameMode = E_GAME_MODE.TODADYDUNGEON;


            BiSingleton<UIMgr>.Instance.OpenPopUp("OneDayQuestUI", _Update: true);
        }
    }

    #endregion

    #region Func

    /// <summary>
    /// Back is registered through SetBtnOBJ, the gem and gold buttons send their clicks to OnClick,
    /// and every child of "Quest" is registered through SetChildBtn so the mode buttons reach
    /// OnClick.
    /// </summary>
    private void BtnSet()
    {
        Transform Btn_Back = transform.FindChild("Asset/Btn_Back");
        SetBtnOBJ(Btn_Back.gameObject, Btn_Back.name, 0);

        Transform Gem = transform.FindChild("Asset/Gem/GemButton");
        Transform Gold = transform.FindChild("Asset/Gold/GoldButton");
        UIEventListenerSM.Get(Gem.gameObject).onClick = OnClick;
        UIEventListenerSM.Get(Gold.gameObject).onClick = OnClick;

        SetChildBtn(transform.FindChild("Quest").gameObject);
    }

    /// <summary>
    /// All four mode colliders take the given state; the lock rules below apply only when enabling.
    /// </summary>
    private void EnableButtons(bool Enable)
    {
        transform.FindChild("Quest/Btn_Normal").gameObject.GetComponent<BoxCollider>().enabled = Enable;
        transform.FindChild("Quest/Btn_Elite").gameObject.GetComponent<BoxCollider>().enabled = Enable;
        transform.FindChild("Quest/Btn_Challenge").gameObject.GetComponent<BoxCollider>().enabled = Enable;
        transform.FindChild("Quest/Btn_Daily").gameObject.GetComponent<BoxCollider>().enabled = Enable;

        // New badges are set first, so the locked branches below can hide the elite and challenge
        // badges again.
        NewIconByQuest();
        if (Enable)
        {
            // Keys 2, 3 and 5 of m_DicModeQuestList gate elite, challenge and daily. After the
            // tutorial stub only key 1 exists, so all three are locked.
            if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(2))
            {
                transform.FindChild("Quest/Btn_Elite/Bg_Lock").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Elite/Lab_Open").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Elite").GetComponent<Collider>().enabled = true;

            }
            else
            {
                transform.FindChild("Quest/Btn_Elite/Bg_Lock").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Elite/Lab_Open").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Elite").GetComponent<Collider>().enabled = false;
                transform.FindChild("Quest/Btn_Elite").FindChild("New").gameObject.SetActive(false);
            }

            if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(3))
            {
                transform.FindChild("Quest/Btn_Challenge/Bg_Lock").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Challenge/Lab_Open").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Challenge").GetComponent<Collider>().enabled = true;
            }
            else
            {
                transform.FindChild("Quest/Btn_Challenge/Bg_Lock").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Challenge/Lab_Open").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Challenge").GetComponent<Collider>().enabled = false;
                transform.FindChild("Quest/Btn_Challenge").FindChild("New").gameObject.SetActive(false);
            }

            if (NetDataManager.Instance.m_DicModeQuestList.ContainsKey(5))
            {
                transform.FindChild("Quest/Btn_Daily/Bg_Lock").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Daily/Lab_Open").gameObject.SetActive(false);
                transform.FindChild("Quest/Btn_Daily").GetComponent<Collider>().enabled = true;
            }
            else
            {
                transform.FindChild("Quest/Btn_Daily/Bg_Lock").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Daily/Lab_Open").gameObject.SetActive(true);
                transform.FindChild("Quest/Btn_Daily").GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns true when the list was handled at once, false when a request was sent.
    /// </summary>
    private bool ReqQuestList()
    {
        // Tutorial step 3 clears every partner slot and replaces the whole mode list with mode 1
        // holding one quest, code 1000, with zero gold and EXP.
        if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3) {
            for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++) NetDataManager.Instance.myEQPartner[i] = null;
            Net.Quest q = new Net.Quest();
            q.QuestCode = 1000;
            q.Gold = 0;
            q.EXP = 0;
            List<Net.Quest> qlist = new List<Net.Quest>();
            qlist.Clear();
            qlist.Add(q);
            NetDataManager.Instance.m_DicModeQuestList.Clear();
            NetDataManager.Instance.m_DicModeQuestList.Add(1, qlist);
            AnsQuestList();
            return true;
        }
        else {
            // A request goes out only when questList is empty; a non-empty cached list is used at
            // once.
            if (NetDataManager.Instance.questList.Count == 0) {
                Net.PacketQuestListReq packet = new Net.PacketQuestListReq();
                Networker.Instance.mIOCPClient.send(packet);
                // 일단 ReqQuestList에서는 바로 실행되지 않고, AnsQuestList에서 실행된다.
                return false;
            }

            AnsQuestList();
            return true;
        }
    }

    private void AnsQuestList()
    {
        SetData();
        EnableButtons(true);
    }

    /// <summary>
    /// Maps m_ChallengerCharType to the challenge mark sprite: 1 gives Bg_Quest1, 4 gives
    /// Bg_Quest2, 3 gives Bg_Quest3, 2 gives Bg_Quest4, and any other value leaves the sprite name
    /// empty.
    /// </summary>
    private void SetData()
    {
        string spriteName = string.Empty;

        if (NetDataManager.Instance.m_ChallengerCharType == 1)
        {
            spriteName = "Bg_Quest1";
        }
        else if (NetDataManager.Instance.m_ChallengerCharType == 4)
        {
            spriteName = "Bg_Quest2";
        }
        else if (NetDataManager.Instance.m_ChallengerCharType == 3)
        {
            spriteName = "Bg_Quest3";
        }
        else if (NetDataManager.Instance.m_ChallengerCharType == 2)
        {
            spriteName = "Bg_Quest4";
        }

        transform.FindChild("Quest/Btn_Challenge/Bg_Mark").GetComponent<UISprite>().spriteName = spriteName;
    }
    /// <summary>
    /// A badge is shown unless its stored value is exactly 1; a missing key reads as the default 0,
    /// so the badge shows. These keys are only read here.
    /// </summary>
    public void NewIconByQuest()
    {
        bool br_Request_Normal = 1 == BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Normal", 0) ? true : false;
        bool br_Request_Elite = 1 == BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Elite", 0) ? true : false;
        bool br_Request_Challenge = 1 == BiUtil.GetInt("MainMenu_bClicked_Btn_Request_Challenge", 0) ? true : false;

        if (br_Request_Normal)
        {
            transform.FindChild("Quest/Btn_Normal").FindChild("New").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Quest/Btn_Normal").FindChild("New").gameObject.SetActive(true);
        }

        if (br_Request_Elite)
        {
            transform.FindChild("Quest/Btn_Elite").FindChild("New").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Quest/Btn_Elite").FindChild("New").gameObject.SetActive(true);
        }

        if (br_Request_Challenge)
        {
            transform.FindChild("Quest/Btn_Challenge").FindChild("New").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Quest/Btn_Challenge").FindChild("New").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the daily list request only when key 5 is missing; otherwise it refreshes straight
    /// away, the same way the reply handler does.
    /// </summary>
    private void ReqDailyQuestList()
    {
        if (!NetDataManager.Instance.m_DicModeQuestList.ContainsKey(5))
        {
            Net.PacketDaliyQuestListReq packet = new Net.PacketDaliyQuestListReq();
            Networker.Instance.mIOCPClient.send(packet);
            return;
        }

        AnsDailyQuesttList();
    }

    private void AnsDailyQuesttList()
    {
        SetData();
        EnableButtons(true);
    }

    #endregion

}
