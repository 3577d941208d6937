/*
 * Merges the mesh renderers under a GameObject into one mesh per shared material.
 * ResolveGameObject collects the renderers in the hierarchy and drops any whose own name or any
 * ancestor's name contains an Exceptions entry. It also skips renderers with several materials, no
 * material or no mesh. Each remaining mesh is queued with a matrix into the space of the first
 * renderer seen with that material, and its filter and renderer are destroyed. Each such head
 * object then gets a new filter holding the combined mesh and a renderer with the material. Attach
 * and the MeshData conversion offer a separate merge that bakes vertices into the first mesh's
 * local space.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    /// <summary>
    /// Groups the meshes that share one material: head is the transform whose object receives the
    /// combined result, and combineList holds one entry per merged mesh, expressed in head-local
    /// space.
    /// </summary>
    class MeshDataHolder
    {
        public Transform head;
        public List<MeshData> meshdataList = new List<MeshData>();
        public List<CombineInstance> combineList = new List<CombineInstance>();
    }

    class MeshData
    {
        public int vertexCount;
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public Vector4[] tangents;
        public int[] indices;
        public Matrix4x4 localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix;

        /// <summary>
        /// Snapshots a filter's mesh arrays and transform matrices so Attach can merge them later;
        /// only submesh 0's indices are kept, so a mesh with more submeshes is warned about and its
        /// other submeshes are left out.
        /// </summary>
        public static implicit operator MeshData(MeshFilter meshFilter)
        {
            var mesh = meshFilter.mesh;
            if (mesh.subMeshCount > 1)
                UnityEngine.Debug.LogWarning(meshFilter.name + " has submesh");
            return new MeshData()
            {
                vertexCount = mesh.vertexCount,
                vertices = mesh.vertices,
                normals = mesh.normals,
                uv = mesh.uv,
                tangents = mesh.tangents,
                indices = mesh.GetIndices(0),
                localToWorldMatrix = meshFilter.transform.localToWorldMatrix,
                worldToLocalMatrix = meshFilter.transform.worldToLocalMatrix
            };
        }
    }
    /// <summary>
    /// Root whose hierarchy Start combines.
    /// </summary>
    public GameObject obj;

    /// <summary>
    /// Matched in lower case against each renderer's own name and every ancestor's name, so a
    /// renderer under an object named FrontTire is excluded through tire.
    /// </summary>
    static string[] Exceptions = new []
    {
        "rimsdummy","exhaust","lightplane","brakelightmesh","volumelightplane","lefttrail","righttrail","shadow","siren","disk","ring","tire","character","halo"

    };

    private void Start()
    {
        ResolveGameObject(obj);
    }

    public static void ResolveGameObject(GameObject obj)
    {
        // One holder per material; the first renderer met with that material and a mesh becomes the
        // head that receives the merged mesh.
        var HeadToFClist = new Dictionary<Material, MeshDataHolder>();
        Stopwatch myTimer = new Stopwatch();
        myTimer.Start();
        var meshRenderers = new List<MeshRenderer>(obj.GetComponentsInChildren<MeshRenderer>());
        RemoveExceptions(meshRenderers);
        foreach (var renderer in meshRenderers)
        {
            // Several materials would need several submeshes, so such renderers are left
            // untouched.
            if (renderer.GetComponent<Renderer>().sharedMaterials.Length>1)
            {
                UnityEngine.Debug.LogWarning(renderer.name + " has multi material :(");
                continue;
            }
            if (renderer.sharedMaterial == null)
                continue;
            var filter = renderer.GetComponent<MeshFilter>();
            if (filter == null || filter.mesh==null)
            {
                UnityEngine.Debug.LogWarning(renderer.name + " has no meshfilter or mesh is null");
                continue;
            }
            // The first qualifying renderer for a material becomes its head, and its own mesh is
            // queued with the identity matrix below.
            if (!HeadToFClist.ContainsKey(renderer.sharedMaterial))
                HeadToFClist.Add(renderer.sharedMaterial, new MeshDataHolder() {head = renderer.transform});
            HeadToFClist[renderer.sharedMaterial].meshdataList.Add(filter);
            // Maps this renderer's local vertices to world space and then into the head's local
            // space, so they line up once drawn by the head.
            var localtolocal=Matrix4x4.identity;
            if(renderer.transform!=HeadToFClist[renderer.sharedMaterial].head)
                localtolocal =( HeadToFClist[renderer.sharedMaterial].head.worldToLocalMatrix) * renderer.transform.localToWorldMatrix;
            HeadToFClist[renderer.sharedMaterial].combineList.Add(new CombineInstance()
            {
                mesh = filter.mesh,
                transform =localtolocal
            });
            // Removing the originals leaves only the merged result drawn; the head's own
            // components go too and are replaced in the loop below, while the mesh itself is still
            // referenced from combineList.
            GameObject.DestroyImmediate(filter);
            GameObject.DestroyImmediate(renderer);
        }
        foreach (var kv in HeadToFClist)
        {
            var newObj = kv.Value.head.gameObject;
            var nobjfilter=newObj.AddComponent<MeshFilter>();
            // mergeSubMeshes true yields a single submesh for the one material, and useMatrices
            // true applies each CombineInstance transform.
            nobjfilter.mesh.CombineMeshes(kv.Value.combineList.ToArray(), true, true);
            newObj.AddComponent<MeshRenderer>().sharedMaterial = kv.Key;
        }
        myTimer.Stop();
    }
    /// <summary>
    /// Filters the list in place, removing every renderer matched by any Exceptions name.
    /// </summary>
    static void RemoveExceptions(List<MeshRenderer> list)
    {
        list.RemoveAll((MeshRenderer p) =>
        {
            for (int i = 0; i < Exceptions.Length; i++)
            {
                if (ContainInSelfOrParents(Exceptions[i], p.transform))
                {
                    return true;
                }
            }
            return false;
        });
    }
    /// <summary>
    /// Walks up from head towards the root, stopping at the first match or when no parent remains.
    /// </summary>
    static bool ContainInSelfOrParents(string value,Transform head)
    {
        if (head.name.ToLower().Contains(value))
            return true;
        if (head.parent == null)
            return false;
       return ContainInSelfOrParents(value, head.parent);
    }

    /// <summary>
    /// Concatenates several MeshData into one triangle mesh expressed in the first entry's local
    /// space; a null or empty list throws ArgumentNullException.
    /// </summary>
    private static Mesh Attach(List<MeshData> meshes)
    {
        if (meshes == null || meshes.Count == 0)
            throw new ArgumentNullException();
        Mesh mesh = new Mesh();
        int vertLengh = 0;
        int indicesLengh = 0;

        // First pass sizes the output arrays to the summed vertex and index counts.
        for (int i = 0; i < meshes.Count; i++)
        {
            vertLengh += meshes[i].vertexCount;
            indicesLengh += meshes[i].indices.Length;
        }
        Vector3[] vertices = new Vector3[vertLengh];
        Vector3[] normals = new Vector3[vertLengh];
        Vector2[] uv = new Vector2[vertLengh];
        Vector4[] tangents = new Vector4[vertLengh];
        int[] indices = new int[indicesLengh];

        var worldToLocalMatrix = meshes[0].worldToLocalMatrix;
        Matrix4x4 localToWordldMatrix;
        int normLenfth;
        int tangLenth;
        int uvLenth;
        Vector3 worldSpace;
        Vector3 norm;
        Vector3 tang;
        int indiOffset = 0;
        int VertOffset = 0;
        for (int i = 0; i < meshes.Count; i++)
        {
            localToWordldMatrix = meshes[i].localToWorldMatrix;
            normLenfth = meshes[i].normals.Length;
            tangLenth = meshes[i].tangents.Length;
            uvLenth = meshes[i].uv.Length;
            // Each vertex goes to world space by its own matrix and back through the first mesh's
            // inverse; normals and tangents use MultiplyVector so translation is ignored, and a
            // source lacking normals, uv or tangents leaves those slots zero.
            for (int j = 0; j < meshes[i].vertexCount; j++)
            {
                worldSpace = localToWordldMatrix.MultiplyPoint(meshes[i].vertices[j]);
                vertices[j + VertOffset] = worldToLocalMatrix.MultiplyPoint(worldSpace);
                if (normLenfth > 0)
                {
                    norm = localToWordldMatrix.MultiplyVector(meshes[i].normals[j]);
                    normals[j + VertOffset] = worldToLocalMatrix.MultiplyVector(norm);
                }
                if (uvLenth > 0)
                {
                    uv[j + VertOffset] = meshes[i].uv[j];
                }
                if (tangLenth > 0)
                {
                    tang = localToWordldMatrix.MultiplyVector(meshes[i].tangents[j]);
                    tangents[j + VertOffset] = worldToLocalMatrix.MultiplyVector(tang);

                }
            }

            for (int j = 0; j < meshes[i].indices.Length; j++)
            {
                // Indices are shifted by the vertices already written: if the first mesh has 4
                // vertices and 6 indices, the second mesh's index 0 becomes 4 and lands at
                // position 6.
                indices[j + indiOffset] = meshes[i].indices[j] + VertOffset;
            }
            indiOffset += meshes[i].indices.Length;
            VertOffset += meshes[i].vertexCount;
        }
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.uv = uv;
        // All indices go into submesh 0 as triangles, and bounds are rebuilt because the vertex
        // positions were assigned directly.
        mesh.SetIndices(indices, MeshTopology.Triangles, 0);
        mesh.RecalculateBounds();
        return mesh;
    }

}
