/*
 * Sends a single type byte after the protocol id and reads it back in deserialize;
 * PacketGiveMeCubicAns carries the same id.
 */
namespace Net
{
    public class PacketGiveMeCubicReq : CProtocol
    {
		public byte type; // 1 일때 500 Cubic 증가 2일때  일정값 증가 무조건 테이블에 있는 값만 

        public PacketGiveMeCubicReq() : base(PacketGiveMeCubicReq.getid()){}
        public static short getid() { return 3999; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGiveMeCubicReq.getid());

            w.Write(type);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out type);
        }
    }
}
