/*
 * Request for id 3024 carrying one byte, Job. serialize writes it after the id, and deserialize
 * reads it back as the only field.
 */
using System;

namespace Net
{
	public class PacketSkillBuyListReq : CProtocol
	{
		//protocol define
		public Byte		Job;

		//constructor
		public PacketSkillBuyListReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3024; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(Job);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Job);
		}
	}
}
