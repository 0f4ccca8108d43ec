/*
 * Loads the scene named by stage in the background with activation held back, while a text cycles
 * through one to three dots. The new scene activates only after a minimum number of physics steps
 * has passed and the load has reached its held point.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    private int order = 0;
    /// <summary>
    /// Counts physics steps since start and drives both the minimum wait and the dot cycle.
    /// </summary>
    private int count = 0;
    private AsyncOperation load = null;
    /// <summary>
    /// Must be set before Start runs; MainMenu assigns it right after Instantiate, which comes
    /// before Start.
    /// </summary>
    public string stage = String.Empty;

    private void Start()
    {
        //씬로딩
        load = SceneManager.LoadSceneAsync(stage);
        //즉시실행되는 액션을 일시정지
        load.allowSceneActivation = false;
    }

    private void FixedUpdate()
    {
        count++;
        
        // With activation held, progress stops at 0.9, so this waits for at least 90 steps and a
        // fully loaded scene.
        if(count >= 90 && load.progress >= 0.9f)
            load.allowSceneActivation = true;

        //로딩문구 연출
        if(count%10 == 0) {
            // Every 10 steps the text advances '.', '..', '...' and then wraps; order holds which
            // text comes next.
            if(order == 0) {
                order++;
                this.gameObject.GetComponent<TextMesh>().text = "Loading.";
            }
            else if(order == 1) {
                order++;
                this.gameObject.GetComponent<TextMesh>().text = "Loading..";
            }
            else if(order == 2) {
                order = 0;
                this.gameObject.GetComponent<TextMesh>().text = "Loading...";
            }
        }
    }
}
