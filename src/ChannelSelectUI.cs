/*
 * Shows the list of channel servers and moves the client to the one the user picks. Init asks the
 * server for the list. When the list answer arrives, OnRecivePacket builds one row per entry in
 * NetDataManager.serverInfo and tags each row with its index. Clicking a row stores that index in
 * m_iChannelState. The entrance button then logs out of the world server, tears down the socket
 * client and connects a new one to the chosen server's address. The rows and the login both read
 * serverInfo by that same position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     채널 리스트를 호출하는 기본 클래스
/// </summary>
public class ChannelSelectUI : UIContainer {
    /// <summary>
    ///     채널 리스트 오브젝트
    /// </summary>
    private readonly List<GameObject> m_ChannelListOBJ = new List<GameObject>();

    /// <summary>
    ///     선택된 채널 번호
    /// </summary>
    private int m_iChannelState = -1;

    /// <summary>
    ///     초기화
    /// </summary>
    public override void Init() {
        // The request is sent before the buttons are wired. The rows themselves are built later,
        // only when the list answer reaches OnRecivePacket.
        RequestPacket();
        BtnSet();
    }

    /// <summary>
    ///     번역
    /// </summary>
    public override void OnTranslation() {
        transform.FindChild("Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(100761);
        transform.FindChild("Btn_Entrance/Channel").GetComponent<UILabel>().text = BiLocalization.Get(201255);
    }

    #region Packet

    /// <summary>
    ///     채널 리스트 요청
    /// </summary>
    private void RequestPacket() {
        var packet = new Net.PacketChannelListReq();
        packet.Depth = 2;
        Networker.Instance.mIOCPClient.send(packet);
    }

    #endregion

    #region Channel Set

    /// <summary>
    ///     채널 리스트 셋팅
    /// </summary>
    private void SetChannel() {
        // Each list answer first destroys the previous rows, so repeated answers do not stack
        // duplicate rows.
        if ( m_ChannelListOBJ.Count != 0 ) {
            for ( var i = 0; i < m_ChannelListOBJ.Count; i++ )
                Destroy(m_ChannelListOBJ[i].gameObject);
            m_ChannelListOBJ.Clear();
        }

        // 채널 생성
        GameObject parant = transform.FindChild("ChannelClipingPanel/ListPanel").gameObject;
        for ( int i = 0; i < NetDataManager.Instance.serverInfo.Length; i++ ) {
            Net.ServerInfo info = NetDataManager.Instance.serverInfo[i];

            // Each row is a fresh prefab instance, moved onto this UI's layer and stacked 60 units
            // apart downward; for example, the third entry (i = 2) sits at y = -120.
            var obj = (GameObject) Instantiate(Resources.Load("UIRenewal/ChannelList"));
            BiUtil.LayerChange(obj.transform, LayerMask.LayerToName(gameObject.layer));
            obj.transform.parent = parant.transform;
            obj.transform.localPosition = new Vector3(0, i*-60, 0);
            obj.transform.localScale = Vector3.one;
            obj.layer = gameObject.layer;
            // The fixed name ChannelList is what OnClick switches on to recognise a row click.
            obj.name = "ChannelList";

            // 채널명 셋팅
            obj.transform.FindChild("Channel").GetComponent<UILabel>().text = BiLocalization.Get(100634)+" "+info.ServerNo.ToString();

            // 상태 셋팅
            UILabel state0 = obj.transform.FindChild("State/State0").GetComponent<UILabel>();
            UILabel state1 = obj.transform.FindChild("State/State1").GetComponent<UILabel>();
            // Both labels are cleared first, so a count above 300 leaves the state blank. Counts
            // up to 50 and from 51 to 150 write to State0, while 151 to 250 and 251 to 300 write
            // to State1; for example, 200 users puts the 100388 text in State1 and leaves State0
            // empty.
            state0.text = string.Empty;
            state1.text = string.Empty;
            if (info.UserCnt <= 50) {
                state0.text = BiLocalization.Get(100386);
            }
            else if (info.UserCnt > 50 && info.UserCnt <= 150) {
                state0.text = BiLocalization.Get(100387);
            }
            else if (info.UserCnt > 150 && info.UserCnt <= 250) {
                state1.text = BiLocalization.Get(100388);
            }
            else if (info.UserCnt > 250 && info.UserCnt <= 300) {
                state1.text = BiLocalization.Get(100389);
            }

            // 리스트 이벤트 등록
            UIEventListenerSM.Get(obj).onClick = OnClick;
            // Count carries the serverInfo index back to OnClick, which stores it as the selected
            // channel.
            UIEventListenerSM.Get(obj).Count = i;
            m_ChannelListOBJ.Add(obj);
        }

        // 선택된 채널 초기화
        m_iChannelState = -1;
        // The selection was just reset to -1, so this call only turns off every row's highlight. A
        // rebuilt list therefore always starts with nothing selected.
        SelectChanel(-1);
    }

    #endregion

    #region On Click

    /// <summary>
    ///     월드 서버 접속 종료
    /// </summary>
    private void DisConnect() {
        // Without a selected channel nothing is sent and the socket stays open.
        if ( m_iChannelState == -1 ) return;

        // 월드 서버 접속 종료
        var packet = new Net.PacketWorldLogoutReq();
        // The logout is sent, the reconnect flag is raised and the socket is closed, and then the
        // channel switch runs right away. A later PacketWorldLogoutAns also routes into
        // OnClickChannelLogin.
        Networker.Instance.mIOCPClient.send(packet, true);

        // 소켓 종료
        Networker.Instance.mIOCPClient.notReconnect = true;
        Networker.Instance.mIOCPClient.closeSocket();

        OnClickChannelLogin();
    }

    /// <summary>
    ///     채널이동
    /// </summary>
    private void OnClickChannelLogin() {
        // This is guarded again because OnClickChannelLogin is also reached from the logout answer
        // packet.
        if ( m_iChannelState == -1 ) return;

        // 팝업을 모두 닫음
        BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);

        // 채팅창 닫기
        ChattingUI.SetClose();

        // 팝업 호출
        BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(100390), 2.0f, true);

        // ui락 해제
        BiSingleton<UIMgr>.Instance.UnLockUI();

        // 기존 접속 종료
        Networker.Instance.mIOCPClient.closeSocket();
        // The old client object is destroyed and its reference cleared before StartIOCPClient. The
        // Connect call below then uses whatever mIOCPClient holds after that start.
        Destroy(Networker.Instance.mIOCPClient.gameObject);
        Networker.Instance.mIOCPClient = null;

        // 채널 서버 재접속
        Networker.Instance.StartIOCPClient();
        // The selected entry's address and server info are stored on NetDataManager before
        // connecting, so they are updated even if Connect fails.
        NetDataManager.Instance.ip = NetDataManager.Instance.serverInfo[m_iChannelState].ServerIP;
        NetDataManager.Instance.port = NetDataManager.Instance.serverInfo[m_iChannelState].ServerPort;
        NetDataManager.Instance.currrentServer = NetDataManager.Instance.serverInfo[m_iChannelState];
        bool isConnect = Networker.Instance.mIOCPClient.Connect(NetDataManager.Instance.ip,
                                                                (ushort) NetDataManager.Instance.port, Networker.Instance);
        // On success, stale packets are dropped, both reconnect flags are reset and a world login
        // is sent. The saved channel name is built like the row label, e.g. the localized prefix
        // plus " 3" for ServerNo 3. On failure only an OK popup appears, after the old client is
        // already gone.
        if ( isConnect ) {
            Networker.Instance.onReChannelConnect = true;
            Networker.Instance.mIOCPClient.PacketListClear(); // 기존 패킷정보들 초기화
            SaleEventUI.isReconect = false; // 이벤트 툴팁 초기화
            GameUI.isReconect = false; // 스킬 재정열요청 초기화
            Networker.Instance.SendWorldLogin(false);

            // 채널명 저장
            Net.ServerInfo info = NetDataManager.Instance.serverInfo[m_iChannelState];
            NetDataManager.Instance.selectChannelName = BiLocalization.Get(100634)+" "+info.ServerNo.ToString();
        } else
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001));
    }

    #endregion

    #region Select Chanel

    /// <summary>
    ///     선택된 채널 표시
    /// </summary>
    /// <param name="selectObjIdx">Select object index.</param>
    private void SelectChanel(int selectObjIdx) {
        // Every highlight is cleared first, so at most one row is lit.
        for ( int i = 0; i < m_ChannelListOBJ.Count; i++ )
            m_ChannelListOBJ[i].transform.FindChild("BackgroundOn").gameObject.SetActive(false);

        // Nothing is lit when no channel is stored or -1 is passed. The count check keeps an
        // out-of-range index from throwing.
        if ( m_iChannelState == -1 || selectObjIdx == -1 || m_ChannelListOBJ.Count == 0 ) return;
        if ( m_ChannelListOBJ.Count > selectObjIdx )
            m_ChannelListOBJ[selectObjIdx].transform.FindChild("BackgroundOn").gameObject.SetActive(true);
    }

    #endregion

    #region Btn Set

    /// <summary>
    ///     버튼 셋팅
    /// </summary>
    private void BtnSet() {
        // Back
        Transform btn_back = transform.FindChild("Btn_Back");
        // Both buttons share OnClick, which tells them apart by GameObject name.
        UIEventListenerSM.Get(btn_back.gameObject).onClick = OnClick;

        // 입장하기
        Transform btn_Ok = transform.FindChild("Btn_Entrance");
        UIEventListenerSM.Get(btn_Ok.gameObject).onClick = OnClick;
    }

    #endregion

    #region Close

    /// <summary>
    ///     UI 닫기 (팝업매니저 사용안할시 직접 호출)
    /// </summary>
    public override void Close() {
        // 콜백 호출
        if ( onClose != null ) onClose();
        // The callback is cleared after it runs, so a second Close does not invoke it again.
        onClose = null;
        base.Close();
    }

    #endregion

    #region OnClick

    public override void OnClick(GameObject go) {
        // Count is read for every clicked object but used only in the ChannelList case.
        int count = UIEventListenerSM.Get(go).Count;
        switch ( go.name ) {
            case "Btn_Back":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
            case "Btn_Entrance":

                // Entering with no channel chosen shows a notice popup instead of disconnecting.
                if ( m_iChannelState == -1 )
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(201312));
                else
                    DisConnect();
                break;
            case "ChannelList":
                m_iChannelState = count;
                SelectChanel(count);
                break;
        }
        base.OnClick(go);
    }

    #endregion

    #region onRecivePacket

    /// <summary>
    ///     패킷 수신
    /// </summary>
    /// <param name="packet">Packet.</param>
    public override void OnRecivePacket(int packet) {
        // The channel list answer rebuilds the rows, and the world logout answer continues the
        // channel switch.
        if ( Net.PacketChannelListAns.getid() == packet )
            SetChannel();
        else if ( Net.PacketWorldLogoutAns.getid() == packet )
            OnClickChannelLogin();
    }

    #endregion
}
