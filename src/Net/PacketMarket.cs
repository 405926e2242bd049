/*
 * Defines the market list and buy message pairs; each serializes its id and then its fields in
 * order through PacketWriter, and reads them back in the same order. The list answer pairs a byte
 * Type with a short-counted array of SaleList entries, and the buy answer returns two ints, Gold
 * and Cash.
 */
using System;

namespace Net
{
    /// <summary>
    /// List request whose only payload is the byte Type.
    /// </summary>
    public class PacketMarketListReq : CProtocol
    {
        public byte Type;

        public PacketMarketListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3012;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(Type);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out Type);
            return;
        }
    }

    /// <summary>
    /// List answer; Type is written and read before the element count, so the two must keep that
    /// order.
    /// </summary>
    public class PacketMarketListAns : CProtocol
    {
        public byte Type;   // 0: 일반, 1: Dial
        public Net.SaleList[] SaleItem;

        public PacketMarketListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3012;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(Type);

            // Count is SaleItem.Length cast to short: SaleItem must be non-null, and past 32767
            // entries the count wraps negative.
            writer.Write((short)SaleItem.Length);
            foreach (var item in SaleItem)
            {
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out Type);

            short itemCnt;
            reader.Read(out itemCnt);
            // itemCnt of 0 yields an empty array, while a negative itemCnt throws when the array
            // is allocated.
            SaleItem = new Net.SaleList[itemCnt];
            for (int i = 0; i < itemCnt; ++i)
            {
                // Each SaleList takes its fields from the shared reader in turn.
                SaleItem[i] = new Net.SaleList(reader);
            }
        }
    }

    /// <summary>
    /// Buy request: an int MarketCode followed by a short count; changing either width needs
    /// serialize and deserialize updated together.
    /// </summary>
    public class PacketMarketBuyItemReq : CProtocol
    {
        public int MarketCode;  // Market.Code with WSID
        public short count;

        public PacketMarketBuyItemReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3013;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(MarketCode);
            writer.Write(count);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out MarketCode);
            reader.Read(out count);

            return;
        }
    }

    /// <summary>
    /// Buy answer carrying Gold then Cash as ints, read back in that order.
    /// </summary>
    public class PacketMarketBuyItemAns : CProtocol
    {
        public int Gold;
        public int Cash;

        public PacketMarketBuyItemAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3013;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(Gold);
            writer.Write(Cash);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out Gold);
            reader.Read(out Cash);

            return;
        }
    }
}
