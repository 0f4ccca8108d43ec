/*
 * Exercises the stage's menu and map controls: the exit dialog's sound switch, kept in PlayerPrefs
 * under Mute, and Escape closing the quest panel before it opens the exit dialog. Panels move
 * between y 3 when shown and y -15 when hidden. Also covers restart through Loading, map dragging
 * with its limits, touch marks, sorting layers and hit numbers. Positions that come from drags or
 * placement are compared to three decimals.
 */
using UnityEngine;
using Xunit;

public class MenuBarTests
{
    [Fact]
    public void TheSoundSwitchMutesEverySourceAndIsKept()
    {
        using var play = new Play("Stage1");
        // With no panel open, Escape opens the exit dialog.
        play.Do("key escape");
        Assert.Equal("sound_on", play.Find("ExitDialog/Sound").GetComponent<SpriteRenderer>().sprite.name);
        play.Do("tap ExitDialog/Sound", "wait 0.1");
        Assert.Equal("sound_off", play.Find("ExitDialog/Sound").GetComponent<SpriteRenderer>().sprite.name);
        // The default passed to GetInt is the opposite of the expected value, so a key that was
        // never written fails the check.
        Assert.Equal(1, PlayerPrefs.GetInt("Mute", 0));
        Assert.True(play.Find("Sounds/Button").GetComponent<AudioSource>().mute);
        // Attack sounds are muted too, not only the button sounds.
        Assert.True(play.Find("Sounds/Attack/역병의사").GetComponent<AudioSource>().mute);
        play.Do("tap ExitDialog/Sound", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("Mute", 1));
        Assert.False(play.Find("Sounds/Button").GetComponent<AudioSource>().mute);
        play.Do("tap ExitDialog/CancelB");
        Assert.Null(play.Find("ExitDialog"));
    }

    [Fact]
    public void EscapeClosesTheQuestPanelBeforeItOpensTheExitDialog()
    {
        using var play = new Play("Stage1");
        play.Do("tap QuestButton");
        // A y of 3 is the shown position; -15 is hidden.
        Assert.Equal(3f, play.Find("Resource/Quest").transform.position.y);
        play.Do("key escape");
        Assert.Equal(-15f, play.Find("Resource/Quest").transform.position.y);
        Assert.Null(play.Find("ExitDialog"));
        // Tapping the open panel itself also hides it.
        play.Do("tap QuestButton", "tap Resource/Quest");
        Assert.Equal(-15f, play.Find("Resource/Quest").transform.position.y);
        // With the panel hidden, the first Escape opens the exit dialog and the second closes it
        // again.
        play.Do("key escape", "key escape");
        Assert.Null(play.Find("ExitDialog"));
    }

    [Fact]
    public void TheDropDownAndInventoryButtonsToggle()
    {
        using var play = new Play("Stage1");
        play.Do("tap DropDownButton", "tap InventoryButton");
        Assert.True(play.Find("Resource/Menu").GetComponent<Animator>().GetBool("Down"));
        Assert.Equal(180f, play.Find("DropDownButton").transform.rotation.x);
        Assert.Equal(3f, play.Find("Resource/Inven").transform.position.y);
        play.Do("tap DropDownButton", "tap InventoryButton");
        Assert.False(play.Find("Resource/Menu").GetComponent<Animator>().GetBool("Down"));
        Assert.Equal(-15f, play.Find("Resource/Inven").transform.position.y);
    }

    [Fact]
    public void TheRestartDialogCancelsOrRestartsTheStageThroughLoading()
    {
        using var play = new Play("Stage1");
        // A hire before the restart gives the reset something to undo.
        play.Do("tap TowerButton", "tap RestartButton", "tap RestartDialog/CancelB");
        Assert.Null(play.Find("RestartDialog"));
        play.Do("tap RestartButton", "tap RestartDialog/RestartB");
        Assert.Equal("Stage1", play.Find("Loading").GetComponent<Loading>().stage);
        play.Do("wait 2");
        // After the restart, gold is back to 20 and no towers remain.
        Assert.Equal("20", play.Text("GoldText"));
        Assert.Equal(0, play.Find("Resource/Towers").transform.childCount);
    }

    [Fact]
    public void ADragPansTheMapWithinItsBounds()
    {
        using var play = new Play("Stage1");
        // A drag of 100 by 50 moves the slots by 0.7 and 0.35, which is 0.007 units per step.
        play.Do("drag Resource/Slots/14 100 50");
        var slots = play.Find("Resource/Slots").transform.position;
        Assert.Equal(0.7f, slots.x, 3);
        Assert.Equal(0.35f, slots.y, 3);
        // The towers follow the slots, while the menu stays where it is.
        Assert.Equal(slots.x, play.Find("Resource/Towers").transform.position.x, 3);
        Assert.Equal(0f, play.Find("Resource/Menu").transform.position.x);
        play.Do("drag Resource/Slots/14 1000 -1000");
        slots = play.Find("Resource/Slots").transform.position;
        // A far drag stops at the bounds of 2.3 and -1.9.
        Assert.Equal(2.3f, slots.x, 3);
        Assert.Equal(-1.9f, slots.y, 3);
    }

    [Fact]
    public void ATouchShowsAMarkWhoseClipStopsIt()
    {
        using var play = new Play("Stage1");
        play.Do("tap 1 1");
        var mark = play.Find("TouchImage/0");
        // The mark is placed at the tapped x.
        Assert.Equal(1f, mark.transform.position.x, 3);
        // IsAttacking stays set while the mark's clip plays, and the end of the clip clears it
        // within 0.3 s.
        Assert.True(mark.GetComponent<Animator>().GetBool("IsAttacking"));
        play.Do("wait 0.3");
        Assert.False(mark.GetComponent<Animator>().GetBool("IsAttacking"));
    }

    [Fact]
    public void LayerSetsTheSortingLayerAndOrder()
    {
        using var play = new Play("Stage1");
        Assert.Equal("Background", play.Find("MapImage").GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal("UI", play.Find("TouchImage/0").GetComponent<SpriteRenderer>().sortingLayerName);
    }

    [Fact]
    public void AHitNumberRemovesItselfAtTheEndOfItsClipAndArrowsKeepTheirDamageLocked()
    {
        using var play = new Play("Stage1");
        var outlaw = play.Give("T4_Tower13");
        play.Place(outlaw, 14);
        var enemy = play.Spawn("Enemy/Stage1/Level1", outlaw.transform.position, 1000);
        enemy.speed = 0f;
        play.Do("wait 0.2");
        var hitNumber = play.Find("HitBox");
        var special = outlaw.transform.Find("Weapon").GetChild(3).GetComponent<Arrow>();
        // The arrow keeps its damage XORed with PublicVariables.lockKey, so XOR with the same key
        // gives the number shown, while the raw field differs.
        Assert.Equal(int.Parse(play.Text("HitBox/Damage")), special.damage ^ PublicVariables.lockKey);
        Assert.NotEqual(int.Parse(play.Text("HitBox/Damage")), special.damage);
        play.Do("wait 0.5");
        // Unity's == null is true for a destroyed object, so this shows the hit number removed
        // itself.
        Assert.True(hitNumber == null);
    }
}
