/*
 * Checks pathfinding, splines, spawning along splines and particle scaling. Graphs and splines are
 * built from child objects of GraphBuilder and SplineWidget, then positions, tangents, normals and
 * caches are read back. Child places a component at a world position under a parent. Link adds
 * one-way out links between graph nodes. Widget turns a list of points into spline nodes in child
 * order, and Near compares vectors within a tolerance. Spline caches hold 17 samples per segment;
 * a closed spline has one segment per node and an open one has one fewer.
 */
using System.Collections.Generic;
using Components.ParticleScaler;
using Unity.Components.Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Utils.Splines;
using Xunit;

// Pathfinding, splines and particle scaling through the scripts that use them.
public class GeometryTests
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
    }

    static T Child<T>(Transform parent, Vector3 position) where T : Component
    {
        // The position is set before parenting; assigning transform.parent keeps the world
        // position, so the point lands where given.
        var go = new GameObject();
        go.transform.position = position;
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    static void Link(GraphNode a, params GraphNode[] others)
    {
        // Links only go from a to the others; nothing is added back.
        a.OutLinks.AddRange(others);
    }

    static Vector3[] Positions(Node[] path)
    {
        var result = new List<Vector3>();
        foreach (var node in path)
            result.Add(node.PositionV3);
        return result.ToArray();
    }

    static SplineWidget Widget(params Vector3[] points)
    {
        var widget = new GameObject("Track").AddComponent<SplineWidget>();
        foreach (var point in points)
            Child<Transform>(widget.transform, point);
        return widget;
    }

    /// <summary>
    /// A 10 by 10 square in the xz-plane, walked from the origin along +x and then +z.
    /// </summary>
    static readonly Vector3[] Square = { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) };

    [Fact]
    public void GraphBuilderGoesAroundAClosedNodeUntilAGazeOpensIt()
    {
        EngineHost.Reset();
        var builder = new GameObject("Graph").AddComponent<GraphBuilder>();
        var n0 = Child<GraphNode>(builder.transform, Vector3.zero);
        var n1 = Child<GraphNode>(builder.transform, new Vector3(10, 0, 0));
        var n2 = Child<GraphNode>(builder.transform, new Vector3(20, 0, 0));
        var n3 = Child<GraphNode>(builder.transform, new Vector3(10, 5, 0));
        var n4 = Child<GraphNode>(builder.transform, new Vector3(0, -10, 0));
        var n5 = Child<GraphNode>(builder.transform, new Vector3(20, -10, 0));
        // Only n0 and n2 list n3, yet the expected path goes from n3 to n2, so the built graph
        // lets a link be walked both ways.
        Link(n0, n1, n3, n4);
        Link(n2, n1, n3, n5);
        Link(n4, n5);
        // n1 starts closed and carries the renderer, aim trigger and progress image its opening
        // uses; its renderer is disabled once it opens.
        n1.Open = false;
        n1.gameObject.AddComponent<MeshRenderer>();
        n1.gameObject.AddComponent<AimTrigger>();
        n1._progress = new GameObject("Progress").AddComponent<Image>();
        EngineHost.Step();

        // The builder names its children by index and gathers all six. Going around n1 over n3
        // takes two legs of √125 ≈ 11.18, about 22.4 in all, against 10 + 20 + 10 = 40 over n4 and
        // n5.
        Assert.Equal("Node3", n3.name);
        Assert.Equal(6, builder.Nodes.Count);
        // The straight way is closed at n1; of the two ways around, the one over n3 is shorter.
        Assert.Equal(new[] { n0.transform.position, n3.transform.position, n2.transform.position }, Positions(builder.GetPath(n0, n2)));

        // The eye sits 150 in front of n1, looking along +z straight at it, with every layer in
        // its mask.
        var eye = new GameObject("Eye");
        eye.transform.position = new Vector3(10, 0, -150);
        eye.AddComponent<AimWatcher>().Mask = -1;
        Assert.True(EngineHost.RunUntil(() => n1.Open, 3));

        // Once n1 is open, the straight way of 20 beats 22.4, so n1 becomes the middle node.
        Assert.False(n1.GetComponent<Renderer>().enabled);
        var path = builder.GetPath(n0, n2);
        Assert.Same(n1.Node, path[1]);
        Assert.Equal(3, path.Length);
    }

    [Fact]
    public void GraphTravellerMovesAlongItsPathNodeByNode()
    {
        EngineHost.Reset();
        var builder = new GameObject("Graph").AddComponent<GraphBuilder>();
        var n0 = Child<GraphNode>(builder.transform, Vector3.zero);
        var n1 = Child<GraphNode>(builder.transform, new Vector3(10, 0, 0));
        var n2 = Child<GraphNode>(builder.transform, new Vector3(10, 10, 0));
        Link(n0, n1);
        Link(n1, n2);
        var traveller = new GameObject("Traveller").AddComponent<GraphTraveller>();
        // The traveller starts far from the graph, yet by 0.5 s it is on the first link, so it
        // begins at From and not at its own position.
        traveller.transform.position = new Vector3(50, 50, 50);
        traveller.Graph = builder;
        traveller.From = n0;
        traveller.To = n2;

        // The positions fit 10 units per second: 0.5 s covers half of the first 10-unit link, and
        // 1.5 s covers that link plus 5 up the second.
        EngineHost.Run(0.5f);
        Assert.Equal(GraphTraveller.TravellerState.Moving, traveller.State);
        Near(new Vector3(5, 0, 0), traveller.transform.position, 0.2f);
        EngineHost.Run(1f);
        Near(new Vector3(10, 5, 0), traveller.transform.position, 0.2f);

        // It then reaches n2 and switches to Waiting within 2 s more.
        Assert.True(EngineHost.RunUntil(() => traveller.State == GraphTraveller.TravellerState.Waiting, 2));
        Near(n2.transform.position, traveller.transform.position);
    }

    [Fact]
    public void SplineFromWidgetChildrenOpenAndClosed()
    {
        EngineHost.Reset();
        // Widget children default to a closed spline: four segments of 17 samples each.
        var closed = Widget(Square).Spline;
        Assert.True(closed.Closed);
        Assert.Equal(4 * 17, closed.Cache.Count);
        // Each segment covers a quarter of the parameter, so 0.25 is node 1 and 1 wraps back to
        // node 0.
        Near(Square[1], closed.GetPositionAt(0.25f));
        Near(Square[0], closed.GetPositionAt(1));
        // Halfway between nodes 0 and 1 the curve bulges out of the square, heading along x.
        Near(new Vector3(5, 0, -1.25f), closed.GetPositionAt(0.125f));
        Near(Vector3.right, closed.GetTangentAt(0.125f));
        // The normal is the tangent crossed with up: (1,0,0) × (0,1,0) = (0,0,1), and at the
        // corner (1,0,1) × (0,1,0) = (−1,0,1).
        Near(new Vector3(0, 0, 1), closed.GetNormalAt(0.125f, Vector3.up));
        // At a corner the tangent points from the previous node to the next.
        Near(new Vector3(1, 0, 1).normalized, closed.GetTangentAt(0.25f));
        Near(new Vector3(-1, 0, 1).normalized, closed.GetNormalAt(0.25f, Vector3.up));

        var widget = Widget(Vector3.zero, new Vector3(10, 0, 0));
        Assert.Equal(2, widget.Spline.Nodes.Count);
        // The third child is picked up by RebuildCurve; opening the spline leaves two segments for
        // three nodes.
        Child<Transform>(widget.transform, new Vector3(20, 0, 0));
        var open = widget.Spline;
        open.Closed = false;
        open.RebuildCurve();
        Assert.Equal(3, open.Nodes.Count);
        Assert.Equal(2 * 17, open.Cache.Count);
        // The first segment starts with no pull, so a quarter of the way is short of 5.
        Near(new Vector3(3.75f, 0, 0), open.GetPositionAt(0.25f));
        Near(new Vector3(20, 0, 0), open.GetPositionAt(1));
        Near(Vector3.right, open.GetTangentAt(1));
        // Sample 20 lies in the second segment, which runs along +x, so its normal is again
        // (0,0,1).
        Near(new Vector3(0, 0, 1), open.Cache[20].normal);
    }

    static SplineWidget TrackSpline()
    {
        // Neither controller below is handed a spline, yet both end up on this tagged one, a
        // square of side 100.
        var widget = Widget(Square[0] * 10, Square[1] * 10, Square[2] * 10, Square[3] * 10);
        widget.tag = "TrackSpline";
        return widget;
    }

    [Fact]
    public void SplinePointsAddedRemovedAndDestroyed()
    {
        EngineHost.Reset();
        var spline = Widget(Vector3.zero, new Vector3(10, 0, 0)).Spline;

        // With no argument, the new point continues the last step, landing 10 past (10,0,0).
        spline.AddPoint();
        Near(new Vector3(20, 0, 0), spline.Nodes[2].position);
        spline.AddPoint(new Vector3(20, 0, 10));
        // Points are named by index, as the builder names graph nodes.
        Assert.Equal("Node3", spline.Nodes[3].name);
        // Removing node 0 moves the start to the old node 1 once UpdateCurve runs.
        spline.RemovePoint(0);
        spline.UpdateCurve();
        Assert.Equal(3, spline.Nodes.Count);
        Near(new Vector3(10, 0, 0), spline.GetPositionAt(0));
        // Destroy is deferred to the end of the frame, so a Step comes before the rebuild; the two
        // nodes left, still closed, give two segments.
        Object.Destroy(spline.Nodes[2].gameObject);
        EngineHost.Step();
        spline.RebuildCurve();
        Assert.Equal(2, spline.Nodes.Count);
        Assert.Equal(2 * 17, spline.Cache.Count);
    }

    [Fact]
    public void LevelControllerSpawnsAnEnemyOnTheTrackRing()
    {
        EngineHost.Reset();
        TrackSpline();
        var level = new GameObject("Level").AddComponent<LevelController>();
        level.Enemies = new[] { new GameObject("Enemy") };
        level.SpawnTimeout = 1;

        Assert.True(EngineHost.RunUntil(() => GameObject.Find("__Enemies__") != null, 2));
        var enemy = GameObject.Find("__Enemies__").GetComponentInChildren<EnemyController>();
        // The enemy is placed a quarter to half way round the track, exactly ActiveZoneRadius from
        // the centre line and square to it, facing outward.
        Assert.InRange(enemy.T, 0.25f, 0.5f);
        var center = level.Spline.GetPositionAt(enemy.T);
        var offset = enemy.transform.position - center;
        Assert.Equal(level.ActiveZoneRadius, offset.magnitude, 3);
        Assert.Equal(0, Vector3.Dot(offset, level.Spline.GetTangentAt(enemy.T)), 3);
        Near(offset.normalized, enemy.transform.forward);
    }

    [Fact]
    public void CreepWaveFliesTheSplineAndIsDestroyedAtItsEnd()
    {
        EngineHost.Reset();
        var spline = TrackSpline().Spline;
        var waves = new GameObject("Waves").AddComponent<CreepWavesController>();
        waves.Creeps = new[] { new GameObject("Creep") };
        waves.CreepsPerWave = 2;
        waves.Timeout = 2.5f;
        waves.Speed = 100;

        Assert.True(EngineHost.RunUntil(() => GameObject.Find("__Creeps__") != null, 4));
        EngineHost.Run(0.5f);
        var creeps = GameObject.Find("__Creeps__").GetComponentsInChildren<CreepController>();
        Assert.Equal(2, creeps.Length);
        var creep = creeps[0];
        Assert.Same(spline, creep.Spline);
        Assert.InRange(creep.T, 0.25f, 0.45f);
        // 10 to 15 around the track plus a random offset of up to 5 on each axis.
        Assert.InRange(Vector3.Distance(spline.GetPositionAt(creep.T), creep.transform.position), 1f, 24f);

        // Within 1.5 s more every creep is destroyed, and the kept reference then compares equal
        // to null.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("__Creeps__").transform.childCount == 0, 1.5f));
        Assert.True(creep == null);
    }

    [Fact]
    public void ParticleScalerKeepsValuesProportionalAndReverts()
    {
        EngineHost.Reset();
        var scaler = new GameObject("Fx").AddComponent<ParticleScaler>();
        scaler.transform.localScale = new Vector3(2, 2, 2);
        var particles = new GameObject("Particles");
        particles.transform.parent = scaler.transform;
        var emitter = particles.AddComponent<ParticleEmitter>();
        var animator = particles.AddComponent<ParticleAnimator>();
        var renderer = particles.AddComponent<ParticleRenderer>();
        emitter.minSize = 1;
        emitter.maxSize = 2;
        emitter.worldVelocity = new Vector3(0, 2, 0);
        emitter.localVelocity = new Vector3(0, 0, 4);
        emitter.rndVelocity = new Vector3(1, 1, 1);
        animator.force = new Vector3(0, -2, 0);
        animator.rndForce = new Vector3(1, 0, 0);
        animator.sizeGrow = 0.5f;
        renderer.lengthScale = 2;
        renderer.velocityScale = 1;
        // Initialize records the values at scale 2, and later scales are taken as ratios against
        // them.
        scaler.Initialize();

        // Going from 2 to 6 is a factor of 3: sizes 1 and 2 become 3 and 6, velocities and forces
        // triple, lengthScale 2 becomes 6 and velocityScale 1 becomes 3.
        scaler.transform.localScale = new Vector3(6, 6, 6);
        scaler.UpdateEmitters();
        // Turning the size-grow flag off zeroes sizeGrow rather than scaling it.
        scaler.SetSizeGrowFlag(false);
        Assert.Equal(3, emitter.minSize, 4);
        Assert.Equal(6, emitter.maxSize, 4);
        Near(new Vector3(0, 6, 0), emitter.worldVelocity);
        Near(new Vector3(0, 0, 12), emitter.localVelocity);
        Near(new Vector3(3, 3, 3), emitter.rndVelocity);
        Near(new Vector3(0, -6, 0), animator.force);
        Near(new Vector3(3, 0, 0), animator.rndForce);
        Assert.Equal(0f, animator.sizeGrow);
        Assert.Equal(6, renderer.lengthScale, 4);
        Assert.Equal(3, renderer.velocityScale, 4);

        // Revert puts back the scale of 2 and every recorded value, sizeGrow 0.5 included.
        scaler.Revert();
        Assert.Equal(new Vector3(2, 2, 2), scaler.transform.localScale);
        Assert.Equal(2f, emitter.maxSize);
        Assert.Equal(new Vector3(0, 0, 4), emitter.localVelocity);
        Assert.Equal(new Vector3(0, -2, 0), animator.force);
        Assert.Equal(0.5f, animator.sizeGrow);
        Assert.Equal(2f, renderer.lengthScale);
    }

    [Fact]
    public void RenderUtilityDrawsSplineCurveRoadBezierAndShape()
    {
        EngineHost.Reset();
        var spline = Widget(Square).Spline;
        var road = new SplineRoad(spline, 2);
        var bezier = new QuadraticBezier(Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0)) { Division = 4 };

        // These calls only need to run and step without throwing; afterwards only the road, the
        // bezier and the GUICamera object are checked.
        RenderUtility.RenderSpline(spline, Color.white);
        RenderUtility.RenderCurve(SplinePointData.ToListOfVector3(spline.Cache), Color.white);
        RenderUtility.RenderSplineRoad(road, Color.gray);
        RenderUtility.RenderQuadraticBezier(bezier, Color.green);
        RenderUtility.RenderShapeInGUISpace(spline.Nodes[0], Quaternion.identity, new Mesh(), Color.red);
        RenderUtility.RenderLine(Vector3.zero, Vector3.one, Color.blue);
        EngineHost.Step();

        // The road's edges lie half its width to each side of every spline point.
        Assert.Equal(2 * spline.Cache.Count, road.Cache.Count);
        // Entries 16 and 17 are the two edges at spline sample 8, the first segment's midpoint
        // (5,0,−1.25) with normal (0,0,1), each moved 1 along it.
        Near(new Vector3(5, 0, -0.25f), road.Cache[2 * 8]);
        Near(new Vector3(5, 0, -2.25f), road.Cache[2 * 8 + 1]);
        // A quadratic Bezier at 0.5 weighs its points ¼, ½, ¼: (0,0,0)/4 + (1,2,0)/2 + (2,0,0)/4 =
        // (1,1,0).
        Near(new Vector3(1, 1, 0), bezier.GetPointAtTime(0.5f));
        Assert.NotNull(GameObject.Find("GUICamera"));
    }

    [Fact]
    public void AStarPrefersTheCheaperPathOverFewerHops()
    {
        EngineHost.Reset();
        var graph = new Graph();
        var a = graph.AddNode(Vector3.zero);
        var b = graph.AddNode(new Vector3(3, 4, 0));
        var c = graph.AddNode(new Vector3(7, 4, 0));
        var d = graph.AddNode(new Vector3(10, 0, 0));
        // By weight alone the detour costs 3 against 4; as weight times length it costs 5 + 4 + 5
        // = 14 against 40. Either way a, b, c, d beats the single hop.
        graph.AddArc(a, d, 4);
        graph.AddArc(a, b, 1);
        graph.AddArc(b, c, 1);
        graph.AddArc(c, d, 1);
        var search = new AStar(graph);

        Assert.True(search.SearchPath(a, d));
        Assert.Equal(new[] { a, b, c, d }, search.PathByNodes);
    }

    [Fact]
    public void AStarGivesNullWhenArcsLeadTheOtherWay()
    {
        EngineHost.Reset();
        var graph = new Graph();
        var a = graph.AddNode(Vector3.zero);
        var b = graph.AddNode(Vector3.one);
        // The only arc runs from b to a, so a has no way out, the search fails and no path is
        // left.
        graph.AddArc(b, a, 1);
        var search = new AStar(graph);

        Assert.False(search.SearchPath(a, b));
        Assert.Null(search.PathByNodes);
    }
}
