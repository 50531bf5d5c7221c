using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Data;
using Billing;
using UnityEngine;
using Utils;
using Xunit;

/// <summary>
/// Plays the game as the start does: scene 0's MockScene loads the built game scene, and the
/// player looks, nods and clicks between frames. The game's log is captured for each test.
/// </summary>
public abstract class RoundTest : IDisposable
{
    const float Frame = 1f / 60f;
    readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected RoundTest()
    {
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        BillingService.AnswerPaidInTests(false);
    }

    protected static Transform Head { get { return Camera.main.transform; } }

    /// <summary>
    /// A device that has been launched that many times before starts the game and waits for the
    /// start menu's buttons; scene extends the built scene as an inspector would.
    /// </summary>
    protected static void StartGame(int launchesBefore = 0, Action scene = null)
    {
        World.Reset();
        Accessor.Model = null;
        Accessor.StaticData = null;
        Accessor.Config = null;
        if (launchesBefore > 0)
            PlayerPrefs.SetInt(Program.APP_START_KEY, launchesBefore);
        EngineHost.RegisterScene(0, () => new GameObject("MockScene").AddComponent<MockScene>());
        EngineHost.RegisterScene(1, () =>
        {
            Example.GameScene.Build(true);
            if (scene != null)
                scene();
        });
        Application.LoadLevel(0);
        WaitForMenu();
    }

    protected static void WaitForMenu()
    {
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("StartMenuUI") != null && State == ScenarioState.StartMenu, 10));
    }

    protected static ScenarioState State { get { return Accessor.Model == null ? ScenarioState.Loading : Accessor.Model.State; } }

    protected static void Run(float seconds, string lookAt = null)
    {
        var target = lookAt == null ? null : GameObject.Find(lookAt).transform;
        for (float t = 0; t < seconds - Frame / 2; t += Frame)
        {
            if (target != null)
                Head.rotation = Quaternion.LookRotation(target.position - Head.position);
            EngineHost.Step(Frame);
        }
    }

    protected static void Click(string path)
    {
        var button = GameObject.Find(path);
        Assert.NotNull(button);
        EngineHost.Click(button);
        EngineHost.Step(Frame);
    }

    protected static GameObject Child(string root, string path)
    {
        return GameObject.Find(root).transform.Find(path).gameObject;
    }

    protected string[] Lines(string pattern)
    {
        return Regex.Matches(Log.ToString(), pattern).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    protected static void Nod()
    {
        for (float t = 0; t < 1f; t += Frame)
        {
            Head.localRotation = Quaternion.Euler(30f * Mathf.Sin(Mathf.PI * t), 0, 0);
            EngineHost.Step(Frame);
        }
        Head.localRotation = Quaternion.identity;
    }
}

// Whole rounds through the real Program, Controller and View.
public class ScenarioTests : RoundTest
{
    [Fact]
    public void RoundRunsToCompletedWithStarsForTheGazedTargetsAndRestarts()
    {
        const int gazed = 5;
        StartGame();
        // A first launch shows Play only, and the menu waits for it.
        Assert.False(Child("StartMenuUI", "SurveyButtonFolder").activeSelf);
        Assert.False(Child("StartMenuUI", "DonateButtonFolder").activeSelf);
        Run(3);
        Assert.Equal(ScenarioState.StartMenu, State);
        Click("StartMenuUI/PlayButtonFolder/PlayButton");
        Run(4);
        Assert.Equal(ScenarioState.WaitingForNod, State);
        Nod();
        Assert.Equal(ScenarioState.MovingToGameplay, State);
        Assert.True(EngineHost.RunUntil(() => State == ScenarioState.Gameplay, 5));

        // Target3's charges take a while to enable Target4 and Target5.
        for (int i = 1; i <= gazed; i++)
            Run(i == 3 ? 3f : 1.5f, "Target" + i);
        Head.localRotation = Quaternion.identity;
        Assert.True(EngineHost.RunUntil(() => State == ScenarioState.Feedback, 40));
        var model = Accessor.Model;
        Assert.Equal(gazed, model.Shots);
        Assert.Equal(gazed, model.StarsCount);
        Assert.Equal(string.Format("{0:00}/05", gazed), GameObject.Find("Stars/CounterText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(new[] { "StartMenu", "Initialization", "WaitingForNod", "MovingToGameplay", "Gameplay", "MovingToExit", "Completed", "Feedback" },
            Lines(@"model: state \w+->(\w+)"));
        Assert.Equal(Enumerable.Range(1, gazed).Select(i => "Target" + i), Lines(@"Analytics: Target:(\w+) value="));
        Assert.Equal(new[] { "App:Start value=1", "Score:Segment1 value=0", "Score:Final value=" + gazed, "Score:FinalStars value=" + gazed },
            Lines(@"Analytics: ((?:App|Score):\S+ value=\S+)"));

        // The promo waits for Play Again; the fade then loads scene 0 into a second round.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("DonateScreen") != null, 5));
        Run(5);
        Assert.Same(model, Accessor.Model);
        Click("DonateScreen/PlayAgainButtonFolder/PlayAgainButton");
        WaitForMenu();
        Assert.NotSame(model, Accessor.Model);
        Assert.Equal(2, Accessor.Model.LaunchIndex);
        Assert.True(Child("StartMenuUI", "SurveyButtonFolder").activeSelf);
        Assert.True(Child("StartMenuUI", "DonateButtonFolder").activeSelf);
    }

    [Fact]
    public void MenuDonateShowsThePromoAndSurveyOpensTheFeedbackAddressAndQuits()
    {
        StartGame(1);
        Click("StartMenuUI/DonateButtonFolder/DonateButton");
        Assert.NotNull(GameObject.Find("DonateScreen"));
        Assert.Contains("Analytics: Banner:NewProjectOpened", Log.ToString());
        Click("DonateScreen/PlayAgainButtonFolder/PlayAgainButton");
        Assert.Null(GameObject.Find("DonateScreen"));
        // Not premium: no thank-you text; the menu still waits for Play.
        Assert.Null(GameObject.Find("StartMenuUI/ThankYouText"));
        Assert.Equal(ScenarioState.StartMenu, State);

        Click("StartMenuUI/SurveyButtonFolder/SurveyButton");
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(new[] { "Analytics: Survey:Opened", "Application.OpenURL: http://feedback.example" },
            Lines(@"((?:Analytics: Survey|Application.OpenURL).*)").Select(l => l.TrimEnd()));
        // Quitting hides the buttons so nothing more can be pressed.
        Assert.False(Child("StartMenuUI", "PlayButtonFolder").activeSelf);
    }
}
