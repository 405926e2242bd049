/*
 * Carries the cash event exchange under id 3090. The request sends an action type and an item id.
 * The answer returns a counted list of int codes, followed by day, reward, double-cubic flag and
 * two item ids. In the answer, Cnt rather than the array length decides how many codes go on the
 * wire, and the reader rebuilds Code to exactly that size.
 */
using UnityEngine;

namespace Net
{
	public class PacketCashEventAns : CProtocol
	{
		public static short getid() {return 3090;}

        public short Cnt ;
        public int[] Code;
        public int PastDay;
        public byte DailyReward;

        public byte LastGetDay;
        public byte bDoubleCubic;

        public int iItemID;
        public int curItemID;

		public PacketCashEventAns()
			: base()
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            writer.Write(Cnt);
            // Cnt, not Code.Length, drives this loop. Code must hold at least Cnt entries or
            // indexing throws, and any entries beyond Cnt are not sent.
            for (int i = 0; i < Cnt; i++)
            {
                writer.Write(Code[i]);
            }
            writer.Write(PastDay);
            writer.Write(DailyReward);
            writer.Write(LastGetDay);

            writer.Write(bDoubleCubic);
            writer.Write(iItemID);
            writer.Write(curItemID);

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
            reader.Read(out Cnt);
            // Code is rebuilt to exactly Cnt entries, so after a read Code.Length equals Cnt; a
            // negative Cnt makes this allocation throw.
            Code = new int[Cnt];
            for (int i = 0; i < Cnt; i++)
            {
                reader.Read(out Code[i]);
            }
            reader.Read(out PastDay);
            reader.Read(out DailyReward);

            reader.Read(out LastGetDay);

            reader.Read(out bDoubleCubic);
            reader.Read(out iItemID);
            reader.Read(out curItemID);
		}
	}

	public class PacketCashEventReq : CProtocol
	{
		public static short getid() {return 3090;}

        public byte Type;       //1:구매 , 2: 출석 체크 , 3: DailyReward 요청, 4: DailyReward 구매 5:큐빅 획득
        /// <summary>
        /// ItemID is always written, even for non-purchase types, so the body is always one byte
        /// plus one int.
        /// </summary>
        public int ItemID;      //구매일경우만,

        public PacketCashEventReq()
			: base(PacketCashEventReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            writer.Write(Type);
            // The reader expects the int after the type byte whatever the type, so this write
            // cannot be skipped for non-purchase requests.
            writer.Write(ItemID);
			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);

            reader.Read(out Type);
            reader.Read(out ItemID);

		}
	}
}
