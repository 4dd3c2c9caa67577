/*
 * Wraps the InteractiveSurface of a room ceiling, passing initialization, parent-room assignment
 * and save/restore through to it. CeilingSaveModel holds the ceiling's UniqueId and the surface's
 * save model, and converts them to and from JSON under "ceiling_unique_id" and "surface".
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public class CeilingController : MonoBehaviour
    {
        public RoomController ParentRoom { get; private set; }

        [SerializeField] private InteractiveSurface _interactiveSurface;

        public string UniqueId;

        public InteractiveSurface InteractiveSurface
        {
            get { return _interactiveSurface; }
        }

        private CeilingSaveModel _saveModel;

        public void Initialize()
        {
            InteractiveSurface.Initialize();
        }

        public void RestoreFromSaveModel(CeilingSaveModel saveModel)
        {
            // The model is kept so later GetSaveModel calls update it rather than build a new one.
            // Its surface model is handed to the surface as it is, null included when the JSON had
            // no "surface" field.
            _saveModel = saveModel;
            InteractiveSurface.RestoreFromSaveModel(_saveModel.InteractiveSurfaceSaveModel);
        }

        public CeilingSaveModel GetSaveModel()
        {
            // UniqueId is copied only when the model is first created, so a restored model keeps
            // the id it was loaded with. The surface part is refreshed on every call.
            if (_saveModel == null)
            {
                _saveModel = new CeilingSaveModel();
                _saveModel.UniqueId = UniqueId;
            }

            _saveModel.InteractiveSurfaceSaveModel = InteractiveSurface.GetSaveModel();

            return _saveModel;
        }

        public void SetParentRoom(RoomController parent)
        {
            ParentRoom = parent;
            _interactiveSurface.SetParentRoom(parent);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It finds or adds
        /// an InteractiveSurface and marks it as a ceiling.
        /// </summary>
        private void Reset()
        {
            _interactiveSurface = GetComponent<InteractiveSurface>();
            if (InteractiveSurface == null)
            {
                _interactiveSurface = gameObject.AddComponent<InteractiveSurface>();
            }
            _interactiveSurface.BuildingPart = BuildingPart.Ceiling;
        }
    }

    public class CeilingSaveModel
    {
        public string UniqueId;
        public InteractiveSurfaceSaveModel InteractiveSurfaceSaveModel;

        public CeilingSaveModel(JSONObject data = null)
        {
            if (data != null)
            {
                UniqueId = MyJsonHelper.GetStringField(data, "ceiling_unique_id");
                if (data.HasField("surface"))
                {
                    InteractiveSurfaceSaveModel = new InteractiveSurfaceSaveModel(data["surface"]);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("ceiling_unique_id", UniqueId);
            // InteractiveSurfaceSaveModel must be set here. GetSaveModel always sets it, but a
            // model read from JSON without "surface" would throw.
            jsonObject.AddField("surface", InteractiveSurfaceSaveModel.GetSerializedJson());

            return jsonObject;
        }
    }
}
