/*
 * Keeps an expandable inbox inventory for the player and persists it outside the common save
 * system, as AES-encrypted JSON in PlayerPrefs under "PlayerInboxSave". The constructor loads and
 * compacts a saved inventory or creates a 16-slot one. It then subscribes so that every
 * "OnInventoryChange" from the inventory rewrites the save. Adding items grows the inventory in
 * steps of four slots when they don't fit. ClearOnDestroy writes a last save and unsubscribes.
 */
using System.Collections.Generic;
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    public class PlayerInboxController : IModelViewSubscriber
    {
        private Inventory _inboxInventory;
        /// <summary>
        /// Slot count for a new inbox; also passed to CompressAndOptimizeInventory when a saved
        /// inbox is loaded.
        /// </summary>
        private const int INIT_SLOTS_AMOUNT = 16;

        private bool _clearInbox = false;

        public PlayerInboxController()
        {
            PlayerInboxSaveModel playerInboxSaveModel = ReadSaveModel();
            // The inventory model is null only when no save key exists, because the parameterless
            // PlayerInboxSaveModel leaves it unset while the JSON constructor always creates one.
            if (playerInboxSaveModel.InboxInventorySaveModel != null && !_clearInbox)
            {
                _inboxInventory = new Inventory(playerInboxSaveModel.InboxInventorySaveModel);
                OptimizeInventory();
            }
            else
            {
                InitializeDefaults();
            }

            // The subscription is made after creation and compaction, so this object writes no
            // save for those steps.
            _inboxInventory.Subscribe(this);
        }

        public void OnNewMessage(IModelViewEventBroadcaster model, string type, object body = null)
        {
            if (type == "OnInventoryChange")
            {
                OnInventoryChange();
            }
        }

        public Inventory GetInventory()
        {
            return _inboxInventory;
        }

        public void AddToInventory(Dictionary<ItemBase, int> itemsToAdd)
        {
            foreach (var itemToAdd in itemsToAdd)
            {
                AddToInventory(itemToAdd.Key, itemToAdd.Value);
            }
        }

        public void AddToInventory(ItemBase item, int amount = 1)
        {
            if (item == ItemBase.ItemBaseNull)
                return;

            if (!_inboxInventory.CanBeAddedItem(item, amount))
            {
                // The slots needed are the amount divided by MaxInSlot, rounded up. For amount 25
                // and MaxInSlot 10 this gives (24 / 10) + 1 = 3. An amount of 0 gives (-1 / 10) +
                // 1 = 1, because integer division truncates toward zero.
                int slotsAmountForItems = ((amount - 1) / item.BaseProperties.MaxInSlot) + 1;
                ExpandForItemsCount(slotsAmountForItems);
            }

            _inboxInventory.AddItemsPack(item, amount);
        }

        public void AddItemHolder(ItemHolder itemHolder)
        {
            if (!_inboxInventory.CanBeAddedItem(itemHolder.Item, itemHolder.GetItemAmount()))
            {
                int slotsAmountForItems = ((itemHolder.GetItemAmount() - 1) / itemHolder.Item.BaseProperties.MaxInSlot) + 1;
                ExpandForItemsCount(slotsAmountForItems);
            }
            _inboxInventory.Add(itemHolder);
        }

        public void ClearOnDestroy()
        {
            // Writes the current state before unsubscribing; after this call, inventory changes
            // are no longer saved.
            if (_inboxInventory != null)
            {
                WriteSaveModelToDisk();
                _inboxInventory.Unsubscribe(this);
            }
        }

        public void ExpandForItemsCount(int itemsCount)
        {
            // Free slots are subtracted first, and only the remaining need is added, rounded up to
            // a multiple of 4. For example, needing 3 slots with 1 free leaves 2, so (1 / 4) + 1 =
            // 1 step, and 4 slots are added to MaxSlotsAmount.
            itemsCount -= _inboxInventory.GetFreeSlotsAmount();

            if (itemsCount > 0)
            {
                int addSlotsCount = ((itemsCount - 1) / 4) + 1;
                _inboxInventory.ExpandInventory(_inboxInventory.MaxSlotsAmount + (addSlotsCount * 4));
            }
        }

        private void OnInventoryChange()
        {
            WriteSaveModelToDisk();
        }

        private void InitializeDefaults()
        {
            _inboxInventory = new Inventory(INIT_SLOTS_AMOUNT);
        }

        private void OptimizeInventory()
        {
            _inboxInventory.CompressAndOptimizeInventory(4, INIT_SLOTS_AMOUNT);
        }

        private PlayerInboxSaveModel ReadSaveModel()
        {
            if (PlayerPrefs.HasKey("PlayerInboxSave"))
            {
                string readString = PlayerPrefs.GetString("PlayerInboxSave");
                // Decryption must use the same key as the encryption in WriteSaveModelToDisk
                // before the text is parsed as JSON.
                string decryptedString = AES.Decrypt(readString, "ENCRYPTION_KEY_PLACEHOLDER");
                JSONObject playerInboxSaveModelJson = new JSONObject(decryptedString);
                PlayerInboxSaveModel playerSaveModel = new PlayerInboxSaveModel(playerInboxSaveModelJson);
                return playerSaveModel;
            }

            return new PlayerInboxSaveModel();
        }

        private void WriteSaveModelToDisk()
        {
            PlayerInboxSaveModel playerInboxSaveModel = new PlayerInboxSaveModel();
            playerInboxSaveModel.InboxInventorySaveModel = _inboxInventory.GetInventoryBaseSaveModel();

            string serializedJson = playerInboxSaveModel.GetSerializedJson().ToString();
            string encryptedString = AES.Encrypt(serializedJson, "ENCRYPTION_KEY_PLACEHOLDER");

            PlayerPrefs.SetString("PlayerInboxSave", encryptedString);
            // PlayerPrefs.Save writes to disk immediately instead of waiting for the application
            // to quit, so each inventory change is persisted at once.
            PlayerPrefs.Save();
        }
    }

    public class PlayerInboxSaveModel
    {
        public InventorySaveModel InboxInventorySaveModel;

        public PlayerInboxSaveModel()
        {
        }

        public PlayerInboxSaveModel(JSONObject inboxSaveModelJson)
        {
            // Reads the key "InboxInventory", the same key GetSerializedJson writes.
            InboxInventorySaveModel = new InventorySaveModel(inboxSaveModelJson["InboxInventory"]);
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject["InboxInventory"] = InboxInventorySaveModel.GetSerializedJson();

            return jsonObject;
        }
    }
}
