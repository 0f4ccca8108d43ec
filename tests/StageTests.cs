/*
 * Covers the flow of a stage in Stage1. It checks the opening gold, crystals and log, and the
 * countdown before the first wave. It checks that the Time button calls a wave at once, and what a
 * cleared level pays. It also checks how monsters walk the path and how later levels mix in other
 * monster types. The last two tests place heroes from the Stage helpers and check their shooting.
 * One only lets a wave run. The other spawns two motionless enemies on a tower to see which it
 * hits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    [Fact]
    public void AStageStartsWithGoldLogsAndACountdownThenTheWaveComesByItself()
    {
        using var play = new Play("Stage1");
        // A new stage opens with 20 gold, no crystals and four guide lines in the log.
        Assert.Equal("20", play.Text("GoldText"));
        Assert.Equal("0", play.Text("CrystalText"));
        Assert.Equal(new[] { "아래 메뉴에서 용병을 고용할 수 있습니다.", "용병을 선택하고 빈 공간에 배치하세요.", "화면 드래그로 화면을 이동할 수 있습니다.", "잠시 후 침공이 시작됩니다!" }, play.Logs());
        play.Do("wait 4.5");
        // After 4.5 seconds the countdown reads 10, and 10.6 more seconds bring the first wave by
        // itself.
        Assert.Equal("10", play.Text("ScoreBoard/Time"));
        Assert.Equal("0", play.Text("EnemyCount"));
        play.Do("wait 10.6");
        Assert.Equal("적들이 몰려옵니다! 마을을 지키세요.", play.Logs().Last());
        Assert.Equal("1", play.Text("EnemyCount"));
    }

    [Fact]
    public void TheTimeButtonStartsTheWaveAtOnce()
    {
        using var play = new Play("Stage1");
        play.Do("tap ScoreBoard/Time");
        Assert.Equal("적들이 몰려옵니다! 마을을 지키세요.", play.Logs().Last());
        Assert.Equal("1", play.Text("EnemyCount"));
    }

    [Fact]
    public void AWaveWalksThePathAndItsClearPaysGoldThenTheNextLevelComes()
    {
        using var play = new Play("Stage1");
        play.Do("tap ScoreBoard/Time", "wait 3.1");
        // 3.1 seconds after the tap, level 1 is complete. The gold rises from 20 to 30 by the
        // 10-gold reward.
        Assert.Equal("3", play.Text("EnemyCount"));
        Assert.Equal("30", play.Text("GoldText"));
        Assert.Equal(new[] { "1레벨 완료! 다음 공격을 대비하세요.", "레벨 완료 보상 : 골드 + 10" }, play.Logs().Skip(2));
        var first = play.Find("Monsters/0").transform.position;
        // The first monster starts up and to the right. Four seconds later it has moved further
        // right and below y = 2.
        Assert.True(first.x > 0f && first.y > 2f);
        play.Do("wait 4");
        first = play.Find("Monsters/0").transform.position;
        Assert.True(first.x > 2f && first.y < 2f);
        play.Do("wait 6");
        // About 13 seconds after the tap, level 2 begins without another tap.
        Assert.Equal("2", play.Text("ScoreBoard/Stage"));
        Assert.Equal("침공 시작!", play.Logs().Last());
    }

    [Fact]
    public void ALevelWithAnotherMonsterSendsItAfterItsOwn()
    {
        using var play = new Play("Stage1");
        // Each wait is that level's length plus 0.1 s, matching the PlayTo table, so five taps
        // reach level 5.
        foreach (float seconds in new[] { 3.1f, 3.1f, 3.1f, 4.1f, 6.1f }) play.Do("tap ScoreBoard/Time", "wait " + seconds);
        Assert.Equal("5", play.Text("ScoreBoard/Stage"));
        var monsters = play.Find("Monsters").transform;
        Assert.Equal(19, monsters.childCount);
        // Of the 19 monsters sent so far, two have 45 max hp, so they come from another monster
        // type.
        Assert.Equal(2, Enumerable.Range(0, 19).Count(i => monsters.GetChild(i).GetComponent<Enemy>().maxHp == 45));
    }

    [Fact]
    public void APlacedHeroShootsTheWaveDown()
    {
        using var play = new Play("Stage1");
        play.Place(play.Give("T1_Tower0"), 0);
        play.Do("tap ScoreBoard/Time", "wait 4");
        // Without a hero, the count is 3 at 3.1 seconds in the test above. Here it is 1 at 4
        // seconds.
        Assert.Equal("1", play.Text("EnemyCount"));
    }

    [Fact]
    public void AHeroAimsAtTheWeakestEnemyInRange()
    {
        using var play = new Play("Stage1");
        var tower = play.Give("T3_Tower0");
        play.Place(tower, 14);
        var at = tower.transform.position;
        // Both enemies start on the tower with speed 0, so both stay in range. After 1.5 s only
        // the 500-hp one has lost health.
        var strong = play.Spawn("Enemy/Stage1/Level1", at, 1000);
        var weak = play.Spawn("Enemy/Stage1/Level1", at, 500);
        strong.speed = weak.speed = 0f;
        play.Do("wait 1.5");
        Assert.True(weak.Health() < 1f);
        Assert.Equal(1f, strong.Health());
    }
}
