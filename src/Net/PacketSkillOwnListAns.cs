/*
 * Answer for id 3025 that carries fixed slots rather than a counted list: four active skills and
 * five passive skills, each an int code followed by an Int16 level. serialize writes the id and
 * then all eighteen fields, and deserialize reads them back in the same order.
 */
using System;

namespace Net
{
	public class PacketSkillOwnListAns : CProtocol
	{
		//protocol define
		public int		activeSkillCode0;
		public Int16	activeSkillLv0;
		public int		activeSkillCode1;
		public Int16	activeSkillLv1;
		public int		activeSkillCode2;
		public Int16	activeSkillLv2;
		public int		activeSkillCode3;
		public Int16	activeSkillLv3;
		public int		pasiveSkillCode0;
		public Int16	passiveSkillLv0;
		public int		pasiveSkillCode1;
		public Int16	passiveSkillLv1;
		public int		pasiveSkillCode2;
		public Int16	passiveSkillLv2;
		public int		pasiveSkillCode3;
		public Int16	passiveSkillLv3;
		public int		pasiveSkillCode4;
		public Int16	passiveSkillLv4;

		//constructor
		public PacketSkillOwnListAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3025; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			// Each code is followed at once by its level, with active slots 0 to 3 first and
			// passive slots 0 to 4 after. Adding a slot means adding a code and level pair at the
			// same place in deserialize.
			writer.Write(activeSkillCode0);
			writer.Write(activeSkillLv0);
			writer.Write(activeSkillCode1);
			writer.Write(activeSkillLv1);
			writer.Write(activeSkillCode2);
			writer.Write(activeSkillLv2);
			writer.Write(activeSkillCode3);
			writer.Write(activeSkillLv3);
			writer.Write(pasiveSkillCode0);
			writer.Write(passiveSkillLv0);
			writer.Write(pasiveSkillCode1);
			writer.Write(passiveSkillLv1);
			writer.Write(pasiveSkillCode2);
			writer.Write(passiveSkillLv2);
			writer.Write(pasiveSkillCode3);
			writer.Write(passiveSkillLv3);
			writer.Write(pasiveSkillCode4);
			writer.Write(passiveSkillLv4);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			// The buffer holds no count, so both sides must agree on nine slots; reading stops
			// after passiveSkillLv4.
			reader.Read(out activeSkillCode0);
			reader.Read(out activeSkillLv0);
			reader.Read(out activeSkillCode1);
			reader.Read(out activeSkillLv1);
			reader.Read(out activeSkillCode2);
			reader.Read(out activeSkillLv2);
			reader.Read(out activeSkillCode3);
			reader.Read(out activeSkillLv3);
			reader.Read(out pasiveSkillCode0);
			reader.Read(out passiveSkillLv0);
			reader.Read(out pasiveSkillCode1);
			reader.Read(out passiveSkillLv1);
			reader.Read(out pasiveSkillCode2);
			reader.Read(out passiveSkillLv2);
			reader.Read(out pasiveSkillCode3);
			reader.Read(out passiveSkillLv3);
			reader.Read(out pasiveSkillCode4);
			reader.Read(out passiveSkillLv4);
		}
	}
}
