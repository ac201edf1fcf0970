/*
 * Fills and wires the first native ad slot on the gallery page. The slot's content holder is found
 * by name, and its parts are reached by child index. OnEnable caches the holder's text and image
 * components, passes the manager's second-ad loaded flag to ActivateNativeAd, and then turns the
 * holder's children into buttons. ActivateNativeAd shows either the loaded ad's title,
 * description, call to action and saved logo, or localized fallback text with a bundled icon, and
 * it hides the slot when offline or outside the gallery scene. A click opens the loaded ad through
 * the manager, or a fixed link when no ad is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using static LoaderSlicica;
using System;
using UnityEngine.SceneManagement;

public class SetUpBoxField1 : MonoBehaviour {

    /// <summary>
    /// OnEnable caches these references from fixed child positions of the holder, and they stay
    /// null until a holder named nativeAdContentHolder1 has been found.
    /// </summary>
    Text headline;
    Text descriptionLine;
    Text calltoActionLine;
    RawImage nativeAdIcon;
    /// <summary>
    /// The texture is built from the saved logo file and kept here so the previous one can be
    /// destroyed before the next is loaded.
    /// </summary>
    Texture2D icon;
    /// <summary>
    /// This optional object is shown and hidden together with the slot, and every use checks it for
    /// null.
    /// </summary>
    public GameObject emptyGameObject;

    public static SetUpBoxField1 setUpBoxField1Instance = null;
    /// <summary>
    /// The constructor sets the static reference, and each new instance overwrites it, so it points
    /// to the last one created.
    /// </summary>
    private SetUpBoxField1()
    {
        setUpBoxField1Instance = this;
    }

    private void OnEnable()
    {
        // Outside the scene named "02. GalleryPage" nothing runs, and the cached references keep
        // their earlier values.
        String sceneName = SceneManager.GetActiveScene().name;
        if(sceneName == "02. GalleryPage")
        {
            // GameObject.Find returns only active objects, so an inactive holder skips this whole
            // block.
            GameObject tmpGameObject = GameObject.Find("nativeAdContentHolder1");

            if(tmpGameObject != null){

                // The expected child layout is: 2 the info button, 3 the icon RawImage, 4 the
                // install button with its label as first child, 5 the headline, 6 the description.
                // These fields must be set before ActivateNativeAd writes into them.
                headline = tmpGameObject.transform.GetChild(5).GetComponent<Text>();
                descriptionLine = tmpGameObject.transform.GetChild(6).GetComponent<Text>();
                calltoActionLine = tmpGameObject.transform.GetChild(4).GetChild(0).GetComponent<Text>();
                nativeAdIcon = tmpGameObject.transform.GetChild(3).GetComponent<RawImage>();

                // This runs before the buttons are wired, and when offline it deactivates this
                // object again.
                ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded2);

                // A Button is added only if one is missing, so repeated enables reuse the same
                // component.
                if(tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(2).gameObject.AddComponent<Button>();
                }

                // Transition None keeps the Button from tinting its graphic on press. Removing the
                // listener before adding it leaves exactly one registration, although OnEnable
                // runs on every re-enable.
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.RemoveListener(ClikcedOnInfoButton);
                tmpGameObject.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.AddListener(ClikcedOnInfoButton);



                if(tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(3).gameObject.AddComponent<Button>();
                }

                // The icon, install button, headline and description all share one handler, so a
                // click anywhere on the ad content opens it.
                tmpGameObject.transform.GetChild(3).gameObject.name = "AdImage1";
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeTwo);
                tmpGameObject.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeTwo);


                if(tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(4).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(4).gameObject.name = "InstallButton1";
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeTwo);
                tmpGameObject.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeTwo);



                if(tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(5).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(5).gameObject.name = "AdHeader1";
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeTwo);
                tmpGameObject.transform.GetChild(5).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeTwo);



                if(tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>() == null){
                    tmpGameObject.transform.GetChild(6).gameObject.AddComponent<Button>();
                }

                tmpGameObject.transform.GetChild(6).gameObject.name = "AdContent1";
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.RemoveListener(ClickedOnNativeTwo);
                tmpGameObject.transform.GetChild(6).gameObject.GetComponent<Button>().onClick.AddListener(ClickedOnNativeTwo);
            }

        }

    }

    /// <summary>
    /// With the second ad loaded, this opens it through the manager under the key "poz2". Otherwise
    /// it opens the fixed link from Podesavanja, which matches the fallback content
    /// ActivateNativeAd shows.
    /// </summary>
    public void ClickedOnNativeTwo()
    {
        Debug.Log("CLICK ON NATIVE TWO GREEN BUTTON");

        if (nativeAdManager._instanca.hasNativeAdLoaded2)
        {
            nativeAdManager._instanca.OtvoriNativeAd("poz2");
        }
        else
        {
            Komunikacija._instance.OpenNativeAdCommunication(Podesavanja.JigsawPuzzlesMagicLink);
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
        /// Fills the slot from the manager's second-ad fields when activeState is true, and from
        /// localized fallback text otherwise. It needs the fields cached by OnEnable. If either
        /// isOnline or the gallery-scene check fails, the slot and emptyGameObject are hidden
        /// instead.
        /// </summary>
        public void ActivateNativeAd(bool activeState)
    {

        String sceneName = SceneManager.GetActiveScene().name;

        if(Podesavanja.isOnline() && sceneName == "02. GalleryPage") {

            // Activating the object before writing content means a call on an inactive slot brings
            // it back.
            this.gameObject.SetActive(true);

            GameObject tmpGameObject = GameObject.Find("nativeAdContentHolder1");

            if(activeState){

                // An impression is logged on every call with a loaded ad, including each
                // re-enable.
                Komunikacija._instance.LogOnFirebaseNativeAdImpression("nt_Gallery_1_imp");
                if(tmpGameObject != null){
                    // The info button is shown only with a real ad and is hidden in the fallback.
                    tmpGameObject.transform.GetChild(2).gameObject.SetActive(true);
                }
                
                headline.text = nativeAdManager.adtitle2;
                descriptionLine.text = nativeAdManager.adDescription2;
                calltoActionLine.text = nativeAdManager.adCalltoAction2;

                // The path is rebuilt and stored back on the manager. If the file does not exist,
                // the icon keeps its previous texture.
                nativeAdManager.putanjaDoLogoa2 = Application.persistentDataPath + "/NativeAdImage/" + "logo2.png";

                if(System.IO.File.Exists(nativeAdManager.putanjaDoLogoa2))
                {
                    var fileData = System.IO.File.ReadAllBytes(nativeAdManager.putanjaDoLogoa2);
                     // The 128x128 size is only initial, because LoadImage resizes the texture to
                     // the decoded image. The previous logo's texture is destroyed first.
                     Destroy(icon);
                     icon = new Texture2D(128,128);
                     icon.LoadImage(fileData);
                     nativeAdIcon.texture = icon;
                     Debug.Log("UCITAO SLIKU ZA DRUGU REKLAMU");
                }
            }
            else{
                // Only the headline and description are replaced here, so the call-to-action label
                // keeps its earlier text.
                headline.text = Loader.lokalizacija.VratiMiTekst(37);
                descriptionLine.text = Loader.lokalizacija.VratiMiTekst(38);

                 // The bundled icon is loaded by path from a Resources folder and replaces any ad
                 // logo.
                 nativeAdIcon.texture = (Texture)Resources.Load("PuzzleIcons/" + "JigsawpuzzlesMagicIcon");
         

                if(tmpGameObject != null){
                    tmpGameObject.transform.GetChild(2).gameObject.SetActive(false);
                }
            }

            // The holder is activated whether or not an ad is loaded, and a missing holder is only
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
