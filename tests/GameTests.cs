/*
 * Drives the game headlessly through Scene, whose Command runs text commands such as start, wait,
 * tap, settings and scroll and returns the screen's text. Play runs a list of commands in order
 * and keeps the last screen, and Jump and Result build on it to reach the flight and then the
 * result screen. Online tests start a RankingServer on a free local port and pass its address to
 * Scene.Build. State is read through static singletons such as MainSceneManager.Ins and
 * DataManager.saveData, so each in-process test starts with a fresh Scene.Build, and the restart
 * test instead runs child processes that share one data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Parallel runs are turned off for the assembly because every test drives the same static
/// singletons and scene.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Runs once when the assembly loads, before any test, so no test writes save data outside a
    /// temporary folder.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryData()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", TemporaryFolder());
        // Invariant culture keeps formatted scores such as "600.00M" using a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
    }

    static string TemporaryFolder()
    {
        return Directory.CreateTempSubdirectory().FullName;
    }

    static string Play(params string[] commands)
    {
        // ToList makes every command run in order, because Last over a lazy Select on an array may
        // evaluate only the final element.
        return commands.Select(Scene.Command).ToList().Last();
    }

    static void Jump(string server = "")
    {
        Scene.Build(server);
        // The 1.1 s wait lets the ready panel fade out so taps count. Two taps give the run speed
        // of 4, and 2.6 s later the man is past the edge and flying.
        Play("start", "wait 1.1", "tap 20", "tap 20", "wait 2.6");
    }

    static string Result(string server = "")
    {
        Jump(server);
        // A further 9.5 s is enough for landing and the result screen.
        return Play("wait 9.5");
    }

    static int FreePort()
    {
        // Port 0 asks the system for any free port. Stop releases it so RankingServer can bind the
        // same number.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    static string Address(out RankingServer server)
    {
        var port = FreePort();
        server = new RankingServer(port);
        return "http://127.0.0.1:" + port + "/";
    }

    static Rigidbody Body(string name)
    {
        return GameObject.Find(name).rigidbody;
    }

    [Fact]
    public void StartLiftsThePauseAndFadesTheReadyPanel()
    {
        Assert.Contains("TextA: READY", Scene.Build(""));
        Assert.True(Root.Ins.Pouse);
        Play("start");
        Assert.False(Root.Ins.Pouse);
        Assert.True(MainSceneManager.Ins.audio.isPlaying);
        Assert.False(Body("Man").isKinematic);
        Assert.StartsWith("(tap refused)", Play("start"));
        Assert.Contains("TextA", Play("wait 0.9"));
        Assert.DoesNotContain("TextA", Play("wait 0.2"));
    }

    [Fact]
    public void EachTapPushesOnceAndThePastEdgeManFliesAsARagdoll()
    {
        Scene.Build("");
        Play("start", "wait 1.1", "tap 20", "wait 0.5");
        Assert.Equal(2f, Body("Man").velocity.z, 3);
        Assert.Contains("ScoreText: 00.00 m", Play("tap 20"));
        Assert.Equal(4f, Body("Man").velocity.z, 3);
        Play("wait 2.6");
        var bip01 = Body("Bip01");
        Assert.True(MainSceneManager.Ins.Jumpped);
        // The expected speed is a force of 700 times the run speed 4, applied for one frame to the
        // ragdoll's mass.
        Assert.Equal(700 * 4 * Time.deltaTime / bip01.mass, bip01.velocity.z, 3);
        Assert.False(MainSceneManager.Ins.Jit.enabled);
        // The score tracks the ragdoll's z minus 1, within half a metre.
        Assert.Equal(bip01.transform.position.z - 1, MainSceneManager.Ins.Score, 0.5);
        Assert.InRange(MainSceneManager.Ins.MainCam.transform.position.z, bip01.transform.position.z - 15, bip01.transform.position.z);
    }

    [Fact]
    public void LandingFreezesTheScoreAndShowsTheResult()
    {
        Jump();
        Play("wait 4.5");
        Assert.True(MainSceneManager.Ins.Landed);
        var score = MainSceneManager.Ins.Score;
        // After landing the settings button refuses input.
        Assert.StartsWith("(tap refused)", Play("settings"));
        var screen = Play("wait 5");
        Assert.Equal(score, MainSceneManager.Ins.Score);
        Assert.Equal(0.1f, MainSceneManager.Ins.audio.volume);
        var shown = score.ToString("0.00") + " m";
        // The frozen score, formatted like "12.34 m", ends exactly five lines of the result
        // screen.
        Assert.Equal(5, screen.Split('\n').Count(line => line.EndsWith(shown)));
        // No server address was given, so the rank line reports the network error.
        Assert.Contains("RankText: Net work error", screen);
    }

    [Fact]
    public void WithoutAReadyPanelTheRunGoesAtOnceAndTheSettingButtonStillFadesAtLanding()
    {
        Scene.Build("");
        // The panel is removed before Initialize, which then starts the run at once without a
        // start command.
        Object.Destroy(CanvasManager.Ins.Prefabs[(int)Canvases.MainCanvas].transform.FindDeep("ReadyPanel").gameObject);
        MainSceneManager.Ins.Initialize();
        Assert.True(MainSceneManager.Ins.Started);
        // With no start command nothing makes the man non-kinematic, so the test does it by hand.
        Body("Man").isKinematic = false;
        Play("tap 20", "tap 20", "wait 8");
        Assert.True(MainSceneManager.Ins.Landed);
        Assert.Equal(0f, GameObject.Find("SettingButton").GetComponent<UnityEngine.UI.Image>().color.a);
    }

    [Fact]
    public void SettingsPauseTheRunAndTheFlightAndApplyTheSwitches()
    {
        Scene.Build("");
        var screen = Play("start", "wait 1.1", "tap 20", "settings");
        Assert.Contains("ShadowSlider: " + (DataManager.saveData.Shadow ? 1 : 0), screen);
        Assert.True(Body("Man").IsSleeping());
        Assert.Equal(0f, GameObject.Find("Man").GetComponent<Animator>().speed);
        Assert.True(MainSceneManager.Ins.Hibana.isPaused);
        Assert.False(MainSceneManager.Ins.Jit.enabled);
        Assert.Contains("ShadowSlider: 0", Play("shadow 0", "grass 0"));
        Assert.False(DataManager.saveData.Shadow);
        Assert.Equal(LightShadows.None, GameObject.Find("Directional light").GetComponent<Light>().shadows);
        // With grass off the terrain's detail distance drops to 1.
        Assert.Equal(1f, GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance);
        Play("shadow 1", "grass 1", "back");
        Assert.Equal(LightShadows.Hard, GameObject.Find("Directional light").GetComponent<Light>().shadows);
        // After back the run resumes at the speed of one tap.
        Assert.Equal(2f, Body("Man").velocity.z, 3);

        Play("tap 20", "wait 2.6");
        var flying = Body("Bip01").velocity;
        Play("settings", "wait 1");
        Assert.True(Body("Bip01").IsSleeping());
        Play("back");
        Assert.Equal(flying.z, Body("Bip01").velocity.z, 3);
        // Vertical speed gets a 0.5 tolerance, while forward speed must match to three places.
        Assert.Equal(flying.y, Body("Bip01").velocity.y, 0.5);
    }

    [Fact]
    public void NameChecksRefuseThenTheServersNameIsSavedAndShown()
    {
        var address = Address(out var server);
        Result(address);
        Play("names");
        // An empty name, 21 characters, and an ampersand are each refused before anything is sent.
        Assert.Contains("Name is empty.", Play("input ", "send"));
        Assert.Contains("The name is too long.", Play("input " + new string('a', 21), "send"));
        Assert.Contains("special character", Play("input a&b", "send"));
        Assert.Contains("Has been sent.", Play("input Carl", "send"));
        // The name shown comes back only after a short wait for the server's reply.
        Assert.Contains("Name: Carl", Play("wait 0.1"));
        Assert.Equal("Carl", DataManager.saveData.MyName);
        Assert.Contains("This is the same name.", Play("send"));
        server.Stop();
    }

    /// <summary>A round played to the result against the stand-in that already ranks P1 to P60.</summary>
    static RankingServer Online(out string result)
    {
        var address = Address(out var server);
        using (var client = new HttpClient())
        {
            for (var i = 1; i <= 60; i++)
            {
                // Seeds P1 to P60 with scores 10 to 600, so P60 ranks first and P5, at 50, ranks
                // 56th.
                client.GetStringAsync(address + "?mode=score&guid=g" + i + "&name=P" + i + "&score=" + i * 10).GetAwaiter().GetResult();
            }
        }
        result = Result(address);
        return server;
    }

    [Fact]
    public void TheScoreIsSentOnceAndTheResultShownAgainGivesOnlyTheNotice()
    {
        var server = Online(out var result);
        // Rank 56 means the round scored at least 50 and under 60, since an equal score takes the
        // rank (see the estimate test).
        Assert.Contains("RankText: Rank 56", result);
        Assert.True(MainSceneManager.Ins.ScoreSended);
        // The 60 seeded entries plus the score this round sent.
        Assert.Equal(61, ConnectManager2.Ins.LatestRanking.Count);
        // Showing the result again sends nothing and only shows the notice.
        Assert.Contains("Might be different order", Play("ranking", "back", "wait 0.1"));
        server.Stop();
    }

    [Fact]
    public void TheBoardShowsTheRankingInPacksInBothLanguages()
    {
        var server = Online(out _);
        // Placeholder text shows until the reply arrives.
        Assert.Contains("RankingText: 調整中", Play("ranking"));
        var board = Play("wait 0.1");
        Assert.Contains("RankingText: Rank1\t600.00M\tP60\n", board);
        // P10 ranks 51st, outside the first pack, and appears once the list scrolls to 0.
        Assert.DoesNotContain("P10\n", board);
        Assert.Contains("Rank51\t100.00M\tP10\n", Play("scroll 0"));
        Assert.Contains("1位\t600.00M\tP60", Play("lang jp", "back", "ranking", "wait 0.1"));
        server.Stop();
    }

    [Fact]
    public void LanguageToggleSwitchesLabelsRankingAndMessages()
    {
        Scene.Build("");
        Root.Ins.Language = SystemLanguage.Japanese;
        Assert.Contains("TextC: Jump as far", Play("wait 0.4"));
        Assert.Contains("TextC: できる", Play("wait 0.2"));
        Root.Ins.Language = SystemLanguage.English;
        // Switching back to English does not stop TextC, which keeps alternating between its two
        // texts on its own timer.
        Assert.Contains("TextC: できる", Play("wait 7.5"));
        Assert.Contains("TextC: Jump as far", Play("wait 0.6"));

        Result();
        Play("ranking", "lang jp");
        Assert.Equal(SystemLanguage.Japanese, Root.Ins.Language);
        Assert.Contains("InfoText: 結果", Play("back"));
        // With no server the ranking fetch fails, and the error is shown in Japanese.
        Assert.Contains("RankingText: 取得できませんでした。", Play("ranking"));
        Assert.Contains("MessageText: 名前が空です。", Play("back", "names", "send"));
    }

    [Fact]
    public void IdResetMakesANewSavedGuidAndName()
    {
        Result();
        Assert.Contains("RankingText: Could not get data.", Play("ranking"));
        var name = DataManager.saveData.MyName;
        var guid = DataManager.saveData.Guid;
        var screen = Play("reset");
        Assert.Contains("MessageText: New GUID : " + DataManager.saveData.Guid, screen);
        Assert.NotEqual(guid, DataManager.saveData.Guid);
        Assert.NotEqual(name, DataManager.saveData.MyName);
        // The new GUID is written to SaveData.xml in the persistent data folder at once.
        Assert.Contains(DataManager.saveData.Guid, File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.xml")));
    }

    static string Restart(string folder, params string[] commands)
    {
        // Runs this test assembly as its own program, fed the commands on standard input with its
        // own data folder. Closing input ends the session.
        var start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = folder;
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void SwitchesNameAndGuidComeBackAfterARestart()
    {
        var folder = TemporaryFolder();
        // The first run only changes and saves the two switches.
        Restart(folder, "settings", "shadow 0", "grass 0");
        var saved = File.ReadAllText(Path.Combine(folder, "SaveData.xml"));
        // The 12.1 s wait is Jump's 2.6 and Result's 9.5 combined, reaching the result screen
        // before names.
        var output = Restart(folder, "settings", "back", "start", "wait 1.1", "tap 20", "tap 20", "wait 12.1", "names");
        Assert.Contains("ShadowSlider: 0\nGrassSlider: 0", output);
        Assert.Contains("Name: " + Regex.Match(saved, "<MyName>(.*)</MyName>").Groups[1].Value, output);
        // A second session that changes nothing leaves the save file byte-for-byte the same.
        Assert.Equal(saved, File.ReadAllText(Path.Combine(folder, "SaveData.xml")));
    }

    [Fact]
    public void JustRotateRocksBackAndForth()
    {
        Scene.Build("");
        var button = GameObject.Find("StartButton").transform;
        Play("wait 1");
        var first = button.eulerAngles.z;
        Play("wait 1");
        var second = button.eulerAngles.z;
        Play("wait 3");
        // The start button's z angle rises from 1 s to 2 s and is lower again by 5 s, so it swings
        // rather than spins.
        Assert.True(first < second && button.eulerAngles.z < second);
    }

    [Fact]
    public void RankEstimateIsTheFirstRankBeatenElseOnePastTheLast()
    {
        Scene.Build("");
        ConnectManager2.Ins.LatestRanking = new Dictionary<int, Ranking>
        {
            [1] = new Ranking { Score = 90 }, [2] = new Ranking { Score = 50 }, [3] = new Ranking { Score = 20 },
        };
        CanvasManager.Ins.SetNextCanvas(Canvases.ResultCanvas);
        var result = Object.FindObjectOfType<ResultCanvasManager>();
        // 95 beats 90 and gets Rank 1. 50 ties rank 2 and takes it. 10 beats nothing and gets one
        // past the last, Rank 4.
        Assert.Equal("Rank 1", result.getRanking(95));
        Assert.Equal("Rank 2", result.getRanking(50));
        Assert.Equal("Rank 4", result.getRanking(10));
        Root.Ins.Language = SystemLanguage.Japanese;
        Assert.Equal("3 位", result.getRanking(30));
    }

    [Fact]
    public void QueueRefusesAWaitingUrlAndAFailedRequestGivesTheNetworkError()
    {
        var address = "http://127.0.0.1:" + FreePort() + "/";
        // The address has no listener, so the request made at build fails at once with the network
        // error.
        Assert.Contains("MessageText: Network error.", Scene.Build(address));
        // The message clears within about three seconds.
        Assert.DoesNotContain("MessageText", Play("wait 3.1"));
        Assert.True(ConnectManager2.Ins.SetAddQueue(address + "?mode=ranking"));
        // The same URL is refused while its first request still waits.
        Assert.False(ConnectManager2.Ins.SetAddQueue(address + "?mode=ranking"));
        Assert.Contains("MessageText: Network error.", Play("wait 0.1"));
        // Once that request has failed, the URL can be queued again.
        Assert.True(ConnectManager2.Ins.SetAddQueue(address + "?mode=ranking"));
        Assert.Empty(ConnectManager2.Ins.LatestRanking);
    }
}
