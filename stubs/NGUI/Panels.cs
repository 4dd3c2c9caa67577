// Stands in for NGUI's panels and scrolling (UIPanel, UIScrollView, UIScrollBar, UIDragScrollView)
// and its UI root (UIRoot): panels keep their clip values, scroll views move their panel, nothing is
// drawn.

using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>
    /// Raised whenever clipOffset changes.
    /// </summary>
    public OnClippingMoved onClipMove;

    public int depth;

    /// <summary>
    /// Clip centre (x, y) and size (z, w) in the panel's local space; a zero size clips nothing.
    /// </summary>
    public Vector4 baseClipRegion;

    [SerializeField] private float _alpha = 1f;
    [SerializeField] private Vector2 _clipOffset;

    public override float alpha
    {
        get => _alpha;
        set => _alpha = Mathf.Clamp01(value);
    }

    public Vector2 clipOffset
    {
        get => _clipOffset;
        set
        {
            if (_clipOffset == value)
            {
                return;
            }

            _clipOffset = value;
            onClipMove?.Invoke(this);
        }
    }

    /// <summary>
    /// The clip size, or the screen's size for a panel that does not clip.
    /// </summary>
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f && baseClipRegion.w > 0f)
        {
            return new Vector2(baseClipRegion.z, baseClipRegion.w);
        }

        return new Vector2(Screen.width, Screen.height);
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public Movement movement = Movement.Horizontal;

    public UIPanel panel => GetComponent<UIPanel>();

    /// <summary>
    /// Content bounds are never cached here, so there is nothing to drop.
    /// </summary>
    public void InvalidateBounds()
    {
    }

    /// <summary>
    /// Moves happen at once, with no spring running, so there is nothing to stop.
    /// </summary>
    public void DisableSpring()
    {
    }

    /// <summary>
    /// Moves the panel by the given amount on the free axes and shifts its clip back by the same
    /// amount, so the content scrolls under a clip that stays in place.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        if (movement == Movement.Horizontal)
        {
            relative.y = 0f;
        }
        else if (movement == Movement.Vertical)
        {
            relative.x = 0f;
        }

        relative.z = 0f;
        transform.localPosition += relative;
        var scrolledPanel = panel;
        if (scrolledPanel != null)
        {
            scrolledPanel.clipOffset -= new Vector2(relative.x, relative.y);
        }
    }
}

/// <summary>
/// Drags on this object's collider scroll the given scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private void OnDrag(Vector2 delta)
    {
        if (scrollView != null)
        {
            scrollView.MoveRelative(delta);
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] private float _value;

    /// <summary>
    /// Clamped to 0..1; a change runs onChange.
    /// </summary>
    public float value
    {
        get => _value;
        set
        {
            var clamped = Mathf.Clamp01(value);
            if (clamped == _value)
            {
                return;
            }

            _value = clamped;
            EventDelegate.Execute(onChange);
        }
    }
}

/// <summary>
/// The root of the UI, sized to manualHeight virtual pixels whatever the screen height.
/// </summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    /// <summary>
    /// UI pixels per screen pixel.
    /// </summary>
    public float pixelSizeAdjustment => Screen.height > 0 ? (float) manualHeight / Screen.height : 1f;

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}
