/*
 * Covers the shop in Stage1. EarnCrystals gets crystals by selling freed-slave heroes. Each hero
 * is given, then the sell button and the hero's weapon are tapped. The lottery and scroll tests
 * spend those crystals and check the counters, the log and the inventory box. The theory builds
 * one scroll of each kind directly in the box. It then checks the scroll's effect on a 1000-hp
 * enemy or on the hero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>Sells freed slaves of tiers 1..tiers for their crystals (5, 10, 15).</summary>
    static void EarnCrystals(Play play, int tiers)
    {
        for (int tier = 1; tier <= tiers; tier++)
        {
            var slave = play.Give("T" + tier + "_Tower10");
            // Sell mode is turned on first, and tapping the hero's weapon then sells that hero.
            play.Do("tap SellButton", $"tap {Stage.PathOf(slave)}/Weapon");
        }
    }

    [Fact]
    public void TheLotteryTradesFiveCrystalsForFiveToFifteenGold()
    {
        using var play = new Play("Stage1");
        EarnCrystals(play, 1);
        play.Do("tap LotteryButton");
        // The test expects 25 gold just before the draw, so the amount above that is the prize.
        int gold = int.Parse(play.Text("GoldText")) - 25;
        Assert.InRange(gold, 5, 15);
        Assert.Equal("구매 보상 : " + gold + "골드 획득!", play.Logs().Last());
        // The tier-1 sale gave exactly 5 crystals and the draw spent them, so the second draw is
        // refused.
        Assert.Equal("0", play.Text("CrystalText"));
        play.Do("tap LotteryButton");
        Assert.Equal("크리스탈이 부족합니다.", play.Logs().Last());
    }

    [Fact]
    public void ScrollsCostThreeCrystalsUntilTheBoxIsFull()
    {
        using var play = new Play("Stage1");
        EarnCrystals(play, 3);
        play.Do("tap InventoryButton", "tap SkillButton");
        // Tiers 1 to 3 earn 5 + 10 + 15 = 30 crystals, and one scroll at 3 leaves 27.
        Assert.Equal("27", play.Text("CrystalText"));
        Assert.StartsWith("보관함 추가 : 스크롤-", play.Logs().Last());
        var scroll = play.Find("Resource/Inven/Magic");
        // The first scroll lands over the first box place.
        Assert.Equal(play.Find("Resource/Inven/Place0").transform.position.x, scroll.transform.position.x);
        // Four of these five buys succeed (27 − 4×3 = 15). The fifth finds the five-place box
        // full.
        for (int i = 0; i < 5; i++) play.Do("tap SkillButton");
        Assert.Equal("구매 실패 : 보관함 공간 부족!", play.Logs().Last());
        Assert.Equal("15", play.Text("CrystalText"));
        play.Do("tap Resource/Inven/Magic");
        Assert.StartsWith("스크롤 사용 - ", play.Logs().Last());
        // Using one scroll removes it, leaving four of the five.
        Assert.Equal(4, Enumerable.Range(0, play.Find("Resource/Inven").transform.childCount).Count(i => play.Find("Resource/Inven").transform.GetChild(i).name == "Magic"));
    }

    [Theory]
    [InlineData(0, "스크롤 사용 - 무작위 공격 l")]
    [InlineData(2, "스크롤 사용 - 중독 l")]
    [InlineData(4, "스크롤 사용 - 슬로우 l")]
    [InlineData(6, "스크롤 사용 - 약화 l")]
    [InlineData(8, "스크롤 사용 - 빙결 l")]
    [InlineData(10, "스크롤 사용 - 공격 강화 l")]
    public void ACastScrollWorksOnTheEnemiesOrTheHeroes(int kind, string log)
    {
        using var play = new Play("Stage1");
        var hero = play.Give("T1_Tower0");
        // The enemy sits at (0, 4, 0) with 1000 hp, so a single hit shows as a small drop in the
        // bar.
        var enemy = play.Spawn("Enemy/Stage1/Level1", new Vector3(0f, 4f, 0f), 1000);
        var scroll = (GameObject)Object.Instantiate(Resources.Load("Icon/Magic/Magic" + kind));
        scroll.name = "Magic";
        // The z offset of −3 puts the scroll in front of the slot. The name and parent below make
        // the "Resource/Inven/Magic" path find it.
        scroll.transform.position = play.Find("Resource/Inven/Place0").transform.position + new Vector3(0f, 0f, -3f);
        scroll.transform.parent = play.Find("Resource/Inven").transform;
        play.Do("tap InventoryButton", "tap Resource/Inven/Magic");
        Assert.Equal(log, play.Logs().Last());
        Assert.Null(play.Find("Resource/Inven/Magic"));
        switch (kind)
        {
            // Health is the bar's x scale divided by 0.5, so 0.99 is one hundredth of the bar
            // lost.
            case 0: Assert.Equal(0.99f, enemy.Health(), 3); break;
            // Each debuff kind is checked at its own effects index: poison at 0, slow at 2, weaken
            // at 3 and freeze at 1. The attack buff lands on the hero's buffs[0].
            case 2: Assert.True(enemy.effects[0] > 0); break;
            case 4: Assert.True(enemy.effects[2] > 0); break;
            case 6: Assert.True(enemy.effects[3] > 0); break;
            case 8: Assert.True(enemy.effects[1] > 0); break;
            case 10: Assert.True(hero.buffs[0] > 0); break;
        }
    }
}
