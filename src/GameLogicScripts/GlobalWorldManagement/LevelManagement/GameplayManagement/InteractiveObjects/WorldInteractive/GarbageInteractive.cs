namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using UnityEngine;

    /// <summary>
    /// A garbage piece or heap that a cleaning interaction removes; it reports itself destroyed
    /// with DestroyGarbage, so its room and quest stop counting it.
    /// </summary>
    public class GarbageInteractive : MonoBehaviour, IBaseWorldInteractiveObject
    {
        public float InteractTime = 1f;

        /// <summary>
        /// The piece's box in its own space; the room sizes the free floor it needs from it.
        /// </summary>
        public Bounds Bounds;

        private string _prefabName;

        private string _roomId;

        private float _timer;

        private float _toolCoefficient = 1;

        public int InteractiveType
        {
            get
            {
                return InteractionTypes.BasicStageCleaningInteraction;
            }
        }

        public void Initialize(string prefabName, string parentRoomId)
        {
            _prefabName = prefabName;
            _roomId = parentRoomId;
        }

        public void SetSaveModel(GarbageSaveModel saveModel, string parentRoomId)
        {
            _prefabName = saveModel.PrefabName;
            _roomId = parentRoomId;
        }

        /// <summary>
        /// Takes the piece's pose as it is now, in world space.
        /// </summary>
        public GarbageSaveModel GetSaveModel()
        {
            var saveModel = new GarbageSaveModel();

            saveModel.PrefabName = _prefabName;
            saveModel.Position = transform.position;
            saveModel.Rotation = transform.eulerAngles;

            return saveModel;
        }

        public string GetParentRoomId()
        {
            return _roomId;
        }

        public string GetHint(int interactionType)
        {
            return "ui-hint_clean_up";
        }

        public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
        {
            _timer = InteractTime;
            _toolCoefficient = coefficient;
        }

        /// <summary>
        /// Publishes DestroyGarbage and destroys the piece.
        /// </summary>
        public void FinishInteract()
        {
            EventBus.Instance.Publish(
                Topic.HouseEvents,
                new BaseEventBusMessage(
                    Topic.HouseEvents,
                    "DestroyGarbage",
                    this));

            Destroy(gameObject);
        }

        public void CancelInteract()
        {
        }

        public float Interact(float deltaTime)
        {
            _timer -= deltaTime * _toolCoefficient;

            var percent = 1 - _timer / InteractTime;

            if (_timer <= 0f)
            {
                _timer = 0f;
            }

            return percent;
        }
    }
}
