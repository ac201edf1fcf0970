/*
 * Fills and wires the second native ad slot on the gallery page, with the same child layout as
 * SetUpBoxField1 but a different holder, data set and fallback. OnEnable finds
 * nativeAdContentHolder2, caches its text and image parts, passes the manager's third-ad loaded
 * flag to ActivateNativeAd, and then adds and wires buttons on the children. ActivateNativeAd
 * writes the third ad's text and logo, or localized fallback text and a bundled icon, and it hides
 * the slot when offline or in another scene. Clicks open the third ad through the manager or,
 * without one, a fixed link.
 */
using UnityEngine;
using UnityEngine.UI;
using static LoaderSlicica;
using System;
using UnityEngine.SceneManagement;

public class SetUpBoxField2 : MonoBehaviour {

    /// <summary>
    /// OnEnable assigns these from the holder's children, and they are null until it has found the
    /// holder.
    /// </summary>
    Text headline;
    Text descriptionLine;
    Text calltoActionLine;
    RawImage nativeAdIcon;
    /// <summary>
    /// The logo texture is kept so it can be destroyed before a new logo replaces it.
    /// </summary>
    Texture2D icon;
    /// <summary>
    /// This optional companion object follows the slot's visibility and is null-checked at every
    /// use.
    /// </summary>
    public GameObject emptyGameObject;

    public static SetUpBoxField2 setUpBoxField2Instance = null;
    /// <summary>
    /// Each constructed instance overwrites the static reference, so the last one created wins.
    /// </summary>
    private SetUpBoxField2()
    {
        setUpBoxField2Instance = this;
    }

    private void OnEnable()
    {
        String sceneName = SceneManager.GetActiveScene().name;
        // The setup runs only in the scene named "02. GalleryPage".
        if(sceneName == "02. GalleryPage")
        {
            // GameObject.Find skips inactive objects, so an inactive holder leaves the fields
            // unset.
            GameObject tmpGameObject = GameObject.Find("nativeAdContentHolder2");

            if(tmpGameObject != null){

                // The children are used by fixed position: 2 the info button, 3 the icon, 4 the
                // install button whose first child is its label, 5 the headline, 6 the
                // description. They are read first because ActivateNativeAd writes into them.
                headline = tmpGameObject.transform.GetChild(5).GetComponent<Text>();
                descriptionLine = tmpGameObject.transform.GetChild(6).GetComponent<Text>();
                calltoActionLine = tmpGameObject.transform.GetChild(4).GetChild(0).GetComponent<Text>();
                nativeAdIcon = tmpGameObject.transform.GetChild(3).GetComponent<RawImage>();

                // When offline, this call deactivates the object before the buttons below are
                // wired.
                ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded3);

                // A Button is added only when absent, so repeated enables do not stack components.
                if(tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(2).gameObject.AddComponent<Button>();
                }

                // With no transition the graphic stays unchanged on press. The remove-then-add
                // pair keeps one listener no matter how many times OnEnable runs.
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.RemoveListener(ClikcedOnInfoButton);
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.AddListener(ClikcedOnInfoButton);



                if(tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(3).gameObject.AddComponent<Button>();
                }

                // The renamed icon, install button, headline and description all call the same
                // handler, so the whole ad body acts as one click target.
                tmpGameObject.transform.GetChild(3).gameObject.name = "AdImage2";
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeThree);
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeThree);


                if(tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(4).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(4).gameObject.name = "InstallButton2";
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeThree);
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeThree);



                if(tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(5).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(5).gameObject.name = "AdHeader2";
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeThree);
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeThree);



                if(tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(6).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(6).gameObject.name = "AdContent2";
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeThree);
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeThree);
            }

        }

    }

    /// <summary>
    /// A loaded third ad opens through the manager under the key "poz3". Otherwise the link from
    /// Podesavanja opens, matching the fallback content.
    /// </summary>
    public void ClickedOnNativeThree()
    {
        Debug.Log("CLICK ON NATIVE THREE GREEN BUTTON");

        if (nativeAdManager._instanca.hasNativeAdLoaded3)
        {
            nativeAdManager._instanca.OtvoriNativeAd("poz3");
        }
        else
        {
            Komunikacija._instance.OpenNativeAdCommunication(Podesavanja.RealJigsawPuzzlesLink);
        }
    }


    /// <summary>
    /// Opens a fixed external help page through Application.OpenURL.
    /// </summary>
    public void ClikcedOnInfoButton()
    {
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }
        /// <summary>
        /// A true activeState shows the third ad's data, and false shows the localized fallback.
        /// Both require the fields from OnEnable. The slot stays visible only when isOnline holds
        /// and the gallery scene is active, and otherwise it and emptyGameObject are hidden.
        /// </summary>
        public void ActivateNativeAd(bool activeState)
    {

        String sceneName = SceneManager.GetActiveScene().name;

        if(Podesavanja.isOnline() && sceneName == "02. GalleryPage") {

            // The object is turned on first, so this call can revive a slot that an earlier call
            // hid.
            this.gameObject.SetActive(true);

            GameObject tmpGameObject = GameObject.Find("nativeAdContentHolder2");

            if(activeState){
                // An impression is logged on each call with a loaded ad, including every
                // re-enable.
                Komunikacija._instance.LogOnFirebaseNativeAdImpression("nt_Gallery_2_imp");
                if(tmpGameObject != null){
                    tmpGameObject.transform.GetChild(2).gameObject.SetActive(true);
                }

                headline.text = nativeAdManager.adtitle3;
                descriptionLine.text = nativeAdManager.adDescription3;
                calltoActionLine.text = nativeAdManager.adCalltoAction3;

                // The stored path is reset on the manager. Without the file, the icon keeps
                // whatever texture it showed before.
                nativeAdManager.putanjaDoLogoa3 = Application.persistentDataPath + "/NativeAdImage/" + "logo3.png";

                if(System.IO.File.Exists(nativeAdManager.putanjaDoLogoa3))
                {
                    var fileData = System.IO.File.ReadAllBytes(nativeAdManager.putanjaDoLogoa3);
                     // LoadImage replaces the 128x128 initial size with the image's own size. The
                     // previous logo's texture is destroyed first.
                     Destroy(icon);
                     icon = new Texture2D(128,128);
                     icon.LoadImage(fileData);
                     nativeAdIcon.texture = icon;
                     Debug.Log("UCITAO SLIKU ZA TRECU REKLAMU");
                }
            }
            else{

                 // The call-to-action label is not changed in this branch and keeps its previous
                 // text.
                 headline.text = Loader.lokalizacija.VratiMiTekst(35);
                 descriptionLine.text = Loader.lokalizacija.VratiMiTekst(36);

                 // A bundled icon is loaded from Resources in place of the ad logo.
                 nativeAdIcon.texture = (Texture)Resources.Load("PuzzleIcons/" + "RealJigsawPuzzlesIcon");

                // In the fallback the info button is hidden, so it appears only next to a real ad.
                if(tmpGameObject != null){
                    tmpGameObject.transform.GetChild(2).gameObject.SetActive(false);
                }
            }

            // The holder is shown in both branches, and when it is missing only an error is
            // logged.
            if(tmpGameObject != null){
                tmpGameObject.SetActive(true);
            }
            else{
                Debug.LogError("CONTENT OBJECT JE NULL");
            }

             if(emptyGameObject != null){
                emptyGameObject.SetActive(true);
            }
            
        }
        else{
            if(emptyGameObject != null){
                emptyGameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
        }
    }
}
