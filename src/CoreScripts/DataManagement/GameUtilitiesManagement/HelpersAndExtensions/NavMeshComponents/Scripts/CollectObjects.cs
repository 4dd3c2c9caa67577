/*
 * Selects which objects are collected: all of them, those inside a volume, or children.
 */
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.NavMeshComponents.Scripts
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}
