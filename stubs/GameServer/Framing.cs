// Stand-in for the game's servers: the wire framing, as the client's own code does it.
//
// A frame is [int32 LE length][4-byte key header][length-4 bytes of RC4 ciphertext]; the length
// counts the key header and the body (RC4.EnCode, IOCPClient.recivedata, Protocolmodule.processprotocol).
// The plain body is [int16 packet id][fields]; frames from the client end with an extra 'E'
// (PacketWriter.getFlushedBuffer, IPacketStream.TCPEndWriteStream), which readers ignore.
// The key is recovered from the header with RC4.SwapKey, so the game's RC4 class does both ways.
using System;
using System.IO;
using System.Net.Sockets;

namespace GameServer
{
    /// <summary>One answer: the id (negative for an error) and the fields, written with the game's PacketWriter.</summary>
    public sealed class Ans : PacketWriter
    {
        public readonly short Id;

        public Ans(short id) { Id = id; }

        /// <summary>The game's error answer: -id and an int16 code (ProtocolModule reads a string after -988 only).</summary>
        public static Ans Error(short id, int code)
        {
            Ans a = new Ans((short)-Math.Abs((int)id));
            a.S(code);
            return a;
        }

        public Ans I(int v) { base.Write(v); return this; }
        public Ans S(int v) { base.Write((short)v); return this; }
        public Ans B(int v) { base.Write((byte)v); return this; }
        public Ans L(long v) { base.Write(v); return this; }
        public Ans F(float v) { base.Write(v); return this; }
        public Ans Bool(bool v) { base.Write(v); return this; }
        /// <summary>A string as PacketReader.readString reads it (byte length, UTF-16LE, two zero bytes).</summary>
        public Ans Str(string s) { writeString(s ?? string.Empty); return this; }
        /// <summary>A long string as IPacketStream.ReadUniLongString / PacketReader.readLongString read it (int16 length).</summary>
        public Ans LStr(string s) { writeStringLong(s ?? string.Empty); return this; }
        /// <summary>Exactly n bytes: the array, cut or padded with zeros.</summary>
        public Ans Raw(byte[] b, int n)
        {
            byte[] x = new byte[n];
            if (b != null) Buffer.BlockCopy(b, 0, x, 0, Math.Min(n, b.Length));
            base.Write(x);
            return this;
        }

        public byte[] Fields() { Flush(); return ((MemoryStream)BaseStream).ToArray(); }

        /// <summary>[id][fields] as plain bytes (no trailing 'E': the server's answers never had one).</summary>
        public byte[] Plain()
        {
            byte[] f = Fields();
            byte[] p = new byte[2 + f.Length];
            BitConverter.GetBytes(Id).CopyTo(p, 0);
            Buffer.BlockCopy(f, 0, p, 2, f.Length);
            return p;
        }
    }

    public static class Framing
    {
        /// <summary>Encrypts a plain body into one frame with the game's RC4 (key "1234", header SwapKey(key)).</summary>
        public static byte[] Frame(byte[] plain)
        {
            return new RC4().EnCode(plain);
        }

        static bool ReadExactly(Stream s, byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = s.Read(buf, got, count - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        /// <summary>Reads one frame and returns its plain body ([id][fields]['E']), or null at the end of the stream.</summary>
        public static byte[] ReadPlain(Stream s)
        {
            byte[] head = new byte[4];
            if (!ReadExactly(s, head, 4)) return null;
            int len = BitConverter.ToInt32(head, 0);
            if (len < 6 || len > 1 << 20) throw new IOException("bad frame length " + len);
            byte[] rest = new byte[len];
            if (!ReadExactly(s, rest, len)) return null;
            sbyte[] key = new sbyte[4];
            for (int i = 0; i < 4; i++) key[i] = (sbyte)rest[i];
            byte[] cipher = new byte[len - 4];
            Buffer.BlockCopy(rest, 4, cipher, 0, cipher.Length);
            return new RC4().DeCode(cipher, key);
        }

        public static void Send(Stream s, Ans a)
        {
            byte[] frame = Frame(a.Plain());
            s.Write(frame, 0, frame.Length);
            s.Flush();
        }

        /// <summary>The fields after the id (what the client's functors and the Req deserialize get).</summary>
        public static byte[] Body(byte[] plain)
        {
            byte[] b = new byte[plain.Length - 2];
            Buffer.BlockCopy(plain, 2, b, 0, b.Length);
            return b;
        }

        /// <summary>Reads a request with the game's own Req class.</summary>
        public static T Req<T>(byte[] body) where T : CProtocol, new()
        {
            T t = new T();
            t.deserialize(body);
            return t;
        }
    }
}
