/*
 * Tracks the screen size in the static ScreenSize by polling. Start records the current size and
 * starts a coroutine that waits 2 seconds and then checks every 0.3 seconds. On a change, it calls
 * calculate_rects and updates the stored values. InitSize lets other code fill ScreenSize before
 * Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class Resize : MonoBehaviour
{
    #region Public reference
    int lastWidth, lastHeight;
    bool stay = true;
    public static Vector2 CanvasSize = new Vector2(360,600);
    public static Vector2 ScreenSize;

    #endregion
    private void Awake()
    {
        calculate_rects();
        DontDestroyOnLoad(this);
    }
    public static void InitSize()
    {
        ScreenSize.x = Screen.width;
        ScreenSize.y = Screen.height;
    }
    // Use this for initialization
    void Start()
    {
        ScreenSize.x = Screen.width;
        ScreenSize.y = Screen.height;

        lastWidth = Screen.width;
        lastHeight = Screen.height;
        StartCoroutine(check_for_resize());
    }

    IEnumerator check_for_resize()
    {
        // Started by Start; the first check is delayed 2 seconds.
        yield return new WaitForSeconds(2);

        // The loop runs until OnDestroy clears stay.
        while (stay)
        {
            if (lastWidth != Screen.width ||
                lastHeight != Screen.height)
            {
                calculate_rects();
                lastWidth = Screen.width;
                lastHeight = Screen.height;
                ScreenSize.x = Screen.width;
                ScreenSize.y = Screen.height;
            }

            yield return new WaitForSeconds(.3f);
        }
    }

    private void OnDestroy()
    {
        stay = false;
    }

    void calculate_rects()
    {
      
    }
}
