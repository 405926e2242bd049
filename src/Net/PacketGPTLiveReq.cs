/*
 * Sends an empty packet with id 999, the same id PacketGPTLiveAns uses; deserialize reads nothing.
 */
namespace Net
{
    public class PacketGPTLiveReq : CProtocol
    {
        public PacketGPTLiveReq() : base(PacketGPTLiveReq.getid()){}
        public static short getid() { return 999; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGPTLiveReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
