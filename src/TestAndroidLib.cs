/*
 * Tracking test scene: Start creates a Networker object, fills NetDataManager with a guest Android
 * account and sample user data, initialises Tracking and Facebookmanager, then logs in as a guest.
 * The GUI stacks four buttons, each firing one Tracking event.
 */
using UnityEngine;

public class TestAndroidLib : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject Network = new GameObject("Networker");
		Network.AddComponent<Networker>();

		NetDataManager.Instance.AccountType = (int)EPLAY_ACCOUNT.EPlay_Account_GUEST_ANDROID;

		NetDataManager.Instance.userData = new Net.PacketWorldLoginAns();
		NetDataManager.Instance.userData.NickName = "강상민";
		NetDataManager.Instance.ClanName = "당근";
		
		Tracking.Init();
		Facebookmanager.Init();

		Tracking.Login((int)EPLAY_ACCOUNT.EPlay_Account_GUEST_ANDROID);
	}

	void OnGUI()
	{
		int w = Screen.width / 3;
		int h = Screen.height / 10;
		
		if (GUI.Button(new Rect(10,10, w, h), "PatchStart"))
		{
			Tracking.PatchStart();
		}
		
		if (GUI.Button(new Rect(10,10 + h + 10,  w, h), "PatchEnd"))
		{
			Tracking.PatchEnd();
		}
		
		if (GUI.Button(new Rect(10, 10 + (h + 10) * 2,  w, h), "Tutorial Complete"))
		{

			// Random.Range with int arguments excludes the maximum, so the step is 1 to 14.
			int tutorialStep = Random.Range(1, 15);
			Tracking.TutorialComplete(tutorialStep);
		}
		
		if (GUI.Button(new Rect(10, 10 + (h + 10) * 3,  w, h), "OneDayLogin"))
		{
			Tracking.OneDayLogin();
		}
	}
	
}
