/*
 * Request for id 3021 carrying a character index, a clear grade, gold and experience totals,
 * experience for four pets, a relic flag, an item count and PetCorps. serialize writes these after
 * the id, and deserialize reads them in the same order.
 */
using System;

namespace Net
{
	public class PacketRewardReq : CProtocol
	{
		public int		CharacterIDX;
		public Byte		ClearGrade;
		public int		TotalGold;
		public int		TotalExp;
		public int		TotalPetExp1;
		public int		TotalPetExp2;
		public int		TotalPetExp3;
		public int      TotalPetExp4;
		public Byte		IsGainRelic;
		/// <summary>
		/// Each field's type picks the Write and Read overload, so the types set the wire layout.
		/// Changing one, such as TotalGainItem from Int16 to int, changes that layout on both
		/// sides.
		/// </summary>
		public Int16	TotalGainItem;
		public Byte		PetCorps;
		
		//constructor
		public PacketRewardReq() : base(getid()) { }
		
		//Getter
		public static short getid()	{ return 3021; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();
			
			writer.writeProtocol(getid());
			
			writer.Write(CharacterIDX);
			writer.Write(ClearGrade);
			writer.Write(TotalGold);
			writer.Write(TotalExp);
			writer.Write(TotalPetExp1);
			writer.Write(TotalPetExp2);
			writer.Write(TotalPetExp3);
			writer.Write(TotalPetExp4);
			writer.Write(IsGainRelic);
			writer.Write(TotalGainItem);
			writer.Write(PetCorps);
			
			return writer.getFlushedBuffer(out length);
		}
		
		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			
			reader.Read(out CharacterIDX);
			reader.Read(out ClearGrade);
			reader.Read(out TotalGold);
			reader.Read(out TotalExp);
			reader.Read(out TotalPetExp1);
			reader.Read(out TotalPetExp2);
			reader.Read(out TotalPetExp3);
			reader.Read(out TotalPetExp4);
			reader.Read(out IsGainRelic);
			reader.Read(out TotalGainItem);
			reader.Read(out PetCorps);
		}
	}
}
