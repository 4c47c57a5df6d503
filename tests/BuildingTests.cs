/*
 * Checks four game behaviours: the building mesh made from an L-shaped outline, the Triangulator
 * on a convex and a concave outline, the catch effect's particle material following its widget's
 * render queue, and log lines drawn on the map only while no shop panel covers it. The two
 * geometry tests check coverage and winding together by adding up signed triangle areas. The other
 * two reach the game through the map and taps, with clicks and frame steps.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Helpers;
using UnityEngine;
using Xunit;

public class BuildingTests
{
    // Twice the signed area of (a, b, c) in (x, y): negative when clockwise.
    static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        // Example: a (0,0), b (0,2), c (2,2) gives 0·2 − 2·2 = −4, so this triangle turns
        // clockwise and has area 2.
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    [Fact]
    public void BuildingPolygonTopsAnLShapedOutlineAndClosesItsSides()
    {
        Game.Boot();
        var outline = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, 3), new Vector3(0, 0, 3) };
        var go = new GameObject("Building");
        // The component type is found by name in the game's assembly and started through
        // SendMessage, so the test never names that type directly.
        go.AddComponent(typeof(GameMgr).Assembly.GetType("Assets.BuildingPolygon"));
        go.SendMessage("Initialize", outline);

        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        int n = outline.Count;
        int[] t = mesh.triangles;
        Vector3[] v = mesh.vertices;
        // For n = 6 there are 12 vertices, with corners 0..5 on the top ring and 6..11 on a second
        // ring. There are 4 top triangles plus 12 side triangles, 16 in all.
        Assert.Equal(2 * n, v.Length);
        Assert.Equal(n - 2 + 2 * n, t.Length / 3);
        float top = 0;
        // The first 3(n − 2) indices form the top cap, so each of its corners must lie on the
        // first ring.
        for (int i = 0; i < 3 * (n - 2); i += 3)
        {
            Assert.True(t[i] < n && t[i + 1] < n && t[i + 2] < n);
            // Half of the cross product's y is a triangle's signed area seen from above. A top
            // triangle wound the other way would subtract from the total, which must equal the L's
            // 4·1 + 1·2 = 6.
            top += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).y / 2;
        }
        Assert.Equal(6f, top, 4);
        Assert.All(mesh.normals.Take(n), normal => Assert.Equal(Vector3.up, normal));
        // The y extent of 0 means every vertex, second ring included, has y 0 for this outline.
        Assert.Equal(new Vector3(4, 0, 3), mesh.bounds.size);
        for (int k = 0; k < n; k++)
        {
            Assert.Equal(outline[k].x, v[n + k].x);
            Assert.Equal(outline[k].z, v[n + k].z);
            // Two side triangles stand on each edge, the last one back to corner 0.
            var edge = new[] { k, (k + 1) % n };
            // This scans triangles n − 2 to 3n − 3 and counts those whose corners, taken modulo n
            // so both rings map to outline corners, all lie on this edge. For k = 5 the edge is
            // {5, 0}.
            int quad = Enumerable.Range(n - 2, 2 * n).Count(j => t.Skip(3 * j).Take(3).All(i => edge.Contains(i % n)));
            Assert.Equal(2, quad);
        }
    }

    [Fact]
    public void TriangulatorClipsConvexAndConcaveOutlinesIntoClockwiseTriangles()
    {
        // The square is listed clockwise (shoelace sum −8). The dart is counter-clockwise
        // (shoelace sum +20). Every output triangle must still be clockwise.
        var square = new[] { new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2), new Vector2(2, 0) };
        // A dart: the ear at (0, 0) would hold the reflex corner (2, 1).
        var dart = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };
        foreach (var (points, area) in new[] { (square, 4f), (dart, 10f) })
        {
            int[] t = new Triangulator(points).Triangulate();
            // Clipping adds no points, so n points give exactly n − 2 triangles.
            Assert.Equal(3 * (points.Length - 2), t.Length);
            float sum = 0;
            for (int i = 0; i < t.Length; i += 3)
            {
                float cross = Cross(points[t[i]], points[t[i + 1]], points[t[i + 2]]);
                Assert.True(cross < 0);
                // Each cross is negative here, so subtracting half of it adds that triangle's
                // area.
                sum -= cross / 2;
            }
            Assert.Equal(area, sum, 4);
        }
    }

    [Fact]
    public void CatchEffectMaterialsFollowTheWidgetsRenderQueue()
    {
        Random.InitState(3);
        ShopTests.OnMap();
        Vector3 me = PlayerControl.Instance.follow.transform.position;
        Entity pet = HostInput.Entities().Where(e => e.rayType == RayType.Pet).OrderBy(e => Vector3.Distance(e.transform.position, me)).First();
        StandIn.Tap(PlayerControl.Instance.mainCamera.WorldToScreenPoint(pet.transform.position));
        StandIn.Wait(0.5f);
        // A 概率 of 0 lets any roll succeed, as the catch tests show.
        Collect.Instance.概率 = 0f;
        // The tap on the pet must have made exactly one UIEffect.
        UIEffect effect = StandIn.All<UIEffect>().Single();
        UIWidget widget = effect.GetComponentInChildren<UIWidget>(true);
        Renderer particles = effect.GetComponentInChildren<Renderer>(true);
        HostInput.Throw();

        Assert.True(effect.gameObject.activeInHierarchy);
        // After one more frame the particle material takes on a changed queue, so it follows the
        // widget rather than copying the queue once.
        Assert.Equal(widget.drawCall.renderQueue, particles.sharedMaterial.renderQueue);
        widget.drawCall.renderQueue = 3105;
        StandIn.Step();
        Assert.Equal(3105, particles.sharedMaterial.renderQueue);
    }

    [Fact]
    public void LogLinesAreDrawnWhileTheMapIsOpenAndNotAfterItCloses()
    {
        ShopTests.OnMap();
        TitleManager.Log("gps on");
        TitleManager.Log("fix 48.85,2.35");
        StandIn.Step();
        // The log lines are drawn as one block, each line ending in a newline, after one frame.
        Assert.EndsWith("gps on\nfix 48.85,2.35\n", GUILayout.Drawn.Single());

        Game.Click("MainUI/boxBtn");
        // While the shop panel opened from MainUI/boxBtn is showing, nothing is drawn.
        Assert.Empty(GUILayout.Drawn);
        Game.Click("ShopUI/ColseBtn");
        // After the shop closes, the earlier lines are drawn again, so closing does not clear the
        // log.
        Assert.EndsWith("fix 48.85,2.35\n", GUILayout.Drawn.Single());
    }
}
