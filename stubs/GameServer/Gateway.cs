// Stand-in for the game's servers: the gateway (BiDefine.PORT) - sign-in, account creation, nick,
// world list, keep-alive, season list - and the game server's own login/logout/channel ids.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Gateway
    {
        public static void Register(Dictionary<short, Handler> h)
        {
            h[999] = (s, id, b) => new Ans(id);                     // GPTLiveReq -> PacketGPTLiveAns (no fields)
            h[1000] = Login;
            h[1001] = WorldList;
            h[1003] = Regid;
            h[1004] = SetNick;
            h[1005] = FindPass;
            h[3105] = SeasonList;
            h[3000] = (s, id, b) => new Ans(id);                    // LiveReq -> PacketLiveAns (no fields)
            h[3001] = WorldLogin;
            h[3002] = (s, id, b) => { s.InTown = false; return new Ans(id); };   // WorldLogoutReq -> PacketWorldLogoutAns (no fields)
            h[3003] = ChannelList;
        }

        static string Key(byte type, string name) { return type + ":" + (name ?? string.Empty); }

        // 1000 LoginReq {Name, Pass, type (1 ID, 2 Facebook, 3 Google, 5 Kakao, 7 guest), Version, code, Platform, SeasonNum}
        //   -> LoginAns {int AccountIDX, string Nick, short ConSeason, byte FirstLogin}
        // An ID sign-in needs an account made by RegidReq (else IS_GE_LOGIN_UNREG, a wrong password
        // IS_GE_LOGIN_PASSERROR); the other kinds make their account on first sign-in, with no nick.
        static Ans Login(Session s, short id, byte[] body)
        {
            PacketLoginReq q = Framing.Req<PacketLoginReq>(body);
            Account a = World.Find(Key(q.type, q.Name));
            if (q.type == 1)
            {
                if (a == null) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_LOGIN_UNREG);
                if (a.Pass != (q.Pass ?? string.Empty)) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_LOGIN_PASSERROR);
            }
            else if (a == null)
            {
                a = World.Create(Key(q.type, q.Name), q.Name, q.Pass, q.type);
            }
            if (q.SeasonNum != 0) { a.Season = q.SeasonNum; a.Seasons.Add(a.Season); }   // a season change (ServerSelectUI)
            s.Acc = a;
            Ans r = new Ans(id).I(a.Idx).Str(a.Nick).S(a.Season).B(a.FirstLoginToday ? 1 : 0);
            a.FirstLoginToday = false;
            return r;
        }

        // 1005 MailSendReq {string email: the id typed in FindSecretNumUI} -> MailSendAns (no fields); an id with no account
        // gets IS_GE_LOGIN_UNREG, as the sign-in answers it.
        static Ans FindPass(Session s, short id, byte[] body)
        {
            PacketMailSendReq q = Framing.Req<PacketMailSendReq>(body);
            return World.Find(Key(1, q.email)) == null ? Ans.Error(id, (int)Networker.ErrorType.IS_GE_LOGIN_UNREG) : new Ans(id);
        }

        // 1003 RegidReq {Name, Pass, smsflag, emailflag, PhoneNum, code, Email} -> RegidAns {int AccountIDX, short ConSeason}
        static Ans Regid(Session s, short id, byte[] body)
        {
            PacketRegidReq q = Framing.Req<PacketRegidReq>(body);
            if (string.IsNullOrEmpty(q.Name)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_INVALID_PARAMETER);
            if (World.Find(Key(1, q.Name)) != null) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_REGID_OVERLAP);
            Account a = World.Create(Key(1, q.Name), q.Name, q.Pass ?? string.Empty, 1);
            a.Email = q.Email;
            return new Ans(id).I(a.Idx).S(1);
        }

        // 1004 SetNickReq {Nick, PhoneNum} -> SetNickAns {int AccountIDX}; a nick in use is IS_CE_ACC_NICKERROR.
        static Ans SetNick(Session s, short id, byte[] body)
        {
            PacketSetNickReq q = Framing.Req<PacketSetNickReq>(body);
            if (s.Acc == null) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_IDX_ERROR);
            if (string.IsNullOrEmpty(q.Nick) || q.Nick.Length > 8) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_NICK_FILTER);
            Account other = World.FindNick(q.Nick);
            if (other != null && other != s.Acc) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_ACC_NICKERROR);
            s.Acc.Nick = q.Nick;
            return new Ans(id).I(s.Acc.Idx);
        }

        public static int Channels = 1, Seasons = 3;   // --channels N: channels 1..N, all on the one game server; seasons 1..3

        static Ans ServerInfos(Ans a)
        {
            int users = Server.Others(null).Count();
            // ServerInfo {string ServerName, short ServerNo, string ServerIP, short ServerPort, short UserCnt, short MaxUser}
            a.S(Channels);
            for (int n = 1; n <= Channels; n++) a.Str("Stand-in").S(n).Str(Server.Host).S(Server.GamePort).S(users).S(1000);
            return a;
        }

        // 1001 WorldListReq -> WorldListAns {short n, n x ServerInfo, string ChatIP, short ChatPort}
        static Ans WorldList(Session s, short id, byte[] body)
        {
            return ServerInfos(new Ans(id)).Str(Server.Host).S(Server.ChatPort);
        }

        // 3003 ChannelListReq {byte Depth} -> ChannelListAns {short n, n x ServerInfo}
        static Ans ChannelList(Session s, short id, byte[] body)
        {
            return ServerInfos(new Ans(id));
        }

        // 3105 GetSeasonListReq -> GetSeasonListAns {short n, n x {short SeasonNum, short AccLv}}: seasons 1..3 in order,
        // the account's clan level on those it has played, 0 on the others.
        static Ans SeasonList(Session s, short id, byte[] body)
        {
            Ans r = new Ans(id).S(Seasons);
            for (short n = 1; n <= Seasons; n++) r.S(n).S(s.Acc != null && s.Acc.Seasons.Contains(n) ? s.Acc.ClanLV : 0);
            return r;
        }

        // 3001 WorldLoginReq {int AccountIDX, byte BReConnect, Version, code, Platform, UserID, Country, byte BattleReConnect}
        //   -> WorldLoginAns (PacketWorldLoginAns.deserialize order; buffers Week 100, Achieve 300, Day 100)
        static Ans WorldLogin(Session s, short id, byte[] body)
        {
            PacketWorldLoginReq q = Framing.Req<PacketWorldLoginReq>(body);
            Account a = World.Find(q.AccountIDX);
            if (a == null) return Ans.Error(id, (int)Networker.ErrorType.IS_GE_IDX_ERROR);
            s.Acc = a;
            s.InTown = false;
            return WorldLoginAns(new Ans(id), a);
        }

        public static Ans WorldLoginAns(Ans r, Account a)
        {
            r.I(a.Idx).Str(a.Nick).S(a.ClanLV).I(a.ClanExp).I(a.Cash).I(a.Gold)
             .I(a.RPoint).I(a.PPoint).I(a.DPoint).I(a.APoint)
             .I(a.AP).I(a.MaxAP).I(a.AP < a.MaxAP ? 300 : 0)
             .I(a.BP).I(a.MaxBP).I(a.BP < a.MaxBP ? 600 : 0)
             .I(a.SP).S(a.MaxInven).S(a.MaxStorage).S(a.MaxPartner).I(a.RankingPoint)
             .S(a.LoginDay).S(a.LoginDay)
             .Raw(a.Week, 100).Raw(a.Achieve, 300).Raw(a.Day, 100)
             .B(a.Type).I(0).B(0);
            return r;
        }
    }
}
