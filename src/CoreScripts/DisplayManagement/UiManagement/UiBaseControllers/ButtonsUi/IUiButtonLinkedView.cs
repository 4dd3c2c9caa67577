/*
 * Lets a view receive clicks and press or release changes from UiButtonController. It also names
 * the kinds of content a button can hold.
 */
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public interface IUiButtonLinkedView
    {
        void ButtonClicked(UiButtonController button);
        void ButtonPressed(UiButtonController button, bool pressed);
    }

    public enum UiButtonContentType {
        BackgroundSprite,
        IconSprite,
        Label
    }
}
