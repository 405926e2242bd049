/*
 * Requests another user's battle data by nickname and receives that user's account level plus a
 * player info blob, both under id 3088.
 */
using UnityEngine;

namespace Net
{
    public class PacketCH_UserBattleAns : CProtocol
    {
        public static short getid() { return 3088; }


        public short AccLv;
        /// <summary>
        /// deserialize reads exactly 150 bytes into playerinfo, but serialize writes whatever array
        /// is set. A round trip only lines up when it holds 150 bytes.
        /// </summary>
        public byte[] playerinfo;


        public PacketCH_UserBattleAns()
            : base(PacketCH_UserBattleAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            writer.Write(AccLv);
            // AccLv comes first, so the reader takes the short before the fixed-size blob.
            writer.Write(playerinfo);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out AccLv);
            playerinfo = reader.ReadBytes(150);
        }
    }


    public class PacketCH_UserBattleReq : CProtocol
    {
        public static short getid() { return 3088; }

        public string NickName;

        public PacketCH_UserBattleReq()
            : base(PacketCH_UserBattleReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // NickName is the only request field; the answer does not echo it back.
            writer.Write(this.NickName);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out this.NickName);

        }
    }
}
