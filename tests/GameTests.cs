// The game scene and the share screen, through example's scenes.
using System.IO;
using System.Linq;
using Android;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looked up by name on every read, so after a scene reload, a reset or Play Again it gives the
    /// current scene's holder rather than a stale transform.
    /// </summary>
    static Transform Holder { get { return GameObject.Find("PuzzleContentHolder").transform; } }
    /// <summary>
    /// Like Holder, this is resolved afresh on each use, so tests read the Puzzle component of
    /// whichever game scene is loaded at that moment.
    /// </summary>
    static Puzzle Igra { get { return GameObject.Find("empty_LevelControl").GetComponent<Puzzle>(); } }
    static string Scena { get { return SceneManager.GetActiveScene().name; } }

    // Picture 0 from a fresh launch, opened with the start menu's piece count.
    static void OpenGame(bool online = false, string pieces = "16", int? seed = 1)
    {
        // Fresh restores the snapshot of static fields and starts the game on a new data folder,
        // so no state from earlier tests reaches this one.
        Launch.Fresh(online);
        // Five seconds of game time let the launch reach the start menu before Continue is tapped.
        Driver.Wait(5);
        // Online, Continue shows an interstitial first.
        Driver.Tap("ContinueButton");
        Driver.Tap("slika0");
        // The seed is set after the picture is chosen but before the piece count is tapped, so the
        // cut and shuffle that follow are the same on every run; with seed null nothing is seeded
        // and each launch differs.
        if (seed != null) Random.InitState(seed.Value);
        // The button name is built from the count, so the default "16" taps Pieces16 and "36" taps
        // Pieces36.
        Driver.Tap("Pieces" + pieces);
        Driver.Wait(0.5f);
    }

    // Komad<iY * n + iX> belongs in cell (iX, iY) of the board, row 0 at the top.
    static Vector3 Mesto(string komad, int n = 4)
    {
        // Substring(5) drops the five-letter "Komad" prefix, so "Komad13" gives index 13.
        int i = int.Parse(komad.Substring(5));
        Transform tabla = Igra.tabla;
        // c is one cell's width, taken from the board's x scale split into n columns.
        float c = tabla.localScale.x / n;
        // Worked case: with n = 4, a board scaled 8 by 8 and "Komad5", the cell is column 1, row 1
        // and c = 2, so the offset is (1.5·2 − 4, 4 − 1.5·2) = (−1, 1) from the board's position.
        return tabla.position + new Vector3((i % n + 0.5f) * c - tabla.localScale.x / 2, tabla.localScale.y / 2 - (i / n + 0.5f) * c, 0);
    }

    // Hints until the share screen loads.
    static void Finish()
    {
        // Each hint places one piece, so the loop normally ends when the scene changes; the cap of
        // 100 stops it if the share screen never loads.
        for (int i = 0; i < 100 && Scena == "03. GamePage"; i++)
        {
            Driver.Tap("HintButton");
        }
        // Gives the share screen time to finish loading before tests query it.
        Driver.Wait(0.5f);
    }

    static string PicturePath(int n)
    {
        // The path is joined by plain concatenation, so any separators between the parts must come
        // from the Podesavanja fields themselves.
        return Launch.DataDir + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + n + ".jpg";
    }

    [Fact]
    public void PiecesDraggedToTheirPlacesFinishThePuzzle()
    {
        OpenGame();
        // Each of the 16 pieces sits under its own parent, which is the holder's child.
        Assert.Equal(16, Holder.childCount);
        foreach (Transform roditelj in Holder)
        {
            Assert.Equal("PuzzlePieceParent", roditelj.tag);
            Assert.Equal("PuzzlePiece", roditelj.GetChild(0).tag);
            // Assert.Same checks that every piece renders the scene's one picture texture, not a
            // copy of it.
            Assert.Same(PodesiScenu.instanca.IMG, roditelj.GetChild(0).GetComponent<Renderer>().material.mainTexture);
        }
        // In a 4 by 4 board there are 4 corners and 12 border cells, corners included, which is
        // what the two lists hold.
        Assert.Equal(4, Igra.ivica.Count);
        Assert.Equal(12, Igra.saStrane.Count);
        Assert.Equal("slika0", PodesiScenu.instanca.IMG.name);

        // Komad5 belongs in column 1, row 1, so a drop at (4, −4) is away from its cell and the
        // piece must stay under the holder.
        Driver.Drag("Komad5", 4, -4);
        Assert.Same(Holder, GameObject.Find("Komad5").transform.parent.parent);

        // The names are read before any drag because each placed piece leaves the holder, which
        // shrinks and reorders the children.
        string[] imena = Holder.Cast<Transform>().Select(t => t.GetChild(0).name).ToArray();
        Vector3 prvo = Mesto(imena[0]);
        Driver.Drag(imena[0], prvo.x, prvo.y);
        // A snapped piece's parent is taken out of the holder, so the parent's parent is null.
        Assert.Null(GameObject.Find(imena[0]).transform.parent.parent);
        // The position is compared exactly: snapping sets the piece to the cell's centre, not just
        // near it.
        Assert.Equal(prvo, GameObject.Find(imena[0]).transform.position);
        Assert.Equal(15, Holder.childCount);
        foreach (string ime in imena.Skip(1))
        {
            Vector3 m = Mesto(ime);
            Driver.Drag(ime, m.x, m.y);
        }
        // Placing the sixteenth piece ends the game and loads the share screen.
        Assert.Equal("04. ShareScreen", Scena);
        // Activity.Calls records each call the game makes to the Android activity, with its
        // argument.
        Assert.Contains("LogFlurryEventAndroidStudio(Solved puzzle 0)", Activity.Calls);
    }

    [Fact]
    public void HintPreviewAndTheCornerAndEdgeFilters()
    {
        // Seed 2 puts an inner piece first in the holder, so first in FindGameObjectsWithTag.
        OpenGame(seed: 2);
        // The seed-2 premise is checked first; with an edge piece first, the hint check below
        // would not show which piece the hint picks.
        Assert.DoesNotContain(Holder.GetChild(0).GetChild(0).name, Igra.saStrane);

        // Filters work by deactivating the parents of pieces that don't match, so activeSelf must
        // follow list membership.
        Driver.Tap("CornersButton");
        foreach (Transform r in Holder)
        {
            Assert.Equal(Igra.ivica.Contains(r.GetChild(0).name), r.gameObject.activeSelf);
        }
        // Switching to Edges replaces the Corners filter instead of combining with it, and only
        // the Edges button shows its "On" state.
        Driver.Tap("EdgesButton");
        foreach (Transform r in Holder)
        {
            Assert.Equal(Igra.saStrane.Contains(r.GetChild(0).name), r.gameObject.activeSelf);
        }
        Assert.NotNull(GameObject.Find("EdgesButtonOn"));
        Assert.Null(GameObject.Find("CornersButtonOn"));
        // Tapping the active filter again turns it off and every parent is active again.
        Driver.Tap("EdgesButton");
        Assert.All(Holder.Cast<Transform>(), r => Assert.True(r.gameObject.activeSelf));

        // The hint places the holder's first piece, so its name is read before the tap.
        string prvi = Holder.GetChild(0).GetChild(0).name;
        Driver.Tap("HintButton");
        Assert.Equal(15, Holder.childCount);
        Assert.Equal(Mesto(prvi), GameObject.Find(prvi).transform.position);

        Driver.Tap("PreviewButton");
        // The background is looked up while the preview is shown, because GameObject.Find does not
        // return inactive objects once it is hidden.
        GameObject pozadina = GameObject.Find("Pozadina");
        Assert.Same(PodesiScenu.instanca.IMG, pozadina.GetComponent<Renderer>().material.mainTexture);
        Driver.Tap("PreviewButton");
        Assert.False(pozadina.activeSelf);
    }

    [Fact]
    public void SettingsPanelResetBackAndChangeNumberOfPieces()
    {
        OpenGame();
        // One hint first, so that Reset has a placed piece to return and the count goes from 15
        // back to 16.
        Driver.Tap("HintButton");
        Driver.Tap("HamburgerButton");
        Driver.Wait(0.5f);
        // After the half-second slide, an x of 0 means the panel is fully in view.
        Assert.Equal(0, GameObject.Find("SettingsPanel").transform.localPosition.x);
        // GameObject.Find skips inactive objects, so these nulls mean the board controls are
        // hidden while the panel is open.
        Assert.Null(GameObject.Find("HintButton"));
        Assert.Null(GameObject.Find("PuzzleScrollView"));
        Assert.Equal("16", GameObject.Find("NumberOfPiecesText").GetComponent<Text>().text);
        Driver.Tap("SoundButton");
        // The sound choice is kept in PlayerPrefs as a string.
        Assert.Equal("OFF", PlayerPrefs.GetString("Sound"));
        Driver.Tap("RateButton");
        // This launch is offline; the no-internet settings button passes the request to the
        // activity's OpenNetworkSettings.
        Driver.Tap("NoInternetSettingsButton");
        Assert.Contains("OpenNetworkSettings(param)", Activity.Calls);

        Driver.Tap("ResetButton");
        // Reset asks for confirmation; only the Yes button puts all 16 pieces back in the holder.
        Driver.Tap("ResetYesButton");
        Driver.Wait(0.2f);
        Assert.Equal(16, Holder.childCount);

        Driver.Tap("HamburgerButton");
        Driver.Wait(0.5f);
        // The first Back closes only the settings panel; the second one leaves the game for the
        // gallery.
        Driver.Tap("BackButton");
        Driver.Wait(0.5f);
        Assert.Null(GameObject.Find("SettingsPanel"));
        Assert.NotNull(GameObject.Find("HintButton"));
        Driver.Tap("BackButton");
        Driver.Wait(0.5f);
        Assert.Equal("02. GalleryPage", Scena);
        Assert.NotNull(GameObject.Find("slika3"));

        Driver.Tap("slika3");
        Driver.Tap("Pieces36");
        Driver.Wait(0.5f);
        Assert.Equal(36, Holder.childCount);
        Driver.Tap("HamburgerButton");
        // Changing the piece count goes back to the gallery with the same picture still selected.
        Driver.Tap("ChangeNumberOfPiecesButton");
        Driver.Wait(0.5f);
        Assert.Equal("02. GalleryPage", Scena);
        Assert.Equal("slika3", GameObject.Find("PuzzleImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void BannerFollowsUcitanNativeAd5()
    {
        // Online, so the ad messages below change the layout.
        OpenGame(online: true);
        RectTransform scroll = (RectTransform)GameObject.Find("PuzzleScrollView").transform;
        // HostMessage delivers a message to the game as the native side would; each one is
        // followed by a reset so the board is laid out again under the new banner state.
        Driver.HostMessage("UcitanNativeAd5", "imaRegularBanner");
        PodesiScenu.instanca.KliknutoNaReset();
        Driver.Wait(0.2f);
        Assert.Null(GameObject.Find("NativeBanner"));
        // With a regular banner there is no native banner object, but the scroll view is raised
        // 200 units to make room.
        Assert.Equal(200, ((RectTransform)GameObject.Find("PuzzleScrollView").transform).anchoredPosition.y);

        Driver.HostMessage("UcitanNativeAd5", "nema");
        PodesiScenu.instanca.KliknutoNaReset();
        Driver.Wait(0.2f);
        Assert.Null(GameObject.Find("NativeBanner"));
        // With no ad at all the scroll view sits at 0.
        Assert.Equal(0, ((RectTransform)GameObject.Find("PuzzleScrollView").transform).anchoredPosition.y);

        Driver.HostMessage("UcitanNativeAd5", "nemaNativeBanner");
        PodesiScenu.instanca.KliknutoNaReset();
        Driver.Wait(0.2f);
        // Without a native ad the banner shows the game's own promotion, headlined with localized
        // text 33 and with no info button.
        Assert.Equal(LoaderSlicica.Loader.lokalizacija.VratiMiTekst(33), GameObject.Find("BannerHeadline").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("BannerInfoButton"));
        Driver.Tap("BannerCallToAction");
        Assert.Contains("OtvoriNativeAdAndroidStudio(" + Podesavanja.FreeJigsawPuzzlesLink + ")", Activity.Calls);

        Driver.HostMessage("NativeAdType", "INSTALL_AD");
        // The "5_" prefix targets slot 5; the banner shows only the part after it.
        Driver.HostMessage("PodesiAdTitle", "5_Banner title");
        Driver.HostMessage("UcitanNativeAd5", "imaNativeBanner");
        PodesiScenu.instanca.KliknutoNaReset();
        Driver.Wait(0.2f);
        Assert.Equal("Banner title", GameObject.Find("BannerHeadline").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("BannerImage").GetComponent<RawImage>().texture);
        // Showing a native banner logs an impression through the activity.
        Assert.Contains(Activity.Calls, c => c.Contains("nt_banner_gp_imp"));

        // The last message decides: no banner after a native one.
        Driver.HostMessage("UcitanNativeAd5", "nema");
        PodesiScenu.instanca.KliknutoNaReset();
        Driver.Wait(0.2f);
        Assert.Null(GameObject.Find("NativeBanner"));
        Assert.Equal(0, ((RectTransform)GameObject.Find("PuzzleScrollView").transform).anchoredPosition.y);
    }

    [Fact]
    public void FinishedPictureIsSavedWallpaperShareHomeAndPlayAgain()
    {
        OpenGame();
        Finish();
        Assert.Equal("04. ShareScreen", Scena);
        // Driver.Show returns the scene's text dump, which must name slika0 as the photo on the
        // share screen.
        Assert.Contains("GallerySetPhoto [slika0]", Driver.Show());

        Driver.Tap("SetAsWallpaperButton");
        // The finished picture is written to pic_0.jpg in the data folder, and that path is what
        // the wallpaper call receives.
        Assert.Contains("SetImageAsWallpaper(" + PicturePath(0) + ")", Activity.Calls);
        Assert.True(File.Exists(PicturePath(0)));
        Driver.Tap("ShareButton");
        Assert.Contains("ShareImageDefault(" + PicturePath(0) + ")", Activity.Calls);

        // Play Again rebuilds the same puzzle, with all 16 pieces back in the holder.
        Driver.Tap("PlayAgainButton");
        Driver.Wait(0.2f);
        Assert.Equal(16, Holder.childCount);
        Finish();
        Driver.Tap("HomeButton");
        Driver.Wait(0.5f);
        Assert.Equal("02. GalleryPage", Scena);
        // The gallery item's third child is the finished mark.
        Assert.True(GameObject.Find("slika0").transform.GetChild(2).gameObject.activeSelf);

        // Again reuses the same data folder, so the mark must survive the relaunch; slika1, never
        // finished, stays unmarked.
        Launch.Again(Launch.DataDir);
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        Assert.True(GameObject.Find("slika0").transform.GetChild(2).gameObject.activeSelf);
        Assert.False(GameObject.Find("slika1").transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void InterstitialsNativeAdAndNextGameOnline()
    {
        OpenGame(online: true);
        // The "4_" prefix addresses native slot 4, whose text appears on the share screen.
        Driver.HostMessage("PodesiCallToAction", "4_Get it");
        Driver.HostMessage("UcitanNativeAd4", "ima");
        Finish();
        // The share screen's native block shows slot 4's call to action.
        Assert.Equal("Get it", GameObject.Find("InstallText").GetComponent<Text>().text);
        // The Continue interstitial closed over a minute ago.
        Host.SetField(Komunikacija._instance, "timeWhenLastInterstitialWasClosed", System.DateTime.Now.AddMinutes(-1));
        // With the last interstitial closed long enough ago, the wallpaper tap asks for an
        // interstitial first.
        Driver.Tap("SetAsWallpaperButton");
        Driver.Wait(0.2f);
        string[] calls = Activity.Calls.ToArray();
        // The ad request's position in the log is kept so later checks can look only at calls made
        // after it.
        int reklama = System.Array.IndexOf(calls, "Reklame(set_as_wallpaper, SetAsWallpaper, zadnjiEkran)");
        Assert.True(reklama >= 0);
        // The wallpaper call must come after the ad request: it is the step that waits for the ad.
        Assert.Contains("SetImageAsWallpaper(" + PicturePath(0) + ")", calls.Skip(reklama));

        // The last-screen native ad: install resumes the waiting step, as tap to continue does.
        Driver.HostMessage("ShowNative", "zadnjiEkran");
        Assert.NotNull(GameObject.Find("NativeInterstitial"));
        // HideNative closes the interstitial without a tap.
        Driver.HostMessage("HideNative", "");
        Assert.Null(GameObject.Find("NativeInterstitial"));
        Driver.HostMessage("ShowNative", "zadnjiEkran");
        // The wallpaper calls are counted before the install tap, so the check below shows the tap
        // ran the waiting step exactly once.
        int pre = Activity.Calls.Count(c => c.StartsWith("SetImageAsWallpaper"));
        Driver.Tap("InstallButton4");
        Assert.Null(GameObject.Find("NativeInterstitial"));
        Assert.Contains("OtvoriNativeAdAndroidStudio(poz4)", Activity.Calls);
        // Install opens the slot-4 ad and also runs the waiting wallpaper step once.
        Assert.Equal(pre + 1, Activity.Calls.Count(c => c.StartsWith("SetImageAsWallpaper")));
        Driver.HostMessage("ShowNative", "zadnjiEkran");
        Driver.Tap("TapToContinueButton");
        // Tap to continue runs the same step once more and closes the native ad through the
        // activity.
        Assert.Equal(pre + 2, Activity.Calls.Count(c => c.StartsWith("SetImageAsWallpaper")));
        Assert.Contains("CloseNative()", Activity.Calls);

        // First next press: the interstitial closed under 60 s ago is skipped, the next picture opens.
        Driver.Tap("NextGameButton");
        Driver.Wait(0.5f);
        // Still only the one Reklame call since the wallpaper ad, so this Next press asked for no
        // ad.
        Assert.Single(Activity.Calls.Skip(reklama), c => c.StartsWith("Reklame"));
        // NazivSlike keeps the current picture's index as a string.
        Assert.Equal("1", PlayerPrefs.GetString("NazivSlike"));
        Assert.Equal("slika1", GameObject.Find("PuzzleImage").GetComponent<Image>().sprite.name);

        // Second press: the rate dialog first; either answer goes on to the next picture.
        Driver.Tap("Pieces16");
        Driver.Wait(0.5f);
        Finish();
        Driver.Tap("NextGameButton");
        Assert.NotNull(GameObject.Find("RateDialog"));
        // While the rate dialog is up, the picture has not moved on yet.
        Assert.Equal("1", PlayerPrefs.GetString("NazivSlike"));
        Driver.Tap("RateNoButton");
        Driver.Wait(0.5f);
        Assert.Equal("2", PlayerPrefs.GetString("NazivSlike"));
    }

    [Fact]
    public void EachLaunchCutsAndShufflesThePuzzleAnew()
    {
        // With seed null nothing is seeded, so the two launches cut and shuffle independently.
        OpenGame(seed: null);
        string[] prvi = Holder.Cast<Transform>().Select(t => t.GetChild(0).name).ToArray();
        OpenGame(seed: null);
        Assert.NotEqual(prvi, Holder.Cast<Transform>().Select(t => t.GetChild(0).name));
    }

    [Fact]
    public void RateDialogIsShownOnceAndNeverAfterRated()
    {
        OpenGame(online: true);
        foreach (string kljuc in new[] { "Rated", "RatedDialogShown" })
        {
            // Rated is deleted on each pass, so the second pass tests RatedDialogShown alone.
            PlayerPrefs.DeleteKey("Rated");
            PlayerPrefsX.SetBool(kljuc, true);
            // Two rounds per key, because the rate dialog is due on the second Next press, as the
            // test above shows.
            for (int i = 0; i < 2; i++)
            {
                Finish();
                Driver.Tap("NextGameButton");
                Assert.Null(GameObject.Find("RateDialog"));
                Driver.Wait(0.5f);
                Driver.Tap("Pieces16");
                Driver.Wait(0.5f);
            }
        }
    }

    [Fact]
    public void NeighbouringSidesFitAndOuterSidesAreFlat()
    {
        OpenGame(pieces: "36");
        CombineSides[] komadi = new CombineSides[36];
        foreach (Transform r in Holder)
        {
            CombineSides k = r.GetChild(0).GetComponent<CombineSides>();
            // Pieces are stored by the number in their name, so komadi[i] is the piece whose cell
            // is (i % 6, i / 6).
            komadi[int.Parse(k.name.Substring(5))] = k;
        }
        // A 6 by 6 board has 6·4 − 4 = 20 border cells, corners included.
        Assert.Equal(20, Igra.saStrane.Count);
        for (int i = 0; i < 36; i++)
        {
            int x = i % 6, y = i / 6;
            // A side is flat exactly when it lies on the board's outer edge.
            Assert.Equal(y == 0, komadi[i].StrGore == PuzzleData.Strana.ravno);
            Assert.Equal(x == 0, komadi[i].StrLevo == PuzzleData.Strana.ravno);
            Assert.Equal(x == 5, komadi[i].StrDesno == PuzzleData.Strana.ravno);
            Assert.Equal(y == 5, komadi[i].StrDole == PuzzleData.Strana.ravno);
            if (x < 5)
            {
                // Where two pieces meet, the shared sides must hold different values.
                Assert.NotEqual(komadi[i].StrDesno, komadi[i + 1].StrLevo);
            }
            if (y < 5)
            {
                Assert.NotEqual(komadi[i].StrDole, komadi[i + 6].StrGore);
            }

            // The cell's top-left corner (-10, 10) takes the picture's point (x / 6, 1 - y / 6).
            Mesh mesh = komadi[i].GetComponent<MeshFilter>().mesh;
            // If no vertex sits exactly at (−10, 10), IndexOf returns −1 and reading mesh.uv[−1]
            // throws, failing the test.
            int ugao = System.Array.IndexOf(mesh.vertices, new Vector3(-10, 10, 0));
            // Worked case: piece 7 is x 1, y 1, so its corner takes the picture's point (1/6,
            // 5/6).
            Assert.Equal(new Vector2(x / 6f, 1 - y / 6f), mesh.uv[ugao]);
        }
    }

    [Fact]
    public void PieceSnapsOnlyWithinHalfACellAndPlacedPiecesStay()
    {
        OpenGame();
        string prvi = Holder.GetChild(0).GetChild(0).name, drugi = Holder.GetChild(1).GetChild(0).name;
        Vector3 m = Mesto(prvi);
        // A drop 1.2 off on both axes still snaps, while a 1.3 drop on one axis alone does not, so
        // the limit is checked per axis rather than by straight-line distance.
        Driver.Drag(prvi, m.x + 1.2f, m.y - 1.2f);
        Assert.Null(GameObject.Find(prvi).transform.parent.parent);
        Assert.Equal(m, GameObject.Find(prvi).transform.position);

        m = Mesto(drugi);
        Driver.Drag(drugi, m.x + 1.3f, m.y);
        Assert.Same(Holder, GameObject.Find(drugi).transform.parent.parent);
        // A piece that doesn't snap returns to its place under its parent, at local position zero.
        Assert.Equal(Vector3.zero, GameObject.Find(drugi).transform.localPosition);

        // A placed piece ignores later drags: it stays in its cell and the holder keeps 15
        // children.
        Driver.Drag(prvi, 4, -4);
        Assert.Equal(Mesto(prvi), GameObject.Find(prvi).transform.position);
        Assert.Equal(15, Holder.childCount);
    }
}
