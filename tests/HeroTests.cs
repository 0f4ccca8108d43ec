/*
 * Covers hiring, placing, selling, synergies and promotion through taps on the menu buttons and on
 * a hero's Weapon child, with Stage.PathOf building the tap path. Gold starts at 20 and a hire
 * costs 10, and four heroes fill the inventory, so these numbers set the limits the tests reach.
 * Results are read from the gold and crystal texts, slot emptiness, tower counts and the last log
 * line.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests
{
    [Fact]
    public void HiringCostsTenGoldUntilTheGoldRunsOut()
    {
        using var play = new Play("Stage1");
        // Two hires at 10 gold each spend all 20.
        play.Do("tap TowerButton", "tap TowerButton");
        Assert.Equal("0", play.Text("GoldText"));
        Assert.Equal(2, play.Find("Resource/Towers").transform.childCount);
        Assert.StartsWith("영웅 고용 : 1티어 ", play.Logs().Last());
        // The second hire lands in inventory slot 1, after the first took slot 0.
        Assert.False(play.Find("Resource/Inventory/1").GetComponent<Slot>().isEmpty);
        play.Do("tap TowerButton");
        Assert.Equal("골드가 부족합니다.", play.Logs().Last());
        // A refused hire creates no tower.
        Assert.Equal(2, play.Find("Resource/Towers").transform.childCount);
    }

    [Fact]
    public void AFullInventoryTakesNoHire()
    {
        using var play = new Play("Stage1");
        for (int i = 0; i < 4; i++) play.Give("T1_Tower0");
        play.Do("tap TowerButton");
        Assert.Equal("빈 대기 슬롯이 없습니다!", play.Logs().Last());
        // The refused hire leaves the 20 gold untouched.
        Assert.Equal("20", play.Text("GoldText"));
    }

    [Fact]
    public void TappingAHeroShowsItsInfoAndSetButtonThenASlotPlacesIt()
    {
        using var play = new Play("Stage1");
        var clown = play.Give("T2_Tower2");
        // A hero is selected by tapping its Weapon child.
        play.Do($"tap {Stage.PathOf(clown)}/Weapon");
        Assert.Equal("2", play.Text("Info/TierText"));
        // The damage text shows base damage with the bonus in brackets; the bonus is +0 with no
        // neighbours.
        Assert.Equal("25(+0)", play.Text("Info/DamageText"));
        Assert.Equal("2", play.Text("Info/SynergyText"));
        // SetButton arms placement, and the next slot tap puts the selected hero there.
        play.Do("tap SetButton", "tap Resource/Slots/7");
        Assert.True(clown.power);
        Assert.Equal(7, clown.slot);
        Assert.True(play.Find("Resource/Inventory/0").GetComponent<Slot>().isEmpty);
        Assert.False(play.Find("Resource/Slots/7").GetComponent<Slot>().isEmpty);
        var slot = play.Find("Resource/Slots/7").transform.position;
        // A placed hero sits 0.2 above its slot.
        Assert.Equal(slot.y + 0.2f, clown.transform.position.y, 3);
        play.Do($"tap {Stage.PathOf(clown)}/Weapon");
        // Once placed, the hero's info no longer offers SetButton.
        Assert.Null(play.Find("Info/SetButton"));
    }

    [Fact]
    public void NeighbouringKnightsStrengthenEachOtherAndCompleteTheTwinKnights()
    {
        using var play = new Play("Stage1");
        var upper = play.Give("T1_Tower0");
        var lower = play.Give("T1_Tower0");
        // Slots 1 and 7 count as neighbours; two tier-1 knights there complete the twin-knight
        // quest worth 5 crystals.
        play.Place(upper, 1);
        play.Place(lower, 7);
        Assert.Equal("'T1 쌍둥이 기사' 완료! 크리스탈+5", play.Logs().Last());
        Assert.Equal("5", play.Text("CrystalText"));
        // Quest child 4 is the marker for this quest.
        Assert.True(play.Find("Resource/Quest").transform.GetChild(4).gameObject.activeSelf);
        play.Do($"tap {Stage.PathOf(lower)}/Weapon");
        // The +1 is the bonus from the neighbouring knight.
        Assert.Equal("10(+1)", play.Text("Info/DamageText"));
        // Icon 11 marks that synergy on the hero.
        Assert.True(lower.transform.Find("Icons").GetChild(11).gameObject.activeSelf);
    }

    [Fact]
    public void TierFourKnightsSideBySideCompleteNoQuestAndTheStageGoesOn()
    {
        using var play = new Play("Stage1");
        // The same pair at tier 4 completes no quest, so crystals stay at 0 and hiring still goes
        // on.
        play.Place(play.Give("T4_Tower0"), 1);
        play.Place(play.Give("T4_Tower0"), 7);
        play.Do("tap TowerButton");
        Assert.StartsWith("영웅 고용 : 1티어 ", play.Logs().Last());
        Assert.Equal("0", play.Text("CrystalText"));
    }

    [Fact]
    public void SellingAHeroPaysByTierAndFreesItsPlaceAndFreesASlave()
    {
        using var play = new Play("Stage1");
        var slave = play.Give("T1_Tower10");
        play.Place(slave, 3);
        // SellButton arms selling, and the next hero tap sells that hero.
        play.Do("tap SellButton", $"tap {Stage.PathOf(slave)}/Weapon");
        // A tier-1 sale pays 5, so 20 + 5 = 25; the tier-3 sale below pays 20, so 25 + 20 = 45.
        Assert.Equal("25", play.Text("GoldText"));
        // The sale is logged first, then the quest that this sale completes.
        Assert.Equal(new[] { "용병을 해고하고 5골드를 얻었다.", "'T1 노예 해방' 완료! 크리스탈+5" }, play.Logs().Skip(2));
        Assert.True(play.Find("Resource/Slots/3").GetComponent<Slot>().isEmpty);
        Assert.Equal(0, play.Find("Resource/Towers").transform.childCount);
        var t3 = play.Give("T3_Tower0");
        play.Do("tap SellButton", $"tap {Stage.PathOf(t3)}/Weapon");
        Assert.Equal("45", play.Text("GoldText"));
    }

    [Fact]
    public void ASoldHeroTakesItsSynergiesWithIt()
    {
        using var play = new Play("Stage1");
        var knight = play.Give("T1_Tower0");
        var drummer = play.Give("T4_Tower12");
        var doctor = play.Give("T1_Tower9");
        play.Place(knight, 7);
        play.Place(drummer, 1);
        play.Place(doctor, 3);
        // With the drummer and doctor placed around it, the knight's cooldown reduction is 60;
        // selling the drummer takes it back to 0.
        Assert.Equal(60, knight.attackCooldownReduce);
        play.Do("tap SellButton", $"tap {Stage.PathOf(drummer)}/Weapon", "tap TowerButton");
        Assert.Equal(0, knight.attackCooldownReduce);
        // After the doctor is sold too, level 1 still ends with its reward, so nothing left behind
        // blocks progress.
        play.Do("tap SellButton", $"tap {Stage.PathOf(doctor)}/Weapon", "tap ScoreBoard/Time", "wait 3.1");
        Assert.Contains("레벨 완료 보상 : 골드 + 10", play.Logs());
    }

    [Fact]
    public void TwoHeroesOfOneKindAndTierArePromoted()
    {
        using var play = new Play("Stage1");
        var a = play.Give("T1_Tower5");
        var b = play.Give("T1_Tower5");
        // FusionButton followed by two heroes of one kind and tier merges them into one hero of
        // the next tier.
        play.Do("tap FusionButton", $"tap {Stage.PathOf(a)}/Weapon", $"tap {Stage.PathOf(b)}/Weapon");
        var towers = play.Find("Resource/Towers").transform;
        Assert.Equal(1, towers.childCount);
        Assert.Equal(2, towers.GetChild(0).Find("Tower").GetComponent<Tower>().tier);
        Assert.StartsWith("승급 성공 : 2티어 ", play.Logs().Last());
        // The second hero's inventory slot is freed.
        Assert.True(play.Find("Resource/Inventory/1").GetComponent<Slot>().isEmpty);
    }

    [Fact]
    public void PromotionRefusesAMismatchAndATierFourHero()
    {
        using var play = new Play("Stage1");
        var a = play.Give("T1_Tower5");
        var b = play.Give("T1_Tower6");
        var top = play.Give("T4_Tower0");
        play.Do("tap FusionButton", $"tap {Stage.PathOf(a)}/Weapon", $"tap {Stage.PathOf(b)}/Weapon");
        Assert.Equal("서로 같은 종류의 영웅을 선택해야 합니다.", play.Logs().Last());
        play.Do("tap FusionButton", $"tap {Stage.PathOf(top)}/Weapon");
        Assert.Equal("최고 등급의 영웅은 승급할 수 없습니다!", play.Logs().Last());
        // Refused promotions remove no hero.
        Assert.Equal(3, play.Find("Resource/Towers").transform.childCount);
    }
}
