/*
 * Lets the player pick a display language and applies it. Init wires the buttons and moves the
 * light and select markers to the language now in use. OnClick moves the markers through
 * LanguageSelect but only records the choice in mlanguage. Confirm runs DataLoadDoing, which
 * stores the language, reloads localization and shows a loading popup that Loop animates each
 * frame. The "DataLoad_Success" event then closes the popups and re-localizes the current UI, and
 * when isCanAllDataLoad is true it also logs out of the servers and reloads the "newmainManu"
 * scene.
 */
using UnityEngine;

public class LanguageUI : GamePopupUI {

	DelayPopupUI	mDelaypopupui;
	bool			mDataLoadDot = false;

	/// <summary>
	/// Pending choice; it is written to PackageBuildMgr and PlayerPrefs only when Confirm is
	/// pressed, so picking a country alone changes nothing outside this popup.
	/// </summary>
	BiLocalizationLanguage	mlanguage = BiLocalizationLanguage.US;

	/// <summary>
	/// When true, confirming reloads all game data and ends the network session; when false, only
	/// localization is reloaded and the popup closes.
	/// </summary>
	public bool isCanAllDataLoad = true;


	#region GameUI 

	public override void Init()
	{
		Transform transButtonBack = transform.FindChild("Btn_Back");
		UIEventListenerSM.Get(transButtonBack.gameObject).onClick = OnClick;

		Transform transButtonLanguage = transform.FindChild("Confirm");
		UIEventListenerSM.Get(transButtonLanguage.gameObject).onClick = OnClick;

		Transform transButtonUS = transform.FindChild("Bg/Country/US");
		UIEventListenerSM.Get(transButtonUS.gameObject).onClick = OnClick;

		Transform transButtonFR = transform.FindChild("Bg/Country/FR");
		UIEventListenerSM.Get(transButtonFR.gameObject).onClick = OnClick;
		// The FR button and the Dot1 marker are hidden, so only US and DE can be picked here.
		transButtonFR.gameObject.SetActive(false);

		Transform transDot = transform.FindChild("GameObject/Dot" + 1);
		transDot.gameObject.SetActive(false);

		Transform transButtonDE = transform.FindChild("Bg/Country/DE");
		UIEventListenerSM.Get(transButtonDE.gameObject).onClick = OnClick;

		Transform transLanguageLight = transform.FindChild("GameObject/Light");

		// Dot children are numbered one below the enum's integer value, so a language whose value
		// is 3 puts the light on "GameObject/Dot2"; if no such dot exists the light stays where it
		// is.
		var transDotSelect	= transform.FindChild("GameObject/Dot" + ((int)PackageBuildMgr.sLocalizationLanguage - 1));
		if(transDotSelect != null)
		{
			transLanguageLight.localPosition = transDotSelect.localPosition;
		}

		Transform transSelect = transform.FindChild("Bg/Country/Select");
		// Country buttons are named after the enum's ToString, so the select frame lands on the
		// button for the active language.
		Transform transCountry = transform.FindChild("Bg/Country/" + PackageBuildMgr.sLocalizationLanguage.ToString());
		if(transCountry != null)
		{
			transSelect.localPosition = transCountry.localPosition;		
		}
	}

	/// <summary>
	/// The clicked object's name alone decides the action, and every click is also passed on to the
	/// base class.
	/// </summary>
	public override void OnClick(GameObject go)
	{
		if(go.name == "US")
		{
			LanguageSelect(BiLocalizationLanguage.US);
		}
		else if(go.name == "FR")
		{
			LanguageSelect(BiLocalizationLanguage.FR);
		}
		else if(go.name == "DE")
		{
			LanguageSelect(BiLocalizationLanguage.DE);
		}
		else if(go.name == "Confirm")
		{
			DataLoadDoing();
		}

		base.OnClick(go);
	}

	public override void OnTranslation() 
	{
		base.OnTranslation();

		UILabel LabelAcceleratorMsg		= transform.FindChild("Lab_Setting").GetComponent<UILabel>();
		LabelAcceleratorMsg.text		= BiLocalization.Get(201329);

		UILabel LabelConfirm			= transform.FindChild("Confirm/Label").GetComponent<UILabel>();
		LabelConfirm.text				= BiLocalization.Get(100032);
 	}

	public override void OnRecvEvent(string eventName, object param,object param2)
	{
		if(eventName == "DataLoad_Success")
		{
			// Stopping the dot animation first keeps Loop from redrawing into the popup that is
			// closed next.
			mDataLoadDot = false;
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(mDelaypopupui);
			BiSingleton<UIMgr>.Instance.OnLocalizeCurrent();

			// bPopupPopup picks the close call that matches how this popup was opened.
			if (!bPopupPopup)
			{
				BiSingleton<UIMgr>.Instance.ClosePopUp(this);
			}
			else
			{
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			}

			if(isCanAllDataLoad)
			{
				Networker.Instance.LivePacketStop();

				// Reconnection is turned off before the logout packet is sent and the socket is
				// closed and destroyed.
				Networker.Instance.mIOCPClient.notReconnect = true;
				Net.PacketWorldLogoutReq packet = new Net.PacketWorldLogoutReq();
				Networker.Instance.mIOCPClient.send(packet, true);
				Networker.Instance.mIOCPClient.closeSocket();
				GameObject.Destroy(Networker.Instance.mIOCPClient.gameObject);
				
				gamemanager.Instance.isChangeSeason = false;

				if(DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
				{
					BiSingleton<UIMgr>.Instance.Open("LoginUIKaKao");
				}
				else
				{
					BiSingleton<UIMgr>.Instance.Open("LoginUI");
				}

				// The chat singleton may not exist, in which case chat logout is skipped.
				if (BiSingleton<NetWorkChat>.Instance != null)
				{
					BiSingleton<NetWorkChat>.Instance.SendChatLogout();
					BiSingleton<NetWorkChat>.Instance.SocketClose( );
					GameObject.Destroy( BiSingleton<NetWorkChat>.Instance.gameObject );
				}

				// Login state and quests are reset and the camera manager destroyed before the
				// scene reload.
				NetDataManager.Instance.m_IsLogin = false;
				NetDataManager.Instance.questList.Clear();
				GameObject.Destroy( BiSingleton<CameraMgr>.Instance.gameObject );
				Application.LoadLevel("newmainManu");
			}
		}

		base.OnRecvEvent(eventName, param, param2);
	}

	#endregion

	/// <summary>
	/// Uses the same naming rules as Init, so the language must have both a Dot child and a country
	/// button in the hierarchy.
	/// </summary>
	private void LanguageSelect(BiLocalizationLanguage language)
	{
		var transLanguageLight = transform.FindChild("GameObject/Light");
		var transDotSelect = transform.FindChild("GameObject/Dot" + ((int)language - 1));
		transLanguageLight.localPosition = transDotSelect.localPosition;

		var transSelect = transform.FindChild("Bg/Country/Select");
		var transCountry = transform.FindChild("Bg/Country/" + language.ToString());
		transSelect.localPosition = transCountry.localPosition;

		mlanguage = language;
	}

	private void DataLoadDoing()
	{
		LoadingStr = BiLocalization.Get(201330);
		mDelaypopupui = BiSingleton<UIMgr>.Instance.OpenDelayPopup(LoadingStr, 99999, false) as DelayPopupUI;
		// Starting count at 1 makes the first frame of Loop show one dot.
		count = 1;

		mDataLoadDot = true;

		PackageBuildMgr.sLocalizationLanguage = mlanguage;

		// Stored as the enum's integer value under the "Language" key.
		PlayerPrefs.SetInt("Language", (int)PackageBuildMgr.sLocalizationLanguage);

		// FirstLoad runs in both branches. A full reload runs DataLoader.Load as a coroutine on
		// this object, while the other branch sends "DataLoad_Success" at once.
		if (isCanAllDataLoad)
		{
			BiLocalization.FirstLoad();
			StartCoroutine(DataLoader.Load());
		}
		else
		{
			BiLocalization.FirstLoad();
			BiSingleton<UIMgr>.Instance.SendEvent("DataLoad_Success", null, null);
		}
	}

	public override void Loop()
	{
		if(mDataLoadDot)
		{
			string strDot = string.Empty;
			// count grows by frame time, and the loop adds one dot for each started whole unit.
			// For example, count 2.3 gives three dots (i = 0, 1, 2). Once count passes 4 it resets
			// to 0, so the text cycles from no dots up to four.
			count += Time.deltaTime;

			if( count > 4f)
			{
				count = 0f;
			}
			strDot = LoadingStr;

			for( int i=0; i<count; i++)
			{
				strDot += ".";
			}

			mDelaypopupui.OpenPopup(strDot);
		}
		base.Loop();
	}


	private string	LoadingStr = string.Empty;
	private float	count = 1f;
}
