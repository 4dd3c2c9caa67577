/*
 * A shared callback delegate and the mode enums for spline control, covering end-point handling,
 * orientation source and wrap behaviour.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.SplineController
{
    public delegate void OnEndCallback();

    public enum eEndPointsMode
    {
        AUTO,
        AUTOCLOSED,
        EXPLICIT
    }

    public enum eOrientationMode
    {
        NODE,
        TANGENT
    }

    public enum eWrapMode
    {
        ONCE,
        LOOP
    }
}
