/*
 * A hole in a wall that the player fills with putty through a timed interaction. A new hole calls
 * Initialize, which records its surface, prefab name and current pose in a save model; a loaded
 * hole calls SetSaveModel instead. StartInteract resets the countdown and Interact returns
 * progress. FinishInteract switches to the putty state: putty material, disabled mesh collider, a
 * HoleClosed event, and NoInteractionAvailable as the interaction type. RemoveFromWall announces
 * HoleDestroy and destroys the object.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using GameLogicScripts.GameVisualManagement.Decals;
    using UnityEngine;

    public class BrickHoleInteractive : MonoBehaviour, IBaseWorldInteractiveObject
    {
        /// <summary>
        /// Seconds to fill at tool coefficient 1.
        /// </summary>
        public float InteractTime = 2f;
        /// <summary>
        /// Once true, InteractiveType reports NoInteractionAvailable and Interact returns 0.
        /// </summary>
        public bool InPuttyState;

        private float _timer;

        private BrickHoleSaveModel _saveModel;

        private MeshRenderer _renderer;
        private Material _puttyMaterial;

        private DecalController _decalsController;

        /// <summary>
        /// Multiplies the countdown speed: at 2 the 2-second fill takes 1 second.
        /// </summary>
        private float _toolCoefficient = 1;

        public int InteractiveType
        {
            get
            {
                return InPuttyState ? (int) InteractionTypes.NoInteractionAvailable : (int)InteractionTypes.PuttyInteraction;
            }
        }

        /// <summary>
        /// Pose is captured at call time, so the transform must already be placed.
        /// </summary>
        public void Initialize(string prefabName, string surfaceId)
        {
            InitializeMainData();

            _saveModel = new BrickHoleSaveModel();
            InPuttyState = false;

            _saveModel.PrefabName = prefabName;
            _saveModel.SurfaceId = surfaceId;
            _saveModel.Position = transform.position;
            _saveModel.Rotation = transform.localEulerAngles;
            _saveModel.InPuttyState = InPuttyState;
        }

        /// <summary>
        /// A loaded puttied hole applies putty with notify false, so loading raises no HoleClosed
        /// event.
        /// </summary>
        public void SetSaveModel(BrickHoleSaveModel saveModel)
        {
            InitializeMainData();

            _saveModel = saveModel;

            if (_saveModel.InPuttyState)
            {
                SetPuttyState(false);
            }
        }

        public BrickHoleSaveModel GetSaveModel()
        {
            return _saveModel;
        }

        private void InitializeMainData()
        {
            _decalsController = GetComponent<DecalController>();

            _renderer = GetComponent<MeshRenderer>();
            // Putty material comes from the "putty_hole" item's surface properties.
            _puttyMaterial = AssetResourcesManager.LoadMaterialFromReference(ItemBasePool.Instance.GetItem("putty_hole").SurfaceProperties.Material);
        }

        public string GetHint(int interactionType)
        {
            return "ui-hint_to_putty";
        }

        public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
        {
            _timer = InteractTime;
            _toolCoefficient = coefficient;
        }

        /// <summary>
        /// Applies putty without checking the timer; the caller decides when the interaction is
        /// complete.
        /// </summary>
        public void FinishInteract()
        {
            SetPuttyState();
        }

        public void CancelInteract()
        {
        }

        /// <summary>
        /// Example with InteractTime 2 and coefficient 1: a 0.5 s tick leaves 1.5 and returns 0.25.
        /// Progress is computed before the clamp, so the tick that passes zero can return more than
        /// 1: 0.2 minus 0.5 gives 1.15.
        /// </summary>
        public float Interact(float deltaTime)
        {
            if (InPuttyState)
            {
                return 0;
            }

            _timer -= deltaTime * _toolCoefficient;

            var percent = 1 - _timer / InteractTime;

            if (_timer <= 0f)
            {
                _timer = 0f;
            }

            return percent;
        }

        /// <summary>
        /// Listeners get the hole in the HoleDestroy message before Destroy removes it at the end
        /// of the frame.
        /// </summary>
        public void RemoveFromWall()
        {
            EventBus.Instance.Publish(
                Topic.HouseEvents,
                new BaseEventBusMessage(
                    Topic.HouseEvents,
                    "HoleDestroy",
                    this));

            Destroy(gameObject);
        }

        /// <summary>
        /// Runs once: later calls find InPuttyState already true and do nothing.
        /// </summary>
        private void SetPuttyState(bool notify = true)
        {
            if (!InPuttyState)
            {
                InPuttyState = true;
                _saveModel.InPuttyState = InPuttyState;

                SetPuttyMaterial();
                // Disabling the collider keeps physics queries from hitting the filled hole.
                GetComponent<MeshCollider>().enabled = false;

                if (notify)
                {
                    EventBus.Instance.Publish(
                        Topic.HouseEvents,
                        new BaseEventBusMessage(
                            Topic.HouseEvents,
                            "HoleClosed",
                            this));
                }
            }
        }

        /// <summary>
        /// Assigning through renderer.material gives this renderer its own material. The decal's
        /// main texture is then set as its _CutoutTexture.
        /// </summary>
        private void SetPuttyMaterial()
        {
            _renderer.material = _puttyMaterial;
            _renderer.material.SetTexture("_CutoutTexture", _decalsController.Material.mainTexture);
        }
    }
}
