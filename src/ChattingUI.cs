/*
 * Runs a chat popup that shows received and sent lines, sends typed messages through NetWorkChat,
 * and handles text starting with "/" as debug commands instead of chat. Text sent from OnClick
 * (the submit button) or OnSubmit passes the same checks in order: spam ban, repeat of the last
 * message, slash commands, then word filtering before it is shown locally, sent, and mirrored to
 * the small chat on GameUI. FixedUpdate runs the anti-spam timers that set and clear DontChatSend,
 * which both send paths check first. The all-chat toggle is stored under "ALLCHATTOGGLE" as 1 or
 * 0, written on click and read back in Init.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

internal class ChattingUI : GamePopupUI
{
    /// <summary>
    /// Cached by the Instance getter so the scene search runs only while no instance has been
    /// found.
    /// </summary>
    static ChattingUI mInstance = null;
    public UITextListSM mTextList;
    UIInput mChatInput;
    bool mBigPanelOpen = false;
    bool mOnChat = false;
    int mId = 0;

    /// <summary>
    /// Stripped, unfiltered text of the last message sent; a new message equal to it is refused.
    /// </summary>
    string temp = string.Empty;
    /// <summary>
    /// Messages sent in the current 5-second window; FixedUpdate starts the ban once this reaches 3
    /// inside the window.
    /// </summary>
    int chatProtectCount = 0;

    // 채팅 금지
    bool DontChatSend = false;

    // 채팅 연타 방지 시간
    float chatTimer = 5f;
    // 채팅 금지 시간
    float DontChatTimer = 30f;

    /// <summary>
    /// Returns null when no ChattingUI exists in the scene, so the static helpers below do nothing
    /// in that case.
    /// </summary>
    static ChattingUI Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = (ChattingUI)GameObject.FindObjectOfType(typeof(ChattingUI));

            return mInstance;
        }
    }

    public static void AddChat(string chat)
    {
        if (Instance != null)
            Instance.Add(chat, false);
    }

    /// <summary>
    /// Close hides the popup first, then the back-button click is replayed through the base handler
    /// so the close runs the same path as pressing Btn_Back.
    /// </summary>
    public static void SetClose()
    {
        if (Instance != null)
        {
            Instance.Close();
            Instance.CloseOnclick();
        }
    }

    #region override functions

    /// <summary>
    /// A stored 0 turns the toggle off and any other stored value turns it on; when no value is
    /// stored yet, 0 is written and saved so later reads find a key.
    /// </summary>
    public override void Init()
    {
        // ALLCHATTOGGLE
        if (BiUtil.HasKey("ALLCHATTOGGLE") == true)
        {
            int ToggleType = BiUtil.GetInt("ALLCHATTOGGLE");
            if (ToggleType == 0)
                transform.FindChild("Btn_Check").GetComponent<UIToggle>().value = false;
            else
                transform.FindChild("Btn_Check").GetComponent<UIToggle>().value = true;
        }
        else
        {
            transform.FindChild("Btn_Check").GetComponent<UIToggle>().value = false;
            BiUtil.SetInt("ALLCHATTOGGLE", 0); // 딱히 켜진 상황에선 필요없지만
            PlayerPrefs.Save();
        }
        
        transform.FindChild("Channel").GetComponent<UILabel>().text = NetDataManager.Instance.selectChannelName;

        BtnSet();
    }
    public override void OnTranslation()
    {
        base.OnTranslation();

        transform.FindChild("Btn_Channel/Channel").GetComponent<UILabel>().text = BiLocalization.Get(LanguageIndex.ChannelInfo);
        transform.FindChild("Btn_Input/Channel").GetComponent<UILabel>().text = BiLocalization.Get(LanguageIndex.ChattingSubmit);
        transform.FindChild("Btn_Check/Lab_Chat").GetComponent<UILabel>().text = BiLocalization.Get(LanguageIndex.ChatToggle);
    }
    /// <summary>
    /// The chat window is reset before base.Open, then lines kept by NetWorkChat in saveChatList
    /// are replayed as raw text so history survives closing and reopening.
    /// </summary>
    public override void Open()
    {
        ResetChatWindow();
        base.Open();
        if (BiSingleton<NetWorkChat>.Instance.saveChatList.Count != 0)
        {
            foreach (string chat in BiSingleton<NetWorkChat>.Instance.saveChatList)
            {
                Add(chat, false);
            }
        }
        // Setting the scroll bar to 0 after the replay is meant to leave the view at the same
        // position on every open.
        transform.FindChild("Chat Window/Scroll Bar").GetComponent<UIScrollBar>().value = 0f;
    }

    public void CloseOnclick()
    {
        GameObject go = transform.FindChild("Btn_Back").gameObject;
        base.OnClick(go);
    }



    #endregion

    #region normal functions

    /// <summary>
    /// With equal false the text is added unchanged (received or system lines); with true it is
    /// treated as the local player's own line and gets the user name prefix.
    /// </summary>
    public void Add(string chat, bool equal)
    {
        if (equal == false)
        {
            mTextList.Add(chat);
        }
        else
        {
            // The user name sits in NGUI color markup closed by [-], so only the name and colon
            // are colored, not the message.
            mTextList.Add("[008000]" + NetDataManager.Instance.userName + ":[-] " + chat);
        }
    }

    /// <summary>
    /// All four buttons route to the single OnClick below, which tells them apart by GameObject
    /// name, so renaming a button in the prefab breaks its handling.
    /// </summary>
    void BtnSet()
    {
        Transform backButton = transform.FindChild("Btn_Back");
        UIEventListenerSM.Get(backButton.gameObject).onClick = OnClick;

        Transform channelButton = transform.FindChild("Btn_Channel");
        UIEventListenerSM.Get(channelButton.gameObject).onClick = OnClick;

        Transform inputButton = transform.FindChild("Btn_Input");
        UIEventListenerSM.Get(inputButton.gameObject).onClick = OnClick;

        Transform checkButton = transform.FindChild("Btn_Check");
        UIEventListenerSM.Get(checkButton.gameObject).onClick = OnClick;
    }

    /// <summary>
    /// InputEnter reads mChatInput, so this must have run before it or the field is still null.
    /// </summary>
    void InputSet()
    {
        mChatInput = transform.FindChild("Chat Window/Input").GetComponent<UIInput>();
        mChatInput.label.maxLineCount = 1;
    }

    /// <summary>
    /// Turning the window off and on again runs its children's disable and enable callbacks,
    /// reinitializing the list and scroll state.
    /// </summary>
    void ResetChatWindow()
    {
        GameObject go = transform.FindChild("Chat Window").gameObject;
        go.SetActive(false);
        go.SetActive(true);
    }

    public void ChanelLogin()
    {
        if (mOnChat == true)
            return;

        if (mId != 0)
        {
            mOnChat = true;
        }
    }

    /// <summary>
    /// Only non-empty text is queued; nothing here clears the input or applies the spam and filter
    /// checks.
    /// </summary>
    public void InputEnter()
    {
        if (mChatInput.value.Length > 0)
        {
            gamemanager.Instance.chatlist.Enqueue(mChatInput.value);
        }
    }

    /// <summary>
    /// Each filter in the loaded list is replaced in turn, so a later filter sees text already
    /// altered by earlier ones; every match becomes "xxx" whatever its length, e.g. a five-letter
    /// match shrinks to three characters.
    /// </summary>
    string FilteringChat(string chat)
    {
        string str = chat;
        List<string> strList = DataLoader.m_ChatFilter.GetStrList();

        foreach (string filter in strList)
        {
            int index = str.IndexOf(filter);

            if (index != -1)
            {
                str = str.Replace(filter, "xxx");
            }
        }

        return str;
    }

    /// <summary>
    /// Returns true for any non-empty text starting with "/", matched or not and whether or not
    /// cheats are enabled, so callers never send such text as chat; false means ordinary chat.
    /// Input is lowercased first, so commands are case-insensitive.
    /// </summary>
    bool DevelopeEditor(string str)
    {
        if (str.Length == 0)
            return false;

        str = str.ToLower();

        int slashIndex = str.IndexOf("/");

        if (slashIndex != 0)
            return false;

        string command = str;
        string argument = string.Empty;

        // "/t 0.5" splits into command "/t" and argument "0.5"; without a space command is the whole
        // lowercased text and argument stays empty.
        if (str.IndexOf(" ") != -1)
        {
            int index = str.IndexOf(" ");
            command = str.Substring(0, index);
            argument = str.Substring(index + 1, str.Length - index - 1);
        }

        // Commands run only while the cheat flag is set; some compare the first word (command),
        // others the whole lowercased text (str), so those whole-text ones fail if anything
        // follows them.
        if (TestManager.Instance.m_UsigCheat == true)
        {
            if (command == "/hideui")
            {
                BiSingleton<UIMgr>.Instance.SendEvent("HideUI", null, null);
                gamemanager.Instance.m_HideUI = !gamemanager.Instance.m_HideUI;
            }

            if (command == "/showlog")
            {
            }

            // Signs out of the provider matching the account type, clears stored preferences, then
            // quits the application.
            if (command == "/logout")
            {
                if (NetDataManager.Instance.AccountType == LOGIN_MODE.k_FUID)
                {
                    FB.Logout();
                }

                if (NetDataManager.Instance.AccountType == LOGIN_MODE.k_GGID)
                {
                    GoogleManager.Instance.SignOut();
                }

                BiUtil.ClearPrefabs();
                Application.Quit();
            }

            // Clears local preferences, sends an account removal packet, posts the gateway index
            // and numeric language as a query string to a web endpoint, then quits.
            if (command == "/refuse")
            {
                BiUtil.ClearPrefabs();

                Net.PacketKakaoRemoveAccountReq packet = new Net.PacketKakaoRemoveAccountReq();
                Networker.Instance.mIOCPClient.send(packet, false);

                string msg = "Gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
                string msg2 = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();

                msg += "&" + msg2;

                string str0 = "http://other.example/bs_test/etc/DelUserInfo.asp";
                WebViewControler.Try_HttpWebRequest(BiUtil.GetWebURL(str0, false), msg);

                Application.Quit();
            }

            // Compared against the whole text because the command itself contains spaces and so
            // can never equal the first word alone.
            if (str == "/show me the money")
            {
                Net.PacketGiveMeCubicReq packet = new Net.PacketGiveMeCubicReq();
                packet.type = 1;
                Networker.Instance.mIOCPClient.send(packet, false);
            }

            // Sends the same request as above with type 2 and also deletes the locally stored
            // "JbkDay" key.
            if (str == "/clear")
            {
                Net.PacketGiveMeCubicReq packet = new Net.PacketGiveMeCubicReq();
                packet.type = 2;
                Networker.Instance.mIOCPClient.send(packet, false);

                BiUtil.DeleteKey("JbkDay");
            }

            if (str == "/sandbag")
            {
                // Flips sandbag mode; the three death flags are then set to the opposite of it, so
                // sandbag on disables player, enemy and pet death, and reports the new state in
                // the chat list.
                TestManager.Instance.m_SandBag = TestManager.Instance.m_SandBag ? false : true;

                TestManager.Instance.m_PlayerDeath = TestManager.Instance.m_SandBag ? false : true;
                TestManager.Instance.m_EnemyDeath = TestManager.Instance.m_SandBag ? false : true;
                TestManager.Instance.m_PetDeath = TestManager.Instance.m_SandBag ? false : true;

                if (TestManager.Instance.m_SandBag)
                {
                    AddChat("sandbag on");
                }
                else
                {
                    AddChat("sandbag off");
                }
            }

            if (command == "/fps")
            {
                if (HUDFps.go != null)
                {
                    HUDFps.go.GetComponent<HUDFps>().enabled = !HUDFps.go.GetComponent<HUDFps>().enabled;
                    HUDFps.go.GetComponent<GUIText>().enabled = !HUDFps.go.GetComponent<GUIText>().enabled;
                }
            }

            // "/t 0.5" sets the time scale to 0.5 and marks it as overridden; "/t off" fails the
            // float parse and restores 1; any other argument changes nothing.
            if (command == "/t")
            {
                float value = 0f;
                if (float.TryParse(argument, out value))
                {
                    Time.timeScale = value;
                    TestManager.Instance.ignoreTimeScale = true;
                }
                else if(argument == "off")
                {
                    Time.timeScale = 1f;
                    TestManager.Instance.ignoreTimeScale = false;
                }
            }

            // 디버그용 구글 로그아웃
            if (command == "/gglogout")
            {
                GoogleManager.Instance.SignOut();
            }

            // 디버그용 페이스북 로그아웃
            if (command == "/fblogout")
            {
                Facebookmanager.Logout();
            }
        }

        return true;
    }

    /// <summary>
    /// Handles all four buttons by name; every branch that doesn't return early still falls through
    /// to the base handler.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        int tcount = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Input")
        {
            if (DontChatSend == true)
            {
                mTextList.Add(BiLocalization.Get(LanguageIndex.OverChatting));
                return;
            }

            UILabel tLabel = transform.FindChild("Chat Window/Input/Label").GetComponent<UILabel>();
            // Symbols are stripped before any check and the input is cleared at once, so a refused
            // or banned-repeat message is not left in the box.
            string str = NGUIText.StripSymbols(transform.FindChild("Chat Window/Input").GetComponent<UIInput>().value);
            transform.FindChild("Chat Window/Input").GetComponent<UIInput>().value = string.Empty;

            if (temp == str)
            {
                mTextList.Add(BiLocalization.Get(LanguageIndex.SameChatting));
                return;
            }
            // Slash commands are neither sent nor counted toward the spam limit, and don't replace
            // the last-sent text.
            if (DevelopeEditor(str))
            { }
            else if (str.Length > 0)
            {
                // The count and the last-sent text are updated before filtering, so the repeat
                // check compares unfiltered input.
                chatProtectCount += 1;
                temp = str;
                str = FilteringChat(str);
                Add(str, true);
                BiSingleton<NetWorkChat>.Instance.SendSetChat((int)CHAT.NORMAL, str);
                GameUI gameui = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
                if (gameui != null)
                {
                    gameui.SetSmallChatting(str, NORMALCHAT_VALUE.NORMAL);
                    gameui.smallchat_timer = 5f;
                }
            }
        }

        else if (go.name == "Input")
        { }
        else if (go.name == "Btn_Channel")
        {
            BiSingleton<UIMgr>.Instance.OpenPopupPopup("ChannelSelectUI");
        }
        else if (go.name == "Btn_Check")
        {
            // Stores the toggle state as 1 or 0 and saves immediately, matching what Init reads
            // back.
            UIToggle toggle = go.GetComponent<UIToggle>();
            int value = toggle.value == true ? 1 : 0;
            BiUtil.SetInt("ALLCHATTOGGLE", value);
            PlayerPrefs.Save();
        }

        base.OnClick(go);
    }
    #endregion
    /// <summary>
    /// Time.deltaTime here gives the fixed step and follows Time.timeScale, so "/t" also speeds up
    /// or slows the spam and ban timers.
    /// </summary>
    void FixedUpdate()
    {
        if (chatTimer > 0f)
        {
            chatTimer -= Time.deltaTime;

            // Example: three messages sent within one 5-second window bring the count to 3 and
            // start the ban on the next step.
            if (chatProtectCount >= 3)
            {
                // 채팅 금지
                DontChatSend = true;
            }
        }
        else
        {
            // When the window runs out, the count resets, so messages spread over separate windows
            // never add up.
            chatTimer = 5f;
            chatProtectCount = 0;
        }

        if (DontChatSend == true)
        {
            // DontChatTimer counts the ban down and is restored to its full length when the ban
            // ends.
            DontChatTimer -= Time.deltaTime;

            if (DontChatTimer < 0f)
            {
                DontChatSend = false;
                DontChatTimer = 30f;
                chatProtectCount = 0;
                chatTimer = 5f;
            }
        }
    }

    /// <summary>
    /// Same send path as the submit button, but the input is cleared only after a message is
    /// actually sent, so a refused repeat stays in the box.
    /// </summary>
    public void OnSubmit()
    {
        if (DontChatSend == true)
        {
            mTextList.Add(BiLocalization.Get(LanguageIndex.OverChatting));
            return;
        }

        if (mTextList == null)
            return;

        UIInput newInput = transform.FindChild("Chat Window/Input").GetComponent<UIInput>();

        var inputText = NGUIText.StripSymbols(newInput.value);
        if (temp == inputText)
        {
            mTextList.Add(BiLocalization.Get(LanguageIndex.SameChatting));
            return;
        }
        if (!string.IsNullOrEmpty(inputText))
        {
            if (DevelopeEditor(inputText))
            { }
            else
            {
                chatProtectCount += 1;
                temp = inputText;
                inputText = FilteringChat(inputText);
                Add(inputText, true);
                BiSingleton<NetWorkChat>.Instance.SendSetChat((int)CHAT.NORMAL, inputText);
                newInput.value = string.Empty;
                GameUI gameui = BiSingleton<UIMgr>.Instance.currentUI as GameUI;
                if (gameui != null)
                {
                    gameui.SetSmallChatting(inputText, NORMALCHAT_VALUE.NORMAL);
                    gameui.smallchat_timer = 5f;
                }
            }
            // Runs after both the command and the chat branch, with the filtered text when chat
            // was sent.
            Cheat(inputText);
        }
    }

    void Cheat(string chat)
    {

    }
}
