/*
 * Claims a daily quest reward by QuestCode, one int after the protocol id, which deserialize reads
 * back; the id equals that of PacketDaliyQuestRewardAns.
 */
namespace Net
{
    public class PacketDaliyQuestRewardReq : CProtocol
    {
		public int QuestCode;

        public PacketDaliyQuestRewardReq() : base(PacketDaliyQuestRewardReq.getid()){}
        public static short getid() { return 3119; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestRewardReq.getid());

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
