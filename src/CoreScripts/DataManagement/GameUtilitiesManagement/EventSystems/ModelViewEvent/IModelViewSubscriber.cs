/*
 * Receiving side of model-view messages: it gets the broadcaster, a string type and an optional
 * body.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent
{
    public interface IModelViewSubscriber

    {
        void OnNewMessage(IModelViewEventBroadcaster model, string type, object body = null);
    }
}
