// The room server: TCP on settings.tcpPort. Each connection is a session that signs in with
// COMM_CONNECT (nickname, uid, version) and then asks for rooms; rooms and games are in Rooms.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Session
    {
        static int s_nextId = 1;
        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly object m_send = new object();

        public readonly int ServerId = Interlocked.Increment(ref s_nextId);
        public string Uid = "", Nick = "";
        public Room Room;

        public Session(TcpClient client) { m_client = client; m_stream = client.GetStream(); }

        public Player Player { get { return Game.Instance.FindPlayer(Uid); } }

        public void Send(Msg type, byte[] body = null)
        {
            byte[] frame = Wire.Frame(type, body ?? new byte[0]);
            try { lock (m_send) m_stream.Write(frame, 0, frame.Length); }
            catch (Exception) { Close(); }
            if (type != Msg.COMM_PING) Console.WriteLine("tcp {0} <- {1} ({2} bytes)", ServerId, type, frame.Length - Wire.HEADER);
        }

        public void Close() { try { m_client.Close(); } catch (Exception) { } }

        // Reads one frame; null at the end of the stream.
        public (Msg, byte[])? Read()
        {
            byte[] head = ReadExactly(Wire.HEADER);
            if (head == null) return null;
            int len = (head[0] << 8) | head[1];
            if (len < Wire.HEADER) return null;
            byte[] body = ReadExactly(len - Wire.HEADER);
            if (body == null) return null;
            return ((Msg)head[3], body);
        }

        byte[] ReadExactly(int n)
        {
            byte[] b = new byte[n];
            int got = 0;
            try
            {
                while (got < n)
                {
                    int r = m_stream.Read(b, got, n - got);
                    if (r <= 0) return null;
                    got += r;
                }
            }
            catch (Exception) { return null; }
            return b;
        }
    }

    public class TcpServer
    {
        readonly Settings m_settings;
        readonly TcpListener m_listener;
        readonly Rooms m_rooms;

        public TcpServer(Settings settings)
        {
            m_settings = settings;
            m_listener = new TcpListener(IPAddress.Parse(settings.host), settings.tcpPort);
            m_rooms = new Rooms(settings);
        }

        public void Start()
        {
            m_listener.Start();
            Task.Run(Accept);
        }

        public void Stop() { m_listener.Stop(); }

        async Task Accept()
        {
            while (true)
            {
                TcpClient c;
                try { c = await m_listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                c.NoDelay = true;
                Session s = new Session(c);
                _ = Task.Run(() => Run(s));
            }
        }

        void Run(Session s)
        {
            Console.WriteLine("tcp {0} connected", s.ServerId);
            try
            {
                while (true)
                {
                    (Msg, byte[])? f = s.Read();
                    if (f == null) break;
                    (Msg type, byte[] body) = f.Value;
                    if (type != Msg.PING && type != Msg.COMM_PING) Console.WriteLine("tcp {0} -> {1} ({2} bytes)", s.ServerId, type, body.Length);
                    try { Handle(s, type, body); }
                    catch (Exception e) { Console.WriteLine("tcp {0}: {1} {2}", s.ServerId, type, e); }
                }
            }
            finally
            {
                m_rooms.Leave(s, false);
                s.Close();
                Console.WriteLine("tcp {0} closed", s.ServerId);
            }
        }

        void Handle(Session s, Msg type, byte[] b)
        {
            switch (type)
            {
                case Msg.COMM_CONNECT:
                    s.Nick = Wire.Text(b, 0, Wire.NAME);
                    s.Uid = Wire.Text(b, Wire.NAME, Wire.UID);
                    s.Send(Msg.COMM_CONNECT, Connected(s));
                    break;
                case Msg.PING:
                case Msg.COMM_PING:
                    s.Send(Msg.COMM_PING);
                    break;
                // member count, team, channel count, channels, card play, mode, item id, infinity money, tutorial
                case Msg.ROOM_WAITING_REQ:
                    {
                        int n = b.Length > 2 ? b[2] : 0;
                        List<int> channels = new List<int>();
                        for (int i = 0; i < n && 3 + i < b.Length; i++) channels.Add(b[3 + i]);
                        int mode = 4 + n < b.Length ? b[4 + n] : 1;
                        int item = 8 + n < b.Length ? (b[5 + n] << 24) | (b[6 + n] << 16) | (b[7 + n] << 8) | b[8 + n] : 0;
                        m_rooms.Rank(s, Math.Max(2, (int)b[0]), channels, mode, false, item);
                    }
                    break;
                // member count, channel, mode
                case Msg.ROOM_WAITING:
                    m_rooms.Friendly(s, Math.Max(2, (int)b[0]), b.Length > 1 ? b[1] : 1, b.Length > 2 ? b[2] : 1);
                    break;
                // the channel wait room's join (member count, play type, owner, channel, ...): the owner
                // and guest ready times and the send type (0, no competition)
                case Msg.ROOM_JOIN_RECONNECT:
                    s.Send(Msg.COMM_JOIN_ROOM, new Body().U8(30).U8(30).U8(0).I32(0).ToArray());
                    break;
                // start item; without the tickets a game takes, the match is cancelled [0]
                case Msg.ROOM_COM_WAITING:
                    if ((s.Player?.ChallengeTickets ?? 0) < (int)Catalog.Instance.Design["competition_design"]["game_use_ticket"])
                    {
                        s.Send(Msg.COMM_COMPETITION_MATCH_CANCEL, new byte[] { 0 });
                        break;
                    }
                    s.Send(Msg.COMM_COMPETITION_ROOM, new Body().I32(m_settings.matchWaitSeconds).ToArray());
                    m_rooms.Rank(s, 2, new List<int> { 1 }, 1, true);
                    break;
                case Msg.CMD_ORDER_SELECT_CARD_INFO:
                    s.Room?.PickCard(s, b);
                    break;
                case Msg.ROOM_WAITING_CANCEL:
                    m_rooms.Leave(s, true);
                    s.Send(Msg.COMM_MATCHING_CANCEL, new byte[] { 0, 1 });
                    break;
                case Msg.COMPETITION_CANCEL:
                    m_rooms.Leave(s, true);
                    s.Send(Msg.COMM_COMPETITION_MATCH_CANCEL, new byte[] { 0 });
                    break;
                case Msg.ROOM_EXIT:
                    m_rooms.Leave(s, true);
                    s.Send(Msg.COMM_EXIT_ROOM, new byte[] { 0 });
                    break;
                case Msg.CMD_CHECK_START:
                    s.Send(Msg.COMM_GAME_CHECK_START, new byte[] { 1 });
                    break;
                case Msg.MATCHING_RESPONSE:
                    // a game to go back to (Restore.cs)
                    Room game = Room.GameOf(s.Uid);
                    if (game != null) game.Rejoin(s);
                    else s.Send(Msg.COMM_USER_INFO_NOT_HAVE);
                    break;
                default:
                    Room r = s.Room;
                    if (r != null) r.Handle(s, type, b);
                    break;
            }
        }

        // COMM_CONNECT: the session's server id, its uid, the open channels, the room server
        // version, the open speed channels, move speed, skip-delay flag and the olympic/revisit
        // multiplier caps.
        byte[] Connected(Session s)
        {
            Body b = new Body().I32(s.ServerId).Text(s.Uid, Wire.UID);
            b.U8(4).U8(1).U8(1).U8(1).U8(1);
            b.I32(190125);
            b.U8(4).U8(1).U8(1).U8(1).U8(1);
            b.I32(100).U8(0).U8(2).U8(2).U8(0);
            return b.ToArray();
        }
    }
}
