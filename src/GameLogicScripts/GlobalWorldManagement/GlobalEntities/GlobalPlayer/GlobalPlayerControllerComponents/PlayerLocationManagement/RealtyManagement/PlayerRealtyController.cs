/*
 * Owns the player's list of house controllers, one per house template, and tracks which house the
 * player is in, saving both through the common component saver under the name "realty_controller".
 * After construction, RestoreFromSaveData or InitializeDefaults must fill the list before other
 * calls, because several methods read the first house as a fallback. Restoring merges saved house
 * state over the full template set, so templates with no saved entry still appear with default
 * data. The name of the current house is kept separately and saved as the last visited house.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class PlayerRealtyController : ISavingCommonGameComponent
    {
        /// <summary>
        /// Order follows ModelsData.HousesData enumeration; index 0 is the fallback house used when
        /// no owned last-visited house is found, so HousesData must hold at least one template.
        /// </summary>
        private readonly List<RealtyHouseController> _allHouses = new List<RealtyHouseController>();

        private bool _isDirty;
        private RealtyHouseController _currentPlayerRealtyHouse;

        /// <summary>
        /// First template name of the last non-null current house; it stays set when
        /// SetCurrentPlayerHouse receives null, and it is written as last_visited_house.
        /// </summary>
        private string _currentDefaultPlayerHouse;

        private readonly PlayerCurrentLocationManager _locationManager;

        public PlayerRealtyController(PlayerCurrentLocationManager locationManager)
        {
            _locationManager = locationManager;
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(this);
        }

        public void InitializeDefaults()
        {
            foreach (var realtyTemplate in ModelsData.HousesData.Values)
            {
                _allHouses.Add(new RealtyHouseController(realtyTemplate, this));
            }

            // Starts the player in the first template's house regardless of ownership.
            SetCurrentPlayerHouse(_allHouses[0]);

            // Flags the fresh state as changed for the saver.
            SetDirty(true);
        }

        public void RestoreFromSaveData()
        {
            // An empty or missing save string falls back to defaults.
            if (!TryRestoreFromModel())
            {
                InitializeDefaults();
            }
        }

        private bool TryRestoreFromModel()
        {
            var savingString = SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(this);

            if (!string.IsNullOrEmpty(savingString))
            {
                var playerRealtySaveModel = new PlayerRealtySaveModel(new JSONObject(savingString));

                var savingHousesDict = new Dictionary<string, HouseSaveModel>();

                foreach (var houseSaveModel in playerRealtySaveModel.HousesSaveModels)
                {
                    // Keyed by first template name; if two saved entries share a name, the later
                    // one wins.
                    savingHousesDict[houseSaveModel.RealtyHouseData.Names[0]] = houseSaveModel;
                }

                foreach (var savingDictElement in ModelsData.HousesData)
                {
                    // A saved entry is used only when its name equals a HousesData key; templates
                    // without one get a fresh controller with template defaults.
                    if (savingHousesDict.ContainsKey(savingDictElement.Key))
                    {
                        _allHouses.Add(new RealtyHouseController(savingHousesDict[savingDictElement.Key], this));
                    }
                    else
                    {
                        _allHouses.Add(new RealtyHouseController(savingDictElement.Value, this));
                    }
                }

                foreach (var house in _allHouses)
                {
                    // Only the first house whose name matches decides: if the player owns it the
                    // player resumes there, otherwise the search stops and the first house is
                    // used.
                    if (house.GetTemplate().Names[0] == playerRealtySaveModel.LastVisitedHouse)
                    {
                        if (house.IsPlayerOwner())
                        {
                            SetCurrentPlayerHouse(house);
                            return true;
                        }
                        break;
                    }
                }

                SetCurrentPlayerHouse(_allHouses[0]);

                return true;
            }

            return false;
        }

        public void ManualDestroy()
        {
            SaveLoadManager.Instance.CommonComponentSaver.RemoveComponentFromSaveList(this);
        }

        public string GetComponentName()
        {
            return "realty_controller";
        }

        public string GetSaveData()
        {
            var newPlayerRealtySaveModel = new PlayerRealtySaveModel();

            foreach (var realtyController in _allHouses)
            {
                // Each house's save model is built now; the house the player is in recalculates
                // its cost from the loaded level while doing so.
                newPlayerRealtySaveModel.HousesSaveModels.Add(realtyController.GetSaveModel());
            }

            newPlayerRealtySaveModel.LastVisitedHouse = _currentDefaultPlayerHouse;

            return newPlayerRealtySaveModel.GetSerializedJson().ToString();
        }

        public bool IsDirty()
        {
            return _isDirty;
        }

        public void SetDirty(bool isDirty)
        {
            _isDirty = isDirty;
        }

        public List<RealtyHouseController> GetAllHouses()
        {
            return _allHouses;
        }

        public void GoToHouse(RealtyHouseController realtyHouseController)
        {
            _locationManager.GoToRealtyLocation(realtyHouseController);
        }

        public RealtyHouseController GetCurrentPlayerHouse()
        {
            return _currentPlayerRealtyHouse;
        }

        public RealtyHouseController GetPlayerDefaultHouse()
        {
            foreach (var houseController in _allHouses)
            {
                // As in restoring, the first name match decides; an unowned match stops the search
                // instead of looking further.
                if (houseController.GetTemplate().Names[0] == _currentDefaultPlayerHouse)
                {
                    if (houseController.IsPlayerOwner())
                    {
                        return houseController;
                    }
                    
                    break;
                }
            }
            
            //If no owner houses, take default, which 100% is not realty house
            return _allHouses[0];
        }

        public void SetCurrentPlayerHouse(RealtyHouseController houseController)
        {
            _currentPlayerRealtyHouse = houseController;

            if (_currentPlayerRealtyHouse != null)
            {
                _currentDefaultPlayerHouse = _currentPlayerRealtyHouse.GetTemplate().Names[0];
            }
        }

        public bool IsPlayerInside(RealtyHouseController realtyHouseController)
        {
            // Compares by reference, so a separate controller built from the same template does
            // not count as the current house.
            return _currentPlayerRealtyHouse == realtyHouseController;
        }

        public void UpdateHouseDataFromLevel()
        {
            HouseManager houseManager = LevelManager.Instance.GameplayManager.HouseManager;

            if (_currentPlayerRealtyHouse != null)
            {
                // Passes the loaded level's rooms to the current house only; other houses keep
                // their stored data.
                _currentPlayerRealtyHouse.UpdateDataFromLevel(houseManager.GetAllRooms());
            }
        }
    }
}
