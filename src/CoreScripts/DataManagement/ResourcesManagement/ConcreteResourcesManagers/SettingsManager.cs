/*
 * Owns the active GameSettingsPreset for the session. It restores the preset from PlayerPrefs or
 * falls back to the android_default preset from the references, persists changes, and pushes the
 * values into Unity quality, screen, sound and player systems. Callers change CurrentPreset and
 * then call SaveSettings to persist it and apply any language change. ApplySettingsInGameLevel is
 * called once a level and player exist. Localization.language is kept in step with the preset's
 * language.
 */
using System;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.SettingsManagement;
using CoreScripts.DisplayManagement;
using GameLogicScripts.GameVisualManagement.LodSystem;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView;
using UnityEngine;

namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers
{
    public class SettingsManager
    {
        /// <summary>
        /// Cycle order for the next and previous language selectors, which wrap at both ends.
        /// </summary>
        private readonly List<string> _languageKeyList = new List<string>
        {
            "English",
            "Russian",
            "Italian",
            "German",
            "French",
            "Spanish",
            "Portuguese",
            "Turkish",
            "Polish",
            "Indonesian",
            "Thai",
            "Korean",
            "Japanese"
        };

        /// <summary>
        /// Screen resolution captured on the first graphics apply, so every later half-resolution
        /// apply is computed from the native size, not from an already halved one.
        /// </summary>
        private Resolution? _nativeResolution;
        private const string SAVED_SETTINGS_KEY = "SavedGameSettings";

        public GameSettingsPreset CurrentPreset { get; set; }

        public SettingsManager(ReferencesManager referenceManager)
        {           
            if (PlayerPrefs.HasKey(SAVED_SETTINGS_KEY))
            {
                var savedJson = PlayerPrefs.GetString(SAVED_SETTINGS_KEY);
                var settingsJsonDict = new JSONObject(savedJson);
                // Saved data without graphics_settings is replaced by the default preset with the
                // system language; that replacement is not written back until SaveSettings runs.
                if (settingsJsonDict.HasField("graphics_settings"))
                    CurrentPreset = new GameSettingsPreset(settingsJsonDict);
                else
                {
                    string dataRef = referenceManager.GetReference(ReferencesNames.GameSettingsPresets);
                    JSONObject refDic = new JSONObject(dataRef);
                    CurrentPreset = new GameSettingsPreset(refDic["android_default"], GetSystemLanguage());
                }

                Localization.language = CurrentPreset.CurrentLanguage;
            }
            else
            {
                string dataRef = referenceManager.GetReference(ReferencesNames.GameSettingsPresets);
                JSONObject refDic = new JSONObject(dataRef);
                CurrentPreset = new GameSettingsPreset(refDic["android_default"], GetSystemLanguage());
                
                // Set before SaveSettings so its language comparison finds no change, and no UI
                // reactivation event is published during startup.
                Localization.language = CurrentPreset.CurrentLanguage;

                SaveSettings();
            }
        }

        public void SaveSettings()
        {
            var json = CurrentPreset.GetSerializedJson();
            PlayerPrefs.SetString(SAVED_SETTINGS_KEY, json.ToString());
            PlayerPrefs.Save();

            // Only a changed language publishes ReactivatePdaUi, and only after the new language
            // is assigned, so listeners already see it.
            if (Localization.language != CurrentPreset.CurrentLanguage)
            {
                Localization.language = CurrentPreset.CurrentLanguage;
                EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "ReactivatePdaUi"));
            }
        }

        public string GetCurrentLanguage()
        {
            return CurrentPreset.CurrentLanguage;
        }

        /// <summary>
        /// Example: from Japanese, the last entry at index 12, the index becomes 13 and wraps to 0,
        /// English. A language not in the list gives IndexOf -1, so the result is also English.
        /// Nothing is saved here; call SaveSettings to persist and apply.
        /// </summary>
        public string SetAndReturnNextLanguage()
        {
            int index = _languageKeyList.IndexOf(CurrentPreset.CurrentLanguage) + 1;
            if (index >= _languageKeyList.Count)
                index = 0;
            CurrentPreset.CurrentLanguage = _languageKeyList[index];
            return CurrentPreset.CurrentLanguage;
        }

        /// <summary>
        /// A language missing from the list gives -2, which wraps to the last entry, Japanese.
        /// </summary>
        public string SetAndReturnPrevLanguage()
        {
            int index = _languageKeyList.IndexOf(CurrentPreset.CurrentLanguage) - 1;
            if (index < 0)
                index = _languageKeyList.Count - 1;
            CurrentPreset.CurrentLanguage = _languageKeyList[index];
            return CurrentPreset.CurrentLanguage;
        }

        /// <summary>
        /// Maps the device language to one of the list names; any language not listed becomes
        /// English.
        /// </summary>
        public static string GetSystemLanguage()
        {
            string language = "English";
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    language = "Russian";
                    break;
                case SystemLanguage.English:
                    language = "English";
                    break;
                case SystemLanguage.Italian:
                    language = "Italian";
                    break;
                case SystemLanguage.German:
                    language = "German";
                    break;
                case SystemLanguage.French:
                    language = "French";
                    break;
                case SystemLanguage.Spanish:
                    language = "Spanish";
                    break;
                case SystemLanguage.Portuguese:
                    language = "Portuguese";
                    break;
                case SystemLanguage.Polish:
                    language = "Polish";
                    break;
                case SystemLanguage.Turkish:
                    language = "Turkish";
                    break;
                case SystemLanguage.Indonesian:
                    language = "Indonesian";
                    break;
                case SystemLanguage.Thai:
                    language = "Thai";
                    break;
                case SystemLanguage.Korean:
                    language = "Korean";
                    break;
                case SystemLanguage.Japanese:
                    language = "Japanese";
                    break;
                default:
                    language = "English";
                    break;
            }
            return language;
        }

        /// <summary>
        /// Requires the LevelManager and GameManager instances. Each sound volume is either fully
        /// muted (0) or full (1).
        /// </summary>
        public void ApplySettingsInGameLevel()
        {
            PlayerViewController player = LevelManager.Instance.GameplayManager.Player;
            ApplyGraphicsSettings(player);
            GameManager.Instance.SoundManager.SetCommonFxVolume(CurrentPreset.MuteSounds ? 0 : 1);
            GameManager.Instance.SoundManager.SetCommonMusicVolume(CurrentPreset.MuteMusic ? 0 : 1);
        }

        private void ApplyGraphicsSettings(PlayerViewController player = null)
        {
            GraphicSettingsPreset presetToApply = CurrentPreset.GraphicsSettings;
            QualitySettings.shadows = presetToApply.Shadows;
            QualitySettings.shadowProjection = presetToApply.ShadowProjection;
            QualitySettings.shadowDistance = presetToApply.ShadowDistance;
            QualitySettings.shadowResolution = presetToApply.ShadowResolution;
            QualitySettings.shadowNearPlaneOffset = presetToApply.ShadowNearPlaneOffset;
            QualitySettings.shadowCascades = presetToApply.ShadowCascades;
            QualitySettings.masterTextureLimit = presetToApply.MasterTextureLimit;

            // With the limit enabled the cap is 30 frames per second; with it disabled the cap is
            // 60.
            if (!presetToApply.UseFpsLimit)
                Application.targetFrameRate = 60;
            else Application.targetFrameRate = 30;

            if (!_nativeResolution.HasValue)
                _nativeResolution = Screen.currentResolution;

            int height;
            // Example: a native 1920x1080 becomes 960x540 when full resolution is off, and the
            // height passed to DisplayManager follows the chosen size.
            if (!presetToApply.UseFullScreenRes)
            {
                Screen.SetResolution((_nativeResolution.Value.width/2), (_nativeResolution.Value.height/2), true);
                height = _nativeResolution.Value.height/2;
            }
            else
            {
                Screen.SetResolution((_nativeResolution.Value.width), (_nativeResolution.Value.height), true);
                height = _nativeResolution.Value.height;
            }
            DisplayManager.Instance.UpdateUiPixelSizeAdjustement(height);
            var grassController = UnityEngine.Object.FindObjectOfType<GrassController>();
            // Grass is on only when GrassAmount is 1; any other value turns it off.
            if (grassController != null)
                grassController.EnableGrass(presetToApply.GrassAmount == 1);

            // Without a player, camera rendering mode and look sensitivity are left unchanged.
            if (player != null)
            {
                player.PlayerCameraFxController.SetRenderingMode(presetToApply.UseDeferredRendering);
                player.PlayerMovementController.SensivityMult = CurrentPreset.ControlSensivity;
            }
        }

    }
}
