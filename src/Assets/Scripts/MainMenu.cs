/*
 * Runs the main menu. At wake it fixes the frame rate and resolution, writes a set of fixed
 * integer files, reloads saved stage progress and writes it back, and restores mute. Each frame,
 * Escape toggles an exit dialog, and a touch counts as a tap only if it begins and ends on the
 * same collider; the tap is then dispatched by object name. The start button runs VersionCheck,
 * which compares the store page's version with the app's and either opens the stage dialog,
 * unlocking cleared stages, or shows an update or error dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using System.Diagnostics;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Object under the finger when the touch began; a release acts only if it hits this same
    /// object.
    /// </summary>
    private GameObject target;
    /// <summary>
    /// Dialogs opened by Escape: Escape adds one only when the list is empty, and Escape or
    /// CancelButton destroys the first entry.
    /// </summary>
    private List<GameObject> menus = new List<GameObject>();
    /// <summary>
    /// Set when Start is tapped and cleared at the end of VersionCheck, so repeated taps cannot
    /// start parallel checks.
    /// </summary>
    private bool wait = false;
    /// <summary>
    /// Count of cleared stages; VersionCheck unlocks that many stage slots, starting after child 0.
    /// </summary>
    private int stage = 0;
    /// <summary>
    /// Twenty zeros unless the HiddenStage pref is positive, in which case the saved array replaces
    /// them.
    /// </summary>
    private int[] hidden = new int[20];
    /// <summary>
    /// One-based page of the stage dialog; LeftB and RightB keep it between 1 and the page count.
    /// </summary>
    private int page = 1;
    /// <summary>해당 url에선 게임의 최신버전을 가져옵니다.</summary>
    string uri = "https://play.google.com/store/apps/details?id=com.example.witchDefense";

    private void Awake() {
        Application.targetFrameRate = 60; //프레임 고정

        // 해상도 고정, 전체화면
        Screen.SetResolution(720, 1280, true);

        Screen.sleepTimeout = SleepTimeout.NeverSleep; //화면을 꺼지지 않게

        // ***** 현재 세이브 경로에 다른 플랫폼에서 저장된 데이터가 누적돼 있으므로 규칙 리셋을 위한 00000 파일 생성 *******************
        DataManager.BinarySerialize<int>(0, Application.persistentDataPath + "0da123789773");
        DataManager.BinarySerialize<int>(1, Application.persistentDataPath + "0da123564773");
        DataManager.BinarySerialize<int>(11, Application.persistentDataPath + "0da123158773");
        DataManager.BinarySerialize<int>(5, Application.persistentDataPath + "0da123558773");

        DataManager.BinarySerialize<int>(25, Application.persistentDataPath + "0dc335623885");
        DataManager.BinarySerialize<int>(75, Application.persistentDataPath + "0dc335815885");
        DataManager.BinarySerialize<int>(12, Application.persistentDataPath + "0dc335965885");
        DataManager.BinarySerialize<int>(366, Application.persistentDataPath + "0dc335327885");
        DataManager.BinarySerialize<int>(2, Application.persistentDataPath + "0dc335168850");

        // ***** 스테이지 정보 불러오기 **************************************************************************************************
        try {
            // The saved record is read only when the matching PlayerPrefs value is positive;
            // otherwise the defaults stand. The file is then rewritten with both values, so a
            // first launch creates it. Any exception shows ErrorDialog and skips the rewrite.
            if(PlayerPrefs.GetInt("Stage", 0) > 0) {
                this.stage = DataManager.BinaryDeserialize<Data0>(Application.persistentDataPath + "0da123512773").saveStage;
            }

            if(PlayerPrefs.GetInt("HiddenStage", 0) > 0) {
                this.hidden = DataManager.BinaryDeserialize<Data0>(Application.persistentDataPath + "0da123512773").saveHidden;
            }

            DataManager.BinarySerialize<Data0>(new Data0(this.stage, this.hidden), Application.persistentDataPath + "0da123512773");
        }
        catch {
            Instantiate(Resources.Load("UI/ErrorDialog"));
        }

        // ***** 음소거 정보 불러오기 ****************************************************************************************************
        if(PlayerPrefs.GetInt("Mute", 0) == 1) {
            // Mute is only switched on here; a pref other than 1 leaves the static flag as it was.
            PublicVariables.isMute = true;
        }
    }

    private void Start() {
        // 안드로이드 광고 설정
        if(Application.platform == RuntimePlatform.Android) {
            MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        }

        GameObject.Find("Canvas").transform.Find("Text0").GetComponent<Text>().text = ("Ver." + Application.version + "\n" + "@Example Studio");
    }

    private void Update() {
        // Escape opens ExitDialogMenu if none is tracked, otherwise it closes the tracked one.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(menus.Count < 1) {
                GameObject dialog = Instantiate(Resources.Load("UI/ExitDialogMenu")) as GameObject;
                menus.Add(dialog);
            }
            else {
                Destroy(menus[0]);
                menus.RemoveRange(0, 1);
            }
        }

        // ********************** 터치 이벤트 - Auto Function 사용 시 콜라이더 존재해야함 ********************
        if(Input.touchCount > 0) {
            // Only the first touch is read; Began records the object hit, and Ended acts on it.
            if(Input.GetTouch(0).phase == TouchPhase.Began) {
                // A zero-length ray finds only 2D colliders that overlap the touched world point.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                if(hit.collider != null) {
                    this.target = hit.transform.gameObject;
                }
            }

            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);
                
                if(hit.collider != null && this.target == hit.transform.gameObject) {
                    // Cases match GameObject names, so a renamed prefab child stops responding.
                    switch(hit.collider.gameObject.name) {
                        case "StartButton":
                            // Ignored while a version check is in flight.
                            if(!wait) {
                                wait = true;
                                StartCoroutine("VersionCheck");
                                this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            }
                            break;
                        case "ExitButton":
                            this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            StartCoroutine("Exit");
                            break;
                        case "CancelB":
                            // Closes the dialog that owns the button; unlike CancelButton, it does
                            // not touch menus.
                            Destroy(hit.transform.parent.gameObject);
                            this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            break;
                        case "CancelButton":
                            Destroy(menus[0]);
                            menus.RemoveRange(0, 1);
                            this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            break;
                        case "UpdateB":
                            Application.OpenURL(this.uri);
                            break;
                        case "Stage":
                            // A slot with isEmpty false is unlocked. Random.Range with ints
                            // excludes 15, so one of Loading0 to Loading14 is spawned, and it
                            // loads the scene "Stage" plus the slot number.
                            if(!hit.transform.GetComponent<Slot>().isEmpty) {
                                GameObject loading = Instantiate(Resources.Load("UI/Loading/Loading" + UnityEngine.Random.Range(0, 15))) as GameObject;
                                loading.GetComponent<Loading>().stage = "Stage" + hit.transform.GetComponent<Slot>().slot;
                            }
                            else {
                                // A locked slot writes a message into its dialog's Text and plays
                                // the fail sound.
                                hit.transform.parent.parent.Find("Text").GetComponent<TextMesh>().text = "조건을 충족하지 못했습니다.";
                                this.gameObject.transform.Find("Sounds").Find("Fail").GetComponent<AudioSource>().Play();
                            }
                            break;
                        case "LeftB":
                            if(page > 1) {
                                // Each page is 10 world units wide; the root Slot.slot is the page
                                // count. Going back from page 2 of 3 shifts Stages right and shows
                                // "1/3".
                                hit.transform.parent.Find("Stages").Translate(new Vector3(10, 0 ,0), Space.World);
                                --page;
                                hit.transform.parent.Find("Page").GetComponent<TextMesh>().text = page.ToString() + "/" + hit.transform.parent.GetComponent<Slot>().slot;
                            }
                            this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            break;
                        case "RightB":
                            if(page < hit.transform.parent.GetComponent<Slot>().slot) {
                                // Shifts Stages left to show the next page; the label becomes
                                // "page/total".
                                hit.transform.parent.Find("Stages").Translate(new Vector3(-10, 0 ,0), Space.World);
                                ++page;
                                hit.transform.parent.Find("Page").GetComponent<TextMesh>().text = page.ToString() + "/" + hit.transform.parent.GetComponent<Slot>().slot;
                            }
                            this.gameObject.transform.Find("Sounds").Find("Button").GetComponent<AudioSource>().Play();
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fetches the store page, takes the 120 characters from "Current Version", and finds the first
    /// digit 0 to 9 followed by a dot. The five characters starting two before that match are
    /// compared with Application.version; for "1.0.3", i = 0 matches "0." and the result is
    /// "1.0.3". A failed parse throws into the catch, and a network error shows ServerDialog.
    /// Either way, wait is cleared at the end.
    /// </summary>
    IEnumerator VersionCheck() {
        UnityWebRequest web = UnityWebRequest.Get(uri);
        yield return web.SendWebRequest();

        if(!web.isNetworkError) {
            try {
                string text = web.downloadHandler.text;
                string version = text.Substring(text.IndexOf("Current Version"), 120);
                int point = 0;
                int i = 0;

                while(true) {
                    point = version.IndexOf(i + ".");
                    if(point != -1 || i > 9) {
                        break;
                    }
                    i++;
                }

                string result = version.Substring(point - 2, 5);

                if(result == Application.version) {
                    GameObject dialog = Instantiate(Resources.Load("UI/StageDialog")) as GameObject;
                    
                    for(int j = 0; j < this.stage; j++) {
                        // Unlocks children 1 to stage, capped by the child count. With stage 3 and
                        // five children, children 1 to 3 open; with stage 10, only 1 to 4 do.
                        if(j + 1 >= dialog.transform.Find("Stages").childCount) {
                            break;
                        }
                        else {
                            dialog.transform.Find("Stages").GetChild(j + 1).GetComponent<Slot>().isEmpty = false;
                        }
                    }
                    dialog.transform.Find("Page").GetComponent<TextMesh>().text = page.ToString() + "/" + dialog.GetComponent<Slot>().slot;
                }
                else {
                    Instantiate(Resources.Load("UI/UpdateDialog"));
                }
            }
            catch {
                Instantiate(Resources.Load("UI/VersionErrorDialog"));
            }
        }
        else {
            Instantiate(Resources.Load("UI/ServerDialog"));
        }
        wait = false;
    }
    IEnumerator Exit() {
        // Waits 0.025 s of unscaled time, so the wait still ends when timeScale is 0, then kills
        // the process directly.
        yield return new WaitForSecondsRealtime(0.025f);
        Process current = Process.GetCurrentProcess();
        current.Kill();
    }
}
