/*
 * Holds one house's saved state (its template, ownership flag and nested info data) and converts
 * it to and from a JSON object that stores the template by its first name. Loading resolves that
 * name against ModelsData.HousesData and sets IsReady only when the template exists, so callers
 * can drop entries whose template is gone.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class HouseSaveModel
    {
        public RealtyHouseTemplate RealtyHouseData;
        public bool PlayerIsOwner;

        public RealtyHouseInfoDataSaveModel InfoDataSaveModel;

        /// <summary>
        /// False after JSON loading when the saved template name is unknown; the other fields then
        /// stay unset, and PlayerRealtySaveModel skips such models.
        /// </summary>
        public bool IsReady;

        public HouseSaveModel()
        {
            InfoDataSaveModel = new RealtyHouseInfoDataSaveModel();
        }

        public HouseSaveModel(JSONObject saveJson)
        {
            var houseTemplateName = MyJsonHelper.GetStringField(saveJson, "house_template_name",
                string.Empty);

            if (ModelsData.HousesData.ContainsKey(houseTemplateName))
            {
                RealtyHouseData = ModelsData.HousesData[houseTemplateName];
                PlayerIsOwner = MyJsonHelper.GetBoolField(saveJson, "player_is_owner", false);
                InfoDataSaveModel = new RealtyHouseInfoDataSaveModel(saveJson["realty_house_info_data"]);
                IsReady = true;
            }
            else
            {
                IsReady = false;
            }
        }

        public JSONObject GetSerializedJson()
        {
            var savingJson = new JSONObject();

            // Writes Names[0], the same name the loading constructor looks up as a HousesData key,
            // so RealtyHouseData must be set before serializing.
            savingJson.AddField("house_template_name", RealtyHouseData.Names[0]);
            savingJson.AddField("player_is_owner", PlayerIsOwner);
            savingJson.AddField("realty_house_info_data", InfoDataSaveModel.GetSerializedJson());

            return savingJson;
        }
    }
}
