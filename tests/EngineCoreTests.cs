// The engine's core (scene loads, DontDestroyOnLoad, Invokes, mouse raycasts), through the game's own code.
using System.Linq;
using Android;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineCoreTests
{
    /// <summary>
    /// Scena reads the active scene's name fresh on every access, so each assert below sees the
    /// scene as it stands after the preceding taps and waits.
    /// </summary>
    static string Scena { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void GalleryGameShareAndBackKeepsThePersistentObjectsAndRebuildsTheRest()
    {
        // The progress bar's 101 steps of WaitForSeconds(0.01) take a frame each: about 3.4 s at 30 frames a second.
        Launch.Fresh();
        Driver.Wait(2);
        Assert.Null(GameObject.Find("ContinueButton"));
        // Two seconds at 30 frames a second is about 60 frames, so about 60 of the 101 steps have
        // run: the bar sits between 50 and 70 and the ContinueButton has not appeared yet.
        Assert.InRange(GameObject.Find("ProgressBar").GetComponent<UnityEngine.UI.Slider>().value, 50, 70);
        // Two more seconds bring the total past the bar's 3.4 s, so the bar has finished and the
        // ContinueButton exists to be tapped.
        Driver.Wait(2);
        Driver.Tap("ContinueButton");
        // These references are taken in the gallery before leaving it; after the round trip, each
        // one shows whether that object was kept or rebuilt.
        GameObject canvas = GameObject.Find("Canvas"), audio = GameObject.Find("AudioHolder"), kamera = GameObject.Find("Main Camera");
        Komunikacija komunikacija = Komunikacija._instance;
        LoaderSlicica prvi = LoaderSlicica.Loader;

        Driver.Tap("slika0");
        Driver.Tap("Pieces16");
        Driver.Wait(0.5f);
        Assert.Equal("03. GamePage", Scena);
        // Unity's overloaded == treats a destroyed object as null, so this proves that the first
        // loader was destroyed along with the gallery scene.
        Assert.True(prvi == null);
        Assert.Same(canvas, GameObject.Find("Canvas"));
        // Taps the hint button until the game page gives way to the next scene, at most 100 times,
        // so a game that never ends cannot loop forever.
        for (int i = 0; i < 100 && Scena == "03. GamePage"; i++)
        {
            Driver.Tap("HintButton");
        }
        Driver.Wait(0.5f);
        Assert.Equal("04. ShareScreen", Scena);
        Driver.Tap("HomeButton");
        Driver.Wait(0.5f);

        Assert.Equal("02. GalleryPage", Scena);
        Assert.Same(canvas, GameObject.Find("Canvas"));
        // Exactly one object named Canvas exists, so reloading the gallery did not add a second
        // canvas next to the kept one.
        Assert.Single(Object.FindObjectsOfType<Canvas>(), c => c.name == "Canvas");
        Assert.Same(komunikacija, Komunikacija._instance);
        Assert.Single(Object.FindObjectsOfType<Komunikacija>());
        Assert.True(audio != null && komunikacija != null);
        LoaderSlicica drugi = GameObject.Find("LoaderSlicica").GetComponent<LoaderSlicica>();
        Assert.Same(drugi, LoaderSlicica.Loader);
        Assert.NotSame(prvi, drugi);
        // The old main camera was destroyed with its scene, so the kept canvas must now point at
        // the new scene's camera.
        Assert.True(kamera == null);
        Assert.Same(Camera.main, canvas.GetComponent<Canvas>().worldCamera);
        Assert.True(GameObject.Find("slika0").transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void MouseClickOnTheWiFiButtonReachesTheActivityAndPollsEachSecond()
    {
        Launch.Fresh();
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        // The button's world position is turned into screen pixels so that the click goes through
        // the mouse raycast path rather than through Driver.Tap.
        Vector3 tacka = Camera.main.WorldToScreenPoint(GameObject.Find("WiFiButton").transform.position);
        // The press and the release fall in separate frames, each followed by Host.Frame, as a
        // real click would.
        Input.SetMouse(tacka, true);
        Host.Frame();
        Input.SetMouse(tacka, false);
        Host.Frame();
        Assert.Single(Activity.Calls, "OpenNetworkSettings(param)");

        // At 0.8 s no one-second poll has run yet. After two more seconds, at 2.8 s in all, the
        // polls at 1 s and 2 s have each logged False once.
        Driver.Wait(0.8f);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("IS ONLINE"));
        Driver.Wait(2);
        Assert.Equal(2, Debug.Lines.Count(l => l == "IS ONLINE: False"));
    }
}
