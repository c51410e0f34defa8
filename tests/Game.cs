using System;
using System.IO;
using Melsatra;
using Melsatra.Data;
using IXNETEC.Services;
using UnityEngine;

namespace IXNETEC.Tests
{
    /// <summary>
    /// One game as the player program runs it: the first scene loaded on a fresh save in a
    /// temporary folder, frames run, buttons clicked by name.
    /// </summary>
    public class Game : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "ixnetec-" + Guid.NewGuid().ToString("N"));

        public Game(bool newGameNamed = true)
        {
            Start();
            if (newGameNamed) User.InitGame("Tester", 1);
        }

        public UserService User => SC.Resolve<UserService>();

        public void Start()
        {
            Engine.Reset();
            SC.Clear();
            Host.Start(DataDir);
        }

        /// <summary>Leaves (the game saves as a phone pauses it) and opens the same save again.</summary>
        public void Restart()
        {
            Host.Stop();
            SC.Resolve<TTBSQLiteDatabaseService>().Connection.Close();
            Start();
        }

        public void Wait(float seconds) => Engine.Run(seconds);

        public void Click(string objectName, string method, string arg = null) => Host.Click(objectName, method, arg);

        public string Screen() => Host.Command("screen");

        public void Dispose()
        {
            SC.Resolve<TTBSQLiteDatabaseService>().Connection.Close();
            Engine.Reset();
            Directory.Delete(DataDir, true);
        }
    }
}
