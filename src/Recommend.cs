/*
 * Friend-recommendation popup with a main panel and a nickname-entry panel. Entering a nickname
 * and confirming sends a recommend-add request; the server answer refreshes the mail list and
 * clears the input. The list button requests the recommender list, and its answer is converted to
 * JSON and shown in a banner. Close steps back from the entry panel to the main panel before it
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One recommender row, filled from the network list in ShowRecommendList and passed with its type
/// to the JSON converter.
/// </summary>
class RecomendItem
{
    public int job;
    public string name;
    public int lv;
    public bool gift;
}

class Recommend : GamePopupUI
{
    GameObject mMainPanel;
    GameObject mRecomPanel;

    UIInput mInput;


	public override void Init ()
    {
        SetChildBtn(transform.Find("BtnPanel").gameObject);
        mMainPanel = transform.Find("RecomMainPanel").gameObject;
        mRecomPanel = transform.Find("RecomPanel").gameObject;
        SetChildBtn(mMainPanel.transform.Find("BtnPanel").gameObject);
        SetChildBtn(mRecomPanel.transform.Find("BtnPanel").gameObject);
        mInput = mRecomPanel.transform.Find("BGPanel/Input").GetComponent<UIInput>();

        base.Init();
	}

    void OnClickClose()
    {
        // While the entry panel is visible, Close acts as a back button.
        if (mRecomPanel.activeInHierarchy)
        {
            mRecomPanel.SetActive(false);
            mMainPanel.SetActive(true);
        }
        else
        {
            BiSingleton<UIMgr>.Instance.ClosePopUp(this);
        }
    }

    /// <summary>
    /// Callback of the confirm popup opened by Take. Only OK sends the request, using the input
    /// text as it is at the time of the click.
    /// </summary>
    void onRecommendAdd(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            Net.PacketRecommendAddReq req = new Net.PacketRecommendAddReq();
            req.NickName = mInput.value;
            Networker.Instance.mIOCPClient.send(req);
        }
    }

    void Take()
    {
        // Empty or null input shows a prompt instead of the confirmation popup.
        if (!string.IsNullOrEmpty(mInput.value))
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100478) /*"입력한 ID를 확인하고 클릭해 주세요!"*/, new OkPopupUI.OkPopUpClickOn(onRecommendAdd));
        }
        else
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100479) /*ID를 입력해 주세요."*/);
        }
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Recommendation":              //친구 추천
                mRecomPanel.SetActive(true);
                mMainPanel.SetActive(false);
                break;

            case "RecomList":                   //추천 리스트
                SendRecommendList();
                break;

            case "InviteByCacao":               //카카오로 초대
                // The invite text names the current user as the recommender at its end.
                string msg = NetDataManager.Instance.userName + "님이 블러드스톤의 세계로\n초대하셨습니다.\n내 인생 단 하나의RPG!\n다이나믹한 전투와 극한의 타격감!\n4인 4색의 개성 넘치는 주인공!\n수 천개의 장비와 심복을 이용하여\n블러드스톤의 전장을 지배하세요!\n\n추천인 : " + NetDataManager.Instance.userName;
                if (!AndroidKaKaoTalk.GetInstance().CallSendMessage(msg, "앱으로 연결 >"))
                {
                    //구글 플레이 카카오톡 초대시 미리 인스톨 체크 하도록 함.
                    BiSingleton<UIMgr>.Instance.OpenOKPopup("카카오톡이 설치되어있지 않습니다");
                }
                break;

            case "Take":                        //ID 입력
                Take();
                break;

            case "Close":                       //닫기
                OnClickClose();
                break;
        }
    }

    void ShowRecommendList()
    {
        List<RecomendItem> items = new List<RecomendItem>();
        for (int i = 0; i < NetDataManager.Instance.recommendList.Count; i++)
        {
            RecomendItem item = new RecomendItem();
            item.job = NetDataManager.Instance.recommendList[i].Job;
            item.name = NetDataManager.Instance.recommendList[i].NickName;
            item.lv = NetDataManager.Instance.recommendList[i].ClanLV;
            // Any nonzero RewardType counts as a gift.
            item.gift = NetDataManager.Instance.recommendList[i].RewardType == 0 ? false : true;

            items.Add(item);
        }

        string recommList = WebViewControler.ToJSonCode(typeof(RecomendItem), items.ToArray());
        // The converted items text is placed inside braces next to an lvmax field holding the
        // string "150", giving the form {items,"lvmax":"150"}.
        string jsonMessage = "{" + recommList + ",\"lvmax\":\"" + 150 + "\"}";
        WeldatoLoginSystem.GetInstance().ShowRecommenderBanner(jsonMessage);
    }

    public override void OnErrorPacket(short id, short errorDetail)
    {
        base.OnErrorPacket(id, errorDetail);
    }

    void SendRecommendList()
    {
        Net.PacketRecommendListReq req = new Net.PacketRecommendListReq();
        Networker.Instance.mIOCPClient.send(req);
    }

    public override void OnRecivePacket(int packet)
    {
        // Both reward answers request the mail list so the reward mail shows up; only the add
        // answer also clears the input field.
        if (packet == Net.PacketRecommendAddAns.getid())
        {
            //보상 갱신.
            Net.PacketMailListReq mailReq = new Net.PacketMailListReq();
            Networker.Instance.mIOCPClient.send(mailReq);

            BiSingleton<UIMgr>.Instance.OpenOKPopup("친구 추천 완료 보상이 메일로 전달되었습니다");
            mInput.value = string.Empty;
        }
        else if (packet == Net.PacketRecommendListAns.getid())
        {
            // The list is shown only after the server answers the request sent by
            // SendRecommendList.
            ShowRecommendList();
        }
        else if (packet == Net.PacketRecommendRewardAns.getid())
        {
            //보상 갱신.
            Net.PacketMailListReq mailReq = new Net.PacketMailListReq();
            Networker.Instance.mIOCPClient.send(mailReq);

            BiSingleton<UIMgr>.Instance.OpenOKPopup("보상이 메일로 전달되었습니다");
        }

        base.OnRecivePacket(packet);
    }
}
