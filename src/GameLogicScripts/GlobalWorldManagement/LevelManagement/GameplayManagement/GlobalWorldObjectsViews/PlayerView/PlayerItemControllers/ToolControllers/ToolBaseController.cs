/*
 * Base class for pooled tool controllers held by the player. Initialize caches the transform and
 * the player's world interaction controller before calling the OnInitialize hook. SetSelectedItem
 * stores the item before calling OnItemSet, and ManualUpdate passes the frame delta to
 * OnManualUpdate, so subclasses run only when their owner calls these methods. Hints reach the UI
 * as InteractWithObject events.
 */
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class ToolBaseController : MonoBehaviour, IPoolObject
    {
        //cached
        protected Transform CachedTransform;
        
        //state
        protected ItemBase SelectedItem;

        protected PlayerWorldInteractionController PlayerWorldInteractionController;

        public void Initialize()
        {
            CachedTransform = transform;
            // Must run before any subclass raycasts, since the subclasses raycast through this
            // controller.
            PlayerWorldInteractionController = LevelManager.Instance.GameplayManager.Player.WorldInteractionController;
            OnInitialize();
        }

        public void SetSelectedItem(ItemBase selectedItem)
        {
            SelectedItem = selectedItem;
            OnItemSet();
        }

        protected virtual void OnItemSet()
        {
        }

        public virtual void OnObjectPulled()
        { 
        }

        public virtual void OnObjectGetFromPull()
        { 
        }

        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
        }

        public Transform GetCachedTransform()
        {
            return CachedTransform;
        }
        
        /// <summary>
        /// Showing sends the message after Localization.Get; hiding sends a hide event with no
        /// text.
        /// </summary>
        public void ShowHint(bool show, string message = null)
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, 
                show ? new UiEventBase(UiEventType.InteractWithObject, "ShowInteractionHint", Localization.Get(message)) 
                    : new UiEventBase(UiEventType.InteractWithObject, "HideInteractionHint"));
        }

        /// <summary>
        /// The checks run in order, and Tile, Wallpapers and Paint must all be set for the first
        /// key. A mask with Tile and PuttyHole but no Paint therefore gives the putty key, and a
        /// mask matching none of the checks gives an empty string.
        /// </summary>
        protected string GetHintMessageWhenCantInteract(int interactType)
        {
            if (BitmaskHelper.IsSet(interactType, (int) InteractionTypes.Tile) &&
                BitmaskHelper.IsSet(interactType, (int) InteractionTypes.Wallpapers) &&
                BitmaskHelper.IsSet(interactType, (int) InteractionTypes.Paint))
                return "ui-hint_need_wallpapers_or_paint_or_tile";
            if (BitmaskHelper.IsSet(interactType, (int) InteractionTypes.PuttyHole))
                return "ui-hint_need_putty";
            if (BitmaskHelper.IsSet(interactType, (int) InteractionTypes.Mouth))
                return "ui-hint_need_mop";
            return "";
        }

        protected virtual void OnInitialize()
        { }

        protected virtual void OnManualUpdate(float delta)
        { }
    }
}
