/*
 * Requests a user's character info by nickname under id 3086 and receives account level, job,
 * character level and a list of CHUserInfo entries. The answer writes its three scalars before a
 * short count. Each entry then serializes or deserializes itself against the shared writer or
 * reader, so the list is read only after the scalars.
 */
using UnityEngine;

namespace Net
{
    public class PacketCH_UserInfoAns : CProtocol
    {
        public static short getid() { return 3086; }


        public short AccLV;
        public byte Job;
        public short CharacterLV;
        public CHUserInfo[] chuserinfo;


        public PacketCH_UserInfoAns()
            : base(PacketCH_UserInfoAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            writer.Write(   AccLV);
            writer.Write(   Job);
            writer.Write(   CharacterLV);

            // Reading .Length throws if chuserinfo is null. The cast to short limits the list to
            // 32767 entries for the count to stay correct.
            writer.Write((short)this.chuserinfo.Length);
            foreach (CHUserInfo temp in this.chuserinfo)
            {
                temp.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out AccLV);
            reader.Read(out Job);
            reader.Read(out CharacterLV);
            short chuserInoListLength;
            reader.Read(out chuserInoListLength);
            // A count of zero gives an empty array and skips the loop; a negative count makes this
            // allocation throw.
            chuserinfo = new CHUserInfo[chuserInoListLength];
            for (int i = 0; i < chuserInoListLength; i++)
            {
                // Each CHUserInfo constructor advances the shared reader past its own fields, so
                // the next entry starts where the last one ended.
                chuserinfo[i] = new CHUserInfo(reader);
            }
        }
    }

    public class PacketCH_UserInfoReq : CProtocol
    {
        public static short getid() { return 3086; }

        public string NickName;

        public PacketCH_UserInfoReq()
            : base(PacketCH_UserInfoReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            // Only the nickname is sent, and deserialize reads nothing else.
            writer.Write(NickName);
            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out NickName);
        }
    }
}
