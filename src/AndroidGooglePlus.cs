/*
 * Bridges game code to a native Android Google Play games helper. Requests go to a cached Java
 * object, and the native side reports back through the public single-string on* methods on this
 * lazily created singleton. Only onLogin acts on its reply: it reconnects the network client and
 * sends a Google-typed login packet. Awake keeps the component across scene loads so later
 * callbacks find it.
 */
using UnityEngine;

public class AndroidGooglePlus : MonoBehaviour
{
	private static AndroidGooglePlus mInstance = null;

	static private AndroidJavaObject mJavaInstance = null;

	public static AndroidGooglePlus GetInstance()
	{
		if (mInstance == null){
			mInstance = new GameObject ("AndroidGooglePlus").AddComponent<AndroidGooglePlus>();
			}

		return mInstance;
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);
		
	}

	public static AndroidJavaObject GetJavaInstance() {

		if (mJavaInstance == null) {
			AndroidJavaObject jc;
			jc = new AndroidJavaObject ("com.unite.login.channel.AndroidGooglePlus");
			// The Java object is built once, then its static Instance method supplies the shared
			// native helper, which is cached for every later call.
			mJavaInstance = jc.CallStatic<AndroidJavaObject>("Instance");  
		}
		
		return mJavaInstance;
	}
	
    //---------------------------------------
    public bool IsValid()
    {
        return GetJavaInstance().Call<bool>("isValid");
    }

	public void Login()
    {
        GetJavaInstance().Call("login");        
    }

    public void Logout()
    {
        GetJavaInstance().Call("logout");
    }


	public void SubmitScore(string leaderboardId, int score)
	{
		GetJavaInstance().Call("submitScore", leaderboardId, score);
	}
	
	public void DisplayAllLeaderboard()
	{
		GetJavaInstance().Call("displayAllLeaderboard");
	}
	
	public void DisplayLeaderboard(string leaderboardId)
	{
		GetJavaInstance().Call("displayLeaderboard", leaderboardId);
	}
	
	public void GetLeaderboardMaxScore(string leaderboardId)
	{
		GetJavaInstance().Call("getLeaderboardMaxScore", leaderboardId);
	}
	
	public void UnlockAchievement(string leaderboardId)
	{
		GetJavaInstance().Call("unlockAchievement", leaderboardId);
	}
	
	public void IncrementAchievement(string id, int numSteps)
	{
		GetJavaInstance().Call("incrementAchievement", id, numSteps);
	}
	
	public void DisplayAchievement()
	{
		GetJavaInstance().Call("displayAchievement");
	}

    //----------------------------------------------------

    public	void	onLogin( string result )
	{
		Debug.Log("AndroidGooglePlus onLogin result: " + result);

        // The raw reply is stored before any check, so even a malformed result is saved.
        PlayerPrefs.SetString("GoogleLoginResult", result);

        string[] strSplit  = result.Split('|');

        int    nResult;
        // Needs at least three '|' fields, a numeric first field and a non-empty second;
        // "0|abc123|Player" yields player ID "abc123", while "0||Player" or "x|abc|Player" returns
        // silently.
        if (strSplit.Length < 3 || !int.TryParse(strSplit[0], out nResult) || string.IsNullOrEmpty(strSplit[1]))
        {
            return;
        }
        string sPlayerID    = strSplit[1];
        string sPlayerName    = strSplit[2];

        WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidGooglePlus onLogin:" + result);

        // An existing logged-in session stops here, so a repeated callback sends no second login.
        if (NetDataManager.Instance.m_IsLogin == true)
        {
            return;
        }

        //클라이언트가 서버에 보냄.
        if (Networker.Instance.mIOCPClient != null)
        {
            // Any earlier socket is closed before a fresh client starts, so the login goes over a
            // new gateway connection.
            Networker.Instance.mIOCPClient.closeSocket();
        }

        Networker.Instance.StartIOCPClient();

        bool nRet = Networker.Instance.GateWayConnect();

        if (nRet == false)
        {
            //넷시작 실패했음 에러 메시지  ...  발생   어플리케이션을 죽이던지 ...... 음
            
            BiSingleton<UIMgr>.Instance.OpenOKPopup( BiLocalization.Get(100598), delegate( OkPopupUI.Button button )
            {
                // The app quits once the player presses the popup button; no login packet is sent
                // on this path.
                Application.Quit();
            });
            
            return;
        }
        
        Net.PacketLoginReq PacketSend = new Net.PacketLoginReq();
        
		PacketSend.Name = sPlayerID;
        PacketSend.Pass = string.Empty;
        PacketSend.type = (int)AccountSystem.AccountType.AccountType_Google;
        

        PacketSend.Version = "2.0.4";
        PacketSend.BicoreCode = SystemPlugin.CreateUUID();
        PacketSend.Plaform = BiDefine.GetPlaformID();

        Networker.Instance.mIOCPClient.send(PacketSend, false);
        // Account ID and type are recorded only after the send, and the type is also persisted in
        // PlayerPrefs.
        NetDataManager.Instance.AccountID = sPlayerID;
        NetDataManager.Instance.AccountType = (int)AccountSystem.AccountType.AccountType_Google;

        PlayerPrefs.SetInt( "AccountType", NetDataManager.Instance.AccountType );
    }

    public	void	onLogout( string result )
	{
		WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidGooglePlus onLogout:" + result);
	}

	public	void	onGetLeaderboardMaxScore( string result )
	{
		string[] strSplit  = result.Split('|');
	          
		// The reply needs at least two '|' fields that convert to numbers, otherwise Convert
		// throws and no toast appears.
		int    nResult = System.Convert.ToInt32(strSplit[0]);
		long    nScore  = System.Convert.ToInt64(strSplit[1]);

		WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidGooglePlus onGetLeaderboardMaxScore:" + result);
		
	}

	public	void	onBoardClosed( string result )
	{
		WeldatoLoginSystem.GetInstance().ShowToastMessage("AndroidGooglePlus onBoardClosed:" + result);
	}
}
