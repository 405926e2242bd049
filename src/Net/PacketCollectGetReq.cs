/*
 * Asks for collection data with a body that is only the protocol id; deserialize opens a reader on
 * buff and reads nothing from it.
 */
namespace Net
{
    public class PacketCollectGetReq : CProtocol
    {
        public PacketCollectGetReq() : base(PacketCollectGetReq.getid()){}
        public static short getid() { return 3093; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCollectGetReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
