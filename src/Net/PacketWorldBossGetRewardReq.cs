/*
 * Empty request for id 3044, the id also used by PacketWorldBossGetRewardAns. Only the id is
 * written, and deserialize reads nothing from the buffer.
 */
namespace Net
{
	public class PacketWorldBossGetRewardReq : CProtocol
	{
		//protocol define

		//constructor
		public PacketWorldBossGetRewardReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3044; }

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
