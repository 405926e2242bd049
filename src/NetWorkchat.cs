/*
 * Keeps the client's connection to the chat server: it logs in, polls for chat messages and sends
 * chat and raid-party matching messages. Each message body is built in m_Stream and handed to
 * SendPacketChatServer. That method frames it as a 4-byte size, a 4-byte key header and a body
 * passed through m_RC4.EnCode, then queues it or sends it at once. A background thread (OnReceive)
 * wakes every second to flush the send queue. Once something has been sent, it reads one batch
 * from the socket, splits it into frames, reverses the key pass and queues the bodies. Unity's
 * Update drains that queue on the main thread into ReceivePacket and ReciveChat, which update the
 * chat UI and the raid invite popups. A coroutine repeats the poll request, and another one
 * reconnects every 10 seconds after the connection drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;

public class NetWorkChat : NetWorkSocket<NetWorkChat>
{
	/// <summary>
	/// The answers RaidBossMatch.RecieveOption gets from the chat server's raid-party options: 2 the
	/// invite was accepted, 3 refused, 7 the friend cannot come (not in the village or no weapon).
	/// </summary>
	public static class NetChat
	{
		public enum RaidBossPartyState { ACCEPT = 2, REJECT = 3, ERROR = 7 }
	}

	//	==========	Client To Client Communication	==========	//
	private const short PT_CHAT_LOGIN									= 10001;
	/// <summary>
	/// The four packet types; each body starts with one of them as an Int16, and ReceivePacket
	/// switches on that first field.
	/// </summary>
	private const short PT_CHAT_SET_CHAT								= 10002;
	private const short PT_CHAT_GET_CHAT								= 10003;
	private const short PT_CHAT_LOGOUT									= 10004;
	/// <summary>
	/// One shared instance encodes outgoing bodies on the caller's thread and decodes incoming ones
	/// on the receive thread.
	/// </summary>
	RC4 m_RC4 = new RC4();

	/// <summary>
	/// Nickname sent at login; incoming messages whose name field equals it are treated as the
	/// player's own.
	/// </summary>
	private string			m_SendName;

	/// <summary>
	/// Poll interval in milliseconds for UpdateGetChat; the login reply from the server replaces
	/// the default 3000.
	/// </summary>
	int						m_ChatGetTime			= 3000;
	/// <summary>
	/// Chat history capped at 30 entries; each enqueue here is preceded by a dequeue once the count
	/// reaches 30.
	/// </summary>
	public Queue<string>	saveChatList			= new Queue<string>();

	string[] tempRiadArr;
	/// <summary>
	/// Comma-separated raid party message split into fields: index 1 is compared with the player's
	/// own name for answers to their invites, and indices 4, 7 and 10 are the member slots checked
	/// in SetRaidOpt.
	/// </summary>
	string[] mPartyMemArr;

	public bool InviteActive;
	string InviteSender;
	/// <summary>
	/// Stays false until the first successful connect, so Update ignores reconnect handling and
	/// queued packets before then.
	/// </summary>
	bool mFirstConnect;
	/// <summary>
	/// Bytes of an incomplete frame left over from the previous socket read, put in front of the
	/// next read.
	/// </summary>
	byte[] m_ReceiveRemain = new byte[0];
	/// <summary>
	/// Set by the receive thread when the connection resets; Update performs the actual DisConnect
	/// on the main thread.
	/// </summary>
	volatile bool m_bDisConnectRequest;
	
	private enum CHAT_TYPE
    {
		CHAT_TYPE_CHANNEL = 1,
		CHAT_TYPE_ALL,
		CHAT_TYPE_WHISPER,
		CHAT_TYPE_SYSTEM,
	};

	public NetWorkChat()
	{
	}
	
	public override void Init()
	{
		// Synchronized because the receive thread and the main thread both enqueue and dequeue on
		// these queues.
		m_PacketSendQueue 		= Queue.Synchronized( new Queue( ) );
		m_PacketReceiveQueue 	= Queue.Synchronized( new Queue( ) );
		// Keeps the connection object alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad( gameObject );

		base.Init();
	}

	public override void Quit()
	{
		// Logout goes out directly, not through the queue, so its bytes are sent before DisConnect
		// closes the socket.
		SendChatLogout();
		DisConnect();
	}

	public override void DisConnect()
	{
		if( false == m_bConnect )
		{
			return;
		}
		
		SocketClose();

		// Stops the chat poll and reconnect coroutines; Update calls this before starting a new
		// reconnect coroutine so the new one survives.
		StopAllCoroutines();

		base.DisConnect();
	}

	public void ConnetChatServer()
	{
		Debug.Log(">>>>>>NetDataManager.Instance.chatIp :" + NetDataManager.Instance.chatIp );
		Debug.Log(">>>>>>NetDataManager.Instance.chatPort :" + NetDataManager.Instance.chatPort );

		ConnetChatServer( NetDataManager.Instance.chatIp , NetDataManager.Instance.chatPort );
	}

	public void ConnetChatServer( string ip, short port )
	{
		if(string.IsNullOrEmpty(ip))
        {
			return;
        }
		
		// Fresh stream and receive buffers on every connect, so a partial frame from an earlier
		// connection is never joined to new data.
		m_Stream = new IPacketStream();
        m_ReceiveByte = new byte[8192];
		m_ReceiveRemain = new byte[0];
		
		// IPAddress.Parse throws on text that is not an address.
		m_ServerIp 	= IPAddress.Parse( ip );
		m_ServerPort= port;
        m_Ipep = new IPEndPoint(m_ServerIp, m_ServerPort);

        Connect();
	}

	protected override void onConnectSuccess()
    {
		base.onConnectSuccess();
		
		// The receive thread is started only once and is reused across reconnects; it skips its
		// work while the socket is absent or disconnected.
		if( null == m_ReciveThread )
		{
			//TCP는 응답이 있는 서버이므로 무조건 바로 접속했을때의 성공 패킷을 보내줌
			m_ReciveThread = new System.Threading.Thread( OnReceive );
			m_ReciveThread.Start( );
		}
		
		mFirstConnect = true;

		// Login is queued and sent by the receive thread; its reply sets the poll interval.
		SendChatLogin( NetDataManager.Instance.GateWayIDX, NetDataManager.Instance.userData.NickName);
		
		// Stopping all coroutines also ends UpdateTryReconnect, and tryReconnect is cleared below
		// so a later drop can start a new reconnect.
		StopAllCoroutines();
		StartCoroutine("UpdateGetChat");

		tryReconnect = false;
	}
	
	/// <summary>
	/// The logout is sent at once while the login is only queued, so logout reaches the socket
	/// first.
	/// </summary>
	public void SendChatReLogin()
	{
		SendChatLogout();

		SendChatLogin( NetDataManager.Instance.GateWayIDX, NetDataManager.Instance.userData.NickName );
	}

	/// <summary>
	/// Body layout: type, id, nickname (one-byte prefix), server number, empty string, trailer
	/// byte.
	/// </summary>
	public void SendChatLogin( int id, string name )
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}
		
		m_SendName = name;

		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_LOGIN );
		m_Stream.WriteInt32( id );
	    m_Stream.WriteUniString( name );

		// Worked example: ServerNo 2, a language value of 3 (count 2) and 4 entries in serverInfo
		// give 2 + 2 * 4 = 10.
		int count = (int)PackageBuildMgr.sLocalizationLanguage - 1;
		
		m_Stream.WriteInt32(NetDataManager.Instance.currrentServer.ServerNo + (count * NetDataManager.Instance.serverInfo.Length));
		
		//gameserver index
		m_Stream.WriteUniString(string.Empty);

		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( false );
	}

	public void SendChatLogout()
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}
		
		// Logout uses direct sending so it leaves before a following DisConnect.
		Debug.Log("aaaaaaaaaaaaaaa");
		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_LOGOUT );
		m_Stream.TCPEndWriteStream();
		Debug.Log("bbbbbbbbbbbbbbbb");
		SendPacketChatServer( true );
	}

	//채팅보내기
	public void SendSetChat( byte Opt, string chat)
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}

		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_SET_CHAT );

		// Toggle 0 sends type 1 (channel) with option 0, and ReciveChat shows channel messages
		// only with option 0. Toggle 1 sends type 2 (all) with option 9, which ReciveChat shows
		// only when the receiver's toggle is also 1.
		int iChatOption = BiUtil.GetInt("ALLCHATTOGGLE", 0);		//전체채팅 수신여부
		//0 현재 버전 , 1 확장기능 적용 버전
		if(iChatOption == 0)
		{
			m_Stream.WriteByte( 1 );		//모두 채팅1로 보냄..기존버전에서 CHAT_TYPE값을 받을줄 몰라서.
			m_Stream.WriteByte( 0 );		//수신자 - 모두 채팅일때는 안들어감.
		}
		else
		{
			m_Stream.WriteByte( 2 );		//모두 채팅1로 보냄..기존버전에서 CHAT_TYPE값을 받을줄 몰라서.
			m_Stream.WriteByte( 9 );		//수신자 - 모두 채팅일때는 안들어감.
		}
		
		m_Stream.WriteUniString( string.Empty );		//귓속말 상대
		m_Stream.WriteUniString( string.Empty );		//길드명
		// Chat text uses the two-byte prefix; the name strings above use one byte.
		m_Stream.WriteUniLongString( chat );				//채팅내용

		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( );
	}
	
	//공지사항 매세지 보내기
	public void SendNoticeMessage(byte Opt , string systemmsg )
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}

		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_SET_CHAT );
		// Type 4 is CHAT_TYPE_SYSTEM, which ReciveChat shows with the notice colour; Opt is passed
		// through unchanged.
		m_Stream.WriteByte( 4 );
		m_Stream.WriteByte( Opt );
		m_Stream.WriteUniString( string.Empty );		//귓속말 상대
		m_Stream.WriteUniString( string.Empty );		//길드명
		m_Stream.WriteUniLongString( systemmsg );				//채팅내용

		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( );
	}

	//시스템 매세지 보내기
	public void SendSetSystemMessage(string itemInfo)
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}
		
		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_SET_CHAT );

		// Type 2 with option 1 is the all-chat case that ReciveChat formats with localized text
		// 100202 and sends to the small chat window.
		m_Stream.WriteByte( 2 );
		m_Stream.WriteByte( 1 );
		
		m_Stream.WriteUniString( string.Empty );		//귓속말 상대
		m_Stream.WriteUniString( string.Empty );		//길드명
		m_Stream.WriteUniLongString( itemInfo );				//채팅내용
		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( );
	}

	//바론퀘스트 매칭 보내기
	string mRiadParty;
	string TempReciever;
	/// <summary>
	/// Sends type 3 (whisper), the channel used for raid matching. The receiver's nickname goes
	/// into the second string, which ReciveChat reads as the name field, and the party text is sent
	/// as the message. Both arguments are stored before the socket checks, so later replies (invite
	/// popups, timeouts) reuse them even when nothing was sent.
	/// </summary>
	public void SendRaidBossMatch(byte Opt, string FNick, string partyinfo)
	{
		mRiadParty = partyinfo;
		TempReciever = FNick;
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}
		
		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_SET_CHAT );
		m_Stream.WriteByte( 3 );		//바론퀘스트 채팅
		m_Stream.WriteByte( Opt);
		m_Stream.WriteUniString( string.Empty );		//귓속말 상대
		
		m_Stream.WriteUniString( FNick );
		m_Stream.WriteUniLongString( mRiadParty);  //채팅내용
		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( );
	}
	
	//서버로부터 채팅가져오기
	public void SendGetChat()
	{
		if(null == m_Socket)
		{
			return;
		}
		if( false == m_Socket.Connected )
		{
			return;
		}
		
		m_Stream.TCPStartWriteStream();
		m_Stream.WriteInt16( PT_CHAT_GET_CHAT );
		m_Stream.TCPEndWriteStream();

		SendPacketChatServer( );
	}

	/// <summary>
	/// Frame layout: 4-byte size, key header from RC4.SwapKey, encoded body. The size counts header
	/// plus body but not itself. For a 10-byte body and a 4-byte key header the size field is 14
	/// and the frame is 18 bytes. UpdateRecive expects this shape.
	/// </summary>
	private void SendPacketChatServer( bool direct = false )
	{
		sbyte[] key = RC4.GetKey();
		sbyte[] key_header = RC4.SwapKey(key);

		// Only the bytes written since TCPStartWriteStream are copied, up to and including the
		// trailer byte.
		byte[]	body = new byte[ m_Stream.miPointer ];
		Buffer.BlockCopy(m_Stream.mBaBuf, 0, body, 0, m_Stream.miPointer);

		m_RC4.EnCode(ref body, body.Length, key);

		byte[]	packet = new byte[ 4 + key_header.Length + body.Length ];
		byte[]	header_size = new byte[ 4 ];
		int size = m_Stream.miPointer + key_header.Length;
		BitConverter.GetBytes(size).CopyTo(header_size, 0);

		Buffer.BlockCopy(header_size, 0, packet, 0, 4);
		Buffer.BlockCopy(key_header, 0, packet, 4, key_header.Length);
		Buffer.BlockCopy(body, 0, packet, 4 + key_header.Length, body.Length);

		// Direct sends run on the caller's thread and any exception is dropped; queued sends wait
		// for the receive thread's next UpdateSend.
		if(direct)
		{
			try
			{
				SendPacket	send_packet = new SendPacket();
				// The sequence number is just the number of packets waiting in the queue at that
				// moment.
				send_packet.packet_number	= (ulong)m_PacketSendQueue.Count;
				send_packet.packet_data		= packet;
				SendPacket( send_packet );
			}
			catch( System.Exception )
			{

			}
		}
		else
		{
			SendPacket	send_packet = new SendPacket();
			send_packet.packet_number	= (ulong)m_PacketSendQueue.Count;
			send_packet.packet_data		= packet;
			m_PacketSendQueue.Enqueue(send_packet);
		}

		body = null;
	}

	/// <summary>
	/// Counts RealTime.deltaTime until m_ChatGetTime milliseconds have passed (3000 gives 3
	/// seconds), then asks the server for new chat and starts counting again.
	/// </summary>
	IEnumerator UpdateGetChat()
	{
		float time = 0.0f;
		while(true)
        {
			while(time < m_ChatGetTime * 0.001f)
            {
				time += RealTime.deltaTime;
				yield return null;
            }
			time = 0.0f;

			SendGetChat();
        }
	}
	
	/// <summary>
	/// Calls Send until every byte is out, since one call may accept only part of the array.
	/// WouldBlock ends the attempt silently, while any other socket error disconnects.
	/// </summary>
	private void SendPacket( SendPacket send_packet )
	{
		if(null == send_packet ||  null == m_Socket || false == isConnect)
		{
			return;
		}

		int iSize = 0;
        while (iSize < send_packet.packet_data.Length)
        {
			if (null == m_Socket)
			{
				DisConnect();
				break;
			}
			try
			{
				iSize += m_Socket.Send(send_packet.packet_data, iSize, send_packet.packet_data.Length - iSize, SocketFlags.None);
                // iSize is the running total, so this break can only happen when the very first
                // Send accepts nothing.
                if (0 == iSize)
                {
                    break;
                }
            }
			catch( SocketException sockete)
			{
				if( sockete.SocketErrorCode  == SocketError.WouldBlock )
				{
				}
				else
				{
					DisConnect();
				}

				break; 
			}
		}

		// Set whether or not the bytes went out; it lets the next UpdateRecive read from the
		// socket and stops UpdateSend until then.
		sendflag = true;
	}
	
	
	/// <summary>
	/// Runs on the main thread, so everything ReceivePacket triggers in the UI happens there, not
	/// on the receive thread.
	/// </summary>
	private void UpdatePacket()
	{
		while( 0 < m_PacketReceiveQueue.Count )
		{
			ReceivePacket	receive_packet = (ReceivePacket)m_PacketReceiveQueue.Dequeue();
			ReceivePacket( receive_packet.packet_data );
		}
	}

	bool sendflag;
	/// <summary>
	/// Flushes the send queue every 100 ms and disconnects on any exception.
	/// </summary>
	protected void OnSend()
	{
		while(true)
		{
			System.Threading.Thread.Sleep( 100 );
			
			try
			{
				if( m_Socket.Connected )
				{
					while( 0 < m_PacketSendQueue.Count )
					{

						SendPacket	send_packet = (SendPacket)m_PacketSendQueue.Dequeue();
						
						SendPacket( send_packet );
					}

				}
			}
			catch( System.Exception )
			{
				DisConnect();
			}
		}
	}

	/// <summary>
	/// Skipped while a send has not yet been followed by a read, so the thread alternates one flush
	/// with one socket read.
	/// </summary>
	void UpdateSend()
	{
		if(sendflag)
			return;

		while( 0 < m_PacketSendQueue.Count )
		{
			SendPacket	send_packet = (SendPacket)m_PacketSendQueue.Dequeue();

			SendPacket( send_packet );
		}
	}

	/// <summary>
	/// Reads only after a send. It joins the leftover bytes with the new data and cuts out every
	/// complete frame. Example: 3 leftover bytes plus 20 new give 23. A size field of 14 gives a
	/// 10-byte body taken from bytes 8 to 17, which leaves 5 bytes. Since 5 is less than 8, those 5
	/// bytes are kept for the next read.
	/// </summary>
	void UpdateRecive()
	{
		if(!sendflag)
			return;

		// A blocking Receive; a result below 1 means the peer closed the connection.
		int Receive_Size = m_Socket.Receive( m_ReceiveByte );
		
		if(Receive_Size < 1 )
		{
			SocketClose();
			return;
		}
		byte[]	receive_packet = new byte[m_ReceiveRemain.Length + Receive_Size];
		Buffer.BlockCopy(m_ReceiveRemain, 0, receive_packet, 0, m_ReceiveRemain.Length);
		Buffer.BlockCopy(m_ReceiveByte, 0, receive_packet, m_ReceiveRemain.Length, Receive_Size);
		Receive_Size += m_ReceiveRemain.Length;

		//여러패킷
		do
		{
			int CutHead = 8; //4 + 4 length & headerLength

			if (Receive_Size < CutHead)
			{
				break;
			}

			// Each pass parses from offset 0 because the bytes left after a frame are shifted to
			// the front at the end of the loop.
			IPacketStream Stream = new IPacketStream(receive_packet);
			Stream.StartReadStream();
	
			// Removes the 4-byte key header from the size field, leaving the length of the body
			// alone.
			int Cutsize = Stream.ReadInt32() - 4;	//key

			// A negative size drops everything received, while a frame that has not fully arrived
			// is kept whole for the next read.
			if (Cutsize < 0 || Cutsize > Receive_Size - CutHead)
			{
				if (Cutsize < 0)
				{
					Receive_Size = 0;
				}
				break;
			}
	
			sbyte[] key = new sbyte[4];
			key[0] = (sbyte)Stream.ReadByte();
			key[1] = (sbyte)Stream.ReadByte();
			key[2] = (sbyte)Stream.ReadByte();
			key[3] = (sbyte)Stream.ReadByte();
	
	
			byte[] CheakPacket = new byte[Cutsize];
			Buffer.BlockCopy(receive_packet, CutHead, CheakPacket, 0, Cutsize);
	
			// Incoming frames carry their key already swapped, so SwapKey is applied again before
			// EnCode reverses the body.
			sbyte[] key_header = RC4.SwapKey(key);
			m_RC4.EnCode(ref CheakPacket, CheakPacket.Length, key_header);
	
			m_PacketReceiveCount		 = m_PacketReceiveCount + 1;
			ReceivePacket	recivepacket = new ReceivePacket();
			recivepacket.packet_number	 = m_PacketReceiveCount;
			recivepacket.packet_data	 = CheakPacket;
	
			m_PacketReceiveQueue.Enqueue( recivepacket );

			Cutsize += CutHead;

			//자르고 남은 여분 패킷
			Receive_Size -= Cutsize;
			Buffer.BlockCopy(receive_packet, Cutsize, receive_packet, 0, Receive_Size);
			
		}while(0 < Receive_Size);
		m_ReceiveRemain = new byte[Receive_Size];
		Buffer.BlockCopy(receive_packet, 0, m_ReceiveRemain, 0, Receive_Size);
		sendflag = false;
	}

	/// <summary>
	/// Receive thread. Every second it flushes queued sends and reads once. A connection reset ends
	/// the thread and asks Update to disconnect, WouldBlock is ignored, and other socket errors go
	/// on to the next pass.
	/// </summary>
	private void OnReceive()
	{
		while(true)
		{
			System.Threading.Thread.Sleep( 1000 );
 
			if(null == m_Socket || false == m_bConnect)
			{
				continue;
			}

			Array.Clear( m_ReceiveByte , 0 , m_ReceiveByte.Length );
                
			try
			{
				if( m_Socket.Connected )
				{

					UpdateSend();

					UpdateRecive();

				}
                
			}
			catch( SocketException sockete)
			{
				if( sockete.SocketErrorCode  == SocketError.WouldBlock )
				{
				}
				else if ( sockete.SocketErrorCode == SocketError.ConnectionReset )
				{
					m_bDisConnectRequest = true;
					break;
				}	
			}
		}
	}

	void Update()
	{
		if( m_bDisConnectRequest )
		{
			m_bDisConnectRequest = false;
			DisConnect();
		}
		// Reconnect handling starts only after one successful connection.
		if( false == mFirstConnect )
		{
			return;
		}
		// A reconnect starts only when the current screen allows it and none is already running.
		// DisConnect runs before StartCoroutine so its StopAllCoroutines does not kill the new
		// coroutine.
		if( BiSingleton<UIMgr>.Instance.currentUI.IsReconnectEnable() )
		{
			if(false == isConnect && false == tryReconnect)
			{
				tryReconnect = true;

				DisConnect();
				StartCoroutine("UpdateTryReconnect");
			}
		}

		if( false == isConnect )
		{
			return;
		}
		UpdatePacket();
	}

	bool tryReconnect;

	/// <summary>
	/// The timer starts at 10, so the first attempt happens on the next frame and later attempts
	/// follow every 10 seconds until onConnectSuccess stops all coroutines.
	/// </summary>
	IEnumerator UpdateTryReconnect()
	{
		float time = 10.0f;
		while (true)
		{
			yield return null;
			
			time += RealTime.deltaTime;
			
			if(time >= 10.0f)
			{
				ConnetChatServer( NetDataManager.Instance.chatIp,  NetDataManager.Instance.chatPort);
				time = 0;
			}
		}
	}
    /// <summary>
    /// Reads an Int16 count of entries; each one has a type, an option, two short strings and a
    /// long message. Only the second string (guildName) is used, both as the speaker and to spot
    /// the player's own messages. Own messages go straight into saveChatList without AddChat, which
    /// keeps the live window from showing them twice (option 1 is the exception).
    /// </summary>
    private void ReciveChat(IPacketStream stream)
    {
		short structCnt = stream.ReadInt16();		//배열크기
		for (int i = 0; i < structCnt; i++)
        {
			CHAT_TYPE nType = (CHAT_TYPE)stream.ReadByte();		//타입
			byte nOpt = stream.ReadByte();						//옵션
			string chatSender = stream.ReadUniString();			//캐릭터 이름
			string guildName = stream.ReadUniString();			//길드명
			string chatMessage = stream.ReadUniLongString();		//채팅내용

			switch(nType)
            {
				case CHAT_TYPE.CHAT_TYPE_ALL:
					int chatOption = BiUtil.GetInt("ALLCHATTOGGLE", 0);
					
					if (guildName.Equals(m_SendName) == true)
					{
						if (saveChatList.Count >= 30)
						{
							saveChatList.Dequeue();
						}

						if (nOpt == 1)
						{
							string fullMsg = new StringBuilder().AppendFormat(BiLocalization.Get(100202), "[008000]" + guildName, chatMessage).ToString();
							saveChatList.Enqueue(fullMsg);
							BiSingleton<UIMgr>.Instance.SendEvent("GAME_SetSmallChatting", fullMsg, NORMALCHAT_VALUE.GETMESSAGE);
						}
						else if (nOpt == 9 && chatOption == 1)
						{
							saveChatList.Enqueue("[-]" + guildName + ":[-] " + chatMessage);
						}
					}
					else
					{
						if (nOpt == 1)
						{
							string message = new StringBuilder().AppendFormat(BiLocalization.Get(100202), "[008000]" + guildName, chatMessage).ToString();
							AddChat(message, NORMALCHAT_VALUE.GETMESSAGE);
						}
						else if (nOpt == 9 && chatOption == 1)
						{
							AddChat(guildName + ": " + chatMessage, NORMALCHAT_VALUE.NORMAL);
						}
					}

					break;

				case CHAT_TYPE.CHAT_TYPE_CHANNEL:
					if (guildName.Equals(m_SendName) == true)
					{
						if (saveChatList.Count >= 30)
						{
							saveChatList.Dequeue();
						}

						if (nOpt == 0)
						{
							saveChatList.Enqueue("[-]" + guildName + ":[-] " + chatMessage);
                        }
                    }
                    else
					{
						if (nOpt == 0)
						{
							AddChat(guildName + ": " + chatMessage, NORMALCHAT_VALUE.NORMAL);
						}
					}

					break;

				case CHAT_TYPE.CHAT_TYPE_SYSTEM:
					if (guildName.Equals(m_SendName) == true)
					{
						if (saveChatList.Count >= 30)
						{
							saveChatList.Dequeue();
                        }
						saveChatList.Enqueue("[FFBB00]" + BiLocalization.Get(201358) + chatMessage + "[-] ");
					}
					else
					{
						AddChat("[FFBB00]" + BiLocalization.Get(201358) + chatMessage + "[-] ", NORMALCHAT_VALUE.NOTICE);
					}

					break;

				case CHAT_TYPE.CHAT_TYPE_WHISPER:
					// Whisper entries carry raid matching, not chat. The message is either
					// localized text 201353 (member offline) or a comma-separated party list, and
					// nOpt is the step of the matching exchange.
					GameObject match = GameObject.Find("QuestInviteUI");  //바론 매칭창
					if (chatMessage == BiLocalization.Get(201353)) //파티멤버 오프라인일때
					{
						if (guildName.Equals(m_SendName))
						{
							BiSingleton<UIMgr>.Instance.OpenDelayPopup(new StringBuilder().AppendFormat(BiLocalization.Get(201354), TempReciever).ToString(), 1.0f, true);
							if (match != null)
							{
								match.GetComponent<RaidBossMatch>().NoConnect();
							}
                        }

						// Returns from ReciveChat altogether, so any entries after this one in the
						// same batch are not read.
						return;
                    }
                    else
					{
						mRiadParty = chatMessage;
						mPartyMemArr = chatMessage.Split(',');

						switch (nOpt)
						{
							// Options 0, 2, 3, 7 and 8 are replies to the player's own invite;
							// they act only when party field 1 is the player.
							case 0:				// 본인 > 다른파티원 초대
								if (mPartyMemArr[1].Equals(m_SendName))
								{
									BiSingleton<UIMgr>.Instance.OpenDelayPopup(new StringBuilder().AppendFormat(BiLocalization.Get(201355), guildName).ToString(), 1.0f, true);
									if (match != null)
									{
										match.GetComponent<RaidBossMatch>().RecieveOption(2, guildName, mRiadParty);
									}
								}
								break;
							case 1:                   //초대받는사람에게만
								{
									InviteSender = guildName;
									// Checks every member slot (4, 7, 10), so the action runs for
									// each slot that holds the player's own name.
									SetRaidOpt(nOpt, 4);
									SetRaidOpt(nOpt, 7);
									SetRaidOpt(nOpt, 10);
								}
								break;
							case 2:					// 본인 > 다른파티원 초대 수락(100%도착안할여지있음)
								if (mPartyMemArr[1].Equals(m_SendName))
								{
									BiSingleton<UIMgr>.Instance.OpenDelayPopup(new StringBuilder().AppendFormat(BiLocalization.Get(201356), guildName).ToString(), 1.0f, true);
									if (match != null)
									{
										match.GetComponent<RaidBossMatch>().RecieveOption(2, guildName, mRiadParty);
									}
								}
								break;
							case 3:				// 바론초대승낙 또는 다른파티원 초대 거절
								if (mPartyMemArr[1].Equals(m_SendName))
								{
									BiSingleton<UIMgr>.Instance.OpenDelayPopup(new StringBuilder().AppendFormat(BiLocalization.Get(201357), guildName).ToString(), 1.0f, true);
									if (match != null)
									{
										if (match.GetComponent<RaidBossMatch>().partyWait != null)
										{
											match.GetComponent<RaidBossMatch>().m_bIngWaitMatch = false;
											BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(match.GetComponent<RaidBossMatch>().partyWait);   //기존팝업 끄기.
										}
										match.GetComponent<RaidBossMatch>().RecieveOption(3, guildName, mRiadParty);
									}
								}
								break;
							case 4:                 //모두 매칭 취소
								SetRaidOpt(nOpt, 4);
								SetRaidOpt(nOpt, 7);
								SetRaidOpt(nOpt, 10);
								break;
							case 5:                 //매칭시작
								SetRaidOpt(nOpt, 4);
								SetRaidOpt(nOpt, 7);
								SetRaidOpt(nOpt, 10);
								break;
							case 6:                 //매칭끝
								SetRaidOpt(nOpt, 4);
								SetRaidOpt(nOpt, 7);
								SetRaidOpt(nOpt, 10);
								break;
							case 7:                 //마을에 없는놈
								if (mPartyMemArr[1].Equals(m_SendName))
								{
									BiSingleton<UIMgr>.Instance.OpenOKPopup(guildName + "님이 마을이 아니어서 바론초대를 받을 수 없습니다.", null);
									if (match != null)
									{
										if (match.GetComponent<RaidBossMatch>().partyWait != null)
										{
											match.GetComponent<RaidBossMatch>().m_bIngWaitMatch = false;
											BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(match.GetComponent<RaidBossMatch>().partyWait);   //기존팝업 끄기.
										}
										match.GetComponent<RaidBossMatch>().RecieveOption(7, guildName, mRiadParty);
									}
								}
								break;
							case 8:                 //무기가 없는놈.
								if (mPartyMemArr[1].Equals(m_SendName))
								{
									BiSingleton<UIMgr>.Instance.OpenOKPopup(guildName + "님이 무기를 착용하지 않아 바론퀘스트에 입장하실 수 없습니다.", null);
									if (match != null)
									{
										if (match.GetComponent<RaidBossMatch>().partyWait != null)
										{
											match.GetComponent<RaidBossMatch>().m_bIngWaitMatch = false;
											BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(match.GetComponent<RaidBossMatch>().partyWait);   //기존팝업 끄기.
										}
										// No weapon is passed to RaidBossMatch as code 7, the same
										// error code as not being in the village.
										match.GetComponent<RaidBossMatch>().RecieveOption(7, guildName, mRiadParty);
									}
								}
								break;
							case 9:                 //초대받는사람에게만 골드체크
								{
									InviteSender = guildName;
									SetRaidOpt(nOpt, 4);
									SetRaidOpt(nOpt, 7);
									SetRaidOpt(nOpt, 10);
								}
								break;
							case 10:             //각자의 인벤토리로 넘어가서 골드차감
								SetRaidOpt(nOpt, 4);
								SetRaidOpt(nOpt, 7);
								SetRaidOpt(nOpt, 10);
								break;
						}
					}
					break;
            }
        }		
		
	}

	//패킷 받을때 쓰이는 함수
	void ReceivePacket( byte[]	receive_packet )
	{
		IPacketStream	stream = new IPacketStream( receive_packet );
		stream.StartReadStream();

		short sPKT = stream.ReadInt16();
		switch( sPKT )
		{
			case PT_CHAT_LOGIN:
			{
				// The login reply carries the poll interval in milliseconds and replaces
				// m_ChatGetTime for UpdateGetChat.
				m_ChatGetTime = stream.ReadInt32();
				break;
			}
			case PT_CHAT_SET_CHAT:
			{
				break;
			}
			case PT_CHAT_GET_CHAT:
			{
				ReciveChat(stream);
				break;
			}
			case PT_CHAT_LOGOUT:
			{
				break;
			}
		};
	}

    /// <summary>
    /// Acts only when party slot arrNum holds the player's nickname and not the literal "없". Option
    /// 1 is an invite: it is answered automatically with 8 (no weapon) or 7 (not in the village),
    /// or else a popup is shown and auto-rejects after 5 seconds. Options 5, 6, 9 and 10 update the
    /// waiting window if it is open.
    /// </summary>
    private void SetRaidOpt(int opt, int arrNum)
	{
        GameObject wait = GameObject.Find("RaidWiatUI");    //바론 초대후 대기창
        if (mPartyMemArr[arrNum] != "없" && mPartyMemArr[arrNum].Equals(m_SendName))
        {
            if (opt == 1)
            {
                // InviteActive is true once the player has accepted an invite, so later invites
                // are ignored until it is cleared.
                if (!InviteActive)
                {
					if (BaseController.CheckNotHaveWeapon())
					{
						BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100206), null);
						SendRaidBossMatch(8, InviteSender, mRiadParty);
						InviteActive = false;
						MsgPopupActive = false;
					}
					else if (!gamemanager.Instance.IsTown())
					{
						SendRaidBossMatch(7, InviteSender, mRiadParty);
						InviteActive = false;
						MsgPopupActive = false;
					}
					else
					{
						MsgPopupActive = true;
						// Starts the 5-second timer before the popup opens; any answer clears
						// MsgPopupActive, so the timer ends without sending a rejection.
						StartCoroutine(OffInvitePopup());
						baronPopup = BiSingleton<UIMgr>.Instance.OpenOKCancelPopup("바론퀘스트에 초대되셨습니다\n수락하시겠습니까?\n응답이 없을시 5초후에 자동거절 됩니다", "수락", "거절", InviteOkpopup);
                    }

                }
            }
           else if (opt == 5)
            {
                if (wait != null)
				{
					wait.GetComponent<RaidWiatUI>().SetWaitStartPacket(mRiadParty);
                    InviteActive = false;
                }
            }
            else if (opt == 6)       //방장이 매칭을 끝냈을떄,
            {
                InviteActive = false;
				BiSingleton<UIMgr>.Instance.OpenOKPopup("방장이 바론퀘스트 모집을 종료하였습니다", null);
                if (wait != null)
                {
                    if (wait.GetComponent<RaidWiatUI>().partyWaitPopup != null)
					{
						BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(wait.GetComponent<RaidWiatUI>().partyWaitPopup);   //기존팝업 끄기.
                    }
					BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(wait.GetComponent<RaidWiatUI>());   //대기창 끄기.
				}
			}
            else if (opt == 9)       //파티 리스트 서버 넣기
            {
                if (wait != null)
                {
                    wait.GetComponent<RaidWiatUI>().SetPartyMem(mRiadParty, m_SendName, InviteSender);
                }
            }
            else if (opt == 10)       //준비완료!!
            {
                if (wait != null)
				{
						wait.GetComponent<RaidWiatUI>().ReadyStart();
				}
			}
        }
	}

    private void InviteOkpopup(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			// With bp below 2 the invite is turned down with option 3, even though OK was pressed.
			if (NetDataManager.Instance.userData.bp < 2)
			{
				SendRaidBossMatch(3, InviteSender, mRiadParty);
				InviteActive = false;
				MsgPopupActive = false;
				BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(201359), 1.0f,true);
			}
			else
			{
				gamemanager.Instance.SendPlayerBinoryInfo();
				BiSingleton<UIMgr>.Instance.CloseAllPopup();
				InviteActive = true;
				GameObject match = GameObject.Find("QuestInviteUI");
				if (match != null)
				{
					match.GetComponent<RaidBossMatch>().AloneRaidCancle();
				}
				// Accepting sends option 2, cancels any solo raid in progress and opens the
				// waiting window, filled from the same party text.
				SendRaidBossMatch(2, InviteSender, mRiadParty);
				BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(201360), 1.0f,true);
				UIContainer wait = BiSingleton<UIMgr>.Instance.OpenPopupPopup("RaidWiatUI");
				wait.GetComponent<RaidWiatUI>().SetPartyMem(mRiadParty, m_SendName, InviteSender);
				MsgPopupActive = false;
			}
		}
		else if (button == OkPopupUI.Button.Cancle)
		{
			SendRaidBossMatch(3, InviteSender, mRiadParty);

			InviteActive = false;
			MsgPopupActive = false;
			BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(201361), 1.0f, true);
		}
	}

	OkPopupUI baronPopup;
	public bool MsgPopupActive = true;
	bool flag;
	/// <summary>
	/// Waits 5 seconds; if no button was pressed by then, it closes the popup and sends rejection
	/// 3. The loop runs at most once because the flag is cleared at the end.
	/// </summary>
	IEnumerator OffInvitePopup()
	{
		while(MsgPopupActive)
		{
			yield return new WaitForSeconds(5);
			if (MsgPopupActive)
            {
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(baronPopup);
				SendRaidBossMatch(3, InviteSender, mRiadParty);
				BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(201362), 1.0f, true);
				InviteActive = false;
			}		
			MsgPopupActive = false;
		}
	}

	/// <summary>
	/// Shows the line in the small chat window and in ChattingUI, then stores it, dropping the
	/// oldest entry once 30 are held.
	/// </summary>
	void AddChat( string chat , NORMALCHAT_VALUE value)
	{
		BiSingleton<UIMgr>.Instance.SendEvent( "GAME_SetSmallChatting" , chat, value );
		ChattingUI.AddChat(chat);
		if(saveChatList.Count >= 30)
        {
			saveChatList.Dequeue();
			saveChatList.Enqueue(chat);
		}
		else
        {
			saveChatList.Enqueue(chat);
		}
	}

	void AddSystem( string msg )
	{
		GameUI OpenedUI = BiSingleton<UIMgr>.Instance.currentUI as GameUI;

		if( null != OpenedUI )
		{
		}
	}
}
