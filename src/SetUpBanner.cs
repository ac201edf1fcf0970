/*
 * Fills and positions the game-page ad banner panel found under HudCanvas, choosing between a
 * downloaded native ad, built-in fallback content and no panel at all. OnEnable and outside
 * callers go through ActivateNativeAd, which reads nativeAdManager's flags and its bannerType
 * string; when no native panel is shown, the scroll view and loading text are moved to y 200 or 0.
 * ClickedOnNativeBanner routes clicks by the same bannerType value.
 */
using static LoaderSlicica;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SetUpBanner : MonoBehaviour
{
    public Text headline;
    public Text descriptionLine;
    public Text calltoActionLine;
    public RawImage nativeAdImage;
    Texture2D tex;
    /// <summary>
    /// Set in Awake so other code can reach the live banner; it keeps pointing at the last instance
    /// that woke.
    /// </summary>
    public static SetUpBanner setUpBannerInstance = null;

    public RectTransform scrollView;

    public Text loadingTextInSlider;

    /// <summary>
    /// The instance is published from Awake, so the static points at the live scene banner.
    /// </summary>
    void Awake()
    {
        setUpBannerInstance = this;
    }
    

    void OnEnable()
    {
        string _sceneLoaded = SceneManager.GetActiveScene().name;
        // Only the game page activates the banner, passing the manager's current flags; on other
        // scenes enabling does nothing.
        if (_sceneLoaded == "03. GamePage")
        {
            ActivateNativeAd(nativeAdManager._instanca.hasNativeAdBanner, nativeAdManager._instanca.hasRegularBanner);
        }
    }

    public void ClickedOnNativeBanner()
    {
        Debug.Log("CLICK ON NATIVE BANNER GREEN BUTTON");
        // Any bannerType other than the two matched strings makes the click do nothing.
        if (nativeAdManager._instanca.bannerType == "imaNativeBanner")
        {
            nativeAdManager._instanca.OtvoriNativeAdBanner();
        }
        else if (nativeAdManager._instanca.bannerType == "nemaNativeBanner")
        {
            Komunikacija._instance.OpenNativeAdCommunication(Podesavanja.FreeJigsawPuzzlesLink);
        }

    }

    public void ClikcedOnInfoButton()
    {
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }

    public void ActivateNativeAd(bool hasNativeBanner, bool hasRegularBanner)
    {
        string _sceneLoaded = SceneManager.GetActiveScene().name;
        if (_sceneLoaded == "03. GamePage")
        {
            Debug.Log("<color=orange>IS ONLINE " + Podesavanja.isOnline() + "</color>");
            // The panel has to be the first child of HudCanvas's second child.
            GameObject _nativeAd = GameObject.Find("HudCanvas").transform.GetChild(1).GetChild(0).gameObject;
            // The panel is shown up front; only the branches without a native banner hide it
            // again.
            _nativeAd.SetActive(true);
            // Offline always ends in the last else, which resets the layout to y 0 and hides the
            // panel whatever the flags say.
            if (Podesavanja.isOnline())
            {
                if (hasNativeBanner)
                {
                    if (nativeAdManager._instanca.bannerType == "imaNativeBanner")
                    {
                        string impressionEvent = "nt_banner_gp_imp";
                        // The image reference is replaced with the panel's fifth child each time,
                        // so the inspector value only serves the fallback branch until this runs.
                        nativeAdImage = _nativeAd.transform.GetChild(4).gameObject.GetComponent<RawImage>();

                        Komunikacija._instance.LogOnFirebaseNativeAdImpression(impressionEvent);
                        _nativeAd.transform.GetChild(2).gameObject.SetActive(true);
                        headline.text = nativeAdManager.adtitle5;
                        descriptionLine.text = nativeAdManager.adDescription5;
                        calltoActionLine.text = nativeAdManager.adCalltoAction5;
                        // The path is rebuilt here, so this branch does not depend on
                        // nativeAdManager having set it earlier.
                        nativeAdManager.putanjaDoLogoa5 = Application.persistentDataPath + "/NativeAdImage/logo5.png";
                        byte[] bytes;

                        string logoPath = nativeAdManager.putanjaDoLogoa5;
                        // When the file is missing, the texts change but the image keeps whatever
                        // texture it last had.
                        if (System.IO.File.Exists(logoPath))
                        {
                            bytes = System.IO.File.ReadAllBytes(logoPath);
                            // The previous banner's texture is destroyed first.
                            Destroy(tex);
                            // 135x135 matches the placeholder size nativeAdManager writes for this
                            // logo; LoadImage resizes to the file's own dimensions anyway.
                            tex = new Texture2D(135, 135);
                            tex.LoadImage(bytes);
                            nativeAdImage.texture = tex;
                            Debug.Log("UCITAO SLIKU ZA BANNER");
                        }
                        else
                        {
                            Debug.Log("NE POSTOJI SLIKA ZA BANNER");
                        }
                    }
                    else if (nativeAdManager._instanca.bannerType == "nemaNativeBanner")
                    {
                        // Fallback content uses localized texts 33 and 34 and a bundled icon; the
                        // call-to-action text is left as it was, and the third child is hidden.
                        headline.text = LoaderSlicica.Loader.lokalizacija.VratiMiTekst(33);
                        descriptionLine.text = LoaderSlicica.Loader.lokalizacija.VratiMiTekst(34);
                        nativeAdImage.texture = Resources.Load("PuzzleIcons/FreeJigsawPuzzlesIcon") as Texture;
                        if (_nativeAd != null)
                        {
                            _nativeAd.transform.GetChild(2).gameObject.SetActive(false);
                        }
                    }

                } 
                    
                // This block only runs without a native banner, so a shown native panel leaves the
                // scroll view where it is.
                if (hasRegularBanner && !hasNativeBanner)
                {
                    if (nativeAdManager._instanca.bannerType == "imaRegularBanner")
                    {
                        Debug.Log("upao ovde 1");
                        // With a regular banner, the scroll view and loading text are raised to y
                        // 200, keeping their x.
                        scrollView.anchoredPosition = new Vector2(scrollView.anchoredPosition.x, 200);
                        loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition.x, 200);
                        _nativeAd.SetActive(false);
                    }
                    else if (nativeAdManager._instanca.bannerType == "nema")
                    {
                        Debug.Log("upao ovde 2");
                        scrollView.anchoredPosition = new Vector2(scrollView.anchoredPosition.x, 0);
                        loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition.x, 0);
                        _nativeAd.SetActive(false);
                    }
                }
                else if (!hasRegularBanner && !hasNativeBanner)
                {
                    Debug.Log("upao ovde 3");
                    scrollView.anchoredPosition = new Vector2(scrollView.anchoredPosition.x, 0);
                    loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition.x, 0);
                    _nativeAd.SetActive(false);
                }
            } else
            {
                Debug.Log("upao ovde 2");
                scrollView.anchoredPosition = new Vector2(scrollView.anchoredPosition.x, 0);
                loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(loadingTextInSlider.GetComponent<RectTransform>().anchoredPosition.x, 0);
                _nativeAd.SetActive(false);
            }
        }
    }
}
