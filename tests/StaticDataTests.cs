/*
 * Checks StaticData's text, star-text, score and dialog lookups against the build's data.json,
 * loaded through Program.LoadStaticData. It also covers the Model's StateChanged and Changed
 * events and the GlobalSettings JSON rule for bools: only 1 reads as true, and bools are written
 * as 1 or 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Data;
using App.Models;
using Newtonsoft.Json;
using Xunit;

// Static data, the Model's state events and the settings' bools.
public class StaticDataTests
{
    static StaticData Shipped()
    {
        StaticData data;
        // Reads src/Resources/data.json from the repo; LoadStaticData must report success.
        Assert.True(Program.LoadStaticData(File.ReadAllText(Path.Combine(World.Repo, "src", "Resources", "data.json")), out data));
        return data;
    }

    [Fact]
    public void TextsAreFoundInAnyCase()
    {
        var data = new StaticData();
        data.Texts.Add(new Text("Tooltip_Gaze", "Look"));
        string value;
        // The lookup ignores case: "TOOLTIP_gaze" finds "Tooltip_Gaze".
        Assert.True(data.TryGetText("TOOLTIP_gaze", out value));
        Assert.Equal("Look", value);
        Assert.False(data.TryGetText("missing", out value));
    }

    [Fact]
    public void StarTextsAreKeysOfTheirStarCount()
    {
        var data = Shipped();
        for (int stars = 0; stars <= 5; stars++)
        {
            // For each count from 0 to 5 the key starts with "star" plus the count and resolves to
            // a text; a count of 6 gives an empty string.
            var key = data.GetRandomStarText(stars);
            Assert.StartsWith("star" + stars + "_", key);
            string text;
            Assert.True(data.TryGetText(key, out text));
        }
        Assert.Equal(string.Empty, data.GetRandomStarText(6));
    }

    [Fact]
    public void ScoreIsTheBandReached()
    {
        var data = new StaticData();
        // The bands are out of order on purpose. GetScore returns the highest Score whose Value is
        // reached: 1 gives 0 (below 2), 3 gives 1 (at least 2, below 4), and 4 and 50 give 2.
        data.Scores = new List<ScoreItem> { new ScoreItem { Score = 2, Value = 4 }, new ScoreItem { Score = 0, Value = 0 }, new ScoreItem { Score = 1, Value = 2 } };
        Assert.Equal(0, data.GetScore(1));
        Assert.Equal(1, data.GetScore(3));
        Assert.Equal(2, data.GetScore(4));
        Assert.Equal(2, data.GetScore(50));
    }

    [Fact]
    public void ShippedDataHasDialogsScoresAndARound()
    {
        var data = Shipped();
        Dialog dialog;
        Assert.True(data.TryGetDialog("promo2", out dialog));
        Assert.True(dialog.NoSound);
        Assert.True(dialog.Duration > 0);
        Assert.True(data.TryGetDialog("Intro", out dialog));
        Assert.False(dialog.NoSound);
        // Gameplay is done exactly at TotalShots. Hitting all shots scores 5, and hitting none
        // scores 0.
        Assert.False(data.IsGameplayDone(data.Settings.TotalShots - 1));
        Assert.True(data.IsGameplayDone(data.Settings.TotalShots));
        Assert.Equal(5, data.GetScore(data.Settings.TotalShots));
        Assert.Equal(0, data.GetScore(0));
    }

    [Fact]
    public void StateChangeAnnouncesOldAndNewStateOnce()
    {
        var model = new Model();
        var changes = new List<string>();
        model.StateChanged += (from, to) => changes.Add(from + ">" + to);
        model.Changed += () => changes.Add("changed");

        model.UpdateState(ScenarioState.StartMenu);
        // The repeated update to the same state raises no events. The single change starts from
        // Loading, the state a new Model begins in.
        model.UpdateState(ScenarioState.StartMenu);

        Assert.Equal(new[] { "Loading>StartMenu", "changed" }, changes);
        Assert.Equal(ScenarioState.StartMenu, model.State);
    }

    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    [InlineData("true", false)]
    [InlineData("\"1\"", true)]
    public void BoolsReadAsTrueOnlyFromOne(string json, bool expected)
    {
        // As the inline data shows, "true" reads as false, while 1 reads as true whether quoted or
        // not.
        var dialog = JsonConvert.DeserializeObject<Dialog>("{\"NoSound\":" + json + "}", GlobalSettings.SerializerSettings);
        Assert.Equal(expected, dialog.NoSound);
    }

    [Fact]
    public void BoolsAreWrittenAsOneOrZero()
    {
        var converter = new GlobalSettings.BoolConverter();
        // The converter writes true as 1 and false as 0, matching what it reads.
        Assert.Equal("1", JsonConvert.SerializeObject(true, converter));
        Assert.Equal("0", JsonConvert.SerializeObject(false, converter));
    }
}
