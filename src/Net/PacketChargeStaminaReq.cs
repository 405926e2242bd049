/*
 * Requests a stamina charge: serialize writes the protocol id, then ChargeType and bRepeat as
 * single bytes, and deserialize reads the two bytes back in the same order.
 */
namespace Net
{
    public class PacketChargeStaminaReq : CProtocol
    {
		public byte ChargeType; // 0--1Step 1--2Step 2--3Step
		public byte bRepeat; // 반복 여부

        public PacketChargeStaminaReq() : base(PacketChargeStaminaReq.getid()){}
        public static short getid() { return 3068; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketChargeStaminaReq.getid());

            w.Write(ChargeType);
            // bRepeat follows ChargeType; swapping the two writes would swap their values on the
            // reading side.
            w.Write(bRepeat);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out ChargeType);
            r.Read(out bRepeat);
        }
    }
}
