/*
 * Acknowledges a collection update with no fields: serialize writes only the protocol id, and
 * deserialize opens a reader and reads nothing.
 */
namespace Net
{
    public class PacketCollectSetAns : CProtocol
    {
        public PacketCollectSetAns() : base(PacketCollectSetAns.getid()){}
        public static short getid() { return 3092; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCollectSetAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
