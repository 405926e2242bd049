/*
 * Receives a daily quest reward: Exp, Gold, ClanLv (a short), ClanExp, then four reward pairs.
 */
namespace Net
{
    public class PacketDaliyQuestRewardAns : CProtocol
    {
		public int Exp;
		public int Gold;
		public short ClanLv;
		public int ClanExp;
		public int[] Reward = new int[4];
		public short[] RewardCnt = new short[4];

        public PacketDaliyQuestRewardAns() : base(PacketDaliyQuestRewardAns.getid()){}
        public static short getid() { return 3119; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketDaliyQuestRewardAns.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Exp);

            r.Read(out Gold);

            r.Read(out ClanLv);

            r.Read(out ClanExp);

            // Each step reads an int into Reward[i] and then a short into RewardCnt[i], so the
            // pairs sit interleaved on the wire; the length-4 arrays are filled in place.
            for (int i = 0; i < 4; ++i)
            {
                r.Read(out Reward[i]);
                r.Read(out RewardCnt[i]);
            }
        }
    }
}
