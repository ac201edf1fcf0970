// Native ads in the gallery, notifications, localization, host messages and sound.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a new game with Launch.Fresh, drives it with Driver taps, waits and host
/// messages, and then checks scene objects, Podesavanja fields, the recorded Android.Activity.Calls
/// and the logged Debug.Lines.
/// </summary>
public class AdsTests
{
    /// <summary>
    /// Returns the text of each child of the root of Resources/Localization/&lt;jezik&gt;.xml in
    /// document order, so tests can compare screen texts with entries by index; a missing file
    /// makes XDocument.Load throw.
    /// </summary>
    static string[] Xml(string jezik)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", jezik + ".xml");
        return XDocument.Load(path).Root.Elements().Select(e => e.Value).ToArray();
    }

    static string Tekst(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static Texture Ikona(string name) { return GameObject.Find(name).GetComponent<RawImage>().texture; }

    /// <summary>
    /// Passes a method name and its single string argument to the game as a host message; every ad,
    /// price and network setting below arrives this way.
    /// </summary>
    static void Host(string method, string arg) { Driver.HostMessage(method, arg); }

    [Fact]
    public void GalleryAdCellsShowTheAdOrThePromoAndTheNativeInterstitialContinues()
    {
        Launch.Fresh(online: true);
        Driver.Wait(5);
        // The type goes first because the title rule depends on it (see
        // AdTextsAreCutByTheirRules); "Big Ad" stays whole under INSTALL_AD.
        Host("NativeAdType", "INSTALL_AD");
        // The first screen's native interstitial: tap to continue shows the grid.
        Host("PodesiAdTitle", "4_Big Ad");
        // UcitanNativeAd4 "ima" is sent before ShowNative "prviEkran", so the interstitial opens
        // with slot 4's title.
        Host("UcitanNativeAd4", "ima");
        Host("ShowNative", "prviEkran");
        Assert.Equal("Big Ad", Tekst("AdHeader4"));
        // The Image at child index 3 of the header's parent must carry a 1024 x 500 texture.
        Sprite slika = GameObject.Find("AdHeader4").transform.parent.GetChild(3).GetComponent<Image>().sprite;
        Assert.Equal((1024, 500), (slika.texture.width, slika.texture.height));
        // Tapping the header opens slot 4 through the activity as "poz4" and brings up
        // DownloadScreen; TapToContinue must then remove both it and the interstitial and call
        // CloseNative.
        Driver.Tap("AdHeader4");
        Assert.Contains("OtvoriNativeAdAndroidStudio(poz4)", Android.Activity.Calls);
        Assert.NotNull(GameObject.Find("DownloadScreen"));
        Driver.Tap("TapToContinue");
        Assert.Null(GameObject.Find("NativeInterstitial"));
        Assert.Contains("CloseNative()", Android.Activity.Calls);
        Assert.Null(GameObject.Find("DownloadScreen"));

        Host("PodesiAdTitle", "2_Puzzle Quest");
        Host("PodesiAdDecription", "2_Match the pieces");
        Host("PodesiCallToAction", "2_Get it");
        Host("UcitanNativeAd", "nema");
        Host("UcitanNativeAd2", "ima");
        Host("UcitanNativeAd3", "ima");

        // slot 2's ad fills the second cell, with its logo file; the first cell shows the sister-app promo
        Assert.Equal(("Puzzle Quest", "Match the pieces"), (Tekst("AdHeader1"), Tekst("AdContent1")));
        Assert.Equal("Get it", GameObject.Find("InstallButton1").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal((256, 256), (Ikona("AdImage1").width, Ikona("AdImage1").height));
        string[] en = Xml("English");
        // The promo's header and content must equal English entries 33 and 34.
        Assert.Equal((en[33], en[34]), (Tekst("AdHeader0"), Tekst("AdContent0")));
        Assert.Equal("FreeJigsawPuzzlesIcon", Ikona("AdImage0").name);

        // Cells map to slots one up: AdHeader1 opens poz2 and AdHeader2 opens poz3, while cell 0,
        // with no ad in it, opens Podesavanja.FreeJigsawPuzzlesLink.
        Driver.Tap("AdHeader1");
        Driver.Tap("AdHeader2");
        Driver.Tap("AdContent0");
        Assert.Contains("OtvoriNativeAdAndroidStudio(poz2)", Android.Activity.Calls);
        Assert.Contains("OtvoriNativeAdAndroidStudio(poz3)", Android.Activity.Calls);
        Assert.Contains("OtvoriNativeAdAndroidStudio(" + Podesavanja.FreeJigsawPuzzlesLink + ")", Android.Activity.Calls);
    }

    [Fact]
    public void OneTapOpensTheAdOnceAlsoAfterARoundTripAndOnTheInterstitialsSecondShowing()
    {
        Launch.Fresh(online: true);
        Driver.Wait(5);
        Host("UcitanNativeAd4", "ima");
        Host("ShowNative", "prviEkran");
        Driver.Tap("TapToContinue");
        // The interstitial is shown, closed without a tap and shown again, so the tap on AdHeader4
        // comes on its second showing.
        Host("ShowNative", "prviEkran");
        Driver.Tap("AdHeader4");
        Driver.Tap("TapToContinue");
        // Opening slika0 with Pieces16 and then tapping BackButton is the round trip named by the
        // test.
        Driver.Tap("slika0");
        Driver.Tap("Pieces16");
        Driver.Wait(0.5f);
        Driver.Tap("BackButton");
        Driver.Wait(0.5f);
        // Slots 1 to 3 get "ima" only after the return, so their cells are filled on the screen
        // reached through BackButton.
        Host("UcitanNativeAd", "ima");
        Host("UcitanNativeAd2", "ima");
        Host("UcitanNativeAd3", "ima");
        Driver.Tap("InstallButton0");
        Driver.Tap("InstallButton1");
        Driver.Tap("InstallButton2");
        // Each Assert.Single fails if a slot's open call was recorded twice, as a tap handled more
        // than once would record it; InstallButton n opens poz n+1.
        Assert.Single(Android.Activity.Calls, c => c == "OtvoriNativeAdAndroidStudio(poz1)");
        Assert.Single(Android.Activity.Calls, c => c == "OtvoriNativeAdAndroidStudio(poz2)");
        Assert.Single(Android.Activity.Calls, c => c == "OtvoriNativeAdAndroidStudio(poz3)");
        Assert.Single(Android.Activity.Calls, c => c == "OtvoriNativeAdAndroidStudio(poz4)");
    }

    [Fact]
    public void TwoRemindersAreScheduledWithLocalizedTextsAndTheWeekdaysDelay()
    {
        // There are no waits here: the reminders must already be scheduled once Launch.Fresh
        // returns.
        Launch.Fresh();
        string[] en = Xml("English");
        DayOfWeek dan = DateTime.Now.DayOfWeek;
        string[] notif = Android.Activity.Calls.Where(c => c.Contains("Notif(")).ToArray();
        Assert.Equal(new[] { "UnSqueduleNotif(1000)", "UnSqueduleNotif(1001)" }, notif.Take(2));
        // Each schedule call carries a text and a delay, and the text must be one of English
        // entries 47 to 49.
        Match dnevna = Regex.Match(notif[2], @"^SqueduleNotif\(1000, (.*), (\d+)\)$");
        Match subotnja = Regex.Match(notif[3], @"^SqueduleNotif\(1001, (.*), (\d+)\)$");
        int broj = Array.IndexOf(en, dnevna.Groups[1].Value);
        Assert.InRange(broj, 47, 49);
        Assert.InRange(Array.IndexOf(en, subotnja.Groups[1].Value), 47, 49);

        // The expected delays are whole multiples of 86400: Monday 432000 = 5 x 86400, down to
        // Thursday 172800 = 2 x 86400, Friday and Saturday 604800 = 7 x 86400, and Sunday 518400 =
        // 6 x 86400.
        int doSubote = dan == DayOfWeek.Monday ? 432000 : dan == DayOfWeek.Tuesday ? 345600 : dan == DayOfWeek.Wednesday ? 259200
            : dan == DayOfWeek.Thursday ? 172800 : dan == DayOfWeek.Friday || dan == DayOfWeek.Saturday ? 604800 : 518400;
        // The daily reminder's delay is 86400, or 259200 = 3 x 86400 when the test runs on a
        // Friday.
        Assert.Equal(dan == DayOfWeek.Friday ? "259200" : "86400", dnevna.Groups[2].Value);
        Assert.Equal(doSubote.ToString(), subotnja.Groups[2].Value);
        // The logged event name carries the entry index found for the daily text, so entry 48
        // gives notif_48_Prikazana.
        Assert.Contains("LogEventUsingFirebaseAndroidStudio(notif_" + broj + "_Prikazana)", Android.Activity.Calls);
    }

    [Fact]
    public void ArabicChosenByTheHostShowsShapedAfterASceneLoad()
    {
        // A comma-decimal device reads the files' "1.0" scales as 1.
        CultureInfo kultura = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Launch.Fresh();
            Driver.Wait(5);
            Driver.Tap("ContinueButton");
            // The host picks the language after the first screen, yet the Title still shows
            // English entry 0 at scale one right after.
            Host("PodesiJezik", "Arabic");
            Assert.Equal(Xml("English")[0], Tekst("Title"));
            Assert.Equal(Vector3.one, GameObject.Find("Title").transform.localScale);

            Driver.Tap("slika0");
            Driver.Tap("Pieces16");
            Driver.Wait(1);
            Driver.Tap("BackButton");
            Driver.Wait(1);
            string[] ar = Xml("Arabic");
            Assert.Equal(ArabicFixer.Fix(ar[0]), Tekst("Title"));
            // Fix must have changed the raw text, so this proves the Title was shaped and not just
            // copied.
            Assert.NotEqual(ar[0], Tekst("Title"));
            xmlParser lokalizacija = GameObject.Find("Localization").GetComponent<xmlParser>();
            Assert.Equal(ArabicFixer.Fix(ar[51]), lokalizacija.VratiMiTekst(51));
            Assert.Equal(1.0f, lokalizacija.VratiVelicinu(51));
        }
        finally
        {
            // The culture is restored in finally, even when an assertion fails, so later tests on
            // this thread parse numbers as before.
            CultureInfo.CurrentCulture = kultura;
        }
    }

    [Fact]
    public void HostMessagesReachTheirFields()
    {
        Launch.Fresh(online: true);
        Driver.Wait(5);
        Assert.True(Podesavanja.ima_net);
        Host("ReturnPrice", "$2.99");
        // Set_Dim_i carries 100 + i, so Set_Dim_1 gets 101 and Set_Dim_8 gets 108, which matches
        // dimenzija_01 to dimenzija_08 below.
        for (int i = 1; i <= 8; i++)
        {
            Host("Set_Dim_" + i, (100 + i).ToString());
        }
        Host("HasInterstitialAds", "true");
        // within a minute of a closed interstitial the next one is skipped and Continue runs at once
        Host("InterstitialClosed", "");
        Driver.Tap("ContinueButton");
        // The skip is checked both ways: there is no activity call starting with "Reklame(" and no
        // DownloadScreen.
        Assert.DoesNotContain(Android.Activity.Calls, c => c.StartsWith("Reklame("));
        Assert.Null(GameObject.Find("DownloadScreen"));
        Host("Ima_Net", "MOBILE");

        Assert.Equal(("$2.99", true, false), (Podesavanja.puzzlePrice, Komunikacija._instance.hasAds, Podesavanja.ima_net));
        Assert.Equal(new[] { 101, 102, 103, 104, 105, 106, 107, 108 }, new[] { Podesavanja.dimenzija_01, Podesavanja.dimenzija_02,
            Podesavanja.dimenzija_03, Podesavanja.dimenzija_04, Podesavanja.dimenzija_05, Podesavanja.dimenzija_06,
            Podesavanja.dimenzija_07, Podesavanja.dimenzija_08 });
    }

    [Fact]
    public void MusicFollowsEffectAndEffectsPlayOnlyWithSoundOn()
    {
        Launch.Fresh();
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        AudioSource zvuk = GameObject.Find("AudioHolder").GetComponent<AudioSource>();
        Assert.True(zvuk.isPlaying);
        Driver.Tap("HamburgerButton");
        Assert.Equal("klik", zvuk.lastOneShot.name);
        // Tapping SoundButton and then MusicButton stops the music and stores "OFF" under both
        // Sound and Effect.
        Driver.Tap("SoundButton");
        Driver.Tap("MusicButton");
        Assert.False(zvuk.isPlaying);
        Assert.Equal(("OFF", "OFF"), (PlayerPrefs.GetString("Sound"), PlayerPrefs.GetString("Effect")));

        // Launch.Again reuses Launch.DataDir, so the prefs file, written on every change, carries
        // both settings into the new run.
        Launch.Again(Launch.DataDir);
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        zvuk = GameObject.Find("AudioHolder").GetComponent<AudioSource>();
        Assert.False(zvuk.isPlaying);
        Driver.Tap("HamburgerButton");
        // With effects off the hamburger tap plays nothing; this is the new run's AudioSource, so
        // lastOneShot is still null.
        Assert.Null(zvuk.lastOneShot);
        Driver.Tap("MusicButton");
        Assert.True(zvuk.isPlaying);
        Driver.Tap("SoundButton");
        Assert.Equal("klik", zvuk.lastOneShot.name);
    }

    [Fact]
    public void AdTextsAreCutByTheirRules()
    {
        Launch.Fresh();
        string t30 = "abcdefghijklmnopqrstuvwxyzABCD";
        // naslov sets the ad type, sends the text to slot 3 and returns adtitle3, so each line
        // below checks one type's rule.
        Func<string, string, string> naslov = (tip, tekst) =>
        {
            Host("NativeAdType", tip);
            Host("PodesiAdTitle", "3_" + tekst);
            return nativeAdManager.adtitle3;
        };
        // INSTALL_AD keeps up to 24 characters; 25 become the first 22 plus "...", which is 25
        // characters again.
        Assert.Equal("abcdefghijklmnopqrstuv...", naslov("INSTALL_AD", t30.Substring(0, 25)));
        Assert.Equal(t30.Substring(0, 24), naslov("INSTALL_AD", t30.Substring(0, 24)));
        // CONTENT_AD keeps up to 29 characters and turns 30 into the first 27 plus "..."; NO_AD
        // clears the title and VIDEO_AD keeps all 60.
        Assert.Equal(t30.Substring(0, 27) + "...", naslov("CONTENT_AD", t30));
        Assert.Equal(t30.Substring(0, 29), naslov("CONTENT_AD", t30.Substring(0, 29)));
        Assert.Equal("", naslov("NO_AD", "Anything"));
        Assert.Equal(t30 + t30, naslov("VIDEO_AD", t30 + t30));
        // the text ends at its first underscore; the number picks the slot
        Host("PodesiAdTitle", "5_Snake_case title");
        Assert.Equal("Snake", nativeAdManager.adtitle5);

        string nl = Environment.NewLine;
        Host("PodesiAdDecription", "1_Short and sweet");
        Assert.Equal("Short and sweet", nativeAdManager.adDescription);
        // The 49-character text breaks after the 34-character "The quick brown fox jumps over the"
        // and still gets "..." although no word is dropped.
        Host("PodesiAdDecription", "1_The quick brown fox jumps over the lazy dog again");
        Assert.Equal("The quick brown fox jumps over the" + nl + "lazy dog again...", nativeAdManager.adDescription);
        // The longer text keeps a 34-character first line and is cut after "made for ", space
        // included, before the "...".
        Host("PodesiAdDecription", "1_Build every picture piece by piece and relax with thousands of puzzles made for long evenings at home");
        Assert.Equal("Build every picture piece by piece" + nl + "and relax with thousands of puzzles made for ...", nativeAdManager.adDescription);

        Host("PodesiCallToAction", "2_Install the app");
        // "Install the app" (15 characters) becomes the first 12 plus "...", while the
        // 14-character "Install it now" stays as it is.
        Assert.Equal("Install the ...", nativeAdManager.adCalltoAction2);
        Host("PodesiCallToAction", "2_Install it now");
        Assert.Equal("Install it now", nativeAdManager.adCalltoAction2);
        Host("PodesiAdChoiceUrl", "4_https://adchoices.example/x");
        Assert.Equal("https://adchoices.example/x", nativeAdManager.adAdChoiceUrl4);
    }

    [Fact]
    public void MalformedHostArgumentsFailAsTheCodeSaysAndKeepTheOldValue()
    {
        Launch.Fresh();
        Host("Set_Dim_5", "640");
        // "6x4" fails to parse and logs a FormatException, and dimenzija_05 keeps 640.
        Host("Set_Dim_5", "6x4");
        Assert.Equal(640, Podesavanja.dimenzija_05);

        Host("NativeAdType", "INSTALL_AD");
        Host("PodesiAdTitle", "1_Kept");
        // A title with no underscore logs the one IndexOutOfRangeException and leaves slot 1's
        // adtitle at "Kept".
        Host("PodesiAdTitle", "no underscore");
        Assert.Equal("Kept", nativeAdManager.adtitle);
        // "one" is not a number, so this logs the second FormatException and slot 1's
        // adCalltoAction keeps "Install now".
        Host("PodesiCallToAction", "one_Go");
        Assert.Equal("Install now", nativeAdManager.adCalltoAction);

        Assert.Single(Debug.Lines, l => l.Contains("IndexOutOfRangeException"));
        // The counts are exact, so any other exception of these kinds logged since the launch
        // would fail the test.
        Assert.Equal(2, Debug.Lines.Count(l => l.Contains("FormatException")));
    }

    [Fact]
    public void TheDailyReminderNeverRepeatsTheTextBeforeIt()
    {
        Launch.Fresh();
        NotificationController notifikacije = GameObject.Find("NotificationController").GetComponent<NotificationController>();
        for (int i = 0; i < 15; i++)
        {
            // Fifteen calls on top of the one made at launch give the 16 daily schedule calls
            // counted below.
            notifikacije.ScheduleAllNotifs();
        }
        string[] dnevne = Android.Activity.Calls.Where(c => c.StartsWith("SqueduleNotif(1000, ")).ToArray();
        Assert.Equal(16, dnevne.Length);
        if (DateTime.Now.DayOfWeek != DayOfWeek.Friday)
        {
            for (int i = 1; i < dnevne.Length; i++)
            {
                // Whole call strings are compared, and the delay is the same on each call here, so
                // repeating the previous text would make two neighbours equal.
                Assert.NotEqual(dnevne[i - 1], dnevne[i]);
            }
        }
    }
}
