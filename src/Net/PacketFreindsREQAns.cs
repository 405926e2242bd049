/*
 * Answers a friend request with no fields: only the protocol id is written, and deserialize reads
 * nothing.
 */
namespace Net
{
    public class PacketFreindsREQAns : CProtocol
    {
        public PacketFreindsREQAns() : base(PacketFreindsREQAns.getid()){}
        public static short getid() { return 3920; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
