/*
 * Debug helpers that draw a wire cube and a vector with Debug.DrawLine, which shows lines in the
 * Scene view for one frame by default. Both methods are static and need no instance of the
 * component.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public class GismoDrawHelper : MonoBehaviour
    {
        public static void DrawLinedCube(Vector3 pos, float size, Color color)
        {
            // size is the full edge length; for size 2 at the origin, the corners sit at ±1 on
            // every axis.
            float len = size / 2;

            // The twelve edges are drawn as the four vertical edges, then the four edges of the
            // top face, then the four of the bottom face.
            Debug.DrawLine(new Vector3(pos.x - len, pos.y - len, pos.z - len), new Vector3(pos.x - len, pos.y + len, pos.z - len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y - len, pos.z - len), new Vector3(pos.x + len, pos.y + len, pos.z - len), color);
            Debug.DrawLine(new Vector3(pos.x - len, pos.y - len, pos.z + len), new Vector3(pos.x - len, pos.y + len, pos.z + len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y - len, pos.z + len), new Vector3(pos.x + len, pos.y + len, pos.z + len), color);

            Debug.DrawLine(new Vector3(pos.x - len, pos.y + len, pos.z - len), new Vector3(pos.x + len, pos.y + len, pos.z - len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y + len, pos.z - len), new Vector3(pos.x + len, pos.y + len, pos.z + len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y + len, pos.z + len), new Vector3(pos.x - len, pos.y + len, pos.z + len), color);
            Debug.DrawLine(new Vector3(pos.x - len, pos.y + len, pos.z + len), new Vector3(pos.x - len, pos.y + len, pos.z - len), color);

            Debug.DrawLine(new Vector3(pos.x - len, pos.y - len, pos.z - len), new Vector3(pos.x + len, pos.y - len, pos.z - len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y - len, pos.z - len), new Vector3(pos.x + len, pos.y - len, pos.z + len), color);
            Debug.DrawLine(new Vector3(pos.x + len, pos.y - len, pos.z + len), new Vector3(pos.x - len, pos.y - len, pos.z + len), color);
            Debug.DrawLine(new Vector3(pos.x - len, pos.y - len, pos.z + len), new Vector3(pos.x - len, pos.y - len, pos.z - len), color);
        }

        public static void DrawVector(Vector3 startPos, Vector3 vectorToDraw, Color color)
        {
            // vectorToDraw is an offset, so the line ends at startPos plus it, not at vectorToDraw
            // itself.
            var destPosition = startPos + vectorToDraw;
            Debug.DrawLine(startPos, destPosition, color);
        }
    }
}
