/*
 * Answer for id 3024 holding two BuySkillList arrays, active then passive, each sent as an Int16
 * count followed by its entries. serialize writes the id and both lists, and deserialize rebuilds
 * them from one reader in the same order.
 */
using System;

namespace Net
{
	public class PacketSkillBuyListAns : CProtocol
	{
		//protocol define
		public BuySkillList[]	activeSkillCode = null;
		public BuySkillList[]	pasiveSkillCode = null;

		//constructor
		public PacketSkillBuyListAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3024; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();
			writer.writeProtocol(getid());

			// Both arrays start null and must be set before serialize. Each may hold at most 32767
			// entries to fit its Int16 count.
			writer.Write((Int16)activeSkillCode.Length);
			foreach (BuySkillList activeSkillCodeTemp in activeSkillCode)
			{
				activeSkillCodeTemp.serialize(writer);
			}
			
			writer.Write((Int16)pasiveSkillCode.Length);
			foreach (BuySkillList pasiveSkillCodeTemp in pasiveSkillCode)
			{
				pasiveSkillCodeTemp.serialize(writer);
			}
			

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			Int16	activeSkillCode_size;
			reader.Read(out activeSkillCode_size);
			activeSkillCode = new BuySkillList[activeSkillCode_size];
			for (int activeSkillCode_index = 0; activeSkillCode_index < activeSkillCode_size; activeSkillCode_index++)
			{
				activeSkillCode[activeSkillCode_index] = new BuySkillList(reader);
			}
			// The passive count sits right after the last active entry, so every BuySkillList must
			// read exactly what it wrote.
			Int16	pasiveSkillCode_size;
			reader.Read(out pasiveSkillCode_size);
			pasiveSkillCode = new BuySkillList[pasiveSkillCode_size];
			for (int pasiveSkillCode_index = 0; pasiveSkillCode_index < pasiveSkillCode_size; pasiveSkillCode_index++)
			{
				pasiveSkillCode[pasiveSkillCode_index] = new BuySkillList(reader);
			}
		}
	}
}
