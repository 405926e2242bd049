/*
 * Popup that shows world boss ranking, result and reward pages in a child web view. Init wires the
 * back button and Open prepares the hidden web view. OpenRank or OpenCheese build a query string
 * with game, boss, season and language values before OpenURL shows the view and loads the address.
 */
using UnityEngine;

public class WorldBossWebViewUI : GamePopupUI
{
		
     WebViewControler mWebView;

     string url = string.Empty;
	public override void Init ()
	{
		 mWebView = transform.FindChild("WebView").GetComponent<WebViewControler>();

        Transform panel = transform.FindChild("Btn_Back");

        UIEventListenerSM.Get(panel.gameObject).onClick = OnClick;
        
        base.Init();
	}


     public override void Open()
     {
         bPopupPopup = true;

         mWebView.Init(this.GetType().Name);
         mWebView.SetVisible(false);
         base.Open();
     }

     /// <summary>
     /// isPrev picks both the previous boss index and the result page; otherwise the current boss
     /// and the view page are used. The language is sent as the integer value of the language enum.
     /// </summary>
     public void OpenRank(bool isPrev)
     {
         string gidx = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
         string bidx = "bidx=" + (isPrev ? NetDataManager.Instance.worldbossdata.PrevBossIDX.ToString() : NetDataManager.Instance.worldbossdata.BossIDX.ToString());
         string season = "s=" + NetDataManager.Instance.currentSeason.ToString();
         string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();

     if (isPrev)
      {
          url = "http://web.gameserver.example/bs_test/wb/worldbossresult.asp" + "?" + gidx + "&" + bidx+"&"+season+"&"+lang;
      }
      else
      {
          url = "http://web.gameserver.example/bs_test/wb/worldbossview.asp" + "?" + gidx + "&" + bidx + "&" + season + "&" + lang;
      }


         OpenURL();
     }

     public void OpenCheese()
     {
         string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();
           url = "http://web.gameserver.example/bs_test/wb/worldbossreward.asp"+"?"+"&"+lang;
         OpenURL();
     }

     /// <summary>
     /// The view stays hidden from Open until a page is requested here.
     /// </summary>
     private void OpenURL()
     {
         mWebView.SetVisible(true);
         mWebView.LoadURL(BiUtil.GetWebURL(url, false));
     }
}
