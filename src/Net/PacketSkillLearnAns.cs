/*
 * Answer for id 3026 carrying one int, Gold. serialize writes it after the id, and deserialize
 * reads it back as the only field.
 */
namespace Net
{
	public class PacketSkillLearnAns : CProtocol
	{
		//protocol define
		public int		Gold;

		//constructor
		public PacketSkillLearnAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3026; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Gold);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Gold);
		}
	}
}
