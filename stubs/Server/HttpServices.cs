// Stand-in for the game's HTTP servers: the update service (/check, /asset, /uploadLogger) and
// the sign-in service (/talverex/create, /talverex/login), sharing one listener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Auxiliary.Algorithm;
using Config.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server {
    internal class HttpServices {
        private readonly Servers _servers;
        private readonly Dictionary<string, string> _accounts = new Dictionary<string, string>();
        private HttpListener _listener;

        public int Port { get; private set; }

        public HttpServices(Servers servers) {
            _servers = servers;
            Port = servers.Settings.HttpPort;
        }

        public void Start() {
            if (Port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            _listener.Prefixes.Add(string.Format("http://localhost:{0}/", Port));
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop() {
            try {
                _listener?.Close();
            } catch (ObjectDisposedException) {
            }
        }

        private async Task Loop() {
            while (_listener.IsListening) {
                HttpListenerContext ctx;
                try {
                    ctx = await _listener.GetContextAsync();
                } catch (Exception) {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx) {
            HttpListenerResponse res = ctx.Response;
            try {
                string raw = ctx.Request.RawUrl.Split('?')[0];
                string[] seg = raw.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                string method = ctx.Request.HttpMethod;
                if (method == "GET" && seg.Length == 2 && seg[0] == "check") {
                    Send(res, 200, CheckInfo());
                } else if (method == "GET" && seg.Length >= 4 && seg[0] == "asset") {
                    ServeAsset(res, seg.Skip(2).ToArray());
                } else if (method == "POST" && seg.Length == 1 && seg[0] == "uploadLogger") {
                    Upload(ctx.Request);
                    Send(res, 200, "");
                } else if (method == "GET" && seg.Length == 6 && seg[0] == "talverex" && seg[1] == "create" && seg[2] == "uuid" && seg[4] == "pw") {
                    Send(res, 200, Create(seg[3], seg[5]));
                } else if (method == "GET" && seg.Length == 8 && seg[0] == "talverex" && seg[1] == "login" && seg[2] == "uuid" && seg[4] == "time" && seg[6] == "sign") {
                    Send(res, 200, Login(seg[3], seg[5], seg[7]));
                } else {
                    Send(res, 404, "not found");
                }
            } catch (Exception e) {
                _servers.Write("http error: " + e.Message);
                try {
                    Send(res, 500, e.Message);
                } catch (Exception) {
                }
            }
        }

        private static void Send(HttpListenerResponse res, int status, string text) {
            Send(res, status, Encoding.UTF8.GetBytes(text), text.StartsWith("{") ? "application/json" : "text/plain");
        }

        private static void Send(HttpListenerResponse res, int status, byte[] body, string type) {
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        // ---- update service ----

        private string CheckInfo() {
            string root = _servers.Settings.Assets;
            int version = 1;
            string settings = Path.Combine(root, "settings.json");
            if (File.Exists(settings)) {
                version = (int?) JObject.Parse(File.ReadAllText(settings))["Version"] ?? 1;
            }
            var info = new UpdateInfo { Version = version, Mods = new UpdateMod[0] };
            if (Directory.Exists(root)) {
                info.Mods = Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal).Select(d => new UpdateMod {
                    Name = Path.GetFileName(d),
                    Files = Directory.GetFiles(d, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                        .Select(f => new UpdateFile {
                            Name = Path.GetRelativePath(d, f).Replace(Path.DirectorySeparatorChar, '/'),
                            Size = Read(f).Length,
                        }).ToArray(),
                }).ToArray();
            }
            return JsonConvert.SerializeObject(info);
        }

        private void ServeAsset(HttpListenerResponse res, string[] modAndFile) {
            string root = Path.GetFullPath(_servers.Settings.Assets).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, Path.Combine(modAndFile)));
            if (!full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full)) {
                Send(res, 404, "not found");
                return;
            }
            Send(res, 200, Read(full), "application/octet-stream");
        }

        /// <summary>An asset's bytes; cfg_logincfg hands out this service's own sign-in address.</summary>
        private byte[] Read(string file) {
            byte[] body = File.ReadAllBytes(file);
            if (Path.GetFileName(file) != "cfg_logincfg") {
                return body;
            }
            JObject cfg = JObject.Parse(Encoding.UTF8.GetString(body));
            cfg["logincfg"]["AccountUrl"] = string.Format("http://127.0.0.1:{0}", Port);
            return Encoding.UTF8.GetBytes(cfg.ToString());
        }

        private void Upload(HttpListenerRequest req) {
            byte[] body;
            using (var ms = new MemoryStream()) {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = req.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b >= 0) {
                body = FilePart(body, "--" + type.Substring(b + 9).Split(';')[0].Trim('"', ' ')) ?? body;
            }
            string id = req.QueryString["playerId"] ?? "0";
            id = new string(id.Where(char.IsLetterOrDigit).ToArray());
            Directory.CreateDirectory(_servers.Settings.Uploads);
            string path = Path.Combine(_servers.Settings.Uploads, string.Format("{0}-{1:yyyyMMddHHmmss}.html", id, DateTime.Now));
            File.WriteAllBytes(path, body);
            _servers.Write("upload stored " + path);
        }

        /// <summary>The content of the first part of a multipart body, or null.</summary>
        private static byte[] FilePart(byte[] body, string boundary) {
            byte[] mark = Encoding.ASCII.GetBytes(boundary);
            int start = IndexOf(body, mark, 0);
            if (start < 0) {
                return null;
            }
            int head = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (head < 0) {
                return null;
            }
            head += 4;
            int end = IndexOf(body, Encoding.ASCII.GetBytes("\r\n" + boundary), head);
            return end < 0 ? null : body.Skip(head).Take(end - head).ToArray();
        }

        private static int IndexOf(byte[] data, byte[] find, int from) {
            for (int i = from; i <= data.Length - find.Length; i++) {
                if (data.AsSpan(i, find.Length).SequenceEqual(find)) {
                    return i;
                }
            }
            return -1;
        }

        // ---- sign-in service ----

        private string Create(string account, string password) {
            RegisterResult result = RegisterResult.CreateSuccess;
            lock (_accounts) {
                if (_accounts.ContainsKey(account)) {
                    result = RegisterResult.AccountAlreadExists;
                } else {
                    _accounts[account] = password;
                }
            }
            _servers.Write(string.Format("create account {0}: {1}", account, result));
            return JsonConvert.SerializeObject(new RegisterAccountResult { Result = result });
        }

        private string Login(string account, string time, string sign) {
            var result = new LoginAccountResult { Result = LoginResult.Success, ServerList = new ServerInfo[0] };
            string password;
            lock (_accounts) {
                _accounts.TryGetValue(account, out password);
            }
            if (password == null) {
                result.Result = LoginResult.AccountNotExists;
            } else if (sign != Sign(account + time + password)) {
                result.Result = LoginResult.PasswordError;
            } else {
                result.Time = long.TryParse(time, out long t) ? (int) t : 0;
                result.Token = Guid.NewGuid().ToString("N");
                result.ServerList = new[] { new ServerInfo { Id = 1, Ip = "127.0.0.1", Port = (ushort) _servers.GamePort } };
                lock (_servers.Tokens) {
                    _servers.Tokens[result.Token] = account;
                }
            }
            _servers.Write(string.Format("login account {0}: {1}", account, result.Result));
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>As the client's LoginTalveRex.HashCode: url-safe base64 of SHA1 over UTF-8.</summary>
        private static string Sign(string text) {
            return UrlSafeBase64.Encode(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
