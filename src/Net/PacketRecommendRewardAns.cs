/*
 * Packet with no fields under id 3084, an id it shares with PacketRecommendRewardReq. serialize
 * emits only the id, and deserialize creates a reader but reads no fields.
 */
namespace Net
{
	public class PacketRecommendRewardAns : CProtocol
	{
		//protocol define

		//constructor
		public PacketRecommendRewardAns() : base(getid()) { }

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
