/*
 * Covers the quest cards in Stage1. Each test loads a card prefab straight from Resources, taps
 * accept or reject, and checks the log lines, the gold and crystal texts and the heroes under
 * Resource/Towers. PlayTo moves through levels by tapping the Time button once to start and once
 * more for each further level. Before each tap it waits each level's length plus a tenth of a
 * second. Quests that act later, such as thugs or a reward, are checked after PlayTo reaches their
 * level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
    /// <summary>Brings the quest card in, as Resource.SpawnQuest does.</summary>
    static void Card(Play play, string path) => Object.Instantiate(Resources.Load("Quest/" + path));

    /// <summary>Starts the waves and calls each next one with the Time button until the stage reaches the level.</summary>
    static void PlayTo(Play play, int level)
    {
        // Entry i-1 is how long level i runs before the next can be called. PlayTo(play, 4) taps
        // once, then waits 3.1, 3.1 and 3.1 seconds, tapping after each wait.
        int[] seconds = { 3, 3, 3, 4, 6, 6, 6, 7, 7 };
        play.Do("tap ScoreBoard/Time");
        for (int i = 1; i < level; i++) play.Do("wait " + (seconds[i - 1] + 0.1f), "tap ScoreBoard/Time");
    }

    [Fact]
    public void ARejectedQuestLeavesWithItsWord()
    {
        using var play = new Play("Stage1");
        Card(play, "Easy/SpecialQuest1");
        play.Do("tap QuestReject");
        Assert.Equal("상인 : 흠.. 이런 기회를 버리다니..", play.Logs().Last());
        Assert.Null(play.Find("SpecialQuest1"));
    }

    [Fact]
    public void TheBearHuntSendsBearsThatDropACrystal()
    {
        using var play = new Play("Stage1");
        // A hero is placed in slot 0 so there is something to bring the bears down within the
        // two-second wait.
        play.Place(play.Give("T4_Tower0"), 0);
        Card(play, "Easy/SpecialQuest0");
        play.Do("tap QuestAccept");
        // Skip(2) drops the two oldest lines shown and leaves the two that the accept added.
        Assert.Equal(new[] { "기사 : 도움을 주신다니 감사합니다!", "맹수가 나타났다." }, play.Logs().Skip(2));
        play.Do("wait 2");
        Assert.Contains("맹수로부터 크리스탈을 1개 발견했다.", play.Logs());
        Assert.NotEqual("0", play.Text("CrystalText"));
    }

    [Fact]
    public void TheMerchantSellsAHeroForTwentyGold()
    {
        using var play = new Play("Stage1");
        Card(play, "Easy/SpecialQuest1");
        play.Do("tap QuestAccept");
        // The stage starts with 20 gold, so 0 means the hero cost all 20.
        Assert.Equal("0", play.Text("GoldText"));
        var hero = play.Find("Resource/Towers/0/Tower").GetComponent<Tower>();
        // The hero bought is tier 2 or 3, and the reward log must name that same tier and kind.
        Assert.InRange(hero.tier, 2, 3);
        Assert.Equal(new[] { "상인 : 어때 용병은 마음에 드는가?", "돌발 임무 보상 : " + hero.tier + "티어 " + hero.kind }, play.Logs().Skip(2));
    }

    [Fact]
    public void TheNobleWantsCrystalsOrSendsThugs()
    {
        using var play = new Play("Stage1");
        Card(play, "Easy/SpecialQuest2");
        play.Do("tap QuestAccept");
        // A new stage holds no crystals, so the noble's refusal line is logged.
        Assert.Equal("귀족 : 가진 크리스탈도 없으면서!", play.Logs().Last());
        PlayTo(play, 4);
        play.Do("wait 1");
        Assert.Equal("깡패가 습격했다!", play.Logs().Last());
    }

    [Fact]
    public void ALentMercenaryIsRewardedFiveLevelsLater()
    {
        using var play = new Play("Stage1");
        play.Give("T2_Tower0");
        Card(play, "Easy/SpecialQuest3");
        play.Do("tap QuestAccept");
        Assert.Equal(new[] { "용병을 지원했습니다!", "지휘관 : 고맙소. 반드시 보상하겠소." }, play.Logs().Skip(2));
        // The only hero was the T2 lent to the quest, so none remain.
        Assert.Equal(0, play.Find("Resource/Towers").transform.childCount);
        PlayTo(play, 5);
        play.Do("wait 1");
        Assert.Equal(0, play.Find("Resource/Towers").transform.childCount);
        // Level 5 runs 6 seconds (entry 4 of the table), so 1 + 5 seconds ends it, and the next
        // tap brings the reward.
        play.Do("wait 5", "tap ScoreBoard/Time", "wait 1");
        var reward = play.Find("Resource/Towers/0/Tower").GetComponent<Tower>();
        Assert.Equal(3, reward.tier);
        Assert.Equal(new[] { "지휘관 : 당신의 용병이 큰 도움이 되었소.", "돌발 임무 보상 : 3티어 " + reward.kind }, play.Logs().Skip(2));
    }

    [Fact]
    public void TheDoctorPromotesTwoRandomHeroesOfTheTier()
    {
        using var play = new Play("Stage1");
        play.Give("T2_Tower0");
        play.Give("T2_Tower1");
        play.Give("T1_Tower1");
        Card(play, "Easy/SpecialQuest4");
        play.Do("tap QuestAccept");
        // 20 starting gold less 15 left means this quest cost 5.
        Assert.Equal("15", play.Text("GoldText"));
        var towers = play.Find("Resource/Towers").transform;
        // Tiers 2, 2 and 1 go in and 1 and 3 come out. The two tier-2 heroes became one tier-3
        // hero, so three units became two.
        Assert.Equal(new[] { 1, 3 }, Enumerable.Range(0, towers.childCount).Select(i => towers.GetChild(i).Find("Tower").GetComponent<Tower>().tier).OrderBy(t => t));
        Assert.Contains("의사 : 좋아. 문서를 사용했다네!", play.Logs());
    }
}
