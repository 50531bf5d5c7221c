/*
 * Exercises single game scripts, each in a tiny scene built through EngineHost, then advances
 * simulated time with Step or Run and asserts on object state. Every test calls EngineHost.Reset
 * first, so scenes, prefs and timing from one test don't carry into the next. The prefs test sets
 * PlayerPrefsPath before each Reset. Destroyed objects only go away after a Step, so the tests
 * step between Destroy and their checks.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

// The engine stand-in runs the game's scripts, each in a small scene.
public class EngineTests
{
    [Fact]
    public void ActivityTriggerSwitchesItsObjectOnWhenAColliderEntersItsBox()
    {
        EngineHost.Reset();
        var shown = new GameObject("Shown");
        var trigger = new GameObject("Trigger").AddComponent<ActivityTrigger>();
        // A unit box scaled by 10 spans ±5 on each axis around the origin.
        trigger.transform.localScale = new Vector3(10, 10, 10);
        trigger.Object = shown;
        var player = new GameObject("Player").AddComponent<SphereCollider>();
        // At z −20 the sphere is well clear of the box, so the first step must leave the object
        // inactive.
        player.transform.position = new Vector3(0, 0, -20);
        EngineHost.Step();
        Assert.False(shown.activeSelf);

        // The switch falls between −5.6 and −5.4: the box face at −5 plus the sphere's default 0.5
        // radius puts first contact at −5.5.
        player.transform.position = new Vector3(0, 0, -5.6f);
        EngineHost.Step();
        Assert.False(shown.activeSelf);
        player.transform.position = new Vector3(0, 0, -5.4f);
        EngineHost.Step();
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public void AimWatcherActivatesTheAimTriggerItTurnsToAndDeactivatesItWhenTurnedAway()
    {
        EngineHost.Reset();
        var head = new GameObject("Head").AddComponent<AimWatcher>();
        // Only the Default layer is hit, which is where a new GameObject such as the target lands.
        head.Mask = 1 << LayerMask.NameToLayer("Default");
        var target = new GameObject("Target", typeof(SphereCollider)).AddComponent<AimTrigger>();
        target.transform.position = new Vector3(0, 0, 300);
        int entered = 0, exited = 0;
        target.OnEnter += t => entered++;
        target.OnExit += t => exited++;

        // Looking left, the ray misses the target 300 ahead, so nothing is entered yet.
        head.transform.rotation = Quaternion.LookRotation(Vector3.left);
        EngineHost.Step();
        Assert.Equal(0, entered);
        // Turning almost straight ahead hits the target once; turning up then leaves it, giving
        // exactly one exit.
        head.transform.rotation = Quaternion.LookRotation(new Vector3(0.001f, 0, 1));
        EngineHost.Step();
        Assert.Equal((1, 0), (entered, exited));
        head.transform.rotation = Quaternion.LookRotation(Vector3.up);
        EngineHost.Step();
        Assert.Equal((1, 1), (entered, exited));
    }

    [Fact]
    public void CoroutineResumesAfterItsWaitForSecondsInSimulatedTime()
    {
        EngineHost.Reset();
        var widget = new GameObject("Info").AddComponent<InfoWidgetView>();
        // At 0.5 s per character, "ab" is typed out one letter at a time.
        widget.CharLength = 0.5f;
        widget.Text = new GameObject("Text").AddComponent<Text>();
        widget.Text.text = "ab";
        widget.FormattedText = new GameObject("Formatted").AddComponent<Text>();
        widget.Image = new GameObject("Image", typeof(Animator)).AddComponent<Image>();

        // The first step shows only the first letter; 0.45 s later the second is still due, and
        // 0.1 s more passes the 0.5 s mark.
        EngineHost.Step();
        Assert.Equal("a", widget.Text.text);
        EngineHost.Run(0.45f);
        Assert.Equal("a", widget.Text.text);
        EngineHost.Run(0.1f);
        Assert.Equal("ab", widget.Text.text);
    }

    [Fact]
    public void MockSceneLoadsSceneOneAndGoesWhileADontDestroyOnLoadObjectStays()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene(0, () =>
        {
            new GameObject("Mock").AddComponent<MockScene>();
            new GameObject("Kept").AddComponent<DontDestroyOnLoad>();
            new GameObject("Plain");
        });
        EngineHost.RegisterScene(1, () => new GameObject("Level"));
        // Loading level 0 runs its registered builder, which places the MockScene object.
        Application.LoadLevel(0);

        // These two steps are all the time MockScene is given to move on to scene 1.
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("Level"));
        // Only the object carrying DontDestroyOnLoad survives the switch; the MockScene object
        // goes with the rest of scene 0.
        Assert.NotNull(GameObject.Find("Kept"));
        Assert.Null(GameObject.Find("Plain"));
        Assert.Null(GameObject.Find("Mock"));
    }

    [Fact]
    public void LaunchIndexCountsEachRunFromTheStoredPrefs()
    {
        // Each temp file starts empty, so the first run sees no stored launch count.
        string first = Path.GetTempFileName(), second = Path.GetTempFileName();
        EngineHost.PlayerPrefsPath = first;
        EngineHost.Reset();
        Assert.Equal(1, new GameObject("System").AddComponent<Program>().LaunchIndex);

        // The second run starts from a copy of what the first run left in its prefs file, so its
        // index is one higher.
        File.Copy(first, second, true);
        EngineHost.PlayerPrefsPath = second;
        EngineHost.Reset();
        Assert.Equal(2, new GameObject("System").AddComponent<Program>().LaunchIndex);
    }

    [Fact]
    public void AccessorFindsTheComponentAgainAfterTheCachedOneIsDestroyed()
    {
        EngineHost.Reset();
        new GameObject("System").tag = "System";
        var first = Accessor.GestureDetector;
        Object.Destroy(first);
        // Destroy takes effect at the end of the frame, hence the Step before the accessor is
        // asked again.
        EngineHost.Step();

        var second = Accessor.GestureDetector;
        // Unity's overloaded equality makes a destroyed component equal null while the reference
        // is kept, so the accessor must not hand back its cached one.
        Assert.True(first == null);
        Assert.NotNull(second);
        Assert.NotSame(first, second);
    }
}
