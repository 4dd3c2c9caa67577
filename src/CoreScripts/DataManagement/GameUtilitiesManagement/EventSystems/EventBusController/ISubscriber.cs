namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController
{
    public interface ISubscriber
    {
        /// <summary>
        /// Receives every message published on the topics this subscriber joined.
        /// </summary>
        void ReceiveMessage(BaseEventBusMessage baseMessage);
    }
}
