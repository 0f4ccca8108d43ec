/*
 * Runs one placed unit on a grid board. Awake builds pools of arrow and icon objects, and then
 * FixedUpdate fires pooled arrows at targets that the 2D trigger callbacks choose, on a cooldown
 * counted in physics steps. From Awake on, the three damage fields hold their value XORed with
 * PublicVariables.lockKey, so they must be read and changed through the Get and Add methods.
 * GetSynergy reads the neighbouring slots through the scene hierarchy and adds bonuses to this
 * tower or its neighbours, counting each one in effects. SetIcon then shows those counts as icons
 * with a badge. The trigger callbacks write target and targets, FixedUpdate reads them, and
 * FixedUpdate also counts down buffs[0], attackDelay and skillDealy once per step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour
{
    /// <summary>
    /// The single current target. OnTriggerStay2D sets it and OnTriggerExit2D clears it whenever
    /// any Enemy leaves. FixedUpdate uses it for facing and for single-target shots. In splash mode
    /// it only decides whether a volley fires; the arrows themselves go to the entries in targets.
    /// </summary>
    private GameObject target;

    /// <summary>
    /// Enemies in range, used by splash towers only. OnTriggerEnter2D adds an enemy when isSplash
    /// and power are both set. FixedUpdate prunes destroyed entries and OnTriggerExit2D removes
    /// enemies that leave.
    /// </summary>
    public List<GameObject> targets = new List<GameObject>();

    /// <summary>
    /// After Awake this holds the inspector value XORed with PublicVariables.lockKey, not the real
    /// damage. Read it with GetDamage and change it with AddDamage; a direct write would be
    /// unmasked into a different number on the next read.
    /// </summary>
    public int damage;
    /// <summary>
    /// Masked the same way as damage. GetSynergy raises or lowers it through AddBonusDamage, and a
    /// 노예 tower, for example, loses 2 per tier step.
    /// </summary>
    public int bonusDamage;
    /// <summary>
    /// Masked the same way as damage. Only 대장장이 neighbours and 왕자 itself add to it, through
    /// AddBonusBossDamage.
    /// </summary>
    public int bonusBossDamage;
    /// <summary>
    /// Base cooldown in FixedUpdate steps. The 드러머 synergy looks only for the exact values 120, 60,
    /// 30 and 20 when choosing a reduction; any other value gets none.
    /// </summary>
    public int attackCooldown;
    /// <summary>
    /// Used as the exponent in 2^(tier-1) for every synergy amount: tier 1 gives 1, tier 2 gives 2,
    /// tier 3 gives 4. Tier 0 gives Mathf.Pow 0.5, which the int cast turns into 0.
    /// </summary>
    public int tier;
    /// <summary>
    /// Selects the branch in GetSynergy, the hit effect in splash mode and the extra skill arrow
    /// for 무법자. Its ToString is also stored as each pooled arrow's sound key.
    /// </summary>
    public Kind kind;
    /// <summary>
    /// Resource name under Resources/Arrow that Awake loads. For 무법자 the skill prefab uses the same
    /// name with an S in front. It must already be set, for example on the prefab, when Awake runs.
    /// </summary>
    public string arrowName;

    /// <summary>
    /// Indexed 0 to 12 to match the icon children built in Awake. SetIcon shows icon i when
    /// effects[i] is above zero and picks badge child effects[i]-1, so a shown count must stay
    /// between 1 and 8.
    /// </summary>
    public int[] effects = new int[13]; //시너지 효과 몇개있는지
    /// <summary>
    /// GetSynergy writes the tier of a matching neighbour here. 공주 and 귀족 use index 0 for their
    /// single check, 농부 uses 0 and 1 for left and right, and 기사 uses 0 to 7 for its eight
    /// directions.
    /// </summary>
    public int[] questFactor = new int[10]; //퀘스트 요소
    /// <summary>
    /// Only buffs[0] is read in this class. It counts the FixedUpdate steps during which damage is
    /// multiplied by 1.25.
    /// </summary>
    public int[] buffs = new int[4];

    /// <summary>
    /// Index into the Slots children. The grid is row-major, so with slotsPerLine 5 and slot 7 the
    /// neighbours are 2 above, 12 below, 6 to the left and 8 to the right.
    /// </summary>
    public int slot;
    /// <summary>
    /// Gates firing, target pickup and GetSynergy. An unpowered tower does not attack, pick up
    /// targets or apply its own synergy.
    /// </summary>
    public bool power;
    /// <summary>
    /// Steps left before the next shot. Each volley resets it to attackCooldown -
    /// attackCooldownReduce, and each FixedUpdate lowers it by one while it is positive.
    /// </summary>
    float attackDelay;
    /// <summary>
    /// Steps until the 무법자 skill shot is ready. Firing the skill sets it to 600. FixedUpdate
    /// decrements it for every kind, so for other kinds it just keeps falling below zero. At
    /// Unity's default 0.02 s fixed timestep, 600 steps is 12 seconds.
    /// </summary>
    float skillDealy;

    /// <summary>
    /// True when the target was at or to the right of the tower at the last shot. It selects the
    /// mirrored image rotation.
    /// </summary>
    bool head;

    /// <summary>
    /// 1.25 while buffs[0] counts down, 1 otherwise. All three damages are multiplied by it and
    /// truncated, so 10 * 1.25 = 12.5 becomes 12.
    /// </summary>
    float damageMulti = 1;

    /// <summary>
    /// Chooses between two firing modes. Splash fires one arrow per enemy in targets from a pool of
    /// ten arrows; otherwise one arrow goes to the single target from a pool of three.
    /// </summary>
    public bool isSplash;

    /// <summary>
    /// GetSynergy has a case for every value except 무법자 and 역병의사.
    /// </summary>
    public enum Kind
    {
        기사,
        농부,
        광대,
        상인,
        신부,
        귀족,
        대장장이,
        왕자,
        공주,
        의사,
        노예,
        노예상,
        드러머,
        무법자,
        역병의사
    }

    /// <summary>
    /// Prefab loaded from Arrow/ + arrowName. It is instantiated only in Awake, to fill the pool.
    /// </summary>
    GameObject arrowImage;
    /// <summary>
    /// Skill arrow prefab. It is loaded only for 무법자 and instantiated only when isSplash is false.
    /// </summary>
    GameObject arrowImageS;
    /// <summary>
    /// Icon prefabs Icon0 to Icon12, one per effects index.
    /// </summary>
    GameObject[] iconImages = new GameObject[13];
    /// <summary>
    /// Badge prefabs M1 to M8, stored at indexes 1 to 8. Index 0 stays null, and the loops read
    /// only 1 to 8.
    /// </summary>
    GameObject[] iconMImages = new GameObject[9];
    /// <summary>
    /// Subtracted from attackCooldown whenever a shot resets attackDelay. The 드러머 synergy assigns
    /// it, so a cooldown of 120 with a reduce of 60 fires every 60 steps.
    /// </summary>
    public int attackCooldownReduce;

    /// <summary>
    /// Builds the child objects that FixedUpdate and SetIcon reach by position, then masks the
    /// damage fields. It needs arrowName, kind, isSplash and the inspector damages already set. It
    /// also relies on Weapon and Icons having no earlier children, so that pooled object n is child
    /// n.
    /// </summary>
    void Awake()
    {
        arrowImage = Resources.Load<GameObject>("Arrow/" + arrowName);
        // Only 무법자 has a second arrow prefab, loaded from the same name with an S in front.
        if (kind == Kind.무법자)
        {
            arrowImageS = Resources.Load<GameObject>("Arrow/S" + arrowName);
        }
        
        // Loads Icon0 to Icon12 in order, so iconImages[i] matches effects[i] and later becomes
        // Icons child i.
        for (int i = 0; i < 13; i++)
        {
            iconImages[i] = Resources.Load<GameObject>("Icon/Icon" + i.ToString());
        }
        // The loop starts at 1 so that the file number M1 to M8 equals the array index.
        for (int i = 1; i < 9; i++)
        {
            // Each badge prefab is loaded once here and instantiated thirteen times below, once
            // under each icon.
            iconMImages[i] = Resources.Load<GameObject>("Icon/M" + i.ToString());
        }

        // The pool size matches the point where arrowOrder wraps in FixedUpdate: ten for splash,
        // three otherwise.
        if (isSplash)
        {
            for (int k = 0; k < 10; k++)
            {
                // Each pooled arrow starts inactive under Weapon. FixedUpdate then activates the
                // next one by child index instead of instantiating a new arrow per shot.
                GameObject temp = Instantiate(arrowImage);
                temp.name = "Arrow";
                // The kind name becomes the arrow's sound key.
                temp.GetComponent<Arrow>().sound = kind.ToString();
                // Assigning transform.parent keeps the object's world position. FixedUpdate moves
                // the arrow anyway when it fires.
                temp.transform.parent = gameObject.transform.Find("Weapon");
                temp.SetActive(false);
            }
        }
        else
        {
            for (int k = 0; k < 3; k++)
            {
                GameObject temp = Instantiate(arrowImage);
                temp.name = "Arrow";
                temp.GetComponent<Arrow>().sound = kind.ToString();
                temp.transform.parent = gameObject.transform.Find("Weapon");
                temp.SetActive(false);

            }
            // This arrow is added after the three normal ones, so it becomes Weapon child 3, the
            // index the skill shot in FixedUpdate uses.
            if(kind == Kind.무법자)
            {
                GameObject temp = Instantiate(arrowImageS);
                temp.name = "Arrow";
                // The skill arrow takes the sound key "대장장이" rather than the 무법자 kind name.
                temp.GetComponent<Arrow>().sound = "대장장이";
                temp.transform.parent = gameObject.transform.Find("Weapon");
                temp.SetActive(false);
            }
        }

        // Each of the thirteen icons gets eight inactive badge children, M1 to M8, at child
        // indexes 0 to 7. SetIcon can then show a count n by activating child n-1.
        for (int i = 0; i < 13; i++)
        {
            // Icons are created in effects order, which is why SetIcon can find icon i with
            // GetChild(i).
            GameObject temp = Instantiate(iconImages[i]);
            temp.name = "icon";
            temp.transform.parent = gameObject.transform.Find("Icons");
            for (int j = 1; j < 9; j++)
            {
                GameObject temp2 = Instantiate(iconMImages[j]);
                temp2.name = "iconM";
                temp2.transform.parent = temp.transform;
                temp2.SetActive(false);
            }
            // Every icon and badge starts hidden; only SetIcon turns them on.
            temp.SetActive(false);
        }

        // From here on the fields hold value XOR lockKey. XOR undoes itself, so GetDamage returns
        // the inspector value: (d ^ k) ^ k = d. A read of the raw fields before this point, or a
        // second XOR, would give a different number.
        damage ^= PublicVariables.lockKey;
        bonusDamage ^= PublicVariables.lockKey;
        bonusBossDamage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// Runs once per physics step. It counts down the buff, fires if there is a target, the tower
    /// is powered and the cooldown has run out, then advances the timers. The buff is handled
    /// before firing, so a shot on the step the buff ends already uses a multiplier of 1.
    /// </summary>
    void FixedUpdate()
    {
        // Example: with buffs[0] = 2, the next step uses 1.25 and leaves the count at 1. On the
        // step after that the count reaches 0 and the multiplier returns to 1 before any shot that
        // step.
        if(buffs[0] > 0)
        {
            buffs[0]--;
            damageMulti = 1.25f;
            if(buffs[0] <= 0)
            {
                damageMulti = 1f;
            }
        }

        // Fires only when attackDelay is 0 or less. Unity's == null also treats a destroyed enemy
        // as null, so a destroyed target does not fire.
        if (target != null&&power&&attackDelay<=0)
        {
            // Facing is decided at firing time from the horizontal position alone; an equal x
            // counts as right.
            if(target.transform.position.x < gameObject.transform.position.x)
            {
                head = false;
            }
            else
            {
                head = true;
            }
            // In splash mode the single target only triggers the volley, and each live entry in
            // targets gets its own arrow in the same step.
            if (isSplash)
            {
                // Walks targets by index because entries can be removed during the loop.
                for(int  i =0;i<targets.Count;i++){
                    if (targets[i]== null)
                    {
                        // A destroyed enemy compares equal to null in Unity, so it is removed.
                        // Stepping i back rechecks the element that slid into position i.
                        targets.RemoveRange(i,1);
                        i--;
                    }
                    else
                    {
                        // Takes the next pooled arrow by child index, which needs at least ten
                        // children under Weapon. With more than ten targets, the index wraps
                        // within one volley and reassigns arrows already sent in it.
                        GameObject arrow = gameObject.transform.Find("Weapon").GetChild(arrowOrder).gameObject;
                        arrow.SetActive(true);
                        // Arrows start at the weapon image's position, moved one unit along z.
                        arrow.transform.position = gameObject.transform.Find("ImageP").Find("Image").Find("WeaponImage").position + new Vector3(0, 0, 1);
                        // Each damage is read unmasked, multiplied by damageMulti and truncated to
                        // int before it goes to the arrow.
                        arrow.GetComponent<Arrow>().SetDamage((int)(GetDamage()*damageMulti));
                        arrow.GetComponent<Arrow>().SetBonusDamage((int)(GetBonusDamage() * damageMulti));
                        arrow.GetComponent<Arrow>().SetBonusBossDamage((int)(GetBonusBossDamage() * damageMulti));
                        // Each arrow is aimed at its own list entry rather than at target.
                        arrow.GetComponent<Arrow>().target = targets[i];
                        // Only these two kinds set an effect; for any other kind the arrow's
                        // effect is left as it was.
                        switch (kind)
                        {
                            case Kind.역병의사:
                                arrow.GetComponent<Arrow>().effect = "중독";
                                break;
                            case Kind.의사:
                                arrow.GetComponent<Arrow>().effect = "슬로우";
                                break;
                        }
                        // Cycles 0 to 9, matching the ten splash arrows created in Awake.
                        if (arrowOrder < 9)
                        {
                            arrowOrder++;
                        }
                        else
                        {
                            arrowOrder = 0;
                        }
                    }
                }
            }
            else
            {
                // When the skill is ready it takes priority over the normal shot. It also resets
                // attackDelay below, just like a normal shot.
                if(kind == Kind.무법자&&skillDealy<=0)
                {
                    // Child 3 is the skill arrow Awake added after the three normal arrows.
                    GameObject arrow = gameObject.transform.Find("Weapon").GetChild(3).gameObject;
                    arrow.SetActive(true);
                    arrow.transform.position = gameObject.transform.Find("ImageP").Find("Image").Find("WeaponImage").position + new Vector3(0, 0, 1);
                    arrow.GetComponent<Arrow>().target = target;
                    // Random.Range with int arguments excludes the upper bound, so this is 0 or 1
                    // with equal odds. The damage is 777 or 77, set directly, without damageMulti
                    // or the bonus setters.
                    if (Random.Range(0, 2) == 1)
                    {
                        arrow.GetComponent<Arrow>().SetDamage(777);
                    }
                    else
                    {
                        arrow.GetComponent<Arrow>().SetDamage(77);
                    }
                    // The next skill shot comes 600 fixed steps later.
                    skillDealy = 600f;
                }
                else
                {
                    // Single-target shot from the three-arrow pool at the current arrowOrder.
                    GameObject arrow = gameObject.transform.Find("Weapon").GetChild(arrowOrder).gameObject;
                    arrow.SetActive(true);
                    arrow.transform.position = gameObject.transform.Find("ImageP").Find("Image").Find("WeaponImage").position + new Vector3(0, 0, 1);
                    arrow.GetComponent<Arrow>().SetDamage((int)(GetDamage() * damageMulti));
                    arrow.GetComponent<Arrow>().SetBonusDamage((int)(GetBonusDamage() * damageMulti));
                    arrow.GetComponent<Arrow>().SetBonusBossDamage((int)(GetBonusBossDamage() * damageMulti));
                    // Aimed at target, which OnTriggerStay2D keeps at the lowest-HP enemy in
                    // range.
                    arrow.GetComponent<Arrow>().target = target;

                    // Cycles 0, 1, 2 and never reaches 3, so normal shots never use the skill
                    // arrow.
                    if (arrowOrder < 2)
                {
                    arrowOrder++;
                }
                else
                {
                    arrowOrder = 0;
                }
                }
            }
            // The IsAttacking animator flag is only ever set to true in this class.
            gameObject.transform.Find("ImageP").GetComponent<Animator>().SetBool("IsAttacking", true);
            // Example: a cooldown of 60 with a 드러머 reduce of 30 gives 30 steps, or 0.6 s at the
            // default fixed timestep. If the reduce is equal to or larger than the cooldown, the
            // delay is 0 or less and the tower can fire on every step it has a target.
            attackDelay = attackCooldown - attackCooldownReduce;
        }
        // While the cooldown runs, the image keeps facing the direction chosen at the last shot.
        if(attackDelay > 0)
        {
            // Both halves of the cooldown set the same rotation for a given head value.
            if (attackDelay > (attackCooldown / 2))
            {
                if (!head)
                {
                    // Identity rotation when the target was to the left.
                    gameObject.transform.Find("ImageP").Find("Image").rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    // A 180-degree turn about Y mirrors the sprite when the target was at or to
                    // the right.
                    gameObject.transform.Find("ImageP").Find("Image").rotation = Quaternion.Euler(0, 180, 0);
                }
            }
            else
            {
                if (!head)
                {
                    gameObject.transform.Find("ImageP").Find("Image").rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    gameObject.transform.Find("ImageP").Find("Image").rotation = Quaternion.Euler(0, 180, 0);
                }

            }
            // Counts down to 0, at which point firing is allowed again.
            attackDelay--;
        }
        // Runs every step for every kind; only the 무법자 branches read it.
        skillDealy--;

    }
    /// <summary>
    /// Next pooled arrow index. Both pools share it, wrapping after 9 for splash and after 2
    /// otherwise.
    /// </summary>
    int arrowOrder = 0;

    /// <summary>
    /// Called every physics step for each overlapping collider, so with several enemies in range
    /// the choice is revisited continually. Colliders match only by the exact GameObject name
    /// "Enemy".
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.name == "Enemy" && power)
        {
            // With no current target, or a destroyed one that counts as null, the else branch
            // takes this enemy at once.
            if (target != null)
            {
                // Switches to the enemy with lower HP, so once every overlapping enemy has been
                // visited the target is the one with the least HP. A tie keeps the current target.
                if(collider.GetComponent<Enemy>().GetHp() < target.GetComponent<Enemy>().GetHp()){
                    target = collider.gameObject;
                }

                // Runs after the HP rule, so when the 무법자 skill is ready a boss overrides the
                // lower-HP choice.
                if(kind == Kind.무법자)
                {
                    if(skillDealy <= 0 && collider.GetComponent<Enemy>().isBoss)
                    {
                        target = collider.gameObject;
                    }
                }
            }
            else
            {
                target = collider.gameObject;
            }
        }


    }

    /// <summary>
    /// Adds to the splash list only when an enemy enters. An enemy that entered while power was
    /// false is not added later, although OnTriggerStay2D can still make it the single target.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name == "Enemy")
        {
            if (isSplash&&power)
            {
                targets.Add(collider.transform.gameObject);
            }
        }

    }

    /// <summary>
    /// Clears target when any Enemy exits, even one that was not the target. While others remain in
    /// range, OnTriggerStay2D picks a new target on the next step.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.name == "Enemy")
        {
            
                target = null;
            if (isSplash)
            {
                // Removes the leaving enemy from the splash list by reference.
                for(int i = 0; i < targets.Count; i++)
                {
                    if(targets[i]== collider.transform.gameObject)
                    {
                        targets.RemoveRange(i, 1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unmasks, adds and masks again. With mask k, a stored 10^k followed by AddDamage(5) gives
    /// 15^k, and GetDamage then returns 15. A negative amount lowers the damage.
    /// </summary>
    internal void AddDamage(int amount)
    {
        damage ^= PublicVariables.lockKey;
        damage = damage + amount;
        damage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// Returns the real damage; this only holds after Awake has masked the field.
    /// </summary>
    internal int GetDamage()
    {
        return damage ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// Same unmask, add and mask steps. GetSynergy calls it on this tower or on neighbours, with a
    /// negative amount for 노예.
    /// </summary>
    internal void AddBonusDamage(int amount)
    {
        bonusDamage ^= PublicVariables.lockKey;
        bonusDamage = bonusDamage + amount;
        bonusDamage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// Returns the real bonus damage, which can be negative because of the 노예 synergy.
    /// </summary>
    internal int GetBonusDamage()
    {
        return bonusDamage ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// Same unmask, add and mask steps for the boss bonus.
    /// </summary>
    internal void AddBonusBossDamage(int amount)
    {
        bonusBossDamage ^= PublicVariables.lockKey;
        bonusBossDamage = bonusBossDamage + amount;
        bonusBossDamage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// Returns the real boss bonus.
    /// </summary>
    internal int GetBonusBossDamage()
    {
        return bonusBossDamage ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// Shows an icon for every effects entry above zero, in index order, each with a badge for its
    /// count. The first three go in a row at y -0.6 and the rest in a row at y -0.215. It only
    /// activates objects; it never hides an icon or badge.
    /// </summary>
    internal void SetIcon()
    {
        // Position among the shown icons, not the effects index: with effects 0, 3 and 5 nonzero,
        // they get positions 0, 1 and 2.
        int index = 0;
        for(int i = 0; i < 13; i++)
        {
            if (effects[i] > 0)
            {
                // Fourth and later icons restart x at -0.4 and step by 0.4, so position 3 sits at
                // x -0.4 and position 4 at x 0.
                if(index > 2)
                {
                    // Icons child i is icon i because Awake created the icons in effects order.
                    GameObject temp1 = gameObject.transform.Find("Icons").GetChild(i).gameObject;
                    temp1.transform.position = gameObject.transform.position + new Vector3(-0.4f + 0.4f * (index-3), - 0.215f, 0);
                    temp1.SetActive(true);
                    // Badge child effects[i]-1, so a count of 2 shows the M2 badge at child 1.
                    // There is no badge child for counts above 8.
                    GameObject temp2 = temp1.transform.GetChild(effects[i] - 1).gameObject;
                    // The badge sits 0.1 to the right of its icon and 0.02 below it.
                    temp2.transform.position = gameObject.transform.position + new Vector3(-0.3f + 0.4f * (index - 3), -0.235f, 0);
                    temp2.SetActive(true);
                }
                else
                {
                    GameObject temp1 = gameObject.transform.Find("Icons").GetChild(i).gameObject;
                    // First row: positions 0, 1 and 2 at x -0.4, 0 and 0.4 relative to the tower.
                    temp1.transform.position = gameObject.transform.position + new Vector3(-0.4f + 0.4f * index, -0.6f, 0);
                    temp1.SetActive(true);
                    GameObject temp2 = temp1.transform.GetChild(effects[i] - 1).gameObject;
                    temp2.transform.position = gameObject.transform.position + new Vector3(-0.3f + 0.4f * index, -0.62f, 0);
                    temp2.SetActive(true);
                }
                // Counts only shown icons, so empty effects leave no gaps.
                index++;
           }
        }
    }
    /// <summary>
    /// Applies this tower's synergy for the current board, once per call. It reaches the board
    /// through the hierarchy: transform.parent.parent has one child per placed unit, each with a
    /// "Tower" child, and transform.parent.parent.parent holds the Slots grid and the Resource with
    /// slotsPerLine. For each direction it checks the exist flag on its own slot for the grid edge,
    /// checks that the neighbour slot is not empty, then finds the unit whose slot matches. Nothing
    /// here resets bonuses, effects or attackCooldownReduce, so each call adds onto the totals from
    /// earlier calls.
    /// </summary>
    internal void GetSynergy()
    {
        // Unpowered towers apply nothing, although a powered neighbour's call can still change
        // them.
        if (!power)
        {
            return;
        }
        // gameObject.GetComponent<Tower>() below returns the first Tower on this object, which is
        // this one when there is only one.
        switch (kind)
        {
            // 공주 checks only the slot below. A 광대 there gives this tower 2 * 2^(tier-1) bonus
            // damage from its own tier, for example 4 at tier 2, and its tier is stored in
            // questFactor[0].
            case Kind.공주:
                // existDown on this tower's own slot rules out the bottom row before slot +
                // slotsPerLine is used as an index.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        // Scans every placed unit for the one in the target slot. The break fires
                        // only on a 광대 match.
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.광대)
                                {
                                    AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[7]++;
                                    questFactor[0] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }

                            }
                        }
                    }
                }
                break;
            // 광대 gives bonuses rather than receiving them. Each occupied neighbour among the eight
            // gets 2^(tier-1) bonus damage, using this tower's tier, and one more effects[1],
            // whatever its kind. A tier 3 광대 with three neighbours adds 4 to each of them.
            case Kind.광대:
                // Below: slot + slotsPerLine, guarded by existDown.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                // The amount comes from this tower's tier, not the neighbour's.
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                // Stops at the first unit found in that slot.
                                break;
                            }
                        }
                    }
                }
                // Above: slot - slotsPerLine, guarded by existUp.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Left: slot - 1. existLeft keeps the first slot of a row from reading the last
                // slot of the row before it.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Right: slot + 1, guarded by existRight.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Upper right: slot - slotsPerLine + 1, which is slot 3 for slotsPerLine 5 and
                // slot 7.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Upper left: slot - slotsPerLine - 1, slot 1 in the same example.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Lower right: slot + slotsPerLine + 1, slot 13 in the example.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                // Lower left: slot + slotsPerLine - 1, slot 11 in the example.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[1]++;
                                break;
                            }
                        }
                    }
                }
                break;
            // 기사 checks all eight neighbours and gains 2^(tier-1) bonus damage for each
            // neighbouring 기사. A tier 2 기사 with three 기사 around it gets +6 and effects[11] of 3.
            // Each direction stores the neighbour's tier in its own questFactor slot.
            case Kind.기사:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    // Below writes questFactor[0]; above 1, left 2, right 3, upper
                                    // right 4, upper left 5, lower right 6 and lower left 7.
                                    questFactor[0] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }

                            }
                        }
                    }
                }
                // Above: slot - slotsPerLine, stored in questFactor[1].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[1] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Left neighbour, stored in questFactor[2].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[2] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Right neighbour, stored in questFactor[3].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[3] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Upper right, stored in questFactor[4].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[4] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Upper left, stored in questFactor[5].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[5] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Lower right, stored in questFactor[6].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[6] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Lower left, stored in questFactor[7].
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.기사)
                                {
                                    AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[11]++;
                                    questFactor[7] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }
                            }
                        }
                    }
                }
                break;
            // 귀족 gains 4 * 2^(tier-1) bonus damage, for example 8 at tier 2, only from a 노예
            // directly below. It stores that 노예's tier in questFactor[0].
            case Kind.귀족:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.노예)
                                {
                                    AddBonusDamage(4 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                    gameObject.GetComponent<Tower>().effects[4]++;
                                    questFactor[0] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                    break;
                                }

                            }
                        }
                    }
                }
                break;
            // 노예 loses 2 * 2^(tier-1) bonus damage when the slot above holds any unit, for example
            // -2 at tier 1, so bonusDamage can drop below zero.
            case Kind.노예:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                AddBonusDamage(-2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.GetComponent<Tower>().effects[9]++;
                                break;
                            }
                        }
                    }
                }
                break;
            // 노예상 gains 2^(tier-1) for each 노예 to its left or right, so at most twice per call.
            // The kind test sits in the same condition as the slot match.
            case Kind.노예상:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1 && gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.노예)
                            {
                                AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.GetComponent<Tower>().effects[10]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1 && gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.노예)
                            {
                                AddBonusDamage((int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.GetComponent<Tower>().effects[10]++;
                                break;
                            }
                        }
                    }
                }
                break;
            // 농부 gains 2 * 2^(tier-1) for each 상인 beside it. The left 상인's tier goes to
            // questFactor[0] and the right one's to questFactor[1].
            case Kind.농부:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1 && gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.상인)
                            {
                                AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.GetComponent<Tower>().effects[3]++;
                                questFactor[0] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1 && gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().kind == Kind.상인)
                            {
                                AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.GetComponent<Tower>().effects[3]++;
                                questFactor[1] = gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                                break;
                            }
                        }
                    }
                }
                break;
            // 대장장이 gives each occupied neighbour above, below, left and right 3 * 2^(tier-1) boss
            // bonus damage, for example 6 at tier 2, counted in that neighbour's effects[0].
            // Diagonals are not checked.
            case Kind.대장장이:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusBossDamage(3 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[0]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusBossDamage(3 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[0]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusBossDamage(3 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[0]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusBossDamage(3 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[0]++;
                                break;
                            }
                        }
                    }
                }
                break;
            // 상인 needs no neighbour; it calls SetSellGold(1) on the board's Resource.
            case Kind.상인:
                gameObject.transform.parent.parent.parent.GetComponent<Resource>().SetSellGold(1);
                break;
            // 신부 gives each occupied neighbour above, below, left and right 2 * 2^(tier-1) bonus
            // damage and one effects[5].
            case Kind.신부:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[5]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[5]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[5]++;
                                break;
                            }
                        }
                    }
                }
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1)
                            {
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().AddBonusDamage(2 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[5]++;
                                break;
                            }
                        }
                    }
                }
                break;
            // 왕자 needs no neighbour and always adds 6 * 2^(tier-1) boss bonus damage to itself,
            // for example 6 at tier 1.
            case Kind.왕자:
                AddBonusBossDamage(6 * (int)Mathf.Pow(2, (gameObject.GetComponent<Tower>().tier - 1)));
                gameObject.GetComponent<Tower>().effects[6]++;
                break;
            // 의사 calls SetClearGold(2) on the board's Resource.
            case Kind.의사:
                gameObject.transform.parent.parent.parent.GetComponent<Resource>().SetClearGold(2);
                break;
            // 드러머 sets, rather than adds, each occupied neighbour's attackCooldownReduce based on
            // that neighbour's base cooldown, in all eight directions. Several 드러머 around one
            // tower therefore give the same reduction as one, while effects[12] still counts each
            // of them. The 드러머's own tier is not used.
            case Kind.드러머:
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                // The effective cooldown becomes 120 to 60, 60 to 30, 30 to 20,
                                // and 20 to 15. Any other cooldown keeps its current reduce.
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                // Counted even when the cooldown matched none of the cases.
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Above: slot - slotsPerLine.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Left: slot - 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeft)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Right: slot + 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRight)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Upper right: slot - slotsPerLine + 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Upper left: slot - slotsPerLine - 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftUp)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot - gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Lower right: slot + slotsPerLine + 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existRightDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine + 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                // Lower left: slot + slotsPerLine - 1.
                if (gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot).GetComponent<Slot>().existLeftDown)
                {
                    if (!gameObject.transform.parent.parent.parent.Find("Slots").GetChild(gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1).GetComponent<Slot>().isEmpty)
                    {
                        for (int i = 0; i < gameObject.transform.parent.parent.childCount; i++)
                        {
                            if (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().slot == gameObject.GetComponent<Tower>().slot + gameObject.transform.parent.parent.parent.GetComponent<Resource>().slotsPerLine - 1)
                            {
                                switch (gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldown)
                                {
                                    case 120:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 60;
                                        break;
                                    case 60:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 30;
                                        break;
                                    case 30:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 10;
                                        break;
                                    case 20:
                                        gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 5;
                                        break;
                                }
                                gameObject.transform.parent.parent.GetChild(i).Find("Tower").GetComponent<Tower>().effects[12]++;
                                break;
                            }
                        }
                    }
                }
                break;
        }
    }
}
