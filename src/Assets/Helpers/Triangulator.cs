using System.Collections.Generic;
using UnityEngine;

namespace Assets.Helpers
{
    // Ear-clipping triangulation of a simple polygon, either winding. Triangles come out clockwise
    // in (x, y), so an outline in the xz plane gives triangles facing +y.
    public class Triangulator
    {
        private Vector2[] points;

        public Triangulator(Vector2[] points)
        {
            this.points = points;
        }

        public int[] Triangulate()
        {
            List<int> indices = new List<int>();
            if (points == null || points.Length < 3)
            {
                return indices.ToArray();
            }
            // Clip ears from a counter-clockwise ring of indices.
            List<int> ring = new List<int>();
            for (int i = 0; i < points.Length; i++)
            {
                ring.Add(i);
            }
            if (Area() < 0)
            {
                ring.Reverse();
            }
            while (ring.Count > 3)
            {
                int ear = FindEar(ring);
                if (ear < 0)
                {
                    // Degenerate outline: no ear left.
                    break;
                }
                int count = ring.Count;
                AddTriangle(indices, ring[(ear + count - 1) % count], ring[ear], ring[(ear + 1) % count]);
                ring.RemoveAt(ear);
            }
            if (ring.Count == 3)
            {
                AddTriangle(indices, ring[0], ring[1], ring[2]);
            }
            return indices.ToArray();
        }

        // Signed area, positive for a counter-clockwise outline.
        private float Area()
        {
            float area = 0;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                area += points[j].x * points[i].y - points[i].x * points[j].y;
            }
            return area * 0.5f;
        }

        private int FindEar(List<int> ring)
        {
            int count = ring.Count;
            for (int i = 0; i < count; i++)
            {
                Vector2 a = points[ring[(i + count - 1) % count]];
                Vector2 b = points[ring[i]];
                Vector2 c = points[ring[(i + 1) % count]];
                if (Cross(a, b, c) <= 0)
                {
                    continue;
                }
                bool isEar = true;
                for (int j = 0; j < count && isEar; j++)
                {
                    int k = ring[j];
                    if (j != i && j != (i + count - 1) % count && j != (i + 1) % count && InTriangle(points[k], a, b, c))
                    {
                        isEar = false;
                    }
                }
                if (isEar)
                {
                    return i;
                }
            }
            return -1;
        }

        // The ring is counter-clockwise; the triangle is added clockwise.
        private static void AddTriangle(List<int> indices, int a, int b, int c)
        {
            indices.Add(c);
            indices.Add(b);
            indices.Add(a);
        }

        private static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        // A point on a corner (a repeated outline point) does not count as inside.
        private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            if ((p.x == a.x && p.y == a.y) || (p.x == b.x && p.y == b.y) || (p.x == c.x && p.y == c.y))
            {
                return false;
            }
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }
    }
}
