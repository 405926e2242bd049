// The achievement codes: data indices of the achievement table (AchievementData, keyed by Index)
// that AchivementManager.CheckAchieveComplete/CheckGroupComplete/CheckSumComplete take.
// The layout is fixed by AchivementManager.Can_Recieve and its Set*Binary lists:
//   indices 1..8      week missions (Type 1), in SetWeekBinary's order;
//   indices 9..153    hero achievements (Type 2), five tiers each, in SetHeroBinary's order
//                     (a group's code is its lowest tier: GuardianLv 9..13, MageLv 14..18, ...);
//   indices 154..173  secret achievements (Type 3), in SetSecreteBinary's order;
//   indices 174..185  day missions (Type 4), in SetDayBinary's order.
// ExChangeUI's Defines.E_COMPLETE_TYPE.ACHIEVE_TYPE_177_JACKPOT confirms it: 177 is the day
// mission ReChargeGold.
// Every spelling below is one of these indices.

/// <summary>Hero (Type 2, lowest tier) and secret (Type 3) achievements.</summary>
public enum eAchievment
{
	eA_GuardianLv = 9,
	eA_MageLv = 14,
	eA_BerserkerLv = 19,
	eA_HunterLv = 24,
	eA_ClanLv = 29,
	eA_one_RankClear = 34,
	eA_two_RankClear = 39,
	eA_three_RankClear = 44,
	eA_four_RankClear = 49,
	eA_five_RankClear = 54,
	eA_six_RankClear = 59,
	eA_HoildomCnt = 64,
	eA_MixCnt = 69,
	eA_PetLv60 = 74,
	eA_PetEnchentSuccess = 79,
	eA_PetEnchentFail = 84,
	eA_ItemEnchentSuccess = 89,
	eA_ItemEnchentFail = 94,
	eA_PetCollect = 99,
	eA_SItemCollect = 104,
	eA_SSItemCollect = 109,
	eA_RaidBossClear = 114,
	eA_WorldBossCnt = 119,
	eA_ArenaLossCnt = 124,
	eA_ArenaVictoryCnt = 129,
	eA_RewardGoldCollect = 134,
	eA_PrimiumPtCollect = 139,
	eA_SummonPiece = 144,
	eA_FacePartner = 149,
	eA_AllCharLv = 154,
	eA_Login365 = 155,
	eA_BossZombieClear = 156,
	eA_BakuClear = 157,
	eA_GrafellClear = 158,
	eA_AresheClear = 159,
	eA_RaFruzeClear = 160,
	eA_BeraClear = 161,
	eA_MagronClear = 162,
	eA_JargonClear = 163,
	eA_JomaClear = 164,
	eA_ArkmaClear = 165,
	eA_TartosClear = 166,
	eA_AstradClear = 167,
	eA_EndarasaClear = 168,
	eA_KargassClear = 169,
	eA_RakusanClear = 170,
	eA_ViperClear = 171,
	eA_Arena300Win = 172,
	eA_RpGetS = 173,
}

/// <summary>Week missions (Type 1).</summary>
public enum eWeek
{
	eW_BattleWin = 1,
	eW_DungeonClear = 2,
	eW_RaidBossClear = 3,
	eW_WorldBossCnt = 4,
	eW_Mix20 = 5,
	eW_PetEnchent30 = 6,
	eW_ItemEnchent50 = 7,
	eW_SSItemGet = 8,
}

/// <summary>Day missions (Type 4).</summary>
public enum eDay
{
	eD_ChallengeClear = 174,
	eD_RaidBossClear = 175,
	eD_ArenaClear = 176,
	eD_ReChargeGold = 177,
	eD_DungeonClear = 178,
	eD_EliteClear = 179,
	eD_Empty = 180,
	eD_UnderDungeonClear = 181,
	eD_EnhenceEquip = 182,
	eD_EnhencePartner = 183,
	eD_SummonPartner = 184,
	eD_SummonEquip = 185,
}

/// <summary>DungeonManager's group codes: the rank, summon-piece, face-partner and collection groups,
/// with the tiers of a group by name (the reward list is searched by the tier's code).</summary>
public enum ACHIEVE_CODE
{
	one_RankClear_SliverClear = (int)eAchievment.eA_one_RankClear,
	two_RankClear_SliverClear = (int)eAchievment.eA_two_RankClear,
	three_RankClear_SliverClear = (int)eAchievment.eA_three_RankClear,
	four_RankClear_SliverClear = (int)eAchievment.eA_four_RankClear,
	five_RankClear_SliverClear = (int)eAchievment.eA_five_RankClear,
	six_RankClear_SliverClear = (int)eAchievment.eA_six_RankClear,
	PetCollect_Gacha = (int)eAchievment.eA_PetCollect,
	SummonPiece_ClickPieceFire = (int)eAchievment.eA_SummonPiece,
	SummonPiece_ClickPieceGround = (int)eAchievment.eA_SummonPiece + 1,
	SummonPiece_ClickPieceIce = (int)eAchievment.eA_SummonPiece + 2,
	SummonPiece_ClickPieceWind = (int)eAchievment.eA_SummonPiece + 3,
	FacePartner_Clickone = (int)eAchievment.eA_FacePartner,
	FacePartner_Clicktwo = (int)eAchievment.eA_FacePartner + 1,
	FacePartner_Clickthree = (int)eAchievment.eA_FacePartner + 2,
	FacePartner_Clickfour = (int)eAchievment.eA_FacePartner + 3,
	FacePartner_Clickfive = (int)eAchievment.eA_FacePartner + 4,
}

/// <summary>DungeonManager's day-mission codes.</summary>
public enum DAY_ACHIEVE_CODE
{
	CHALLENGECLEAR = (int)eDay.eD_ChallengeClear,
	DUNGEONCLEAR = (int)eDay.eD_DungeonClear,
	ELITECLEAR = (int)eDay.eD_EliteClear,
	UnderDungeonClear = (int)eDay.eD_UnderDungeonClear,
}

/// <summary>DungeonManager's week-mission codes.</summary>
public enum WEEK_ACHIEVE_CODE
{
	DUNGEONCLEAR = (int)eWeek.eW_DungeonClear,
}

/// <summary>EnchentEquipUI passes these uncast, so they are int constants.</summary>
public static class EGroupKey
{
	public const int ItemEnchentSuccess = (int)eAchievment.eA_ItemEnchentSuccess;
	public const int ItemEnchentFail = (int)eAchievment.eA_ItemEnchentFail;
	public const int EnhenceEquip = (int)eDay.eD_EnhenceEquip;
	public const int ItemEnchent50 = (int)eWeek.eW_ItemEnchent50;
}

/// <summary>EnchentPartnerUI's codes.</summary>
public enum AchivementType
{
	PetEnchentSuccess = (int)eAchievment.eA_PetEnchentSuccess,
	PetEnchentFail = (int)eAchievment.eA_PetEnchentFail,
	EnhencePartner = (int)eDay.eD_EnhencePartner,
	PetEnchent30 = (int)eWeek.eW_PetEnchent30,
}

/// <summary>RaidSuccessPopupUI's codes (EquipCollect_5 counts HoildomCnt).</summary>
public enum AchievementList
{
	EquipCollect_5 = (int)eAchievment.eA_HoildomCnt,
	PetCollect = (int)eAchievment.eA_PetCollect,
	SItemCollect = (int)eAchievment.eA_SItemCollect,
	SSItemCollect = (int)eAchievment.eA_SSItemCollect,
	Week_SSItemGet = (int)eWeek.eW_SSItemGet,
}

/// <summary>ItemMixUI's code.</summary>
public enum E_ACHIVE_GROUP
{
	MIXING = (int)eAchievment.eA_MixCnt,
}

/// <summary>
/// Constants the server and the achievement table share.
/// </summary>
public static class Defines
{
	public enum E_COMPLETE_TYPE
	{
		/// <summary>Day mission 177, ReChargeGold: ExChangeUI counts jackpots with it.</summary>
		ACHIEVE_TYPE_177_JACKPOT = (int)eDay.eD_ReChargeGold,
	}

	public enum eERROR
	{
		/// <summary>
		/// PacketAccountGuestChangeAns's error when the account is already registered: the
		/// server's id-overlap code.
		/// </summary>
		GUEST_CHANGE_DUPLICATE = (int)Networker.ErrorType.IS_GE_REGID_OVERLAP,
	}
}
