/*
 * Drives the gallery page's first native ad slot, the object named nativeAdContentHolder0.
 * OnEnable caches its text and icon children by index, calls ActivateNativeAd with the manager's
 * loaded flag and then turns children 2 to 6 into plain buttons. ActivateNativeAd fills the slot
 * from the downloaded ad or from built-in fallback content, or hides this object and
 * emptyGameObject when offline or on another scene. Clicks on the ad parts go to
 * ClickedOnNativeOne, which opens the loaded ad or a fixed link.
 */
using static LoaderSlicica;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SetUpBoxField : MonoBehaviour
{
    /// <summary>
    /// These are assigned only in OnEnable from the holder's children, so ActivateNativeAd needs a
    /// prior OnEnable that found the holder.
    /// </summary>
    Text headline;
    Text descriptionLine;
    Text calltoActionLine;
    RawImage nativeAdIcon;
    Texture2D tex;
    public static SetUpBoxField setUpBoxFieldInstance = null;

    public GameObject emptyGameObject;
    /// <summary>
    /// The instance is published from the constructor rather than Awake, so the static points at
    /// the most recently constructed component.
    /// </summary>
    SetUpBoxField()
    {
        setUpBoxFieldInstance = this;
    }
    
    void OnEnable()
    {
        string _sceneLoaded = SceneManager.GetActiveScene().name;
        if (_sceneLoaded == "02. GalleryPage")
        {
            // GameObject.Find only sees active objects; if the holder is not found, nothing is
            // cached or wired.
            GameObject _naviveAd = GameObject.Find("nativeAdContentHolder0");
            if (_naviveAd != null)
            {
                // Child layout used throughout: 2 ad info, 3 icon, 4 install button with its label
                // as first child, 5 headline, 6 description.
                headline = _naviveAd.transform.GetChild(5).GetComponent<Text>();
                descriptionLine = _naviveAd.transform.GetChild(6).GetComponent<Text>();
                calltoActionLine = _naviveAd.transform.GetChild(4).GetChild(0).GetComponent<Text>();
                nativeAdIcon = _naviveAd.transform.GetChild(3).GetComponent<RawImage>();
                // Content is filled before the buttons are wired, and this call may deactivate
                // this object when offline.
                ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded);

                //Ad info dugme
                if (_naviveAd.transform.GetChild(2).gameObject.GetComponent<Button>() == null)
                {
                    _naviveAd.transform.GetChild(2).gameObject.AddComponent<Button>();
                }
                // Transition None keeps the button from changing the graphic's look on hover or
                // press.
                _naviveAd.transform.GetChild(2).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                // Each listener is removed before it is added, so a re-enable keeps one call per click.
                _naviveAd.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.RemoveListener(ClikcedOnInfoButton);
                _naviveAd.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.AddListener(ClikcedOnInfoButton);

                //Ad image dugme
                if (_naviveAd.transform.GetChild(3).gameObject.GetComponent<Button>() == null)
                {
                    _naviveAd.transform.GetChild(3).gameObject.AddComponent<Button>();
                }
                // The children get fixed names such as AdImage0 on every enable; the icon,
                // install, header and content buttons all share ClickedOnNativeOne.
                _naviveAd.transform.GetChild(3).gameObject.name = "AdImage0";
                _naviveAd.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                _naviveAd.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeOne);
                _naviveAd.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeOne);

                //Ad install dugme
                if (_naviveAd.transform.GetChild(4).gameObject.GetComponent<Button>() == null)
                {
                    _naviveAd.transform.GetChild(4).gameObject.AddComponent<Button>();
                }
                _naviveAd.transform.GetChild(4).gameObject.name = "InstallButton0";
                _naviveAd.transform.GetChild(4).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                _naviveAd.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeOne);
                _naviveAd.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeOne);

                //Ad header dugme
                if (_naviveAd.transform.GetChild(5).gameObject.GetComponent<Button>() == null)
                {
                    _naviveAd.transform.GetChild(5).gameObject.AddComponent<Button>();
                }
                _naviveAd.transform.GetChild(5).gameObject.name = "AdHeader0";
                _naviveAd.transform.GetChild(5).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                _naviveAd.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeOne);
                _naviveAd.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeOne);

                //Ad content dugme
                if (_naviveAd.transform.GetChild(6).gameObject.GetComponent<Button>() == null)
                {
                    _naviveAd.transform.GetChild(6).gameObject.AddComponent<Button>();
                }
                _naviveAd.transform.GetChild(6).gameObject.name = "AdContent0";
                _naviveAd.transform.GetChild(6).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                _naviveAd.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeOne);
                _naviveAd.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeOne);
            }
        }
    }

    public void ClickedOnNativeOne()
    {
        Debug.Log("CLICK ON NATIVE ONE GREEN BUTTON");
        // The loaded flag is read at click time, so the same buttons switch between the downloaded
        // ad and the fallback link without rewiring.
        if (nativeAdManager._instanca.hasNativeAdLoaded)
        {
            nativeAdManager._instanca.OtvoriNativeAd("poz1");
        }
        else
        {
            Komunikacija._instance.OpenNativeAdCommunication(Podesavanja.FreeJigsawPuzzlesLink);
        }
    }

    public void ClikcedOnInfoButton()
    {
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }

    public void ActivateNativeAd(bool activeState)
    {
        string _sceneLoaded = SceneManager.GetActiveScene().name;
        // Both checks must pass; otherwise the else branch hides emptyGameObject and this object.
        if (Podesavanja.isOnline() && _sceneLoaded == "02. GalleryPage")
        {
            // If this object was inactive, activating it can run OnEnable, which calls this method
            // once more before the rest of this call continues.
            this.gameObject.SetActive(true);
            // The holder can be null here; its uses are guarded, and a missing holder is logged
            // below.
            GameObject _nativeAd = GameObject.Find("nativeAdContentHolder0");
            if (activeState)
            {
                Komunikacija._instance.LogOnFirebaseNativeAdImpression("nt_Gallery_0_imp");
                if (_nativeAd != null)
                {
                    _nativeAd.transform.GetChild(2).gameObject.SetActive(true);
                }
                headline.text = nativeAdManager.adtitle;
                descriptionLine.text = nativeAdManager.adDescription;
                calltoActionLine.text = nativeAdManager.adCalltoAction;
                nativeAdManager.putanjaDoLogoa = Application.persistentDataPath + "/NativeAdImage/logo.png";
                byte[] bytes;

                string path = nativeAdManager.putanjaDoLogoa;
                // Without the file, the texts update but the icon keeps its previous texture.
                if (System.IO.File.Exists(path))
                {
                    bytes = System.IO.File.ReadAllBytes(path);
                    // LoadImage replaces the 128x128 starting size with the PNG's own size. The
                    // previous logo's texture is destroyed first.
                    Destroy(tex);
                    tex = new Texture2D(128, 128);
                    tex.LoadImage(bytes);
                    nativeAdIcon.texture = tex;
                    Debug.Log("UCITAO SLIKU ZA PRVU REKLAMU");
                }
            }
            else
            {
                // Fallback: localized texts 33 and 34 and a bundled icon; the call-to-action label
                // keeps its last text and the ad-info child is hidden.
                headline.text = LoaderSlicica.Loader.lokalizacija.VratiMiTekst(33);
                descriptionLine.text = LoaderSlicica.Loader.lokalizacija.VratiMiTekst(34);
                nativeAdIcon.texture = Resources.Load("PuzzleIcons/FreeJigsawPuzzlesIcon") as Texture;
                if (_nativeAd != null)
                {
                    _nativeAd.transform.GetChild(2).gameObject.SetActive(false);
                }
            }

            if (_nativeAd != null)
            {
                _nativeAd.SetActive(true);
            }
            else
            {
                Debug.LogError("CONTENT OBJECT JE NULL");
            }
            // emptyGameObject is optional; when set, it is shown or hidden together with this
            // object.
            if (emptyGameObject != null)
            {
                emptyGameObject.SetActive(true);
            }
        }
        else
        {
            if (emptyGameObject != null)
            {
                emptyGameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
        }

    }
}
