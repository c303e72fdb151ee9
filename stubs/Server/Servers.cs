// Stand-in for the game's servers: settings plus one object owning the HTTP services (update,
// sign-in) and the TCP game server, so tests can run all of them in-process.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Server {
    public class Settings {
        public string Assets = Path.GetFullPath("assets");
        public int HttpPort = 5080;
        public int GamePort = 5090;
        public string Templates = Path.Combine(AppContext.BaseDirectory, "templates.json");
        public string Uploads = Path.GetFullPath("uploads");

        /// <summary>Reads --assets, --http-port, --game-port, --templates and --uploads.</summary>
        public static Settings Parse(string[] args) {
            var s = new Settings();
            for (int i = 0; i + 1 < args.Length; i += 2) {
                string v = args[i + 1];
                switch (args[i]) {
                    case "--assets": s.Assets = Path.GetFullPath(v); break;
                    case "--http-port": s.HttpPort = int.Parse(v); break;
                    case "--game-port": s.GamePort = int.Parse(v); break;
                    case "--templates": s.Templates = Path.GetFullPath(v); break;
                    case "--uploads": s.Uploads = Path.GetFullPath(v); break;
                    default: throw new ArgumentException("unknown flag " + args[i]);
                }
            }
            return s;
        }
    }

    public class Servers {
        public readonly Settings Settings;
        /// <summary>Where log lines go ("&lt;- LoginQ", "-&gt; LoginP", ...); Console by default.</summary>
        public Action<string> Log = Console.WriteLine;

        internal readonly HttpServices Http;
        internal readonly GameServer Game;
        /// <summary>Sign-in tokens handed out, token to account; the game server checks them.</summary>
        internal readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _templates = new Dictionary<string, string>();

        public Servers(Settings settings) {
            Settings = settings ?? new Settings();
            if (File.Exists(Settings.Templates)) {
                foreach (var p in JObject.Parse(File.ReadAllText(Settings.Templates)).Properties()) {
                    SetTemplate(p.Name, p.Value.ToString());
                }
            }
            Http = new HttpServices(this);
            Game = new GameServer(this);
        }

        public int HttpPort => Http.Port;
        public int GamePort => Game.Port;

        public void Start() {
            Game.Start();
            Http.Start();
        }

        public void Stop() {
            Http.Stop();
            Game.Stop();
        }

        /// <summary>Same as the console command "reply PName json": answers use this from now on.</summary>
        public void Reply(string pName, string json) {
            SetTemplate(pName, json);
        }

        /// <summary>Same as "push PName json": sends it now to every logged-in link; returns their count.</summary>
        public int Push(string pName, string json) {
            return Game.PushAll(Messages.Build(RouteType(pName), json));
        }

        /// <summary>A fresh P object from the template kept for its type.</summary>
        public object FromTemplate(Type type) {
            string json;
            lock (_templates) {
                _templates.TryGetValue(type.Name, out json);
            }
            return Messages.Build(type, json);
        }

        internal void Write(string line) {
            Log?.Invoke(line);
        }

        private void SetTemplate(string pName, string json) {
            Messages.Build(RouteType(pName), json);
            lock (_templates) {
                _templates[pName] = json;
            }
        }

        private static Type RouteType(string pName) {
            if (pName == null || !Messages.RouteByName.TryGetValue(pName, out uint id)) {
                throw new ArgumentException("no server message named " + pName);
            }
            return Messages.Routes[(int) id];
        }
    }
}
