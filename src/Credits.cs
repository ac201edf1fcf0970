/*
 * Fills two Text components with the music credits followed by the credits text stored in
 * PlayerPrefs, either when the panel is enabled or when SetCreditsOnline is called, and on enable
 * swaps the gallery's hamburger button for the back button.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class Credits : MonoBehaviour
{
    public GalleryScene _galleryScene;
    public Text creditsContetn;
    public Text pomCreditsContetn;

    protected void OnEnable()
    {
        _galleryScene.hamburgerMenuButton.SetActive(false);
        _galleryScene.backButton.SetActive(true);
        string key = PlayerPrefs.GetString("creditsText", string.Empty);
        Debug.Log("ALL TEXT: " + key);
        string pom1 = string.Empty;
        string pom2 = string.Empty;
        // Text longer than 15000 characters is split: for a 20000-character string, the first
        // 15000 follow the music credits in creditsContetn and the remaining 5000 go to
        // pomCreditsContetn; exactly 15000 takes the else branch.
        if (key.Length > 15000)
        {
            int numberOfCharsForPom2 = key.Length - 15000;
            pom1 = key.Substring(0, 15000);
            pom2 = key.Substring(15000, numberOfCharsForPom2);
            creditsContetn.text = Podesavanja.musicCredits + pom1;
            pomCreditsContetn.text = pom2;
        }
        else
        {
            // Short text empties the second component.
            creditsContetn.text = Podesavanja.musicCredits + key;
            pomCreditsContetn.text = string.Empty;
        }
    }

    public void SetCreditsOnline()
    {
        // Without a default a missing key yields an empty string, so the else branch then shows
        // only the music credits.
        string key = PlayerPrefs.GetString("creditsText");
        Debug.Log(key.Length);
        Debug.Log("ALL TEXT: " + key);
        string pom1 = string.Empty;
        string pom2 = string.Empty;
        if(key.Length > 15000)
        {
            int numberOfCharsForPom2 = key.Length - 15000;
            pom1 = key.Substring(0, 15000);
            pom2 = key.Substring(15000, numberOfCharsForPom2);
            creditsContetn.text = Podesavanja.musicCredits + pom1;
            pomCreditsContetn.text = pom2;
        }else
        {
            creditsContetn.text = Podesavanja.musicCredits + key;
            pomCreditsContetn.text = string.Empty;
        }
    }
}
