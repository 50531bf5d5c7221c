/*
 * Drives DialogsManager and a LogicEvent against one Model and records every DialogChanged as the
 * current dialog's Id, or "-" when none is playing, so each test compares the order of lines
 * played. Data gives five silent lines, with C redirected to X. Each test builds its objects in a
 * World reset by the constructor and advances engine time with EngineHost.Run. Done tells whether
 * a wait coroutine would finish after one step, and the log read through Log shows the manager's
 * messages.
 */
using System.Collections.Generic;
using App.Controllers;
using App.Controllers.Dialogs;
using App.Controllers.LogicEvents;
using App.Data;
using App.Models;
using UnityEngine;
using Xunit;

// DialogsManager's runs of silent lines, and the logic events that start them.
public class DialogsTests : RoundTest
{
    readonly Model _model = new Model();
    readonly List<string> _played = new List<string>();

    public DialogsTests()
    {
        World.Reset();
        // Mapping a null dialog to "-" records the end of a run as its own entry, which the tests
        // expect last.
        _model.DialogChanged += () => _played.Add(_model.CurrentDialog == null ? "-" : _model.CurrentDialog.Id);
    }

    static Dialog Silent(string id, float duration)
    {
        return new Dialog { Id = id, Duration = duration, NoSound = true };
    }

    /// <summary>
    /// Silent lines: A for a second, B held until interrupted, C overridden by X, D for a second.
    /// </summary>
    static StaticData Data()
    {
        var data = new StaticData { Settings = new Settings() };
        // B's zero duration is the line the first test expects to be held until
        // InterruptOptionalDialogs. X's 0.5 s is what the overridden C actually lasts, so it ends
        // well inside the runs below.
        data.Dialogs = new List<Dialog> { Silent("A", 1), Silent("B", 0), Silent("C", 1), Silent("D", 1), Silent("X", 0.5f) };
        // The key is the requested id and the value the one played: every run that reaches C plays
        // X instead.
        data.DialogsOverrides["C"] = "X";
        return data;
    }

    DialogsManager Dialogs()
    {
        var dialogs = World.Add<DialogsManager>("Dialogs");
        dialogs.Init(_model, Data());
        return dialogs;
    }

    static bool Done(System.Collections.IEnumerator wait)
    {
        // The first MoveNext runs the wait to its first yield or its end. A false from the second
        // means it yields at most once, so the wait counts as done.
        wait.MoveNext();
        return !wait.MoveNext();
    }

    [Fact]
    public void RunPlaysInListOrderWithOverridesAndHoldsAnUntimedLineUntilInterrupted()
    {
        var dialogs = Dialogs();
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs("A", "D"));
        // A second run asked for while the first plays is not played.
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs("C", "D"));
        // Only A is recorded because the second request came while the first run was playing.
        Assert.Equal(new[] { "A" }, _played);
        Assert.False(Done(dialogs.WaitForStateTransition()));
        // A lasts 1 s, so 1.05 s is just past its end and B has started.
        EngineHost.Run(1.05f);
        Assert.Equal(new[] { "A", "B" }, _played);
        // B lets the scenario go on, and waits.
        Assert.True(Done(dialogs.WaitForStateTransition()));
        // With B's duration 0, three more seconds leave B current.
        EngineHost.Run(3f);
        Assert.Equal("B", _model.CurrentDialog.Id);

        dialogs.StartCoroutine(dialogs.InterruptOptionalDialogs());
        // The interrupt ends B, and the run goes on to C, which plays as X.
        EngineHost.Run(0.05f);
        Assert.Equal(new[] { "A", "B", "X" }, _played);
        // X ends at 0.55 s and D starts, so by 1.05 s D is recorded.
        EngineHost.Run(1f);
        Assert.Equal(new[] { "A", "B", "X", "D" }, _played);
        // D's 1 s ends at 1.55 s, so by 2.05 s the run is over and "-" follows.
        EngineHost.Run(1f);
        Assert.Equal(new[] { "A", "B", "X", "D", "-" }, _played);
    }

    [Fact]
    public void BreakStopsARunAndSettingsOffOrAnUnknownStartPlayNothing()
    {
        var dialogs = Dialogs();
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs("C", "D"));
        EngineHost.Run(0.25f);
        // The break falls 0.25 s into X, and D is never reached.
        dialogs.BreakCurrentDialogs();
        Assert.True(Done(dialogs.WaitForStateTransition()));
        EngineHost.Run(3f);
        Assert.Equal(new[] { "X", "-" }, _played);
        Assert.Contains("dialogs sequence break", Log.ToString());

        // E is not in the dialog list, so nothing plays and only the log message appears.
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs("E", "D"));
        Assert.Contains("unable to find start dialog", Log.ToString());
        _model.DialogsIsOn = false;
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs("A", "D"));
        EngineHost.Run(1f);
        // With DialogsIsOn false, the A-to-D run adds nothing, and its wait is still done at once.
        Assert.Equal(new[] { "X", "-" }, _played);
        Assert.True(Done(dialogs.WaitForStateTransition()));
    }

    [Fact]
    public void LogicEventPlaysItsDialogsOnceWhenStateTimeScoreAndStarsAllPass()
    {
        var ev = World.Add<LogicEvent>("Event");
        ev.StateCondition = new StateCondition { Active = true, StateRequired = ScenarioState.Completed };
        ev.TimeCondition = new TimeCondition { Active = true, MainAnimTimeRequired = 5, MaxMainAnimTimeRequired = 20 };
        ev.LastSegmentScoreCondition = new LastSegmentScoreCondition { Active = true, ScoreAtLastSegmentRequired = 2 };
        ev.StarCondition = new StarCondition { Active = true, MinStarCount = 3, MaxStarCount = 5 };
        ev.StartDialog = "C";
        ev.EndDialog = "D";
        // The Controller gets the same model and data as DialogsManager, on an object tagged
        // System before it is added.
        var system = World.Make("System");
        system.tag = "System";
        system.AddComponent<Controller>().Init(_model, null, Data());

        // Each change is checked at once; here one condition fails each time.
        _model.PlayerTime = 10;
        _model.LastSegmentScoreValue = 2;
        _model.StarsCount = 4;
        // 25 is past the 20 maximum, so it still fails when the state turns Completed below.
        _model.PlayerTime = 25;
        _model.UpdateState(ScenarioState.Completed);
        // The score of 1 fails even after the time returns to 10. Then 2 stars fails after the
        // score is restored.
        _model.LastSegmentScoreValue = 1;
        _model.PlayerTime = 10;
        _model.StarsCount = 2;
        _model.LastSegmentScoreValue = 2;
        Assert.Empty(_played);

        // With 4 stars, all four conditions hold at once, and the run starts at C, played as X.
        _model.StarsCount = 4;
        Assert.Equal(new[] { "X" }, _played);
        // 2.5 s covers X's 0.5 s and D's 1 s, so the run ends at 1.5 s.
        EngineHost.Run(2.5f);
        // The conditions still pass with 5 stars, yet nothing new plays, because the event fires
        // once.
        _model.StarsCount = 5;
        EngineHost.Run(1f);
        Assert.Equal(new[] { "X", "D", "-" }, _played);
    }
}
