/*
 * Wraps the InteractiveSurface of a room floor, passing initialization, parent-room assignment and
 * save/restore through to it. It also puts the floor's GameObject on layer 9 whenever the floor is
 * initialized or restored. FloorSaveModel holds the floor's UniqueId and surface save model, and
 * converts them to and from JSON under "floor_unique_id" and "surface".
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public class FloorController : MonoBehaviour
    {
        public RoomController ParentRoom { get; private set; }

        [SerializeField] private InteractiveSurface _interactiveSurface;

        public string UniqueId;

        public InteractiveSurface InteractiveSurface
        {
            get { return _interactiveSurface; }
        }

        private FloorSaveModel _saveModel;

        public void Initialize()
        {
            InitializeMainData();
            InteractiveSurface.Initialize();
        }

        public void RestoreFromSaveModel(FloorSaveModel saveModel)
        {
            // The layer is set on both the initialize and restore paths, so a restored floor lands
            // on the same layer as a new one. The surface gets only its saved model here, not
            // Initialize.
            InitializeMainData();
            
            _saveModel = saveModel;
            InteractiveSurface.RestoreFromSaveModel(_saveModel.InteractiveSurfaceSaveModel);
        }

        public void SetParentRoom(RoomController parentRoom)
        {
            ParentRoom = parentRoom;
            _interactiveSurface.SetParentRoom(parentRoom);
        }

        public FloorSaveModel GetSaveModel()
        {
            // A model kept from RestoreFromSaveModel is reused with its loaded UniqueId; a new
            // model copies the field. The surface part is replaced on every call.
            if (_saveModel == null)
            {
                _saveModel = new FloorSaveModel();
                _saveModel.UniqueId = UniqueId;
            }

            _saveModel.InteractiveSurfaceSaveModel = InteractiveSurface.GetSaveModel();

            return _saveModel;
        }


        private void InitializeMainData()
        {
            gameObject.layer = 9;
        }

        /// <summary>
        /// Editor-time Unity callback that finds or adds the InteractiveSurface and tags it as a
        /// floor.
        /// </summary>
        private void Reset()
        {
            _interactiveSurface = GetComponent<InteractiveSurface>();
            if (InteractiveSurface == null)
            {
                _interactiveSurface = gameObject.AddComponent<InteractiveSurface>();
            }
            _interactiveSurface.BuildingPart = BuildingPart.Floor;
        }
    }

    public class FloorSaveModel
    {
        public string UniqueId;
        public InteractiveSurfaceSaveModel InteractiveSurfaceSaveModel;

        public FloorSaveModel(JSONObject data = null)
        {
            if (data != null)
            {
                UniqueId = MyJsonHelper.GetStringField(data, "floor_unique_id");
                if (data.HasField("surface"))
                {
                    InteractiveSurfaceSaveModel = new InteractiveSurfaceSaveModel(data["surface"]);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("floor_unique_id", UniqueId);
            // Throws if InteractiveSurfaceSaveModel is null, as it is for a model parsed from JSON
            // without "surface" that never went through GetSaveModel.
            jsonObject.AddField("surface", InteractiveSurfaceSaveModel.GetSerializedJson());

            return jsonObject;
        }
    }
}
