// Stand-in for the game's servers: partners (pets) - list, info, deck slots, release, gear, skill
// levels, enchanting and evolving (game server ids). Partner enchanting is decided with World.Rng
// (seeded), at the odds the screen shows for the grade gap (Enchant below).
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Partners
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3027] = GetList;
            h[3028] = Equip;
            h[3029] = Del;
            h[3030] = Info;
            h[3073] = ItemEquip;
            h[3074] = EquipList;
            h[3114] = SkillLvUp;
            h[3115] = (s, id, b) => new Ans(id).B(0);      // PartnerDeckInforeq (never sent) -> {byte type}: 0, no deck
        }

        // The partner table columns the partner screens show numbers from (PartnerData.csv Grade, MaxLevel) and the
        // evolution tree (PartnerEvol.csv Code -> NextCode); read by World.LoadTables.
        public static readonly Dictionary<int, int[]> Table = new Dictionary<int, int[]>();   // code -> {grade, maxLevel, price}
        public static readonly Dictionary<int, int> NextCode = new Dictionary<int, int>();
        public static readonly Dictionary<int, int[]> Skills = new Dictionary<int, int[]>();    // code -> Skill1Id..Skill3Id
        public static readonly Dictionary<int, int[]> SkillPrice = new Dictionary<int, int[]>(); // skill -> {Price, UpPrice}

        public static void LoadTables(string dataDir)
        {
            string f = System.IO.Path.Combine(dataDir ?? ".", "PartnerData.csv");
            if (System.IO.File.Exists(f))
            {
                string[] lines = System.IO.File.ReadAllLines(f);
                string[] head = lines[0].Split(',');
                int g = Array.IndexOf(head, "Grade"), m = Array.IndexOf(head, "MaxLevel"), pc = Array.IndexOf(head, "Price");
                foreach (string line in lines.Skip(1))
                {
                    string[] w = line.Split(',');
                    int code, grade, max, price;
                    if (int.TryParse(w[0], out code))
                        Skills[code] = Enumerable.Range(1, 3).Select(k => Array.IndexOf(head, "Skill" + k + "Id"))
                            .Select(c => c > 0 && c < w.Length && int.TryParse(w[c], out max) ? max : 0).ToArray();
                    if (g > 0 && m > 0 && w.Length > Math.Max(g, m) && int.TryParse(w[0], out code)
                        && int.TryParse(w[g], out grade) && int.TryParse(w[m], out max))
                        Table[code] = new[] { grade, max, pc > 0 && pc < w.Length && int.TryParse(w[pc], out price) ? price : 0 };
                }
            }
            f = System.IO.Path.Combine(dataDir ?? ".", "PatnerSkill.csv");
            if (System.IO.File.Exists(f))
            {
                string[] lines = System.IO.File.ReadAllLines(f);
                string[] head = lines[0].Split(',');
                int pc = Array.IndexOf(head, "Price"), uc = Array.IndexOf(head, "UpPrice");
                foreach (string line in lines.Skip(1))
                {
                    string[] w = line.Split(',');
                    int code, price, up;
                    if (pc > 0 && uc > 0 && w.Length > Math.Max(pc, uc) && int.TryParse(w[0], out code)
                        && int.TryParse(w[pc], out price) && int.TryParse(w[uc], out up)) SkillPrice[code] = new[] { price, up };
                }
            }
            f = System.IO.Path.Combine(dataDir ?? ".", "PartnerEvol.csv");
            if (System.IO.File.Exists(f))
                foreach (string line in System.IO.File.ReadAllLines(f).Skip(1))
                {
                    string[] w = line.Split(',');
                    int code, next;
                    if (w.Length > 1 && int.TryParse(w[0], out code) && int.TryParse(w[1], out next)) NextCode[code] = next;
                }
        }

        static int Grade(int code) { int[] t; return Table.TryGetValue(code, out t) ? t[0] : 1; }

        // 3016 ItemInChantReq with Type 2 and 3099 ItemOverInchantReq: enchant a partner with a material partner (used up).
        // The gold is what EnchentPartnerUI shows: (grade^2 x 100 + 50 x grade x (LV+1) + 400) x (LV+1), x grade when
        // over-enchanting (LV at or past MaxLevel). Success as the screen shows it by how many grades the material is
        // below (0: 100%, 1: 50%, 2: 25%, 3: 10%, 4: 1%, more: 0%) plus the accrued rate (hundredths of a percent, +500
        // a failure). -> {short LV, int gold, short AccrueSuccessRate} (over-enchant: no rate).
        public static Ans Enchant(Account a, short id, long mainIdx, long matIdx, bool over)
        {
            PartnerRec main = a.Partner(mainIdx), mat = a.Partner(matIdx);
            if (main == null || mat == null || main == mat) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            int g = Grade(main.Code), lv = main.LV;
            int cost = (g * g * 100 + 50 * g * (lv + 1) + 400) * (lv + 1) * (over ? g : 1);
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= cost;
            a.Partners.Remove(mat);
            int gap = g - Grade(mat.Code);
            int chance = gap <= 0 ? 10000 : gap == 1 ? 5000 : gap == 2 ? 2500 : gap == 3 ? 1000 : gap == 4 ? 100 : 0;
            if (World.Rng.Next(10000) < chance + main.Rate) { main.LV++; main.Rate = 0; }
            else main.Rate = (short)Math.Min(10000, main.Rate + 500);
            Ans r = new Ans(id).S(main.LV).I(a.Gold);
            return over ? r : r.S(main.Rate);
        }

        // 3049 ItemRankUpReq with Type 2 and 3100 ItemOverRankUpReq: the partner becomes the next of its code in the
        // evolution tree (the material partner is used up) for the gold EvolutionPartnerUI shows: 2500 x grade.
        // An evolution starts again at level 1 (over-evolution, two of the same code, keeps the level).
        // No next code: {ItemCode 0} (the screen's failure), nothing taken. -> {int ItemCode, int Gold}
        public static Ans Evolve(Account a, short id, long mainIdx, long matIdx)
        {
            PartnerRec p = a.Partner(mainIdx), mat = a.Partner(matIdx);
            if (p == null || mat == null || p == mat) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            int cost = 2500 * Grade(p.Code), next;
            if (!NextCode.TryGetValue(p.Code, out next)) return new Ans(id).I(0).I(a.Gold);
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= cost;
            a.Partners.Remove(mat);
            if (mat.Code != p.Code) { p.AbilityLV = 1; p.AbilityExp = 0; }
            p.Code = next; p.LV = 0; p.Rate = 0;
            return new Ans(id).I(p.Code).I(a.Gold);
        }

        // PartnerInfo {long IDX, int Code, short LV, short AbilityLV, int AbilityExp, short AccrueSuccessRate, 3 x short SkillLV, byte EQPosition}
        public static void Write(Ans a, PartnerRec p)
        {
            a.L(p.Id).I(p.Code).S(p.LV).S(p.AbilityLV).I(p.AbilityExp).S(p.Rate);
            for (int i = 0; i < 3; i++) a.S(p.SkillLV[i]);
            a.B(p.EqPos);
        }

        // 3027 PartnerGetListReq {int CharacterIDX} -> {short n, n x PartnerInfo}
        static Ans GetList(Session s, short id, byte[] body)
        {
            Ans a = new Ans(id).S(s.Acc.Partners.Count);
            foreach (PartnerRec p in s.Acc.Partners) Write(a, p);
            return a;
        }

        // 3030 PartnerInfoReq {int CharacterIDX, long PartnerIDX} -> PartnerInfoAns (47 ints, as CharacterStatusAns)
        static Ans Info(Session s, short id, byte[] body)
        {
            PacketPartnerInfoReq q = Framing.Req<PacketPartnerInfoReq>(body);
            PartnerRec p = s.Acc.Partner(q.PartnerIDX);
            int lv = p == null ? 1 : p.AbilityLV + p.LV;
            int items = p == null ? 0 : s.Acc.Items.Count(r => r.PartnerIdx == p.Id);
            return AccountHero.Stats(new Ans(id), lv, items);
        }

        // 3028 PartnerEquipReq {int CharacterIDX, byte EQPosition (1-based deck slot), long EquipPartnerCode (the partner's IDX, 0 = empty the slot)}
        //   -> PartnerEquipAns (no fields). The partner leaves any slot it held; the slot's old partner is unplaced.
        static Ans Equip(Session s, short id, byte[] body)
        {
            PacketPartnerEquipReq q = Framing.Req<PacketPartnerEquipReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.EquipPartnerCode);
            if (q.EquipPartnerCode != 0 && p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            foreach (PartnerRec o in a.Partners.Where(x => x.EqPos == q.EQPosition)) o.EqPos = 0;
            if (p != null) p.EqPos = q.EQPosition;
            return new Ans(id);
        }

        // 3029 PartnerDelReq {long PartnerIDX} -> {int Gold}: released for its PartnerData Price (the sell popup's); its gear goes back to the bag.
        static Ans Del(Session s, short id, byte[] body)
        {
            PacketPartnerDelReq q = Framing.Req<PacketPartnerDelReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.PartnerIDX);
            if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            foreach (ItemRec r in a.Items.Where(x => x.PartnerIdx == p.Id)) { r.PartnerIdx = 0; r.EqPos = 0; r.Inv = (byte)E_INVEN_REG_TYPE.Inven; }
            a.Partners.Remove(p);
            int[] t;
            a.Gold += Table.TryGetValue(p.Code, out t) ? t[2] : 0;
            return new Ans(id).I(a.Gold);
        }

        // Partner EXP: a level needs UserLevel.csv's need of it (level,need,all), as the partner screens count it; up to 100.
        public static void AddExp(PartnerRec p, int exp)
        {
            string f = World.TablesDir == null ? null : System.IO.Path.Combine(World.TablesDir, "UserLevel.csv");
            Dictionary<int, int> need = new Dictionary<int, int>();
            int lv, n;
            if (f != null && System.IO.File.Exists(f))
                foreach (string[] w in System.IO.File.ReadAllLines(f).Skip(1).Select(l => l.Split(',')))
                    if (w.Length > 1 && int.TryParse(w[0], out lv) && int.TryParse(w[1], out n)) need[lv] = n;
            p.AbilityExp += Math.Max(0, exp);
            while (p.AbilityLV < 100 && p.AbilityExp >= (n = need.TryGetValue(p.AbilityLV, out n) ? n : p.AbilityLV * 100)) { p.AbilityExp -= n; p.AbilityLV++; }
        }

        // 3073 PartnerItemEQReq {long PartnerIDX, byte Eqpart, long EQItemIDX (0 = take off)} -> PartnerItemEQAns (no fields)
        static Ans ItemEquip(Session s, short id, byte[] body)
        {
            PacketPartnerItemEQReq q = Framing.Req<PacketPartnerItemEQReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.PartnerIDX);
            if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            ItemRec worn = a.Items.FirstOrDefault(r => r.PartnerIdx == p.Id && r.EqPos == q.Eqpart);
            ItemRec it = q.EQItemIDX == 0 ? null : a.Item(q.EQItemIDX);
            if (q.EQItemIDX != 0 && (it == null || it.Inv == (byte)E_INVEN_REG_TYPE.General)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
            if (worn != null && worn != it) { worn.PartnerIdx = 0; worn.EqPos = 0; worn.Inv = (byte)E_INVEN_REG_TYPE.Inven; }
            if (it != null) { it.PartnerIdx = p.Id; it.EqPos = q.Eqpart; it.Inv = (byte)E_INVEN_REG_TYPE.Inven; it.HeroIdx = 0; }
            return new Ans(id);
        }

        // 3074 PartnerEQListReq {long PartnerIDX} -> {short n, n x PartnerEQList {long id, int code, short ItemLV,
        //   4 x int InSock, 3 x int Socket, short AccrueSuccessRate, short EqPos}}
        static Ans EquipList(Session s, short id, byte[] body)
        {
            PacketPartnerEQListReq q = Framing.Req<PacketPartnerEQListReq>(body);
            List<ItemRec> l = s.Acc.Items.Where(r => r.PartnerIdx == q.PartnerIDX && q.PartnerIDX != 0).ToList();
            Ans a = new Ans(id).S(l.Count);
            foreach (ItemRec r in l) Items.Write(a, r, 2);
            return a;
        }

        // 3114 PartnerSkillLvUpReq {long PartnerIDX, byte SkillPosition} -> {long PartnerIDX, byte SkillPosition, short SkillLV, int Gold}
        // The gold PartnerDetailUI shows: the skill's Price + (level - 1) x UpPrice (PatnerSkill.csv; else 1000 a level), up to 10.
        static Ans SkillLvUp(Session s, short id, byte[] body)
        {
            PacketPartnerSkillLvUpReq q = Framing.Req<PacketPartnerSkillLvUpReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.PartnerIDX);
            if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            int i = Math.Max(0, Math.Min(2, q.SkillPosition >= 1 ? q.SkillPosition - 1 : 0));
            int cost = 1000 * p.SkillLV[i];
            int[] ids, pr;
            if (Skills.TryGetValue(p.Code, out ids) && SkillPrice.TryGetValue(ids[i], out pr)) cost = pr[0] + (p.SkillLV[i] - 1) * pr[1];
            if (p.SkillLV[i] >= 10) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_LIMIT_MAX);
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= cost;
            p.SkillLV[i]++;
            return new Ans(id).L(p.Id).B(q.SkillPosition).S(p.SkillLV[i]).I(a.Gold);
        }
    }
}
