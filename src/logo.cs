/*
 * Waits for a tap on the title screen, or for a season change, and then sends the player into a
 * login flow chosen from the saved account type. tapflag links the two halves of a tap: the press
 * arms it, and the release (or any frame during a season change) runs the login step while it is
 * armed. Each login step works through the LoginUI that UIMgr reports as its current UI.
 * Afterwards the server table version is stored, the prompt is hidden and this component disables
 * itself.
 */
using UnityEngine;


public class logo : MonoBehaviour
{
    public GameObject tapplz = null;
    /// <summary>
    /// When true, a press or a season change is pending, and Update runs the login routing on the
    /// next qualifying frame.
    /// </summary>
    private bool tapflag = false;

	// Use this for initialization
	void Start () 
    {
        // During a season change the flag is armed here, so the first Update can proceed without
        // any tap, because the else-if below also fires on isChangeSeason.
        if (gamemanager.Instance.isChangeSeason)
        {
            tapflag = true;
        }
        else
        {
            tapflag = false;
        }
	}

    void onTapPlz()
    {
        tapplz.SetActive(true);
        tapflag = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A press only arms the flag; the login flow runs on the release frame, or on any frame
        // while isChangeSeason is set.
        if (Input.GetMouseButtonDown(0))
        {
            tapflag = true;
        }
        else if (Input.GetMouseButtonUp(0) || gamemanager.Instance.isChangeSeason)
        {
            if (tapflag)
            {
                // A saved AWS account takes this branch; every other saved type, and a missing
                // key, falls through to the Google/Facebook/Guest branch below.
                if (PlayerPrefs.HasKey("AccountType") && PlayerPrefs.GetInt("AccountType") == (int)LoginUI.E_LoginType.AWS)
                {
                    // With auto-login on, the current LoginUI checks the stored key; if the
                    // current UI is not a LoginUI, loginCheck stays false.
                    if (PlayerPrefs.GetInt("AutoLogin") == 1)
                    {
                        bool loginCheck = false;

                        LoginUI ui = BiSingleton<UIMgr>.Instance.currentUI as LoginUI;
                        if (ui != null)
                        {
                            loginCheck = ui.CheckAutoLogin();
                        }
                        
                        if (loginCheck == true) // aws key check 되면 조작 계속 할 수 있도록 
                        {
                            tapplz.SetActive(false);
                        }                       
                    }
                    else
                    {
                        // Without auto-login, an AWS account is shown the login panel instead.
                        LoginUI ui = BiSingleton<UIMgr>.Instance.currentUI as LoginUI;
                        if (ui != null)
                        {
                            ui.SetLoginPanel(LoginUI.E_LoginPanel.LoginPanel);
                        } 

                        tapplz.SetActive(false);
                    }                    
                }
                else
                {
                    LoginUI ui = BiSingleton<UIMgr>.Instance.currentUI as LoginUI;
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AccountType : " + PlayerPrefs.HasKey("AccountType"));
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>AutoLogin : " + PlayerPrefs.GetInt("AutoLogin"));

                    // A saved Google, Facebook or Guest type replays that login directly; a saved
                    // value matching none of them calls nothing, and a missing key opens the
                    // account panel.
                    if (PlayerPrefs.HasKey("AccountType"))
                    {
                        if (PlayerPrefs.GetInt("AccountType") == (int)LoginUI.E_LoginType.Google)
                        {                            
                            ui.OnClickGoogle();
                        }
                        else if (PlayerPrefs.GetInt("AccountType") == (int)LoginUI.E_LoginType.Facebook)
                        {                      
                            ui.OnClickFacebook();
                        }
                        else if (PlayerPrefs.GetInt("AccountType") == (int)LoginUI.E_LoginType.Guest)
                        {                           
                            ui.OnClickGuest();
                        }
                    }
                    else
                    {
                        if (ui != null)
                        {
                            ui.SetLoginPanel(LoginUI.E_LoginPanel.AccountPanel);
                        }
                    }

                    tapplz.SetActive(false);
                }
                

                // Reached on every path through the tap handling: saves the server table version
                // through EncryptedPlayerPrefs, flushes PlayerPrefs, and disables this component
                // so Update stops polling input.
                EncryptedPlayerPrefs.SetInt("TableVer", gamemanager.Instance.FtpServerTableVersion);
                PlayerPrefs.Save();
                tapplz.SetActive(false);
                this.enabled = false;
            }
        }
	}


    public void ReStart()
    {
        // Replays the "titlein" clip on the attached legacy Animation component.
        animation.Play("titlein");
    }
}
