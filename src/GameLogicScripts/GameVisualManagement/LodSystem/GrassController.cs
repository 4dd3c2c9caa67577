using UnityEngine;

namespace GameLogicScripts.GameVisualManagement.LodSystem
{
    /// <summary>
    /// Shows or hides the grass placed under its object, following the quality preset.
    /// </summary>
    public class GrassController : MonoBehaviour
    {
        public void EnableGrass(bool enable)
        {
            foreach (var grassRenderer in GetComponentsInChildren<Renderer>(true))
            {
                grassRenderer.enabled = enable;
            }
        }
    }
}
