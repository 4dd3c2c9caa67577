using System;
using System.IO;
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh engine and an empty save folder.
    /// </summary>
    internal static class GameBoot
    {
        public static string NewSaveFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
            return folder;
        }

        /// <summary>
        /// A restart: the engine forgets every object, and the store its connection, then the Core
        /// scene's object is created again. The save folder stays as it is.
        /// </summary>
        public static GameManager Start(int frames = 1)
        {
            EngineHost.Reset();
            InAppPurchasesController.UnityStoreController = null;
            var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            EngineHost.RunFrames(frames);
            return gameManager;
        }
    }
}
