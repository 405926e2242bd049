using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns every table the game reads and loads them by name (TableData.Load: the patched table
/// bundle first, else Resources). The lists exist from the start, empty, so code that looks
/// something up before Load finds nothing rather than null. Load() reads the localization first
/// (table rows resolve their text keys through BiLocalization while loading), then each table, one
/// per frame, then the item and push tables into gamemanager, and at the end sends
/// "DataLoad_Success" to the open UI (LanguageUI waits for it).
/// </summary>
public static class DataLoader
{
	// Table names (Resources paths; the patched bundle holds them by the last path part).
	public const string LOCALIZATION = "LocalizationData";
	public const string ITEM_TABLE = "Data/item";
	public const string PUSH_TABLE = "Data/CharacterPushType";

	public static LocalizationDataList m_LocalizationDataList = new LocalizationDataList(LOCALIZATION);

	public static PetDataList m_PetDataList = new PetDataList("Data/PartnerData");
	public static PatnerActiveSkillDataList m_PatnerActiveSkillDataList = new PatnerActiveSkillDataList("Data/PatnerSkill");
	public static PartnerEvolTree m_PartnerEvolTree = new PartnerEvolTree("Data/PartnerEvol");
	public static LoadingUIPetList m_LoadingUIPetList = new LoadingUIPetList("Data/LoadingUIPet");

	public static CharStatusDataList m_CharStatusDataList = new CharStatusDataList("Data/HeroStatus");
	public static CharacterSkillList m_CharacterSkill = new CharacterSkillList("Data/CharacterSkill", "Data/PassiveSkill");
	public static SkillLevelList m_SkillLevelList = new SkillLevelList("Data/SkillLevel");
	public static UserLevelList m_UserLevelList = new UserLevelList("Data/UserLevel");
	public static ClanLevelList m_ClanLevelList = new ClanLevelList("Data/ClanLevel");
	public static VipLevelList m_VipLevelList = new VipLevelList("Data/VipLevel");

	public static QuestDataList m_QuestDataList = new QuestDataList("Data/QuestData");
	public static QuestRankNameList m_QuestRankNameList = new QuestRankNameList("Data/QuestRankName");
	public static MonsterDataList m_MonsterDataList = new MonsterDataList("Data/MonsterData");
	public static MonsterSkillDataList m_MonsterSkillDataList = new MonsterSkillDataList("Data/MonsterSkillData");
	public static MonsterPassiveSkillDataList m_MonsterPassiveSkillDataList = new MonsterPassiveSkillDataList("Data/MonsterPassiveSkillData");
	public static ZoneBlockObjectDataList m_ZoneBlockObjectDataList = new ZoneBlockObjectDataList("Data/ZoneBlockObjectData");
	public static ZoneBlockObjectDataList m_SwitchObjectDataList = new ZoneBlockObjectDataList("Data/SwitchObjectData");
	public static DungeonTeamData m_DungeonTeamData = new DungeonTeamData("Data/DungeonTeam");
	public static DungeonTeamBuffData m_DungeonTeamBuffData = new DungeonTeamBuffData("Data/DungeonTeamBuff");

	public static ItemOptionList m_ItemOptionList = new ItemOptionList("Data/ItemOption");
	public static ItemLevelList m_ItemLevelList = new ItemLevelList("Data/ItemLevel");
	public static MixItemDataList m_MixItemDataListList = new MixItemDataList("Data/MixItemData");
	public static GachaProductList m_GachaProductList = new GachaProductList("Data/GachaProduct");

	public static AchievementData m_Achievement = new AchievementData("Data/Achievement");
	public static LoginEventList m_LoginEventList = new LoginEventList("Data/LoginEvent");
	public static GuideData m_GuideData = new GuideData("Data/GuildGuide");
	public static DefineData m_DefineData = new DefineData("Data/Define");
	public static TipDataList m_TipData = new TipDataList("Data/TipData");
	public static ChatFilterList m_ChatFilter = new ChatFilterList("Data/ChatFilter");
	public static ServerListData m_ServerListData = new ServerListData("Data/ServerList");
	public static SoundDataList m_SoundDataList = new SoundDataList("Data/SoundData");

	// Owned here, read by nothing yet: their classes load no rows (BulletDataList, MapDataList) or
	// nothing looks them up (NpcDataList). NpcDataList loads when its file is there.
	public static NpcDataList m_NpcDataList = new NpcDataList("Data/NpcData");
	public static BulletDataList m_BulletDataList = new BulletDataList("Data/BulletData");
	public static MapDataList m_MapDataList = new MapDataList("Data/MapData");

	/// <summary>
	/// True once Load has run to its end.
	/// </summary>
	public static bool isLoaded = false;

	/// <summary>
	/// The tables Load reads, in order (localization is read before them).
	/// </summary>
	public static TableData[] Tables
	{
		get
		{
			return new TableData[]
			{
				m_ChatFilter, m_SoundDataList, m_ServerListData, m_TipData, m_DefineData,
				m_UserLevelList, m_ClanLevelList, m_VipLevelList, m_ItemLevelList,
				m_CharStatusDataList, m_CharacterSkill, m_SkillLevelList,
				m_PetDataList, m_PatnerActiveSkillDataList, m_PartnerEvolTree, m_LoadingUIPetList,
				m_QuestDataList, m_QuestRankNameList,
				m_MonsterDataList, m_MonsterSkillDataList, m_MonsterPassiveSkillDataList,
				m_ZoneBlockObjectDataList, m_SwitchObjectDataList, m_NpcDataList,
				m_DungeonTeamData, m_DungeonTeamBuffData,
				m_ItemOptionList, m_MixItemDataListList, m_GachaProductList,
				m_Achievement, m_LoginEventList, m_GuideData,
			};
		}
	}

	public static IEnumerator Load()
	{
		isLoaded = false;

		// Rows already loaded win over a reload (LocalizationDataList keeps the first), so after
		// BiLocalization.FirstLoad this adds nothing.
		m_LocalizationDataList.ReadyToLoad(LOCALIZATION);
		LoadTable(m_LocalizationDataList);
		yield return null;

		TableData[] tables = Tables;
		for (int i = 0; i < tables.Length; ++i)
		{
			LoadTable(tables[i]);
			yield return null;
		}

		LoadIntoGameManager(ITEM_TABLE, true);
		yield return null;
		LoadIntoGameManager(PUSH_TABLE, false);
		yield return null;

		isLoaded = true;
		Debug.Log("DataLoader: tables loaded");

		if (BiSingleton<UIMgr>.isCreate)
		{
			BiSingleton<UIMgr>.Instance.SendEvent("DataLoad_Success", null, null);
		}
	}

	/// <summary>
	/// Loads every table at once, without frames in between (tests, tools).
	/// </summary>
	public static void LoadAll()
	{
		IEnumerator e = Load();
		while (e.MoveNext())
		{
		}
	}

	/// <summary>
	/// One table by its name; a table whose rows do not parse is logged and left as far as it got,
	/// so the tables after it still load.
	/// </summary>
	static void LoadTable(TableData table)
	{
		try
		{
			table.Load();
		}
		catch (Exception e)
		{
			Debug.LogError("DataLoader: table \"" + table.FileName + "\" failed: " + e.Message);
		}
	}

	/// <summary>
	/// The item table (gamemanager.loaditem) or the push table (gamemanager.loadcharacterpushtype):
	/// text files with three header lines, parsed by gamemanager.
	/// </summary>
	static void LoadIntoGameManager(string fileName, bool items)
	{
		if (gamemanager.Instance == null)
		{
			Debug.Log("DataLoader: no gamemanager, \"" + fileName + "\" not loaded");
			return;
		}
		byte[] bytes = TableData.ReadTable(fileName);
		if (bytes == null)
		{
			Debug.Log("TableData: no table \"" + fileName + "\"");
			return;
		}
		try
		{
			if (items)
				gamemanager.Instance.loaditem(bytes);
			else
				gamemanager.Instance.loadcharacterpushtype(bytes);
		}
		catch (Exception e)
		{
			Debug.LogError("DataLoader: table \"" + fileName + "\" failed: " + e.Message);
		}
	}
}
