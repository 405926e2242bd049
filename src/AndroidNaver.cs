/*
 * Connects game code to a native Android Naver login helper. Requests go to a cached Java
 * singleton, and replies come back as '|'-separated strings to the public on* callbacks. onLogin
 * reconnects the network client and sends a Naver-typed login packet. onGetMyInfo and
 * onGetFriendsList parse comma-separated user records into NaverUserInfo objects kept on this
 * component. Awake keeps the component across scene loads so later callbacks reach the same
 * fields.
 */
using UnityEngine;

public class AndroidNaver : MonoBehaviour
{
    /// <summary>
    /// Holds one user's profile, filled either field by field or from a single comma-separated
    /// record.
    /// </summary>
    public class NaverUserInfo
    {
        private string memberNo; // 회원 고유 번호
        private string nickname; // 사용자 별명
        private string inviteCode; // 초대코드
        private string imageUrl; // 프로필 이미지 URL
        private bool hasProfileYN; // 커스텀 프로필 등록 여부

        // 이 클래스의 생성자 (Plugin에서 본래의 유저정보 객체를 이 클래스의 생성자로 넘겨줌)
        public NaverUserInfo(string memberNo, string nickname, string inviteCode, string imageUrl, bool hasProfileYN)
        {
            this.memberNo = memberNo;
            this.nickname = nickname;
            this.inviteCode = inviteCode;
            this.imageUrl = imageUrl;
            this.hasProfileYN = hasProfileYN;
        }

        public NaverUserInfo(string unity3dString)
        {
            // Plugin에서 받은 객체 정보를 결합하여 놓은 문자열을 이 클래스의 생성자로 넘겨줌
            string[] src = unity3dString.Split(',');

            // Needs at least five comma fields or indexing throws; "123,nick,code,url,true" sets
            // every field, and the flag is true only for the exact lowercase text "true".
            memberNo = src[0];
            nickname = src[1];
            inviteCode = src[2];
            imageUrl = src[3];
            hasProfileYN = (src[4].Equals("true")) ? true : false;
        }

        // 멤버넘버를 받아옴
        public string GetMemberNo()
        {
            return memberNo;
        }

        // 닉네임을 받아옴
        public string GetNickName()
        {
            return nickname;
        }

        // 초대코드를 받아옴
        public string GetInviteCode()
        {
            return inviteCode;
        }

        // 프로필 이미지 URL을 받아옴
        public string GetImageUrl()
        {
            return imageUrl;
        }

        // 커스텀 프로필 등록 여부를 받아옴
        public bool HasProfileYN()
        {
            return hasProfileYN;
        }
    };

    private static AndroidNaver mInstance = null;

    static private AndroidJavaObject mJavaInstance = null;

    /// <summary>
    /// Both are filled only by the callbacks below and stay null until a matching reply arrives.
    /// </summary>
    public NaverUserInfo mMyInfo; // 로그인한 유저정보 객체
    public NaverUserInfo[] mFriendsList; // 친구목록

    public static AndroidNaver GetInstance()
    {
        if (mInstance == null) { mInstance = new GameObject("AndroidNaver").AddComponent<AndroidNaver>(); }

        return mInstance;
    }

	void Awake() {
		DontDestroyOnLoad(gameObject);
		
	}

    public static AndroidJavaObject GetJavaInstance()
    {

        if (mJavaInstance == null)
        {
            AndroidJavaObject jc;

            jc = new AndroidJavaObject("com.unite.login.channel.AndroidNaver");
            // Built once through the Java class's static Instance method and cached for all later
            // calls.
            mJavaInstance = jc.CallStatic<AndroidJavaObject>("Instance");
        }

        return mJavaInstance;
    }

    //---------------------------------------
    public bool IsValid()
    {
        return GetJavaInstance().Call<bool>("isValid");
    }

    // 로그인
    public void Login()
    {
        GetJavaInstance().Call("login");
    }

    // 로그아웃
    public void Logout()
    {
        GetJavaInstance().Call("logout");
    }

    // 계정에서 앱 연결 끊기
    public void Unregister()
    {
        GetJavaInstance().Call("unregister");
    }

    // 로그인한 유저의 정보 가져오기
    public void GetMyInfo()
    {
        GetJavaInstance().Call("getMyInfo");
    }

    // 로그인한 유저의 친구목록 가져오기
    public void GetFriendsList()
    {
        GetJavaInstance().Call("friendsList");
    }

    //----------------------------------------------------
    // Plugin에서 호출하는 Callback 처리

    // 로그인 Callback, Login()의 success, fail, error 진입 시 호출
    public void onLogin(string result)
    {
        string[] result_data = result.Split('|');

        // The reply must hold a numeric first field and a second field, or Convert or the index
        // throws; the second field becomes the login name, so "0|abcd" sends "abcd".
        int code = System.Convert.ToInt32(result_data[0]);
        string Identity = result_data[1];

        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidNaver onLogin:" + result);

        // An already logged-in session means no reconnect and no second packet.
        if (NetDataManager.Instance.m_IsLogin == true)
        {
            return;
        }

        //클라이언트가 서버에 보냄.
        if (Networker.Instance.mIOCPClient != null)
        {
            // The old socket is closed and a fresh client started, so the login uses a new gateway
            // connection.
            Networker.Instance.mIOCPClient.closeSocket();
        }

        Networker.Instance.StartIOCPClient();

        bool nRet = Networker.Instance.GateWayConnect();

        if (nRet == false)
        {
            //넷시작 실패했음 에러 메시지  ...  발생   어플리케이션을 죽이던지 ...... 음
            BiSingleton<UIMgr>.Instance.OpenOKPopup( BiLocalization.Get(100598), delegate( OkPopupUI.Button button )
            {
                // On connect failure the app quits when the popup button is pressed, and no packet
                // is sent.
                Application.Quit();
            });
            
            return;
        }

        Net.PacketLoginReq PacketSend = new Net.PacketLoginReq();

        PacketSend.Name = Identity;
        PacketSend.Pass = "2.0.4";
        PacketSend.type = (int)AccountSystem.AccountType.AccountType_Naver;
        PacketSend.BicoreCode = SystemPlugin.CreateUUID();
        PacketSend.Plaform = BiDefine.GetPlaformID();

        Networker.Instance.mIOCPClient.send(PacketSend, false);

        // Only the account type is recorded after the send, and it is persisted to PlayerPrefs.
        NetDataManager.Instance.AccountType = (int)AccountSystem.AccountType.AccountType_Naver;

        PlayerPrefs.SetInt("AccountType", NetDataManager.Instance.AccountType);
    }

    // 로그아웃 Callback, Logout()의 success, error 진입 시 호출
    public void onLogout(string result)
    {
        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidNaver onLogout:" + result);
    }

    public void onUnregister(string result)
    {
        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidNaver onUnregister:" + result);
    }

    public void onGetMyInfo(string result)
    {
        string[] strSplit = result.Split('|');

        int nResult = System.Convert.ToInt32(strSplit[0]);
        string strTargetMemberNo = strSplit[1];

        // "0|NULL" clears mMyInfo; otherwise the second field must be a complete comma record such
        // as "0|123,nick,code,url,false".
        if (strTargetMemberNo.Equals("NULL"))
        {
            mMyInfo = null;
        }
        else
        {
            mMyInfo = new NaverUserInfo(strTargetMemberNo);
        }

        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidNaver onGetMyInfo:" + result);
    }

    public void onGetFriendsList(string result)
    {
        string[] strSplit = result.Split('|');

        int nResult = System.Convert.ToInt32(strSplit[0]);

        string strFriendsCount = strSplit[1];

        // "NULL" clears the list; otherwise field 1 is the count and each record follows in its
        // own '|' field, so "0|2|rec1|rec2" fills two entries from fields 2 and 3.
        if (strFriendsCount.Equals("NULL"))
        {
            mFriendsList = null;
        }
        else
        {
            int nCount = System.Convert.ToInt32(strSplit[1]);

            // A count of zero or less keeps whatever list was there before, and a count larger
            // than the records present throws while indexing.
            if (nCount > 0)
            {
                mFriendsList = new NaverUserInfo[nCount];

                for (int i = 0; i < nCount; ++i)
                {
                    mFriendsList[i] = new NaverUserInfo(strSplit[i + 2]);
                }
            }
        }

        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidNaver onGetFriendsList:" + result);
    }
}
