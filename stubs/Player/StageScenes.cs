// The host example: the stage scenes (Stage1, Stage2) and every prefab that Resource, Tower and Enemy
// load, with just the objects and components that the scripts look up, blank art and plain values.
using UnityEngine;
using static Build;

static class StageScenes
{
    public const int LastStage = 10;
    public const int SlotsPerLine = 6, SlotRows = 6;
    static readonly int[] monsterCount = { 3, 3, 3, 4, 4, 6, 6, 7, 7, 1 };
    static readonly int[] towerDamage = { 10, 25, 60, 150 };
    static readonly int[] towerCooldown = { 120, 60, 30, 20 };

    public static void Register()
    {
        for (int n = 1; n <= MenuScenes.StageCount; n++)
        {
            int gameStage = n;
            Engine.RegisterScene("Stage" + n, () => Stage(gameStage));
            for (int level = 1; level <= LastStage; level++)
            {
                int k = level;
                Engine.RegisterAsset("Enemy/Stage" + n + "/Level" + k, () => MakeLevel(gameStage, k));
            }
            Engine.RegisterAsset("Enemy/Stage" + n + "/Level5_0", () => MakeEnemy("Level5_0", 0.02f, 45 * gameStage));
        }
        Engine.RegisterAsset("Enemy/Special/0", () => MakeEnemy("Bear", 0.02f, 50));
        Engine.RegisterAsset("Enemy/Special/1", () => MakeEnemy("Thug", 0.02f, 50));

        for (int tier = 1; tier <= 4; tier++)
            for (int kind = 0; kind < (tier == 4 ? 15 : 12); kind++)
            {
                int t = tier, k = kind;
                Engine.RegisterAsset("Tower/T" + t + "_Tower" + k, () => MakeTower(t, k));
            }
        for (int kind = 0; kind < 15; kind++)
        {
            int k = kind;
            Engine.RegisterAsset("Arrow/Arrow" + k, () => MakeArrow("Arrow" + k, k >= 12));
        }
        Engine.RegisterAsset("Arrow/SArrow13", () => MakeArrow("SArrow13", true));
        Engine.RegisterAsset("Arrow/Boom", () =>
        {
            var boom = Sprite("Boom");
            Clip(boom, "", "SelfDestroy", 0.5f);
            return boom;
        });
        for (int i = 0; i < 13; i++)
        {
            int k = i;
            Engine.RegisterAsset("Icon/Icon" + k, () => Sprite("Icon" + k));
        }
        for (int i = 1; i < 9; i++)
        {
            int k = i;
            Engine.RegisterAsset("Icon/M" + k, () => Sprite("M" + k));
        }
        for (int i = 0; i < 12; i++)
        {
            int k = i;
            Engine.RegisterAsset("Icon/Magic/Magic" + k, () =>
            {
                var magic = Button("Magic" + k, null, 0f, 0f, 0f, 0.5f, 0.5f);
                magic.AddComponent<Slot>().slot = k;
                return magic;
            });
        }

        for (int i = 0; i < 5; i++)
        {
            int k = i;
            Engine.RegisterAsset("UI/Log" + k, () =>
            {
                var log = Obj("Log" + k);
                Label("Text", log, 0f, 0f);
                return log;
            });
            Engine.RegisterAsset("Quest/Easy/SpecialQuest" + k, () => MakeQuest(k, true));
            Engine.RegisterAsset("Quest/Hard/SpecialQuest" + k, () => MakeQuest(k, false));
        }
        for (int i = 0; i < 12; i++)
        {
            int k = i;
            Engine.RegisterAsset("UI/Info1_" + k, () => MakeInfo("Info1_" + k));
        }
        for (int i = 0; i < 4; i++)
        {
            int k = i;
            Engine.RegisterAsset("UI/Info4_" + k, () => MakeInfo("Info4_" + k));
        }
        Engine.RegisterAsset("UI/HitBox", () =>
        {
            var hitBox = Obj("HitBox", null, 0f, 0f, -4f);
            Label("Damage", hitBox, 0f, 0.3f);
            Clip(hitBox, "", "SelfDestroy", 0.5f);
            return hitBox;
        });

        MenuScenes.Dialog("UI/ExitDialog", "ExitDialog", "Sound", "CancelB", "ExitB");
        MenuScenes.Dialog("UI/RestartDialog", "RestartDialog", "RestartB", "MainB", "CancelB");
        Engine.RegisterAsset("UI/GameOverDialog", () =>
        {
            var dialog = Obj("GameOverDialog", null, 0f, 0f, -8f);
            Label("AdText", dialog, 0f, 1f, "광고를 불러오는 중입니다. 잠시 후 다시 눌러주세요.").SetActive(false);
            Label("ResumeText", dialog, 0f, 1f, "부활은 한 번만 할 수 있습니다.").SetActive(false);
            Label("LastText", dialog, 0f, 1f, "마지막 레벨에서는 부활할 수 없습니다.").SetActive(false);
            Button("ResumeB", dialog, -1.2f, -1f);
            Button("MainB", dialog, 0f, -1f);
            Button("RestartB", dialog, 1.2f, -1f);
            return dialog;
        });
        Engine.RegisterAsset("UI/Victory", () =>
        {
            var dialog = Obj("Victory", null, 0f, 0f, -8f);
            Label("VictoryText", dialog, 0f, 1f, "모든 공격을 막아냈습니다!");
            Button("MainB", dialog, 0f, -1f);
            return dialog;
        });
        Engine.RegisterAsset("UI/Image/sound_on", () => new Sprite { name = "sound_on" });
        Engine.RegisterAsset("UI/Image/sound_off", () => new Sprite { name = "sound_off" });
    }

    static void Stage(int gameStage)
    {
        Camera();
        var root = Obj("Resource");

        // 처음 여섯 자식은 드래그로 움직이는 지도
        var map = Sprite("MapImage", root, 0f, 0f, 1f);
        map.AddComponent<Layer>().LayerName = Layer.Layers.Background;
        var slots = Obj("Slots", root);
        for (int i = 0; i < SlotsPerLine * SlotRows; i++)
        {
            int c = i % SlotsPerLine, r = i / SlotsPerLine;
            var slot = Button("Slot", slots, -1.5f + 0.6f * c, 1.5f - 0.6f * r, 0f, 0.55f, 0.55f).AddComponent<Slot>();
            slot.slot = slot.value = i;
            slot.existLeft = c > 0;
            slot.existRight = c < SlotsPerLine - 1;
            slot.existUp = r > 0;
            slot.existDown = r < SlotRows - 1;
            slot.existLeftUp = slot.existLeft && slot.existUp;
            slot.existRightUp = slot.existRight && slot.existUp;
            slot.existLeftDown = slot.existLeft && slot.existDown;
            slot.existRightDown = slot.existRight && slot.existDown;
        }
        // 적이 도는 길: 0 출발점(오른쪽), 1 아래로, 2 왼쪽으로, 3 위로, 4 한 바퀴 표시(isEmpty false)
        var path = Obj("Path", root);
        Waypoint(path, -2.4f, 2.4f, 0.6f, 0.6f).existRight = true;
        Waypoint(path, 2.4f, 2.4f, 0.1f, 1f).existRightDown = true;
        Waypoint(path, 2.4f, -2.4f, 1f, 0.1f).existLeft = true;
        Waypoint(path, -2.4f, -2.4f, 0.1f, 1f).existRightUp = true;
        Waypoint(path, -2.4f, 0f, 1f, 0.1f).isEmpty = false;
        var inventory = Obj("Inventory", root);
        for (int i = 0; i < 4; i++)
        {
            var slot = Button("Inventory", inventory, -0.9f + 0.6f * i, -3.3f, 0f, 0.55f, 0.55f).AddComponent<Slot>();
            slot.slot = 100 + i;
            slot.value = i;
        }
        Obj("Towers", root);
        Obj("Monsters", root);

        var menu = Obj("Menu", root, 0f, 0f, -5f);
        menu.AddComponent<Animator>();
        Label("GoldText", menu, -2.7f, -6.2f);
        Label("CrystalText", menu, -1.8f, -6.2f);
        string[] buttons = { "TowerButton", "LotteryButton", "SkillButton", "QuestButton", "InventoryButton", "RestartButton", "DropDownButton" };
        for (int i = 0; i < buttons.Length; i++) Button(buttons[i], menu, -2.7f + 0.9f * i, -5.6f);
        var scroll = Obj("ScrollUnit", menu);
        Button("SellButton", scroll, -1f, -4.771f, -1f, 0.8f, 0.4f);
        Button("FusionButton", scroll, 1f, -4.771f, -1f, 0.8f, 0.4f);
        var bossLine = Obj("BossLine", menu, 2.8f, 6.2f);
        for (int i = 0; i < LastStage / 10; i++) Sprite("Mark", Obj("Boss" + i, bossLine)).SetActive(false);

        var board = Obj("ScoreBoard", root, 0f, 5.6f, -5f);
        Label("EnemyCount", board, -2f, 0f);
        Label("Stage", board, 0f, 0f);
        Label("Time", board, 2f, 0f).AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.6f);
        Obj("Log", root, 0f, 0f, -5f);

        var sounds = Obj("Sounds", root);
        foreach (var name in new[] { "Button", "Fail", "Buy", "Success", "Sell", "Set", "Die", "Bomb", "Magic0", "Magic1" }) Sound(name, sounds);
        var attack = Obj("Attack", sounds);
        for (int kind = 0; kind < 15; kind++) Sound(((Tower.Kind)kind).ToString(), attack);

        var quest = Obj("Quest", root, 0f, -15f, -4.5f);
        quest.AddComponent<BoxCollider2D>().size = new Vector2(6f, 5f);
        for (int i = 0; i < 18; i++) Sprite("Quest" + i, quest, -2.5f + 1f * (i % 6), 1.5f - 1f * (i / 6)).SetActive(false);
        var inven = Obj("Inven", root, 0f, -15f, -2f);
        for (int i = 0; i < 5; i++) Obj("Place" + i, inven, -1.2f + 0.6f * i, 0f);
        var touch = Obj("TouchImage", root);
        for (int i = 0; i < 5; i++)
        {
            var mark = Sprite("Touch", touch, 0f, -20f);
            mark.AddComponent<Layer>().LayerName = Layer.Layers.UI;
            Clip(mark, "IsAttacking", "StopMotion", 0.3f);
        }

        var resource = root.AddComponent<Resource>();
        resource.gameStage = gameStage;
        resource.lastStage = LastStage;
        resource.roundMonsterCount = (int[])monsterCount.Clone();
        resource.roundMonsterDelay = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        resource.testMod = true;
        resource.minX = 2.3f;
        resource.maxX = -2.3f;
        resource.slotsPerLine = SlotsPerLine;
    }

    static Slot Waypoint(GameObject path, float x, float y, float width, float height)
    {
        var point = Obj("Paths", path, x, y);
        var box = point.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = true;
        return point.AddComponent<Slot>();
    }

    static GameObject MakeLevel(int gameStage, int level)
    {
        if (level == LastStage)
        {
            var boss = MakeEnemy("Level" + level, 0.01f, 150 * gameStage);
            var enemy = boss.GetComponent<Enemy>();
            enemy.isBoss = true;
            enemy.bossMessage = "지휘관 : 마을을 쓸어버려라!";
            enemy.bossDieMessage = "지휘관 : 이럴 수가...";
            return boss;
        }
        var monster = MakeEnemy("Level" + level, 0.02f, 5 * (level + 1) * gameStage);
        if (level == 5)
        {
            monster.GetComponent<Enemy>().anotherMonster = new[] { 2 };
            monster.GetComponent<Enemy>().anotherMonsterDelay = new[] { 1f };
        }
        return monster;
    }

    static GameObject MakeEnemy(string name, float speed, int hp)
    {
        var monster = Obj(name);
        monster.AddComponent<CircleCollider2D>().radius = 0.15f;
        Sprite("HpBar", monster, 0f, 0.3f).transform.localScale = new Vector3(0.5f, 0.08f, 1f);
        Sprite("EmptyBar", monster, 0f, 0.3f);
        Sprite("Image", Obj("ImageP", monster));
        var enemy = monster.AddComponent<Enemy>();
        enemy.speed = speed;
        enemy.maxHp = hp;
        return monster;
    }

    static GameObject MakeTower(int tier, int kind)
    {
        var unit = Obj("T" + tier + "_Tower" + kind);
        var towerObject = Obj("Tower", unit);
        var range = towerObject.AddComponent<CircleCollider2D>();
        range.radius = 1.2f;
        range.isTrigger = true;
        towerObject.AddComponent<Animator>();
        Button("Weapon", towerObject, 0f, 0f, -2f, 0.5f, 0.6f);
        var imageP = Obj("ImageP", towerObject);
        Clip(imageP, "IsAttacking", "StopMotion", 0.25f);
        Sprite("WeaponImage", Sprite("Image", imageP), 0.2f, 0.1f);
        Sprite("GradeTile", towerObject);
        Sprite("GradeTile (1)", towerObject);
        Obj("Icons", towerObject);
        var tower = towerObject.AddComponent<Tower>();
        tower.tier = tier;
        tower.kind = (Tower.Kind)kind;
        tower.damage = towerDamage[tier - 1];
        tower.attackCooldown = towerCooldown[tier - 1];
        tower.arrowName = "Arrow" + kind;
        tower.isSplash = tower.kind == Tower.Kind.의사 || tower.kind == Tower.Kind.역병의사;
        return unit;
    }

    static GameObject MakeArrow(string name, bool hitBox)
    {
        var arrowObject = Sprite(name);
        var trigger = arrowObject.AddComponent<CircleCollider2D>();
        trigger.radius = 0.1f;
        trigger.isTrigger = true;
        var arrow = arrowObject.AddComponent<Arrow>();
        arrow.speed = 0.15f;
        // 피해량은 잠금 키로 잠긴 채 보관된다 (잠긴 0)
        arrow.damage = arrow.bonusDamage = arrow.bonusBossDamage = PublicVariables.lockKey;
        arrow.hitBox = hitBox;
        return arrowObject;
    }

    static GameObject MakeQuest(int index, bool easy)
    {
        var quest = Obj("SpecialQuest" + index, null, 0f, 1f, -7f);
        var slot = quest.AddComponent<Slot>();
        slot.slot = index == 4 ? 15 : index;
        slot.isEmpty = easy;
        Label("QuestText", quest, 0f, 0.5f);
        Button("QuestAccept", quest, -0.8f, -0.8f);
        Button("QuestReject", quest, 0.8f, -0.8f);
        return quest;
    }

    static GameObject MakeInfo(string name)
    {
        var info = Obj(name);
        Label("TierText", info, -0.8f, 0.3f);
        Label("DamageText", info, 0f, 0.3f);
        Label("SynergyText", info, 0.8f, 0.3f);
        Button("SetButton", info, 0f, -0.6f, -3f);
        return info;
    }
}
