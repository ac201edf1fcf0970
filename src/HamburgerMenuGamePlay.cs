/*
 * Opens and closes the gameplay settings panel by sliding and scaling the first child of
 * SettingsScreen, hiding the HUD while the panel is open. The hamburger click starts
 * StartSettingsAnimation only when the panel is inactive. The back click reverses the animation
 * when the panel is open; otherwise it sets static flags, reactivates Loader.puzzleHolder and
 * loads "02. GalleryPage". Both coroutines are started by string so they can be stopped by name,
 * and they share the animationTime field. The board offsets and slide distances depend on
 * Podesavanja.myAspectRatio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static LoaderSlicica;

public class HamburgerMenuGamePlay : MonoBehaviour
{
    public GameObject SettingsScreen;
    public GameObject puzzlePiecesHolder;
    /// <summary>
    /// Shared progress timer in seconds; each lerp uses animationTime * 10, so a slide covers its
    /// full distance once about 0.1 s has accumulated.
    /// </summary>
    float animationTime;

    public void ClickedOnHamburgerMenu()
    {
        // Whether the panel's first child is active is the only open/closed state.
        if (!SettingsScreen.transform.GetChild(0).gameObject.activeSelf)
        {
            StartCoroutine("StartSettingsAnimation");
            SetHudVisibility(false);
        }
    }

    public void ClickedOnBackButton()
    {
        Debug.Log("POZVAO BACK IZ TRECE SCENE");
        if (SettingsScreen.transform.GetChild(0).gameObject.activeSelf)
        {
            // Stops a still-running opening slide and zeroes the shared timer so the reverse lerp
            // starts from t = 0 rather than from the opening's progress.
            StopCoroutine("StartSettingsAnimation");
            animationTime = 0;
            StartCoroutine("ReverseSettingsAnimation");
            SetHudVisibility(true);
        }
        else
        {
            // These static flags and the reactivated puzzle holder are set before the gallery
            // scene loads.
            Podesavanja.kilknutoNaBack = true;
            PodesiScenu.nextGamePressed = false;
            Loader.puzzleHolder.SetActive(true);
           
            SceneManager.LoadScene("02. GalleryPage");
        }
    }

    /// <summary>
    /// Relies on hierarchy order: the first four children of this object, the second child of its
    /// parent, and the first child of puzzlePiecesHolder, so reordering them in the scene changes
    /// what gets hidden.
    /// </summary>
    void SetHudVisibility(bool status)
    {
        this.gameObject.transform.GetChild(0).gameObject.SetActive(status);
        this.gameObject.transform.GetChild(1).gameObject.SetActive(status);
        this.gameObject.transform.GetChild(2).gameObject.SetActive(status);
        this.gameObject.transform.GetChild(3).gameObject.SetActive(status);
        this.gameObject.transform.parent.GetChild(1).gameObject.SetActive(status);
        puzzlePiecesHolder.transform.GetChild(0).gameObject.SetActive(status);
    }

    /// <summary>
    /// Activates the panel first so it is visible during the slide from x = 500 to 0, while the
    /// board shrinks from scale 1 to 0.9.
    /// </summary>
    public IEnumerator StartSettingsAnimation()
    {
        SettingsScreen.transform.GetChild(0).gameObject.SetActive(true);
        Vector3 startPos = new Vector3(500, 0, 0);
        Vector3 endPos = new Vector3(0, 0, 0);
        Vector3 startSize = new Vector3(1, 1, 1);
        Vector3 endSize = new Vector3(0.9f, 0.9f, 1f);
        Vector2 offsetMinBoard = new Vector2();
        Vector2 offsetMaxBoard = new Vector2();
        float scrollViewWidht = 0;
        // Stays 0 in every branch, so the scroll view's sizeDelta height is set to 0.
        float scrollViewHeight = 0;

        // _1_2 gives a scroll width of 490, _3_4 gives 700, and any other ratio gives 525.
        if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._1_2)
        {
            offsetMinBoard = new Vector2(-50, 0);
            offsetMaxBoard = new Vector2(-383, -9);
            scrollViewWidht = 490;
        }
        else if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
            offsetMinBoard = new Vector2(-275.5f, 0);
            offsetMaxBoard = new Vector2(-608.5f, -9);
            scrollViewWidht = 700;
        }
        else
        {
            offsetMinBoard = new Vector2(-114.5f, 0);
            offsetMaxBoard = new Vector2(-447.5f, -9);
            scrollViewWidht = 525;
       
        }

        SettingsScreen.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(scrollViewWidht, scrollViewHeight);
        
        // Ends only when x equals 0 exactly; this is reached once t hits 1 and Lerp returns
        // endPos, e.g. after about six 0.0167 s steps at 60 fps.
        while (SettingsScreen.transform.GetChild(0).localPosition.x != endPos.x)
        {
            yield return new WaitForSeconds(0.01f);
            // animationTime is a field shared with ReverseSettingsAnimation and is reset to 0 by the
            // check after each loop, or by back when it stops this slide.
            animationTime += Time.deltaTime;
            SettingsScreen.transform.GetChild(0).localPosition = Vector3.Lerp(startPos, endPos, animationTime * 10f);
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).localScale = Vector3.Lerp(startSize, endSize, animationTime * 10f);
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<RectTransform>().offsetMin = offsetMinBoard;
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<RectTransform>().offsetMax = offsetMaxBoard;

        }
        if (SettingsScreen.transform.GetChild(0).localPosition.x == endPos.x)
        {
            // Resetting the shared timer lets the next open or close start from t = 0.
            animationTime = 0;
            StopCoroutine("StartSettingsAnimation");
        }
    }

    /// <summary>
    /// Slides the panel from x = 0 out to a ratio-dependent x: 500 for _1_2, -1320 for _3_4, -950
    /// otherwise, while scaling the board back from 0.9 to 1.
    /// </summary>
    public IEnumerator ReverseSettingsAnimation()
    {
        Vector3 startPos = new Vector3();
        Vector3 endPos = new Vector3();
        Vector3 startSize = new Vector3();
        Vector3 endSize = new Vector3();
        Vector2 offsetMinBoard = new Vector2();
        Vector2 offsetMaxBoard = new Vector2();
        float dividerWidth = 0;

        // Board offsets are assigned only for _1_2; in the other ratios both offsets stay zero
        // vectors and are applied as such every step.
        if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._1_2)
        {
            startPos = new Vector3(500, 0, 0);
            endPos = new Vector3(0, 0, 0);
            startSize = new Vector3(1, 1, 1);
            endSize = new Vector3(0.9f, 0.9f, 1f);
            offsetMinBoard = new Vector2(-50, 0);
            offsetMaxBoard = new Vector2(-383, -9);
            dividerWidth = 1024;
        }
        else if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
            startPos = new Vector3(-1320, 0, 0);
            endPos = new Vector3(0, 0, 0);
            startSize = new Vector3(1, 1, 1);
            endSize = new Vector3(0.9f, 0.9f, 1f);
            dividerWidth = 2048;
        }
        else
        {
            startPos = new Vector3(-950, 0, 0);
            endPos = new Vector3(0, 0, 0);
            startSize = new Vector3(1f, 1f, 1f);
            endSize = new Vector3(0.9f, 0.9f, 1f);
            dividerWidth = 1300;
        }

        // Same timing as the opening: the loop ends when t reaches 1 and x lands exactly on
        // startPos.x.
        while (SettingsScreen.transform.GetChild(0).localPosition.x != startPos.x)
        {
            yield return new WaitForSeconds(0.01f);
            animationTime += Time.deltaTime;
            SettingsScreen.transform.GetChild(0).localPosition = Vector3.Lerp(endPos, startPos, animationTime * 10f);
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).localScale = Vector3.Lerp(endSize, startSize, animationTime * 10f);
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<RectTransform>().offsetMin = offsetMinBoard;
            SettingsScreen.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<RectTransform>().offsetMax = offsetMaxBoard;
        }
        if (SettingsScreen.transform.GetChild(0).localPosition.x == startPos.x)
        {
            animationTime = 0;
            StopCoroutine("ReverseSettingsAnimation");
        }
        // Deactivating the panel is what makes the hamburger and back handlers treat it as closed
        // again.
        SettingsScreen.transform.GetChild(0).gameObject.SetActive(false);
    }
}
