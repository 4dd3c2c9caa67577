/*
 * Contract for objects that accept UI events as UiEventBase instances.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents
{
    public interface IUiEventSubscriber
    {
        void ReceiveUiEvent(UiEventBase uiEvent);
    }
}
