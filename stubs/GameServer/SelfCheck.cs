// Stand-in for the game's servers: `GameServer --selfcheck` checks this program against the game's
// own classes, in-process, on the configured ports:
//  1. every Net request class: serialize (what the client sends) then deserialize (what the server
//     reads) gives back the same fields;
//  2. a scripted client session over TCP sends the game's own request objects (serialized by the
//     game's code) for every id this program handles, and checks that exactly one frame comes back
//     with the same id (or -id and a short), and that the game's answer class (or the hand-parser's
//     layout for 3010) reads the answer's fields exactly: nothing left over, nothing missing;
//  3. the chat server (login, a line, reading it back, logout) and the HTTP version file.
// It prints one line per check and exits with the number of failures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using Net;

namespace GameServer
{
    public static class SelfCheck
    {
        static int s_fail, s_ok;
        static readonly HashSet<short> s_seen = new HashSet<short>();

        static void Fail(string msg) { s_fail++; Console.WriteLine("FAIL " + msg); }
        static void Ok(string msg) { s_ok++; if (Server.Log) Console.WriteLine("ok   " + msg); }

        public static int Run()
        {
            Server.Start();
            Requests();
            try { Session(); } catch (Exception e) { Fail("session aborted: " + e); }
            try { ChatCheck(); } catch (Exception e) { Fail("chat: " + e.Message); }
            try { HttpCheck(); } catch (Exception e) { Fail("http: " + e.Message); }
            List<short> missing = Server.Handlers.Keys.Where(k => !s_seen.Contains(k)).OrderBy(k => k).ToList();
            Console.WriteLine("selfcheck: {0} ok, {1} failed; ids handled {2}, exercised {3}{4}", s_ok, s_fail,
                Server.Handlers.Count, s_seen.Count, missing.Count == 0 ? "" : " (not exercised: " + string.Join(" ", missing) + ")");
            return s_fail;
        }

        // ---------------------------------------------------------------- 1. request classes

        static object Sample(Type t, int i)
        {
            if (t == typeof(int)) return 1000 + i;
            if (t == typeof(short)) return (short)(100 + i);
            if (t == typeof(byte)) return (byte)(1 + i);
            if (t == typeof(long)) return 100000L + i;
            if (t == typeof(float)) return 1.5f + i;
            if (t == typeof(string)) return "s" + i;
            if (t == typeof(bool)) return true;
            return null;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly);
        }

        static byte[] PlainOf(CProtocol p)
        {
            int len;
            byte[] frame = p.serialize(out len);
            using (MemoryStream ms = new MemoryStream(frame)) return Framing.ReadPlain(ms);
        }

        // Request classes whose deserialize skips trailing fields that serialize sends, as reviewed:
        // the handler reads them itself, or does not need them.
        static readonly Dictionary<string, string> s_reviewed = new Dictionary<string, string>
        {
            { "PacketPaymentReq", "never valid here: always the error answer" },
            { "PacketBattleGetResultReq", "not needed" },
            { "PacketDailyCubicRewardReq", "not needed (nothing was bought)" },
            { "PacketItemOverInchantReq", "Type is never sent by serialize either" },
            { "PacketWorldListReq", "not needed (one world)" },
        };

        static void Requests()
        {
            List<Type> reqs = typeof(CProtocol).Assembly.GetTypes()
                .Where(t => typeof(CProtocol).IsAssignableFrom(t) && !t.IsAbstract && (t.Name.EndsWith("Req") || t.Name.EndsWith("req")))
                .OrderBy(t => t.Name).ToList();
            foreach (Type t in reqs)
            {
                MethodInfo gid = t.GetMethod("getid", BindingFlags.Public | BindingFlags.Static);
                short rid = gid == null ? (short)0 : (short)gid.Invoke(null, null);
                if (!Server.Handlers.ContainsKey(rid)) Fail("request " + t.Name + " (" + rid + "): no handler");
                try
                {
                    CProtocol a = (CProtocol)Activator.CreateInstance(t);
                    if (a.getPacketType() != rid)
                        Console.WriteLine("note request " + t.Name + " (" + rid + "): getPacketType() is " + a.getPacketType() + " (the constructor does not pass getid() to CProtocol), so IOCPClient waits for an answer id it never gets");
                    int i = 0;
                    foreach (FieldInfo f in Fields(t))
                    {
                        object v = Sample(f.FieldType, i++);
                        if (v != null) f.SetValue(a, v);
                        else if (f.FieldType == typeof(byte[]) && f.GetValue(a) is byte[] arr) for (int k = 0; k < arr.Length; k++) arr[k] = (byte)(k + i);
                    }
                    foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.CanRead))
                    {
                        object v = Sample(p.PropertyType, i++);
                        if (v != null) p.SetValue(a, v);
                    }
                    byte[] plain = PlainOf(a);
                    CProtocol b = (CProtocol)Activator.CreateInstance(t);
                    b.deserialize(Framing.Body(plain));
                    List<string> diff = new List<string>();
                    foreach (FieldInfo f in Fields(t))
                    {
                        object x = f.GetValue(a), y = f.GetValue(b);
                        bool same = x is byte[] xa && y is byte[] ya ? xa.SequenceEqual(ya) : Equals(x, y) || (x as string ?? "") == (y as string ?? "null!") ;
                        if (!same && !(x == null && y == null)) diff.Add(f.Name);
                    }
                    foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.CanRead))
                        if (!Equals(p.GetValue(a), p.GetValue(b))) diff.Add(p.Name);
                    string known;
                    if (diff.Count > 0 && s_reviewed.TryGetValue(t.Name, out known))
                        Console.WriteLine("note request " + t.Name + ": deserialize does not read back " + string.Join(", ", diff) + " - " + known);
                    else if (diff.Count > 0) Fail("request " + t.Name + ": deserialize does not read back " + string.Join(", ", diff));
                    else Ok("request " + t.Name);
                }
                catch (Exception e)
                {
                    Fail("request " + t.Name + ": " + e.GetType().Name + " " + e.Message);
                }
            }
        }

        // ---------------------------------------------------------------- a visitor

        /// <summary>A second player in town for runs and tests: a guest named nick signs in, enters Village00
        /// (town zone 1) at (x, z) and walks back and forth along x, reporting every second (TownGetStatusReq)
        /// until the returned source is cancelled.</summary>
        public static System.Threading.CancellationTokenSource Visitor(string nick, short x, short z)
        {
            Conn gw = new Conn(Server.GatewayPort);
            PacketLoginAns l = (PacketLoginAns)Call(gw, Q<PacketLoginReq>("Name", "guest-" + nick, "type", 7, "Version", "2.0.4"), typeof(PacketLoginAns));
            Call(gw, Q<PacketSetNickReq>("Nick", nick), typeof(PacketSetNickAns), true);
            gw.Tcp.Close();
            Conn g = new Conn(Server.GamePort);
            Call(g, Q<PacketWorldLoginReq>("AccountIDX", l.AccountIDX, "Version", "2.0.4"), typeof(PacketWorldLoginAns));
            Call(g, Q<PacketTownInitReq>("TownZoneID", 1, "x", x, "z", z), typeof(PacketTownInitAns));
            var stop = new System.Threading.CancellationTokenSource();
            new System.Threading.Thread(() =>
            {
                for (int step = 0; !stop.IsCancellationRequested; step++)
                {
                    System.Threading.Thread.Sleep(1000);
                    try { Call(g, Q<PacketTownGetStatusReq>("x", x + (short)(step % 4 * 50), "z", z, "action", 1), typeof(PacketTownGetStatusAns)); }
                    catch (Exception) { break; }
                }
                g.Tcp.Close();
            }) { IsBackground = true }.Start();
            return stop;
        }

        // ---------------------------------------------------------------- 2. a client session

        sealed class Conn
        {
            public TcpClient Tcp;
            public NetworkStream Ns;
            public Conn(int port) { Tcp = new TcpClient("127.0.0.1", port); Tcp.NoDelay = true; Ns = Tcp.GetStream(); Ns.ReadTimeout = 5000; }
        }

        static T Q<T>(params object[] nv) where T : CProtocol, new()
        {
            T t = new T();
            foreach (FieldInfo f in Fields(typeof(T)))
                if (f.FieldType == typeof(string) && f.GetValue(t) == null) f.SetValue(t, string.Empty);
            for (int i = 0; i + 1 < nv.Length; i += 2)
            {
                string name = (string)nv[i];
                FieldInfo f = typeof(T).GetField(name);
                if (f != null) { f.SetValue(t, Convert.ChangeType(nv[i + 1], f.FieldType)); continue; }
                PropertyInfo p = typeof(T).GetProperty(name);
                p.SetValue(t, Convert.ChangeType(nv[i + 1], p.PropertyType));
            }
            return t;
        }

        /// <summary>Checks that the game's answer class reads these fields exactly (no byte missing, none left).</summary>
        // One byte less must fail to read (or, when the last field is a fixed-size byte block, which
        // BinaryReader.ReadBytes fills short without an error, leave that block shorter).
        static string Exact(Type ans, byte[] body)
        {
            CProtocol full = (CProtocol)Activator.CreateInstance(ans);
            try { full.deserialize(body); }
            catch (Exception e) { return "the answer class fails on it: " + e.GetType().Name + " " + e.Message; }
            if (body.Length == 0) return null;
            byte[] cut = body.Take(body.Length - 1).ToArray();
            CProtocol part = (CProtocol)Activator.CreateInstance(ans);
            try { part.deserialize(cut); }
            catch (Exception) { return null; }
            foreach (FieldInfo f in ans.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                if (f.FieldType == typeof(byte[]) && f.GetValue(full) is byte[] x && f.GetValue(part) is byte[] y && y.Length < x.Length) return null;
            return "the answer class reads fewer bytes than sent (" + body.Length + ")";
        }

        /// <summary>Sends one request, reads the one answer; returns the answer object (deserialized), or null for an error answer.</summary>
        static object Call(Conn c, CProtocol req, Type ans, bool errorOk = false, Func<byte[], string> check = null)
        {
            // the static getid(): some request classes never give their id to CProtocol (getPacketType() is 0)
            short id = (short)req.GetType().GetMethod("getid", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            int len;
            byte[] frame = req.serialize(out len);
            c.Ns.Write(frame, 0, frame.Length);
            byte[] plain = Framing.ReadPlain(c.Ns);
            s_seen.Add(id);
            string name = req.GetType().Name + " (" + id + ")";
            if (plain == null) { Fail(name + ": no answer"); return null; }
            short got = BitConverter.ToInt16(plain, 0);
            byte[] body = Framing.Body(plain);
            if (c.Ns.DataAvailable) Fail(name + ": more than one frame came back");
            if (got == -id)
            {
                short code = body.Length >= 2 ? BitConverter.ToInt16(body, 0) : (short)0;
                if (body.Length != 2) Fail(name + ": error answer of " + body.Length + " bytes");
                else if (errorOk) Ok(name + " -> error " + code);
                else Fail(name + " -> error " + code);
                return null;
            }
            if (got != id) { Fail(name + ": answer id " + got); return null; }
            string bad = check != null ? check(body) : ans != null ? Exact(ans, body) : body.Length == 0 ? null : "expected no fields, got " + body.Length + " bytes";
            if (bad != null) { Fail(name + ": " + bad); return null; }
            Ok(name + " -> " + (ans == null ? "(no fields)" : ans.Name) + ", " + body.Length + " bytes");
            if (ans == null) return new object();
            CProtocol o = (CProtocol)Activator.CreateInstance(ans);
            o.deserialize(body);
            return o;
        }

        static string Inventory(byte[] body)
        {
            PacketReader r = new PacketReader(body);
            byte type = r.readByte();
            short n = r.readShort();
            for (int i = 0; i < n; i++) new InventoryItem(r, type);
            return r.available() == 0 ? null : "inventory: " + r.available() + " bytes left over";
        }

        static List<InventoryItem> Inv(Conn c, int cidx, byte type)
        {
            List<InventoryItem> l = new List<InventoryItem>();
            Call(c, Q<PacketInventoryItemListReq>("CharacterIDX", cidx, "type", type), null, false, b =>
            {
                string bad = Inventory(b);
                if (bad != null) return bad;
                PacketReader r = new PacketReader(b);
                byte t = r.readByte();
                short n = r.readShort();
                for (int i = 0; i < n; i++) l.Add(new InventoryItem(r, t));
                return null;
            });
            return l;
        }

        static void Expect(bool cond, string what) { if (cond) Ok(what); else Fail(what); }

        static void Session()
        {
            // -- gateway: register, sign in, nick, world list
            Conn gw = new Conn(Server.GatewayPort);
            Call(gw, Q<PacketGPTLiveReq>(), typeof(PacketGPTLiveAns));
            string name = "check" + Environment.TickCount;
            Call(gw, Q<PacketLoginReq>("Name", name, "Pass", "secret1", "type", 1, "Version", "2.0.4"), typeof(PacketLoginAns), true);
            Call(gw, Q<PacketRegidReq>("Name", name, "Pass", "secret1"), typeof(PacketRegidAns));
            Call(gw, Q<PacketRegidReq>("Name", name, "Pass", "secret1"), typeof(PacketRegidAns), true);
            PacketLoginAns login = (PacketLoginAns)Call(gw, Q<PacketLoginReq>("Name", name, "Pass", "secret1", "type", 1, "Version", "2.0.4"), typeof(PacketLoginAns));
            Expect(login != null && login.Nick == string.Empty, "a new account has an empty nick");
            string nick = "T" + (Environment.TickCount % 100000);
            Call(gw, Q<PacketSetNickReq>("Nick", nick), typeof(PacketSetNickAns));
            PacketWorldListAns wl = (PacketWorldListAns)Call(gw, Q<PacketWorldListReq>(), typeof(PacketWorldListAns));
            Expect(wl != null && wl.serverInfo.Length == 1 && wl.serverInfo[0].ServerPort == Server.GamePort && wl.ChatPort == Server.ChatPort, "world list names this program's game and chat ports");
            Call(gw, Q<PacketGetSeasonListReq>(), typeof(PacketGetSeasonListAns));
            Call(gw, Q<PacketMailSendReq>("email", name), null);
            Call(gw, Q<PacketMailSendReq>("email", "a@b.example"), null, true);
            gw.Tcp.Close();

            // -- game server: the login path
            Conn g = new Conn(Server.GamePort);
            PacketWorldLoginAns wla = (PacketWorldLoginAns)Call(g, Q<PacketWorldLoginReq>("AccountIDX", login.AccountIDX, "Version", "2.0.4"), typeof(PacketWorldLoginAns));
            Expect(wla != null && wla.NickName == nick, "world login carries the nick");
            PacketCharacterListAns cl = (PacketCharacterListAns)Call(g, Q<PacketCharacterListReq>(), typeof(PacketCharacterListAns));
            Expect(cl != null && cl.charInfos.Length == 4 && cl.charInfos.Select(x => (int)x.Job).SequenceEqual(new[] { 1, 2, 3, 4 }), "four heroes, jobs 1-4 in order");
            int cidx = cl.charInfos[0].CharacterIDX;
            Call(g, Q<PacketAchieveSetBINReq>(), typeof(PacketAchieveSetBINAns));
            Call(g, Q<PacketCashEventReq>("Type", 1, "ItemID", 4001), typeof(PacketCashEventAns));
            Call(g, Q<PacketCharacterSelectReq>("CharacterIDX", cidx), typeof(PacketCharacterSelectAns));
            Call(g, Q<PacketAchieveRewardListReq>(), typeof(PacketAchieveRewardListAns));
            Call(g, Q<PacketTutorialGetStepReq>("CharacterIDX", cidx), typeof(PacketTutorialGetStepAns));
            PacketPartnerGetListAns pl = (PacketPartnerGetListAns)Call(g, Q<PacketPartnerGetListReq>("CharacterIDX", cidx), typeof(PacketPartnerGetListAns));
            Call(g, Q<PacketCollectGetReq>(), typeof(PacketCollectGetAns));
            Call(g, Q<PacketCollectSetReq>("Type", 1), typeof(PacketCollectSetAns));
            long pet = pl.arrPartnerInfo[0].IDX;
            Call(g, Q<PacketPartnerInfoReq>("CharacterIDX", cidx, "PartnerIDX", pet), typeof(PacketPartnerInfoAns));
            Call(g, Q<PacketCharacterStatusReq>("CharacterIDX", cidx), typeof(PacketCharacterStatusAns));
            Call(g, Q<PacketSkillOwnListReq>("CharacterIDX", cidx), typeof(PacketSkillOwnListAns));
            Call(g, Q<PackeChargeCostListReq>(), typeof(PackeChargeCostListAns));
            PacketMailListAns ml = (PacketMailListAns)Call(g, Q<PacketMailListReq>(), typeof(PacketMailListAns));
            Call(g, Q<PacketAccounSetBINReq>("Type", 1), typeof(PacketAccounSetBINAns));
            Call(g, Q<PacketTownInitReq>("TownZoneID", 1), typeof(PacketTownInitAns));
            Call(g, Q<PacketTownGetStatusReq>("x", 100, "z", 200), typeof(PacketTownGetStatusAns));
            List<InventoryItem> bag = Inv(g, cidx, 1);
            List<InventoryItem> worn = Inv(g, cidx, 2);
            Inv(g, cidx, 3);
            Expect(worn.Count == 8 && bag.Count == 1, "the start set is worn, one item in the bag");
            Call(g, Q<PacketEventCheckReq>(), typeof(PacketEventCheckAns));
            Call(g, Q<PacketGPTLiveReq>(), typeof(PacketGPTLiveAns));

            // -- items
            InventoryItem weapon = worn.First(x => x.EqPos == 7);
            Call(g, Q<PacketItemEQUIPReq>("CharacterIDX", cidx, "itemIDX", bag[0].id, "ItemCode", bag[0].code, "slotOnEquip", 7), typeof(PacketItemMoveAns));
            Expect(Inv(g, cidx, 1).Any(x => x.id == weapon.id) && Inv(g, cidx, 2).Any(x => x.id == bag[0].id && x.EqPos == 7), "equip swaps the slot's item into the bag");
            Call(g, Q<PacketItemEQUIPReq>("CharacterIDX", cidx, "slotOnEquip", 0), typeof(PacketItemMoveAns));
            Expect(Inv(g, cidx, 2).Count == 7, "unequip empties the slot");
            PacketMarketListAns mk = (PacketMarketListAns)Call(g, Q<PacketMarketListReq>("Type", 2), typeof(PacketMarketListAns));
            Call(g, Q<PacketMarketListReq>("Type", 1), typeof(PacketMarketListAns));
            Call(g, Q<PacketMarketListReq>("Type", 3), typeof(PacketMarketListAns));
            PacketMarketListAns cubic = (PacketMarketListAns)Call(g, Q<PacketMarketListReq>("Type", 5), typeof(PacketMarketListAns));
            Expect(cubic != null && cubic.SaleItem.Any(x => x.MarketCode == 4001), "the cubic shop lists the store products");
            Expect(Call(g, Q<PacketMarketBuyItemReq>("MarketCode", 2001, "count", 1), typeof(PacketMarketBuyItemAns), true) == null, "a store product is not sold for game money");
            int before = Inv(g, cidx, 1).Count;
            if (mk != null && mk.SaleItem.Length > 0)
            {
                Call(g, Q<PacketMarketBuyItemReq>("MarketCode", mk.SaleItem[0].MarketCode, "count", 1), typeof(PacketMarketBuyItemAns));
                Call(g, Q<PacketMarketBuyItemReq>("MarketCode", mk.SaleItem[0].MarketCode, "count", 1), typeof(PacketMarketBuyItemAns));
                Expect(Inv(g, cidx, 1).Count == before + 2, "buying adds to the bag");
            }
            bag = Inv(g, cidx, 1);
            PacketInventoryItemRemoveAns sold = (PacketInventoryItemRemoveAns)Call(g, Q<PacketInventoryItemRemoveReq>("CharacterIDX", cidx, "itemIDX", bag[0].id, "DeleteType", 1, "count", 1), typeof(PacketInventoryItemRemoveAns));
            Expect(Inv(g, cidx, 1).Count == bag.Count - 1, "selling removes from the bag");
            bag = Inv(g, cidx, 1);
            Call(g, Q<PacketItemInChantReq>("CharacterIDX", cidx, "Type", 1, "MainItemIDX", bag[0].id, "InchentItemIDX", bag[1].id), typeof(PacketItemInChantAns));
            bag = Inv(g, cidx, 1);
            Call(g, Q<PacketInSocketReq>("CharacterIDX", cidx, "SocketPos", 1, "Type", 1, "MainIIDX", bag[0].id), typeof(PacketInSocketAns));
            Call(g, Q<PacketItemRankUpReq>("Type", 1, "MainIDX", bag[0].id, "Code", bag[0].code), typeof(PacketItemRankUpAns));
            Call(g, Q<PacketCraftReq>("CharacterIDX", cidx, "CraftCode", 117101), typeof(PacketCraftAns));
            Call(g, Q<PacketExtendInvenReq>("ExtendType", 1), typeof(PacketExtendInvenAns));
            Call(g, Q<PacketItemGradeDelReq>("Grade", 5), typeof(PacketItemGradeDelAns));
            Call(g, Q<PacketItemUseReq>("itemIDX", 1L, "targetID", (long)cidx, "type", 3, "useCount", 1), typeof(PacketItemUseAns), true);
            Call(g, Q<PacketAutoEquipReq>(), typeof(PacketAutoEquipAns));
            Call(g, Q<PacketItemStatusReq>("CharacterIDX", cidx), typeof(PacketItemStatusAns));

            // -- heroes, skills, stamina, account
            Call(g, Q<PacketSkillBuyListReq>("Job", 1), typeof(PacketSkillBuyListAns));
            Call(g, Q<PacketSkillLearnReq>("CharacterIDX", cidx, "LearnSkillCode", 19011), typeof(PacketSkillLearnAns));   // a level-1 hero: a passive tree's base (ReqLV 1)
            Call(g, Q<PacketCharacterGetCosReq>("CharacterIDX", cidx), typeof(PacketCharacterGetCosAns));
            Call(g, Q<PacketCharacterAddReq>("Slot", 5, "Job", 1), typeof(PacketCharacterAddAns), true);
            Call(g, Q<PacketCharacterRemoveReq>("CharacterIDX", cidx), typeof(PacketCharacterRemoveAns), true);
            Call(g, Q<PacketAccountOpenSlotReq>(), typeof(PacketAccountOpenSlotAns));
            Call(g, Q<PacketAccounGetBINReq>("Aidx", login.AccountIDX), typeof(PacketAccounGetBINAns));
            Call(g, Q<PacketGiveMeCubicReq>("type", 1), typeof(PacketGiveMeCubicAns));
            Call(g, Q<PacketChargeStaminaReq>("ChargeType", 1), typeof(PacketChargeStaminaAns));
            for (int i = 0; i < 4; i++) Call(g, Q<PacketChargeStaminaReq>("ChargeType", 4), typeof(PacketChargeStaminaAns));
            Call(g, Q<PackeOneDayUserDataReq>(), typeof(PackeOneDayUserDataAns));
            Call(g, Q<PacketAccountRevivalReq>(), typeof(PacketAccountRevivalAns));
            Call(g, Q<PacketDailyCubicRewardReq>(), typeof(PacketDailyCubicRewardAns), true);
            Call(g, Q<PacketGiveMeCubicReq>("type", 1), typeof(PacketGiveMeCubicAns));
            Call(g, Q<PacketTutorialClearReq>("CharacterIDX", cidx, "SetNextStep", 14), typeof(PacketTutorialClearAns));
            Call(g, Q<PacketTutorialNextStepReq>("CharacterIDX", cidx), typeof(PacketTutorialClearAns));
            Call(g, Q<PakcetAchieveCompleteReq>("CompleteCode", 1), typeof(PakcetAchieveCompleteAns));
            Call(g, Q<PacketAchieveGetRewardReq>("RewardCode", 1), typeof(PacketAchieveGetRewardAns));
            Call(g, Q<PacketAchieveGetBINReq>(), typeof(PacketAchieveGetBINAns));
            Call(g, Q<PacketCommnetRewardReq>(), typeof(PacketCommnetRewardAns));
            Expect(Call(g, Q<PacketPaymentReq>("bMartetType", 1, "LongTextParan1", "x", "LongTextParan2", "receipt", "ItemCode", 4001), null, true) == null, "a payment is never accepted");
            Call(g, Q<PacketPaymentRecvReq>(), typeof(PacketPaymentRecvAns));
            Call(g, Q<PacketLiveReq>(), typeof(PacketLiveAns));
            Call(g, Q<PacketChannelListReq>("Depth", 1), typeof(PacketChannelListAns));

            // -- partners and gacha
            PacketItemGachaAns gacha = (PacketItemGachaAns)Call(g, Q<PacketItemGachaReq>("CharacterIDX", cidx, "Type", 2, "Opt", 3), typeof(PacketItemGachaAns));
            Call(g, Q<PacketItemGachaReq>("CharacterIDX", cidx, "Type", 1, "Opt", 3), typeof(PacketItemGachaAns));
            Call(g, Q<PacketPartnerEquipReq>("CharacterIDX", cidx, "EQPosition", 2, "EquipPartnerCode", gacha.items[0].id), typeof(PacketPartnerEquipAns));
            bag = Inv(g, cidx, 1);
            Call(g, Q<PacketPartnerItemEQReq>("PartnerIDX", pet, "Eqpart", 1, "EQItemIDX", bag[0].id), typeof(PacketPartnerItemEQAns));
            Call(g, Q<PacketPartnerEQListReq>("PartnerIDX", pet), typeof(PacketPartnerEQListAns));
            Call(g, Q<PacketPartnerSkillLvUpReq>("PartnerIDX", pet, "SkillPosition", 1), typeof(PacketPartnerSkillLvUpAns));
            PacketPartnerGetListAns pl2 = (PacketPartnerGetListAns)Call(g, Q<PacketPartnerGetListReq>("CharacterIDX", cidx), typeof(PacketPartnerGetListAns));
            Expect(pl2 != null && pl2.arrPartnerInfo.Length == 2 && pl2.arrPartnerInfo.Any(p => p.EQPosition == 2), "the drawn partner is placed in slot 2");
            Call(g, Q<PacketItemGachaReq>("CharacterIDX", cidx, "Type", 2, "Opt", 3), typeof(PacketItemGachaAns));
            Call(g, Q<PacketItemOverInchantReq>("CharacterIDX", cidx, "MainItemIDX", pet, "InchentItemIDX", gacha.items[0].id), typeof(PacketItemOverInchantAns));
            PacketItemGachaAns gacha3 = (PacketItemGachaAns)Call(g, Q<PacketItemGachaReq>("CharacterIDX", cidx, "Type", 2, "Opt", 3), typeof(PacketItemGachaAns));
            PacketPartnerGetListAns pl3 = (PacketPartnerGetListAns)Call(g, Q<PacketPartnerGetListReq>("CharacterIDX", cidx), typeof(PacketPartnerGetListAns));
            Call(g, Q<PacketItemOverRankUpReq>("MainIDX", pet, "Code", pl3.arrPartnerInfo[0].Code, "evoGemIDX", gacha3.items[0].id), typeof(PacketItemOverRankUpAns));
            Call(g, Q<PacketPartnerDelReq>("PartnerIDX", pl3.arrPartnerInfo.Last().IDX), typeof(PacketPartnerDelAns));
            Call(g, Q<PacketPartnerDeckInforeq>(), typeof(PacketPartnerDeckInfoAns));

            // -- shops and cards
            PacketJipsyMarketListAns jl = (PacketJipsyMarketListAns)Call(g, Q<PacketJipsyMarketListReq>("Type", 2), typeof(PacketJipsyMarketListAns));
            if (jl != null && jl.SaleItem.Length > 0)
            {
                Call(g, Q<PacketJipsyMarketBuyItemReq>("Type", 2, "ItemCode", jl.SaleItem[0].ItemCode), typeof(PacketJipsyMarketBuyItemAns));
                Call(g, Q<PacketJipsyMarketBuyItemReq>("Type", 2, "ItemCode", jl.SaleItem[0].ItemCode), typeof(PacketJipsyMarketBuyItemAns), true);
            }
            Call(g, Q<PacketJipsyMarketRefreshReq>("Type", 2, "CostCubic", 0), typeof(PacketJipsyMarketRefreshAns));
            Call(g, Q<PacketMoncardGetListReq>(), typeof(PacketMoncardGetListAns));
            Call(g, Q<PacketMoncardEQListReq>(), typeof(PacketMoncardEQListAns));
            Call(g, Q<PacketMoncardEQUIPReq>("CardIDX", 1L, "Slot", 1), typeof(PacketMoncardEQUIPtAns), true);
            Call(g, Q<PacketMoncardGetRewardReq>("EQCardIDX", 1), typeof(PacketMoncardGetRewardAns), true);

            // -- quests
            PacketQuestListAns ql = (PacketQuestListAns)Call(g, Q<PacketQuestListReq>(), typeof(PacketQuestListAns));
            Call(g, Q<PacketQuestGetPeerListReq>(), typeof(PacketQuestGetPeerListAns));
            int qc = ql != null && ql.quests.Length > 0 ? ql.quests[0].QuestCode : 1001;
            Call(g, Q<PacketQuestAcceptReq>("QuestCode", qc), typeof(PacketQuestAcceptAns));
            PacketRewardAns rw = (PacketRewardAns)Call(g, Q<PacketRewardReq>("CharacterIDX", cidx, "ClearGrade", 3, "TotalGold", 100, "TotalExp", 150, "TotalGainItem", 1), typeof(PacketRewardAns));
            Expect(rw != null && rw.CharLevel == 2, "the reward's experience levels the hero up");
            Call(g, Q<PackeQuestAutoClearReq>("QuestCode", qc, "byRunCnt", 1), typeof(PackeQuestAutoClearAns));
            Call(g, Q<PackeEliteQuestRefillReq>("QuestCode", qc), typeof(PackeEliteQuestRefillAns));
            Call(g, Q<PacketDaliyQuestListReq>(), typeof(PacketDaliyQuestListAns));
            Call(g, Q<PacketDaliyQuestAcceptReq>(), typeof(PacketDaliyQuestAcceptAns));
            Call(g, Q<PacketDaliyQuestRewardReq>(), typeof(PacketDaliyQuestRewardAns));

            // -- a second player: friends, mail, looking at each other, town
            Conn gw2 = new Conn(Server.GatewayPort);
            PacketLoginAns l2 = (PacketLoginAns)Call(gw2, Q<PacketLoginReq>("Name", "guest-" + name, "type", 7, "Version", "2.0.4"), typeof(PacketLoginAns));
            string nick2 = "U" + (Environment.TickCount % 100000);
            Call(gw2, Q<PacketSetNickReq>("Nick", nick), typeof(PacketSetNickAns), true);
            Call(gw2, Q<PacketSetNickReq>("Nick", nick2), typeof(PacketSetNickAns));
            gw2.Tcp.Close();
            Conn g2 = new Conn(Server.GamePort);
            Call(g2, Q<PacketWorldLoginReq>("AccountIDX", l2.AccountIDX, "Version", "2.0.4"), typeof(PacketWorldLoginAns));
            Call(g2, Q<PacketAccountGuestChangeReq>("AccountType", 3, "UserID", "google-" + name), typeof(PacketAccountGuestChangeAns));
            PacketTownInitAns ti = (PacketTownInitAns)Call(g2, Q<PacketTownInitReq>("TownZoneID", 1), typeof(PacketTownInitAns));
            Expect(ti != null && ti.chars.Length == 1, "the first player is seen in town");
            Call(g, Q<PacketFreindsREQReq>("NickName", nick2), typeof(PacketFreindsREQAns));
            PacketFreindsREQListAns rl = (PacketFreindsREQListAns)Call(g2, Q<PacketFreindsREQListReq>(), typeof(PacketFreindsREQListAns));
            Call(g2, Q<PacketFreindsREQAcceptReq>("FIDX", login.AccountIDX, "Accept", 0), typeof(PacketFreindsREQAcceptAns));
            PacketFriendListAns fl = (PacketFriendListAns)Call(g, Q<PacketFriendListReq>(), typeof(PacketFriendListAns));
            Expect(fl != null && fl.friendList.Length == 1, "the accepted request makes friends");
            Call(g, Q<PacketSendStaminaReq>("Type", 1, "CharacterIDX", cidx, "RecvAIDX", l2.AccountIDX), typeof(PacketSendStaminaAns));
            PacketMailListAns ml2 = (PacketMailListAns)Call(g2, Q<PacketMailListReq>(), typeof(PacketMailListAns));
            foreach (MailList m in ml2.mailList) Call(g2, Q<PacketReadMailReq>("MailIDX", m.MailIDX, "bYes", 1), typeof(PacketReadMailAns));
            Call(g, Q<PacketOtherUserListReq>("SearchCName", nick2), typeof(PacketOtherUserListAns));
            Call(g, Q<PacketCH_UserInfoReq>("NickName", nick2), typeof(PacketCH_UserInfoAns));
            Call(g, Q<PacketCH_UserPetInfoReq>("NickName", nick2), typeof(PacketCH_UserPetInfoAns));
            Call(g, Q<PacketCH_UserBattleReq>("NickName", nick2), typeof(PacketCH_UserBattleAns));
            Call(g, Q<PacketSendInviteReq>("NickName", nick2), typeof(PacketSendInviteAns));
            Call(g, Q<PacketMassangerDelReq>("FriendIDX", l2.AccountIDX), null);
            Call(g, Q<PacketFriendsReqForKakaoReq>(), typeof(PacketFriendsReqForKakaoAns));
            Call(g, Q<PacketFriendSendApForKakaoReq>(), typeof(PacketFriendSendApForKakaoAns));
            Call(g, Q<PacketKakaoFriendInviteRewardReq>(), typeof(PacketKakaoFriendInviteRewardAns));
            Call(g, Q<PacketKakaoFriendInviteCntReq>(), typeof(PacketKakaoFriendInviteCntAns));
            Call(g, Q<PacketRecommendAddReq>("NickName", nick2), typeof(PacketRecommendAddAns));
            Call(g, Q<PacketRecommendListReq>(), typeof(PacketRecommendListAns));
            Call(g, Q<PacketRecommendRewardReq>(), typeof(PacketRecommendRewardAns));
            if (ml != null) foreach (MailList m in ml.mailList) Call(g, Q<PacketReadMailReq>("MailIDX", m.MailIDX, "bYes", 1), typeof(PacketReadMailAns));

            // -- battles
            Call(g, Q<PacketBattleInfoReq>(), typeof(PacketBattleInfoAns));
            Call(g, Q<PacketBattleGetMatchReq>(), typeof(PacketBattleGetMatchAns));
            Call(g, Q<PacketBattleGetResultReq>("Result", 2), typeof(PacketBattleGetResultAns));
            Battles.SeasonOver = Battles.WorldBossOver = true;   // the rewards are there once the season / the boss's time is over
            Call(g, Q<PacketBattleGetRewardReq>(), typeof(PacketBattleGetRewardAns));
            Call(g, Q<PacketRaidBossBossListReq>(), typeof(PacketRaidBossBossListAns));
            Call(g, Q<PacketMoncardSetMatchReq>("BossCode", 109001), typeof(PacketMoncardSetMatchAns));
            Call(g, Q<PacketRaidBossMatchInfoReq>(), typeof(PacketRaidBossMatchInfoAns));
            Call(g, Q<PacketRaidBossSetDamageReq>("bLive", 1, "Damage", 500), typeof(PacketRaidBossSetDamageAns));
            Call(g, Q<PacketRaidBossGetDamageReq>(), typeof(PacketRaidBossGetDamageAns));
            Call(g, Q<PacketRaidBossGetRewardReq>(), typeof(PacketRaidBossGetRewardAns));
            Call(g, Q<PacketRaidBossSetmatchFriendsReq>("BossCode", 109001), typeof(PacketRaidBossSetmatchFriendsAns));
            Call(g, Q<PacketRaidBossMatchInfoFriendsReq>("BossCode", 109001), typeof(PacketRaidBossMatchInfoFriendsAns));
            Call(g, Q<PacketRaidBossExitReq>(), typeof(PacketRaidBossExitAns));
            Call(g, Q<PacketRaidBossCashRewardReq>(), typeof(PacketRaidBossCashRewardAns));
            Call(g, Q<PacketWorldBossGetListReq>(), typeof(PacketWorldBossGetListAns));
            Call(g, Q<PacketWorldBossStartReq>("BossIDX", 1), typeof(PacketWorldBossStartAns));
            Call(g, Q<PacketWorldBossResultReq>("BossIDX", 1, "Damage", 2500), typeof(PacketWorldBossResultAns));
            Call(g, Q<PacketWorldBossGetRewardReq>(), typeof(PacketWorldBossGetRewardAns));
            Call(g, Q<PacketPrisonGetListReq>(), typeof(PacketPrisonGetListAns));
            Call(g, Q<PacketPrisonRefreshReq>("Refreashflag", 1, "iCostCubic", 0), typeof(PacketPrisonRefreshAns));
            Call(g, Q<PacketPrisonPartnerGetListReq>(), typeof(PacketPrisonPartnerGetListAns));
            Call(g, Q<PacketPrisonPlayerInfoReq>(), typeof(PacketPrisonPlayerInfoAns));
            Call(g, Q<PacketPrisonResultReq>("Floor", 1, "isClear", 1, "PlayerIDX", cidx, "PlayerHP", 80), typeof(PacketPrisonResultAns));

            // -- leave
            Call(g2, Q<PacketKakaoRemoveAccountReq>(), typeof(PacketKakaoRemoveAccountAns));
            Call(g, Q<PacketWorldLogoutReq>(), typeof(PacketWorldLogoutAns));
            g.Tcp.Close();
            g2.Tcp.Close();
        }

        // ---------------------------------------------------------------- 3. chat and HTTP

        static byte[] ChatFrame(Action<IPacketStream> body)
        {
            IPacketStream s = new IPacketStream();
            s.TCPStartWriteStream();
            body(s);
            s.TCPEndWriteStream();
            byte[] plain = new byte[s.miPointer];
            Buffer.BlockCopy(s.mBaBuf, 0, plain, 0, plain.Length);
            return Framing.Frame(plain);
        }

        static IPacketStream ChatCall(Conn c, short id, Action<IPacketStream> fields)
        {
            byte[] f = ChatFrame(s => { s.WriteInt16(id); fields(s); });
            c.Ns.Write(f, 0, f.Length);
            byte[] plain = Framing.ReadPlain(c.Ns);
            IPacketStream r = new IPacketStream(plain);
            r.StartReadStream();
            short got = r.ReadInt16();
            if (got != id) Fail("chat " + id + ": answer id " + got); else Ok("chat " + id);
            return r;
        }

        static void ChatCheck()
        {
            Conn c = new Conn(Server.ChatPort);
            IPacketStream r = ChatCall(c, 10001, s => { s.WriteInt32(1); s.WriteUniString("Talker"); s.WriteInt32(1); s.WriteUniString(string.Empty); });
            Expect(r.ReadInt32() == Chat.PollMs, "chat login answers the poll time");
            ChatCall(c, 10002, s => { s.WriteByte(1); s.WriteByte(0); s.WriteUniString(string.Empty); s.WriteUniString(string.Empty); s.WriteUniLongString("hello room"); });
            r = ChatCall(c, 10003, s => { });
            short n = r.ReadInt16();
            bool ok = n == 1;
            if (ok) { r.ReadByte(); r.ReadByte(); r.ReadUniString(); string who = r.ReadUniString(); string text = r.ReadUniLongString(); ok = who == "Talker" && text == "hello room"; }
            Expect(ok, "a chat line comes back to the room");
            ChatCall(c, 10004, s => { });
            c.Tcp.Close();
        }

        static void HttpCheck()
        {
            using (System.Net.Http.HttpClient h = new System.Net.Http.HttpClient())
            {
                string v = h.GetStringAsync("http://127.0.0.1:" + Server.HttpPort + "/Germany/Release/version_1.txt").Result;
                Expect(v.Split('\n')[0] == "0", "the version file says 0 (any client passes)");
                var resp = h.GetAsync("http://127.0.0.1:" + Server.HttpPort + "/bs_test/pvp/pvpdata.asp?gidx=1").Result;
                Expect((int)resp.StatusCode == 200, "an .asp post gets 200");
                string keep = Server.FilesDir;
                string tmp = Path.Combine(Path.GetTempPath(), "gs-selfcheck-" + Environment.ProcessId);
                Directory.CreateDirectory(Path.Combine(tmp, "Data", "Release", "Android", "Table", "1", "MapData.unity3d"));
                File.WriteAllBytes(Path.Combine(tmp, "Data", "Release", "Android", "Table", "1", "MapData.unity3d", "Quest1001.bytes"), new byte[] { 1, 2, 3 });
                Server.FilesDir = tmp;
                try
                {
                    byte[] zip = h.GetByteArrayAsync("http://127.0.0.1:" + Server.HttpPort + "/Data/Release/Android/Table/1/MapData.unity3d").Result;
                    using (System.IO.Compression.ZipArchive z = new System.IO.Compression.ZipArchive(new MemoryStream(zip)))
                        Expect(z.Entries.Count == 1 && z.Entries[0].Name == "Quest1001.bytes" && z.Entries[0].Length == 3, "a .unity3d folder is served as a zip of its files");
                    var miss = h.GetAsync("http://127.0.0.1:" + Server.HttpPort + "/Data/Release/Android/Table/1/Missing.unity3d").Result;
                    Expect((int)miss.StatusCode == 404, "a missing patch file is 404");
                }
                finally
                {
                    Server.FilesDir = keep;
                    Directory.Delete(tmp, true);
                }
            }
        }
    }
}
