// Builds scene "02. GalleryPage" as the scene file would: the grid canvas (kept across scenes by
// LoaderSlicica), the download screen, header, settings, credits, start menu, dialogs, the native
// interstitial and the prefabs of the grid's cells, with each Button wired to its handler.
// It runs again on every return to the gallery; the scripts' own Awake destroys the duplicates.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GalleryPage
{
    /// <summary>
    /// The field is static so Tekst can register texts while Build runs. It is set at the
    /// Localization step and cleared at the end, so Tekst with an index of 0 or more works only
    /// between those two points.
    /// </summary>
    static xmlParser lokalizacija;

    public static void Build()
    {
        // At the game's start its splash scene (not part of this project) had the activity's net
        // status before the gallery loaded; the status the activity stand-in reports takes its place.
        if (Komunikacija._instance == null)
        {
            // Only "WIFI" gives true; "NEMA" or any other value gives false. On later returns to
            // the gallery the flag keeps whatever the game last set.
            Podesavanja.ima_net = Android.Activity.NetStatus == "WIFI";
        }
        Novi("Komunikacija", null).AddComponent<Komunikacija>();

        // AudioScript keeps itself with no duplicate check, so the kept AudioHolder is built once.
        if (GameObject.Find("AudioHolder") == null)
        {
            GameObject audioHolder = Novi("AudioHolder", null);
            audioHolder.AddComponent<AudioSource>();
            AudioScript audio = audioHolder.AddComponent<AudioScript>();
            // The clips carry only names: one effect, "klik", and the music, "muzika".
            audio.efekti = new AudioClip[] { new AudioClip { name = "klik" } };
            audio.backgroundMusic = new AudioClip { name = "muzika" };
        }

        PodesiScenu podesi = Novi("PodesiScenu", null).AddComponent<PodesiScenu>();

        // Kamera tags the camera "MainCamera", which Driver.Drag reads through Camera.main.
        Camera camera = Kamera();

        lokalizacija = Novi("Localization", null).AddComponent<xmlParser>();
        // The list starts empty on every build, and each Tekst call below with an index of 0 or
        // more appends one entry to it.
        lokalizacija.texts = new xmlParser.TextElementList();
        lokalizacija.RoundFont = new Font("RoundFont");
        lokalizacija.SharpFont = new Font("SharpFont");
        // Both materials are made with a null shader and get only a name.
        lokalizacija.RoundFontMaterijal = new Material((Shader)null) { name = "RoundFontMat" };
        lokalizacija.SharpFontFontMat = new Material((Shader)null) { name = "SharpFontMat" };

        NotificationController notifikacije = Novi("NotificationController", null).AddComponent<NotificationController>();
        Novi("NativeAdManager", null).AddComponent<nativeAdManager>();
        Novi("KupovinaSlika", null).AddComponent<KupovinaSlika>();

        LoaderSlicica loader = Novi("LoaderSlicica", null).AddComponent<LoaderSlicica>();
        GalleryScene galleryScene = Novi("GalleryScene", null).AddComponent<GalleryScene>();
        HamburgerMenu hamburgerMenu = galleryScene.gameObject.AddComponent<HamburgerMenu>();

        // The grid: Canvas/PuzzleScreen/ScrollView/Viewport/PuzzleHolder, the loader strip at child 3.
        GameObject canvas = Novi("Canvas", null);
        // Only this root gets a Canvas component; the other "…Canvas" objects below are plain
        // GameObjects.
        canvas.AddComponent<Canvas>();
        GameObject puzzleScreen = Novi("PuzzleScreen", canvas.transform);
        Slika("Background", puzzleScreen.transform);
        GameObject scrollView = Novi("ScrollView", puzzleScreen.transform);
        ScrollRect scrollRect = scrollView.AddComponent<ScrollRect>();
        // Viewport is made inline as ScrollView's only child, and PuzzleHolder becomes Viewport's
        // child.
        GameObject puzzleHolder = Novi("PuzzleHolder", Novi("Viewport", scrollView.transform).transform);
        puzzleHolder.AddComponent<GridLayoutGroup>();
        // The cast throws InvalidCastException unless PuzzleHolder's transform is a RectTransform.
        scrollRect.content = (RectTransform)puzzleHolder.transform;
        GameObject rightFill = Slika("RightFill", puzzleScreen.transform);
        rightFill.SetActive(false);
        GameObject infiniteLoader = Novi("InfiniteLoader", puzzleScreen.transform);
        Slika("LoaderStrip", Novi("LoaderMask", infiniteLoader.transform).transform);
        // PuzzleScreen's children end up as Background 0, ScrollView 1, RightFill 2 and
        // InfiniteLoader 3; both of the last two start inactive.
        infiniteLoader.SetActive(false);

        // Header: child 2 is the hamburger button, shown by Continue.
        GameObject header = Novi("Header", Novi("HeaderCanvas", null).transform);
        Slika("HeaderBackground", header.transform);
        // Header's order is HeaderBackground 0, Title 1, HamburgerButton 2, BackButton 3. Title
        // and LogoText both use index 0.
        Tekst("Title", header.transform, 0);
        GameObject hamburgerButton = Dugme("HamburgerButton", header.transform, hamburgerMenu.ClickedOnHamburger);
        GameObject backButton = Dugme("BackButton", header.transform, galleryScene.ClickedOnBackButton);
        backButton.SetActive(false);
        header.SetActive(false);

        // Download screen: splash (child 0), Continue (child 1), progress bar (child 2).
        GameObject downloadScreen = Novi("DownloadScreen", Novi("DownloadCanvas", null).transform);
        GameObject splash = Novi("Splash", downloadScreen.transform);
        // The Continue label is child 0 of the button and uses index 1.
        GameObject continueButton = Dugme("ContinueButton", downloadScreen.transform, loader.ClickedOnContinueButton);
        Tekst("ContinueText", continueButton.transform, 1);
        continueButton.SetActive(false);
        // The Slider is kept in no field, so it can be reached only by its position as child 2.
        Novi("ProgressBar", downloadScreen.transform).AddComponent<Slider>();
        // TopImage, GameLogo and LogoText sit under Splash, not directly under DownloadScreen.
        loader.TopImage = Slika("TopImage", splash.transform);
        loader.GameLogo = Slika("GameLogo", splash.transform);
        loader.LogoText = Tekst("LogoText", splash.transform, 0);

        // Native interstitial: under child 0, child 0 holds headline, body, logo, image, badge and
        // info; child 1 is the install button (label at its child 2); child 2 is tap to continue.
        GameObject nativeCanvas = Novi("NativeIntestitialCanvas", null);
        GameObject nativeScreen = Novi("NativeInterstitial", nativeCanvas.transform);
        nativeScreen.SetActive(false);
        // SetUpBoxField4 is added to an object that is already inactive.
        nativeScreen.AddComponent<SetUpBoxField4>();
        GameObject nativeContent = Novi("NativeContent", nativeScreen.transform);
        // An index of -1 keeps these texts out of the localization list.
        loader.LogoTextNative = Tekst("LogoTextNative", nativeContent.transform, -1);
        loader.BodyTextNative = Tekst("BodyTextNative", nativeContent.transform, -1);
        // GameLogoNative is kept as a GameObject with a RawImage, unlike the Image-based fields
        // around it.
        loader.GameLogoNative = Novi("GameLogoNative", nativeContent.transform);
        loader.GameLogoNative.AddComponent<RawImage>();
        loader.TopImageNative = Slika("TopImageNative", nativeContent.transform);
        Slika("AdBadge", nativeContent.transform);
        Slika("InfoButton", nativeContent.transform);
        GameObject installButton = Dugme("InstallButtonNative", nativeScreen.transform, loader.ClickedOnInstall);
        Slika("InstallBackground", installButton.transform);
        Slika("InstallIcon", installButton.transform);
        // InstallText is the button's child 2, after InstallBackground and InstallIcon.
        Tekst("InstallText", installButton.transform, 25);
        // TapToContinue is added after installButton, so it becomes NativeInterstitial's child 2.
        GameObject tapToContinue = Dugme("TapToContinue", nativeScreen.transform, loader.ClickedOnTapToContinue);
        Tekst("TapToContinueText", tapToContinue.transform, 24);

        // Settings screen: child 0 is the panel; 2 and 3 are the game's own and hidden here, 8 is rate.
        GameObject settingsScreen = Novi("SettingsScreen", Novi("SettingsCanvas", null).transform);
        settingsScreen.SetActive(false);
        SettingsScript settings = settingsScreen.AddComponent<SettingsScript>();
        // The panel's children follow the order of the calls below: Sound 0, Music 1, Preview 2,
        // ChangePieces 3, Privacy 4, Share 5, MoreApps 6, Credits 7, Rate 8.
        GameObject settingsPanel = Novi("SettingsPanel", settingsScreen.transform);
        // Gallery buttons are built on Slika, so each already has the Image that GetComponent
        // reads back here.
        settings.soundButton = DugmeSaTekstom("SoundButton", settingsPanel.transform, settings.SetSoundEffects, 2).GetComponent<Image>();
        settings.musicButton = DugmeSaTekstom("MusicButton", settingsPanel.transform, settings.SetMusicEffects, 3).GetComponent<Image>();
        // PreviewButton and ChangePiecesButton get an Image but no Button, so Driver.Tap throws
        // for them.
        Slika("PreviewButton", settingsPanel.transform);
        Slika("ChangePiecesButton", settingsPanel.transform);
        DugmeSaTekstom("PrivacyButton", settingsPanel.transform, settings.PrivacyPolicy, 4);
        DugmeSaTekstom("ShareButton", settingsPanel.transform, settings.ShareApplication, 5);
        DugmeSaTekstom("MoreAppsButton", settingsPanel.transform, settings.CallMoreApps, 6);
        DugmeSaTekstom("CreditsButton", settingsPanel.transform, settings.ShowCredits, 7);
        DugmeSaTekstom("RateButton", settingsPanel.transform, settings.Rate, 8);
        // Sprajt makes a 2x2 sprite that carries only a name.
        settings.toggleButtonOn = Sprajt("toggleOn");
        settings.toggleButtonOff = Sprajt("toggleOff");
        settings.hamburgerMenu = hamburgerMenu;

        // Credits: the screen with Credits is child 0 of CreditsCanvas.
        GameObject creditsCanvas = Novi("CreditsCanvas", null);
        GameObject creditsScreen = Novi("CreditsScreen", creditsCanvas.transform);
        creditsScreen.SetActive(false);
        Credits credits = creditsScreen.AddComponent<Credits>();
        Tekst("CreditsTitle", creditsScreen.transform, 7);
        credits.creditsContetn = Tekst("CreditsText", creditsScreen.transform, -1);
        credits.pomCreditsContetn = Tekst("CreditsText2", creditsScreen.transform, -1);
        credits._galleryScene = galleryScene;
        // Settings gets CreditsCanvas, while podesi and galleryScene get the inner CreditsScreen.
        settings.creditsScreen = creditsCanvas;
        podesi.creditsScreen = creditsScreen;

        // Start menu: the holder is shown by InitializeStartmenuScreen, its child 0 is the screen.
        GameObject startMenuHolder = Novi("StartMenuHolder", Novi("StartMenuCanvas", null).transform);
        StartMenuChooseController startMenu = startMenuHolder.AddComponent<StartMenuChooseController>();
        GameObject startMenuScreen = Novi("StartMenuScreen", startMenuHolder.transform);
        Tekst("ChooseText", startMenuScreen.transform, 20);
        startMenu.slikaPuzzle = Slika("PuzzleImage", startMenuScreen.transform).GetComponent<Image>();
        // Each pass of foreach has its own broj, so every delegate keeps its own count; tapping
        // Pieces36 calls ClickedOnNumberOfPieces("36").
        foreach (string broj in new[] { "16", "36", "64", "100" })
        {
            GameObject dugme = Dugme("Pieces" + broj, startMenuScreen.transform, delegate { startMenu.ClickedOnNumberOfPieces(broj); });
            // The count labels are plain Text with no localization entry.
            Novi("PiecesText" + broj, dugme.transform).AddComponent<Text>().text = broj;
        }
        GameObject remember = Dugme("RememberButton", startMenuScreen.transform, startMenu.ClickedOnRemember);
        startMenu.zapamtiOznaka = Slika("RememberCheck", remember.transform);
        Tekst("RememberText", remember.transform, 21);
        startMenu._galleryScene = galleryScene;
        // The holder is deactivated only after its subtree is complete.
        startMenuHolder.SetActive(false);

        // Dialogs: each canvas's child 0 is the dialog, which carries its script.
        GameObject quitCanvas = Novi("QuitDialogCanvas", null);
        // Dijalog returns the panel already inactive while its canvas stays active, so the panel's
        // script and label exist from the start.
        GameObject quitPanel = Dijalog("QuitDialog", quitCanvas, 9);
        QuitDialog quit = quitPanel.AddComponent<QuitDialog>();
        DugmeSaTekstom("QuitYesButton", quitPanel.transform, quit.ClickedOnYesButton, 10);
        DugmeSaTekstom("QuitNoButton", quitPanel.transform, quit.ClickedOnNoButton, 11);

        GameObject rateCanvas = Novi("RateDialogCanvas", null);
        GameObject ratePanel = Dijalog("RateDialog", rateCanvas, 12);
        RateDialog rate = ratePanel.AddComponent<RateDialog>();
        DugmeSaTekstom("RateYesButton", ratePanel.transform, rate.RateGame, 13);
        DugmeSaTekstom("RateNoButton", ratePanel.transform, rate.HideDialog, 14);

        GameObject internetCanvas = Novi("InternetDialogCanvas", null);
        GameObject internetPanel = Dijalog("InternetDialog", internetCanvas, 15);
        InternetDialog internet = internetPanel.AddComponent<InternetDialog>();
        // The internet dialog's buttons reuse indexes 10 and 11, the same ones the quit dialog's
        // buttons use.
        DugmeSaTekstom("InternetYesButton", internetPanel.transform, internet.InternetYesButtonClicked, 10);
        DugmeSaTekstom("InternetNoButton", internetPanel.transform, internet.InternetNoButtonClicked, 11);

        GameObject buyCanvas = Novi("BuyDialogCanvas", null);
        GameObject buyPanel = Dijalog("BuyDialog", buyCanvas, 16);
        BuyDialog buy = buyPanel.AddComponent<BuyDialog>();
        // The price text has index -1, so it is never listed for localization.
        buy.price = Tekst("Price", buyPanel.transform, -1);
        DugmeSaTekstom("BuyOkButton", buyPanel.transform, buy.OkUnlockPuzzle, 17);
        DugmeSaTekstom("BuyRestoreButton", buyPanel.transform, buy.RestorePurchase, 18);
        DugmeSaTekstom("BuyCloseButton", buyPanel.transform, buy.HideDialog, 19);

        GameObject firstTime = Novi("InternetDialogFirstTime", Novi("FirstTimeInternetCanvas", null).transform);
        firstTime.SetActive(false);
        InternetDialogFirtsTime firstTimeDialog = firstTime.AddComponent<InternetDialogFirtsTime>();
        // The message is tapped to try again; "trying again" shows with the loader.
        firstTimeDialog.loader = Slika("FirstTimeLoader", firstTime.transform);
        // noInternetText holds the whole button, whose label child is named "FirstTimeTextText".
        // The tryAgainButton field on the next line gets the TryingAgainText label's object.
        firstTimeDialog.noInternetText = DugmeSaTekstom("FirstTimeText", firstTime.transform, firstTimeDialog.ClickedOnTryAgainButton, 50);
        firstTimeDialog.tryAgainButton = Tekst("TryingAgainText", firstTime.transform, 22).gameObject;
        firstTimeDialog.connectButton = DugmeSaTekstom("ConnectButton", firstTime.transform, firstTimeDialog.ClickedOnConnectButton, 23);

        // DialogController gets the four canvases, while galleryScene below gets the buy and quit
        // panels themselves.
        DialogController dialogs = Novi("DialogController", null).AddComponent<DialogController>();
        dialogs.BuyDialog = buyCanvas.transform;
        dialogs.QuitDialog = quitCanvas.transform;
        dialogs.RateDialog = rateCanvas.transform;
        dialogs.InternetDialog = internetCanvas.transform;

        galleryScene.hamburgerMenuButton = hamburgerButton;
        galleryScene.backButton = backButton;
        galleryScene.settingsScreen = settingsScreen;
        galleryScene.creditsScreen = creditsScreen;
        galleryScene.startMenuHolder = startMenuHolder;
        galleryScene.buyDialog = buyPanel;
        galleryScene.quitDialog = quitPanel;
        galleryScene.dialogController = dialogs;
        hamburgerMenu.settingsScreen = settingsScreen;
        hamburgerMenu._StartMenuHolderScreen = startMenuHolder;
        hamburgerMenu._galleryScene = galleryScene;

        // A grid cell: 0 picture, 1 frame, 2 finished mark, 3 lock box.
        GameObject puzzlePrefab = Host.NewPrefab("PuzzleElement");
        Slika("Image", puzzlePrefab.transform);
        Slika("Frame", puzzlePrefab.transform);
        // Finished starts inactive and Lock active, so a new cell shows as locked.
        Slika("Finished", puzzlePrefab.transform).SetActive(false);
        Slika("Lock", puzzlePrefab.transform);

        // The no-internet card: 0 header, 1 Wi-Fi icon, 2 body, 3 the Wi-Fi button with its label.
        GameObject noInternetPrefab = Host.NewPrefab("NoInternetHolder");
        Novi("NoInternetHeader", noInternetPrefab.transform).AddComponent<Text>();
        Slika("WiFiIcon", noInternetPrefab.transform);
        Novi("NoInternetBody", noInternetPrefab.transform).AddComponent<Text>();
        GameObject wiFiButton = Slika("WiFiButton", noInternetPrefab.transform);
        // WiFiButton has a BoxCollider but no Button, so Driver.Tap throws for it.
        wiFiButton.AddComponent<BoxCollider>();
        Novi("WiFiButtonText", wiFiButton.transform).AddComponent<Text>();

        // A native ad cell: 0 background, 1 ad icon, 2 info, 3 image, 4 install (label child 0),
        // 5 header, 6 content.
        GameObject nativeAdPrefab = Host.NewPrefab("NativeAdElement");
        Slika("AdBackground", nativeAdPrefab.transform);
        Slika("AdIcon", nativeAdPrefab.transform);
        Slika("AdInfo", nativeAdPrefab.transform);
        Novi("AdImage", nativeAdPrefab.transform).AddComponent<RawImage>();
        // AdInstallText is created as the only child of the AdInstall image.
        Novi("AdInstallText", Slika("AdInstall", nativeAdPrefab.transform).transform).AddComponent<Text>();
        Novi("AdHeader", nativeAdPrefab.transform).AddComponent<Text>();
        Novi("AdContent", nativeAdPrefab.transform).AddComponent<Text>();

        // The loader is wired last, once every object it references exists; holderForPuzzleHolder
        // is the root Canvas.
        loader.holderForPuzzleHolder = canvas;
        loader.puzzleHolder = puzzleHolder;
        loader._galleryScene = galleryScene;
        loader.mainCamera = camera;
        loader.lokalizacija = lokalizacija;
        loader.NotificationControllerObject = notifikacije.gameObject;
        loader.RateDialog = ratePanel;
        loader.puzzlePrefab = puzzlePrefab;
        loader.Header = header;
        loader.nativeAdPrefab = nativeAdPrefab;
        loader.infiniteLoader = infiniteLoader;
        loader.noInternetHolderPrefab = noInternetPrefab;
        loader.rightFill = rightFill;
        loader.noInternetDialog = internetCanvas;
        // startController gets the holder, not StartMenuScreen.
        loader.startController = startMenuHolder;
        loader.NativeIntersititalScreen = nativeCanvas;
        // EmptyElement is a prefab with no children.
        loader.emptyObjectPrefab = Host.NewPrefab("EmptyElement");
        // Clearing the field means a later Tekst call with an index of 0 or more throws until the
        // next Build sets it again.
        lokalizacija = null;
    }

    // Shared by the scene builders.
    internal static GameObject Novi(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // With no parent, the object stays a scene root, which Driver.Show lists as a
            // top-level line.
            go.transform.SetParent(parent);
        }
        return go;
    }

    // The scene's orthographic Main Camera.
    internal static Camera Kamera()
    {
        GameObject kamera = Novi("Main Camera", null);
        kamera.tag = "MainCamera";
        // The camera at z -10 has the content at z 0 and above in front of it.
        kamera.transform.position = new Vector3(0, 0, -10);
        Camera camera = kamera.AddComponent<Camera>();
        camera.orthographic = true;
        return camera;
    }

    static GameObject Slika(string name, Transform parent)
    {
        GameObject go = Novi(name, parent);
        go.AddComponent<Image>();
        return go;
    }

    // A text; with an xml index >= 0 it is listed for localization.
    static Text Tekst(string name, Transform parent, int xmlIndex)
    {
        Text text = Novi(name, parent).AddComponent<Text>();
        // Any negative index, such as -1, leaves the text out of the list.
        if (xmlIndex >= 0)
        {
            // The entry's description is the object's name, for example "RateButtonText".
            lokalizacija.texts.Add(new xmlParser.Texts { description = name, textTransform = text.transform, xmlIndex = xmlIndex });
        }
        return text;
    }

    static GameObject Dugme(string name, Transform parent, UnityAction handler)
    {
        GameObject go = Slika(name, parent);
        // Every gallery button is built on Slika and so carries an Image.
        go.AddComponent<Button>().onClick.AddListener(handler);
        return go;
    }

    static GameObject DugmeSaTekstom(string name, Transform parent, UnityAction handler, int xmlIndex)
    {
        GameObject go = Dugme(name, parent, handler);
        // The label is named after the button, so "RateButton" gets the child "RateButtonText".
        Tekst(name + "Text", go.transform, xmlIndex);
        return go;
    }

    static GameObject Dijalog(string name, GameObject canvas, int xmlIndex)
    {
        GameObject panel = Novi(name, canvas.transform);
        panel.SetActive(false);
        Tekst(name + "Text", panel.transform, xmlIndex);
        return panel;
    }

    static Sprite Sprajt(string name)
    {
        // A blank 2x2 texture with its pivot at the centre gives the sprite its size.
        Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
