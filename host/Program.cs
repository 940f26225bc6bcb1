// The start: plays the Unity player's part for the game and no more. It sets the data folder (first argument) and the
// host map, registers the scenes, loads build index 0 and runs the player loop at about 60 frames a second until
// Application.Quit. The stand-in engine prints what the game logs; each line typed on standard input goes to the
// game's SmartConsole on the main loop.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Host
{
    public static class Program
    {
        /// <summary>The player's setup, shared with the tests: data folder, hosts, scenes.</summary>
        public static void Prepare(string persistentDataPath, string versionFolder)
        {
            // As the player loads the scripts' assemblies, so that scenes and prefabs can name their types.
            foreach (var name in new[] { "Assembly-CSharp", "Plugins", "Zenject", "UniRx" }) Assembly.Load(name);
            Player.PersistentDataPath = Path.GetFullPath(persistentDataPath);
            WebHosts.Map["versions.example"] = Path.GetFullPath(versionFolder);
            // The game's error reporter posts with .NET's own web client; a dead local proxy keeps that on this machine.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            Scenes.Register();
        }

        static void Main(string[] args)
        {
            Prepare(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HeroBattle"),
                Path.Combine(Player.ResourcesRoot, "../../stubs/VersionServer"));

            var typed = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) typed.Enqueue(line);
            }) { IsBackground = true }.Start();

            SceneManager.LoadScene(0);
            var frame = TimeSpan.FromSeconds(1.0 / 60);
            var clock = Stopwatch.StartNew();
            for (var next = clock.Elapsed; !Player.HasQuit; next += frame)
            {
                string line;
                while (typed.TryDequeue(out line)) SmartConsole.ExecuteLine(line);
                Player.RunFrame();
                var wait = next + frame - clock.Elapsed;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                else next = clock.Elapsed;
            }
        }
    }
}
