namespace Net
{
	/// <summary>
	/// One character of the character list answer (3004). Job, LV and the eight costume codes are
	/// QuestTogetherFriend's, in its order; Job, LV, EXP are PacketCharacterSelectAns's. No reader in
	/// the code fixes where CharacterIDX and Slot go: they lead, as the keys of the record.
	/// </summary>
	public class CharacterListCharacterInfo
	{
		public int   CharacterIDX;
		public byte  Slot;
		public byte  Job;		//직업
		public short LV;		//레벨
		public int   EXP;
		public int   GloveItemCode;	//장갑code
		public int   HeadItemCode;	//머리code
		public int   ShoesItemCode;	//신발code
		public int   ShoulderItemCode; //어깨code
		public int   LowerItemCode;	//하체code
		public int   UpperItemCode;	//상체code
		public int   LeftWeaponItemCode;  //좌무기code
		public int   RightWeaponCode;//우무기code
		public CharacterListCharacterInfo()
		{
		}
		public CharacterListCharacterInfo(PacketReader r)
		{
			r.Read(out CharacterIDX);
			r.Read(out Slot);
			r.Read(out Job);
			r.Read(out LV);
			r.Read(out EXP);
			r.Read(out GloveItemCode);
			r.Read(out HeadItemCode);
			r.Read(out ShoesItemCode);
			r.Read(out ShoulderItemCode);
			r.Read(out LowerItemCode);
			r.Read(out UpperItemCode);
			r.Read(out LeftWeaponItemCode);
			r.Read(out RightWeaponCode);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(CharacterIDX);
			w.Write(Slot);
			w.Write(Job);
			w.Write(LV);
			w.Write(EXP);
			w.Write(GloveItemCode);
			w.Write(HeadItemCode);
			w.Write(ShoesItemCode);
			w.Write(ShoulderItemCode);
			w.Write(LowerItemCode);
			w.Write(UpperItemCode);
			w.Write(LeftWeaponItemCode);
			w.Write(RightWeaponCode);
		}
	}
}
