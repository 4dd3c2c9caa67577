/*
 * Receives the start, move and finish stages of a screen touch, each as a ScreenTouchInfo.
 */
namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    public interface ITouchScreenCommandsAdapter
    {
        void OnTouchStart(ScreenTouchInfo touchInfo);
        void OnTouchMove(ScreenTouchInfo touchInfo);
        void OnTouchFinish(ScreenTouchInfo touchInfo);
    }
}
