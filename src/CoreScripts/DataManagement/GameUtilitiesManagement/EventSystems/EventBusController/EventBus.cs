using System.Collections.Generic;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController
{
    /// <summary>
    /// Game-wide message bus. Delivery is synchronous, in subscription order, over a copy of the
    /// topic's subscribers, so a handler may subscribe or unsubscribe while a message is delivered.
    /// </summary>
    public class EventBus
    {
        private readonly Dictionary<Topic, List<ISubscriber>> _subscribers = new Dictionary<Topic, List<ISubscriber>>();

        /// <summary>
        /// The bus created last; the data manager creates it at start.
        /// </summary>
        public static EventBus Instance { get; private set; }

        public EventBus()
        {
            Instance = this;
        }

        public void Subscribe(Topic topic, ISubscriber subscriber)
        {
            if (!_subscribers.TryGetValue(topic, out var list))
            {
                _subscribers[topic] = list = new List<ISubscriber>();
            }

            list.Add(subscriber);
        }

        public void Unsubscribe(Topic topic, ISubscriber subscriber)
        {
            if (_subscribers.TryGetValue(topic, out var list))
            {
                list.Remove(subscriber);
            }
        }

        public void Publish(Topic topic, BaseEventBusMessage message)
        {
            if (!_subscribers.TryGetValue(topic, out var list))
            {
                return;
            }

            foreach (var subscriber in list.ToArray())
            {
                subscriber.ReceiveMessage(message);
            }
        }
    }
}
