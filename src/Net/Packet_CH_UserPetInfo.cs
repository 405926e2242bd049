/*
 * Requests a user's pet info by nickname and receives a list of CHUserPetInfo entries, both under
 * id 3087. The answer body is just a short count followed by the entries, each of which writes or
 * reads its own fields through the shared writer or reader.
 */
using UnityEngine;

namespace Net
{
	public class PacketCH_UserPetInfoAns : CProtocol
	{
		public static short getid() {return 3087;}

        


        public CHUserPetInfo[] chuserpetinfo;


        public PacketCH_UserPetInfoAns()
			: base(PacketCH_UserPetInfoAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            // The count is cast to short, so lists stay correct only up to 32767 entries; a null
            // chuserpetinfo throws on .Length.
            writer.Write((short)this.chuserpetinfo.Length);
            foreach (CHUserPetInfo temp in this.chuserpetinfo)
            {
                temp.serialize(writer);
            }

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);

			short chuserpetinfoListLength;
            reader.Read(out chuserpetinfoListLength);
            // Zero yields an empty array; a negative count makes the allocation throw before any
            // entry is read.
            chuserpetinfo = new CHUserPetInfo[chuserpetinfoListLength];
            for (int i = 0; i < chuserpetinfoListLength; i++)
            {
                chuserpetinfo[i] = new CHUserPetInfo(reader);
            }
		}
	}

	public class PacketCH_UserPetInfoReq : CProtocol
	{
		public static short getid() {return 3087;}

		public string NickName;

		public PacketCH_UserPetInfoReq()
			: base(PacketCH_UserPetInfoReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            // The nickname is the whole request body.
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
