/*
 * While a ceiling item is the active held item, this controller switches the HUD to construction
 * controls, listens for player events and keeps a placement template for the selected item.
 * Activation takes the template from the object pool, or instantiates and initializes one when the
 * pool yields none, gives it the selected item and enters the single idle state. The idle state
 * reaches the template through its owning controller, ticks it every frame and turns "StartUse"
 * and rotation events into placement and rotation calls. Deactivation unsubscribes, pushes the
 * template back to the pool under the prefab key and clears the field.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class CeilingItemController : BaseItemController, ISubscriber
    {
        /// <summary>
        /// Set in OnActivate and cleared in PushModelToPull. The idle state dereferences it without
        /// a null check, so it must be set whenever that state is updated or receives events.
        /// </summary>
        protected CeilingItemTemplateController CeilingItemTemplateController;

        /// <summary>
        /// Built once in OnInitialize and reused on every activation.
        /// </summary>
        protected BaseCeilingItemState IdleState;

        public CeilingItemController()
        {
        }

        protected override void OnInitialize()
        {
            IdleState = new CeilingItemIdleState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.ConstructionItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The template is obtained before entering the idle state because that state's Update
            // and event handling use it directly.
            SpawnFurnitureTemplate();
            ActionFsm.GoTo(IdleState);
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing before the push means no player event can reach the idle state after
            // the template field is nulled.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            // Only unsubscribes. A template still held at this point is not pushed back to the
            // pool here.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        private void SpawnFurnitureTemplate()
        {
            CeilingItemTemplateController = GetFurnitureTemplate();
            // Called for pooled and new templates alike, so a reused template always gets the item
            // selected now.
            CeilingItemTemplateController.SetSelectedItem(SelectedItem.Item);
        }

        private CeilingItemTemplateController GetFurnitureTemplate()
        {
            // The `as` cast yields null both when the pool has nothing and when it returns an
            // object of another type. Either way a new template is created below.
            var templateController =
                PoolController.Pop(SelectedItem.Item.PrefabsProperties.TemplatePrefab) as
                    CeilingItemTemplateController;

            if (templateController == null)
            {
                var template =
                    AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                        SelectedItem.Item.PrefabsProperties.TemplatePrefab);

                templateController = template.GetComponent<CeilingItemTemplateController>();

                // Only freshly instantiated templates get Initialize and OnObjectGetFromPull here.
                // Popped ones are returned without these calls.
                templateController.Initialize();
                templateController.OnObjectGetFromPull();
            }

            return templateController;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Both the name and CustomData are forwarded because the rotation events carry a
                // bool or float payload.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, baseMessage.CustomData);
            }
        }

        private void PushModelToPull()
        {
            // The key is read from SelectedItem at push time, so it matches the pop key only if
            // the selected item is unchanged since activation.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.TemplatePrefab,
                CeilingItemTemplateController);
            CeilingItemTemplateController = null;
        }

        /// <summary>
        /// Holds the owning controller so nested states can reach its template, and hands the
        /// controller's ActionFsm to the base state.
        /// </summary>
        public class BaseCeilingItemState : ItemControllerState
        {
            protected CeilingItemController CeilingItemController;

            public BaseCeilingItemState(CeilingItemController ceilingItemController) : base(
                ceilingItemController.ActionFsm)
            {
                CeilingItemController = ceilingItemController;
            }
        }

        public class CeilingItemIdleState : BaseCeilingItemState
        {
            public CeilingItemIdleState(CeilingItemController ceilingItemController) : base(ceilingItemController)
            {
            }

            public override void Update(float delta)
            {
                CeilingItemController.CeilingItemTemplateController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Names are matched exactly. Any other event name is ignored.
                if (name == "StartUse")
                {
                    CeilingItemController.CeilingItemTemplateController.PlaceCeilingItem();
                }
                else if (name == "RotateTemplate")
                {
                    // Unboxing requires data to be a boxed bool. Null or any other type throws.
                    CeilingItemController.CeilingItemTemplateController.RotateClampedToMainCardinals((bool) data);
                }
                else if (name == "RotateTemplateByAngle")
                {
                    // Unboxing requires exactly a boxed float, so a boxed double or int throws
                    // even though it is numeric.
                    CeilingItemController.CeilingItemTemplateController.Rotate((float) data);
                }
            }
        }
    }
}
