/*
 * Carries clan level and experience plus the ap and bp triples under protocol id 3077, which it
 * shares with PakcetAchieveCompleteReq. The fields are written and read in declaration order: a
 * short followed by seven ints.
 */
namespace Net
{
    public class PakcetAchieveCompleteAns : CProtocol
    {
        /// <summary>
        /// Unlike ClanLV in PacketWorldLoginAns, ClanLev here is a plain field, so setting it never
        /// calls the level-up tracking.
        /// </summary>
        public short                ClanLev;
        public int                  ClanExp;
        public int                  ap;
        public int                  Maxap;
        public int                  APTimeSec;
        public int                  bp;
        public int                  Maxbp;
        public int                  BPTimeSec;
        public PakcetAchieveCompleteAns()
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
            writer.Write(ClanLev);
            writer.Write(ClanExp);
            // The fields from ap through BPTimeSec have the same names, types and order as the
            // matching run in PacketWorldLoginAns.
            writer.Write(ap);
            writer.Write(Maxap);
            writer.Write(APTimeSec);
            writer.Write(bp);
            writer.Write(Maxbp);
            writer.Write(BPTimeSec);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out ClanLev);
            reader.Read(out ClanExp);
            reader.Read(out ap);
            reader.Read(out Maxap);
            reader.Read(out APTimeSec);
            reader.Read(out bp);
            reader.Read(out Maxbp);
            reader.Read(out BPTimeSec);
        }
    }
}
