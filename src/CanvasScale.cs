/*
 * At load, forces a fullscreen 16:9 resolution from the current width and keeps the screen awake.
 */
using UnityEngine;

public class CanvasScale : MonoBehaviour
{
    private void Awake()
    {
        Screen.SetResolution(Screen.width, (Screen.width * 9) / 16, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
