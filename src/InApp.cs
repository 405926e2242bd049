using System;
using UnityEngine;

/// <summary>
/// Store purchases of cubic (CubicShopUI, the daily cubic and gold offers, SaleEventUI).
/// Buy hands the product to the store bridge of GlobalInApp.m_eStoreType (KTInAppManager for the KT
/// store, AndroidBridge for T store); a store with no bridge in this build cannot sell and the
/// purchase is cancelled. The bridge answers BuyComplete with its receipt, which goes to the server
/// to be checked (Net.PacketPaymentReq), or BuyCancle.
/// Nothing here credits anything: only the server's PacketPaymentRecvAns, with a success result,
/// sets the player's cubic (to the count it reports) and ends the purchase.
/// While a purchase runs, GlobalInApp.m_IsRunningInapp keeps the UI locked.
/// </summary>
public class InApp : BiSingleton<InApp>
{
	/// <summary>Cubic of the shop row being bought (CubicShopUI sets it before Buy).</summary>
	public int BuyItemEA;

	/// <summary>Price of the shop row being bought.</summary>
	public int BuyItemPrice;

	/// <summary>PacketPaymentRecvAns.Ret of a credited payment.</summary>
	public const int PAYMENT_OK = 0;

	PurchaseItem mPurchaseItem;
	bool mLinked;

	// Kept across scene loads, as the other managers are: the lobby and the town both ask for it.
	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
		base.Init();
	}

	void OnEnable()
	{
		Link();
	}

	void OnDisable()
	{
		if (mLinked && Networker.Instance != null)
		{
			Networker.Instance.onResivePacket -= OnResivePacket;
			Networker.Instance.onErrorPacket -= OnErrorPacket;
		}
		mLinked = false;
	}

	void Link()
	{
		if (mLinked || Networker.Instance == null)
			return;
		Networker.Instance.onResivePacket += OnResivePacket;
		Networker.Instance.onErrorPacket += OnErrorPacket;
		mLinked = true;
	}

	/// <summary>
	/// Starts the purchase of the product marketCode, the shop row index (for the bridges' receipt).
	/// Refused while another purchase runs.
	/// </summary>
	public void Buy(int marketCode, int index = 0)
	{
		if (GlobalInApp.m_IsRunningInapp)
			return;

		Link();
		GlobalInApp.m_MarketCode = marketCode;
		GlobalInApp.m_eSelectInApp = (index >= 0 && index < GlobalInApp.MAX_PRODUCT) ? index : 0;
		GlobalInApp.m_Price[GlobalInApp.m_eSelectInApp] = BuyItemPrice;
		GlobalInApp.m_cubic[GlobalInApp.m_eSelectInApp] = BuyItemEA;
		mPurchaseItem = default(PurchaseItem);

		GlobalInApp.m_IsRunningInapp = true;
		GlobalInApp.m_IsUsingInapp = true;
		UIMgr ui = CurrentUIMgr();
		if (ui != null)
			ui.LockUI(true);
		Tracking.InitPurchases(marketCode);

		if (!RequestStore(marketCode))
		{
			Debug.Log("InApp: store " + GlobalInApp.m_eStoreType + " cannot sell " + marketCode + "; purchase cancelled");
			BuyCancle();
		}
	}

	/// <summary>The UI manager of the scene, if there is one (none in a bare test).</summary>
	static UIMgr CurrentUIMgr()
	{
		if (!BiSingleton<UIMgr>.isNull)
			return BiSingleton<UIMgr>.Instance;
		return FindObjectOfType(typeof(UIMgr)) as UIMgr;
	}

	/// <summary>
	/// Hands the product to the store's bridge; false when this build has no bridge for the store
	/// or the bridge could not start the store's payment screen.
	/// </summary>
	bool RequestStore(int marketCode)
	{
		if (Application.platform != RuntimePlatform.Android)
			return false;

		try
		{
			switch (GlobalInApp.m_eStoreType)
			{
				case E_STORE_TYPE.Kt:
					KTInAppManager.Instance.buyPurchase(GlobalInApp.GameID, marketCode.ToString());
					return true;
				case E_STORE_TYPE.Tstore:
					return AndroidBridge.Instance.CallPaymentRequest(marketCode.ToString(), GlobalInApp.GameID) != 0;
				default:
					return false;
			}
		}
		catch (Exception e)
		{
			Debug.Log("InApp: store request failed: " + e.Message);
			return false;
		}
	}

	/// <summary>
	/// The store took the payment: its receipt (param1: order, account, amount and cubic; param2:
	/// the store's transaction) goes to the server, which checks it and answers with
	/// PacketPaymentRecvAns. The purchase keeps running until then.
	/// </summary>
	public void BuyComplete(string orderId, string param1, string param2, PurchaseItem item)
	{
		if (!GlobalInApp.m_IsRunningInapp)
			return;

		mPurchaseItem = item;
		if (string.IsNullOrEmpty(mPurchaseItem.orderID))
			mPurchaseItem.orderID = orderId;

		Net.PacketPaymentReq req = new Net.PacketPaymentReq();
		req.bMartetType = (byte)GlobalInApp.m_eStoreType;
		req.LongTextParan1 = param1 ?? string.Empty;
		req.LongTextParan2 = param2 ?? string.Empty;
		req.ItemCode = GlobalInApp.m_MarketCode;
		req.PackageFlg = (byte)(GlobalInApp.m_IsPakageProduct ? 1 : 0);
		req.SendType = 0;
		if (Networker.Instance == null || Networker.Instance.mIOCPClient == null)
		{
			// No server to check the receipt: nothing can be delivered.
			BuyCancle();
			return;
		}
		Networker.Instance.mIOCPClient.send(req, false);
	}

	/// <summary>
	/// The store gave up or refused: the purchase ends, the UI is released, nothing is credited.
	/// </summary>
	public void BuyCancle()
	{
		GlobalInApp.m_IsRunningInapp = false;
		GlobalInApp.m_IsUsingInapp = false;
		UIMgr ui = CurrentUIMgr();
		if (ui != null)
			ui.UnLockUI();
		Tracking.PurchasesCancle();
	}

	/// <summary>
	/// Asks the server for payments it has checked but not yet delivered (PacketPaymentRecvReq);
	/// its answer is handled like a purchase's.
	/// </summary>
	public void SendBuyData()
	{
		Link();
		if (Networker.Instance == null || Networker.Instance.mIOCPClient == null)
			return;
		Networker.Instance.mIOCPClient.send(new Net.PacketPaymentRecvReq(), false);
	}

	void OnResivePacket(int packet)
	{
		// The receipt check answers on the request's id.
		if (packet == Net.PacketPaymentReq.getid())
		{
			// The receipt was accepted: ask for the delivery.
			if (GlobalInApp.m_IsRunningInapp)
				SendBuyData();
		}
		else if (packet == Net.PacketPaymentRecvAns.getid())
		{
			OnPaymentRecv(NetDataManager.Instance.maketSuccess);
		}
	}

	/// <summary>
	/// The server refused the receipt or the delivery: the purchase ends with nothing credited.
	/// </summary>
	void OnErrorPacket(short id, short errorDetail)
	{
		int packet = Math.Abs((int)id);
		if (packet != Net.PacketPaymentReq.getid() && packet != Net.PacketPaymentRecvReq.getid())
			return;
		if (!GlobalInApp.m_IsRunningInapp)
			return;
		BuyCancle();
	}

	/// <summary>
	/// The server's delivery answer: with a success result the player's cubic becomes the count it
	/// reports. Either way the purchase in progress ends.
	/// </summary>
	public void OnPaymentRecv(Net.PacketPaymentRecvAns ans)
	{
		bool running = GlobalInApp.m_IsRunningInapp;
		GlobalInApp.m_IsRunningInapp = false;
		GlobalInApp.m_IsUsingInapp = false;

		if (ans != null && ans.Ret == PAYMENT_OK && NetDataManager.Instance.userData != null)
		{
			NetDataManager.Instance.userData.Cash = ans.Cubic;
			if (NetDataManager.Instance.resetUserInfo != null)
				NetDataManager.Instance.resetUserInfo();
			if (running)
				Tracking.PurchasesComplete(mPurchaseItem, ans.bFitstBuy != 0);
		}

		UIMgr ui = CurrentUIMgr();
		if (running && ui != null)
			ui.UnLockUI();
	}
}
