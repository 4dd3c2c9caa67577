// Stands in for NGUI's event system (UICamera, UIEventListener, EventDelegate): nothing is
// ray-cast; the host and tests raise clicks and drags on a named GameObject through UICamera.Click
// and UICamera.Drag, which reach its UIEventListener delegates and its NGUI messages.

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a UI camera. Events are raised by Click and Drag (stand-in only), not by input.
/// </summary>
public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> _cameras = new List<UICamera>();

    /// <summary>
    /// The camera of the first enabled UICamera, else the main camera.
    /// </summary>
    public static Camera currentCamera
    {
        get
        {
            foreach (var uiCamera in _cameras)
            {
                var camera = uiCamera != null ? uiCamera.GetComponent<Camera>() : null;
                if (camera != null)
                {
                    return camera;
                }
            }

            return Camera.main;
        }
    }

    /// <summary>
    /// A tap on go (stand-in only): press, release, then click, each to the listener first and then
    /// as a message to the object's scripts. Stops as soon as the object goes inactive.
    /// </summary>
    public static void Click(GameObject go)
    {
        Press(go, true);
        Press(go, false);
        if (IsLive(go))
        {
            UIEventListener.Find(go)?.onClick?.Invoke(go);
            Notify(go, "OnClick", null);
        }
    }

    /// <summary>
    /// A drag over go by delta (stand-in only): drag start, one drag step, drag end.
    /// </summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        Notify(go, "OnDragStart", null);
        if (IsLive(go))
        {
            UIEventListener.Find(go)?.onDrag?.Invoke(go, delta);
            Notify(go, "OnDrag", delta);
        }

        Notify(go, "OnDragEnd", null);
        Notify(go, "OnDragFinish", null);
    }

    private static void Press(GameObject go, bool pressed)
    {
        if (IsLive(go))
        {
            UIEventListener.Find(go)?.onPress?.Invoke(go, pressed);
            Notify(go, "OnPress", pressed);
        }
    }

    private static bool IsLive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// The NGUI message to the scripts of go, while it is active; scripts without it are skipped.
    /// </summary>
    private static void Notify(GameObject go, string message, object arg)
    {
        if (IsLive(go))
        {
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnEnable()
    {
        _cameras.Add(this);
    }

    private void OnDisable()
    {
        _cameras.Remove(this);
    }
}

/// <summary>
/// Per-object event delegates, reached by UICamera's events.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public delegate void BoolDelegate(GameObject go, bool state);

    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    /// <summary>
    /// The object's listener, added on first use.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        return Find(go) ?? go.AddComponent<UIEventListener>();
    }

    internal static UIEventListener Find(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : null;
    }
}

/// <summary>
/// A callback kept in an NGUI event list such as UIScrollBar.onChange.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    public bool Execute()
    {
        if (_callback == null)
        {
            return false;
        }

        _callback();
        return true;
    }

    /// <summary>
    /// Runs every delegate of the list; a callback may change the list while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }

        foreach (var eventDelegate in list.ToArray())
        {
            eventDelegate?.Execute();
        }
    }
}
