// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, TextAnchor): styles hold their values and
// nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Would draw the text in the rectangle; nothing is drawn.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
