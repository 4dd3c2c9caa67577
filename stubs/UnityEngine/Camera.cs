// Stand-in for Unity's Camera: holds its settings, draws nothing, and computes the rays and
// viewport/screen conversions from its transform and the screen size.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3,
    }

    /// <summary>
    /// A camera looking along its transform's forward, covering the whole screen. Viewport
    /// coordinates run 0..1 from the bottom left; screen coordinates are pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        private float? _aspect;

        /// <summary>
        /// The first enabled camera on an active object named "MainCamera" (tags are not held by the
        /// stand-in's GameObject), else the first enabled camera; null when there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }

                    if (camera.gameObject.name == "MainCamera")
                    {
                        return camera;
                    }

                    if (first == null)
                    {
                        first = camera;
                    }
                }

                return first;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;

        /// <summary>Half the view height in world units, when orthographic.</summary>
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public int cullingMask = -1;
        public float depth;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>Width over height: the screen's, unless set.</summary>
        public float aspect
        {
            get => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);
            set => _aspect = value;
        }

        public void ResetAspect() => _aspect = null;

        public Vector3 ViewportToScreenPoint(Vector3 position) =>
            new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        /// <summary>
        /// The ray through a viewport point (z ignored), starting on the near clip plane: from the
        /// camera's position through the point when perspective, along forward when orthographic.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float halfHeight = orthographic
                ? orthographicSize
                : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float sx = (position.x - 0.5f) * 2f * halfHeight * aspect;
            float sy = (position.y - 0.5f) * 2f * halfHeight;

            var t = transform;
            if (orthographic)
            {
                return new Ray(t.position + t.rotation * new Vector3(sx, sy, nearClipPlane), t.forward);
            }

            var local = new Vector3(sx, sy, 1f) * nearClipPlane;
            return new Ray(t.position + t.rotation * local, t.rotation * local);
        }
    }
}
