/*
 * Contract for a bounded nav-mesh volume. Each point query returns success as a bool and hands the
 * point back through an out parameter.
 */
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.NavMeshComponents
{
    public interface INavMeshBox
    {
        Bounds GetBounds();
        bool GetPointInside(out Vector3 targetPosition);
        bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius = 1f);
    }
}
