/*
 * Opens a plain TCP connection, sends a login packet at once, and can send chat packets. Every
 * outgoing packet is built in a MemoryStream, then SendFrame encrypts it with RC4 under a key
 * built from fixed characters and frames it with a size and that key. Connect must succeed before
 * login or sendmessage, since both write to the stream it opens. Nothing is read back from the
 * server here, and Update only checks the ready flag.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;

public class ChatClient : MonoBehaviour
{
    TcpClient newCon = new TcpClient();
    public NetworkStream ns;
    bool socket_ready;
    System.Threading.Thread recevie;


    /// <summary>
    /// Returns false when the TCP connect throws, leaving socket_ready unchanged. On success the
    /// login packet goes out at once, and login swallows its own errors, so true only means the
    /// socket opened.
    /// </summary>
    public bool Connect(string serverAddr, ushort serverPort)
    {
        try
        {
            newCon = new TcpClient();
            newCon.Connect(serverAddr,serverPort);
            ns = newCon.GetStream();
            socket_ready = true;
        }
        catch (Exception)
        {
            return false;
        }

        login();
        return true;
    }

    /// <summary>
    /// Builds the key from its own four fixed characters: the first three are XORed with the
    /// fourth, which is kept as is. For example 'a' (0x61) ^ 'd' (0x64) gives 0x05, so the result
    /// is 0x05, 0x06, 0x07, 'd'.
    /// </summary>
    char[] getkey(char[] key)
    {
        char[] ckey1 = new char[4] {'a', 'b', 'c', 'd'};
        char[] out_key = new char[4];

        out_key[0] = (char)((int)ckey1[0] ^ ckey1[3]);
        out_key[1] = (char)((int)ckey1[1] ^ ckey1[3]);
        out_key[2] = (char)((int)ckey1[2] ^ ckey1[3]);
        out_key[3] = ckey1[3];

        return out_key;
    }

    /// <summary>
    /// Standard RC4 with a four-character key. The key schedule permutes a 256-entry table, then
    /// each output byte is the input XORed with the next keystream byte, so running the output
    /// through again with the same key restores the input.
    /// </summary>
    byte[] rc4(byte[] data, char[] key)
    {
        int key_len = 4;
        MemoryStream ms = new MemoryStream();

        char[] key_arr = new char[256];
        char[] s_arr = new char[256];

        for (int i = 0; i < 256; ++i)
        {
            key_arr[i] = (char)'\0';
            s_arr[i] = (char)'\0';
        }

        for (int i = 0; i < 256; ++i)
        {
            // The key repeats across all 256 slots, e.g. slot 5 takes key[1].
            key_arr[i] = key[i % key_len];
            s_arr[i] = (char)i;
        }

        int j = 0;
        for (int i = 0; i < 256; ++i)
        {
            // The & 0xff keeps indices in 0..255, the table range, with chars used as byte-sized
            // values.
            j = (j + s_arr[i] + key_arr[i]) & 0xff;
            char c_temp = s_arr[i];
            s_arr[i] = s_arr[j];
            s_arr[j] = c_temp;
        }

        int data_index = 0, arr_index = 0, temp = 0, val = 0;
        for (int i = 0; i < data.Length; ++i)
        {
            arr_index = (arr_index + 1) & 0xff;

            temp = (temp + s_arr[arr_index]) & 0xff;

            char c_temp = s_arr[arr_index];
            s_arr[arr_index] = s_arr[temp];
            s_arr[temp] = c_temp;

            val = data[i] ^ s_arr[(s_arr[arr_index] + s_arr[temp]) & 0xff];

            ms.WriteByte((byte)val);
        }

        return ms.ToArray();
    }

    void login()
    {
        try
        {
            MemoryStream packet = new MemoryStream();

            // Login layout, in the machine's byte order via BitConverter: packet type, 4-byte
            // account index, nickname block, 4-byte room number, then a fixed trailer.
            short sendpacket = 10001;
            packet.Write(BitConverter.GetBytes(sendpacket), 0, 2);

			//계정 고유번호.
			{
				packet.Write(BitConverter.GetBytes(NetDataManager.Instance.userData.AccountIDX), 0, 4);
			}

			//닉네임
            {
                byte[] nick = Encoding.Unicode.GetBytes(NetDataManager.Instance.userName);
                // The 2-byte length counts the UTF-16 bytes plus the two-byte terminator written
                // after them, e.g. a two-letter name gives 4 + 2 = 6.
                packet.Write(BitConverter.GetBytes((short)(nick.Length + 2)), 0, 2);
                packet.Write(nick, 0, nick.Length);
                packet.WriteByte(0);            //'\0'
                packet.WriteByte(0);            //'\0'
            }

			//방번호.
            {
                int room = 1;
                packet.Write(BitConverter.GetBytes(room), 0, 4);
            }

			//빈패킷.
            {
                // packet type
                packet.Write(BitConverter.GetBytes((short)2), 0, 2);
                // itemslotcnt
                packet.WriteByte(0);
                // itemextentslotcnt
                packet.WriteByte(0);

				// Only the low byte of this value is written, as the last byte of the packet.
				int commonData = (int)BitConverter.ToChar(new byte[] { 69,0 }, 0);
                packet.WriteByte((byte)commonData);
            }

            // Any exception while framing or writing is swallowed by the catch below, so a failed
            // login is silent to the caller.
            SendFrame(packet);
            ns.Flush();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds a chat packet: the type, two target bytes, then source nickname, destination nickname
    /// and message. Each of the three is a one-byte length followed by UTF-16 text and a two-byte
    /// terminator.
    /// </summary>
    void sendmessage(string msg)
    {
        try
        {
            MemoryStream packet = new MemoryStream();

            // dest user index 2bytes
            byte test1 = 0;
            byte test2 = (byte)FRIEND.PUBLIC;

            // packet type 2bytes
            short sendpacket = (short)CHAT.PLAYER_TO_PLAYER;
            packet.Write(BitConverter.GetBytes(sendpacket), 0, 2);

            packet.WriteByte(test1);
            packet.WriteByte(test2);

            {
                // src user nickname string
                byte[] src_nickname = Encoding.Unicode.GetBytes(NetDataManager.Instance.userName);
                // The length is cast to a single byte, so only its low 8 bits are sent, and text
                // over 253 UTF-16 bytes wraps around.
                packet.WriteByte((byte)(src_nickname.Length + 2));
                packet.Write(src_nickname, 0, src_nickname.Length);
                packet.WriteByte(0);            //'\0'
                packet.WriteByte(0);            //'\0'

                // dest user nickname string
                byte[] dest_nickname = Encoding.Unicode.GetBytes(NetDataManager.Instance.userName);
                packet.WriteByte((byte)(dest_nickname.Length + 2));
                packet.Write(dest_nickname, 0, dest_nickname.Length);
                packet.WriteByte(0);            //'\0'
                packet.WriteByte(0);            //'\0'

                // chat string
                byte[] strMsg = Encoding.Unicode.GetBytes(msg);
                packet.WriteByte((byte)(strMsg.Length + 2));
                packet.Write(strMsg, 0, strMsg.Length);
                packet.WriteByte(0);            //'\0'
                packet.WriteByte(0);            //'\0'
            }

            SendFrame(packet);
            ns.Flush();
        }
        catch (Exception)
        {
        }
    }

    // Sends a packet as login does: a 4-byte size, the 4-byte key, then the RC4 body.
    void SendFrame(MemoryStream packet)
    {
        // Both login and sendmessage frame through here. The key is rebuilt on every call from the
        // same fixed characters, so every frame carries identical key bytes.
        char[] ckey1 = { 'a', 'b', 'c', 'd' };
        char[] paseskey1 = getkey(ckey1);

        byte[] data_arr1 = rc4(packet.ToArray(), paseskey1);

        MemoryStream ms = new MemoryStream();

        // The size counts the four key bytes plus the encrypted body but not itself: a 20-byte
        // body gives size 24 and a 28-byte frame.
        int size = data_arr1.Length + 4;
        ms.Write(BitConverter.GetBytes(size), 0, 4);
        ms.WriteByte((byte)paseskey1[0]);
        ms.WriteByte((byte)paseskey1[1]);
        ms.WriteByte((byte)paseskey1[2]);
        ms.WriteByte((byte)paseskey1[3]);
        ms.Write(data_arr1, 0, data_arr1.Length);

        // The whole frame is written in one call, so size, key and body stay contiguous on the
        // stream.
        ns.Write(ms.ToArray(), 0, (int)ms.Length);
    }

    void Start()
    {

    }

    void Update()
    {
        // Nothing happens until Connect has set socket_ready.
        if (!socket_ready)
            return;

        if (newCon.Connected)
        {

        }
    }
}
