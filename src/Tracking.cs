/*
 * Reports player and purchase events to analytics services. Init starts a Flurry session and
 * creates the GameObjects that carry the MobileAppTracker and Chartboost components. The logging
 * methods build a Hashtable of parameters, usually the account ID, OS version and device model,
 * and pass it with an event name to Flurry's LogEvent. Registration, TutorialComplete at step 4
 * and PurchasesComplete also forward to MATManager.instance, and Login also sends a log to
 * WeldatoAnalyticsSystem. Values are read from shared singletons such as NetDataManager,
 * gamemanager and GlobalInApp at call time.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using Analytics;

/// <summary>
/// Static helpers that fill a parameter table and send one named event to Flurry, some also to
/// MobileAppTracker or WeldatoAnalyticsSystem. Event names and parameter keys are matched as
/// strings by the receiving dashboards, so renaming one splits the data.
/// </summary>
public class Tracking
{
	/// <summary>
	/// Run before the logging methods. It is the only shown code that creates a MATManager
	/// component, and Registration, TutorialComplete and PurchasesComplete call
	/// MATManager.instance.
	/// </summary>
	public static void Init()
	{
		MonoSingleton<Flurry>.Instance.StartSession("FLURRY_API_KEY_PLACEHOLDER_1", "FLURRY_API_KEY_PLACEHOLDER_2");


		// Each SDK component gets its own new root GameObject, so calling Init twice creates a
		// second set.
		GameObject go = new GameObject("MobileAppTracker");
		go.AddComponent<MATManager>();

		GameObject ChartboostObject = new GameObject("Chartboost");
		ChartboostObject.AddComponent<ChartboostSDK.Chartboost>();

		GameObject go2 = new GameObject("ChartboostManager");
		ChartboostManager Instance = go2.AddComponent<ChartboostManager>();

		WeldatoAnalyticsSystem.SetLogCert();
	}


	public static void Install()
	{
	}

	/// <summary>
	/// Maps the login type to an event name and, for Facebook or Google, adds an account key equal
	/// to AccountID. Any type other than the three handled leaves both the name and the table
	/// empty, but the Flurry and Weldato calls still run.
	/// </summary>
	public static void Login(int type)
	{
		//flurry start
		Hashtable ht = new Hashtable();
		string strLog = string.Empty;

		if (type == (int)GlobalEnums.eLoginType.PLAYNOW) {
			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["User Name"] = NetDataManager.Instance.userData.NickName;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();
			strLog = "Login Play Now";
		} else if (type == (int)GlobalEnums.eLoginType.FACEBOOK) {
			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["User Name"] = NetDataManager.Instance.userData.NickName;
			ht["Facebook account"] = NetDataManager.Instance.AccountID;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();
			strLog = "Login Facebook";
		} else if (type == (int)GlobalEnums.eLoginType.GOOGLE) {
			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["User Name"] = NetDataManager.Instance.userData.NickName;
			ht["Google account"] = NetDataManager.Instance.AccountID;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();
			strLog = "Login Google";
		}

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
		// Sent for every login type, using the gateway index and clan name rather than the Flurry
		// table.
		WeldatoAnalyticsSystem.SendLogUV(NetDataManager.Instance.GateWayIDX.ToString(), NetDataManager.Instance.ClanName);
		//flurry end
	}

	public static void UseCubic()
	{
		Hashtable ht = new Hashtable();
		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("Buy in Shop", ht);
	}


	public static void FirstBuy()
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("1st Buy", ht);
	}

	/// <summary>
	/// Type 0 logs the item gacha event and type 1 the companion gacha event. Any other value
	/// builds the table and sends nothing.
	/// </summary>
	public static void BuyItem(int type)
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		if (type == 0) {
			MonoSingleton<Flurry>.Instance.LogEvent("Buy Item Gacha", ht);
		} else if (type == 1) {
			MonoSingleton<Flurry>.Instance.LogEvent("Buy Companion Gacha", ht);
		}
	}

	public static void BuyGold()
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("Buy Gold", ht);
	}

	/// <summary>
	/// Sends two Flurry events: a generic REGISTRATION event, then one named by login type that
	/// uses the clan name as User Name. Any type other than Facebook or Google is reported as PLAY
	/// NOW, and the Google name's trailing space is part of the event name. Finally passes the raw
	/// type and account ID to MATManager.
	/// </summary>
	public static void Registration(int type)
	{
		Hashtable ht = new Hashtable();

		string strLog = string.Empty;
		{
			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();
			strLog = "REGISTRATION";
		}

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);


		// The second event carries different keys, so a fresh table is built instead of adding to
		// the one already passed to LogEvent.
		ht = new Hashtable();
		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["User Name"] = NetDataManager.Instance.ClanName;

		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		if (type == (int)GlobalEnums.eLoginType.FACEBOOK) {
			ht["Facebook account"] = NetDataManager.Instance.AccountID;
			strLog = "REGISTRATION - FACEBOOK";
		} else if (type == (int)GlobalEnums.eLoginType.GOOGLE) {
			ht["Google account"] = NetDataManager.Instance.AccountID;
			strLog = "REGISTRATION - GOOGLE ";
		} else {
			strLog = "REGISTRATION - PLAY NOW";
		}

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);


		MATManager.instance.Registration(type, NetDataManager.Instance.AccountID);
	}

	/// <summary>
	/// Carries no User ID, only the OS version and device model. Any type other than Facebook or
	/// Google keeps the Play now name.
	/// </summary>
	public static void BeforeRegistration(int type)
	{
		Hashtable ht = new Hashtable();

		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		string strLog = "Begin Registration Play now";

		switch (type) {
		case (int)GlobalEnums.eLoginType.FACEBOOK:
			strLog = "Begin Registration Facebook";
			break;
		case (int)GlobalEnums.eLoginType.GOOGLE:
			strLog = "Begin Registration Google";
			break;
		}


		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	}

	public static void ClaneLVUp(int level)
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();
		// The level is part of the event name, so level 5 logs as "Clan lvl 5" and each level is
		// counted as a separate event.
		string strLog = new StringBuilder().AppendFormat("Clan lvl {0}", level).ToString();

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	}

	public static void CharacterLVUp(int level, string characterName)
	{
		// Only level 2 is reported, and nothing here prevents a repeat if the method is called
		// with level 2 again.
		if (level == 2) {
			Hashtable ht = new Hashtable();

			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
			ht["Device model"] = SystemPlugin.DeviceModel();
			ht["Character type"] = characterName;

			MonoSingleton<Flurry>.Instance.LogEvent("1st Character level 2", ht);

		}
	}

	public static void TutorialComplete(int step)
	{
		string strLog = string.Empty;

		// Steps 1 to 14 each have a fixed name. Any other step leaves the name empty, but the
		// event is still sent.
		switch (step) {
		case 1:
			strLog = "Tutorial 1: UI interface";
			break;
		case 2:
			strLog = "Tutorial 2: Equipment";
			break;
		case 3:
			strLog = "Tutorial 3: Dungeon entry";
			break;
		case 4:
			strLog = "Tutorial 4: Companion Gacha & Equip";
			break;
		case 5:
			strLog = "Tutorial 5: Skill";
			break;
		case 6:
			strLog = "Tutorial 6: Equip Enhance";
			break;
		case 7:
			strLog = "Tutorial 7: Merc Enhance";
			break;
		case 8:
			strLog = "Tutorial 8: Item combine";
			break;
		case 9:
			strLog = "Tutorial 9: Equip Pores";
			break;
		case 10:
			strLog = "Tutorial 10: Equip Evo";
			break;
		case 11:
			strLog = "Tutorial 11: Merc Evo";
			break;
		case 12:
			strLog = "Tutorial 12: Relic";
			break;
		case 13:
			strLog = "Tutorial 13: Baron";
			break;
		case 14:
			strLog = "Tutorial 14: Arena";
			break;
		}

		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["User Name"] = NetDataManager.Instance.userData.NickName;
		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	
		// Step 4 also counts as finishing the tutorial: it sends a separate "Tutorial completed"
		// event with the step number and reports completion to MATManager.
		if (step == 4) {

			Hashtable ht2 = new Hashtable();

			ht2["User ID"] = NetDataManager.Instance.AccountID;
			ht2["User Name"] = NetDataManager.Instance.userData.NickName;
			ht2["iOS or Android version"] = SystemPlugin.OSVersion();
			ht2["Device model"] = SystemPlugin.DeviceModel();
			ht2["Step"] = step;

			MonoSingleton<Flurry>.Instance.LogEvent("Tutorial completed", ht2);

			MATManager.instance.TutorialComplete(NetDataManager.Instance.AccountType, NetDataManager.Instance.AccountID);
		}
	}

	public static void InitPurchases(int code)
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iAP Pack code"] = code.ToString();
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("Purchase initiated", ht);
	}

	/// <summary>
	/// Takes no code argument. The pack code comes from GlobalInApp.m_MarketCode, so this reports
	/// whatever code is stored there when it is called.
	/// </summary>
	public static void PurchasesCancle()
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iAP Pack code"] = GlobalInApp.m_MarketCode.ToString();
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("Purchase failed", ht);
	}

	/// <summary>
	/// Revenue goes into the first-purchase table as the raw price but into the completed table as
	/// a string, so the two events carry the value in different types.
	/// </summary>
	public static void PurchasesComplete(PurchaseItem item, bool isFirstBuy)
	{
		Debug.Log("item.ProductID : " + item.ProductID.ToString());
		Debug.Log("item.CurrenyCode : " + item.CurrenyCode.ToString());
		Debug.Log("item.Price : " + item.Price.ToString());

		if (isFirstBuy) {
			Hashtable ht = new Hashtable();

			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["Order or Receipt ID"] = item.PurchaseData;
			ht["Revenue"] = item.Price;
			ht["Currency Code"] = item.CurrenyCode;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();

			MonoSingleton<Flurry>.Instance.LogEvent("First Purchase", ht);
		}

		//Purchase completed
		{
			Hashtable ht = new Hashtable();

			ht["User ID"] = NetDataManager.Instance.AccountID;
			ht["Order or Receipt ID"] = item.PurchaseData;
			ht["Revenue"] = item.Price.ToString();
			ht["Currency Code"] = item.CurrenyCode;
			ht["iOS or Android version"] = SystemPlugin.OSVersion();
			ht["Device model"] = SystemPlugin.DeviceModel();

			MonoSingleton<Flurry>.Instance.LogEvent("Purchase Completed", ht);

			// Package products log one more event that reuses the same table.
			if (GlobalInApp.m_IsPakageProduct) {
				MonoSingleton<Flurry>.Instance.LogEvent("Pop-up Purchase", ht);
			}

			// Forwards price, currency, order ID, purchase data and signature to MATManager for
			// every completed purchase, first or not.
			MATManager.instance.Purchase(NetDataManager.Instance.AccountType, NetDataManager.Instance.AccountID,
				item.ProductID, item.Price, item.CurrenyCode, item.orderID, item.PurchaseData,
				item.signature
			);
		
		}
	}

	/// <summary>
	/// Nothing here limits this event to once a day, so the caller decides when it is sent. As in
	/// the second Registration event, User Name is the clan name.
	/// </summary>
	public static void OneDayLogin()
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["User Name"] = NetDataManager.Instance.ClanName;

		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		MonoSingleton<Flurry>.Instance.LogEvent("Real DAU - 1st Daily Lobby view", ht);
	}

	/// <summary>
	/// Chooses the event from the current game mode. World boss adds the boss index, raid boss adds
	/// the current quest's boss id, and dungeon, elite and challenge add the quest ID. The last two
	/// fall back to "0" when no current quest is set. Arena adds nothing, and any other mode sends
	/// with an empty name.
	/// </summary>
	public static void Quest()
	{
		Hashtable ht = new Hashtable();

		ht["User ID"] = NetDataManager.Instance.AccountID;
		ht["iOS or Android version"] = SystemPlugin.OSVersion().ToString();
		ht["Device model"] = SystemPlugin.DeviceModel();

		string strLog = string.Empty;

		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS) {
			ht["Worldboss ID"] = NetDataManager.Instance.worldbossdata.BossIDX.ToString();
			strLog = "Worldboss";
		} else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS) {
			if (gamemanager.Instance.currentQuest != null) {
				ht["Raidboss ID"] = gamemanager.Instance.currentQuest.boossid.ToString();
			} else {
				ht["Raidboss ID"] = "0";
			}

			strLog = "Raidboss";
		} else if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE) {
			strLog = "Arena";
		} else if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON || gamemanager.Instance.m_eGameMode == E_GAME_MODE.ELITE || gamemanager.Instance.m_eGameMode == E_GAME_MODE.CHALLENGE) {
			if (gamemanager.Instance.currentQuest != null) {
				ht["Quest ID"] = gamemanager.Instance.currentQuest.m_questID.ToString();
			} else {
				ht["Quest ID"] = "0";
			}

			strLog = "Quest";
		}

		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	}

	/// <summary>
	/// Both patch events carry only the OS version and device model.
	/// </summary>
	public static void PatchStart()
	{
		Hashtable ht = new Hashtable();

		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		string strLog = "Start Patch Download";


		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	}

	public static void PatchEnd()
	{
		Hashtable ht = new Hashtable();

		string strLog = string.Empty;

		ht["iOS or Android version"] = SystemPlugin.OSVersion();
		ht["Device model"] = SystemPlugin.DeviceModel();

		strLog = "Complete Patch Download";


		MonoSingleton<Flurry>.Instance.LogEvent(strLog, ht);
	}
}
