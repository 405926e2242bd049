/*
 * Request for id 3036 that carries a single string, NickName. serialize writes it right after the
 * id, and deserialize reads it back as the only field.
 */
namespace Net
{
	public class PacketSendInviteReq : CProtocol
	{
		//protocol define
		public string	NickName;

		//constructor
		public PacketSendInviteReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3036; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(NickName);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out NickName);
		}
	}
}
