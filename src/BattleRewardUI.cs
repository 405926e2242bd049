/*
 * Shows the battle reward page in a web view with only the language as a parameter, and closes it
 * as a popup with its back button.
 */
using UnityEngine;

class BattleRewardUI : UIContainer
{
    WebViewControler mWebView;

    public override void Init()
	{
        Transform BtnChallange = transform.FindChild("Btn_Back");
        UIEventListenerSM.Get(BtnChallange.gameObject).onClick = OnClick;

        base.Init();
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Btn_Back":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
        }
        base.OnClick(go);
    }

    public override void Open()
    {
        Transform webView = transform.FindChild("WebView");
        mWebView = webView.GetComponent<WebViewControler>();
        mWebView.Init(this.GetType().Name);


        string mLanguage = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
        string url = "http://pvp.example/bs_test/pvp/pvpreward.asp?";
        // The language parameter is the localization enum's integer value, and the address is
        // passed through BiUtil.GetWebURL before loading.
        mWebView.LoadURL(BiUtil.GetWebURL(url + "&" + mLanguage, false));

        mWebView.SetVisible(true);
        
        base.Open();
    }

}
