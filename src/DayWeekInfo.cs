/// <summary>
/// One day's mission counters, in DayBinaryInfo's wire order. A struct: DayBinaryInfo assigns
/// day.ver and the rest without creating it.
/// </summary>
public struct dayInfo
{
	public int ver;
	public int ChallengeClear;
	public int RaidBossClear;
	public int ArenaClear;
	public int ReChargeGold;
	public int DungeonClear;
	public int EliteClear;
	public int Empty;
	public int UnderDungeonClear;
	public int EnhenceEquip;
	public int EnhencePartner;
	public int SummonPartner;
	public int SummonEquip;
}

/// <summary>
/// One week's mission counters, in WeekBinaryInfo's wire order. A struct, like dayInfo.
/// </summary>
public struct weekInfo
{
	public int ver;
	public int BattleWin;
	public int DungeonClear;
	public int RaidBossClear;
	public int WorldBossCnt;
	public int Mix20;
	public int PetEnchent30;
	public int ItemEnchent50;
	public int SSItemGet;
}
