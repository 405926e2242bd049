/*
 * Asks for the friend request list with only the protocol id, shared with PacketFreindsREQListAns;
 * deserialize reads nothing.
 */
namespace Net
{
    public class PacketFreindsREQListReq : CProtocol
    {
        public PacketFreindsREQListReq() : base(PacketFreindsREQListReq.getid()){}
        public static short getid() { return 3921; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQListReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
