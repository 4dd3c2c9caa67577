/*
 * Sniper scope overlay. Each time the widget is enabled, its fade widget goes from its current
 * colour to transparent over 0.3 seconds; on disable it is reset to full alpha.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using CoreScripts.SoundManagement;
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class SniperRifleAimView : UiBaseWidgetView
    {
        [SerializeField]
        private UIWidget _fade;

        private Tween _fadeTween;

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnWidgetEnable()
        {
            // Each enable starts a new tween from whatever colour the widget has, which
            // OnWidgetDisable resets to alpha 1.
            _fadeTween = DOTween.ToAlpha(() => _fade.color, value => _fade.color = value, 0.0f, 0.3f);
        }

        /// <summary>
        /// A fade still running is stopped first, so it cannot clear the reset widget.
        /// </summary>
        protected override void OnWidgetDisable()
        {
            _fadeTween.Kill();
            _fade.alpha = 1.0f;
        }
    }
}
