/*
 * Gates app startup on a version check. Start clears the test flags, takes the current version
 * from a PackageBuildMgr object if one exists, and either shows a popup or runs Load. Load waits
 * for ApkVerSionAndCheck to fetch a remote text file whose first line is the latest version and
 * whose second line is the market URL. It then asks the user to open the market when the local
 * version is older, or loads the newAppStart scene. ApkVerSionAndDownload fetches a versioned APK
 * with a stall timeout, writes it to persistent storage, opens it and quits.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class DownLoadApk : MonoBehaviour 
{
	public UIProgressBar downloadprogress;
	public UILabel downprogresslabel;
	public UILabel statelabel;
	public int currentversion;

	public int version;
	public string apkURL;

	/// <summary>
	/// Load resets this to false; ApkVerSionAndDownload sets it to true once the download loop has
	/// ended.
	/// </summary>
	bool m_IsOK = false;
	/// <summary>
	/// Set when the version file cannot be fetched, so Load stops right after the check coroutine.
	/// </summary>
	bool m_VersionError = false;

	void OnDestroy()
	{
		downloadprogress = null;
		downprogresslabel = null; 
	}

	IEnumerator ApkVerSionAndCheck()
	{
		StringBuilder sb = new StringBuilder();
		string path = sb.AppendFormat("{0}/{1}/version_{2}.txt", DqGlobal.GetFtpPathRoot(), DqGlobal.PublishPath, GlobalInApp.m_eStoreType).ToString();   
		WWW www = new WWW(path);

		// Polls every frame until the request finishes or reports an error; this loop has no
		// timeout.
		while (www.isDone == false && www.error == null)
			yield return 0;

		if (www.error != null)
		{
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201377), OkPopUpClickOn);
            m_VersionError = true;
            yield break;
		}

		// Line one is parsed as the integer version (int.Parse throws on a non-numeric line) and
		// line two becomes the market URL.
		System.IO.StringReader stringreader = new System.IO.StringReader(www.text);
		string temp = stringreader.ReadLine();
		version = int.Parse(temp);
        temp = stringreader.ReadLine();
        BiUtil.MarketURL = temp;
    }

	
    void Start()
    {
        TestManager.Instance.m_TestServer = false;
        TestManager.Instance.m_UsigCheat = false;

        if (GameObject.Find("PackageBuildMgr") != null)
        {
            currentversion = GameObject.Find("PackageBuildMgr").GetComponent<PackageBuildMgr>().currentversion;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // When getConnectivityStatus returns 0, the version check never starts and the popup's OK
        // button quits the app.
        if (SystemPlugin.getConnectivityStatus() == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100002), OkPopUpClickOn);
        }
        else
        {
            StartCoroutine(Load());
        }
    }
	
	/// <summary>
	/// Returns everything after the first colon and rejoins the later pieces with colons. For
	/// example, "a:b:c" splits into [a,b,c] and yields "b:c"; input with no colon yields an empty
	/// string.
	/// </summary>
	string ParserVersion(string orgData)
	{
		string[] retStringArr = orgData.Split(':');
		string retString = string.Empty;

		for (int i = 1; i < retStringArr.Length; ++i)
		{
			retString += retStringArr[i];

			if (i < retStringArr.Length - 1)
				retString += ":";
		}

		return retString;
	}
	
	IEnumerator Load()
	{
		yield return StartCoroutine(ApkVerSionAndCheck());

		if (m_VersionError)
			yield break;

		m_IsOK = false;

		// An equal or newer local version goes straight to the start scene. In the update popup,
		// OK only opens the market.
		if (currentversion < version)
		{
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201378), (button) =>
                {
                    if (button == OkPopupUI.Button.OK)
                        BiUtil.LinkMarket();
                });
		}

		else
		{
			Application.LoadLevel("newAppStart");
		}

		yield break;
	}

    void Update()
    {
    }

	public void OkPopUpClickOn(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
			Application.Quit();
	}

	IEnumerator ApkVerSionAndDownload()
	{
		BiUI ui = BiSingleton<UIMgr>.Instance.currentUI as BiUI;
		ui.progress.gameObject.SetActive(true);
		ui.downprogresslabel.gameObject.SetActive(true);
		
		StringBuilder sb = new StringBuilder();
		string path = sb.AppendFormat("{0}/{1}/{2}/everyQuest_{3}.apk", DqGlobal.GetFtpPathRoot(), DqGlobal.PublishPath, GlobalInApp.m_eStoreType, version).ToString();
		WWW www = new WWW(path);

		ui.state.text = BiLocalization.Get(201370);


		float delayTime = 0;
		bool isError = false;
		// Stall detection: delayTime resets whenever progress changes, and the loop breaks after 5
		// seconds of frame time with no change, e.g. progress stuck at 0.42 for 5.0s.
		while (www.isDone == false && www.error == null)
		{
			if (ui.progress.value != www.progress)
			{
				delayTime = 0.0f;
				ui.progress.value = www.progress;
				// The label shows a whole-number percent; for example, progress 0.375 becomes 37.
				ui.downprogresslabel.text = new StringBuilder().AppendFormat(BiLocalization.Get(201369), ((int)(www.progress * 100.0f)).ToString()).ToString();
			}
			else
			{
				delayTime += Time.deltaTime;

				if (5.0f <= delayTime)
				{
					break;
				}
			}

			yield return 0;
		}
		
	
		if (isError == true && m_IsOK == false)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201379), null);
			yield break;
		}

		m_IsOK = true;

		if (www.error != null)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201380), OkPopUpClickOn);
			yield break;
		}

		// Writes the bytes to everyQuest.apk under persistentDataPath, replacing any earlier file,
		// then opens that path and quits.
		System.IO.FileStream fp = System.IO.File.Open(new StringBuilder().AppendFormat("{0}/everyQuest.apk", Application.persistentDataPath).ToString(), System.IO.FileMode.Create);
		fp.Write(www.bytes, 0, www.bytes.Length);
		fp.Flush();
		fp.Close();

		Application.OpenURL(new StringBuilder().AppendFormat("{0}/everyQuest.apk", Application.persistentDataPath).ToString());

		Application.Quit();
	}
}
