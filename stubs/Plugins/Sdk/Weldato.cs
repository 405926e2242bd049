// Plain stand-in for the maker's (Weldato) sign-in and analytics SDK: WeldatoLoginSystem,
// WeldatoAnalyticsSystem, AccountSystem.AccountType and GlobalEnums.eLoginType, with the members
// LoginUI, OptionUI, Recommend, AndroidNaver, AndroidGooglePlus and Tracking call. Nothing is shown and
// nothing is sent: each call is logged (a toast as "[Toast] text").
using UnityEngine;

public class WeldatoLoginSystem
{
    private static WeldatoLoginSystem s_Instance;

    public static WeldatoLoginSystem GetInstance() { return s_Instance ?? (s_Instance = new WeldatoLoginSystem()); }

    public void ShowToastMessage(string message) { Debug.Log("[Toast] " + message); }

    public void OpenCGPInit(int result, string appId, int storeType, string userId)
    {
        Debug.Log("[Weldato] OpenCGPInit result=" + result + " app=" + appId + " store=" + storeType + " user=" + userId);
    }

    public void SetWeldatoLoginConfirm(bool confirm) { Debug.Log("[Weldato] SetWeldatoLoginConfirm " + confirm); }

    public void SetWeldatoUiLayout() { Debug.Log("[Weldato] SetWeldatoUiLayout"); }

    public void ShowMessageBlockDialog() { Debug.Log("[Weldato] ShowMessageBlockDialog (no dialog in the stand-in)"); }

    public void ShowRecommenderBanner(string json) { Debug.Log("[Weldato] ShowRecommenderBanner " + json); }

    public void TnkActionCompleted(string userId) { Debug.Log("[Weldato] TnkActionCompleted " + userId); }
}

public static class WeldatoAnalyticsSystem
{
    public static void SetLogCert() { Debug.Log("[WeldatoAnalytics] SetLogCert"); }

    public static void SendLogUV(string accountIdx, string clanName) { Debug.Log("[WeldatoAnalytics] SendLogUV " + accountIdx + " " + clanName); }
}

public static class AccountSystem
{
    /// <summary>
    /// Channel account types, valued as the game's NetDataManager.AccountType ints: Google is 3 there
    /// (gamemanager.cs, LoginUI.cs). Naver's number appears nowhere in the code; 4 is the unused slot
    /// between Google (3) and Kakao (5).
    /// </summary>
    public enum AccountType
    {
        AccountType_Google = 3,
        AccountType_Naver = 4
    }
}

public static class GlobalEnums
{
    /// <summary>Login kinds for Tracking, valued as LoginUI's m_GlobalAccountType: 1 ID, 2 Facebook, 3 Google.</summary>
    public enum eLoginType
    {
        PLAYNOW = 1,
        FACEBOOK = 2,
        GOOGLE = 3
    }
}
