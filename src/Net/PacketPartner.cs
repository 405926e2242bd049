/*
 * Defines the partner message pairs: list, info, skill level up, item equip, delete, equip to a
 * character, and EQ list. Each class writes its id through writeProtocol and then its fields in
 * declaration order, and deserialize reads fields in that same order. Paired request and answer
 * classes share one id. List answers use a short count followed by elements that serialize into
 * the shared writer or are constructed from the shared reader. PacketPartnerInfoAns is the large
 * stat record, and its Copy method moves every declared field from another instance.
 */
namespace Net
{
    /// <summary>
    /// List request keyed by an int CharacterIDX, its only payload field.
    /// </summary>
    public class PacketPartnerGetListReq : CProtocol
    {
        public int CharacterIDX;

        public PacketPartnerGetListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3027;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CharacterIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
            return;
        }
    }

    /// <summary>
    /// List answer whose PartnerInfo elements follow a short count.
    /// </summary>
    public class PacketPartnerGetListAns : CProtocol
    {
        public PartnerInfo[] arrPartnerInfo;

        public PacketPartnerGetListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3027;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // arrPartnerInfo must be non-null and at most 32767 long to round-trip; 32768 entries
            // would be written as -32768, and deserialize would then fail to allocate the array.
            writer.Write((short)arrPartnerInfo.Length);
            foreach (PartnerInfo item in arrPartnerInfo)
            {
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            short arrayCount;   // 파트너 개수
            reader.Read(out arrayCount);
            // A count of 0 gives an empty array; otherwise elements are built one by one from the
            // same reader.
            arrPartnerInfo = new PartnerInfo[arrayCount];
            for (int i = 0; i < arrayCount; ++i)
            {
                arrPartnerInfo[i] = new PartnerInfo(reader);
            }
        }
    }

    /// <summary>
    /// Info request pairing an int CharacterIDX with a long PartnerIDX, written and read in that
    /// order.
    /// </summary>
    public class PacketPartnerInfoReq : CProtocol
    {
        public int CharacterIDX;
        public long PartnerIDX;

        public PacketPartnerInfoReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3030;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CharacterIDX);
            writer.Write(PartnerIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
            reader.Read(out PartnerIDX);
        }
    }

    /// <summary>
    /// Stat answer with 47 int fields and one long PIDX. The wire layout is the declaration order,
    /// so inserting a field anywhere shifts every field after it.
    /// </summary>
    public class PacketPartnerInfoAns : CProtocol
    {
        public int Atk;
        public int Def;
        public int Str;
        public int Dex;
        public int Vit;
        public int Int;
        public int AllStat;
        public int Cri;
        public int CriAtk;
        public int Dodge;
        public int AtkDelay;
        public int Fre;
        public int Ire;
        public int Tre;
        public int Pre;
        public int Hre;
        public int Dre;
        public int Allre;
        public int MoveSpeed;
        public int ExpUp;
        public int GoldUp;
        public int BossAtk;
        public int LifeArb;
        public int AtkSpeed;
        public int KnockDist;
        public int DownPW;
        public int Wgt;
        public int BlowChance;
        public int StunP;
        public int KnocP;
        public int PoisP;
        public int PearP;
        public int HP;
        public int CriDef;
        public int CoolDown;
        public int PerStr;
        public int PerDex;
        public int PerInt;
        public int PerVit;
        public int PerAtk;
        public int PerDef;
        public int BossDef;
        public int PotionUp;
        public int Recovery;
        public int PCAtk;
        public int PCDef;
        public int IgnoreDef;
        public long PIDX;

        public PacketPartnerInfoAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3030;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // Every stat except PIDX is an int, so swapping two writes here, or two reads in
            // deserialize, would not break parsing. It would silently exchange the two stats, so
            // keep both lists in identical order.
            writer.Write(Atk);
            writer.Write(Def);
            writer.Write(Str);
            writer.Write(Dex);
            writer.Write(Vit);
            writer.Write(Int);
            writer.Write(AllStat);
            writer.Write(Cri);
            writer.Write(CriAtk);
            writer.Write(Dodge);
            writer.Write(AtkDelay);
            writer.Write(Fre);
            writer.Write(Ire);
            writer.Write(Tre);
            writer.Write(Pre);
            writer.Write(Hre);
            writer.Write(Dre);
            writer.Write(Allre);
            writer.Write(MoveSpeed);
            writer.Write(ExpUp);
            writer.Write(GoldUp);
            writer.Write(BossAtk);
            writer.Write(LifeArb);
            writer.Write(AtkSpeed);
            writer.Write(KnockDist);
            writer.Write(DownPW);
            writer.Write(Wgt);
            writer.Write(BlowChance);
            writer.Write(StunP);
            writer.Write(KnocP);
            writer.Write(PoisP);
            writer.Write(PearP);
            writer.Write(HP);
            writer.Write(CriDef);
            writer.Write(CoolDown);
            writer.Write(PerStr);
            writer.Write(PerDex);
            writer.Write(PerInt);
            writer.Write(PerVit);
            writer.Write(PerAtk);
            writer.Write(PerDef);
            writer.Write(BossDef);
            writer.Write(PotionUp);
            writer.Write(Recovery);
            writer.Write(PCAtk);
            writer.Write(PCDef);
            writer.Write(IgnoreDef);
            // PIDX, the only long, is written after the 47 ints.
            writer.Write(PIDX);
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            // Reads start at Atk and follow the same sequence as the writes in serialize.
            reader.Read(out Atk);
            reader.Read(out Def);
            reader.Read(out Str);
            reader.Read(out Dex);
            reader.Read(out Vit);
            reader.Read(out Int);
            reader.Read(out AllStat);
            reader.Read(out Cri);
            reader.Read(out CriAtk);
            reader.Read(out Dodge);
            reader.Read(out AtkDelay);
            reader.Read(out Fre);
            reader.Read(out Ire);
            reader.Read(out Tre);
            reader.Read(out Pre);
            reader.Read(out Hre);
            reader.Read(out Dre);
            reader.Read(out Allre);
            reader.Read(out MoveSpeed);
            reader.Read(out ExpUp);
            reader.Read(out GoldUp);
            reader.Read(out BossAtk);
            reader.Read(out LifeArb);
            reader.Read(out AtkSpeed);
            reader.Read(out KnockDist);
            reader.Read(out DownPW);
            reader.Read(out Wgt);
            reader.Read(out BlowChance);
            reader.Read(out StunP);
            reader.Read(out KnocP);
            reader.Read(out PoisP);
            reader.Read(out PearP);
            reader.Read(out HP);
            reader.Read(out CriDef);
            reader.Read(out CoolDown);
            reader.Read(out PerStr);
            reader.Read(out PerDex);
            reader.Read(out PerInt);
            reader.Read(out PerVit);
            reader.Read(out PerAtk);
            reader.Read(out PerDef);
            reader.Read(out BossDef);
            reader.Read(out PotionUp);
            reader.Read(out Recovery);
            reader.Read(out PCAtk);
            reader.Read(out PCDef);
            reader.Read(out IgnoreDef);
        }

        /// <summary>
        /// Copies each of the 48 declared fields from source into this instance. Every field is an
        /// int or a long, so values are copied and the two instances share nothing afterwards. A
        /// null source throws at the first access.
        /// </summary>
        public void Copy(PacketPartnerInfoAns source)
        {
            Atk = source.Atk;
            Def = source.Def;
            Str = source.Str;
            Dex = source.Dex;
            Vit = source.Vit;
            Int = source.Int;
            AllStat = source.AllStat;
            Cri = source.Cri;
            CriAtk = source.CriAtk;
            Dodge = source.Dodge;
            AtkDelay = source.AtkDelay;
            Fre = source.Fre;
            Ire = source.Ire;
            Tre = source.Tre;
            Pre = source.Pre;
            Hre = source.Hre;
            Dre = source.Dre;
            Allre = source.Allre;
            MoveSpeed = source.MoveSpeed;
            ExpUp = source.ExpUp;
            GoldUp = source.GoldUp;
            BossAtk = source.BossAtk;
            LifeArb = source.LifeArb;
            AtkSpeed = source.AtkSpeed;
            KnockDist = source.KnockDist;
            DownPW = source.DownPW;
            Wgt = source.Wgt;
            BlowChance = source.BlowChance;
            StunP = source.StunP;
            KnocP = source.KnocP;
            PoisP = source.PoisP;
            PearP = source.PearP;
            HP = source.HP;
            CriDef = source.CriDef;
            CoolDown = source.CoolDown;
            PerStr = source.PerStr;
            PerDex = source.PerDex;
            PerInt = source.PerInt;
            PerVit = source.PerVit;
            PerAtk = source.PerAtk;
            PerDef = source.PerDef;
            BossDef = source.BossDef;
            PotionUp = source.PotionUp;
            Recovery = source.Recovery;
            PCAtk = source.PCAtk;
            PCDef = source.PCDef;
            IgnoreDef = source.IgnoreDef;
            PIDX = source.PIDX;
        }
    }

    /// <summary>
    /// Skill level-up request naming the partner by a long PartnerIDX and the skill by a byte
    /// SkillPosition.
    /// </summary>
    public class PacketPartnerSkillLvUpReq : CProtocol
    {
        public long PartnerIDX;
        public byte SkillPosition;

        public PacketPartnerSkillLvUpReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3114;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PartnerIDX);
            writer.Write(SkillPosition);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PartnerIDX);
            reader.Read(out SkillPosition);
        }
    }

    /// <summary>
    /// Answer echoing PartnerIDX and SkillPosition, then SkillLV as a short and Gold as an int; the
    /// four widths must line up between serialize and deserialize.
    /// </summary>
    public class PacketPartnerSkillLvUpAns : CProtocol
    {
        public long PartnerIDX;
        public byte SkillPosition;
        public short SkillLV;
        public int Gold;

        public PacketPartnerSkillLvUpAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3114;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PartnerIDX);
            writer.Write(SkillPosition);
            writer.Write(SkillLV);
            writer.Write(Gold);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PartnerIDX);
            reader.Read(out SkillPosition);
            reader.Read(out SkillLV);
            reader.Read(out Gold);
        }
    }

    /// <summary>
    /// Item equip request: long PartnerIDX, byte Eqpart, long EQItemIDX, in that order on the wire.
    /// </summary>
    public class PacketPartnerItemEQReq : CProtocol
    {
        public long PartnerIDX;
        public byte Eqpart;
        public long EQItemIDX;

        public PacketPartnerItemEQReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3073;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PartnerIDX);
            writer.Write(Eqpart);
            writer.Write(EQItemIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PartnerIDX);
            reader.Read(out Eqpart);
            reader.Read(out EQItemIDX);
        }
    }

    /// <summary>
    /// Empty answer that shares id 3073 with PacketPartnerItemEQReq.
    /// </summary>
    public class PacketPartnerItemEQAns : CProtocol
    {
        public PacketPartnerItemEQAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3073;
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

    /// <summary>
    /// Delete request carrying one long PartnerIDX.
    /// </summary>
    public class PacketPartnerDelReq : CProtocol
    {
        public long PartnerIDX;

        public PacketPartnerDelReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3029;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PartnerIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PartnerIDX);
        }
    }

    /// <summary>
    /// Delete answer carrying one int, Gold.
    /// </summary>
    public class PacketPartnerDelAns : CProtocol
    {
        public int Gold;

        public PacketPartnerDelAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3029;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(Gold);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out Gold);
        }
    }

    /// <summary>
    /// Equip request: an int CharacterIDX, a byte EQPosition, then a long EquipPartnerCode. Because
    /// the widths are mixed, reordering these fields changes every offset after the first.
    /// </summary>
    public class PacketPartnerEquipReq : CProtocol
    {
        public int CharacterIDX;        // 장착을 요청하는 WSID
        public byte EQPosition;     //0 Sword 1 Armor
        public long EquipPartnerCode;

        public PacketPartnerEquipReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3028;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CharacterIDX);
            writer.Write(EQPosition);
            writer.Write(EquipPartnerCode);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
            reader.Read(out EQPosition);
            reader.Read(out EquipPartnerCode);
        }
    }

    /// <summary>
    /// Empty answer that shares id 3028 with PacketPartnerEquipReq.
    /// </summary>
    public class PacketPartnerEquipAns : CProtocol
    {
        public PacketPartnerEquipAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3028;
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

    /// <summary>
    /// EQ list request for one partner, given by a long PartnerIDX.
    /// </summary>
    public class PacketPartnerEQListReq : CProtocol
    {
        public long PartnerIDX;

        public PacketPartnerEQListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3074;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(PartnerIDX);
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out PartnerIDX);
        }
    }

    /// <summary>
    /// EQ list answer using the same short-count-then-elements layout as the other list answers.
    /// </summary>
    public class PacketPartnerEQListAns : CProtocol
    {
        public PartnerEQList[] partnereqlist;

        public PacketPartnerEQListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3074;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // partnereqlist must be non-null before serialize; an empty array writes a count of 0
            // and no elements.
            writer.Write((short)partnereqlist.Length);
            foreach (PartnerEQList item in partnereqlist)
            {
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            short arrayCount;
            reader.Read(out arrayCount);
            partnereqlist = new PartnerEQList[arrayCount];
            for (int i = 0; i < arrayCount; ++i)
            {
                // Each PartnerEQList consumes its own fields from the shared reader, in array
                // order.
                partnereqlist[i] = new PartnerEQList(reader);
            }
        }
    }
}
