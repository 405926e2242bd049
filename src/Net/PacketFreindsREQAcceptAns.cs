/*
 * Answers a friend request accept with no fields: serialize writes only the protocol id, and
 * deserialize reads nothing.
 */
namespace Net
{
    public class PacketFreindsREQAcceptAns : CProtocol
    {
        public PacketFreindsREQAcceptAns() : base(PacketFreindsREQAcceptAns.getid()){}
        public static short getid() { return 3922; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQAcceptAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
