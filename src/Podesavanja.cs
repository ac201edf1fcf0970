/*
 * Keeps the game's settings and shared state in static fields that any scene can read and write:
 * the net flag, catalog and store links, folder names, download state and layout numbers.
 * SetAspectRatio divides the screen's height by its width and writes one of three fixed sets of
 * layout values, together with myAspectRatio. Until it runs, every layout field is zero and
 * myAspectRatio stays _9_16. Prepare_For_Download joins persistentDataPath, ime_foldera and the
 * three subfolder names into folder paths. PodesiScenu joins the same names to build a picture's
 * file path.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// The game's settings and shared state: net status, folder names, catalog links, the bundled
/// pictures' URLs and the layout values for the screen's aspect ratio.
/// </summary>
public class Podesavanja
{
    public enum AspecRatio
    {
        _9_16,
        _3_4,
        _1_2
    }

    /// <summary>
    /// Stays at this value until SetAspectRatio runs; its final else branch picks the same value.
    /// </summary>
    public static AspecRatio myAspectRatio = AspecRatio._9_16;

    //NET
    public static bool ima_net = false;

    /// <summary>
    /// Reads only the stored flag and makes no network check, so the result is only as current as
    /// the last write to ima_net.
    /// </summary>
    public static bool isOnline()
    {
        return ima_net;
    }

    //LINKOVI
    public static string linkZaJson = "https://app-site.example/jigsaw/slike.json";
    public static string requestUrl = "https://api-metrics.flurry.example/public/v1/data/eventMetrics/Event?metrics=occurrences&dimensions=event|name";
    public static string FreeJigsawPuzzlesLink = "https://play.google.com/store/apps/details?id=com.example.freejigsawpuzzles";
    public static string JigsawPuzzlesMagicLink = "https://play.google.com/store/apps/details?id=com.example.jigsawpuzzlesmagic";
    public static string RealJigsawPuzzlesLink = "https://play.google.com/store/apps/details?id=com.example.realjigsawpuzzles";

    //FOLDERI
    public static string ime_foldera = "/JigsawPuzzle";
    /// <summary>
    /// Each name begins with "/" so it can be appended straight to ime_foldera. For picture "3",
    /// PodesiScenu builds persistentDataPath + "/JigsawPuzzle/Slike/pic_3.jpg".
    /// </summary>
    public static string ime_foldera_slike = "/Slike";
    public static string ime_foldera_thumbs = "/Thumbs";
    public static string ime_foldera_licence = "/Licence";

    //SLIKE
    // Pictures in the catalog this build ships with; ParseJson sets it from the catalog.
    public static int ukupan_broj_slika_za_download = 10;
    public static bool zavrseno_skidanje_malih_slicica = false;
    public static int jsonVersion = 0;
    public static bool imaUpdate = false;

    // The six bundled pictures, as the catalog names them (nodes 1 to 6).
    public static string[] urlMaleSlikeArray =
    {
        "https://app-site.example/jigsaw/s256/slika0.jpg",
        "https://app-site.example/jigsaw/s256/slika1.jpg",
        "https://app-site.example/jigsaw/s256/slika2.jpg",
        "https://app-site.example/jigsaw/s256/slika3.jpg",
        "https://app-site.example/jigsaw/s256/slika4.jpg",
        "https://app-site.example/jigsaw/s256/slika5.jpg"
    };
    /// <summary>
    /// Must keep the same length and order as urlMaleSlikeArray, because entry i of both arrays is
    /// the same picture.
    /// </summary>
    public static string[] urlVelikeSlikeArray =
    {
        "https://app-site.example/jigsaw/pics/slika0.jpg",
        "https://app-site.example/jigsaw/pics/slika1.jpg",
        "https://app-site.example/jigsaw/pics/slika2.jpg",
        "https://app-site.example/jigsaw/pics/slika3.jpg",
        "https://app-site.example/jigsaw/pics/slika4.jpg",
        "https://app-site.example/jigsaw/pics/slika5.jpg"
    };

    //STANJE
    public static bool rateDialogShown = false;
    public static bool kilknutoNaBack = false;
    public static string puzzlePrice = string.Empty;
    public static string musicCredits = "Music: \"Background Theme\" by Studio Musician, licensed under CC BY 4.0";

    // Set by the activity through Komunikacija.Set_Dim_1..8.
    public static int dimenzija_01;
    /// <summary>
    /// Each of these stays 0 until it is set.
    /// </summary>
    public static int dimenzija_02;
    public static int dimenzija_03;
    public static int dimenzija_04;
    public static int dimenzija_05;
    public static int dimenzija_06;
    public static int dimenzija_07;
    public static int dimenzija_08;

    //LAYOUT (SetAspectRatio)
    public static float puzzleScaleSize;
    /// <summary>
    /// Each branch of SetAspectRatio writes every layout field below, so the last call leaves no
    /// value from an earlier branch behind.
    /// </summary>
    public static float TopImageWidth, TopImageHeight, GameLogoPosY;
    public static float LogoTextPosY, LogoTextWidth, LogoTextHeight;
    public static float bodyTextPosY, bodyTextWidth, bodyTextHeight;
    public static float WiFiHeaderPositionX, WiFiIconPositionX, WiFiBodyPositionX, WiFiButtonPositionX;
    /// <summary>
    /// In every branch right and top are the negatives of left and bottom, giving equal margins of
    /// 10, 15 or 20.
    /// </summary>
    public static float left, right, top, bottom;
    public static float adIconX, adIconY, infoIconX, infoIconY, installButtonX, installButtonY;
    public static float adImageX, adImageY, adImageSize;
    public static float adHeaderX, adHeaderY, adHeaderSizeX, adHeaderSizeY;
    public static float adContentX, adContentY, adContentSizeX, adContentSizeY;
    public static int fontSizeForHeader, fontSizeForContent;

    /// <summary>
    /// Height over width: 2 and more is 1:2, up to 1.5 is 3:4, anything between is 9:16.
    /// </summary>
    public static void SetAspectRatio()
    {
        // The cast comes before the division; without it integer division would turn 2340 / 1080
        // into 2. For example, 1920 / 1080 ≈ 1.78 takes the 9:16 branch, 2340 / 1080 ≈ 2.17 the
        // 1:2 branch and 2048 / 1536 ≈ 1.33 the 3:4 branch.
        float odnos = (float)Screen.height / Screen.width;
        // The test is 1.95 or more, so 2560 / 1312 ≈ 1.951 already counts as 1:2.
        if (odnos >= 1.95f)
        {
            myAspectRatio = AspecRatio._1_2;
            // The scale goes 0.8, 0.9, 1 from the tallest screen shape to the widest.
            puzzleScaleSize = 0.8f;
            TopImageWidth = 950; TopImageHeight = 500; GameLogoPosY = 80;
            LogoTextPosY = -170; LogoTextWidth = 920; LogoTextHeight = 175;
            bodyTextPosY = -350; bodyTextWidth = 920; bodyTextHeight = 160;
            WiFiHeaderPositionX = -150; WiFiIconPositionX = 330; WiFiBodyPositionX = -150; WiFiButtonPositionX = 0;
            left = 10; right = -10; top = -10; bottom = 10;
            adIconX = -380; adIconY = 190; infoIconX = 380; infoIconY = 190;
            installButtonX = 230; installButtonY = -150; adImageX = -260; adImageY = 0; adImageSize = 280;
            adHeaderX = 120; adHeaderY = 110; adHeaderSizeX = 560; adHeaderSizeY = 90;
            adContentX = 120; adContentY = 10; adContentSizeX = 560; adContentSizeY = 110;
            fontSizeForHeader = 46; fontSizeForContent = 36;
        }
        else if (odnos <= 1.5f)
        {
            myAspectRatio = AspecRatio._3_4;
            puzzleScaleSize = 1f;
            TopImageWidth = 1486; TopImageHeight = 750; GameLogoPosY = -70;
            LogoTextPosY = -320; LogoTextWidth = 1336; LogoTextHeight = 150;
            bodyTextPosY = -480; bodyTextWidth = 1330; bodyTextHeight = 120;
            WiFiHeaderPositionX = -250; WiFiIconPositionX = 560; WiFiBodyPositionX = -250; WiFiButtonPositionX = 0;
            left = 20; right = -20; top = -20; bottom = 20;
            adIconX = -640; adIconY = 230; infoIconX = 640; infoIconY = 230;
            installButtonX = 420; installButtonY = -180; adImageX = -440; adImageY = 0; adImageSize = 380;
            adHeaderX = 200; adHeaderY = 130; adHeaderSizeX = 900; adHeaderSizeY = 100;
            adContentX = 200; adContentY = 10; adContentSizeX = 900; adContentSizeY = 130;
            fontSizeForHeader = 60; fontSizeForContent = 46;
        }
        else
        {
            myAspectRatio = AspecRatio._9_16;
            puzzleScaleSize = 0.9f;
            TopImageWidth = 1090; TopImageHeight = 550; GameLogoPosY = 80;
            LogoTextPosY = -170; LogoTextWidth = 1090; LogoTextHeight = 150;
            bodyTextPosY = -350; bodyTextWidth = 1090; bodyTextHeight = 160;
            WiFiHeaderPositionX = -180; WiFiIconPositionX = 400; WiFiBodyPositionX = -180; WiFiButtonPositionX = 0;
            left = 15; right = -15; top = -15; bottom = 15;
            adIconX = -460; adIconY = 200; infoIconX = 460; infoIconY = 200;
            installButtonX = 290; installButtonY = -160; adImageX = -320; adImageY = 0; adImageSize = 320;
            adHeaderX = 150; adHeaderY = 115; adHeaderSizeX = 680; adHeaderSizeY = 90;
            adContentX = 150; adContentY = 10; adContentSizeX = 680; adContentSizeY = 120;
            fontSizeForHeader = 52; fontSizeForContent = 40;
        }
    }

    /// <summary>
    /// Creates the picture, thumbnail and licence folders under persistentDataPath.
    /// </summary>
    public static void Prepare_For_Download()
    {
        // Directory.CreateDirectory also creates missing parent folders, so the first call creates
        // osnova as well. Folders that already exist are left as they are without error, so
        // repeated calls do no harm.
        string osnova = Application.persistentDataPath + ime_foldera;
        Directory.CreateDirectory(osnova + ime_foldera_slike);
        Directory.CreateDirectory(osnova + ime_foldera_thumbs);
        Directory.CreateDirectory(osnova + ime_foldera_licence);
    }
}
