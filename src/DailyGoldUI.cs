using UnityEngine;
using Net;
using System.Collections.Generic;
#if FACEBOOK_TEST || FACEBOOK_RELEASE
using facebook;
#endif

public class DailyGoldUI : MonoBehaviour {
	public GamePopupUI parantUI;
	private int m_iPastGoldDate;
	private bool m_bAniActive;
	private int m_iCalcBaseGold;

	static Dictionary<string, int> sa;

	public void OnInit(){
		m_bAniActive = false;
		BtnSet ();
	}

	public void ResetEventInfo(){
		m_iPastGoldDate = NetDataManager.Instance.iPastGoldDay;
		m_iCalcBaseGold = NetDataManager.Instance.iCalcBaseGold;

		transform.FindChild ("LabelPanel/ClacGold").GetComponent<UILabel> ().text = m_iCalcBaseGold.ToString () + "골드";
		int a = m_iCalcBaseGold * 30;
		transform.FindChild ("LabelPanel/Sum").GetComponent<UILabel> ().text = a.ToString ();

		if (m_iPastGoldDate == 0) {
			transform.FindChild ("BtnPanel/Submit").gameObject.SetActive (false);
			transform.FindChild ("LabelPanel/PastDay").gameObject.SetActive (false);
			transform.FindChild ("LabelPanel/PastDaytext").gameObject.SetActive (false);
		}
		else {
			transform.FindChild ("BtnPanel/Submit").gameObject.SetActive (true);
			transform.FindChild ("LabelPanel/PastDay").gameObject.SetActive (true);
			transform.FindChild ("LabelPanel/PastDaytext").gameObject.SetActive (true);
			transform.FindChild ("LabelPanel/PastDay").GetComponent<UILabel> ().text = m_iPastGoldDate.ToString ();

			if (NetDataManager.Instance.bDailyGoldReward == 0) {
				transform.FindChild ("BGPanel/Stemp").gameObject.SetActive (true);
				if (m_bAniActive) {
					transform.FindChild ("BGPanel/Stemp").GetComponent<Animation> ().Play ();
				}
			} else {
				transform.FindChild ("BGPanel/Stemp").gameObject.SetActive (false);
			}
		}
	}

	//==================================
	// DailyGoldUI 버튼 배열해주기
	//==================================
	void BtnSet()
	{
		Transform btnPanel = transform.FindChild("BtnPanel");
		SetChildBtn(btnPanel.gameObject);
	}

	public void SetChildBtn(GameObject parant)
	{
		for (int i = 0; i < parant.transform.childCount; i++)
		{
			GameObject child = parant.transform.GetChild(i).gameObject;
			UIEventListenerSM.Get(child.gameObject).onClick += this.OnClick;
		}
	}

	public void OnClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;

		switch (go.name)
		{
		case "Buy":
			if (m_iPastGoldDate <= 3 && m_iPastGoldDate >= 0 &&
			    (NetDataManager.Instance.curItemID == 4003 || NetDataManager.Instance.curItemID == 0))
			{
				if (NetDataManager.Instance.iPastMoreDay == 0 && NetDataManager.Instance.iPastDay == 0 && NetDataManager.Instance.iPastGoldDay == 0)
				{
					BiSingleton<UIMgr>.Instance.OpenOKCancelPopup (BiLocalization.Get (100214), AgainRequest);
				}
				else
				{
					BiSingleton<InApp>.Instance.Buy(4003);
				}
			}
			else if (NetDataManager.Instance.curItemID != 4003)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100209));
			}
			else
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100210));
			}
			break;
		case "Submit":
			if (NetDataManager.Instance.bDailyGoldReward == 1){
				m_bAniActive = true;
				Net.PacketDailyCubicRewardReq buyReq = new Net.PacketDailyCubicRewardReq();
				buyReq.ItemID = 4003;
				Networker.Instance.mIOCPClient.send(buyReq);
				
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100211));
			}
			else
				BiSingleton<UIMgr>.Instance.OpenOKPopup (BiLocalization.Get (100212));
			break;
		case "Close":
			BiSingleton<UIMgr>.Instance.ClosePopUp(parantUI);
			break;
		}
	}

	public void AgainRequest(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			BiSingleton<InApp>.Instance.Buy (4003);
		}
	}
}
