/*
 * Carries the cash-shop item list answer under id 3012: one category byte, then a short count,
 * then that many CashSaleList entries. Each entry writes itself to, and reads itself from, the
 * same PacketWriter or PacketReader.
 */
using UnityEngine;

namespace Net
{
	public class PacketCashMarketListAns : CProtocol
	{
		public static short getid() {return 3012;}

        public byte Type;       // 1 신규상품 2 인기상품 3 할인상품 4 남성의상 5 여성의상 6 잡화 7 캐시아이템

        public CashSaleList[] CashSaleItem;

		public PacketCashMarketListAns()
			: base()
		{
		}


		public override byte[] serialize(out int length)
		{
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            writer.Write(Type);
            
            // The count is cast to short, so the list must stay at or under 32767 entries for the
            // reader's count to match what follows.
            writer.Write((short)this.CashSaleItem.Length);
            foreach (CashSaleList temp in this.CashSaleItem)
            {
                temp.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out Type);

            short CashSaleItemLength;
            reader.Read(out CashSaleItemLength);
            // A count of zero gives an empty array and skips the loop. A negative count makes this
            // allocation throw.
            CashSaleItem = new CashSaleList[CashSaleItemLength];
            for (int i = 0; i < CashSaleItemLength; i++)
            {
                CashSaleItem[i] = new CashSaleList(reader);
            }
        }
	}
}
