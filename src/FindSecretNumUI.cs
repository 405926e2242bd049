/*
 * Popup that reads an id from an input field and asks for confirmation in an OK popup that repeats
 * it. On OK, it starts the client and gateway connection, sends a mail-send request carrying the
 * id, and closes. The typed text is kept in a field between SetEmail and the FindPopup callback.
 */
using UnityEngine;
using Net;

public class FindSecretNumUI : UIContainer {

    /// <summary>
    /// Holds the input between SetEmail and FindPopup, because the popup callback receives only the
    /// pressed button.
    /// </summary>
    string id = string.Empty;

    public override void Init()
    {
        BtnSet();
    }

    public override void OnTranslation()
    {
        transform.FindChild("Lab_Text").GetComponent<UILabel>().text = BiLocalization.Get(100873);
        //버튼 확인 라벨
        transform.FindChild("BtnPanel/OK/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);
        transform.FindChild("Input/Label").GetComponent<UILabel>().text = BiLocalization.Get(100874);
    }

    void BtnSet()
    {
        GameObject parantBtn = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(parantBtn);
    }

    public override void OnClick(GameObject go)
    {
        int tag = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "OK":
                SetEmail();
                break;
            case "Close":
                BiSingleton<UIMgr>.Instance.ClosePopUp(this);
                break;
        }
        // The base handler runs after the local cases for every click, including right after
        // ClosePopUp.
        base.OnClick(go);
    }

    void SetEmail()
    {
        id = transform.FindChild("Input").GetComponent<UIInput>().value;
        // Only zero-length text is rejected, with message 100197; text made of spaces passes.
        if (id.Length == 0)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100197), null);
            return;
        }
        BiSingleton<UIMgr>.Instance.OpenOKPopup(id + "\n" + BiLocalization.Get(100199), FindPopup);
    }

    void FindPopup(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            // The client is started and connected to the gateway each time OK is pressed, right
            // before the request is sent.
            Networker.Instance.StartIOCPClient();
            Networker.Instance.GateWayConnect();
            PacketMailSendReq sendPack = new PacketMailSendReq();
            sendPack.email = id;
            Networker.Instance.mIOCPClient.send(sendPack);
            BiSingleton<UIMgr>.Instance.ClosePopUp(this);
        }
    }

    public override void OnRecivePacket(int packet)
    {

    }
}
