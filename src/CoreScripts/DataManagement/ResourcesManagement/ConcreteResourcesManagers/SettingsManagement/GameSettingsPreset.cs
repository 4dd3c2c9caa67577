/*
 * Holds user-facing settings built from a JSON object and writes them back under the same keys, so
 * GetSerializedJson output can be passed to the constructor to rebuild an equal preset. Graphics
 * values are handled by a nested GraphicSettingsPreset.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.SettingsManagement
{
    public class GameSettingsPreset
    {
        /// <summary>
        /// Used when control_sensivity is missing from the JSON.
        /// </summary>
        private static float _defaultControlSensivity = 0.5f;

        public float ControlSensivity;

        public bool MuteMusic;

        public bool MuteSounds;

        public bool DisableVibrate;

        public bool UseGroundplacedRigidbody;

        public bool AutoAimEnabled;

        public GraphicSettingsPreset GraphicsSettings;

        public string CurrentLanguage;

        public GameSettingsPreset(JSONObject presetJson, string language = "")
        {
            ControlSensivity = MyJsonHelper.GetFloatField(presetJson, "control_sensivity", _defaultControlSensivity);
            GraphicsSettings = new GraphicSettingsPreset(presetJson["graphics_settings"]);
            // A non-empty language argument overrides the JSON's CurrentLanguage, which itself
            // defaults to English. SettingsManager passes the detected system language this way,
            // replacing whatever the default preset names.
            CurrentLanguage = !string.IsNullOrEmpty(language) ? language : MyJsonHelper.GetStringField(presetJson, "CurrentLanguage", "English");

            MuteMusic = MyJsonHelper.GetBoolField(presetJson, "mute_music", false);
            MuteSounds = MyJsonHelper.GetBoolField(presetJson, "mute_sounds", false);
            DisableVibrate = MyJsonHelper.GetBoolField(presetJson, "disable_vibrate", false);
            UseGroundplacedRigidbody = MyJsonHelper.GetBoolField(presetJson, "use_rigidbody_groundplaced", false);

            AutoAimEnabled = MyJsonHelper.GetBoolField(presetJson, "auto_aim_mode", false);
        }

        #region Serialization

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("control_sensivity", ControlSensivity);
            json.AddField("graphics_settings", GraphicsSettings.GetSerializedJson());
            json.AddField("CurrentLanguage", CurrentLanguage);
            json.AddField("mute_music", MuteMusic);
            json.AddField("mute_sounds", MuteSounds);
            json.AddField("disable_vibrate", DisableVibrate);
            json.AddField("use_rigidbody_groundplaced", UseGroundplacedRigidbody);
            json.AddField("auto_aim_mode", AutoAimEnabled);

            return json;
        }

        #endregion
    }
}
