/*
 * Runs the login screen. Init caches the child panels, localizes their labels and wires their
 * buttons, and SetLoginPanel then chooses which panel is visible while it records the current and
 * previous panel. Each login path (saved auto-login, id and password, account creation, Facebook,
 * Google, guest and Kakao) restarts the IOCP client, connects to the gateway, fills NetDataManager
 * with the account id, password and type, and sends a channel login. The server's answers come
 * back through OnRecivePacket, and each answer sends the next request until a scene is loaded.
 * Loop times out a pending login, and FixedUpdate sends a keep-alive every five seconds once the
 * connection has moved off the gateway.
 */
using UnityEngine;
using Net;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The overrides OnClick, OnRecivePacket and OnRecvEvent do their own handling first and then
/// always pass the call on to the UIContainer base.
/// </summary>
internal class LoginUI : UIContainer
{
    /// <summary>
    /// These values are passed to SetLoginPanel, and each one picks which of the four cached panels
    /// and the account selector are active. Title, None and MultiLogin hide all of them, while
    /// AccountPanel shows only the account selector. ChannelPanel has no case there, so setting it
    /// changes only the recorded panel.
    /// </summary>
    public enum E_LoginPanel : int
    {
        None,
        Title,
        AccountPanel,
        TermsPanel,
        LoginPanel,
        MakeIDPanel,
        ChannelPanel,
        NickSetPanel,
        MultiLogin,
    }

    /// <summary>
    /// The account type: NetDataManager.AccountType, the login packet's type byte and the saved
    /// "AccountType". The login paths here set 1 id/password (AWS), 2 Facebook, 3 Google
    /// (gamemanager unlocks Google achievements for 3), 5 Kakao and 7 guest. Every other spelling of
    /// the account type (AccountTypes.cs) points here.
    /// </summary>
    public enum E_LoginType : int
    {
        AWS = 1,
        Facebook = 2,
        Google = 3,
        Naver = 4,
        Kakao = 5,
        Guest = 7,
    }

    private enum E_TERMS_ARGEE : int
    {
        service,
        policy,
        Max,
    }

    /// <summary>
    /// This is read-only from outside. It changes through SetLoginPanel, and OnClickLoginBack
    /// writes the backing field directly.
    /// </summary>
    public E_LoginPanel currentLoginPanel { get { return mCurrentLoginPanel; } }
    List<GameObject> mChannelList = new List<GameObject>();

    private GameObject mUserJoinPanel;
    private GameObject mUserLoginPanel;
    private GameObject mUserMakePanel;
    private GameObject mInputNamePanel;
    private GameObject mSelectAccountPanel;
    private GameObject mTouchUI;
    private GameObject mKakaoLoginBtn;

    private int mChannelState = -1;

    /// <summary>
    /// SetLoginPanel copies the current value here before each change. Both fields start at Title,
    /// so the SetLoginPanel(Title) call in Init leaves them equal.
    /// </summary>
    private E_LoginPanel mPrevLoginPanel = E_LoginPanel.Title;
    private E_LoginPanel mCurrentLoginPanel = E_LoginPanel.Title;
    private E_TERMS_ARGEE mToggleTerms;

    public static WebViewObject webViewObject = null;

    /// <summary>
    /// Returns false on every call, so anything that asks whether this screen may be closed is
    /// refused.
    /// </summary>
    public override bool IsCloseEnable()
    {
        return false;
    }

    /// <summary>
    /// This is the countdown, in seconds, for the keep-alive in FixedUpdate. At 0 or below, the
    /// next FixedUpdate that gets past its early returns sends at once and resets it to 5.
    /// </summary>
    float timer = 0f;

    /// <summary>
    /// Stops whatever background track is playing before starting background 1001, so two tracks
    /// never overlap when the login scene opens.
    /// </summary>
    void Start()
    {
        timer = 0f;

        BiSingleton<SoundManager>.Instance.StopBG();
        BiSingleton<SoundManager>.Instance.PlayBG(1001,true);
    }

    /// <summary>
    /// LocalizeDefaultSet runs first, so labels hold their text before any panel is shown or
    /// hidden. The four panels are looked up without null checks, so those children must exist. The
    /// Kakao button is optional: it is cached only when present and starts hidden. The account
    /// selector is switched on here, but the SetLoginPanel(Title) call below hides it again.
    /// </summary>
    public override void Init()
    {
        LocalizeDefaultSet();

        mInputNamePanel = transform.FindChild("NickName").gameObject;
        mUserLoginPanel = transform.FindChild("UserInfoPanel").gameObject;
        mUserJoinPanel = transform.FindChild("UserJoinPanel").gameObject;
        mUserMakePanel = transform.FindChild("UserMakePanel").gameObject;
        mSelectAccountPanel = transform.FindChild("Account_Eng").gameObject;
        mSelectAccountPanel.SetActive(true);
        if (transform.FindChild("BGPanel/Btn_Kakao") != null)
        { 
            mKakaoLoginBtn = transform.FindChild("BGPanel/Btn_Kakao").gameObject;
            mKakaoLoginBtn.SetActive(false);
        }

        // For the two publish types checked here, GlobalKakao fills the join panel's two scrolling
        // text lists, Area0 and Area1.
        if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex || DqGlobal.ePublishType == E_PUBLISH_TYPE.Weldato)
        {
            GlobalKakao.InputTerm(mUserJoinPanel.transform.FindChild("DragArea/Area0").GetComponent<UITextList>());
            GlobalKakao.InputIndividualInfo(mUserJoinPanel.transform.FindChild("DragArea/Area1").GetComponent<UITextList>());
        }

        BtnSet();

        // The screen starts on Title, where every cached panel, including the account selector, is
        // hidden.
        SetLoginPanel(E_LoginPanel.Title);

        BiUtil.ConvertPrefabs();
        // PlayerPrefs.Save writes any pending preference changes to disk.
        PlayerPrefs.Save();


    }

    public override void OnTranslation()
    {
    }
    /// <summary>
    /// Each label is looked up, checked for null, then looked up again to set its text from a
    /// localization id. A prefab that lacks any of these paths keeps that label's default text and
    /// does not throw. One id is reused wherever two labels show the same string, such as the two
    /// touch labels on the title or the password placeholders in both the login and make-id panels.
    /// </summary>
    private void LocalizeDefaultSet()
    {
        if (transform.FindChild("BGPanel/TitleImage/TapPlz/Lab_Touch") != null)
            transform.FindChild("BGPanel/TitleImage/TapPlz/Lab_Touch").GetComponent<UILabel>().text = BiLocalization.Get(100931);

        if (transform.FindChild("BGPanel/TitleImage/TapPlz/Lab_Touch1") != null)
            transform.FindChild("BGPanel/TitleImage/TapPlz/Lab_Touch1").GetComponent<UILabel>().text = BiLocalization.Get(100931);

        if (transform.FindChild("NickName/Lab_Channel") != null)
            transform.FindChild("NickName/Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(100930);

        if (transform.FindChild("NickName/Input/Label") != null)
            transform.FindChild("NickName/Input/Label").GetComponent<UILabel>().text = BiLocalization.Get(100929);

        if (transform.FindChild("NickName/Lab_Word0") != null)
            transform.FindChild("NickName/Lab_Word0").GetComponent<UILabel>().text = BiLocalization.Get(201113);

        if (transform.FindChild("NickName/Lab_Word1") != null)
            transform.FindChild("NickName/Lab_Word1").GetComponent<UILabel>().text = BiLocalization.Get(201422);

        if (transform.FindChild("NickName/BtnPanel/OK/Label") != null)
            transform.FindChild("NickName/BtnPanel/OK/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);

        //UserInfoPanel
        if (transform.FindChild("UserInfoPanel/Label/Lab_Channel") != null)
            transform.FindChild("UserInfoPanel/Label/Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(100923);

        if (transform.FindChild("UserInfoPanel/Label/Lab_User0") != null)
            transform.FindChild("UserInfoPanel/Label/Lab_User0").GetComponent<UILabel>().text = BiLocalization.Get(100925);

        if (transform.FindChild("UserInfoPanel/LabelPanel/ID/Label") != null)
            transform.FindChild("UserInfoPanel/LabelPanel/ID/Label").GetComponent<UILabel>().text = BiLocalization.Get(100917);

        if (transform.FindChild("UserInfoPanel/Label/Lab_User1") != null)
            transform.FindChild("UserInfoPanel/Label/Lab_User1").GetComponent<UILabel>().text = BiLocalization.Get(100924);

        if (transform.FindChild("UserInfoPanel/LabelPanel/Pass/Label") != null)
            transform.FindChild("UserInfoPanel/LabelPanel/Pass/Label").GetComponent<UILabel>().text = BiLocalization.Get(100912);

        if (transform.FindChild("UserInfoPanel/BtnPanel/Login/Label") != null)
            transform.FindChild("UserInfoPanel/BtnPanel/Login/Label").GetComponent<UILabel>().text = BiLocalization.Get(100932);

        if (transform.FindChild("UserInfoPanel/BtnPanel/MakeID/Label") != null)
            transform.FindChild("UserInfoPanel/BtnPanel/MakeID/Label").GetComponent<UILabel>().text = BiLocalization.Get(100921);

        if (transform.FindChild("UserInfoPanel/BtnPanel/FindPass/Label") != null)
            transform.FindChild("UserInfoPanel/BtnPanel/FindPass/Label").GetComponent<UILabel>().text = BiLocalization.Get(100873);

        //UserJoinPanel
        if (transform.FindChild("UserJoinPanel/Label/Lab_Channel") != null)
            transform.FindChild("UserJoinPanel/Label/Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(100921);

        if (transform.FindChild("UserJoinPanel/Label/Lab_Accept0") != null)
            transform.FindChild("UserJoinPanel/Label/Lab_Accept0").GetComponent<UILabel>().text = BiLocalization.Get(100937);

        if (transform.FindChild("UserJoinPanel/Label/Lab_Accept1") != null)
            transform.FindChild("UserJoinPanel/Label/Lab_Accept1").GetComponent<UILabel>().text = BiLocalization.Get(100934);

        //UserMakePanel
        if (transform.FindChild("UserMakePanel/Label/Lab_Channel") != null)
            transform.FindChild("UserMakePanel/Label/Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(100913);

        if (transform.FindChild("UserMakePanel/Label/Lab_Word0") != null)
            transform.FindChild("UserMakePanel/Label/Lab_Word0").GetComponent<UILabel>().text = BiLocalization.Get(201114);
        
        if (transform.FindChild("UserMakePanel/Label/Lab_Word1") != null)
            transform.FindChild("UserMakePanel/Label/Lab_Word1").GetComponent<UILabel>().text = BiLocalization.Get(201115);

        if (transform.FindChild("UserMakePanel/Label/Label0") != null)
            transform.FindChild("UserMakePanel/Label/Label0").GetComponent<UILabel>().text = BiLocalization.Get(100925);

        if (transform.FindChild("UserMakePanel/LabelPanel/ID/Label") != null)
            transform.FindChild("UserMakePanel/LabelPanel/ID/Label").GetComponent<UILabel>().text = BiLocalization.Get(100917);

        if (transform.FindChild("UserMakePanel/Label/Label1") != null)
            transform.FindChild("UserMakePanel/Label/Label1").GetComponent<UILabel>().text = BiLocalization.Get(100915);

        if (transform.FindChild("UserMakePanel/LabelPanel/Pass/Label") != null)
            transform.FindChild("UserMakePanel/LabelPanel/Pass/Label").GetComponent<UILabel>().text = BiLocalization.Get(100912);

        if (transform.FindChild("UserMakePanel/Label/Label2") != null)
            transform.FindChild("UserMakePanel/Label/Label2").GetComponent<UILabel>().text = BiLocalization.Get(100914);

        if (transform.FindChild("UserMakePanel/LabelPanel/PassConfirm/Label") != null)
            transform.FindChild("UserMakePanel/LabelPanel/PassConfirm/Label").GetComponent<UILabel>().text = BiLocalization.Get(100912);

        if (transform.FindChild("UserMakePanel/Label/Label3") != null)
            transform.FindChild("UserMakePanel/Label/Label3").GetComponent<UILabel>().text = BiLocalization.Get(201116);

        if (transform.FindChild("UserMakePanel/LabelPanel/Email/Label") != null)
            transform.FindChild("UserMakePanel/LabelPanel/Email/Label").GetComponent<UILabel>().text = BiLocalization.Get(201122);

        if (transform.FindChild("UserMakePanel/Label/Lab_Word2") != null)
            transform.FindChild("UserMakePanel/Label/Lab_Word2").GetComponent<UILabel>().text = BiLocalization.Get(201117);
        
        if (transform.FindChild("UserMakePanel/BtnPanel/MakeIDOK/Label") != null)
            transform.FindChild("UserMakePanel/BtnPanel/MakeIDOK/Label").GetComponent<UILabel>().text = BiLocalization.Get(100918);
    }

    public override void Close()
    { 
    }
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so only a stored 1 enables auto-login. It is
    /// also skipped while NetDataManager.onLogout is set, so a user who has just logged out is not
    /// signed straight back in. The method returns false when auto-login is off or the gateway
    /// connect fails, and true once the channel login has been sent.
    /// </summary>
    public bool CheckAutoLogin()
    {
        int iAutoLogin = PlayerPrefs.GetInt("AutoLogin");
        bool autoLogin = iAutoLogin == 1 ? true : false;
        if (autoLogin && !NetDataManager.Instance.onLogout)
        {
            return AutoLogin();
        }

        return false;
    }
    /// <summary>
    /// Any existing socket is closed before StartIOCPClient, so the gateway connect always starts
    /// on a fresh client. sendflag is set before connecting, as in the Kakao path. The id and
    /// password come from EncryptedPlayerPrefs "UserID" and "UserPW". AccountType is not changed
    /// here, so the channel login uses whatever type NetDataManager already holds.
    /// </summary>
    bool AutoLogin()
    {
        if (Networker.Instance.mIOCPClient != null)
        {
            Networker.Instance.mIOCPClient.closeSocket();
        }
        Networker.Instance.StartIOCPClient();
        Networker.Instance.mIOCPClient.sendflag = true;

        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            // On failure, the popup's callback goes back to the title after 0.5 s. Invoke finds
            // InvokeGoTitle by its name as a string, so renaming that method would break this
            // silently.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001),
                (OkPopupUI.Button button) =>
                {
                    this.Invoke("InvokeGoTitle", 0.5f);
                });
            return false;
        }
        string id = EncryptedPlayerPrefs.GetString("UserID");
        NetDataManager.Instance.AccountID = id;
        NetDataManager.Instance.userName = id;
        NetDataManager.Instance.userPass = EncryptedPlayerPrefs.GetString("UserPW");

        Networker.Instance.SendChannelLogin(NetDataManager.Instance.AccountType);
        
        return true;
    }
    /// <summary>
    /// Counts down Networker's m_CompleteLoginTimeout only while m_CheckCompleteLogin is set. The
    /// flag is cleared before the popup opens, so the popup appears once rather than every frame
    /// afterwards. For example, with the 5 s timeout that OnRecvEvent restores, at 60 frames per
    /// second the popup opens after about 300 frames.
    /// </summary>
    public override void Loop()
    {
        if (Networker.Instance.m_CheckCompleteLogin)
        {
            Networker.Instance.m_CompleteLoginTimeout -= Time.deltaTime;
            if (Networker.Instance.m_CompleteLoginTimeout < 0f)
            {
                Networker.Instance.m_CheckCompleteLogin = false;
                Debug.Log(">>>>>>>LoginUI Loop()");
                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100599), OkPopUpGoTitle);
            }
        }
    }
    /// <summary>
    /// OK goes back to the title after a 0.5 s delay. Any other button quits the application.
    /// </summary>
    public void OkPopUpGoTitle(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            this.Invoke("InvokeGoTitle", 0.5f);
        }
        else
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Invoke can only call a method on this component by its name, so this instance wrapper lets
    /// it reach the static GoTitle.
    /// </summary>
    private void InvokeGoTitle()
    {
        GoTitle();
    }
    /// <summary>
    /// Being static, this needs no LoginUI instance. It opens "LoginUIKaKao" for the single publish
    /// type checked and "LoginUI" for all others, then loads the scene named "newmainManu".
    /// </summary>
    public static void GoTitle()
    {
        if(DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
            BiSingleton<UIMgr>.Instance.Open("LoginUIKaKao");
        else
            BiSingleton<UIMgr>.Instance.Open("LoginUI");

        Application.LoadLevel("newmainManu");
    }
    /// <summary>
    /// Hands each button container to SetChildBtn. OnClick below switches on the clicked object's
    /// name, so the child names under these containers must match its cases. The background panel
    /// is registered only when it holds a Btn_Kakao child. The other containers are looked up
    /// without a null check, so they must exist.
    /// </summary>
    void BtnSet()
    {
        GameObject UserInfoBtnPanel = transform.FindChild("UserInfoPanel/BtnPanel").gameObject;
        SetChildBtn(UserInfoBtnPanel);

        GameObject UserButtonPanel = transform.FindChild("UserJoinPanel/BtnPanel").gameObject;
        SetChildBtn(UserButtonPanel);

        GameObject UserMakeBtnPanel = transform.FindChild("UserMakePanel/BtnPanel").gameObject;
        SetChildBtn(UserMakeBtnPanel);

        GameObject NickBtnPanel = transform.FindChild("NickName/BtnPanel").gameObject;
        SetChildBtn(NickBtnPanel);

        if (transform.FindChild("BGPanel/Btn_Kakao") != null)
        {
            GameObject KakaoBtnPanel = transform.FindChild("BGPanel").gameObject;
            SetChildBtn(KakaoBtnPanel);
         }

        GameObject SelectAccountBtn = transform.FindChild("Account_Eng").gameObject;
        SetChildBtn(SelectAccountBtn);
    }
    /// <summary>
    /// Only an empty id is rejected. The password is sent exactly as typed, even when it is empty.
    /// NetDataManager is filled only after the gateway connect succeeds, so a failed connect leaves
    /// the previous account fields untouched. Type 1 is saved to PlayerPrefs "AccountType" after
    /// the channel login has been sent.
    /// </summary>
    void OnClickLoginDoing()
    {
        string id = transform.FindChild("UserInfoPanel/LabelPanel/ID").GetComponent<UIInput>().value;
        string pass = transform.FindChild("UserInfoPanel/LabelPanel/Pass").GetComponent<UIInput>().value;

        if (id.Length == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100600));
            return;
        }

        if (Networker.Instance.mIOCPClient != null)
        {
            Networker.Instance.mIOCPClient.closeSocket();
        }
        Networker.Instance.StartIOCPClient();
        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001),
                                                    (OkPopupUI.Button button) =>
                                                    {
                                                        this.Invoke("InvokeGoTitle", 0.5f);
                                                    });
            return;
        }

        NetDataManager.Instance.AccountID = id;
        NetDataManager.Instance.userName = id;
        NetDataManager.Instance.userPass = pass;
        NetDataManager.Instance.AccountType = 1;

        Networker.Instance.SendChannelLogin(NetDataManager.Instance.AccountType);
        PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);
    }

    /// <summary>
    /// Runs when the world list answer arrives. It returns without doing anything when serverInfo
    /// is empty, and otherwise always uses the first entry. The waiting text depends on
    /// AccountType: types 3, 2, 5 and 7 each have a fixed localized string, type 1 formats the
    /// account id into its string, and any other type shows an empty message in the 5 s delay
    /// popup.
    /// </summary>
    void OnClickChannelLogin()
    {
        if (NetDataManager.Instance.serverInfo.Length == 0)
            return;

        string kakaoMessage = string.Empty;
        if(NetDataManager.Instance.AccountType == 3)
        {
            kakaoMessage = BiLocalization.Get(100601);
        }
        else if(NetDataManager.Instance.AccountType == 1)
        {
            kakaoMessage = new StringBuilder().AppendFormat(BiLocalization.Get(100602), NetDataManager.Instance.AccountID).ToString();
        }
        else if (NetDataManager.Instance.AccountType == 2)
        {
            kakaoMessage = BiLocalization.Get(100603);
        }
        else if (NetDataManager.Instance.AccountType == 5)
        {
            kakaoMessage = BiLocalization.Get(100604);
        }
        else if (NetDataManager.Instance.AccountType == 7)
        {
            kakaoMessage = BiLocalization.Get(201393);
        }
        BiSingleton<UIMgr>.Instance.OpenDelayPopup(kakaoMessage, 5f, true);
        // The gateway socket is closed before the same client connects to the chosen server's ip
        // and port.
        Networker.Instance.mIOCPClient.closeSocket();

        // ip, port and currrentServer in NetDataManager are all updated before Connect.
        // FixedUpdate compares that ip and port with the gateway's, so after this step the
        // keep-alive starts even if the connect fails.
        NetDataManager.Instance.ip = NetDataManager.Instance.serverInfo[0].ServerIP;
        NetDataManager.Instance.port = NetDataManager.Instance.serverInfo[0].ServerPort;
        NetDataManager.Instance.currrentServer = NetDataManager.Instance.serverInfo[0];
        Debug.Log(string.Format("IP : {0} === PORT : {1}", NetDataManager.Instance.ip, NetDataManager.Instance.port));
        bool result = Networker.Instance.mIOCPClient.Connect(NetDataManager.Instance.ip, (ushort)NetDataManager.Instance.port, Networker.Instance);
        Debug.Log(string.Format("Connect Fail or Sucess : {0}", (result == true ? "Sucess" : "Fail")));

        // On success, the reconnect flags on SaleEventUI and GameUI are cleared before the world
        // login is sent. The channel name is built from a localized prefix, a space and the server
        // number, so ServerNo 3 gives the prefix followed by " 3".
        if (result)
        {
            SaleEventUI.isReconect = false;
            GameUI.isReconect = false;
            Networker.Instance.SendWorldLogin(false);
            ServerInfo info = NetDataManager.Instance.serverInfo[0];
            NetDataManager.Instance.selectChannelName = BiLocalization.Get(100634) + " " + info.ServerNo.ToString();
        }
        else
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001));
        }
    }

    /// <summary>
    /// From LoginPanel, this returns to the account selector. From any other panel, it hides the
    /// make-id panel and shows the login panel. That branch writes mCurrentLoginPanel directly
    /// rather than calling SetLoginPanel, so mPrevLoginPanel is not updated and the join and
    /// nickname panels keep their state.
    /// </summary>
    void OnClickLoginBack()
    {
        if (mCurrentLoginPanel == E_LoginPanel.LoginPanel)
        {
            mUserLoginPanel.SetActive(false);
            SetLoginPanel(E_LoginPanel.AccountPanel);
        }
        else
        {
            mUserLoginPanel.SetActive(true);
            mUserMakePanel.SetActive(false);
            mCurrentLoginPanel = E_LoginPanel.LoginPanel;
        }
    }

    /// <summary>
    /// Runs on a click of either toggle, and moves on only when both Agree0 and Agree1 are on, so
    /// ticking one alone does nothing. It then shows the account selector and stores an empty
    /// "terms" string in PlayerPrefs.
    /// </summary>
    void OnClickAgree()
    {
        if (mUserJoinPanel.transform.FindChild("BtnPanel/Agree0").GetComponent<UIToggle>().value && mUserJoinPanel.transform.FindChild("BtnPanel/Agree1").GetComponent<UIToggle>().value)
        {
            mUserJoinPanel.SetActive(false);
            SetLoginPanel(E_LoginPanel.AccountPanel);

            PlayerPrefs.SetString("terms", string.Empty);
        }
    }

    /// <summary>
    /// Checks run in this order: the id is not empty, the id has no "@", the email is either empty
    /// or contains "@", the password is 6 to 12 characters inclusive, and the password equals its
    /// confirmation. The first check that fails opens its popup and stops. For example, a
    /// 5-character password is rejected and a 12-character one passes.
    /// </summary>
    void MakeAccount()
    {
        string id = transform.FindChild("UserMakePanel/LabelPanel/ID").GetComponent<UIInput>().value;
        string Email = transform.FindChild("UserMakePanel/LabelPanel/Email").GetComponent<UIInput>().value;
        string pass = transform.FindChild("UserMakePanel/LabelPanel/Pass").GetComponent<UIInput>().value;
        string passCon = transform.FindChild("UserMakePanel/LabelPanel/PassConfirm").GetComponent<UIInput>().value;

        if (id.Length == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100600));
            return;
        }

        if( id.Contains("@") )
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201118));
            return;
        }

        if (Email.Length > 0 && !Email.Contains("@"))
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201119));
            return;
        }

        if (pass.Length < 6 || pass.Length > 12)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100605));
            return;
        }

        if (pass != passCon)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100606));
            return;
        }

        // Unlike the other login paths, the client is started only when it is missing. Its socket
        // is then closed either way before the gateway connect.
        if (Networker.Instance.mIOCPClient == null)
        {
            Networker.Instance.StartIOCPClient();
        }
        Networker.Instance.mIOCPClient.closeSocket();
        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001),
                (OkPopupUI.Button button) =>
                {
                    this.Invoke("InvokeGoTitle", 0.5f);
                });
            return;
        }

        // The request carries the id, password and email, both flags set to 0, an empty phone
        // number and a fresh UUID from SystemPlugin.CreateUUID. The account fields are set before
        // sending. The PacketRegidAns branch later records type 1.
        PacketRegidReq send = new PacketRegidReq();
        NetDataManager.Instance.AccountID = id;
        NetDataManager.Instance.userName = id;
        NetDataManager.Instance.userPass = pass;
        send.Name = id;
        send.Pass = pass;
        send.Email = Email;
        send.smsflag = 0;
        send.emailflag = 0;
        send.PhoneNum = string.Empty;
        send.BicoreCode = SystemPlugin.CreateUUID();
        Networker.Instance.mIOCPClient.send(send);

    }
    /// <summary>
    /// Returns true when the name contains any entry of the loaded chat filter or any of the fixed
    /// words appended below. string.IndexOf(string) compares by culture and is case-sensitive, so a
    /// different casing of a word is not matched. The loop does not stop at the first hit, because
    /// the result records only whether any word occurred.
    /// </summary>
    bool FilteringChat(string name)
    {
        string chattingString = name;
        bool badChat = false;
        List<string> ChatFilter = DataLoader.m_ChatFilter.GetStrList();
        ChatFilter.Add("블러드스톤");
        ChatFilter.Add("GM");
		ChatFilter.Add("이벤트");
		ChatFilter.Add("관리자");
		ChatFilter.Add("관리진");
		ChatFilter.Add("담당자");
		ChatFilter.Add("서비스담당자");
		ChatFilter.Add("이벤트담당자");
		ChatFilter.Add("weldato");
		ChatFilter.Add("바이코어");
		ChatFilter.Add("대표이사");
        ChatFilter.Add("운영진");
        ChatFilter.Add("운영자");
            
        foreach (var filter in ChatFilter)               // 채팅 필터링
        {
            int chatID = chattingString.IndexOf(filter);
            if (chatID != -1)
            {
                badChat = true;
            }
        }

        return badChat;
    }
    /// <summary>
    /// A nickname must be 1 to 8 characters long, counted as string Length (UTF-16 code units), and
    /// must not match FilteringChat. The request also carries the phone number from SystemPlugin.
    /// userName, NicName and ClanName are set as soon as the request is sent, before any answer
    /// arrives. A non-empty ClanName is what the PacketLoginAns branch checks to skip the nickname
    /// panel.
    /// </summary>
    void SetName()
    {
        string name = mInputNamePanel.transform.FindChild("Input").GetComponent<UIInput>().value;
        if (name.Length == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100607));
            return;
        }

        if (name.Length > 8)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100608));
            return;
        }

        if (FilteringChat(name))          //닉네임 필터링
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100078));
            return;
        }

        PacketSetNickReq send = new PacketSetNickReq();
        send.Nick = name;
        send.PhoneNum = SystemPlugin.getPhoneNumber();
        Networker.Instance.mIOCPClient.send(send);

        NetDataManager.Instance.userName = name;
        NetDataManager.Instance.NicName = name;
        NetDataManager.Instance.ClanName = name;

        Debug.Log(">>>>>>> send packet nick name");
    }
    /// <summary>
    /// Dispatches on the clicked GameObject's name, so renaming a button in the prefab silently
    /// disconnects it. Btn0, Btn1 and Btn2 are the guest, Facebook and Google buttons. Both terms
    /// toggles lead to the same check. base.OnClick runs afterwards whether or not a case matched.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        int param = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "Login":
                OnClickLoginDoing();
                break;

            case "MakeID":
                SetLoginPanel(E_LoginPanel.MakeIDPanel);
                break;

            case "FindPass":
                BiSingleton<UIMgr>.Instance.OpenPopUp("FindSecretNumUI", true);
                break;

            case "Btn_Back":
                OnClickLoginBack();
                break;

            case "Agree0":
            case "Agree1":
                OnClickAgree();
                break;

            case "MakeIDOK":
                MakeAccount();
                break;

            case "OK":
                SetName();
                break;
            case "Btn_Kakao":
                OnClickKakao();
                break;

            case "Btn0":
                OnClickGuest();
                break;
            case "Btn1":
                OnClickFacebook();
                break;

            case "Btn2":
                OnClickGoogle();
                break;
        }

        base.OnClick(go);
    }

    /// <summary>
    /// Sets m_IsUsingInapp and hides every panel before Facebook initialization starts.
    /// onLoginSucess, registered here as the success callback, clears that flag and unlocks the UI.
    /// m_GlobalAccountType is set to 2 for the later tracking calls.
    /// </summary>
    public void OnClickFacebook()
    { 
        GlobalInApp.m_IsUsingInapp = true;
        BiSingleton<UIMgr>.Instance.LockUI(false);
        Facebookmanager.m_onLoginScucess = onLoginSucess;

        SetLoginPanel(E_LoginPanel.None);
        Facebookmanager.Init();

        m_GlobalAccountType = 2;
        Tracking.BeforeRegistration(2);
    }

    /// <summary>
    /// This is the same preparation as the Facebook path. The callback is registered before
    /// Authenticate is called, so any result reported through it reaches onLoginSucess.
    /// </summary>
    public void OnClickGoogle()
    { 
        GlobalInApp.m_IsUsingInapp = true;
        BiSingleton<UIMgr>.Instance.LockUI(false);
        SetLoginPanel(E_LoginPanel.None);

        Tracking.BeforeRegistration(3);
        GoogleManager.Instance.m_onLoginScucess = onLoginSucess;
        GoogleManager.Instance.Authenticate();
        m_GlobalAccountType = 3;
    }
    
    /// <summary>
    /// Shared by the Facebook and Google paths. It always clears m_IsUsingInapp and unlocks the UI,
    /// and on failure it returns to the account selector. When m_IsLogin is already set, it stops
    /// there. If the gateway connect fails, the popup quits the application instead of going back
    /// to the title. notReconnect is set only after a successful connect, the password is emptied,
    /// and the account type comes from the caller.
    /// </summary>
    public void onLoginSucess(bool isSucess, int accounttype, string accountName)
    { 
        GlobalInApp.m_IsUsingInapp = false;

        BiSingleton<UIMgr>.Instance.UnLockUI();

        if(!isSucess)
        {
            SetLoginPanel(E_LoginPanel.AccountPanel);
            return;
        }

        if (NetDataManager.Instance.m_IsLogin)        // 다른 계정 이미 접속
            return;

        if (Networker.Instance.mIOCPClient != null)
        {
            Networker.Instance.mIOCPClient.closeSocket();
        }
        Networker.Instance.StartIOCPClient();
        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100598),
                (OkPopupUI.Button button) =>
                {
                    Application.Quit();
                });
            return;
        }

        Networker.Instance.mIOCPClient.notReconnect = true;

        NetDataManager.Instance.AccountID = accountName;
        NetDataManager.Instance.userName = accountName;
        NetDataManager.Instance.userPass = string.Empty;
        NetDataManager.Instance.AccountType = accounttype;

        Networker.Instance.SendChannelLogin(accounttype);

        PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);

    }
    /// <summary>
    /// With "AutoLogin" set to 1, the saved EncryptedPlayerPrefs "UserID" is reused as the account
    /// id. Otherwise SystemPlugin.UUID supplies it. The password is always empty and the type is
    /// always 7, both in memory and in PlayerPrefs.
    /// </summary>
    public void OnClickGuest()
    {
        Debug.Log("OnClickGuest");
        Tracking.BeforeRegistration(7);

        if (Networker.Instance.mIOCPClient != null)
        {
            Networker.Instance.mIOCPClient.closeSocket();
        }
        Networker.Instance.StartIOCPClient();
        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001),
                                                    (OkPopupUI.Button button) =>
                                                    {
                                                        this.Invoke("InvokeGoTitle", 0.5f);
                                                    });
            return;
        }

        string id = string.Empty;
        string pass = string.Empty;

        //첫 로그인 시 저장되어 있는 아이디 비밀번호 체크
        if (PlayerPrefs.GetInt("AutoLogin") == 1)
        {
            id = EncryptedPlayerPrefs.GetString("UserID");
            pass = string.Empty;
        }
        else
        {
            string n = SystemPlugin.UUID();
            id = n;
            pass = string.Empty;
        }

        NetDataManager.Instance.AccountID = id;
        NetDataManager.Instance.userName = id;
        NetDataManager.Instance.userPass = string.Empty;
        NetDataManager.Instance.AccountType = 7;

        Networker.Instance.SendChannelLogin(7);

        m_GlobalAccountType = 7;

        PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);
        Debug.Log("OnClickGuest send");
    }

    void OnClickBackMultiLogin()
    {
        SetLoginPanel(E_LoginPanel.MultiLogin);
    }

    /// <summary>
    /// Kakao sign-in is asynchronous. onLoginComplete fetches the local user, onLocalUserComplete
    /// then does the gateway connect and channel login, and errors go to onLoginError.
    /// </summary>
    void OnClickKakao()
    {
        KakaoNativeExtension.Instance.Login(onLoginComplete, onLoginError);
    }
    /// <summary>
    /// Each answer handled here sends the next request: a login answer asks for the world list, the
    /// world list answer starts the channel connect and world login, a character list answer sends
    /// the cash event request, that answer sends the character select, and then come the tutorial
    /// step, the partner list and the collection. Only one branch runs for each packet id, and the
    /// base handler always runs afterwards.
    /// </summary>
    public override void OnRecivePacket(int packet)
    {
        if (PacketSetNickAns.getid() == packet)
        {
            mInputNamePanel.SetActive(false);

            FlurryAndMAT_Log_CreateAccount();

            Debug.Log(">>>>>>PacketSetNickAns ");
        }
        else if (PacketRegidAns.getid() == packet)
        {
            // On a successful registration, a popup opens and type 1 is recorded in memory and in
            // PlayerPrefs. No login request is sent from here.
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100609));

            NetDataManager.Instance.AccountType = 1;
            PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);
        }
        else if (PacketWorldListAns.getid() == packet)
        {
            OnClickChannelLogin();
        }
        else if (PacketCharacterListAns.getid() == packet)
        {
            PacketCashEventReq send = new PacketCashEventReq();
            send.Type = 1;
            send.ItemID = 4001;
            Networker.Instance.mIOCPClient.send(send);
        }
        else if (PacketCashEventAns.getid() == packet)
        {
            // The saved "SelectCharacter" index defaults to 0. It is reset and written back as 0
            // when it is past the end of characterList or points to a null entry. For example,
            // with 2 characters and a stored 3, character 0 is chosen and 0 is saved. Index 0 is
            // then read without a check, so characterList must hold at least one character.
            int selectPlayer = BiUtil.GetInt("SelectCharacter", 0);
            if (selectPlayer >= NetDataManager.Instance.characterList.Count || NetDataManager.Instance.characterList[selectPlayer] == null)
            {
                selectPlayer = 0;
                BiUtil.SetInt("SelectCharacter", selectPlayer);
            }
            NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[selectPlayer];
            gamemanager.Instance.m_selectedcharacter = NetDataManager.Instance.playCharacter.Job;

            PacketCharacterSelectReq req = new PacketCharacterSelectReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(req);
        }
        else if (PacketCharacterSelectAns.getid() == packet)
        {
            PacketTutorialGetStepReq send = new PacketTutorialGetStepReq();
            send.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(send);
        }
        else if (PacketTutorialGetStepAns.getid() == packet)
        {
            PacketPartnerGetListReq send = new PacketPartnerGetListReq();
            send.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(send);
        }
        else if(PacketPartnerGetListAns.getid() == packet)
        {
            // When no local pet collection exists, it is requested from the server. Otherwise the
            // locally loaded bytes are uploaded with type 1.
            if (!BiSingleton<CollectionManager>.Instance.IsLocalPetCollection())
            {
                PacketCollectGetReq sendCollect = new PacketCollectGetReq();
                Networker.Instance.mIOCPClient.send(sendCollect);
            }
            else
            {
                byte[] serializedBytes = BiSingleton<CollectionManager>.Instance.Load();
                PacketCollectSetReq setCollect = new PacketCollectSetReq();
                setCollect.Type = 1;
                setCollect.Collectbuffer = serializedBytes;
                Networker.Instance.mIOCPClient.send(setCollect);
            }

            // Both branches repeat the same index check and reset the character parts. Tutorial
            // mode hides the UI manager, starts the live packets and loads "Opening" directly.
            // Otherwise the scene fields are set to Lobby with VillageMode added, and loadingscene
            // takes over the load.
            if (TutorialManager.Instance.bTutorialMode)
            {
                int selectPlayer = BiUtil.GetInt("SelectCharacter", 0);
                if (selectPlayer >= NetDataManager.Instance.characterList.Count || NetDataManager.Instance.characterList[selectPlayer] == null)
                {
                    selectPlayer = 0;
                    BiUtil.SetInt("SelectCharacter", selectPlayer);
                }
                gamemanager.Instance.CharacterPartsReset(selectPlayer);
                BiSingleton<UIMgr>.Instance.gameObject.SetActive(false);

                Networker.Instance.LivePacketStart();
                Application.LoadLevel("Opening");
                
            } 
            else
            {
                int selectPlayer = BiUtil.GetInt("SelectCharacter", 0);
                if (selectPlayer >= NetDataManager.Instance.characterList.Count || NetDataManager.Instance.characterList[selectPlayer] == null)
                {
                    selectPlayer = 0;
                    BiUtil.SetInt("SelectCharacter", selectPlayer);
                }
                gamemanager.Instance.CharacterPartsReset(selectPlayer);
                gamemanager.Instance.prevscene = string.Empty;
                gamemanager.Instance.currentscene = "Lobby";
                gamemanager.Instance.addscene = "VillageMode";
                loadingscene.StartLoad();
            }
        }
        else if (PacketLoginAns.getid() == packet)
        {
            Debug.Log(">>>>>>>>PacketLoginAns");
            // The login system singleton is told the login is confirmed. An empty ClanName leads
            // to the nickname panel, where SetName fills it. Otherwise the world list is
            // requested, and its answer continues in OnClickChannelLogin.
            WeldatoLoginSystem.GetInstance().SetWeldatoLoginConfirm(true);
            Debug.Log("Success - PacketLoginAns");

            if (NetDataManager.Instance.ClanName.Length <= 0)
            {
                SetLoginPanel(E_LoginPanel.NickSetPanel);
            }
            else
            {
                Net.PacketWorldListReq send = new Net.PacketWorldListReq();
                Networker.Instance.mIOCPClient.send(send);
            }
        }
        else if (PacketWorldLoginAns.getid() == packet)
        {
            // The world login answer only reports the login to Tracking.
            FlurryAndMAT_Log_Login();
        }
        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// A "GAME_ClosePopup" event resets the login only when a panel beyond the account selector is
    /// showing, that is, not AccountPanel, Title, TermsPanel or None. The reset marks the server as
    /// not connected, stops the pending-login check with its timeout back at 5 s, and clears
    /// m_IsLogin. It logs out of Google or Facebook depending on AccountType, then shows the
    /// account selector.
    /// </summary>
    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "GAME_ClosePopup":
                {
                    if (mCurrentLoginPanel != E_LoginPanel.AccountPanel && mCurrentLoginPanel != E_LoginPanel.Title
                        && mCurrentLoginPanel != E_LoginPanel.TermsPanel && mCurrentLoginPanel != E_LoginPanel.None)
                    {
                        NetDataManager.Instance.m_ConnectServer = SERVER.NotConnect;
                        Networker.Instance.m_CheckCompleteLogin = false;
                        Networker.Instance.m_CompleteLoginTimeout = 5f;
                        NetDataManager.Instance.m_IsLogin = false;

                        if (NetDataManager.Instance.AccountType == 3)
                        {
                            AndroidGooglePlus.GetInstance().Logout();
                        }
                        else if (NetDataManager.Instance.AccountType == 2)
                        {
                            FB.Logout();
                        }
                        SetLoginPanel(E_LoginPanel.AccountPanel);
                    }
                }
                break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }

    /// <summary>
    /// Records the previous panel, then turns on the panels for the new value and turns off the
    /// rest. Only mSelectAccountPanel is null-checked, so Init must have cached the other four
    /// before the first call.
    /// </summary>
    public void SetLoginPanel(E_LoginPanel eLoginPanel)
    {
        mPrevLoginPanel = mCurrentLoginPanel;
        mCurrentLoginPanel = eLoginPanel;

        switch (mCurrentLoginPanel)
        {
            // 타이틀
            case E_LoginPanel.Title:
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;

            // 일반 로그인
            case E_LoginPanel.LoginPanel:
                mUserJoinPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                // For the single publish type checked here, both the id and password panel and the
                // Kakao button stay hidden, and Kakao initialization starts instead, continuing in
                // onInitComplete or onTokens. mKakaoLoginBtn is used without a check, so Btn_Kakao
                // must exist in the prefab for this branch.
                if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
                {
                    mUserLoginPanel.SetActive(false);
                    mKakaoLoginBtn.SetActive(false);
                    KakaoNativeExtension.Instance.Init(onInitComplete, onTokens);
                }
                else
                {
                    mUserLoginPanel.SetActive(true);
                }

                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;

            // 일반 계정 만들기
            case E_LoginPanel.MakeIDPanel:
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(true);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;

            //이용약관
            case E_LoginPanel.TermsPanel:
                mUserJoinPanel.SetActive(true);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;

            //닉네임 정하기
            case E_LoginPanel.NickSetPanel:
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(true);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;

            case E_LoginPanel.MultiLogin:
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                // After hiding every panel, the MultiLogin case hands the layout to the login
                // system singleton.
                WeldatoLoginSystem.GetInstance().SetWeldatoUiLayout();
                break;

            // 회원가입 타이틀
            case E_LoginPanel.AccountPanel:
                Debug.Log(">>>>> SetLoginPanel AccountPanel");
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(true);
                }
                break;

            case E_LoginPanel.None:
                mUserJoinPanel.SetActive(false);
                mUserLoginPanel.SetActive(false);
                mUserMakePanel.SetActive(false);
                mInputNamePanel.SetActive(false);
                if (mSelectAccountPanel != null)
                {
                    mSelectAccountPanel.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Offers a retry. OK starts the Kakao login again with the same callbacks, and cancel quits
    /// the application.
    /// </summary>
    void KaKaoLoginFailed()
    {
        BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100610), (OkPopupUI.Button button) =>
        {
            if (button == OkPopupUI.Button.OK)
            {
                KakaoNativeExtension.Instance.Login(onLoginComplete, onLoginError);
            }
            else
            {
                Application.Quit();
            }
        });
    }

    /// <summary>
    /// When the session is already authorized, the local user is fetched directly. Otherwise the
    /// terms panel is shown first.
    /// </summary>
    void onAuthorized(bool _authorized)
    {
        if (_authorized)
        {
            KakaoNativeExtension.Instance.LocalUser(onLocalUserComplete, onLocalUserError);
        }
        else
        {
			SetLoginPanel(E_LoginPanel.TermsPanel);
        }
    }

    /// <summary>
    /// This is the first step after Kakao initialization. It asks whether the session is authorized
    /// and receives the answer in onAuthorized.
    /// </summary>
    void onInitComplete()
    {
        KakaoNativeExtension.Instance.Authorized(onAuthorized);
    }

    /// <summary>
    /// When the token cache is valid, the local user is fetched at once. Otherwise the terms panel
    /// is shown.
    /// </summary>
    void onTokens()
    {
        if (KakaoNativeExtension.hasValidTokenCache())
        {
            KakaoNativeExtension.Instance.LocalUser(onLocalUserComplete, onLocalUserError);
        }
        else
        {
			SetLoginPanel(E_LoginPanel.TermsPanel);
        }
    }

    void onLoginComplete()
    {
        Debug.Log("KaKao - onLoginComplete");

        KakaoNativeExtension.Instance.LocalUser(onLocalUserComplete, onLocalUserError);
    }

    /// <summary>
    /// GlobalKakao.ErrorMessage gets the status first. The retry-or-quit popup opens only when it
    /// returns false.
    /// </summary>
    void onLoginError(string status, string message)
    {
        if (GlobalKakao.ErrorMessage(status) == false)
        {
            KaKaoLoginFailed();
        }
    }

    /// <summary>
    /// userId becomes both AccountID and userName, with an empty password and type 5. The socket is
    /// restarted, and sendflag is set before GateWayConnect, as in AutoLogin. A failed connect
    /// returns to the title without sending anything.
    /// </summary>
    void onLocalUserComplete()
    {
        Debug.Log("KaKao - onLocalUserComplete");

        string nickName = KakaoLocalUser.Instance.nickName;
        string hashedTalkUserId = KakaoLocalUser.Instance.hashedTalkUserId;
        string userId = KakaoLocalUser.Instance.userId;
        string profileImageUrl = KakaoLocalUser.Instance.profileImageUrl;
        string cuntryCode = KakaoLocalUser.Instance.countryIso;
        bool messageBlocked = KakaoLocalUser.Instance.messageBlocked;

        if (Networker.Instance.mIOCPClient != null)
        {
            Networker.Instance.mIOCPClient.closeSocket();
        }

        Networker.Instance.StartIOCPClient();
        Networker.Instance.mIOCPClient.sendflag = true;
        bool result = Networker.Instance.GateWayConnect();
        if (result == false)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001),
                (OkPopupUI.Button button) =>
                {
                    this.Invoke("InvokeGoTitle", 0.5f);
                });
            return;
        }

        Debug.Log("KaKao - GateWayConnect Success");

        NetDataManager.Instance.AccountID = userId;
        NetDataManager.Instance.userName = userId;
        NetDataManager.Instance.userPass = string.Empty;
        NetDataManager.Instance.AccountType = 5;

        Networker.Instance.SendChannelLogin(5);

        // For the single publish type checked, the login system singleton is initialized with
        // result code 1, the store type and the Kakao user id, and is then told an action
        // completed for that id.
        if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
        {
            int result_OpenCGPInit = 1;
            WeldatoLoginSystem.GetInstance().OpenCGPInit(result_OpenCGPInit, "CGP_APP_ID", (int)GlobalInApp.m_eStoreType, KakaoLocalUser.Instance.userId);
            WeldatoLoginSystem.GetInstance().TnkActionCompleted(userId);
        }

        // mKakaoLoginBtn is used without a check, so this path also needs the Kakao button to
        // exist.
        mKakaoLoginBtn.SetActive(false);
        Debug.Log("Try Connet GateWay()  ");
        KakaoInvitationTrackingExtension.Instance.invitationEvent(onInvitationEventComplete, onInvitationEventError);
    }

    /// <summary>
    /// This behaves like onLoginError. The retry popup opens only when GlobalKakao.ErrorMessage
    /// returns false.
    /// </summary>
    void onLocalUserError(string status, string message)
    {
        if (GlobalKakao.ErrorMessage(status) == false)
        {
            KaKaoLoginFailed();
        }
    }

    public void onInvitationEventComplete()
    {
    }

    public void onInvitationEventError(string status, string message)
    {
        if (GlobalKakao.ErrorMessage(status))
            return;
    }

    /// <summary>
    /// Nothing is sent until a client exists and NetDataManager's ip and port differ from the
    /// gateway's, which happens once OnClickChannelLogin has picked a server. Because timer starts
    /// at 0, the first eligible step sends at once, and after that one PacketGPTLiveReq goes out
    /// every 5 s of RealTime. For example, if each step advances 0.02 s, the next send comes 250
    /// steps later.
    /// </summary>
    void FixedUpdate()
    {
        if (Networker.Instance == null) return;
        if (Networker.Instance.mIOCPClient == null) return;
        if (NetDataManager.Instance.ip == Networker.Instance.mGateWayIP &&
            NetDataManager.Instance.port == Networker.Instance.mGateWayPort) return;

        if (timer <= 0f)
        {
            Net.PacketGPTLiveReq send = new Net.PacketGPTLiveReq();
            Networker.Instance.mIOCPClient.send(send);
            timer = 5f;
        }
        timer -= RealTime.deltaTime;
    }

    /// <summary>
    /// An error with id -1000 clears m_CheckCompleteLogin, so Loop stops counting down and no
    /// timeout popup opens.
    /// </summary>
    public override void OnErrorPacket(short id, short errorDetail)
    {
        if (id == -1000)
        {
            Networker.Instance.m_CheckCompleteLogin = false;
        }

        switch ((Networker.ErrorType)errorDetail)
        {
            case Networker.ErrorType.IS_CE_ACC_NICKERROR:
                break;

            case Networker.ErrorType.IS_GE_IDX_ERROR:
                break;

            case Networker.ErrorType.IS_GE_NICK_FILTER:
                break;
        }
    }
    /// <summary>
    /// Both tracking helpers report m_GlobalAccountType rather than NetDataManager.AccountType.
    /// </summary>
    private void FlurryAndMAT_Log_Login()
    {
        Tracking.Login(m_GlobalAccountType);
    }

    private void FlurryAndMAT_Log_CreateAccount()
    {
        Tracking.Registration(m_GlobalAccountType);
    }

    /// <summary>
    /// Set to 2, 3 or 7 by the Facebook, Google and guest handlers. The id and password, auto-login
    /// and Kakao paths leave it unchanged, so the tracking calls report 0 when it was never set.
    /// </summary>
    int m_GlobalAccountType =0;
}
