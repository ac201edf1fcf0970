// Builds scene "03. GamePage" as the scene file would: the puzzle board, the pieces holder, the HUD,
// the settings panel and its dialogs, with each Button wired to its handler.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GalleryPage;

public static class GamePage
{
    public static void Build()
    {
        // The same PodesiScenu instance is handed to the reset dialog at the end of Build.
        PodesiScenu podesi = Novi("PodesiScenu", null).AddComponent<PodesiScenu>();

        Camera camera = Kamera();
        // An orthographic size of 10 makes the view 20 units tall.
        camera.orthographicSize = 10;

        // Each edge is shaped as the top side of a piece: the triangle from the centre to the side,
        // a tab (ispupcena) or a notch (udubljena) of the same size in its middle.
        GameObject ravna = Ivica("ravna", new float[] { 0, 0, -1, 1, 1, 1 }, new int[] { 0, 1, 2 });
        // The first triangle is the base; triangles 3,6,5 and 3,5,4 form the tab's square from x
        // -0.3 to 0.3 and y 1 to 1.3.
        GameObject ispupcena = Ivica("ispupcena", new float[] { 0, 0, -1, 1, 1, 1, -0.3f, 1, 0.3f, 1, 0.3f, 1.3f, -0.3f, 1.3f },
            new int[] { 0, 1, 2, 3, 6, 5, 3, 5, 4 });
        // A fan of five triangles from vertex 0 runs through vertices 1 to 6, dipping to y 0.7
        // between x -0.3 and 0.3.
        GameObject udubljena = Ivica("udubljena", new float[] { 0, 0, -1, 1, -0.3f, 1, -0.3f, 0.7f, 0.3f, 0.7f, 0.3f, 1, 1, 1 },
            new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 6 });
        // CombineSides on the piece prefab holds all three edge prefabs.
        GameObject komad = Host.NewPrefab("Komad");
        komad.AddComponent<MeshFilter>();
        komad.AddComponent<MeshRenderer>();
        CombineSides strane = komad.AddComponent<CombineSides>();
        strane.ravna = ravna;
        strane.udubljena = udubljena;
        strane.ispupcena = ispupcena;
        komad.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);

        // The board and full-picture preview: 10x10 units above the holder.
        GameObject pozadina = Novi("Pozadina", null);
        // At z 1 the board lies behind the pieces at z 0 as seen from the camera at z -10.
        pozadina.transform.position = new Vector3(0, 2, 1);
        pozadina.transform.localScale = new Vector3(10, 10, 1);
        pozadina.AddComponent<MeshRenderer>();
        pozadina.SetActive(false);

        GameObject holderCanvas = Novi("PuzzleHolderCanvas", null);
        GameObject scrollView = Novi("PuzzleScrollView", holderCanvas.transform);
        GameObject content = Novi("PuzzleContentHolder", scrollView.transform);
        // The holder sits at (-4.5, -7), below the board centred at y 2.
        content.transform.localPosition = new Vector3(-4.5f, -7, 0);
        Text loadingText = Novi("LoadingText", scrollView.transform).AddComponent<Text>();

        // The Puzzle object is also handed to ScreenController as empty_LevelControl.
        Puzzle puzzle = Novi("empty_LevelControl", null).AddComponent<Puzzle>();
        puzzle.komadPrefab = komad;
        puzzle.puzzleContentHolder = content;
        puzzle.tabla = pozadina.transform;

        // SettingsScreen is shared by the HUD's hamburger, the settings panel and the reset
        // dialog.
        GameObject settingsScreen = Novi("SettingsScreen", null);
        GameObject hud = Novi("HudCanvas", null);
        GameObject hudButtons = Novi("HudButtons", hud.transform);
        HamburgerMenuGamePlay hamburger = hudButtons.AddComponent<HamburgerMenuGamePlay>();
        hamburger.SettingsScreen = settingsScreen;
        hamburger.puzzlePiecesHolder = holderCanvas;

        ScreenController screen = Novi("ScreenController", null).AddComponent<ScreenController>();
        screen.pozadina = pozadina;
        screen.mainCamera = camera;
        screen.HelpeButtons = hudButtons;
        screen.empty_LevelControl = puzzle.gameObject;
        screen.puzzleContentHolder = content;
        // Hint, Corners and Edges get On and Off children from DvaStanja; Preview gets none.
        screen.hintButton = DvaStanja(Dugme("HintButton", hudButtons.transform, screen.ClickedOnHint));
        Dugme("PreviewButton", hudButtons.transform, screen.ClickedOnPreview);
        screen.corrnersButton = DvaStanja(Dugme("CornersButton", hudButtons.transform, screen.ClickedOnCorners));
        screen.edgesButton = DvaStanja(Dugme("EdgesButton", hudButtons.transform, screen.ClickedOnEdges));
        Dugme("HamburgerButton", hudButtons.transform, hamburger.ClickedOnHamburgerMenu);
        // HudButtons' order is Hint 0, Preview 1, Corners 2, Edges 3, Hamburger 4, Back 5.
        Dugme("BackButton", hudButtons.transform, hamburger.ClickedOnBackButton);

        GameObject bannerHolder = Novi("BannerHolder", hud.transform);
        GameObject banner = Novi("NativeBanner", bannerHolder.transform);
        SetUpBanner setUpBanner = bannerHolder.AddComponent<SetUpBanner>();
        setUpBanner.headline = Novi("BannerHeadline", banner.transform).AddComponent<Text>();
        setUpBanner.descriptionLine = Novi("BannerDescription", banner.transform).AddComponent<Text>();
        Dugme("BannerInfoButton", banner.transform, setUpBanner.ClikcedOnInfoButton);
        // GamePage's Dugme adds no Image, so the Text added here is the button object's only
        // graphic.
        setUpBanner.calltoActionLine = Dugme("BannerCallToAction", banner.transform, setUpBanner.ClickedOnNativeBanner).AddComponent<Text>();
        setUpBanner.nativeAdImage = Novi("BannerImage", banner.transform).AddComponent<RawImage>();
        setUpBanner.scrollView = scrollView.GetComponent<RectTransform>();
        setUpBanner.loadingTextInSlider = loadingText;

        GameObject noInternet = Novi("NoInternetDialogGamePlay", null);
        GameObject noInternetPanel = Novi("NoInternetDialogPanel", noInternet.transform);
        NoInternetDialogGamePlay noInternetScript = noInternetPanel.AddComponent<NoInternetDialogGamePlay>();
        Dugme("NoInternetSettingsButton", noInternetPanel.transform, noInternetScript.InternetButtonClicked);
        Dugme("NoInternetCloseButton", noInternetPanel.transform, noInternetScript.HideNoInternetDialog);
        // Only the panel is hidden; its NoInternetDialogGamePlay parent stays active.
        noInternetPanel.SetActive(false);

        // The panel's board (child 0, child 1) shrinks and its list (child 1/0/0) holds the buttons,
        // the rate button at 7.
        GameObject panel = Novi("SettingsPanel", settingsScreen.transform);
        panel.transform.localPosition = new Vector3(500, 0, 0);
        GameObject top = Novi("SettingsTop", panel.transform);
        Novi("SettingsTitle", top.transform);
        Novi("SettingsBoard", top.transform);
        // SettingsContent sits at panel child 1, then 0, then 0, after SettingsTop at child 0.
        GameObject list = Novi("SettingsContent", Novi("SettingsViewport", Novi("SettingsScrollView", panel.transform).transform).transform);
        SettingsGamePageScript settings = panel.AddComponent<SettingsGamePageScript>();
        settings.noInternetDialog = noInternet;
        settings.toggleButtonOn = Slicica("ToggleOn");
        settings.toggleButtonOff = Slicica("ToggleOff");
        // The Image is added after Dugme because GamePage's Dugme creates none.
        settings.soundButton = Dugme("SoundButton", list.transform, settings.SetSoundEffects).AddComponent<Image>();
        settings.musicButton = Dugme("MusicButton", list.transform, settings.SetMusicEffects).AddComponent<Image>();
        Dugme("SettingsPreviewButton", list.transform, settings.ClickedOnPreviewButton);
        GameObject changeButton = Dugme("ChangeNumberOfPiecesButton", list.transform, settings.ClickedOnChangeNumberOfPieces);
        settings.numberOfPieces = Novi("NumberOfPiecesText", changeButton.transform).AddComponent<Text>();
        // The dialog is created before ResetButton so the lambda below can capture it; it is a
        // sibling of the panel under SettingsScreen.
        GameObject resetDialog = Novi("ResetDialog", settingsScreen.transform);
        // ResetButton opens the dialog directly, with no settings method involved.
        Dugme("ResetButton", list.transform, () => resetDialog.SetActive(true));
        Dugme("PrivacyPolicyButton", list.transform, settings.ClickedOnPrivacyPolicyButton);
        Dugme("ShareAppButton", list.transform, settings.ClickedOnShareApp);
        Dugme("RateButton", list.transform, settings.ClickedOnRate);
        // The list's order is Sound 0, Music 1, Preview 2, ChangeNumberOfPieces 3, Reset 4,
        // Privacy 5, Share 6, Rate 7, MoreApps 8.
        Dugme("MoreAppsButton", list.transform, settings.ClickedOnMoreApps);
        panel.SetActive(false);

        ResetDialogScript reset = resetDialog.AddComponent<ResetDialogScript>();
        reset.podesiScenuScript = podesi;
        Dugme("ResetYesButton", resetDialog.transform, reset.ClickedOnYesButton);
        Dugme("ResetNoButton", resetDialog.transform, reset.ClickedOnNoButton);
        // The dialog is hidden only after its script and buttons are in place.
        resetDialog.SetActive(false);
    }

    static GameObject Dugme(string name, Transform parent, UnityAction handler)
    {
        // Unlike GalleryPage's Dugme, this one adds no Image.
        GameObject go = Novi(name, parent);
        go.AddComponent<Button>().onClick.AddListener(handler);
        return go;
    }

    // Child 0 shows the button's active state, child 1 the idle one.
    static GameObject DvaStanja(GameObject dugme)
    {
        // On starts inactive and Off active, so every two-state button begins idle.
        Novi(dugme.name + "On", dugme.transform).SetActive(false);
        Novi(dugme.name + "Off", dugme.transform);
        return dugme;
    }

    static Sprite Slicica(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static GameObject Ivica(string name, float[] xy, int[] trouglovi)
    {
        // The array holds x,y pairs: 14 floats make 7 vertices, and an odd last float would be
        // dropped by the integer division.
        Vector3[] verts = new Vector3[xy.Length / 2];
        Vector2[] uv = new Vector2[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            verts[i] = new Vector3(xy[2 * i], xy[2 * i + 1], 0);
            // Coordinates from -1 to 1 map to UVs from 0 to 1; the tab corner (-0.3, 1.3) maps to
            // (0.35, 1.15), outside that range.
            uv[i] = new Vector2((verts[i].x + 1) / 2, (verts[i].y + 1) / 2);
        }
        GameObject ivica = Host.NewPrefab(name);
        Mesh mesh = new Mesh();
        mesh.vertices = verts;
        mesh.uv = uv;
        // Triangles are assigned after the vertices because their indices must refer to vertices
        // already in the mesh.
        mesh.triangles = trouglovi;
        // The mesh goes in sharedMesh, so every instance of this prefab uses the same Mesh.
        ivica.AddComponent<MeshFilter>().sharedMesh = mesh;
        ivica.AddComponent<MeshRenderer>();
        return ivica;
    }
}
