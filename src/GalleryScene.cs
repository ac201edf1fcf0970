using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using static LoaderSlicica;

/// <summary>
/// The gallery's own controls: taps on the grid's pictures and locks, the back button, the back key,
/// and opening a picture again when the game sends the player back (next game, number of pieces).
/// </summary>
public class GalleryScene : MonoBehaviour
{
    public GameObject hamburgerMenuButton;
    public GameObject backButton;
    public GameObject settingsScreen;
    public GameObject creditsScreen;
    public GameObject startMenuHolder;
    public GameObject buyDialog;
    public GameObject quitDialog;
    public DialogController dialogController;

    void OnEnable()
    {
        // The game scene hides the grid's screen (ScreenController); back here it shows again.
        Loader.holderForPuzzleHolder.transform.GetChild(0).gameObject.SetActive(true);
    }

    void Start()
    {
        // After "change number of pieces" in the game, the start menu opens for the same picture.
        if (SettingsGamePageScript.clickedOnChangeNumberOfPieces)
        {
            SettingsGamePageScript.clickedOnChangeNumberOfPieces = false;
            Loader.CheckLargeImageStatus(PlayerPrefs.GetString("NazivSlike", "0"));
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClickedOnBackKey();
        }
    }

    /// <summary>
    /// "slikaN" keeps N in NazivSlike and opens picture N; "LockedN" shows the buy dialog.
    /// </summary>
    public void ClickOn(string imeObjekta)
    {
        string broj = Regex.Match(imeObjekta, @"\d+").Value;
        if (imeObjekta.StartsWith("slika"))
        {
            PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
            PlayerPrefs.SetString("NazivSlike", broj);
            PlayerPrefs.Save();
            Loader.CheckLargeImageStatus(broj);
        }
        else if (imeObjekta.StartsWith("Locked"))
        {
            buyDialog.SetActive(true);
        }
    }

    /// <summary>
    /// Next game: the picture after NazivSlike opens (after the last one, the first).
    /// </summary>
    public void CheckNexImageStatus()
    {
        PodesiScenu.nextGamePressed = false;
        Loader.downloadingScreen.transform.GetChild(0).gameObject.SetActive(false);
        Loader.Header.SetActive(true);
        int sledeca = (int.Parse(PlayerPrefs.GetString("NazivSlike", "0")) + 1) % listOfPuzzles.Count;
        ClickOn("slika" + sledeca);
    }

    /// <summary>
    /// Closes the credits, settings and start menu and shows the grid again.
    /// </summary>
    public void ClickedOnBackButton()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        creditsScreen.SetActive(false);
        settingsScreen.SetActive(false);
        startMenuHolder.SetActive(false);
        backButton.SetActive(false);
        hamburgerMenuButton.SetActive(true);
        Loader.puzzleHolder.SetActive(true);
    }

    /// <summary>
    /// The back key closes the open dialog, else the open screen, else asks to quit.
    /// </summary>
    void ClickedOnBackKey()
    {
        GameObject dijalog = dialogController.GetCurrentActiveDialog();
        if (dijalog != null)
        {
            dijalog.SetActive(false);
            OmoguciSkrol(true);
        }
        else if (backButton.activeSelf)
        {
            ClickedOnBackButton();
        }
        else
        {
            OmoguciSkrol(false);
            quitDialog.SetActive(true);
        }
    }

    void OmoguciSkrol(bool status)
    {
        GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>().enabled = status;
    }
}
