/*
 * Maintains the game-server TCP connection. Connect hands the stream to a Protocolmodule and
 * starts one background thread, which alternates between flushing queued sends and reading
 * length-prefixed frames into that module. Update on the main thread processes what was received,
 * runs an inactivity watchdog and starts reconnects. Outgoing messages pass through send, which
 * may block them with a reconnect popup, and through SendPacket, which records each tracked
 * request id so that RecivePacket can unlock input once every reply has arrived. A CheckReconnect
 * timer opens the reconnect popup when replies stall, and the retry, popup and close paths share
 * the flags m_isTryReconnect, notReconnect and bShowOpenReconnectPopup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using Net;

public class PacketInfo
{
	public short protocol;
	public byte[] packet;
}

public class IOCPClient : MonoBehaviour
{
    public const float PACKET_UPDATE_TIME = 0.02f;
	TcpClient newCon = new TcpClient();
	public NetworkStream ns;
	public bool socket_ready;
	Protocolmodule pm;
    Thread recevie;
    /// <summary>
    /// Read buffer used only by the receive thread: header reads fill its first four bytes and body
    /// reads take at most 4096.
    /// </summary>
    byte[] tempbuffer = new byte[8192];
	Queue<PacketInfo> m_DataList = new Queue<PacketInfo>();
	/// <summary>
	/// Seconds left before Update closes an idle socket. It is reset to 10 on incoming data and set
	/// to 20 by Connect.
	/// </summary>
	public float TimeOut = 10.0f;
	// Reconnect 성공 플래그. true : 성공 false : 실패
	public bool m_bCompleteReConect = true;
	bool bPrevConnet;
	/// <summary>
	/// While true, Update skips the idle watchdog, and neither UpdateGameIOCP nor send starts a
	/// reconnect.
	/// </summary>
	public bool notReconnect;
	/// <summary>
	/// Set while a retry or the CheckReconnect expiry is in progress, so UpdateGameIOCP does not
	/// start UpdateTryReconnect again.
	/// </summary>
	private bool m_isTryReconnect;
	/// <summary>
	/// Keeps OpenReconnectPopup from opening a second popup; only OnReconnectPopup clears it.
	/// </summary>
	private bool bShowOpenReconnectPopup = false;

	/// <summary>
	/// Written from both threads. While it is true the receive thread sends queued data instead of
	/// reading; it is set after Connect, after ReConnect and after each complete received frame.
	/// </summary>
	public bool sendflag;
	/// <summary>
	/// Ids of tracked requests still waiting for a reply. Duplicates are allowed, and each reply
	/// removes one.
	/// </summary>
	public List<int> mSendPacketList = new List<int>();

	public enum RetType
	{
		IS_OK = 1,
		IS_FAIL = 2,
		IS_E_LOGIN = -1000,
		IS_E_INVALIDPLAYER = -999,
		IS_E_PLAYERDATA = -998,
	}

    /// <summary>
    /// Clearing recevie ends the receive loop at its next check, then the socket is closed.
    /// </summary>
    void OnDestroy()
    {
        recevie = null;
        closeSocket();
    }

    void recivedata()
    {
		int size = 0;

        // Runs until recevie is cleared, idling in 50 ms steps while no socket is ready.
        while (recevie != null)
        {
			if(socket_ready == false)
			{
				Thread.Sleep(50);
				continue;
			}

            Socket client = newCon.Client;
            if (client == null)
                continue;

            if (!(client.Connected))
                continue;

            // Reading pauses while sendflag is set. The flag clears only after a pass in which the
            // module had data to send, so queued messages go out before the next frame is read.
            if (sendflag == true)
            {
                if (pm.getsenddata() > 0)
                {
                    pm.send();
                    sendflag = false;
                }
            }
            else
            {
                size = 0;

                try
                {
                    if (ns.DataAvailable == false)
                        continue;

					if (tempbuffer == null)
					{
						tempbuffer = new byte[ 8192 ];
					}

                    size = 0;
                    // The 4-byte length header may arrive in pieces, so reads repeat until four
                    // bytes are in or a read returns nothing.
                    while (size < 4)
                    {
                        int headsize = ns.Read(tempbuffer, size, 4 - size);
                        if (headsize <= 0)
                            break;
                        size += headsize;
                    }
                    if (size == 4)
                    {
						// Any complete header resets the idle watchdog that Update counts down,
						// reached through Networker's client.
						Networker.Instance.mIOCPClient.TimeOut = 10.0f;
                        MemoryStream ms = new MemoryStream();
                        // len counts the bytes after the header. A negative value closes the
                        // socket and drops the frame.
                        int len = BitConverter.ToInt32(tempbuffer, 0);
                        int read_size = 0;

                        if (len < 0)
                        {
                            newCon.Client.Close();
                            continue;
                        }

                        // The header stays in the frame, so pm.adddata receives header and body
                        // together.
                        ms.Write(tempbuffer, 0, 4);

                        do
                        {   
                            // The body is read in chunks of at most 4096 bytes: a len of 10000 is
                            // read as 4096, 4096 and 1808 when each read fills its request. A len
                            // of 0 stops at once with an empty body.
                            int recvsize = len - (read_size);
                            if (recvsize > 4096)
                                recvsize = 4096;
                            if (recvsize == 0)
                                break;

                            size = ns.Read(tempbuffer, 0, recvsize);
                            if (size <= 0)
                            {
                                break;
                            }

                            ms.Write(tempbuffer, 0, size);
                            read_size += size;

                        } while (read_size < len);

                        // If the stream ends before len bytes arrive, the socket is closed instead
                        // of passing on a partial frame.
                        if (read_size < len)
                        {
                            newCon.Client.Close();
                            continue;
                        }

                        pm.adddata(ms.ToArray());

                        // Setting sendflag after every frame lets the next pass flush anything
                        // queued in the meantime.
                        sendflag = true;
                    }
                }
                catch (Exception)
                {
                    // Read errors are swallowed, and the loop retries after a short pause.
                    Thread.Sleep(30);
                    continue;
                }

            }

			Thread.Sleep(30);
        }
    }

    void Update()
    {
		// The watchdog runs only while logged in, connected, unpaused and not blocked by
		// notReconnect; a timeScale of zero skips it entirely.
		if(newCon.Client != null && NetDataManager.Instance.m_IsLogin == true && newCon.Client.Connected == true &&
			Time.timeScale != 0.0f && notReconnect == false)
		{
			if(newCon.Client.Available == 0)
			{
				// Dividing by timeScale turns scaled frame time back into real time: at timeScale
				// 0.5, a deltaTime of 0.01 s removes 0.02 s.
				TimeOut -= Time.deltaTime / Time.timeScale;
			}
			else
			{
				TimeOut = 10.0f;
			}

			if(TimeOut <= 0.0f)
			{
				// Closing the socket makes OnConnected false, which UpdateGameIOCP checks every
				// frame once TimeOut is at or below zero.
				newCon.Client.Close();
			}
		}

        // Frames queued by the receive thread are processed here on the main thread. pm is created
        // only in Connect, so Connect must have run first.
        pm.processprotocol();

		UpdateGameIOCP();
    }

	/// <summary>
	/// When no connection is present, marks the server state as NotConnect and shows a popup whose
	/// button quits the application.
	/// </summary>
	void UpdateGateIOCP()
	{
		if(OnConnected() == false)
		{
			NetDataManager.Instance.m_ConnectServer = SERVER.NotConnect;
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100001), delegate(OkPopupUI.Button button)
			{
				UnityEngine.Application.Quit();
			}
			);
		}
	}

	/// <summary>
	/// Every 30th frame, and every frame once TimeOut has run out, checks whether a dropped
	/// connection should be retried. The current UI must allow it, no reconnect may be running or
	/// blocked, tutorial mode must be off and the user must be logged in.
	/// </summary>
	void UpdateGameIOCP()
	{
		//30 frame 이후에 접속이 끊겨있으면 재접속.
		if((Time.frameCount % 30) == 0 || TimeOut <= 0.0f)
		{
			//GameUI가 열려 있는가 튜토리얼 모드가 아닌 경우에.
			if(BiSingleton<UIMgr>.Instance.currentUI.IsReconnectEnable() == true &&
				OnConnected() == false && (notReconnect == false && m_isTryReconnect == false) && TutorialManager.Instance.bTutorialMode == false &&
				NetDataManager.Instance.m_IsLogin == true)
			{
				// Started by name so that ReConnect can stop it with StopCoroutine using the same
				// string.
				StartCoroutine("UpdateTryReconnect");
			}
		}
	}

	/// <summary>
	/// Blocks further automatic attempts and the watchdog, closes the socket, then calls ReConnect
	/// up to three times about three real seconds apart. A successful ReConnect stops this
	/// coroutine by name, so the popup below opens only after three failures.
	/// </summary>
	IEnumerator UpdateTryReconnect()
	{
		m_isTryReconnect = true;

		int count = 0;
		Networker.Instance.mIOCPClient.notReconnect = true;
		Networker.Instance.mIOCPClient.closeSocket();

        // 3회까지 재접속.
        while (count < 3)
        {
			ReConnect();

            count += 1;

			// WaitForSeconds uses scaled time, so multiplying by timeScale keeps the real wait
			// near 3 s: at timeScale 2 it waits 6 scaled seconds.
			yield return new WaitForSeconds(3f * Time.timeScale);
        }

		// 재접속 실패 시 종료팝업.
		OpenReconnectPopup();
	}

	public void OkPopUpClickErrorAccountLogin(int state)
	{
		// Only state 0 returns to the main menu.
		if (state == 0)
		{
			Application.LoadLevel("mainmenu");
		}
	}

	public void OkPopupClickErrorCharacterScene(int state)
	{
        Application.LoadLevel("mainmenu");
	}

	public void PacketListClear()
	{
		// Clears the module's send queue under a lock on it, together with the pending reply ids,
		// so requests queued or tracked for the old connection are dropped.
		lock(pm.sendPacket)
		{
			pm.sendPacket.Clear();
			mSendPacketList.Clear();
			StopCoroutine("CheckReconnect");
		}
	}

	public void OpenReconnectPopup()
	{
		// Only one reconnect popup opens until OnReconnectPopup clears this flag.
		if (bShowOpenReconnectPopup == true)
		{
			return;
		}

		bShowOpenReconnectPopup = true;

		BiSingleton<UIMgr>.Instance.CloseIsConnetPopup();

		// Through closeSocket this also clears pending ids and stops CheckReconnect, but only if
		// socket_ready was still set.
		Networker.Instance.mIOCPClient.closeSocket();
		BiSingleton<UIMgr>.Instance.UnLockUI();

		//공격하다 끊겨도 안맞은것으로 판단.
		gamemanager.Instance.StopSendRaidBossHitDamage();

		//SaleEvent 가 열려있는 경우 강제종료.
		if (BiSingleton<UIMgr>.Instance.currentPopup != null &&
			BiSingleton<UIMgr>.Instance.currentPopup.name == "SaleEventUI")
		{
			BiSingleton<UIMgr>.Instance.ClosePopUp(BiSingleton<UIMgr>.Instance.currentPopup);
		}

		StopCoroutine("CheckReconnect");

		BiSingleton<UIMgr>.Instance.OnDisConnected();
		//Open popup.
		OkPopupUI popup = BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100060), OnReconnectPopup);
		//Close tutorial chat if open tutorial.
		if (TutorialManager.Instance.bTutorialMode == true && TutorialManager.Instance.m_TutorialController != null)
		{
			TutorialManager.Instance.m_TutorialController.BlockActive(false);
		}

		// The popup is registered with Networker as an error popup.
		Networker.Instance.AddErrPopup(popup);

		// 로딩중이고 던전일 시 끊기면 정지.
		if (BiSingleton<UIMgr>.Instance.uiLoading != null &&
			BiSingleton<UIMgr>.Instance.uiLoading.gameObject.activeInHierarchy == false && gamemanager.Instance.bInDungeon == true)
		{
			// Pausing also stops the Update watchdog, whose checks require a non-zero timeScale.
			Time.timeScale = 0.0f;
		}
	}

	/// <summary>
	/// Reconnects either to the gateway or to the stored game-server address, depending on
	/// m_ConnectServer. On success it drops stale queued and tracked packets, stops the retry
	/// coroutine and logs in again. The return value only says whether the socket opened.
	/// </summary>
	public bool ReConnect()
	{
		m_bCompleteReConect = false;
		bool bConnect = false;

		if (NetDataManager.Instance.m_ConnectServer == SERVER.GateWay)
		{
			bConnect = Networker.Instance.GateWayConnect();
		}
		else
		{
			bConnect = Networker.Instance.mIOCPClient.Connect(NetDataManager.Instance.ip, (ushort)NetDataManager.Instance.port, Networker.Instance);
		}

		// Reconnect.
		if (bConnect == true)
		{
			// 패킷리스트 클리어.
			PacketListClear();

			m_isTryReconnect = false;
			StopCoroutine("UpdateTryReconnect");

			if (NetDataManager.Instance.m_ConnectServer == SERVER.GateWay)
			{
				Networker.Instance.SendChannelLogin(NetDataManager.Instance.AccountType);
			}
			else
			{
				// sendflag lets the receive thread flush queued data without first waiting for an
				// incoming frame. onReConnect also makes SendPacket skip reply tracking.
				Networker.Instance.mIOCPClient.sendflag = true;
				Networker.Instance.onReConnect = true;

				bool bDungeon = false;

				if (gamemanager.Instance.bInDungeon == true)
				{
					bDungeon = true;
				}

				SaleEventUI.isReconect = true;
				GameUI.isReconect = true;
				Networker.Instance.SendWorldLogin(bDungeon);
			}
		}

		return bConnect;
	}

    /// <summary>
    /// Only the OK button acts. A failed ReConnect reopens the popup after clearing its guard; a
    /// successful one shows a connecting popup and closes any DelayPopupUI.
    /// </summary>
    public void OnReconnectPopup(OkPopupUI.Button button)
    {
        //Reconnect.
        if (button == OkPopupUI.Button.OK)
        {
			if (ReConnect() == false)
            {
                bShowOpenReconnectPopup = false;
                OpenReconnectPopup();
            }
            else
            {
                bShowOpenReconnectPopup = false;
                BiSingleton<UIMgr>.Instance.OpenIsConnectingPopup(BiLocalization.Get(100061));
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp("DelayPopupUI");
            }
        }
    }

	void GoTitle()
	{
        LoginUI.GoTitle();
	}

	/// <summary>
	/// Ids listed here are neither blocked by the reconnect check in send nor tracked by SendPacket
	/// for replies.
	/// </summary>
	bool IsReconnectIgnorePacket(int id)
	{
		if (id == (int)GLOBAL.CHARACTERINFO_REQ ||
			id == (int)GLOBAL.CHARACTERINFO_ACK ||
			id == (int)GLOBAL.CHARACTERCUSTOMINGINFO_REQ ||
			id == (int)GLOBAL.CHARACTERCUSTOMINGINFO_ACK ||
			id == (int)GLOBAL.PING ||
			id == (int)GLOBAL.REQ_INVEN_DATA ||
			id == (int)GLOBAL.CHARACTERINFO_SELECT_CS ||
			id == (int)GLOBAL.AR_MINIMAP_SCOUT_CS
			)
		{
			return true;
		}

		if (id == (int)GLOBAL.INPORT_DUNGEON_CS ||
			id == (int)GLOBAL.OUTPORT_DUNGEON_CS ||
			id == (int)GLOBAL.PCBANG_CONNECT_CS)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clients 
	/// 1) Create packet.
	/// 2) send(packet)
	/// </summary>
	public void send(CProtocol msg, bool direct = false)
    {
		// When reconnects are allowed but the socket is down, a non-exempt message is dropped and
		// the reconnect popup opens instead.
		if(BiSingleton<UIMgr>.Instance.currentUI.IsReconnectEnable() == true &&
			OnConnected() == false &&
			notReconnect == false && m_isTryReconnect == false &&
			IsReconnectIgnorePacket( msg.getPacketType() ) == false)
		{
			OpenReconnectPopup();
			return;
		}

		// Records the id for reply tracking before sending; SendPacket decides whether this id is
		// actually tracked.
		this.SendPacket(msg.getPacketType());

        if (direct)
        {
            // With direct the message is sent at once on the calling thread. Otherwise it is
            // queued, and the receive thread sends it the next time sendflag is set.
            pm.send(msg);
        }
        else
        {
			pm.addSendata(msg);
        }
	}

	//15초동안 메시지를 받지못하면 재접속.
	IEnumerator CheckReconnect()
	{
		// Every tracked send restarts this timer and it stops once all replies are in, so it
		// expires only after 15 s (scaled as in UpdateTryReconnect) with replies still missing. It
		// then unlocks input, blocks automatic retries and opens the reconnect popup.
		yield return new WaitForSeconds(15f * Time.timeScale);

		//인풋 락해제.
		BiSingleton<UIMgr>.Instance.UnLockUI();

		m_isTryReconnect = true;
		StopCoroutine("UpdateTryReconnect");
		OpenReconnectPopup();
	}

	/// <summary>
	/// Tracks a request only on the game server, while logged in, not exempt, not reconnecting and
	/// connected; in any other case it returns without locking input.
	/// </summary>
	void SendPacket(int id)
	{
		if (NetDataManager.Instance.m_ConnectServer != SERVER.Game)
		{
			return;
		}

		//게임서버에 접속하지 않아도 5003을 보내는 경우가 있기 때문에 예외처리 해준다.
		if (NetDataManager.Instance.m_IsLogin == false)
		{
			return;
		}
		if (IsReconnectIgnorePacket(id) == true)
		{
			return;
		}

		//채널 연결 중에는 체크 하지 않는다.
		if (Networker.Instance.onReConnect || Networker.Instance.onReChannelConnect)
		{
			return;
		}
		if (OnConnected() == false)
		{
			return;
		}

		// Each tracked request adds one entry and locks input until RecivePacket has matched every
		// entry.
		mSendPacketList.Add(id);

		//인풋 락.
		BiSingleton<UIMgr>.Instance.LockUI(false);

		// At timeScale zero the timer is left as it is rather than restarted.
		if (Time.timeScale != 0.0f)
		{
			StopCoroutine("CheckReconnect");
			StartCoroutine("CheckReconnect");
		}
	}

	public void RecivePacket(int id)
	{
		// Reply ids may arrive negative, so the absolute value is matched: a reply of -7 clears a
		// pending 7. Only the first matching entry is removed, so with two pending 7s input stays
		// locked until a second reply arrives.
		id = Math.Abs(id);

		if (mSendPacketList.Contains(id) == false)
		{
			return;
		}

		for (int i = 0; i < mSendPacketList.Count; ++i)
		{
			if (mSendPacketList[i] != id)
			{
				continue;
			}

			mSendPacketList.RemoveAt(i);
			break;
		}

		if (mSendPacketList.Count == 0)
		{
			StopCoroutine("CheckReconnect");
			BiSingleton<UIMgr>.Instance.UnLockUI();
		}
	}

	/// <summary>
	/// Each call creates a fresh Protocolmodule wired to RecivePacket and to the new stream. The
	/// receive thread starts only once and reads the current fields on every pass, so it follows
	/// later connections. Returns false, without starting the thread, when the TCP connect throws.
	/// </summary>
	public bool Connect(string serverAddr, ushort serverPort, Networker nw)
	{
		pm = new Protocolmodule(nw);
        pm.onRecivePacket = new Protocolmodule.onRecive(RecivePacket);
        try
        {
			newCon = new TcpClient();
			newCon.Connect(serverAddr, serverPort);
			ns = newCon.GetStream();

			pm.ns = ns;
			pm.socket = newCon.Client;

			socket_ready = true;
        }
        catch (Exception)
        {
            return false;
        }


        if (recevie == null)
		{
			//새 스레드에서 데이터 받음.
			recevie = new Thread(recivedata);

            recevie.Start();
        }

        // Lets the receive thread send anything queued right after connecting. TimeOut starts at
        // 20 s, longer than the 10 s used afterwards.
        sendflag = true;

		TimeOut = 20.0f;
		return true;
	}

	public bool OnConnected()
	{
        // Socket.Connected reflects the last completed operation, so a link that drops silently
        // still reads as connected until a read or write fails or the watchdog closes it.
        return (newCon.Client != null) && newCon.Client.Connected;
	}

	public void closeSocket()
	{
		// Repeated calls do nothing until the next Connect, since socket_ready gates the close.
		// The receive thread idles while the flag is false.
		if (socket_ready == false)
		{
			return;
		}

		newCon.Close();
		socket_ready = false;
		mSendPacketList.Clear();
		StopCoroutine("CheckReconnect");
	}
}
