// Plain stand-in for the Kakao Unity SDK (KakaoNativeExtension and its data singletons), with the
// members LoginUI, OptionUI and MessengerUI call. There is no Kakao here: Init completes with no cached
// token, Authorized answers false, and every call that needs a signed-in user (Login, LocalUser,
// Friends, SendLinkMessage, invitationEvent) answers with its error callback, status "-500" (which the
// game's GlobalKakao.ErrorMessage treats as a plain failure). Logout and Unregister succeed. The user
// and friend data stay empty.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KakaoNativeExtension
{
    private const string NotSignedIn = "-500";
    private const string NotSignedInMessage = "not signed in (stand-in: no Kakao account on this machine)";

    private static KakaoNativeExtension s_Instance;
    public static KakaoNativeExtension Instance { get { return s_Instance ?? (s_Instance = new KakaoNativeExtension()); } }

    public static bool hasValidTokenCache() { return false; }

    public void Init(Action onComplete, Action onTokens)
    {
        Debug.Log("[Kakao] Init (stand-in: nobody signed in)");
        SdkCallbacks.Later(delegate { if (onComplete != null) onComplete(); });
    }

    public void Authorized(Action<bool> onAuthorized)
    {
        SdkCallbacks.Later(delegate { if (onAuthorized != null) onAuthorized(false); });
    }

    public void Login(Action onSuccess, Action<string, string> onError) { Fail("Login", onError); }

    public void LocalUser(Action onSuccess, Action<string, string> onError) { Fail("LocalUser", onError); }

    public void Friends(Action onSuccess, Action<string, string> onError) { Fail("Friends", onError); }

    public void SendLinkMessage(string templateId, string receiverId, string imageUrl, string executeUrl,
        Dictionary<string, string> metaInfo, Action onSuccess, Action<string, string> onError)
    {
        Debug.Log("[Kakao] SendLinkMessage template=" + templateId + " to=" + receiverId + " exec=" + executeUrl);
        Fail("SendLinkMessage", onError);
    }

    public void Logout(Action onSuccess, Action<string, string> onError)
    {
        Debug.Log("[Kakao] Logout");
        SdkCallbacks.Later(delegate { if (onSuccess != null) onSuccess(); });
    }

    public void Unregister(Action onSuccess, Action<string, string> onError)
    {
        Debug.Log("[Kakao] Unregister");
        SdkCallbacks.Later(delegate { if (onSuccess != null) onSuccess(); });
    }

    private static void Fail(string what, Action<string, string> onError)
    {
        Debug.Log("[Kakao] " + what + ": " + NotSignedInMessage);
        SdkCallbacks.Later(delegate { if (onError != null) onError(NotSignedIn, NotSignedInMessage); });
    }
}

/// <summary>The signed-in user's profile (empty: nobody is signed in).</summary>
public class KakaoLocalUser
{
    private static KakaoLocalUser s_Instance;
    public static KakaoLocalUser Instance { get { return s_Instance ?? (s_Instance = new KakaoLocalUser()); } }

    public string userId = string.Empty;
    public string nickName = string.Empty;
    public string hashedTalkUserId = string.Empty;
    public string profileImageUrl = string.Empty;
    public string countryIso = string.Empty;
    public bool messageBlocked;
}

/// <summary>The user's friends: those who play (appFriends) and the others (friends). Empty here.</summary>
public class KakaoFriends
{
    public class Friend
    {
        public string userid = string.Empty;
        public string nickname = string.Empty;
        public string profileImageUrl = string.Empty;
        public bool messageBlocked;
        public bool supportedDevice;
    }

    private static KakaoFriends s_Instance;
    public static KakaoFriends Instance { get { return s_Instance ?? (s_Instance = new KakaoFriends()); } }

    public List<Friend> appFriends = new List<Friend>();
    public List<Friend> friends = new List<Friend>();
}

/// <summary>Game-side settings of the Kakao user.</summary>
public class KakaoGameUserInfo
{
    private static KakaoGameUserInfo s_Instance;
    public static KakaoGameUserInfo Instance { get { return s_Instance ?? (s_Instance = new KakaoGameUserInfo()); } }

    public bool message_blocked;
}

/// <summary>Invitation tracking: needs a signed-in user, so it answers with its error callback.</summary>
public class KakaoInvitationTrackingExtension
{
    private static KakaoInvitationTrackingExtension s_Instance;
    public static KakaoInvitationTrackingExtension Instance { get { return s_Instance ?? (s_Instance = new KakaoInvitationTrackingExtension()); } }

    public void invitationEvent(Action onSuccess, Action<string, string> onError)
    {
        Debug.Log("[Kakao] invitationEvent: not signed in");
        SdkCallbacks.Later(delegate { if (onError != null) onError("-500", "not signed in (stand-in)"); });
    }
}
