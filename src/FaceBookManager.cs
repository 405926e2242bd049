/*
 * Wraps Facebook SDK login: Init starts the SDK, OnInitComplete either begins a login or reports
 * the existing session, and LoginCallback reports the result through the static m_onLoginScucess
 * delegate, always with type 2. An error also resets network login state, and a cancel returns the
 * login screen to its account panel.
 */
using Facebook;
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class Facebookmanager : MonoBehaviour
{
	/// <summary>
	/// Receives the success flag, a login type and the Facebook user id, which is empty on failure.
	/// </summary>
	public delegate void _onLoginScucess(bool isScucess, int type, string accountID);

	public static _onLoginScucess m_onLoginScucess;

	public static void Init()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}

	public static void Login(string scoep)
	{
		FB.Login(scoep, LoginCallback);
	}

	public static void Logout()
	{
		FB.Logout();
	}

	public static void LoginCallback(FBResult result)
	{
		Debug.Log(">>>>> LoginCallback");
		string resultText = string.Empty;
		if (result.Error != null)
		{
			resultText = "Error Response:\n" + result.Error;
			// A failed login marks the server as unconnected, stops the live packet and resets the
			// login-completion check with a 5-second timeout.
			NetDataManager.Instance.m_ConnectServer = SERVER.NotConnect;
			Networker.Instance.LivePacketStop();
			Networker.Instance.m_CheckCompleteLogin = false;
			Networker.Instance.m_CompleteLoginTimeout = 5f;
			NetDataManager.Instance.m_IsLogin = false;
			if (m_onLoginScucess != null)
			{
				m_onLoginScucess(false, 2, string.Empty);
			}
		}
		else if (!FB.IsLoggedIn)
		{
			resultText = "Login cancelled by Player";
			LoginUI loginUI = BiSingleton<UIMgr>.Instance.currentUI as LoginUI;
			if (loginUI != null)
			{
				loginUI.SetLoginPanel(LoginUI.E_LoginPanel.AccountPanel);
			}
			if (m_onLoginScucess != null)
			{
				m_onLoginScucess(false, 2, string.Empty);
			}
		}
		else
		{
			resultText = "Login was successful!";
			Dictionary<string, object> dictionary = (Dictionary<string, object>)Json.Deserialize(result.Text);
			// Without user_id in the response no callback is made at all; with it, success passes
			// FB.UserId.
			if (dictionary.ContainsKey("user_id"))
			{
				string userId = (string)dictionary["user_id"];
				string accessToken = (string)dictionary["access_token"];
				if (m_onLoginScucess != null)
				{
					m_onLoginScucess(true, 2, FB.UserId);
				}
			}
		}
		Debug.Log(resultText);
	}

	public static void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if (!FB.IsLoggedIn)
		{
			FB.Login("email,publish_actions", LoginCallback);
		}
		else if (m_onLoginScucess != null)
		{
			m_onLoginScucess(true, 2, FB.UserId);
		}
	}

	public static void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	public static void OnRecivePacket(int packet)
	{
	}

	public static void OnErrorPacket(short id, short errorDetail)
	{
	}
}
