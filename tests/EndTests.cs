/*
 * Forces game overs by raising one wave's enemy count and calling waves up through taps on the
 * score board's time. Checks the warning, the cap of forty enemies and the frozen game-over
 * screen. Also covers its resume, main-menu and last-level paths, and a clear of all ten levels
 * that saves progress and opens the next stage. Overrun is shared with AdTests.
 */
using UnityEngine;
using Xunit;

public class EndTests
{
    /// <summary>Makes the wave of the level count enemies, a frame or two apart, and calls the waves up to it.</summary>
    internal static void Overrun(Play play, int count, int level = 1)
    {
        var resource = play.Find("Resource").GetComponent<Resource>();
        // New arrays of ten, one entry per level, leave every other wave at zero, so only the
        // chosen level spawns.
        resource.roundMonsterCount = new int[10];
        resource.roundMonsterCount[level - 1] = count;
        resource.roundMonsterDelay = new float[10];
        // At 0.02 s apart, 45 enemies take about 0.9 s, inside the 1.5 s wait.
        resource.roundMonsterDelay[level - 1] = 0.02f;
        // One tap per level calls the waves up to the chosen one, so level 10 takes ten taps.
        for (int i = 0; i < level; i++) play.Do("tap ScoreBoard/Time");
        play.Do("wait 1.5");
    }

    [Fact]
    public void PastThirtyEnemiesComesAWarningAndPastThirtyNineTheGameOver()
    {
        using var play = new Play("Stage1");
        Overrun(play, 45);
        Assert.Contains("적이 너무 많습니다!", play.Logs());
        // Forty remain because the game ends at the fortieth and timeScale 0 stops the rest from
        // spawning.
        Assert.Equal(40, play.Find("Monsters").transform.childCount);
        Assert.NotNull(play.Find("GameOver"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ResumeByMouseClearsAllButTheBossesAndGoesOn()
    {
        using var play = new Play("Stage1");
        var boss = play.Spawn("Enemy/Stage1/Level10", new Vector3(0f, 4f, 0f));
        boss.speed = 0f;
        // Thirty-nine plus the boss make forty, which ends the game.
        Overrun(play, 39);
        play.Do("click GameOver/ResumeB", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(play.Find("GameOver"));
        Assert.Equal(1, play.Find("Monsters").transform.childCount);
        // Unity's bool conversion on an object is false once destroyed, so this shows the boss
        // survived the clearing.
        Assert.True(boss);
        Assert.Equal("의문의 방랑자들이 도움을 주었다!", play.Logs()[^1]);
        play.Do("tap TowerButton");
        // A hire after the resume shows that input works again.
        Assert.StartsWith("영웅 고용", play.Logs()[^1]);
    }

    [Fact]
    public void ASpecialWavePastThirtyNineEndsTheGameAndAfterResumeATapCountsOnce()
    {
        using var play = new Play("Stage1");
        // Thirty-five parked enemies leave the special quest's wave to push the count past
        // thirty-nine.
        for (int i = 0; i < 35; i++) play.Spawn("Enemy/Stage1/Level1", new Vector3(0f, 4f, 0f)).speed = 0f;
        Object.Instantiate(Resources.Load("Quest/Easy/SpecialQuest0"));
        play.Do("tap QuestAccept", "wait 5");
        Assert.NotNull(play.Find("GameOver"));
        play.Do("click GameOver/ResumeB", "wait 0.1", "tap TowerButton");
        // Starting gold of 20 less one 10-gold hire leaves 10, so the tap after resume counted
        // once.
        Assert.Equal("10", play.Text("GoldText"));
    }

    [Fact]
    public void OnTheLastLevelResumeSaysSo()
    {
        using var play = new Play("Stage1");
        Overrun(play, 45, 10);
        play.Do("click GameOver/ResumeB");
        Assert.True(play.Find("GameOver/LastText").activeSelf);
        // On the last level there is no resume, and time stays frozen.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void MainBLeavesTheGameOverForTheMainMenuThroughLoading()
    {
        using var play = new Play("Stage1");
        Overrun(play, 45);
        play.Do("tap GameOver/MainB");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenu", play.Find("Loading").GetComponent<Loading>().stage);
        // Resource is gone at once, while Loading holds the name of the scene to open.
        Assert.Null(play.Find("Resource"));
        play.Do("wait 2");
        Assert.NotNull(play.Find("MainMenu"));
    }

    [Fact]
    public void ClearingTheLastLevelShowsVictorySavesTheStageAndOpensTheNext()
    {
        using var play = new Play("Stage1");
        // Four tier-4 knights in slots 0, 5, 30 and 35 hold off every wave.
        foreach (int slot in new[] { 0, 5, 30, 35 }) play.Place(play.Give("T4_Tower0"), slot);
        // Each level gets 7.1 seconds after its tap before the next level is called.
        for (int level = 1; level <= 10; level++) play.Do("tap ScoreBoard/Time", "wait 7.1");
        play.Do("wait 10");
        Assert.Equal("모든 공격을 막아냈습니다!\n새로운 스테이지 오픈!", play.Text("Victory/VictoryText"));
        Assert.Equal("적들의 모든 공격을 막아냈다!", play.Logs()[^1]);
        Assert.Equal(1, PlayerPrefs.GetInt("Stage", 0));
        // The save file read from play.Data must agree with the PlayerPrefs value.
        Assert.Equal(1, DataManager.BinaryDeserialize<Data0>(play.Data + "0da123512773").saveStage);
        // Store is held only for the trip through the menu, and its lambda returns each page
        // unchanged.
        using var store = new Store(page => page);
        play.Do("tap Victory/MainB", "wait 2", "tap StartButton", "wait 0.1");
        // A filled stage slot 1 shows that the next stage has been opened.
        Assert.False(play.Find("Stages/1").GetComponent<Slot>().isEmpty);
    }
}
