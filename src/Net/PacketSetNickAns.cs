/*
 * Answer for id 1004, shared with PacketSetNickReq, that carries one int AccountIDX after the id.
 * deserialize reads just that field back, and serialize writes the id and then AccountIDX.
 */
namespace Net
{
	public class PacketSetNickAns : CProtocol
	{
		//protocol define
		public int		AccountIDX;

		//constructor
		public PacketSetNickAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 1004; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(AccountIDX);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out AccountIDX);
		}
	}
}
