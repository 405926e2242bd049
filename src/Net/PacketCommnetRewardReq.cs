/*
 * Asks for the comment reward with no fields beyond the protocol id, which it shares with
 * PacketCommnetRewardAns; deserialize reads nothing.
 */
namespace Net
{
    public class PacketCommnetRewardReq : CProtocol
    {
        public PacketCommnetRewardReq() : base(PacketCommnetRewardReq.getid()){}
        public static short getid() { return 3089; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCommnetRewardReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
