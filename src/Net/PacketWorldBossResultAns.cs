/*
 * Carries a single int, PPoint, in the answer for protocol id 3043, which is the same id
 * PacketWorldBossResultReq uses.
 */
namespace Net
{
    public class PacketWorldBossResultAns : CProtocol
    {
        public int                  PPoint;
        public PacketWorldBossResultAns()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3043;
        }
        /// <summary>
        /// The protocol id is written before PPoint, but deserialize reads only PPoint from the
        /// buffer it is given.
        /// </summary>
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PPoint);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PPoint);
        }
    }
}
