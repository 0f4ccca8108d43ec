/*
 * Static state shared across scenes: the mute flag MainMenu sets and AutoAudio applies, and the
 * key Arrow uses to XOR-mask damage values.
 */
using UnityEngine;

public class PublicVariables {
    public static bool isMute = false;
    public static int lockKey = -184327731;
}
