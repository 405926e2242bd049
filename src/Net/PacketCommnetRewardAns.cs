/*
 * Carries the Cash amount of a comment reward as one int after the protocol id, and deserialize
 * reads that int back; PacketCommnetRewardReq uses the same id.
 */
namespace Net
{
    public class PacketCommnetRewardAns : CProtocol
    {
		public int Cash; //받은 캐시.

        public PacketCommnetRewardAns() : base(PacketCommnetRewardAns.getid()){}
        public static short getid() { return 3089; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCommnetRewardAns.getid());

            w.Write(Cash);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Cash);
        }
    }
}
