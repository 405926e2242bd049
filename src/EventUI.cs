/*
 * Shows an event or notice web page in a popup, building a query string from platform, clan level,
 * gateway index and language onto a fixed page address. Open loads the page through SetWebView,
 * and destroying the popup opens the next follow-up screen.
 */
using UnityEngine;

internal class EventUI : GamePopupUI
{
    WebViewControler m_WebViewCtl;

    /// <summary>
    /// Wires the back button to the shared click handler before the base initialization runs.
    /// </summary>
    public override void Init()
    {
        GameObject btnBack = this.transform.FindChild("Btn_Back").gameObject;
        UIEventListenerSM.Get(btnBack.gameObject).onClick = OnClick;

        base.Init();
    }

    public override void Open()
    {
        base.Open();

        string url = "http://other.example/bs_test/notice/webviewlist.asp?";
        SetWebView(url);

        m_WebViewCtl.SetVisible(true);
        m_WebViewCtl.gameObject.SetActive(true);
    }

    public override void Close()
    {
        base.Close();
    }

    void OnDestroy()
    {
        // Only when neither level check returns true does this chain on, showing the sale event
        // popup when it can open and the reward screen otherwise.
        if (GameUI.CheckGuideByReachLevel() == false && GameUI.CheckCommentByReachLevel() == false)
        {
            if(SaleEventUI.CheckOpen() == true)
                GameUI.Show_SaleEventUI();
            else
                GameUI.Show_RpointReward();
        }
    }

    /// <summary>
    /// If no "WebViewPanel" child is found the previous controller reference is used, so the panel
    /// must exist on the first call.
    /// </summary>
    public void SetWebView(string url)
    {
        if (transform.FindChild("WebViewPanel") != null)
        { m_WebViewCtl = transform.FindChild("WebViewPanel").GetComponent<WebViewControler>(); }
        m_WebViewCtl.Init(this.GetType().Name);

        // The base URL ends with "?", so these key=value pairs are appended directly; "w" is
        // always 0 and "lang" is the numeric value of the build language.
        string msg = "p=" + BiDefine.GetPlaformID()
            + "&w=" + 0.ToString()
            + "&L=" + NetDataManager.Instance.userData.ClanLV.ToString()
            + "&c=" + NetDataManager.Instance.GateWayIDX
            + "&lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString()
            ;

        string urlstr = url + msg;
        // ios 보안 문제로 https 만 지원됨. http로 주소 들어가지면 게임 튕김. mac은 괜찮은듯
        m_WebViewCtl.LoadURL(BiUtil.GetWebURL(urlstr, true));
    }
}
