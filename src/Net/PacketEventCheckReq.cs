/*
 * Asks for event state with a body that is only the protocol id, shared with PacketEventCheckAns;
 * deserialize reads nothing.
 */
namespace Net
{
    public class PacketEventCheckReq : CProtocol
    {
        public PacketEventCheckReq() : base(PacketEventCheckReq.getid()){}
        public static short getid() { return 3094; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketEventCheckReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
