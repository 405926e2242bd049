/*
 * Requests the channel/server list with a single Depth byte and receives a short-counted array of
 * ServerInfo entries, both under id 3003. Each ServerInfo writes and reads its own fields through
 * the shared writer or reader, one after another.
 */
using UnityEngine;

namespace Net
{
	public class PacketChannelListAns : CProtocol
	{
		public static short getid() {return 3003;}


        public ServerInfo[] serverInfo;


		public PacketChannelListAns()
			: base(PacketChannelListAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            // The cast to short limits the list to 32767 entries, and a null serverInfo throws on
            // .Length.
            writer.Write((short)this.serverInfo.Length);
            foreach (ServerInfo temp in this.serverInfo)
            {
                temp.serialize(writer);
            }
			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);

			short serverInfoListLength;
            reader.Read(out serverInfoListLength);
            // A count of zero returns an empty array; a negative count makes this allocation
            // throw.
            serverInfo = new ServerInfo[serverInfoListLength];
            for (int i = 0; i < serverInfoListLength; i++)
            {

                serverInfo[i] = new ServerInfo(reader);
            }
		}
	}

	public class PacketChannelListReq : CProtocol
	{
		public static short getid() {return 3003;}

        public byte Depth;

		public PacketChannelListReq()
			: base(PacketChannelListReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());
            // Depth is the only request field, so the body is one byte.
            writer.Write(Depth);
			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
            reader.Read(out Depth);
		}
	}
}
