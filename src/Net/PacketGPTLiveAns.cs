/*
 * Answers the id 999 exchange with no fields: serialize writes only the protocol id, and
 * deserialize reads nothing from buff.
 */
namespace Net
{
    public class PacketGPTLiveAns : CProtocol
    {
        public PacketGPTLiveAns() : base(PacketGPTLiveAns.getid()){}
        public static short getid() { return 999; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGPTLiveAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
