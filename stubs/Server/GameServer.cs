// Stand-in for the game server (TCP): frames are a 2-byte big-endian body length then the body,
// as in the client's Logics/Gates/Sender.cs and Recver.cs. Plain stand-in rules, not the real game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetMsg;
using NetWorkMsg;

namespace Server {
    internal class GameServer {
        private class Role {
            public ulong PlayerId;
            public string Name;
            public Sex Sex;
            public int GuideSteps;
        }

        private class Link {
            public Socket Socket;
            public string Account;
            /// <summary>Logged in with a role, so pushes reach it.</summary>
            public bool Playing;
        }

        private readonly Servers _servers;
        private readonly List<Link> _links = new List<Link>();
        private readonly Dictionary<string, Role> _roles = new Dictionary<string, Role>();
        private TcpListener _listener;

        public int Port { get; private set; }

        public GameServer(Servers servers) {
            _servers = servers;
            Port = servers.Settings.GamePort;
        }

        public void Start() {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint) _listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "game-accept" }.Start();
        }

        public void Stop() {
            _listener?.Stop();
            lock (_links) {
                foreach (Link l in _links) {
                    l.Socket.Close();
                }
                _links.Clear();
            }
        }

        public int PushAll(object msg) {
            List<Link> targets;
            lock (_links) {
                targets = _links.Where(l => l.Playing).ToList();
            }
            foreach (Link l in targets) {
                Send(l, msg);
            }
            return targets.Count;
        }

        private void Accept() {
            while (true) {
                Socket s;
                try {
                    s = _listener.AcceptSocket();
                } catch (Exception) {
                    return;
                }
                var link = new Link { Socket = s };
                lock (_links) {
                    _links.Add(link);
                }
                new Thread(() => Serve(link)) { IsBackground = true, Name = "game-link" }.Start();
            }
        }

        private void Serve(Link link) {
            var head = new byte[2];
            try {
                while (ReadAll(link.Socket, head)) {
                    var body = new byte[head[0] << 8 | head[1]];
                    if (!ReadAll(link.Socket, body)) {
                        break;
                    }
                    Handle(link, new MemoryStream(body));
                }
            } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
            } catch (Exception e) {
                _servers.Write("game error: " + e);
            }
            lock (_links) {
                _links.Remove(link);
            }
            link.Socket.Close();
        }

        private static bool ReadAll(Socket s, byte[] buffer) {
            for (int got = 0; got < buffer.Length;) {
                int n = s.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
                if (n == 0) {
                    return false;
                }
                got += n;
            }
            return true;
        }

        private void Handle(Link link, MemoryStream body) {
            uint id = UnPackAuxiliary.ReadId(body);
            if (!Messages.Requests.TryGetValue(id, out Type q)) {
                _servers.Write("<- unknown request id " + id);
                return;
            }
            _servers.Write("<- " + q.Name);
            switch (q.Name) {
                case nameof(HeartQ):
                    var heart = (HeartP) _servers.FromTemplate(typeof(HeartP));
                    heart.TimeStamp = (uint) DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    Send(link, heart);
                    break;
                case nameof(LoginQ):
                    UnPackAuxiliary.Read(body, out string account);
                    UnPackAuxiliary.Read(body, out uint time);
                    UnPackAuxiliary.Read(body, out string token);
                    Login(link, account, token);
                    break;
                case nameof(CreateQ):
                    UnPackAuxiliary.Read(body, out string who);
                    UnPackAuxiliary.Read(body, out string name);
                    UnPackAuxiliary.Read(body, out uint sex);
                    Create(link, who, name, (Sex) sex);
                    break;
                case nameof(UpgradeGuideQ):
                    lock (_roles) {
                        if (link.Account != null && _roles.TryGetValue(link.Account, out var stepping)) stepping.GuideSteps++;
                    }
                    break;
                case nameof(UnLoginQ):
                    _servers.Write("UnLoginQ from " + link.Account);
                    link.Account = null;
                    link.Playing = false;
                    break;
                default:
                    if (Messages.ReplyIds.TryGetValue(q, out uint reply) && reply < Messages.Routes.Count) {
                        Send(link, _servers.FromTemplate(Messages.Routes[(int) reply]));
                    }
                    break;
            }
        }

        private void Login(Link link, string account, string token) {
            string owner;
            lock (_servers.Tokens) {
                _servers.Tokens.TryGetValue(token ?? "", out owner);
            }
            Role role;
            lock (_roles) {
                _roles.TryGetValue(account, out role);
            }
            var p = (LoginP) _servers.FromTemplate(typeof(LoginP));
            p.Result = owner != account ? LoginResult.InvalidToken : role == null ? LoginResult.NotExists : LoginResult.Success;
            if (p.Result != LoginResult.InvalidToken) {
                Bind(link, account);
            }
            Send(link, p);
            if (p.Result == LoginResult.Success) {
                SendLoginInfo(link, role);
            }
        }

        private void Create(Link link, string account, string name, Sex sex) {
            var p = (CreateP) _servers.FromTemplate(typeof(CreateP));
            Role role;
            lock (_roles) {
                if (_roles.ContainsKey(account)) {
                    role = null;
                    p.Result = CreateResult.Again;
                    p.PlayerId = _roles[account].PlayerId;
                } else {
                    role = new Role { PlayerId = PlayerIdOf(account), Name = name, Sex = sex };
                    _roles[account] = role;
                    p.Result = CreateResult.Succ;
                    p.PlayerId = role.PlayerId;
                }
            }
            Bind(link, account);
            Send(link, p);
            if (role != null) {
                SendLoginInfo(link, role);
            }
        }

        /// <summary>Marks the link as logged in; an older link of the same account is kicked.</summary>
        private void Bind(Link link, string account) {
            List<Link> old;
            lock (_links) {
                old = _links.Where(l => l != link && l.Account == account).ToList();
                link.Account = account;
                link.Playing = false;
            }
            foreach (Link l in old) {
                Send(l, new KickByReloginP());
                l.Account = null;
                l.Playing = false;
            }
        }

        private void SendLoginInfo(Link link, Role role) {
            link.Playing = true;
            var info = (LoginInfoP) _servers.FromTemplate(typeof(LoginInfoP));
            info.PlayerId = role.PlayerId;
            info.Name = role.Name;
            info.Sex = role.Sex;
            info.GuideProcess += role.GuideSteps;
            Send(link, info);
        }

        /// <summary>A stable id per account (FNV-1a of its UTF-8 bytes), the same on every run.</summary>
        private static ulong PlayerIdOf(string account) {
            uint h = 2166136261;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(account)) {
                h = (h ^ b) * 16777619;
            }
            return 100000UL + h;
        }

        private void Send(Link link, object msg) {
            byte[] body = Messages.Pack(msg);
            if (body.Length > 0xffff) {
                _servers.Write("-> " + msg.GetType().Name + " dropped: body over 65535 bytes");
                return;
            }
            var frame = new byte[body.Length + 2];
            frame[0] = (byte) (body.Length >> 8);
            frame[1] = (byte) body.Length;
            body.CopyTo(frame, 2);
            try {
                lock (link) {
                    link.Socket.Send(frame);
                }
                _servers.Write("-> " + msg.GetType().Name);
            } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
                _servers.Write("-> " + msg.GetType().Name + " failed: " + e.Message);
            }
        }
    }
}
