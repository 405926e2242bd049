/*
 * Carries BP and BPTimeSec in the answer for protocol id 3042, which PacketWorldBossStartReq
 * shares. Both fields are ints and are read back in the order they are written.
 */
namespace Net
{
    public class PacketWorldBossStartAns : CProtocol
    {
        public int                  BP;
        public int                  BPTimeSec;
        public PacketWorldBossStartAns()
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
            // The protocol id is written first, but deserialize starts directly at BP and reads no
            // id.
            writer.writeProtocol(getid());
            writer.Write(BP);
            writer.Write(BPTimeSec);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out BP);
            reader.Read(out BPTimeSec);
        }
    }
}
