/*
 * Sends a KakaoTalk link message through static methods of a native Java class. Before each send
 * it tells that class which store page and package name the link should open, chosen from the
 * current store type.
 */
using UnityEngine;

public class AndroidKaKaoTalk : MonoBehaviour {
    
    private const string KT_ANDROID_CALL_URL = "cstore://detail?CONTENT_TYPE=APPLICATION&P_TYPE=c&P_ID=51200018091000&N_ID=A001002&IS_ADULT=&CAT_TYPE=GAME";
    private const string KT_INSTALL_PACKAGE_NAME = "com.weldato.bloodstoneg";
    private const string NE_ANDROID_CALL_URL = "http://m.nstore.naver.com/appstore/web/detail.nhn?originalProductId=42002";
    private const string NE_INSTALL_PACKAGE_NAME = "com.weldato.bloodstoneg";
    private const string TS_ANDROID_CALL_URL = "http://tsto.re/0000661182";
    private const string TS_INSTALL_PACKAGE_NAME = "com.weldato.bloodstoneg";
    private const string GOOGLE_CALL_URL = "market://details?id=com.weldato.bloodstoneg";
    private const string GOOGLE_INSTALL_PACKAGE_NAME = "com.weldato.bloodstoneg";

    private static AndroidKaKaoTalk mInstance = null;
    
	static private AndroidJavaClass mJavaInstance = null;
	
    public static AndroidKaKaoTalk GetInstance()
    {
        if (mInstance == null){ mInstance = new GameObject ("AndroidKaKaoTalk").AddComponent<AndroidKaKaoTalk>();}
        
        return mInstance;
    }
    
	public static AndroidJavaObject GetJavaInstance() {
		
		if (mJavaInstance == null) {
			// Only the Java class is wrapped; every call below is a static call on it, so no
			// native instance is created.
			mJavaInstance = new AndroidJavaClass ("com.unite.login.link.KakaoService");
		}
		
		return mJavaInstance;
	}
    
    public void SetAndroidAppLinkInfo()
    {
        string androidCallUrl = string.Empty;
        string installPackageName = string.Empty;

        // A store type not listed leaves both values as empty strings, and they are still passed
        // to the native side.
        switch (GlobalInApp.m_eStoreType)
        {
            case E_STORE_TYPE.Kt:
                androidCallUrl = KT_ANDROID_CALL_URL;
                installPackageName = KT_INSTALL_PACKAGE_NAME;
                break;

            case E_STORE_TYPE.Naver:
                androidCallUrl = NE_ANDROID_CALL_URL;
                installPackageName = NE_INSTALL_PACKAGE_NAME;
                break;

            case E_STORE_TYPE.Tstore:
                androidCallUrl = TS_ANDROID_CALL_URL;
                installPackageName = TS_INSTALL_PACKAGE_NAME;
                break;

            case E_STORE_TYPE.Googleplay:
                androidCallUrl = GOOGLE_CALL_URL;
                installPackageName = GOOGLE_INSTALL_PACKAGE_NAME;
                break;
        }

        GetJavaInstance().CallStatic("setAndroidAppLinkInfo", androidCallUrl, installPackageName);
    }
    
    public bool CallSendMessage(string msg, string shorUrl)
    {
        // Link info is refreshed on every send, so a store type changed since the last call is
        // picked up.
        SetAndroidAppLinkInfo();

        // The native boolean result is returned unchanged; the third argument is a fixed title
        // string and the last is always true.
        return GetJavaInstance().CallStatic<bool>("sendMessage", msg, shorUrl, "블러드스톤", true);
    }
}
