using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions
{
    /// <summary>
    /// Points at a renderer whose material is tinted at run time.
    /// </summary>
    public class MaterialLink : MonoBehaviour
    {
        [SerializeField] private MeshRenderer _renderer;

        /// <summary>
        /// The renderer's own material copy, so tinting it leaves the shared material unchanged.
        /// </summary>
        public Material GetInstanceMaterial()
        {
            return _renderer.material;
        }
    }
}
