using System.Collections.Generic;

/// <summary>
/// What is charged for: the charge types of the server's cost list (Net.ChargeCost.Type). Ap, Bp,
/// Sp and Gold are NetDataManager.E_CHARGE_TYPE's values (the ChargeType the charge requests send);
/// InitElite (buying elite quest tries again) and InitShop (refreshing the gipsy shop) follow them.
/// </summary>
public enum E_CHARGE_COST_TYPE
{
	Ap = (int)NetDataManager.E_CHARGE_TYPE.Ap,
	Bp = (int)NetDataManager.E_CHARGE_TYPE.Bp,
	Sp = (int)NetDataManager.E_CHARGE_TYPE.Sp,
	Gold = (int)NetDataManager.E_CHARGE_TYPE.Gold,
	InitElite,
	InitShop,
}

/// <summary>
/// One step of a charge cost list: the FillCount-th purchase costs Consume and gives Charge. The same
/// record as Net.ChargeCost (its Type is the list it is kept in).
/// </summary>
public class ChargeCostData : Net.ChargeCost
{
}

/// <summary>
/// The charge costs the server sends (OnProtocol.onPackeChargeCostListAns fills _DataMap), by type.
/// </summary>
public static class ChargeCostTable
{
	public static Dictionary<E_CHARGE_COST_TYPE, List<ChargeCostData>> _DataMap = new Dictionary<E_CHARGE_COST_TYPE, List<ChargeCostData>>();

	/// <summary>
	/// The cost of the fillCount-th purchase of a type: the step with that FillCount, else the last
	/// step below it (the price past the end of the list stays at the last step); null when the type
	/// has no step at or below fillCount.
	/// </summary>
	public static ChargeCostData GetChargeCost(E_CHARGE_COST_TYPE type, int fillCount)
	{
		List<ChargeCostData> list;
		if (!_DataMap.TryGetValue(type, out list) || list == null)
			return null;

		ChargeCostData below = null;
		for (int i = 0; i < list.Count; ++i)
		{
			ChargeCostData data = list[i];
			if (data.FillCount == fillCount)
				return data;
			if (data.FillCount < fillCount && (below == null || data.FillCount > below.FillCount))
				below = data;
		}
		return below;
	}
}
