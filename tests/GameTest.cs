using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test: a fresh data folder, a reset engine, the host's scenes, booted to the main menu.
    /// Console output (the stand-ins' printed lines) is captured in Out.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Out = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        protected GameTest()
        {
            Directory.CreateDirectory(Folder);
            Console.SetOut(Out);
            StoreStandIn.PaysForTests = false;
            Boot();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            StoreStandIn.PaysForTests = false;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        /// <summary>Starts the game (again) on the same data folder, as a relaunch does.</summary>
        protected void Boot()
        {
            EngineHost.Reset(Folder);
            Example.Game.Register();
            SceneManager.LoadScene(0);
            EngineHost.Step();
            Assert.True(RunUntil(() => Scene == "MainMenu" && Top is MainMenu, 5f), "main menu not reached");
        }

        protected static GameManager GM => GameManager.Instance;
        protected static string Scene => SceneManager.GetActiveScene().name;
        protected static T Win<T>() where T : Window => UIManager.Instance.GetWindow<T>();
        protected static GameEngine Engine => UnityEngine.Object.FindObjectOfType<GameEngine>();

        protected static Window Top
        {
            get
            {
                var list = (List<Window>)typeof(UIManager).GetField("_openedWindows", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(UIManager.Instance);
                return list.Count == 0 ? null : list[list.Count - 1];
            }
        }

        /// <summary>A typed command, exactly as the host runs it.</summary>
        protected static void Cmd(string line) => Program.Execute(line.Split(' '));

        protected static string Label(Component window, string name) =>
            window.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == name).text;

        protected static void Run(float seconds) => EngineHost.Run(seconds);

        protected static bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0f; t < seconds; t += 1f / 60f)
            {
                EngineHost.Step();
                if (done()) return true;
            }
            return false;
        }

        protected int Count(string text) =>
            Out.ToString().Split('\n').Count(l => l.TrimEnd('\r') == text);

        /// <summary>
        /// Main menu → world → level through the buttons; the level (and world) is unlocked in the save
        /// first when asked. Returns when the world scene has loaded and its running starts in 0.517 s.
        /// </summary>
        protected static void PlayLevel(GameScenes world, int level, bool unlock = false)
        {
            if (unlock)
            {
                GM.SaveData[world].Locked = false;
                GM.SaveData[world].Levels[level].Locked = false;
            }
            Cmd("press Play");
            Cmd("press " + world);
            Cmd("press Level" + (level + 1));
            Assert.True(RunUntil(() => Scene == world.ToString() && Engine != null && Top is HUDMenu, 10f), "level not loaded");
        }

        /// <summary>
        /// Waits for the player's next run to start, then taps that many seconds later (no tap: null).
        /// </summary>
        protected static void Attempt(float? tapAfter)
        {
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            RunUntil(() => !player.IsRunning, 10f);
            Assert.True(RunUntil(() => player.IsRunning, 10f), "the run does not start");
            if (tapAfter == null) return;
            Run(tapAfter.Value);
            Cmd("tap");
        }

        protected static WorldSaveData Saved(GameScenes world) =>
            ResourcesUtility.LoadDataFromBson<WorldSaveData>(world.ToString(), "dat");

        protected static PlayerData SavedPlayer() => ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat");
    }
}
