/*
 * Gameplay no-internet panel: its button plays the click sound, calls GoToSettings through
 * PodesiScenu and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoInternetDialogGamePlay : MonoBehaviour
{
    public void HideNoInternetDialog()
    {
        gameObject.SetActive(false);
    }

    public void InternetButtonClicked()
    {
        Debug.Log("KLIKNUTO NA YES");
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PodesiScenu.instanca.communication.GoToSettings();
        HideNoInternetDialog();
    }
}
