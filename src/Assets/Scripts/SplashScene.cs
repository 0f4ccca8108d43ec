/*
 * Waits 1.5 seconds of scaled time after the splash scene starts, then replaces it with the
 * MainMenu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    private void Start() {
        StartCoroutine("Splash");
    }

    IEnumerator Splash() {
        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("MainMenu");
    }
}
