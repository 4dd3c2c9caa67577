/*
 * Lists the kinds of UI event, from button clicks and touches to notifications and item
 * drag-and-drop. UiButtonClicked is 0, so a default UiEventType equals it.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents
{
    public enum UiEventType
    {
        UiButtonClicked,
        UiButtonPressed,
        ShowUiView,
        VirtualGamepadStickMove,
        OnScreenTouch,
        OnButtonPress,
        ShowNotification,
        ShowCenterHint,
        ButtonColorStateChange,
        OnItemDrop,
        OnItemAdd,
        ShowLogText,
        ShowPlayerDamageFx,
        UiModeChange,
        OnDragItemHolderSlot,
        PlayerCameraRotationChange,
        ScreenJoystickMove,
        InteractWithObject,
        UiTouchWidgetDrag
    }
}
