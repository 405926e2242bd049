/*
 * Shows a package sale popup whose content is a web page for one randomly picked package product,
 * with a buy button that starts an in-app purchase of that product. CheckOpen decides whether the
 * popup may appear, Init records when it may appear again, and Open plays the open animation and
 * loads the page.
 */
using UnityEngine;

internal class SaleEventUI : GamePopupUI
{
	private WebViewControler m_WebViewCtl;

	private int m_SelProduct;

	/// <summary>
	/// Set by the first CheckOpen call that reaches it, whatever that call returns; while it stays
	/// true, every call returns false.
	/// </summary>
	public static bool isReconect = false;

	public static bool CheckOpen()
	{
		if (isReconect)
		{
			return false;
		}
		isReconect = true;
		if (GameUI.CheckTutorial())
		{
			return false;
		}
		if (NetDataManager.Instance.m_PackageProductList.Count == 0)
		{
			return false;
		}
		bool hasProduct = false;
		for (int i = 0; i < NetDataManager.Instance.m_PackageProductList.Count; i++)
		{
			if (NetDataManager.Instance.m_PackageProductList[i] > 0)
			{
				hasProduct = true;
				break;
			}
		}
		if (!hasProduct)
		{
			return false;
		}
		if (BiSingleton<UIMgr>.Instance.isTutorialSpawning)
		{
			return false;
		}
		if (BiSingleton<UIMgr>.Instance.isGuideDoing)
		{
			return false;
		}
		// An empty stored time lets the popup open; an unparseable time keeps it closed.
		string savedTime = BiUtil.GetString("SaleEventTime", string.Empty);
		if (savedTime.Length == 0)
		{
			return true;
		}
		System.DateTime dateTime;
		if (!System.DateTime.TryParse(savedTime, out dateTime))
		{
			return false;
		}
		// Opens only after the stored time has passed: a popup shown at T saves T plus 1200
		// seconds, so a check at T plus 900 seconds returns false and one at T plus 1300 returns
		// true.
		if ((dateTime - System.DateTime.Now).Ticks < 0)
		{
			return true;
		}
		return false;
	}

	public override void Init()
	{
		// Saving the next allowed time as soon as the popup initializes makes later CheckOpen
		// calls wait 1200 seconds.
		string nextOpenTime = System.DateTime.Now.AddSeconds(1200).ToString();
		BiUtil.SetString("SaleEventTime", nextOpenTime);
		PlayerPrefs.Save();
		Transform backButton = base.transform.FindChild("AniPanel/Btn_Back");
		UIEventListenerSM.Get(backButton.gameObject).onClick = OnClick;
		Transform closeButton = base.transform.FindChild("AniPanel/Close");
		UIEventListenerSM.Get(closeButton.gameObject).onClick = OnClick;
		Transform buyButton = base.transform.FindChild("AniPanel/Buy");
		UIEventListenerSM.Get(buyButton.gameObject).onClick = OnClick;
		base.Init();
	}

	public override void OnTranslation()
	{
		gamemanager.Instance.LocalizeTextSet(base.transform, "AniPanel/Buy/Label", 101050);
		gamemanager.Instance.LocalizeTextSet(base.transform, "AniPanel/Close/Label", 100068);
	}

	public override void Open()
	{
		if (base.transform.FindChild("AniPanel") != null && base.transform.FindChild("AniPanel").GetComponent<Animation>() != null)
		{
			base.transform.FindChild("AniPanel").GetComponent<Animation>().Play("PartnerSubPopopOpen2");
		}
		SetWebView();
	}

	private void OnClickBuyItem()
	{
		// The package flag is set before the purchase starts, and the product bought is the one
		// whose page SetWebView loaded.
		GlobalInApp.m_IsPakageProduct = true;
		int id = NetDataManager.Instance.m_PackageProductList[m_SelProduct];
		BiSingleton<InApp>.Instance.Buy(id, 0);
		BiSingleton<UIMgr>.Instance.ClosePopUp(this);
	}

	public override void OnClick(GameObject go)
	{
		switch (go.name)
		{
		case "Buy":
			OnClickBuyItem();
			break;
		}
		base.OnClick(go);
	}

	public override void Close()
	{
		m_WebViewCtl.SetVisible(false);
		base.Close();
	}

	private void OnDestroy()
	{
		GameUI.Show_RpointReward();
	}

	public void SetWebView()
	{
		if (base.transform.FindChild("WebViewPanel") != null)
		{
			m_WebViewCtl = base.transform.FindChild("WebViewPanel").GetComponent<WebViewControler>();
		}
		int count = NetDataManager.Instance.m_PackageProductList.Count;
		if (count <= 0)
		{
			return;
		}
		// With int bounds, Random.Range excludes the upper bound, so the index falls from 0 to
		// count minus 1.
		m_SelProduct = Random.Range(0, count);
		m_WebViewCtl.Init(GetType().Name);
		if (m_SelProduct >= NetDataManager.Instance.m_PackageProductList.Count)
		{
			m_SelProduct = 0;
		}
		string empty = string.Empty;
		int id = 0;
		id = NetDataManager.Instance.m_PackageProductList[m_SelProduct];
		empty = id.ToString();
		string param = "code=" + empty + "&m=" + BiDefine.GetPlaformID() + "&p=" + ((int)DqGlobal.ePublishType - 1) + "&lang=" + (int)PackageBuildMgr.sLocalizationLanguage;
		string url = "http://other.example/bs_test/event/package.html?" + param;
		m_WebViewCtl.LoadURL(BiUtil.GetWebURL(url, true));
		m_WebViewCtl.SetVisible(true);
	}
}
