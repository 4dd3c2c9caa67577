/*
 * Holds the saved work state (the current job, the offered jobs and the time offers were last
 * generated) and converts it to and from JSON. Loading also accepts an older layout where the
 * current job was a plain template name string. Fields that are null or empty are left out when
 * writing, and the reader treats a missing generation time as null, so the controller generates
 * fresh offers.
 */
using System;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement
{
    public class PlayerWorkSaveModel
    {
        public WorkLocationSaveModel CurrentWorkLocation
        {
            get;
            set;
        }

        public List<WorkLocationSaveModel> AvailableWorkLocations
        {
            get;
            set;
        }

        public DateTime? LastWorkGeneration
        {
            get;
            set;
        }

        public PlayerWorkSaveModel()
        {
            AvailableWorkLocations = new List<WorkLocationSaveModel>();
            LastWorkGeneration = null;
        }

        public PlayerWorkSaveModel(JSONObject json)
        {
            // The older current_work_location string takes precedence; the newer object field is
            // read only when it is absent.
            if (!CheckMigration(json))
            {
                if (MyJsonHelper.HasField(json, "current_work_location_save_data"))
                {
                    CurrentWorkLocation =
                        new WorkLocationSaveModel(MyJsonHelper.GetJsonObjField(json,
                            "current_work_location_save_data"));
                }
            }
        
            // Offers are read the same way in both layouts.
            var availableWorks = MyJsonHelper.GetListJsonObjects(json, "available_work_locations_save_data");

            AvailableWorkLocations = new List<WorkLocationSaveModel>();

            foreach (var availableWorkSaveModelJson in availableWorks)
            {
                AvailableWorkLocations.Add(new WorkLocationSaveModel(availableWorkSaveModelJson));
            }

            if (MyJsonHelper.HasField(json, "last_work_generation_date"))
            {
                // Stored with DateTime.ToBinary and restored with FromBinary, which keeps the UTC
                // kind the controller compares against.
                LastWorkGeneration =
                    DateTime.FromBinary(MyJsonHelper.GetLongField(json, "last_work_generation_date", 0));
            }
            else
            {
                LastWorkGeneration = null;
            }
        }

        public JSONObject GetSerializedJson()
        {
            var saveJson = new JSONObject();

            if (CurrentWorkLocation != null)
            {
                saveJson.AddField("current_work_location_save_data", CurrentWorkLocation.GetSerializedJson());
            }

            // An empty offer list writes no array at all.
            if (AvailableWorkLocations.Count > 0)
            {
                var availableWorks = new JSONObject(JSONObject.Type.ARRAY);

                foreach (var availableWork in AvailableWorkLocations)
                {
                    availableWorks.Add(availableWork.GetSerializedJson());
                }
                
                saveJson.AddField("available_work_locations_save_data", availableWorks);
            }
        
            if (LastWorkGeneration != null)
            {
                saveJson.AddField("last_work_generation_date",
                    LastWorkGeneration.Value.ToBinary());
            }

            return saveJson;
        }

        /// <summary>
        /// Builds a current job from only the template name; owner name and surname stay unset, and
        /// the controller passes them on as they are.
        /// </summary>
        private bool CheckMigration(JSONObject json)
        {
            if (MyJsonHelper.HasField(json, "current_work_location"))
            {
                CurrentWorkLocation = new WorkLocationSaveModel();
                CurrentWorkLocation.LocationTemplateName =
                    MyJsonHelper.GetStringField(json, "current_work_location", string.Empty);
                return true;
            }

            return false;
        }
    }
}
