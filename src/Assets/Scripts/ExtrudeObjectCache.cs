/*
 * Builds and caches copies of meshes whose tangent channel holds normals averaged over each vertex
 * position. extrudeObject looks for a MeshFilter and a UniqueId anywhere under the object. With an
 * id, the mesh is built once and shared across calls; without one, a fresh mesh is built on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class ExtrudeObjectCache
    {
        private static ExtrudeObjectCache instance;

        private Dictionary<string, Mesh> extrudedCache = new Dictionary<string, Mesh>();

        public ExtrudeObjectCache()
        {
        }

        public static ExtrudeObjectCache Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExtrudeObjectCache();
                }

                return instance;
            }
        }

        public Mesh extrudeObject(GameObject obj)
        {
            var uid = obj.GetComponentInChildren<UniqueId>();
            var meshFilter = obj.GetComponentInChildren<MeshFilter>();

            if (!meshFilter)
            {
                // An object without any MeshFilter yields null, and nothing is cached.
                return null;
            }

            if (uid)
            {
                string id = uid.ID;
                if (extrudedCache.ContainsKey(id))
                {
                    return extrudedCache[id];
                }
                else
                {
                    Mesh extrudedMesh = extrudeMesh(meshFilter.sharedMesh);
                    extrudedCache.Add(id, extrudedMesh);
                    return extrudedMesh;
                }
            }

            return extrudeMesh(meshFilter.sharedMesh);
        }

        private Mesh extrudeMesh(Mesh _mesh)
        {
            Dictionary<Vector3, List<Vector3>> vertexMap = new Dictionary<Vector3, List<Vector3>>();

            // Works on a copy, so the shared source mesh keeps its original tangents.
            Mesh mesh = Object.Instantiate(_mesh);
            Vector3[] verts = mesh.vertices;
            Vector3[] normals = mesh.normals;
            // Groups normals by exact vertex position, so vertices split at hard edges or UV seams
            // end up in one list.
            for (int i = 0; i < verts.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < vertexMap.Count; j++)
                {
                    if (vertexMap.ContainsKey(verts[i]))
                    {
                        vertexMap[verts[i]].Add(normals[i]);
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    vertexMap.Add(verts[i], new List<Vector3>() { normals[i] });
                }
            }

            Vector4[] tangents = new Vector4[verts.Length];
            for (int i = 0; i < verts.Length; i++)
            {
                Vector3 v = verts[i];
                List<Vector3> shared = vertexMap[v];
                Vector3 sum = new Vector3();
                for (int j = 0; j < shared.Count; j++)
                {
                    sum += shared[j];
                }
                // Example: a cube corner whose three copies carry normals (1,0,0), (0,1,0) and
                // (0,0,1) sums to (1,1,1). That normalizes to about (0.577, 0.577, 0.577), which
                // all three copies receive.
                sum = sum.normalized;
                // Converting the Vector3 to a Vector4 sets w to 0.
                Vector4 smoothNormal = sum;
                tangents[i] = smoothNormal;
            }
            mesh.tangents = tangents;

            return mesh;
        }
    }
}
