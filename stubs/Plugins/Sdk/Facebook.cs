// Plain stand-in for the Facebook Unity SDK (the FBResult era): sign-in only, with the members the game
// calls (FaceBookManager, LoginUI, OptionUI, ChattingUI). There is no Facebook here: Init succeeds with
// nobody signed in, and Login answers "cancelled" (no error, not signed in) unless a test has called
// FB.SignInForTest first. Facebook.MiniJSON.Json.Deserialize parses for real (through Newtonsoft.Json).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

namespace Facebook.MiniJSON
{
    /// <summary>JSON text to Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / long / double / bool / null.</summary>
    public static class Json
    {
        /// <summary>The parsed value, or null when the text is not JSON (as MiniJSON does).</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            JToken token;
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    token = JToken.ReadFrom(reader);
            }
            catch (JsonException) { return null; }
            return ToPlain(token);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    return Convert.ToInt64(((JValue)token).Value);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value == null ? null : Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

/// <summary>The answer to a Facebook call: an error text, or the response text.</summary>
public class FBResult
{
    public FBResult(string text, string error) { Text = text; Error = error; }
    public string Error { get; private set; }
    public string Text { get; private set; }
}

/// <summary>The SDK's entry point (global namespace, as the SDK has it).</summary>
public sealed class FB
{
    private static string s_TestUserId;
    private static string s_TestToken;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        Debug.Log("[Facebook] Init (stand-in: no Facebook app; nobody signed in)");
        SdkCallbacks.Later(delegate { if (onInitComplete != null) onInitComplete(); });
    }

    public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
    {
        Debug.Log("[Facebook] Login scope=" + scope);
        FBResult result;
        if (s_TestUserId != null)
        {
            IsLoggedIn = true;
            UserId = s_TestUserId;
            var body = new JObject { ["is_logged_in"] = true, ["user_id"] = s_TestUserId, ["access_token"] = s_TestToken ?? "" };
            result = new FBResult(body.ToString(Formatting.None), null);
            Debug.Log("[Facebook] signed in as " + s_TestUserId + " (test account)");
        }
        else
        {
            IsLoggedIn = false;
            UserId = "";
            result = new FBResult("{\"is_logged_in\":false}", null);
            Debug.Log("[Facebook] login cancelled (stand-in: no Facebook account on this machine)");
        }
        SdkCallbacks.Later(delegate { if (callback != null) callback(result); });
    }

    public static void Logout()
    {
        Debug.Log("[Facebook] Logout");
        IsLoggedIn = false;
        UserId = "";
    }

    /// <summary>For tests only: the next Login succeeds as this user.</summary>
    public static void SignInForTest(string userId, string accessToken)
    {
        s_TestUserId = userId;
        s_TestToken = accessToken;
    }
}
