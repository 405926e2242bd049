/*
 * Reads one daily quest entry from a shared PacketReader in a fixed order: QuestCode, Job, Gold,
 * EXP, four Reward/RewardCnt pairs, then ReqLV.
 */
using Net;


namespace Net
{
	public class DaliyQuest : Quest
	{
		public byte Job;
		public short ReqLV;
		public int[] Reward = new int[4];
		public short[] RewardCnt = new short[4];

		public DaliyQuest(PacketReader r)
		{
			r.Read(out QuestCode);
			r.Read(out Job);
			r.Read(out Gold);
			r.Read(out EXP);
			for (int i = 0; i < 4; ++i)
			{
				r.Read(out Reward[i]);
				r.Read(out RewardCnt[i]);
			}
			r.Read(out ReqLV);
		}
	}
}
