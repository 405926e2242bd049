/*
 * Shows the ranking page for the current gateway, job, season and language in a web view, and
 * closes it as a popup with its back button.
 */
using UnityEngine;

class BattleRankingUI : UIContainer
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
        // The web view is initialised with the class name, here "BattleRankingUI".
        mWebView.Init(this.GetType().Name);


        // Each parameter is built as "key=value" and the four are joined with "&", for example
        // "gidx=12&j=3&s=5&lang=1". The result is passed through BiUtil.GetWebURL before loading.
        string gateWayIDX = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
        string job = "j=" + NetDataManager.Instance.playCharacter.Job.ToString();
        string season = "s=" + NetDataManager.Instance.currentSeason.ToString();
        string mLanguage = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
        string url = "http://pvp.example/bs_test/pvp/pvpview.asp?";
        mWebView.LoadURL(BiUtil.GetWebURL(url + gateWayIDX + "&" + job + "&" + season + "&" + mLanguage, false));

        mWebView.SetVisible(true);
        base.Open();
    }
}
