/*
 * Mirrors PublicVariables.isMute onto this object's AudioSource on every physics step.
 */
using UnityEngine;

public class AutoAudio : MonoBehaviour
{
    private void FixedUpdate() {
        this.gameObject.GetComponent<AudioSource>().mute = PublicVariables.isMute;
    }
}
