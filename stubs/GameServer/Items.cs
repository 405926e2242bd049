// Stand-in for the game's servers: inventory, equipping, selling, enchanting, evolving, crafting,
// sockets, item use and bag extension (game server ids).
// Item enchanting is decided here, plainly: success when World.Rng (seeded) rolls under 50% plus the
// item's accrued rate (hundredths of a percent, as the client shows it); a failure adds 10% (1000) to that rate
// (partners: Partners.Enchant). Nothing else is random.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Items
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3010] = InventoryList;
            h[3011] = Equip;
            h[3014] = Remove;
            h[3016] = Enchant;
            h[3099] = OverEnchant;
            h[3017] = Craft;
            h[3018] = InSocket;
            h[3049] = RankUp;
            h[3100] = OverRankUp;
            h[3069] = ExtendInven;
            h[3070] = (s, id, b) => new Ans(id);        // AutoEquipReq (never sent) -> AutoEquipAns (no fields)
            h[3072] = GradeDel;
            h[3106] = ItemUse;
        }

        // 3010 InventoryItemListReq {int CharacterIDX, byte type} -> {byte type, short n, n x item}; the
        // item layout per type is OnProtocol.ResponseInventoryItemList's (Net.InventoryItem.serialize):
        // 1 the bag, 2 what this hero wears (with EqPos), 3 the general items (with Count).
        static Ans InventoryList(Session s, short id, byte[] body)
        {
            PacketInventoryItemListReq q = Framing.Req<PacketInventoryItemListReq>(body);
            Hero hero = s.Acc.Hero(q.CharacterIDX);
            List<ItemRec> list = s.Acc.Items.Where(r => r.Inv == q.type && r.PartnerIdx == 0 && (q.type != (byte)E_INVEN_REG_TYPE.Equip || r.HeroIdx == hero.Idx)).ToList();
            Ans a = new Ans(id).B(q.type).S(list.Count);
            foreach (ItemRec r in list) Write(a, r, q.type);
            return a;
        }

        public static InventoryItem ToNet(ItemRec r)
        {
            return new InventoryItem
            {
                id = r.Id, code = r.Code, ItemLV = r.LV, Option1 = r.Opt[0], Option2 = r.Opt[1], Option3 = r.Opt[2], Option4 = r.Opt[3],
                Socket1 = r.Sock[0], Socket2 = r.Sock[1], Socket3 = r.Sock[2], AccrueSuccessRate = r.Rate, EqPos = r.EqPos, Count = r.Count
            };
        }

        public static void Write(Ans a, ItemRec r, byte type)
        {
            ToNet(r).serialize(a, type);
        }

        // 3011 ItemEQUIPReq {int CharacterIDX, long itemIDX, int ItemCode, byte slotOnEquip} -> ItemMoveAns (no fields).
        // With an item: it leaves the bag for the slot, and what the slot held goes back to the bag.
        // Without one (itemIDX 0): the slot is emptied into the bag.
        static Ans Equip(Session s, short id, byte[] body)
        {
            PacketItemEQUIPReq q = Framing.Req<PacketItemEQUIPReq>(body);
            Account a = s.Acc;
            Hero h = a.Hero(q.CharacterIDX);
            ItemRec worn = a.Items.FirstOrDefault(r => r.Inv == (byte)E_INVEN_REG_TYPE.Equip && r.HeroIdx == h.Idx && r.EqPos == q.slotOnEquip);
            if (q.itemIDX != 0)
            {
                ItemRec it = a.Item(q.itemIDX);
                if (it == null || it.Inv == (byte)E_INVEN_REG_TYPE.General) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
                if (it == worn) return new Ans(id);
                if (worn != null) { worn.Inv = (byte)E_INVEN_REG_TYPE.Inven; worn.HeroIdx = 0; worn.EqPos = 0; }
                it.Inv = (byte)E_INVEN_REG_TYPE.Equip; it.HeroIdx = h.Idx; it.EqPos = q.slotOnEquip; it.PartnerIdx = 0;
            }
            else if (worn != null)
            {
                if (a.Items.Count(r => r.Inv == (byte)E_INVEN_REG_TYPE.Inven) >= a.MaxInven) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INVEN_FULL);
                worn.Inv = (byte)E_INVEN_REG_TYPE.Inven; worn.HeroIdx = 0; worn.EqPos = 0;
            }
            return new Ans(id);
        }

        // 3014 InventoryItemRemoveReq {int CharacterIDX, long itemIDX, byte ItemPos, byte DeleteType, short count} -> {int Gold}
        // DeleteType 1 sells (the table price per piece), 2 uses up (a potion in the dungeon).
        static Ans Remove(Session s, short id, byte[] body)
        {
            PacketInventoryItemRemoveReq q = Framing.Req<PacketInventoryItemRemoveReq>(body);
            Account a = s.Acc;
            ItemRec it = a.Item(q.itemIDX);
            int n = Math.Max(1, (int)q.count);
            if (it == null || (it.Inv == (byte)E_INVEN_REG_TYPE.General && it.Count < n)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_CNTERROR);
            if (q.DeleteType == (byte)ItemDelType.seal) a.Gold += World.PriceOf(it.Code) * (it.Inv == (byte)E_INVEN_REG_TYPE.General ? n : 1);
            World.Take(a, it, n);
            return new Ans(id).I(a.Gold);
        }

        static int EnchantCost(int lv) { return 100 * (lv + 1); }

        // An item's enchant costs what EnchentEquipUI shows and checks (event ratio 1: no live discount here):
        // (grade^2 * 100 + 50 * grade * (LV + 1) + 400) * (LV + 1), truncated as the client's label is.
        static int ItemEnchantCost(int code, int lv) { int g = World.GradeOf(code); return (g * g * 100 + 50 * g * (lv + 1) + 400) * (lv + 1); }

        // 3016 ItemInChantReq {int CharacterIDX, byte Type (1 item, 2 partner), long MainItemIDX, long InchentItemIDX}
        //   -> {short MainItemLV, int gold, short AccrueSuccessRate}; the material is used up either way.
        static Ans Enchant(Session s, short id, byte[] body)
        {
            PacketItemInChantReq q = Framing.Req<PacketItemInChantReq>(body);
            Account a = s.Acc;
            if (q.Type == 2) return Partners.Enchant(a, id, q.MainItemIDX, q.InchentItemIDX, false);
            ItemRec main = a.Item(q.MainItemIDX), mat = a.Item(q.InchentItemIDX);
            if (main == null || mat == null || main == mat) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
            if (main.LV >= 15) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INCHANT_MAXLV);
            int cost = ItemEnchantCost(main.Code, main.LV);
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= cost;
            World.Take(a, mat, 1);
            // The accrued rate is in hundredths of a percent (EnchentEquipUI shows AccrueSuccessRate * 0.01): +10% a failure.
            if (World.Rng.Next(100) < 50 + main.Rate / 100) { main.LV++; main.Rate = 0; }
            else main.Rate = (short)Math.Min(5000, main.Rate + 1000);
            return new Ans(id).S(main.LV).I(a.Gold).S(main.Rate);
        }

        // 3099 ItemOverInchantReq {int CharacterIDX, long MainItemIDX, long InchentItemIDX} -> {short MainItemLV, int gold}
        static Ans OverEnchant(Session s, short id, byte[] body)
        {
            PacketItemOverInchantReq q = Framing.Req<PacketItemOverInchantReq>(body);
            return Partners.Enchant(s.Acc, id, q.MainItemIDX, q.InchentItemIDX, true);
        }

        // 3017 CraftReq {int CharacterIDX, int CraftCode, long EquipIDX} -> CraftAns (no fields: the game's own answer
        // carries no gold, so the gold label shows the new gold at the next answer that carries it).
        // With a row for CraftCode in the game's MixItemData.csv (read with the game's own MixItemDataList): its
        // materials are used up (the equipment one is EquipIDX) and its Price taken; without one, the given
        // equipment (if any) is used up and nothing is taken. The crafted code is granted.
        static Ans Craft(Session s, short id, byte[] body)
        {
            PacketCraftReq q = Framing.Req<PacketCraftReq>(body);
            Account a = s.Acc;
            if (q.CraftCode <= 0) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CODE_ERROR);
            MixItemData recipe = Recipe(q.CraftCode);
            int price = recipe != null ? recipe.Price : 0;
            if (a.Gold < price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            List<KeyValuePair<ItemRec, int>> use = new List<KeyValuePair<ItemRec, int>>();
            for (int i = 0; recipe != null && i < recipe.metCode.Length; i++)
            {
                int code = recipe.metCode[i], n = recipe.metCount[i];
                if (code == 0 || n <= 0) continue;
                ItemRec m = World.InvOf(code) == (byte)E_INVEN_REG_TYPE.Inven ? (q.EquipIDX != 0 && a.Item(q.EquipIDX) != null && a.Item(q.EquipIDX).Code == code ? a.Item(q.EquipIDX) : a.Items.FirstOrDefault(r => r.Inv == (byte)E_INVEN_REG_TYPE.Inven && r.Code == code))
                                                   : a.Items.FirstOrDefault(r => r.Inv == (byte)E_INVEN_REG_TYPE.General && r.Code == code && r.Count >= n);
                if (m == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CRAFT_MATE_LACK);
                use.Add(new KeyValuePair<ItemRec, int>(m, n));
            }
            if (recipe == null && q.EquipIDX != 0)
            {
                ItemRec e = a.Item(q.EquipIDX);
                if (e == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CRAFT_MATE_LACK);
                use.Add(new KeyValuePair<ItemRec, int>(e, 1));
            }
            foreach (KeyValuePair<ItemRec, int> u in use) World.Take(a, u.Key, u.Value);
            a.Gold -= price;
            World.Grant(a, q.CraftCode, 1);
            return new Ans(id);
        }

        static Dictionary<int, MixItemData> s_Recipes;
        static MixItemData Recipe(int code)
        {
            if (s_Recipes == null)
            {
                MixItemDataList list = new MixItemDataList("MixItemData");
                string f = World.TablesDir == null ? null : System.IO.Path.Combine(World.TablesDir, "MixItemData.csv");
                if (f != null && System.IO.File.Exists(f)) list.Load(System.IO.File.ReadAllBytes(f));
                s_Recipes = list.MixItemData;
            }
            MixItemData r;
            return s_Recipes.TryGetValue(code, out r) ? r : null;
        }

        // 3018 InSocketReq {int CharacterIDX, byte SocketPos (1-based), byte Type (1 open, 2 insert), long MainIIDX,
        //   byte MainPosition, long GemIIDX} -> {int Gold}. A socket of -2 is closed, 0 open, else the gem's code.
        static Ans InSocket(Session s, short id, byte[] body)
        {
            PacketInSocketReq q = Framing.Req<PacketInSocketReq>(body);
            Account a = s.Acc;
            ItemRec main = a.Item(q.MainIIDX);
            int pos = Math.Max(0, Math.Min(2, q.SocketPos - 1));
            if (main == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
            if (q.Type == 1)
            {
                if (a.Gold < 1000) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
                a.Gold -= 1000;
                if (main.Sock[pos] < 0) main.Sock[pos] = 0;
            }
            else
            {
                ItemRec gem = a.Item(q.GemIIDX);
                if (gem == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
                if (main.Sock[pos] < 0) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_CLOSESOCKET);
                main.Sock[pos] = gem.Code;
                World.Take(a, gem, 1);
            }
            return new Ans(id).I(a.Gold);
        }

        // 3049 ItemRankUpReq {byte Type (1 item, 2 partner), long MainIDX, int Code, long evoGemIDX} -> {int ItemCode, int Gold}
        // The main item (or partner) becomes Code; the gem is used up; the cost is the stone's (EvolveCost).
        static Ans RankUp(Session s, short id, byte[] body)
        {
            PacketItemRankUpReq q = Framing.Req<PacketItemRankUpReq>(body);
            if (q.Type == 2) return Partners.Evolve(s.Acc, id, q.MainIDX, q.evoGemIDX);
            return Evolve(s.Acc, id, q.Type, q.MainIDX, q.Code, q.evoGemIDX);
        }

        // 3100 ItemOverRankUpReq {long MainIDX, int Code, long evoGemIDX} -> {int ItemCode, int Gold} (partners)
        static Ans OverRankUp(Session s, short id, byte[] body)
        {
            PacketItemOverRankUpReq q = Framing.Req<PacketItemOverRankUpReq>(body);
            return Partners.Evolve(s.Acc, id, q.MainIDX, q.evoGemIDX);
        }

        // What EvolutionEquipUI shows for the evolution stones 300017..300031 (0 for any other).
        static readonly int[] s_evolveCost = { 5000, 7500, 10000, 10000, 15000, 20000, 20000, 30000, 40000, 100000, 120000, 140000, 1000000, 1200000, 1500000 };
        static int EvolveCost(ItemRec stone) { return stone != null && stone.Code >= 300017 && stone.Code <= 300031 ? s_evolveCost[stone.Code - 300017] : 0; }

        static Ans Evolve(Account a, short id, int type, long mainIdx, int code, long gemIdx)
        {
            int cost = EvolveCost(a.Item(gemIdx));
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            int result;
            if (type == 2)
            {
                PartnerRec p = a.Partner(mainIdx);
                if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
                PartnerRec matp = a.Partner(gemIdx);
                if (matp != null && matp != p) a.Partners.Remove(matp);
                else { ItemRec g = a.Item(gemIdx); if (g != null) World.Take(a, g, 1); }
                if (code > 0) p.Code = code;
                result = p.Code;
            }
            else
            {
                ItemRec it = a.Item(mainIdx);
                if (it == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
                ItemRec gem = a.Item(gemIdx);
                if (gem != null && gem != it) World.Take(a, gem, 1);
                // The client sends the item's own code: it becomes the table item of the same job and part
                // (same code / 1000) one grade higher; none such, the answer's code 0 is the client's failure.
                int g = World.GradeOf(it.Code);
                int next = World.ItemTable.Keys.Where(c => c / 1000 == it.Code / 1000 && World.GradeOf(c) == g + 1).DefaultIfEmpty(0).First();
                if (next > 0) { it.Code = next; it.LV = 0; }
                result = next;
            }
            a.Gold -= cost;
            return new Ans(id).I(result).I(a.Gold);
        }

        // 3069 ExtendInvenReq {byte ExtendType (1 bag, 2 partners)} -> {short Max, int Cash}: for 100 cubic, up to the end of
        // the next page of 12 (UIBehaviour.maxInvenCount), the page BaseInventory unlocks.
        static Ans ExtendInven(Session s, short id, byte[] body)
        {
            PacketExtendInvenReq q = Framing.Req<PacketExtendInvenReq>(body);
            Account a = s.Acc;
            if (a.Cash < 100) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            a.Cash -= 100;
            short max;
            if (q.ExtendType == 2) max = a.MaxPartner = (short)((a.MaxPartner / UIBehaviour.maxInvenCount + 1) * UIBehaviour.maxInvenCount);
            else max = a.MaxInven = (short)((a.MaxInven / UIBehaviour.maxInvenCount + 1) * UIBehaviour.maxInvenCount);
            return new Ans(id).S(max).I(a.Cash);
        }

        // 3072 ItemGradeDelReq {byte Type, byte Grade, byte DelType, byte JobType} -> {int Gold}:
        // sells every bag item of that grade (the table's grade), at the table price.
        static Ans GradeDel(Session s, short id, byte[] body)
        {
            PacketItemGradeDelReq q = Framing.Req<PacketItemGradeDelReq>(body);
            Account a = s.Acc;
            foreach (ItemRec r in a.Items.Where(x => x.Inv == (byte)E_INVEN_REG_TYPE.Inven && World.GradeOf(x.Code) == q.Grade).ToList())
            {
                a.Gold += World.PriceOf(r.Code);
                a.Items.Remove(r);
            }
            return new Ans(id).I(a.Gold);
        }

        // 3106 ItemUseReq {long itemIDX, long targetID, byte type (3 hero, 2 partner), short useCount}
        //   -> {int ret1 level, int ret2 exp, int ret3 count left, long itemIDX, long targetIDX, byte targetType}
        // Each piece gives the table's attack column as experience (LevelTraining's reading), or 100.
        static Ans ItemUse(Session s, short id, byte[] body)
        {
            PacketItemUseReq q = Framing.Req<PacketItemUseReq>(body);
            Account a = s.Acc;
            ItemRec it = a.Item(q.itemIDX);
            int n = Math.Max(1, (int)q.useCount);
            if (it == null || it.Count < n) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_CNTERROR);
            int lv, exp, each = World.AttackOf(it.Code) > 0 ? World.AttackOf(it.Code) : 100;
            if (q.type == 2)
            {
                PartnerRec p = a.Partner(q.targetID);
                if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
                Partners.AddExp(p, each * n);
                lv = p.AbilityLV; exp = p.AbilityExp;
            }
            else
            {
                Hero h = a.Heroes.FirstOrDefault(x => x.Idx == q.targetID);
                if (h == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_IDXERROR);
                World.AddHeroExp(h, each * n);
                lv = h.LV; exp = h.Exp;
            }
            int left = it.Count - n;
            World.Take(a, it, n);
            return new Ans(id).I(lv).I(exp).I(left).L(q.itemIDX).L(q.targetID).B(q.type);
        }
    }
}
