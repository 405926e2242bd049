/*
 * Answers a daily quest accept with no fields: serialize writes only the protocol id, and
 * deserialize opens a reader without reading from it.
 */
namespace Net
{
    public class PacketDaliyQuestAcceptAns : CProtocol
    {
        public PacketDaliyQuestAcceptAns() : base(PacketDaliyQuestAcceptAns.getid()){}
        public static short getid() { return 3118; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestAcceptAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
