/*
 * Holds one sprite-catalogue entry read from JSON: the sprite's name and the name of its atlas,
 * with string.Empty passed as each field's default.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace CoreScripts.DisplayManagement.UiManagement.SpiteAtlasManagement
{
    public class SpriteData
    {
        public SpriteData(JSONObject json)
        {
            SpriteName = MyJsonHelper.GetStringField(json, "sprite_name", string.Empty);
            AtlasName = MyJsonHelper.GetStringField(json, "atlas_name", string.Empty);
        }

        public string SpriteName { get; set; }
        public string AtlasName { get; set; }
    }
}
