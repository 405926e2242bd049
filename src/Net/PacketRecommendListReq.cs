/*
 * Request with no fields under id 3083, the same id as PacketRecommendListAns. serialize writes
 * only the id, and deserialize reads nothing.
 */
namespace Net
{
	public class PacketRecommendListReq : CProtocol
	{
		//protocol define

		//constructor
		public PacketRecommendListReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3083; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
		}
	}
}
