using System;
using System.IO;
using Melsatra;
using Melsatra.Data;
using IXNETEC.Business;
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
            if (!newGameNamed) return;
            User.InitGame("Tester", 1);
            User.CheckFinishTutorial(Tutorial.AskForNameDialog);
        }

        /// <summary>A new game started as the player starts it, its tutorial tapped through (it holds back the visitors).</summary>
        public static Game Played()
        {
            var game = new Game(newGameNamed: false);
            game.Click("InitGamePanelView", "OnBtnStartClick", "Tester");
            for (int i = 0; i < 200 && game.User.IsAnyTutorialActive(); i++) game.Click("TutorialListView", "OnNextButtonClick");
            return game;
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
