// Stand-in for the game's servers: quest lists, helpers, accepting a stage, rewards, sweeps and the
// daily-class quest (game server ids). The quests are the rows of the game's QuestData.csv
// (World.Quests: code, gold, exp, AP cost, reward items). The client reports what it earned; this
// stand-in caps it at the accepted quest's gold and experience and grants the accepted drops.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Quests
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3019] = List;
            h[3020] = Accept;
            h[3021] = Reward;
            h[3047] = PeerList;
            h[3101] = AutoClear;
            h[3104] = EliteRefill;
            h[3117] = (s, id, b) => new Ans(id).S(0).S(0);    // DaliyQuestListReq -> {short n, short RunCount, n x DaliyQuest}: none (the entry is disabled)
            h[3118] = (s, id, b) => new Ans(id);              // DaliyQuestAcceptReq -> (no fields)
            h[3119] = DailyReward;
        }

        static int[] Quest(int code) { return World.Quests.FirstOrDefault(q => q[0] == code); }

        static short Clears(Account a, int code) { short n; return a.QuestClears.TryGetValue(code, out n) ? n : (short)0; }

        // 3019 QuestListReq -> {short n, n x Quest {int QuestCode, int Gold, int EXP, short APCost, short ClearCnt,
        //   [byte ChargeCnt when code/1000 == 8]}, short ChallengerChance, byte ChallengerCharType}
        // Only the open stages are listed (the client shows every listed stage unlocked and picks the last one): the
        // first of each chain, and a stage whose previous one (the row whose LastQuest names it) is cleared, if its
        // grade is open at the account's clan level (QuestRankName.csv OpenLv of type 1, normal). Elite ClearCnt is
        // the tries left as EliteQuestUI reads it: 4 = never cleared, then 3 per clear day plus 3 per refill, less
        // the runs after the first clear. The challenge of the day is always the Mage's (ChallengerCharType 2);
        // ChallengerChance is the challenge stages played today (ChallegeQuestUI shows 5 less it as the tries left).
        static Ans List(Session s, short id, byte[] body)
        {
            List<int[]> open = World.Quests.Where(q => IsOpen(s.Acc, q)).ToList();
            Ans a = new Ans(id).S(open.Count);
            foreach (int[] q in open)
            {
                short clears = Clears(s.Acc, q[0]);
                byte charges;
                s.Acc.EliteCharges.TryGetValue(q[0], out charges);
                if (q[0] / 1000 == 8) clears = clears == 0 ? (short)4 : (short)Math.Max(0, 3 * (charges + 1) - (clears - 1));
                a.I(q[0]).I(q[1]).I(q[2]).S(q[3]).S(clears);
                if (q[0] / 1000 == 8) a.B(charges);
            }
            return a.S(ChallengesToday(s.Acc)).B(2);
        }

        static readonly List<KeyValuePair<int, DateTime>> s_challenges = new List<KeyValuePair<int, DateTime>>();   // (account, day) of each challenge play

        static int ChallengesToday(Account a) { return s_challenges.Count(p => p.Key == a.Idx && p.Value == DateTime.UtcNow.Date); }

        static Dictionary<int, int> s_openLv;
        static bool IsOpen(Account a, int[] q)
        {
            if (s_openLv == null)
            {
                Dictionary<int, int> d = new Dictionary<int, int>();
                string f = System.IO.Path.Combine(World.TablesDir ?? ".", "QuestRankName.csv");
                if (System.IO.File.Exists(f))
                    foreach (string line in System.IO.File.ReadAllLines(f).Skip(1))
                    {
                        string[] w = line.Split(','); int type, rank, lv;
                        if (w.Length > 2 && int.TryParse(w[0], out type) && int.TryParse(w[1], out rank) && int.TryParse(w[2], out lv) && type == 1) d[rank] = lv;
                    }
                s_openLv = d;
            }
            // Stage codes are below 10000 (QuestSuccessPopupUI: < 2000 normal, < 9000 elite, < 10000 challenge); other
            // QuestData rows (the world boss's 99xxx) are no stages of these lists (onQuestList would file them as normal).
            if (q[0] >= 10000) return false;
            int need;
            if (q.Length > 5 && q[0] / 1000 < 8 && s_openLv.TryGetValue(q[5], out need) && a.ClanLV < need) return false;
            int[] prev = World.Quests.FirstOrDefault(p => p.Length > 6 && p[6] == q[0]);
            return prev == null || Clears(a, prev[0]) > 0;
        }

        // 3020 QuestAcceptReq {int QuestCode, int LFriendAIdx}
        //   -> {int ap, int APTimeSec, int bp, int bptime, byte UseSP, int sp, int MaxGold, int MaxEXP, int Relic,
        //       short n, n x DropItem {int ItemCode}, int PartnerCode, int Rpoint}
        // AP is spent; the drop queue is one of the quest's reward items (Reward1..4), picked with World.Rng when there are
        // several; the relic is its boss's (QuestData BossId, MonsterData RelicID).
        static Ans Accept(Session s, short id, byte[] body)
        {
            PacketQuestAcceptReq q = Framing.Req<PacketQuestAcceptReq>(body);
            Account a = s.Acc;
            int[] quest = Quest(q.QuestCode);
            if (quest == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_QUEST_CODE_ERR);
            // A stage may drop equipment and partners: a full bag or partner list refuses it (QuestSuccessPopupUI's
            // retry/next and Networker.OnErrorDetail offer the shops on these answers).
            if (a.Items.Count(r => r.Inv == (byte)E_INVEN_REG_TYPE.Inven) >= a.MaxInven) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INVEN_FULL);
            if (a.Partners.Count >= a.MaxPartner) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_PARTNER_FULL);
            if (a.AP < quest[3]) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_AP_LACK);
            a.AP -= quest[3];
            a.CurrentQuest = quest[0];
            if (quest[0] / 1000 == 9) s_challenges.Add(new KeyValuePair<int, DateTime>(a.Idx, DateTime.UtcNow.Date));
            Ans r = new Ans(id).I(a.AP).I(a.AP < a.MaxAP ? 300 : 0).I(a.BP).I(0).B(0).I(a.SP)
                .I(quest[1] * 2).I(quest[2] * 2).I(quest[7]);
            int[] drops = new[] { quest[4] }.Concat(quest.Skip(8)).Where(c => c > 0).ToArray();
            a.CurrentDrop = drops.Length > 1 ? drops[World.Rng.Next(drops.Length)] : drops.FirstOrDefault();
            if (a.CurrentDrop > 0) r.S(1).I(a.CurrentDrop); else r.S(0);
            return r.I(0).I(0);
        }

        // 3021 RewardReq {int CharacterIDX, byte ClearGrade, int TotalGold, int TotalExp, 4 x int TotalPetExp,
        //   byte IsGainRelic, short TotalGainItem, byte PetCorps}
        //   -> {int RewardExp, int RewardGold, int BonusGold, int CharGold, short AccountLevel, int AccountExp,
        //       int AccountAp, int AccountMaxAp, int AccountTime, short CharLevel, int CharExp,
        //       4 x {short PetAbilityLv, short PetLv, int PetExp}, 5 x int RewardItem}
        static Ans Reward(Session s, short id, byte[] body)
        {
            PacketRewardReq q = Framing.Req<PacketRewardReq>(body);
            Account a = s.Acc;
            Hero h = a.Hero(q.CharacterIDX);
            int[] quest = Quest(a.CurrentQuest);
            if (quest == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_QUEST_CODE_ERR);
            int gold = Math.Max(0, Math.Min(q.TotalGold, quest[1] * 2));
            int exp = Math.Max(0, Math.Min(q.TotalExp, quest[2] * 2));
            a.Gold += gold;
            World.AddHeroExp(h, exp);
            World.AddClanExp(a, exp / 2);
            short n = Clears(a, quest[0]);
            a.QuestClears[quest[0]] = (short)(n + 1);
            int[] items = new int[5];
            if (q.TotalGainItem > 0 && a.CurrentDrop > 0) { items[0] = a.CurrentDrop; World.Grant(a, a.CurrentDrop, 1); }
            if (q.IsGainRelic == 1) World.Grant(a, quest[7], 1);   // the boss's relic, picked up (Grant ignores code 0)
            a.CurrentQuest = 0;
            Ans r = new Ans(id).I(exp).I(gold).I(0).I(a.Gold).S(a.ClanLV).I(a.ClanExp).I(a.AP).I(a.MaxAP).I(a.AP < a.MaxAP ? 300 : 0)
                .S(h.LV).I(h.Exp);
            int[] petExp = { q.TotalPetExp1, q.TotalPetExp2, q.TotalPetExp3, q.TotalPetExp4 };
            for (int i = 0; i < 4; i++)
            {
                PartnerRec p = a.Partners.FirstOrDefault(x => x.EqPos == (q.PetCorps - 1) * 4 + i + 1);   // PetCorps: the corps + 1 (QuestSuccessPopupUI)
                if (p == null) { r.S(0).S(0).I(0); continue; }
                Partners.AddExp(p, Math.Min(petExp[i], quest[2] * 2));
                r.S(p.AbilityLV).S(p.LV).I(p.AbilityExp);
            }
            foreach (int c in items) r.I(c);
            return r;
        }

        // QuestPeerUserList {int AccountIDX, string NickName, short AccLV, int CharacterIDX, byte CharacterJob,
        //   short CharacterLV, byte[150] buff, int RPointValue}
        static void Peer(Ans r, Account o)
        {
            Hero h = o.Hero(o.SelectedHero);
            r.I(o.Idx).Str(o.Nick).S(o.ClanLV).I(h.Idx).B(h.Job).S(h.LV).Raw(o.PlayerBin, 150).I(10);
        }

        // 3047 QuestGetPeerListReq -> {short n, n x (QuestPeerUserList + int CoolTime) friends, short m, m x QuestPeerUserList others}
        static Ans PeerList(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            List<Account> friends = a.Friends.Select(x => World.Find(x)).Where(x => x != null && x.Nick.Length > 0).ToList();
            // Strangers: accounts whose hero record was saved (AccounSetBINReq; PlayerBinaryData: int ver, byte job), as the
            // arena list takes them: the helper list shows and summons that record, and refuses a helper without a weapon.
            List<Account> others = World.ByIdx.Values.Where(x => x != a && x.Nick.Length > 0 && !a.Friends.Contains(x.Idx) && x.PlayerBin[4] != 0).Take(10).ToList();
            Ans r = new Ans(id).S(friends.Count);
            foreach (Account f in friends) { Peer(r, f); r.I(0); }
            r.S(others.Count);
            foreach (Account o in others) Peer(r, o);
            return r;
        }

        // 3101 QuestAutoClearReq {int QuestCode, byte byRunCnt} (its deserialize reads neither: read here)
        //   -> {short ClanLV, int ClanExp, int Gold, int AP, int MaxAP, int APTime, 6 x int itemCode, byte expPosionCnt}
        // One sweep of that quest.
        static Ans AutoClear(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            int code = body.Length >= 4 ? new PacketReader(body).readInteger() : 0;
            if (Quest(code) == null) code = a.CurrentQuest != 0 ? a.CurrentQuest : a.QuestClears.Keys.DefaultIfEmpty(0).Max();
            int[] quest = Quest(code);
            if (quest == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_QUEST_CODE_ERR);
            if (a.AP < quest[3]) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_AP_LACK);
            a.AP -= quest[3];
            a.Gold += quest[1];
            World.AddHeroExp(a.Hero(a.SelectedHero), quest[2]);
            World.AddClanExp(a, quest[2] / 2);
            a.QuestClears[quest[0]] = (short)(Clears(a, quest[0]) + 1);
            if (quest[4] > 0) World.Grant(a, quest[4], 1);
            Ans r = new Ans(id).S(a.ClanLV).I(a.ClanExp).I(a.Gold).I(a.AP).I(a.MaxAP).I(a.AP < a.MaxAP ? 300 : 0);
            r.I(quest[4]);
            for (int i = 1; i < 6; i++) r.I(0);
            return r.B(0);
        }

        // 3104 EliteQuestRefillReq {int QuestCode} (its deserialize reads nothing: read here) -> {int TotalCubic}
        // The quest's tries are bought back for World.ChargeCost(charges + 1) cubic (ChargeCostList type 5).
        static Ans EliteRefill(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            int code = body.Length >= 4 ? new PacketReader(body).readInteger() : 0;
            byte n;
            a.EliteCharges.TryGetValue(code, out n);
            int cost = World.ChargeCost(n + 1);
            if (a.Cash < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            a.Cash -= cost;
            a.EliteCharges[code] = (byte)Math.Min(255, n + 1);
            return new Ans(id).I(a.Cash);
        }

        // 3119 DaliyQuestRewardReq -> {int Exp, int Gold, short ClanLv, int ClanExp, 4 x {int Reward, short RewardCnt}}
        static Ans DailyReward(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            Ans r = new Ans(id).I(0).I(a.Gold).S(a.ClanLV).I(a.ClanExp);
            for (int i = 0; i < 4; i++) r.I(0).S(0);
            return r;
        }
    }
}
