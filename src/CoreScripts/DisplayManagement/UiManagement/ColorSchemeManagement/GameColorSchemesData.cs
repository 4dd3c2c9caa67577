using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.ColorSchemeManagement
{
    /// <summary>
    /// UI colours by key from GameColorSchemes.json, an object of "#RRGGBB" or "#RRGGBBAA" strings.
    /// </summary>
    public static class GameColorSchemesData
    {
        private static ReferencesManager _source;
        private static JSONObject _colors;

        /// <summary>
        /// White, with an error logged, for a key the data does not have.
        /// </summary>
        public static Color GetColor(string key)
        {
            if (_source != ReferencesManager.Instance)
            {
                _source = ReferencesManager.Instance;
                _colors = new JSONObject(_source.GetReference(ReferencesNames.GameColorSchemes));
            }

            if (!MyJsonHelper.HasField(_colors, key))
            {
                Debug.LogError("Color scheme key not found: " + key);
                return Color.white;
            }

            return MyJsonHelper.GetColorHexField(_colors, key);
        }
    }
}
