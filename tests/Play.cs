/*
 * Gives each test the player on a fresh temporary data folder with standard output and error
 * captured. The constructor points persistentDataPath at that folder, resets mute and runs the
 * before hook, and only then calls Game.Setup. Dispose resets the engine, restores the console and
 * deletes the folder. It then fails the test if anything reached standard error. Parallel runs are
 * turned off because the console and the game state are shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player started on a fresh data folder, with its console captured; a script exception fails the test.</summary>
sealed class Play : IDisposable
{
    /// <summary>
    /// The trailing separator lets callers append a file name directly, as in play.Data + name.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "witch-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();

    public Play(string scene = "Splash", bool android = false, Action before = null)
    {
        Directory.CreateDirectory(Data);
        Console.SetOut(output);
        Console.SetError(errors);
        PublicVariables.isMute = false;
        Application.persistentDataPath = Data;
        before?.Invoke();
        Game.Setup(Data, android, scene);
    }

    public string Output => output.ToString();

    public void Do(params string[] commands)
    {
        // Game.Do returns an empty string on success, so any other text fails the test and is
        // shown in the assertion message.
        foreach (var command in commands) Assert.Equal("", Game.Do(command));
    }

    public GameObject Find(string path) => Game.Find(path);

    public string Text(string path) => Find(path).GetComponent<TextMesh>().text;

    public void Dispose()
    {
        // The error check comes last, so the engine is reset and the folder removed even when that
        // assertion fails.
        Engine.Reset();
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Directory.Delete(Data, true);
        Assert.Equal("", errors.ToString());
    }
}
