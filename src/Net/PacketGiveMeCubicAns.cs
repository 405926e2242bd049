/*
 * Returns the resulting Cubic amount as one int after the protocol id, and deserialize reads it
 * back.
 */
namespace Net
{
    public class PacketGiveMeCubicAns : CProtocol
    {
		public int Cubic; //결과로 준 캐시.

        public PacketGiveMeCubicAns() : base(PacketGiveMeCubicAns.getid()){}
        public static short getid() { return 3999; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGiveMeCubicAns.getid());

            w.Write(Cubic);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Cubic);
        }
    }
}
