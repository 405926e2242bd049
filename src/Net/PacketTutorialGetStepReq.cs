/*
 * Request for id 3031 carrying one int, CharacterIDX. serialize writes it after the id, and
 * deserialize reads it back as the only field.
 */
namespace Net
{
	public class PacketTutorialGetStepReq : CProtocol
	{
		//protocol define
		public int		CharacterIDX;

		//constructor
		public PacketTutorialGetStepReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3031; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(CharacterIDX);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out CharacterIDX);
		}
	}
}
