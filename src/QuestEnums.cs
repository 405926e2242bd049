// The play modes, dungeon states, quest kinds and tutorial steps (written for the .NET build: no file
// of the game defined them).

/// <summary>
/// What the player is doing now (gamemanager.m_eGameMode). Nothing stores or sends it as a number.
/// </summary>
public enum E_GAME_MODE
{
	DEFAULT,
	HOME,
	VILLAGE,
	BATTLE,
	DUNGEON,
	ELITE,
	CHALLENGE,
	RAIDBOSS,
	WORLDBOSS,
	CRUSADER,
	TODADYDUNGEON,
	GACHA,
}

/// <summary>
/// The state of a dungeon run (DungeonManager.m_eGameState). The order is part of the rules:
/// states up to Ing are play (Die is still play: the player may continue), Option marks the end of
/// play, and the code compares with it: DungeonUI reconnects only past Option, a pet takes no
/// damage past Clear, a monster none from End on.
/// </summary>
public enum E_GAME_STATE
{
	None,
	Init,
	Start,
	Ing,
	Die,
	Option,
	Clear,
	End,
	Success,
	Fail,
	Success_Result_Delay,
	Success_Result_Reward_Pet,
	Success_Result,
}

/// <summary>
/// Older spellings of the "still fighting" state that enemy FSM actions compare m_eGameState with
/// (past it, monsters stop acting): the same value as DungeonManager.DungeonGameState.GAME_ING.
/// </summary>
public static class EGameState
{
	public const E_GAME_STATE INGAME = E_GAME_STATE.Ing;
}

/// <summary>
/// See EGameState: setStateEnemyFsmAction's spelling of the same limit.
/// </summary>
public static class E_DUNGEON_GAME_STATE
{
	public const E_GAME_STATE SPAWN_READY = E_GAME_STATE.Ing;
}

/// <summary>
/// Which quest list a QuestUI subclass shows: the key of NetDataManager.m_DicModeQuestList it reads
/// (OnProtocol.onQuestList files codes 1xxx under 1, 8xxx under 2, 9xxx under 3; onRaidBossList
/// fills 4, the daily list 5; SelectQuestUI unlocks Elite, Challenge and Daily by keys 2, 3, 5).
/// </summary>
public enum E_QUEST_LIST
{
	Normal = 1,
	Elite = 2,
	Challege = 3,
	Baron = 4,
	Daily = 5,
}

/// <summary>
/// The quest difficulty, stored as an int under "QuestDifficulty".
/// </summary>
public enum E_QUEST_LEVEL_DIFFICULTY
{
	Normal,
	Hard,
	Hell,
}

/// <summary>
/// QuestData.questType: QuestDetailUI names 0 baron (path), 1 normal, 2 collect, 3 defence,
/// 4 boss, 5 challenge, 6 elite.
/// </summary>
public enum QuestType
{
	Path = 0,
	Normal = 1,
	Collect = 2,
	Defense = 3,
	Boss = 4,
	Challenge = 5,
	Elite = 6,
}

/// <summary>
/// EnemyDieState's spelling: a wave quest is the defence quest (monsters come back in waves).
/// </summary>
public enum EQuestType
{
	wave = (int)QuestType.Defense,
}

/// <summary>
/// The asset-bundle version passed as an int to AssetBundleManager (P_Kun loads pet bundles with 1).
/// </summary>
public static class E_ResourceType
{
	public const int E_ASSETBUNDLE_PET = 1;
}

/// <summary>
/// Where a tutorial PlayMaker action anchors its pointer (a field type only; no member is read).
/// </summary>
public enum TutorialControllerAnchor
{
	Center,
	Top,
	Bottom,
	Left,
	Right,
}

/// <summary>
/// Tutorial steps (the int TutorialManager.Step, 1..MaxTutorialStep) that open a forge screen: GameUI
/// opens ForgeUI in steps 6, 8, 9 and 10, EnchentEquipUI runs its part in step 6 and WorkEquipUI in
/// step 9; the buttons are Rhm1..Rhm4 in this order.
/// </summary>
public enum TutorialStepType
{
	OPEN_ENCHANT = 6,
	OPEN_ITEM_MIX = 8,
	OPEN_WORK = 9,
	OPEN_EVOLUTION = 10,
}

/// <summary>
/// Raid_GameStart's step: the quest is started in step 3 (GameUI opens SelectQuestUI in step 3).
/// </summary>
public enum TutorialEnum
{
	ClickQuestStart = 3,
}

/// <summary>
/// The server's tutorial step numbers: step 5 is where the player goes to the village, and the
/// player binary is sent there (TutorialClearRequest sends it at step 5 too).
/// </summary>
public enum eTutorialStep
{
	STEP_005_GOTO_VILLAGE = 5,
}
