/*
 * Saves and restores the player's state through the save system's common-component list under the
 * name "player". On save, GetSaveData gathers the current location name, the global and local pose
 * and the inventory into a PlayerSaveModel and serializes it to JSON. On restore, stored JSON is
 * parsed back into that model and applied. When nothing is stored, the player gets a default
 * inventory, a starting pose from the start-game configuration in the "default_player_house"
 * location, and fresh hard-currency writes. PlayerSaveModel is the JSON mapping both directions
 * share.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement;
using UnityEngine;
namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.DataSerializationManagement
{
    public class PlayerDataSerializationController : ISavingCommonGameComponent
    {
        private GlobalPlayerController _globalPlayer;

        public PlayerDataSerializationController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            // Registration happens in the constructor, so the component is in the save list as
            // soon as the player exists; RestoreFromSaveData still has to be called separately.
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(this);
        }

        private PlayerSaveModel GetModel()
        {
            PlayerSaveModel playerSaveModel = new PlayerSaveModel();
            // The location name comes from the world's location manager rather than the player's
            // CurrentLocation, so the two must agree when a save is taken.
            playerSaveModel.PlayerGameLocation = GlobalWorldController.Instance.GameLocationManager.CurrentLocation.Name;
            playerSaveModel.PlayerPosition = _globalPlayer.GlobalPosition;
            playerSaveModel.PlayerRotation = _globalPlayer.GlobalRotation;
            playerSaveModel.LocalPosition = _globalPlayer.LocalPosition;
            playerSaveModel.LocalRotation = _globalPlayer.LocalRotation;
            playerSaveModel.PlayerInventory = _globalPlayer.InventoryController.PlayerInventory.GetModel();

            return playerSaveModel;
        }

        public void RestoreFromSaveData()
        {
            string readCommonComponentData = SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(this);

            // A null or empty stored string means there is no previous save, so defaults are
            // created instead of parsing.
            bool isCreateDefaults = string.IsNullOrEmpty(readCommonComponentData);

            if (isCreateDefaults)
            {
                _globalPlayer.DataSerializationController.InitializeDefaults();
                return;
            }
            else
            {
                JSONObject readCommonComponentDataJson = new JSONObject(readCommonComponentData);
                PlayerSaveModel playerSaveModel = new PlayerSaveModel(readCommonComponentDataJson);
                RestoreDataFromSaveModel(playerSaveModel);
            }
        }

        private void InitializeDefaults()
        {
            _globalPlayer.InventoryController.InitializeDefault();
            var startGameConfiguration =
                ReferencesManager.Instance.GetReference(ReferencesNames.StartGameConfiguration);

            JSONObject startGameConfigurationData = new JSONObject(startGameConfiguration);
            JSONObject playerInitData = startGameConfigurationData["player"];

            var gameLocation =
                GlobalWorldController.Instance.GameLocationManager.GameLocations["default_player_house"];
            var localPosition = playerInitData.GetVector3Field("position");
            // Only the yaw comes from configuration; the two-argument Vector3 constructor leaves
            // pitch at 0 and sets z to 0.
            var localRotation = new Vector3(0, playerInitData.GetFloatField("rotation_y"));
            

            // Uses the overload that sets the location first, so the global position is computed
            // from the starting location.
            _globalPlayer.UpdateLocalPosition(gameLocation, localPosition, localRotation);

            HardCurrency hardCurrency = HardCurrency.Instance;
            hardCurrency.WriteMoney(0, -hardCurrency.GetMoneyAmount()); 
            hardCurrency.WriteMoney(300, 300);
        }

        private void RestoreDataFromSaveModel(PlayerSaveModel saveModel)
        {
            _globalPlayer.InventoryController.RestoreFromModel(saveModel.PlayerInventory);
            
            var worldController = _globalPlayer.GetWorldController();
            var gameLocationManager = worldController.GameLocationManager;
            // Looked up by the stored name, which GetModel took from
            // GameLocationManager.CurrentLocation at save time.
            var gameLocation = gameLocationManager.GetGameLocationByName(saveModel.PlayerGameLocation);

            // The saved global pose is applied first, but the next call recomputes GlobalPosition
            // from the location and local position, so the stored global position is replaced;
            // only the stored global rotation survives, since UpdateLocalPosition never writes
            // GlobalRotation.
            _globalPlayer.SetGlobalPosition(saveModel.PlayerPosition, saveModel.PlayerRotation);
            _globalPlayer.UpdateLocalPosition(gameLocation, saveModel.LocalPosition, saveModel.LocalRotation);
        }

        public string GetComponentName()
        {
            return "player";
        }

        public string GetSaveData()
        {
            // Builds a fresh model on each call, so the saved data reflects the player at the
            // moment of saving.
            return GetModel().GetSerializedJson().ToString(false);
        }

        public bool IsDirty()
        {
            // Reports dirty on every check, so the saver gets new data each time it asks.
            return true;
        }

        public void SetDirty(bool isDirty)
        {
        }
    }


    /// <summary>
    /// Field names double as JSON keys; the JSON constructor and GetSerializedJson must use the
    /// same keys for a save to round-trip.
    /// </summary>
    public class PlayerSaveModel
    {
        public Vector3 PlayerPosition;
        public Vector3 PlayerRotation;
        public string PlayerGameLocation;
        public Vector3 LocalPosition;
        public Vector3 LocalRotation;
        public GlobalPlayerControllerComponents.InventoryManagement.PlayerInventorySaveModel PlayerInventory;

        public PlayerSaveModel(JSONObject jsonObj)
        {
            PlayerPosition = jsonObj.GetVector3Field("PlayerPosition");
            PlayerRotation = jsonObj.GetVector3Field("PlayerRotation");
            PlayerGameLocation = jsonObj.GetStringField("PlayerGameLocation");
            LocalPosition = jsonObj.GetVector3Field("LocalPosition");
            LocalRotation = jsonObj.GetVector3Field("LocalRotation");
            // The inventory is nested as its own JSON object under "PlayerInventory" and parsed by
            // its own save model.
            PlayerInventory = new GlobalPlayerControllerComponents.InventoryManagement.PlayerInventorySaveModel(
                jsonObj["PlayerInventory"]);
        }

        /// <summary>
        /// Empty constructor for building a model field by field, as GetModel does.
        /// </summary>
        public PlayerSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddVector3(PlayerPosition, "PlayerPosition");
            jsonObject.AddVector3(PlayerRotation, "PlayerRotation");
            jsonObject.AddField("PlayerGameLocation", PlayerGameLocation);
            jsonObject.AddVector3(LocalPosition, "LocalPosition");
            jsonObject.AddVector3(LocalRotation, "LocalRotation");
            jsonObject.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());

            return jsonObject;
        }
    }
}
