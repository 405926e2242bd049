// The in-app purchase settings and the state of the purchase in progress (written for the .NET
// build: no file of the game defined them).

/// <summary>
/// The store the build sells through. BiDefine.GetPlaformID maps it to the platform code the login
/// sends (Tstore 01, Kt 02, Googleplay 04, Naver 07, Ios 00).
/// </summary>
public enum E_STORE_TYPE
{
	None,
	Tstore,
	Naver,
	Kt,
	Googleplay,
	Ios,
}

/// <summary>
/// The store settings and the purchase in progress. InApp fills m_MarketCode, m_eSelectInApp and the
/// price and cubic of the selected row; the store bridges (KTInAppManager, AndroidBridge) read them
/// to build the receipt they hand back to InApp.BuyComplete.
/// </summary>
public static class GlobalInApp
{
	/// <summary>The store of this build: the global Google Play release.</summary>
	public static E_STORE_TYPE m_eStoreType = E_STORE_TYPE.Googleplay;

	/// <summary>
	/// The game's id at the store; the prefix of every order id the bridges make. The name is the
	/// game's own (DownLoadApk fetches "everyQuest_&lt;version&gt;.apk").
	/// </summary>
	public static string GameID = "everyQuest";

	/// <summary>
	/// Set while a store or sign-in screen of the platform is in front: gamemanager ignores the
	/// application pause it causes, so the connection is kept.
	/// </summary>
	public static bool m_IsUsingInapp = false;

	/// <summary>The purchase is a pop-up package (SaleEventUI) rather than a shop row.</summary>
	public static bool m_IsPakageProduct = false;

	/// <summary>
	/// A purchase is between Buy and the store's or the server's answer: UIMgr keeps the UI locked
	/// meanwhile, and Buy refuses a second purchase.
	/// </summary>
	public static bool m_IsRunningInapp = false;

	/// <summary>The market code of the product being bought (the shop row's marketCode).</summary>
	public static int m_MarketCode = 0;

	/// <summary>The shop row being bought: the index into m_Price and m_cubic.</summary>
	public static int m_eSelectInApp = 0;

	/// <summary>Price and cubic of each shop row, as the last Buy of that row recorded them.</summary>
	public static int[] m_Price = new int[MAX_PRODUCT];
	public static int[] m_cubic = new int[MAX_PRODUCT];

	public const int MAX_PRODUCT = 32;
}
