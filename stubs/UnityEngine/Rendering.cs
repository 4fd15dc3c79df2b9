// Stand-in for Unity's renderers and mesh holders (UnityEngine): they hold their materials, meshes
// and sprites; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool[] own = new bool[0];

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); own = new bool[shared.Length]; }
        }
        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set { SetFirst(value, false); }
        }
        // As in Unity, reading material(s) gives this renderer its own copies of shared materials,
        // so changing them leaves other renderers alone; materials assigned here are used as given.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    if (own[i] || shared[i] == null) continue;
                    shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    own[i] = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); own = shared.Select(m => true).ToArray(); }
        }
        public Material material
        {
            get
            {
                if (shared.Length == 0) SetFirst(new Material((Shader)null) { name = "Default-Material (Instance)" }, true);
                return materials[0];
            }
            set { SetFirst(value, true); }
        }
        private void SetFirst(Material m, bool owned)
        {
            if (shared.Length == 0) { shared = new Material[1]; own = new bool[1]; }
            shared[0] = m;
            own[0] = owned;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// This stub only copies the shared mesh's bounds into the given mesh and does nothing when
        /// either mesh is null, whereas Unity's BakeMesh writes the skinned mesh's current pose,
        /// vertices included, into it.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || sharedMesh == null) return;
            mesh.bounds = sharedMesh.bounds;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
