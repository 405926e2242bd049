/*
 * Request for id 3008 carrying a byte TownZoneID, Int16 x and z, and a float angle. serialize
 * writes them after the id, and deserialize reads them in the same order.
 */
using System;

namespace Net
{
	public class PacketTownInitReq : CProtocol
	{
		//protocol define
		public Byte		TownZoneID;
		public Int16	x;
		public Int16	z;
		public float	angle;

		//constructor
		public PacketTownInitReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3008; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(TownZoneID);
			writer.Write(x);
			writer.Write(z);
			writer.Write(angle);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out TownZoneID);
			reader.Read(out x);
			reader.Read(out z);
			reader.Read(out angle);
		}
	}
}
