// Stand-in for the game's servers: the arena, the raid boss, the world boss and the under-dungeon
// ("prison") (game server ids). The arena opponent is picked with World.Rng (seeded) among the
// other accounts with a nick (else the player's own saved data); a raid is matched at once with
// the player alone; the fights themselves run on the client, which reports the outcome. An ended
// arena season, a world boss whose time is over and the raid boss's shared HP are server options.
using System;
using System.Collections.Generic;
using System.Linq;
using Net;

namespace GameServer
{
    public static class Battles
    {
        sealed class Raid { public int Match, Boss, Damage, BossHP = RaidBossHP; public byte Live = 1; }
        sealed class Prison { public byte[] Cleared = new byte[10]; public byte[][] EnemyHP = new byte[10][]; public Dictionary<long, byte> PartnerHP = new Dictionary<long, byte>(); public Dictionary<int, byte> HeroHP = new Dictionary<int, byte>(); public int Refresh; }

        static readonly Dictionary<int, Raid> s_raids = new Dictionary<int, Raid>();
        static readonly Dictionary<int, Prison> s_prisons = new Dictionary<int, Prison>();
        static int s_match;
        const int RaidBossCode = 109001, WorldBossIdx = 1, WorldBossCode = 109101;   // MonsterData 109101, QuestData 99001 (map WorldBoss01)
        const int PrisonTeam = 9001;   // DungeonTeam.csv: the enemy team (five partner codes, map Prison01) of every floor
        public static bool SeasonOver;            // --season-over: the arena season has ended (BattleInfoAns flag 3: its reward to take)
        public static bool WorldBossOver;         // --world-boss-over: the world boss's time is over (no boss up: its reward to take)
        public static int RaidBossHP = 100000;    // --raid-boss-hp: the raid boss's shared HP
        static readonly HashSet<int> s_seasonPaid = new HashSet<int>(), s_worldBossPaid = new HashSet<int>();

        public static void Register(Dictionary<short, Handler> h)
        {
            // BattleInfoAns; BattleFlag 1 open, 3 the ended season's reward to take, 2 closed for the season's count (taken).
            h[3085] = (s, id, b) => new Ans(id).B(!SeasonOver ? 1 : s_seasonPaid.Contains(s.Acc.Idx) ? 2 : 3).I(s.Acc.Win).I(s.Acc.Draw).I(s.Acc.Lose).S(s.Acc.WinStreak);
            h[3039] = Match;
            h[3040] = Result;
            h[3096] = (s, id, b) => Paid(s_seasonPaid, SeasonOver, s, id) ?? new Ans(id);   // BattleGetRewardReq -> (the functor reads nothing)
            h[3064] = RaidList;
            h[3058] = RaidSetMatch;
            h[3358] = RaidSetMatch;                           // RaidBossSetmatchFriendsReq -> (no fields)
            h[3059] = RaidMatchInfo;
            h[3359] = RaidMatchInfo;
            h[3060] = RaidSetDamage;
            h[3061] = RaidGetDamage;
            h[3062] = RaidReward;
            h[3063] = (s, id, b) => { s_raids.Remove(s.Acc.Idx); return new Ans(id); };   // RaidBossExitReq -> (no fields)
            h[3075] = (s, id, b) => new Ans(id).I(0).I(s.Acc.Cash);                       // RaidBossCashRewardAns {int ItemCode, int CurCash}: none
            h[3041] = WorldBossList;
            h[3042] = WorldBossStart;
            h[3043] = WorldBossResult;
            h[3044] = (s, id, b) => Paid(s_worldBossPaid, WorldBossOver, s, id) ?? new Ans(id).I(s.Acc.Cash);   // WorldBossGetRewardAns {int Cubic}
            h[3108] = PrisonList;
            h[3107] = PrisonRefresh;
            h[3109] = PrisonPartners;
            h[3112] = PrisonPlayers;
            h[3110] = PrisonResult;
        }

        /// <summary>A season's / a world boss's reward: once, after it ended (else IS_CE_LIMIT_MAX); a mail brings it, 100 of
        /// the mode's own token (the arena's baron token, kind 14; the world boss's world token, kind 4: their token shops spend them).</summary>
        static Ans Paid(HashSet<int> paid, bool over, Session s, short id)
        {
            if (!over || !paid.Add(s.Acc.Idx)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_LIMIT_MAX);
            Social.Send(s.Acc, id == 3096 ? (int)MAIL_TYPE.MT_PVPABILITY_SEND : (int)MAIL_TYPE.MT_PGOLD_SEND, id == 3096 ? "Arena season reward" : "World boss reward", 100);
            return null;
        }

        // 3039 BattleGetMatchReq -> {int CIDX, string CName, short AccountLV, int ReaderCIDX, int RankingPoint,
        //   byte[150] player, byte[500] partners, int BP, int BPTime}; one BP a match.
        static Ans Match(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            if (a.BP < 1) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_BP_LACK);
            // Only accounts whose hero record was saved (AccounSetBINReq; PlayerBinaryData: int ver, byte job): a zero record has no job.
            List<Account> l = World.ByIdx.Values.Where(x => x != a && x.Nick.Length > 0 && x.PlayerBin[4] != 0).OrderBy(x => x.Idx).ToList();
            Account o = l.Count > 0 ? l[World.Rng.Next(l.Count)] : a;
            a.BP--;
            Hero h = o.Hero(o.SelectedHero);
            return new Ans(id).I(h.Idx).Str(o.Nick).S(o.ClanLV).I(h.Idx).I(o.RankingPoint)
                .Raw(o.PlayerBin, 150).Raw(o.PartnerBin, 500).I(a.BP).I(a.BP < a.MaxBP ? 600 : 0);
        }

        // 3040 BattleGetResultReq {byte Result: 2 win, 1 draw, 0 loss}
        //   -> {int BattleScore, int RankingPoint, short WinStreak, int StreakBonus, int GetApoint, int Apoint}
        static Ans Result(Session s, short id, byte[] body)
        {
            PacketBattleGetResultReq q = Framing.Req<PacketBattleGetResultReq>(body);
            Account a = s.Acc;
            int score, points;
            if (q.Result == 2) { a.Win++; a.WinStreak++; score = 20; points = 10; }
            else if (q.Result == 1) { a.Draw++; score = 0; points = 5; }
            else { a.Lose++; a.WinStreak = 0; score = -10; points = 2; }
            int bonus = a.WinStreak >= 3 ? 5 : 0;
            a.RankingPoint = Math.Max(0, a.RankingPoint + score + bonus);
            a.APoint += points;
            return new Ans(id).I(score).I(a.RankingPoint).S(a.WinStreak).I(bonus).I(points).I(a.APoint);
        }

        // 3064 RaidBossBossListReq -> {short n, n x {int BossCode, int BossAtk, int BossHP, int BossDef, int RewardGold, short LimitLV}}
        static Ans RaidList(Session s, short id, byte[] body)
        {
            return new Ans(id).S(1).I(RaidBossCode).I(100).I(RaidBossHP).I(50).I(5000).S(1);
        }

        // 3058 MoncardSetMatchReq {int BossCode} / 3358 RaidBossSetmatchFriendsReq {... int BossCode} -> (no fields): matched at once, alone.
        static Ans RaidSetMatch(Session s, short id, byte[] body)
        {
            s_raids[s.Acc.Idx] = new Raid { Match = ++s_match, Boss = RaidBossCode };
            return new Ans(id);
        }

        // 3059 RaidBossMatchInfoReq -> {int MatchIDX, short n, n x {int AIDX, string Nick, short CharLV}, int BP}
        // 3359 RaidBossMatchInfoFriendsReq {int BossCode} -> the same without the BP.
        static Ans RaidMatchInfo(Session s, short id, byte[] body)
        {
            Raid r;
            s_raids.TryGetValue(s.Acc.Idx, out r);
            Ans a = new Ans(id).I(r == null ? 0 : r.Match);
            if (r == null) a.S(0);
            else a.S(1).I(s.Acc.Idx).Str(s.Acc.Nick).S(s.Hero.LV);
            return id == 3059 ? a.I(s.Acc.BP) : a;
        }

        // 3060 RaidBossSetDamageReq {byte bLive, int Damage} -> (no fields)
        static Ans RaidSetDamage(Session s, short id, byte[] body)
        {
            PacketRaidBossSetDamageReq q = Framing.Req<PacketRaidBossSetDamageReq>(body);
            Raid r;
            if (!s_raids.TryGetValue(s.Acc.Idx, out r)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_RAID_NOT_REGIST);
            r.Live = q.bLive;
            r.Damage += Math.Max(0, q.Damage);
            r.BossHP = Math.Max(0, RaidBossHP - r.Damage);
            return new Ans(id);
        }

        // 3061 RaidBossGetDamageReq -> {short n, n x {int AIDX, string Nick, short CharLV, byte bLive, int Damage}, int BossHP}
        static Ans RaidGetDamage(Session s, short id, byte[] body)
        {
            Raid r;
            if (!s_raids.TryGetValue(s.Acc.Idx, out r)) return new Ans(id).S(0).I(0);
            return new Ans(id).S(1).I(s.Acc.Idx).Str(s.Acc.Nick).S(s.Hero.LV).B(r.Live).I(r.Damage).I(r.BossHP);
        }

        // 3062 RaidBossGetRewardReq -> {short n, n x {int AIDX, string Nick, int Damage, short Ppoint, int DropCode}, int PrimiumPoint}
        static Ans RaidReward(Session s, short id, byte[] body)
        {
            Raid r;
            if (!s_raids.TryGetValue(s.Acc.Idx, out r)) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_RAID_REWARD_IDXERR);
            s_raids.Remove(s.Acc.Idx);
            short p = (short)(r.BossHP == 0 ? 10 : 2);
            s.Acc.PPoint += p;
            if (r.BossHP == 0) Social.Send(s.Acc, 2, "Raid boss reward", 5000);   // the answer has no gold field: a gold mail brings it
            return new Ans(id).S(1).I(s.Acc.Idx).Str(s.Acc.Nick).I(r.Damage).S(p).I(0).I(s.Acc.PPoint);
        }

        // 3041 WorldBossGetListReq -> {int BossIDX, int BossCode, int EndDateSec, int BossDamage, short AtkCount, short MaxCount, int PrevBossIDX}
        //   (the boss's time over: BossIDX 0, the last boss PrevBossIDX)
        static readonly Dictionary<int, int[]> s_worldBoss = new Dictionary<int, int[]>();   // account -> {damage, attacks}

        static int[] WB(Account a)
        {
            int[] v;
            if (!s_worldBoss.TryGetValue(a.Idx, out v)) s_worldBoss[a.Idx] = v = new int[2];
            return v;
        }

        static Ans WorldBossList(Session s, short id, byte[] body)
        {
            int[] v = WB(s.Acc);
            int left = (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
            if (WorldBossOver) return new Ans(id).I(0).I(0).I(0).I(v[0]).S(v[1]).S(5).I(WorldBossIdx);
            return new Ans(id).I(WorldBossIdx).I(WorldBossCode).I(left).I(v[0]).S(v[1]).S(5).I(0);
        }

        // 3042 WorldBossStartReq {int BossIDX} -> {int BP, int BPTimeSec}; one BP, five tries.
        static Ans WorldBossStart(Session s, short id, byte[] body)
        {
            Account a = s.Acc;
            int[] v = WB(a);
            if (v[1] >= 5) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_LIMIT_MAX);
            if (a.BP < 1) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_BP_LACK);
            a.BP--;
            v[1]++;
            return new Ans(id).I(a.BP).I(a.BP < a.MaxBP ? 600 : 0);
        }

        // 3043 WorldBossResultReq {int BossIDX, int Damage} -> {int PPoint}: one P point per 1000 damage (at least one).
        static Ans WorldBossResult(Session s, short id, byte[] body)
        {
            PacketWorldBossResultReq q = Framing.Req<PacketWorldBossResultReq>(body);
            int[] v = WB(s.Acc);
            v[0] += Math.Max(0, q.Damage);
            s.Acc.PPoint += 1 + Math.Max(0, q.Damage) / 1000;
            return new Ans(id).I(s.Acc.PPoint);
        }

        static Prison P(Account a)
        {
            Prison p;
            if (!s_prisons.TryGetValue(a.Idx, out p)) { s_prisons[a.Idx] = p = new Prison(); Reset(p); }
            return p;
        }

        static void Reset(Prison p)
        {
            for (int f = 0; f < 10; f++) { p.Cleared[f] = 0; p.EnemyHP[f] = new byte[] { 100, 100, 100, 100, 100 }; }
            p.PartnerHP.Clear();
            p.HeroHP.Clear();
        }

        // 3108 PrisonGetListReq -> {short n, n x UnderDungeonFloorList {byte FloorIDX, byte Cleared, int EnemyCode, short EnemyLV,
        //   5 x byte EnemyHP, 5 x {int BuffCode, byte BuffValue}}, byte RefreshFlag}
        static Ans PrisonList(Session s, short id, byte[] body)
        {
            Prison p = P(s.Acc);
            Ans a = new Ans(id).S(10);
            for (int f = 0; f < 10; f++)
            {
                a.B(f + 1).B(p.Cleared[f]).I(PrisonTeam).S(5 + f * 5);
                foreach (byte hp in p.EnemyHP[f]) a.B(hp);
                a.I(14).B((byte)(5 + f)).I(46).B(10);   // team buffs (DungeonTeamBuff.csv): enemy Defence +5..14, own clan buff 10
                for (int k = 2; k < 5; k++) a.I(0).B(0);
            }
            // RefreshFlag as UnderDungeonUI reads it: 0 a free refresh, 1 a paid one (100 cubic), 2 none left.
            return a.B(p.Refresh == 0 ? 0 : 1);
        }

        // 3107 PrisonRefreshReq {byte Refreashflag, int iCostCubic} -> {int Cubic, int RefreshFlag}: a fresh ten floors.
        static Ans PrisonRefresh(Session s, short id, byte[] body)
        {
            PacketPrisonRefreshReq q = Framing.Req<PacketPrisonRefreshReq>(body);
            Account a = s.Acc;
            Prison p = P(a);
            int cost = Math.Max(0, q.iCostCubic);
            if (a.Cash < cost) return Ans.Error(id, (int)Networker.ErrorType.IS_CE_CASH_LACK);
            a.Cash -= cost;
            Reset(p);
            p.Refresh++;
            return new Ans(id).I(a.Cash).I(1);   // the next refresh is paid
        }

        // 3109 PrisonPartnerGetListReq -> {short n, n x {long PartnerIDX, int PartnerCode, byte PartnerHP}}
        static Ans PrisonPartners(Session s, short id, byte[] body)
        {
            Prison p = P(s.Acc);
            Ans a = new Ans(id).S(s.Acc.Partners.Count);
            foreach (PartnerRec r in s.Acc.Partners)
            {
                byte hp;
                a.L(r.Id).I(r.Code).B(p.PartnerHP.TryGetValue(r.Id, out hp) ? hp : (byte)100);
            }
            return a;
        }

        // 3112 PrisonPlayerInfoReq -> {short n, n x {int CharIDX, byte Job, short LV, byte HP}}
        static Ans PrisonPlayers(Session s, short id, byte[] body)
        {
            Prison p = P(s.Acc);
            Ans a = new Ans(id).S(s.Acc.Heroes.Count);
            foreach (Hero h in s.Acc.Heroes)
            {
                byte hp;
                a.I(h.Idx).B(h.Job).S(h.LV).B(p.HeroHP.TryGetValue(h.Idx, out hp) ? hp : (byte)100);
            }
            return a;
        }

        // 3110 PrisonResultReq {byte Floor, byte isClear, 5 x byte EnemyHP, 4 x byte PartnerHP, 4 x long PartnerIDX, int PlayerIDX, byte PlayerHP}
        //   -> {int GainGold, int TotalGold, int GainDungeonPoint, int TotalDungeonPoint, int itemCode, byte itemCount}
        static Ans PrisonResult(Session s, short id, byte[] body)
        {
            PacketPrisonResultReq q = Framing.Req<PacketPrisonResultReq>(body);
            Account a = s.Acc;
            Prison p = P(a);
            int f = Math.Max(1, Math.Min(10, (int)q.Floor)) - 1;
            p.EnemyHP[f] = new[] { q.Enemy1HP, q.Enemy2HP, q.Enemy3HP, q.Enemy4HP, q.Enemy5HP };
            long[] ids = { q.Partner1IDX, q.Partner2IDX, q.Partner3IDX, q.Partner4IDX };
            byte[] hps = { q.Partner1HP, q.Partner2HP, q.Partner3HP, q.Partner4HP };
            for (int i = 0; i < 4; i++) if (ids[i] != 0) p.PartnerHP[ids[i]] = hps[i];
            p.HeroHP[q.PlayerIDX] = q.PlayerHP;
            int gold = 0, pts = 0;
            if (q.isClear == 1 && p.Cleared[f] == 0)
            {
                p.Cleared[f] = 1;
                gold = 1000 * (f + 1);
                pts = 10 * (f + 1);
                a.Gold += gold;
                a.DPoint += pts;
            }
            return new Ans(id).I(gold).I(a.Gold).I(pts).I(a.DPoint).I(0).B(0);
        }
    }
}
