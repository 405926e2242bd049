/*
 * Answer for id 3009 holding a TownCharacterInfo array, sent as an Int16 count and then each
 * entry. deserialize reads the count and builds each entry from the shared reader.
 */
using System;

namespace Net
{
	public class PacketTownGetStatusAns : CProtocol
	{
		//protocol define
		public TownCharacterInfo[]	chars = null;

		//constructor
		public PacketTownGetStatusAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3009; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			// chars starts null and must be set before serialize. It may hold at most 32767
			// entries.
			writer.Write((Int16)chars.Length);
			foreach (TownCharacterInfo charsTemp in chars)
			{
				charsTemp.serialize(writer);
			}
			

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			Int16	chars_size;
			reader.Read(out chars_size);
			chars = new TownCharacterInfo[chars_size];
			for (int chars_index = 0; chars_index < chars_size; chars_index++)
			{
				chars[chars_index] = new TownCharacterInfo(reader);
			}
		}
	}
}
