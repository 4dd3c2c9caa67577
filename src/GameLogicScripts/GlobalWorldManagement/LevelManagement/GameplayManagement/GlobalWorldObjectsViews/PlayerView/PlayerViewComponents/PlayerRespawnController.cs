/*
 * Handles "Respawn" messages on PlayerEvents by returning the player to the default position, at
 * most once per 120 seconds of wall-clock time. Requests that come too early instead show a log
 * text with the remaining seconds. The constructor subscribes, and ManualDestroy must be called to
 * unsubscribe.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using System;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    public class PlayerRespawnController : ISubscriber
    {
        /// <summary>
        /// Starts as DateTime.MinValue, so the first request always passes the cooldown.
        /// </summary>
        private DateTime _lastRespawnTime;
        private PlayerViewController _player;
        
        public PlayerRespawnController(PlayerViewController playerViewController)
        {
            _player = playerViewController;
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
        }

        public void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                if (baseMessage.MessageName == "Respawn")
                {
                    Respawn();
                }
            }
        }

        /// <summary>
        /// For example, 45.3 seconds after the last respawn, 74.7 seconds remain, which is shown
        /// rounded up as 75. The timestamp is updated only on success.
        /// </summary>
        private void Respawn()
        {
            var time = DateTime.Now - _lastRespawnTime;
            if (time.TotalSeconds > 120)
            {
                _lastRespawnTime = DateTime.Now;
                _player.PlaceOnDefaultPosition();
            }
            else
            {
                var text = string.Format(Localization.Get("respawn_time_info"), Mathf.CeilToInt((float)(120 - time.TotalSeconds)));
                UiEventsBroadcaster.Instance.Publish(UiEventType.ShowLogText, new UiShowLogTextMessage("ShowLogText", text));
            }
        }
    }
}
