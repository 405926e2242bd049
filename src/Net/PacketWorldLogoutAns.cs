/*
 * Answers protocol id 3002 with an empty body: serialize writes only the id, and deserialize
 * creates a reader over the buffer but reads no fields from it.
 */
namespace Net
{
    public class PacketWorldLogoutAns : CProtocol
    {
        public PacketWorldLogoutAns()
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
