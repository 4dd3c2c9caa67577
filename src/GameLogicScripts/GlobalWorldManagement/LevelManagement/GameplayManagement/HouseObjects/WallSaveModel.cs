/*
 * Holds a wall's saved state and converts it to and from JSON under the keys wall_unique_id and
 * surface.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects {
    public class WallSaveModel {
        public string UniqueId;
        public InteractiveSurfaceSaveModel InteractiveSurfaceSaveModel;

        /// <summary>
        /// A missing id becomes an empty string, and a missing surface key leaves
        /// InteractiveSurfaceSaveModel null.
        /// </summary>
        public WallSaveModel(JSONObject data = null) {
            if (data != null) {
                UniqueId = MyJsonHelper.GetStringField(data, "wall_unique_id", string.Empty);
                if (data.HasField("surface")) {
                    InteractiveSurfaceSaveModel = new InteractiveSurfaceSaveModel(data["surface"]);
                }
            }
        }

        public JSONObject GetSerializedJson() {
            var out_data = new JSONObject();
            out_data.AddField("wall_unique_id", UniqueId);
            // Reads the surface model, so it must be set before saving, as
            // WallController.GetSaveModel does.
            out_data.AddField("surface", InteractiveSurfaceSaveModel.GetSerializedJson());
            return out_data;
        }
    }
}
