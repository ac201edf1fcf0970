/*
 * Holds the shared state for native ads: static title, description, call-to-action and ad-choices
 * strings per ad slot, static file paths for their logos, and per-instance flags for which ads and
 * banners are loaded. The constructor publishes the instance for other components.
 * PodesiPutanjaZaNativeAd builds the paths under persistentDataPath, writes placeholder PNGs there
 * and passes each path with its slot number to the native side through Komunikacija, while the two
 * open methods forward clicks the same way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using static LoaderSlicica;

public class nativeAdManager : MonoBehaviour
{
    public static nativeAdManager _instanca;
    /// <summary>
    /// Empty until PodesiPutanjaZaNativeAd runs; SetUpBoxField and SetUpBanner also overwrite the
    /// slot-0 and slot-5 paths with the same values before reading them.
    /// </summary>
    public static string putanjaDoLogoa = string.Empty;
    public static string putanjaDoLogoa2 = string.Empty;
    public static string putanjaDoLogoa3 = string.Empty;
    public static string putanjaDoLogoa4 = string.Empty;
    public static string putanjaDoSlike4 = string.Empty;
    public static string putanjaDoLogoa5 = string.Empty;

    /// <summary>
    /// These defaults are what a slot shows until new values are assigned; the numbered sets 2 to 5
    /// follow the same pattern.
    /// </summary>
    public static string adtitle = "Title";
    public static string adCalltoAction = "Install now";
    public static string adDescription = "adDescription";
    public static string adAdChoiceUrl = string.Empty;

    public static string adtitle2 = "Title";
    public static string adCalltoAction2 = "Install now";
    public static string adDescription2 = "adDescription";
    public static string adAdChoiceUrl2 = string.Empty;

    public static string adtitle3 = "Title";
    public static string adCalltoAction3 = "Install now";
    public static string adDescription3 = "adDescription";
    public static string adAdChoiceUrl3 = string.Empty;

    public static string adtitle4 = "Title";
    public static string adCalltoAction4 = "Install now";
    public static string adDescription4 = "adDescription";
    public static string adAdChoiceUrl4 = string.Empty;

    public static string adtitle5 = "Title";
    public static string adCalltoAction5 = "Install now";
    public static string adDescription5 = "adDescription";
    public static string adAdChoiceUrl5 = string.Empty;

    /// <summary>
    /// Read by SetUpBoxField and SetUpBanner when they fill their panels; nothing in this class
    /// sets them.
    /// </summary>
    public bool hasNativeAdLoaded = false;
    public bool hasNativeAdLoaded2 = false;
    public bool hasNativeAdLoaded3 = false;
    public bool hasNativeAdLoaded4 = false;
    public bool hasNativeAdBanner = false;
    public bool hasRegularBanner = false;
    /// <summary>
    /// SetUpBanner compares this against imaNativeBanner, nemaNativeBanner, imaRegularBanner and
    /// nema; the empty default matches none of them.
    /// </summary>
    public string bannerType = string.Empty;
    /// <summary>
    /// The instance is published from the constructor, so _instanca points at the most recently
    /// constructed manager.
    /// </summary>
    public nativeAdManager()
    {
        _instanca = this;
    }

    public void PodesiPutanjaZaNativeAd()
    {
        putanjaDoLogoa = Application.persistentDataPath + "/NativeAdImage/logo.png";
        putanjaDoLogoa2 = Application.persistentDataPath + "/NativeAdImage/logo2.png";
        putanjaDoLogoa3 = Application.persistentDataPath + "/NativeAdImage/logo3.png";
        putanjaDoLogoa4 = Application.persistentDataPath + "/NativeAdImage/logo4.png";
        putanjaDoSlike4 = Application.persistentDataPath + "/NativeAdImage/slika4.png";
        putanjaDoLogoa5 = Application.persistentDataPath + "/NativeAdImage/logo5.png";
        // The paths must be assigned before this call, since it writes to them and sends them on.
        PodesiPutanjeZaNativeAd();

    }

    /// <summary>
    /// The argument, such as poz1 from SetUpBoxField, is passed through unchanged.
    /// </summary>
    public void OtvoriNativeAd(string arg)
    {
        Debug.Log("Pozovi OtvoriNativeAd Unity : " + arg);
        Komunikacija._instance.OpenNativeAdCommunication(arg);
    }

    public void OtvoriNativeAdBanner()
    {
        Debug.Log("Pozovi OtvoriNativeAdBanner Unity");
        Komunikacija._instance.OtvoriNativeAdBanner();
    }

    void PodesiPutanjeZaNativeAd()
    {
        // The folder is created first because File.WriteAllBytes fails when the directory is
        // missing.
        if (!Directory.Exists(Application.persistentDataPath + "/NativeAdImage"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/NativeAdImage");
        }

        //Podesavanja za NativeAd 0:Logo Width:256 Height:256
        Texture2D glowiceLogo = new Texture2D(256, 256, TextureFormat.RGB24, false);
        // Each new texture is encoded as is, so every file begins as a placeholder PNG of the
        // given size until something overwrites it; the texture is destroyed once written.
        File.WriteAllBytes(putanjaDoLogoa, glowiceLogo.EncodeToPNG());
        Destroy(glowiceLogo);
        //Podesavanja za NativeAd 1:Logo Width:256 Height:256
        Texture2D jigsawLogo = new Texture2D(256, 256, TextureFormat.RGB24, false);
        File.WriteAllBytes(putanjaDoLogoa2, jigsawLogo.EncodeToPNG());
        Destroy(jigsawLogo);
        //Podesavanja za NativeAd 2:Logo Width:256 Height:256
        Texture2D crosswordLogo = new Texture2D(256, 256, TextureFormat.RGB24, false);
        File.WriteAllBytes(putanjaDoLogoa3, crosswordLogo.EncodeToPNG());
        Destroy(crosswordLogo);

        //Podesavanja za NativeAd 4:Logo Width:256 Height:256
        Texture2D freegridsLogo = new Texture2D(256, 256, TextureFormat.RGB24, false);
        File.WriteAllBytes(putanjaDoLogoa4, freegridsLogo.EncodeToPNG());
        Destroy(freegridsLogo);

        //Podesavanja za NativeAd 4:Slika Width:1024 Height:500
        Texture2D freegridsImage = new Texture2D(1024, 500, TextureFormat.RGB24, false);
        File.WriteAllBytes(putanjaDoSlike4, freegridsImage.EncodeToPNG());
        Destroy(freegridsImage);

        //Podesavanja za NativeAd 5:Logo Width:135 Height:135
        Texture2D freejigsawLogo = new Texture2D(135, 135, TextureFormat.RGB24, false);
        File.WriteAllBytes(putanjaDoLogoa5, freejigsawLogo.EncodeToPNG());
        Destroy(freejigsawLogo);

        // The slots sent are 0, 1, 2, 4 and 5; no path is registered for index 3.
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdLogo", 0, putanjaDoLogoa);
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdLogo", 1, putanjaDoLogoa2);
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdLogo", 2, putanjaDoLogoa3);
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdLogo", 4, putanjaDoLogoa4);
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdSliku", 4, putanjaDoSlike4);
        Komunikacija._instance.CallEclipse2("PodesiPutanjuZaNativeAdLogo", 5, putanjaDoLogoa5);
    }
}
