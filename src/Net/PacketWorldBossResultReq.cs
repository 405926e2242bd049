/*
 * Sends a boss index and a damage value under protocol id 3043, the same id that
 * PacketWorldBossResultAns returns from getid.
 */
namespace Net
{
    public class PacketWorldBossResultReq : CProtocol
    {
        public int                  BossIDX;
        public int                  Damage;
        public PacketWorldBossResultReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3043;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            // BossIDX goes before Damage, and deserialize reads them back in that order, so
            // reversing the order on one side would swap the two values.
            writer.Write(BossIDX);
            writer.Write(Damage);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out BossIDX);
            reader.Read(out Damage);
        }
    }
}
