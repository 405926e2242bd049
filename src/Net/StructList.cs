/*
 * Defines the record types that are nested inside packets. Each type reads itself from a
 * PacketReader in a constructor and writes itself with serialize in the same field order. The
 * parameterless constructors leave fields at their initializers or defaults, so callers can fill
 * them before writing. Two layouts vary: Quest adds ChargeCnt only for codes in the 8000s, which
 * also moves SpotQuest's timeLimit, and QuestPeerFriendList appends CoolTime after its base's
 * fields. The reader constructors read no id or length for the record itself and rely on the
 * reader's current position.
 */
namespace Net
{
    /// <summary>
    /// Twelve fields travel in declaration order: a long id, the int code, the short ItemLV, seven
    /// ints for InSock1 to InSock4 and Socket1 to Socket3, and then the shorts AccrueSuccessRate
    /// and EqPos.
    /// </summary>
    public class PartnerEQList
    {
        public long  id;
        public int   code;
        public short ItemLV;
        public int   InSock1;
        public int   InSock2;
        public int   InSock3;
        public int   InSock4;
        public int   Socket1;
        public int   Socket2;
        public int   Socket3;
        public short AccrueSuccessRate;
        public short EqPos;
        public PartnerEQList()
        {
        }
        /// <summary>
        /// Each Read advances the shared reader, so the caller must position it at this record's
        /// first value. The next record starts right after EqPos.
        /// </summary>
        public PartnerEQList(PacketReader r)
        {
            r.Read(out id);
            r.Read(out code);
            r.Read(out ItemLV);
            r.Read(out InSock1);
            r.Read(out InSock2);
            r.Read(out InSock3);
            r.Read(out InSock4);
            r.Read(out Socket1);
            r.Read(out Socket2);
            r.Read(out Socket3);
            r.Read(out AccrueSuccessRate);
            r.Read(out EqPos);
        }
        /// <summary>
        /// Writes the same twelve fields in the reader's order, so a value written here comes back
        /// into the same field.
        /// </summary>
        public void serialize(PacketWriter w)
        {
            w.Write(id);
            w.Write(code);
            w.Write(ItemLV);
            w.Write(InSock1);
            w.Write(InSock2);
            w.Write(InSock3);
            w.Write(InSock4);
            w.Write(Socket1);
            w.Write(Socket2);
            w.Write(Socket3);
            w.Write(AccrueSuccessRate);
            w.Write(EqPos);
        }
    }
    /// <summary>
    /// On the wire, EQPosition comes after the three skill levels, not after AccrueSuccessRate as
    /// the declarations suggest.
    /// </summary>
    public class PartnerInfo
    {
        public long  IDX;
        public int   Code;
        public short LV;
        public short AbilityLV;
        public int   AbilityExp;
        public short AccrueSuccessRate;
        public byte  EQPosition;
        /// <summary>
        /// The initializer runs before the reader constructor's body, so the read loop always sees
        /// three slots and consumes exactly three shorts.
        /// </summary>
        public short[] SkillLV = new short[3];
        public PartnerInfo()
        {
        }
        public PartnerInfo(PacketReader r)
        {
            r.Read(out IDX);
            r.Read(out Code);
            r.Read(out LV);
            r.Read(out AbilityLV);
            r.Read(out AbilityExp);
            r.Read(out AccrueSuccessRate);
            for (int i = 0; i < SkillLV.Length; ++i)
                r.Read(out SkillLV[i]);
            r.Read(out EQPosition);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(IDX);
            w.Write(Code);
            w.Write(LV);
            w.Write(AbilityLV);
            w.Write(AbilityExp);
            w.Write(AccrueSuccessRate);
            // SkillLV must keep three entries here, because this loop writes its current length
            // while the reader constructor always takes three.
            for (int i = 0; i < SkillLV.Length; ++i)
                w.Write(SkillLV[i]);
            w.Write(EQPosition);
        }
    }
    /// <summary>
    /// Twenty-five fields travel in declaration order: the byte PartnerType, seven ints from Atk to
    /// Int, seven floats from MoveSpeed to AtkDelay, and ten shorts from StunP to Dre.
    /// </summary>
    public class PartnerList
    {
        public byte  PartnerType;
        public int   Atk;
        public int   Def;
        public int   Life;
        public int   Str;
        public int   Dex;
        public int   Vit;
        public int   Int;
        public float MoveSpeed;
        public float KnockDist;
        public float DownPW;
        public float Wgt;
        public float Dodge;
        public float BlowChance;
        public float AtkDelay;
        public short StunP;
        public short KnocP;
        public short PoisP;
        public short PearP;
        public short Fre;
        public short Ire;
        public short Tre;
        public short Pre;
        public short Hre;
        public short Dre;
        public PartnerList()
        {
        }
        /// <summary>
        /// Reading stops after Dre, which leaves the reader at the first value after this record
        /// for the next caller.
        /// </summary>
        public PartnerList(PacketReader r)
        {
            r.Read(out PartnerType);
            r.Read(out Atk);
            r.Read(out Def);
            r.Read(out Life);
            r.Read(out Str);
            r.Read(out Dex);
            r.Read(out Vit);
            r.Read(out Int);
            r.Read(out MoveSpeed);
            r.Read(out KnockDist);
            r.Read(out DownPW);
            r.Read(out Wgt);
            r.Read(out Dodge);
            r.Read(out BlowChance);
            r.Read(out AtkDelay);
            r.Read(out StunP);
            r.Read(out KnocP);
            r.Read(out PoisP);
            r.Read(out PearP);
            r.Read(out Fre);
            r.Read(out Ire);
            r.Read(out Tre);
            r.Read(out Pre);
            r.Read(out Hre);
            r.Read(out Dre);
        }
        /// <summary>
        /// The floats and shorts must keep their declared types here, since the reader constructor
        /// reads each one with the Read overload that matches its type.
        /// </summary>
        public void serialize(PacketWriter w)
        {
            w.Write(PartnerType);
            w.Write(Atk);
            w.Write(Def);
            w.Write(Life);
            w.Write(Str);
            w.Write(Dex);
            w.Write(Vit);
            w.Write(Int);
            w.Write(MoveSpeed);
            w.Write(KnockDist);
            w.Write(DownPW);
            w.Write(Wgt);
            w.Write(Dodge);
            w.Write(BlowChance);
            w.Write(AtkDelay);
            w.Write(StunP);
            w.Write(KnocP);
            w.Write(PoisP);
            w.Write(PearP);
            w.Write(Fre);
            w.Write(Ire);
            w.Write(Tre);
            w.Write(Pre);
            w.Write(Hre);
            w.Write(Dre);
        }
    }
    /// <summary>
    /// A party entry laid out as int playerIndex, string name, byte job and short level, in that
    /// order for both reading and writing.
    /// </summary>
    public class PartyMember
    {
        public int    playerIndex;
        public string name;
        public byte   job;
        public short  level;
        public PartyMember()
        {
        }
        public PartyMember(PacketReader r)
        {
            r.Read(out playerIndex);
            r.Read(out name);
            r.Read(out job);
            r.Read(out level);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(playerIndex);
            w.Write(name);
            w.Write(job);
            w.Write(level);
        }
    }
    /// <summary>
    /// This record has five fixed fields and one optional field, ChargeCnt, whose presence depends
    /// on QuestCode.
    /// </summary>
    public class Quest
    {
        public int   QuestCode;
        public int   Gold;
        public int   EXP;
        public short APCost;
        public short ClearCnt;
        public byte  ChargeCnt;
        public Quest()
        {
        }
        public Quest( PacketReader r )
        {
            r.Read(out QuestCode);
            r.Read(out Gold);
            r.Read(out EXP);
            r.Read(out APCost);
            r.Read(out ClearCnt);

            // Integer division selects the 8000 to 8999 range. For 8500, 8500 / 1000 is 8, so
            // ChargeCnt is read; 9000 gives 9 and 800 gives 0, so ChargeCnt stays 0. The check
            // works only because QuestCode is read first.
            if (QuestCode / 1000 == 8)
                r.Read(out ChargeCnt);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(QuestCode);
            w.Write(Gold);
            w.Write(EXP);
            w.Write(APCost);
            w.Write(ClearCnt);
            // ChargeCnt is written only for 8xxx codes, matching the reader.
            if (QuestCode / 1000 == 8)
                w.Write(ChargeCnt);
        }
    }
    /// <summary>
    /// Extends the peer record with a trailing CoolTime and marks the instance as a friend.
    /// </summary>
    public class QuestPeerFriendList : QuestPeerUserList
    {
        public int CoolTime;
        public QuestPeerFriendList()
        {
        }
        /// <summary>
        /// The base constructor runs first, reads the shared fields and sets bFriend to false.
        /// CoolTime is read next and bFriend is then set to true, so the derived value is the one
        /// that remains.
        /// </summary>
        public QuestPeerFriendList(PacketReader r)
            : base( r)
        {
            r.Read(out CoolTime);
            bFriend = true;
        }
        /// <summary>
        /// This overrides the base serialize, writing the shared fields first and CoolTime after them.
        /// </summary>
        public override void serialize(PacketWriter w)
        {
            base.serialize(w);
            w.Write(CoolTime);
        }
    }
    public class QuestPeerUserList
    {
        /// <summary>
        /// bFriend is neither read nor written; it only records which constructor built the object.
        /// </summary>
        public bool bFriend;
        public int   AccountIDX;
        public string NickName;
        public short  AccLV;
        public int   CharacterIDX;
        public byte  CharacterJob;
        public short CharacterLV;
        /// <summary>
        /// The reader constructor always asks for 150 bytes no matter what this array holds, so
        /// serialize must also write 150 bytes to stay in step.
        /// </summary>
        public byte[] buff = new byte[150];
        public int RPointValue;
        public QuestPeerUserList()
        {
        }
        public QuestPeerUserList(PacketReader r)
        {
            r.Read(out AccountIDX);
            r.Read(out NickName);
            r.Read(out AccLV);
            // Levels above 90 are capped as they are read, so 95 on the wire becomes 90, and a
            // later serialize writes 90 rather than the original value.
            if (90 < AccLV)
                AccLV = 90;
            r.Read(out CharacterIDX);
            r.Read(out CharacterJob);
            r.Read(out CharacterLV);
            buff = r.ReadBytes(150);
            r.Read(out RPointValue);
            bFriend = false;
        }
        public virtual void serialize(PacketWriter w)
        {
            w.Write(AccountIDX);
            w.Write(NickName);
            w.Write(AccLV);
            w.Write(CharacterIDX);
            w.Write(CharacterJob);
            w.Write(CharacterLV);
            w.Write(buff);
            w.Write(RPointValue);
        }
    }
    /// <summary>
    /// Twenty-six fields are read and written in declaration order: byte Job, short LV, eight
    /// item-code ints, four stat ints, six floats and six shorts.
    /// </summary>
    public class QuestTogetherFriend
    {
        public byte Job;		//직업
        public short LV;		//레벨
        public int GloveItemCode;	//장갑code
        public int HeadItemCode;	//머리code
        public int ShoesItemCode;	//신발code 
        public int ShoulderItemCode; //어깨code
        public int LowerItemCode;	//하체code
        public int UpperItemCode;	//상체code
        public int LeftWeaponItemCode;  //좌무기code 
        public int RightWeaponCode;//우무기code
        public int Str;		//힘
        public int Dex;		//민첩 
        public int Vit;		//체력 
        public int Int;		//지능 
        public float MoveSpeed;	//이동속도
        public float KnockDist;	//넉백거리
        public float DownPW;		//하향력
        public float Wgt;		//무게감 
        public float Dodge;		//회피력(%)
        public float BlowChance;	//강타율
        public short StunP;		//기절저항률
        public short KnocP;		//넉백저항률
        public short PoisP;		//중독저항률
        public short PearP;		//빙결저항률
        public short Fre;		//화염 저항 
        public short Ire;		//냉기 저항

        public QuestTogetherFriend()
        {
        }
        /// <summary>
        /// The read order here and the write order in serialize must stay identical, since each
        /// Read takes the next value from the stream.
        /// </summary>
        public QuestTogetherFriend(PacketReader r)
        {
            r.Read(out Job);		//직업
            r.Read(out LV);		//레벨
            r.Read(out GloveItemCode);	//장갑code
            r.Read(out HeadItemCode);	//머리code
            r.Read(out ShoesItemCode);	//신발code 
            r.Read(out ShoulderItemCode); //어깨code
            r.Read(out LowerItemCode);	//하체code
            r.Read(out UpperItemCode);	//상체code
            r.Read(out LeftWeaponItemCode);  //좌무기code 
            r.Read(out RightWeaponCode);//우무기code
            r.Read(out Str);		//힘
            r.Read(out Dex);		//민첩 
            r.Read(out Vit);		//체력 
            r.Read(out Int);		//지능 
            r.Read(out MoveSpeed);	//이동속도
            r.Read(out KnockDist);	//넉백거리
            r.Read(out DownPW);		//하향력
            r.Read(out Wgt);		//무게감 
            r.Read(out Dodge);		//회피력(%)
            r.Read(out BlowChance);	//강타율
            r.Read(out StunP);		//기절저항률
            r.Read(out KnocP);		//넉백저항률
            r.Read(out PoisP);		//중독저항률
            r.Read(out PearP);		//빙결저항률
            r.Read(out Fre);		//화염 저항 
            r.Read(out Ire);		//냉기 저항
        }
        public void serialize(PacketWriter w)
        {
            w.Write(Job);		//직업
            w.Write(LV);		//레벨
            w.Write(GloveItemCode);	//장갑code
            w.Write(HeadItemCode);		//머리code
            w.Write(ShoesItemCode);	//신발code 
            w.Write(ShoulderItemCode); //어깨code
            w.Write(LowerItemCode);	//하체code
            w.Write(UpperItemCode);	//상체code
            w.Write(LeftWeaponItemCode);  //좌무기code 
            w.Write(RightWeaponCode);//우무기code
            w.Write(Str);		//힘
            w.Write(Dex);		//민첩 
            w.Write(Vit);		//체력 
            w.Write(Int);		//지능 
            w.Write(MoveSpeed);	//이동속도
            w.Write(KnockDist);	//넉백거리
            w.Write(DownPW);		//하향력
            w.Write(Wgt);		//무게감 
            w.Write(Dodge);		//회피력(%)
            w.Write(BlowChance);	//강타율
            w.Write(StunP);		//기절저항률
            w.Write(KnocP);		//넉백저항률
            w.Write(PoisP);		//중독저항률
            w.Write(PearP);		//빙결저항률
            w.Write(Fre);		//화염 저항 
            w.Write(Ire);		//냉기 저항
        }
    }
    /// <summary>
    /// Five ints and then the short LimitLV, in declaration order for both reading and writing.
    /// </summary>
    public class RaidBossBossList
    {
        public int BossCode;
        public int BossAtk;
        public int BossHP;
        public int BossDef;
        public int RewardGold;
        public short LimitLV;
        public RaidBossBossList() { }
        public RaidBossBossList(PacketReader r)
        {
            r.Read(out BossCode); 
            r.Read(out BossAtk); 
            r.Read(out BossHP); 
            r.Read(out BossDef); 
            r.Read(out RewardGold); 
            r.Read(out LimitLV); 
        }
        public void serialize(PacketWriter w)
        {
            w.Write(BossCode); 
            w.Write(BossAtk); 
            w.Write(BossHP); 
            w.Write(BossDef); 
            w.Write(RewardGold); 
            w.Write(LimitLV); 
         
        }
    }
    /// <summary>
    /// A damage entry laid out as int AIDX, string Nick, short CharLV, byte bLive and int Damage,
    /// in that order; bLive travels as a byte, not a bool.
    /// </summary>
    public class RaidBossGetDamage
    {
        public int AIDX;
        public string Nick;
        public short CharLV;
        public byte bLive;
        public int Damage;

        public RaidBossGetDamage() { }
        public RaidBossGetDamage(PacketReader r)
        {
            r.Read(out AIDX); 
            r.Read(out Nick); 
            r.Read(out CharLV); 
            r.Read(out bLive); 
            r.Read(out Damage); 
    
        }
        public void serialize(PacketWriter w)
        {
            w.Write(AIDX); 
            w.Write(Nick); 
            w.Write(CharLV); 
            w.Write(bLive); 
            w.Write(Damage); 
        }
    }
    /// <summary>
    /// Its three fields match the first three fields of RaidBossGetDamage in name, type and order.
    /// </summary>
    public class RaidBossMatchInfo
    {
        public int AIDX;
        public string Nick;
        public short CharLV;
        public RaidBossMatchInfo() { }
        public RaidBossMatchInfo(PacketReader r)
        {
            r.Read(out AIDX); 
            r.Read(out Nick); 
            r.Read(out CharLV); 
           
        }
        public void serialize(PacketWriter w)
        {
            w.Write(AIDX); 
            w.Write(Nick); 
            w.Write(CharLV); 
        }
    }
    /// <summary>
    /// Ppoint is a short here, unlike the int PPoint in PacketWorldBossResultAns. The fields go
    /// int, string, int, short, int.
    /// </summary>
    public class RaidBossResutReward
    {
        public int AIDX;
        public string Nick;
        public int Damage;
        public short Ppoint;
        public int DropCode;
        public RaidBossResutReward() { }
        public RaidBossResutReward(PacketReader r)
        {
            r.Read(out AIDX);
            r.Read(out Nick);
            r.Read(out Damage);
            r.Read(out Ppoint);
            r.Read(out DropCode);

        }
        public void serialize(PacketWriter w)
        {
            w.Write(AIDX);
            w.Write(Nick);
            w.Write(Damage);
            w.Write(Ppoint);
            w.Write(DropCode);
        }
    }
    /// <summary>
    /// NickName comes first as a string, followed by the short ClanLV and the bytes Job and
    /// RewardType.
    /// </summary>
    public class RecommendList
    {
        public string        NickName;
        public short         ClanLV;
        public byte          Job;
        public byte          RewardType;
        public RecommendList()
        {
        }
        public RecommendList(PacketReader r)
        {
            r.Read(out NickName);
            r.Read(out ClanLV);
            r.Read(out Job);
            r.Read(out RewardType);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(NickName);
            w.Write(ClanLV);
            w.Write(Job);
            w.Write(RewardType);
        }
    }
    /// <summary>
    /// Four ints followed by bVisible, which is read and written as a bool.
    /// </summary>
    public class SaleList
    {
        public int MarketCode;
        public int ItemCode;
        public int ItemEA;
        public int Price;
        public bool bVisible;

        public SaleList()
        {
        }
        public SaleList(PacketReader r)
        {
            r.Read(out MarketCode);
            r.Read(out ItemCode);
            r.Read(out ItemEA);
            r.Read(out Price);
            r.Read(out bVisible);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(MarketCode);
            w.Write(ItemCode);
            w.Write(ItemEA);
            w.Write(Price);
            w.Write(bVisible);
        }
    }
    /// <summary>
    /// Two shorts, SeasonNum and then AccLv.
    /// </summary>
    public class SeasonInfo
    {
        public short SeasonNum;
        public short AccLv;
        public SeasonInfo()
        {
        }
        public SeasonInfo(PacketReader r)
        {
            r.Read(out SeasonNum);
            r.Read(out AccLv);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(SeasonNum);
            w.Write(AccLv);
        }
    }
    /// <summary>
    /// One entry of PacketWorldListAns's list, read back to back after its count: a string, a
    /// short, a string, then three shorts.
    /// </summary>
    public class ServerInfo
    {
        public string ServerName;
        public short ServerNo;
        public string ServerIP;
        public short ServerPort;
        public short UserCnt;
        public short MaxUser;
        public ServerInfo()
        {
        }
        public ServerInfo(PacketReader r)
        {
            r.Read(out ServerName);
            r.Read(out ServerNo);
            r.Read(out ServerIP);
            r.Read(out ServerPort);
            r.Read(out UserCnt);
            r.Read(out MaxUser);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(ServerName);
            w.Write(ServerNo);
            w.Write(ServerIP);
            w.Write(ServerPort);
            w.Write(UserCnt);
            w.Write(MaxUser);
        }
    }
    /// <summary>
    /// Holds a single int, which is read and written as the record's whole body.
    /// </summary>
    public class SkillCode
    {
        public int skillCode;
        public SkillCode()
        {
        }
        public SkillCode(PacketReader r)
        {
            r.Read(out skillCode);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(skillCode);
        }
    }
    /// <summary>
    /// The Quest fields come first and timeLimit follows them, so timeLimit's position shifts by
    /// the ChargeCnt field for codes in the 8000s.
    /// </summary>
    public class SpotQuest
    {
        public Quest quest;
        public int   timeLimit;
        public SpotQuest()
        {
        }
        public SpotQuest(PacketReader r)
        {
            // new Quest(r) reads QuestCode through ClearCnt and, for codes in the 8000s,
            // ChargeCnt, which leaves the reader at timeLimit.
            quest = new Quest(r);
            r.Read(out timeLimit);
        }
        /// <summary>
        /// quest is null after the parameterless constructor, so it must be assigned before
        /// serialize is called.
        /// </summary>
        public void serialize(PacketWriter w)
        {
            quest.serialize(w);
            w.Write(timeLimit);
        }
    }
    /// <summary>
    /// A one-byte record whose only field, jjjj, is read and written as a byte.
    /// </summary>
    public class TempArrayBuff
    {
        public byte jjjj;
        public TempArrayBuff()
        {
        }
        public TempArrayBuff( PacketReader r )
        {
            r.Read(out jjjj);
        }
        public void serialize(PacketWriter w)
        {
            w.Write(jjjj);
        }
    }
}
