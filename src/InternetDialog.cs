/*
 * Keeps one persistent instance that shows or hides the first child of InternetDialogCanvas as a
 * "no internet" panel and blocks gallery scrolling while the panel is up. The ScrollRect is found
 * lazily at Canvas, child 0, child 1, and each handler looks it up again when the reference is
 * null. Yes and No both restore scrolling, play the click sound through PodesiScenu and then hide
 * the panel; Yes also calls GoToSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternetDialog : MonoBehaviour
{
    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its own GameObject in
    /// Awake.
    /// </summary>
    public static InternetDialog _instance;
    public ScrollRect _scrollRect;

    public bool noInternetVisible;


    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnEnable()
    {
        // Scrolling is disabled whenever this component is enabled and only comes back through
        // Hide or the two buttons.
        if (_scrollRect == null)
        {
            _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        }
        _scrollRect.enabled = false;
    }

    public void ShowNoInternetDialog()
    {
        // GameObject.Find only returns active objects, so the InternetDialogCanvas root must stay
        // active; only its first child is toggled.
        GameObject.Find("InternetDialogCanvas").transform.GetChild(0).gameObject.SetActive(true);
        noInternetVisible = true;
    }

    public void HideNoInternetDialog()
    {
        GameObject.Find("InternetDialogCanvas").transform.GetChild(0).gameObject.SetActive(false);
        noInternetVisible = false;
        // A reference to a ScrollRect destroyed with an unloaded scene compares equal to null
        // under Unity's overloaded ==, so it is looked up again here.
        if (_scrollRect == null)
        {
            _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        }
        _scrollRect.enabled = true;
    }

    public void InternetYesButtonClicked()
    {
        Debug.Log("KLIKNUTO NA YES");
        if (_scrollRect == null)
        {
            _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        }
        _scrollRect.enabled = true;

        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PodesiScenu.instanca.communication.GoToSettings();
        HideNoInternetDialog();
    }
    
    public void InternetNoButtonClicked()
    {
        Debug.Log("KLIKNUTO NA NO");
        if (_scrollRect == null)
        {
            _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        }
        _scrollRect.enabled = true;
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        GameObject canvas = GameObject.Find("Canvas");
         
            canvas.transform.GetChild(0).gameObject.SetActive(true);
    
        GameObject panels = canvas.transform.GetChild(0).GetChild(1).gameObject;
        HideNoInternetDialog();
        // Clears the static SetPhoneImage flag if it was set.
        if (PodesiScenu.SetPhoneImage)
        {
            PodesiScenu.SetPhoneImage = false;
        }
    }
}
