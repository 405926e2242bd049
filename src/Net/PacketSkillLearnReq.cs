/*
 * Request for id 3026 with two ints, CharacterIDX then LearnSkillCode. serialize writes them after
 * the id, and deserialize reads them back in the same order.
 */
using UnityEngine;

namespace Net
{
	public class PacketSkillLearnReq : CProtocol
	{
		//protocol define
		public int		CharacterIDX;
		public int		LearnSkillCode;

		//constructor
		public PacketSkillLearnReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3026; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(CharacterIDX);
			writer.Write(LearnSkillCode);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out CharacterIDX);
			reader.Read(out LearnSkillCode);
		}
	}
}
