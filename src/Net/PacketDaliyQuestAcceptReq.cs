/*
 * Accepts a daily quest by QuestCode, one int written after the protocol id and read back by
 * deserialize; its id matches PacketDaliyQuestAcceptAns.
 */
namespace Net
{
    public class PacketDaliyQuestAcceptReq : CProtocol
    {
		public int QuestCode;

        public PacketDaliyQuestAcceptReq() : base(PacketDaliyQuestAcceptReq.getid()){}
        public static short getid() { return 3118; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestAcceptReq.getid());

            w.Write(QuestCode);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out QuestCode);
        }
    }
}
