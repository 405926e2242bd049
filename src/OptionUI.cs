/*
 * Runs the options popup: it wires the buttons under Btn_Setting and Btn_Check, keeps the sound
 * toggles and a three-way shadow choice in PlayerPrefs, shows the account ID and routes each click
 * by the clicked object's name in OnClick. Linking a guest account to Google or Facebook spans
 * several calls. A button click locks the UI and starts the provider login, OnIDChangeResult
 * stores a pending change request in m_GuestChange, OnRecivePacket sends it once a world-login
 * answer arrives, and the change answer or a duplicate error saves the new account and clears the
 * field. Logout and unregister go through confirm popups to KakaoNativeExtension callbacks that
 * end by quitting the app.
 */
using System;
using System.Text;
using Net;
using UnityEngine;

class OptionUI : GamePopupUI
{
	/// <summary>
	/// Each member name is used three ways: as the PlayerPrefs key, as the name of a toggle child
	/// under Btn_Check, and as the clicked object's name in OnClick. Renaming a member therefore
	/// changes all three.
	/// </summary>
	public enum OptionKeyValue
	{
		EffectSound = 0,
        BGMSound = 1,
		/// <summary>
		/// Max bounds the key loop in OnClick. Enum.GetValues in ResetValue also yields Max, so a
		/// "Max" key is seeded in PlayerPrefs as well.
		/// </summary>
		Max,
	}

    /// <summary>
    /// Holds the pending guest-to-linked-account request between a successful provider login and
    /// the server's answer. It is null whenever no change is in flight.
    /// </summary>
    private Net.PacketAccountGuestChangeReq m_GuestChange = null;

    /// <summary>
    /// Groups the CircleLight, CharacterLight and NoneLight toggles, and stores the choice under
    /// the "Shadow" key given to Init.
    /// </summary>
    UIRadioButton mShadowRadioButton;
    UIRadioButton mVisibleRadioButton;

    public OptionUI()
    {
        mShadowRadioButton      = new UIRadioButton();
        mVisibleRadioButton     = new UIRadioButton();
    }

	public override void Init()
	{
		// Every lookup below is null-checked, so the same code serves prefabs that lack some of
		// these children.
		Transform backbtn0 = transform.FindChild("Btn_Back");
		if (backbtn0 != null)
		{
			UIEventListenerSM.Get(backbtn0.gameObject).onClick = OnClick;
		}

		Transform settingTF = transform.FindChild("Btn_Setting");
		if (settingTF != null)
		{
			// SetChildBtn is given the container objects, so the Btn_Setting and Btn_Check
			// children get click handling that ends in OnClick.
			SetChildBtn(settingTF.gameObject);
		}

		Transform checkTF = transform.FindChild("Btn_Check");
        if (checkTF != null)
		{
			SetChildBtn(checkTF.gameObject);
		}

        Transform serverTF      = transform.FindChild("Btn_Setting/ServerChange");
        Transform langTF        = transform.FindChild("Btn_Setting/Language");
        // In a dungeon the server-change and language buttons are hidden. Outside one they are
        // shown again, because a reused popup may still have them hidden from an earlier Init.
        if (gamemanager.Instance.m_bInDungeon)
        {
            if (serverTF != null)
            {
                serverTF.gameObject.SetActive(false);
            }

            if (langTF != null)
            {
                langTF.gameObject.SetActive(false);
            }
        }
        else
        {
            if (serverTF != null)
            {
                serverTF.gameObject.SetActive(true);
            }

            if (langTF != null)
            {
                langTF.gameObject.SetActive(true);
            }
        }



        // Info and Policy are always hidden here, even though OnTranslation and OnClick still
        // handle them.
        if (transform.FindChild("Btn_Setting/Info") != null) transform.FindChild("Btn_Setting/Info").gameObject.SetActive(false);
        if (transform.FindChild("Btn_Setting/Policy") != null) transform.FindChild("Btn_Setting/Policy").gameObject.SetActive(false);		

		if (checkTF != null)
		{
			// A toggle is added only if its child exists. A missing child therefore shifts the
			// positions of the ones after it inside the radio group.
			if (null != checkTF.transform.FindChild("CircleLight"))
				mShadowRadioButton.AddToogle(checkTF.transform.FindChild("CircleLight").gameObject);	// 1.
			if (null != checkTF.transform.FindChild("CharacterLight"))
				mShadowRadioButton.AddToogle(checkTF.transform.FindChild("CharacterLight").gameObject);	// 2.
			if (null != checkTF.transform.FindChild("NoneLight"))
				mShadowRadioButton.AddToogle(checkTF.transform.FindChild("NoneLight").gameObject);	// 3.
		}

		// Init runs after every toggle has been added, so the group sees all of them when it reads
		// the stored "Shadow" value.
		mShadowRadioButton.Init("Shadow");

		// Brings the sound toggles in line with the saved PlayerPrefs values, writing defaults
		// first if none exist yet.
		ResetValue();

		// The account label is the stored user ID, plus a localized suffix for Facebook or Google
		// accounts. Guest and other account types get no suffix.
		string useridText = EncryptedPlayerPrefs.GetString("UserID");
		
		if (NetDataManager.Instance.AccountType == global::Constants.FACEBOOK)
		{
			useridText += BiLocalization.Get(Localize.KEY.OPTION_CHANGE_FACEBOOK);
		}
		else if (NetDataManager.Instance.AccountType == global::Constants.GOOGLE)
		{
			useridText += BiLocalization.Get(Localize.KEY.OPTION_CHANGE_GOOGLE);
		}

        // Only the prefix text differs by publish type. The label is left untouched if Lab_Account
        // is missing.
        if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme) // WeMe
        {
            if (transform.FindChild("Label/Lab_Account") != null)
                transform.FindChild("Label/Lab_Account").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}{1}", BiLocalization.Get(Localize.KEY.WEMELOGINID), useridText).ToString();
        }
        else if (transform.FindChild("Label/Lab_Account") != null)
        {
            transform.FindChild("Label/Lab_Account").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}{1}", BiLocalization.Get(Localize.KEY.LOGINID), useridText).ToString();
        }
	}

    public override void OnTranslation()
    {
        base.OnTranslation();

        // These first six labels are looked up without null checks, so the prefab must contain
        // them.
        transform.FindChild("Lab_Setting").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_DATA);
        transform.FindChild("Label/Lab_Setting0").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_CHECK_BGM);
        transform.FindChild("Label/Lab_Setting1").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_CHECK_SE);
        transform.FindChild("Label/Lab_Setting2").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_CHECK_SHADOW);
        transform.FindChild("Label/Lab_Setting3").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_CHECK_CIRCLE);
        transform.FindChild("Label/Lab_Setting4").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_CHECK_FADETEXT);

        if (transform.FindChild("Btn_Setting/Hungryapp") != null) transform.FindChild("Btn_Setting/Hungryapp/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_HUNGRYAPP);
        if (transform.FindChild("Btn_Setting/Btn_Help") != null) transform.FindChild("Btn_Setting/Btn_Help/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_HELP);
        if (transform.FindChild("Btn_Setting/Cafe") != null) transform.FindChild("Btn_Setting/Cafe/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_CAFE);
        if (transform.FindChild("Btn_Setting/Info") != null) transform.FindChild("Btn_Setting/Info/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_INFO);
        if (transform.FindChild("Btn_Setting/Notice") != null) transform.FindChild("Btn_Setting/Notice/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.PRM_0010409);
        if (transform.FindChild("Btn_Setting/Asking") != null) transform.FindChild("Btn_Setting/Asking/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_ASKING);
        if (transform.FindChild("Btn_Setting/Policy") != null) transform.FindChild("Btn_Setting/Policy/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_POLICY);
        if (transform.FindChild("Btn_Setting/ServerChange") != null) transform.FindChild("Btn_Setting/ServerChange/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_SERVERCHANGE);
        if (transform.FindChild("Btn_Setting/BtnRufuse") != null) transform.FindChild("Btn_Setting/BtnRufuse/Label").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_TIPS_OFF);
        if (transform.FindChild("Btn_Setting/BtnOut") != null) transform.FindChild("Btn_Setting/BtnOut/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_RESIGN);
        if (transform.FindChild("Btn_Setting/Language") != null) transform.FindChild("Btn_Setting/Language/Channel").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_LANGUAGE);

        // Guests see the Google and Facebook link buttons and no SignOut button. Every other
        // account type sees the reverse.
        if (NetDataManager.Instance.AccountType == global::Constants.GUEST)
        {
            if (transform.FindChild("Btn_Setting/Google") != null)
                transform.FindChild("Btn_Setting/Google").gameObject.SetActive(true);

            if (transform.FindChild("Btn_Setting/Facebook") != null)
                transform.FindChild("Btn_Setting/Facebook").gameObject.SetActive(true);

            if (transform.FindChild("Btn_Setting/SignOut") != null)
                transform.FindChild("Btn_Setting/SignOut").gameObject.SetActive(false);
        }
        else
        {
            if (transform.FindChild("Btn_Setting/Google") != null)
                transform.FindChild("Btn_Setting/Google").gameObject.SetActive(false);

            if (transform.FindChild("Btn_Setting/Facebook") != null)
                transform.FindChild("Btn_Setting/Facebook").gameObject.SetActive(false);

            if (transform.FindChild("Btn_Setting/SignOut") != null)
                transform.FindChild("Btn_Setting/SignOut").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tears the session down in order. It sends the logout request, then closes and destroys the
    /// game socket, opens the login UI that matches the publish type, stops the live-packet loop
    /// and logs out of chat before closing that socket. Last it clears per-account data and reloads
    /// the main scene.
    /// </summary>
    void OnLogout(OkPopupUI.Button button) 
    {
        if (button == OkPopupUI.Button.OK)
        {
            Networker.Instance.mIOCPClient.notReconnect = true; // 더이상 접속 시도 하지 않는다.
            // send logout
            var packet = new Net.PacketWorldLogoutReq();
            // The logout packet is sent before closeSocket so it goes out on the still-open
            // connection.
            Networker.Instance.mIOCPClient.send(packet, true);
            Networker.Instance.mIOCPClient.closeSocket();
            UnityEngine.Object.Destroy(Networker.Instance.mIOCPClient.gameObject);


            if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme) // Weme
            {
                BiSingleton<UIMgr>.Instance.Open("LoginUIKaKao");
            }
            else
            {
                BiSingleton<UIMgr>.Instance.Open("LoginUI");
            }

            Networker.Instance.LivePacketStop();
            BiSingleton<NetWorkChat>.Instance.SendChatLogout();
            BiSingleton<NetWorkChat>.Instance.SocketClose();
            // The chat singleton's object is destroyed so a fresh instance is made for the next
            // account.
            UnityEngine.Object.Destroy(BiSingleton<NetWorkChat>.Instance.gameObject);

            NetDataManager.Instance.questList.Clear();	// 로그아웃 할 때는 이전계정이 쌓일 수 있기에.
		    UnityEngine.Object.Destroy( BiSingleton<CameraMgr>.Instance.gameObject ); // CameraMgr 는 exit 한번 뿐이므로.

            // Loading the scene runs last, after the singletons above have been shut down.
            Application.LoadLevel("newmainManu");
        }
    }

	/// <summary>
	/// The name chain picks one action per click. The key loop, the shadow check and base.OnClick
	/// after it still run for every click, so a sound toggle is both applied to SoundManager and
	/// saved.
	/// </summary>
	public override void OnClick(GameObject go)
	{
        int index = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Back")
		{
			BiSingleton<UIMgr>.Instance.ClosePopUp(this);
		}
		else if (go.name == "Btn_Help")
		{
			BiSingleton<UIMgr>.Instance.ClosePopUp(this);
            BiSingleton<UIMgr>.Instance.OpenPopupPopup("HelpUI");
		}
		else if (go.name == "Hungryapp")
		{
			Application.OpenURL("http://smarturl.it/bs_happ");
		}
		else if (go.name == "HandyGame")
		{
			Application.OpenURL("http://portal.publisher.example/");
		}
		else if (go.name == "Info")
		{
            if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme) // WeMe
            {
                Application.OpenURL("http://web.studio.example/wemeprivacy.html");
            }
            else
            {
                Application.OpenURL("http://web.studio.example/privacy.html");
            }
            
		}
		else if (go.name == "Cafe")
		{
            if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
            {
                Application.OpenURL("http://cafe.naver.com/bloodstonekakao");
            }
            else
            {
                Application.OpenURL("http://cafe.naver.com/gobloodstone");
            }
		}
		else if (go.name == "Asking")
		{
            BiSingleton<UIMgr>.Instance.OpenPopupPopup("RatePopupUI");
		}
		else if (go.name == "Notice")
		{
                // The query string is built from the platform ID, clan level, gateway index and
                // numeric language value, and BiUtil.GetWebURL turns it into the final address.
                // Language is cast to int, so the server gets a number and not the enum name.
                string url = "http://web.studio.example/bs_test/notice/webviewlist.asp?";
                string args = "p=" + BiDefine.GetPlaformID() + "&w=0" + "&L=" + NetDataManager.Instance.userData.ClanLV.ToString() + "&c=" + NetDataManager.Instance.GateWayIDX + "&lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
                string targetURL = BiUtil.GetWebURL(url + args, true);
                Application.OpenURL(targetURL);
		}
		else if (go.name == "Policy")
		{
            if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
            {
                Application.OpenURL("http://web.studio.example/wemeservice.html");
            }
            else
            {
                Application.OpenURL("http://web.studio.example/service.html");
            }
		}
        else if (go.name == OptionKeyValue.EffectSound.ToString()) // 효과음 OnOff
        {
            UIToggle toggle = go.GetComponent<UIToggle>();
            int value = toggle.value == true ? 1 : 0;

            // Only the live SoundManager flag is set here. The key loop further down writes the
            // same state to PlayerPrefs as 1 or 0.
            BiSingleton<SoundManager>.Instance.bEffectSound = toggle.value;
        }
        else if (go.name == OptionKeyValue.BGMSound.ToString()) // BGM OnOff
        {
            UIToggle toggle = go.GetComponent<UIToggle>();
            int value = toggle.value == true ? 1 : 0;

            BiSingleton<SoundManager>.Instance.bBGSound = toggle.value;
        }
        else if (go.name == "ServerChange")
        {
            BiSingleton<UIMgr>.Instance.OpenPopupPopup("ServerSelectUI");
        }
        else if (go.name == "BtnLogout")
        {
            // Logout and unregister both act only after the OK button is pressed in the confirm
            // popup. See OkPopUpLogout and OkPopUpUnregister.
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup( BiLocalization.Get(Localize.KEY.OPTION_USERLOGOUT), OkPopUpLogout);
        }
        else if (go.name == "BtnOut")
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(Localize.KEY.OPTION_USERUNREGISTER), OkPopUpUnregister);
        }
        else if (go.name == "BtnRufuse")
        {
            WeldatoLoginSystem.GetInstance().ShowMessageBlockDialog();
        }
        else if (go.name == "Language")
        {
            BiSingleton<UIMgr>.Instance.OpenPopUp("LanguageUI");
        }
        else if (go.name == "Google")
        {
            // The UI lock and network pause cover the external provider login. OnIDChangeResult
            // undoes the pause, but it unlocks the UI only on failure. On success the unlock waits
            // for the change answer.
            BiSingleton<UIMgr>.Instance.LockUI(true);
            GlobalInApp.m_IsUsingInapp = true;
            gamemanager.Instance.NetworkPause(true);
            // The callback is set before Authenticate, so the result always reaches
            // OnIDChangeResult.
            GoogleManager.Instance.m_onLoginScucess = OnIDChangeResult;
            GoogleManager.Instance.Authenticate();
        }
        else if (go.name == "Facebook")
        {
            BiSingleton<UIMgr>.Instance.LockUI(true);
            GlobalInApp.m_IsUsingInapp = true;
            gamemanager.Instance.NetworkPause(true);
            Facebookmanager.m_onLoginScucess = OnIDChangeResult;
            Facebookmanager.Init();
        }
        else if (go.name == "SignOut")
        {
            SignOut();
        }

		// Saves only when the clicked name matches an OptionKeyValue member below Max. For
		// example, unticking EffectSound stores "EffectSound" = 0, and ResetValue then sets that
		// toggle from the 0.
		for (int key = 0; key < (int)OptionKeyValue.Max; key++)
		{
			OptionKeyValue eValue = (OptionKeyValue)key;
			if (eValue.ToString() == go.name)
			{
				ResetOption(go);
				break;
			}
		}

        // OkClick is true when the click belongs to the shadow group. The game's shadowoption is
        // then re-read from the "Shadow" key that the group keeps.
        if (mShadowRadioButton.OkClick(go))
        {
            gamemanager.Instance.shadowoption = BiUtil.GetInt("Shadow");
        }

		base.OnClick(go);
	}

    /// <summary>
    /// Calls the provider logout only for Facebook or Google accounts. Then it clears stored data
    /// and restarts the game, so guests just get the clear and restart.
    /// </summary>
    void SignOut()
    {
        if (NetDataManager.Instance.AccountType == global::Constants.FACEBOOK)
        {
            Facebookmanager.Logout();
        }
        else if (NetDataManager.Instance.AccountType == global::Constants.GOOGLE)
        {
            GoogleManager.Instance.SignOut();
        }

        BiUtil.ClearPrefabs();
        gamemanager.Instance.ReStart();
    }

    /// <summary>
    /// Runs when the provider login ends. Every outcome resumes the network and drops any older
    /// pending request before deciding what to do.
    /// </summary>
    void OnIDChangeResult(bool isScucess, int type, string accountID)
    {
        GlobalInApp.m_IsUsingInapp = false;
        gamemanager.Instance.NetworkPause(false);
        m_GuestChange = null;

        if (isScucess)
        {
            Debug.Log("OnIDChangeResult : Scucess");

            // The request is only stored, not sent. OnRecivePacket sends it once a
            // PacketWorldLoginAns arrives while m_GuestChange is set.
            Net.PacketAccountGuestChangeReq packet = new Net.PacketAccountGuestChangeReq();
            packet.AccountType = (byte)type;
            packet.UserID = accountID;

            m_GuestChange = packet;
        }
        else
        {
            Debug.Log("OnIDChangeResult : Fail");

            // 로그아웃 시도
            if (type == global::Constants.FACEBOOK)
            {
                Facebookmanager.Logout();
            }
            else
            {
                GoogleManager.Instance.SignOut();
            }

            // This path has nothing left to wait for, so the UI is unlocked here.
            BiSingleton<UIMgr>.Instance.UnLockUI();
        }
    }
	
	/// <summary>
	/// Stores the toggle state under the object's name as 1 or 0. It then rereads every key, so all
	/// toggles stay in line with PlayerPrefs.
	/// </summary>
	void ResetOption(GameObject go)
	{
		UIToggle toggle = go.GetComponent<UIToggle>();
		string key = go.name;
		int value = toggle.value == true ? 1 : 0;
		
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
		ResetValue();
	}

	void ResetValue()
	{
		// A missing key is seeded with 1, so each option starts on. Any nonzero stored value reads
		// as true.
		foreach (OptionKeyValue key in Enum.GetValues(typeof(OptionKeyValue)))
		{
			string keyString = key.ToString();
            if (!PlayerPrefs.HasKey( keyString ))
            {
                int value = 1;
                PlayerPrefs.SetInt(keyString, value);
                PlayerPrefs.Save();
            }


            bool resetValue = PlayerPrefs.GetInt(keyString) == 0 ? false : true;
            // The Transform converts to bool through Unity's object check, so a missing toggle
            // child is skipped.
            if (transform.FindChild("Btn_Check/" + keyString))
			{
				GameObject go = transform.FindChild("Btn_Check/" + keyString).gameObject;
				UIToggle toggle = go.GetComponent<UIToggle>();
				toggle.value = resetValue;
			}
		}
	}

	void onLogoutComplete()
	{
		Application.Quit();
	}

	/// <summary>
	/// Posts a form body to the delete-user page. For example, gateway index 12 and language value
	/// 3 give "Gidx=12&amp;lang=3".
	/// </summary>
	void OnKakaoSignOut()
	{
		// 1. 디비에서 유저를 삭제해 준다.
		string sendDeleteUser = "Gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
        string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
        string sendStr = sendDeleteUser + "&" + lang;

        string url = "http://web.studio.example/bs_test/etc/DelUserInfo.asp";
        WebViewControler.Try_HttpWebRequest(BiUtil.GetWebURL(url), sendStr);
	}

	void onLogoutError(string status, string message )
	{
		GlobalKakao.ErrorMessage(status);
	}

	/// <summary>
	/// Sets the message-block button label from the current blocked flag: the TIPS_OFF text when
	/// blocked, TIPS_ON otherwise.
	/// </summary>
	void onBlockMessageComplete()
	{
		if (KakaoGameUserInfo.Instance.message_blocked)
		{
			transform.FindChild("BtnPanel/BtnRufuse/Label").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_TIPS_OFF);
		}
		else
		{
			transform.FindChild("BtnPanel/BtnRufuse/Label").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_TIPS_ON);
		}
	}

	/// <summary>
	/// The error path sets the label from the flag in the same way, so the text follows whatever
	/// state the flag holds.
	/// </summary>
	void onBlockMessageError(string status, String message)
	{
		if (KakaoGameUserInfo.Instance.message_blocked)
		{
			transform.FindChild("BtnPanel/BtnRufuse/Label").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_TIPS_OFF);
		}
		else
		{
			transform.FindChild("BtnPanel/BtnRufuse/Label").GetComponent<UILabel>().text = BiLocalization.Get(Localize.KEY.OPTION_SETTING_TIPS_ON);
		}
	}

	/// <summary>
	/// Sends the account-removal request. When its answer arrives, OnRecivePacket deletes the web
	/// record and quits the app.
	/// </summary>
	void onUnregisterComplete()
	{
        // send logout
        var packet = new Net.PacketKakaoRemoveAccountReq();
        Networker.Instance.mIOCPClient.send(packet, false);
	}

	void onUnregisterError(string status, string message )
	{
		GlobalKakao.ErrorMessage(status);
	}

	/// <summary>
	/// Stored data is cleared before the native logout, whose completion callback quits the app.
	/// </summary>
	public void OkPopUpLogout(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			BiUtil.ClearPrefabs();
			KakaoNativeExtension.Instance.Logout(onLogoutComplete, onLogoutError);
		}
	}

	/// <summary>
	/// Stored data is cleared first. A successful native unregister then leads to the removal
	/// packet and, on its answer, to quitting.
	/// </summary>
	public void OkPopUpUnregister(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			BiUtil.ClearPrefabs();
			KakaoNativeExtension.Instance.Unregister(onUnregisterComplete, onUnregisterError);
		}
	}

	void onShowMessageBlockDialogComplete()
	{
	}

	void onShowMessageBlockDialogError(string status, String message )
	{
		GlobalKakao.ErrorMessage(status);
	}


    /// <summary>
    /// Handles three packet IDs: account removal, world login (which sends any pending guest
    /// change) and the guest-change answer. Any other packet is ignored.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (PacketKakaoRemoveAccountAns.getid() == packet)
        {
            OnKakaoSignOut();
            Application.Quit();
        }
        else if (PacketWorldLoginAns.getid() == packet)
        {
            if (m_GuestChange != null)
            {
                Debug.Log("Send Guest Login");
                Networker.Instance.mIOCPClient.send(m_GuestChange, false);
            }
        }
        else if (PacketAccountGuestChangeAns.getid() == packet)
        {
            // Releases the lock taken when the Google or Facebook button was clicked.
            BiSingleton<UIMgr>.Instance.UnLockUI();

            Debug.Log("PacketAccountGuestChangeAns Scucess");

            // The provider for the new account ID comes from the stored request: Facebook takes
            // FB.UserId, and anything else takes the Google manager's ID.
            if (m_GuestChange.AccountType == global::Constants.FACEBOOK)
            {
                NetDataManager.Instance.AccountID = FB.UserId;
                NetDataManager.Instance.AccountType = global::Constants.FACEBOOK;
            }
            else
            {
                NetDataManager.Instance.AccountID = GoogleManager.Instance.AccountID;
                NetDataManager.Instance.AccountType = global::Constants.GOOGLE;
            }

            m_GuestChange = null;

            // Saves the new identity so that later launches and the account label in Init use the
            // linked account.
            EncryptedPlayerPrefs.SetString("UserID", NetDataManager.Instance.AccountID);
            PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);

            // The account is no longer a guest, so the link buttons are hidden.
            SetChangeAccountButton(false);
        }

        return;
    }
    public override void OnErrorPacket(short id, short errorDetail)
    {
        // The ID is compared by absolute value, so a negated packet ID also matches. A
        // duplicate-link error is handled like a successful change: the account is saved and the
        // game restarts.
        if (Mathf.Abs(id) == PacketAccountGuestChangeAns.getid() && errorDetail == (int)Defines.eERROR.GUEST_CHANGE_DUPLICATE)
        {
            if (m_GuestChange.AccountType == global::Constants.FACEBOOK)
            {
                NetDataManager.Instance.AccountID = FB.UserId;
                NetDataManager.Instance.AccountType = global::Constants.FACEBOOK;
            }
            else
            {
                NetDataManager.Instance.AccountID = GoogleManager.Instance.AccountID;
                NetDataManager.Instance.AccountType = global::Constants.GOOGLE;
            }

            m_GuestChange = null;

            EncryptedPlayerPrefs.SetString("UserID", NetDataManager.Instance.AccountID);
            PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);

            // 처리만 되정고 패킷이 늦어지는 경우 있음.
            gamemanager.Instance.ReStart();

            Debug.Log("PacketAccountGuestChangeAns Failed");
        }

        // The base handler runs for every error, including the one handled above.
        base.OnErrorPacket(id, errorDetail);
    }

    /// <summary>
    /// Shows or hides the Google and Facebook link buttons together, skipping either one if
    /// missing.
    /// </summary>
    public void SetChangeAccountButton(bool bActive)
    {
            if (transform.FindChild("Btn_Setting/Google") != null)
                transform.FindChild("Btn_Setting/Google").gameObject.SetActive(bActive);

            if (transform.FindChild("Btn_Setting/Facebook") != null)
                transform.FindChild("Btn_Setting/Facebook").gameObject.SetActive(bActive);
    }
}

/// <summary>
/// Adds nothing, so it behaves exactly like OptionUI; its constructor still runs the base one that
/// creates the radio groups.
/// </summary>
class OptionUIKakao : OptionUI
{
    public OptionUIKakao()
    {
        
    }
}
