/*
 * Tests how Program gets its static data: from the build when offline, from a local SheetsServer
 * that GSLoader is pointed at when online, and from defaults when that load fails. It also covers
 * reading the config file and a tooltip showing localized text. Each test first calls Start to
 * reset the engine host, data path, player-prefs file and Accessor.StaticData. It then adds a
 * Program to an object tagged "System" and steps frames until StaticData is set. Online swaps the
 * process-wide GSLoader.UrlFormat and Console.Out for the load, restores both, and returns the
 * captured log. DefaultDataRoundTests points the URL at a port with no listener and plays a whole
 * round through the RoundTest helpers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using App.Data;
using GoogleDocs;
using Localization;
using SheetsService;
using UnityEngine;
using Utils;
using Xunit;
using UIText = UnityEngine.UI.Text;

// Program's static data offline and online, the config file, and localized tooltips.
public class ProgramDataTests
{
    static string EmptyDir()
    {
        // The "N" format gives a GUID with no hyphens, so each call gets a fresh folder no other
        // test shares. Nothing is written into it here, so it stands for a place with no config
        // and no sheets.
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static void Start(string dataPath = null)
    {
        // The host is reset before the paths are set. The data path defaults to the repo's src
        // folder, which holds the build's config and data. A new temp file for player prefs keeps
        // earlier tests' prefs from being read.
        EngineHost.Reset();
        EngineHost.DataPath = dataPath ?? Path.Combine(World.Repo, "src");
        EngineHost.PlayerPrefsPath = Path.GetTempFileName();
        // Clearing this makes the later polling for a non-null StaticData meaningful; otherwise
        // data left by an earlier test would end the wait at once.
        Accessor.StaticData = null;
    }

    static void StartProgram(bool offline)
    {
        var system = new GameObject("System");
        system.tag = "System";
        var program = system.AddComponent<Program>();
        program.Offline = offline;
        // The tests below show which source Offline picks: build data when true, the sheet URL
        // when false.
        program.RunScenario = false;
    }

    /// <summary>
    /// Steps frames until done, in real time too, since the HTTP answer comes from another thread.
    /// </summary>
    static bool StepUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        // The wait is capped at 10 seconds of wall time, with a 2 ms sleep per frame. done() is
        // checked once more on return, so a result that arrives during the last frame still
        // counts.
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }

    static string Text(string key)
    {
        string value;
        // The bool result is ignored, and the out value is returned as it is for the tests to
        // compare.
        Accessor.StaticData.TryGetText(key, out value);
        return value;
    }

    /// <summary>
    /// A port on this machine that nothing listens on.
    /// </summary>
    internal static int FreePort()
    {
        // Port 0 lets the OS choose an unused loopback port. Stopping the listener right away
        // frees it again, so a request to that port finds nothing listening.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    static string Online(string folder)
    {
        var port = FreePort();
        var server = new SheetsServer();
        server.Start(port, folder);
        // The URL format and Console.Out are shared by the whole process. They are saved here and
        // restored in finally, so a failed assertion can't leave them changed for later tests.
        var format = GSLoader.UrlFormat;
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            // GSLoader fills in {0}; the server serves the files of folder under /sheets/.
            GSLoader.UrlFormat = "http://127.0.0.1:" + port + "/sheets/{0}";
            StartProgram(false);
            // This assertion sits inside try, so a timeout still restores the URL, the console and
            // the server.
            Assert.True(StepUntil(() => Accessor.StaticData != null));
        }
        finally
        {
            Console.SetOut(console);
            GSLoader.UrlFormat = format;
            server.Stop();
        }
        // The log is read after the console is restored and the server stopped.
        return log.ToString();
    }

    [Fact]
    public void OfflineDataComesFromTheBuild()
    {
        Start();
        StartProgram(true);
        Assert.True(StepUntil(() => Accessor.StaticData != null));
        // Offline, these values come from the build's data and config under src.
        Assert.Equal("Nod to start", Text("tooltip_nod"));
        Assert.Equal(5, Accessor.StaticData.Settings.TotalShots);
        Assert.Equal("main", Accessor.Config.StaticDataSheetID);
    }

    [Fact]
    public void OnlineDataComesFromTheSheetOfTheConfig()
    {
        Start();
        Online(Path.Combine(World.Repo, "stubs", "SheetsService", "sheets"));
        // The text differs from the offline value, which shows it came from the stub sheet;
        // TotalShots matches the build.
        Assert.Equal("Nod to start (from the sheet)", Text("tooltip_nod"));
        Assert.Equal(5, Accessor.StaticData.Settings.TotalShots);
    }

    [Fact]
    public void FailedOnlineLoadFallsBackToDefaultData()
    {
        Start();
        // The empty folder gives the server no sheet to serve. The log shows a 404, and StaticData
        // is still set, with no texts, so the polling in Online ends.
        var log = Online(EmptyDir());
        Assert.Empty(Accessor.StaticData.Texts);
        Assert.Contains("404", log);
        // The start goes on to set up model, controller and view with the default data.
        Assert.Contains("using default data", log);
        Assert.Contains("init mvc...ok", log);
        // With no texts loaded, TextResources returns the key itself.
        Assert.Equal("tooltip_nod", TextResources.GetString("tooltip_nod"));
    }

    [Fact]
    public void ConfigIsReadBesideTheBuildOrDefaulted()
    {
        Start();
        Config config;
        // The src data path holds a config, so LoadConfig returns true. With an empty folder it
        // returns false but still yields a Config with the default sheet ID.
        Assert.True(Program.LoadConfig(out config));
        Assert.Equal("main", config.StaticDataSheetID);

        Start(EmptyDir());
        Assert.False(Program.LoadConfig(out config));
        Assert.Equal(new Config().StaticDataSheetID, config.StaticDataSheetID);
    }

    [Fact]
    public void TooltipShowsItsLocalizedTextWhileEntered()
    {
        Start();
        StartProgram(true);
        Assert.True(StepUntil(() => Accessor.StaticData != null));

        // The UI Text starts disabled and stays so after the first step, while no collider is
        // inside the tooltip.
        var tooltip = new GameObject("Tooltip");
        var text = tooltip.AddComponent<UIText>();
        tooltip.AddComponent<TriggeredTooltip>().TextID = "Tooltip_Gaze";
        EngineHost.Step();
        Assert.False(text.enabled);

        var player = new GameObject("Player");
        player.AddComponent<SphereCollider>();
        // At z = 5 the player's sphere doesn't reach the tooltip at the origin. Moving it to zero
        // enters the tooltip, which enables the text with the localized value for "Tooltip_Gaze".
        player.transform.position = new Vector3(0, 0, 5);
        EngineHost.Step();
        Assert.False(text.enabled);
        player.transform.position = Vector3.zero;
        EngineHost.Step();
        Assert.True(text.enabled);
        Assert.Equal("Hold your gaze on a target to charge it", text.text);
    }
}

// With the spreadsheet service down, the default data carries a whole round.
public class DefaultDataRoundTests : RoundTest
{
    [Fact]
    public void RoundOnDefaultDataGoesPastAShotToCompleted()
    {
        var format = GSLoader.UrlFormat;
        try
        {
            // No server listens on this port, so the online load fails and the round has to run on
            // default data.
            GSLoader.UrlFormat = "http://127.0.0.1:" + ProgramDataTests.FreePort() + "/sheets/{0}";
            // The scene callback runs after GameScene.Build and switches the built Program to
            // online.
            StartGame(scene: () => UnityEngine.Object.FindObjectOfType<Program>().Offline = false);
        }
        finally
        {
            // The URL is restored once StartGame returns. By then the menu is up and the failed
            // load is in the log.
            GSLoader.UrlFormat = format;
        }
        Assert.Contains("using default data", Log.ToString());
        Click("StartMenuUI/PlayButtonFolder/PlayButton");
        Run(4);
        Nod();
        Assert.True(EngineHost.RunUntil(() => State == ScenarioState.Gameplay, 5));
        // Only Target1 is gazed at, so the model counts one shot. The round still reaches
        // Feedback, with zero stars and no exception logged.
        Run(1.5f, "Target1");
        Assert.Equal(1, Accessor.Model.Shots);
        Head.localRotation = Quaternion.identity;
        Assert.True(EngineHost.RunUntil(() => State == ScenarioState.Feedback, 40));
        Assert.Equal(0, Accessor.Model.StarsCount);
        Assert.DoesNotContain("Exception", Log.ToString());
    }
}
