/*
 * Tests enemies on a spline track and on the node graph. An enemy spawned by LevelController
 * splits and loses one part to a bullet. Opening a GraphNode removes a quarter of the enemy
 * travellers. The GraphTravellers registry, read through reflection from its private static _nodes
 * field, keeps each traveller once per node.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils.Splines;
using Xunit;

// Enemies that split and die to bullets, and an opened node pulling enemies in.
public class TrackTests
{
    [Fact]
    public void EnemySplitsOnItsTimeoutAndDiesToABullet()
    {
        World.Reset();
        var track = World.Add<SplineWidget>("Track");
        track.tag = "TrackSpline";
        foreach (var point in new[] { Vector3.zero, new Vector3(100, 0, 0), new Vector3(100, 0, 100) })
            World.Make("Node", track.transform).transform.position = point;
        var level = World.Add<LevelController>("Level");
        level.Enemies = new[] { World.Make("Enemy", null, typeof(SphereCollider)) };
        level.SpawnTimeout = 0;

        // After 5.5 s the one spawned enemy has split. The second part's Parent is the first, and
        // it sits SplitDistance further along T.
        EngineHost.Run(5.5f);
        var enemies = GameObject.Find("__Enemies__").GetComponentsInChildren<EnemyController>();
        Assert.Equal(2, enemies.Length);
        Assert.Same(enemies[0], enemies[1].Parent);
        Assert.Equal(enemies[0].T + level.SplitDistance, enemies[1].T, 4);

        var bullet = World.Make("Bullet", null, typeof(SphereCollider));
        bullet.transform.position = enemies[1].transform.position;
        // Unity completes Destroy at the end of a frame, so two steps pass before the check.
        EngineHost.Step();
        EngineHost.Step();

        Assert.True(enemies[1] == null);
        Assert.True(bullet == null);
        // Only the part the bullet hit is gone; its parent remains.
        Assert.Single(GameObject.Find("__Enemies__").GetComponentsInChildren<EnemyController>());
    }

    [Fact]
    public void OpenedNodePullsAQuarterOfTheEnemiesIntoItself()
    {
        World.Reset();
        var graph = World.Add<GraphBuilder>("Graph");
        // The gate starts closed at z = 50, with an AimTrigger to open it and an Image for its
        // progress.
        var node = World.Make("Gate", graph.transform, typeof(MeshRenderer), typeof(AimTrigger)).AddComponent<GraphNode>();
        node.transform.position = new Vector3(0, 0, 50);
        node._progress = World.Make("Progress", null, typeof(Image)).GetComponent<Image>();
        node.Open = false;
        World.Make("Open", graph.transform).AddComponent<GraphNode>();
        var enemies = new List<GraphTraveller>();
        // Eight enemy travellers, spread along x, all use the same graph.
        for (int i = 0; i < 8; i++)
        {
            var enemy = World.Add<GraphTraveller>("Enemy" + i, new Vector3(i, 0, 0));
            enemy.Enemy = true;
            enemy.Graph = graph;
            enemies.Add(enemy);
        }
        EngineHost.Step();

        node.GetComponent<AimTrigger>().Activate();
        EngineHost.Run(1.1f);

        Assert.True(node.Open);
        // After activation and 1.1 s the node is open and 2 of the 8 are gone. After 0.5 s more
        // the count is still 6, and Enemy0 is among those removed.
        Assert.Equal(6, enemies.FindAll(e => e != null).Count);
        EngineHost.Run(0.5f);
        Assert.Equal(6, Object.FindObjectsOfType<GraphTraveller>().Length);
        Assert.Null(GameObject.Find("Enemy0"));
    }

    [Fact]
    public void TravellersRegistryKeepsEachTravellerOncePerNode()
    {
        World.Reset();
        var node = World.Add<GraphNode>("Node");
        var traveller = World.Add<GraphTraveller>("Traveller");
        var registry = (Dictionary<GraphNode, List<GraphTraveller>>)typeof(GraphTravellers)
            .GetField("_nodes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        GraphTravellers.Register(traveller, node);
        // The second Register of the same pair is ignored, so the list holds one entry.
        GraphTravellers.Register(traveller, node);
        Assert.Single(registry[node]);
        GraphTravellers.UnRegister(traveller, node);
        Assert.Empty(registry[node]);
        var other = World.Add<GraphNode>("Other");
        // Unregistering from a node the traveller never joined still leaves an empty list for that
        // node in the registry.
        GraphTravellers.UnRegister(traveller, other);
        Assert.Empty(registry[other]);
    }
}
