/*
 * A placed item inside an InteriorPlacer that can be sold back; selling announces the removal so
 * the placer frees its slot, then destroys the object.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems
{
    public class InteriorPlacerItemPlacedController : MonoBehaviour, ISaleObject
    {
        /// <summary>
        /// Sale price is 75% of the shop price, truncated, e.g. 99 gives 74; a free item or an
        /// empty item sells for 0.
        /// </summary>
        public int Price => !_isFree && _mainItem != ItemBase.ItemBaseNull ? (int) (0.75f * _mainItem.BaseProperties.ShopPrice.Value) : 0;

        public InteriorPlacer Placer { get; private set; }
        
        private ItemBase _mainItem;
        private bool _isFree;

        public void Initialize(InteriorPlacer placer, ItemBase mainItem, bool isFree)
        {
            Placer = placer;
            _mainItem = mainItem;
            _isFree = isFree;
        }

        public ItemBase GetMainItem() => _mainItem;

        public bool Sell()
        {
            // The room id is read before the object is destroyed; it is empty when the placer has
            // no room.
            string parentRoomId = Placer.ParentRoom != null ? Placer.ParentRoom.UniqueId : string.Empty;
            EventBus.Instance.Publish(Topic.InteriorPlacerUpdateEvents, new BaseEventBusMessage(Topic.InteriorPlacerUpdateEvents, "removed_object", this));
            EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved", parentRoomId));
                
            Destroy(gameObject);
            
            return true;
        }
    }
}
