using UnityEngine;
using System;
using Net;
using System.Collections.Generic;
#if FACEBOOK_TEST || FACEBOOK_RELEASE
using facebook;
#endif

public class DailyEventUI : GamePopupUI
{
    GameObject PrevPage;
	private DailyCubicUI dailyCubicUI; //일일큐빅UI
	private DailyCubicMoreUI dailyCubicMoreUI;//일일큐빅2UI

    static Dictionary<string, int> rw;
	int page_num = -1;
    public override void Init()
    {
		dailyCubicUI = transform.FindChild("Cubic").GetComponent<DailyCubicUI>();
		dailyCubicUI.parantUI = this;
		dailyCubicUI.OnInit();

		dailyCubicMoreUI = transform.FindChild("CubicPremium").GetComponent<DailyCubicMoreUI>();
		dailyCubicMoreUI.parantUI = this;
		dailyCubicMoreUI.OnInit();

		dailyCubicUI.gameObject.SetActive (false);
		dailyCubicMoreUI.gameObject.SetActive (false);

		transform.FindChild ("View/View0").GetComponent<UIToggle> ().value = false;
		transform.FindChild ("View/View1").GetComponent<UIToggle> ().value = false;

        BtnSet();
    }

	public override void OnTranslation()
	{
		base.OnTranslation ();
		transform.FindChild("View/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100818); // 일일큐빅
		transform.FindChild("View/View0/Label").GetComponent<UILabel>().text = BiLocalization.Get(100885); // 일일큐빅2

		transform.FindChild("CubicPremium/Label/Lab_Special").GetComponent<UILabel>().text = BiLocalization.Get(100547); // 했더니 추가로 이런 특별 보상을 줘!!
		transform.FindChild("CubicPremium/Label/Lab_Word0").GetComponent<UILabel>().text = BiLocalization.Get(201263); // 1 회차
		transform.FindChild("CubicPremium/Label/Lab_Cubic1").GetComponent<UILabel>().text = BiLocalization.Get(201273); // 큐빅10개
		transform.FindChild("CubicPremium/Label/Lab_Cubic3").GetComponent<UILabel>().text = BiLocalization.Get(100192); // 골드
		transform.FindChild("CubicPremium/Label/Lab_Word5").GetComponent<UILabel>().text = BiLocalization.Get(201267); // 을 받았습니다!
		transform.FindChild("CubicPremium/BtnPanel/Buy0/Label").GetComponent<UILabel>().text = BiLocalization.Get(201268); // 구매하기
		transform.FindChild("CubicPremium/BtnPanel/Buy1/Label").GetComponent<UILabel>().text = BiLocalization.Get(201268); // 구매하기
		transform.FindChild("CubicPremium/BtnPanel/Submit/Label").GetComponent<UILabel>().text = BiLocalization.Get(100820); // 보상 받기
	
		transform.FindChild("Cubic/Label/Lab_Special").GetComponent<UILabel>().text = BiLocalization.Get(100545); // 1일차
		transform.FindChild("Cubic/Label/Lab_Word0").GetComponent<UILabel>().text = BiLocalization.Get(201272); // 큐빅 1개를
		transform.FindChild("Cubic/Label/Lab_Cubic1").GetComponent<UILabel>().text = BiLocalization.Get(201265); // 2270골드
		transform.FindChild("Cubic/Label/Lab_Cubic3").GetComponent<UILabel>().text = BiLocalization.Get(100192); // 골드
		transform.FindChild("Cubic/Label/Lab_Word5").GetComponent<UILabel>().text = BiLocalization.Get(201267); // 을 받았습니다!
		transform.FindChild("Cubic/BtnPanel/Buy0/Label").GetComponent<UILabel>().text = BiLocalization.Get(201274); //추가 보상 받기
		transform.FindChild("Cubic/BtnPanel/Buy1/Label").GetComponent<UILabel>().text = BiLocalization.Get(201274); // 추가 보상 받기
		transform.FindChild("Cubic/BtnPanel/Submit/Label").GetComponent<UILabel>().text = BiLocalization.Get(100820); // 보상 받기
		transform.FindChild("Lab_Warn").GetComponent<UILabel>().text = BiLocalization.Get(201266); // 보상은 동일 ID 1회만 지급됩니다.
	}

    public override void Open()
    {
		Net.PacketCashEventReq buyReq = new Net.PacketCashEventReq();
		buyReq.Type = 1;
		buyReq.ItemID = 4001;
		Networker.Instance.mIOCPClient.send(buyReq);

		EventTabOpen (0);

        base.Open();

    }

    /// <summary>
    /// 탭 버튼 배열해주기
    /// </summary>
    void BtnSet()
    {
		Transform toggle0 = transform.FindChild ("View/View0");
		UIEventListenerSM.Get (toggle0.gameObject).onClick = OnClick;
		UIEventListenerSM.Get (toggle0.gameObject).Count = 0;

		Transform toggle1 = transform.FindChild ("View/View1");
		UIEventListenerSM.Get (toggle1.gameObject).onClick = OnClick;
		UIEventListenerSM.Get (toggle1.gameObject).Count = 1;
    }

    public override void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;

		EventTabOpen (count);

        base.OnClick(go);
    }

    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "GAME_ResetEventInfo":
			switch (page_num) {
			case 0 :
				dailyCubicUI.ResetEventInfo ();
				break;
			case 1 :
				dailyCubicMoreUI.ResetEventInfo ();
				break;
			}
            break;
        }


        base.OnRecvEvent(eventName, param, param2);
    }

	public void EventTabOpen(int page)
	{
		if(PrevPage != null){
			PrevPage.gameObject.SetActive(false);
		}

		switch (page) {
		case 0:
			transform.FindChild ("View/View0").GetComponent<UIToggle> ().value = true;
			transform.FindChild ("View/View1").GetComponent<UIToggle> ().value = false;

			dailyCubicUI.gameObject.SetActive (true);
			dailyCubicUI.ResetEventInfo ();
			PrevPage = dailyCubicUI.gameObject;
			page_num = 0;
			break;
		case 1:
			transform.FindChild ("View/View0").GetComponent<UIToggle> ().value = false;
			transform.FindChild ("View/View1").GetComponent<UIToggle> ().value = true;

			dailyCubicMoreUI.gameObject.SetActive (true);
			dailyCubicMoreUI.ResetEventInfo ();
			PrevPage = dailyCubicMoreUI.gameObject;
			page_num = 1;
			break;
		}
	}
}
