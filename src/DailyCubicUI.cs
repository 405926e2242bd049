/*
 * Runs the popup panel for the item with code 4001, driven by the counter iPastDay and the flag
 * bDailyReward in NetDataManager. ResetEventInfo picks visible buttons and labels from that state
 * and caches the counter. OnClick, bound by OnInit to each child of BtnPanel, then sends a reward
 * request, starts or confirms an in-app purchase, or explains why nothing happens. The
 * confirmation answer comes back through AgainRequest.
 */
using UnityEngine;
using Net;

public class DailyCubicUI : MonoBehaviour {

    /// <summary>
    /// Holds the iPastDay value from the last ResetEventInfo. A purchase is allowed only for values
    /// 0 to 3.
    /// </summary>
    int m_iPastDate;

    public GamePopupUI parantUI;

    public void OnInit()
    {
        BtnSet();
    }

    public void ResetEventInfo()
    {
        // A zero count shows only Buy0 and empty labels. A non-zero count shows Submit and Buy1
        // and writes the number into Lab_Word4, for example 5 gives "5".
        m_iPastDate = NetDataManager.Instance.iPastDay;
        if (m_iPastDate == 0)
        {
            transform.FindChild("BtnPanel/Submit").gameObject.SetActive(false);

            transform.FindChild("BtnPanel/Buy0").gameObject.SetActive(true);
            transform.FindChild("BtnPanel/Buy1").gameObject.SetActive(false);
            transform.FindChild("Label/Lab_Word4").GetComponent<UILabel>().text = string.Empty;
            transform.FindChild("Label/Lab_Word5").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            transform.FindChild("BtnPanel/Submit").gameObject.SetActive(true);
            // The Recive marker under Submit is visible only while bDailyReward is 0. The reward
            // request in OnClick is sent only when it is 1.
            if (NetDataManager.Instance.bDailyReward == 0)
            {
                transform.FindChild("BtnPanel/Submit/Recive").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("BtnPanel/Submit/Recive").gameObject.SetActive(false);
            }
            transform.FindChild("BtnPanel/Buy0").gameObject.SetActive(false);
            transform.FindChild("BtnPanel/Buy1").gameObject.SetActive(true);
            transform.FindChild("Label/Lab_Word4").GetComponent<UILabel>().text = m_iPastDate.ToString();
            transform.FindChild("Label/Lab_Word5").GetComponent<UILabel>().text = BiLocalization.Get(100207);
        }
    }

    void BtnSet()
    {
        // Recive and its sprite are looked up and tested before use, so a panel missing either
        // still reaches the button binding.
        if (transform.FindChild("BtnPanel/Submit/Recive") != null && transform.FindChild("BtnPanel/Submit/Recive").GetComponent<UISprite>())
        {
            transform.FindChild("BtnPanel/Submit/Recive").GetComponent<UISprite>().spriteName = "Bg_Pay_Eng";
        }

        // All children of BtnPanel are bound to the same OnClick, which switches on the clicked
        // object's name.
        Transform parantBtn = transform.FindChild("BtnPanel");
        SetChildBtn(parantBtn.gameObject);
    }

    public void SetChildBtn(GameObject parant)
    {
        // Handlers are appended with +=, so OnInit must run once per panel or clicks repeat.
        for (int i = 0; i < parant.transform.childCount; i++)
        {
            GameObject target = parant.transform.GetChild(i).gameObject;
            UIEventListenerSM.Get(target.gameObject).onClick += OnClick;
        }
    }

    public void OnClick(GameObject go)
    {
        int tag = UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {
            // Only the Buy buttons fall out of the switch into the purchase logic; every other
            // case returns.
            case "Buy0":
                break;
            case "Buy1":
                break;
            case "Submit":
                if (NetDataManager.Instance.bDailyReward == 1)
                {
                    // The request carries item code 4001, and the confirmation message appears
                    // immediately after sending.
                    PacketDailyCubicRewardReq sendPack = new PacketDailyCubicRewardReq();
                    sendPack.ItemID = 4001;
                    Networker.Instance.mIOCPClient.send(sendPack);
                    //우편함에 보존된 큐브 아이템 무료 획득
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100211), null);  //선물받기  완료
                }
                else
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100212), null);  //오늘은 이 아이템을 더 이상 구매할 수 없음.
                }
                
                return;
            case "Btn_Back":
                BiSingleton<UIMgr>.Instance.ClosePopUp(parantUI);
                return;
            default:
                return;
        }

        // Example: a count of 1 with curItemID 4001 passes. If iPastMoreDay, iPastDay and
        // iPastGoldDay are all 0, message 100213 asks for confirmation; otherwise Buy(4001, 0)
        // runs directly.
        if (m_iPastDate <= 3 && m_iPastDate >= 0)
        {
            if (NetDataManager.Instance.curItemID == 4001 || NetDataManager.Instance.curItemID == 0)
            {
                if (NetDataManager.Instance.iPastMoreDay == 0 && NetDataManager.Instance.iPastDay == 0 && NetDataManager.Instance.iPastGoldDay == 0)
                {
                    BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100213), AgainRequest); // 아이템을 구매하실 경우 기간이 제한되지 않습니다(무제한).
                }
                else
                {
                    BiSingleton<InApp>.Instance.Buy(4001,0);
                }
                return;
            }
        }
        // Any case that fails the checks above ends here. A different current item shows 100209;
        // 4001 with a count above 3 or below 0 shows 100210.
        if (NetDataManager.Instance.curItemID != 4001)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100209), null); // 이미 이용중인 아이템. 현재 아이템을 우선적으로 사용
        }
        else
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100210), null); // 해당 상품은 유료결제 상품만 구매할 수 있음.
        }
        
    }

    /// <summary>
    /// The purchase starts only on OK; cancelling does nothing.
    /// </summary>
    public void AgainRequest(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            BiSingleton<InApp>.Instance.Buy(4001, 0);
        }
    }
}
