/*
 * Builds the puzzle grid from a static list of puzzle entries, from thumbnail and full-image files
 * under persistentDataPath, and from prefab cells named "slika" plus the entry index under
 * puzzleHolder. On the first scene entry, Awake seeds the list with the six bundled entries first.
 * OnEnable then builds cells from saved PlayerPrefs state or from Resources and, when online,
 * downloads the catalog JSON. ParseJson fills URLs and credits, compares the catalog version with
 * the stored one, and hands over to CreateElements, which picks a download path or a
 * load-from-disk path. CheckLargeImageStatus opens a chosen puzzle from a bundled, cached or
 * freshly downloaded full image, and SortElements orders the cells and places the ad and
 * no-internet placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoaderSlicica : MonoBehaviour
{
    /// <summary>
    /// Static instance. Awake sets it to the first LoaderSlicica that wakes while it is unset, and
    /// any other instance that wakes afterwards destroys its own GameObject and stops.
    /// </summary>
    public static LoaderSlicica Loader;
    /// <summary>
    /// Becomes true only after DownloadJson receives a response without an error, and ParseJson
    /// does nothing while it is false, so parsing never runs on an empty or stale rawJson.
    /// </summary>
    private bool jsonFinished;
    /// <summary>
    /// When true, SetFinishedPuzzles hides child 3 of every cell. The download coroutines read it
    /// from the GamePurchased pref, while Continue and both memory loaders set it to true.
    /// </summary>
    public bool unlockAll;
    public static bool kliknutoNaHomeButton = false;
    /// <summary>
    /// Static, so it survives scene loads. The instance that keeps the Loader role and finds it
    /// false marks holderForPuzzleHolder as DontDestroyOnLoad. An instance that finds it already
    /// true destroys its own holder instead, so only the first grid canvas is carried across
    /// scenes.
    /// </summary>
    private static bool created = false;

    public string[] adresaVelikeSlike;

    /// <summary>
    /// Static list shared by every scene entry. Code here indexes it by puzzle id
    /// (listOfPuzzles[newId], listOfPuzzles[imageIndex], listOfPuzzles[id] in ProveriIdSlike), so
    /// each entry's position must equal its _puzzleId, the number in its thumb_ and pic_ file
    /// names, and the number in its cell name.
    /// </summary>
    public static List<PuzzleObject> listOfPuzzles = new List<PuzzleObject>();

    /// <summary>
    /// Catalog text kept from the last successful DownloadJson. DownloadNewImages parses it a
    /// second time after ParseJson has already used it.
    /// </summary>
    private string rawJson;

    /// <summary>
    /// Rebound by name in OnEnable. Its child 0 is the downloading panel. The loaders switch that
    /// panel's child 1 on and child 2 off when they finish, and other steps switch child 2 back on.
    /// </summary>
    public GameObject downloadingScreen;
    /// <summary>
    /// Root "Canvas" of the grid. Awake keeps the first one alive across scenes, and Update looks
    /// up the infinite loader through it when that reference has gone missing.
    /// </summary>
    public GameObject holderForPuzzleHolder;
    public GalleryScene _galleryScene;
    public Camera mainCamera;
    /// <summary>
    /// Found under DownloadCanvas in OnEnable with maxValue 100. TestLoader then steps its value
    /// from 0 to 100.
    /// </summary>
    public Slider progressBar;

    /// <summary>
    /// Supplies the numbered texts of the no-internet holder. OnEnable looks it up on the
    /// "Localization" object only when it is not assigned in the inspector.
    /// </summary>
    public xmlParser lokalizacija;

    //SPLASH SCREEN OBJEKTI
    public GameObject NotificationControllerObject;
    /// <summary>
    /// Enabled by CheckRateStatus on the third counted session. After that the RatedDialogShown
    /// pref keeps it from showing again.
    /// </summary>
    public GameObject RateDialog;
    /// <summary>
    /// Sized and placed by SetSplashElements from Podesavanja values. The *Native fields below get
    /// the same layout, plus a body text.
    /// </summary>
    public GameObject TopImage;
    public GameObject GameLogo;
    public Text LogoText;
    public GameObject TopImageNative;
    public GameObject GameLogoNative;
    public Text LogoTextNative;
    public Text BodyTextNative;

    /// <summary>
    /// When false, DownloadPic skips the continue step and calls Continue directly. Update forces
    /// it to false every frame once hasChanged is set.
    /// </summary>
    private bool showContinueButton = true;


    //PUZZLE SCROLL LIST
    private float titleLeft = 0.1f;
    /// <summary>
    /// Static. SortElementsByFlurry reads it by position and uses each value as the target sibling
    /// index of the child at that position.
    /// </summary>
    public static List<int> sortedElements = new List<int>();

    private float scrollSpeed = 0.1f;
    /// <summary>
    /// Scroll view that holds puzzleHolder. It is hidden while the downloading panel is shown and
    /// shown again by ParseJson, Continue and SetFinishedPuzzles.
    /// </summary>
    private GameObject puzzleScrollList;
    /// <summary>
    /// Cell template. Its child 0 Image receives the thumbnail sprite, child 2 is switched on for
    /// finished puzzles, and child 3 is renamed "Locked" plus a number and used as the lock overlay
    /// with its own button.
    /// </summary>
    public GameObject puzzlePrefab;
    /// <summary>
    /// GridLayoutGroup parent of every cell and placeholder. The layout places children in sibling
    /// order, which is why the sort and ad code work purely with SetSiblingIndex.
    /// </summary>
    public GameObject puzzleHolder;
    public GameObject Header;
    /// <summary>
    /// Instantiated by CreateEmptyElement as nativeAdContentHolder0, 1 or 2, each paired with an
    /// empty placeholder that keeps its neighbouring grid slot.
    /// </summary>
    public GameObject nativeAdPrefab;

    /// <summary>
    /// Update scrolls child 0/0 of this object sideways while it is active. If the reference
    /// becomes null, Update fetches it again as child 0/3 of holderForPuzzleHolder.
    /// </summary>
    public GameObject infiniteLoader;
    /// <summary>
    /// Captured by ShowInfinitLoader(true), so Update's scrolling offset is always measured from
    /// the image's resting position.
    /// </summary>
    public Vector3 startPosition;

    public GameObject noInternetHolderPrefab;
    /// <summary>
    /// Set by CheckIfIsConnected just before it retries the catalog download. CreateElements then
    /// leaves the current screen in place instead of bringing back the downloading panel, and in
    /// its third case it skips TestLoader.
    /// </summary>
    private bool clickedOnWiFiButton;

    //FILL
    public GameObject rightFill;
    /// <summary>
    /// Its child 0 is shown when a puzzle whose full image is not on disk is chosen while offline.
    /// </summary>
    public GameObject noInternetDialog;

    /// <summary>
    /// Set to the chosen puzzle's full-size sprite right before the game scene or the start menu is
    /// opened.
    /// </summary>
    public Sprite _selectedPuzzleSprite;
    /// <summary>
    /// Its child 0 is the start menu panel. Continue and SetFinishedPuzzles check whether it is
    /// active to decide which grid elements and which back button to show.
    /// </summary>
    public GameObject startController;

    public GameObject NativeIntersititalScreen;

    private string rez2dKamera = string.Empty;
    /// <summary>
    /// Set by Continue. Once true, Update clears showContinueButton every frame.
    /// </summary>
    public bool hasChanged = false;

    /// <summary>
    /// Static and true until the end of the first OnEnable. While it is true, Awake seeds the list
    /// and OnEnable starts the downloads, so returning to the scene reuses the static list and the
    /// kept grid.
    /// </summary>
    public static bool usaoPrtiPutUPrvuScenu = true;
    /// <summary>
    /// Acts as a static guard so that only one DownloadJson request is in flight. ParseJson clears
    /// it at the end, and DownloadJson when the request fails.
    /// </summary>
    public static bool poceoSkidanje = false;

    /// <summary>
    /// Holds the extra empty cell that CreateEmptyElementsForNoInternetHolder adds when
    /// puzzleHolder has an odd child count, or null when none was needed.
    /// ShowEmptyElementsForNoInternetHolder hides it.
    /// </summary>
    public static GameObject neparnaDopuna = null;

    /// <summary>
    /// Blank cell used to pad the grid: the odd-count pad, the three cells after the no-internet
    /// holder, and each ad holder's neighbouring placeholder.
    /// </summary>
    public GameObject emptyObjectPrefab;

    /// <summary>
    /// Static flag set true once either memory loader has placed its cells and shown the finished
    /// state of the downloading panel.
    /// </summary>
    public static bool zavrsenoKreiranjeElemenata = false;


    //FLURRY
    private List<ReordeChildrenClass> listArrayChildrenTransforms = new List<ReordeChildrenClass>();
    private List<PomObjects> listPomObjects = new List<PomObjects>();

    /// <summary>
    /// True once GetIndexFromFlurry has stored the per-puzzle counts. Awake uses it to skip the
    /// request, and SortElements uses it to choose counts or indexes as the sort key.
    /// </summary>
    private bool isFlurryReorderPerformed()
    {
        return PlayerPrefsX.GetBool("SortByFlurryPerformed", false);
    }

    void Awake()
    {
        // The request runs until one succeeds. GetIndexFromFlurry stores the done flag only after
        // a response parses, so a failed request is tried again on the next Awake.
        if (Podesavanja.isOnline() && !isFlurryReorderPerformed())
        {
            StartCoroutine("StartFlurryReorderRequest");
        }

        // Only the first entry seeds the list. Later entries keep the static list as it is,
        // because appending again would create a second set of entries with repeated ids.
        if (usaoPrtiPutUPrvuScenu)
        {
            // Sized for the saved list too, which an update may have made longer.
            for (int i = 0; i < Mathf.Max(Podesavanja.ukupan_broj_slika_za_download, PlayerPrefs.GetInt("UkupanBrojSlika")); i++)
            {
                // The first six entries are bundled. They get their URLs from Podesavanja, both
                // downloaded flags set to true, and their images from Resources "Images/slika"
                // plus the index. For example, with 20 pictures the list gets 6 bundled entries
                // and 14 empty entries.
                if (i < 6)
                {
                    listOfPuzzles.Add(new PuzzleObject(i, Podesavanja.urlMaleSlikeArray[i], Podesavanja.urlVelikeSlikeArray[i], true, true, false));
                }
                else
                {
                    listOfPuzzles.Add(new PuzzleObject(i, string.Empty, string.Empty, false, false, false));
                }
            }
        }

        // A destroyed Loader compares equal to null under Unity's == operator, so a new instance
        // can take the role after the old object is gone.
        if (Loader == null)
        {
            Loader = this;
        }
        else if (Loader != this)
        {
            Destroy(gameObject);
            return;
        }

        if (!created)
        {
            // DontDestroyOnLoad needs a root object. This keeps the grid canvas and every cell
            // created under it alive through later scene loads.
            DontDestroyOnLoad(holderForPuzzleHolder);
            created = true;
        }
        else
        {
            Destroy(holderForPuzzleHolder);
        }
    }

    /// <summary>
    /// Rebinds every scene reference on each enable through names and fixed child paths, such as
    /// Canvas child 0/1/0/0 for puzzleHolder. Reordering those hierarchies breaks the lookups. It
    /// then starts the first-entry loading or restores the returning screen, and in both cases
    /// marks finished puzzles.
    /// </summary>
    private void OnEnable()
    {
        Podesavanja.SetAspectRatio();
        SetSplashElements();

        downloadingScreen = GameObject.Find("DownloadCanvas").transform.gameObject;
        holderForPuzzleHolder = GameObject.Find("Canvas");
        puzzleHolder = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).gameObject;
        Canvas holderCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        holderCanvas.worldCamera = mainCamera;
        GameObject puzzleScreen = GameObject.Find("Canvas");
        puzzleScrollList = puzzleScreen.transform.GetChild(0).GetChild(1).GetChild(0).gameObject;

        //PROGERESS BAR
        progressBar = GameObject.Find("DownloadCanvas").transform.GetChild(0).GetChild(2).GetComponent<Slider>();
        // TestLoader writes whole percentages from 0 to 100, so 100 marks a full bar.
        progressBar.maxValue = 100;


        // For the 3:4 aspect the grid gets 220 units of top padding, and 120 for every other
        // aspect.
        if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
            puzzleHolder.GetComponent<GridLayoutGroup>().padding.top = 220;
        }
        else
        {
            puzzleHolder.GetComponent<GridLayoutGroup>().padding.top = 120;
        }


        if (lokalizacija == null)
        {
            lokalizacija = GameObject.Find("Localization").GetComponent<xmlParser>();
        }

        // Four cases: online or offline, each split into first entry and return. Only a first
        // entry starts loading. A return either lets the gallery continue with the next image or
        // just hides the downloading panel and shows the header.
        if (Podesavanja.isOnline())
        {
            if (usaoPrtiPutUPrvuScenu)
            {
                // Hides any no-internet placeholders left from an earlier offline run before the
                // online load begins.
                ShowEmptyElementsForNoInternetHolder(false);
                ShowInfinitLoader(true);
                Podesavanja.Prepare_For_Download();
                // The offline builder runs synchronously up to its only yield, so it can itself
                // start DownloadJson when no saved state exists. The poceoSkidanje guard then
                // turns the call on the next line into a no-op, and only one catalog request is
                // made.
                StartCoroutine("CreateElementsForOfflineMode");
                StartCoroutine(DownloadJson(Podesavanja.linkZaJson));
                // Purely cosmetic. The bar fills over about one second and does not follow real
                // download progress.
                StartCoroutine("TestLoader", 1f);
            }
            else
            {
                if (PodesiScenu.nextGamePressed)
                {
                    _galleryScene.CheckNexImageStatus();
                }
                else
                {
                    downloadingScreen.transform.GetChild(0).gameObject.SetActive(false);
                    Header.SetActive(true);
                }
            }
        }
        else
        {
            if (usaoPrtiPutUPrvuScenu)
            {
                // Offline first entry: no catalog request. The offline builder places cells from
                // saved state or from the bundled six and adds the no-internet holder.
                Podesavanja.Prepare_For_Download();
                StartCoroutine("CreateElementsForOfflineMode");
                StartCoroutine("TestLoader", 1f);
            }
            else
            {
                if (PodesiScenu.nextGamePressed)
                {
                    _galleryScene.CheckNexImageStatus();
                }
                else
                {
                    downloadingScreen.transform.GetChild(0).gameObject.SetActive(false);
                    Header.SetActive(true);
                }
            }
        }

        // Runs on every enable. SetFinishedPuzzles also sorts the grid (online only) and marks
        // finished cells. UnlockAllPuzzles then hides lock overlays when the GamePurchased pref is
        // true.
        SetFinishedPuzzles();
        UnlockAllPuzzles(PlayerPrefsX.GetBool("GamePurchased"));

        if (usaoPrtiPutUPrvuScenu)
        {
            // Cleared last, so every branch above and each coroutine step that runs synchronously
            // inside OnEnable still sees the first-entry value.
            usaoPrtiPutUPrvuScenu = false;
        }
    }

    void Start()
    {
        // Schedules notifications and makes sure the default share image exists, once per Start.
        NotificationControllerObject.GetComponent<NotificationController>().ScheduleAllNotifs();
        SaveShareDefaultImage();
    }

    /// <summary>
    /// Writes the bundled default_share_image into the licence folder only when the file is
    /// missing. The Resources texture is copied pixel by pixel into a new ARGB32 texture, and that
    /// copy is what gets JPG-encoded.
    /// </summary>
    public void SaveShareDefaultImage()
    {
        string defaultShareImagePath = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_licence + "/default_share_image.jpg";
        if (!File.Exists(defaultShareImagePath))
        {
            Texture2D texture = (Texture2D)Resources.Load("default_share_image");
            Texture2D readableTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
            readableTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels(0, 0, texture.width, texture.height));
            readableTexture.Apply();
            var bytes = readableTexture.EncodeToJPG();
            File.WriteAllBytes(defaultShareImagePath, bytes);
        }
    }

    /// <summary>
    /// Counts calls while the user has neither rated nor seen the dialog. For example, the counter
    /// goes 0 to 1 on the first call, to 2 on the second, and the dialog opens on the third;
    /// setting RatedDialogShown then stops all further counting.
    /// </summary>
    private void CheckRateStatus()
    {
        bool rate = false;
        if (PlayerPrefs.HasKey("Rated"))
        {
            rate = PlayerPrefsX.GetBool("Rated");
        }

        if (PlayerPrefs.HasKey("RatedDialogShown"))
        {
            Podesavanja.rateDialogShown = PlayerPrefsX.GetBool("RatedDialogShown");
        }

        if (!rate && !Podesavanja.rateDialogShown)
        {
            int session = 0;
            if (PlayerPrefs.HasKey("Session"))
            {
                session = PlayerPrefs.GetInt("Session");
            }
            else
            {
                // Creating the key here lets the read below treat a first run as session 0.
                PlayerPrefs.SetInt("Session", 0);
            }

            session = PlayerPrefs.GetInt("Session") + 1;
            PlayerPrefs.SetInt("Session", session);

            // Exactly 3 shows the dialog. Values past 3 are never reached, because showing it sets
            // the flag that stops the counting.
            if (session == 3)
            {
                Komunikacija._instance.LogOnFirebase("Rate_Google_Play_dijalog");
                RateDialog.SetActive(true);
                Podesavanja.rateDialogShown = true;
                PlayerPrefsX.SetBool("RatedDialogShown", true);
            }
        }
    }

    public void SetSplashElements()
    {
        // The 3:4 aspect uses font size 89 and every other aspect 90. All other sizes and
        // positions come from Podesavanja, so the splash layout follows whatever SetAspectRatio
        // chose.
        LogoText.fontSize = Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4 ? 89 : 90;
        TopImage.GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.TopImageWidth, Podesavanja.TopImageHeight);
        GameLogo.transform.localPosition = new Vector3(0, Podesavanja.GameLogoPosY, 0);
        LogoText.transform.localPosition = new Vector3(0, Podesavanja.LogoTextPosY, 0);
        LogoText.GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.LogoTextWidth, Podesavanja.LogoTextHeight);

        TopImageNative.GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.TopImageWidth, Podesavanja.TopImageHeight);
        GameLogoNative.transform.localPosition = new Vector3(0, Podesavanja.GameLogoPosY, 0);
        LogoTextNative.transform.localPosition = new Vector3(0, Podesavanja.LogoTextPosY, 0);
        LogoTextNative.GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.LogoTextWidth, Podesavanja.LogoTextHeight);

        BodyTextNative.transform.localPosition = new Vector3(0, Podesavanja.bodyTextPosY, 0);
        BodyTextNative.GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.bodyTextWidth, Podesavanja.bodyTextHeight);
    }

    /// <summary>
    /// A failed request leaves jsonFinished false and clears poceoSkidanje, so a later call retries.
    /// </summary>
    IEnumerator DownloadJson(string url)
    {
        // Guard against a second request in flight. A call made while one is running returns at
        // once without retrying later.
        if (!poceoSkidanje)
        {
            poceoSkidanje = true;
            var www = new WWW(url);
            // Yielding the WWW object suspends until the request completes. The loop only repeats
            // if it resumes early.
            while (!www.isDone)
            {
                poceoSkidanje = true;
                yield return www;
            }

            // Only an error-free response sets jsonFinished and reaches ParseJson. A failed one
            // just releases the guard, so CheckIfIsConnected or the next first entry can try
            // again.
            if (www.error == null)
            {
                jsonFinished = true;
                rawJson = www.text;
                ParseJson();
            }
            else
            {
                poceoSkidanje = false;
            }
        }
    }

    /// <summary>
    /// Catalog layout read here: node 0 carries metadata such as jsonVerzija, and nodes 1 to N
    /// describe the pictures. For example, a catalog with 21 nodes gives 20 pictures, and list
    /// entry 4 is filled from node 5.
    /// </summary>
    void ParseJson()
    {
        if (jsonFinished)
        {
            JSONNode _jsonNodeObject = JSON.Parse(rawJson);
            Podesavanja.ukupan_broj_slika_za_download = _jsonNodeObject.Count - 1;
            Debug.Log("==================== Ukupan broj slika za download: " + Podesavanja.ukupan_broj_slika_za_download);
            // Saved so that Awake and both memory loaders can size their work without the network
            // on later runs.
            PlayerPrefs.SetInt("UkupanBrojSlika", Podesavanja.ukupan_broj_slika_za_download);
            PlayerPrefs.Save();

            // A catalog larger than the list gets empty slots for its extra pictures, as Awake gives
            // the slots past the bundled ones, when it is the first one or thumbnails are still
            // missing (DownloadPic fetches by position). Otherwise DownloadNewImages adds them.
            while ((!PlayerPrefs.HasKey("creditsText") || !PlayerPrefsX.GetBool("SkinuteSveMaleSlike")) && listOfPuzzles.Count < Podesavanja.ukupan_broj_slika_za_download)
            {
                listOfPuzzles.Add(new PuzzleObject(listOfPuzzles.Count, string.Empty, string.Empty, false, false, false));
            }

            string credits = string.Empty;

            Debug.Log("LISTA NIJE PRAZNA");

            // Shows the grid over the downloading panel. CreateElements may switch back to the
            // panel right afterwards unless the load came from the WiFi retry.
            downloadingScreen.transform.GetChild(0).gameObject.SetActive(false);
            Header.SetActive(true);
            puzzleScrollList.SetActive(true);


            // Credits are built only for entries whose thumbnail is not yet downloaded and whose
            // credit is not saved yet, each from its own node i + 1.
            for (int i = 0; i < Podesavanja.ukupan_broj_slika_za_download; i++)
            {
                // Pictures past the list's end are new ones; DownloadNewImages adds them.
                if (i < listOfPuzzles.Count && !listOfPuzzles[i]._smallImageDownloaded)
                {
                    string urlMaleSlike = _jsonNodeObject[i + 1]["urlMaleSlike"].Value;
                    string urlVelikeSlike = _jsonNodeObject[i + 1]["urlVelikeSlikeZaPrikaz"].Value;

                    listOfPuzzles[i]._smallImageURL = urlMaleSlike;
                    listOfPuzzles[i]._largeImageURL = urlVelikeSlike;

                    string imeAutora = _jsonNodeObject[i + 1]["imeAutora"].Value;
                    string imeSlike = _jsonNodeObject[i + 1]["imeSlike"].Value;
                    string linkDoAutora = _jsonNodeObject[i + 1]["linkDoAutora"].Value;
                    string licenca = _jsonNodeObject[i + 1]["licenca"].Value;

                    // Each credit block starts with a newline and holds the picture name, author
                    // name, author link and licence, each on its own line. For example, "Sunset",
                    // "Ana" and so on give "\nSunset\nAna\nlink\nlicence".
                    string tekstZaCredits = "\n" + imeSlike + "\n" + imeAutora + "\n" + linkDoAutora + "\n" + licenca;

                    // Skips blocks already present in the saved text, so running again on an
                    // unchanged catalog adds nothing.
                    if (!PlayerPrefs.GetString("creditsText").Contains(tekstZaCredits))
                    {
                        credits += tekstZaCredits;
                    }
                }
            }

            // Credits are stored only the first time. Later runs keep the saved text unless the
            // version check below adds to it.
            if (!PlayerPrefs.HasKey("creditsText"))
            {
                PlayerPrefs.SetString("creditsText", credits);
            }
            Debug.Log("<color=yellow>PODESI CREDITS -1</color>");
            // Credits are refreshed once here and again below only when the version check adds new
            // blocks.
            PodesiScenu.instanca.creditsScreen.GetComponent<Credits>().SetCreditsOnline();

            // jsonVerzija must be an integer. A missing or non-numeric value makes int.Parse
            // throw, and the rest of ParseJson does not run.
            Podesavanja.jsonVersion = int.Parse(_jsonNodeObject[0]["jsonVerzija"].Value);

            // Credits.txt holds only the catalog version number as text. The first run writes it
            // in the else branch, and later runs compare against it. For example, stored 3 and
            // catalog 4 set imaUpdate, while stored 4 and catalog 4 leave imaUpdate at whatever
            // value it already had.
            if (File.Exists(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_licence + "/Credits.txt"))
            {
                int jsonVersionStored = int.Parse(File.ReadAllText(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_licence + "/Credits.txt"));
                if (Podesavanja.jsonVersion > jsonVersionStored)
                {
                    Podesavanja.imaUpdate = true;
                    // New credits are gathered only when the pictures folder exists. Without it,
                    // imaUpdate is still set but the credit text is left unchanged.
                    if (Directory.Exists(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike))
                    {
                        // Indexes run from 1 to the picture count inclusive and match JSON
                        // positions. Only the credits of new pictures are added here; their
                        // list entries are added by DownloadNewImages.
                        for (int i = 1; i < Podesavanja.ukupan_broj_slika_za_download + 1; i++)
                        {
                            // Pictures are matched by small-image URL. A catalog entry whose URL
                            // changed therefore counts as new here and gets a fresh credit block.
                            bool imageStatus = listOfPuzzles.Exists(x => x._smallImageURL == _jsonNodeObject[i]["urlMaleSlike"].Value);
                            if (!imageStatus)
                            {
                                string imeAutora = _jsonNodeObject[i]["imeAutora"].Value;
                                string imeSlike = _jsonNodeObject[i]["imeSlike"].Value;
                                string linkDoAutora = _jsonNodeObject[i]["linkDoAutora"].Value;
                                string licenca = _jsonNodeObject[i]["licenca"].Value;

                                // These blocks end with two extra newlines, unlike the blocks
                                // built on the first run, so appended credits are separated by
                                // blank lines.
                                string tekstZaCredits = "\n" + imeSlike + "\n" + imeAutora + "\n" + linkDoAutora + "\n" + licenca + "\n" + "\n";

                                credits += tekstZaCredits;
                            }
                        }

                        // The new credits go after the saved ones.
                        PlayerPrefs.SetString("creditsText", PlayerPrefs.GetString("creditsText") + credits);
                        Debug.Log("<color=yellow>PODESI CREDITS</color>");
                        PodesiScenu.instanca.creditsScreen.GetComponent<Credits>().SetCreditsOnline();
                        Podesavanja.Prepare_For_Download();
                    }
                }
            }
            else
            {
                // No stored version: this run only records the catalog version. imaUpdate is not
                // touched, so CreateElements takes a no-update case.
                File.WriteAllText(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_licence + "/Credits.txt", Podesavanja.jsonVersion.ToString());
            }

            // Starts the chosen load path, then releases the download guard. Because ParseJson
            // returns to DownloadJson only after this, the guard stays set for the whole parse.
            CreateElements(Podesavanja.imaUpdate);
            poceoSkidanje = false;
        }
    }

    /// <summary>
    /// Picks one of four paths from the update flag and the SkinuteSveMaleSlike pref. With no
    /// update and all thumbnails on disk, it loads state and thumbnails from disk. With an update
    /// and all on disk, it loads from disk and appends the new pictures. In both cases where
    /// thumbnails are missing, it runs DownloadPic.
    /// </summary>
    private void CreateElements(bool updateStatus)
    {
        // A retry from the WiFi button keeps the grid visible. Every other call puts the
        // downloading panel back over it while loading.
        if (!clickedOnWiFiButton)
        {
            Header.SetActive(false);
            puzzleScrollList.SetActive(false);
            downloadingScreen.SetActive(true);
            downloadingScreen.transform.GetChild(0).gameObject.SetActive(true);
        }

        // Read from the pref, not from Podesavanja.zavrseno_skidanje_malih_slicica, so the choice
        // survives restarts.
        bool hasDownloaded = PlayerPrefsX.GetBool("SkinuteSveMaleSlike");
        ShowInfinitLoader(true);

        if (updateStatus && !hasDownloaded)
        {
            Debug.Log("0 === IMA UPDATE I NISU SVE SKINUTE SLIKE");
            StartCoroutine("DownloadPic");
            StartCoroutine("TestLoader", 1f);
        }
        else if (!updateStatus && hasDownloaded)
        {
            Debug.Log("1 === NEMA UPDATE I IMA SVE SKINUTE SLIKE");
            LoadAllFromPlayerPrefs();
            StartCoroutine("LoadSmallImagesFromMemmory");
            StartCoroutine("TestLoader", 1f);
        }
        else if (!updateStatus && !hasDownloaded)
        {
            Debug.Log("3 === NEMA UPDATE I NISU SVE SKINUTE SLIKE");
            StartCoroutine("DownloadPic");
            // On a WiFi retry the progress animation is skipped, because the downloading panel was
            // never brought back.
            if (!clickedOnWiFiButton)
            {
                StartCoroutine("TestLoader", 1f);
            }
        }
        else if (updateStatus && hasDownloaded)
        {
            Debug.Log("4 === IMA UPDATE I IMA SVE SKINUTE SLIKE");
            // Cells for known pictures come from disk while DownloadNewImages fetches the pictures
            // the catalog added. Both run as coroutines at the same time and share puzzleHolder.
            StartCoroutine("LoadSmallImagesFromMemmory");
            StartCoroutine("DownloadNewImages");
            StartCoroutine("TestLoader", 1f);
        }
    }

    /// <summary>
    /// Fills the bar in 101 steps, 0 to 100, waiting time/100 seconds between steps. With time 1
    /// each wait is 0.01 s, but a wait lasts at least one frame, so at 60 frames per second the
    /// fill takes about 1.7 s.
    /// </summary>
    IEnumerator TestLoader(float time)
    {
        for (int i = 0; i < 101; i++)
        {
            SetPercentage(i);
            yield return new WaitForSeconds(time / 100);
        }
        // At the end, child 2 of the panel is hidden and child 1 is shown, the same finished state
        // the loaders set.
        downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
    }

    void SetPercentage(int percentage)
    {
        progressBar.value = 1 * percentage;
    }

    /// <summary>
    /// Saving the image's position each time the loader is shown keeps Update's scrolling anchored
    /// there, even if the layout moved it meanwhile.
    /// </summary>
    public void ShowInfinitLoader(bool show)
    {
        infiniteLoader.SetActive(show);
        if (show)
        {
            startPosition = infiniteLoader.transform.GetChild(0).GetChild(0).position;
        }
    }

    /// <summary>
    /// Walks the catalog count. An entry without a thumbnail is fetched, saved as thumb_ plus the
    /// index, and given a cell. An entry already marked downloaded gets a cell only if none exists,
    /// built from its saved file or rebuilt from Resources. A failed request is logged and its flag
    /// stays false, so the completion pref is not written and a later run downloads again.
    /// </summary>
    IEnumerator DownloadPic()
    {
        ShowInfinitLoader(true);

        ShowEmptyElementsForNoInternetHolder(false);

        // A missing GamePurchased pref is created as false, so later reads return false.
        if (PlayerPrefs.HasKey("GamePurchased"))
        {
            unlockAll = PlayerPrefsX.GetBool("GamePurchased");
        }
        else
        {
            PlayerPrefsX.SetBool("GamePurchased", false);
            unlockAll = false;
        }
        PlayerPrefs.Save();

        var showLockBox = unlockAll ? false : true;
        Debug.Log("<color=yellow>showLockBox: " + showLockBox + "</color>");

        Debug.Log("UKUPAN BROJ SLIKA: " + Podesavanja.ukupan_broj_slika_za_download);
        Debug.Log("BROJ ELEMENATA U LISTI: " + listOfPuzzles.Count);

        // Lock overlay names created here count up from Locked6, one per cell created in this
        // call, independent of the picture index.
        int indexForLocked = 6;

        // Indexing up to the catalog count relies on ParseJson's padding. DownloadPic only starts
        // when SkinuteSveMaleSlike is false, and that is exactly when ParseJson tops the list up
        // to the count.
        for (int i = 0; i < Podesavanja.ukupan_broj_slika_za_download; i++)
        {
            if (!listOfPuzzles[i]._smallImageDownloaded)
            {
                string url = listOfPuzzles[i]._smallImageURL;
                // Requests the s512 form of the URL. The bytes then load into a 512 by 512 texture
                // and a 512 by 512 sprite.
                string modifiedURLSmallImage = url.Replace("s256", "s512");
                // The file is named by list index, so the cell name, file name and list position
                // stay equal.
                string save_path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + i +".jpg";
                int id = i;
                var www = new WWW(modifiedURLSmallImage);
                while (!www.isDone)
                {
                    yield return null;
                }

                if (www.error == null)
                {
                    File.WriteAllBytes(save_path, www.bytes);
                    Texture2D texture = new Texture2D(512, 512, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(texture);
                    Sprite _puzzleSprite = Sprite.Create(texture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                    GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                    puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                    puzzleElement.name = "slika" + id;
                    puzzleElement.transform.SetParent(puzzleHolder.transform);
                    puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                    puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                    puzzleElement.AddComponent<Button>();
                    puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                    // The listener reads the cell's name at click time and passes it on to the
                    // gallery.
                    puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                    listOfPuzzles[id]._smallImageDownloaded = true;


                    // The bundled six also get their full image and thumbnail files written from
                    // Resources, so later runs can open them from disk.
                    if (i < 6)
                    {
                        listOfPuzzles[id]._largeImageDownloaded = true;
                        CreateImageInMemmory(i);
                    }

                    showLockBox = !true;

                    //LOCK BOX
                    if (puzzleElement.name.Contains("slika"))
                    {
                        string lockedName = "Locked" + indexForLocked;
                        puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                        puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                        puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                        indexForLocked++;
                    }
                }
                else
                {
                    Debug.Log("GRESKA PRILIKOM NETA" + www.error);
                }
            }
            else
            {
                var path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + i + ".jpg";
                var nameToCheck = "slika" + i;
                if (!DoesImageExistInPuzzleHolder(nameToCheck))
                {
                    // The thumbnail file is missing, so it is rebuilt from the bundled Resources
                    // image of the same index, which only the bundled entries are expected to
                    // have.
                    if (!File.Exists(path))
                    {
                        Debug.Log("<color=green> 2 </color>");
                        Texture2D texture = (Texture2D)Resources.Load("Images/slika" + i);
                        Texture2D readableTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
                        readableTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels(0, 0, texture.width, texture.height));
                        readableTexture.Apply();
                        var bytes = readableTexture.EncodeToJPG();
                        File.WriteAllBytes(path, bytes);
                        // The sprite rect is fixed at 512 by 512, so Sprite.Create needs a source
                        // at least that large.
                        Sprite _puzzleSprite = Sprite.Create(readableTexture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                        int id = i;
                        GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                        puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                        puzzleElement.name = "slika" + id;
                        puzzleElement.transform.SetParent(puzzleHolder.transform);
                        puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                        puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                        puzzleElement.AddComponent<Button>();
                        puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                        showLockBox = !true;

                        //LOCK BOX
                        if (puzzleElement.name.Contains("slika"))
                        {
                            string lockedName = "Locked" + indexForLocked;
                            puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                            puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                            puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                            indexForLocked++;
                        }
                    }
                    else if (File.Exists(path))
                    {
                        Debug.Log("<color=green> 3 </color>");
                        // The saved thumbnail is decoded from disk. LoadJPG returns null only when
                        // the file is missing, and this branch has just checked that it exists.
                        Texture2D texture = LoadJPG(path);
                        Sprite _puzzleSprite = Sprite.Create(texture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                        int id = i;
                        GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                        puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                        puzzleElement.name = "slika" + id;
                        puzzleElement.transform.SetParent(puzzleHolder.transform);
                        puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                        puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                        puzzleElement.AddComponent<Button>();
                        puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                        showLockBox = !true;

                        //LOCK BOX
                        if (puzzleElement.name.Contains("slika"))
                        {
                            string lockedName = "Locked" + indexForLocked;
                            puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                            puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                            puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                            indexForLocked++;
                        }
                    }
                }
            }
        }

        // Checks the whole list, not only the catalog count. One entry still false keeps the
        // completion pref unset and the loader visible.
        var allSmallImagesDownloaded = listOfPuzzles.All(puzzle => puzzle._smallImageDownloaded);

        if (allSmallImagesDownloaded)
        {
            Debug.Log("<color=blue>SKINUO SVE MALE SLICICE</color>");
            // Puts the three ad holders and their placeholders at sibling indexes 2 and 3, 6 and
            // 7, and 12 and 13, and shows them. Holders that do not exist yet are simply not
            // matched.
            for (int j = 0; j < puzzleHolder.transform.childCount; j++)
            {
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(2);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(3);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(6);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(7);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(12);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(13);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }

                if (puzzleHolder.transform.GetChild(j).name.Contains("slika"))
                {
                    if (!puzzleHolder.transform.GetChild(j).gameObject.activeSelf)
                    {
                        puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                    }
                }
            }
            // The completion is recorded in both the static setting and the pref, which
            // CreateElements reads on the next run. The list is then saved, reordered by the
            // stored sort, and the loader hidden.
            Podesavanja.zavrseno_skidanje_malih_slicica = true;
            PlayerPrefsX.SetBool("SkinuteSveMaleSlike", Podesavanja.zavrseno_skidanje_malih_slicica);
            SaveAllToPlayerPrefs();
            SortElementsByFlurry();
            ShowInfinitLoader(false);
        }

        // Once the continue step has been passed, the panel's children are hidden and the grid
        // opens directly. Otherwise the finished panel with child 1 is shown.
        if (!showContinueButton)
        {
            downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            Continue();
        }
        else
        {
            downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Linear scan of direct children by exact name. "slika1" therefore does not match "slika10",
    /// and cells elsewhere in the hierarchy are not seen.
    /// </summary>
    private bool DoesImageExistInPuzzleHolder(string nameToCheck)
    {
        for (int i = 0; i < puzzleHolder.transform.childCount; i++)
        {
            if (puzzleHolder.transform.GetChild(i).gameObject.name == nameToCheck)
            {
                Debug.LogWarning("--->" + nameToCheck);
                Debug.LogWarning("---> pronadjen");
                return true;
            }
        }
        Debug.LogWarning("--->" + nameToCheck);
        Debug.LogWarning("---> nije pronadjen");
        return false;
    }

    /// <summary>
    /// Cell button target. The name, "slika" plus the index, goes to the gallery unchanged.
    /// </summary>
    public void ClickedOnImage(string imageName)
    {
        Debug.Log("KLIKNUTO NA SLIKU SA IMENOM: " + imageName);
        _galleryScene.ClickOn(imageName);
    }

    /// <summary>
    /// This appends puzzles that are in the JSON but not yet in the list. The new id is the next
    /// list index, and the file and cell names use it too.
    /// </summary>
    IEnumerator DownloadNewImages()
    {
        if (PlayerPrefs.HasKey("GamePurchased"))
        {
            unlockAll = PlayerPrefsX.GetBool("GamePurchased");
        }
        else
        {
            PlayerPrefsX.SetBool("GamePurchased", false);
            unlockAll = false;
        }
        PlayerPrefs.Save();

        var showLockBox = unlockAll ? false : true;
        // Parses the kept rawJson again and refreshes the picture count from it, the same N as
        // ParseJson.
        JSONNode _jsonNodeObject = JSON.Parse(rawJson);
        Podesavanja.ukupan_broj_slika_za_download = _jsonNodeObject.Count - 1;
        // Lock names here start at Locked0 and count only the pictures added by this call.
        int indexForLocked = 0;

        for (int i = 0; i < Podesavanja.ukupan_broj_slika_za_download; i++)
        {
            // Picture i is JSON node i + 1, as in ParseJson.
            bool imageStatus = listOfPuzzles.Exists(x => x._smallImageURL == _jsonNodeObject[i + 1]["urlMaleSlike"].Value);
            if (!imageStatus)
            {
                // Each new picture takes the last entry's id plus one. For example, with ids 0 to
                // 19 the new one becomes 20, saved as thumb_20.jpg with the cell slika20.
                var newId = listOfPuzzles.LastOrDefault()._puzzleId + 1;
                string urlMaleSlike = _jsonNodeObject[i + 1]["urlMaleSlike"].Value;
                string urlVelikeSlike = _jsonNodeObject[i + 1]["urlVelikeSlikeZaPrikaz"].Value;

                // Added before the request, so a failed download still leaves the entry in the
                // list with _smallImageDownloaded false, which keeps the all-downloaded check
                // below from passing.
                listOfPuzzles.Add(new PuzzleObject(newId, urlMaleSlike, urlVelikeSlike, false, false, false));

                string save_path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + newId + ".jpg";
                // The 512 variant, as in DownloadPic.
                var www = new WWW(urlMaleSlike.Replace("s256", "s512"));
                while (!www.isDone)
                {
                    yield return null;
                }

                if (www.error == null)
                {
                    File.WriteAllBytes(save_path, www.bytes);
                    Texture2D texture = new Texture2D(512, 512, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(texture);
                    Sprite _puzzleSprite = Sprite.Create(texture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                    GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                    puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                    puzzleElement.name = "slika" + newId;
                    puzzleElement.transform.SetParent(puzzleHolder.transform);
                    puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                    puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                    puzzleElement.AddComponent<Button>();
                    puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                    puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                    // Reaches the entry just added only because its id equals its position, as the
                    // list's indexing rule requires.
                    listOfPuzzles[newId]._smallImageDownloaded = true;

                    showLockBox = !true;

                    //LOCK BOX
                    if (puzzleElement.name.Contains("slika"))
                    {
                        string lockedName = "Locked" + indexForLocked;
                        puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                        puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                        puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                        indexForLocked++;
                    }
                }
                else
                {
                    Debug.Log("GRESKA PRILIKOM NETA" + www.error);
                }
            }
        }

        var allSmallImagesDownloaded = listOfPuzzles.All(puzzle => puzzle._smallImageDownloaded);
        // State is persisted only after every entry has a thumbnail. If any download failed, the
        // list is not saved here.
        if (allSmallImagesDownloaded)
        {
            Podesavanja.zavrseno_skidanje_malih_slicica = true;
            PlayerPrefsX.SetBool("SkinuteSveMaleSlike", Podesavanja.zavrseno_skidanje_malih_slicica);
            SaveAllToPlayerPrefs();
        }

        // Child 2 of the panel is switched back on when this coroutine ends, whatever the outcome.
        downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// Flattens the list into six parallel arrays, one element per entry, in list order.
    /// LoadAllFromPlayerPrefs and LoadOnlyDownloadedFromPlayerPrefs read them back by position, so
    /// the order must not change between saving and loading.
    /// </summary>
    public void SaveAllToPlayerPrefs()
    {

        int[] indexArray = new int[listOfPuzzles.Count];
        string[] smallImgUrlArray = new string[listOfPuzzles.Count];
        string[] largeImgUrlArray = new string[listOfPuzzles.Count];
        bool[] smallImageDownloadedStatus = new bool[listOfPuzzles.Count];
        bool[] largeImageDownloadedStatus = new bool[listOfPuzzles.Count];
        bool[] finishedPuzzles = new bool[listOfPuzzles.Count];

        for (int i = 0; i < listOfPuzzles.Count; i++)
        {
            indexArray[i] = listOfPuzzles[i]._puzzleId;
            smallImgUrlArray[i] = listOfPuzzles[i]._smallImageURL;
            largeImgUrlArray[i] = listOfPuzzles[i]._largeImageURL;
            smallImageDownloadedStatus[i] = listOfPuzzles[i]._smallImageDownloaded;
            largeImageDownloadedStatus[i] = listOfPuzzles[i]._largeImageDownloaded;
            finishedPuzzles[i] = listOfPuzzles[i]._puzzleFinished;
        }

        PlayerPrefsX.SetIntArray("puzzleIndices", indexArray);
        PlayerPrefsX.SetStringArray("smallImageUrls", smallImgUrlArray);
        PlayerPrefsX.SetStringArray("largeImageUrls", largeImgUrlArray);
        PlayerPrefsX.SetBoolArray("smallImagesDownloadedStatus", smallImageDownloadedStatus);
        PlayerPrefsX.SetBoolArray("largeImagesDownloadedStatus", largeImageDownloadedStatus);
        PlayerPrefsX.SetBoolArray("finishedPuzzlesStatus", finishedPuzzles);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies the saved arrays into the existing entries by position. It adds no entries, so the
    /// list must already be at least as long as the saved arrays. Both branches copy the same
    /// fields and differ only in the log line.
    /// </summary>
    private void LoadAllFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("puzzleIndices"))
        {
            int[] indexArray = PlayerPrefsX.GetIntArray("puzzleIndices");
            string[] smallImgUrlArray = PlayerPrefsX.GetStringArray("smallImageUrls");
            string[] largeImgUrlArray = PlayerPrefsX.GetStringArray("largeImageUrls");
            bool[] smallImageDownloadedStatus = PlayerPrefsX.GetBoolArray("smallImagesDownloadedStatus");
            bool[] largeImageDownloadedStatus = PlayerPrefsX.GetBoolArray("largeImagesDownloadedStatus");
            bool[] finishedPuzzles = PlayerPrefsX.GetBoolArray("finishedPuzzlesStatus");

            Debug.Log("Podesavanja.ukupan_broj_slika_za_download: " + Podesavanja.ukupan_broj_slika_za_download);
            Debug.Log("indexArray.Length: " + indexArray.Length);

            if (Podesavanja.ukupan_broj_slika_za_download != indexArray.Length)
            {
                for (int i = 0; i < indexArray.Length; i++)
                {
                    listOfPuzzles[i]._puzzleId = indexArray[i];
                    listOfPuzzles[i]._smallImageURL = smallImgUrlArray[i];
                    listOfPuzzles[i]._largeImageURL = largeImgUrlArray[i];
                    listOfPuzzles[i]._smallImageDownloaded = smallImageDownloadedStatus[i];
                    listOfPuzzles[i]._largeImageDownloaded = largeImageDownloadedStatus[i];
                    listOfPuzzles[i]._puzzleFinished = finishedPuzzles[i];
                }
                Debug.Log("ZAVRSENO POPUNJAVANJE LISTE, BROJ ELEMENATA: " + listOfPuzzles.Count);
            }
            else
            {
                for (int i = 0; i < indexArray.Length; i++)
                {
                    listOfPuzzles[i]._puzzleId = indexArray[i];
                    listOfPuzzles[i]._smallImageURL = smallImgUrlArray[i];
                    listOfPuzzles[i]._largeImageURL = largeImgUrlArray[i];
                    listOfPuzzles[i]._smallImageDownloaded = smallImageDownloadedStatus[i];
                    listOfPuzzles[i]._largeImageDownloaded = largeImageDownloadedStatus[i];
                    listOfPuzzles[i]._puzzleFinished = finishedPuzzles[i];
                }

                Debug.Log("ZAVRSENO POPUNJAVANJE LISTE, I  NEMA IZMENA, BROJ ELEMENATA: " + listOfPuzzles.Count);
            }

        }
    }

    /// <summary>
    /// Every entry takes its saved id, URLs and finished state. For puzzles whose full image is
    /// cached, both flags are set and the files are rebuilt from Resources if they are missing;
    /// the others take the saved flags.
    /// </summary>
    private void LoadOnlyDownloadedFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("puzzleIndices"))
        {
            // The six arrays are read as parallel. Each is indexed by the length of the id array,
            // so all of them must have been saved from the same list.
            int[] indexArray = PlayerPrefsX.GetIntArray("puzzleIndices");
            string[] smallImgUrlArray = PlayerPrefsX.GetStringArray("smallImageUrls");
            string[] largeImgUrlArray = PlayerPrefsX.GetStringArray("largeImageUrls");
            bool[] smallImageDownloadedStatus = PlayerPrefsX.GetBoolArray("smallImagesDownloadedStatus");
            bool[] largeImageDownloadedStatus = PlayerPrefsX.GetBoolArray("largeImagesDownloadedStatus");
            bool[] finishedPuzzles = PlayerPrefsX.GetBoolArray("finishedPuzzlesStatus");

            Debug.Log("Podesavanja.ukupan_broj_slika_za_download: " + Podesavanja.ukupan_broj_slika_za_download);

            Debug.Log("NUMBER OF LIST ELEMENTS: " + listOfPuzzles.Count);
            Debug.Log("indexArray.Length: " + indexArray.Length);

            for (int i = 0; i < indexArray.Length; i++)
            {
                if (largeImageDownloadedStatus[i])
                {
                    Debug.Log(i);
                    listOfPuzzles[i]._puzzleId = indexArray[i];
                    listOfPuzzles[i]._smallImageURL = smallImgUrlArray[i];
                    listOfPuzzles[i]._largeImageURL = largeImgUrlArray[i];
                    listOfPuzzles[i]._largeImageDownloaded = true;
                    listOfPuzzles[i]._smallImageDownloaded = true;
                    listOfPuzzles[i]._puzzleFinished = finishedPuzzles[i];

                    // For a puzzle whose full image is on disk, the two files are written from
                    // Resources only if they are missing. Existing files are left alone.
                    CreateImageInMemmory(i);
                }
                else
                {
                    listOfPuzzles[i]._puzzleId = indexArray[i];
                    listOfPuzzles[i]._smallImageURL = smallImgUrlArray[i];
                    listOfPuzzles[i]._largeImageURL = largeImgUrlArray[i];
                    listOfPuzzles[i]._smallImageDownloaded = smallImageDownloadedStatus[i];
                    listOfPuzzles[i]._largeImageDownloaded = largeImageDownloadedStatus[i];
                    listOfPuzzles[i]._puzzleFinished = finishedPuzzles[i];
                }
            }
            Debug.Log("ZAVRSENO POPUNJAVANJE LISTE, I  NEMA IZMENA, BROJ ELEMENATA: " + listOfPuzzles.Count);
        }
    }

    /// <summary>
    /// Makes sure pic_ and thumb_ files exist for the index, each written from the same bundled
    /// Resources image only when missing. The thumbnail is therefore a full-size copy.
    /// File.WriteAllBytes does not create folders, so both folders must exist beforehand.
    /// </summary>
    private void CreateImageInMemmory(int imageIndex)
    {
        var pathForLargeImage = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + imageIndex + ".jpg";
        if (!File.Exists(pathForLargeImage))
        {
            Texture2D texture = (Texture2D)Resources.Load("Images/slika" + imageIndex);
            Texture2D readableTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
            readableTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels(0, 0, texture.width, texture.height));
            readableTexture.Apply();
            var bytes = readableTexture.EncodeToJPG();
            File.WriteAllBytes(pathForLargeImage, bytes);
            Debug.Log("SACUVAO VELIKU SLIKU: " + imageIndex);
        }

        var pathForSmallImage = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + imageIndex + ".jpg";
        if (!File.Exists(pathForSmallImage))
        {
            Texture2D texture = (Texture2D)Resources.Load("Images/slika" + imageIndex);
            Texture2D readableTexture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
            readableTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels(0, 0, texture.width, texture.height));
            readableTexture.Apply();
            var bytes = readableTexture.EncodeToJPG();
            File.WriteAllBytes(pathForSmallImage, bytes);
            Debug.Log("SACUVAO MALU SLIKU: " + imageIndex);
        }
    }

    /// <summary>
    /// With saved state, loads it and places cells for puzzles playable offline. Without saved
    /// state (a first run), marks the bundled six as downloaded, writes their files, gives them
    /// cells, and then either starts the catalog download or adds the no-internet holder. The list
    /// is saved in both cases.
    /// </summary>
    private IEnumerator CreateElementsForOfflineMode()
    {
        Debug.Log("UPAO OVDE CreateElementsForOfflineMode");
        if (PlayerPrefs.HasKey("puzzleIndices"))
        {
            LoadOnlyDownloadedFromPlayerPrefs();
            StartCoroutine("LoadSmallImagesFromMemmoryForOfflineMode");
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                listOfPuzzles[i]._smallImageURL = Podesavanja.urlMaleSlikeArray[i];
                listOfPuzzles[i]._largeImageURL = Podesavanja.urlVelikeSlikeArray[i];
                listOfPuzzles[i]._smallImageDownloaded = true;
                listOfPuzzles[i]._largeImageDownloaded = true;
                listOfPuzzles[i]._puzzleId = i;

                CreateImageInMemmory(i);

                Texture2D texture = (Texture2D)Resources.Load("Images/slika" + i);
                // Sprite.Create does not need a readable texture, so the bundled asset is used
                // directly. The copying in CreateImageInMemmory is only for JPG encoding.
                Sprite _puzzleSprite = Sprite.Create(texture, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                int id = i;
                GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                puzzleElement.name = "slika" + id;
                puzzleElement.transform.SetParent(puzzleHolder.transform);
                puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                puzzleElement.AddComponent<Button>();
                puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });
            }

            // Evaluated synchronously inside OnEnable's StartCoroutine call, before OnEnable
            // clears the flag, so on a first entry only the online state decides between
            // downloading and showing the no-internet holder.
            if (Podesavanja.isOnline() && usaoPrtiPutUPrvuScenu)
            {
                ShowEmptyElementsForNoInternetHolder(false);
                StartCoroutine(DownloadJson(Podesavanja.linkZaJson));
            }
            else
            {
                CreateEmptyElementsForNoInternetHolder();
            }
        }
        // On a first run this saves the bundled six together with the empty slots Awake added, so
        // the next launch finds saved state and takes the saved-state branch.
        SaveAllToPlayerPrefs();
        yield return null;
    }

    /// <summary>
    /// Appends the no-internet block to the grid, padding first when the child count is odd. For
    /// example, 7 children get one pad to reach 8 and then the holder and three empties, for 12.
    /// With 6 children no pad is added, giving 10.
    /// </summary>
    public void CreateEmptyElementsForNoInternetHolder()
    {
        if (puzzleHolder.transform.childCount % 2 == 1)
        {
            GameObject empty = Instantiate(emptyObjectPrefab, Vector3.zero, Quaternion.identity);
            empty.name = "emptyNoInternetHolderElement0";
            empty.transform.SetParent(puzzleHolder.transform);
            empty.transform.localScale = new Vector3(1, 1, 1);
            empty.transform.localPosition = new Vector3(empty.transform.localPosition.x, empty.transform.localPosition.y, 40);
            // The pad is remembered so ShowEmptyElementsForNoInternetHolder can hide it. It is
            // reset to null when no pad was needed, so a stale pad is not hidden later.
            neparnaDopuna = empty;
        }
        else
        {
            neparnaDopuna = null;
        }



        // The name must stay "NoInternetHolder": ShowEmptyElementsForNoInternetHolder and
        // SortElements find it by that exact name.
        GameObject holderForNoInternet = Instantiate(noInternetHolderPrefab, Vector3.zero, Quaternion.identity);
        holderForNoInternet.transform.SetParent(puzzleHolder.transform);
        holderForNoInternet.transform.localScale = new Vector3(1, 1, 1);
        holderForNoInternet.transform.localPosition = new Vector3(0, 0, 40);
        holderForNoInternet.name = "NoInternetHolder";


        // Texts come from lokalizacija by number. Only the x positions come from Podesavanja,
        // while y and z keep the prefab's values.
        holderForNoInternet.transform.GetChild(0).GetComponent<Text>().text = lokalizacija.VratiMiTekst(50);

        holderForNoInternet.transform.GetChild(0).localPosition = new Vector3(Podesavanja.WiFiHeaderPositionX, holderForNoInternet.transform.GetChild(0).localPosition.y, holderForNoInternet.transform.GetChild(0).localPosition.z);
        holderForNoInternet.transform.GetChild(1).localPosition = new Vector3(Podesavanja.WiFiIconPositionX, holderForNoInternet.transform.GetChild(1).localPosition.y, holderForNoInternet.transform.GetChild(1).localPosition.z);
        holderForNoInternet.transform.GetChild(2).GetComponent<Text>().text = lokalizacija.VratiMiTekst(51);
        holderForNoInternet.transform.GetChild(2).localPosition = new Vector3(Podesavanja.WiFiBodyPositionX, holderForNoInternet.transform.GetChild(2).localPosition.y, holderForNoInternet.transform.GetChild(2).localPosition.z);
        holderForNoInternet.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = lokalizacija.VratiMiTekst(52);
        holderForNoInternet.transform.GetChild(3).localPosition = new Vector3(Podesavanja.WiFiButtonPositionX, holderForNoInternet.transform.GetChild(3).localPosition.y, holderForNoInternet.transform.GetChild(3).localPosition.z);
        holderForNoInternet.transform.GetChild(3).gameObject.AddComponent<Button>();
        holderForNoInternet.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
        // The child 3 button starts the settings and reconnect polling of ClickedOnWiFiButton.
        holderForNoInternet.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnWiFiButton(); });

        // Names 1 to 3 go to the cells after the holder, and name 0 is the odd-count pad. The show
        // and sort code look for exactly these names.
        for (int i = 1; i < 4; i++)
        {
            GameObject empty = Instantiate(emptyObjectPrefab, Vector3.zero, Quaternion.identity);
            empty.name = "emptyNoInternetHolderElement" + i;
            empty.transform.SetParent(puzzleHolder.transform);
            empty.transform.localScale = new Vector3(1, 1, 1);
            empty.transform.localPosition = new Vector3(empty.transform.localPosition.x, empty.transform.localPosition.y, 40);
        }
    }

    /// <summary>
    /// Shows or hides the no-internet holder and its three empties, looked up by name.
    /// GameObject.Find returns only active objects. Any exception, such as an object not being
    /// found, is swallowed by the empty catch, which ends the method at that point.
    /// </summary>
    public void ShowEmptyElementsForNoInternetHolder(bool show)
    {

        try
        {
            GameObject NoInternetHolder = GameObject.Find("NoInternetHolder").gameObject;
            if (NoInternetHolder != null)
            {
                NoInternetHolder.SetActive(show);
            }
            else
            {
                Debug.Log("<color=red>NIJE NASO NoInternetHolder </color>");
            }

            GameObject empty1 = GameObject.Find("emptyNoInternetHolderElement1").gameObject;
            if (empty1 != null)
            {
                empty1.SetActive(show);
            }
            else
            {
                Debug.Log("<color=red>NIJE NASO 1 </color>");
            }

            GameObject empty2 = GameObject.Find("emptyNoInternetHolderElement2").gameObject;
            if (empty2 != null)
            {
                empty2.SetActive(show);
            }
            else
            {
                Debug.Log("<color=red>NIJE NASO 2 </color>");
            }

            GameObject empty3 = GameObject.Find("emptyNoInternetHolderElement3").gameObject;
            if (empty3 != null)
            {
                empty3.SetActive(show);
            }
            else
            {
                Debug.Log("<color=red>NIJE NASO 3 </color>");
            }

            if (neparnaDopuna != null)
            {
                Debug.Log("<color=orange>neparnaDopuna razlicita od null </color>");
                neparnaDopuna.SetActive(false);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Plays the click sound and opens the device settings through the communication object, then
    /// polls the connection once a second, starting one second from now.
    /// </summary>
    public void ClickedOnWiFiButton()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect, 0);
        PodesiScenu.instanca.communication.GoToSettings();
        // Each click adds another repeating call. CancelInvoke without arguments in
        // CheckIfIsConnected stops all of them once a retry starts.
        InvokeRepeating("CheckIfIsConnected", 1f, 1f);
    }

    /// <summary>
    /// Retries only when the device is online, the thumbnails are not all on disk, and no catalog
    /// request is running. Until then the polling continues.
    /// </summary>
    public void CheckIfIsConnected()
    {
        Debug.Log("IS ONLINE: " + Podesavanja.isOnline());
        Debug.Log("SKINUTE SVE MALE SLICICE: " + Podesavanja.zavrseno_skidanje_malih_slicica);
        // A catalog download already in flight (poceoSkidanje) is not a retry.
        if (Podesavanja.isOnline() && !Podesavanja.zavrseno_skidanje_malih_slicica && !poceoSkidanje)
        {
            // Set before the download so that CreateElements leaves the grid on screen instead of
            // bringing back the downloading panel.
            clickedOnWiFiButton = true;
            ShowEmptyElementsForNoInternetHolder(false);
            Podesavanja.Prepare_For_Download();
            StartCoroutine(DownloadJson(Podesavanja.linkZaJson));
            CancelInvoke();
        }
    }

    /// <summary>
    /// Acts only while offline. A missing "WiFiButton" or a missing BoxCollider on it is caught and
    /// logged.
    /// </summary>
    public void EnableColiderForWiFiButton(bool status)
    {
        if (!Podesavanja.isOnline())
        {
            try
            {
                GameObject wiFiButtonAndroid = GameObject.Find("WiFiButton");
                wiFiButtonAndroid.GetComponent<BoxCollider>().enabled = status;
            }
            catch (Exception)
            {
                Debug.Log("NE MOZE DA NAJDE WIFI DUGME");
            }
        }
    }

    /// <summary>
    /// Places cells from saved thumbnails, skipping indexes that have no file or already have a
    /// cell, and waits one frame after each cell. It then shows the finished panel, opens the grid
    /// and sorts it. When the next-game flag is set, it only hides the loader. It also writes the
    /// GamePurchased pref as true and sets unlockAll.
    /// </summary>
    IEnumerator LoadSmallImagesFromMemmory()
    {
        // The count comes from the pref ParseJson stored, so this coroutine needs no network.
        Podesavanja.ukupan_broj_slika_za_download = PlayerPrefs.GetInt("UkupanBrojSlika");

        PlayerPrefsX.SetBool("GamePurchased", true);
        unlockAll = true;

        var showLockBox = unlockAll ? false : true;
        Debug.Log("============>>>>> showLockBox " + showLockBox);

        if (!PodesiScenu.nextGamePressed)
        {
            if (listOfPuzzles.Count != 0)
            {
                int indexForLocked = 0;
                for (int index = 0; index < listOfPuzzles.Count; index++)
                {
                    string nameToCheck = "slika" + index;
                    string save_path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + index + ".jpg";
                    if (File.Exists(save_path) && !DoesImageExistInPuzzleHolder(nameToCheck))
                    {
                        save_path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + index + ".jpg";
                        Texture2D tex = LoadJPG(save_path);
                        Sprite _puzzleSprite = Sprite.Create(tex, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                        GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                        puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                        puzzleElement.name = "slika" + index;
                        puzzleElement.transform.SetParent(puzzleHolder.transform);
                        puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                        puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                        puzzleElement.AddComponent<Button>();
                        puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                        // A finished puzzle gets children 2 and 3 switched on. The lock setup
                        // below then sets child 3 again.
                        if (listOfPuzzles[index]._puzzleFinished)
                        {
                            puzzleElement.transform.GetChild(2).gameObject.SetActive(true);
                            puzzleElement.transform.GetChild(3).gameObject.SetActive(true);
                        }

                        showLockBox = !true;
                        //LOCK BOX
                        if (puzzleElement.name.Contains("slika"))
                        {
                            string lockedName = "Locked" + indexForLocked;
                            puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                            puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                            puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                            puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                            indexForLocked++;
                        }

                        // One cell per frame spreads the Instantiate and texture work over frames.
                        // Other coroutines may add cells in between, which the existence check
                        // above accounts for.
                        yield return null;
                    }
                }

                rightFill.SetActive(true);
                // Set only when the list is not empty. An empty list skips straight to showing the
                // holder and sorting.
                zavrsenoKreiranjeElemenata = true;
                downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }


            puzzleHolder.SetActive(true);
            Header.SetActive(true);
            // Sorting happens only after every cell is in place. SortElements does nothing while
            // offline.
            SortElements();
        }
        else
        {
            ShowInfinitLoader(false);
        }
    }

    /// <summary>
    /// The offline variant places cells only for entries whose full image is on disk. While
    /// offline, the others would only open the no-internet dialog in CheckLargeImageStatus. It
    /// waits one frame after each cell and adds the no-internet holder at the end when offline.
    /// </summary>
    IEnumerator LoadSmallImagesFromMemmoryForOfflineMode()
    {
        Podesavanja.ukupan_broj_slika_za_download = PlayerPrefs.GetInt("UkupanBrojSlika");

        PlayerPrefsX.SetBool("GamePurchased", true);
        unlockAll = true;

        var showLockBox = unlockAll ? false : true;
        int indexForLocked = 0;

        for (int index = 0; index < listOfPuzzles.Count; index++)
        {
            // The other loaders may be placing cells at the same time; a cell already placed is skipped.
            if (listOfPuzzles[index]._largeImageDownloaded && !DoesImageExistInPuzzleHolder("slika" + index))
            {
                string save_path = string.Empty;
                if (File.Exists(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + index + ".jpg"))
                {
                    save_path = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_thumbs + "/thumb_" + index + ".jpg";
                    Texture2D tex = LoadJPG(save_path);
                    Sprite _puzzleSprite = Sprite.Create(tex, new Rect(0, 0, 512, 512), new Vector2(0.5f, 0.5f));

                    GameObject puzzleElement = Instantiate(puzzlePrefab, Vector3.zero, Quaternion.identity);
                    puzzleElement.transform.GetChild(0).GetComponent<Image>().sprite = _puzzleSprite;
                    puzzleElement.name = "slika" + index;
                    puzzleElement.transform.SetParent(puzzleHolder.transform);
                    puzzleElement.transform.localScale = new Vector3(Podesavanja.puzzleScaleSize, Podesavanja.puzzleScaleSize, 1);
                    puzzleElement.transform.localPosition = new Vector3(puzzleElement.transform.localPosition.x, puzzleElement.transform.localPosition.y, 40);
                    puzzleElement.AddComponent<Button>();
                    puzzleElement.GetComponent<Button>().transition = Selectable.Transition.None;
                    puzzleElement.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnImage(puzzleElement.name); });

                    if (listOfPuzzles[index]._puzzleFinished)
                    {
                        puzzleElement.transform.GetChild(2).gameObject.SetActive(true);
                        puzzleElement.transform.GetChild(3).gameObject.SetActive(true);
                    }

                    showLockBox = !true;
                    //LOCK BOX
                    if (puzzleElement.name.Contains("slika"))
                    {
                        string lockedName = "Locked" + indexForLocked;
                        puzzleElement.transform.GetChild(3).gameObject.name = lockedName;
                        puzzleElement.transform.GetChild(3).gameObject.SetActive(showLockBox);
                        puzzleElement.transform.GetChild(3).gameObject.AddComponent<Button>();
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().transition = Selectable.Transition.None;
                        puzzleElement.transform.GetChild(3).gameObject.GetComponent<Button>().onClick.AddListener(delegate { ClickedOnLockedImage(lockedName); });
                        indexForLocked++;
                    }

                    yield return null;
                }
            }
        }


        // The no-internet block is appended after the cells, so it lands at the end of the grid.
        if (!Podesavanja.isOnline())
        {
            CreateEmptyElementsForNoInternetHolder();
        }

        rightFill.SetActive(true);
        zavrsenoKreiranjeElemenata = true;


        downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);

        puzzleHolder.SetActive(true);
        Header.SetActive(true);
    }

    private void ClickedOnLockedImage(string lockedImageName)
    {
        _galleryScene.ClickOn(lockedImageName);
    }

    /// <summary>
    /// Returns null when the file is missing. Otherwise the 2 by 2 texture is replaced by the
    /// decoded image at its real size, which callers' fixed sprite rects require to be large
    /// enough.
    /// </summary>
    public static Texture2D LoadJPG(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }

        return tex;
    }

    /// <summary>
    /// Opens the chosen puzzle. Indexes below 6 come from Resources. Any other index is looked up
    /// by _puzzleId: a cached full image opens from disk, a missing one downloads when online, and
    /// offline shows the no-internet dialog. The string must be an integer, or int.Parse throws.
    /// </summary>
    public void CheckLargeImageStatus(string selectedImageIndex)
    {
        Debug.Log("NET STATUS: " + Podesavanja.isOnline());
        Debug.Log("selectedImageIndex: " + selectedImageIndex);
        int mySelectedImageIndex = int.Parse(selectedImageIndex);
        if (mySelectedImageIndex < 6)
        {
            OpenImageFromMemmory(mySelectedImageIndex);
        }
        else
        {
            Debug.Log("BROJ ELEMENATA U LISTU: " + listOfPuzzles.Count);
            // The loop goes through the whole list, and every entry with a matching id acts. With
            // unique ids that means one action.
            for (int i = 0; i < listOfPuzzles.Count; i++)
            {
                if (mySelectedImageIndex == listOfPuzzles[i]._puzzleId && listOfPuzzles[i]._largeImageDownloaded)
                {
                    Debug.Log("SLIKA JE SKINUTA, UCITAJ JE IZ MEMEORIJE I OTVORI U NOVU SCENU = " + mySelectedImageIndex);
                    LoadLargeImageFromMemmory(mySelectedImageIndex);
                }
                else if (mySelectedImageIndex == listOfPuzzles[i]._puzzleId && !listOfPuzzles[i]._largeImageDownloaded)
                {
                    if (Podesavanja.isOnline())
                    {
                        Debug.Log("SLIKA NIJE SKINUTA");
                        // The panel's children are hidden, and child 1 is shown only while the
                        // continue step has not yet been passed.
                        if (!showContinueButton)
                        {
                            downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                        }
                        else
                        {
                            downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            downloadingScreen.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                        }
                        // DownloadLargeImage uses the index as the list position, which holds
                        // because each id equals its position.
                        StartCoroutine("DownloadLargeImage", mySelectedImageIndex);
                    }
                    else
                    {
                        noInternetDialog.transform.GetChild(0).gameObject.SetActive(true);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the bundled sprite for the index. If the SavePreferences pref is true, the game scene
    /// opens straight away. Otherwise the start menu is initialised and shown first, with
    /// kilknutoNaBack cleared.
    /// </summary>
    private void OpenImageFromMemmory(int imageIndex)
    {
        Debug.Log("======> OpenImageFromMemmory ==> " + imageIndex);
        _selectedPuzzleSprite = Resources.Load<Sprite>("Images/slika" + imageIndex);

        bool presonalisationAskStatus = false;

        if (PlayerPrefs.HasKey("SavePreferences"))
        {
            presonalisationAskStatus = PlayerPrefsX.GetBool("SavePreferences");
        }

        if (presonalisationAskStatus)
        {
            SceneManager.LoadScene("03. GamePage");
        }
        else
        {
            Podesavanja.kilknutoNaBack = false;
            startController.GetComponent<StartMenuChooseController>().InitializeStartmenuScreen();
            if (!startController.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                startController.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Nothing happens if the pic_ file is missing. The sprite rect is 1024 by 1024, so the saved
    /// image must be at least that size.
    /// </summary>
    void LoadLargeImageFromMemmory(int imageIndex)
    {
        string _largeImagePath = string.Empty;
        if (File.Exists(Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + imageIndex + ".jpg"))
        {
            _largeImagePath = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + imageIndex + ".jpg";
            Texture2D tex = LoadJPG(_largeImagePath);
            _selectedPuzzleSprite = Sprite.Create(tex, new Rect(0, 0, 1024, 1024), new Vector2(0.5f, 0.5f));
            Debug.Log("SETOVAN SPTRAJ VELIKE SLIKE U LoadLargeImageFromMemmory ==> " + imageIndex);

            bool presonalisationAskStatus = false;
            if (PlayerPrefs.HasKey("SavePreferences"))
            {
                presonalisationAskStatus = PlayerPrefsX.GetBool("SavePreferences");
            }

            if (presonalisationAskStatus)
            {
                SceneManager.LoadScene("03. GamePage");
            }
            else
            {
                startController.GetComponent<StartMenuChooseController>().InitializeStartmenuScreen();
                startController.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Downloads, saves and opens the full image for the index. An empty _largeImageURL leaves url
    /// empty, and the request then fails into the error branch. A failed request only logs, and
    /// neither the flag nor the saved state changes.
    /// </summary>
    private IEnumerator DownloadLargeImage(int imageIndex)
    {
        string _largeImagePath = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + imageIndex + ".jpg";
        string url = string.Empty;
        if (!string.IsNullOrEmpty(listOfPuzzles[imageIndex]._largeImageURL))
        {
            url = listOfPuzzles[imageIndex]._largeImageURL;
        }

        var www = new WWW(url);
        while (!www.isDone)
        {
            yield return null; //Wait while image is being loaded
        }

        if (www.error == null)
        {
            File.WriteAllBytes(_largeImagePath, www.bytes);

            File.WriteAllBytes(_largeImagePath, www.bytes);
            // LoadImageIntoTexture resizes the texture to the downloaded image, so the 1024 by
            // 1024 rect below needs an image at least that large.
            Texture2D texture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(texture);

            // The flag is set in memory first, so both saves record the new status.
            listOfPuzzles[imageIndex]._largeImageDownloaded = true;
            UpdatePlayerPrefsLargeImageStatus(imageIndex);
            SaveAllToPlayerPrefs();

            // The sprite is ready before the scene or the menu opens, and either of them can read
            // _selectedPuzzleSprite.
            _selectedPuzzleSprite = Sprite.Create(texture, new Rect(0, 0, 1024, 1024), new Vector2(0.5f, 0.5f));

            bool presonalisationAskStatus = false;
            if (PlayerPrefs.HasKey("SavePreferences"))
            {
                presonalisationAskStatus = PlayerPrefsX.GetBool("SavePreferences");
            }

            Debug.Log("<<<<<<<<<<<< SavePreferences je: " + presonalisationAskStatus);
            if (presonalisationAskStatus)
            {
                SceneManager.LoadScene("03. GamePage");
            }
            else
            {
                startController.GetComponent<StartMenuChooseController>().InitializeStartmenuScreen();
                startController.transform.GetChild(0).gameObject.SetActive(true);
            }
            Debug.Log("SETOVAJ SPTRAJ VELIKE SLIKE U DownloadLargeImage");
        }
        else
        {
            Debug.Log("GRESKA PRILIKOM NETA" + www.error);
        }


        downloadingScreen.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes only the large-image status array, built from the current list with one element per
    /// entry.
    /// </summary>
    public void UpdatePlayerPrefsLargeImageStatus(int imageIndex)
    {
        bool[] largeImageDownloadedStatus = new bool[listOfPuzzles.Count];
        for (int i = 0; i < listOfPuzzles.Count; i++)
        {
            largeImageDownloadedStatus[i] = listOfPuzzles[i]._largeImageDownloaded;
        }

        PlayerPrefsX.SetBoolArray("largeImagesDownloadedStatus", largeImageDownloadedStatus);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Online, the interstitial is requested with these three arguments. Offline, the grid opens
    /// directly through Continue.
    /// </summary>
    public void ClickedOnContinueButton()
    {
        Debug.Log(" ==> ClickedOnContinueButton HAS ADS: " + Komunikacija._instance.hasAds);
        if (Podesavanja.isOnline())
        {
            Komunikacija._instance.ShowInterstitialAd("entry_continue_button", "Continue", "prviEkran");
        }
        else
        {
            Continue();
        }
    }

    public void ShowNativeInterstitial()
    {
        NativeIntersititalScreen.transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the native ad's target, hides the native interstitial and opens the grid.
    /// </summary>
    public void ClickedOnInstall()
    {
        Komunikacija._instance.OpenNativeAdInterstitial();
        NativeIntersititalScreen.transform.GetChild(0).gameObject.SetActive(false);
        Continue();
    }

    /// <summary>
    /// Closes the native interstitial, counts a rate-dialog session and opens the grid, so this
    /// path is the only one here that advances the rating counter.
    /// </summary>
    public void ClickedOnTapToContinue()
    {
        NativeIntersititalScreen.transform.GetChild(0).gameObject.SetActive(false);
        Komunikacija._instance.CloseNativeInterstitialUnity();
        CheckRateStatus();
        Continue();
    }

    /// <summary>
    /// Handles the keyboard keys P, N and M, the infinite loader scroll, mouse clicks on 3D
    /// colliders such as the WiFi button, and the continue-button flag.
    /// </summary>
    void Update()
    {
        // PARTIALLY SORT ELEMENTS
        if (Input.GetKeyUp(KeyCode.P))
        {
            listArrayChildrenTransforms = new List<ReordeChildrenClass>();
            for (int i = 0; i < puzzleHolder.transform.childCount; i++)
            {
                var child = puzzleHolder.transform.GetChild(i);
                if (child.name.Contains("slika"))
                {
                    // The sort key is the first run of digits in the cell name. For example,
                    // "slika12" gives 12, and P orders cells by index alone.
                    int myChildIndex = int.Parse(Regex.Match(puzzleHolder.transform.GetChild(i).name, @"\d+").Value);
                    listArrayChildrenTransforms.Add(new ReordeChildrenClass(myChildIndex, child));
                }
            }
            // OrderBy is stable, so cells with equal keys keep their current relative order.
            listArrayChildrenTransforms = listArrayChildrenTransforms.OrderBy(x => x.ChildIndex).ToList();

            for (int i = 0; i < listArrayChildrenTransforms.Count; i++)
            {
                listArrayChildrenTransforms[i].ChildTransform.SetSiblingIndex(i);
            }
        }

        // INFINITE LOADER
        if (infiniteLoader != null)
        {
            if (infiniteLoader.activeSelf)
            {
                // Mathf.Repeat wraps the offset into 0 to titleLeft. For example, at Time.time 2.5
                // the product is 0.25, which wraps to 0.05 units left of the start position.
                float x = Mathf.Repeat(Time.time * scrollSpeed, titleLeft);
                infiniteLoader.transform.GetChild(0).GetChild(0).position = startPosition + Vector3.left * x;
            }
        }
        else
        {
            infiniteLoader = holderForPuzzleHolder.transform.GetChild(0).GetChild(3).gameObject;
        }

        // VELIKE SLIKE
        if (Input.GetMouseButtonDown(0))
        {
            // The ray hits only 3D colliders, so only objects such as the WiFiButton with a
            // BoxCollider answer. ClickOn then reacts only to that exact name.
            string rezRaycasta = RaycastFunct2DCamera(Input.mousePosition);
            if (rez2dKamera != null)
            {
                ClickOn(rezRaycasta);
            }
        }

        if (hasChanged)
        {
            showContinueButton = false;
        }

        // N and M push a no-network or network state to the communication object, set
        // Podesavanja.ima_net and tell the three native ad slots.
        if (Input.GetKeyDown(KeyCode.N))
        {
            Komunikacija._instance.Ima_Net("NEMA");
            Debug.Log("UGASIO NET");
            Podesavanja.ima_net = false;
            Komunikacija._instance.UcitanNativeAd("nema");
            Komunikacija._instance.UcitanNativeAd2("nema");
            Komunikacija._instance.UcitanNativeAd3("nema");
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            Komunikacija._instance.Ima_Net("WIFI");
            Debug.Log("UPALIO NET");
            Podesavanja.ima_net = true;
            Komunikacija._instance.UcitanNativeAd("ima");
            Komunikacija._instance.UcitanNativeAd2("ima");
            Komunikacija._instance.UcitanNativeAd3("ima");
        }
    }

    /// <summary>
    /// Uses the current mouse position and returns the hit object's name, or an empty string when
    /// nothing is hit. Disabling the button's collider through EnableColiderForWiFiButton removes
    /// that button from this path.
    /// </summary>
    string RaycastFunct2DCamera(Vector3 tach)
    {
        RaycastHit hit;
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input .mousePosition), out hit))
        {
            return hit.transform.name;
        }
        return string.Empty;
    }

    public void ClickOn(string objectName)
    {
        if (objectName == "WiFiButton")
        {
            ClickedOnWiFiButton();
        }
    }

    /// <summary>
    /// Opens the grid. Header child 2, the scroll list and the holder are shown only while the
    /// start menu object is inactive. It then hides the downloading screen, stores GamePurchased
    /// and ShowContinueButton, and runs SetFinishedPuzzles, which hides every lock since unlockAll
    /// is now true.
    /// </summary>
    public void Continue()
    {
        Header.SetActive(true);
        if (!startController.activeInHierarchy)
        {
            Header.transform.GetChild(2).gameObject.SetActive(true);
            puzzleScrollList.SetActive(true);
            puzzleHolder.SetActive(true);
        }


        downloadingScreen.SetActive(false);

        PlayerPrefsX.SetBool("GamePurchased", true);
        unlockAll = true;

        SetFinishedPuzzles();
        PlayerPrefsX.SetBool("ShowContinueButton", false);
        PlayerPrefs.Save();
        showContinueButton = false;
        hasChanged = true;
    }

    /// <summary>
    /// Sorts first, then goes through every cell: it hides its lock when unlockAll is set,
    /// activates it, reads its number and marks it finished. It also shows the gallery back button
    /// when the start menu panel is active and, when online, refreshes the credits.
    /// </summary>
    private void SetFinishedPuzzles()
    {
        SortElements();
        Debug.Log("POZVAO SetFinishedPuzzles: " + listOfPuzzles.Count);
        for (int i = 0; i < puzzleHolder.transform.childCount; i++)
        {
            if (puzzleHolder.transform.GetChild(i).name.Contains("slika"))
            {
                if (unlockAll)
                {
                    puzzleHolder.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
                }

                if (!puzzleHolder.transform.GetChild(i).gameObject.activeSelf)
                {
                    puzzleHolder.transform.GetChild(i).gameObject.SetActive(true);
                }

                int imeSlike;

                string name = string.Empty;
                // "slika0" is special-cased to 0. The digit match below would give the same
                // result, for example "slika7" gives 7.
                if (puzzleHolder.transform.GetChild(i).name == "slika0")
                {
                    imeSlike = 0;
                }
                else
                {
                    name = puzzleHolder.transform.GetChild(i).name;
                    string resString = Regex.Match(name, @"\d+").Value;
                    imeSlike = int.Parse(resString);
                }

                // Returns the id when that puzzle is finished and -1 otherwise, so only finished
                // puzzles reach the lookup below.
                int id = ProveriIdSlike(imeSlike);

                if (id != -1)
                {
                    // GameObject.Find searches the whole scene and only active objects. The cell
                    // was activated just above, so it is found.
                    var puzzleElement = GameObject.Find("slika" + id);
                    if (puzzleElement != null)
                    {
                        Debug.Log("ZAVRSENA: " + puzzleElement.name);
                        puzzleElement.transform.GetChild(2).gameObject.SetActive(true);
                    }
                }
            }
        }
        puzzleScrollList.SetActive(true);

        if (startController.transform.GetChild(0).gameObject.activeInHierarchy)
        {
            _galleryScene.backButton.SetActive(true);
        }
        else
        {
            _galleryScene.backButton.SetActive(false);
        }

        if (Podesavanja.isOnline())
        {
            try
            {
                Debug.Log("<color=yellow>PODESI CREDITS 2</color>");
                GameObject creditsScreen = GameObject.Find("CreditsCanvas").transform.GetChild(0).gameObject;
                creditsScreen.GetComponent<Credits>().SetCreditsOnline();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Acts only while online. It orders cells by index, or, once counts are stored, by count from
    /// highest to lowest, where puzzles without a count get -1 and go last. For example, counts 3
    /// to 40, 5 to 12 and 8 missing give the order 3, 5, 8. It then moves the placeholders to the
    /// end, makes sure the ad holders exist, and parks them hidden at fixed slots.
    /// </summary>
    void SortElements()
    {
        if (Podesavanja.isOnline())
        {
            listArrayChildrenTransforms = new List<ReordeChildrenClass>();
            for (int i = 0; i < puzzleHolder.transform.childCount; i++)
            {
                var child = puzzleHolder.transform.GetChild(i);
                if (child.name.Contains("slika"))
                {
                    int myChildIndex = int.Parse(Regex.Match(puzzleHolder.transform.GetChild(i).name, @"\d+").Value);
                    if (isFlurryReorderPerformed())
                    {
                        Debug.LogWarning("puzzle id-->" + myChildIndex + " occurencies-->" + GetSortKeyValue(myChildIndex));
                        listArrayChildrenTransforms.Add(new ReordeChildrenClass(GetSortKeyValue(myChildIndex), child));
                    }
                    else
                    {
                        listArrayChildrenTransforms.Add(new ReordeChildrenClass(myChildIndex, child));
                    }
                }
            }
            if (isFlurryReorderPerformed())
            {
                listArrayChildrenTransforms = listArrayChildrenTransforms.OrderByDescending(x => x.ChildIndex).ToList();
            }
            else
            {
                listArrayChildrenTransforms = listArrayChildrenTransforms.OrderBy(x => x.ChildIndex).ToList();            
            }

            for (int i = 0; i < listArrayChildrenTransforms.Count; i++)
            {
                listArrayChildrenTransforms[i].ChildTransform.SetSiblingIndex(i);
            }

            // PRAVIM EMPTY HOLDER ZA NO INTERNET OBJEKTE
            for (int i = 0; i < puzzleHolder.transform.childCount; i++)
            {
                if (puzzleHolder.transform.GetChild(i).name == "emptyNoInternetHolderElement0")
                {
                    puzzleHolder.transform.GetChild(i).SetAsLastSibling();
                }

                if (puzzleHolder.transform.GetChild(i).name == "NoInternetHolder")
                {
                    puzzleHolder.transform.GetChild(i).SetAsLastSibling();
                }

                if (puzzleHolder.transform.GetChild(i).name == "emptyNoInternetHolderElement1")
                {
                    puzzleHolder.transform.GetChild(i).SetAsLastSibling();
                }

                if (puzzleHolder.transform.GetChild(i).name == "emptyNoInternetHolderElement2")
                {
                    puzzleHolder.transform.GetChild(i).SetAsLastSibling();
                }

                if (puzzleHolder.transform.GetChild(i).name == "emptyNoInternetHolderElement3")
                {
                    puzzleHolder.transform.GetChild(i).SetAsLastSibling();
                }
            }

            // The arguments 2, 4 and 8 stand for ad holders 0, 1 and 2 in CreateEmptyElement.
            // Created ones are appended and then moved to their slots below.
            CreateEmptyElement(2);
            CreateEmptyElement(4);
            CreateEmptyElement(8);

            // The ad holders and their placeholders go to sibling indexes 2 and 3, 6 and 7, and 12
            // and 13, hidden here. DownloadPic shows them once every thumbnail is on disk.
            for (int j = 0; j < puzzleHolder.transform.childCount; j++)
            {
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(2);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(3);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(6);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(7);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(12);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(13);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }

                if (puzzleHolder.transform.GetChild(j).name.Contains("slika"))
                {
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(true);
                }
            }

            // The no-internet block and the loader are hidden, because this branch runs only while
            // online.
            ShowEmptyElementsForNoInternetHolder(false);
            ShowInfinitLoader(false);
        }
    }

    /// <summary>
    /// Fetches solved-puzzle event counts once. A network or HTTP error skips parsing.
    /// </summary>
    IEnumerator StartFlurryReorderRequest()
    {
        // The using block disposes the request once the response has been handled or the error
        // logged.
        using (UnityWebRequest www = UnityWebRequest.Get(Podesavanja.requestUrl))
        {
            www.SetRequestHeader("Authorization", "Bearer <FLURRY_API_TOKEN>");
            yield return www.Send();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("<color=red>Cvrc</color>");
            }
            else
            {
                Debug.Log("<color=green>Succsess</color>");
                Debug.Log(www.downloadHandler.text);
                // The body is handed to the parser only on success, so a failure never marks the
                // reorder as done.
                GetIndexFromFlurry(www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// The first node of the response holds rows with "event|name" and "occurrences". Each row
    /// whose name contains "Solved puzzle" stores its count under the first number in the name. For
    /// example, "Solved puzzle 14" with occurrences "230" sets PuzzleSort_14 to 230. A name or
    /// count without digits makes int.Parse throw.
    /// </summary>
    private void GetIndexFromFlurry(string jsonResult)
    {
        JSONNode _jsonNodeObject = JSON.Parse(jsonResult);
        var sizeOfJSONList = _jsonNodeObject[0].Count;
        
        for (int i = 0; i < sizeOfJSONList; i++)
        {
            string eventName = _jsonNodeObject[0][i]["event|name"].Value;
            string occurrences = _jsonNodeObject[0][i]["occurrences"].Value;
            // Check weathever it includes solved id puzzle event
            if (eventName.Contains("Solved puzzle"))
            {
                // parse puzzle id
                int puzzleId = int.Parse(Regex.Match(eventName, @"\d+").Value);
                // parse puzzle occurances
                int puzzleOccurrences = int.Parse(Regex.Match(occurrences, @"\d+").Value);

                //Set PlayerPrefs value
                SetPrefsSortKeyValue(puzzleId, puzzleOccurrences);
            }     
        }

        // Set even when no row matched, so the request is not repeated after a response with no
        // counts.
        PlayerPrefsX.SetBool("SortByFlurryPerformed", true);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Key format shared by the setter and the getter, for example PuzzleSort_7 for index 7.
    /// </summary>
    public string ReturnSortPrefsKeyValue(int puzzleIndex)
    {
        return "PuzzleSort_" + puzzleIndex;
    }
    public void SetPrefsSortKeyValue(int index, int occurarences)
    {
        PlayerPrefs.SetInt(ReturnSortPrefsKeyValue(index), occurarences);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// -1 marks a puzzle with no stored count, so it sorts after any puzzle with a count of zero or
    /// more.
    /// </summary>
    public int GetSortKeyValue(int currentIndex)
    {
        return PlayerPrefs.GetInt(ReturnSortPrefsKeyValue(currentIndex), -1);
    }
    /// <summary>
    /// Runs only when sortedElements has entries and every thumbnail is on disk. The child at each
    /// position i, when it is a cell, moves to sortedElements[i]. The ad holders are then parked
    /// hidden at their fixed slots.
    /// </summary>
    void SortElementsByFlurry()
    {
        Debug.Log("<color=red>POZVAO SORT BY FLURRY: " + sortedElements.Count + "</color>");
        bool hasDownloaded = PlayerPrefsX.GetBool("SkinuteSveMaleSlike");
        if (sortedElements.Count != 0 && hasDownloaded)
        {
            for (int i = 0; i < sortedElements.Count; i++)
            {
                Debug.Log("INDEX: " + sortedElements[i]);

                var child = puzzleHolder.transform.GetChild(i);
                if (child.name.Contains("slika"))
                {
                      puzzleHolder.transform.GetChild(i).SetSiblingIndex(sortedElements[i]);
                }
            }

            for (int j = 0; j < puzzleHolder.transform.childCount; j++)
            {
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(2);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder0")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(3);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(6);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder1")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(7);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdContentHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(12);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
                if (puzzleHolder.transform.GetChild(j).name == "nativeAdEmptyPlaceHolder2")
                {
                    puzzleHolder.transform.GetChild(j).SetSiblingIndex(13);
                    puzzleHolder.transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides child 3 on every cell. A false argument changes nothing, so locks are never shown
    /// again here.
    /// </summary>
    public void UnlockAllPuzzles(bool unlocAll)
    {
        if (unlocAll)
        {
            Debug.Log("OTKLJUCAJ");
            for (int i = 0; i < puzzleHolder.transform.childCount; i++)
            {
                if (puzzleHolder.transform.GetChild(i).name.Contains("slika"))
                {
                    puzzleHolder.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Finds an entry whose id equals idSlike and checks the finished flag at list position id,
    /// which relies on each id equaling its position. It returns the id, or -1 when none is
    /// finished.
    /// </summary>
    int ProveriIdSlike(int idSlike)
    {
        foreach (var element in listOfPuzzles)
        {
            int id = element._puzzleId;
            if (id == idSlike && listOfPuzzles[id]._puzzleFinished)
            {
                return id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Maps the arguments 2, 4 and 8 to holders 0, 1 and 2, and any other value to 0. The scale is
    /// 0.8 for the 1:2 aspect and 0.95 otherwise. A holder and its placeholder are created whenever
    /// at least one of the three content holders is missing from the grid.
    /// </summary>
    private void CreateEmptyElement(int index)
    {
        float scaleForElements = Podesavanja.myAspectRatio == Podesavanja.AspecRatio._1_2 ? 0.8f : 0.95f;
        int indexForHolder = 0;

        if (index == 2)
        {
            indexForHolder = 0;
        }
        else if (index == 4)
        {
            indexForHolder = 1;
        }
        else if (index == 8)
        {
            indexForHolder = 2;
        }


        bool createFirstEmptyHolder = true;
        bool createSecondEmptyHolder = true;
        bool createThirdEmptyHolder = true;
        for (int i = 0; i < puzzleHolder.transform.childCount; i++)
        {
            if (puzzleHolder.transform.GetChild(i).name == "nativeAdContentHolder0")
            {
                createFirstEmptyHolder = false;
            }

            if (puzzleHolder.transform.GetChild(i).name == "nativeAdContentHolder1")
            {
                createSecondEmptyHolder = false;
            }

            if (puzzleHolder.transform.GetChild(i).name == "nativeAdContentHolder2")
            {
                createThirdEmptyHolder = false;
            }
        }

        if (createFirstEmptyHolder || createSecondEmptyHolder || createThirdEmptyHolder)
        {
            GameObject myNativeAdHolder = Instantiate(nativeAdPrefab, Vector3.zero, Quaternion.identity);
            myNativeAdHolder.name = "nativeAdContentHolder" + indexForHolder;
            myNativeAdHolder.transform.SetParent(puzzleHolder.transform);
            myNativeAdHolder.transform.localScale = new Vector3(scaleForElements, scaleForElements, 1);
            myNativeAdHolder.transform.localPosition = new Vector3(myNativeAdHolder.transform.localPosition.x, myNativeAdHolder.transform.localPosition.y, 40);

            GameObject empty = Instantiate(emptyObjectPrefab, Vector3.zero, Quaternion.identity);
            empty.name = "nativeAdEmptyPlaceHolder" + indexForHolder;

            // Renames children 3 to 6 with the holder's suffix, adds the matching SetUpBoxField
            // component and links it to its placeholder, so each of the three ad slots has its own
            // named parts.
            if (index == 2)
            {
                myNativeAdHolder.transform.GetChild(3).gameObject.name = "AdImage0";
                myNativeAdHolder.transform.GetChild(4).gameObject.name = "InstallButton0";
                myNativeAdHolder.AddComponent<SetUpBoxField>();
                myNativeAdHolder.transform.GetChild(5).gameObject.name = "AdHeader0";
                myNativeAdHolder.transform.GetChild(6).gameObject.name = "AdContent0";
                myNativeAdHolder.GetComponent<SetUpBoxField>().emptyGameObject = empty;
            }
            else if (index == 4)
            {
                myNativeAdHolder.transform.GetChild(3).gameObject.name = "AdImage1";
                myNativeAdHolder.transform.GetChild(4).gameObject.name = "InstallButton1";
                myNativeAdHolder.AddComponent<SetUpBoxField1>();
                myNativeAdHolder.transform.GetChild(5).gameObject.name = "AdHeader1";
                myNativeAdHolder.transform.GetChild(6).gameObject.name = "AdContent1";
                myNativeAdHolder.GetComponent<SetUpBoxField1>().emptyGameObject = empty;
            }
            else if (index == 8)
            {
                myNativeAdHolder.transform.GetChild(3).gameObject.name = "AdImage2";
                myNativeAdHolder.transform.GetChild(4).gameObject.name = "InstallButton2";
                myNativeAdHolder.AddComponent<SetUpBoxField2>();
                myNativeAdHolder.transform.GetChild(5).gameObject.name = "AdHeader2";
                myNativeAdHolder.transform.GetChild(6).gameObject.name = "AdContent2";
                myNativeAdHolder.GetComponent<SetUpBoxField2>().emptyGameObject = empty;
            }

            empty.transform.SetParent(puzzleHolder.transform);
            empty.transform.localScale = new Vector3(scaleForElements, scaleForElements, 1);
            empty.transform.localPosition = new Vector3(empty.transform.localPosition.x, empty.transform.localPosition.y, 40);
            // Applies the shared layout after parenting, so the local positions are set relative
            // to the grid.
            SetNativeAdScale(myNativeAdHolder);
        }
    }

    /// <summary>
    /// Lays out every ad holder's parts the same way from Podesavanja values: the offsets of the
    /// child 0 background, the positions of the icons and the install button, the image size, and
    /// the position, size and font of the header and the content.
    /// </summary>
    public void SetNativeAdScale(GameObject nativeAdObject)
    {
        // Set Native ad alls sizes and locations to be same all the time
        Vector2 _newOffSetMin = new Vector2(Podesavanja.left, Podesavanja.bottom);
        Vector2 _newOffSetMax = new Vector2(Podesavanja.right, Podesavanja.top);
        nativeAdObject.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = _newOffSetMin;
        nativeAdObject.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = _newOffSetMax;

        nativeAdObject.transform.GetChild(1).localPosition = new Vector2(Podesavanja.adIconX, Podesavanja.adIconY);
        nativeAdObject.transform.GetChild(2).localPosition = new Vector2(Podesavanja.infoIconX, Podesavanja.infoIconY);
        nativeAdObject.transform.GetChild(4).localPosition = new Vector2(Podesavanja.installButtonX, Podesavanja.installButtonY);
        nativeAdObject.transform.GetChild(3).localPosition = new Vector2(Podesavanja.adImageX, Podesavanja.adImageY);
        nativeAdObject.transform.GetChild(3).GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.adImageSize, Podesavanja.adImageSize);

        nativeAdObject.transform.GetChild(5).GetComponent<RectTransform>().localPosition = new Vector3(Podesavanja.adHeaderX, Podesavanja.adHeaderY, 0);
        nativeAdObject.transform.GetChild(5).GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.adHeaderSizeX, Podesavanja.adHeaderSizeY);
        nativeAdObject.transform.GetChild(5).GetComponent<Text>().fontSize = Podesavanja.fontSizeForHeader;

        nativeAdObject.transform.GetChild(6).GetComponent<RectTransform>().localPosition = new Vector3(Podesavanja.adContentX, Podesavanja.adContentY, 0);
        nativeAdObject.transform.GetChild(6).GetComponent<RectTransform>().sizeDelta = new Vector2(Podesavanja.adContentSizeX, Podesavanja.adContentSizeY);
        nativeAdObject.transform.GetChild(6).GetComponent<Text>().fontSize = Podesavanja.fontSizeForContent;
    }

    /// <summary>
    /// Pairs a sort key with a cell transform for the LINQ sorts. ChildIndex holds either the
    /// picture index or its stored count, depending on which sort builds it.
    /// </summary>
    class ReordeChildrenClass
    {
        private int childIndex = 0;
        private Transform childTransform = null;

        public ReordeChildrenClass(int childIndex, Transform childTransform)
        {
            this.childIndex = childIndex;
            this.childTransform = childTransform;
        }

        public int ChildIndex
        {
            get { return childIndex; }
            set { childIndex = value; }
        }

        public Transform ChildTransform
        {
            get { return childTransform; }
            set { childTransform = value; }
        }
    }

    class PomObjects
    {
        private int occurencesValueFromFlurry = 0;
        private Transform childTransform = null;

        public PomObjects(int occurences, Transform childTransform)
        {
            occurencesValueFromFlurry = occurences;
            this.childTransform = childTransform;
        }

        public int ChildIndex
        {
            get { return occurencesValueFromFlurry; }
            set { occurencesValueFromFlurry = value; }
        }

        public Transform ChildTransform
        {
            get { return childTransform; }
            set { childTransform = value; }
        }
    }
}
