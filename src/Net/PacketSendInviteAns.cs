/*
 * Empty answer for id 3036, the id also used by PacketSendInviteReq. Only the id is written, and
 * deserialize reads nothing.
 */
namespace Net
{
	public class PacketSendInviteAns : CProtocol
	{
		//constructor
		public PacketSendInviteAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3036; }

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
