/*
 * Request for id 3009 with Int16 x and z, a float angles and a byte action. serialize writes them
 * after the id, and deserialize reads them back in that same order.
 */
using System;

namespace Net
{
	public class PacketTownGetStatusReq : CProtocol
	{
		//protocol define
		public Int16	x;
		public Int16	z;
		public float	angles;
		public Byte		action;

		//constructor
		public PacketTownGetStatusReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3009; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(x);
			writer.Write(z);
			writer.Write(angles);
			writer.Write(action);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out x);
			reader.Read(out z);
			reader.Read(out angles);
			reader.Read(out action);
		}
	}
}
