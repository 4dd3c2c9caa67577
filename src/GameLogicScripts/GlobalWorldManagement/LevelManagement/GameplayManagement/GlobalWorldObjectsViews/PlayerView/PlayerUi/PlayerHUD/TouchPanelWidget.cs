/*
 * Touch area that shows the localized swipe-to-rotate hint in upper case and passes each NGUI drag
 * on its own game object to OnDragHandler.
 */
using System;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class TouchPanelWidget : UiBaseWidgetView
    {
        [SerializeField]
        protected UILabel _label;

        public Action<GameObject, Vector2> OnDragHandler; 

        protected override void OnInitialize()
        {
            _label.text = Localization.Get("ui-swipe_to_rotate").ToUpperInvariant();
            UIEventListener.Get(gameObject).onDrag += Drag;
        }

        private void Drag(GameObject go, Vector2 delta)
        {
            // With no handler assigned, drags are ignored.
            if (OnDragHandler != null)
            {
                OnDragHandler(go, delta);
            }
        }
    }
}
