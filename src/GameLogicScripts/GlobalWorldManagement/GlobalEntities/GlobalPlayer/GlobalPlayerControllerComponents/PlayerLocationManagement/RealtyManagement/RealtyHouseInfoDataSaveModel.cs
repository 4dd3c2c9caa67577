/*
 * Plain container for a house's persisted pricing state, read from and written to a JSON object
 * with the same four keys in both directions.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class RealtyHouseInfoDataSaveModel
    {
        public bool NewHouse;

        public int CurrentCost;

        public int StartDirtCount;
        public int StartGarbageCount;

        public RealtyHouseInfoDataSaveModel()
        {
        }

        public RealtyHouseInfoDataSaveModel(JSONObject saveJson)
        {
            // Missing fields read as false or 0; zero start counts make the dirt coefficient 0,
            // and a missing new_house flag means the baseline is not taken again.
            NewHouse = MyJsonHelper.GetBoolField(saveJson, "new_house", false);
            CurrentCost = MyJsonHelper.GetIntField(saveJson, "current_cost", 0);
            StartDirtCount = MyJsonHelper.GetIntField(saveJson, "start_dirt_count", 0);
            StartGarbageCount = MyJsonHelper.GetIntField(saveJson, "start_garbage_count", 0);
        }

        public JSONObject GetSerializedJson()
        {
            var savingJson = new JSONObject();

            savingJson.AddField("new_house", NewHouse);
            savingJson.AddField("current_cost", CurrentCost);

            savingJson.AddField("start_dirt_count", StartDirtCount);
            savingJson.AddField("start_garbage_count", StartGarbageCount);

            return savingJson;
        }
    }
}
