/*
 * Checks single scripts in small scenes made with World: Program applying the OVR mode from a
 * config file, an End trigger disabling itself, the promo hiding its screen, LevelController
 * spawning its enemy prefabs, and a GraphTraveller finding a path without a start node. Each test
 * resets World and builds only the objects its script needs.
 */
using System.IO;
using App.Models;
using App.Views;
using UnityEngine;
using Utils;
using Utils.Splines;
using Xunit;

// Each slip mended in place, shown through the script that had it.
public class SlipsTests
{
    [Fact]
    public void ProgramAppliesTheConfiguredOVRMode()
    {
        World.Reset();
        var dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dataPath, "configs"));
        // The config sets OVRMode to 2 in a temp data path, and the assertion below expects
        // Program to read this as NoOVR.
        File.WriteAllText(Path.Combine(dataPath, "configs", "config.json"), "{ \"OVRMode\": 2 }");
        EngineHost.DataPath = dataPath;
        try
        {
            var system = World.Make("System");
            system.tag = "System";
            var program = system.AddComponent<Program>();
            program.Offline = true;
            program.RunScenario = false;
            EngineHost.Step();

            Assert.Equal(OVRSwitcher.OVRMode.NoOVR, Accessor.Config.OVRMode);
            Assert.False(OVRSwitcher.IsOVR());
        }
        finally
        {
            // OVRSwitcher keeps its mode after the test ends, so finally switches back to Auto
            // whether or not the assertions pass.
            OVRSwitcher.Switch(OVRSwitcher.OVRMode.Auto);
        }
    }

    [Fact]
    public void EndTriggerStopsItsSegmentOnce()
    {
        World.Reset();
        var end = World.Add<GameplayTrigger>("End");
        end.Type = GameplayTrigger.TriggerType.End;
        // Gameplay gets a fresh Model and null for its other three arguments, which is all the End
        // trigger's Activate needs here.
        World.Add<Gameplay>("Gameplay").Init(new Model(), null, null, null);

        end.Activate();

        Assert.False(end.enabled);
    }

    [Fact]
    public void PromoScreenIsHiddenFromTheStart()
    {
        World.Reset();
        var screen = World.Make("DonateScreen");
        World.Add<PromoView>("Promo").Init(new Model(), null, null, null);

        Assert.False(screen.activeSelf);
    }

    [Fact]
    public void LevelControllerSpawnsItsEnemyPrefabsInTurn()
    {
        World.Reset();
        var track = World.Add<SplineWidget>("Track");
        track.tag = "TrackSpline";
        // Four nodes make a square with 100-unit sides for the track spline, which is found by its
        // TrackSpline tag.
        foreach (var point in new[] { Vector3.zero, new Vector3(100, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 100) })
            World.Make("Node", track.transform).transform.position = point;
        var level = World.Add<LevelController>("Level");
        level.Enemies = new[] { World.Make("First"), World.Make("Second") };
        // With no spawn timeout, six seconds are enough for both prefabs to spawn. The clones are
        // placed under "__Enemies__" in the order of the list.
        level.SpawnTimeout = 0;

        EngineHost.Run(6);

        var spawned = GameObject.Find("__Enemies__").transform;
        Assert.Equal(2, spawned.childCount);
        Assert.Equal("First(Clone)", spawned.GetChild(0).name);
        Assert.Equal("Second(Clone)", spawned.GetChild(1).name);
    }

    [Fact]
    public void TravellerWithoutStartNodeFindsAPath()
    {
        World.Reset();
        var graph = World.Add<GraphBuilder>("Graph");
        var a = World.Make("A", graph.transform).AddComponent<GraphNode>();
        var b = World.Make("B", graph.transform).AddComponent<GraphNode>();
        b.transform.position = new Vector3(10, 0, 0);
        a.OutLinks.Add(b);
        var traveller = World.Add<GraphTraveller>("Traveller");
        traveller.Graph = graph;

        // No start node is set. RunUntil waits up to 6 s for To, and From and Path must be set by
        // then too.
        Assert.True(EngineHost.RunUntil(() => traveller.To != null, 6));
        Assert.NotNull(traveller.From);
        Assert.NotNull(traveller.Path);
    }
}
