using UnityEngine;

/// <summary>
/// The gallery's hamburger button: opens and closes the settings screen.
/// </summary>
public class HamburgerMenu : MonoBehaviour
{
    public GameObject settingsScreen;
    public GameObject _StartMenuHolderScreen;
    public GalleryScene _galleryScene;

    public void ClickedOnHamburger()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        bool otvori = !settingsScreen.activeSelf;
        settingsScreen.SetActive(otvori);
        _galleryScene.backButton.SetActive(otvori);
    }
}
