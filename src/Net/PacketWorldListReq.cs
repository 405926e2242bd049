/*
 * Sends protocol id 1001 with an empty body: serialize writes only the id, and deserialize builds
 * a reader but takes nothing from it, so any bytes in the buffer are ignored.
 */
namespace Net
{
    public class PacketWorldListReq : CProtocol
    {
        public byte language_forchannel;
        public PacketWorldListReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 1001;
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
