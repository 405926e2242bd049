/*
 * Static per-run tally of experience, gold, item pickups and relic flags for the local player.
 * Init zeroes every field and empties the item list. AddGainExp adds bonus-scaled experience,
 * shares the base amount with living pets and handles at most one level-up per call. AddGainGold
 * and AddGainItemCount update their totals and send a "RefreshGetItemValue" UI event.
 */
using System.Collections.Generic;

public class DungeonPlayInfo
{
	public static int m_CharLevel = 0;			// 이번던젼생겼을경우 현재레벨+.
	public static int m_BaseCharExp = 0;		// 경험치 기초 수치	// 현재경험치 
	public static int m_MaxCharExp = 0;			// 최대 경험치.
	public static int m_GainCharExp = 0;
	public static bool m_IsDropRelic = false;
	public static List<int> m_lstGetItem = new List<int>();

	public static int m_TotalGainExp = 0;
	public static int m_TotalGainGold = 0;
	public static int m_TotalGainItemCont = 0;
	public static byte m_IsGainRelic = 0;

	public static int m_MaxTotalExp = 0;
	public static int m_MaxTotalGold = 0;

	public static void Init()
	{
		m_CharLevel = 0;
		m_BaseCharExp = 0;
		m_MaxCharExp = 0;
		m_GainCharExp = 0;
		m_TotalGainExp = 0;
		m_TotalGainGold = 0;
		m_TotalGainItemCont = 0;
		m_IsGainRelic = 0;
		m_IsDropRelic = false;
		m_MaxTotalExp = 0;
		m_MaxTotalGold = 0;
		m_lstGetItem.Clear();
	}

	// 경험치획득량 계산.
	public static void AddGainExp(int exp)
	{
		if (TutorialManager.Instance.bTutorialMode) return;         //튜토리얼모드에서는 경험치를 먹지 못한다.
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS) return;

		// The bonus is truncated to int: exp 100 with m_ExpUP 0.25 gives 25, so the player banks
		// 125.
		int nAddExp = (int)(exp * gamemanager.Instance.localplayer.m_ExpUP);

		List<UnityEngine.GameObject> PetList = BiSingleton<ZoneMng>.Instance.GetPetList();
		// Pets receive the unscaled exp without the player's bonus, and only while their hp is
		// above zero and they are not in Death state.
		for (int i = 0; i < PetList.Count; i++)
		{
			if (PetList[i].GetComponent<Pet>().m_hp <= 0.0f)            //채력이 없는 경우에는 경험치를 먹지 못한다.
				continue;

			if (PetList[i].GetComponent<Pet>().IsActorState(E_ACTOR_STATE.Death))           //크리처가 죽은 경우에는 경험치를 줄 수 없다.
				continue;

			if (PetList[i].GetComponent<Pet>() != null)
				PetList[i].GetComponent<Pet>().AddGainExp(exp);
		}

		// A dead player banks nothing, but pets were already credited above.
		if (!gamemanager.Instance.localplayer.IsActorState(E_ACTOR_STATE.Death))
		{
			m_GainCharExp += exp + nAddExp;
			m_TotalGainExp += exp + nAddExp;
		}

		ClanLevel data = DataLoader.m_ClanLevelList.GetData(NetDataManager.Instance.userData.ClanLV);

		// 캐릭터 레벨이 연맹 레벨에 의해 최대레벨보다 크거나 같다면 경헙치를 떨궈주지 않는다.
		if (data.MaxCharLv <= NetDataManager.Instance.playCharacter.LV)
			return;



		// The test is strictly greater, so reaching exactly m_MaxCharExp does not level up.
		// Example: base 50, gain 120 and max 150 give an overflow of 20, which becomes the gain
		// under the next level's need.
		if (m_GainCharExp + m_BaseCharExp > m_MaxCharExp)
		{
			int nResultExp = (m_GainCharExp + m_BaseCharExp) - m_MaxCharExp;
			m_CharLevel += 1;
			UserLevel nextLevel = DataLoader.m_UserLevelList.GetData(m_CharLevel);
			m_BaseCharExp = 0;
			m_GainCharExp = nResultExp;
			m_MaxCharExp = nextLevel.need;


			// Levelling up refills the player's hp to full before the effect and the UI event.
			gamemanager.Instance.localplayer.m_hp = gamemanager.Instance.localplayer.m_fullhp;
			gamemanager.Instance.localplayer.ShowLevelUpEffect();

			BiSingleton<UIMgr>.Instance.SendEvent("INGAME_LevelUP", m_CharLevel, null);
		}
	}

	public static void AddGainGold(int Gold)
	{
		if (TutorialManager.Instance.bTutorialMode) return;         //튜토리얼 모드에서는 이머니를 먹지 못한다.

		// Gold 100 with m_GoldUp 0.5 adds 150; unlike experience, raid-boss mode does not block
		// gold.
		int nAddGold = (int)(Gold * gamemanager.Instance.localplayer.m_GoldUp);

		m_TotalGainGold += Gold + nAddGold;

		BiSingleton<UIMgr>.Instance.SendEvent("RefreshGetItemValue", null, null);
	}

	public static void AddGainItemCount()
	{
		m_TotalGainItemCont++;

		BiSingleton<UIMgr>.Instance.SendEvent("RefreshGetItemValue", null, null);
	}

	public static void AddGainItem(int nItemID)
	{
		// Duplicates are kept, so the list records each pickup in order.
		m_lstGetItem.Add(nItemID);
	}
}
