// The gallery, through the example's scene and Driver.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GalleryTests
{
    // A catalog server in a temp folder reached by file:// URLs: the six bundled pictures, then
    // downloadable ones with blank thumbnails (s512/) and pictures, and a solved-puzzle report.
    static string Server(int pictures, int version, string dir = null)
    {
        // Without dir, a fresh temp folder is made. With dir, the same folder is rewritten in
        // place, which is how a test publishes a newer catalog to a launch that already ran.
        dir = dir ?? Directory.CreateTempSubdirectory("jigsaw-catalog").FullName;
        string url = new Uri(dir).AbsoluteUri;
        Directory.CreateDirectory(dir + "/s512");
        Directory.CreateDirectory(dir + "/pics");
        // One blank 512x512 thumbnail and one blank 1024x1024 picture are encoded once and written
        // for every downloadable index.
        byte[] thumb = new Texture2D(512, 512).EncodeToPNG(), pic = new Texture2D(1024, 1024).EncodeToPNG();
        // The first array element holds only the version, as a string, for example
        // [{"jsonVerzija":"1"}. Each picture's object follows after it.
        StringBuilder json = new StringBuilder("[{\"jsonVerzija\":\"" + version + "\"}");
        for (int i = 0; i < pictures; i++)
        {
            // Indexes 0 to 5 reuse the bundled pictures' URLs from Podesavanja, so files are
            // written only for index 6 and up.
            string small = i < 6 ? Podesavanja.urlMaleSlikeArray[i] : url + "/s256/slika" + i + ".png";
            string large = i < 6 ? Podesavanja.urlVelikeSlikeArray[i] : url + "/pics/slika" + i + ".png";
            if (i >= 6)
            {
                File.WriteAllBytes(dir + "/s512/slika" + i + ".png", thumb);
                File.WriteAllBytes(dir + "/pics/slika" + i + ".png", pic);
            }
            // Every credit field carries the picture's index, so tests can search for blocks such
            // as "Picture 7" and "Author 7".
            json.Append(",{\"urlMaleSlike\":\"" + small + "\",\"urlVelikeSlikeZaPrikaz\":\"" + large + "\",\"imeAutora\":\"Author " + i
                + "\",\"imeSlike\":\"Picture " + i + "\",\"linkDoAutora\":\"https://photos.example/a" + i + "\",\"licenca\":\"Licence " + i + "\"}");
        }
        File.WriteAllText(dir + "/slike.json", json + "]");
        // The report's rows are keyed by event name: "Solved puzzle 7" gives 12 and "Solved puzzle
        // 2" gives 30, while "Opened settings" is not a solve event.
        File.WriteAllText(dir + "/flurry.json", "{\"rows\":[{\"event|name\":\"Solved puzzle 7\",\"occurrences\":\"12\"},"
            + "{\"event|name\":\"Opened settings\",\"occurrences\":\"99\"},{\"event|name\":\"Solved puzzle 2\",\"occurrences\":\"30\"}]}");
        return dir;
    }

    // An online launch against that server; dataDir null is a first launch.
    static void Online(string server, string dataDir = null)
    {
        Launch.Fresh(true, dataDir, new Uri(server).AbsoluteUri);
        // Five seconds covers the 3.4 s progress bar plus the catalog work.
        Driver.Wait(5);
    }

    static void OfflineAndContinue()
    {
        Launch.Fresh();
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
    }

    // The grid's active cells, in order.
    static string[] Grid()
    {
        // The cells come in the holder's child order, which is the order in which the grid is
        // shown.
        Transform holder = LoaderSlicica.Loader.puzzleHolder.transform;
        return Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    /// <summary>
    /// GameObject.Find returns only active objects, so Shown means the object exists and is active.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }
    static bool Scrolls() { return GameObject.Find("ScrollView").GetComponent<ScrollRect>().enabled; }
    /// <summary>
    /// The prefix for a cached thumbnail. A test appends the picture index and ".jpg".
    /// </summary>
    static string Thumbs() { return Launch.DataDir + "/JigsawPuzzle/Thumbs/thumb_"; }

    [Fact]
    public void OfflineFirstLaunchShowsTheBundledPicturesAndTheNoInternetCard()
    {
        Launch.Fresh();
        Driver.Wait(5);
        Assert.Equal(100, LoaderSlicica.Loader.progressBar.value);
        // Offline, the six bundled pictures are followed by the no-internet card and three empty
        // cells.
        Assert.Equal(new[] { "slika0", "slika1", "slika2", "slika3", "slika4", "slika5", "NoInternetHolder",
            "emptyNoInternetHolderElement1", "emptyNoInternetHolderElement2", "emptyNoInternetHolderElement3" }, Grid());
        Assert.Equal(new[] { "No internet connection", "Connect to get new pictures.", "WI-FI SETTINGS" },
            new[] { Text("NoInternetHeader"), Text("NoInternetBody"), Text("WiFiButtonText") });
        Assert.True(File.Exists(Launch.DataDir + "/JigsawPuzzle/Licence/default_share_image.jpg"));
        // The header stays hidden until ContinueButton is tapped.
        Assert.False(Shown("Header"));

        Driver.Tap("ContinueButton");
        Assert.True(Shown("Header") && Shown("HamburgerButton") && Shown("slika5"));
        Assert.False(Shown("DownloadScreen"));
    }

    [Fact]
    public void OnlineLaunchCachesTheThumbnailsWithEachPicturesOwnCreditAndLoadsThemFromTheCacheNextTime()
    {
        // Ten pictures at version 1: the six bundled ones plus the downloadable pictures 6 to 9.
        string server = Server(10, 1);
        Online(server);
        Assert.All(Enumerable.Range(6, 4), i => Assert.True(File.Exists(Thumbs() + i + ".jpg")));
        Driver.Tap("ContinueButton");
        string[] grid = Grid();
        // Ad cells sit at grid positions 2-3, 6-7 and 12-13, and each content holder is followed
        // by its empty placeholder.
        Assert.Equal(new[] { "nativeAdContentHolder0", "nativeAdEmptyPlaceHolder0", "nativeAdContentHolder1", "nativeAdEmptyPlaceHolder1",
            "nativeAdContentHolder2", "nativeAdEmptyPlaceHolder2" }, new[] { grid[2], grid[3], grid[6], grid[7], grid[12], grid[13] });

        Driver.Tap("HamburgerButton");
        Driver.Tap("CreditsButton");
        string credits = Text("CreditsText");
        Assert.StartsWith(Podesavanja.musicCredits, credits);
        // After the music credits, each downloaded picture adds a block of its name, author, link
        // and licence, each on its own line.
        Assert.All(Enumerable.Range(6, 4), i => Assert.Contains("\nPicture " + i + "\nAuthor " + i + "\nhttps://photos.example/a" + i + "\nLicence " + i, credits));

        string dir = Launch.DataDir;
        // With s512 gone from the server, the second launch can show the thumbnails only from its
        // own cache.
        Directory.Delete(server + "/s512", true);
        Online(server, dir);
        Assert.Contains("1 === NEMA UPDATE I IMA SVE SKINUTE SLIKE", Debug.Lines);
        // The names are sorted by their numeric suffix so that slika10 and up would not sort
        // before slika2. All ten pictures must be present.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => "slika" + i), Grid().Where(n => n.StartsWith("slika")).OrderBy(n => int.Parse(n.Substring(5))));
    }

    [Fact]
    public void SolvedCountsAreStoredOnceAndOrderTheGridHighestFirst()
    {
        string server = Server(10, 1);
        Online(server);
        Driver.Tap("ContinueButton");
        // The report gives picture 2 a count of 30 and picture 7 a count of 12. A picture with no
        // count gets no key, so reading it returns the default of -1.
        Assert.Equal((30, 12, -1), (PlayerPrefs.GetInt("PuzzleSort_2", -1), PlayerPrefs.GetInt("PuzzleSort_7", -1), PlayerPrefs.GetInt("PuzzleSort_0", -1)));
        // The highest count comes first: slika2 (30), then slika7 (12), then the unsolved pictures
        // in index order 0, 1, 3.
        Assert.Equal(new[] { "slika2", "slika7", "slika0", "slika1", "slika3" }, Grid().Where(n => n.StartsWith("slika")).Take(5));

        // Without the report, the next launch must log no red error and must keep the stored
        // counts, so slika2 still leads the grid.
        File.Delete(server + "/flurry.json");
        Online(server, Launch.DataDir);
        Assert.DoesNotContain("<color=red>Cvrc</color>", Debug.Lines);
        Assert.Equal("slika2", Grid()[0]);
    }

    [Fact]
    public void APictureOpensTheStartMenuAndARememberedChoiceOpensTheGame()
    {
        OfflineAndContinue();
        Driver.Tap("slika3");
        // The chosen picture is stored as its index in string form, here "3".
        Assert.Equal("3", PlayerPrefs.GetString("NazivSlike"));
        Assert.Equal("slika3", GameObject.Find("PuzzleImage").GetComponent<Image>().sprite.name);
        Driver.Tap("RememberButton");
        Driver.Tap("Pieces36");
        // RememberButton before Pieces36 stores 36 pieces and turns SavePreferences on before the
        // game opens.
        Assert.Equal(("03. GamePage", "36", true), (SceneManager.GetActiveScene().name, PlayerPrefs.GetString("NumberOfPieces"), PlayerPrefsX.GetBool("SavePreferences")));

        Driver.Tap("BackButton");
        // With the choice remembered, tapping another picture skips the start menu and opens the
        // game straight away with NazivSlike "1".
        Driver.Tap("slika1");
        Assert.Equal("03. GamePage", SceneManager.GetActiveScene().name);
        Assert.Equal("1", PlayerPrefs.GetString("NazivSlike"));
    }

    [Fact]
    public void APictureNotDownloadedIsFetchedOnlineAndAsksForTheInternetOffline()
    {
        Online(Server(10, 1));
        Driver.Tap("ContinueButton");
        Driver.Tap("slika6");
        // Online, tapping a picture that has not been downloaded first fetches its large picture
        // to Slike/pic_6.jpg and then opens the start menu.
        Assert.True(File.Exists(Launch.DataDir + "/JigsawPuzzle/Slike/pic_6.jpg"));
        Assert.True(Shown("StartMenuScreen"));
        Driver.Tap("BackButton");

        // With the host reporting NEMA, picture 7 cannot be fetched, so the InternetDialog
        // appears. Picture 6 is already on disk, so it still opens.
        Driver.HostMessage("Ima_Net", "NEMA");
        Driver.Tap("slika7");
        Assert.True(Shown("InternetDialog"));
        Assert.False(Shown("StartMenuScreen"));
        Driver.Tap("InternetNoButton");
        Driver.Tap("slika6");
        Assert.True(Shown("StartMenuScreen"));
    }

    [Fact]
    public void WiFiCardOpensTheSettingsAndTheCatalogDownloadsOnceTheHostIsOnline()
    {
        // The catalog is reachable, but the launch is given NEMA, so only the bundled pictures
        // show until the host sends WIFI.
        Launch.Fresh(true, null, new Uri(Server(10, 1)).AbsoluteUri, "NEMA");
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        Driver.Tap("WiFiButton");
        Assert.Contains("OpenNetworkSettings(param)", Android.Activity.Calls);
        Driver.Wait(2);
        // Two seconds after the settings open, nothing has been downloaded: opening the settings
        // alone does not fetch the catalog.
        Assert.False(Shown("slika6"));

        Driver.HostMessage("Ima_Net", "WIFI");
        Driver.Wait(3);
        Assert.All(Enumerable.Range(6, 4), i => Assert.True(Shown("slika" + i)));
        Assert.False(Shown("NoInternetHolder"));

        // A catalog request that failed once is asked again when the host reports WIFI.
        string server = Directory.CreateTempSubdirectory("jigsaw-catalog").FullName;
        Online(server);
        Server(10, 1, server);
        Driver.HostMessage("Ima_Net", "WIFI");
        Driver.Wait(3);
        Assert.All(Enumerable.Range(6, 4), i => Assert.True(Shown("slika" + i)));
    }

    [Fact]
    public void SettingsMenuSavesTheTogglesReachesTheActivityAndShowsTheCredits()
    {
        OfflineAndContinue();
        Driver.Tap("HamburgerButton");
        Assert.True(Shown("SettingsPanel"));
        Assert.False(Shown("PreviewButton") || Shown("ChangePiecesButton"));
        Driver.Tap("SoundButton");
        Driver.Tap("MusicButton");
        // After both taps, both preferences read "OFF" and the music stops. Tapping MusicButton
        // again restarts the AudioHolder's source.
        Assert.Equal(("OFF", "OFF"), (PlayerPrefs.GetString("Sound"), PlayerPrefs.GetString("Effect")));
        Assert.False(GameObject.Find("AudioHolder").GetComponent<AudioSource>().isPlaying);
        Driver.Tap("MusicButton");
        Assert.True(GameObject.Find("AudioHolder").GetComponent<AudioSource>().isPlaying);

        Driver.Tap("PrivacyButton");
        // Rate while offline opens the InternetDialog, which Escape closes before the next taps.
        Driver.Tap("RateButton");
        Assert.True(Shown("InternetDialog"));
        Driver.Key("Escape");
        Driver.Tap("ShareButton");
        Driver.Tap("MoreAppsButton");
        Assert.Contains("https://app-site.example/privacy-policy/", Application.OpenedUrls);
        Assert.Contains("ShareAppDefault()", Android.Activity.Calls);
        Assert.Contains("MoreAppsAndroidStudio()", Android.Activity.Calls);

        // Stored credits of 18000 characters are split after the first 15000: the a's follow the
        // music credits in CreditsText, and the 3000 b's go to CreditsText2.
        PlayerPrefs.SetString("creditsText", new string('a', 15000) + new string('b', 3000));
        Driver.Tap("CreditsButton");
        Assert.Equal(Podesavanja.musicCredits + new string('a', 15000), Text("CreditsText"));
        Assert.Equal(new string('b', 3000), Text("CreditsText2"));
        Driver.Tap("BackButton");
        // Back closes the credits and the settings panel together and hides itself.
        Assert.False(Shown("CreditsScreen") || Shown("SettingsPanel") || Shown("BackButton"));
        Assert.True(Shown("HamburgerButton"));
    }

    [Fact]
    public void RateInSettingsOnlineIsSavedAndOpensTheStore()
    {
        Online(Server(10, 1));
        Driver.Tap("ContinueButton");
        Driver.Tap("HamburgerButton");
        Driver.Tap("RateButton");
        // Rating online is stored in Rated, and the Rate button then hides.
        Assert.True(PlayerPrefsX.GetBool("Rated"));
        Assert.False(Shown("RateButton"));
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.app", Application.OpenedUrls);
    }

    [Fact]
    public void QuitBuyAndInternetDialogsCloseAndGiveTheScrollBack()
    {
        OfflineAndContinue();
        Driver.Key("Escape");
        Assert.True(Shown("QuitDialog"));
        // While any of these dialogs is open, the scroll view is disabled. Each close must enable
        // it again.
        Assert.False(Scrolls());
        Driver.Tap("QuitNoButton");
        Assert.True(Scrolls() && !Shown("QuitDialog"));

        // The price sent by the host in ReturnPrice is the one the buy dialog shows.
        Driver.HostMessage("ReturnPrice", "$2.99");
        // ClickOn is called directly on the gallery scene object rather than through a tap.
        LoaderSlicica.Loader._galleryScene.ClickOn("Locked6");
        Assert.Equal("$2.99", Text("Price"));
        Assert.False(Scrolls());
        Driver.Tap("BuyRestoreButton");
        Assert.True(Scrolls() && !Shown("BuyDialog"));
        LoaderSlicica.Loader._galleryScene.ClickOn("Locked7");
        // Escape closes an open buy dialog without opening the quit dialog.
        Driver.Key("Escape");
        Assert.True(Scrolls() && !Shown("BuyDialog") && !Shown("QuitDialog"));

        Driver.Tap("HamburgerButton");
        Driver.Tap("RateButton");
        Driver.Tap("InternetYesButton");
        Assert.Contains("OpenNetworkSettings(param)", Android.Activity.Calls);
        Assert.True(Scrolls() && !Shown("InternetDialog"));

        Driver.Key("Escape");
        Driver.Key("Escape");
        // Quitting calls Application.Quit and stores ShowContinueButton as true.
        Driver.Tap("QuitYesButton");
        Assert.True(Application.QuitCalled);
        Assert.True(PlayerPrefsX.GetBool("ShowContinueButton"));
    }

    [Fact]
    public void RateDialogOnTheThirdSessionLogsEitherAnswerAndCloses()
    {
        Online(Server(10, 1));
        Driver.HostMessage("UcitanNativeAd4", "ima");
        foreach (string answer in new[] { "RateNoButton", "RateYesButton" })
        {
            // Each round sets Session to 2 and clears the shown flag both in prefs and in
            // Podesavanja, so the rate dialog can appear again after TapToContinue.
            PlayerPrefs.SetInt("Session", 2);
            PlayerPrefs.DeleteKey("RatedDialogShown");
            Podesavanja.rateDialogShown = false;
            Driver.HostMessage("ShowNative", "prviEkran");
            Driver.Tap("TapToContinue");
            Assert.True(Shown("RateDialog"));
            Assert.False(Scrolls());
            Driver.Tap(answer);
            Assert.True(Scrolls() && !Shown("RateDialog"));
        }
        // Each answer logs its own Firebase event through the activity.
        Assert.Contains("LogEventUsingFirebaseAndroidStudio(Rate_I_dont_like)", Android.Activity.Calls);
        Assert.Contains("LogEventUsingFirebaseAndroidStudio(Rate_I_like)", Android.Activity.Calls);
    }

    [Fact]
    public void FirstTimeInternetScreenPollsTryAgainShowsTheLoaderForThreeSeconds()
    {
        OfflineAndContinue();
        // The catalog link points at a ready server, so the WIFI message below can succeed.
        Podesavanja.linkZaJson = new Uri(Server(10, 1)).AbsoluteUri + "/slike.json";
        // The screen is the canvas's first child, and it is switched on by hand here.
        GameObject screen = GameObject.Find("FirstTimeInternetCanvas").transform.GetChild(0).gameObject;
        screen.SetActive(true);
        Driver.Tap("FirstTimeText");
        // Tapping the text swaps it and the connect button for the loader and the trying-again
        // text. After three seconds they swap back.
        Assert.True(Shown("FirstTimeLoader") && Shown("TryingAgainText") && !Shown("FirstTimeText") && !Shown("ConnectButton"));
        Driver.Wait(3);
        Assert.True(Shown("FirstTimeText") && Shown("ConnectButton") && !Shown("FirstTimeLoader") && !Shown("TryingAgainText"));

        Driver.HostMessage("Ima_Net", "WIFI");
        Driver.Wait(1);
        // Within a second of the WIFI message, the screen closes itself.
        Assert.False(screen.activeSelf);
    }

    [Fact]
    public void UnlockAllFromTheHostHidesEveryLockAndFalseChangesNothing()
    {
        Launch.Fresh();
        Driver.Wait(5);
        // Counts the Lock objects that are active in the hierarchy, meaning visible: six, one per
        // bundled picture.
        Func<int> locks = () => GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Lock" && t.gameObject.activeInHierarchy);
        Assert.Equal(6, locks());
        // "false" changes neither the locks nor GamePurchased. "true" hides all six locks and
        // stores GamePurchased.
        Driver.HostMessage("UnlockAllPuzzles", "false");
        Assert.Equal(6, locks());
        Assert.False(PlayerPrefsX.GetBool("GamePurchased"));
        Driver.HostMessage("UnlockAllPuzzles", "true");
        Assert.Equal(0, locks());
        Assert.True(PlayerPrefsX.GetBool("GamePurchased"));
    }

    // Rules the gallery rests on.

    [Fact]
    public void ACatalogWithAHigherVersionAddsOnlyItsNewPicturesWithTheirCredits()
    {
        string server = Server(10, 1);
        Online(server);
        // A picture opened before the update is not taken for a new one.
        Driver.Tap("ContinueButton");
        // Opening slika6 downloads its picture before the update, and the update must not count it
        // as a new picture.
        Driver.Tap("slika6");
        string dir = Launch.DataDir;
        // The same folder is rewritten with twelve pictures at version 2.
        Server(12, 2, server);
        Online(server, dir);
        Assert.Contains("4 === IMA UPDATE I IMA SVE SKINUTE SLIKE", Debug.Lines);
        Assert.True(File.Exists(Thumbs() + "10.jpg") && File.Exists(Thumbs() + "11.jpg"));
        Assert.Equal(12, LoaderSlicica.listOfPuzzles.Count);
        string credits = PlayerPrefs.GetString("creditsText");
        // The credits of picture 6, already there before the update, and of the new pictures 10
        // and 11 each appear exactly once.
        Assert.All(new[] { 6, 10, 11 }, i => Assert.Single(Regex.Matches(credits, "\nPicture " + i + "\nAuthor " + i + "\n")));

        // A third launch with an unchanged version must throw nothing and still show all twelve
        // pictures.
        Online(server, dir);
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
        Assert.Equal(12, Grid().Count(n => n.StartsWith("slika")));
    }

    [Fact]
    public void AFirstCatalogLargerThanTheBuildsCountIsDownloadedWhole()
    {
        Online(Server(12, 1));
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
        Assert.True(File.Exists(Thumbs() + "10.jpg") && File.Exists(Thumbs() + "11.jpg"));
        Assert.Equal(12, Grid().Count(n => n.StartsWith("slika")));

        // So is a larger update after a first launch that missed a thumbnail, each credit once.
        string server = Server(10, 1);
        // The first launch misses slika9's thumbnail. The version 2 update must fetch it along
        // with pictures 10 and 11 and add each credit only once.
        File.Delete(server + "/s512/slika9.png");
        Online(server);
        Server(12, 2, server);
        Online(server, Launch.DataDir);
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
        Assert.Equal(12, Grid().Count(n => n.StartsWith("slika")));
        Assert.All(new[] { 8, 9, 11 }, i => Assert.Single(Regex.Matches(PlayerPrefs.GetString("creditsText"), "\nPicture " + i + "\n")));
    }

    [Fact]
    public void BackFromTheGameOpensTheNextPictureOrTheSamePictureForOtherPieces()
    {
        OfflineAndContinue();
        Driver.Tap("slika2");
        Driver.Tap("Pieces16");
        // NextGame moves from picture 2 to picture 3 and opens its start menu without the download
        // screen.
        Driver.HostMessage("ContinueExecution", "NextGame");
        Assert.Equal("3", PlayerPrefs.GetString("NazivSlike"));
        Assert.Equal("slika3", GameObject.Find("PuzzleImage").GetComponent<Image>().sprite.name);
        Assert.False(Shown("DownloadScreen"));

        Driver.Tap("Pieces16");
        Driver.Tap("HamburgerButton");
        Driver.Wait(1);
        // Changing the number of pieces from the game returns to the gallery with the same picture
        // in the start menu.
        Driver.Tap("ChangeNumberOfPiecesButton");
        Driver.Wait(0.1f);
        Assert.Equal("02. GalleryPage", SceneManager.GetActiveScene().name);
        Assert.Equal("slika3", GameObject.Find("PuzzleImage").GetComponent<Image>().sprite.name);
    }
}
