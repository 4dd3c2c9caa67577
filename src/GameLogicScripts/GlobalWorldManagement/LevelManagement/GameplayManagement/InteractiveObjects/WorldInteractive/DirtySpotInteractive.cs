/*
 * A dirt spot removed by a timed cleaning interaction. Initialize records the spot's surface,
 * prefab name and current pose in a new save model; SetSaveModel adopts a loaded one. The room id
 * is kept beside the model in both cases. Interact counts down by delta times the tool coefficient
 * and returns progress. FinishInteract publishes DestroyDirtySpot with the spot and destroys it.
 * Start takes a per-renderer material copy that OnDestroy releases.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using UnityEngine;

    public class DirtySpotInteractive : MonoBehaviour, IBaseWorldInteractiveObject
    {
        /// <summary>
        /// Seconds to clean at tool coefficient 1.
        /// </summary>
        public float InteractTime = 2f;

        /// <summary>
        /// Held beside the save model, not in it, so SetSaveModel must be given it again on load.
        /// </summary>
        private string _roomId;

        private float _timer;

        private Material _targetMaterial;

        private bool _isInteractNow;

        private DirtySpotSaveModel _saveModel;

        private float _toolCoefficient = 1;

        public int InteractiveType
        {
            get
            {
                return (int)InteractionTypes.BasicStageCleaningInteraction;
            }
        }

        private void Start()
        {
            // Reading renderer.material gives this renderer its own copy, which is why OnDestroy
            // destroys it.
            _targetMaterial = GetComponent<MeshRenderer>().material;
        }

        /// <summary>
        /// Captures position, local rotation and scale at call time, so the transform must be final
        /// first.
        /// </summary>
        public void Initialize(string surfaceId, string prefabName, string roomId)
        {
            _roomId = roomId;

            _saveModel = new DirtySpotSaveModel();

            _saveModel.SurfaceId = surfaceId;
            _saveModel.PrefabName = prefabName;
            _saveModel.Position = transform.position;
            _saveModel.Rotation = transform.localEulerAngles;
            _saveModel.Scale = transform.localScale;
        }

        public string GetParentRoomId()
        {
            return _roomId;
        }

        public void SetSaveModel(DirtySpotSaveModel saveModel, string roomId)
        {
            _roomId = roomId;
            _saveModel = saveModel;
        }

        public DirtySpotSaveModel GetSaveModel()
        {
            return _saveModel;
        }

        public string GetHint(int interactionType)
        {
            return "ui-hint_clean_up";
        }

        public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
        {
            _isInteractNow = true;
            _timer = InteractTime;
            _toolCoefficient = coefficient;
        }

        /// <summary>
        /// Does not check the timer; listeners receive the spot in DestroyDirtySpot before Destroy
        /// takes effect at frame end.
        /// </summary>
        public void FinishInteract()
        {
            _isInteractNow = false;

            EventBus.Instance.Publish(
                Topic.HouseEvents,
                new BaseEventBusMessage(
                    Topic.HouseEvents,
                    "DestroyDirtySpot",
                    this));

            Destroy(gameObject);
        }

        public void CancelInteract()
        {
            if (_isInteractNow)
            {
                _isInteractNow = false;
            }
        }

        /// <summary>
        /// Unlike the brick hole this has no finished state. Example with InteractTime 2 and
        /// coefficient 1: a 0.5 s tick leaves 1.5 and returns 0.25. DoFade runs only while time
        /// remains, so the tick that reaches zero skips it.
        /// </summary>
        public float Interact(float deltaTime)
        {
            _timer -= deltaTime * _toolCoefficient;

            var percent = 1 - _timer / InteractTime;

            if (_timer <= 0f)
            {
                _timer = 0f;
            }
            else
            {
                DoFade(percent);
            }

            return percent;
        }

        /// <summary>
        /// The spot's own material copy goes with it.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(_targetMaterial);
        }

        private void DoFade(float percent)
        {
        }
    }
}
