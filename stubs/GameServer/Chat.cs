// Stand-in for the game's servers: the chat server (NetWorkChat), same RC4 framing as the game.
// 10001 login {int GateWayIDX, string nick, int room, string} -> {int poll time in ms}
// 10002 set {byte type, byte opt, string whisper target, string guild/target, long string text} -> (no fields):
//       the line goes to everyone in the sender's room (the sender too: the client keeps its own
//       lines by the name); type 3 (raid invites) goes to the player named in the second string.
// 10003 get -> {short n, n x {byte type, byte opt, string sender, string name, long string text}}:
//       the lines waiting for this connection; the client reads the speaker from the name field.
// 10004 logout -> (no fields).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace GameServer
{
    public static class Chat
    {
        sealed class Line { public byte Type, Opt; public string Sender, Text; }

        sealed class Member
        {
            public int Account;
            public string Nick = string.Empty;
            public int Room = -1;
            public readonly List<Line> Waiting = new List<Line>();
        }

        static readonly List<Member> s_members = new List<Member>();
        public const int PollMs = 3000;

        public static void Serve(TcpClient c, int port)
        {
            Member me = new Member();
            lock (s_members) s_members.Add(me);
            try
            {
                NetworkStream ns = c.GetStream();
                while (true)
                {
                    byte[] plain = Framing.ReadPlain(ns);
                    if (plain == null || plain.Length < 2) break;
                    IPacketStream r = new IPacketStream(plain);
                    r.StartReadStream();
                    short id = r.ReadInt16();
                    Ans a = new Ans(id);
                    lock (s_members)
                    {
                        switch (id)
                        {
                            case 10001:
                                me.Account = r.ReadInt32();
                                me.Nick = r.ReadUniString();
                                me.Room = r.ReadInt32();
                                a.I(PollMs);
                                break;
                            case 10002:
                            {
                                Line l = new Line { Type = r.ReadByte(), Opt = r.ReadByte() };
                                r.ReadUniString();
                                string target = r.ReadUniString();
                                l.Text = r.ReadUniLongString();
                                l.Sender = me.Nick;
                                foreach (Member m in s_members)
                                {
                                    bool to = l.Type == 3 ? (m.Nick == target || m == me) : (m.Room == me.Room && m.Room >= 0);
                                    if (to && m.Waiting.Count < 100) m.Waiting.Add(l);
                                }
                                break;
                            }
                            case 10003:
                                a.S(me.Waiting.Count);
                                foreach (Line l in me.Waiting) a.B(l.Type).B(l.Opt).Str(l.Sender).Str(l.Sender).LStr(l.Text);
                                me.Waiting.Clear();
                                break;
                            case 10004:
                                me.Room = -1;
                                break;
                            default:
                                a = Ans.Error(id, (int)Networker.ErrorType.IS_GE_ERROR);
                                break;
                        }
                    }
                    if (Server.Log) Console.WriteLine("[server] chat {0} -> {1}", id, a.Id);
                    Framing.Send(ns, a);
                }
            }
            catch (Exception e)
            {
                if (Server.Log) Console.WriteLine("[server] chat closed: " + e.Message);
            }
            finally
            {
                lock (s_members) s_members.Remove(me);
                c.Close();
            }
        }
    }
}
