/*
 * Answers the daily cubic reward request with no fields: serialize writes only the protocol id,
 * and deserialize reads nothing.
 */
namespace Net
{
    public class PacketDailyCubicRewardAns : CProtocol
    {
        public PacketDailyCubicRewardAns() : base(PacketDailyCubicRewardAns.getid()){}
        public static short getid() { return 3091; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDailyCubicRewardAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
