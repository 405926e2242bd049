/*
 * Carries the account's state on world login under protocol id 3001, the id PacketWorldLoginReq
 * also uses. serialize and deserialize follow the same field order, with the three byte buffers
 * placed between LoginDay and LoginType. Clan level is decoded through the ClanLV property, so the
 * setter's tracking check runs while a packet is being read. After RpReward is read, a test flag
 * can replace its value before the last field is read.
 */
namespace Net
{
    public class PacketWorldLoginAns : CProtocol
    {
        public int                  AccountIDX;
        public string               NickName;
        /// <summary>
        /// This is the public backing field for ClanLV, and writing to it directly skips the
        /// level-up tracking in the setter.
        /// </summary>
        public short                m_ClanLV;
        public short                ClanLV
        {
            get { return m_ClanLV; }
            // Tracking fires only on the exact single steps from 29 to 30 and from 34 to 35.
            // Setting 28 and then 30 tracks nothing, while setting 29 and then 30 calls
            // Tracking.ClaneLVUp(30).
            set
            {
                // 유저 클랜 레벨 30, 35가될때 트래킹 추가
                if (m_ClanLV == 29 && value == 30)
                {
                    Tracking.ClaneLVUp(value);
                }
                else
                {
                    if (m_ClanLV == 34 && value == 35)
                    {
                        Tracking.ClaneLVUp(value);
                    }
                }
                // The value is stored after the checks because they compare the old level in
                // m_ClanLV with the new value. Storing it first would make both conditions compare
                // against the new level, and they would never match.
                m_ClanLV = value;
            }
        }
        public int                  ClanExp;
        public int                  Cash;
        public int                  Gold;
        public int                  Rpiont;
        public int                  Ppoint;
        public int                  Dpoint;
        public int                  Apoint;
        public int                  ap;
        public int                  Maxap;
        public int                  APTimeSec;
        public int                  bp;
        public int                  Maxbp;
        public int                  BPTimeSec;
        public int                  sp;
        public short                MaxInven;
        public short                MaxStorage;
        public short                MaxPartner;
        public int                  RankingPoint;
        public short                LastDay;
        public short                LoginDay;
        /// <summary>
        /// Each buffer's initial length fixes how many bytes deserialize reads for it: 100, 300 and
        /// 100 on a new instance.
        /// </summary>
        public byte[]               Daybuffer = new byte[100];
        public byte[]               Weekbuffer = new byte[100];
        public byte[]               Achievebuffer = new byte[300];
        public byte                 LoginType;
        public int                  RpReward;
        public byte                 isCheckVersion;

        public PacketWorldLoginAns()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3001;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(AccountIDX);
            writer.Write(NickName);
            writer.Write(ClanLV);
            writer.Write(ClanExp);
            writer.Write(Cash);
            writer.Write(Gold);
            writer.Write(Rpiont);
            writer.Write(Ppoint);
            writer.Write(Dpoint);
            writer.Write(Apoint);
            writer.Write(ap);
            writer.Write(Maxap);
            writer.Write(APTimeSec);
            writer.Write(bp);
            writer.Write(Maxbp);
            writer.Write(BPTimeSec);
            writer.Write(sp);
            writer.Write(MaxInven);
            writer.Write(MaxStorage);
            writer.Write(MaxPartner);
            writer.Write(RankingPoint);
            writer.Write(LastDay);
            writer.Write(LoginDay);
            // The buffers are written in the order Week, Achieve, Day, which differs from their
            // declaration order, and deserialize reads them in this same order.
            writer.Write(Weekbuffer);
            writer.Write(Achievebuffer);
            writer.Write(Daybuffer);
            writer.Write(LoginType);
            writer.Write(RpReward);
            writer.Write(isCheckVersion);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out AccountIDX);
            reader.Read(out NickName);
            {
                short temp;
                reader.Read(out temp);
                // Going through the setter matters only for a reused object. A new packet holds 0,
                // so reading 30 tracks nothing, but if this instance last held 29, reading 30
                // calls the tracker.
                ClanLV = temp;
            }
            reader.Read(out ClanExp);
            reader.Read(out Cash);
            reader.Read(out Gold);
            reader.Read(out Rpiont);
            reader.Read(out Ppoint);
            reader.Read(out Dpoint);
            reader.Read(out Apoint);
            reader.Read(out ap);
            reader.Read(out Maxap);
            reader.Read(out APTimeSec);
            reader.Read(out bp);
            reader.Read(out Maxbp);
            reader.Read(out BPTimeSec);
            reader.Read(out sp);
            reader.Read(out MaxInven);
            reader.Read(out MaxStorage);
            reader.Read(out MaxPartner);
            reader.Read(out RankingPoint);
            reader.Read(out LastDay);
            reader.Read(out LoginDay);
            Weekbuffer = reader.ReadBytes(Weekbuffer.Length);
            Achievebuffer = reader.ReadBytes(Achievebuffer.Length);
            Daybuffer = reader.ReadBytes(Daybuffer.Length);
            reader.Read(out LoginType);
            reader.Read(out RpReward);
            // RpReward is still read from the stream before it is overridden with 99999, which
            // keeps the reader positioned for isCheckVersion.
            if( TestManager.Instance.m_IsCommentTest)
            {
                RpReward = 99999;
            }
            reader.Read(out isCheckVersion);
        }
    }
}
