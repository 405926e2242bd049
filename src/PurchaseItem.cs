/// <summary>
/// A store receipt as the store reports it (Tracking.PurchasesComplete logs it). The bridges that
/// report no receipt pass default(PurchaseItem).
/// </summary>
public struct PurchaseItem
{
	public string ProductID;
	public string CurrenyCode;
	public float Price;
	public string PurchaseData;
	public string orderID;
	public string signature;
}
