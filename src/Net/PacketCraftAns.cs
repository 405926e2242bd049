/*
 * Answers a craft request with no fields: serialize writes only the protocol id, and deserialize
 * reads nothing from buff.
 */
namespace Net
{
    public class PacketCraftAns : CProtocol
    {
        public PacketCraftAns() : base(PacketCraftAns.getid()){}
        public static short getid() { return 3017; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCraftAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
