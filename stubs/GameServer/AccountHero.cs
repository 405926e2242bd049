// Stand-in for the game's servers: heroes, skills, tutorial, stamina, account blobs, events,
// achievements, payment and the town (game server ids).
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class AccountHero
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3004] = CharacterList;
            h[3005] = (s, id, b) => Ans.Error(id, (int)Networker.ErrorType.IS_CE_ADDCHARACTER_SLOT);   // the four heroes always exist
            h[3006] = (s, id, b) => Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_IDXERROR);  // and are never removed
            h[3007] = CharacterSelect;
            h[3022] = CharacterStatus;
            h[3023] = ItemStatus;
            h[3024] = SkillBuyList;
            h[3025] = SkillOwnList;
            h[3026] = SkillLearn;
            h[3031] = TutorialGetStep;
            h[3032] = TutorialClear;
            h[3050] = CharacterGetCos;
            h[3051] = (s, id, b) => new Ans(id).I(s.Acc.Gold);       // AccountOpenSlotAns {int Gold}
            h[3052] = AccounSetBIN;
            h[3053] = AccounGetBIN;
            h[3068] = ChargeStamina;
            h[3111] = ChargeCostList;
            h[3098] = OneDayUserData;
            h[3081] = Revival;
            h[3090] = CashEvent;
            h[3091] = DailyCubicReward;
            h[3092] = CollectSet;
            h[3093] = (s, id, b) => new Ans(id).Raw(s.Acc.Collect, 400);   // CollectGetAns {byte[400]}
            h[3094] = (s, id, b) => new Ans(id).B(0).S(0);                  // EventCheckAns {byte WorldBossChk, short count, EventList[]}
            h[3095] = KakaoRemoveAccount;
            h[3116] = GuestChange;
            h[3999] = GiveMeCubic;
            h[3076] = AchieveRewardList;
            h[3077] = AchieveComplete;
            h[3078] = (s, id, b) => new Ans(id);                            // AchieveGetRewardAns (no fields, no handler)
            h[3079] = AchieveSetBIN;
            h[3080] = (s, id, b) => new Ans(id).S(300).Raw(s.Acc.Achieve, 300);   // AchieveGetBINAns {short n, n x byte}: the stored record
            h[3089] = (s, id, b) =>                                         // CommnetRewardAns {int Cash}: 10 cubic, once
            {
                if (!s.Acc.Commented) { s.Acc.Commented = true; s.Acc.Cash += 10; }
                return new Ans(id).I(s.Acc.Cash);
            };
            h[3900] = Payment;
            h[3901] = (s, id, b) => new Ans(id).I(1).I(s.Acc.Cash).B(0);  // PaymentRecvAns {int Ret, int Cubic, byte FirstBuy}: Ret 1, nothing paid
            h[3008] = TownInit;
            h[3009] = TownStatus;
        }

        // 3004 CharacterListReq -> {short n, n x CharacterListCharacterInfo}: the four heroes, jobs 1-4 in order.
        static Ans CharacterList(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            Ans r = new Ans(id).S(a.Heroes.Count);
            foreach (Hero h in a.Heroes.OrderBy(x => x.Job))
            {
                r.I(h.Idx).B(h.Slot).B(h.Job).S(h.LV).I(h.Exp);
                foreach (int code in World.Worn(a, h)) r.I(code);
            }
            return r;
        }

        // 3007 CharacterSelectReq {int CharacterIDX} -> {byte Job, short LV, int EXP}
        static Ans CharacterSelect(Session s, short id, byte[] body)
        {
            PacketCharacterSelectReq q = Framing.Req<PacketCharacterSelectReq>(body);
            Hero h = s.Acc.Heroes.FirstOrDefault(x => x.Idx == q.CharacterIDX);
            if (h == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_IDXERROR);
            s.Acc.SelectedHero = h.Idx;
            return new Ans(id).B(h.Job).S(h.LV).I(h.Exp);
        }

        public static int HeroStatsPercent = 100;   // --hero-stats N: the heroes' numbers at N% (0: a hero of the level's bare HP falls to goblins)

        /// <summary>The 47 ints of CharacterStatusAns / PartnerInfoAns: plain numbers grown with the level and the worn items
        /// (5 attack and 3 defence for each of ITEMS; each of WORN adds its table attack and defence at its enchant level, +10%
        /// a level as UIBehaviour.SetStatus shows them), in the hundredths the client divides them by (Player.CalcAbility);
        /// a hero's are scaled by --hero-stats.</summary>
        public static Ans Stats(Ans r, int lv, int items, int percent = 100, IEnumerable<ItemRec> worn = null)
        {
            int atk = (20 + lv * 5 + items * 5) * 100, def = (10 + lv * 3 + items * 3) * 100, stat = (10 + lv) * 100;
            foreach (ItemRec i in worn ?? new ItemRec[0]) { atk += World.AttackOf(i.Code) * (100 + 10 * i.LV); def += World.DefenceOf(i.Code) * (100 + 10 * i.LV); }
            int[] v = new int[47];
            v[0] = atk; v[1] = def; v[2] = stat; v[3] = stat; v[4] = stat; v[5] = stat;   // Atk Def Str Dex Vit Int
            v[29] = 500;                                                                   // KnocP
            v[32] = (500 + lv * 50) * 100;                                                 // HP
            foreach (int x in v) r.I(x * percent / 100);
            return r;
        }

        // 3022 CharacterStatusReq {int CharacterIDX} -> CharacterStatusAns (47 ints)
        static Ans CharacterStatus(Session s, short id, byte[] body)
        {
            PacketCharacterStatusReq q = Framing.Req<PacketCharacterStatusReq>(body);
            Hero h = s.Acc.Hero(q.CharacterIDX);
            return Stats(new Ans(id), h.LV, 0, HeroStatsPercent, s.Acc.Items.Where(r => r.Inv == (byte)E_INVEN_REG_TYPE.Equip && r.HeroIdx == h.Idx));
        }

        // 3023 ItemStatusReq {int CharacterIDX} -> {int Atk, int Def, int HP, short n, n x EQItemStatus (no fields)}
        static Ans ItemStatus(Session s, short id, byte[] body)
        {
            int n = World.Worn(s.Acc, s.Hero).Count(c => c != 0);
            return new Ans(id).I(n * 5).I(n * 3).I(n * 20).S(0);
        }

        // 3024 SkillBuyListReq {byte Job} -> {short n, n x BuySkillList, short m, m x BuySkillList}
        // BuySkillList {int SkillCode, short ReqLV, short MaxLV, int Price}. Actives: 4 trees x 5 tiers
        // (SkillBase indexes tree*5+tier), code job*10000 + (tree+1)*100 + tier; passives: 5 x 4,
        // code job*10000 + 9001 + tree*10 + tier (SkillBase indexes tree*4+tier). ReqLV 1 + tier*5; the price SkillPrice's.
        static Ans SkillBuyList(Session s, short id, byte[] body)
        {
            PacketSkillBuyListReq q = Framing.Req<PacketSkillBuyListReq>(body);
            int job = q.Job;
            Ans r = new Ans(id).S(20);
            for (int t = 0; t < 4; t++)
                for (int k = 0; k < 5; k++)
                {
                    int code = job * 10000 + (t + 1) * 100 + k;
                    r.I(code).S(1 + k * 5).S(10).I(SkillPrice(code, k));
                }
            r.S(20);
            for (int t = 0; t < 5; t++)
                for (int k = 0; k < 4; k++)
                {
                    int code = job * 10000 + 9001 + t * 10 + k;
                    r.I(code).S(1 + k * 5).S(10).I(SkillPrice(code, k));
                }
            return r;
        }

        static Dictionary<int, int> s_skillPrice;
        /// <summary>The Price of the skill's CharacterSkill.csv or PassiveSkill.csv row (what SkillInfoUI shows), else 1000 x (tier+1).</summary>
        static int SkillPrice(int code, int tier)
        {
            if (s_skillPrice == null)
            {
                s_skillPrice = new Dictionary<int, int>();
                foreach (string t in new[] { "CharacterSkill.csv", "PassiveSkill.csv" })
                {
                    string f = System.IO.Path.Combine(World.TablesDir ?? ".", t);
                    if (!System.IO.File.Exists(f)) continue;
                    CSVReader c = new CSVReader(System.IO.File.ReadAllBytes(f));
                    c.ReadHeader();
                    while (c.Read()) s_skillPrice[c.GetInt("Code")] = c.GetInt("Price");
                }
            }
            int price;
            return s_skillPrice.TryGetValue(code, out price) ? price : 1000 * (tier + 1);
        }

        // 3025 SkillOwnListReq {int CharacterIDX, byte Readtype} -> 4 x {int code, short lv}, 5 x {int code, short lv}
        static Ans SkillOwnList(Session s, short id, byte[] body)
        {
            PacketSkillOwnListReq q = Framing.Req<PacketSkillOwnListReq>(body);
            Hero h = s.Acc.Hero(q.CharacterIDX);
            Ans r = new Ans(id);
            for (int i = 0; i < 4; i++) r.I(h.ActiveSkill[i]).S(h.ActiveLV[i]);
            for (int i = 0; i < 5; i++) r.I(h.PassiveSkill[i]).S(h.PassiveLV[i]);
            return r;
        }

        // 3026 SkillLearnReq {int CharacterIDX, int LearnSkillCode} -> {int Gold}. The code takes its
        // tree's slot at level 1, or goes up a level when already owned; the price is SkillPrice's. The hero's level must
        // reach the requirement SkillInfoUI shows: ReqLV, plus the tree's owned level for an active skill.
        static Ans SkillLearn(Session s, short id, byte[] body)
        {
            PacketSkillLearnReq q = Framing.Req<PacketSkillLearnReq>(body);
            Hero h = s.Acc.Hero(q.CharacterIDX);
            int code = q.LearnSkillCode, rest = code % 10000;
            bool passive = rest >= 9000;
            int tree = passive ? ((rest - 9001) / 10) : (rest / 100 - 1);
            int tier = passive ? ((rest - 9001) % 10) : (rest % 100);
            if (code / 10000 != h.Job || tree < 0 || tree >= (passive ? 5 : 4) || tier < 0)
                return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CODE_ERROR);
            int price = SkillPrice(code, tier);
            int[] codes = passive ? h.PassiveSkill : h.ActiveSkill;
            short[] lvs = passive ? h.PassiveLV : h.ActiveLV;
            if (h.LV < 1 + tier * 5 + (passive ? 0 : lvs[tree])) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_LV_LACK);
            if (s.Acc.Gold < price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            if (codes[tree] == code)
            {
                if (lvs[tree] >= 10) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_LIMIT_MAX);
                lvs[tree]++;
            }
            else { codes[tree] = code; lvs[tree] = 1; }
            s.Acc.Gold -= price;
            return new Ans(id).I(s.Acc.Gold);
        }

        // 3031 TutorialGetStepReq {int CharacterIDX} -> {byte Step} (5 or more skips the tutorial)
        static Ans TutorialGetStep(Session s, short id, byte[] body)
        {
            return new Ans(id).B(s.Acc.TutorialStep);
        }

        // 3032 TutorialClearReq {int CharacterIDX, byte bSkip, byte SetNextStep}
        //   -> {short AccLV, int AccExp, short CharLV, int CharExp, int Gold, int Cubic, byte ServerKnowStep}
        // TutorialNextStepReq {int CharacterIDX} shares the id (never sent): it moves one step on.
        // Each step passed gets its own reward (TutorialManager.m_TutorailReward: steps 1-6, as TutorialSuccessPopup shows
        // them; none after). Steps 1-3 clear on the device alone, so step 4's clear (SetNextStep 5) brings theirs too.
        static readonly int[] s_tutorialGold = { 120, 180, 200, 250, 300, 450 }, s_tutorialExp = { 11, 15, 20, 25, 25, 40 };

        static Ans TutorialClear(Session s, short id, byte[] body)
        {
            PacketTutorialClearReq q;
            if (body.Length < 7)
            {
                PacketTutorialNextStepReq n = Framing.Req<PacketTutorialNextStepReq>(body);
                q = new PacketTutorialClearReq { CharacterIDX = n.CharacterIDX, SetNextStep = (byte)(s.Acc.TutorialStep + 1) };
            }
            else q = Framing.Req<PacketTutorialClearReq>(body);
            Account a = s.Acc;
            Hero h = a.Hero(q.CharacterIDX);
            for (int step = Math.Max(1, (int)a.TutorialStep); step < q.SetNextStep; step++)
                if (step <= s_tutorialGold.Length) { World.AddClanExp(a, s_tutorialExp[step - 1]); World.AddHeroExp(h, s_tutorialExp[step - 1]); a.Gold += s_tutorialGold[step - 1]; }
            if (q.SetNextStep > a.TutorialStep) a.TutorialStep = q.SetNextStep;
            return new Ans(id).S(a.ClanLV).I(a.ClanExp).S(h.LV).I(h.Exp).I(a.Gold).I(a.Cash).B(a.TutorialStep);
        }

        // 3050 CharacterGetCosReq {int CharacterIDX, byte BJob} -> {byte Job, 8 x int worn code}
        static Ans CharacterGetCos(Session s, short id, byte[] body)
        {
            PacketCharacterGetCosReq q = Framing.Req<PacketCharacterGetCosReq>(body);
            Hero h = s.Acc.Hero(q.CharacterIDX);
            Ans r = new Ans(id).B(h.Job);
            foreach (int c in World.Worn(s.Acc, h)) r.I(c);
            return r;
        }

        // 3052 AccounSetBINReq {byte Type, byte[150] player, byte[500] partners} -> {byte[150]}
        static Ans AccounSetBIN(Session s, short id, byte[] body)
        {
            PacketAccounSetBINReq q = Framing.Req<PacketAccounSetBINReq>(body);
            if (q.buffer != null) s.Acc.PlayerBin = q.buffer;
            if (q.partnerBuffer != null) s.Acc.PartnerBin = q.partnerBuffer;
            return new Ans(id).Raw(s.Acc.PlayerBin, 150);
        }

        // 3053 AccounGetBINReq {int Aidx} -> {string Nickname, int Cidx, byte[150]}
        static Ans AccounGetBIN(Session s, short id, byte[] body)
        {
            PacketAccounGetBINReq q = Framing.Req<PacketAccounGetBINReq>(body);
            Account o = World.Find(q.Aidx) ?? s.Acc;
            return new Ans(id).Str(o.Nick).I(o.SelectedHero).Raw(o.PlayerBin, 150);
        }

        // 3111 ChargeCostListReq -> {short n, n x ChargeCost {byte Type, int FillCount, int Consume, int Charge}}
        // Types (E_CHARGE_COST_TYPE) 1 AP, 2 BP, 3 SP, 4 gold, 5 elite tries, 6 shop refresh; the nth
        // purchase costs World.ChargeCost(n) cubic, and the other handlers charge the same.
        static Ans ChargeCostList(Session s, short id, byte[] body)
        {
            Ans r = new Ans(id).S(6 * 10);
            for (int t = 1; t <= 6; t++)
                for (int n = 1; n <= 10; n++)
                    r.B(t).I(n).I(World.ChargeCost(n)).I(t == 1 ? s.Acc.MaxAP : t == 2 ? s.Acc.MaxBP : t == 3 ? 10 : t == 4 ? 10000 : t == 5 ? 3 : 0);
            return r;
        }

        // 3068 ChargeStaminaReq {byte ChargeType, byte bRepeat} -> {int TypeStamina, int Cubic, int JackPotMul, int JackPotGetGold, int TotalJackPotScore}
        // (its deserialize skips bRepeat: read here). A repeat (the 2nd..10th charge of ExChangeUI's x10, which the game prices
        // at 10 x the next price) is part of the purchase before it: that price, not counted again.
        static Ans ChargeStamina(Session s, short id, byte[] body)
        {
            PacketChargeStaminaReq q = Framing.Req<PacketChargeStaminaReq>(body);
            Account a = s.Acc;
            bool repeat = body.Length > 1 && body[1] == 1;
            int kind = Math.Max(1, Math.Min(4, (int)q.ChargeType));
            int cost = World.ChargeCost(a.ChargeCount[kind] + (repeat ? 0 : 1));
            if (a.Cash < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            a.Cash -= cost;
            if (!repeat) a.ChargeCount[kind]++;
            int value, mul = 1, got = 0;
            switch (q.ChargeType)
            {
                case 1: a.AP += a.MaxAP; value = a.AP; break;
                case 2: a.BP += a.MaxBP; value = a.BP; break;
                case 3: a.SP += 10; value = a.SP; break;
                default:
                    mul = 1 + World.Rng.Next(3);            // the jackpot multiplier: 1-3, from the seeded Random
                    got = 10000 * mul; a.Gold += got; a.JackPotScore += mul; value = a.Gold; break;
            }
            return new Ans(id).I(value).I(a.Cash).I(mul).I(got).I(a.JackPotScore);
        }

        // 3098 OneDayUserDataReq -> {short APCnt, int cost, short BPCnt, int cost, short SPCnt, int cost, short GoldCnt, int cost, int TotalJackPotScore}
        // (the purchases so far of each kind and what the next one costs)
        static Ans OneDayUserData(Session s, short id, byte[] body)
        {
            Ans r = new Ans(id);
            for (int t = 1; t <= 4; t++) r.S(s.Acc.ChargeCount[t]).I(World.ChargeCost(s.Acc.ChargeCount[t] + 1));
            return r.I(s.Acc.JackPotScore);
        }

        // 3081 AccountRevivalReq -> {int Cubic}: costs 10 cubic.
        static Ans Revival(Session s, short id, byte[] body)
        {
            if (s.Acc.Cash < 10) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            s.Acc.Cash -= 10;
            return new Ans(id).I(s.Acc.Cash);
        }

        // 3090 CashEventReq {byte Type, int ItemID}
        //   -> {short n, n x int Code, int PastDay, byte DailyReward, byte LastGetDay, byte bDoubleCubic, int iItemID, int curItemID}
        // No package was ever bought here, so no day counts and no reward waiting.
        static Ans CashEvent(Session s, short id, byte[] body)
        {
            PacketCashEventReq q = Framing.Req<PacketCashEventReq>(body);
            // One package on offer (the shop's first-purchase pack 5001): SaleEventUI shows its page once. None in use (curItemID 0).
            return new Ans(id).S(1).I(5001).I(0).B(0).B(0).B(0).I(q.ItemID).I(0);
        }

        // 3091 DailyCubicRewardReq -> (no fields): nothing was bought, so nothing is given.
        static Ans DailyCubicReward(Session s, short id, byte[] body)
        {
            return Ans.Error(id, (int)Networker.ErrorType.IS_CE_TIME_OVER);
        }

        // 3092 CollectSetReq {byte Type, byte[400]} -> (no fields)
        static Ans CollectSet(Session s, short id, byte[] body)
        {
            PacketCollectSetReq q = Framing.Req<PacketCollectSetReq>(body);
            if (q.Collectbuffer != null) s.Acc.Collect = q.Collectbuffer;
            return new Ans(id);
        }

        // 3095 KakaoRemoveAccountReq -> KakaoRemoveAccountAns {int iRet} (the functor reads nothing). The account is gone.
        static Ans KakaoRemoveAccount(Session s, short id, byte[] body)
        {
            World.ByLogin.Remove(s.Acc.Login);
            World.ByIdx.Remove(s.Acc.Idx);
            return new Ans(id).I(1);
        }

        // 3116 AccountGuestChangeReq {byte AccountType, string UserID} (its deserialize reads neither: read here)
        //   -> (no fields): the guest account now signs in as that kind and id.
        static Ans GuestChange(Session s, short id, byte[] body)
        {
            PacketReader r = new PacketReader(body);
            byte type = r.readByte();
            string user = r.readString();
            Account a = s.Acc;
            string key = type + ":" + user;
            Account other = World.Find(key);
            if (other != null && other != a) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_REGID_OVERLAP);
            World.ByLogin.Remove(a.Login);
            a.Login = key; a.Type = type; a.Name = user;
            World.ByLogin[key] = a;
            return new Ans(id);
        }

        // 3999 GiveMeCubicReq {byte type} (the chat cheat) -> {int Cubic}: type 1 gives 1000, else clears to 0.
        static Ans GiveMeCubic(Session s, short id, byte[] body)
        {
            PacketGiveMeCubicReq q = Framing.Req<PacketGiveMeCubicReq>(body);
            if (q.type == 1) s.Acc.Cash += 1000; else s.Acc.Cash = 0;
            return new Ans(id).I(s.Acc.Cash);
        }

        // 3076 AchieveRewardListReq -> {short n, n x AchieveRewardList {int Code, byte Achievetype, byte AlreadyRecive,
        // int MaxValue, byte RewardType, int RewardValue, int RewardExp}}: the achievements claimed so far.
        // Every row of the achievement table, AlreadyRecive 1 for the claimed ones (AchieveUI marks a claim in
        // this list, so a row missing from it would stay claimable), else the claimed codes alone.
        static Ans AchieveRewardList(Session s, short id, byte[] body)
        {
            List<int[]> t = AchieveTable();
            if (t.Count == 0)
            {
                Ans r0 = new Ans(id).S(s.Acc.AchieveDone.Count);
                foreach (int c in s.Acc.AchieveDone.OrderBy(x => x)) r0.I(c).B(0).B(1).I(0).B(0).I(0).I(0);
                return r0;
            }
            Ans r = new Ans(id).S(t.Count);
            foreach (int[] a in t) r.I(a[0]).B((byte)a[1]).B((byte)(s.Acc.AchieveDone.Contains(a[0]) ? 1 : 0)).I(a[2]).B((byte)a[3]).I(a[4]).I(a[5]);
            return r;
        }

        static List<int[]> s_achieve;
        /// <summary>Achievement.csv rows as {Code, Type, Value, RewardType, Reward, ClanExp} (empty without the table).</summary>
        static List<int[]> AchieveTable()
        {
            if (s_achieve != null) return s_achieve;
            List<int[]> l = new List<int[]>();
            string f = System.IO.Path.Combine(World.TablesDir ?? ".", "Achievement.csv");
            if (System.IO.File.Exists(f))
            {
                string[] lines = System.IO.File.ReadAllLines(f);
                List<string> h = lines[0].Split(',').ToList();
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] c = lines[i].Split(',');
                    if (c.Length < h.Count) continue;
                    Func<string, int> n = k => int.Parse(c[h.IndexOf(k)]);
                    l.Add(new[] { n("Code"), n("Type"), n("Value"), n("RewardType"), n("Reward"), n("ClanExp") });
                }
            }
            return s_achieve = l;
        }

        // 3077 AchieveCompleteReq {int CompleteCode} -> {short ClanLev, int ClanExp, int ap, int Maxap, int APTimeSec, int bp, int Maxbp, int BPTimeSec}
        // Each achievement is claimed once and gives its table clan experience (50 without the table); its reward comes
        // by mail (the client asks for the mail list after this answer): RewardType 1 item, 2 gold, 3 cubic, 6 BP.
        static Ans AchieveComplete(Session s, short id, byte[] body)
        {
            PakcetAchieveCompleteReq q = Framing.Req<PakcetAchieveCompleteReq>(body);
            Account a = s.Acc;
            int[] row = AchieveTable().FirstOrDefault(x => x[0] == q.CompleteCode);
            if (row == null && AchieveTable().Count > 0) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INVALID_PARAMETER);
            if (!a.AchieveDone.Add(q.CompleteCode)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_PROINT_SENT);
            World.AddClanExp(a, row == null ? 50 : row[5]);
            int mail = row == null ? 0 : row[3] == 1 ? 1 : row[3] == 2 ? 2 : row[3] == 3 ? 3 : row[3] == 6 ? 9 : 0;
            if (mail != 0) Social.Send(a, mail, "Achievement reward.", row[4]);
            return new Ans(id).S(a.ClanLV).I(a.ClanExp).I(a.AP).I(a.MaxAP).I(0).I(a.BP).I(a.MaxBP).I(0);
        }

        // 3079 AchieveSetBINReq {byte[100] week, byte[300] achieve, byte[100] day} -> (no fields, no handler): stored as sent.
        static Ans AchieveSetBIN(Session s, short id, byte[] body)
        {
            PacketAchieveSetBINReq q = Framing.Req<PacketAchieveSetBINReq>(body);
            if (q.Weekbuffer != null) s.Acc.Week = q.Weekbuffer;
            if (q.Achievebuffer != null) s.Acc.Achieve = q.Achievebuffer;
            if (q.Daybuffer != null) s.Acc.Day = q.Daybuffer;
            return new Ans(id);
        }

        // 3900 PaymentReq {byte market, long string market code, long string receipt, int ItemCode, byte PackageFlg, byte SendType}
        // (PacketPaymentReq; PaymentSendReq shares the id with no fields). No store receipt is ever
        // valid here: the answer is always the game's error path, and nothing is credited.
        static Ans Payment(Session s, short id, byte[] body)
        {
            return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INVALID_PARAMETER);
        }

        // 3008 TownInitReq {byte TownZoneID, short x, short z, float angle}
        //   -> {short n, n x TownInitCharacterInfo {int id, string Nick, byte job, short x, short z, float angle, byte action, 8 x int worn}}
        // The others in the same town (heard from in the last 5 s), as their last TownInit/TownGetStatus left them.
        static Ans TownInit(Session s, short id, byte[] body)
        {
            PacketTownInitReq q = Framing.Req<PacketTownInitReq>(body);
            s.InTown = true; s.TownZone = q.TownZoneID; s.X = q.x; s.Z = q.z; s.Angle = q.angle; s.Action = 0; s.LastTown = DateTime.UtcNow;
            List<Session> others = Server.InTown(s);
            Ans r = new Ans(id).S(others.Count);
            foreach (Session o in others)
            {
                Hero h = o.Hero;
                r.I(h.Idx).Str(o.Acc.Nick).B(h.Job).S(o.X).S(o.Z).F(o.Angle).B(o.Action);
                foreach (int c in World.Worn(o.Acc, h)) r.I(c);
            }
            return r;
        }

        // 3009 TownGetStatusReq {short x, short z, float angles, byte action}
        //   -> {short n, n x TownCharacterInfo {int id, short x, short z, float angle, byte action}}
        static Ans TownStatus(Session s, short id, byte[] body)
        {
            PacketTownGetStatusReq q = Framing.Req<PacketTownGetStatusReq>(body);
            s.X = q.x; s.Z = q.z; s.Angle = q.angles; s.Action = q.action; s.LastTown = DateTime.UtcNow;
            List<Session> others = Server.InTown(s);
            Ans r = new Ans(id).S(others.Count);
            foreach (Session o in others) r.I(o.Hero.Idx).S(o.X).S(o.Z).F(o.Angle).B(o.Action);
            return r;
        }
    }
}
