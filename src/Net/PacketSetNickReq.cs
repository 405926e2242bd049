/*
 * Request for id 1004 carrying two strings, Nick then PhoneNum. serialize writes them after the
 * id, and deserialize must read them in that order or the two values swap.
 */
namespace Net
{
	public class PacketSetNickReq : CProtocol
	{
		//protocol define
		public string	Nick;
		public string	PhoneNum;

		//constructor
		public PacketSetNickReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 1004; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Nick);
			writer.Write(PhoneNum);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Nick);
			reader.Read(out PhoneNum);
		}
	}
}
