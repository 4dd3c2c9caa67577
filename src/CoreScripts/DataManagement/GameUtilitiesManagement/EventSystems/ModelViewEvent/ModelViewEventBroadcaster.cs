using System.Collections.Generic;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent
{
    /// <summary>
    /// Delivers a model's messages to its views, synchronously and over a copy of the subscribers.
    /// A model that owns a broadcaster passes itself as mainBroadcaster, so views receive the model.
    /// </summary>
    public class ModelViewEventBroadcaster : IModelViewEventBroadcaster
    {
        private readonly List<IModelViewSubscriber> _subscribers = new List<IModelViewSubscriber>();

        public void Subscribe(IModelViewSubscriber subscriber)
        {
            _subscribers.Add(subscriber);
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        public void Publish(string type, object body = null, IModelViewEventBroadcaster mainBroadcaster = null)
        {
            foreach (var subscriber in _subscribers.ToArray())
            {
                subscriber.OnNewMessage(mainBroadcaster ?? this, type, body);
            }
        }
    }
}
