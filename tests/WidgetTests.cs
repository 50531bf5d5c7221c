/*
 * Each test resets the engine through World.Reset, builds a small scene by hand, and drives it by
 * stepping frames or running the host for a span. It then checks what the widget or script has
 * changed. Three helpers support this: Child makes named parts, Field reads private state, and
 * Playing checks animator states. Objects are created before the step or Init call that uses them,
 * so each script finds its parts when it first runs.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using App.Data;
using App.Models;
using App.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Text = UnityEngine.UI.Text;

// The UI widgets and the small scripts, each in a scene of its own.
public class WidgetTests
{
    /// <summary>
    /// Creates a GameObject that carries only T and sits under the parent, then returns that
    /// component, so the test can hold it directly.
    /// </summary>
    static T Child<T>(string name, GameObject parent) where T : Component
    {
        return World.Make(name, parent.transform, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Finds a non-public instance field by name on the object's runtime type. If no such field
    /// exists, GetField returns null and the GetValue call throws.
    /// </summary>
    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary>
    /// Only animator layer 0 is checked, and IsName matches the state's name.
    /// </summary>
    static bool Playing(Animator animator, string state)
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    [Fact]
    public void InfoWidgetTypesItsTextsThenCountsToItsValues()
    {
        World.Reset();
        var widget = World.Add<InfoWidgetView>("Info");
        widget.Text = Child<Text>("Text", widget.gameObject);
        widget.Text.text = "Hi";
        widget.FormattedText = Child<Text>("Counters", widget.gameObject);
        widget.FormattedText.text = "{0} of {1}";
        widget.Image = World.Make("Search", null, typeof(Image), typeof(Animator)).GetComponent<Image>();
        var animator = widget.Image.GetComponent<Animator>();

        // One frame after setup, only "H" of "Hi" is shown and the image is still off, so the
        // typing spans several frames.
        EngineHost.Step();
        Assert.Equal("H", widget.Text.text);
        Assert.False(widget.Image.enabled);
        // RunUntil returns false if the condition is not met within the given limit, and the
        // assert then fails.
        Assert.True(EngineHost.RunUntil(() => widget.Image.enabled, 3));
        // When the image comes on, the plain text has been cleared and "{0} of {1}" has been
        // filled with zeros.
        Assert.Equal("", widget.Text.text);
        Assert.Equal("0 of 0", widget.FormattedText.text);
        EngineHost.Step();
        Assert.True(Playing(animator, "search"));
        Assert.True(EngineHost.RunUntil(() => Playing(animator, "idle"), 5));
        // Once the animator is back in "idle", the second counter has landed between the two
        // bounds and the first counter reads 50.
        Assert.InRange(widget.SecondValue, 86000000000ul, 86860000000ul);
        Assert.Equal("50 of " + widget.SecondValue, widget.FormattedText.text);
    }

    [Fact]
    public void LoadingBarFillsWrapsAndClears()
    {
        World.Reset();
        // Built before bar.Init runs, under a parent named "CameraUI".
        var progress = Child<Image>("RadialProgress", World.Make("CameraUI"));
        var bar = World.Add<LoadingBarView>("Bar");
        bar.Init();
        bar.PlayLoading();
        EngineHost.Run(0.5f);
        Assert.True(progress.enabled);
        // After 0.5 of a run the fill is near half, so the fill grows by about one per unit of run
        // time.
        Assert.InRange(progress.fillAmount, 0.45f, 0.55f);
        EngineHost.Run(0.6f);
        // At 1.1 in total the fill is back near 0.1, which shows it wraps past full instead of
        // stopping at 1.
        Assert.InRange(progress.fillAmount, 0.01f, 0.2f);
        // StopLoading takes effect at once, with no step needed before the checks.
        bar.StopLoading();
        Assert.Equal(0f, progress.fillAmount);
        Assert.False(progress.enabled);
    }

    [Fact]
    public void StarsViewShowsStarsParticlesAndTheSurveyButton()
    {
        World.Reset();
        var root = World.Make("Stars", null, typeof(Animator));
        var images = new[] { "NoStarsImage", "StarsImage1", "StarsImage2", "StarsImage3", "StarsImage4", "StarsImage5" }
            .Select(n => Child<Image>(n, root)).ToArray();
        // Index 3 is StarsImage3, the last star shown for a score of 3, and the particle check at
        // the end expects this position.
        images[3].transform.position = new Vector3(3, 0, 0);
        Text good = Child<Text>("GoodJobText", root), counter = Child<Text>("CounterText", root);
        var particles = Child<ParticleSystem>("Particles", root);
        var survey = World.Make("SurveyButtonFolder", root.transform);
        survey.SetActive(false);
        StaticData data;
        // Loads the repository's data.json and passes it to StarsView.Init as its fourth argument.
        Program.LoadStaticData(File.ReadAllText(Path.Combine(World.Repo, "src", "Resources", "data.json")), out data);
        var view = World.Add<StarsView>("View");
        view.Init(new Model { ScoreValue = 3 }, null, null, data);
        view.HideStars();
        Assert.False(images.Any(i => i.enabled) || counter.enabled || good.enabled);

        view.StartCoroutine(view.ShowStars(3));
        Assert.True(EngineHost.RunUntil(() => counter.enabled, 5));
        // For 3 stars, NoStarsImage and the first three star images are on, and stars 4 and 5 stay
        // off.
        Assert.Equal(new[] { true, true, true, true, false, false }, images.Select(i => i.enabled));
        // The counter pads both numbers to two digits.
        Assert.Equal("03/05", counter.text);
        Assert.Equal("Three stars. Well done.", good.text);

        view.PlayParticles();
        Assert.True(particles.isPlaying);
        Assert.Equal(new Vector3(3, 0, 0), particles.transform.position);
        view.ShowSurveyButton();
        Assert.True(survey.activeSelf);
    }

    /// <summary>
    /// Each field is bound when the container is constructed, so the scene must exist before new
    /// Binds().
    /// </summary>
    class Binds : BindContainer
    {
        [Bind("Panel/Icon")] internal Image Icon;
        [Bind("Panel/Missing")] internal Image Missing;
        [Bind("Panel/Label", true)] internal Text Label;
        [Bind("Panel/Nowhere", true)] internal Text Nowhere;
    }

    [Fact]
    public void BindContainerBindsPathsAndCreatesWhereAsked()
    {
        World.Reset();
        var panel = World.Make("Panel");
        var icon = Child<Image>("Icon", panel);
        var label = World.Make("Label", panel.transform);
        var binds = new Binds();
        Assert.Same(icon, binds.Icon);
        Assert.Null(binds.Missing);
        // The Label object has no Text of its own, and the true flag adds one.
        Assert.NotNull(binds.Label);
        Assert.Same(label.GetComponent<Text>(), binds.Label);
        // The true flag does not create the object itself when the path is absent.
        Assert.Null(binds.Nowhere);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectThroughALoad()
    {
        World.Reset();
        EngineHost.RegisterScene(1, () => World.Make("Fresh"));
        var kept = World.Add<DontDestroyOnLoad>("Kept");
        var gone = World.Make("Gone");
        EngineHost.Step();
        Application.LoadLevel(1);
        EngineHost.Step();
        // Unity's overloaded == reports destroyed objects as null, which Assert.Null would not
        // see.
        Assert.True(kept != null);
        Assert.True(gone == null);
        Assert.NotNull(GameObject.Find("Fresh"));
    }

    [Fact]
    public void DebugAnimationPlaysItsClipAtItsSpeed()
    {
        World.Reset();
        var debug = World.Add<DebugAnimationScript>("Rig");
        debug.AutoPlayClip = "fly";
        debug.Speed = 2;
        // The test adds no Animator, so the one checked below comes from the script after this
        // step.
        EngineHost.Step();
        var animator = debug.GetComponent<Animator>();
        Assert.True(Playing(animator, "fly"));
        Assert.Equal(2f, animator.speed);
    }

    [Fact]
    public void ComponentAccessSamplesFindTheirParts()
    {
        World.Reset();
        var camera = World.Add<Camera>("Camera");
        camera.tag = "MainCamera";
        var particles = World.Add<ParticleSystem>("Particles");
        var g1 = World.Add<ComponentAccessG1>("G1");
        World.Add<ComponentAccessG2>("G2");
        var f = World.Add<ComponentAccessF>("F");
        var e = World.Add<ComponentAccessE>("E");
        var d = World.Add<ComponentAccessD>("D");
        // One step lets every sample run its setup before the private fields are read.
        EngineHost.Step();
        Assert.NotNull(Field(g1, "act"));
        Assert.Same(camera.gameObject, f.h.oh);
        Assert.Same(camera, Field(e, "c"));
        Assert.Same(particles, ((ComponentAccessD.Hoge)Field(d, "h")).p);
    }

    [Fact]
    public void TargetsContainerPicksTargetsKeepsDefaultAndCopiesItsTemplate()
    {
        World.Reset();
        var container = World.Add<TargetsContainer>("Targets");
        // Only two targets are set up. The Target on the container itself supplies the
        // ActivationDuration of 4 that the picks copy.
        container.InitAllTargets = false;
        container.TargetsInitCount = 2;
        container.gameObject.AddComponent<Target>().ActivationDuration = 4;
        foreach (var name in new[] { "TargetDefault", "Target1", "Target2", "Target3", "Target4" })
            World.Make(name, container.transform);
        EngineHost.Step();
        // That template Target is disabled after the first frame.
        Assert.False(container.GetComponent<Target>().enabled);

        var picked = container.TryToSpawn();
        EngineHost.Step();
        Assert.Equal(2, picked.Count);
        Assert.Contains(picked, t => t.name == "TargetDefault");
        Assert.All(picked, t => Assert.Equal(4f, t.ActivationDuration));
        // Unpicked children are removed, leaving just the two returned.
        Assert.Equal(2, container.transform.childCount);

        // A Default after the picks: each seed keeps just the two returned, Default among them.
        for (int seed = 0; seed < 8; seed++)
        {
            // Seeding changes which targets are picked, so the default rule is checked over eight
            // different random draws.
            Random.InitState(seed);
            // Object.Destroy takes effect at the end of the frame, so the step below clears the
            // old children before TryToSpawn runs.
            foreach (Transform t in container.transform)
                Object.Destroy(t.gameObject);
            foreach (var name in new[] { "Target1", "Target2", "Target3", "TargetDefault" })
                World.Make(name, container.transform, typeof(Target));
            EngineHost.Step();
            picked = container.TryToSpawn();
            EngineHost.Step();
            // Distinct shows that no target is returned twice.
            Assert.Equal(2, picked.Distinct().Count());
            Assert.Contains(picked, t => t.name == "TargetDefault");
            Assert.Equal(2, container.transform.childCount);
        }
    }
}
