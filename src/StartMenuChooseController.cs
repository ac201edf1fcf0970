using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static LoaderSlicica;

/// <summary>
/// The start menu shown before a puzzle: the player picks the number of pieces, and may ask for the
/// choice to be remembered, so later pictures open the game at once.
/// </summary>
public class StartMenuChooseController : MonoBehaviour
{
    public Image slikaPuzzle;
    public GameObject zapamtiOznaka;
    public GalleryScene _galleryScene;
    bool zapamti = false;

    public void InitializeStartmenuScreen()
    {
        gameObject.SetActive(true);
        slikaPuzzle.sprite = Loader._selectedPuzzleSprite;
        zapamti = false;
        zapamtiOznaka.SetActive(false);
        _galleryScene.hamburgerMenuButton.SetActive(false);
        _galleryScene.backButton.SetActive(true);
    }

    public void ClickedOnRemember()
    {
        zapamti = !zapamti;
        zapamtiOznaka.SetActive(zapamti);
    }

    public void ClickedOnNumberOfPieces(string brojKomada)
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PlayerPrefs.SetString("NumberOfPieces", brojKomada);
        if (zapamti)
        {
            PlayerPrefsX.SetBool("SavePreferences", true);
        }
        PlayerPrefs.Save();
        SceneManager.LoadScene("03. GamePage");
    }
}
