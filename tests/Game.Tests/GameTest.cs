// The tests' base: a fresh engine and data folder per test, the app's scenes registered as the player does.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Player;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly Driver D = new Driver();
        protected readonly string DataDir;
        /// <summary>The account server stand-in, once a test starts it.</summary>
        protected AccountServer.Server Server { get; private set; }

        protected GameTest()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Driver.Boot(DataDir);
            ResetAppStatics();
            // The engine's Random is one process-wide state: every test starts from a fresh process's.
            UnityEngine.Random.InitState(12345);
        }

        /// <summary>The app's statics outlive an engine reset: put back what a fresh start has.</summary>
        protected static void ResetAppStatics()
        {
            // SoundManager stays "quitting" once an instance is destroyed, as each engine reset does.
            typeof(SoundManager).GetField("isQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            MCP.isDebug = false;
            MCP.userInfo = null;
            MCP.appTypeVanity = "1";
            SolriVioUtility.lastMenuScreen.Clear();
            GamesScreen.returnPageIndex = -1;
            GameBase.sceneToLoad = null;
            GameGizmoMenu.inGamePauseAction = null;
        }

        /// <summary>Loads a scene the way the player starts on it, and lets it settle.</summary>
        protected void Load(string scene, int frames = 2)
        {
            Engine.LoadNow(scene);
            D.Frames(frames);
        }

        /// <summary>Starts the account server stand-in on a free port over a copy of its accounts file in the test's
        /// folder, and points the app at it; returns the copy's path. Dispose stops it.</summary>
        protected string StartAccountServer()
        {
            string accounts = Path.Combine(DataDir, "accounts.json");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json"), accounts);
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Server = new AccountServer.Server();
            Server.Start(port, accounts);
            PointAt("http://127.0.0.1:" + port + "/");
            return accounts;
        }

        static void PointAt(string url)
        {
            Environment.SetEnvironmentVariable("ACCOUNT_SERVER_URL", url);
            MCP.SetToAppBuild(MCP.AppBuild.Production, false);
        }

        /// <summary>Whether an object is there and active in the hierarchy.</summary>
        protected bool Shown(string path) => D.Find(path) != null && D.Find(path).activeInHierarchy;

        /// <summary>The state of the GameBase shell hosting the game.</summary>
        protected static GameBase.InternalState State() => GameBase.Instance.GetCurrentState();

        /// <summary>Fails on any exception game code threw during the frames so far.</summary>
        protected static void NoErrors()
        {
            if (Engine.Errors.Count > 0) throw new Exception("game code threw: " + Engine.Errors[0]);
        }

        public void Dispose()
        {
            if (Server != null)
            {
                Server.Stop();
                PointAt(null);
            }
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
