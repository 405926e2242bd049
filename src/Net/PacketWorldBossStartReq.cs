/*
 * Sends one boss index under protocol id 3042, the id that PacketWorldBossStartAns also returns
 * from getid.
 */
namespace Net
{
    public class PacketWorldBossStartReq : CProtocol
    {
        public int                  BossIDX;
        public PacketWorldBossStartReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3042;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            // The id comes before BossIDX on the wire, and deserialize reads only BossIDX back
            // from the buffer it is given.
            writer.writeProtocol(getid());
            writer.Write(BossIDX);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out BossIDX);
        }
    }
}
