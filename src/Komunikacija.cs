/*
 * Bridges this Unity game and its Android activity in both directions. Outgoing requests for
 * sharing, wallpaper, settings, ads, banners, analytics and notifications fetch
 * UnityPlayer.currentActivity through JNI and call a Java method by name. Incoming results arrive
 * as public methods taking one string. These store values in static settings on Podesavanja,
 * Loader and nativeAdManager, or forward to objects in the scene. Interstitials share a 60-second
 * cooldown with InterstitialClosed. Ad titles are shortened according to the type that
 * NativeAdType stored, so NativeAdType has to run before PodesiAdTitle.
 */
using UnityEngine;
using System;
using static LoaderSlicica;

public class Komunikacija : MonoBehaviour {
    /// <summary>
    /// The single live instance, set by the first Awake; other code reaches the bridge through it.
    /// </summary>
    public static Komunikacija _instance;

    /// <summary>
    /// Interstitial cooldown in milliseconds: 60000 ms is 60 seconds.
    /// </summary>
    static int minTimeBetweenAdsMS = 60000;
    /// <summary>
    /// Starts one full cooldown in the past, so the first ShowInterstitialAd is not held back. For
    /// a component created at time T the field holds T minus 60 s, so a call at T sees 60000 ms
    /// elapsed, which is not below the limit.
    /// </summary>
    DateTime timeWhenLastInterstitialWasClosed = DateTime.Now.AddMilliseconds(-minTimeBetweenAdsMS);

    /// <summary>
    /// Set by HasInterstitialAds; it is true only when the Android side sent exactly "true".
    /// </summary>
    public bool hasAds = false;
    /// <summary>
    /// Holds the ad type from NativeAdType. PodesiAdTitle picks its length limit from it, and while
    /// it is empty, titles stay empty.
    /// </summary>
    public string adType = string.Empty;

    void Awake()
    {
        // The first instance notifies Android and then registers itself, so UnityStared runs
        // before _instance is set. DontDestroyOnLoad keeps it across scene loads. A later copy,
        // for example one from loading the scene that holds it again, destroys its whole
        // GameObject, so only one bridge answers.
        if(_instance == null)
        {
            UnityStared();
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if(_instance != this)
        {
            Destroy(this.gameObject);
        }
    }




    //FUNCIJE POZVANE IZ UNITYJA PREMA ECLIPSE BAZIRANIM FUNKCIJAMA > DA IH ZOVEM IZ ECLIPSE A NE IZ UNITYJA


    //POZOVI FUNKCIJU IZ UNITIJA KAD SE POKRENE UNITY APP > UNITY APP > UnityStared
    public void UnityStared()
    {
        // This is the JNI pattern used throughout: get the UnityPlayer class, read its static
        // currentActivity, then call a method on it by name. The using blocks release both Java
        // references when the call returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("UnityStartedAndroidStudio");
            }
        }
    }





    public void MoreApps()
    {

        Debug.Log(" POZVAO More Apps IZ KOMUNIKACIJE");

        // The click is logged through the activity before the MoreAppsAndroidStudio call.
        LogOnFirebase("More_Games_Click");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("MoreAppsAndroidStudio");
            }
        }
    }
    /// <summary>
    /// Also reached from ContinueExecution when nextFunction is "ShareApp".
    /// </summary>
    public void ShareApp(){
        Debug.Log("POZVAO Share APP IZ KOMUNIKACIJE");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShareAppDefault");
            }
        }
    }

    public void ShareImage(string putanja)
    {
        Debug.Log("POZVAO ShareImage APP IZ KOMUNIKACIJE");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The path is passed to Java unchanged as the only argument.
                jo.Call("ShareImageDefault", new object[] { putanja });
            }
        }
    }


    public void SetAsWallpaperUnity(string imefajla)
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The toast follows the Java call directly; no result comes back from
                // SetImageAsWallpaper.
                jo.Call("SetImageAsWallpaper", new object[] { imefajla });
                ShowToast("Wallpaper is set");
            }
        }

    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("https://studio.example/privacy-policy/");
    }
    public void GoToSettings()
    {
        Debug.Log("VODI ME U SETTINGS");
        // The Editor has no Android activity, so the call is skipped there.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("OpenNetworkSettings", "param");
                }
            }
        }
    }

    public void ReturnPrice(string price)
    {

        // Stored as the string received, without parsing.
        Podesavanja.puzzlePrice = price;
    }

    public void BuyApp()
    {
        Debug.Log("POZVAO KUPOVINU");
    }


    public void RestorePurchase()
    {
        Debug.Log("POZVAO RestorePurchase");
    }


    public void UnlockAllPuzzles(string status)
    {
        Debug.Log("POZVAO UNLOCK ALL SA STATUSOM: " + status);

     // Only the exact string "true" unlocks. Any other value, including "True", leaves the
     // purchase state as it is rather than locking it.
     bool statusZaUnlockAll = status == "true" ? true : false;

        if(statusZaUnlockAll){
             // The flag is written and PlayerPrefs saved before the in-memory unlock, so the
             // purchase persists even if the app stops right after.
             PlayerPrefsX.SetBool("GamePurchased", true);
             PlayerPrefs.Save();
             Loader.unlockAll = true;
             Loader.UnlockAllPuzzles(Loader.unlockAll);
        }
     
    }

    public void Ima_Net(string internetStatus)
    {
        Debug.Log("IMA_NET STRING JE " + internetStatus);

        // Only the exact value "WIFI" counts as online and triggers Loader.CheckIfIsConnected. Any
        // other string sets ima_net false and makes no further call.
        if (internetStatus == "WIFI")
        {
            Podesavanja.ima_net = true;
            Loader.CheckIfIsConnected();
        }
        else
        {
            Podesavanja.ima_net = false;
        }

    }



    public void Rate(){
        // The Rated flag is set before the store page opens, and PlayerPrefs.Save is not called
        // here.
        PlayerPrefsX.SetBool("Rated", true);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }

    #region resize slicica
    /// <summary>
    /// Each Set_Dim_N stores one size received as text; for example, "512" stores 512. int.Parse
    /// throws FormatException on non-numeric text and OverflowException outside int range, leaving
    /// the old value in place.
    /// </summary>
    public void Set_Dim_1 (string s)
    {
        Podesavanja.dimenzija_01 = int.Parse(s);
    }
    public void Set_Dim_2 (string s)
    {
        Podesavanja.dimenzija_02 = int.Parse(s);
    }
    public void Set_Dim_3 (string s)
    {
        Podesavanja.dimenzija_03 = int.Parse(s);
    }
    public void Set_Dim_4 (string s)
    {
        Podesavanja.dimenzija_04 = int.Parse(s);
    }
    public void Set_Dim_5 (string s)
    {
        Podesavanja.dimenzija_05 = int.Parse(s);
    }
    public void Set_Dim_6 (string s)
    {
        Podesavanja.dimenzija_06 = int.Parse(s);
    }
    public void Set_Dim_7 (string s)
    {
        Podesavanja.dimenzija_07 = int.Parse(s);
    }
    public void Set_Dim_8 (string s)
    {
        Podesavanja.dimenzija_08 = int.Parse(s);
    }
    #endregion
    public void PodesiJezik(string jezik)
    {
        // Stored under currentLanguage without calling PlayerPrefs.Save.
        PlayerPrefs.SetString("currentLanguage", jezik);
    }


    #region interstitial
    /// <summary>
    /// Either asks the Android side to show an interstitial or, during the cooldown, skips it and
    /// runs nextFunction at once, so the step the ad guards still happens.
    /// </summary>
    public void ShowInterstitialAd(string location, string nextFunction, string locationForNativeAd)
    {
        Debug.Log("REKLAME IZ UNITY-JA ShowInterstitialAd sa parametrima: " + " LOCATION: " + location + " NEXT FUNCTION: " + nextFunction + " LOCATION FOR NATIVE AD: " + locationForNativeAd); //> argumenti koji prihvataju REKLAME


        Debug.Log("VREME KAD SE POZOVE REKLAMA: " + timeWhenLastInterstitialWasClosed);
        Debug.Log("VREME KAD SE ODUZME: " + DateTime.Now.Subtract(timeWhenLastInterstitialWasClosed).TotalMilliseconds);
        Debug.Log("VREME KAD SE minTimeBetweenAdsMS: " + minTimeBetweenAdsMS);
        // Example: if the last interstitial closed 45 s ago, elapsed is 45000 ms, which is below
        // 60000, so this branch runs. At 60 s or more, the request goes to Java instead.
        if (DateTime.Now.Subtract(timeWhenLastInterstitialWasClosed).TotalMilliseconds < minTimeBetweenAdsMS)
        {
            Debug.Log("time from last interstitial closed is less than min time bitween ads");
            // A null or empty nextFunction means nothing follows the ad, so the method only
            // returns.
            if(nextFunction != string.Empty && nextFunction != null)
            {
                ContinueExecution(nextFunction);
            }
            return;
        }


        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Reklame",location, nextFunction, locationForNativeAd);
            }
        }
    }

    //ovu funkciju poziva Eclipse kad zatvorim reklamu 
    public void InterstitialClosed(string argument)
    {
        // Only this callback restarts the cooldown, so the cooldown is measured from the close,
        // not from the request. The argument is not read.
        timeWhenLastInterstitialWasClosed = DateTime.Now;
    }

    public void CloseNativeInterstitialUnity()
        {
         using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("CloseNative");
            }
        }
        }

    //da znam da li je android ispunio zahtev za ad
    public void HasInterstitialAds(string hasAdsLocal)
    {
        Debug.Log("HAS INTERSITIAL ADS: " + hasAdsLocal);
        // Exactly "true" sets the flag; anything else clears it.
        hasAds = hasAdsLocal == "true" ? true : false;
    }

    public void ShowNative(string arg)
    {

        // "prviEkran" is routed to Loader. Any other value goes to the GalleryPhotoContainer
        // object if one is found by name.
        if (arg == "prviEkran")
        {
            Loader.ShowNativeInterstitial();
        }
        else
        {
            // Only the share screen has the container; elsewhere the message does nothing.
            GameObject containerObject = GameObject.Find("GalleryPhotoContainer");
            GalleryPhotoContainer container = containerObject != null ? containerObject.GetComponent<GalleryPhotoContainer>() : null;
            if(container != null){
                container.ShowNativeInterstitial();
            }
        }
    }

    public void HideNative(string aaa)
    {
        // The container is looked up by GameObject name on every call, and the message is ignored
        // when it is not found. The argument is not read.
        GameObject containerObject = GameObject.Find("GalleryPhotoContainer");
        GalleryPhotoContainer container = containerObject != null ? containerObject.GetComponent<GalleryPhotoContainer>() : null;
            if(container != null){
                container.HideNativeLastScreen();
            }
    }

    /// <summary>
    /// Maps the names passed as nextFunction to actions; unknown names and null do nothing.
    /// "NextGame" and "SetAsWallpaper" go through PodesiScenu.instanca, which must exist in the
    /// current scene.
    /// </summary>
    public void ContinueExecution(string arg)
    {
        Debug.Log("ContinueExecution SA ARGUMENTOM: " + arg);
        if (arg == "Continue")
        {
            Loader.Continue();
        }
        else if (arg == "ShareApp")
        {
            ShareApp();
        }
        else if (arg == "NextGame")
        {
            PodesiScenu.instanca.KliknutoNaNextButton();
        }
        else if (arg == "SetAsWallpaper")
        {
            PodesiScenu.instanca.KliknutoNaSetAsWallpaper();
        }
    }
    #endregion


    #region Native
    void OnEnable()
    {
        // Whenever this component is enabled, the native ad path is applied again through
        // nativeAdManager, provided the manager already exists.
        Debug.Log("INSTANCA ZA NATIVE AD MANAGER: " + nativeAdManager._instanca);
        if (nativeAdManager._instanca != null)
        {
            nativeAdManager._instanca.PodesiPutanjaZaNativeAd();
        }
    }

    //>>>POZICIJE
    public void PositionsForNativeFirst(int pozX, int pozY, int width, int height, int scwidth, int scheight)
     {

    }

    public void PositionsForNativeLast(int pozX, int pozY, int width, int height, int scwidth, int scheight)
    {

    }

    public void PositionsForNativeBanner(int pozX, int pozY, int width, int height, int scwidth, int scheight)
    {

    }

    public void PodesiPutanjuZaNativeAdLogoFirst(string logoPath)
    {

    }

    public void PodesiPutanjuZaNativeAdImageFirst(string logoPath)
    {

    }

    public void PodesiPutanjuZaNativeAdLogoBanner(string logoPath)
    {

    }

    public void PodesiPutanjuZaNativeAdLogoLast(string logoPath)
    {

    }

    public void PodesiPutanjuZaNativeAdImageLast(string logoPath)
    {

    }

    public void UcitanNativeAd(string arg)
    {
        Debug.Log("Unity UcitanNativeAd " + arg);
        // "ima" means loaded and any other string clears the flag. Unlike OnEnable, this line
        // needs nativeAdManager._instanca to exist.
        nativeAdManager._instanca.hasNativeAdLoaded = arg == "ima" ? true : false;

        // A known first ad box is told the result directly. Otherwise the box is taken from child
        // 2 of Loader.puzzleHolder and cached only if its name matches. It is not activated in
        // that call, only on a later UcitanNativeAd. GetChild(2) needs at least three children.
        if(SetUpBoxField.setUpBoxFieldInstance != null){
               Debug.Log("SetUpBoxField NIJE NULL >>>>> " + SetUpBoxField.setUpBoxFieldInstance);
            SetUpBoxField.setUpBoxFieldInstance.ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded);
        }
        else{
                Debug.Log("SetUpBoxField JESTE NULL  >>>>> " + SetUpBoxField.setUpBoxFieldInstance);
            if(Loader.puzzleHolder.transform.GetChild(2).name == "nativeAdContentHolder0"){
                SetUpBoxField.setUpBoxFieldInstance = Loader.puzzleHolder.transform.GetChild(2).GetComponent<SetUpBoxField>();
            }
        }

    
    }

    public void UcitanNativeAd2(string arg)
    {
        Debug.Log("Unity UcitanNativeAd2 " + arg);
        nativeAdManager._instanca.hasNativeAdLoaded2 = arg == "ima" ? true : false;

            // Same pattern as UcitanNativeAd, for the second box at child 6, which needs at least
            // seven children under puzzleHolder.
            if(SetUpBoxField1.setUpBoxField1Instance != null){
               Debug.Log("SetUpBoxField 1 NIJE NULL >>>>> " + SetUpBoxField1.setUpBoxField1Instance);
            SetUpBoxField1.setUpBoxField1Instance.ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded2);
        }
        else{
                    Debug.Log("SetUpBoxField 1 JESTE NULL  >>>>> " + SetUpBoxField1.setUpBoxField1Instance);
            // The second box sits at child 6 of the sorted grid.
            if(Loader.puzzleHolder.transform.GetChild(6).name == "nativeAdContentHolder1"){



                    SetUpBoxField1.setUpBoxField1Instance = Loader.puzzleHolder.transform.GetChild(6).GetComponent<SetUpBoxField1>();
            }
        }
    }

    public void UcitanNativeAd3(string arg)
    {
        Debug.Log("Unity UcitanNativeAd3 " + arg);
        nativeAdManager._instanca.hasNativeAdLoaded3 = arg == "ima" ? true : false;

        if(SetUpBoxField2.setUpBoxField2Instance != null){
               Debug.Log("SetUpBoxField 2 NIJE NULL >>>>> " + SetUpBoxField2.setUpBoxField2Instance);
            SetUpBoxField2.setUpBoxField2Instance.ActivateNativeAd(nativeAdManager._instanca.hasNativeAdLoaded3);
        }
        else{
             Debug.Log("SetUpBoxField 2 JESTE NULL  >>>>> " + SetUpBoxField2.setUpBoxField2Instance);
            // Same pattern for the third box, which needs at least thirteen children under
            // puzzleHolder.
            if(Loader.puzzleHolder.transform.GetChild(12).name == "nativeAdContentHolder2"){
                      // The third box sits at child 12 of the sorted grid.
                      SetUpBoxField2.setUpBoxField2Instance = Loader.puzzleHolder.transform.GetChild(12).GetComponent<SetUpBoxField2>();
            }
        }
    }

    public void UcitanNativeAd4(string arg)
    {
        Debug.Log("Unity UcitanNativeAd4 " + arg);
        // Only the flag is recorded; no ad box is updated for this slot.
        nativeAdManager._instanca.hasNativeAdLoaded4 = arg == "ima" ? true : false;
    }

    public void UcitanNativeAd5(string arg)
    {
        Debug.Log("Unity UcitanNativeAd5 " + arg);
        // Maps the banner report onto two flags. "imaNativeBanner" and "nemaNativeBanner" both
        // select the native slot, "imaRegularBanner" selects the regular banner, and "nema"
        // selects neither. Unrecognised strings leave both flags as they were.
        if (arg == "imaNativeBanner")
        {
            nativeAdManager._instanca.hasNativeAdBanner = true;
            nativeAdManager._instanca.hasRegularBanner = false;
        }
        else if (arg == "nemaNativeBanner")
        {
            // No ad: the native banner slot shows the sister-app promo.
            nativeAdManager._instanca.hasNativeAdBanner = true;
            nativeAdManager._instanca.hasRegularBanner = false;
        }
        else if(arg == "imaRegularBanner"){
              nativeAdManager._instanca.hasRegularBanner = true;
              nativeAdManager._instanca.hasNativeAdBanner = false;
        }else if(arg == "nema"){
            nativeAdManager._instanca.hasRegularBanner = false;
            nativeAdManager._instanca.hasNativeAdBanner = false;
        }

           // The raw string is stored in every case, so bannerType always holds the last report,
           // even when the flags did not change.
           nativeAdManager._instanca.bannerType = arg;

    }

    public void LogoZaNativeInterstitialFirst(string status)
    {
        if (status == "prikazi")
        {

        }
        else if (status == "skloni")
        {

        }
    }

    public void LogoZaNativeInterstitialBanner(string status)
    {
        if (status == "prikazi")
        {

        }
        else if (status == "skloni")
        {

        }
    }

    public void LogoZaNativeInterstitialLast(string status)
    {
        if (status == "prikazi")
        {

        }
        else if (status == "skloni")
        {

        }
    }


    public void ChackBannerStateUnity()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ChackBannerState");
            }
        }
    }

    void ShowBanner()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowBannerAndroidStudio");
            }
        }
    }

    void HideBanner()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("HideBannerAndroidStudio");
            }
        }
    }

    /// <summary>
    /// The argument has the form "position_text"; for example, "2_Title" sets adtitle2. It is split
    /// on every underscore, so only the text between the first and second underscore is used. An
    /// argument with no underscore throws at split[1].
    /// </summary>
    public void PodesiAdTitle(string argument)
    {
        Debug.Log("Podesi NOVI Title ARGUMENT: " + argument);
        string[] split = argument.Split('_');
        string stringic = split[1];
        int pos = int.Parse(split[0]);
        Debug.Log("Podesi NOVI Title SPLITED[1]: " + stringic);
        Debug.Log("Podesi NOVI Title POSITION: " + pos);


        Debug.Log("Podesi NOVI Title ADTYPE: " + adType);
        string adTitle = string.Empty;

        // INSTALL_AD keeps titles under 25 characters and CONTENT_AD under 30. NO_AD leaves the
        // title empty, any other non-empty type keeps it whole, and an empty adType also leaves it
        // empty.
        if(!string.IsNullOrEmpty(adType)){
            if (adType == "INSTALL_AD")
            {

                // Example: a 30-character install title becomes its first 22 characters plus
                // "...", 25 characters in all. A 24-character title is kept as is.
                if (stringic.Length >= 25)
                {
                    adTitle = stringic.Substring(0, 22);                                  //>>> AD TITLE
                    adTitle += "...";

                }
                else
                {
                    adTitle = stringic;
                }

            }
            else if(adType == "CONTENT_AD"){

               
                // Same rule at a larger size: 30 or more characters become the first 27 plus
                // "...".
                if (stringic.Length >= 30)
                {
                    adTitle = stringic.Substring(0, 27);                                  //>>> AD TITLE
                    adTitle += "...";

                }
                else
                {
                    adTitle = stringic;
                }

                
            }else if(adType == "NO_AD"){

                

            }
            else
            {
                adTitle = stringic;

            }

        }

         Debug.Log("Podesi NOVI Title: " + adTitle);
        // Positions 1 to 5 select a slot; any other number discards the title.
        if (pos == 1)
        {
            nativeAdManager.adtitle = adTitle;                             //>>> AD TITLE
        }
        else if (pos == 2)
        {
            nativeAdManager.adtitle2 = adTitle;                            //>>> AD TITLE
        }
        else if (pos == 3)
        {
            nativeAdManager.adtitle3 = adTitle;                            //>>> AD TITLE
        }
        else if (pos == 4)
        {
            nativeAdManager.adtitle4 = adTitle;                            //>>> AD TITLE
        }
        else if (pos == 5)
        {
            nativeAdManager.adtitle5 = adTitle;                            //>>> AD TITLE
        }

    }

    public void PodesiAdDecription(string argument)
    {
        // Uses the same "position_text" form and splitting as PodesiAdTitle.
        string[] split = argument.Split('_');
        string stringic = split[1];
        int pos = int.Parse(split[0]);

        string newString = string.Empty;
        Debug.Log("Unity PodesiAdDecription BROJ: " + stringic.Length);
     
        string[] arrayOfWords = new string[0];
        // Text under 35 characters stays on one line. From 35 to 89 characters it is wrapped onto
        // two lines with "..." after the second. From 90 up, the second line is capped as well.
        if (stringic.Length >= 35)
        {
            if (stringic.Length >= 90)
            {
                char[] charSeparators = new char[] { ' ' };
                 arrayOfWords = stringic.Split(charSeparators);
                string firstLine = string.Empty;
                string secondLine = string.Empty;

                // Words fill the first line until it reaches 35 characters, counting trailing
                // spaces, then the second line until 43. The next word after that appends "..."
                // and ends the loop by setting i past the end. Example: 20 four-letter words (99
                // characters) put words 1 to 7 on the first line (35) and words 8 to 16 on the
                // second (45), dropping words 17 to 20. If the words run out before the second
                // line reaches 43, no "..." is added.
                for (int i = 0; i < arrayOfWords.Length; i++)
                {
                    if (firstLine.Length < 35)
                    {
                        firstLine += arrayOfWords[i] + " ";
                    }
                    else if (firstLine.Length >= 35 && secondLine.Length < 43)
                    {
                        secondLine += arrayOfWords[i] + " ";

                    }
                    else if (secondLine.Length >= 43)
                    {

                        secondLine += "...";
                        i = arrayOfWords.Length;
                    }
                }

                newString = firstLine.TrimEnd() + System.Environment.NewLine +  secondLine.TrimEnd(); //> SVE OVE TRY END SE RADI DA SE UKLONI NEPOTREBNA RAZMAK POSLE TIH TACKICA 
            }
            else
            {

                char[] charSeparators = new char[] { ' ' };
                arrayOfWords = stringic.Split(charSeparators);
                string firstLine = string.Empty;
                string secondLine = string.Empty;

                // This branch has no cap, so every remaining word goes to the second line.
                // Example: ten four-letter words (49 characters) give 7 words on the first line
                // and 3 on the second, followed by "...".
                for (int i = 0; i < arrayOfWords.Length; i++)
                {
                    if (firstLine.Length < 35)
                    {
                        firstLine += arrayOfWords[i] + " ";
                    }
                    else
                    {
                        secondLine += arrayOfWords[i] + " ";

                    }

                }

                newString = firstLine.TrimEnd() + System.Environment.NewLine +  secondLine.TrimEnd() + "...";

            }
        }
        else
        {
            newString = stringic;
        }

          // Logs the previous adDescription, before this call assigns the new one.
          Debug.Log("PodesiAdDecription: " + nativeAdManager.adDescription);
        // Positions other than 1 to 5 discard the text.
        if (pos == 1)
        {
            nativeAdManager.adDescription = newString;                    //>>> AD DESCRIPTION
        }
        else if (pos == 2)
        {
            nativeAdManager.adDescription2 = newString;                   //>>> AD DESCRIPTION
        }
        else if (pos == 3)
        {
            nativeAdManager.adDescription3 = newString;                   //>>> AD DESCRIPTION
        }
        else if (pos == 4)
        {
            nativeAdManager.adDescription4 = newString;                  //>>> AD DESCRIPTION
        }
        else if (pos == 5)
        {
            nativeAdManager.adDescription5 = newString;                //>>> AD DESCRIPTION
        }

    }

    public void PodesiCallToAction(string argument)
    {
        string[] split = argument.Split('_');
        string stringic = split[1];
        int pos = int.Parse(split[0]);
        string newString = string.Empty;

        // Example: a 20-character call to action becomes its first 12 characters plus "...", 15
        // characters in all. Text of 14 characters or fewer passes unchanged.
        if (stringic.Length >= 15)
        {
            newString = stringic.Substring(0, 12);                    //>>>CTA
            newString += "...";
        }
        else
        {
            newString = stringic;
        }

        if (pos == 1)
        {
            nativeAdManager.adCalltoAction = newString;                    //>>> CTA
        }
        else if (pos == 2)
        {
            nativeAdManager.adCalltoAction2 = newString;                    //>>> CTA
        }
        else if (pos == 3)
        {
            nativeAdManager.adCalltoAction3 = newString;                    //>>> CTA
        }
        else if (pos == 4)
        {
            nativeAdManager.adCalltoAction4 = newString;                    //>>> CTA
        }
        else if (pos == 5)
        {
            nativeAdManager.adCalltoAction5 = newString;                    //>>> CTA
        }
    }

    public void PodesiAdChoiceUrl(string argument)
    {
        // Split in two only, so a URL keeps its own underscores.
        string[] split = argument.Split(new char[] { '_' }, 2);
        string stringic = split[1];
        // Example: "3_x_y" stores "x_y" in adAdChoiceUrl3.
        int pos = int.Parse(split[0]);

        if (pos == 1)
        {
            nativeAdManager.adAdChoiceUrl = stringic;                  // >>> Ad Choice URL
        }
        else if (pos == 2)
        {
            nativeAdManager.adAdChoiceUrl2 = stringic;                 // >>> Ad Choice URL
        }
        else if (pos == 3)
        {
            nativeAdManager.adAdChoiceUrl3 = stringic;                  // >>> Ad Choice URL
        }
        else if (pos == 4)
        {
            nativeAdManager.adAdChoiceUrl4 = stringic;                  // >>> Ad Choice URL
        }
        else if (pos == 5)
        {
            nativeAdManager.adAdChoiceUrl5 = stringic;                  //>>> Ad Choice URL
        }

    }

    public void OpenNativeAdCommunication(string adPosition)
    {
        Debug.Log("OTVORI NATIVE AD IZ UNITIJA");
        // Makes two separate Java calls in order: first open the ad at adPosition, then report the
        // click through HouseAdCLicked.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("OtvoriNativeAdAndroidStudio", adPosition);
            }
        }


        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("HouseAdCLicked");
            }
        }
    }

    public void OpenNativeAdInterstitial()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("OpenNativeAdInterstitialAndroidStudio");
            }
        }
    }

    public void OtvoriNativeAdBanner()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("OpenNativeAdBannerAndroidStudio");
            }
        }
    }

    public void NativeAdType(string type)
    {

        // Must arrive before PodesiAdTitle, or titles are left empty instead of shortened.
        adType = type;
    }

    #endregion

    /// <summary>
    /// Calls any activity method by name; the name must match a Java method taking an int and a
    /// string.
    /// </summary>
    public void CallEclipse2(string imeFunkcije, int parametar, string parametar2)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(imeFunkcije, parametar, parametar2);
            }
        }
    }
    public void ShowToast(string toastText)
    {
        Debug.Log("Call ShareAppDefault from communication");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The toast text passes through as the single argument.
                jo.Call("Toastuj", toastText);
            }
        }
    }

    public void LogOnFlurry(string logText)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("LogFlurryEventAndroidStudio", logText);
            }
        }
    }

    public void LogOnFirebase(string logText)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("LogEventUsingFirebaseAndroidStudio", logText);
            }
        }
    }

    //FUNKCIJE za logovanje native ad impresije
    public void LogOnFirebaseNativeAdImpression(string logText){
        // Calls the same Java method as LogOnFirebase.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("LogEventUsingFirebaseAndroidStudio", logText);
            }
        }
    }
    #region Local_Notif_Function_Calls_UNITY_TO_ECLIPSE
    public void SqueduleNotif(int notifID, string notifText, int seconds)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Passes the ID, text and delay in seconds. The same ID is what UnSqueduleNotif
                // passes.
                jo.Call("SqueduleNotif", notifID, notifText, seconds);
            }
        }
    }
    public void UnSqueduleNotif(int notifID)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("UnSqueduleNotif", notifID);
            }
        }
    }
    #endregion









}
