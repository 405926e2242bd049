using System;

namespace Net
{
	/// <summary>
	/// Battle reward answer under id 3021. It holds gained amounts, updated account, character and
	/// pet state, then five reward item values.
	/// </summary>
	public class PacketRewardAns : CProtocol
	{
		//protocol define
		public int		RewardExp;			//이번에 얻은 경험치 
		public int		RewardGold;			//획득 골드 
		public int		BonusGold;			//보너스 골드 
		public int		CharGold;			//캐릭터가 가지고 있는 전체 골드 
		
		public Int16	AccountLevel;		//갱신된계정 레벨 
		public int		AccountExp;			//갱신후 계정 경험치 
		public int		AccountAp;			//갱신후 남은 AP 
		public int 		AccountMaxAp;		//갱신후 충전 AP
		public int		AccountTime;		//다음 AP충전까지 필요한 시간 
		
		public Int16	CharLevel;			//갱신된 캐릭터 레벨 
		public int		CharExp;			//갱신된 캐릭터 경험치 
		public Int16	PetAbilityLv_1;		//Petability 갱신된 경험치 레벨 
		public Int16	PetLv_1;			//Pet 갱신된 레벨 
		public int		PetExp_1;			//Pet 갱신된 경험치 
		public Int16	PetAbilityLv_2;		//Petability 갱신된 경험치 레벨 
		public Int16	PetLv_2;			//Pet 갱신된 레벨 
		public int		PetExp_2;			//Pet 갱신된 경험치 
		public Int16	PetAbilityLv_3;		//Petability 갱신된 경험치 레벨 
		public Int16	PetLv_3;			//Pet 갱신된 레벨 
		public int		PetExp_3;			//Pet 갱신된 경험치 
		public Int16	PetAbilityLv_4;		//Petability 갱신된 경험치 레벨 
		public Int16	PetLv_4;			//Pet 갱신된 레벨 
		public int		PetExp_4;			//Pet 갱신된 경험치 
		
		public int		RewardItem1;		//획득 아이템 
		public int		RewardItem2;		//획득 아이템 
		public int		RewardItem3;		//획득 아이템 
		public int		RewardItem4;		//획득 아이템 
		public int		RewardItem5;		//획득 아이템 
		
		//constructor
		public PacketRewardAns() : base(getid()) { }
		
		//Getter
		public static short getid()	{ return 3021; }
		
		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();
			
			writer.writeProtocol(getid());
			
			// Order is fixed: four gains, account block, character, four pet blocks of ability
			// level, level and exp, then items. The reader mirrors this exactly.
			writer.Write(RewardExp);
			writer.Write(RewardGold);
			writer.Write(BonusGold);
			writer.Write(CharGold);
			
			// AccountLevel is Int16 while the other account values are int, so changing a type
			// shifts every later field.
			writer.Write(AccountLevel);
			writer.Write(AccountExp);
			writer.Write(AccountAp);
			writer.Write(AccountMaxAp);
			writer.Write(AccountTime);
			
			writer.Write(CharLevel);
			writer.Write(CharExp);
			
			// Each pet block is Int16, Int16, int, eight bytes per pet if Int16 and int are two
			// and four bytes, thirty-two for all four.
			writer.Write(PetAbilityLv_1);
			writer.Write(PetLv_1);
			writer.Write(PetExp_1);
			
			writer.Write(PetAbilityLv_2);
			writer.Write(PetLv_2);
			writer.Write(PetExp_2);
			
			writer.Write(PetAbilityLv_3);
			writer.Write(PetLv_3);
			writer.Write(PetExp_3);
			
			
			writer.Write(PetAbilityLv_4);
			writer.Write(PetLv_4);
			writer.Write(PetExp_4);
			
			// The five item values are fixed slots rather than a counted list.
			writer.Write(RewardItem1);
			writer.Write(RewardItem2);
			writer.Write(RewardItem3);
			writer.Write(RewardItem4);
			writer.Write(RewardItem5);
			return writer.getFlushedBuffer(out length);
		}
		
		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out RewardExp);
			reader.Read(out RewardGold);
			reader.Read(out BonusGold);
			reader.Read(out CharGold);
			
			reader.Read(out AccountLevel);
			reader.Read(out AccountExp);
			reader.Read(out AccountAp);
			reader.Read(out AccountMaxAp);
			reader.Read(out AccountTime);
			
			reader.Read(out CharLevel);
			reader.Read(out CharExp);
			reader.Read(out PetAbilityLv_1);
			reader.Read(out PetLv_1);
			reader.Read(out PetExp_1);
			reader.Read(out PetAbilityLv_2);
			reader.Read(out PetLv_2);
			reader.Read(out PetExp_2);
			reader.Read(out PetAbilityLv_3);
			reader.Read(out PetLv_3);
			reader.Read(out PetExp_3);
			reader.Read(out PetAbilityLv_4);
			reader.Read(out PetLv_4);
			reader.Read(out PetExp_4);
			reader.Read(out RewardItem1);
			reader.Read(out RewardItem2);
			reader.Read(out RewardItem3);
			reader.Read(out RewardItem4);
			reader.Read(out RewardItem5);
		}
	}
}
