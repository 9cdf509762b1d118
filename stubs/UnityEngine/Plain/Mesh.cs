// Stand-in for the Unity engine: meshes and terrain as plain data holders; nothing is rendered.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Mesh()
        {
        }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh mesh
        {
            get
            {
                if (_mesh == null) _mesh = new Mesh();
                return _mesh;
            }
            set { _mesh = value; }
        }
    }

    public class TerrainData : Object
    {
        public TerrainData()
        {
        }
    }

    // A flat terrain: every height sample is 0.
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();

        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
