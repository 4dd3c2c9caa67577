/*
 * Stores one public string id on a GameObject, also active in edit mode.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
{
    [ExecuteInEditMode]
    public class UniqueIdComponent : MonoBehaviour
    {
        public string UniqueId;
    }
}
