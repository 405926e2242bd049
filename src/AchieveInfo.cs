/// <summary>
/// The lifetime achievement counters, kept on the device as AchieveBinaryInfo and sent to the server
/// with the day and week records (PacketAchieveSetBINReq.Achievebuffer). A struct, like dayInfo and
/// weekInfo: the binary wrappers assign its fields without creating it.
/// </summary>
public struct AchieveInfo
{
	/// <summary>Record version; AchivementManager.LoadAchieveData stamps 1.</summary>
	public int ver;

	// The five-tier hero achievements, in AchivementManager.SetHeroBinary's order.
	public int GuardianLv;
	public int MageLv;
	public int BerserkerLv;
	public int HunterLv;
	public int ClanLv;
	public int one_RankClear;
	public int two_RankClear;
	public int three_RankClear;
	public int four_RankClear;
	public int five_RankClear;
	public int six_RankClear;
	public int HoildomCnt;
	public int MixCnt;
	public int PetLv60;
	public int PetEnchentSuccess;
	public int PetEnchentFail;
	public int ItemEnchentSuccess;
	public int ItemEnchentFail;
	public int PetCollect;
	public int SItemCollect;
	public int SSItemCollect;
	public int RaidBossClear;
	public int WorldBossCnt;
	public int ArenaLossCnt;
	public int ArenaVictoryCnt;
	public int RewardGoldCollect;
	public int PrimiumPtCollect;
	public int SummonPiece;
	public int FacePartner;

	// The secret achievements, in AchivementManager.SetSecreteBinary's order.
	public int AllCharLv;
	public int Login365;
	public int BossZombieClear;
	public int BakuClear;
	public int GrafellClear;
	public int AresheClear;
	public int RaFruzeClear;
	public int BeraClear;
	public int MagronClear;
	public int JargonClear;
	public int JomaClear;
	public int ArkmaClear;
	public int TartosClear;
	public int AstradClear;
	public int EndarasaClear;
	public int KargassClear;
	public int RakusanClear;
	public int ViperClear;
	public int Arena300Win;
	public int RpGetS;
}
