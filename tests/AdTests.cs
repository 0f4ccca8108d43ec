/*
 * Drives whole scenes through Play, with the Android flag on or off, and checks the ad log lines
 * in the output. It covers setup in the main menu, the interstitial on game over, a rewarded video
 * that resumes play, and a reward after leaving the stage that resumes nothing. EndTests.Overrun
 * forces each game over.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdTests
{
    [Fact]
    public void TheMainMenuInitialisesAdsOnAndroidOnly()
    {
        using (var play = new Play("MainMenu", android: true))
            Assert.Contains("[AdMob] Initialize", play.Output);
        using (var play = new Play("MainMenu"))
            Assert.DoesNotContain("[AdMob]", play.Output);
    }

    [Fact]
    public void GameOverShowsTheInterstitialAndResumeShowsTheRewardedAdThatResumes()
    {
        using var play = new Play("Stage1", android: true);
        // Forty-five enemies in level 1 pass the count at which EndTests shows the game ending.
        EndTests.Overrun(play, 45);
        Assert.Contains("[AdMob] InterstitialAd shown", play.Output);
        play.Do("tap GameOver/ResumeB", "wait 0.1");
        Assert.Contains("[AdMob] RewardBasedVideoAd shown", play.Output);
        Assert.Null(play.Find("GameOver"));
        Assert.Equal(1f, Time.timeScale);
        // The index ^1 takes the last log line, the one written when the rewarded resume has run.
        Assert.Equal("의문의 방랑자들이 도움을 주었다!", play.Logs()[^1]);
    }

    [Fact]
    public void OnTheLastLevelResumeShowsLastTextAndNoAd()
    {
        using var play = new Play("Stage1", android: true);
        // Level 10 is the last level, so the resume offers no rewarded ad.
        EndTests.Overrun(play, 45, 10);
        play.Do("tap GameOver/ResumeB");
        Assert.True(play.Find("GameOver/LastText").activeSelf);
        Assert.DoesNotContain("RewardBasedVideoAd shown", play.Output);
    }

    [Fact]
    public void LeavingTheStageReleasesTheAdsSoALaterRewardResumesNothing()
    {
        using var play = new Play("Stage1", android: true);
        EndTests.Overrun(play, 45);
        play.Do("tap GameOver/MainB", "wait 2");
        Assert.NotNull(play.Find("MainMenu"));
        // A reward loaded and shown by hand after the stage is gone must change nothing, so the
        // main menu is still found afterwards.
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), "test");
        RewardBasedVideoAd.Instance.Show();
        play.Do("wait 0.1");
        Assert.NotNull(play.Find("MainMenu"));
    }
}
