/*
 * Places one hero in slot 14 of Stage1 and parks enemies on its own position with zero speed. Each
 * test can then read what one attack does to health, status effects, spawned effects or the log.
 * Health() is read as a fraction of the spawn hp, so with 1000 hp each point of damage is 0.001.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// The caller owns the returned Play and disposes of it, and the placed tower comes back
    /// through the out parameter.
    /// </summary>
    static Play WithHero(string prefab, out Tower tower)
    {
        var play = new Play("Stage1");
        tower = play.Give(prefab);
        play.Place(tower, 14);
        return play;
    }

    static Enemy StandingEnemy(Play play, Tower tower, int hp, string prefab = "Enemy/Stage1/Level1")
    {
        // Spawning on the tower's own position and zeroing speed keeps the enemy in reach for the
        // whole wait.
        var enemy = play.Spawn(prefab, tower.transform.position, hp);
        enemy.speed = 0f;
        return enemy;
    }

    [Fact]
    public void ASplashHeroHitsEveryEnemyInRangeAndSlowsThem()
    {
        using var play = WithHero("T1_Tower9", out var doctor);
        var enemies = Enumerable.Range(0, 3).Select(_ => StandingEnemy(play, doctor, 1000)).ToArray();
        play.Do("wait 0.1");
        // A fraction of 0.99 of 1000 hp means each of the three enemies lost 10 points to the same
        // splash, compared to three decimals.
        Assert.All(enemies, e => Assert.Equal(0.99f, e.Health(), 3));
        // Index 2 of effects is the entry this test reads as the slow.
        Assert.All(enemies, e => Assert.True(e.effects[2] > 0));
    }

    [Fact]
    public void TheOutlawsSpecialShotDeals77Or777()
    {
        using var play = WithHero("T4_Tower13", out var outlaw);
        var enemy = StandingEnemy(play, outlaw, 1000);
        play.Do("wait 0.2");
        string damage = play.Text("HitBox/Damage");
        // Both values are accepted because either shot may fire.
        Assert.Contains(damage, new[] { "77", "777" });
        // Example: a 777 hit leaves (1000 - 777) / 1000 = 0.223 of health.
        Assert.Equal((1000 - int.Parse(damage)) / 1000f, enemy.Health(), 3);
    }

    [Fact]
    public void FourPoisonStacksBurst()
    {
        using var play = WithHero("T4_Tower14", out var plague);
        var enemy = StandingEnemy(play, plague, 5000);
        bool boom = false;
        // Steps one frame at a time for at most 120 frames and stops at the first Boom clone, so a
        // burst that never comes fails the test instead of hanging it.
        for (int frame = 0; frame < 120 && !boom; frame++)
        {
            Engine.Step();
            boom = GameObject.Find("Boom(Clone)") != null;
        }
        Assert.True(boom);
        // The burst also empties the enemy's poison list.
        Assert.Empty(enemy.poisonE);
    }

    [Fact]
    public void AKilledBossPaysItsBountyAndMarksTheBossLine()
    {
        using var play = WithHero("T4_Tower0", out var knight);
        // Zero hp makes the boss die on the first hit, and level 10 is what marks it as a boss.
        var boss = StandingEnemy(play, knight, 0, "Enemy/Stage1/Level10");
        boss.level = 10;
        play.Do("wait 0.3");
        Assert.Equal(0, play.Find("Monsters").transform.childCount);
        var logs = play.Logs();
        int bounty = int.Parse(play.Text("CrystalText"));
        // The bounty varies from 8 to 10, so the expected log line is built from the crystal count
        // shown.
        Assert.InRange(bounty, 8, 10);
        // Skip(2) passes over the first two log lines, which come before the kill.
        Assert.Equal(new[] { "지휘관 처치 현상금: 크리스탈 +" + bounty, "지휘관 : 이럴 수가..." }, logs.Skip(2));
        Assert.True(play.Find("BossLine").transform.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ABossKilledInAFrameOfTwoPhysicsStepsPaysItsBountyOnce()
    {
        using var play = new Play("Stage1");
        play.Do("wait 0.1");
        var boss = play.Spawn("Enemy/Stage1/Level10", new Vector3(0f, 4f, 0f));
        boss.maxHp = 0;
        boss.level = 10;
        // At timeScale 2 one frame can hold two physics steps, so the death can be seen twice; a
        // single bounty line proves it pays once.
        Time.timeScale = 2f;
        play.Do("wait 0.1");
        Assert.InRange(int.Parse(play.Text("CrystalText")), 8, 10);
        Assert.Single(play.Logs(), line => line.StartsWith("지휘관 처치 현상금"));
    }

    [Fact]
    public void ABossThatFinishesALapEndsTheGame()
    {
        using var play = new Play("Stage1");
        // The start point at (-2.4, -2.4) lets the boss finish a lap within the five-second wait.
        var boss = play.Spawn("Enemy/Stage1/Level10", new Vector3(-2.4f, -2.4f, 0f));
        play.Do("wait 5");
        Assert.Equal("지휘관 : 마을을 쓸어버려라!", play.Logs().Last());
        Assert.NotNull(play.Find("GameOver"));
        Assert.Equal(0f, Time.timeScale);
    }
}
