using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Example;
using Ralleno.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A start of the program as a test sees it: the server stand-in in-process on a free port, the player's own
    /// persistentDataPath, the example's scene builders, then Login.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public GameServer.Server Server { get; }
        public string DataPath { get; }

        public GameSession(GameServer.Server server = null, string dataPath = null)
        {
            DataPath = dataPath ?? Directory.CreateTempSubdirectory("player-").FullName;
            Environment.SetEnvironmentVariable(Application.PersistentDataPathSetting, DataPath);
            Server = server ?? GameServer.Server.Start();
            Environment.SetEnvironmentVariable(UrlManager.ServerSetting, Server.Url);
            NewStart();
        }

        /// <summary>The program starts again (same player data, same server): nothing of the last run is left in memory.</summary>
        public void NewStart()
        {
            Player.Reset();
            ResetStatics();
            Example.Scenes.Register();
            Player.LoadSceneNow(Example.Scenes.First);
        }

        /// <summary>Runs frames until the scene is loaded and nothing is pending.</summary>
        public void RunUntilScene(string scene)
        {
            Assert.True(Player.RunUntil(() => Player.ActiveScene == scene && !Player.Busy), "scene " + scene + " did not load; now " + Player.ActiveScene + "\n" + string.Join("\n", Debug.Lines.Skip(Math.Max(0, Debug.Lines.Count - 15))));
            Player.Settle();
        }

        public void Click(string name)
        {
            Assert.True(Host.Click(name), "no active object " + name);
            Player.Settle();
        }

        public GameObject Find(string name) { return Host.Find(name); }

        public string Screen { get { return Host.Screen(); } }

        public GameServer.Player ServerPlayer { get { return Server.Players.All.Values.Single(); } }

        static List<(FieldInfo field, object value)> _statics;

        /// <summary>The game's static fields as a new process starts them: each class's initial values, taken once.</summary>
        static void ResetStatics()
        {
            if (_statics == null)
            {
                _statics = new List<(FieldInfo, object)>();
                foreach (var type in typeof(AssetBundleManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsLiteral && !field.IsInitOnly) _statics.Add((field, Copy(field.GetValue(null))));
                }
            }
            foreach (var (field, value) in _statics) field.SetValue(null, Copy(value));
        }

        static object Copy(object value)
        {
            if (value is System.Collections.ICollection && value.GetType().IsGenericType)
                return Activator.CreateInstance(value.GetType(), value);
            if (value is UnityEngine.Events.UnityEventBase)
                return Activator.CreateInstance(value.GetType());
            return value;
        }

        public void Dispose()
        {
            Player.Reset();
            Server.Stop();
            Environment.SetEnvironmentVariable(UrlManager.ServerSetting, null);
        }
    }
}
