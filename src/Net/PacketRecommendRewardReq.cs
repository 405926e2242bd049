/*
 * Request with no fields under id 3084, the same id as PacketRecommendRewardAns. Only the id is
 * written, and deserialize reads no fields from the buffer.
 */
namespace Net
{
	public class PacketRecommendRewardReq : CProtocol
	{
		//protocol define

		//constructor
		public PacketRecommendRewardReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3084; }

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
