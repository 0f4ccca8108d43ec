/*
 * Runs one tower-defense match as a single component. It spawns waves of enemies along a path,
 * lets the player hire, place, merge and sell units, buys and casts scroll items, tracks quests,
 * and handles game over, revive and victory. Game input comes from the self-restarting Touch
 * coroutine, which hands each completed tap to TouchEvent; a switch on the tapped collider's name
 * there drives the hire, fusion, placement, scroll and quest paths. Update separately serves the
 * dialog buttons, which must still respond while time is stopped. Gold, crystals, stage and the
 * two bonus amounts are stored XOR-masked with PublicVariables.lockKey and are changed only
 * through their Add, Set and Get helpers. Spawn chains waves by starting the next one after a
 * break that FixedUpdate counts down, and SetSynergy recomputes unit bonuses and quest progress
 * after hires, merges, sales and placements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// The component looks up child objects by name on each call (Menu, ScoreBoard, Sounds, Log, Path,
/// Monsters, Towers, Slots, Inventory, Inven, Quest, MapImage, TouchImage), so renaming any of them
/// in the scene breaks those lookups at run time.
/// </summary>
public class Resource : MonoBehaviour {
    /// <summary>
    /// When set, mouse clicks are processed in addition to touches, both for the dialog buttons in
    /// Update and for game input in Touch.
    /// </summary>
    public bool testMod;

    /// <summary>
    /// Object under the pointer when a press began; a release only counts as a tap when its raycast
    /// hits this same object.
    /// </summary>
    private GameObject target;

    /// <summary>
    /// Tower object currently highlighted through its Animator isSelect flag; in set mode this is
    /// the unit that a tap on an empty Slot moves onto the board.
    /// </summary>
    private GameObject selectOb;

    private float mousePositionX = 0f;
    private float mousePositionY = 0f;

    /// <summary>
    /// Bounds read by the camera-drag loop in Touch.
    /// </summary>
    public float minX = -2.3f;
    public float maxX = 2.3f;
    public float minY = -1.9f;
    public float maxY = 2.75f;

    /// <summary>
    /// Map number; it picks enemy prefabs under Enemy/Stage{gameStage}, names the scene that
    /// Restart reloads, and is written as progress on victory.
    /// </summary>
    public int gameStage = 1;
    /// <summary>
    /// Divisor that turns a slot number into a row for sprite sorting: with 6 per line, slot 13 is
    /// row 2, so the unit's image gets sorting order 5 + 2 = 7 and its grade tiles 6.
    /// </summary>
    public int slotsPerLine = 6;

    /// <summary>
    /// Stored as value ^ PublicVariables.lockKey; read them through GetGold and GetCrystal and
    /// change them only through AddGold and AddCrystal.
    /// </summary>
    private int gold;
    private int crystal;

    /// <summary>
    /// The SellButton, FusionButton and SetButton handlers clear the other two flags whenever they
    /// raise their own, so these three modes exclude each other.
    /// </summary>
    private bool sellMod;
    private bool fusionMod;
    private bool setMod = false;

    /// <summary>
    /// The two units picked in fusion mode; they must be distinct and share tier and kind before
    /// BuyTower(tier + 1) replaces them.
    /// </summary>
    private GameObject fusionTarget0 = null;
    private GameObject fusionTarget1 = null;

    /// <summary>
    /// Start values: startStage is masked into stage in Awake, startGold becomes the opening gold,
    /// and startBreak is the countdown in fixed steps before the first wave, 900 steps being about
    /// 15 seconds at the 0.016666 s step set in Start.
    /// </summary>
    public int startStage = 1;
    public int startGold = 20;
    public int startBreak = 900;

    /// <summary>
    /// Masked like gold. bonusClearGold is added to the base 10 gold paid after each wave;
    /// SetSynergy zeroes both before the units recompute their synergies.
    /// </summary>
    private int bonusSellGold;
    private int bonusClearGold;

    /// <summary>
    /// True while a unit info popup exists under MapImage with the name "Info"; that popup is
    /// destroyed before a new one opens.
    /// </summary>
    private bool menu = false;

    /// <summary>
    /// Set once the first wave starts, either by FixedUpdate when the countdown ends or by the Time
    /// button, so only one initial Spawn chain begins.
    /// </summary>
    private bool gameStart = false;
    /// <summary>
    /// Countdown in fixed steps: FixedUpdate lowers it by one per step, and the ScoreBoard Time
    /// label shows breakTime / 60 as whole seconds.
    /// </summary>
    private int breakTime = 0;

    /// <summary>
    /// Stage whose wave is the final one; after that wave Spawn hands over to CheckEnd instead of
    /// scheduling another wave.
    /// </summary>
    public int lastStage = 50;

    /// <summary>
    /// Current wave number, 1-based and masked; read it through GetStage and change it through
    /// AddStage.
    /// </summary>
    private int stage = 1;

    /// <summary>
    /// Per-wave tables indexed by stage - 1: how many main enemies a wave spawns and the
    /// scaled-time delay between them.
    /// </summary>
    public int[] roundMonsterCount = new int[20];
    public float[] roundMonsterDelay = new float[20];

    /// <summary>
    /// Open dialogs. Escape and CancelB close menus[0], and RestartButton only opens a dialog when
    /// the list is empty.
    /// </summary>
    private List<GameObject> menus = new List<GameObject>();

    /// <summary>
    /// Count of units per [tier - 1, (int)kind], rebuilt from scratch by SetSynergy; a collector
    /// quest needs columns 0 to 11 of one tier all above zero.
    /// </summary>
    private int[,] tierQuest = new int[4, 15];

    /// <summary>
    /// Completion flags for 3 tiers × 6 quests, indexed (tier - 1) * 6 + n, where n is 0 for the 공주
    /// quest, 1 for 귀족, 2 for selling a 노예, 3 for 농부, 4 for 기사 and 5 for the collector quest. The
    /// same index picks the Quest child that is switched on when the quest completes.
    /// </summary>
    private bool[] questComplete = new bool[18];

    /// <summary>
    /// quest tracks whether the Quest panel is on screen; sudden is true while a special quest
    /// popup is waiting for an answer, and it keeps Spawn from opening another.
    /// </summary>
    private bool quest;
    private bool sudden;

    /// <summary>
    /// Whether the Inven panel, which holds the scrolls, is raised on screen.
    /// </summary>
    private bool inven;

    /// <summary>
    /// Created only on Android in Start; on other platforms they stay null, which is why each use
    /// of them sits inside an Android check.
    /// </summary>
    public InterstitialAd interstitialAd;
    public RewardBasedVideoAd rewardAd;

    /// <summary>
    /// Set once the single revive has been used; the Android ResumeB handler then shows ResumeText
    /// instead of offering another rewarded ad.
    /// </summary>
    private bool isResume;

    /// <summary>
    /// Highest cleared map, loaded from the save file in Awake. It stays 0 when this map is not
    /// below the stored "Stage", and CheckEnd then saves on victory.
    /// </summary>
    private int saveStage;

    /// <summary>
    /// Index of the next TouchImage child to reuse for the tap effect, cycling 0 to 4.
    /// </summary>
    private int touchOrder;

    /// <summary>
    /// True from a press until the tap is consumed. A drag, or a handler that wants to keep its
    /// selection, clears it; otherwise TouchEvent ends by clearing the selection, set mode and the
    /// info popup.
    /// </summary>
    private bool currentTouch;

    /// <summary>
    /// Set on game over. Touch stops rescheduling itself while it is true, and ResumeGame clears it
    /// and restarts Touch.
    /// </summary>
    public bool pauseGame;

    /// <summary>
    /// mouseP is the press position used for the 35-pixel drag threshold; mouseCP is the previous
    /// pointer position used for per-frame drag deltas.
    /// </summary>
    private Vector3 mouseP = Vector3.zero;
    private Vector3 mouseCP = Vector3.zero;

    /// <summary>
    /// Loaded from the save file when "HiddenStage" is positive, and written back with the progress
    /// on victory.
    /// </summary>
    private int[] hidden = new int[20];

    /// <summary>
    /// Four stages, rolled in Start, at which Spawn offers a special quest.
    /// </summary>
    private int[] suddenQuest = new int[4];

    /// <summary>
    /// Five scroll storage cells. A destroyed scroll compares equal to null in Unity, so BuyMagic
    /// can refill its cell.
    /// </summary>
    private GameObject[] magics = new GameObject[5];

    /// <summary>
    /// Editor-only display setup, then the stage is masked and saved progress is read. Any
    /// exception while reading shows ErrorDialog and stops the game by zeroing timeScale and
    /// fixedDeltaTime.
    /// </summary>
    void Awake() {
        if(Application.platform == RuntimePlatform.WindowsEditor) {
            Application.targetFrameRate = 60;            
            Screen.SetResolution(720, 1280, true);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        // The stage is masked here in Awake, before Start or any coroutine can read it through
        // GetStage.
        stage = startStage ^ PublicVariables.lockKey;
        try {
            // The save file is only read when this map is below the stored "Stage"; otherwise
            // saveStage stays 0. Example: with 3 stored, playing map 2 loads saveStage, while
            // playing map 3 or 4 does not.
            if(gameStage < PlayerPrefs.GetInt("Stage", 0)) {
                saveStage = DataManager.BinaryDeserialize<Data0>(Application.persistentDataPath + "0da123512773").saveStage;
            }
            if(PlayerPrefs.GetInt("HiddenStage", 0) > 0) {
                hidden = DataManager.BinaryDeserialize<Data0>(Application.persistentDataPath + "0da123512773").saveHidden;
            }
        }
        catch {
            // Zeroing fixedDeltaTime as well as timeScale also stops FixedUpdate, so the break
            // countdown and the first wave never start behind the error dialog.
            Instantiate(Resources.Load("UI/ErrorDialog"));
            Time.timeScale = 0f;
            Time.fixedDeltaTime = 0f;
        }
    }

    /// <summary>
    /// Sets up ads on Android, restores normal time, rolls the special-quest stages, masks the
    /// opening currencies, then starts the timer label and the input loop.
    /// </summary>
    void Start() {
        if(Application.platform == RuntimePlatform.Android) {
            // The rewarded ad's OnAdRewarded event is wired to ResumeGame, so finishing the ad
            // revives the game; both ads begin loading here. OnDestroy removes the handler again.
            interstitialAd = new InterstitialAd("INTERSTITIAL_AD_UNIT_ID");
            AdRequest request = new AdRequest.Builder().Build();
            interstitialAd.LoadAd(request);
            rewardAd = RewardBasedVideoAd.Instance;
            rewardAd.OnAdRewarded += ResumeGame;
            AdRequest request1 = new AdRequest.Builder().Build();
            rewardAd.LoadAd(request1, "REWARDED_AD_UNIT_ID");
        }

        // Time.timeScale is global and survives scene loads, so it is reset here. A fixed step of
        // 0.016666 s gives about 60 FixedUpdate calls per second, which is the unit breakTime
        // counts in.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.016666f;

        // Integer Random.Range excludes its upper bound: the first quest stage is 5 to 20, and
        // each later one lies 10 to 19 stages after the one before. Example: 12, 25, 37, 48.
        suddenQuest[0] = UnityEngine.Random.Range(5, 21);
        suddenQuest[1] = UnityEngine.Random.Range(suddenQuest[0] + 10, suddenQuest[0] + 20);
        suddenQuest[2] = UnityEngine.Random.Range(suddenQuest[1] + 10, suddenQuest[1] + 20);
        suddenQuest[3] = UnityEngine.Random.Range(suddenQuest[2] + 10, suddenQuest[2] + 20);

        // Each value is stored XORed with PublicVariables.lockKey; crystals and both bonuses start
        // at a masked 0.
        gold = startGold ^ PublicVariables.lockKey;
        crystal = 0 ^ PublicVariables.lockKey;
        bonusClearGold = 0 ^ PublicVariables.lockKey;
        bonusSellGold = 0 ^ PublicVariables.lockKey;

        SetText();

        // breakTime is a plain fixed-step count and is not masked.
        breakTime = startBreak;

        // TimeCount and Touch each start a fresh copy of themselves, so one call is enough to keep
        // them running.
        StartCoroutine(TimeCount());

        // The log type picks the Log prefab; the tutorial lines use type 1 and the warning uses
        // type 0.
        MakeLog(1, "아래 메뉴에서 용병을 고용할 수 있습니다.");
        MakeLog(1, "용병을 선택하고 빈 공간에 배치하세요.");
        MakeLog(1, "화면 드래그로 화면을 이동할 수 있습니다.");
        MakeLog(0, "잠시 후 침공이 시작됩니다!");

        StartCoroutine(Touch());
    }

    /// <summary>
    /// Handles only the dialog buttons ResumeB, RestartB, MainB, CancelB and ExitB. Update keeps
    /// running while Time.timeScale is 0, so these buttons still work during game over, when the
    /// Touch coroutine has stopped.
    /// </summary>
    void Update() {
        if(testMod) {
            if(Input.GetMouseButtonDown(0)) {

                // A zero-length raycast from the pointer's world position returns the 2D collider
                // under the pointer.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f);

                if(hit.collider != null) {
                    target = hit.transform.gameObject;
                }
            }

            if(Input.GetMouseButtonUp(0)) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f);

                if(hit.collider != null) {
                    // A release counts as a click only if it hits the object that was under the
                    // press.
                    if(target == hit.transform.gameObject) {
                        switch(hit.collider.gameObject.name) {
                            case "ResumeB":
                                // In test mode a resume on the last stage only shows LastText;
                                // otherwise ResumeGame is called directly with a null sender and
                                // args, with no ad.
                                if(GetStage() == lastStage) {
                                    GameObject.Find("GameOver").transform.Find("LastText").gameObject.SetActive(true);
                                }
                                else {
                                    ResumeGame(null, null);
                                }
                                break;

                            case "RestartB":
                                // Time is restored before leaving because the dialog is shown with
                                // timeScale at 0. One of 15 loading prefabs (0 to 14) is picked at
                                // random and receives the target scene name, then this object is
                                // destroyed.
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = 0.016666f;
                                GameObject LoadingRS = Instantiate(Resources.Load("UI/Loading/Loading" + UnityEngine.Random.Range(0, 15))) as GameObject;
                                LoadingRS.GetComponent<Loading>().stage = "Stage" + gameStage;
                                Destroy(gameObject);
                                break;

                            case "MainB":
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = 0.016666f;
                                GameObject LoadingMR = Instantiate(Resources.Load("UI/Loading/Loading" + UnityEngine.Random.Range(0, 15))) as GameObject;
                                LoadingMR.GetComponent<Loading>().stage = "MainMenu";
                                Destroy(gameObject);
                                break;

                            case "CancelB":
                                // Closes the front dialog; the menus list is emptied from index 0.
                                Destroy(menus[0]);
                                menus.RemoveRange(0, 1);
                                gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                break;

                            case "ExitB":
                                gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                StartCoroutine(Exit());
                                break;
                        }
                    }
                }
            }
        }

        // The touch path mirrors the mouse path above, using only touch 0's Began and Ended
        // phases.
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Began) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero, 0f);

                if(hit.collider != null) {
                    target = hit.transform.gameObject;
                }
            }
            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero, 0f);

                if(hit.collider != null) {
                    if(target == hit.transform.gameObject) {
                        switch(hit.collider.gameObject.name) {
                            case "ResumeB":
                                if(Application.platform == RuntimePlatform.Android) {
                                    // On Android the first revive needs a rewarded ad. On the last
                                    // stage only LastText is shown; a loaded ad is shown, and its
                                    // reward event calls ResumeGame; otherwise a new load is
                                    // requested and AdText is shown so the player can try again.
                                    // On other platforms this touch handler does nothing for
                                    // ResumeB.
                                    if(!isResume) {
                                        if(GetStage() == lastStage) {
                                            GameObject.Find("GameOver").transform.Find("AdText").gameObject.SetActive(false);
                                            GameObject.Find("GameOver").transform.Find("ResumeText").gameObject.SetActive(false);
                                            GameObject.Find("GameOver").transform.Find("LastText").gameObject.SetActive(true);
                                        }
                                        else if(rewardAd.IsLoaded()) {
                                            rewardAd.Show();
                                        }
                                        else {
                                            AdRequest request1 = new AdRequest.Builder().Build();
                                            rewardAd.LoadAd(request1, "REWARDED_AD_UNIT_ID");
                                            GameObject.Find("GameOver").transform.Find("AdText").gameObject.SetActive(true);
                                            GameObject.Find("GameOver").transform.Find("ResumeText").gameObject.SetActive(false);
                                            GameObject.Find("GameOver").transform.Find("LastText").gameObject.SetActive(false);
                                        }
                                    }
                                    else {
                                        // After the revive has been used, only ResumeText is
                                        // shown.
                                        GameObject.Find("GameOver").transform.Find("AdText").gameObject.SetActive(false);
                                        GameObject.Find("GameOver").transform.Find("ResumeText").gameObject.SetActive(true);
                                        GameObject.Find("GameOver").transform.Find("LastText").gameObject.SetActive(false);
                                    }
                                }
                                break;

                            case "MainB":
                                if(Application.platform == RuntimePlatform.Android) {
                                    // On Android the interstitial is shown before loading the main
                                    // menu.
                                    interstitialAd.Show();
                                }
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = 0.016666f;
                                GameObject LoadingM = Instantiate(Resources.Load("UI/Loading/Loading" + UnityEngine.Random.Range(0, 15))) as GameObject;
                                LoadingM.GetComponent<Loading>().stage = "MainMenu";
                                Destroy(gameObject);
                                break;

                            case "RestartB":
                                Time.timeScale = 1f;
                                Time.fixedDeltaTime = 0.016666f;
                                GameObject LoadingR = Instantiate(Resources.Load("UI/Loading/Loading" + UnityEngine.Random.Range(0, 15))) as GameObject;
                                LoadingR.GetComponent<Loading>().stage = "Stage" + gameStage;
                                Destroy(gameObject);
                                break;

                            case "CancelB":
                                Destroy(menus[0]);
                                menus.RemoveRange(0, 1);
                                gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                break;

                            case "ExitB":
                                gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                StartCoroutine(Exit());
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles one frame of game input, then yields and starts a fresh copy of itself, so it acts
    /// like an Update loop that halts once pauseGame is set. It covers Escape, pointer press,
    /// camera drag and release; a release passes the collider under the pointer to TouchEvent.
    /// </summary>
    IEnumerator Touch() {
        // Escape closes the Quest panel if it is open; else it opens the exit dialog when no
        // dialog is open; else it closes the front dialog. The exit dialog's sound icon is set to
        // match PublicVariables.isMute.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
            if(quest) {
                gameObject.transform.Find("Quest").position = new Vector3(0f, -15f, -4.5f);
                quest = false;
            }
            else if(menus.Count < 1) {
                GameObject dialog = Instantiate(Resources.Load("UI/ExitDialog")) as GameObject;
                if(PublicVariables.isMute) {
                    dialog.transform.Find("Sound").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Image/sound_off");
                }
                else {
                    dialog.transform.Find("Sound").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Image/sound_on");
                }
                menus.Add(dialog);
            }
            else {
                Destroy(menus[0]);
                menus.RemoveRange(0, 1);
            }
        }

        if(testMod) {
            if(Input.GetMouseButtonDown(0)) {
                // The tap effect is placed on every press, before it is known whether the press
                // becomes a drag.
                ScreenTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition));

                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f);

                // Each press starts as a possible tap; a drag or a handler that keeps its
                // selection clears this flag.
                currentTouch = true;

                if(hit.collider != null) {
                    target = hit.transform.gameObject;
                }

                mouseP = Input.mousePosition;
                mouseCP = Input.mousePosition;
            }

            if(Input.GetMouseButton(0) && target != null) {
                // Dragging only starts when the press began on board objects (units, enemies,
                // slots, inventory or the path), so presses on buttons never scroll the view.
                if(target.name == "Weapon" || target.name == "Tower" || target.name == "Enemy" || target.name == "Slot" || target.name == "Inventory" || target.name == "Path") {
                    // A drag begins once the pointer has moved more than 35 pixels on either axis
                    // from the press point.
                    if(mouseP.x - Input.mousePosition.x > 35f || mouseP.x - Input.mousePosition.x < -35f || mouseP.y - Input.mousePosition.y > 35f || mouseP.y - Input.mousePosition.y < -35f) {
                        currentTouch = false;

                        // Moving mouseP.x far away keeps the threshold test true for the rest of
                        // this press, so small moves after the drag began still scroll.
                        mouseP.x = 10000f;

                        // Screen-pixel movement since the previous frame; it is divided by 100
                        // below to get world units, so a 50-pixel move shifts by 0.5.
                        Vector3 delta = mouseCP - Input.mousePosition;
                        mouseCP = Input.mousePosition;

                        for(int i = 0; i < 6; i++) {
                            if(transform.GetChild(i).position.x <= minX) {
                                if(transform.GetChild(i).position.x >= maxX - 1f) {
                                    if(transform.GetChild(i).position.y >= minY) {
                                        if(transform.GetChild(i).position.y <= maxY + 1f) {
                                            transform.GetChild(i).Translate(new Vector3(-delta.x / 100f, -delta.y / 100f, 0f), Space.World);
                                        }
                                    }
                                }
                            }
                            if(transform.GetChild(i).position.x >= minX) {
                                transform.GetChild(i).position = new Vector3(minX, transform.GetChild(i).position.y, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.x <= maxX) {
                                transform.GetChild(i).position = new Vector3(maxX, transform.GetChild(i).position.y, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.y >= maxY) {
                                transform.GetChild(i).position = new Vector3(transform.GetChild(i).position.x, maxY, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.y <= minY) {
                                transform.GetChild(i).position = new Vector3(transform.GetChild(i).position.x, minY, transform.GetChild(i).position.z);
                            }
                        }
                    }
                    else {
                        // Below the threshold the reference point follows the pointer, so the
                        // first drag step moves by only the last frame's delta and not by the
                        // whole 35 pixels.
                        mouseCP = Input.mousePosition;
                    }
                }
            }

            if(Input.GetMouseButtonUp(0)) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f);
                TouchEvent(hit);
            }
        }

        // Same handling for touch 0; Moved replaces the held mouse button and Ended replaces the
        // release.
        if(Input.touchCount > 0) {

            if(Input.GetTouch(0).phase == TouchPhase.Began) {
                ScreenTouch(Camera.main.ScreenToWorldPoint(Input.mousePosition));

                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero, 0f);

                currentTouch = true;

                if(hit.collider != null) {
                    target = hit.transform.gameObject;
                }

                mouseP = Input.GetTouch(0).position;
                mouseCP = Input.GetTouch(0).position;
            }

            if(Input.GetTouch(0).phase == TouchPhase.Moved && target != null) {
                if(target.name == "Weapon" || target.name == "Tower" || target.name == "Enemy" || target.name == "Slot" || target.name == "Inventory" || target.name == "Path") {
                    if(mouseP.x - Input.GetTouch(0).position.x > 35f || mouseP.x - Input.GetTouch(0).position.x < -35f || mouseP.y - Input.GetTouch(0).position.y > 35f || mouseP.y - Input.GetTouch(0).position.y < -35f) {
                        currentTouch = false;

                        mouseP.x = 10000f;
                        // Cast to Vector3 because Touch.position is a Vector2.
                        Vector3 delta = mouseCP - (Vector3)Input.GetTouch(0).position;

                        mouseCP = Input.GetTouch(0).position;

                        for(int i = 0; i < 6; i++) {
                            if(transform.GetChild(i).position.x <= minX) {
                                if(transform.GetChild(i).position.x >= maxX - 1f) {
                                    if(transform.GetChild(i).position.y >= minY) {
                                        if(transform.GetChild(i).position.y <= maxY + 1f) {
                                            transform.GetChild(i).Translate(new Vector3(-delta.x / 100f, -delta.y / 100f, 0f), Space.World);
                                        }
                                    }
                                }
                            }
                            if(transform.GetChild(i).position.x >= minX) {
                                transform.GetChild(i).position = new Vector3(minX, transform.GetChild(i).position.y, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.x <= maxX) {
                                transform.GetChild(i).position = new Vector3(maxX, transform.GetChild(i).position.y, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.y >= maxY) {
                                transform.GetChild(i).position = new Vector3(transform.GetChild(i).position.x, maxY, transform.GetChild(i).position.z);
                            }
                            if(transform.GetChild(i).position.y <= minY) {
                                transform.GetChild(i).position = new Vector3(transform.GetChild(i).position.x, minY, transform.GetChild(i).position.z);
                            }
                        }
                    }
                    else {
                        mouseCP = Input.GetTouch(0).position;
                    }
                }
            }

            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero, 0f);
                TouchEvent(hit);
            }
        }

        // One pass per frame. The next pass is started only while the game is not paused, so after
        // game over input handling stops until ResumeGame restarts it.
        yield return null;

        if(!pauseGame) {
            StartCoroutine(Touch());
        }        
    }

    /// <summary>
    /// Counts breakTime down by one per fixed step. When it reaches 0 before the first wave, it
    /// starts the Spawn chain once; later waves are started by Spawn itself or by the Time button.
    /// </summary>
    void FixedUpdate() {
        if(breakTime > 0) {
            breakTime--;
        }
        else {
            // gameStart makes this block run only once, even though breakTime stays at 0 on later
            // steps.
            if(!gameStart) {
                gameStart = true;

                MakeLog(0, "적들이 몰려옵니다! 마을을 지키세요.");

                StartCoroutine(Spawn());
            }
        }
    }

    /// <summary>
    /// Creates a random unit of the given tier in the first empty one of the four Inventory slots.
    /// Tier 1 is a purchase costing 10 gold; a higher tier is a fusion result that consumes
    /// fusionTarget0 and fusionTarget1, which the caller must have set. With no free slot it only
    /// logs and plays the fail sound.
    /// </summary>
    void BuyTower(int tier) {
        // Slot numbers of 100 and above refer to Inventory child slot - 100, and numbers below 100
        // index Slots on the board. Freeing the targets' inventory slots before the search lets
        // two inventory units merge when all four slots are full: targets in 100 and 102 free
        // children 0 and 2, and the result takes child 0.
        if(tier > 1) {
            if(fusionTarget0.GetComponent<Tower>().slot >= 100) {
                transform.Find("Inventory").GetChild(fusionTarget0.GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
            }
            if(fusionTarget1.GetComponent<Tower>().slot >= 100) {
                transform.Find("Inventory").GetChild(fusionTarget1.GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
            }
        }

        // The first empty inventory slot in index order receives the new unit.
        for(int i = 0; i < 4; i++) {
            if(transform.Find("Inventory").GetChild(i).GetComponent<Slot>().isEmpty) {
                if(tier > 1) {
                    // Board slots of the targets are freed only after a free inventory slot has
                    // been found.
                    if(fusionTarget0.GetComponent<Tower>().slot < 100) {
                        transform.Find("Slots").GetChild(fusionTarget0.GetComponent<Tower>().slot).GetComponent<Slot>().isEmpty = true;
                    }
                    if(fusionTarget1.GetComponent<Tower>().slot < 100) {
                        transform.Find("Slots").GetChild(fusionTarget1.GetComponent<Tower>().slot).GetComponent<Slot>().isEmpty = true;
                    }
                    fusionTarget0.GetComponent<Tower>().power = false;
                    fusionTarget1.GetComponent<Tower>().power = false;
                    // Each target's parent is its Unit root under Towers; Destroy removes it at
                    // the end of the frame.
                    Destroy(fusionTarget0.transform.parent.gameObject);
                    Destroy(fusionTarget1.transform.parent.gameObject);
                }

                GameObject tempTower = null;
                transform.Find("Inventory").GetChild(i).GetComponent<Slot>().isEmpty = false;
                // Tiers 1 to 3 have prefabs T{tier}_Tower0 to 11 and tier 4 has 0 to 14; the
                // prefab, and with it the unit's kind, is picked at random.
                if(tier != 4) {
                    tempTower = Instantiate(Resources.Load("Tower/T" + tier + "_Tower" + UnityEngine.Random.Range(0, 12)), Vector3.zero, Quaternion.identity) as GameObject;
                }
                else {
                    tempTower = Instantiate(Resources.Load("Tower/T" + tier + "_Tower" + UnityEngine.Random.Range(0, 15)), Vector3.zero, Quaternion.identity) as GameObject;
                }
                tempTower.name = "Unit";
                // Subtracting (0, -0.2, -1) places the unit 0.2 above the slot and 1 unit further
                // along z.
                tempTower.transform.Find("Tower").position = transform.Find("Inventory").GetChild(i).position - new Vector3(0f, -0.2f, -1f);
                tempTower.transform.parent = transform.Find("Towers");
                // The unit stores the slot's number so that selling, fusion and placement can
                // later free the right slot.
                tempTower.transform.Find("Tower").GetComponent<Tower>().slot = transform.Find("Inventory").GetChild(i).GetComponent<Slot>().slot;
                // Images sort at 5 + row and grade tiles at 4 + row, where row is value /
                // slotsPerLine, so units in higher-numbered rows draw over those in earlier rows.
                tempTower.transform.Find("Tower").Find("ImageP").Find("Image").GetComponent<SpriteRenderer>().sortingOrder = 5 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                tempTower.transform.Find("Tower").Find("ImageP").Find("Image").Find("WeaponImage").GetComponent<SpriteRenderer>().sortingOrder = 5 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                tempTower.transform.Find("Tower").Find("GradeTile").GetComponent<SpriteRenderer>().sortingOrder = 4 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                tempTower.transform.Find("Tower").Find("GradeTile (1)").GetComponent<SpriteRenderer>().sortingOrder = 4 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                // Only a tier-1 hire charges gold; a fusion result costs nothing here.
                if(tier == 1) {
                    AddGold(-10);
                    transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                    MakeLog(3, "영웅 고용 : " + tempTower.transform.Find("Tower").GetComponent<Tower>().tier + "티어 " + tempTower.transform.Find("Tower").GetComponent<Tower>().kind);
                }
                else {
                    transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                    MakeLog(3, "승급 성공 : " + tempTower.transform.Find("Tower").GetComponent<Tower>().tier + "티어 " + tempTower.transform.Find("Tower").GetComponent<Tower>().kind);
                }
                // The roster changed, so the labels and all synergies are refreshed.
                SetText();
                SetSynergy();
                return;
            }
        }

        MakeLog(3, "빈 대기 슬롯이 없습니다!");
        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Recomputes every unit's bonuses from scratch: it clears the bonus fields, hides all status
    /// icons, lets each unit compute its synergy, then redraws the icons, so every GetSynergy call
    /// finishes before any SetIcon call. It then rebuilds tierQuest and awards each newly met quest
    /// once, paying crystals through AddCrystal.
    /// </summary>
    void SetSynergy() {
        // Rebuilt fully on each call so that sold or merged units stop counting.
        tierQuest = new int[4, 15];

        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            // The damage bonuses are written as masked zeros (0 ^ lockKey), the same scheme this
            // class uses for its currencies; effects, questFactor and the cooldown reduction get
            // fresh zeroed values.
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().bonusDamage = 0 ^ PublicVariables.lockKey;
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().bonusBossDamage = 0 ^ PublicVariables.lockKey;
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().effects = new int[13];
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor = new int[10];
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().attackCooldownReduce = 0;
            // The clear-gold and sell-gold bonuses are reset here, before the GetSynergy pass
            // below.
            SetClearGold(0);
            SetSellGold(0);
        }

        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            // Hides every icon group and its children; SetIcon below switches back on the ones
            // that apply.
            for(int j = 0; j < transform.Find("Towers").GetChild(i).Find("Tower").Find("Icons").childCount; j++) {
                for(int k = 0; k < transform.Find("Towers").GetChild(i).Find("Tower").Find("Icons").GetChild(j).childCount; k++) {
                    transform.Find("Towers").GetChild(i).Find("Tower").Find("Icons").GetChild(j).GetChild(k).gameObject.SetActive(false);
                }
                transform.Find("Towers").GetChild(i).Find("Tower").Find("Icons").GetChild(j).gameObject.SetActive(false);
            }
        }

        // All units compute their synergy before any icon is drawn in the next loop.
        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().GetSynergy();
        }

        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().SetIcon();
        }

        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            // tier - 1 and (int)kind index the table, so tier must be 1 to 4 and (int)kind below
            // 15.
            tierQuest[(int)(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier - 1), (int)transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind]++;
        }

        // The per-unit quest checks read questFactor as filled by GetSynergy above. Each quest
        // index is (tier - 1) * 6 + n, and the tier < 4 test limits them to tiers 1 to 3.
        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind == Tower.Kind.농부) {
                int tier = transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                // The 농부 quest needs questFactor[0] and [1] both equal to the unit's tier. Example
                // at tier 2: index 9 and a reward of 5 + 5 × 2 = 15 crystals.
                if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[0] == tier && transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[1] == tier && tier < 4 && !questComplete[(tier - 1) * 6 + 3]) {
                    questComplete[(tier - 1) * 6 + 3] = true;
                    AddCrystal(5 + 5 * tier);
                    MakeLog(2, "'T" + tier + " 상인들과 농부' 완료! 크리스탈+" + (5 + 5 * tier));
                    transform.Find("Quest").GetChild((tier - 1) * 6 + 3).gameObject.SetActive(true);
                }
            }
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind == Tower.Kind.귀족) {
                int tier = transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                // The 귀족 quest needs questFactor[0] equal to the tier; its index is (tier - 1) * 6
                // + 1 and it pays 5 × tier crystals.
                if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[0] == tier && tier < 4 && !questComplete[(tier - 1) * 6 + 1]) {
                    questComplete[(tier - 1) * 6 + 1] = true;
                    AddCrystal(5 * tier);
                    MakeLog(2, "'T" + tier + " 귀족과 노예' 완료! 크리스탈+" + (5 * tier));
                    transform.Find("Quest").GetChild((tier - 1) * 6 + 1).gameObject.SetActive(true);
                }
            }
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind == Tower.Kind.공주) {
                int tier = transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                // The 공주 quest uses index (tier - 1) * 6 and pays 5 × tier crystals.
                if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[0] == tier && tier < 4 && !questComplete[(tier - 1) * 6]) {
                    questComplete[(tier - 1) * 6] = true;
                    AddCrystal(5 * tier);
                    MakeLog(2, "'T" + tier + " 공주와 광대' 완료! 크리스탈+" + (5 * tier));
                    transform.Find("Quest").GetChild((tier - 1) * 6).gameObject.SetActive(true);
                }
            }
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind == Tower.Kind.기사) {
                int tier = transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier;
                // The 기사 quest is met when any of questFactor[0] to [7] equals the tier; its index
                // is (tier - 1) * 6 + 4 and it pays 5 × tier crystals.
                if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[0] == tier || transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[1] == tier ||
                    transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[2] == tier || transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[3] == tier ||
                    transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[4] == tier || transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[5] == tier ||
                    transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[6] == tier || transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().questFactor[7] == tier) {
                    if(tier < 4 && !questComplete[(tier - 1) * 6 + 4]) {
                        questComplete[(tier - 1) * 6 + 4] = true;
                        AddCrystal(5 * tier);
                        MakeLog(2, "'T" + tier + " 쌍둥이 기사' 완료! 크리스탈+" + (5 * tier));
                        transform.Find("Quest").GetChild((tier - 1) * 6 + 4).gameObject.SetActive(true);
                    }
                }
            }
        }

        // Collector quests need every kind 0 to 11 present at one tier: tier 1 gives index 5 and
        // 20 crystals, tier 2 index 11 and 25, tier 3 index 17 and 50. Kinds 12 to 14 are not
        // required.
        if(!questComplete[5] && tierQuest[0, 0] > 0 && tierQuest[0, 1] > 0 && tierQuest[0, 2] > 0 && tierQuest[0, 3] > 0 && tierQuest[0, 4] > 0 && tierQuest[0, 5] > 0
            && tierQuest[0, 6] > 0 && tierQuest[0, 7] > 0 && tierQuest[0, 8] > 0 && tierQuest[0, 9] > 0 && tierQuest[0, 10] > 0 && tierQuest[0, 11] > 0) {

            questComplete[5] = true;
            AddCrystal(20);
            MakeLog(2, "'1티어 콜렉터' 완료! 크리스탈+20");
            transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
            transform.Find("Quest").GetChild(5).gameObject.SetActive(true);
        }

        if(!questComplete[11] && tierQuest[1, 0] > 0 && tierQuest[1, 1] > 0 && tierQuest[1, 2] > 0 && tierQuest[1, 3] > 0 && tierQuest[1, 4] > 0 && tierQuest[1, 5] > 0
            && tierQuest[1, 6] > 0 && tierQuest[1, 7] > 0 && tierQuest[1, 8] > 0 && tierQuest[1, 9] > 0 && tierQuest[1, 10] > 0 && tierQuest[1, 11] > 0) {

            questComplete[11] = true;
            AddCrystal(25);
            MakeLog(2, "'2티어 콜렉터' 완료! 크리스탈+25");
            transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
            transform.Find("Quest").GetChild(11).gameObject.SetActive(true);
        }

        if(!questComplete[17] && tierQuest[2, 0] > 0 && tierQuest[2, 1] > 0 && tierQuest[2, 2] > 0 && tierQuest[2, 3] > 0 && tierQuest[2, 4] > 0 && tierQuest[2, 5] > 0
            && tierQuest[2, 6] > 0 && tierQuest[2, 7] > 0 && tierQuest[2, 8] > 0 && tierQuest[2, 9] > 0 && tierQuest[2, 10] > 0 && tierQuest[2, 11] > 0) {

            questComplete[17] = true;
            AddCrystal(50);
            MakeLog(2, "'3티어 콜렉터' 완료! 크리스탈+50");
            transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
            transform.Find("Quest").GetChild(17).gameObject.SetActive(true);
        }
        SetText();
    }

    /// <summary>
    /// Writes gold, crystals, the number of living enemies and the stage to their TextMesh labels;
    /// a stage of 0 is shown as 1.
    /// </summary>
    internal void SetText() {
        transform.Find("Menu").Find("GoldText").GetComponent<TextMesh>().text = GetGold() + "";
        transform.Find("Menu").Find("CrystalText").GetComponent<TextMesh>().text = GetCrystal().ToString();
        transform.Find("ScoreBoard").Find("EnemyCount").GetComponent<TextMesh>().text = transform.Find("Monsters").childCount.ToString();
        if(GetStage() == 0) {
            transform.Find("ScoreBoard").Find("Stage").GetComponent<TextMesh>().text = "1";
        }
        else {
            transform.Find("ScoreBoard").Find("Stage").GetComponent<TextMesh>().text = "" + GetStage();
        }
    }

    /// <summary>
    /// Same as SetText after a real-time delay, which also elapses while timeScale is 0. ResumeGame
    /// uses it after destroying enemies, because Destroy only removes them at the end of the frame
    /// and an immediate count would still include them.
    /// </summary>
    internal IEnumerator SetText(float delay) {
        yield return new WaitForSecondsRealtime(delay);

        transform.Find("Menu").Find("GoldText").GetComponent<TextMesh>().text = GetGold() + "";
        transform.Find("Menu").Find("CrystalText").GetComponent<TextMesh>().text = GetCrystal().ToString();
        transform.Find("ScoreBoard").Find("EnemyCount").GetComponent<TextMesh>().text = transform.Find("Monsters").childCount.ToString();
        if(GetStage() == 0) {
            transform.Find("ScoreBoard").Find("Stage").GetComponent<TextMesh>().text = "1";
        }
        else {
            transform.Find("ScoreBoard").Find("Stage").GetComponent<TextMesh>().text = "" + GetStage();
        }
    }

    /// <summary>
    /// Runs one wave: it may offer a special quest, then spawns the main enemy group and any extra
    /// groups the wave's enemy lists, then either hands over to CheckEnd on the last stage or pays
    /// the clear reward, waits the break and starts the next wave. After each spawn it checks the
    /// enemy count for the warning and the game-over limit.
    /// </summary>
    IEnumerator Spawn() {
        GameObject monster;
        bool caution = false;
        int[] anotherMonster = new int[0];
        float[] anotherMonsterDelay = new float[0];

        // Stage at the start of the wave. After the break the next wave only starts if the stage
        // is unchanged, so a wave already started by the Time button is not followed by a second
        // advance.
        int saveStage = GetStage();

        // A quest is only offered when none is pending. Hard quests start above three fifths of
        // lastStage: with 50, stages 1 to 30 get easy ones and 31 onward hard ones.
        if(!sudden) {
            if(GetStage() == suddenQuest[0] || GetStage() == suddenQuest[1] || GetStage() == suddenQuest[2] || GetStage() == suddenQuest[3]) {
                if(GetStage() <= (lastStage * 3 / 5)) {
                    SpawnQuest(false);
                }
                else {
                    SpawnQuest(true);
                }
            }
        }

        // Enemy prefabs live at Enemy/Stage{gameStage}/Level{stage}; extra groups use
        // Level{stage}_{i}.
        GameObject monsterImage = Resources.Load<GameObject>("Enemy/Stage" + gameStage + "/Level" + GetStage());

        // roundMonsterCount and roundMonsterDelay are indexed by stage - 1, so they need an entry
        // for each stage up to lastStage.
        for(int i = 0; i < roundMonsterCount[GetStage() - 1]; i++) {
            monster = Instantiate(monsterImage, transform.Find("Path").GetChild(0).position, Quaternion.identity);
            monster.transform.parent = GameObject.Find("Monsters").transform;
            monster.name = "Enemy";
            monster.transform.GetComponent<Enemy>().level = GetStage();
            monster.transform.GetComponent<Enemy>().gameStage = gameStage;
            SetText();
            // The extra-group tables are taken from the spawned enemy; all enemies in this loop
            // come from the same prefab.
            anotherMonster = monster.GetComponent<Enemy>().anotherMonster;
            anotherMonsterDelay = monster.GetComponent<Enemy>().anotherMonsterDelay;
            if(monster.GetComponent<Enemy>().isBoss) {
                MakeLog(4, "적들의 지휘관이 나타났다!");
            }
            // The warning is logged once per wave, when more than 29 enemies are alive.
            if(transform.Find("Monsters").childCount > 29 && !caution) {
                caution = true;
                MakeLog(0, "적이 너무 많습니다!");
            }
            // The 40th living enemy ends the game: time and physics stop, pauseGame halts Touch,
            // and the dialog is named "GameOver" so the dialog handlers and ResumeGame can find
            // it. On Android a rewarded ad is requested if none is loaded, for the resume offer,
            // and the interstitial is shown.
            if(transform.Find("Monsters").childCount > 39) {
                Time.timeScale = 0f;
                Time.fixedDeltaTime = 0f;
                pauseGame = true;

                GameObject gameOver = Instantiate(Resources.Load("UI/GameOverDialog")) as GameObject;
                gameOver.name = "GameOver";

                if(Application.platform == RuntimePlatform.Android) {
                    if(!rewardAd.IsLoaded()) {
                        AdRequest request1 = new AdRequest.Builder().Build();
                        rewardAd.LoadAd(request1, "REWARDED_AD_UNIT_ID");
                    }
                    interstitialAd.Show();
                }
            }

            // The delay uses scaled time, so after game over this coroutine stalls here and spawns
            // nothing more until time resumes.
            yield return new WaitForSeconds(roundMonsterDelay[GetStage() - 1]);
        }

        // Extra group i spawns anotherMonster[i] enemies, spaced anotherMonsterDelay[i] seconds
        // apart.
        if(anotherMonster.Length > 0) {
            for(int i = 0; i < anotherMonster.Length; i++) {
                monsterImage = Resources.Load<GameObject>("Enemy/Stage" + gameStage + "/Level" + GetStage() + "_" + i);
                for(int j = 0; j < anotherMonster[i]; j++) {
                    monster = Instantiate(monsterImage, transform.Find("Path").GetChild(0).position, Quaternion.identity);
                    monster.transform.parent = GameObject.Find("Monsters").transform;
                    monster.name = "Enemy";
                    monster.transform.GetComponent<Enemy>().level = GetStage();
                    monster.transform.GetComponent<Enemy>().gameStage = gameStage;
                    SetText();
                    if(monster.GetComponent<Enemy>().isBoss) {
                        MakeLog(4, "적들의 지휘관이 나타났다!");
                    }
                    if(transform.Find("Monsters").childCount > 29 && !caution) {
                        caution = true;
                        MakeLog(0, "적이 너무 많습니다!");
                    }
                    if(transform.Find("Monsters").childCount > 39) {
                        Time.timeScale = 0f;
                        Time.fixedDeltaTime = 0f;
                        pauseGame = true;

                        GameObject gameOver = Instantiate(Resources.Load("UI/GameOverDialog")) as GameObject;
                        gameOver.name = "GameOver";

                        if(Application.platform == RuntimePlatform.Android) {
                            if(!rewardAd.IsLoaded()) {
                                AdRequest request1 = new AdRequest.Builder().Build();
                                rewardAd.LoadAd(request1, "REWARDED_AD_UNIT_ID");
                            }
                            interstitialAd.Show();
                        }
                    }
                    yield return new WaitForSeconds(anotherMonsterDelay[i]);
                }
            }
        }

        // 600 fixed steps, about 10 seconds of break shown on the timer.
        breakTime = 600;

        // On the last stage there is no reward or break; CheckEnd polls until the board is clear.
        if(GetStage() == lastStage) {
            breakTime = 0;
            StartCoroutine(CheckEnd());
            yield break;
        }

        // The clear reward is 10 gold plus the synergy bonus, for example 10 + 3 = 13.
        AddGold(10 + GetClearGold());
        SetText();
        MakeLog(1, (GetStage()) + "레벨 완료! 다음 공격을 대비하세요.");
        MakeLog(1, "레벨 완료 보상 : 골드 + " + (10 + GetClearGold()));

        // Integer division: 600 / 60 waits 10 seconds, while FixedUpdate counts the shown timer
        // down at the same pace.
        yield return new WaitForSeconds(breakTime / 60);

        // If the Time button already started the next wave, the stage has moved on and this chain
        // ends here.
        if(GetStage() == saveStage) {
            breakTime = 0;
            AddStage(1);

            MakeLog(0, "침공 시작!");

            StartCoroutine(Spawn());
        }
    }

    /// <summary>
    /// Refreshes the break timer label about three times per second by starting a fresh copy of
    /// itself; breakTime / 60 truncates, so 599 steps shows 9.
    /// </summary>
    IEnumerator TimeCount() {
        transform.Find("ScoreBoard").Find("Time").GetComponent<TextMesh>().text = (breakTime / 60) + "";
        yield return new WaitForSeconds(0.33f);
        StartCoroutine(TimeCount());
    }

    /// <summary>
    /// Adds a line from prefab UI/Log{type} (types 0 to 4 are used), keeps at most four lines by
    /// destroying the oldest, and moves every line up by 0.6, so the newest one ends at y -5.0.
    /// </summary>
    internal void MakeLog(int type, string text) {
        GameObject log = Instantiate(Resources.Load("UI/Log" + type), new Vector3(0f, -5.6f, 0f), Quaternion.identity) as GameObject;

        log.transform.Find("Text").GetComponent<TextMesh>().text = text;

        log.transform.parent = transform.Find("Log");

        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop; with five children only child 0 is destroyed.
        if(transform.Find("Log").childCount > 4) {
            for(int i = 0; i < transform.Find("Log").childCount - 4; i++) {
                Destroy(transform.Find("Log").GetChild(i).gameObject);
            }
        }

        for(int i = 0; i < transform.Find("Log").childCount; i++) {
            transform.Find("Log").GetChild(i).position = transform.Find("Log").GetChild(i).position + new Vector3(0f, 0.6f, 0f);
        }
    }

    /// <summary>
    /// Same as MakeLog after waiting the delay in scaled time.
    /// </summary>
    internal IEnumerator MakeLog(int type, string text, float delay) {
        yield return new WaitForSeconds(delay);

        GameObject log = Instantiate(Resources.Load("UI/Log" + type), new Vector3(0f, -5.6f, 0f), Quaternion.identity) as GameObject;

        log.transform.Find("Text").GetComponent<TextMesh>().text = text;

        log.transform.parent = transform.Find("Log");

        if(transform.Find("Log").childCount > 4) {
            for(int i = 0; i < transform.Find("Log").childCount - 4; i++) {
                Destroy(transform.Find("Log").GetChild(i).gameObject);
            }
        }

        for(int i = 0; i < transform.Find("Log").childCount; i++) {
            transform.Find("Log").GetChild(i).position = transform.Find("Log").GetChild(i).position + new Vector3(0f, 0.6f, 0f);
        }
    }

    /// <summary>
    /// Puts a random scroll (kind 0 to 11, prefab Icon/Magic/Magic{kind}) into the first empty one
    /// of the five Inven cells and charges 3 crystals; the caller checks the balance first. The
    /// scroll is named "Magic" so that a tap on it reaches TouchEvent's Magic case, which passes
    /// the prefab's Slot.slot to Magic as the scroll id.
    /// </summary>
    void BuyMagic() {
        for(int i = 0; i < magics.Length; i++) {
            if(magics[i] == null) {
                int kind = UnityEngine.Random.Range(0, 12);
                magics[i] = Instantiate(Resources.Load("Icon/Magic/Magic" + kind)) as GameObject;
                // Placed 3 units nearer on z than its cell and parented to Inven, so it moves with
                // the panel.
                magics[i].transform.position = transform.Find("Inven").GetChild(i).position + new Vector3(0f, 0f, -3f);
                magics[i].transform.parent = transform.Find("Inven");
                magics[i].name = "Magic";
                AddCrystal(-3);
                switch(kind) {
                    case 0:
                        MakeLog(3, "보관함 추가 : 스크롤-무작위 공격 l");
                        break;
                    case 1:
                        MakeLog(3, "보관함 추가 : 스크롤-무작위 공격 ll");
                        break;
                    case 2:
                        MakeLog(3, "보관함 추가 : 스크롤-중독 l");
                        break;
                    case 3:
                        MakeLog(3, "보관함 추가 : 스크롤-중독 ll");
                        break;
                    case 4:
                        MakeLog(3, "보관함 추가 : 스크롤-슬로우 l");
                        break;
                    case 5:
                        MakeLog(3, "보관함 추가 : 스크롤-슬로우 ll");
                        break;

                    case 6:
                        MakeLog(3, "보관함 추가 : 스크롤-약화 l");
                        break;
                    case 7:
                        MakeLog(3, "보관함 추가 : 스크롤-약화 ll");
                        break;
                    case 8:
                        MakeLog(3, "보관함 추가 : 스크롤-빙결 l");
                        break;
                    case 9:
                        MakeLog(3, "보관함 추가 : 스크롤-빙결 ll");
                        break;
                    case 10:
                        MakeLog(3, "보관함 추가 : 스크롤-공격 강화 l");
                        break;
                    case 11:
                        MakeLog(3, "보관함 추가 : 스크롤-공격 강화 ll");
                        break;
                }
                transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                return;
            }
        }

        MakeLog(3, "구매 실패 : 보관함 공간 부족!");
        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Applies scroll id 0 to 11. When more targets exist than the case's cap, it picks that many
    /// distinct random enemies (towers for ids 10 and 11); otherwise it affects all of them. Ids 0
    /// and 1 deal stage × 10 and stage × 12 damage (70 and 84 at stage 7); the other ids add to an
    /// effect counter on enemies or to buffs[0] on towers.
    /// </summary>
    void Magic(int id) {
        int affectMonster = 0;
        int[] chose = new int[affectMonster];

        switch(id) {
            case 0:
                MakeLog(3, "스크롤 사용 - 무작위 공격 l");
                GetComponent<Transform>().Find("Sounds").Find("Bomb").GetComponent<AudioSource>().Play();

                affectMonster = 20;
                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            // Rejection sampling: when a pick repeats an earlier one, a new pick
                            // is drawn and j = -1 restarts the scan from index 0 after the loop
                            // increment. This loop only runs when there are more enemies than
                            // picks, so an unused index can always be found.
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().HitMonster(GetStage() * 10);
                        }
                    }
                    else {
                        // With no more enemies than the cap, every enemy is hit.
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().HitMonster(GetStage() * 10);
                        }
                    }
                }
                break;

            case 1:
                MakeLog(3, "스크롤 사용 - 무작위 공격 ll");

                affectMonster = 20;
                GetComponent<Transform>().Find("Sounds").Find("Bomb").GetComponent<AudioSource>().Play();

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().HitMonster(GetStage() * 12);
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().HitMonster(GetStage() * 12);
                        }
                    }
                }
                break;

            case 2:
                MakeLog(3, "스크롤 사용 - 중독 l");

                affectMonster = 20;
                GetComponent<Transform>().Find("Sounds").Find("Magic0").GetComponent<AudioSource>().Play();

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            // Poison scrolls add 180 (I) or 210 (II) to effects[0] of up to 20
                            // enemies.
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[0] += 10 * 18;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[0] += 10 * 18;
                        }
                    }
                }
                break;

            case 3:
                MakeLog(3, "스크롤 사용 - 중독 ll");
                GetComponent<Transform>().Find("Sounds").Find("Magic0").GetComponent<AudioSource>().Play();
                affectMonster = 20;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[0] += 10 * 21;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[0] += 10 * 21;
                        }
                    }
                }
                break;

            case 4:
                MakeLog(3, "스크롤 사용 - 슬로우 l");
                GetComponent<Transform>().Find("Sounds").Find("Magic0").GetComponent<AudioSource>().Play();
                affectMonster = 20;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            // Both slow scrolls add 300 to effects[2]; tier II reaches up to 30
                            // enemies instead of 20.
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[2] += 10 * 30;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[2] += 10 * 30;
                        }
                    }
                }
                break;

            case 5:
                MakeLog(3, "스크롤 사용 - 슬로우 ll");
                GetComponent<Transform>().Find("Sounds").Find("Magic0").GetComponent<AudioSource>().Play();
                affectMonster = 30;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[2] += 10 * 30;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[2] += 10 * 30;
                        }
                    }
                }
                break;

            case 6:
                MakeLog(3, "스크롤 사용 - 약화 l");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 15;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            // 약화 scrolls add 300 to effects[3] of up to 15 (I) or 20 (II) enemies.
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[3] += 10 * 30;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[3] += 10 * 30;
                        }
                    }
                }
                break;

            case 7:
                MakeLog(3, "스크롤 사용 - 약화 ll");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 20;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[3] += 10 * 30;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[3] += 10 * 30;
                        }
                    }
                }
                break;

            case 8:
                MakeLog(3, "스크롤 사용 - 빙결 l");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 15;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            // 빙결 scrolls add 180 to effects[1] of up to 15 (I) or 20 (II) enemies.
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[1] += 10 * 18;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[1] += 10 * 18;
                        }
                    }
                }
                break;

            case 9:
                MakeLog(3, "스크롤 사용 - 빙결 ll");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 20;

                chose = new int[affectMonster];

                if(transform.Find("Monsters").childCount > 0) {
                    if(transform.Find("Monsters").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Monsters").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Monsters").GetChild(_chose).GetComponent<Enemy>().effects[1] += 10 * 18;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
                            transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().effects[1] += 10 * 18;
                        }
                    }
                }
                break;

            case 10:
                MakeLog(3, "스크롤 사용 - 공격 강화 l");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 20;

                chose = new int[affectMonster];

                // Attack-buff scrolls target units under Towers, adding 300 to buffs[0] on up to
                // 20 (I) or 25 (II) of them.
                if(transform.Find("Towers").childCount > 0) {
                    if(transform.Find("Towers").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Towers").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Towers").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Towers").GetChild(_chose).Find("Tower").GetComponent<Tower>().buffs[0] += 300;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
                            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().buffs[0] += 300;
                        }
                    }
                }
                break;

            case 11:
                MakeLog(3, "스크롤 사용 - 공격 강화 ll");
                GetComponent<Transform>().Find("Sounds").Find("Magic1").GetComponent<AudioSource>().Play();
                affectMonster = 25;

                chose = new int[affectMonster];

                if(transform.Find("Towers").childCount > 0) {
                    if(transform.Find("Towers").childCount > affectMonster) {
                        for(int i = 0; i < affectMonster; i++) {
                            int _chose = UnityEngine.Random.Range(0, transform.Find("Towers").childCount);

                            for(int j = 0; j < i; j++) {
                                if(chose[j] == _chose) {
                                    _chose = UnityEngine.Random.Range(0, transform.Find("Towers").childCount);
                                    j = -1;
                                }
                                else {
                                    continue;
                                }
                            }
                            chose[i] = _chose;
                            transform.Find("Towers").GetChild(_chose).Find("Tower").GetComponent<Tower>().buffs[0] += 300;
                        }
                    }
                    else {
                        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
                            transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().buffs[0] += 300;
                        }
                    }
                }
                break;
        }
        // The labels are refreshed 0.25 s later in real time.
        StartCoroutine(SetText(0.25f));
    }

    /// <summary>
    /// Revives the game after game over. It has the signature of the OnAdRewarded handler and is
    /// also called directly with nulls in test mode. It restores time, removes every non-boss
    /// enemy, restarts the Touch loop, marks the single revive as used, reloads the interstitial on
    /// Android and closes the GameOver dialog.
    /// </summary>
    void ResumeGame(object sender, Reward args) {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.016666f;

        for(int i = 0; i < transform.Find("Monsters").childCount; i++) {
            if(!transform.Find("Monsters").GetChild(i).GetComponent<Enemy>().isBoss) {
                // Only non-boss enemies are removed, so any boss stays on the path. They leave the
                // hierarchy at the end of the frame, which is why the label refresh below is
                // delayed.
                Destroy(transform.Find("Monsters").GetChild(i).gameObject);
            }
        }

        GetComponent<Transform>().Find("Sounds").Find("Bomb").GetComponent<AudioSource>().Play();

        pauseGame = false;
        // Touch stopped rescheduling itself when pauseGame was set, so it has to be started again
        // here.
        StartCoroutine(Touch());

        // From now on the ResumeB handler stops offering the rewarded ad.
        isResume = true;
        StartCoroutine(SetText(0.25f));
        StartCoroutine(MakeLog(1, "의문의 방랑자들이 도움을 주었다!", 0.025f));
        if(Application.platform == RuntimePlatform.Android) {
            AdRequest request = new AdRequest.Builder().Build();
            interstitialAd.LoadAd(request);
        }
        // The dialog was named "GameOver" when Spawn or SpawnMonster created it.
        Destroy(GameObject.Find("GameOver").gameObject);
    }

    /// <summary>
    /// After the last wave it checks once a second until no enemy remains, then shows Victory and,
    /// when this map is new progress, writes the save file and PlayerPrefs "Stage". Maps numbered
    /// 1000 or more are never saved.
    /// </summary>
    IEnumerator CheckEnd() {
        if(transform.Find("Monsters").childCount <= 0) {
            MakeLog(1, "적들의 모든 공격을 막아냈다!");

            GameObject victory = Instantiate(Resources.Load("UI/Victory")) as GameObject;

            // Example with "Stage" 3 stored: winning map 3 or 4 saves, since saveStage stayed 0 in
            // Awake; winning map 2 compares against the saveStage loaded from the file and does
            // not save.
            if(gameStage > saveStage && gameStage < 1000) {
                DataManager.BinarySerialize<Data0>(new Data0(gameStage, hidden), Application.persistentDataPath + "0da123512773");
                PlayerPrefs.SetInt("Stage", gameStage);
                victory.transform.Find("VictoryText").GetComponent<TextMesh>().text = "모든 공격을 막아냈습니다!\n" + "새로운 스테이지 오픈!";
            }
            if(Application.platform == RuntimePlatform.Android) {
                interstitialAd.Show();
            }
        }
        else {
            // The wait uses scaled time, so the check pauses along with the game.
            yield return new WaitForSeconds(1);
            StartCoroutine(CheckEnd());
        }
    }

    /// <summary>
    /// RewardBasedVideoAd.Instance is a shared singleton, so the ResumeGame handler is removed
    /// here; otherwise the event would still call into this destroyed component.
    /// </summary>
    private void OnDestroy() {
        if(Application.platform == RuntimePlatform.Android) {
            interstitialAd.Destroy();
            rewardAd.OnAdRewarded -= ResumeGame;
        }
    }

    /// <summary>
    /// Grants a random unit of the given tier once the stage has reached stageTiming and an
    /// Inventory slot is free, checking again every second until both hold. questId 1 adds the
    /// commander's thank-you line. Unlike BuyTower it charges nothing.
    /// </summary>
    IEnumerator QuestReward(int tier, int stageTiming, int questId) {
        if(GetStage() >= stageTiming) {
            for(int i = 0; i < 4; i++) {
                // Same slot search, placement and sorting as in BuyTower.
                if(transform.Find("Inventory").GetChild(i).GetComponent<Slot>().isEmpty) {
                    transform.Find("Inventory").GetChild(i).GetComponent<Slot>().isEmpty = false;
                    GameObject tempTower = null;
                    if(tier != 4) {
                        tempTower = Instantiate(Resources.Load("Tower/T" + tier + "_Tower" + UnityEngine.Random.Range(0, 12)), Vector3.zero, Quaternion.identity) as GameObject;
                    }
                    else {
                        tempTower = Instantiate(Resources.Load("Tower/T" + tier + "_Tower" + UnityEngine.Random.Range(0, 15)), Vector3.zero, Quaternion.identity) as GameObject;
                    }
                    tempTower.name = "Unit";
                    tempTower.transform.Find("Tower").position = transform.Find("Inventory").GetChild(i).position - new Vector3(0f, -0.2f, -1f);
                    tempTower.transform.parent = transform.Find("Towers");
                    tempTower.transform.Find("Tower").GetComponent<Tower>().slot = transform.Find("Inventory").GetChild(i).GetComponent<Slot>().slot;
                    tempTower.transform.Find("Tower").Find("ImageP").Find("Image").GetComponent<SpriteRenderer>().sortingOrder = 5 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                    tempTower.transform.Find("Tower").Find("ImageP").Find("Image").Find("WeaponImage").GetComponent<SpriteRenderer>().sortingOrder = 5 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                    tempTower.transform.Find("Tower").Find("GradeTile").GetComponent<SpriteRenderer>().sortingOrder = 4 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                    tempTower.transform.Find("Tower").Find("GradeTile (1)").GetComponent<SpriteRenderer>().sortingOrder = 4 + transform.Find("Inventory").GetChild(i).GetComponent<Slot>().value / slotsPerLine;
                    SetText();
                    SetSynergy();
                    // The reward log names the new unit's tier and kind.
                    if(questId == 1) {
                        MakeLog(1, "지휘관 : 당신의 용병이 큰 도움이 되었소.");
                    }
                    MakeLog(1, "돌발 임무 보상 : " + tempTower.transform.Find("Tower").GetComponent<Tower>().tier + "티어 " + tempTower.transform.Find("Tower").GetComponent<Tower>().kind);
                    transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                    yield break;
                }
            }
        }
        // Scaled-time wait, so the checks pause along with the game.
        yield return new WaitForSeconds(1);
        StartCoroutine(QuestReward(tier, stageTiming, questId));
    }

    /// <summary>
    /// Saves PlayerPrefs, waits in real time so the wait also ends while timeScale is 0, then ends
    /// the process.
    /// </summary>
    IEnumerator Exit() {
        PlayerPrefs.Save();
        yield return new WaitForSecondsRealtime(0.025f);
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    /// <summary>
    /// The Add helpers unmask, add and mask again in place, so the field never holds the plain
    /// value between calls. Example: AddGold(-10) on 20 gold leaves 10 ^ lockKey stored. Amounts
    /// may be negative; callers check the balance before spending.
    /// </summary>
    internal void AddCrystal(int amount) {
        crystal ^= PublicVariables.lockKey;
        crystal += amount;
        crystal ^= PublicVariables.lockKey;
    }

    internal int GetCrystal() {
        return crystal ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// Advances the wave number; Spawn calls it after a break and the Time button calls it when
    /// skipping one.
    /// </summary>
    internal void AddStage(int amount) {
        stage ^= PublicVariables.lockKey;
        stage += amount;
        stage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// The Get helpers return the unmasked value; comparisons and arithmetic need them, not the raw
    /// fields.
    /// </summary>
    internal int GetStage() {
        return stage ^ PublicVariables.lockKey;
    }

    internal void AddGold(int amount) {
        gold ^= PublicVariables.lockKey;
        gold += amount;
        gold ^= PublicVariables.lockKey;
    }

    internal int GetGold() {
        return gold ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// The Set helpers overwrite the stored value with amount masked by lockKey.
    /// </summary>
    internal void SetSellGold(int amount) {
        bonusSellGold ^= PublicVariables.lockKey;
        bonusSellGold = amount;
        bonusSellGold ^= PublicVariables.lockKey;
    }

    internal int GetSellGold() {
        return bonusSellGold ^ PublicVariables.lockKey;
    }

    internal void SetClearGold(int amount) {
        bonusClearGold ^= PublicVariables.lockKey;
        bonusClearGold = amount;
        bonusClearGold ^= PublicVariables.lockKey;
    }

    internal int GetClearGold() {
        return bonusClearGold ^ PublicVariables.lockKey;
    }

    /// <summary>
    /// Opens one of five special quest popups at random, from Quest/Easy or Quest/Hard. For popup 3
    /// it also picks one of 12 unit kinds, writes the requested tier and kind into QuestText and
    /// stores 3 to 14 in Slot.slot, which QuestAccept maps to MercenaryFind with the matching
    /// Tower.Kind. sudden is set so Spawn offers no other quest until this one is answered.
    /// </summary>
    void SpawnQuest(bool hard) {
        int chance = UnityEngine.Random.Range(0, 5);
        if(!hard) {
            GameObject tempQuest = Instantiate(Resources.Load("Quest/Easy/SpecialQuest" + chance)) as GameObject;
            // The text shows tier 2 here; QuestAccept chooses between tier 2 and tier 3 from the
            // popup's Slot.isEmpty, which comes from the prefab.
            if(chance == 3) {
                switch(UnityEngine.Random.Range(0, 12)) {
                    case 0:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 기사>";
                        tempQuest.GetComponent<Slot>().slot = 3;
                        break;
                    case 1:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 농부>";
                        tempQuest.GetComponent<Slot>().slot = 4;
                        break;
                    case 2:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 광대>";
                        tempQuest.GetComponent<Slot>().slot = 5;
                        break;
                    case 3:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 상인>";
                        tempQuest.GetComponent<Slot>().slot = 6;
                        break;
                    case 4:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 신부>";
                        tempQuest.GetComponent<Slot>().slot = 7;
                        break;
                    case 5:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 귀족>";
                        tempQuest.GetComponent<Slot>().slot = 8;
                        break;
                    case 6:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 대장장이>";
                        tempQuest.GetComponent<Slot>().slot = 9;
                        break;
                    case 7:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 왕자>";
                        tempQuest.GetComponent<Slot>().slot = 10;
                        break;
                    case 8:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 공주>";
                        tempQuest.GetComponent<Slot>().slot = 11;
                        break;
                    case 9:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 의사>";
                        tempQuest.GetComponent<Slot>().slot = 12;
                        break;
                    case 10:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 노예>";
                        tempQuest.GetComponent<Slot>().slot = 13;
                        break;
                    case 11:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<2티어 노예상>";
                        tempQuest.GetComponent<Slot>().slot = 14;
                        break;
                }
            }
        }
        else {
            GameObject tempQuest = Instantiate(Resources.Load("Quest/Hard/SpecialQuest" + chance)) as GameObject;
            if(chance == 3) {
                switch(UnityEngine.Random.Range(0, 12)) {
                    case 0:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 기사>";
                        tempQuest.GetComponent<Slot>().slot = 3;
                        break;
                    case 1:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 농부>";
                        tempQuest.GetComponent<Slot>().slot = 4;
                        break;
                    case 2:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 광대>";
                        tempQuest.GetComponent<Slot>().slot = 5;
                        break;
                    case 3:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 상인>";
                        tempQuest.GetComponent<Slot>().slot = 6;
                        break;
                    case 4:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 신부>";
                        tempQuest.GetComponent<Slot>().slot = 7;
                        break;
                    case 5:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 귀족>";
                        tempQuest.GetComponent<Slot>().slot = 8;
                        break;
                    case 6:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 대장장이>";
                        tempQuest.GetComponent<Slot>().slot = 9;
                        break;
                    case 7:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 왕자>";
                        tempQuest.GetComponent<Slot>().slot = 10;
                        break;
                    case 8:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 공주>";
                        tempQuest.GetComponent<Slot>().slot = 11;
                        break;
                    case 9:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 의사>";
                        tempQuest.GetComponent<Slot>().slot = 12;
                        break;
                    case 10:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 노예>";
                        tempQuest.GetComponent<Slot>().slot = 13;
                        break;
                    case 11:
                        tempQuest.transform.Find("QuestText").GetComponent<TextMesh>().text = "<3티어 노예상>";
                        tempQuest.GetComponent<Slot>().slot = 14;
                        break;
                }
            }
        }

        sudden = true;
    }

    /// <summary>
    /// Spawns amount special enemies from Enemy/Special/{kind}, delay seconds apart, once the stage
    /// equals spawnStage, checking again every second until then. Kind 0 is named Bear and kind 1
    /// Thug instead of Enemy. The same warning and 40-enemy game-over checks as in Spawn apply.
    /// Example: a failed merchant deal at stage 8 queues 10 thugs for stage 11.
    /// </summary>
    IEnumerator SpawnMonster(int spawnStage, int kind, int amount, float delay) {
        if(spawnStage == GetStage()) {
            GameObject monster;
            GameObject monsterImage = Resources.Load<GameObject>("Enemy/Special/" + kind);
            bool caution = false;

            if(kind == 0) {
                MakeLog(3, "맹수가 나타났다.");
            }
            else if(kind == 1) {
                MakeLog(3, "깡패가 습격했다!");
            }

            for(int i = 0; i < amount; i++) {
                monster = Instantiate(monsterImage, transform.Find("Path").GetChild(0).position, Quaternion.identity);
                monster.transform.parent = GameObject.Find("Monsters").transform;
                monster.name = "Enemy";
                if(kind == 0) {
                    monster.name = "Bear";
                }
                else if(kind == 1) {
                    monster.name = "Thug";
                }
                monster.transform.GetComponent<Enemy>().level = GetStage();
                monster.transform.GetComponent<Enemy>().gameStage = gameStage;
                SetText();
                if(transform.Find("Monsters").childCount > 29 && !caution) {
                    caution = true;
                    MakeLog(0, "적이 너무 많습니다!");
                }
                if(transform.Find("Monsters").childCount > 39) {
                    Time.timeScale = 0f;
                    Time.fixedDeltaTime = 0f;
                    pauseGame = true;
                    GameObject gameOver = Instantiate(Resources.Load("UI/GameOverDialog")) as GameObject;
                    gameOver.name = "GameOver";
                    if(Application.platform == RuntimePlatform.Android) {
                        if(!rewardAd.IsLoaded()) {
                            AdRequest request1 = new AdRequest.Builder().Build();
                            rewardAd.LoadAd(request1, "REWARDED_AD_UNIT_ID");
                        }
                        interstitialAd.Show();
                    }
                }
                yield return new WaitForSeconds(delay);
            }
            yield break;
        }
        yield return new WaitForSeconds(1f);
        StartCoroutine(SpawnMonster(spawnStage, kind, amount, delay));
    }

    /// <summary>
    /// Fulfils a mercenary request: it removes the first unit, on the board or in the inventory,
    /// with the given tier and kind, frees its slot and queues a tier + 1 reward five stages later.
    /// With no match it plays the fail sound and queues 5 × tier thugs three stages later, for
    /// example 10 thugs for a tier-2 request.
    /// </summary>
    void MercenaryFind(int tier, Tower.Kind kind) {
        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().kind == kind) {
                if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier == tier) {
                    // Same slot rule as elsewhere: below 100 is a board slot, 100 and above is
                    // Inventory child slot - 100.
                    if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().slot < 100) {
                        transform.Find("Slots").GetChild(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().slot).GetComponent<Slot>().isEmpty = true;
                    }
                    else {
                        transform.Find("Inventory").GetChild(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
                    }
                    Destroy(transform.Find("Towers").GetChild(i).gameObject);
                    transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                    // Example: a request at stage 12 yields its tier-3 reward at stage 17 or
                    // later, once an inventory slot is free.
                    StartCoroutine(QuestReward(tier + 1, GetStage() + 5, 1));
                    MakeLog(3, "용병을 지원했습니다!");
                    MakeLog(3, "지휘관 : 고맙소. 반드시 보상하겠소.");
                    return;
                }
            }
        }
        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
        MakeLog(3, "지휘관 : 자네 지금 나를 놀리는건가?");
        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 5 * tier, 1f));
    }

    /// <summary>
    /// Consumes two random units of the given tier and grants a unit of tier + 1 at once through
    /// QuestReward. With fewer than two such units it refunds tier × 5 - 5 gold, which matches the
    /// 5 or 10 gold fee QuestAccept charged for tier 2 or 3, and still queues 5 × tier thugs three
    /// stages ahead.
    /// </summary>
    void RandomFusion(int tier) {
        int foundTower = 0;
        int lastFound = -1;
        int chose = 0;
        // Counting stops as soon as two matches are found.
        for(int i = 0; i < transform.Find("Towers").childCount; i++) {
            if(transform.Find("Towers").GetChild(i).Find("Tower").GetComponent<Tower>().tier == tier) {
                foundTower++;
                if(foundTower >= 2) {
                    break;
                }
            }
        }
        if(foundTower < 2) {
            MakeLog(3, "의사 : 영웅이 없지않은가? 돈은 돌려주지.");
            transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
            AddGold((tier * 5) - 5);
            SetText();
            StartCoroutine(SpawnMonster(GetStage() + 3, 1, 5 * tier, 1f));
            return;
        }
        // Random picks are retried through i-- until two different matching indices are found.
        // Destroy only takes effect at the end of the frame, so child indices stay the same
        // between the two picks and lastFound can exclude the first one.
        for(int i = 0; i < 2; i++) {
            chose = UnityEngine.Random.Range(0, transform.Find("Towers").childCount);
            if(transform.Find("Towers").GetChild(chose).Find("Tower").GetComponent<Tower>().tier == tier && chose != lastFound) {
                lastFound = chose;
                if(transform.Find("Towers").GetChild(chose).Find("Tower").GetComponent<Tower>().slot < 100) {
                    transform.Find("Slots").GetChild(transform.Find("Towers").GetChild(chose).Find("Tower").GetComponent<Tower>().slot).GetComponent<Slot>().isEmpty = true;
                }
                else {
                    transform.Find("Inventory").GetChild(transform.Find("Towers").GetChild(chose).Find("Tower").GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
                }
                transform.Find("Towers").GetChild(chose).Find("Tower").GetComponent<Tower>().power = false;
                Destroy(transform.Find("Towers").GetChild(chose).gameObject);
            }
            else {
                i--;
            }
        }
        transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
        StartCoroutine(QuestReward(tier + 1, GetStage(), 0));
        MakeLog(3, "의사 : 좋아. 문서를 사용했다네!");
    }

    /// <summary>
    /// Moves the next of five pooled TouchImage effects to the touch point, pushed 10 along z, and
    /// starts its animation.
    /// </summary>
    void ScreenTouch(Vector3 position) {
        transform.Find("TouchImage").GetChild(touchOrder).position = position + new Vector3(0f, 0f, 10f);
        transform.Find("TouchImage").GetChild(touchOrder).GetComponent<Animator>().SetBool("IsAttacking", true);

        // touchOrder wraps from 4 back to 0, so the five effects are reused in turn.
        if(touchOrder >= 4) {
            touchOrder = 0;
        }
        else {
            touchOrder++;
        }
    }

    /// <summary>
    /// Acts on a finished tap: if the release hit the same object as the press, a switch on the
    /// collider's GameObject name runs that control. Cases that keep their selection set
    /// currentTouch to false; otherwise the block at the end clears the selection, set mode and any
    /// info popup, which is also what happens on a tap on empty ground.
    /// </summary>
    void TouchEvent(RaycastHit2D hitObject) {
        if(hitObject.collider != null) {
            if(target == hitObject.transform.gameObject) {
                switch(hitObject.collider.gameObject.name) {
                    case "TowerButton":
                        // A tier-1 hire needs 10 gold; BuyTower takes it.
                        if(GetGold() >= 10) {
                            BuyTower(1);
                        }
                        else {
                            MakeLog(3, "골드가 부족합니다.");
                            transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                        }
                        break;

                    case "LotteryButton":
                        // 5 crystals buy 5 to 15 gold; the upper bound 16 of Random.Range is
                        // exclusive.
                        if(GetCrystal() >= 5) {
                            int lotteryCase = UnityEngine.Random.Range(5, 16);
                            MakeLog(3, "구매 보상 : " + lotteryCase + "골드 획득!");
                            AddGold(lotteryCase);
                            AddCrystal(-5);
                            transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                            SetText();
                        }
                        else {
                            MakeLog(3, "크리스탈이 부족합니다.");
                            transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                        }
                        break;

                    // Units are hit through their child collider named Weapon, so
                    // hitObject.transform.parent is the Tower object and parent.parent the Unit
                    // root. Which of the four branches runs depends on the mode flags.
                    case "Weapon":
                        if(!sellMod && !fusionMod && !setMod) {
                            // An open popup is closed first, so the block that follows always
                            // opens a fresh one for this unit.
                            if(menu) {
                                menu = false;
                                Destroy(transform.Find("MapImage").Find("Info").gameObject);
                            }
                            if(!menu) {
                                GameObject info = null;
                                menu = true;
                                // Each kind loads its own info prefab 1.5 above the unit. Where it
                                // is set, SynergyText is a per-kind factor times 2^(tier - 1); at
                                // tier 3, 공주 shows 2 × 4 = 8, 귀족 4 × 4 = 16 and 왕자 6 × 4 = 24.
                                switch(hitObject.transform.parent.GetComponent<Tower>().kind) {
                                    case Tower.Kind.공주:
                                        info = Instantiate(Resources.Load("UI/Info1_4"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        TextMesh synergyText = info.transform.Find("SynergyText").GetComponent<TextMesh>();
                                        int sellGold = 2 * ((int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1));
                                        synergyText.text = sellGold + "";
                                        break;

                                    case Tower.Kind.광대:
                                        info = Instantiate(Resources.Load("UI/Info1_1"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1) + "";
                                        break;

                                    case Tower.Kind.기사:
                                        info = Instantiate(Resources.Load("UI/Info1_11"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1) + "";
                                        break;

                                    case Tower.Kind.귀족:
                                        info = Instantiate(Resources.Load("UI/Info1_3"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (4 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.노예:
                                        info = Instantiate(Resources.Load("UI/Info1_8"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (2 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.노예상:
                                        info = Instantiate(Resources.Load("UI/Info1_9"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = ((int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.농부:
                                        info = Instantiate(Resources.Load("UI/Info1_2"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (2 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.대장장이:
                                        info = Instantiate(Resources.Load("UI/Info1_0"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (3 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.상인:
                                        info = Instantiate(Resources.Load("UI/Info1_7"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        break;

                                    case Tower.Kind.신부:
                                        info = Instantiate(Resources.Load("UI/Info1_5"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (2 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.왕자:
                                        info = Instantiate(Resources.Load("UI/Info1_6"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        info.transform.Find("SynergyText").GetComponent<TextMesh>().text = (6 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "";
                                        break;

                                    case Tower.Kind.의사:
                                        info = Instantiate(Resources.Load("UI/Info4_0"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        break;

                                    case Tower.Kind.드러머:
                                        info = Instantiate(Resources.Load("UI/Info4_1"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        break;

                                    case Tower.Kind.무법자:
                                        info = Instantiate(Resources.Load("UI/Info4_2"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        break;

                                    case Tower.Kind.역병의사:
                                        info = Instantiate(Resources.Load("UI/Info4_3"), hitObject.transform.parent.position + new Vector3(0f, 1.5f, -1f), Quaternion.identity) as GameObject;
                                        break;
                                }
                                info.name = "Info";
                                info.transform.Find("TierText").GetComponent<TextMesh>().text = hitObject.transform.parent.GetComponent<Tower>().tier.ToString();
                                // A non-negative bonus is shown with a leading plus; a negative
                                // one already carries its minus sign.
                                if(hitObject.transform.parent.GetComponent<Tower>().GetBonusDamage() >= 0) {
                                    info.transform.Find("DamageText").GetComponent<TextMesh>().text = hitObject.transform.parent.GetComponent<Tower>().GetDamage() + "(+" + hitObject.transform.parent.GetComponent<Tower>().GetBonusDamage() + ")";
                                }
                                else {
                                    info.transform.Find("DamageText").GetComponent<TextMesh>().text = hitObject.transform.parent.GetComponent<Tower>().GetDamage() + "(" + hitObject.transform.parent.GetComponent<Tower>().GetBonusDamage() + ")";
                                }
                                info.transform.parent = transform.Find("MapImage");
                                // A unit already on the board (power true) gets no SetButton, so
                                // only inventory units can be placed.
                                if(hitObject.transform.parent.GetComponent<Tower>().power) {
                                    Destroy(info.transform.Find("SetButton").gameObject);
                                }
                            }
                            if(selectOb != null) {
                                selectOb.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            selectOb = hitObject.transform.parent.gameObject;
                            hitObject.transform.parent.GetComponent<Animator>().SetBool("isSelect", true);
                            // Keeps the new selection from being cleared by the reset at the end
                            // of the method.
                            currentTouch = false;

                            transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        }
                        else if(!sellMod && !fusionMod && setMod) {
                            if(selectOb == hitObject.transform.parent.gameObject) {
                                selectOb.GetComponent<Animator>().SetBool("isSelect", false);
                                selectOb = null;
                            }

                            setMod = false;
                        }
                        else if(sellMod && !fusionMod && !setMod) {
                            if(hitObject.transform.parent.GetComponent<Tower>().slot < 100) {
                                transform.Find("Slots").GetChild(hitObject.transform.parent.GetComponent<Tower>().slot).GetComponent<Slot>().isEmpty = true;
                            }
                            else {
                                transform.Find("Inventory").GetChild(hitObject.transform.parent.GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
                            }
                            AddGold(5 * ((int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)));
                            MakeLog(3, "용병을 해고하고 " + (5 * (int)Mathf.Pow(2, hitObject.transform.parent.GetComponent<Tower>().tier - 1)) + "골드를 얻었다.");
                            transform.Find("Sounds").Find("Sell").GetComponent<AudioSource>().Play();
                            // Restores the SellButton's normal look: full colour and raised to y
                            // -4.771, while the pressed look is grey and 0.2 lower.
                            transform.Find("Menu").Find("ScrollUnit").Find("SellButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                            transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition.x, -4.771f, -1f);
                            sellMod = false;

                            // Selling a 노예 completes that tier's one-time quest, at index 2, 8 or
                            // 14, for 5, 10 or 15 crystals.
                            if(!questComplete[2] && hitObject.transform.parent.GetComponent<Tower>().tier == 1 && hitObject.transform.parent.GetComponent<Tower>().kind == Tower.Kind.노예) {
                                questComplete[2] = true;
                                AddCrystal(5);
                                MakeLog(2, "'T1 노예 해방' 완료! 크리스탈+5");
                                transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                transform.Find("Quest").GetChild(2).gameObject.SetActive(true);
                            }

                            if(!questComplete[8] && hitObject.transform.parent.GetComponent<Tower>().tier == 2 && hitObject.transform.parent.GetComponent<Tower>().kind == Tower.Kind.노예) {
                                questComplete[8] = true;
                                AddCrystal(10);
                                MakeLog(2, "'T2 노예 해방' 완료! 크리스탈+10");
                                transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                transform.Find("Quest").GetChild(8).gameObject.SetActive(true);
                            }

                            if(!questComplete[14] && hitObject.transform.parent.GetComponent<Tower>().tier == 3 && hitObject.transform.parent.GetComponent<Tower>().kind == Tower.Kind.노예) {
                                questComplete[14] = true;
                                AddCrystal(15);
                                MakeLog(2, "'T3 노예 해방' 완료! 크리스탈+15");
                                transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                transform.Find("Quest").GetChild(14).gameObject.SetActive(true);
                            }

                            SetText();
                            hitObject.transform.parent.GetComponent<Tower>().power = false;
                            Destroy(hitObject.transform.parent.parent.gameObject);
                            SetSynergy();
                        }
                        else if(!sellMod && fusionMod && !setMod) {
                            if(fusionTarget0 == null) {
                                if(hitObject.transform.parent.gameObject.GetComponent<Tower>().tier >= 4) {
                                    MakeLog(3, "최고 등급의 영웅은 승급할 수 없습니다!");
                                }
                                else {
                                    fusionTarget0 = hitObject.transform.parent.gameObject;
                                    hitObject.transform.parent.GetComponent<Animator>().SetBool("isSelect", true);
                                    transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                }
                            }
                            else {
                                if(fusionTarget0 == hitObject.transform.parent.gameObject) {
                                    hitObject.transform.parent.GetComponent<Animator>().SetBool("isSelect", false);
                                    fusionTarget0 = null;
                                    transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                }
                                else {
                                    fusionTarget1 = hitObject.transform.parent.gameObject;
                                    transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                                }
                            }

                            // With both picked, a mismatch in tier or kind resets the mode and
                            // nulls the targets, so the success test below fails by short-circuit.
                            if(fusionTarget0 != null && fusionTarget1 != null) {
                                if(fusionTarget0 == fusionTarget1 || fusionTarget0.GetComponent<Tower>().tier != fusionTarget1.GetComponent<Tower>().tier || fusionTarget0.GetComponent<Tower>().kind != fusionTarget1.GetComponent<Tower>().kind) {
                                    MakeLog(3, "서로 같은 종류의 영웅을 선택해야 합니다.");
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition.x, -4.771f, -1f);
                                    fusionMod = false;
                                    fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                                    fusionTarget0 = null;
                                    fusionTarget1 = null;
                                    selectOb = null;

                                    transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                }
                                else if(fusionTarget0.GetComponent<Tower>().tier >= 4 || fusionTarget1.GetComponent<Tower>().tier >= 4) {
                                    MakeLog(3, "최고 등급의 영웅은 승급할 수 없습니다!");
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition.x, -4.771f, -1f);
                                    fusionMod = false;
                                    fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                                    fusionTarget0 = null;
                                    fusionTarget1 = null;
                                    selectOb = null;

                                    transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                }
                                // On a match, BuyTower(tier + 1) replaces both; for example two
                                // tier-2 units of one kind yield a random tier-3 unit. Fusion mode
                                // then ends and the picks are cleared.
                                if(fusionTarget0 != fusionTarget1 && fusionTarget0.GetComponent<Tower>().tier == fusionTarget1.GetComponent<Tower>().tier && fusionTarget0.GetComponent<Tower>().kind == fusionTarget1.GetComponent<Tower>().kind) {
                                    BuyTower(fusionTarget0.GetComponent<Tower>().tier + 1);
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                                    transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition.x, -4.771f, -1f);
                                    fusionMod = false;
                                    if(fusionTarget0 != null) {
                                        fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                                    }
                                    fusionTarget0 = null;
                                    fusionTarget1 = null;
                                    selectOb = null;
                                }
                            }
                        }
                        break;

                    case "Slot":
                        // Placement needs set mode, a selected unit not yet on the board and an
                        // empty slot. The unit comes from the inventory (power false), so slot -
                        // 100 frees its inventory cell; it then takes the board slot's number and
                        // power becomes true.
                        if(setMod && selectOb != null && !selectOb.GetComponent<Tower>().power && hitObject.transform.GetComponent<Slot>().isEmpty && !sellMod && !fusionMod) {
                            selectOb.transform.position = hitObject.transform.position - new Vector3(0f, -0.2f, -1f);
                            transform.Find("Inventory").GetChild(selectOb.GetComponent<Tower>().slot - 100).GetComponent<Slot>().isEmpty = true;
                            hitObject.transform.GetComponent<Slot>().isEmpty = false;
                            selectOb.GetComponent<Tower>().slot = hitObject.transform.GetComponent<Slot>().slot;
                            selectOb.GetComponent<Tower>().power = true;
                            // Board sorting uses the slot number: slot 14 with 6 per line gives
                            // the images order 7 and the grade tiles order 6.
                            selectOb.transform.Find("ImageP").Find("Image").GetComponent<SpriteRenderer>().sortingOrder = 5 + hitObject.transform.GetComponent<Slot>().slot / slotsPerLine;
                            selectOb.transform.Find("ImageP").Find("Image").Find("WeaponImage").GetComponent<SpriteRenderer>().sortingOrder = 5 + hitObject.transform.GetComponent<Slot>().slot / slotsPerLine;
                            selectOb.transform.Find("GradeTile").GetComponent<SpriteRenderer>().sortingOrder = 4 + hitObject.transform.GetComponent<Slot>().slot / slotsPerLine;
                            selectOb.transform.Find("GradeTile (1)").GetComponent<SpriteRenderer>().sortingOrder = 4 + hitObject.transform.GetComponent<Slot>().slot / slotsPerLine;
                            selectOb.GetComponent<Animator>().SetBool("isSelect", false);
                            selectOb = null;
                            setMod = false;

                            transform.Find("Sounds").Find("Set").GetComponent<AudioSource>().Play();
                            SetSynergy();
                        }
                        break;

                    case "DropDownButton":
                        // Toggles the Menu animator's Down flag and turns the arrow 180° about x
                        // to match.
                        if(!transform.Find("Menu").GetComponent<Animator>().GetBool("Down")) {
                            transform.Find("Menu").GetComponent<Animator>().SetBool("Down", true);
                            transform.Find("Menu").Find("DropDownButton").rotation = Quaternion.Euler(180f, 0f, 0f);
                        }
                        else {
                            transform.Find("Menu").GetComponent<Animator>().SetBool("Down", false);
                            transform.Find("Menu").Find("DropDownButton").rotation = Quaternion.Euler(0f, 0f, 0f);
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "SellButton":
                        // Entering sell mode greys and lowers the button, leaves fusion and set
                        // mode and clears all picks and the selection; pressing it again leaves
                        // sell mode.
                        if(!sellMod) {
                            hitObject.transform.GetComponent<SpriteRenderer>().color = new Vector4(0.33f, 0.33f, 0.33f, 1);
                            hitObject.transform.localPosition = new Vector3(hitObject.transform.localPosition.x, -4.971f, -1f);
                            sellMod = true;
                            fusionMod = false;
                            setMod = false;
                            if(fusionTarget0 != null) {
                                fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            fusionTarget0 = null;
                            fusionTarget1 = null;
                            if(selectOb != null) {
                                selectOb.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            selectOb = null;
                            transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                            transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition.x, -4.771f, -1f);
                        }
                        else {
                            hitObject.transform.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                            hitObject.transform.localPosition = new Vector3(hitObject.transform.localPosition.x, -4.771f, -1f);
                            sellMod = false;
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "FusionButton":
                        // Mirror of SellButton for fusion mode; leaving fusion mode also unpicks
                        // the targets.
                        if(!fusionMod) {
                            hitObject.transform.GetComponent<SpriteRenderer>().color = new Vector4(0.33f, 0.33f, 0.33f, 1);
                            hitObject.transform.localPosition = new Vector3(hitObject.transform.localPosition.x, -4.971f, -1f);
                            fusionMod = true;
                            sellMod = false;
                            setMod = false;
                            if(fusionTarget0 != null) {
                                fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            fusionTarget0 = null;
                            fusionTarget1 = null;
                            if(selectOb != null) {
                                selectOb.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            selectOb = null;
                            transform.Find("Menu").Find("ScrollUnit").Find("SellButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                            transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition.x, -4.771f, -1f);
                        }
                        else {
                            hitObject.transform.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                            hitObject.transform.localPosition = new Vector3(hitObject.transform.localPosition.x, -4.771f, -1f);
                            fusionMod = false;
                            if(fusionTarget0 != null) {
                                fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                            }
                            fusionTarget0 = null;
                            fusionTarget1 = null;
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    // Starts placement of the selected unit. The info popup, this button's parent,
                    // is closed, and currentTouch is cleared so the reset at the end of the method
                    // keeps selectOb.
                    case "SetButton":
                        fusionMod = false;
                        sellMod = false;
                        setMod = true;
                        if(fusionTarget0 != null) {
                            fusionTarget0.GetComponent<Animator>().SetBool("isSelect", false);
                        }
                        fusionTarget0 = null;
                        fusionTarget1 = null;
                        transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                        transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("FusionButton").localPosition.x, -4.771f, -1f);
                        transform.Find("Menu").Find("ScrollUnit").Find("SellButton").GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                        transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition = new Vector3(transform.Find("Menu").Find("ScrollUnit").Find("SellButton").localPosition.x, -4.771f, -1f);
                        menu = false;
                        currentTouch = false;
                        Destroy(hitObject.transform.parent.gameObject);

                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "RestartButton":
                        // Opens only when no other dialog is open.
                        if(menus.Count < 1) {
                            menus.Add(Instantiate(Resources.Load("UI/RestartDialog")) as GameObject);
                        }
                        break;

                    case "Time":
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        // Works only while a countdown runs. Before the first wave it sets
                        // gameStart so FixedUpdate does not start a second Spawn; between waves it
                        // advances the stage itself, and the waiting Spawn then sees the changed
                        // stage and does not advance again.
                        if(breakTime > 0) {
                            if(!gameStart) {
                                gameStart = true;
                                MakeLog(0, "적들이 몰려옵니다! 마을을 지키세요.");
                            }
                            else {
                                MakeLog(0, "적들이 몰려옵니다!");
                                AddStage(1);
                            }
                            breakTime = 0;
                            StartCoroutine(Spawn());
                        }
                        break;

                    case "SkillButton":
                        // BuyMagic takes the 3 crystals itself.
                        if(GetCrystal() >= 3) {
                            BuyMagic();
                            SetText();
                        }
                        else {
                            MakeLog(3, "크리스탈이 부족합니다.");
                            transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                        }
                        break;

                    case "QuestButton":
                        // The panel is shown at y 3 and hidden at y -15, off screen.
                        if(quest) {
                            gameObject.transform.Find("Quest").position = new Vector3(0f, -15f, -4.5f);
                            quest = false;
                        }
                        else {
                            gameObject.transform.Find("Quest").position = new Vector3(0f, 3f, -4.5f);
                            quest = true;
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "Quest":
                        gameObject.transform.Find("Quest").position = new Vector3(0f, -15f, -4.5f);
                        quest = false;
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "InventoryButton":
                        if(inven) {
                            // Same toggle for the scroll panel, at z -2.
                            gameObject.transform.Find("Inven").position = new Vector3(0f, -15f, -2f);
                            inven = false;
                        }
                        else {
                            gameObject.transform.Find("Inven").position = new Vector3(0f, 3f, -2f);
                            inven = true;
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    case "Sound":
                        // Flips the global mute flag and stores it in PlayerPrefs "Mute" as 1 or
                        // 0.
                        if(PublicVariables.isMute) {
                            hitObject.transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Image/sound_on");
                            PublicVariables.isMute = false;
                            PlayerPrefs.SetInt("Mute", 0);
                        }
                        else {
                            hitObject.transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Image/sound_off");
                            PublicVariables.isMute = true;
                            PlayerPrefs.SetInt("Mute", 1);
                        }
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        break;

                    // The popup's Slot.slot names the quest: 0 the bear attack, 1 the merchant, 2
                    // the noble, 3 to 14 mercenary requests, 15 the 의사. Rejecting only logs a line
                    // by type.
                    case "QuestReject":
                        transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                        switch(hitObject.transform.parent.GetComponent<Slot>().slot) {
                            case 0:
                                MakeLog(3, "기사 : 맹수는 저희가 막아보겠습니다.");
                                break;

                            case 1:
                                MakeLog(3, "상인 : 흠.. 이런 기회를 버리다니..");
                                break;

                            case 2:
                                MakeLog(3, "귀족 : 안타깝군. 조금 더 버티는 수밖에..");
                                break;
                            case 15:
                                MakeLog(3, "의사 : 이 조건을 거절하다니 의외군...");
                                break;

                            default:
                                MakeLog(3, "지휘관 : 나는 괜찮소. 전투에서 승리하시오!");
                                break;
                        }
                        // Clearing sudden lets Spawn offer a new quest at a later quest stage.
                        sudden = false;
                        Destroy(hitObject.transform.parent.gameObject);
                        break;

                    case "QuestAccept":
                        // In each case Slot.isEmpty true picks the smaller offer and false the
                        // larger one; afterwards sudden is cleared and the popup destroyed.
                        switch(hitObject.transform.parent.GetComponent<Slot>().slot) {
                            case 0:
                                MakeLog(3, "기사 : 도움을 주신다니 감사합니다!");
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    // Accepting spawns 10 or 15 bears at once, since spawnStage is
                                    // the current stage.
                                    StartCoroutine(SpawnMonster(GetStage(), 0, 10, 1f));
                                    transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                                }
                                else {
                                    StartCoroutine(SpawnMonster(GetStage(), 0, 15, 1f));
                                    transform.Find("Sounds").Find("Buy").GetComponent<AudioSource>().Play();
                                }
                                break;
                            case 1:
                                // Merchant: 20 gold buys a tier 2 or 3 unit, or 40 gold a tier 3
                                // or 4 unit. Without the gold, 10 or 15 thugs arrive three stages
                                // later.
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    if(GetGold() >= 20) {
                                        MakeLog(3, "상인 : 어때 용병은 마음에 드는가?");
                                        AddGold(-20);
                                        StartCoroutine(QuestReward(UnityEngine.Random.Range(2, 4), GetStage(), 0));
                                        transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                    }
                                    else {
                                        MakeLog(3, "상인 : 골드도 없으면서 나를 무시하는건가?");
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 10, 1f));
                                    }
                                }
                                else {
                                    if(GetGold() >= 40) {
                                        MakeLog(3, "상인 : 최고의 용병이지.");
                                        AddGold(-40);
                                        StartCoroutine(QuestReward(UnityEngine.Random.Range(3, 5), GetStage(), 0));
                                        transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                    }
                                    else {
                                        MakeLog(3, "상인 : 골드도 없으면서 나를 무시하는건가?");
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 15, 1f));
                                    }
                                }
                                break;

                            case 2:
                                // Noble: 10 crystals buy a tier-3 unit or 20 crystals a tier-4
                                // unit, with the same thug penalty when short.
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    if(GetCrystal() >= 10) {
                                        MakeLog(3, "귀족 : 용병을 지원해드리겠습니다.");
                                        AddCrystal(-10);
                                        StartCoroutine(QuestReward(3, GetStage(), 0));
                                        transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                    }
                                    else {
                                        MakeLog(3, "귀족 : 가진 크리스탈도 없으면서!");
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 10, 1f));
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                    }
                                }
                                else {
                                    if(GetCrystal() >= 20) {
                                        MakeLog(3, "귀족 : 왕국 최고의 용병입니다.");
                                        AddCrystal(-20);
                                        StartCoroutine(QuestReward(4, GetStage(), 0));
                                        transform.Find("Sounds").Find("Success").GetComponent<AudioSource>().Play();
                                    }
                                    else {
                                        MakeLog(3, "귀족 : 가진 크리스탈도 없으면서!");
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 15, 1f));
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                    }
                                }
                                break;

                            // Requests 3 to 14 hand a tier-2 or tier-3 unit of the named kind to
                            // MercenaryFind.
                            case 3:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.기사);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.기사);
                                }
                                break;

                            case 4:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.농부);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.농부);
                                }
                                break;

                            case 5:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.광대);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.광대);
                                }
                                break;

                            case 6:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.상인);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.상인);
                                }
                                break;

                            case 7:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.신부);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.신부);
                                }
                                break;

                            case 8:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.귀족);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.귀족);
                                }
                                break;

                            case 9:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.대장장이);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.대장장이);
                                }
                                break;

                            case 10:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.왕자);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.왕자);
                                }
                                break;

                            case 11:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.공주);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.공주);
                                }
                                break;

                            case 12:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.의사);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.의사);
                                }
                                break;

                            case 13:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.노예);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.노예);
                                }
                                break;
                            case 14:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    MercenaryFind(2, Tower.Kind.노예상);
                                }
                                else {
                                    MercenaryFind(3, Tower.Kind.노예상);
                                }
                                break;
                            // 의사: pay 5 or 10 gold to merge two random tier-2 or tier-3 units;
                            // without the gold, thugs are queued instead.
                            case 15:
                                if(hitObject.transform.parent.GetComponent<Slot>().isEmpty) {
                                    if(GetGold() >= 5) {
                                        AddGold(-5);
                                        RandomFusion(2);
                                    }
                                    else {
                                        MakeLog(3, "의사 : 골드없이 문서만 받을 생각이었나!");
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 10, 1f));
                                    }
                                }
                                else {
                                    if(GetGold() >= 10) {
                                        AddGold(-10);
                                        RandomFusion(3);
                                    }
                                    else {
                                        MakeLog(3, "의사 : 골드없이 문서만 받을 생각이었나!");
                                        transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                                        StartCoroutine(SpawnMonster(GetStage() + 3, 1, 15, 1f));
                                    }
                                }
                                break;
                        }
                        sudden = false;
                        Destroy(hitObject.transform.parent.gameObject);
                        break;

                    case "Magic":
                        // The scroll's Slot.slot is its id; the icon is destroyed after use, which
                        // frees its magics cell.
                        Magic(hitObject.transform.GetComponent<Slot>().slot);
                        Destroy(hitObject.transform.gameObject);
                        break;
                }
            }
        }
        // A tap that no handler kept clears the selection, set mode and the info popup.
        if(currentTouch) {
            if(selectOb != null) {
                selectOb.GetComponent<Animator>().SetBool("isSelect", false);
            }
            selectOb = null;
            setMod = false;
            if(menu) {
                menu = false;
                Destroy(transform.Find("MapImage").Find("Info").gameObject);
            }
        }
    }
}
