/*
 * Caches the active scene name on enable and uses it for two choices: the ScrollRect is touched
 * only in "02. GalleryPage", and in "04. ShareScreen" either answer continues with "NextGame".
 * Both answers play the click sound, log a Firebase event, restore scrolling and deactivate the
 * dialog; only Rate also calls Komunikacija.Rate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// klasa koja upravlja RateDialogom
/// </summary>
public class RateDialog : MonoBehaviour
{
    public ScrollRect _scrollRect;
    /// <summary>
    /// Read by every handler, so it reflects the scene active at the last enable rather than at the
    /// moment of the click.
    /// </summary>
    private string sceneName = string.Empty;
    
    void OnEnable()
    {
        sceneName = SceneManager.GetActiveScene().name;
        EnableScrollRect(false);
    }



    /// <summary>
    /// Klikom na RATE otvara se stranica za rate
    /// </summary>
    public void RateGame()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        EnableScrollRect(true);
        Komunikacija._instance.LogOnFirebase("Rate_I_like");
        Komunikacija._instance.Rate();

        // On the share screen, the next game continues whichever answer is chosen.
        if(sceneName == "04. ShareScreen")
        {
            Komunikacija._instance.ContinueExecution("NextGame");

        }
        gameObject.SetActive(false);
    }
    public void HideDialog()
    {
        Debug.Log("CLOSE BUY DIALOG");
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        Komunikacija._instance.LogOnFirebase("Rate_I_dont_like");
        EnableScrollRect(true);
        if (sceneName == "04. ShareScreen")
        {
            Debug.Log("<color=yellow>POKRENI NEXT</color>");
            Komunikacija._instance.ContinueExecution("NextGame");

        }
        gameObject.SetActive(false);
    }


    /// <summary>
    /// u zavisnosti od vrednosti bool-a zove se ScrollRect da bude enableovan ili disableovan
    /// </summary>
    /// <param name="enableStatus"> logicka vrednost</param>
    private void EnableScrollRect(bool enableStatus)
    {   if(sceneName == "02. GalleryPage")
        {
            if (_scrollRect == null)
            {
                _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
            }
            _scrollRect.enabled = enableStatus;
        }
       
    }

}
