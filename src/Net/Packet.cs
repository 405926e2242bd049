/*
 * Defines fixed-layout records that cross the network. Each has a reader constructor that pulls
 * its fields from a PacketReader and a serialize method that pushes the same fields, in the same
 * order, to a PacketWriter. No length or type tag is written per record, so the order and types of
 * the Read calls and Write calls are the whole format and must stay identical on both sides.
 * CHUserPetInfo nests a short-counted array of CHUserInfo records. CharacterBinaryData also
 * converts to and from PacketCharacterStatusAns, rescaling several stats by 100 on the way.
 */
using UnityEngine;
using Net;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

namespace Net
{
    #region Achieve

    /// <summary>
    /// Carries a single byte on the wire; the parameterless constructor leaves aaa at 0 until it is
    /// set.
    /// </summary>
    public class AchieveBuff
    {
        public byte aaa = 0;

        public AchieveBuff() { }

        public AchieveBuff(PacketReader r)
        {
            // Consumes exactly one byte, the same byte serialize writes.
            r.Read(out aaa);
        }

        public void serialize(PacketWriter w)
        {
            w.Write(aaa);
        }
    }

    /// <summary>
    /// Wire layout is int, byte, byte, int, byte, int, int, 19 bytes in all, and nothing marks
    /// where one field ends, so reading and writing must keep this field order.
    /// </summary>
    public class AchieveRewardList
    {
        public int Code = 0;
        public byte Achievetype = 0;
        public byte AlreadyRecive = 0;
        public int MaxValue = 0;
        public byte RewardType = 0;
        public int RewardValue = 0;
        public int RewardExp = 0;

        public AchieveRewardList() { }

        public AchieveRewardList(PacketReader r)
        {
            // Each Read overload is chosen by the out field's declared type, so changing a field's
            // type silently changes how many bytes are consumed here and written in serialize.
            r.Read(out Code);
            r.Read(out Achievetype);
            r.Read(out AlreadyRecive);
            r.Read(out MaxValue);
            r.Read(out RewardType);
            r.Read(out RewardValue);
            r.Read(out RewardExp);
        }

        public void serialize(PacketWriter w)
        {
            w.Write(Code);
            w.Write(Achievetype);
            w.Write(AlreadyRecive);
            w.Write(MaxValue);
            w.Write(RewardType);
            w.Write(RewardValue);
            w.Write(RewardExp);
        }
    }
    #endregion

    #region Skill

    /// <summary>
    /// Twelve bytes on the wire: int SkillCode, short ReqLV, short MaxLV, int Price.
    /// </summary>
    public class BuySkillList
    {
        public int SkillCode = 0;
        public short ReqLV = 0;
        public short MaxLV = 0;
        public int Price = 0;

        public BuySkillList() { }

        public BuySkillList(PacketReader r)
        {
            r.Read(out this.SkillCode);
            r.Read(out ReqLV);
            r.Read(out MaxLV);
            r.Read(out Price);
        }

        public void serialize(PacketWriter w)
        {
            w.Write(this.SkillCode);
            w.Write(ReqLV);
            w.Write(MaxLV);
            w.Write(Price);
        }
    }
    #endregion

    #region InvenItems
    /// <summary>
    /// One 43-byte item entry: byte EqPosition, long miIIx, int ItemCode, short ItemLV, four int
    /// options and three int sockets, read and written in that order.
    /// </summary>
    public class CHUserInfo
    {
        public byte EqPosition = 0;
        public long miIIx = 0;
        public int ItemCode = 0;
        public short ItemLV = 0;
        public int InOption1 = 0;
        public int InOption2 = 0;
        public int InOption3 = 0;
        public int InOption4 = 0;
        public int Socket1 = 0;
        public int Socket2 = 0;
        public int Socket3 = 0;

        public CHUserInfo() { }

        public CHUserInfo(PacketReader r)
        {
            r.Read(out EqPosition);
            r.Read(out miIIx);
            r.Read(out ItemCode);
            r.Read(out ItemLV);
            r.Read(out InOption1);
            r.Read(out InOption2);
            r.Read(out InOption3);
            r.Read(out InOption4);
            r.Read(out Socket1);
            r.Read(out Socket2);
            r.Read(out Socket3);
        }

        public void serialize(PacketWriter w)
        {
            w.Write(EqPosition);
            w.Write(miIIx);
            w.Write(ItemCode);
            w.Write(ItemLV);
            w.Write(InOption1);
            w.Write(InOption2);
            w.Write(InOption3);
            w.Write(InOption4);
            w.Write(Socket1);
            w.Write(Socket2);
            w.Write(Socket3);
        }
    }

    /// <summary>
    /// Variable-length record: a 17-byte header, then a short count and that many 43-byte
    /// CHUserInfo entries, so its size is 19 + 43 × count bytes; with 2 entries that is 105 bytes.
    /// </summary>
    public class CHUserPetInfo
    {
        public byte EqPosition = 0;
        public long PartnerIDX = 0;
        public int PartnerCode = 0;
        public short InchantLV = 0;
        public short MasteryLV = 0;

        /// <summary>
        /// Left null by the parameterless constructor; it must be assigned before serialize, which
        /// reads its Length.
        /// </summary>
        public CHUserInfo[] chuserinfo;

        public CHUserPetInfo() { }

        public CHUserPetInfo(PacketReader r)
        {
            r.Read(out EqPosition);
            r.Read(out PartnerIDX);
            r.Read(out PartnerCode);
            r.Read(out InchantLV);
            r.Read(out MasteryLV);

            // The count is a signed 16-bit value, and a negative count makes the array allocation
            // throw. Each entry then reads from the same reader in turn, so the reader ends
            // positioned right after the last entry.
            short MemberCount;
            r.Read(out MemberCount);
            chuserinfo = new CHUserInfo[MemberCount];
            for (int i = 0; i < MemberCount; i++)
            {
                chuserinfo[i] = new CHUserInfo(r);
            }
        }

        public void serialize(PacketWriter w)
        {
            w.Write(EqPosition); 
            w.Write(PartnerIDX);
            w.Write(PartnerCode);
            w.Write(InchantLV);
            w.Write(MasteryLV);

            // The length is narrowed to short, so more than 32767 entries would wrap and write a
            // count that no longer matches the entries that follow.
            w.Write((short)chuserinfo.Length);
            foreach (CHUserInfo hi in chuserinfo)
            {
                hi.serialize(w);
            }
        }
    }
    #endregion

    #region MarketCash
    /// <summary>
    /// Sixteen bytes on the wire: four ints in the order MarketCode, ItemCode, ItemEA, Price.
    /// </summary>
    public class CashSaleList
    {
        public int MarketCode = 0;
        public int ItemCode = 0;
        public int ItemEA = 0;
        public int Price = 0;

        public CashSaleList() { }

        public CashSaleList(PacketReader r)
        { 
            r.Read(out MarketCode);
            r.Read(out ItemCode);
            r.Read(out ItemEA);
            r.Read(out Price);
        }
          
        public void serialize(PacketWriter w)
        {
            w.Write(MarketCode);
            w.Write(ItemCode);
            w.Write(ItemEA);
            w.Write(Price);
        }
    }

    #endregion

    #region Character Binary Data
    /// <summary>
    /// Character stat block, 78 bytes when serialized: two ints, eight ushorts, six shorts, twelve
    /// ushorts, one uint and seven ushorts. version is not part of those bytes; it is supplied by
    /// whoever calls the reader constructor and only affects ToCharacterState.
    /// </summary>
    public class CharacterBinaryData
    {
        /// <summary>
        /// Stays 0 unless the PacketReader constructor sets it, so objects built from a job and
        /// level, or from PacketCharacterStatusAns, always take the lower-version branch in
        /// ToCharacterState.
        /// </summary>
        public int version = 0;

        public int Atk = 0;
        public int Def = 0;
        public ushort Str = 0;
        public ushort Dex = 0;
        public ushort Vit = 0;
        public ushort Int = 0;
        public ushort Cri = 0;
        public ushort CriAtk = 0;
        public ushort Dodge = 0;
        public ushort AtkDelay = 0;
        public short Fre = 0;
        public short Ire = 0;
        public short Tre = 0;
        public short Pre = 0;
        public short Hre = 0;
        public short Dre = 0;
        public ushort MoveSpeed = 0;
        public ushort BossAtk = 0;
        public ushort LifeArb = 0;
        public ushort AtkSpeed = 0;
        public ushort KnockDist = 0;
        public ushort DownPW = 0;
        public ushort Wgt = 0;
        public ushort BlowChance = 0;
        public ushort StunP = 0;
        public ushort KnocP = 0;
        public ushort PoisP = 0;
        public ushort PearP = 0;
        public uint HP = 0;
        public ushort CriDef = 0;
        public ushort CoolDown = 0;
        public ushort BossDef = 0;
        public ushort Recovery = 0;
        public ushort PCAtk = 0;
        public ushort PCDef = 0;
        public ushort IgnoreDef = 0;

        public CharacterBinaryData() { }

        /// <summary>
        /// Builds base stats from the job's CharStatusData at the given level, storing most of them
        /// multiplied by 100; if DataLoader returns null for the job, every field stays 0.
        /// </summary>
        public CharacterBinaryData(int job, int level)
        {
            CharStatusData charStat = DataLoader.m_CharStatusDataList.GetData( job );
            if ( charStat == null ) return;

            // Each core stat is the base ability plus the per-level increase times level,
            // truncated to ushort, then scaled by 100. For example, base 5, increase 2 and level
            // 10 give 5 + 20 = 25, stored as 2500. Compound assignment on ushort narrows without
            // error in unchecked arithmetic, so a pre-scale value above 655 wraps.
            Str = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Str];
            Str += (ushort)(charStat.StrengthIncPerLevel * level);
            Str *= 100;

            Dex = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Dex];
            Dex += (ushort)(charStat.AgilityIncPerLevel * level);
            Dex *= 100;

            Vit = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Vit];
            Vit += (ushort)(charStat.VitalityIncPerLevel * level);
            Vit *= 100;

            Int = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Int];
            Int += (ushort)(charStat.IntelligencIncPerLevel * level);
            Int *= 100;

            // MoveSpeed is a fixed 4 and is never scaled by 100, unlike the other fields set here;
            // Dodge is set to 0, so its later scaling leaves it 0.
            MoveSpeed = 4;
            KnockDist = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_KnockDist];
            DownPW = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_DownPW];
            Wgt = (ushort)charStat.Weight;
            Dodge = 0;
            BlowChance = (ushort)charStat.BlowChance;
            StunP = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_StunP];
            KnocP = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_KnocP];
            PoisP = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_PoisP];
            PearP = (ushort)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_PearP];
            Fre = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Fre];
            Ire = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Ire];
            Tre = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Tre];
            Pre = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Pre];
            Hre = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Hre];
            Dre = (short)charStat.Ability[(byte)eSTATUS_ABILITY_TYPE.eABL_Dre];
            // Scaling happens only after every raw value is assigned. The short resistances Fre
            // through Dre wrap if their raw value lies outside −327 to 327, since 327 × 100 is the
            // largest multiple that fits.
            KnockDist *= 100;
            DownPW *= 100;
            Wgt *= 100;
            Dodge *= 100;
            BlowChance *= 100;
            StunP *= 100;
            KnocP *= 100;
            PoisP *= 100;
            PearP *= 100;
            Fre *= 100;
            Ire *= 100;
            Tre *= 100;
            Pre *= 100;
            Hre *= 100;
            Dre *= 100;
        }

        /// <summary>
        /// Reads the 78-byte block in exactly the order serialize writes it, and records the
        /// caller's version, which the bytes themselves do not carry.
        /// </summary>
        public CharacterBinaryData(PacketReader r, int version)
        {
            this.version = version;

            r.Read(out Atk);
            r.Read(out Def);
            r.Read(out Str);
            r.Read(out Dex);
            r.Read(out Vit);
            r.Read(out Int);
            r.Read(out Cri);
            r.Read(out CriAtk);
            r.Read(out Dodge);
            r.Read(out AtkDelay);
            r.Read(out Fre);
            r.Read(out Ire);
            r.Read(out Tre);
            r.Read(out Pre);
            r.Read(out Hre);
            r.Read(out Dre);
            r.Read(out MoveSpeed);
            r.Read(out BossAtk);
            r.Read(out LifeArb);
            r.Read(out AtkSpeed);
            r.Read(out KnockDist);
            r.Read(out DownPW);
            r.Read(out Wgt);
            r.Read(out BlowChance);
            r.Read(out StunP);
            r.Read(out KnocP);
            r.Read(out PoisP);
            r.Read(out PearP);
            r.Read(out HP);
            r.Read(out CriDef);
            r.Read(out CoolDown);
            r.Read(out BossDef);
            r.Read(out Recovery);
            r.Read(out PCAtk);
            r.Read(out PCDef);
            r.Read(out IgnoreDef);
        }

        /// <summary>
        /// Converts a status answer into this form. The core stats have AllStat added and are then
        /// divided by 100, each of the six resistances gets Allre added, and the remaining fields
        /// are narrowing casts. A null argument leaves every field 0.
        /// </summary>
        public CharacterBinaryData( PacketCharacterStatusAns data )
        {
            if ( data == null ) return;

            Atk = data.Atk;
            Def = data.Def;
            // Example: Str 2550 with AllStat 50 gives 2600 / 100 = 26. The cast truncates the
            // float result, so 2575 would give 25. Cri, CriAtk and Dodge are also divided by 100
            // but get no AllStat.
            Str = (ushort)((data.Str+data.AllStat)/100f);
            Dex = (ushort)((data.Dex + data.AllStat) / 100f);
            Vit = (ushort)((data.Vit + data.AllStat) / 100f);
            Int = (ushort)((data.Int + data.AllStat) / 100f);
            Cri = (ushort)(data.Cri / 100f);
            CriAtk = (ushort)(data.CriAtk / 100f);
            Dodge = (ushort)(data.Dodge / 100f);
            AtkDelay = (ushort)data.AtkDelay;
            Fre = (short)(data.Fre+data.Allre);
            Ire = (short)(data.Ire + data.Allre);
            Tre = (short)(data.Tre + data.Allre);
            Pre = (short)(data.Pre + data.Allre);
            Hre = (short)(data.Hre + data.Allre);
            Dre = (short)(data.Dre + data.Allre);
            MoveSpeed = (ushort)data.MoveSpeed;
            BossAtk = (ushort)data.BossAtk;
            LifeArb = (ushort)data.LifeArb;
            AtkSpeed = (ushort)data.AtkSpeed;
            KnockDist = (ushort)data.KnockDist;
            DownPW = (ushort)data.DownPW;
            Wgt = (ushort)data.Wgt;
            BlowChance = (ushort)data.BlowChance;
            StunP = (ushort)data.StunP;
            KnocP = (ushort)data.KnocP;
            PoisP = (ushort)data.PoisP;
            PearP = (ushort)data.PearP;
            HP = (uint)data.HP;
            CriDef = (ushort)data.CriDef;
            CoolDown = (ushort)data.CoolDown;

            // Percentage bonuses are applied after the division above, so they act on the scaled
            // values and are in hundredths of a percent. Atk 1000 with PerAtk 250 adds 1000 × 250
            // / 10000 = 25, giving 1025; Str 26 with PerStr 500 adds 1.3, truncated to 1, giving
            // 27.
            Atk += (int)(Atk * data.PerAtk / 10000f);
            Def += (int)(Def * data.PerDef / 10000f);
            Str += (ushort)(Str * data.PerStr / 10000f);
            Dex += (ushort)(Dex * data.PerDex / 10000f);
            Vit += (ushort)(Vit * data.PerVit / 10000f);
            Int += (ushort)(Int * data.PerInt / 10000f);
            BossDef = (ushort)data.BossDef;
            Recovery = (ushort)data.Recovery;
            PCAtk = (ushort)data.PCAtk;
            PCDef = (ushort)data.PCDef;
            IgnoreDef = (ushort)data.IgnoreDef;
        }

        /// <summary>
        /// Builds a new PacketCharacterStatusAns from these fields. The seven core stats are
        /// multiplied back by 100 only when version is at least 12 and are otherwise copied as
        /// stored. AllStat, Allre and the Per fields are not set here, so their earlier
        /// contributions remain folded into the plain fields.
        /// </summary>
        public PacketCharacterStatusAns ToCharacterState()
        {
            PacketCharacterStatusAns data = new PacketCharacterStatusAns();
            data.Atk = this.Atk;
            data.Def = this.Def;
            // 버전 12부터 특성 정수로 전환
            if ( version >= 12 )
            {
                // Example: a stored Str of 26 becomes 2600; any remainder dropped by an earlier
                // division by 100 is not recovered.
                data.Str = Str * 100;
                data.Dex = Dex * 100;
                data.Vit = Vit * 100;
                data.Int = Int * 100;
                data.Cri = Cri * 100;
                data.CriAtk = CriAtk * 100;
                data.Dodge = Dodge * 100;
            }
            else
            {
                data.Str = Str;
                data.Dex = Dex;
                data.Vit = Vit;
                data.Int = Int;
                data.Cri = Cri;
                data.CriAtk = CriAtk;
                data.Dodge = Dodge;
            }
            data.AtkDelay = AtkDelay;
            data.Fre = Fre;
            data.Ire = Ire;
            data.Tre = Tre;
            data.Pre = Pre;
            data.Hre = Hre;
            data.Dre = Dre;
            data.MoveSpeed = MoveSpeed;
            data.BossAtk = BossAtk;
            data.LifeArb = LifeArb;
            data.AtkSpeed = AtkSpeed;
            data.KnockDist = KnockDist;
            data.DownPW = DownPW;
            data.Wgt = Wgt;
            data.BlowChance = BlowChance;
            data.StunP = StunP;
            data.KnocP = KnocP;
            data.PoisP = PoisP;
            data.PearP = PearP;
            // HP is narrowed from uint to int, so a stored value above int.MaxValue becomes
            // negative.
            data.HP = (int)HP;
            data.CriDef = CriDef;
            data.CoolDown = CoolDown;
            data.BossDef = BossDef;
            data.Recovery = Recovery;
            data.PCAtk = PCAtk;
            data.PCDef = PCDef;
            data.IgnoreDef = IgnoreDef;
            return data;
        }

        /// <summary>
        /// Writes the 78 bytes in the same order the reader constructor reads them; version is not
        /// written.
        /// </summary>
        public void serialize(PacketWriter w)
        {
            w.Write(Atk);
            w.Write(Def);
            w.Write(Str);
            w.Write(Dex);
            w.Write(Vit);
            w.Write(Int);
            w.Write(Cri);
            w.Write(CriAtk);
            w.Write(Dodge);
            w.Write(AtkDelay);
            w.Write(Fre);
            w.Write(Ire);
            w.Write(Tre);
            w.Write(Pre);
            w.Write(Hre);
            w.Write(Dre);
            w.Write(MoveSpeed);
            w.Write(BossAtk);
            w.Write(LifeArb);
            w.Write(AtkSpeed);
            w.Write(KnockDist);
            w.Write(DownPW);
            w.Write(Wgt);
            w.Write(BlowChance);
            w.Write(StunP);
            w.Write(KnocP);
            w.Write(PoisP);
            w.Write(PearP);
            w.Write(HP);
            w.Write(CriDef);
            w.Write(CoolDown);
            w.Write(BossDef);
            w.Write(Recovery);
            w.Write(PCAtk);
            w.Write(PCDef);
            w.Write(IgnoreDef);
        }

        /// <summary>
        /// Returns true at the first field that differs, or when data is null, and returns false
        /// only when all 36 wire fields match; version is not compared.
        /// </summary>
        public bool IsDiff( CharacterBinaryData data )
        {
            if ( data == null ) return true;

            if ( Atk != data.Atk ) return true ;
            if ( Def != data.Def ) return true ;
            if ( Str != data.Str ) return true ;
            if ( Dex != data.Dex ) return true ;
            if ( Vit != data.Vit ) return true ;
            if ( Int != data.Int ) return true ;
            if ( Cri != data.Cri ) return true ;
            if ( CriAtk != data.CriAtk ) return true ;
            if ( Dodge != data.Dodge ) return true ;
            if ( AtkDelay != data.AtkDelay ) return true ;
            if ( Fre != data.Fre ) return true ;
            if ( Ire != data.Ire ) return true ;
            if ( Tre != data.Tre ) return true ;
            if ( Pre != data.Pre ) return true ;
            if ( Hre != data.Hre ) return true ;
            if ( Dre != data.Dre ) return true ;
            if ( MoveSpeed != data.MoveSpeed ) return true ;
            if ( BossAtk != data.BossAtk ) return true ;
            if ( LifeArb != data.LifeArb ) return true ;
            if ( AtkSpeed != data.AtkSpeed ) return true ;
            if ( KnockDist != data.KnockDist ) return true ;
            if ( DownPW != data.DownPW ) return true ;
            if ( Wgt != data.Wgt ) return true ;
            if ( BlowChance != data.BlowChance ) return true ;
            if ( StunP != data.StunP ) return true ;
            if ( KnocP != data.KnocP ) return true ;
            if ( PoisP != data.PoisP ) return true ;
            if ( PearP != data.PearP ) return true ;
            if ( HP != data.HP ) return true ;
            if ( CriDef != data.CriDef ) return true ;
            if ( CoolDown != data.CoolDown ) return true ;
            if ( BossDef != data.BossDef ) return true ;
            if ( Recovery != data.Recovery ) return true ;
            if ( PCAtk != data.PCAtk ) return true ;
            if ( PCDef != data.PCDef ) return true ;
            if ( IgnoreDef != data.IgnoreDef ) return true ;
            return false;
        }
    }
    #endregion
}
