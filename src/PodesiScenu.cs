using UnityEngine;
using UnityEngine.SceneManagement;
using static LoaderSlicica;

/// <summary>
/// Present in every scene: keeps the scene's name and the shared references (sound, the bridge to
/// the activity, the opened picture) that the other scripts reach through instanca.
/// </summary>
public class PodesiScenu : MonoBehaviour
{
    public static PodesiScenu instanca;
    public static string scene = string.Empty;
    public static bool SetPhoneImage = false;
    public static bool nextGamePressed = false;
    static bool muzikaPokrenuta = false;

    public GameObject creditsScreen;
    public AudioScript audioSrc;
    public Texture2D IMG;
    public bool EOpen = false;
    public bool cornersActive = false;
    public bool edgesActive = false;

    // Any value other than "OFF", including unset, counts as on.
    public bool mEffect
    {
        get { return PlayerPrefs.GetString("Sound") != "OFF"; }
    }

    public Komunikacija communication
    {
        get { return Komunikacija._instance; }
    }

    void Awake()
    {
        instanca = this;
        scene = SceneManager.GetActiveScene().name;
        audioSrc = GameObject.Find("AudioHolder").GetComponent<AudioScript>();
        if (scene == "03. GamePage")
        {
            IMG = Loader._selectedPuzzleSprite.texture;
        }
    }

    void Start()
    {
        // Background music is started once; AudioHolder keeps playing across scene loads.
        if (!muzikaPokrenuta)
        {
            muzikaPokrenuta = true;
            audioSrc.PlayBackGroundMusic(true);
        }
    }

    public void KliknutoNaReset()
    {
        SceneManager.LoadScene("03. GamePage");
    }

    // The gallery opens the next picture through GalleryScene.CheckNexImageStatus once it loads.
    public void KliknutoNaNextButton()
    {
        nextGamePressed = true;
        SceneManager.LoadScene("02. GalleryPage");
    }

    // Hands the picture's file to the activity (the loader writes the bundled pictures' files too).
    public void KliknutoNaSetAsWallpaper()
    {
        string putanja = Application.persistentDataPath + Podesavanja.ime_foldera + Podesavanja.ime_foldera_slike + "/pic_" + PlayerPrefs.GetString("NazivSlike", "1") + ".jpg";
        communication.SetAsWallpaperUnity(putanja);
    }
}
