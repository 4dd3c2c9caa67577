using System.Collections.Generic;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents
{
    /// <summary>
    /// Bus of UI events. Delivery is synchronous, in subscription order, over a copy of the
    /// subscribers, so a handler may subscribe or unsubscribe while an event is delivered.
    /// </summary>
    public class UiEventsBroadcaster
    {
        private readonly Dictionary<UiEventType, List<IUiEventSubscriber>> _subscribers = new Dictionary<UiEventType, List<IUiEventSubscriber>>();

        /// <summary>
        /// The broadcaster created last; it is created at start.
        /// </summary>
        public static UiEventsBroadcaster Instance { get; private set; }

        public UiEventsBroadcaster()
        {
            Instance = this;
        }

        public void Subscribe(UiEventType type, IUiEventSubscriber subscriber)
        {
            if (!_subscribers.TryGetValue(type, out var list))
            {
                _subscribers[type] = list = new List<IUiEventSubscriber>();
            }

            list.Add(subscriber);
        }

        public void Unsubscribe(UiEventType type, IUiEventSubscriber subscriber)
        {
            if (_subscribers.TryGetValue(type, out var list))
            {
                list.Remove(subscriber);
            }
        }

        public void Publish(UiEventType type, UiEventBase uiEvent)
        {
            if (!_subscribers.TryGetValue(type, out var list))
            {
                return;
            }

            foreach (var subscriber in list.ToArray())
            {
                subscriber.ReceiveUiEvent(uiEvent);
            }
        }

        /// <summary>
        /// For callers holding the event as object; it must be a UiEventBase.
        /// </summary>
        public void Publish(UiEventType type, object uiEvent)
        {
            Publish(type, (UiEventBase) uiEvent);
        }
    }
}
