/*
 * Empty request for id 3041, the id also used by PacketWorldBossGetListAns. serialize writes only
 * the id, and deserialize reads no fields.
 */
namespace Net
{
	public class PacketWorldBossGetListReq : CProtocol
	{
		//protocol define

		//constructor
		public PacketWorldBossGetListReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3041; }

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
