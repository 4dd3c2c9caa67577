// Stands in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture) and sprite atlases
// (UIAtlas, UISpriteData): widgets hold their text, sprite, colour, alpha, depth and size and draw
// nothing.

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of widgets and panels: alpha that multiplies down the hierarchy.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>
    /// Own alpha times the final alpha of the nearest UIRect above this one.
    /// </summary>
    public float finalAlpha
    {
        get
        {
            var parentRect = FindParentRect();
            return parentRect != null ? alpha * parentRect.finalAlpha : alpha;
        }
    }

    public Transform cachedTransform => transform;

    public GameObject cachedGameObject => gameObject;

    private UIRect FindParentRect()
    {
        for (var t = transform.parent; t != null; t = t.parent)
        {
            var rect = t.GetComponent<UIRect>();
            if (rect != null)
            {
                return rect;
            }
        }

        return null;
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;

    public override float alpha
    {
        get => color.a;
        set => color.a = value;
    }

    public Vector2 localSize => new Vector2(width, height);

    /// <summary>
    /// Enabled, active in the hierarchy and not faded out.
    /// </summary>
    public bool isVisible => enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f;

    /// <summary>
    /// Where the transform sits inside the widget's rectangle: x 0 at the left edge, 1 at the
    /// right; y 0 at the bottom edge, 1 at the top.
    /// </summary>
    internal Vector2 pivotOffset
    {
        get
        {
            var index = (int) pivot;
            return new Vector2(index % 3 * 0.5f, 1f - index / 3 * 0.5f);
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1f;

    /// <summary>
    /// Takes the native size of the sprite from its atlas; an unknown sprite leaves the size.
    /// </summary>
    public void MakePixelPerfect()
    {
        var data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data != null)
        {
            SetDimensions(data.width, data.height);
        }
    }
}

public class UITexture : UIWidget
{
}

[System.Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

/// <summary>
/// An atlas prefab's component: the sprites it holds, by name, with their native sizes.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName) || spriteList == null)
        {
            return null;
        }

        return spriteList.Find(s => s != null && s.name == spriteName);
    }
}
