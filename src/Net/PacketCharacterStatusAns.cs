/*
 * Carries a character's full stat block as 47 int fields. serialize writes the protocol id from
 * getid and then every field in declaration order. deserialize reads the same fields back in that
 * same order, without reading an id. The two lists must stay in lockstep: the reader has no field
 * tags, so a value added, removed or moved on one side shifts every later field on the other.
 */
namespace Net
{
    public class PacketCharacterStatusAns : CProtocol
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

        public PacketCharacterStatusAns() : base(PacketCharacterStatusAns.getid()){}
        /// <summary>
        /// Shares its id value with PacketCharacterStatusReq, so the id alone does not tell these
        /// two classes apart.
        /// </summary>
        public static short getid() { return 3022; }

        /// <summary>
        /// Builds the packet in a fresh PacketWriter and returns the buffer through
        /// getFlushedBuffer, with its byte count in length.
        /// </summary>
        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCharacterStatusAns.getid());
            w.Write(Atk);

            w.Write(Def);

            w.Write(Str);

            w.Write(Dex);

            w.Write(Vit);

            w.Write(Int);

            w.Write(AllStat);

            w.Write(Cri);

            w.Write(CriAtk);

            w.Write(Dodge);

            w.Write(AtkDelay);

            // Fre through BossAtk follow AtkDelay with no gaps, and the block in deserialize
            // mirrors this one line for line.
            w.Write(Fre);
            w.Write(Ire);
            w.Write(Tre);
            w.Write(Pre);
            w.Write(Hre);
            w.Write(Dre);
            w.Write(Allre);
            w.Write(MoveSpeed);
            w.Write(ExpUp);
            w.Write(GoldUp);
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

            // Example: if HP were written before PearP here but read after it in deserialize, the
            // reader would put HP's value into PearP and PearP's into HP, and no error would be
            // raised because both are ints.
            w.Write(HP);

            w.Write(CriDef);
            w.Write(CoolDown);
            w.Write(PerStr);
            w.Write(PerDex);
            w.Write(PerInt);
            w.Write(PerVit);
            w.Write(PerAtk);
            w.Write(PerDef);
            w.Write(BossDef);
            w.Write(PotionUp);
            w.Write(Recovery);
            w.Write(PCAtk);
            w.Write(PCDef);
            w.Write(IgnoreDef);

            return w.getFlushedBuffer(out length);
        }

        /// <summary>
        /// Fills the fields from buff with a fresh PacketReader; each Read takes the next value, so
        /// the order of these calls is the wire format.
        /// </summary>
        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Atk);

            r.Read(out Def);

            r.Read(out Str);

            r.Read(out Dex);

            r.Read(out Vit);

            r.Read(out Int);

            r.Read(out AllStat);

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
            r.Read(out Allre);
            r.Read(out MoveSpeed);
            r.Read(out ExpUp);
            r.Read(out GoldUp);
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
            r.Read(out PerStr);
            r.Read(out PerDex);
            r.Read(out PerInt);
            r.Read(out PerVit);
            r.Read(out PerAtk);
            r.Read(out PerDef);
            r.Read(out BossDef);
            r.Read(out PotionUp);
            r.Read(out Recovery);
            r.Read(out PCAtk);
            r.Read(out PCDef);
            // IgnoreDef is the last value read, and anything past it in buff is left unread.
            r.Read(out IgnoreDef);
        }
    }
}
