// Stand-in for the game's servers: the state kept per account, in memory only (gone when the
// program stops). Every answer is written from this state, and requests change it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class Hero
    {
        public int Idx;          // CharacterIDX: account idx * 10 + job
        public byte Slot;
        public byte Job;         // 1 Guardian, 2 Mage, 3 Berserker, 4 Hunter
        public short LV = 1;
        public int Exp;
        public int[] ActiveSkill = new int[4];
        public short[] ActiveLV = new short[4];
        public int[] PassiveSkill = new int[5];
        public short[] PassiveLV = new short[5];
        public List<int> Learned = new List<int>();
    }

    public sealed class ItemRec
    {
        public long Id;
        public int Code;
        public byte Inv;          // E_INVEN_REG_TYPE: 1 equipment bag, 2 worn by a hero, 3 general (stacked)
        public int HeroIdx;       // for Inv 2: the hero wearing it
        public long PartnerIdx;   // worn by a partner (PartnerItemEQ), else 0
        public short LV;
        public int[] Opt = new int[4];
        public int[] Sock = { -1, -1, -1 };   // WorkEquipUI: -1 locked (InSocketReq 1 unlocks it), 0 open, else the gem's code
        public short Rate;
        public short EqPos;
        public short Count = 1;
    }

    public sealed class PartnerRec
    {
        public long Id;
        public int Code;
        public short LV;            // the enchant level (EnchentPartnerUI raises it; "+LV" on the partner screens): 0 when new
        public short AbilityLV = 1;  // the partner's level (PartnerEquipUI reads the level table row of it; there is no row 0)
        public int AbilityExp;
        public short Rate;
        public short[] SkillLV = new short[] { 1, 1, 1 };
        public byte EqPos;        // 1-based slot in the two corps of four, 0 = not placed
    }

    public sealed class MailRec
    {
        public int Idx;
        public int Type;          // MailUI's kinds: 1 gold, 2 cubic, 3 AP, 4 BP, ... (AttachValue is the amount or item code)
        public string Msg;
        public int Attach;
        public DateTime Sent = DateTime.UtcNow;
    }

    public sealed class CardRec
    {
        public long Idx;
        public int Code;
        public int Count = 1;
        public byte Slot;         // 1-based box in the Hollow, 0 = not placed
        public DateTime Placed;
    }

    public sealed class Account
    {
        public int Idx;
        public string Login;      // "type:name"
        public string Name, Pass, Email;
        public byte Type;
        public string Nick = string.Empty;
        public short ClanLV = 1;
        public int ClanExp;
        public int Cash = 100, Gold = 10000, RPoint, PPoint, DPoint, APoint;
        public int AP = 50, MaxAP = 50, BP = 10, MaxBP = 10, SP;
        public short MaxInven = 50, MaxStorage = 50, MaxPartner = 30;
        public int RankingPoint = 1000;
        public short LoginDay = 1;
        public byte TutorialStep;
        public int Win, Draw, Lose; public short WinStreak;
        public byte[] Week = new byte[100], Achieve = new byte[300], Day = new byte[100];
        public byte[] Collect = new byte[400];
        public byte[] PlayerBin = new byte[150], PartnerBin = new byte[500];
        public List<Hero> Heroes = new List<Hero>();
        public List<ItemRec> Items = new List<ItemRec>();
        public List<PartnerRec> Partners = new List<PartnerRec>();
        public List<MailRec> Mails = new List<MailRec>();
        public List<CardRec> Cards = new List<CardRec>();
        public HashSet<int> Friends = new HashSet<int>();
        public List<int> FriendReqs = new List<int>();            // account idx of those who asked
        public Dictionary<int, DateTime> StaminaSent = new Dictionary<int, DateTime>();
        public Dictionary<int, short> QuestClears = new Dictionary<int, short>();
        public HashSet<int> AchieveDone = new HashSet<int>();
        public int CashEventDays; public DateTime CashEventLast = DateTime.MinValue;
        public byte JipsyRefresh;
        public byte PrisonFloor;
        public int[] ChargeCount = new int[7];                   // purchases so far, by E_CHARGE_COST_TYPE (1 AP .. 4 gold, 6 shop refresh)
        public Dictionary<int, byte> EliteCharges = new Dictionary<int, byte>();
        public int JackPotScore;
        public int CurrentQuest, CurrentDrop;
        public int SelectedHero;
        public bool FirstLoginToday = true;
        public bool Welcomed, Commented;
        public short Season = 1;                                  // the season server signed in on (LoginReq SeasonNum)
        public HashSet<short> Seasons = new HashSet<short> { 1 }; // the seasons it has played

        public Hero Hero(int idx)
        {
            Hero h = Heroes.FirstOrDefault(x => x.Idx == idx);
            return h ?? Heroes.FirstOrDefault(x => x.Idx == SelectedHero) ?? Heroes[0];
        }

        public ItemRec Item(long id) { return Items.FirstOrDefault(x => x.Id == id); }
        public PartnerRec Partner(long id) { return Partners.FirstOrDefault(x => x.Id == id); }
    }

    /// <summary>All accounts, the item table the server reads, and the one lock every handler runs under.</summary>
    public static class World
    {
        public static readonly object Sync = new object();
        public static readonly Dictionary<string, Account> ByLogin = new Dictionary<string, Account>();
        public static readonly Dictionary<int, Account> ByIdx = new Dictionary<int, Account>();
        public static Random Rng = new Random(12345);
        public static byte DefaultTutorialStep = 14;
        public static short DefaultClanLevel = 1;   // --clan-level (the challenge modes open at clan level 16-35)
        public static short DefaultHeroLevel = 1;   // --hero-level (a skill tier needs the level SkillInfoUI shows)
        static int s_nextAccount = 1;
        static long s_nextId = 1000;

        public static long NewId() { return ++s_nextId; }

        /// <summary>Item code -> {type name, parts index, price, grade, attack, defence} from the game's item table (Resources/Data/item.txt).</summary>
        public static readonly Dictionary<int, string[]> ItemTable = new Dictionary<int, string[]>();
        public static readonly List<int> PartnerCodes = new List<int>();
        public static readonly List<int[]> Quests = new List<int[]>();    // code, gold, exp, apcost, reward1, grade, next (LastQuest), the boss's relic, reward2..4

        static readonly string[] s_parts = { "ARM", "HEAD", "LEG", "SHOULDER", "LOWER", "UPPER", "LEFTHANDWEAPON", "RIGHTHANDWEAPON", "NECK", "RING" };

        // The start set of each job (gamemanager.m_createcharactercustomlists), worn by the new heroes.
        static readonly int[][] s_startSet =
        {
            new[] { 115015, 111015, 116015, 112015, 114015, 113015, 118017, 117017 },
            new[] { 125015, 121015, 126015, 122015, 124015, 123015, 127017, 0 },
            new[] { 135015, 131015, 136015, 132015, 134015, 133015, 0, 137017 },
            new[] { 145015, 141015, 146015, 142015, 144015, 143015, 147017, 0 },
        };
        // The base skills of each job (CharacterSkill.csv: job*10000 + n*100) and the passive (job*10000 + 9001).
        public static int BaseSkill(int job, int n) { return job * 10000 + n * 100; }

        public static bool TablesLoaded;
        public static string TablesDir;   // the folder LoadTables read (Quests.cs reads QuestRankName.csv there)

        /// <summary>(Re)reads item.txt, PartnerData.csv and QuestData.csv from the game's data folder, if found
        /// (Server.Start does it when nothing was read yet).</summary>
        public static void LoadTables(string dataDir)
        {
            TablesLoaded = true;
            ItemTable.Clear(); PartnerCodes.Clear(); Quests.Clear();
            if (dataDir == null) { Console.WriteLine("[server] no table folder found: built-in quests and partners"); dataDir = "."; }
            TablesDir = dataDir;
            try
            {
                string f = System.IO.Path.Combine(dataDir, "item.txt");
                if (System.IO.File.Exists(f))
                {
                    string[] lines = System.IO.File.ReadAllLines(f);
                    for (int i = 3; i < lines.Length; i++)
                    {
                        string[] w = lines[i].Split(',');
                        int code;
                        if (w.Length < 5 || !int.TryParse(w[2], out code)) continue;
                        ItemTable[code] = new[] { w[1], Array.IndexOf(s_parts, w[4]).ToString(), w.Length > 7 ? w[7] : "0", w.Length > 25 ? w[25] : "0", w.Length > 8 ? w[8] : "0", w.Length > 9 ? w[9] : "0" };
                    }
                }
                f = System.IO.Path.Combine(dataDir, "PartnerData.csv");
                if (System.IO.File.Exists(f))
                    foreach (string line in System.IO.File.ReadAllLines(f).Skip(1))
                    {
                        int code;
                        if (int.TryParse(line.Split(',')[0], out code)) PartnerCodes.Add(code);
                    }
                // MonsterData.csv's RelicID: the relic a monster drops when the accepted quest names it (Enemy.DropObject).
                Dictionary<int, int> relics = new Dictionary<int, int>();
                f = System.IO.Path.Combine(dataDir, "MonsterData.csv");
                if (System.IO.File.Exists(f))
                {
                    string[] lines = System.IO.File.ReadAllLines(f);
                    int rc = Array.IndexOf(lines[0].Split(','), "RelicID");
                    foreach (string line in lines.Skip(1))
                    {
                        string[] w = line.Split(','); int m, relic;
                        if (rc > 0 && w.Length > rc && int.TryParse(w[0], out m) && int.TryParse(w[rc], out relic)) relics[m] = relic;
                    }
                }
                f = System.IO.Path.Combine(dataDir, "QuestData.csv");
                if (System.IO.File.Exists(f))
                    foreach (string line in System.IO.File.ReadAllLines(f).Skip(1))
                    {
                        // Code,Name,Txt,Grade,Type,LastQuest,MobLevel,ApCost,BossId,RewardExp,RewardGold,Reward1
                        string[] w = line.Split(',');
                        int code, ap, exp, gold, r1;
                        // Type 4 (a boss stage: the world boss quest 99001) is played from its own screen, never listed;
                        // 1000 is the tutorial's stage, which the game lists itself in tutorial step 3 (SelectQuestUI).
                        if (w.Length > 11 && w[4] != "4" && w[0] != "1000" && int.TryParse(w[0], out code) && int.TryParse(w[7], out ap)
                            && int.TryParse(w[9], out exp) && int.TryParse(w[10], out gold) && int.TryParse(w[11], out r1))
                        {
                            int grade, next, boss, relic, r2, r3, r4;
                            int.TryParse(w[3], out grade); int.TryParse(w[5], out next); int.TryParse(w[8], out boss);
                            int.TryParse(w[12], out r2); int.TryParse(w[13], out r3); int.TryParse(w[14], out r4);
                            relics.TryGetValue(boss, out relic);
                            Quests.Add(new[] { code, gold, exp, ap, r1, grade, next, relic, r2, r3, r4 });
                        }
                    }
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] tables: " + e.Message);
            }
            Partners.LoadTables(dataDir);
            if (PartnerCodes.Count == 0) PartnerCodes.AddRange(new[] { 1031001, 1133001, 1151001, 1143001, 1183001, 1062001 });
            if (Quests.Count == 0) { Quests.Add(new[] { 1001, 200, 100, 5, 117101, 1, 1002, 0 }); Quests.Add(new[] { 1002, 300, 150, 6, 137101, 1, 0, 0 }); }
            Console.WriteLine("[server] tables from {0}: {1} items, {2} partners, {3} quests", dataDir, ItemTable.Count, PartnerCodes.Count, Quests.Count);
        }

        /// <summary>Inventory an item code goes to when granted: equipment to 1, everything else to 3.</summary>
        public static byte InvOf(int code)
        {
            string[] t;
            if (ItemTable.TryGetValue(code, out t)) return (byte)(t[0] == "Equi" ? E_INVEN_REG_TYPE.Inven : E_INVEN_REG_TYPE.General);
            return (byte)(code >= 100000 && code < 200000 ? E_INVEN_REG_TYPE.Inven : E_INVEN_REG_TYPE.General);
        }

        public static int PartsOf(int code)
        {
            string[] t;
            return ItemTable.TryGetValue(code, out t) ? int.Parse(t[1]) : -1;
        }

        /// <summary>The table's grade (1 D .. 6 SS), else 0.</summary>
        public static int GradeOf(int code)
        {
            string[] t; int g;
            return ItemTable.TryGetValue(code, out t) && int.TryParse(t[3], out g) ? g : 0;
        }

        /// <summary>The table's attack column (a potion's experience, as LevelTraining reads it), else 0.</summary>
        public static int AttackOf(int code)
        {
            string[] t; int v;
            return ItemTable.TryGetValue(code, out t) && int.TryParse(t[4], out v) ? v : 0;
        }

        /// <summary>The table's defence column, else 0.</summary>
        public static int DefenceOf(int code)
        {
            string[] t; int v;
            return ItemTable.TryGetValue(code, out t) && int.TryParse(t[5], out v) ? v : 0;
        }

        /// <summary>The table's price (what selling gives back), else 100.</summary>
        public static int PriceOf(int code)
        {
            string[] t; int p;
            return ItemTable.TryGetValue(code, out t) && int.TryParse(t[2], out p) ? p : 100;
        }

        public static Account Find(string login)
        {
            Account a;
            return ByLogin.TryGetValue(login, out a) ? a : null;
        }

        public static Account Find(int idx)
        {
            Account a;
            return ByIdx.TryGetValue(idx, out a) ? a : null;
        }

        public static Account FindNick(string nick)
        {
            if (string.IsNullOrEmpty(nick)) return null;
            return ByIdx.Values.FirstOrDefault(a => a.Nick == nick);
        }

        /// <summary>A new account: four heroes (jobs 1-4) wearing their start sets, one partner, no nick yet.</summary>
        public static Account Create(string login, string name, string pass, byte type)
        {
            Account a = new Account();
            a.Idx = s_nextAccount++;
            a.Login = login; a.Name = name; a.Pass = pass; a.Type = type;
            a.TutorialStep = DefaultTutorialStep;
            a.ClanLV = DefaultClanLevel;
            for (byte job = 1; job <= 4; job++)
            {
                Hero h = new Hero { Idx = a.Idx * 10 + job, Job = job, Slot = (byte)(job - 1), LV = DefaultHeroLevel };
                for (int i = 0; i < 4; i++) { h.ActiveSkill[i] = BaseSkill(job, i + 1); h.ActiveLV[i] = 1; }
                h.PassiveSkill[0] = job * 10000 + 9001; h.PassiveLV[0] = 1;
                for (int i = 0; i < 4; i++) h.Learned.Add(h.ActiveSkill[i]);
                a.Heroes.Add(h);
                int[] set = s_startSet[job - 1];
                for (int p = 0; p < set.Length; p++)
                    if (set[p] != 0)
                        a.Items.Add(new ItemRec { Id = NewId(), Code = set[p], Inv = (byte)E_INVEN_REG_TYPE.Equip, HeroIdx = h.Idx, EqPos = (short)p });
            }
            a.SelectedHero = a.Heroes[0].Idx;
            a.Partners.Add(new PartnerRec { Id = NewId(), Code = PartnerCodes[0], EqPos = 1 });
            a.Collect[0] = 1;   // the partner book (a byte per PartnerData row, in order) holds that first partner
            a.Items.Add(new ItemRec { Id = NewId(), Code = 117101, Inv = (byte)E_INVEN_REG_TYPE.Inven });
            ByLogin[login] = a;
            ByIdx[a.Idx] = a;
            return a;
        }

        /// <summary>Grants an item: equipment gets its own record, other items stack by code in the general bag.</summary>
        public static ItemRec Grant(Account a, int code, int count)
        {
            if (code <= 0) return null;
            // Monster cards (Tok items numbered 500000-599999, as EliteQuestUI / RaidSuccessPopupUI read a reward) go to the
            // Hollow's list (MoncardGetList).
            string[] t;
            if (code >= 500000 && code < 600000 && ItemTable.TryGetValue(code, out t) && t[0] == "Tok")
            {
                CardRec c = a.Cards.FirstOrDefault(x => x.Slot == 0 && x.Code == code);
                if (c == null) a.Cards.Add(c = new CardRec { Idx = NewId(), Code = code, Count = 0 });
                c.Count += Math.Max(1, count);
                return null;
            }
            if (InvOf(code) == (byte)E_INVEN_REG_TYPE.Inven)
            {
                ItemRec r = null;
                for (int i = 0; i < Math.Max(1, count); i++)
                {
                    r = new ItemRec { Id = NewId(), Code = code, Inv = (byte)E_INVEN_REG_TYPE.Inven };
                    a.Items.Add(r);
                }
                return r;
            }
            ItemRec s = a.Items.FirstOrDefault(x => x.Inv == (byte)E_INVEN_REG_TYPE.General && x.Code == code);
            if (s == null) { s = new ItemRec { Id = NewId(), Code = code, Inv = (byte)E_INVEN_REG_TYPE.General, Count = 0 }; a.Items.Add(s); }
            s.Count = (short)Math.Min(short.MaxValue, s.Count + Math.Max(1, count));
            return s;
        }

        /// <summary>Takes count of an item away (a stack shrinks, a record goes). False if there is not enough.</summary>
        public static bool Take(Account a, ItemRec r, int count)
        {
            if (r == null) return false;
            if (r.Inv == (byte)E_INVEN_REG_TYPE.General && r.Count > Math.Max(1, count)) { r.Count -= (short)Math.Max(1, count); return true; }
            a.Items.Remove(r);
            return true;
        }

        /// <summary>What the nth purchase of a kind costs in cubic, as the ChargeCostList answer tells the client: 10 x n, at most 100.</summary>
        public static int ChargeCost(int n) { return 10 * Math.Max(1, Math.Min(10, n)); }

        /// <summary>Clan (account) experience: 100 per level, plainly.</summary>
        public static void AddClanExp(Account a, int exp)
        {
            a.ClanExp += Math.Max(0, exp);
            while (a.ClanExp >= a.ClanLV * 100 && a.ClanLV < 100) { a.ClanExp -= a.ClanLV * 100; a.ClanLV++; }
        }

        public static void AddHeroExp(Hero h, int exp)
        {
            h.Exp += Math.Max(0, exp);
            while (h.Exp >= h.LV * 100 && h.LV < 100) { h.Exp -= h.LV * 100; h.LV++; }
        }

        /// <summary>The code a hero wears in each of the eight parts (CharacterListCharacterInfo order: glove .. right weapon).</summary>
        public static int[] Worn(Account a, Hero h)
        {
            int[] w = new int[8];
            foreach (ItemRec r in a.Items)
                if (r.Inv == (byte)E_INVEN_REG_TYPE.Equip && r.HeroIdx == h.Idx && r.EqPos >= 0 && r.EqPos < 8) w[r.EqPos] = r.Code;
            return w;
        }
    }
}
