// Stand-in for Unity's asset types (Material, Shader, textures, Sprite, Mesh, AudioClip, animation
// clips): they hold the values set on them; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known only by name.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        /// <summary>The shader of that name; the same object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (!Found.TryGetValue(name, out var shader))
            {
                Found[name] = shader = new Shader { name = name };
            }

            return shader;
        }
    }

    /// <summary>
    /// Holds the shader properties set on it. A new material has the colour "_Color" white and the
    /// main texture scale (1, 1).
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _textureScales = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> _textureOffsets = new Dictionary<string, Vector2>();

        /// <summary>The renderer this material was copied for by <see cref="Renderer.material"/>, if any.</summary>
        internal Renderer _instanceOwner;

        public Material()
        {
            _colors["_Color"] = Color.white;
        }

        public Material(Shader shader) : this()
        {
            this.shader = shader;
        }

        /// <summary>A copy of <paramref name="source"/>: its name, shader and every property.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _textureScales = new Dictionary<string, Vector2>(source._textureScales);
            _textureOffsets = new Dictionary<string, Vector2>(source._textureOffsets);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => _textureOffsets.TryGetValue("_MainTex", out var v) ? v : Vector2.zero;
            set => _textureOffsets["_MainTex"] = value;
        }

        public void SetColor(string name, Color value) => _colors[name] = value;

        /// <summary>The colour set under that name, or clear black when none was.</summary>
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : new Color(0f, 0f, 0f, 0f);

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;

        public void SetTexture(string name, Texture value) => _textures[name] = value;

        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var t) ? t : null;

        public void SetTextureScale(string name, Vector2 value) => _textureScales[name] = value;

        public Vector2 GetTextureScale(string name) => _textureScales.TryGetValue(name, out var s) ? s : Vector2.one;

        /// <summary>True when a value is held under that name.</summary>
        public bool HasProperty(string name) =>
            _colors.ContainsKey(name) || _floats.ContainsKey(name) || _textures.ContainsKey(name) ||
            _textureScales.ContainsKey(name) || _textureOffsets.ContainsKey(name);
    }

    /// <summary>Base of the textures: a size in pixels.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Vertices, triangles, normals and uvs. The bounds follow the vertices whenever vertices or
    /// triangles are set, and on <see cref="RecalculateBounds"/>. Arrays are copied in and out, as in Unity.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];

        /// <summary>The filter this mesh was copied for by <see cref="MeshFilter.mesh"/>, if any.</summary>
        internal MeshFilter _instanceOwner;

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set
            {
                _vertices = (Vector3[])(value ?? new Vector3[0]).Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount => _vertices.Length;

        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            set
            {
                var tris = value ?? new int[0];
                foreach (int index in tris)
                {
                    if (index < 0 || index >= _vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }

                _triangles = (int[])tris.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])_normals.Clone();
            set => _normals = (Vector3[])(value ?? new Vector3[0]).Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])_uv.Clone();
            set => _uv = (Vector2[])(value ?? new Vector2[0]).Clone();
        }

        /// <summary>The local box around the vertices.</summary>
        public Bounds bounds { get; set; }

        /// <summary>Empties the mesh.</summary>
        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }

            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices)
            {
                b.Encapsulate(v);
            }

            bounds = b;
        }

        /// <summary>
        /// Each vertex normal is the area-weighted sum of the normals of the triangles that use it;
        /// a triangle (a, b, c) faces along Cross(b - a, c - a), Unity's clockwise winding.
        /// </summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                var n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                sums[a] += n;
                sums[b] += n;
                sums[c] += n;
            }

            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }

            _normals = sums;
        }

        /// <summary>A copy for <see cref="MeshFilter.mesh"/>; arrays are never changed in place, so they are shared.</summary>
        internal Mesh Copy(string copyName) => new Mesh
        {
            name = copyName,
            _vertices = _vertices,
            _triangles = _triangles,
            _normals = _normals,
            _uv = _uv,
            bounds = bounds,
        };
    }

    /// <summary>A sound, known by name and length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>An animation, known by name and length in seconds.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>The controller an Animator runs; only its clip list is held.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
