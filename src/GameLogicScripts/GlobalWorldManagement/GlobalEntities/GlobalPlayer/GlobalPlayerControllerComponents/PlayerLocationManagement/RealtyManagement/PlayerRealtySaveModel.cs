/*
 * Collects the save models of all houses and the name of the last visited house, and converts them
 * to and from a JSON object with a houses array and a last_visited_house string.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class PlayerRealtySaveModel
    {
        public List<HouseSaveModel> HousesSaveModels
        {
            get;
            set;
        }

        public string LastVisitedHouse
        {
            get;
            set;
        }

        public PlayerRealtySaveModel()
        {
            HousesSaveModels = new List<HouseSaveModel>();
        }

        public PlayerRealtySaveModel(JSONObject json)
        {
            HousesSaveModels = new List<HouseSaveModel>();

            // A missing houses field leaves the list empty, so the controller rebuilds every house
            // from its template.
            if (json.HasField("houses"))
            {
                var housesJson = json["houses"].list;

                foreach (var houseJson in housesJson)
                {
                    var houseSaveModel = new HouseSaveModel(houseJson);

                    // Entries whose template no longer exists are dropped here.
                    if (houseSaveModel.IsReady)
                    {
                        HousesSaveModels.Add(houseSaveModel);
                    }
                }
            }

            // A missing value reads as an empty string.
            LastVisitedHouse = MyJsonHelper.GetStringField(json, "last_visited_house", string.Empty);
        }

        public JSONObject GetSerializedJson()
        {
            var savingJson = new JSONObject();

            var jsonHouses = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var houseSaveModel in HousesSaveModels)
            {
                // Each house writes its own object, in list order.
                jsonHouses.Add(houseSaveModel.GetSerializedJson());
            }

            savingJson.AddField("houses", jsonHouses);
            savingJson.AddField("last_visited_house", LastVisitedHouse);

            return savingJson;
        }
    }
}
