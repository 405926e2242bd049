/*
 * Request for id 3032 carrying an int CharacterIDX, a byte bSkip and a byte SetNextStep. serialize
 * writes them after the id, and deserialize reads them back in the same order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketTutorialClearReq : CProtocol
	{
		//protocol define
		public int		CharacterIDX;
		public Byte		bSkip;

        public Byte     SetNextStep;

		//constructor
		public PacketTutorialClearReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3032; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(CharacterIDX);
			writer.Write(bSkip);
            writer.Write(SetNextStep);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out CharacterIDX);
			reader.Read(out bSkip);
            reader.Read(out SetNextStep);
		}
	}
}
