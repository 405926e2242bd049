using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The patch step of the "newAppStart" scene (DownLoadApk loads it once the version check passes):
/// starts the trackers (Tracking.Init, PatchStart/PatchEnd),
/// brings the table and map bundles up to the server's patch list under persistentDataPath, showing
/// PatchMgr's progress on the current screen, loads the tables (as OnPlaySound does) and the map
/// data, then opens LoginUI and loads the title scene (as GoTitle does).
/// </summary>
public class AppStart : MonoBehaviour
{
	// The patch list's name on the server ({FtpRoot}/{PublishPath}/{listName}.txt) and under mainPath.
	public string listName = "PatchList";

	IEnumerator Start()
	{
		Tracking.Init();

		PatchMgr patch = BiSingleton<PatchMgr>.Instance;
		patch.mainPath = Application.persistentDataPath;
		patch.m_onDownLoadError = OnDownLoadError;

		BiUI ui = BiSingleton<UIMgr>.Instance.currentUI as BiUI;

		yield return StartCoroutine(patch.LoadDownLoadList(listName));

		Tracking.PatchStart();
		bool done = false;
		StartCoroutine(Run(patch.Load(), () => done = true));
		while (!done)
		{
			ShowProgress(ui, patch);
			yield return null;
		}
		ShowProgress(ui, patch);
		Tracking.PatchEnd();

		gamemanager.Instance.FtpServerTableVersion = ListVersion(patch.mainPath, "Table.unity3d");

		yield return StartCoroutine(DataLoader.Load());
		SoundManager.GetInstance();

		yield return StartCoroutine(BiSingleton<DungeonMap>.Instance.Load());

		if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
			BiSingleton<UIMgr>.Instance.Open("LoginUIKaKao");
		else
			BiSingleton<UIMgr>.Instance.Open("LoginUI");

		Application.LoadLevel("newmainManu");
	}

	IEnumerator Run(IEnumerator routine, System.Action then)
	{
		yield return StartCoroutine(routine);
		then();
	}

	void ShowProgress(BiUI ui, PatchMgr patch)
	{
		if (ui == null || patch.totalDownLoadFile == 0)
			return;

		float value = (patch.currenDownLoadFile + patch.currentFileProgress) / patch.totalDownLoadFile;
		if (ui.progress != null)
		{
			ui.progress.gameObject.SetActive(true);
			ui.progress.value = Mathf.Clamp01(value);
		}
		if (ui.downprogresslabel != null)
		{
			ui.downprogresslabel.gameObject.SetActive(true);
			ui.downprogresslabel.text = string.Format(BiLocalization.Get(201369), ((int)(Mathf.Clamp01(value) * 100.0f)).ToString());
		}
		if (ui.state != null)
			ui.state.text = BiLocalization.Get(201370);
	}

	// The version the patch list (as PatchMgr saved it under mainPath) gives the file whose name holds `file`; 0 if none.
	int ListVersion(string mainPath, string file)
	{
		string path = Path.Combine(mainPath, listName + ".txt");
		if (!File.Exists(path))
			return 0;

		foreach (string line in File.ReadAllLines(path))
		{
			string[] split = line.Split(',');
			int version;
			if (split.Length >= 2 && split[0].Contains(file) && int.TryParse(split[1], out version))
				return version;
		}
		return 0;
	}

	void OnDownLoadError()
	{
		BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201380), (OkPopupUI.Button button) =>
		{
			if (button == OkPopupUI.Button.OK)
				Application.Quit();
		});
	}
}
