namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController
{
    /// <summary>
    /// Message of the event bus; concrete messages derive from it and are cast down by topic.
    /// </summary>
    public class BaseEventBusMessage
    {
        public BaseEventBusMessage(Topic messageType, string messageName, object customData = null)
        {
            MessageType = messageType;
            MessageName = messageName;
            CustomData = customData;
        }

        public Topic MessageType { get; private set; }
        public string MessageName { get; private set; }
        public object CustomData { get; private set; }
    }
}
