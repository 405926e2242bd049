/*
 * Queues packets in both directions between the game and a socket. Outgoing CProtocol messages are
 * enqueued by addSendata and written one per send() call. Incoming raw buffers are enqueued by
 * adddata and later drained by processprotocol(). That method decodes each buffer, reads its
 * protocol id and hands the body to the Networker's functor table or its error handlers. Both
 * queues are locked, so producers and the consumer may run on different threads.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;
using System.Net.Sockets;

/// <summary>
/// 서버로 보내지는 패킷은 tempprotocol class로부터 서속되어지며
/// Send 함수로 보내진다.  
/// </summary>
public class Protocolmodule
{
    /// <summary>
    /// 외부에서 패킷 처리를 알리기위한 이벤트핸들러
    public delegate void onRecive(int id);

    /// <summary>
    ///  소캣 통신하는 단는다 
    public Socket socket;
    /// 서버로부터 받는 패킷의 스트림을  
    /// 임시로 보관해두는 정적멤버형 버퍼 
    public NetworkStream ns;
    /// 서버로 보내질 패킷을 재귀적으로  
    ///  순환시키기 위한 큐자료구조 
    public Queue sendPacket = new Queue();

    /// <summary>
    /// Owning Networker; it supplies the functor table and the received and error callbacks, and it
    /// receives OnErrorDetail.
    /// </summary>
    private Networker m_reference;
    // 패킷 수신 이벤트 리스너.
    public onRecive onRecivePacket;
    // 패킷 수신 후 flushBuffer 단계에서 m_DataList에 저장.
    private Queue<byte[]> m_DataList = new Queue<byte[]>();
    // 패킷 처리 단계에서 Data 쏴주는 공통 StreamReader.
    private MemoryStream ms = new MemoryStream();
    // I receive my packet here.             
    private tempprotocol tempdata;
    // temp code for decoding.
    private byte[] jjatwori = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="Protocolmodule"/> class.
    /// </summary>
    /// <param name="networker">Networker instance(reference)</param>
    public Protocolmodule(Networker networker)
    {
        m_reference = networker;
    }

    /// <summary>
    /// Appends the sendata.
    /// </summary>
    /// <param name="msg">The message.</param>
    public void addSendata(CProtocol msg)
    {
        // 전송할 패킷을 큐에 리스트로 담는 부분.
        lock (sendPacket)
        {
            sendPacket.Enqueue(msg);
        }
    }

    /// <summary>
    /// Adddatas to Queue.You can't modify this part.you can just call this.
    /// </summary>
    /// <param name="buf">Buf.</param>
    public void adddata(byte[] buf)
    {
        // 받은 데이터 처리를 위해 리스트 넣어주는 부분.
        lock (m_DataList)
        {
            m_DataList.Enqueue(buf);
        }
    }

    /// <summary>
    /// HTTP 서버 처리 프로토콜 호출
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="data">Data.</param>
    public void processprotocol(short id, byte[] data)
    {
        // A known id runs its handler only when the body is non-empty, but the received callback
        // fires either way.
        if (m_reference.functors.ContainsKey(id))
        {
            if (data.Length > 0)
                m_reference.functors[id](data);

            if (m_reference.onResivePacket != null)
            {
                m_reference.onResivePacket(id);
            }
        }
        else if (id < 0)
        {
            // A negative id with no handler is an error reply whose body starts with a short error
            // code.
            PacketReader reader = new PacketReader(data);
            short errcd = 0;
            reader.Read(out errcd);

            // Normally, errcode is minus number.
            m_reference.OnErrorDetail(id, errcd);

            if (m_reference.onErrorPacket != null)
            {
                m_reference.onErrorPacket(id, errcd);
            }
        }
    }
  
    /// <summary>
    /// pack array queue
    /// 패킷수신 후 처리 부분.
    /// </summary>
    public void processprotocol()
    {
        while (m_DataList.Count > 0)
        {
            int len;
            sbyte[] buff = new sbyte[4];
		
            short protocol;
            int readoffset;

            // 패킷 수신 후 처리 시작.
            byte[] stream;
            lock (m_DataList)
            {
                // Checked again under the lock because the loop condition reads Count without
                // locking.
                if (m_DataList.Count == 0)
                    break;
                stream = m_DataList.Dequeue();
            }

            // Buffers shorter than the 8-byte header (a 4-byte length, then 4 further bytes) are
            // skipped.
            if (stream == null || stream.Length < 8)
                continue;

            // decoding 하고 m_id값만 넣어준 상태
            len = BitConverter.ToInt32(stream, 0);
            // Bytes 4 to 7 are copied out and passed to RC4.DeCode along with the body.
            buff[0] = (sbyte)stream[4];
            buff[1] = (sbyte)stream[5];
            buff[2] = (sbyte)stream[6];
            buff[3] = (sbyte)stream[7];
           

            // len counts those 4 bytes plus the body, so the body is len - 4 bytes starting at
            // offset 8; for example, len 20 in a 24-byte buffer copies 16 bytes. Values under 6,
            // or bodies that would run past the buffer, are skipped.
            if (len < 6 || len - 4 > stream.Length - 8)
                continue;

            int length = len - 4;
            byte[] Dest = new byte[length];
            Buffer.BlockCopy(stream, 8, Dest, 0, length);

            RC4 r = new RC4();
            byte[] sourcebyte = r.DeCode(Dest, buff);

            if (sourcebyte == null || sourcebyte.Length < 2)
                continue;

            // The decoded payload starts with a 2-byte protocol id, and the rest is the body
            // handed to the handler.
            protocol = BitConverter.ToInt16(sourcebyte, 0);

            tempdata = new tempprotocol(len, protocol);

            readoffset = 6;
            tempdata.data.Write(sourcebyte, 2, sourcebyte.Length - 2);

            // 패킷ID 값 복사
            protocol = tempdata.m_id;

            // 이벤트핸들러로 디버그 메시지로 보내준다
            //패킷 리시브
            onRecivePacket(protocol);

            // The handler runs here even for an empty body, and positive ids with no functor are
            // reported only through onRecivePacket.
            if (m_reference.functors.ContainsKey(protocol))
            {
                m_reference.functors[protocol](tempdata.data.ToArray());
                if (m_reference.onResivePacket != null)
                {
                    m_reference.onResivePacket(protocol);
                }
            }
            else if (protocol < 0)
            {
                PacketReader reader = new PacketReader(tempdata.data.ToArray());
                short errcd = 0;
                string serror = string.Empty;

                // 수신 받은 패킷에 해당섭의 메서드가 없다면 디버그 콘솔에 출력
                reader.Read(out errcd);
                // After error code -988 comes a message string, which is passed on to
                // OnErrorDetail.
                if (errcd == -988)
                    reader.Read(out serror);

                if (errcd == -988)
                    m_reference.OnErrorDetail(protocol, errcd, serror);
                else
                    m_reference.OnErrorDetail(protocol, errcd);

                if (m_reference.onErrorPacket != null)
                {
                    m_reference.onErrorPacket(protocol, errcd);
                }
            }
            // 바이트 강제 할당해제
            tempdata.Release();
            tempdata = null;
        }
    }

    /// <summary>
    /// 보낼 패킷 큐자료구조의 데이터의 총수를 반환 받는다.
    /// </summary>
    /// <returns>The sendata.</returns>
    public int getsenddata()
    {
        return sendPacket.Count;
    }

    /// <summary>
    /// 서버에 패킷을 보낸다.
    /// A method to call for sending packet to deliver.
    /// </summary>
    public void send()
    {
        // Sends at most one queued packet per call, and it holds the lock through the socket
        // write, so addSendata blocks until the write finishes.
        if (0 != sendPacket.Count)
        {
            // 패킷을 보내고 큐에서 삭제함. 단, 동시에 여러 패킷을 보낼 수 없도록 락을 걸어 둔다.
            lock (sendPacket)
            {
                CProtocol p = (CProtocol)sendPacket.Dequeue();
                this.send(p);
            }
        }
    }

    /// <summary>
    /// 패킷을 보내며 네트워크 스트림 역시 보낸후 닫는다.
    /// </summary>
    /// <param name="msg">The packet to send.</param>
    public void send(CProtocol msg)
    {
        // Without a socket the call returns before serializing, and a message already dequeued by
        // send() is not put back.
        if (socket == null)
            return;

        try
        {
            // 들어온 프로토콜을 시리얼라이즈 하여 바이트 스트림으로 변환.
            int length;
            byte[] buffer = msg.serialize(out length);

            // 데이터 전송은 원자성(데이터 전송에 충돌이 일어나지 않도록 프로토콜 단위
            // 로 전송하여야 한다)을 가지도록 구독하여 전송하도록 하며 코드가 완료된다.
            int iSendSize = 0;

            // An empty serialization is never written; RecivePacket gets the packet type instead,
            // and TimeOut is left unchanged.
            if (buffer.Length == 0)
            {
                Networker.Instance.mIOCPClient.RecivePacket(msg.getPacketType());
                UnityEngine.Debug.Log("==============================Packet size is 0=======================================");
                return;
            }

            // Keeps calling socket.Send until the reported totals reach length.
            do
            {
                iSendSize += socket.Send(buffer);
            }
            while (iSendSize < length);
        }
        catch (Exception)
        {
            // Any exception from serialize or Send ends the call without resetting TimeOut.
            return;
        }

        // Only a completed write sets the IOCP client's TimeOut to 20.
        Networker.Instance.mIOCPClient.TimeOut = 20f;
    }
}

/// <summary>
/// 패킷 담을 공통 구조체.
/// </summary>
public class tempprotocol
{
    // 이 데이터는 패킷 구조체에 정의되어 있음(에디터에서).
    public int m_size;
    // 이 데이터는 패킷 구조체에 정의되어 있음(에디터에서).
    public short m_id;
    // 이 패킷 ID와 Actual한 패킷 스트림을 담고 있음.
    public MemoryStream data;

    /// <summary>
    /// m_size holds the raw header length rather than the body length; data starts empty and is
    /// filled by processprotocol.
    /// </summary>
    public tempprotocol(int size, short id)
    {
        this.m_size = size;
        this.m_id = id;
        this.data = new MemoryStream();
    }

    /// <summary>
    /// data is closed and set to null, so the instance cannot be used again afterward.
    /// </summary>
    public void Release()
    {
        // 데이터 스트림을 종료해줌.
        this.data.Close();
        this.data.Dispose();
        this.data = null;
    }
}
