/*
 * Models the player's four clothing slots (hat, vest, pants, boots) and their save format. The
 * equipment subscribes to each ItemHolderSlot. When any slot reports "OnItemChange", the equipment
 * republishes one "OnEquipmentChange" event through its own broadcaster, so views only need to
 * listen to the equipment. PlayerClothingEquipmentSaveModel converts between the slots' save
 * models and JSON, and can build a new equipment object from itself.
 */
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    public class PlayerClothingEquipment : IModelViewEventBroadcaster, IModelViewSubscriber
    {
        private ItemHolderSlot _hatSlot;
        private ItemHolderSlot _vestSlot;
        private ItemHolderSlot _pantsSlot;
        private ItemHolderSlot _bootsSlot;

        private ModelViewEventBroadcaster _eventBroadcaster;

        public PlayerClothingEquipment()
        {
            // The cast selects the save-model constructor for a null argument, so each slot starts
            // from no saved model.
            _hatSlot = new ItemHolderSlot((InventorySlotSaveModel) null);
            _vestSlot = new ItemHolderSlot((InventorySlotSaveModel) null);
            _pantsSlot = new ItemHolderSlot((InventorySlotSaveModel) null);
            _bootsSlot = new ItemHolderSlot((InventorySlotSaveModel) null);

            OnCreated();
        }

        public PlayerClothingEquipment(PlayerClothingEquipmentSaveModel playerClothingEquipmentSaveModel)
        {
            // Each slot model is passed through as is; the JSON constructor of the save model
            // fills all four.
            _hatSlot = new ItemHolderSlot(playerClothingEquipmentSaveModel.HatSlotSaveModel);
            _vestSlot = new ItemHolderSlot(playerClothingEquipmentSaveModel.VestSlotSaveModel);
            _pantsSlot = new ItemHolderSlot(playerClothingEquipmentSaveModel.PantsSlotSaveModel);
            _bootsSlot = new ItemHolderSlot(playerClothingEquipmentSaveModel.BootsSlotSaveModel);

            OnCreated();
        }

        /// <summary>
        /// Shared by both constructors, so the broadcaster exists and all four slots are subscribed
        /// however the object was built; Subscribe, Unsubscribe and Publish all depend on this
        /// broadcaster.
        /// </summary>
        private void OnCreated()
        {
            _eventBroadcaster = new ModelViewEventBroadcaster();

            _hatSlot.Subscribe(this);
            _vestSlot.Subscribe(this);
            _pantsSlot.Subscribe(this);
            _bootsSlot.Subscribe(this);
        }

        /// <summary>
        /// Builds a new save model from each slot's current model on every call.
        /// </summary>
        public PlayerClothingEquipmentSaveModel GetSaveModel()
        {
            PlayerClothingEquipmentSaveModel playerClothingEquipmentSaveModel = new PlayerClothingEquipmentSaveModel();
            playerClothingEquipmentSaveModel.HatSlotSaveModel = _hatSlot.GetModel();
            playerClothingEquipmentSaveModel.VestSlotSaveModel = _vestSlot.GetModel();
            playerClothingEquipmentSaveModel.PantsSlotSaveModel = _pantsSlot.GetModel();
            playerClothingEquipmentSaveModel.BootsSlotSaveModel = _bootsSlot.GetModel();
            return playerClothingEquipmentSaveModel;
        }

        /// <summary>
        /// Slots are returned by reference, so callers act on the same slot objects this equipment
        /// listens to.
        /// </summary>
        public ItemHolderSlot GetHatSlot()
        {
            return _hatSlot;
        }

        public ItemHolderSlot GetVestSlot()
        {
            return _vestSlot;
        }

        public ItemHolderSlot GetPantsSlot()
        {
            return _pantsSlot;
        }

        public ItemHolderSlot GetBootsSlot()
        {
            return _bootsSlot;
        }

        public void Subscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Subscribe(subscriber);
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Unsubscribe(subscriber);
        }

        public void Publish(string type, object body = null, IModelViewEventBroadcaster mainBroadcaster = null)
        {
            // The mainBroadcaster argument is not used; this object always passes itself as the
            // source, so subscribers see the equipment rather than a slot.
            _eventBroadcaster.Publish(type, body, this);
        }

        public void OnNewMessage(IModelViewEventBroadcaster model, string type, object body = null)
        {
            // Other slot message types are dropped, and neither the slot nor the body is
            // forwarded; subscribers learn only that something in the equipment changed.
            if (type == "OnItemChange")
            {
                Publish("OnEquipmentChange");
            }
        }
    }

    public class PlayerClothingEquipmentSaveModel
    {
        public InventorySlotSaveModel HatSlotSaveModel;
        public InventorySlotSaveModel VestSlotSaveModel;
        public InventorySlotSaveModel PantsSlotSaveModel;
        public InventorySlotSaveModel BootsSlotSaveModel;

        public PlayerClothingEquipmentSaveModel()
        {
        }

        /// <summary>
        /// These keys must match those written by GetSerializedJson for a save to round-trip.
        /// </summary>
        public PlayerClothingEquipmentSaveModel(JSONObject jsonObject)
        {
            HatSlotSaveModel = new InventorySlotSaveModel(jsonObject["HatSlot"]);
            VestSlotSaveModel = new InventorySlotSaveModel(jsonObject["VestSlot"]);
            PantsSlotSaveModel = new InventorySlotSaveModel(jsonObject["PantsSlot"]);
            BootsSlotSaveModel = new InventorySlotSaveModel(jsonObject["BootsSlot"]);
        }

        public PlayerClothingEquipment BuildPlayerClothingEquipment()
        {
            return new PlayerClothingEquipment(this);
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            // Calls each slot model's serializer, so all four fields must be set before this runs;
            // GetSaveModel and the JSON constructor assign every one.
            jsonObject.AddField("HatSlot", HatSlotSaveModel.GetSerializedJson());
            jsonObject.AddField("VestSlot", VestSlotSaveModel.GetSerializedJson());
            jsonObject.AddField("PantsSlot", PantsSlotSaveModel.GetSerializedJson());
            jsonObject.AddField("BootsSlot", BootsSlotSaveModel.GetSerializedJson());

            return jsonObject;
        }
    }
}
