/*
 * Yes saves preferences and quits the application. No re-enables the gallery ScrollRect and hides
 * the dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuitDialog : MonoBehaviour {

    public void ClickedOnYesButton()
    {
        Debug.Log("-----------> QUT");
        // Only an existing key is overwritten with true; if the key is missing, it stays missing.
        if (PlayerPrefs.HasKey("ShowContinueButton"))
        {
            PlayerPrefsX.SetBool("ShowContinueButton", true);
        }

        PlayerPrefs.Save();
        Application.Quit();
    }

    public void ClickedOnNoButton()
    {
        ScrollRect scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        // Guards only against a missing ScrollRect component on that child.
        if (scrollRect != null)
        {
            scrollRect.enabled = true;
        }
        gameObject.SetActive(false);
    }
}
