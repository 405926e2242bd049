/*
 * Request for id 3035 with a byte Type, then an int CharacterIDX and an int RecvAIDX. serialize
 * writes the id and these three fields, and deserialize reads them back in that same order.
 */
using System;

namespace Net
{
	public class PacketSendStaminaReq : CProtocol
	{
		//protocol define
		public Byte	Type;
		public int	CharacterIDX;
		public int	RecvAIDX;

		//constructor
		public PacketSendStaminaReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3035; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Type);
			writer.Write(CharacterIDX);
			writer.Write(RecvAIDX);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Type);
			reader.Read(out CharacterIDX);
			reader.Read(out RecvAIDX);
		}
	}
}
