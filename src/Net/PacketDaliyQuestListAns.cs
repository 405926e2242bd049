/*
 * Receives the daily quest list: deserialize reads a short entry count, then RunCount, then that
 * many DaliyQuest entries, each built by its constructor from the same reader.
 */
namespace Net
{
    public class PacketDaliyQuestListAns : CProtocol
    {
		public short RunCount;

		public DaliyQuest[] dailyQuest;

        public PacketDaliyQuestListAns() : base(PacketDaliyQuestListAns.getid()){}
        public static short getid() { return 3117; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestListAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

			short __len;
			r.Read(out __len);
			r.Read(out RunCount);
			// A zero count gives an empty array, and a negative one makes this allocation throw.
			dailyQuest = new DaliyQuest[__len];
			for (int i = 0; i < __len; ++i)
				dailyQuest[i] = new DaliyQuest(r);

        }
    }
}
