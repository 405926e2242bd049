// Plain stand-ins for the game's Java plugins, which the engine stand-in's AndroidJavaClass /
// AndroidJavaObject hand calls to by Java class name (AndroidJavaClass.Register; methods and fields are
// found by name, case aside, and by argument count). They register when this assembly loads, and
// JavaPlugins.Register() registers them again (the start may call it to be sure):
//   com.unity3d.player.UnityPlayer     currentActivity: the activity below
//   (the activity)                     the KT store (buyPurchase, GetDIPurchaseList, GetDIInformation,
//                                      RequestDIApproveUse; KTInAppManager.cs) and the SKT T-store
//                                      (PaymentRequest, CommandRequest; InApp_SKT.cs). A purchase is
//                                      never paid: it comes back as failed/cancelled through the game's
//                                      own callbacks (KTInAppManager.OnError, AndroidBridge.PurchaseFail),
//                                      unless a test set StorePurchaseSucceedsForTest.
//   com.weldato.task.System            device facts for SystemPlugin.cs, answered from this machine
//   com.unite.login.channel.AndroidNaver, com.unite.login.channel.AndroidGooglePlus
//                                      sign-in: nobody is signed in (isValid false, login answers nothing)
//   com.unite.login.link.KakaoService  KakaoTalk is not installed (sendMessage answers false)
// Answers that Java sends back by UnitySendMessage reach the named object on the next frame.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class JavaPlugins
{
    /// <summary>For tests only: store purchases succeed (with made-up receipts) instead of coming back cancelled.</summary>
    public static bool StorePurchaseSucceedsForTest;

#pragma warning disable CA2255 // a library's module initializer is what registers the stand-ins before any call
    [ModuleInitializer]
    internal static void RegisterOnLoad() { Register(); }
#pragma warning restore CA2255

    /// <summary>Registers every Java class stand-in with the engine stand-in.</summary>
    public static void Register()
    {
        AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", new UnityPlayer());
        AndroidJavaClass.Register("com.weldato.task.System", typeof(WeldatoTaskSystem));
        AndroidJavaClass.Register("com.unite.login.channel.AndroidNaver", new ChannelLogin("AndroidNaver", true));
        AndroidJavaClass.Register("com.unite.login.channel.AndroidGooglePlus", new ChannelLogin("AndroidGooglePlus", false));
        AndroidJavaClass.Register("com.unite.login.link.KakaoService", typeof(KakaoService));
    }

    /// <summary>com.unity3d.player.UnityPlayer: only its static currentActivity is used.</summary>
    public sealed class UnityPlayer
    {
        public readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    /// <summary>The game's activity, with the store bridges the KT and SKT builds add to it.</summary>
    public sealed class UnityPlayerActivity
    {
        // ---- KT store (answers go to the object "KTInAppManager")
        public bool buyPurchase(string appId, string digitalItemId)
        {
            Debug.Log("[KT store] buyPurchase app=" + appId + " item=" + digitalItemId);
            if (StorePurchaseSucceedsForTest)
                SdkCallbacks.SendMessageLater("KTInAppManager", "OnResultPurchase", "TEST-TR-" + DateTime.UtcNow.Ticks + "," + digitalItemId + ",test");
            else
                SdkCallbacks.SendMessageLater("KTInAppManager", "OnError", "cancelled (stand-in store: nothing is paid)");
            return true;
        }

        public void GetDIPurchaseList(string appId) { Debug.Log("[KT store] GetDIPurchaseList app=" + appId + ": none"); }

        public void GetDIInformation(string appId, string digitalItemId) { Debug.Log("[KT store] GetDIInformation app=" + appId + " item=" + digitalItemId); }

        public void RequestDIApproveUse(string appId, string digitalItemId) { Debug.Log("[KT store] RequestDIApproveUse app=" + appId + " item=" + digitalItemId); }

        // ---- SKT T-store (answers go to the object "AndroidBridge"); 0 = request accepted
        public int PaymentRequest(string productId, string inAppId)
        {
            Debug.Log("[T-store] PaymentRequest product=" + productId + " inapp=" + inAppId);
            if (StorePurchaseSucceedsForTest)
            {
                SdkCallbacks.SendMessageLater("AndroidBridge", "PurchaseCompleteReceipt", "TEST-TX-" + DateTime.UtcNow.Ticks + "," + productId + ",test-signature");
                SdkCallbacks.SendMessageLater("AndroidBridge", "PurchaseComplete", "");
            }
            else
                SdkCallbacks.SendMessageLater("AndroidBridge", "PurchaseFail", "cancelled (stand-in store: nothing is paid)");
            return 0;
        }

        public int CommandRequest(string productId, string inAppId, string command, int option)
        {
            Debug.Log("[T-store] CommandRequest " + command + " product=" + productId);
            SdkCallbacks.SendMessageLater("AndroidBridge", "CommandComplete", "{\"result\":{\"code\":\"0000\",\"product\":[]}}");
            return 0;
        }
    }

    /// <summary>com.weldato.task.System (static methods): facts about this machine.</summary>
    public static class WeldatoTaskSystem
    {
        /// <summary>A device id that stays the same for this device: a GUID made from the machine, the user name and the
        /// device's data folder (Application.persistentDataPath), so each --data folder is a device of its own.</summary>
        public static string CreateUUID()
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + UnityEngine.Application.persistentDataPath));
                return new Guid(hash).ToString();
            }
        }

        /// <summary>0 with no network, else 1 (the loopback to the local server counts).</summary>
        public static int getConnectivityStatus()
        {
            try
            {
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                    if (ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) return 1;
            }
            catch (NetworkInformationException) { return 1; }
            return 0;
        }

        public static string getPhoneNumber() { return ""; }

        public static int ShowPrimaryBanner() { Debug.Log("[System] ShowPrimaryBanner (no banner)"); return 0; }

        public static long FreeMemory() { return MemInfo("MemAvailable:", Math.Max(0L, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - Environment.WorkingSet)); }

        public static long TotalMemory() { return MemInfo("MemTotal:", GC.GetGCMemoryInfo().TotalAvailableMemoryBytes); }

        public static void PushAlam(object activity, string registUrl, string gameId, string platform)
        {
            Debug.Log("[System] PushAlam url=" + registUrl + " game=" + gameId + " platform=" + platform + " (no push service)");
        }

        /// <summary>The locale as Java writes it (en_US), from this machine's culture.</summary>
        public static string GetCountyCode()
        {
            string name = CultureInfo.CurrentCulture.Name;
            return string.IsNullOrEmpty(name) ? "en_US" : name.Replace('-', '_');
        }

        public static int GetAndroidVersion() { return Environment.OSVersion.Version.Major; }

        public static string GetAndroidDeviceModel() { return RuntimeInformation.OSDescription; }

        public static string GetCurrencyCode()
        {
            try
            {
                string name = CultureInfo.CurrentCulture.Name;
                return string.IsNullOrEmpty(name) ? "USD" : new RegionInfo(name).ISOCurrencySymbol;
            }
            catch (ArgumentException) { return "USD"; }
        }

        // A line of /proc/meminfo in bytes, or the fallback.
        private static long MemInfo(string key, long fallback)
        {
            try
            {
                foreach (var line in File.ReadAllLines("/proc/meminfo"))
                    if (line.StartsWith(key, StringComparison.Ordinal))
                    {
                        var parts = line.Substring(key.Length).Trim().Split(' ');
                        return long.Parse(parts[0], CultureInfo.InvariantCulture) * 1024L;
                    }
            }
            catch (Exception) { }
            return fallback;
        }
    }

    /// <summary>The Naver and Google+ sign-in plugins (static Instance(), then instance calls). Nobody is signed in.</summary>
    public sealed class ChannelLogin
    {
        private readonly string m_Receiver;
        private readonly bool m_Naver;

        public ChannelLogin(string receiver, bool naver) { m_Receiver = receiver; m_Naver = naver; }

        public ChannelLogin Instance() { return this; }

        public bool isValid() { return false; }

        public void login() { Debug.Log("[" + m_Receiver + "] login: not signed in (stand-in: no account on this machine)"); }

        public void logout() { Debug.Log("[" + m_Receiver + "] logout"); SdkCallbacks.SendMessageLater(m_Receiver, "onLogout", "0|"); }

        public void unregister() { Debug.Log("[" + m_Receiver + "] unregister"); if (m_Naver) SdkCallbacks.SendMessageLater(m_Receiver, "onUnregister", "0|"); }

        public void getMyInfo() { if (m_Naver) SdkCallbacks.SendMessageLater(m_Receiver, "onGetMyInfo", "-1|NULL"); }

        public void friendsList() { if (m_Naver) SdkCallbacks.SendMessageLater(m_Receiver, "onGetFriendsList", "-1|NULL"); }

        public void submitScore(string leaderboardId, int score) { Debug.Log("[" + m_Receiver + "] submitScore " + leaderboardId + " " + score + " (not signed in)"); }

        public void displayAllLeaderboard() { Debug.Log("[" + m_Receiver + "] displayAllLeaderboard (not signed in)"); }

        public void displayLeaderboard(string leaderboardId) { Debug.Log("[" + m_Receiver + "] displayLeaderboard " + leaderboardId + " (not signed in)"); }

        public void getLeaderboardMaxScore(string leaderboardId) { Debug.Log("[" + m_Receiver + "] getLeaderboardMaxScore " + leaderboardId + " (not signed in)"); }

        public void unlockAchievement(string achievementId) { Debug.Log("[" + m_Receiver + "] unlockAchievement " + achievementId + " (not signed in)"); }

        public void incrementAchievement(string achievementId, int numSteps) { Debug.Log("[" + m_Receiver + "] incrementAchievement " + achievementId + " " + numSteps + " (not signed in)"); }

        public void displayAchievement() { Debug.Log("[" + m_Receiver + "] displayAchievement (not signed in)"); }
    }

    /// <summary>com.unite.login.link.KakaoService (static methods): KakaoTalk is not installed.</summary>
    public static class KakaoService
    {
        public static void setAndroidAppLinkInfo(string androidCallUrl, string installPackageName)
        {
            Debug.Log("[KakaoService] setAndroidAppLinkInfo " + androidCallUrl + " " + installPackageName);
        }

        public static bool sendMessage(string message, string linkText, string appName, bool useAppLink)
        {
            Debug.Log("[KakaoService] sendMessage: KakaoTalk is not installed");
            return false;
        }
    }
}
