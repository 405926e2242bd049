/*
 * Sends a list of RecommendList entries under id 3083. serialize writes the id, an Int16 count and
 * then each entry in turn, and deserialize rebuilds the array from that count.
 */
using System;

namespace Net
{
	public class PacketRecommendListAns : CProtocol
	{
		//protocol define
		public RecommendList[]	recommendlist = null;

		//constructor
		public PacketRecommendListAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3083; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			// recommendlist starts null, so it must be set before serialize. It must hold at most
			// 32767 entries to fit the Int16 count.
			writer.Write((Int16)recommendlist.Length);
			foreach (RecommendList recommendlistTemp in recommendlist)
			{
				recommendlistTemp.serialize(writer);
			}
			

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			Int16	recommendlist_size;
			reader.Read(out recommendlist_size);
			recommendlist = new RecommendList[recommendlist_size];
			for (int recommendlist_index = 0; recommendlist_index < recommendlist_size; recommendlist_index++)
			{
				recommendlist[recommendlist_index] = new RecommendList(reader);
			}
		}
	}
}
