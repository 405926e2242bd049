// Stand-in for the game's servers: mail, friends and friend requests, stamina gifts, Kakao invites,
// recommendations, and looking at another player (game server ids). Friends are other accounts on
// this same stand-in, found by nick.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Social
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[3037] = MailList;
            h[3038] = ReadMail;
            h[3033] = FriendList;
            h[3034] = OtherUserList;
            h[3035] = SendStamina;
            h[3036] = (s, id, b) => new Ans(id);                 // SendInviteReq -> SendInviteAns (no fields)
            h[3071] = DelFriend;
            h[3920] = FriendReq;
            h[3921] = FriendReqList;
            h[3922] = FriendReqAccept;
            h[3923] = (s, id, b) => new Ans(id).I(1);            // FriendsReqForKakaoReq -> {int iRet}
            h[3924] = (s, id, b) => new Ans(id).I(1);            // FriendSendApForKakaoReq -> {int iRet}
            h[3925] = (s, id, b) => new Ans(id).I(0).I(0);       // KakaoFriendInviteRewardReq -> {int InviteCnt, int DailyCnt}
            h[3926] = (s, id, b) => new Ans(id).I(0).I(0);       // KakaoFriendInviteCntReq -> {int InviteCnt, int DailyCnt}
            h[3082] = (s, id, b) => new Ans(id);                 // RecommendAddReq -> (no fields)
            h[3083] = (s, id, b) => new Ans(id).S(0);            // RecommendListReq -> {short n, n x RecommendList}: none
            h[3084] = (s, id, b) => new Ans(id);                 // RecommendRewardReq -> (no fields)
            h[3086] = UserInfo;
            h[3087] = UserPetInfo;
            h[3088] = UserBattle;
        }

        /// <summary>Mail kinds (MAIL_TYPE): 1 item (Attach = code), 2 gold, 3 cubic, 4 P points, 8 AP, 9 BP, 10 SP, 13 text, 14 arena points, 15 dungeon points.</summary>
        public static void Send(Account to, int type, string msg, int attach)
        {
            int idx = to.Mails.Count == 0 ? 1 : to.Mails.Max(m => m.Idx) + 1;
            to.Mails.Add(new MailRec { Idx = idx, Type = type, Msg = msg, Attach = attach });
        }

        // 3037 MailListReq -> {short n, n x MailList {int MailIDX, int Type, string Msg, int AttachValue, int LastDate (minutes left)}}
        // A mail is kept 30 days (row 201189), so LastDate is 30 x 1440 minutes less the mail's age.
        static Ans MailList(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            if (!a.Welcomed)
            {
                a.Welcomed = true;                                // the welcome mail goes out once
                Send(a, (int)MAIL_TYPE.MT_MSG, "Welcome to the stand-in server.", 0);
                Send(a, 2, "A gift of gold.", 1000);
                Send(a, (int)MAIL_TYPE.MT_ITEMSEND, "A weapon for the road.", 117101);      // one mail of each kind the mailbox takes
                Send(a, (int)MAIL_TYPE.MT_AP_SEND, "Some AP.", 5);
                Send(a, (int)MAIL_TYPE.MT_BP_SEND, "Some BP.", 2);
                Send(a, (int)MAIL_TYPE.MT_SP_SEND, "Some SP.", 3);
                Send(a, 6, "Friend points.", 100);
                Send(a, (int)MAIL_TYPE.MT_PVPABILITY_SEND, "Arena points.", 20);
                Send(a, (int)MAIL_TYPE.MT_PVEABILITY_SEND, "Dungeon points.", 30);
                Send(a, (int)MAIL_TYPE.MT_ITEMSEND, "A monster card for the Hollow.", 500115);   // a card for the Hollow's boxes
            }
            Ans r = new Ans(id).S(a.Mails.Count);
            foreach (MailRec m in a.Mails)
                r.I(m.Idx).I(m.Type).Str(m.Msg).I(m.Attach).I(30 * 1440 - (int)(DateTime.UtcNow - m.Sent).TotalMinutes);
            return r;
        }

        // 3038 ReadMailReq {int MailIDX, byte bYes} -> {int Type, int AttachValue, int Gold, int Cash, int Ppoint, int RPoint}
        // The mail is taken and its gift given; for AP/BP/SP the AttachValue answered is the new total (ResponseReadMail sets it),
        // for an item the new item's id (MailUI finds it in the inventory it asks for next). bYes 0 deletes the mail, no gift.
        static Ans ReadMail(Session s, short id, byte[] body)
        {
            PacketReadMailReq q = Framing.Req<PacketReadMailReq>(body);
            Account a = s.Acc;
            MailRec m = a.Mails.FirstOrDefault(x => x.Idx == q.MailIDX);
            if (m == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_IDX_ERROR);
            a.Mails.Remove(m);
            if (q.bYes == 0) return new Ans(id).I(13).I(0).I(a.Gold).I(a.Cash).I(a.PPoint).I(a.RPoint);
            int value = m.Attach;
            switch (m.Type)
            {
                case 1: case 11: case 16: { ItemRec it = World.Grant(a, m.Attach, 1); value = it == null ? 0 : (int)it.Id; break; }
                case 0: case 2: case 7: a.Gold += m.Attach; break;
                case 6: a.RPoint = Math.Min(2000, a.RPoint + m.Attach); break;
                case 3: a.Cash += m.Attach; break;
                case 4: a.PPoint += m.Attach; break;
                case 8: a.AP += m.Attach; value = a.AP; break;
                case 9: a.BP += m.Attach; value = a.BP; break;
                case 10: a.SP += m.Attach; value = a.SP; break;
                case 14: a.APoint += m.Attach; break;
                case 15: a.DPoint += m.Attach; break;
            }
            return new Ans(id).I(m.Type).I(value).I(a.Gold).I(a.Cash).I(a.PPoint).I(a.RPoint);
        }

        // OtherUserList {int AccountIDX, string NickName, short AccLV, int CharacterIDX, byte CharacterJob, short CharacterLV}
        static void User(Ans r, Account o)
        {
            Hero h = o.Hero(o.SelectedHero);
            r.I(o.Idx).Str(o.Nick).S(o.ClanLV).I(h.Idx).B(h.Job).S(h.LV);
        }

        // 3033 FriendListReq -> {short n, n x FriendList (OtherUserList + int SendRPTime, int bRecvRPoint, int LastDate)}
        static Ans FriendList(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            List<Account> l = a.Friends.Select(x => World.Find(x)).Where(x => x != null).ToList();
            Ans r = new Ans(id).S(l.Count);
            foreach (Account f in l)
            {
                DateTime sent;
                int wait = a.StaminaSent.TryGetValue(f.Idx, out sent) ? Math.Max(0, 3600 - (int)(DateTime.UtcNow - sent).TotalSeconds) : 0;
                User(r, f);
                r.I(wait).I(Gifts(a).Contains(f.Idx) ? 1 : 0).I(0);
            }
            return r;
        }

        // 3034 OtherUserListReq {string SearchCName} -> {short n, n x OtherUserList}: that nick, or (empty) the players online.
        static Ans OtherUserList(Session s, short id, byte[] body)
        {
            PacketOtherUserListReq q = Framing.Req<PacketOtherUserListReq>(body);
            List<Account> l;
            if (!string.IsNullOrEmpty(q.SearchCName)) l = World.ByIdx.Values.Where(x => x != s.Acc && x.Nick == q.SearchCName).ToList();
            else l = Server.Others(s).Select(o => o.Acc).Distinct().Where(x => x != s.Acc && x.Nick.Length > 0).Take(20).ToList();
            Ans r = new Ans(id).S(l.Count);
            foreach (Account o in l) User(r, o);
            return r;
        }

        // 3035 SendStaminaReq {byte Type, int CharacterIDX, int RecvAIDX} -> {int Rpoint}
        // Type 1 sends: the friend's row shows a gift to collect (bRecvRPoint 1), the sender gets 10 R points; once an hour
        // per friend. Type 2 collects the gift that friend sent: 10 R points. R points stop at 2000.
        static readonly Dictionary<int, HashSet<int>> s_gifts = new Dictionary<int, HashSet<int>>();
        public static HashSet<int> Gifts(Account to)
        {
            HashSet<int> g;
            if (!s_gifts.TryGetValue(to.Idx, out g)) s_gifts[to.Idx] = g = new HashSet<int>();
            return g;
        }

        static Ans SendStamina(Session s, short id, byte[] body)
        {
            PacketSendStaminaReq q = Framing.Req<PacketSendStaminaReq>(body);
            Account a = s.Acc, f = World.Find(q.RecvAIDX);
            if (f == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_GETERROR);
            if (q.Type == 2)
            {
                if (!Gifts(a).Remove(f.Idx)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_GETERROR);
                a.RPoint = Math.Min(2000, a.RPoint + 10);
                return new Ans(id).I(a.RPoint);
            }
            DateTime sent;
            if (a.StaminaSent.TryGetValue(f.Idx, out sent) && (DateTime.UtcNow - sent).TotalSeconds < 3600)
                return Ans.Error(id, (int)Networker.ErrorType.IS_CE_PROINT_SENT);
            a.StaminaSent[f.Idx] = DateTime.UtcNow;
            Gifts(f).Add(a.Idx);
            a.RPoint = Math.Min(2000, a.RPoint + 10);
            return new Ans(id).I(a.RPoint);
        }

        // 3071 MassangerDelReq {int FriendIDX} -> (no fields): both sides stop being friends.
        static Ans DelFriend(Session s, short id, byte[] body)
        {
            PacketMassangerDelReq q = Framing.Req<PacketMassangerDelReq>(body);
            s.Acc.Friends.Remove(q.FriendIDX);
            Account f = World.Find(q.FriendIDX);
            if (f != null) f.Friends.Remove(s.Acc.Idx);
            return new Ans(id);
        }

        // 3920 FreindsREQReq {string NickName} -> (no fields): the request waits in the other player's list.
        static Ans FriendReq(Session s, short id, byte[] body)
        {
            PacketFreindsREQReq q = Framing.Req<PacketFreindsREQReq>(body);
            Account a = s.Acc, f = World.FindNick(q.NickName);
            if (f == null || f == a) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_REQ_NAME_NULL);
            if (a.Friends.Contains(f.Idx)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_ALREADY);
            if (a.Friends.Count >= 50) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_FULL);
            if (f.FriendReqs.Contains(a.Idx)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_INVITEEXIST);
            if (f.FriendReqs.Count >= 30) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_REQLIST_FULL);
            f.FriendReqs.Add(a.Idx);
            return new Ans(id);
        }

        // 3921 FreindsREQListReq -> {short n, n x FriendsReqList {int miAIdx, string mcaNickname, short msAccLv, byte msCharacterJob, short msCharacterLv}}
        static Ans FriendReqList(Session s, short id, byte[] body)
        {
            List<Account> l = s.Acc.FriendReqs.Select(x => World.Find(x)).Where(x => x != null).ToList();
            Ans r = new Ans(id).S(l.Count);
            foreach (Account f in l)
            {
                Hero h = f.Hero(f.SelectedHero);
                r.I(f.Idx).Str(f.Nick).S(f.ClanLV).B(h.Job).S(h.LV);
            }
            return r;
        }

        // 3922 FreindsREQAcceptReq {int FIDX, byte Accept} -> (no fields); Accept 0 accepts, 1 refuses (MessengerUI.InviteAnswer).
        static Ans FriendReqAccept(Session s, short id, byte[] body)
        {
            PacketFreindsREQAcceptReq q = Framing.Req<PacketFreindsREQAcceptReq>(body);
            Account a = s.Acc, f = World.Find(q.FIDX);
            if (!a.FriendReqs.Remove(q.FIDX) || f == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_REQLIST_NOT_MATCH);
            if (q.Accept == 0)
            {
                if (a.Friends.Count >= 50) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_FRIEND_REQ_ACCEPT_FRFULL);
                a.Friends.Add(f.Idx);
                f.Friends.Add(a.Idx);
            }
            return new Ans(id);
        }

        // CHUserInfo {byte EqPosition, long miIIx, int ItemCode, short ItemLV, 4 x int InOption, 3 x int Socket}
        static void Gear(Ans r, ItemRec it)
        {
            r.B(it.EqPos).L(it.Id).I(it.Code).S(it.LV);
            foreach (int o in it.Opt) r.I(o);
            foreach (int k in it.Sock) r.I(k);
        }

        // 3086 CH_UserInfoReq {string NickName} -> {short AccLV, byte Job, short CharacterLV, short n, n x CHUserInfo}
        static Ans UserInfo(Session s, short id, byte[] body)
        {
            PacketCH_UserInfoReq q = Framing.Req<PacketCH_UserInfoReq>(body);
            Account o = World.FindNick(q.NickName);
            if (o == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_NOTFOUND);
            Hero h = o.Hero(o.SelectedHero);
            List<ItemRec> worn = o.Items.Where(r => r.Inv == (byte)E_INVEN_REG_TYPE.Equip && r.HeroIdx == h.Idx).ToList();
            Ans a = new Ans(id).S(o.ClanLV).B(h.Job).S(h.LV).S(worn.Count);
            foreach (ItemRec it in worn) Gear(a, it);
            return a;
        }

        // 3087 CH_UserPetInfoReq {string NickName} -> {short n, n x CHUserPetInfo {byte EqPosition, long PartnerIDX,
        //   int PartnerCode, short InchantLV, short MasteryLV, short m, m x CHUserInfo}}: the placed partners.
        static Ans UserPetInfo(Session s, short id, byte[] body)
        {
            PacketCH_UserPetInfoReq q = Framing.Req<PacketCH_UserPetInfoReq>(body);
            Account o = World.FindNick(q.NickName);
            if (o == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_NOTFOUND);
            List<PartnerRec> l = o.Partners.Where(p => p.EqPos != 0).ToList();
            Ans a = new Ans(id).S(l.Count);
            foreach (PartnerRec p in l)
            {
                List<ItemRec> gear = o.Items.Where(r => r.PartnerIdx == p.Id).ToList();
                a.B(p.EqPos).L(p.Id).I(p.Code).S(p.LV).S(p.AbilityLV).S(gear.Count);
                foreach (ItemRec it in gear) Gear(a, it);
            }
            return a;
        }

        // 3088 CH_UserBattleReq {string NickName} -> {short AccLv, byte[150] player data}
        static Ans UserBattle(Session s, short id, byte[] body)
        {
            PacketCH_UserBattleReq q = Framing.Req<PacketCH_UserBattleReq>(body);
            Account o = World.FindNick(q.NickName);
            if (o == null) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CHARACTER_NOTFOUND);
            return new Ans(id).S(o.ClanLV).Raw(o.PlayerBin, 150);
        }
    }
}
