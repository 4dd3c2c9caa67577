// Stands in for NGUI's NGUITools helpers: adding prefab children, finding components above an
// object, layers and widget depths.

using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Instantiates prefab under parent, keeping the prefab's local position, rotation and scale,
    /// on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            var t = go.transform;
            var source = prefab.transform;
            t.parent = parent.transform;
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            go.layer = parent.layer;
        }

        return go;
    }

    /// <summary>
    /// The first T on go or above it, or null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            var component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts go and everything under it on the layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        var t = go.transform;
        for (var i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Adds adjustment to the depth of every panel and widget under go, inactive ones too.
    /// </summary>
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null || adjustment == 0)
        {
            return;
        }

        foreach (var panel in go.GetComponentsInChildren<UIPanel>(true))
        {
            panel.depth += adjustment;
        }

        foreach (var widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth += adjustment;
        }
    }

    /// <summary>
    /// The children of t in order, without the inactive ones if asked.
    /// </summary>
    internal static List<Transform> GetChildren(Transform t, bool activeOnly)
    {
        var children = new List<Transform>();
        for (var i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (!activeOnly || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }

        return children;
    }
}
