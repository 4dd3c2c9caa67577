/*
 * Boots from a fresh save folder and checks that every ReferencesNames entry resolves to a
 * non-empty reference and that settings are stored under "SavedGameSettings". It then shows that a
 * changed sensitivity survives a second GameBoot.Start.
 */
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_LoadsReferencesPathsAndSettings()
        {
            GameBoot.NewSaveFolder();
            var game = GameBoot.Start();

            foreach (ReferencesNames name in System.Enum.GetValues(typeof(ReferencesNames)))
                Assert.False(string.IsNullOrEmpty(ReferencesManager.Instance.GetReference(name)), name.ToString());
            var settings = game.DataManager.ResourcesManager.SettingsManager;
            Assert.True(PlayerPrefs.HasKey("SavedGameSettings"));

            settings.CurrentPreset.ControlSensivity = 0.8f;
            // The save has to happen before the restart; the second Start must read 0.8 back from
            // storage.
            settings.SaveSettings();
            game = GameBoot.Start();
            Assert.Equal(0.8f, game.DataManager.ResourcesManager.SettingsManager.CurrentPreset.ControlSensivity);
        }
    }
}
