/*
 * Answer for id 3031 carrying one byte, Step. serialize writes it after the id, and deserialize
 * reads it back as the only field.
 */
using System;

namespace Net
{
	public class PacketTutorialGetStepAns : CProtocol
	{
		//protocol define
		public Byte		Step;

		//constructor
		public PacketTutorialGetStepAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3031; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Step);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Step);
		}
	}
}
