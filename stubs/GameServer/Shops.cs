// Stand-in for the game's servers: markets, the gypsy and token shops, gacha and the Hollow's
// monster cards (game server ids). The goods are the game's own item and partner tables, priced
// plainly (no store prices exist here). Gacha picks come from World.Rng (seeded): a partner for
// gacha type 2, an equipment item for type 1 (as GachaUI shows them); draws and price from the box's
// GachaProduct.csv row, else an odd Opt draws 1, an even Opt draws 10; Opt 1-2 pay 100 R points a
// draw, higher Opts 30 cubic a draw.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Shops
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3012] = MarketList;
            h[3013] = MarketBuy;
            h[3015] = Gacha;
            h[3102] = JipsyList;
            h[3103] = JipsyRefresh;
            h[3113] = JipsyBuy;
            h[3054] = CardList;
            h[3055] = CardEQList;
            h[3056] = CardEquip;
            h[3057] = CardReward;
        }

        sealed class Offer { public int Market, Item, EA, Price; }

        // Market type 1 partners, 2 equipment, 3 other items (all for gold), 5 the cubic shop: store products
        // (price in cents, ItemEA cubic) as CubicShopUI lists them - 4001/4002 the day packages, 2001-2005
        // cubic packs, 5001 a first-purchase pack. They are bought through the store (PaymentReq), which is
        // never paid here; MarketBuyItemReq does not sell them.
        static readonly int[,] s_cubicShop = { { 4001, 0, 499 }, { 4002, 0, 999 }, { 2001, 60, 99 }, { 2002, 320, 499 }, { 2003, 700, 999 }, { 2004, 1500, 1999 }, { 2005, 4000, 4999 }, { 5001, 300, 199 } };

        static List<Offer> Catalog(int type)
        {
            List<Offer> l = new List<Offer>();
            if (type == 5)
            {
                for (int i = 0; i < s_cubicShop.GetLength(0); i++)
                    l.Add(new Offer { Market = s_cubicShop[i, 0], Item = s_cubicShop[i, 0], EA = s_cubicShop[i, 1], Price = s_cubicShop[i, 2] });
                return l;
            }
            if (type == 1)
                foreach (int p in World.PartnerCodes) l.Add(new Offer { Item = p, EA = 1, Price = 1000 });
            else if (type == 2 || type == 3)
                foreach (KeyValuePair<int, string[]> kv in World.ItemTable.OrderBy(x => x.Key))
                    if ((kv.Value[0] == "Equi") == (type == 2))
                        l.Add(new Offer { Item = kv.Key, EA = 1, Price = World.PriceOf(kv.Key) * 2 });
            for (int i = 0; i < l.Count; i++) l[i].Market = type * 100000 + i + 1;
            return l;
        }

        // 3012 MarketListReq {byte Type} -> {byte Type, short n, n x SaleList {int MarketCode, int ItemCode, int ItemEA, int Price, bool bVisible}}
        static Ans MarketList(Session s, short id, byte[] body)
        {
            PacketMarketListReq q = Framing.Req<PacketMarketListReq>(body);
            List<Offer> l = Catalog(q.Type);
            Ans a = new Ans(id).B(q.Type).S(l.Count);
            foreach (Offer o in l) a.I(o.Market).I(o.Item).I(o.EA).I(o.Price).Bool(true);
            return a;
        }

        // 3013 MarketBuyItemReq {int MarketCode, short count} -> {int Gold, int Cash}
        static Ans MarketBuy(Session s, short id, byte[] body)
        {
            PacketMarketBuyItemReq q = Framing.Req<PacketMarketBuyItemReq>(body);
            Account a = s.Acc;
            Offer o = q.MarketCode < 100000 ? null : Catalog(q.MarketCode / 100000).FirstOrDefault(x => x.Market == q.MarketCode);
            if (o == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_MARKET_CODE_ERR);
            int n = Math.Max(1, (int)q.count);
            if (a.Gold < o.Price * n) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= o.Price * n;
            for (int i = 0; i < n; i++)
            {
                if (q.MarketCode / 100000 == 1) a.Partners.Add(new PartnerRec { Id = World.NewId(), Code = o.Item });
                else World.Grant(a, o.Item, o.EA);
            }
            return new Ans(id).I(a.Gold).I(a.Cash);
        }

        // 3015 ItemGachaReq {int CharacterIDX, byte Type, byte Opt, byte ReBuy}
        //   -> {int Rpoint, int Cash, int Ppoint, short n, n x GachaGetItem {long id, int Code}, byte bFitstBuy}
        static Ans Gacha(Session s, short id, byte[] body)
        {
            PacketItemGachaReq q = Framing.Req<PacketItemGachaReq>(body);
            Account a = s.Acc;
            // The box's row of GachaProduct.csv (gachatype, gachaoption) gives the draws and the price, and
            // the option the currency as GachaUI checks it: 1 R points, 2 cubic, 3 P points (others cubic).
            int[] row = GachaRow(q.Type, q.Opt);
            int draws = row != null ? row[0] : q.Opt % 2 == 1 ? 1 : 10;
            bool rpoint = row != null ? q.Opt == 1 : q.Opt <= 2;
            bool ppoint = row != null && q.Opt == 3;
            int cost = row != null ? row[1] : (rpoint ? 100 : 30) * draws;
            if (rpoint && a.RPoint < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_RPOINT_LACK);
            if (ppoint && a.PPoint < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_KP_LACK);
            if (!rpoint && !ppoint && a.Cash < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            if (rpoint) a.RPoint -= cost; else if (ppoint) a.PPoint -= cost; else a.Cash -= cost;
            // The grades the box promises (GachaUI's label of its row), from the equipment, or the partners a player can own
            // (not the 9000000 summons: Angelica's statue 9000001).
            int lo = row != null ? row[2] : 1, hi = row != null ? row[3] : 6;
            int[] t;
            List<int> equips = World.ItemTable.Where(kv => kv.Value[0] == "Equi" && World.GradeOf(kv.Key) >= lo && World.GradeOf(kv.Key) <= hi).Select(kv => kv.Key).OrderBy(x => x).ToList();
            List<int> partners = World.PartnerCodes.Where(c => c < 9000000 && (!Partners.Table.TryGetValue(c, out t) || t[0] >= lo && t[0] <= hi)).ToList();
            Ans r = new Ans(id).I(a.RPoint).I(a.Cash).I(a.PPoint).S(draws);
            for (int i = 0; i < draws; i++)
            {
                if (q.Type == 2 || equips.Count == 0)        // GachaUI: type 2 partner boxes, type 1 equipment
                {
                    PartnerRec p = new PartnerRec { Id = World.NewId(), Code = partners[World.Rng.Next(partners.Count)] };
                    a.Partners.Add(p);
                    r.L(p.Id).I(p.Code);
                }
                else
                {
                    ItemRec it = World.Grant(a, equips[World.Rng.Next(equips.Count)], 1);
                    r.L(it.Id).I(it.Code);
                }
            }
            return r.B(0);
        }

        // {count, price, lowest grade, highest grade} of the GachaProduct.csv row (index,productname,count,price,gachatype,
        // gachaoption), or null. The grades are GachaUI's label of the row: a cubic box (큐빅) A~SS for equipment, C~SS for
        // partners (option 5 D~S); others D~S.
        static int[] GachaRow(int type, int opt)
        {
            string f = World.TablesDir == null ? null : System.IO.Path.Combine(World.TablesDir, "GachaProduct.csv");
            if (f == null || !System.IO.File.Exists(f)) return null;
            foreach (string line in System.IO.File.ReadAllLines(f).Skip(1))
            {
                string[] w = line.Split(',');
                int n, price, t, o;
                if (w.Length > 5 && int.TryParse(w[2], out n) && int.TryParse(w[3], out price) && int.TryParse(w[4], out t)
                    && int.TryParse(w[5], out o) && t == type && o == opt)
                {
                    bool cubic = w[1] == "큐빅" && !(type == 2 && opt == 5);
                    return new[] { n, price, cubic ? (type == 1 ? 4 : 2) : 1, cubic ? 6 : 5 };
                }
            }
            return null;
        }

        // Gypsy and token shops: type 1 partners, 2 equipment, 3 other items (gold); 4 arena points,
        // 5 under-dungeon points, others world boss points. The catalog's goods.
        // BuyType as SaleDetailUI.CheckBuyItem reads it: 1 gold, 2 cubic, 3 soul items, 4 A (arena), 5 D (under-dungeon),
        // 6 P (world boss) points.
        static int JipsyCurrency(int type) { return type <= 3 ? 1 : type == 4 ? 4 : type == 5 ? 5 : 6; }

        static List<Offer> JipsyGoods(int type)
        {
            List<Offer> l = Catalog(type <= 3 ? type : 2);
            if (type > 3) foreach (Offer o in l) o.Price = 10;
            return l;
        }

        static readonly Dictionary<int, HashSet<string>> s_sold = new Dictionary<int, HashSet<string>>();

        static HashSet<string> Sold(Account a)
        {
            HashSet<string> h;
            if (!s_sold.TryGetValue(a.Idx, out h)) s_sold[a.Idx] = h = new HashSet<string>();
            return h;
        }

        // 3102 JipsyMarketListReq {byte Type} -> {byte Type, short n, n x JipsySaleList {int ItemCode, int ItemEA, int Price,
        //   byte BuyType, byte SoldOut, int SoulItemCode, string ItemName}, byte RefreshCount}
        static Ans JipsyList(Session s, short id, byte[] body)
        {
            PacketJipsyMarketListReq q = Framing.Req<PacketJipsyMarketListReq>(body);
            List<Offer> l = JipsyGoods(q.Type);
            HashSet<string> sold = Sold(s.Acc);
            Ans a = new Ans(id).B(q.Type).S(l.Count);
            foreach (Offer o in l)
                a.I(o.Item).I(o.EA).I(o.Price).B(JipsyCurrency(q.Type)).B(sold.Contains(q.Type + ":" + o.Item) ? 1 : 0).I(0).Str(string.Empty);
            return a.B(s.Acc.JipsyRefresh);
        }

        // 3103 JipsyMarketRefreshReq {byte Type, int CostCubic} -> {byte Type, int RemainCubic}: the sold-out marks are
        // cleared. The cost is this server's (World.ChargeCost of the next refresh, as the ChargeCostList told the
        // client), not the one the request names.
        static Ans JipsyRefresh(Session s, short id, byte[] body)
        {
            PacketJipsyMarketRefreshReq q = Framing.Req<PacketJipsyMarketRefreshReq>(body);
            Account a = s.Acc;
            int cost = World.ChargeCost(a.JipsyRefresh + 1);
            if (a.Cash < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            a.Cash -= cost;
            a.JipsyRefresh++;
            Sold(a).RemoveWhere(x => x.StartsWith(q.Type + ":"));
            return new Ans(id).B(q.Type).I(a.Cash);
        }

        // 3113 JipsyMarketBuyItemReq {byte Type, int ItemCode}
        //   -> {int RemainGold, int RemainCubic, int RemainArenaP, int RemainCrusaderP, int RemainWorldBossP, byte Type, byte bFitstBuy}
        static Ans JipsyBuy(Session s, short id, byte[] body)
        {
            PacketJipsyMarketBuyItemReq q = Framing.Req<PacketJipsyMarketBuyItemReq>(body);
            Account a = s.Acc;
            Offer o = JipsyGoods(q.Type).FirstOrDefault(x => x.Item == q.ItemCode);
            string key = q.Type + ":" + q.ItemCode;
            if (o == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_MARKET_CODE_ERR);
            if (Sold(a).Contains(key)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_MARKET_COUNT_ERR);
            switch (JipsyCurrency(q.Type))
            {
                case 1: if (a.Gold < o.Price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK); a.Gold -= o.Price; break;
                case 4: if (a.APoint < o.Price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_KP_LACK); a.APoint -= o.Price; break;
                case 5: if (a.DPoint < o.Price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_KP_LACK); a.DPoint -= o.Price; break;
                default: if (a.PPoint < o.Price) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_KP_LACK); a.PPoint -= o.Price; break;
            }
            Sold(a).Add(key);
            if (q.Type == 1) a.Partners.Add(new PartnerRec { Id = World.NewId(), Code = o.Item });
            else World.Grant(a, o.Item, o.EA);
            return new Ans(id).I(a.Gold).I(a.Cash).I(a.APoint).I(a.DPoint).I(a.PPoint).B(q.Type).B(0);
        }

        // 3054 MoncardGetListReq -> {short MaxSlot, short n, n x MoncardGetUserList {long CardIDX, int CardCode, int CardCount}}
        static Ans CardList(Session s, short id, byte[] body)
        {
            List<CardRec> l = s.Acc.Cards.Where(c => c.Slot == 0).ToList();
            Ans a = new Ans(id).S(3).S(l.Count);
            foreach (CardRec c in l) a.L(c.Idx).I(c.Code).I(c.Count);
            return a;
        }

        // 3055 MoncardEQListReq -> {short n, n x MoncardEQList {int EQCardIDX, int CardCode, byte Slot, int CoolTimeSec}}
        // A placed card is ready an hour after it was placed.
        static Ans CardEQList(Session s, short id, byte[] body)
        {
            List<CardRec> l = s.Acc.Cards.Where(c => c.Slot != 0).ToList();
            Ans a = new Ans(id).S(l.Count);
            foreach (CardRec c in l)
                a.I((int)c.Idx).I(c.Code).B(c.Slot).I(Math.Max(0, 3600 - (int)(DateTime.UtcNow - c.Placed).TotalSeconds));
            return a;
        }

        // 3056 MoncardEQUIPReq {long CardIDX, byte Slot} -> MoncardEQUIPtAns (no fields)
        static Ans CardEquip(Session s, short id, byte[] body)
        {
            PacketMoncardEQUIPReq q = Framing.Req<PacketMoncardEQUIPReq>(body);
            Account a = s.Acc;
            CardRec c = a.Cards.FirstOrDefault(x => x.Idx == q.CardIDX && x.Slot == 0);
            if (c == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            if (a.Cards.Any(x => x.Slot == q.Slot)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_MONCARD_EQ_OVER);
            if (c.Count > 1) { c.Count--; c = new CardRec { Idx = World.NewId(), Code = c.Code }; a.Cards.Add(c); }
            c.Slot = q.Slot; c.Placed = DateTime.UtcNow;
            return new Ans(id);
        }

        // 3057 MoncardGetRewardReq {int EQCardIDX} -> {int RewardType, int RewardValue}: 1000 gold (type 2) per card, sent as a
        // mail (HallowUI reloads the mail list for it).
        static Ans CardReward(Session s, short id, byte[] body)
        {
            PacketMoncardGetRewardReq q = Framing.Req<PacketMoncardGetRewardReq>(body);
            Account a = s.Acc;
            CardRec c = a.Cards.FirstOrDefault(x => (int)x.Idx == q.EQCardIDX && x.Slot != 0);
            if (c == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            a.Cards.Remove(c);
            Social.Send(a, 2, "The Hollow's reward.", 1000);
            return new Ans(id).I(2).I(1000);
        }
    }
}
