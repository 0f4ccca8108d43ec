/*
 * Data component read by MainMenu: slot is a stage number on stage buttons and the page count on
 * the dialog root; isEmpty true marks a stage locked.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
    public int slot = 0;
    public int value = 0;
    public bool existRight = false;
    public bool existLeft = false;
    public bool existUp = false;
    public bool existDown = false;
    public bool existRightUp = false;
    public bool existLeftUp = false;
    public bool existRightDown = false;
    public bool existLeftDown = false;
    public bool isEmpty = true;
}
