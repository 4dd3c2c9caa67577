/*
 * Boots the game on an empty save folder and checks the loader screen. The progress bar fills and
 * hides. The reset-settings and start-new-game buttons pause loading behind a warning, and Cancel
 * or Confirm resumes it. SavedProgress is registered with the common saver to show whether a new
 * game wipes saved components. Each test restarts with GameBoot.Start, and the save folder
 * persists between those restarts.
 */
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LoaderTests
    {
        /// <summary>
        /// A piece of saved progress, saved under its name through the game's save system.
        /// </summary>
        private class SavedProgress : ISavingCommonGameComponent
        {
            /// <summary>
            /// The name under which the common saver stores this component.
            /// </summary>
            public string GetComponentName() => "LoaderTestsProgress";
            public string GetSaveData() => "saved";
            /// <summary>
            /// Always dirty, so each SaveGame writes it.
            /// </summary>
            public bool IsDirty() => true;
            public void SetDirty(bool isDirty) { }
        }

        [Fact]
        public void Loading_ShowsLoaderFillsBarAndHides()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();

            var bar = GameObject.Find("LoadingBar").GetComponent<UiProgressBarController>();
            // The fill seen right after boot, the baseline for the growth check.
            float firstFill = bar.FillSprite.fillAmount;
            EngineHost.RunFrames(15);
            // Fifteen frames in, the fill must have grown by at least 0.1 and not yet passed 0.9.
            Assert.InRange(bar.FillSprite.fillAmount, firstFill + 0.1f, 0.9f);

            int frames = 0;
            float lastFill = 0f;
            // Up to 300 frames; lastFill keeps the fill from the last frame in which the bar still
            // existed.
            while (GameObject.Find("LoadingBar") != null && frames++ < 300)
            {
                lastFill = bar.FillSprite.fillAmount;
                EngineHost.RunFrame();
            }
            Assert.InRange(lastFill, 0.95f, 1f);
            Assert.Null(GameObject.Find("LoadingLabel"));
        }

        [Fact]
        public void ResetSettingsOnLoader_PausesResetsSavesWarnsAndResumes()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();

            UICamera.Click(GameObject.Find("ResetSettingsButton"));
            // The bar is still there after 300 frames, so loading waits on the warning.
            EngineHost.RunFrames(300);
            Assert.NotNull(GameObject.Find("LoadingBar"));
            Assert.Equal("Settings were restored to defaults.", GameObject.Find("WarningText").GetComponent<UILabel>().text);

            UICamera.Click(GameObject.Find("CancelButton"));
            EngineHost.RunFrames(100);
            Assert.Null(GameObject.Find("WarningText"));
            Assert.Null(GameObject.Find("LoadingBar"));

            // The restarted game reads the reset preset back from disk: no grass and full-screen
            // resolution.
            var graphics = GameBoot.Start().DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings;
            Assert.Equal(0, graphics.GrassAmount);
            Assert.True(graphics.UseFullScreenRes);
        }

        [Fact]
        public void StartNewGameOnLoader_CancelResumesConfirmWipesProgress()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            var progress = new SavedProgress();
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(progress);
            // Written to the save folder, which the restart below keeps.
            SaveLoadManager.Instance.SaveGame();

            GameBoot.Start();
            UICamera.Click(GameObject.Find("StartNewGameButton"));
            EngineHost.RunFrames(300);
            Assert.NotNull(GameObject.Find("LoadingBar"));
            Assert.Equal("Start a new game? All saved progress will be deleted.", GameObject.Find("WarningText").GetComponent<UILabel>().text);
            UICamera.Click(GameObject.Find("CancelButton"));
            EngineHost.RunFrames(100);
            Assert.Null(GameObject.Find("LoadingBar"));
            // Cancel leaves the saved component in place.
            Assert.Equal("saved", SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(progress));

            GameBoot.Start();
            UICamera.Click(GameObject.Find("StartNewGameButton"));
            EngineHost.RunFrames(10);
            UICamera.Click(GameObject.Find("ConfirmButton"));
            EngineHost.RunFrames(30);
            // Confirm deletes it, and loading then goes on until the bar hides.
            Assert.Null(SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(progress));
            Assert.NotNull(GameObject.Find("LoadingBar"));
            EngineHost.RunFrames(100);
            Assert.Null(GameObject.Find("LoadingBar"));
        }
    }
}
