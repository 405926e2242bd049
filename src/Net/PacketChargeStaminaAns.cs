/*
 * Holds the result of a stamina charge; deserialize reads TypeStamina, Cubic, JackPotMul,
 * JackPotGetGold and TotalJackPotScore as five ints, in that order.
 */
namespace Net
{
    public class PacketChargeStaminaAns : CProtocol
    {
		public int TypeStamina; //스테미너 종류
		public int Cubic; //큐빅
		public int JackPotMul; //잭팟 배수(1, 2, 3)
        public int JackPotGetGold; //받은 골드
        public int TotalJackPotScore; //현제 보유한 잭팟 스코어

        public PacketChargeStaminaAns() : base(PacketChargeStaminaAns.getid()){}
        public static short getid() { return 3068; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketChargeStaminaAns.getid());

            w.Write(TypeStamina);

            w.Write(Cubic);

            return w.getFlushedBuffer(out length);
        }

        /// <summary>
        /// Each Read takes the next int from buff, so the jackpot fields only hold the right values
        /// if the sender placed them after Cubic in this same order.
        /// </summary>
        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out TypeStamina);

            r.Read(out Cubic);

            r.Read(out JackPotMul);

            r.Read(out JackPotGetGold);

            r.Read(out TotalJackPotScore);
        }
    }
}
