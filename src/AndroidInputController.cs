/*
 * Turns a held back key (Escape on Android, back-quote on other platforms) into a UI action, then
 * blocks input for a while through the delay countdown. When UIMgr.ClosePopUp returns true, the
 * action depends on where the player is. Outside a dungeon it opens a quit confirmation if the
 * current UI allows closing, and sends GAME_ClosePopup otherwise. Inside a dungeon it sends
 * INGAME_ShowGoTownPopup.
 */
using UnityEngine;

public class AndroidInputController : MonoBehaviour {

	float delay=0;
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Input.GetKey stays true on every frame the key is held, so this countdown is what keeps
		// one press from acting on each frame.
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				if (BiSingleton<UIMgr>.Instance.ClosePopUp() == true)
				{
					if (!gamemanager.Instance.bInDungeon)
					{
						UIContainer ui = BiSingleton<UIMgr>.Instance.currentUI;
						if (ui.IsCloseEnable())
							BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100195), OkCanckePopupQUIT);
						else
							BiSingleton<UIMgr>.Instance.SendEvent("GAME_ClosePopup");
					}
					else
					{
						BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowGoTownPopup");
					}
				}
				// The delay is set whether or not a popup was closed, so a key held for several
				// frames acts at most once per half second.
				delay = 0.5f;
				
			}
		}
		else
		{
			
			if (Input.GetKey(KeyCode.BackQuote))
			{
				delay = 1;
				if (BiSingleton<UIMgr>.Instance.ClosePopUp() == true)
				{
					if (!gamemanager.Instance.bInDungeon)
					{
						UIContainer ui = BiSingleton<UIMgr>.Instance.currentUI;
						if (ui.IsCloseEnable())
							BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100195), OkCanckePopupQUIT);
						else
							BiSingleton<UIMgr>.Instance.SendEvent("GAME_ClosePopup");
					}
					else
					{
						BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ShowGoTownPopup");
					}
				}
			}
		}
		
	}

	void OkCanckePopupQUIT(OkPopupUI.Button button)
	{
		// Only the OK button quits; any other button just dismisses the confirmation.
		if (button == OkPopupUI.Button.OK)
			Application.Quit();

	}
	
	void OkPopUpClickOn(int state)
	{
		
		if (state == 0) Application.Quit();
		else { }
	}
	
	
	
	
}
