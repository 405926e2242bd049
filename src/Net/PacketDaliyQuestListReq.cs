/*
 * Asks for the daily quest list with only the protocol id, which it shares with
 * PacketDaliyQuestListAns; deserialize reads nothing.
 */
namespace Net
{
    public class PacketDaliyQuestListReq : CProtocol
    {
        public PacketDaliyQuestListReq() : base(PacketDaliyQuestListReq.getid()){}
        public static short getid() { return 3117; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestListReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
