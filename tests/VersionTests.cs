/*
 * Checks what the main menu's start button does, based on the version on the store page. Store
 * finds a free loopback port and maps the store host to it through UNITY_WEB_HOSTS. Given a page
 * function, it serves that function's output, built from the shipped page, to every request. With
 * no function nothing listens, so the request fails. A page that keeps the version opens the stage
 * dialog, while a changed version opens the update dialog. A page with no version opens the
 * version error dialog, and an unreachable server opens the server dialog. Cleared writes the
 * Stage pref and a matching save before setup, so the later tests can see a second stage open and
 * load.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Serves a store page on a loopback port and points the game's store host at it.</summary>
sealed class Store : IDisposable
{
    /// <summary>
    /// The shipped page is read once from the test output folder and shared by every Store.
    /// </summary>
    static readonly string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "details"));
    readonly HttpListener listener = new HttpListener();

    public Store(Func<string, string> page = null)
    {
        // Binding port 0 lets the system pick a free port. The probe is then closed so
        // HttpListener can take the port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // This is set even when no page is served, so the game always asks this port and never the
        // real store.
        Environment.SetEnvironmentVariable("UNITY_WEB_HOSTS", "play.google.com=http://127.0.0.1:" + port);
        if (page == null) return;
        byte[] body = Encoding.UTF8.GetBytes(page(shipped));
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The loop answers every request with the same body until Dispose stops the listener.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        });
    }

    public void Dispose()
    {
        // Clearing the variable keeps later tests from reaching a port nobody serves.
        Environment.SetEnvironmentVariable("UNITY_WEB_HOSTS", null);
        if (listener.IsListening) listener.Stop();
    }
}

public class VersionTests
{
    /// <summary>
    /// The before hook passes straight through to Play, so it runs before the menu reads the save.
    /// </summary>
    static Play MainMenu(Action before = null) => new Play("MainMenu", before: before);

    /// <summary>A save that says the stages up to this one are cleared, as Resource.CheckEnd writes it.</summary>
    static void Cleared(int stage)
    {
        // The pref and the save both say the same stage, which makes that stage cleared.
        PlayerPrefs.SetInt("Stage", stage);
        DataManager.BinarySerialize(new Data0(stage, new int[20]), Application.persistentDataPath + "0da123512773");
    }

    [Fact]
    public void TheSameVersionOpensTheStageDialogWithTheFirstStageOpen()
    {
        using var store = new Store(page => page);
        using var play = MainMenu();
        // The short wait gives the store request time to answer before the dialog is checked.
        play.Do("tap StartButton", "wait 0.1");
        Assert.Equal("1/1", play.Text("StageDialog/Page"));
        Assert.False(play.Find("Stages/0").GetComponent<Slot>().isEmpty);
        Assert.True(play.Find("Stages/1").GetComponent<Slot>().isEmpty);
    }

    [Fact]
    public void AnotherVersionOpensTheUpdateDialogWhoseButtonOpensTheStore()
    {
        // The same page with its version string changed counts as another version.
        using var store = new Store(page => page.Replace("1.0.0", "1.0.1"));
        using var play = MainMenu();
        play.Do("tap StartButton", "wait 0.1", "tap UpdateB");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.witchDefense", play.Output);
        play.Do("tap UpdateDialog/CancelB");
        Assert.Null(play.Find("UpdateDialog"));
    }

    [Fact]
    public void APageWithoutAVersionOpensTheVersionErrorDialog()
    {
        using var store = new Store(page => "<html>Witch Defense</html>");
        using var play = MainMenu();
        play.Do("tap StartButton", "wait 0.1");
        Assert.NotNull(play.Find("VersionErrorDialog"));
        Assert.Null(play.Find("StageDialog"));
    }

    [Fact]
    public void NoServerOpensTheServerDialog()
    {
        using var store = new Store();
        using var play = MainMenu();
        play.Do("tap StartButton", "wait 0.1");
        Assert.NotNull(play.Find("ServerDialog"));
    }

    [Fact]
    public void AClosedStageSaysSoAndTheOnlyPageDoesNotTurn()
    {
        using var store = new Store(page => page);
        using var play = MainMenu();
        // Stage 2 is closed, and with one page in total the right arrow does nothing. The first
        // stage stays at x = −1.2 and nothing starts loading.
        play.Do("tap StartButton", "wait 0.1", "tap Stages/1", "tap RightB");
        Assert.Equal("조건을 충족하지 못했습니다.", play.Text("StageDialog/Text"));
        Assert.Equal("1/1", play.Text("StageDialog/Page"));
        Assert.Equal(-1.2f, play.Find("Stages/0").transform.position.x, 3);
        Assert.Null(play.Find("Loading"));
    }

    [Fact]
    public void AnOpenStageLoadsThroughTheLoadingScreenAfterNinetySteps()
    {
        using var store = new Store(page => page);
        using var play = MainMenu();
        play.Do("tap StartButton", "wait 0.1", "tap Stages/0");
        Assert.Equal("Stage1", play.Find("Loading").GetComponent<Loading>().stage);
        var seen = new System.Collections.Generic.HashSet<string>();
        // A hundred single steps show the loading text cycling through its four forms. Stage 1 is
        // still not loaded 0.1 s later but has loaded after 0.2 s more.
        for (int frame = 0; frame < 100; frame++)
        {
            Engine.Step();
            seen.Add(play.Text("Loading"));
        }
        Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading..." }, seen);
        play.Do("wait 0.1");
        Assert.NotNull(play.Find("Loading"));
        play.Do("wait 0.2");
        Assert.Equal(1, play.Find("Resource").GetComponent<Resource>().gameStage);
    }

    [Fact]
    public void AClearedStageOpensTheNextOne()
    {
        using var store = new Store(page => page);
        using var play = MainMenu(() => Cleared(1));
        // With stage 1 cleared, tapping the second slot opens it, and 3 seconds are enough for
        // stage 2 to load.
        play.Do("tap StartButton", "wait 0.1", "tap Stages/1", "wait 3");
        Assert.Equal(2, play.Find("Resource").GetComponent<Resource>().gameStage);
    }

    [Fact]
    public void WithEveryStageClearedTheStageDialogStillOpens()
    {
        using var store = new Store(page => page);
        using var play = MainMenu(() => Cleared(2));
        play.Do("tap StartButton", "wait 0.1");
        // Cleared(2) marks the second slot open as well. The dialog still opens with no version
        // error.
        Assert.False(play.Find("Stages/1").GetComponent<Slot>().isEmpty);
        Assert.Null(play.Find("VersionErrorDialog"));
    }
}
