/*
 * Builds a query from platform id, clan level, gateway index and language number, and opens the
 * resulting address through BiUtil.GetWebURL and Application.OpenURL.
 */
using UnityEngine;

class CouponUI : GamePopupUI
{
	public CouponUI():base(){}

	static public void Call()
	{
		string para =
				"p=" + BiDefine.GetPlaformID ()
				+ "&w=0"
				+ "&L=" + NetDataManager.Instance.userData.ClanLV.ToString ()
				+ "&c=" + NetDataManager.Instance.GateWayIDX
				+ "&lang=" + ( int ) PackageBuildMgr.sLocalizationLanguage;

		string url = "http://coupon.example/bs_test/coupon/coupon.asp?" + para;

		Application.OpenURL(BiUtil.GetWebURL(url, false));
	}
}
