/*
 * Defines request and answer packets for the achievement reward list (both id 3076) and for saving
 * achievement progress blobs (both id 3079). The id alone does not tell the two directions apart.
 * The list answer writes a short count followed by AchieveRewardList entries. The blob request
 * writes three byte buffers in week, achievement, day order and reads them back in that order with
 * fixed lengths. The list request and blob answer carry nothing beyond the id.
 */
using UnityEngine;


namespace Net
{
    #region 도전과제 조각 리스트

    public class PacketAchieveRewardListAns : CProtocol
    {
        public static short getid() { return 3076; }

        public AchieveRewardList[] achieverewardlist;

        public PacketAchieveRewardListAns()
            : base(PacketAchieveRewardListAns.getid())
        {
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            writer.Write((short)this.achieverewardlist.Length);
            foreach (AchieveRewardList temp in this.achieverewardlist)
            {
                temp.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            short albumListLength;
            reader.Read(out albumListLength);
            // The count comes straight from the buffer: zero yields an empty array, and a negative
            // value makes the allocation throw.
            achieverewardlist = new AchieveRewardList[albumListLength];
            for (int i = 0; i < albumListLength; i++)
            {
                // Each AchieveRewardList constructor consumes its own fields from this reader, so
                // entries are read back to back in wire order.
                this.achieverewardlist[i] = new AchieveRewardList(reader);


		// Looks up the achievement definition matching each entry's Code in
		// DataLoader.m_Achievement.
		AchievementData.Achievement achievement =  DataLoader.m_Achievement.GetDatabyCode(this.achieverewardlist[i].Code);

            }
        }
    }



    public class PacketAchieveRewardListReq : CProtocol
    {
        public static short getid() { return 3076; }

        public PacketAchieveRewardListReq()
            : base(PacketAchieveRewardListReq.getid())
        {
        }


        /// <summary>
        /// The request body is empty; only the protocol id is written.
        /// </summary>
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
    #endregion

    #region 도전과제 BLOB
    public class PacketAchieveSetBINAns : CProtocol
    {
        public static short getid() { return 3079; }


        public PacketAchieveSetBINAns()
            : base()
        {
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

    public class PacketAchieveSetBINReq : CProtocol
    {
        public static short getid() { return 3079; }

        /// <summary>
        /// deserialize replaces these arrays with exactly 100, 300 and 100 bytes, so they should
        /// keep those lengths for a serialize/deserialize round trip to line up.
        /// </summary>
        public byte[] Daybuffer = new byte[100];
        public byte[] Weekbuffer = new byte[100];
        public byte[] Achievebuffer = new byte[300];


        public PacketAchieveSetBINReq() : base(getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // Wire order is week, achievement, day, which differs from the field declaration
            // order; deserialize follows the wire order.
            writer.Write(this.Weekbuffer);
            writer.Write(this.Achievebuffer);
            writer.Write(this.Daybuffer);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            // Fixed counts are read, so the body takes 100 + 300 + 100 = 500 bytes in total.
            this.Weekbuffer = reader.ReadBytes(100);
            this.Achievebuffer = reader.ReadBytes(300);
            this.Daybuffer = reader.ReadBytes(100);

        }
    }
    #endregion
}
