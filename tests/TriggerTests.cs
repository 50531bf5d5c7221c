/*
 * Tests level trigger components. Start resets World and places a sphere-collider Player at z =
 * -100, away from triggers at the origin. Enter steps once so the trigger starts, moves the player
 * onto it, and steps again so the overlap is handled. The tests cover showing and hiding objects,
 * spawning, easing the time scale, swapping materials with a backup, switching the Model's state,
 * showing objects by state with delays, and chaining episodes.
 */
using System.Collections.Generic;
using App.Data;
using App.Models;
using UnityEngine;
using Utils;
using Xunit;

// The level triggers, each fired by a solid collider moved into its box.
public class TriggerTests
{
    /// <summary>
    /// Shared by all tests and replaced by each call to Start.
    /// </summary>
    static SphereCollider player;

    static void Start()
    {
        World.Reset();
        player = World.Add<SphereCollider>("Player", new Vector3(0, 0, -100));
    }

    static void Enter(Component trigger)
    {
        // The first step runs the trigger's start-up while the player is still far away.
        EngineHost.Step();
        player.transform.position = trigger.transform.position;
        EngineHost.Step();
    }

    [Fact]
    public void ActivityTriggersSwitchTheirObjectsOnAndOff()
    {
        Start();
        GameObject shown = World.Make("Shown"), hidden = World.Make("Hidden");
        var on = World.Add<ActivityTrigger>("On");
        on.Objects = new[] { shown };
        // Off sits at x = 10, so entering On doesn't touch it as well.
        var off = World.Add<ActivityTrigger>("Off", new Vector3(10, 0, 0));
        off.Type = ActivityTrigger.TriggerType.Deactivate;
        off.Object = hidden;
        // At start-up the Activate trigger hides its object, while the Deactivate trigger leaves
        // its object shown.
        EngineHost.Step();
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);

        Enter(on);
        Assert.True(shown.activeSelf);
        // The On trigger destroys itself after firing.
        Assert.True(on == null);
        Enter(off);
        Assert.False(hidden.activeSelf);
    }

    [Fact]
    public void InstantiateOnTriggerSpawnsItsObjects()
    {
        Start();
        var spawner = World.Add<InstantiateOnTrigger>("Spawner");
        spawner.Objects = new[] { World.Make("Bonus") };
        Enter(spawner);
        Assert.NotNull(GameObject.Find("Bonus(Clone)"));
        Assert.True(spawner == null);
    }

    [Fact]
    public void ChangeTimeOnTriggerEasesTheTimeScale()
    {
        Start();
        var slow = World.Add<ChangeTimeOnTrigger>("Slow");
        slow.TimeValue = 0.25f;
        Enter(slow);
        EngineHost.Step();
        // One frame after entry the scale has begun to drop from 1, to between 0.9 and 0.99, and
        // it reaches 0.25 within 2 s.
        Assert.InRange(Time.timeScale, 0.9f, 0.99f);
        Assert.True(EngineHost.RunUntil(() => Time.timeScale == 0.25f, 2));
    }

    [Fact]
    public void SwitchVisualEnvironmentSwitchesMaterialsAndRevertsFromItsBackup()
    {
        Start();
        Material original = new Material(Shader.Find("Diffuse")), fresh = new Material(original);
        original.SetColor("_Color", Color.red);
        fresh.SetColor("_Color", Color.blue);
        // The material switch writes the new material's color into the original (red becomes blue)
        // and keeps the old color in BackupMaterial.
        var item = new SwitchVisualEnvironment.MaterialSwitch { OriginalMaterial = original, NewMaterial = fresh };
        var sw = World.Add<SwitchVisualEnvironment>("Env");
        sw.Items = new[] { item };

        Enter(sw);
        Assert.Equal(Color.blue, original.GetColor("_Color"));
        Assert.Equal(Color.red, item.BackupMaterial.GetColor("_Color"));
        // Sending "Revert" copies the backup back into the original, restoring red.
        sw.SendMessage("Revert");
        Assert.Equal(Color.red, original.GetColor("_Color"));
    }

    [Fact]
    public void StatesSwitcherSetsTheStateOnceTheModelExists()
    {
        Start();
        // No model exists on the first step. The trigger is entered only after one is assigned,
        // and the state is still switched.
        Accessor.Model = null;
        var trigger = World.Add<BBTrigger>("Exit");
        var switcher = World.Add<StatesSwitcher>("States");
        switcher.Items.Add(new StatesSwitcher.StateSwitch { State = ScenarioState.MovingToExit, Trigger = trigger });
        EngineHost.Step();
        Accessor.Model = new Model();
        Enter(trigger);
        Assert.Equal(ScenarioState.MovingToExit, Accessor.Model.State);
        // The model is cleared again so no later test starts with it.
        Accessor.Model = null;
    }

    [Fact]
    public void StateObjectsSwitcherShowsObjectsByStateWithDelays()
    {
        Start();
        GameObject now = World.Make("Now"), late = World.Make("Late"), brief = World.Make("Brief");
        late.SetActive(false);
        brief.SetActive(false);
        var switcher = World.Add<StateObjectsSwitcher>("Switcher");
        switcher.Objects.Add(new StateObjectsSwitcher.DependingObject
        {
            State = ScenarioState.Gameplay,
            Items = new List<StateObjectsSwitcher.SwitchItem>
            {
                new StateObjectsSwitcher.SwitchItem { Object = now },
                new StateObjectsSwitcher.SwitchItem { Object = late, EnableAfter = 1 },
                new StateObjectsSwitcher.SwitchItem { Object = brief, DisableAfter = 1 },
            }
        });
        var model = new Model();
        // Init with the model and three nulls makes the switcher follow the model's state.
        switcher.Init(model, null, null, null);

        model.UpdateState(ScenarioState.Gameplay);
        // Entering Gameplay shows "Now" and "Brief" at once, while "Late" waits for its
        // EnableAfter of 1 s.
        Assert.True(now.activeSelf && brief.activeSelf);
        Assert.False(late.activeSelf);
        EngineHost.Run(0.9f);
        Assert.False(late.activeSelf);
        Assert.True(brief.activeSelf);
        // At 1.1 s "Late" is shown and "Brief" has been hidden by its DisableAfter of 1 s.
        EngineHost.Run(0.2f);
        Assert.True(late.activeSelf);
        Assert.False(brief.activeSelf);

        model.UpdateState(ScenarioState.MovingToExit);
        // Leaving the state hides the group's shown objects.
        Assert.False(now.activeSelf || late.activeSelf);
        // Back in the state its group switches again; left early, its pending jobs are dropped.
        model.UpdateState(ScenarioState.Gameplay);
        Assert.True(now.activeSelf);
        model.UpdateState(ScenarioState.MovingToExit);
        // Gameplay is left right after re-entry, so after 1.2 s "Late" is still hidden: its
        // pending enable was dropped.
        EngineHost.Run(1.2f);
        Assert.False(late.activeSelf);
    }

    [Fact]
    public void EpisodeSpawnsTheNextAtItsSpawnPointAndGoes()
    {
        Start();
        var next = World.Add<Episode>("Episode2", new Vector3(0, 0, 100));
        var episode = World.Add<Episode>("Episode1");
        episode.NextEpisode = next;
        episode.AutoDestroy = true;
        episode.SpawnPoint = World.Make("Spawn").transform;
        episode.SpawnPoint.position = new Vector3(0, 0, 50);

        // The next episode is cloned at the spawn point (0, 0, 50) rather than its own position
        // (0, 0, 100), and AutoDestroy removes the first episode.
        Enter(episode);
        var spawned = GameObject.Find("Episode2(Clone)");
        Assert.Equal(new Vector3(0, 0, 50), spawned.transform.position);
        Assert.True(episode == null);
    }
}
