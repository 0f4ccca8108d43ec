/*
 * Drives the player through the splash and main menu scenes and checks their timing, the files the
 * menu writes into a fresh data folder, the save and the PlayerPrefs it reads, and the error and
 * exit dialogs. Each test but the last builds a Play, seeds prefs or files in its before hook
 * where needed, then sends commands and looks objects up by path. The last test starts the player
 * as a separate dotnet process instead. It feeds commands on standard input and counts what the
 * two `show` commands print.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashShowsForOneAndAHalfSecondsThenTheMainMenuLoads()
    {
        using var play = new Play();
        // The splash lasts 1.5 seconds, so it is still there at 1.4 s and gone at 1.6 s, once this
        // wait and the next add up.
        play.Do("wait 1.4");
        Assert.NotNull(play.Find("Splash"));
        play.Do("wait 0.2");
        Assert.Null(play.Find("Splash"));
        Assert.NotNull(play.Find("MainMenu"));
    }

    [Fact]
    public void MainMenuWritesTheRuleFilesAndTheSaveAndShowsTheVersion()
    {
        using var play = new Play("MainMenu");
        Assert.Equal(366, DataManager.BinaryDeserialize<int>(play.Data + "0dc335327885"));
        // The data folder is new for each Play, so the save the menu writes holds stage 0.
        Assert.Equal(0, DataManager.BinaryDeserialize<Data0>(play.Data + "0da123512773").saveStage);
        Assert.Equal("Ver.1.0.0\n@Example Studio", play.Find("Canvas/Text0").GetComponent<UnityEngine.UI.Text>().text);
        // Play resets isMute to false before setup, so with no Mute pref set the menu leaves it
        // false.
        Assert.False(PublicVariables.isMute);
    }

    [Fact]
    public void MainMenuReadsTheSavedStagesAndMuteAndWritesTheSaveBack()
    {
        var hidden = new int[20];
        hidden[3] = 1;
        // The hook runs after persistentDataPath points at the fresh folder and before Game.Setup,
        // so the prefs and the save exist when the menu starts.
        using var play = new Play("MainMenu", before: () =>
        {
            PlayerPrefs.SetInt("Stage", 1);
            PlayerPrefs.SetInt("HiddenStage", 1);
            PlayerPrefs.SetInt("Mute", 1);
            // Application.persistentDataPath equals play.Data here, so this is the same file read
            // back below.
            DataManager.BinarySerialize(new Data0(1, hidden), Application.persistentDataPath + "0da123512773");
        });
        var save = DataManager.BinaryDeserialize<Data0>(play.Data + "0da123512773");
        Assert.Equal(1, save.saveStage);
        Assert.Equal(1, save.saveHidden[3]);
        Assert.True(PublicVariables.isMute);
    }

    [Fact]
    public void AnUnreadableSaveOpensTheErrorDialog()
    {
        using var play = new Play("MainMenu", before: () =>
        {
            PlayerPrefs.SetInt("Stage", 1);
            // Plain text takes the place of a binary save, with a Stage pref set beside it.
            File.WriteAllText(Application.persistentDataPath + "0da123512773", "not a save");
        });
        Assert.NotNull(play.Find("ErrorDialog"));
    }

    [Fact]
    public void EscapeOpensAndClosesTheExitDialogAndCancelButtonClosesIt()
    {
        using var play = new Play("MainMenu");
        play.Do("key escape");
        Assert.NotNull(play.Find("ExitDialogMenu"));
        play.Do("key escape");
        Assert.Null(play.Find("ExitDialogMenu"));
        // Do runs the commands in order, so escape reopens the dialog and the cancel tap then
        // closes it.
        play.Do("key escape", "tap ExitDialogMenu/CancelButton");
        Assert.Null(play.Find("ExitDialogMenu"));
    }

    [Fact]
    public void ExitButtonEndsTheProgram()
    {
        // There is no Play here, so the process gets its own temporary data folder, deleted once
        // it has exited.
        string data = Path.Combine(Path.GetTempPath(), "witch-exit-" + System.Guid.NewGuid().ToString("N"));
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(System.AppContext.BaseDirectory, "Player.dll")}\" --data {data}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var player = Process.Start(start);
        // The 2-second wait gets past the 1.5-second splash. The first show prints the menu, and
        // the tap on exit should end the process before the second show.
        player.StandardInput.Write("wait 2\nshow\ntap ExitButton\nwait 1\nshow\n");
        player.StandardInput.Flush();
        // WaitForExit returns false if the player is still running after 30 seconds.
        Assert.True(player.WaitForExit(30000));
        string shown = player.StandardOutput.ReadToEnd();
        Directory.Delete(data, true);
        // Exactly one match means only the first show printed the menu.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "MainMenu 0.00"));
        Assert.NotEqual(0, player.ExitCode);
    }
}
