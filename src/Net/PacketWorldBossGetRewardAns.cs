/*
 * Answer for id 3044 carrying one int, Cubic. serialize writes it after the id, and deserialize
 * reads it back as the only field.
 */
namespace Net
{
	public class PacketWorldBossGetRewardAns : CProtocol
	{
		//protocol define
		public int		Cubic;

		//constructor
		public PacketWorldBossGetRewardAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3044; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Cubic);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Cubic);
		}
	}
}
