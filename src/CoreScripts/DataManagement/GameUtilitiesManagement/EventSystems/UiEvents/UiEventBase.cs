namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents
{
    /// <summary>
    /// UI event; concrete events derive from it and are cast down by type and name.
    /// </summary>
    public class UiEventBase
    {
        public UiEventBase(UiEventType messageType, string messageName, object customData = null)
        {
            MessageType = messageType;
            MessageName = messageName;
            CustomData = customData;
        }

        public UiEventType MessageType { get; private set; }
        public string MessageName { get; private set; }
        public object CustomData { get; private set; }
    }
}
