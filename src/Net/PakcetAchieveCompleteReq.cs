/*
 * Sends one int, CompleteCode, under protocol id 3077, the same id that PakcetAchieveCompleteAns
 * returns. serialize writes the id and then the code, while deserialize reads only the code from
 * the buffer it receives.
 */
namespace Net
{
    public class PakcetAchieveCompleteReq : CProtocol
    {
        public int                  CompleteCode;
        public PakcetAchieveCompleteReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3077;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CompleteCode);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CompleteCode);
        }
    }
}
