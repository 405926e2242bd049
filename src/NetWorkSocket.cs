/*
 * Generic singleton base that owns one blocking TCP socket to m_Ipep. Connect creates and tunes
 * the socket, connects only while m_bConnect is false, and calls onConnectSuccess for subclasses.
 * SocketClose shuts the socket down, closes it and clears the state, after which Connect can run
 * again.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;

public class NetWorkSocket<T> : BiSingleton<T> where T : MonoBehaviour
{
	/// <summary>
	/// Set after a successful connect and cleared by SocketClose or a SocketException. Connect
	/// returns early while it is true.
	/// </summary>
	public bool m_bConnect = false;
	public uint m_ID = 0;
	
	protected Socket m_Socket;
	protected IPAddress m_ServerIp;
	protected int m_ServerPort;
	protected IPEndPoint m_Ipep;
	protected Thread m_ReciveThread;
	protected byte[] m_ReceiveByte;
	protected IPacketStream m_Stream;
	protected Queue m_PacketSendQueue;
	protected Queue m_PacketReceiveQueue;
	
	protected ulong m_PacketSendCount = 0;
	protected ulong m_PacketReceiveCount = 0;
	protected ulong m_PacketUpdateCount = 0;
	
	public IPacketStream get_stream{
		get{
			return m_Stream;
		}
	}
	
	public void SocketClose(){
		if(m_Socket!=null){
			// Shutdown is called only on a connected socket; Close runs either way.
			if(m_Socket.Connected)
				m_Socket.Shutdown(SocketShutdown.Both);
			m_Socket.Close();
			m_bConnect = false;
			m_Socket = null;
		}
	}
	
	public bool isConnect{
		get{return m_Socket != null ? m_Socket.Connected:false;}
	}
	public virtual void DisConnect(){
		// Drops the reference without closing the socket or clearing m_bConnect, so a following
		// Connect still returns early.
		m_Socket = null;
	}
		
	protected virtual void onConnectSuccess(){}
	
	protected void Connect(){
		if(m_bConnect)
			return;
		
		m_Socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
		m_Socket.NoDelay = true;
		// Buffers are 8192 bytes for receiving and 2048 for sending, with Nagle's delay turned
		// off.
		m_Socket.ReceiveBufferSize = 8192;
		m_Socket.SendBufferSize = 2048;
		
		if(Application.platform == RuntimePlatform.Android){
			// On Android, blocking receive and send calls give up after 1000 ms.
			m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
			m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
		}
			
		
		try{
			m_Socket.Connect(m_Ipep);
			if(m_Socket.Connected){
				m_Socket.Blocking = true;
				m_bConnect = true;
				
				onConnectSuccess();
			}
		}
		catch(SocketException){
			// After a failed connect, m_Socket still holds the unconnected socket, so isConnect
			// reports false.
			m_bConnect = false;
		}
	}
}
