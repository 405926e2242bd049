/*
 * Defines request and answer message pairs for mail listing, mail sending, Massanger delete,
 * other-user search, and the Moncard list, EQ list, equip, reward and match operations, each as a
 * CProtocol subclass. Each class follows one pattern. A static getid feeds the same number to the
 * base constructor and to writeProtocol. serialize writes that id and then the public fields in
 * declaration order, returning the flushed buffer and its length through the out parameter.
 * deserialize reads the fields back in that same order from a PacketReader. The request and answer
 * of one pair return the same id, and list answers put a short element count before their
 * elements.
 */
namespace Net
{
    /// <summary>
    /// Carries no payload, so serialize emits only the protocol id and deserialize reads nothing
    /// after constructing its reader.
    /// </summary>
    public class PacketMailListReq : CProtocol
    {
        public PacketMailListReq()
            : base(getid())
        {
        }

        /// <summary>
        /// Static so the id is available without an instance; the constructor and serialize both
        /// call it, so the id given to the base and the id written on the wire cannot drift apart.
        /// </summary>
        public static short getid()
        {
            return 3037;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            // The id is always the first thing written, before any field, in every serialize of
            // this file.
            writer.writeProtocol(getid());

            // getFlushedBuffer returns the bytes and sets length, so callers must use length
            // rather than assume the array size is the message size.
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            return;
        }
    }

    /// <summary>
    /// Request with one string field, email; it shares id 1005 with PacketMailSendAns.
    /// </summary>
    public class PacketMailSendReq : CProtocol
    {
        public string email;

        public PacketMailSendReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 1005;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // How the string is encoded, including what happens for a null email, is up to
            // PacketWriter.Write, so deserialize must use the matching PacketReader overload to
            // read it back.
            writer.Write(email);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            // Replaces whatever email held before with the decoded value.
            reader.Read(out email);
            return;
        }
    }

    /// <summary>
    /// Answer with no fields; the id alone is its whole content on the wire.
    /// </summary>
    public class PacketMailSendAns : CProtocol
    {
        public PacketMailSendAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 1005;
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
            return;
        }
    }

    /// <summary>
    /// Request carrying one int, FriendIDX, as the only field after the id.
    /// </summary>
    public class PacketMassangerDelReq : CProtocol
    {
        public int FriendIDX;           // 친구 삭제

        public PacketMassangerDelReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3071;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // Written as an int; deserialize reads exactly one int back, so changing FriendIDX's
            // type must be done in both methods together.
            writer.Write(FriendIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out FriendIDX);

            return;
        }
    }

    /// <summary>
    /// Empty answer that shares id 3071 with PacketMassangerDelReq.
    /// </summary>
    public class PacketMassangerDelAns : CProtocol
    {
        public PacketMassangerDelAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3071;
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
            return;
        }
    }

    /// <summary>
    /// Search request whose single string field, SearchCName, is written after the id and read back
    /// by deserialize.
    /// </summary>
    public class PacketOtherUserListReq : CProtocol
    {
        public string SearchCName;        // Request

        public PacketOtherUserListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3034;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(SearchCName);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out SearchCName);
        }
    }

    /// <summary>
    /// Search answer holding a variable-length array, encoded as a short count followed by each
    /// element's own serialized fields.
    /// </summary>
    public class PacketOtherUserListAns : CProtocol
    {
        public OtherUserList[] otherUserList;

        public PacketOtherUserListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3034;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // The count is Length cast to short, so otherUserList must be non-null (possibly
            // empty) before serialize. Above 32767 entries it wraps: 40000 entries would be
            // written as -25536.
            writer.Write((short)otherUserList.Length);
            foreach (OtherUserList item in otherUserList)
            {
                // Each element appends its own fields to the shared writer in array order, which
                // is the order deserialize rebuilds them.
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            short arrayCount;
            // The count is read before any element; a count of 0 gives an empty array and the loop
            // body never runs.
            reader.Read(out arrayCount);
            // A negative count, such as the wrapped -25536 above, makes this array allocation
            // throw OverflowException.
            otherUserList = new OtherUserList[arrayCount];
            for (int i = 0; i < arrayCount; ++i)
            {
                // Each element is built from the same reader in turn, so it must consume exactly
                // the bytes its serialize wrote, or every later element is misread.
                otherUserList[i] = new OtherUserList(reader);
            }

            return;
        }
    }

    /// <summary>
    /// Empty Moncard list request, id 3054, answered by PacketMoncardGetListAns.
    /// </summary>
    public class PacketMoncardGetListReq : CProtocol
    {
        public PacketMoncardGetListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3054;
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
            return;
        }
    }

    /// <summary>
    /// Answer that carries a fixed MaxSlot short ahead of the counted array of MoncardGetUserList
    /// entries.
    /// </summary>
    public class PacketMoncardGetListAns : CProtocol
    {
        public short MaxSlot;
        public MoncardGetUserList[] moncardGetUserList;

        public PacketMoncardGetListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3054;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // MaxSlot goes before the count; reading these two shorts in the other order would
            // take MaxSlot as the element count.
            writer.Write(MaxSlot);
            // Same short cast as the other list answers, so moncardGetUserList must be non-null
            // and the count wraps beyond 32767.
            writer.Write((short)moncardGetUserList.Length);
            foreach (MoncardGetUserList item in moncardGetUserList)
            {
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            // Must be read first, mirroring serialize, before the count that sizes the array.
            reader.Read(out MaxSlot);
            short arrayCount;   // PacketMoncardGetListAns Count
            reader.Read(out arrayCount);
            moncardGetUserList = new MoncardGetUserList[arrayCount];
            for (int i = 0; i < arrayCount; ++i)
            {
                moncardGetUserList[i] = new MoncardGetUserList(reader);
            }

            return;
        }
    }

    /// <summary>
    /// Empty Moncard EQ list request, id 3055.
    /// </summary>
    public class PacketMoncardEQListReq : CProtocol
    {
        public PacketMoncardEQListReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3055;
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
            return;
        }
    }

    /// <summary>
    /// EQ list answer: a short count, then each MoncardEQList in order, with no other fields.
    /// </summary>
    public class PacketMoncardEQListAns : CProtocol
    {
        public MoncardEQList[] moncardEQList;

        public PacketMoncardEQListAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3055;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // An empty array writes a count of 0 and no elements, which deserialize turns back
            // into an empty array.
            writer.Write((short)moncardEQList.Length);
            foreach (MoncardEQList item in moncardEQList)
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
            moncardEQList = new MoncardEQList[arrayCount];
            for (int i = 0; i < arrayCount; ++i)
            {
                // Each MoncardEQList reads its own fields from the shared reader, one after
                // another.
                moncardEQList[i] = new MoncardEQList(reader);
            }

            return;
        }
    }

    /// <summary>
    /// Equip request: a long CardIDX followed by a byte Slot; deserialize reads them back in the
    /// same long-then-byte order.
    /// </summary>
    public class PacketMoncardEQUIPReq : CProtocol
    {
        public long CardIDX;            // Card EQ.IDX
        public byte Slot;               // Slot 번호

        public PacketMoncardEQUIPReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3056;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CardIDX);
            writer.Write(Slot);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CardIDX);
            reader.Read(out Slot);
            return;
        }
    }

    /// <summary>
    /// Empty answer that shares id 3056 with PacketMoncardEQUIPReq.
    /// </summary>
    public class PacketMoncardEQUIPtAns : CProtocol
    {
        public PacketMoncardEQUIPtAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3056;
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
            return;
        }
    }

    /// <summary>
    /// Reward request carrying one int, EQCardIDX. It is an int here, while the equip request's
    /// CardIDX is a long, so the two fields have different widths on the wire.
    /// </summary>
    public class PacketMoncardGetRewardReq : CProtocol
    {
        public int EQCardIDX;       // 수령 요청할 적립 몬스터 WSID // 보상 더이상 없으면 GS에서 게임 종료

        public PacketMoncardGetRewardReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3057;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(EQCardIDX);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out EQCardIDX);
            return;
        }
    }

    /// <summary>
    /// Reward answer with two ints, RewardType then RewardValue, written and read in that order.
    /// </summary>
    public class PacketMoncardGetRewardAns : CProtocol
    {
        public int RewardType;     // 받은 몬스터 보상 Gold/Jewel/Item (Gold/Jewel None...)
        public int RewardValue;    // 받은 몬스터 보상 수량 (Item은 WSID)

        public PacketMoncardGetRewardAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3057;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(RewardType);
            writer.Write(RewardValue);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out RewardType);
            reader.Read(out RewardValue);
            return;
        }
    }

    /// <summary>
    /// Match request carrying one int, BossCode, as its only field.
    /// </summary>
    public class PacketMoncardSetMatchReq : CProtocol
    {
        public int BossCode;            // 매치 보스 코드

        public PacketMoncardSetMatchReq()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3058;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(BossCode);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out BossCode);
            return;
        }
    }

    /// <summary>
    /// Empty answer that shares id 3058 with PacketMoncardSetMatchReq.
    /// </summary>
    public class PacketMoncardSetMatchAns : CProtocol
    {
        public PacketMoncardSetMatchAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3058;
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
            return;
        }
    }

}
