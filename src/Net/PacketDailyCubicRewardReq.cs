/*
 * Asks for the daily cubic reward: serialize writes the protocol id followed by ItemID as one int,
 * and the id is shared with PacketDailyCubicRewardAns.
 */
namespace Net
{
    public class PacketDailyCubicRewardReq : CProtocol
    {
		public int ItemID;

        public PacketDailyCubicRewardReq() : base(PacketDailyCubicRewardReq.getid()){}
        public static short getid() { return 3091; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDailyCubicRewardReq.getid());

            w.Write(ItemID);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
