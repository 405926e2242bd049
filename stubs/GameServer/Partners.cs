// Stand-in for the game's servers: partners (pets) - list, info, deck slots, release, gear and
// skill levels (game server ids).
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

        // 3029 PartnerDelReq {long PartnerIDX} -> {int Gold}: released for 500 gold a level; its gear goes back to the bag.
        static Ans Del(Session s, short id, byte[] body)
        {
            PacketPartnerDelReq q = Framing.Req<PacketPartnerDelReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.PartnerIDX);
            if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            foreach (ItemRec r in a.Items.Where(x => x.PartnerIdx == p.Id)) { r.PartnerIdx = 0; r.EqPos = 0; r.Inv = 1; }
            a.Partners.Remove(p);
            a.Gold += 500 * Math.Max(1, (int)p.LV);
            return new Ans(id).I(a.Gold);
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
            if (q.EQItemIDX != 0 && (it == null || it.Inv == 3)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ITEM_IDXERROR);
            if (worn != null && worn != it) { worn.PartnerIdx = 0; worn.EqPos = 0; worn.Inv = 1; }
            if (it != null) { it.PartnerIdx = p.Id; it.EqPos = q.Eqpart; it.Inv = 1; it.HeroIdx = 0; }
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
        // 1000 gold a level, up to 10.
        static Ans SkillLvUp(Session s, short id, byte[] body)
        {
            PacketPartnerSkillLvUpReq q = Framing.Req<PacketPartnerSkillLvUpReq>(body);
            Account a = s.Acc;
            PartnerRec p = a.Partner(q.PartnerIDX);
            if (p == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            int i = Math.Max(0, Math.Min(2, q.SkillPosition >= 1 ? q.SkillPosition - 1 : 0));
            int cost = 1000 * p.SkillLV[i];
            if (p.SkillLV[i] >= 10) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_LIMIT_MAX);
            if (a.Gold < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_GOLD_LACK);
            a.Gold -= cost;
            p.SkillLV[i]++;
            return new Ans(id).L(p.Id).B(q.SkillPosition).S(p.SkillLV[i]).I(a.Gold);
        }
    }
}
