// The start: does the Unity player's part. It sets the data folder, calls the game's
// [RuntimeInitializeOnLoadMethod] methods, opens the first scene and runs frames, reading the
// console commands of PlayerConsole on stdin until quit.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UnityPlayer {
    public static class Program {
        // Settings: --data DIR (or GAME_DATA), the data folder, default ./data; --update URL (or
        // GAME_UPDATE_URL), the update service, default the one in FirstScene.json; --camera FILE
        // (or GAME_CAMERA), the picture the device camera sees.
        public static void Main(string[] args) {
            WebCamTexture.ImageFile = Setting(args, "--camera", "GAME_CAMERA");
            var data = Setting(args, "--data", "GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
            Start(data, Setting(args, "--update", "GAME_UPDATE_URL"));
            var lines = new BlockingCollection<string>();
            new Thread(() => {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) {IsBackground = true}.Start();
            while (!PlayerLoop.IsQuitting) {
                PlayerLoop.RunUntil(() => lines.Count > 0, float.MaxValue);
                if (!lines.TryTake(out var command)) continue;
                try {
                    Console.Write(PlayerConsole.Execute(command));
                }
                catch (ArgumentException e) {
                    Console.WriteLine(e.Message);
                }
            }
        }

        public static void Start(string dataFolder, string updateUrl) {
            Boot(dataFolder);
            var scene = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FirstScene.json")));
            if (updateUrl != null) scene.SelectToken("roots[0].components['UI.Login.CheckUpdate']")["CheckServerUrl"] = updateUrl;
            PlayerLoop.OpenFirstScene("FirstScene", scene);
        }

        // The player before its first scene: the data folder, the main thread, the game's
        // [RuntimeInitializeOnLoadMethod] methods.
        public static void Boot(string dataFolder) {
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            PlayerLoop.Initialize();
            var game = typeof(Logics.Logic).Assembly;
            foreach (var method in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                method.Invoke(null, null);
        }

        static string Setting(string[] args, string flag, string variable) {
            var i = Array.IndexOf(args, flag);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable);
        }
    }
}
