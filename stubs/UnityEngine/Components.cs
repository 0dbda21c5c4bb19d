// Stand-in for the engine's components that hold state: Camera, Renderer, Material, Shader,
// Mesh, MeshFilter, LineRenderer, AudioSource, Animator, ParticleSystem, Rigidbody, and the
// assets AudioClip and Sprite. Nothing is drawn or heard; each keeps the state the game sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared.FirstOrDefault(); set { shared = new[] { value }; instanced = false; } }

        // The first read gives this renderer its own copies of its materials.
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                return shared.ToArray();
            }
            set { shared = value.ToArray(); instanced = true; }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set { shared = new[] { value }; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
        Vector2[] uvArray = new Vector2[0];
        int[][] submeshes = { new int[0] };
        public Vector3[] vertices { get => vertexArray.ToArray(); set => vertexArray = value.ToArray(); }
        public Vector3[] normals { get => normalArray.ToArray(); set => normalArray = value.ToArray(); }
        public Vector2[] uv { get => uvArray.ToArray(); set => uvArray = value.ToArray(); }
        public int[] triangles { get => submeshes.SelectMany(s => s).ToArray(); set => submeshes = new[] { value.ToArray() }; }
        public int subMeshCount => submeshes.Length;
        public int[] GetTriangles(int submesh) => submeshes[submesh].ToArray();
        public void SetTriangles(int[] triangles, int submesh) => submeshes[submesh] = triangles.ToArray();

        internal Mesh Copy() => new Mesh
        {
            name = name, vertexArray = vertexArray, normalArray = normalArray, uvArray = uvArray,
            submeshes = submeshes.Select(s => s.ToArray()).ToArray()
        };
    }

    public class MeshFilter : Component
    {
        Mesh assigned;
        bool owned;
        public Mesh sharedMesh { get => assigned; set { assigned = value; owned = false; } }

        // The first read gives this filter its own copy of the mesh it was given.
        public Mesh mesh
        {
            get
            {
                if (!owned) { assigned = assigned == null ? new Mesh() : assigned.Copy(); owned = true; }
                return assigned;
            }
            set { assigned = value; owned = false; }
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        string state = "";
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }
}
