// A plain stand-in for the game's servers (gateway, game server, chat server, and the web/patch
// server), listening on 127.0.0.1 only. It is not the game's server and keeps none of its rules:
// it speaks the client's framing (Framing.cs), answers every request id the client sends with
// exactly one frame (same id, or -id with an int16 error code), and writes each answer field by
// field in the order the client's Ans deserialize / OnProtocol reader reads it, from a small state
// per account kept in memory (State.cs).
//
// Where the client leaves a decision to the server (enchant success, gacha pick, battle match,
// drops), this stand-in decides plainly with one seeded System.Random (World.Rng, --seed), so a
// run with the same seed and the same requests gets the same answers. Store purchases are never
// paid: PaymentReq (3900) always gets the game's error answer.
//
// Ports (defaults; each overridable):
//   --gateway 12001   gateway (BiDefine.PORT): login, world list, nick, account creation
//   --game 12002      the one game server named in the world list
//   --chat 12003      the chat server named in the world list
//   --http 12080      version file, patch list and files, terms texts, web pages, .asp posts
//   --host 127.0.0.1  the address given out in the world list (ServerIP, ChatIP)
//   --files DIR       folder served over HTTP by URL path (patch lists and files, pages; default: the repo's patch/)
//   --data DIR        the game's tables (default: the repo's src/Resources/Data, found from here)
//   --seed N          seed of the one Random (default 12345)
//   --tutorial-step N tutorial step of new accounts (default 14: done; 0 starts the Opening scene)
//   --required-version N  the version version_*.txt asks for (default 0; above the client's, DownLoadApk shows the update popup)
//   --clan-level N    clan level of new accounts (default 1; the challenge hub opens its modes at 16, 20, 30, 35)
//   --season-over     the arena season has ended: its reward to take
//   --world-boss-over the world boss's time is over: no boss up, its reward to take
//   --raid-boss-hp N  the raid boss's shared HP (default 100000)
//   --hero-level N    level of new accounts' heroes (default 1; skill tier k needs level 1 + 5k plus its tree's level)
//   --hero-stats N    the heroes' stat numbers (CharacterStatus) at N% (default 100; 0 lets goblins fell a hero)
//   --channels N      channels in the world and channel lists (default 1; all on the one game server)
//   --log             print every request and answer id
//   --selfcheck       start, run SelfCheck.cs's client session against the game's own classes, exit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public delegate Ans Handler(Session s, short id, byte[] body);

    /// <summary>One client connection (gateway or game server), with the account it logged in as.</summary>
    public sealed class Session
    {
        public Account Acc;
        public int Port;
        public bool InTown;
        public byte TownZone;
        public short X, Z;
        public float Angle;
        public byte Action;
        public DateTime LastTown;
        public Hero Hero { get { return Acc == null ? null : Acc.Hero(Acc.SelectedHero); } }
    }

    public static class Server
    {
        public static int GatewayPort = 12001, GamePort = 12002, ChatPort = 12003, HttpPort = 12080;
        public static string Host = "127.0.0.1";
        public static string FilesDir, DataDir;
        public static bool Log;
        public static int RequiredVersion;   // --required-version: line 1 of version_*.txt (DownLoadApk)
        public static readonly Dictionary<short, Handler> Handlers = new Dictionary<short, Handler>();
        public static readonly List<Session> Sessions = new List<Session>();

        public static int Main(string[] args)
        {
            bool selfcheck = false;
            string visitor = null;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a == "--log") { Log = true; continue; }
                if (a == "--selfcheck") { selfcheck = true; continue; }
                if (a == "--season-over") { Battles.SeasonOver = true; continue; }
                if (a == "--world-boss-over") { Battles.WorldBossOver = true; continue; }
                if (i + 1 >= args.Length) { Console.Error.WriteLine("missing value for " + a); return 2; }
                string v = args[++i];
                switch (a)
                {
                    case "--gateway": GatewayPort = int.Parse(v); break;
                    case "--game": GamePort = int.Parse(v); break;
                    case "--chat": ChatPort = int.Parse(v); break;
                    case "--http": HttpPort = int.Parse(v); break;
                    case "--host": Host = v; break;
                    case "--files": FilesDir = v; break;
                    case "--data": DataDir = v; break;
                    case "--seed": World.Rng = new Random(int.Parse(v)); break;
                    case "--tutorial-step": World.DefaultTutorialStep = byte.Parse(v); break;
                    case "--required-version": RequiredVersion = int.Parse(v); break;
                    case "--clan-level": World.DefaultClanLevel = short.Parse(v); break;
                    case "--visitor": visitor = v; break;
                    case "--raid-boss-hp": Battles.RaidBossHP = int.Parse(v); break;
                    case "--hero-level": World.DefaultHeroLevel = short.Parse(v); break;
                    case "--hero-stats": AccountHero.HeroStatsPercent = int.Parse(v); break;
                    case "--channels": Gateway.Channels = int.Parse(v); break;
                    default: Console.Error.WriteLine("unknown argument " + a); return 2;
                }
            }
            if (selfcheck) return SelfCheck.Run();
            Start();
            if (visitor != null) SelfCheck.Visitor(visitor, 0, 0);
            Console.WriteLine("[server] gateway {0}, game {1}, chat {2}, http {3} on 127.0.0.1 (Ctrl+C to stop)", GatewayPort, GamePort, ChatPort, HttpPort);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>A folder of the repo (e.g. src/Resources/Data, patch), looked for from the current folder and the program's up.</summary>
        static string FindDir(string rel)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                string d = start;
                for (int i = 0; i < 8 && !string.IsNullOrEmpty(d); i++)
                {
                    string c = Path.Combine(d, rel);
                    if (Directory.Exists(c)) return c;
                    d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
                }
            }
            return null;
        }

        static readonly HashSet<int> s_listening = new HashSet<int>();

        /// <summary>Starts the listeners of the current port fields on background threads (used by Main, and
        /// by tests in-process: set the port fields, and DataDir/FilesDir or World.LoadTables, first). Ports
        /// already listened on are left as they are, so a second call with new ports adds those.</summary>
        public static void Start()
        {
            if (!World.TablesLoaded) World.LoadTables(DataDir ?? FindDir(Path.Combine("src", "Resources", "Data")));
            if (FilesDir == null) FilesDir = FindDir("patch");
            Register();
            lock (s_listening)
            {
                if (s_listening.Add(GatewayPort)) Listen(GatewayPort, ServeGame);
                if (s_listening.Add(GamePort)) Listen(GamePort, ServeGame);
                if (s_listening.Add(ChatPort)) Listen(ChatPort, Chat.Serve);
                if (s_listening.Add(HttpPort)) Http.Start(HttpPort);
            }
        }

        static void Register()
        {
            if (Handlers.Count > 0) return;
            Gateway.Register(Handlers);
            AccountHero.Register(Handlers);
            Items.Register(Handlers);
            Partners.Register(Handlers);
            Quests.Register(Handlers);
            Shops.Register(Handlers);
            Social.Register(Handlers);
            Battles.Register(Handlers);
        }

        static void Listen(int port, Action<TcpClient, int> serve)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    TcpClient c = l.AcceptTcpClient();
                    c.NoDelay = true;
                    Thread w = new Thread(() => serve(c, port)) { IsBackground = true };
                    w.Start();
                }
            }) { IsBackground = true, Name = "listen " + port };
            t.Start();
        }

        /// <summary>Gateway and game server: read one request, write exactly one answer, in lock-step.</summary>
        static void ServeGame(TcpClient c, int port)
        {
            Session s = new Session { Port = port };
            lock (Sessions) Sessions.Add(s);
            try
            {
                NetworkStream ns = c.GetStream();
                while (true)
                {
                    byte[] plain = Framing.ReadPlain(ns);
                    if (plain == null || plain.Length < 2) break;
                    short id = BitConverter.ToInt16(plain, 0);
                    Ans a = Dispatch(s, id, Framing.Body(plain));
                    if (Log) Console.WriteLine("[server] {0} {1} -> {2} ({3} bytes)", port, id, a.Id, a.Fields().Length);
                    Framing.Send(ns, a);
                }
            }
            catch (Exception e)
            {
                if (Log) Console.WriteLine("[server] connection closed: " + e.Message);
            }
            finally
            {
                lock (Sessions) Sessions.Remove(s);
                c.Close();
            }
        }

        /// <summary>Runs the handler of an id under the world lock; an unknown id or a handler fault gets -id with IS_GE_ERROR.</summary>
        public static Ans Dispatch(Session s, short id, byte[] body)
        {
            Handler h;
            if (!Handlers.TryGetValue(id, out h))
            {
                Console.WriteLine("[server] no handler for id {0}", id);
                return Ans.Error(id, (int)Networker.ErrorType.IS_GE_ERROR);
            }
            try
            {
                lock (World.Sync)
                {
                    if (s.Acc == null && id >= 3000 && id != 3001 && id < 10000)
                        return Ans.Error(id, (int)Networker.ErrorType.IS_GE_IDX_ERROR);
                    return h(s, id, body);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] id {0} failed: {1}", id, e);
                return Ans.Error(id, (int)Networker.ErrorType.IS_GE_ERROR);
            }
        }

        /// <summary>The others in the same town who reported in the last 5 seconds (the client sends TownGetStatus every 1.5 s while there).</summary>
        public static List<Session> InTown(Session me)
        {
            DateTime now = DateTime.UtcNow;
            return Others(me).Where(o => o.InTown && o.TownZone == me.TownZone && (now - o.LastTown).TotalSeconds < 5).ToList();
        }

        public static IEnumerable<Session> Others(Session me)
        {
            List<Session> l;
            lock (Sessions) l = new List<Session>(Sessions);
            foreach (Session o in l)
                if (o != me && o.Acc != null && o.Port == GamePort) yield return o;
        }
    }
}
