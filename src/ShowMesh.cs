/*
 * Copies the vertices and triangle indices of the attached MeshFilter's mesh into public arrays
 * every frame; Update throws if Awake found no MeshFilter.
 */
using UnityEngine;

public class ShowMesh : MonoBehaviour
{
    public Vector3[] meshVertArray;
    public int[] meshTriaArray;

    // 网格过滤器组件
    protected MeshFilter meshFilter;

    void Awake()
    {
        if (null == meshFilter)
        {
            meshFilter = gameObject.GetComponent<MeshFilter>();
        }

    }

    void Update()
    {
        meshVertArray = meshFilter.mesh.vertices;
        meshTriaArray = meshFilter.mesh.triangles;
    }
}
