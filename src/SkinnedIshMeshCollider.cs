/*
 * Gives a skinned mesh a collider that follows its animated pose. Awake adds a MeshCollider and
 * creates a mesh, each LateUpdate bakes the current pose into that mesh and reassigns it, and
 * OnDestroy frees the mesh.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedIshMeshCollider : MonoBehaviour
{
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private MeshCollider meshCollider;
    private Mesh bakedMesh;

    void Awake()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        meshCollider = gameObject.AddComponent<MeshCollider>();
        bakedMesh = new Mesh();
    }

    void LateUpdate()
    {
        skinnedMeshRenderer.BakeMesh(bakedMesh);
        meshCollider.sharedMesh = bakedMesh;
    }

    void OnDestroy()
    {
        if (bakedMesh != null)
            Destroy(bakedMesh);
    }
}
