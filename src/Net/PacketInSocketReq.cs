/*
 * Requests a socket change on an item: CharacterIDX, SocketPos, Type, MainIIDX, MainPosition and
 * GemIIDX are written after the protocol id and read back in that order.
 */
using System;


namespace Net
{
    public class PacketInSocketReq : CProtocol
    {
		public int CharacterIDX; //사용하는 캐릭터 인덱스
		public byte SocketPos; //소켓 위치
		public byte Type; //Type 0 ? 보석탈착 : 보석장착
		public long MainIIDX; //착용 아이템 인덱스
		public byte MainPosition; //착용 아이템 이큅먼트 포지션
		public long GemIIDX; //보석 아이템 인덱스

        public PacketInSocketReq() : base(PacketInSocketReq.getid()){}
        public static short getid() { return 3018; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketInSocketReq.getid());

            w.Write(CharacterIDX);

            w.Write(SocketPos);

            w.Write(Type);

            // The fields have different widths (int, byte, byte, long, byte, long). Both sides
            // must use the same types as well as the same order, or every later value lands at the
            // wrong offset.
            w.Write(MainIIDX);

            w.Write(MainPosition);
            w.Write(GemIIDX);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out CharacterIDX);

            r.Read(out SocketPos);

            r.Read(out Type);

            r.Read(out MainIIDX);

            r.Read(out MainPosition);

            r.Read(out GemIIDX);

        }
    }
}
