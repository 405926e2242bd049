/*
 * Answer for id 3008 holding a TownInitCharacterInfo array, sent as an Int16 count and then each
 * entry. deserialize reads the count and builds each entry from the shared reader.
 */
using System;

namespace Net
{
	public class PacketTownInitAns : CProtocol
	{
		//protocol define
		public TownInitCharacterInfo[]	chars = null;

		//constructor
		public PacketTownInitAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3008; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			// chars starts null and must be set before serialize. It may hold at most 32767
			// entries.
			writer.Write((Int16)chars.Length);
			foreach (TownInitCharacterInfo charsTemp in chars)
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
			chars = new TownInitCharacterInfo[chars_size];
			for (int chars_index = 0; chars_index < chars_size; chars_index++)
			{
				chars[chars_index] = new TownInitCharacterInfo(reader);
			}
		}
	}
}
