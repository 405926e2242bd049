/*
 * Defines the payment receive pair sharing id 3901. The request has no payload; the answer holds
 * Ret and Cubic as ints plus the byte bFitstBuy, and its deserialize reads all three in that
 * order.
 */
namespace Net
{
    public class PacketPaymentRecvReq : CProtocol
    {
        public PacketPaymentRecvReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3901;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
        }
    }

    public class PacketPaymentRecvAns : CProtocol
    {
        public int Ret;
        public int Cubic;
        public byte bFitstBuy;

        public PacketPaymentRecvAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3901;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // Ret is written before Cubic, matching the order in which deserialize reads them.
            writer.Write(Ret);
            writer.Write(Cubic);
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out Ret);
            reader.Read(out Cubic);
			reader.Read(out bFitstBuy);
		}
    }
}
