/*
 * Sends protocol id 3002 with no body, matching PacketWorldLogoutAns. serialize emits only the id,
 * and deserialize reads nothing, so any extra bytes in the buffer are ignored.
 */
namespace Net
{
    public class PacketWorldLogoutReq : CProtocol
    {
        public PacketWorldLogoutReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3002;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
        }
    }
}
