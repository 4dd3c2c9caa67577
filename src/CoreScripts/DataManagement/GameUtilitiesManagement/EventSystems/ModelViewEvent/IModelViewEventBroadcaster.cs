/*
 * Contract for an object that keeps model-view subscribers and publishes messages named by a
 * string type. The body and mainBroadcaster arguments are optional.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent
{
    public interface IModelViewEventBroadcaster
    {
        void Subscribe(IModelViewSubscriber subscriber);
        void Unsubscribe(IModelViewSubscriber subscriber);
        void Publish(string type, object body = null, IModelViewEventBroadcaster mainBroadcaster = null);
    }
}
