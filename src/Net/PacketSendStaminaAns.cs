/*
 * Answer for id 3035 carrying one int, Rpoint. serialize writes it after the id, and deserialize
 * reads it back as the only field.
 */
namespace Net
{
	public class PacketSendStaminaAns : CProtocol
	{
		//protocol define
		public int		Rpoint;

		//constructor
		public PacketSendStaminaAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3035; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Rpoint);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Rpoint);
		}
	}
}
