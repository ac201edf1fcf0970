/*
 * Runs the completed-puzzle screen: on enable it loads the finished picture, marks that puzzle
 * finished and saved, and sizes the popup and next button for the screen's aspect ratio. The
 * wallpaper and next-puzzle buttons act at once when offline, or otherwise request an interstitial
 * ad and record the pending action in the static nextFunction, so the native-interstitial panel's
 * install and tap-to-continue handlers can resume it. A static press counter survives scene loads,
 * and on even counts CheckRateStatus may show the rate dialog in place of an ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.IO;
using ArabicSupport;

public class GalleryPhotoContainer : MonoBehaviour
{
    public Image gallerySetPhoto;
    public GameObject YellowBackground;
    public GameObject NextButton;    
    public GameObject TopImageNative;
    public GameObject GameLogoNative;
    public Text LogoTextNative;
    public Text BodyTextNative;

    /// <summary>
    /// Layout values for the native interstitial panel, written by SetSplashElements on each call
    /// and used only there.
    /// </summary>
    private float TopImageWidth;
    private float TopImageHeight;
    private float GameLogoPosY;
    private float GameLogoWidth;
    private float GameLogoHeight;
    private float LogoTextPosY;
    private float LogoTextWidth;
    private float LogoTextHeight;
    private float bodyTextPosY;
    private float bodyTextWidth;
    private float bodyTextHeight;
    /// <summary>
    /// Pending action, "setAsWallpaper" or "nextPuzzle", read by ClickedOnInstall and
    /// ClickedOnTapToContinue; it is never cleared, so it keeps the last value set.
    /// </summary>
    public static string nextFunction = string.Empty;

    /// <summary>
    /// Counts next-game presses for the lifetime of the app rather than per screen, because it is
    /// static; CheckRateStatus uses its parity.
    /// </summary>
    static int numberOfSessionInGameplay = 0;
    public GameObject RateDialog;
    protected void OnEnable()
    {
        UcitajSliku();

        float popupTextWidth = 0;
        // Popup height is 1495 for every aspect ratio; only the width and next-button sizes vary,
        // with the final else covering any ratio other than 1:2 and 3:4.
        float popupTextHeight = 1495;
        float nextButtonTextWidth = 0;
        float nextButtonTextHeight = 0;
        float nextButtonLogoWidth = 0;
        float nextButtonLogoHeight = 0;
        float nextButtonLogoPosY = 0;

        if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._1_2)
        {
            popupTextWidth = 900;
            nextButtonTextWidth = 160;
            nextButtonTextHeight = 925;
            nextButtonLogoPosY = 124;
            nextButtonLogoWidth = 430;
            nextButtonLogoHeight = 160;
        }
        else if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
            popupTextWidth = 1400;
            nextButtonTextWidth = 180;
            nextButtonTextHeight = 1500;
            nextButtonLogoPosY = 124;
            nextButtonLogoWidth = 700;
            nextButtonLogoHeight = 180;
        }
        else
        {
            popupTextWidth = 1048;
            nextButtonTextWidth = 180;
            nextButtonTextHeight = 1100;
            nextButtonLogoPosY = 124;
            nextButtonLogoWidth = 500;
            nextButtonLogoHeight = 180;
        }
        YellowBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(popupTextWidth, popupTextHeight);
        // The value named height goes into x here, so for 1:2 the first child becomes 925 wide and
        // 160 tall.
        NextButton.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(nextButtonTextHeight, nextButtonTextWidth);
        NextButton.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(nextButtonLogoWidth, nextButtonLogoHeight);
        NextButton.transform.GetChild(1).localPosition = new Vector3(0, nextButtonLogoPosY, 0);
    }

    private void UcitajSliku()
    {
        Sprite puzzleSprite = new Sprite();

        string linkPuzzlePhoto = string.Empty;
        // The stored index is a string; a non-numeric value makes int.Parse throw, and a missing
        // key gives puzzle 1.
        int indexPuzzle = int.Parse(PlayerPrefs.GetString("NazivSlike", "1"));
        // Indices below 6 load from Resources and take a 512 by 512 region, so index 3 loads
        // Images/slika3; larger indices read pic_N.jpg from the persistent folder, so index 7
        // reads .../pic_7.jpg, and take 1024 by 1024.
        if (indexPuzzle < 6)
        {
            Texture2D loadedTexture = (Texture2D)Resources.Load("Images/" + "slika" + indexPuzzle);
            puzzleSprite = Sprite.Create(loadedTexture, new Rect(0.0f, 0.0f, 512f, 512f), new Vector2(0.5f, 0.5f));
        }
        else
        {
            // When the file is absent the blank sprite created above stays, and the puzzle is
            // still marked finished below.
            if (File.Exists(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + indexPuzzle + ".jpg"))
            {
                Debug.Log("POSTOJI SLIKA SA INDEKSOM: " + indexPuzzle);
                linkPuzzlePhoto = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + indexPuzzle + ".jpg";
                Texture2D loadedTexture = LoadJPG(linkPuzzlePhoto);
                puzzleSprite = Sprite.Create(loadedTexture, new Rect(0.0f, 0.0f, 1024f, 1024f), new Vector2(0.5f, 0.5f));

            }
        }
        // Marking and saving happen on each enable, so reopening this screen for a finished puzzle
        // writes the same state again.
        LoaderSlicica.listOfPuzzles[indexPuzzle]._puzzleFinished = true;
        LoaderSlicica.Loader.SaveAllToPlayerPrefs();
        gallerySetPhoto.sprite = puzzleSprite;
        Debug.Log("UCITAO SLIKU");
    }

    //koristi se za otvaranje fotografija koje se nalaze da persistent path-u i kao extenzija ima .jpg
    public static Texture2D LoadJPG(string filePath)
    {
        // Returns null when the file does not exist; UcitajSliku checks existence before calling.
        Texture2D tex = null;
        byte[] fileData;
        if (File.Exists(filePath))
        {
            fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }

        return tex;
    }

    public void ClickedOnSetAsWallpaperButton()
    {
        Debug.Log("IMA REKALME: " + Komunikacija._instance.hasAds);
        var pressedButton = this.gameObject.transform.GetChild(2);
        // The coroutine is started by name, so renaming ShowButtonPressedState breaks this call
        // without a compile error.
        StartCoroutine("ShowButtonPressedState", pressedButton);
        // Set before the ad is requested so the native-interstitial handlers know to continue with
        // the wallpaper action.
        nextFunction = "setAsWallpaper";
        if (Podesavanja.isOnline())
        {
            Komunikacija._instance.ShowInterstitialAd("set_as_wallpaper", "SetAsWallpaper", "zadnjiEkran");
        }
        else
        {
            PodesiScenu.instanca.KliknutoNaSetAsWallpaper();
        }
    }

    public void ClickedOnShareButton()
    {
        var pressedButton = this.gameObject.transform.GetChild(0).GetChild(0).GetChild(4);
        StartCoroutine("ShowButtonPressedState", pressedButton);

        int indexPuzzle = int.Parse(PlayerPrefs.GetString("NazivSlike", "1"));
        // Always builds the downloaded-file path: for puzzles below 6, which load from Resources,
        // the loader writes that file too (CreateImageInMemmory).
        string path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + indexPuzzle + ".jpg";
        Komunikacija._instance.ShareImage(path);
    }

    public void ClickedOnHomeOptionButton()
    {
        // Both flags are set and the puzzle holder and its first child are reactivated before the
        // switch to the gallery scene.
        LoaderSlicica.kliknutoNaHomeButton = true;
        PodesiScenu.nextGamePressed = false;
        var pressedButton = this.gameObject.transform.GetChild(0).GetChild(0).GetChild(2);
        StartCoroutine("ShowButtonPressedState", pressedButton);
        LoaderSlicica.Loader.holderForPuzzleHolder.transform.GetChild(0).gameObject.SetActive(true);
        LoaderSlicica.Loader.puzzleHolder.SetActive(true);

        SceneManager.LoadScene("02. GalleryPage");
    }

    public void ClickedOnPlayAgainButton()
    {
        var pressedButton = this.gameObject.transform.GetChild(0).GetChild(0).GetChild(3);
        StartCoroutine("ShowButtonPressedState", pressedButton);
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect, 0);
        SceneManager.LoadScene("03. GamePage");
    }

    public void ClickedOnNextGameButton()
    {
        var pressedButton = this.gameObject.transform.GetChild(3).GetChild(1);
        
        // Pre-increment means the first press passes 1 and the second passes 2; when
        // CheckRateStatus returns false the rate dialog is up and this press does nothing else.
        bool showCommercial = CheckRateStatus(++numberOfSessionInGameplay);
        Debug.Log("POZOVI REKLAME showCommercial: " + showCommercial);
        
        if (showCommercial)
        {
            if(Podesavanja.isOnline())
            {
                nextFunction = "nextPuzzle";
                Komunikacija._instance.ShowInterstitialAd("play_next_puzzle", "NextGame", "zadnjiEkran");
            }else
            {
                PodesiScenu.instanca.KliknutoNaNextButton();
            }
        }
    }

    IEnumerator ShowButtonPressedState(Transform clickedButton)
    {
        // Tints the button's first child image to 75 percent grey for half a second, then back to
        // white; the wait stops if this object is deactivated first.
        var colorValue = .75f;
        clickedButton.GetChild(0).GetComponent<Image>().color = new Color(colorValue, colorValue, colorValue, 1);
        yield return new WaitForSeconds(.5f);
        colorValue = 1f;
        clickedButton.GetChild(0).GetComponent<Image>().color = new Color(colorValue, colorValue, colorValue, 1);
    }

    public void ShowNativeInterstitial()
    {
        SetSplashElements();
        // The parent's third child is the native interstitial panel; the install, tap-to-continue
        // and hide handlers deactivate the same child.
        this.gameObject.transform.parent.GetChild(2).gameObject.SetActive(true);
    }

    public void ClickedOnInstall()
    {
        // Install opens the ad before hiding and resuming, while tap-to-continue hides and resumes
        // first and closes the interstitial last; if nextFunction holds neither value only the
        // panel is hidden.
        Komunikacija._instance.OpenNativeAdInterstitial();
        this.gameObject.transform.parent.GetChild(2).gameObject.SetActive(false);
        if (nextFunction == "setAsWallpaper")
        {
            PodesiScenu.instanca.KliknutoNaSetAsWallpaper();
        }else if(nextFunction == "nextPuzzle")
        {
            PodesiScenu.instanca.KliknutoNaNextButton();
        }
    }

    public void ClickedOnTapToContinue()
    {
        this.gameObject.transform.parent.GetChild(2).gameObject.SetActive(false);
        Debug.Log("SET AS WALLPAPER NEXT FUNCTION: " + nextFunction);
        if (nextFunction == "setAsWallpaper")
        {
            PodesiScenu.instanca.KliknutoNaSetAsWallpaper();
        }
        else if (nextFunction == "nextPuzzle")
        {
            PodesiScenu.instanca.KliknutoNaNextButton();
        }
        Komunikacija._instance.CloseNativeInterstitialUnity();
    }

    public void HideNativeLastScreen()
    {
        this.gameObject.transform.parent.GetChild(2).gameObject.SetActive(false);
    }

    public void SetSplashElements()
    {
        // Three layouts: 1:2, 3:4, and a default for any other ratio; positions are y offsets with
        // x kept at 0.
        if(Podesavanja.myAspectRatio == Podesavanja.AspecRatio._1_2)
        {
            TopImageWidth = 950;
            TopImageHeight = 500;
            GameLogoPosY = 80;
            GameLogoWidth = 380;
            GameLogoHeight = 330;
            LogoTextPosY = -170;
            LogoTextWidth = 920;
            LogoTextHeight = 175;
            bodyTextPosY = -350;
            bodyTextWidth = 920;
            bodyTextHeight = 160;
        }
        else if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
            TopImageWidth = 1486;
            TopImageHeight = 750;
            GameLogoPosY = -70;
            GameLogoWidth = 370;
            GameLogoHeight = 330;
            LogoTextPosY = -320;
            LogoTextWidth = 1336;
            LogoTextHeight = 150;
            bodyTextPosY = -480;
            bodyTextWidth = 1330;
            bodyTextHeight = 120;
        }
        else
        {
            TopImageWidth = 1090;
            TopImageHeight = 550;
            GameLogoPosY = 80;
            GameLogoWidth = 380;
            GameLogoHeight = 340;
            LogoTextPosY = -170;
            LogoTextWidth = 1090;
            LogoTextHeight = 150;
            bodyTextPosY = -350;
            bodyTextWidth = 1090;
            bodyTextHeight = 160;
        }

        TopImageNative.GetComponent<RectTransform>().sizeDelta = new Vector2(TopImageWidth, TopImageHeight);
        GameLogoNative.transform.localPosition = new Vector3(0, GameLogoPosY, 0);
        GameLogoNative.GetComponent<RectTransform>().sizeDelta = new Vector2(GameLogoWidth, GameLogoHeight);
        LogoTextNative.transform.localPosition = new Vector3(0, LogoTextPosY, 0);
        LogoTextNative.GetComponent<RectTransform>().sizeDelta = new Vector2(LogoTextWidth, LogoTextHeight);
        BodyTextNative.transform.localPosition = new Vector3(0, bodyTextPosY, 0);
        BodyTextNative.GetComponent<RectTransform>().sizeDelta = new Vector2(bodyTextWidth, bodyTextHeight);
    }

    private bool CheckRateStatus(int numberOfSessionInGameplay)
    {
        bool showCommercial = true;
        var rated = false;
        // Missing keys leave rated false and keep the in-memory rateDialogShown value.
        if (PlayerPrefs.HasKey("Rated"))
        {
            rated = PlayerPrefsX.GetBool("Rated");
        }

        if (PlayerPrefs.HasKey("RatedDialogShown"))
        {
            Podesavanja.rateDialogShown = PlayerPrefsX.GetBool("RatedDialogShown");
        }

        // The dialog shows only while unrated, online, on an even count and not shown before:
        // press 1 returns true, press 2 shows the dialog and returns false, and press 4 finds the
        // flag saved and returns true.
        if (rated == false && Podesavanja.isOnline() && numberOfSessionInGameplay % 2 == 0 && Podesavanja.rateDialogShown == false)
        {
          showCommercial = false;
          Komunikacija._instance.LogOnFirebase("Rate_Google_Play_dijalog");
          RateDialog.SetActive(true);
          Podesavanja.rateDialogShown = true;
            PlayerPrefsX.SetBool("RatedDialogShown", true);
        }
        return showCommercial;
    }

 }
