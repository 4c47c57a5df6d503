/*
 * Builds a flat mesh from a polygon outline. The outline is triangulated in the XZ plane to make
 * the top face, and a second ring of copied vertices, joined to the first by quad strips, forms a
 * wall around it. Both rings sit at height 0.2. Initialize puts the result on this object's
 * MeshFilter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Helpers;

namespace Assets
{
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    class BuildingPolygon : MonoBehaviour
    {
        public void Initialize(List<Vector3> verts)
        {
            GetComponent<MeshFilter>().mesh = CreateMesh(verts);
        }
        
        private static Mesh CreateMesh(List<Vector3> verts)
        {
            var triangulator = new Triangulator(verts.Select(x => x.ToVector2xz()).ToArray());
            var mesh = new Mesh();
            var newVerts = verts.Select(x => new Vector3(x.x, 0.2f, x.z)).ToList();
            var triangles = triangulator.Triangulate().ToList();
            // max is the original vertex count, so indices 0 to max-1 are the first ring and max
            // to 2max-1 are the copies added by the loop.
            var max = newVerts.Count;
            for (var i = 0; i < max; i++)
            {
                var x = newVerts[i];
                newVerts.Add(new Vector3(x.x, 0.2f, x.z));
            }
            // Each step adds two triangles joining edge i to i+1 across the two rings; with max 4,
            // i 0 gives (0,4,5) and (0,5,1).
            for (var i = 0; i < max - 1; i++)
            {
                triangles.Add(i);
                triangles.Add(i + max);
                triangles.Add(i + max + 1);
                triangles.Add(i);
                triangles.Add(i + max + 1);
                triangles.Add(i + 1);
            }
            // Closes the strip between the last vertex and vertex 0, which the loop stops short
            // of; with max 4 this adds (3,4,0) and (3,7,4).
            triangles.Add(max - 1);
            triangles.Add(max);
            triangles.Add(0);
            triangles.Add(max - 1);
            triangles.Add(max + max - 1);
            triangles.Add(max);
            mesh.vertices = newVerts.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
