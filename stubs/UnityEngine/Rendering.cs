// Stand-in for Unity's renderer-style components (Renderer, MeshRenderer, MeshFilter, Light, TextMesh,
// ParticleSystem, Terrain) and RenderSettings: they hold the values set on them and draw nothing.
// What Unity serializes is held in public or [SerializeField] fields, so Instantiate copies it.
namespace UnityEngine
{
    /// <summary>
    /// Holds the materials of an object. <see cref="material"/> and <see cref="materials"/> give this
    /// renderer its own copies on first read, named "&lt;name&gt; (Instance)", as Unity does.
    /// </summary>
    public class Renderer : Component
    {
        // Replaced on every change, never changed in place, so arrays handed out stay as they were.
        [SerializeField] private Material[] _sharedMaterials = new Material[0];

        public bool enabled = true;

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set => ReplaceFirst(value);
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>This renderer's own copy of its first material (a blank one when it has none).</summary>
        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0)
                {
                    _sharedMaterials = new[] { new Material { name = "Default-Material" } };
                }

                ReplaceFirst(OwnCopy(_sharedMaterials[0]));
                return _sharedMaterials[0];
            }
            set => sharedMaterial = value;
        }

        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get
            {
                var copies = new Material[_sharedMaterials.Length];
                for (int i = 0; i < copies.Length; i++)
                {
                    copies[i] = OwnCopy(_sharedMaterials[i]);
                }

                _sharedMaterials = copies;
                return (Material[])copies.Clone();
            }
            set => sharedMaterials = value;
        }

        /// <summary>
        /// The world-space box around the mesh of this object's MeshFilter; a box of no size at the
        /// object's position when there is no mesh.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                var mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }

                var local = mesh.bounds;
                var toWorld = transform.localToWorldMatrix;
                var world = new Bounds(toWorld.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    var e = local.extents;
                    var offset = new Vector3((corner & 1) == 0 ? -e.x : e.x, (corner & 2) == 0 ? -e.y : e.y,
                        (corner & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(toWorld.MultiplyPoint3x4(local.center + offset));
                }

                return world;
            }
        }

        private void ReplaceFirst(Material value)
        {
            var copy = _sharedMaterials.Length > 0 ? (Material[])_sharedMaterials.Clone() : new Material[1];
            copy[0] = value;
            _sharedMaterials = copy;
        }

        private Material OwnCopy(Material source)
        {
            if (source == null || ReferenceEquals(source._instanceOwner, this))
            {
                return source;
            }

            return new Material(source) { name = source.name + " (Instance)", _instanceOwner = this };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Holds the mesh of an object; <see cref="mesh"/> gives this filter its own copy on first read.</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh { _instanceOwner = this };
                }
                else if (!ReferenceEquals(sharedMesh._instanceOwner, this))
                {
                    var copy = sharedMesh.Copy(sharedMesh.name + " Instance");
                    copy._instanceOwner = this;
                    sharedMesh = copy;
                }

                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>Knows whether it is playing; no particle is simulated or drawn.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }

    /// <summary>A flat terrain: its surface lies at the terrain's own height.</summary>
    public class Terrain : Behaviour
    {
        /// <summary>The height of the surface at the point, relative to the terrain's position: 0 on a flat terrain.</summary>
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    /// <summary>The scene's fog settings, held with Unity's defaults.</summary>
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
