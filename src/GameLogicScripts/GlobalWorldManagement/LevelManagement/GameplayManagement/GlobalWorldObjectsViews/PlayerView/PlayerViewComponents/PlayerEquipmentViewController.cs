/*
 * Picks which item controller drives the player's hands from the item currently held, keeping
 * exactly one controller active at a time. Event bus messages drive the switch: a slot selection
 * looks up a controller by the item's ItemControllerType string, and the custom "Move…" messages
 * force one of the move controllers onto an already placed object. ManualUpdate forwards each
 * frame to the active controller only. Initialize must run before ManualUpdate, because it is what
 * first sets the active controller. ManualDestroy unsubscribes and tears down every controller in
 * the dictionary.
 */
using System.Collections.Generic;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    /// <summary>
    /// The dictionary is keyed by the same strings that item data and HandsController children use,
    /// so any key that appears in data but not here falls back to the empty controller.
    /// </summary>
    public class PlayerEquipmentViewController : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Fixed set of eighteen controllers built once in InitializeItemControllers; entries are
        /// never added or removed afterwards.
        /// </summary>
        private readonly Dictionary<string, BaseItemController> _allControllers = new Dictionary<string, BaseItemController>();
        /// <summary>
        /// Null until Initialize finishes; after that it always holds some controller, at least the
        /// empty one.
        /// </summary>
        private BaseItemController _currentItemController;

        /// <summary>
        /// Subscribes first, then builds controllers, then activates the empty controller so that
        /// ManualUpdate has a target before any item is selected.
        /// </summary>
        public void Initialize()
        {
            SubscribeToTopics();
            InitializeItemControllers();
            OnItemInHandsChange(ItemHolder.ItemHolderNull);
        }

        /// <summary>
        /// Each HandsController found under this object is handed to the controller whose key
        /// equals its ItemControllerType. Two children with the same type would both be passed to
        /// that one controller.
        /// </summary>
        private void InitializeItemControllers()
        {
            var handsControllers = GetComponentsInChildren<HandsController>();

            _allControllers["empty_item_controller"] = new EmptyItemController();
            _allControllers["mop_item_controller"] = new MopItemController();
            _allControllers["vacuum_cleaner_item_controller"] = new VacuumCleanerItemController();
            _allControllers["furniture_item_controller"] = new FurnitureItemController();
            _allControllers["move_furniture_item_controller"] = new MoveFurnitureItemController();
            _allControllers["wall_furniture_item_controller"] = new WallFurnitureItemController();
            _allControllers["move_wall_furniture_item_controller"] = new MoveWallFurnitureItemController();
            _allControllers["interior_placer_item_controller"] = new InteriorPlacerItemController();
            _allControllers["paint_roller_item_controller"] = new PaintRollerItemController();
            _allControllers["pda_item_controller"] = new PdaItemController();
            _allControllers["sale_terminal_item_controller"] = new SaleTerminalItemController();
            _allControllers["putty_knife_item_controller"] = new PuttyKnifeItemController();
            _allControllers["wallpaper_item_controller"] = new WallpaperItemController();
            _allControllers["tile_item_controller"] = new TileItemController();
            _allControllers["ceiling_item_controller"] = new CeilingItemController();
            _allControllers["move_ceiling_item_controller"] = new MoveCeilingItemController();
            _allControllers["surface_placing_item_controller"] = new SurfacePlacingItemController();
            _allControllers["move_surface_placing_item_controller"] = new MoveSurfacePlacingItemController();
            // A HandsController with an unknown type is still initialized and hidden; it just has
            // no item controller bound to it.
            foreach (var controller in handsControllers)
            {
                if (_allControllers.ContainsKey(controller.ItemControllerType))
                {
                    _allControllers[controller.ItemControllerType].Initialize(controller);
                }
                controller.Initialize();
                // All hand visuals start inactive here; nothing in this class turns them back on.
                controller.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Forwards the frame step to the active controller only; inactive controllers receive no
        /// updates.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            _currentItemController.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// Falls back to the empty controller when the holder is the null sentinel, when the item
        /// names no controller type, or when the type is not a key. For example,
        /// "mop_item_controller" selects MopItemController, while an unlisted string selects the
        /// empty controller.
        /// </summary>
        private void OnItemInHandsChange(ItemHolder itemHolder)
        {
            BaseItemController itemController;
            // ReferenceEquals against the shared sentinel is checked first, so the Item properties
            // are only read for a real holder.
            if (ReferenceEquals(itemHolder, ItemHolder.ItemHolderNull) ||
                string.IsNullOrEmpty(itemHolder.Item.BaseProperties.ItemControllerType) ||
                !_allControllers.TryGetValue(itemHolder.Item.BaseProperties.ItemControllerType, out itemController))
            {
                itemController = _allControllers["empty_item_controller"];
            }
            ActivateItemController(itemController, itemHolder);
        }

        /// <summary>
        /// The previous controller is deactivated before the swap, so re-selecting the same
        /// controller deactivates and then reactivates it. On the very first call there is no
        /// previous controller.
        /// </summary>
        private void ActivateItemController(BaseItemController itemController, ItemHolder itemHolder)
        {
            if (_currentItemController != null)
            {
                _currentItemController.Deactivate();
            }
            _currentItemController = itemController;
            _currentItemController.Activate(itemHolder);
        }

        /// <summary>
        /// For ItemSlotSelected, CustomData that is null or not an ItemHolderSlot is treated the
        /// same as empty hands.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.ItemSlotSelected)
            {
                var itemHolderSlot = baseMessage.CustomData as ItemHolderSlot;
                var itemHolder = itemHolderSlot == null ? ItemHolder.ItemHolderNull : itemHolderSlot.GetItem();
                OnItemInHandsChange(itemHolder);
            }
            else if (baseMessage.MessageType == Topic.CustomItemControllerEvents)
            {
                // Each move message hands the placed object to the matching move controller and
                // activates it with the null holder, bypassing the item-type lookup. Message names
                // not listed here are ignored.
                if (baseMessage.MessageName == "MoveFurniture")
                {
                    var furnitureController = _allControllers["move_furniture_item_controller"] as MoveFurnitureItemController;
                    furnitureController.SetFurniture((FurnitureItemPlacedController)baseMessage.CustomData);
                    ActivateItemController(furnitureController, ItemHolder.ItemHolderNull);
                }
                else if (baseMessage.MessageName == "MoveWallFurniture")
                {
                    var furnitureController = _allControllers["move_wall_furniture_item_controller"] as MoveWallFurnitureItemController;
                    furnitureController.SetWallFurniture((WallFurnitureItemPlacedController)baseMessage.CustomData);
                    ActivateItemController(furnitureController, ItemHolder.ItemHolderNull);
                }
                else if (baseMessage.MessageName == "MoveCeilingItem")
                {
                    var furnitureController = _allControllers["move_ceiling_item_controller"] as MoveCeilingItemController;
                    furnitureController.SetCeilingItem((CeilingItemPlacedController)baseMessage.CustomData);
                    ActivateItemController(furnitureController, ItemHolder.ItemHolderNull);
                }
                else if (baseMessage.MessageName == "MoveSurfacePlacingItem")
                {
                    var furnitureController = _allControllers["move_surface_placing_item_controller"] as MoveSurfacePlacingItemController;
                    furnitureController.SetSurfacePlacingItem((SurfacePlacingItemPlacedController)baseMessage.CustomData);
                    ActivateItemController(furnitureController, ItemHolder.ItemHolderNull);
                }
            }
        }

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.ItemSlotSelected, this);
            EventBus.Instance.Subscribe(Topic.CustomItemControllerEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.ItemSlotSelected, this);
            EventBus.Instance.Unsubscribe(Topic.CustomItemControllerEvents, this);
        }

        /// <summary>
        /// Every controller is destroyed, including the one currently active. Hand objects are left
        /// as they are.
        /// </summary>
        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            foreach (var itemController in _allControllers.Values)
            {
                itemController.ManualDestroy();
            }
        }
    }
}
