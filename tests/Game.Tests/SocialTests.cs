using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Engine = UnityEngine.Player;

/// <summary>
/// Mail, achievements, friends and chat through the game's own screens (MailUI, AchieveUI, MessengerUI,
/// ChattingUI) opened from GameUI's buttons, with the server stand-in in this process (ForgeHarness's bench: a fresh
/// account, the client's own IOCPClient). Each test starts from a fresh device (PlayerPrefs emptied).
/// </summary>
[Collection("Engine")]
public class SocialTests
{
	readonly ITestOutputHelper o;
	public SocialTests(ITestOutputHelper o) { this.o = o; }

	const string Root = "UIMgr/UI Root";
	const string Menu = Root + "/GameUI";

	internal static void Boot()
	{
		ForgeHarness.Boot();
		// The keep-alive the world login starts (Networker.SendWorldLogin): without it the game socket times out after 10 s
		// (the chat test) and the client reconnects, which the next test's bench would inherit.
		Networker.Instance.LivePacketStart();
		// A fresh device for the counters this issue reads (only its own keys: other benches keep theirs).
		foreach (string k in new[] { "JbkDay", "JbkWeek", "JbkAchieve", "ALLCHATTOGGLE", "mailCount" }) BiUtil.DeleteKey(k);
		for (int i = 1; i <= 185; i++) { BiUtil.DeleteKey("Achieve" + i); BiUtil.DeleteKey("achieverewardlist_AlreadyShow_" + i); }
		// What the login asks after CharacterList (OnProtocol.ResponseWorldLogin, LoginUI): the achievement list (GameUI.Open
		// reads it) and the tutorial step (a finished tutorial lets the menu buttons work).
		Networker.Instance.mIOCPClient.send(new Net.PacketAchieveRewardListReq(), false);
		Networker.Instance.mIOCPClient.send(new Net.PacketTutorialGetStepReq(), false);
		ForgeHarness.Pump();
		// The town screen, as VillageMode opens it (the bench could not open it without that list).
		if (Engine.FindPath(Menu) == null) BiSingleton<UIMgr>.Instance.Open("GameUI");
		ForgeHarness.Pump();
		// The town opens with the attendance and notice popups on top; the player closes them first.
		for (int i = 0; i < 3 && BiSingleton<UIMgr>.Instance.currentPopup != null; i++)
		{
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			ForgeHarness.Pump();
		}
	}

	static string Do(string line) { return ForgeHarness.Do(line); }

	static string Label(string path)
	{
		UnityEngine.GameObject go = Engine.FindPath(path);
		Assert.True(go != null, "no object at " + path);
		return go.GetComponent<UILabel>().text;
	}

	static void Close(string container)
	{
		UnityEngine.GameObject go = Engine.FindPath(Root + "/" + container);
		if (go != null) BiSingleton<UIMgr>.Instance.ClosePopUp(go.GetComponent<UIContainer>());
		ForgeHarness.Pump();
	}

	static void Server(Action a) { lock (GameServer.World.Sync) a(); }

	/// <summary>A tap on this object, as the console's "tap PATH" delivers it (NGUI's click, if NGUI would hit it).</summary>
	internal static void Tap(UnityEngine.GameObject go)
	{
		Assert.True(go != null, "nothing to tap");
		UnityEngine.DeviceHooks.Tap(go);
		ForgeHarness.Pump();
	}

	/// <summary>The active child of this list whose label at labelPath reads text (rows the game names alike).</summary>
	internal static UnityEngine.GameObject Row(string list, string labelPath, string text)
	{
		UnityEngine.Transform l = Engine.FindPath(list).transform;
		for (int i = 0; i < l.childCount; i++)
		{
			UnityEngine.Transform r = l.GetChild(i);
			UnityEngine.Transform lab = r.FindChild(labelPath);
			if (r.gameObject.activeInHierarchy && lab != null && lab.GetComponent<UILabel>().text == text) return r.gameObject;
		}
		Assert.True(false, "no row '" + text + "' in " + list);
		return null;
	}

	// ---------------------------------------------------------------- mail

	static void OpenMail(string msg)
	{
		Tap(Row(Root + "/MailUI/ClipingPanel/ListPanel", "Lab_RewardName", msg));
	}

	[Fact]
	public void MailGivesApAndTheWeaponAndStopsFriendPointsAt2000()
	{
		Boot();
		GameServer.Account acc = ForgeHarness.Acc;
		o.WriteLine(Do("tap " + Menu + "/Left/Ani_0/Btn_Mail"));
		Assert.Equal("MailUI", ForgeHarness.Top);
		Assert.Equal(10, NetDataManager.Instance.mailList.Count);
		// A mail is kept 30 days: a fresh one shows 30 (or, a minute on, 29) days left.
		Assert.Matches("^(30|29) days left$", Row(Root + "/MailUI/ClipingPanel/ListPanel", "Lab_RewardName", "Some AP.").transform.FindChild("Lab_Remain").GetComponent<UILabel>().text);

		// AP: the popup shows the gift, OK takes it; the client's AP is the server's new total.
		OpenMail("Some AP.");
		Assert.Equal("5AP", Label(Root + "/MailUI/Popup/Lab_Number"));
		o.WriteLine(Do("tap " + Root + "/MailUI/Popup/OK"));
		Assert.Equal(55, acc.AP);
		Assert.Equal(55, NetDataManager.Instance.userData.ap);
		Assert.Equal(9, NetDataManager.Instance.mailList.Count);

		// An item: the weapon goes into the bag and its detail opens; the day mission "summon equip" is counted.
		OpenMail("A weapon for the road.");
		o.WriteLine(Do("tap " + Root + "/MailUI/Popup/OK"));
		Assert.Equal(2, acc.Items.Count(r => r.Code == 117101));
		Assert.Equal("Fine Guardian Weapon", Label(Root + "/ItemDetailUI/Top/Name"));
		Assert.Equal(1, AchivementManager.Instance.LoadDayData().SummonEquip);
		Do("tap " + Root + "/ItemDetailUI/Btn_back");

		// Friend points over the cap: MailUI refuses before asking the server, the mail stays.
		NetDataManager.Instance.userData.Rpiont = 1950;
		Server(() => acc.RPoint = 1950);
		OpenMail("Friend points.");
		Do("tap " + Root + "/MailUI/Popup/OK");
		Assert.Equal("You cannot hold more than 2000 friend points.", Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Assert.Contains(acc.Mails, m => m.Type == 6);
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		// Under the cap it is taken: 1900 + 100.
		NetDataManager.Instance.userData.Rpiont = 1900;
		Server(() => acc.RPoint = 1900);
		Do("tap " + Root + "/MailUI/Popup/OK");
		Assert.Equal(2000, acc.RPoint);
		Assert.Equal(2000, NetDataManager.Instance.userData.Rpiont);

		// Dungeon points are added on the client; arena points deleted are not given.
		OpenMail("Dungeon points.");
		Do("tap " + Root + "/MailUI/Popup/OK");
		Assert.Equal(30, acc.DPoint);
		Assert.Equal(30, NetDataManager.Instance.userData.Dpoint);
		OpenMail("Arena points.");
		Do("tap " + Root + "/MailUI/Popup/Remove");
		Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK");
		Assert.DoesNotContain(acc.Mails, m => m.Type == 14);
		Assert.Equal(0, acc.APoint);
		Assert.Equal(0, NetDataManager.Instance.userData.Apoint);
		Close("MailUI");
	}

	// ---------------------------------------------------------------- achievements

	[Fact]
	public void AReachedDayMissionIsClaimedForClanExpAndAnUnfinishedOneIsNot()
	{
		Boot();
		GameServer.Account acc = ForgeHarness.Acc;
		// Counted on the device as MailUI counts a mailed item (day 185, target 1), then uploaded.
		dayInfo day = AchivementManager.Instance.LoadDayData();
		day.SummonEquip = AchivementManager.Instance.CheckAchieveComplete(185, day.SummonEquip);
		AchivementManager.Instance.SaveDayData(day);
		ForgeHarness.Pump();
		DayBinaryInfo sent = new DayBinaryInfo();
		sent.day = AchivementManager.Instance.LoadDayData();
		Assert.Equal(sent.serialize(), acc.Day);
		// The toast.
		for (int i = 0; i < 5; i++) ForgeHarness.Pump(0.2f);
		Assert.Equal("'Today: Summon Equip' achieved!", Label(Root + "/AchivementMsg/LabelPanel/NameLabel"));

		Do("tap " + Menu + "/Left/Ani_0/Btn_Achieve");
		Assert.Equal("AchieveUI", ForgeHarness.Top);
		string list = Root + "/AchieveUI/Achievement0/ClipingPanel/ListPanel";
		UnityEngine.GameObject summon = Row(list, "Label/Lab_Name", "Today: Summon Equip");
		UnityEngine.GameObject challenge = Row(list, "Label/Lab_Name", "Today: Challenge Clear");
		Assert.True(Engine.FindPath(Root + "/AchieveUI/Btn_View/View0/New") != null, "the Day tab shows New");
		Assert.Equal("1/1", summon.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text);

		// The mistake: an unfinished mission (Challenge Clear, 0/1) has no claim button to tap.
		Assert.Equal("0/1", challenge.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text);
		Assert.False(challenge.transform.FindChild("Btn_Reward").GetComponent<UnityEngine.Collider>().enabled);
		Tap(challenge.transform.FindChild("Btn_Reward").gameObject);
		Assert.Empty(acc.AchieveDone);

		// The claim: 20 clan EXP takes 90/100 over the level (ClanLevelUp), the 1000 gold come by mail.
		Server(() => acc.ClanExp = 90);
		Tap(summon.transform.FindChild("Btn_Reward").gameObject);
		Assert.Contains(185, acc.AchieveDone);
		Assert.Equal(2, acc.ClanLV);
		Assert.Equal(2, NetDataManager.Instance.userData.ClanLV);
		Assert.Equal("2", Label(Root + "/ClanLevelUp/LabelPanel/NameLabel"));
		Assert.Contains(acc.Mails, m => m.Type == 2 && m.Attach == 1000 && m.Msg == "Achievement reward.");
		// The row now shows the clear badge and the full bar, and the Day tab has nothing left to claim.
		UnityEngine.GameObject row = Row(list, "Label/Lab_Name", "Today: Summon Equip");
		Assert.True(row.transform.FindChild("Btn_Reward/Clear").gameObject.activeSelf);
		Assert.Equal("1/1", row.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text);
		Assert.False(Engine.FindPath(Root + "/AchieveUI/Btn_View/View0/New") != null);
		Close("AchieveUI");
	}

	/// <summary>
	/// The zombie lord's raid cleared (OnProtocol counts raid boss 98001 as BossZombieClear): the secret tab shows
	/// "Secret: Boss Zombie Clear" and keeps "Secret: Joma Clear" hidden.
	/// </summary>
	[Fact]
	public void TheBossZombieSecretShowsByItsOwnCounter()
	{
		Boot();
		AchieveInfo ach = AchivementManager.Instance.LoadAchieveData();
		ach.BossZombieClear = AchivementManager.Instance.CheckAchieveComplete((int)eAchievment.eA_BossZombieClear, ach.BossZombieClear, 0);
		AchivementManager.Instance.SaveAchieveData(ach, true);
		ForgeHarness.Pump();

		Do("tap " + Menu + "/Left/Ani_0/Btn_Achieve");
		Assert.Equal("AchieveUI", ForgeHarness.Top);
		string list = Root + "/AchieveUI/Achievement3/ClipingPanel/ListPanel";
		Row(list, "Label/Lab_Name", "Secret: Boss Zombie Clear");
		UnityEngine.Transform l = Engine.FindPath(list).transform;
		for (int i = 0; i < l.childCount; i++)
			Assert.NotEqual("Secret: Joma Clear", l.GetChild(i).FindChild("Label/Lab_Name").GetComponent<UILabel>().text);
		Close("AchieveUI");
	}

	[Fact]
	public void GoogleServicesOfAGoogleAccountAnswerNotSignedIn()
	{
		int was = NetDataManager.Instance.AccountType;
		try
		{
			NetDataManager.Instance.AccountType = 3;          // a Google account (what LoginUI's Google sign-in sets)
			Boot();
			Do("tap " + Menu + "/Left/Ani_0/Btn_Gpg");
			Assert.Equal("GooglePopupUI", BiSingleton<UIMgr>.Instance.currentPopupPopup.GetType().Name);
			Assert.Contains("[AndroidGooglePlus] displayAchievement (not signed in)", Do("tap " + Root + "/GooglePopupUI/BtnPanel/Achievements"));
			Assert.Contains("[AndroidGooglePlus] displayAllLeaderboard (not signed in)", Do("tap " + Root + "/GooglePopupUI/BtnPanel/Leaderboard"));
			Do("tap " + Root + "/GooglePopupUI/BtnPanel/Close");
			Assert.Null(Engine.FindPath(Root + "/GooglePopupUI"));
			// The achievements screen's Google button: the same answer.
			Do("tap " + Menu + "/Left/Ani_0/Btn_Achieve");
			Assert.Contains("displayAchievement (not signed in)", Do("tap " + Root + "/AchieveUI/Btn_View/GoogleAchieve"));
			Close("AchieveUI");
		}
		finally { NetDataManager.Instance.AccountType = was; }
	}

	// ---------------------------------------------------------------- friends

	/// <summary>A tap on the MessengerUI tab with this caption (Init renames the four tabs alike, so they are found by caption).</summary>
	static void Tab(string caption)
	{
		UnityEngine.Transform tabs = Engine.FindPath(Root + "/MessengerUI/Btn_Friend").transform;
		for (int i = 0; i < tabs.childCount; i++)
		{
			UnityEngine.GameObject go = tabs.GetChild(i).gameObject;
			if (go.activeInHierarchy && go.transform.FindChild("Label").GetComponent<UILabel>().text == caption)
			{
				Tap(go);
				return;
			}
		}
		Assert.True(false, "no tab " + caption);
	}

	[Fact]
	public void FriendsAskAcceptSendAndCollectPointsAndRemove()
	{
		Boot();
		GameServer.Account me = ForgeHarness.Acc;
		GameServer.Account bob = null;
		string nick = "Bob" + Guid.NewGuid().ToString("N").Substring(0, 5);
		Server(() => { bob = GameServer.World.Create("7:bob" + Guid.NewGuid().ToString("N"), "bob", "", 7); bob.Nick = nick; });
		string m = Root + "/MessengerUI";

		Do("tap " + Menu + "/Top_Right/Ani_0/Btn_Friend");
		Assert.Equal("MessengerUI", ForgeHarness.Top);
		// Players tab: search by nickname; the mistake first (nothing typed), then Bob; ask him.
		Tab("Players");
		o.WriteLine(Do("tap OkPopupUI/BtnPanel/OK"));
		o.WriteLine(Do("tap " + m + "/ChanelUserPanel/SearchPanel/Invite"));
		o.WriteLine(Do("find OkPopupUI"));
		Assert.Equal("Please enter a nickname.", Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		Do("type " + m + "/ChanelUserPanel/SearchPanel/Input " + nick);
		Do("tap " + m + "/ChanelUserPanel/SearchPanel/Invite");
		Assert.Equal(nick, Label(m + "/ChanelUserPanel/ClipingPanel/ListPanel/Item 0/Label/Lab_Id"));
		o.WriteLine(Do("tap " + m + "/ChanelUserPanel/ClipingPanel/ListPanel/Item 0/OtherUserInvite"));
		Assert.Equal("Friend request sent to " + nick + ".", Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		Assert.Contains(me.Idx, bob.FriendReqs);

		// Bob asked too: his request waits in the Requests tab; accept it.
		Server(() => { bob.FriendReqs.Clear(); me.FriendReqs.Add(bob.Idx); });
		Tab("Requests");
		Assert.Equal(nick, Label(m + "/RequestFriendPanel/ClipingPanel/ListPanel/Item 0/Label/Lab_Id"));
		Do("tap " + m + "/RequestFriendPanel/ClipingPanel/ListPanel/Item 0/Accept");
		Assert.Contains(bob.Idx, me.Friends);
		Assert.Contains(me.Idx, bob.Friends);

		// Friends tab: send Bob points (+10 R), then the mistake (again at once: refused by the client).
		Tab("Friends");
		string row = m + "/GameFriendPanel/ClipingPanel/ListPanel/Item 0";
		Assert.Equal(nick, Label(row + "/Label/Lab_Id"));
		Do("tap " + row + "/SendRPoint");
		Assert.Contains(me.Idx, GameServer.Social.Gifts(bob));
		Assert.Equal(10, NetDataManager.Instance.userData.Rpiont);
		Assert.True(Engine.FindPath(row + "/SendRPoint/Black") != null, "the send button is dimmed");
		Do("tap " + row + "/SendRPoint");
		Assert.Equal("You already sent points to this friend.", Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");

		// Bob sent points back: collect them (+10 R).
		Server(() => GameServer.Social.Gifts(me).Add(bob.Idx));
		Tab("Players");
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		Tab("Friends");
		Do("tap " + row + "/AnsRPoint");
		Assert.Equal(20, me.RPoint);
		Assert.Equal(20, NetDataManager.Instance.userData.Rpiont);

		// Remove Bob.
		Do("tap " + row + "/Del");
		Do("tap " + Root + "/OkCanclePopupUI/BtnPanel/OK");
		Assert.Empty(me.Friends);
		Assert.Equal("The friend was removed.", Label(Root + "/OkPopupUI/LabelPanel/Text"));
		Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
		Close("MessengerUI");
	}

	[Fact]
	public void TheKakaoTabOfTheWemeBuildSaysKakaoIsNotLinked()
	{
		E_PUBLISH_TYPE was = DqGlobal.ePublishType;
		try
		{
			DqGlobal.ePublishType = E_PUBLISH_TYPE.Weme;
			Boot();
			Do("tap " + Menu + "/Top_Right/Ani_0/Btn_Friend");
			Tab("Kakao");
			// The Kakao stand-in is not signed in: no hashed talk id, so the friend list is not asked for.
			Assert.Equal("Your Kakao account is not linked.", Label(Root + "/OkPopupUI/LabelPanel/Text"));
			Assert.Equal("0", Label(Root + "/MessengerUI/KakaoUserPanel/InfoPanel/LabelPanel/InvitedFriend"));
			Do("tap " + Root + "/OkPopupUI/BtnPanel/OK");
			Close("MessengerUI");
		}
		finally { DqGlobal.ePublishType = was; }
	}

	// ---------------------------------------------------------------- chat

	/// <summary>A second chat client on the wire (another player's phone): the chat server's framing, as NetWorkChat writes it.</summary>
	sealed class OtherPhone : IDisposable
	{
		readonly TcpClient c;
		readonly NetworkStream s;
		public OtherPhone(int port, int gidx, string nick, int room)
		{
			c = new TcpClient("127.0.0.1", port);
			s = c.GetStream();
			Call(10001, w => { w.WriteInt32(gidx); w.WriteUniString(nick); w.WriteInt32(room); w.WriteUniString(string.Empty); });
		}

		public IPacketStream Call(short id, Action<IPacketStream> fields)
		{
			IPacketStream w = new IPacketStream();
			w.TCPStartWriteStream();
			w.WriteInt16(id);
			fields(w);
			w.TCPEndWriteStream();
			byte[] body = new byte[w.miPointer];
			Buffer.BlockCopy(w.mBaBuf, 0, body, 0, w.miPointer);
			sbyte[] key = RC4.GetKey();
			sbyte[] head = RC4.SwapKey(key);
			new RC4().EnCode(ref body, body.Length, key);
			byte[] frame = new byte[8 + body.Length];
			BitConverter.GetBytes(body.Length + 4).CopyTo(frame, 0);
			for (int i = 0; i < 4; i++) frame[4 + i] = (byte)head[i];
			body.CopyTo(frame, 8);
			s.Write(frame, 0, frame.Length);
			byte[] len = Read(4);
			byte[] rest = Read(BitConverter.ToInt32(len, 0));
			sbyte[] k = new sbyte[4];
			for (int i = 0; i < 4; i++) k[i] = (sbyte)rest[i];
			byte[] plain = rest.Skip(4).ToArray();
			new RC4().EnCode(ref plain, plain.Length, RC4.SwapKey(k));
			IPacketStream r = new IPacketStream(plain);
			r.StartReadStream();
			Assert.Equal(id, r.ReadInt16());
			return r;
		}

		byte[] Read(int n)
		{
			byte[] b = new byte[n];
			for (int got = 0; got < n; )
			{
				int k = s.Read(b, got, n - got);
				if (k <= 0) throw new InvalidOperationException("chat server closed");
				got += k;
			}
			return b;
		}

		public void Say(string text)
		{
			Call(10002, w => { w.WriteByte(1); w.WriteByte(0); w.WriteUniString(string.Empty); w.WriteUniString(string.Empty); w.WriteUniLongString(text); });
		}

		/// <summary>The lines waiting for this phone: "speaker: text".</summary>
		public List<string> Lines()
		{
			IPacketStream r = Call(10003, w => { });
			List<string> l = new List<string>();
			short n = r.ReadInt16();
			for (int i = 0; i < n; i++)
			{
				r.ReadByte(); r.ReadByte(); r.ReadUniString();
				string who = r.ReadUniString();
				l.Add(who + ": " + r.ReadUniLongString());
			}
			return l;
		}

		public void Dispose() { try { Call(10004, w => { }); } catch (Exception) { } c.Close(); }
	}

	static int LowFreePort()
	{
		// Below 32768: the game carries the chat port as a short (ConnetChatServer(string, short)).
		Random rng = new Random();
		for (int i = 0; i < 200; i++)
		{
			int p = rng.Next(20000, 32000);
			try { TcpListener l = new TcpListener(IPAddress.Loopback, p); l.Start(); l.Stop(); return p; }
			catch (SocketException) { }
		}
		throw new InvalidOperationException("no free port below 32768");
	}

	// The chat room the game logs in to (NetWorkChat's chat login): the server number, per language.
	static int Room()
	{
		NetDataManager nd = NetDataManager.Instance;
		return nd.currrentServer.ServerNo + ((int)PackageBuildMgr.sLocalizationLanguage - 1) * nd.serverInfo.Length;
	}

	static bool PumpUntil(Func<bool> done, double seconds)
	{
		Stopwatch w = Stopwatch.StartNew();
		while (w.Elapsed.TotalSeconds < seconds)
		{
			Engine.Step(1);
			if (done()) return true;
			Thread.Sleep(15);
		}
		return done();
	}

	// ChattingUI counts the lines in fixed 5-second windows (its FixedUpdate): a burst starts as a window does, so
	// that its lines fall in one window however many frames the answers before it took.
	static void ToChatWindowStart()
	{
		UIContainer ui = BiSingleton<UIMgr>.Instance.currentPopup;
		System.Reflection.FieldInfo timer = ui.GetType().GetField("chatTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		// Frames run without a pause here, so the game socket's 10-second idle time-out is held off, as Pump's keepAlive does.
		do { Networker.Instance.mIOCPClient.TimeOut = 10f; Engine.Step(1); } while ((float)timer.GetValue(ui) < 5f);
	}

	[Fact]
	public void ChatLinesGoBothWaysBadWordsAreMaskedAndTheFourthLineInFiveSecondsIsRefused()
	{
		Boot();
		int chatPortWas = GameServer.Server.ChatPort;
		if (GameServer.Server.ChatPort <= 0 || GameServer.Server.ChatPort > short.MaxValue)
		{
			GameServer.Server.ChatPort = LowFreePort();
			GameServer.Server.Start();
		}
		int port = GameServer.Server.ChatPort;
		NetDataManager nd = NetDataManager.Instance;
		nd.serverInfo = new[] { new Net.ServerInfo { ServerName = "Stand-in", ServerNo = 1, ServerIP = "127.0.0.1", ServerPort = (short)ForgeHarness.GamePort } };
		nd.currrentServer = nd.serverInfo[0];
		nd.userData.NickName = ForgeHarness.Acc.Nick;
		nd.userName = ForgeHarness.Acc.Nick;
		nd.GateWayIDX = ForgeHarness.Acc.Idx;
		int room = Room();
		Assert.False(TestManager.Instance.m_UsigCheat);

		NetWorkChat chat = BiSingleton<NetWorkChat>.Instance;
		using (OtherPhone bob = new OtherPhone(port, 999, "Bob", room))
		{
			try
			{
				chat.ConnetChatServer("127.0.0.1", (short)port);
				Assert.True(chat.isConnect, "the game's chat socket connected");
				Do("tap " + Menu + "/Top_Right/Ani_0/Btn_Chat");
				Assert.Equal("ChattingUI", ForgeHarness.Top);
				string cw = Root + "/ChattingUI/Chat Window";
				Func<string> shown = () => Label(cw + "/TextList/Label");

				// Good input: the line shows with the player's name and reaches Bob; Bob's answer shows here.
				Do("type " + cw + "/Input hello Bob");
				Do("tap " + Root + "/ChattingUI/Btn_Input");
				Assert.Contains("Smith:[-] hello Bob", shown());
				List<string> heard = new List<string>();
				Assert.True(PumpUntil(() => { heard.AddRange(bob.Lines()); return heard.Contains("Smith: hello Bob"); }, 10), "Bob heard: " + string.Join(" | ", heard));
				bob.Say("hi Smith");
				Assert.True(PumpUntil(() => shown().Contains("Bob: hi Smith"), 10), "shown: " + shown());

				// A bad word is masked before it is sent.
				Do("type " + cw + "/Input you shit");
				Do("tap " + Root + "/ChattingUI/Btn_Input");
				Assert.Contains("you xxx", shown());
				Assert.True(PumpUntil(() => { heard.AddRange(bob.Lines()); return heard.Contains("Smith: you xxx"); }, 10), "Bob heard: " + string.Join(" | ", heard));
				// A cheat line: cheats are off, so it is neither sent nor done.
				int cash = ForgeHarness.Acc.Cash;
				Do("type " + cw + "/Input /show me the money");
				Do("tap " + Root + "/ChattingUI/Btn_Input");
				Assert.Equal(cash, ForgeHarness.Acc.Cash);

				// Too fast: after three lines in five seconds the fourth is refused, for 30 seconds.
				for (int i = 0; i < 210; i++) Engine.Step(1);
				ToChatWindowStart();
				heard.Clear();
				foreach (string line in new[] { "one", "two", "three", "four" })
				{
					Do("type " + cw + "/Input " + line);
					Do("tap " + Root + "/ChattingUI/Btn_Input");
				}
				Assert.EndsWith("You are sending too fast. Please wait a moment.", shown());
				Assert.DoesNotContain("four", shown());
				Do("type " + cw + "/Input five");
				Do("tap " + Root + "/ChattingUI/Btn_Input");
				Assert.DoesNotContain("five", shown());
				PumpUntil(() => { heard.AddRange(bob.Lines()); return false; }, 5);
				Assert.Equal(new[] { "Smith: one", "Smith: two", "Smith: three" }, heard.ToArray());
				Close("ChattingUI");
			}
			finally
			{
				chat.Quit();
				// The chat's receive thread loops for the life of the app (a phone app's process); in this test process it
				// must not keep the run alive after the tests.
				System.Reflection.FieldInfo f = null;
				for (Type t = chat.GetType(); t != null && f == null; t = t.BaseType)
					f = t.GetField("m_ReciveThread", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				Thread th = f == null ? null : f.GetValue(chat) as Thread;
				if (th != null) th.IsBackground = true;
				GameServer.Server.ChatPort = chatPortWas;
			}
		}
	}

	// A burst after the first ban has run out is refused too: each ban lasts its 30 seconds.
	[Fact]
	public void ASecondBurstOfChatIsRefusedAsTheFirstWas()
	{
		Boot();
		Do("tap " + Menu + "/Top_Right/Ani_0/Btn_Chat");
		Assert.Equal("ChattingUI", ForgeHarness.Top);
		string cw = Root + "/ChattingUI/Chat Window";
		foreach (string burst in new[] { "a", "b" })
		{
			ForgeHarness.Do(ForgeHarness.Log, "wait 31", true);
			ToChatWindowStart();
			foreach (string n in new[] { "1", "2", "3", "4" })
			{
				Do("type " + cw + "/Input " + burst + n);
				Do("tap " + Root + "/ChattingUI/Btn_Input");
			}
			Assert.EndsWith("You are sending too fast. Please wait a moment.", Label(cw + "/TextList/Label"));
			Assert.DoesNotContain(burst + "4", Label(cw + "/TextList/Label"));
		}
		Close("ChattingUI");
	}

	// ---------------------------------------------------------------- chat after a restart

	[Fact]
	public void AfterARestartTheChatIsBackAndALineReachesAnotherPlayer()
	{
		try
		{
			HeroTests.ToLobby("Again1");
			// What a season change, a sign-out and a language change do: the session, the chat and the camera go, the title loads.
			gamemanager.Instance.ReStart();
			Assert.True(FirstRunTests.RunUntil(() => HeroTests.At("logo/TapPlz") != null, 30), "no title" + HeroTests.LogTail());
			// The saved guest signs in again on the title's touch, and the world login connects the chat again.
			HeroTests.Do("mouse down");
			HeroTests.Do("mouse up");
			Assert.True(FirstRunTests.RunUntil(() => BiSingleton<NetWorkChat>.Instance != null && BiSingleton<NetWorkChat>.Instance.isConnect && HeroTests.At("LobbyUI") != null, 30), "no chat after the restart" + HeroTests.LogTail());
			BiSingleton<UIMgr>.Instance.CloseAllPopup();
			using (OtherPhone bob = new OtherPhone(GameServer.Server.ChatPort, 999, "Bob", Room()))
			{
				Assert.True(FirstRunTests.RunUntil(() => { if (HeroTests.At("ChattingUI") == null) Engine.Execute("tap LobbyUI/Top_Right/Ani_0/Btn_Chat"); return HeroTests.At("ChattingUI/Btn_Input") != null; }, 10), "no chat window" + HeroTests.LogTail());
				HeroTests.Do("type ChattingUI/Chat Window/Input hello again");
				HeroTests.Do("tap ChattingUI/Btn_Input");
				List<string> heard = new List<string>();
				Assert.True(PumpUntil(() => { heard.AddRange(bob.Lines()); return heard.Contains("Again1: hello again"); }, 10), "Bob heard: " + string.Join(" | ", heard) + HeroTests.LogTail());
			}
		}
		finally
		{
			HeroTests.Leave();
		}
	}
}
