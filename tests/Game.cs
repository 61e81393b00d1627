using System;
using System.IO;
using System.Linq;
using LorleVan;
using UnityEngine;
using UnityGameFramework.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorleVan.Tests
{
    /// <summary>
    /// Starts the game as the host does: the launcher on the stand-ins, in a new save folder (or the given one).
    /// </summary>
    public static class Game
    {
        public static string Start(string saveFolder = null)
        {
            // A new process: the engine's scene and the game's statics start over.
            Engine.Reset();
            AndroidActivity.Paid = false;
            Global.GameStartEventSent = false;
            BurgerUtility.AdEarning = BurgerUtility.CoinTimes = BurgerUtility.LobbyFactor = 1;
            saveFolder ??= Path.Combine(Path.GetTempPath(), "burger-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
            GameEntry.CreateLauncher();
            Engine.Run(1f);
            return saveFolder;
        }

        public static T Form<T>(UIFormId id) where T : UGuiForm
        {
            return GameEntry.UI.GetUIForm(UIExtension.GetUIFormAssetName(id))?.Logic as T;
        }

        /// <summary>The component on the scene object whose path ends with that path, active or not.</summary>
        public static T Find<T>(string path) where T : Component
        {
            return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<T>(true))
                .First(c => ("/" + Program.PathOf(c.transform)).EndsWith("/" + path));
        }

        public static void Tap(string path)
        {
            Assert.True(Program.Tap(path), "no active button at " + path);
        }
    }
}
