using System.Collections.Generic;
using UnityEngine;

/// <summary>What the stage tests share: the log lines, a hero of a chosen kind, placing it, an enemy put on the map.</summary>
static class Stage
{
    public static List<string> Logs(this Play play)
    {
        var lines = new List<string>();
        // The lines come in child order, so the last child is the newest line.
        foreach (var log in play.Find("Resource/Log").transform.children())
            lines.Add(log.Find("Text").GetComponent<TextMesh>().text);
        return lines;
    }

    static IEnumerable<Transform> children(this Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    /// <summary>Puts the hero prefab (say T1_Tower0) into the first free inventory slot, as Resource.QuestReward does.</summary>
    public static Tower Give(this Play play, string prefab)
    {
        var inventory = play.Find("Resource/Inventory").transform;
        // The loop has no end test: with no free slot, GetChild runs past the last child and
        // throws.
        for (int i = 0; ; i++)
        {
            var slot = inventory.GetChild(i).GetComponent<Slot>();
            if (!slot.isEmpty) continue;
            // The slot is marked taken before the unit is made.
            slot.isEmpty = false;
            var unit = (GameObject)Object.Instantiate(Resources.Load("Tower/" + prefab), Vector3.zero, Quaternion.identity);
            unit.name = "Unit";
            // Subtracting the negative offset puts the hero 0.2 above the slot and 1 further along
            // z.
            unit.transform.Find("Tower").position = inventory.GetChild(i).position - new Vector3(0f, -0.2f, -1f);
            unit.transform.parent = play.Find("Resource/Towers").transform;
            var tower = unit.transform.Find("Tower").GetComponent<Tower>();
            tower.slot = slot.slot;
            return tower;
        }
    }

    public static string PathOf(Tower tower)
    {
        // Every unit is named "Unit", so the path has to use the unit's index under
        // Resource/Towers.
        var units = tower.transform.parent.parent;
        // If the tower isn't under Resource/Towers, GetChild throws.
        for (int i = 0; ; i++)
            if (units.GetChild(i) == tower.transform.parent) return "Resource/Towers/" + i + "/Tower";
    }

    /// <summary>Selects the hero, taps SetButton and then the slot.</summary>
    public static void Place(this Play play, Tower tower, int slot) =>
        play.Do($"tap {PathOf(tower)}/Weapon", "tap SetButton", $"tap Resource/Slots/{slot}");

    /// <summary>Puts an enemy prefab on the map, as Resource.Spawn does.</summary>
    public static Enemy Spawn(this Play play, string prefab, Vector3 at, int hp = 0)
    {
        var monster = (GameObject)Object.Instantiate(Resources.Load(prefab), at, Quaternion.identity);
        monster.transform.parent = GameObject.Find("Monsters").transform;
        monster.name = "Enemy";
        var enemy = monster.GetComponent<Enemy>();
        // An hp of 0 keeps the prefab's own maxHp.
        if (hp > 0) enemy.maxHp = hp;
        return enemy;
    }

    /// <summary>
    /// A full health bar is 0.5 wide, so 1 means full health and the value is relative to the
    /// enemy's own maxHp.
    /// </summary>
    public static float Health(this Enemy enemy) => enemy.transform.Find("HpBar").localScale.x / 0.5f;
}
