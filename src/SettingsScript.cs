/*
 * Runs a settings panel. Each enable shows or hides the rate button by the Rated key, trims the
 * panel in the gallery scene, and then syncs the sound and music toggle sprites from PlayerPrefs.
 * The toggles write "ON" or "OFF" and save at once, and the remaining handlers hand off to
 * Komunikacija, the hamburger menu or the credits screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static LoaderSlicica;

public class SettingsScript : MonoBehaviour {

	/// <summary>
	/// Found by name on the first enable; SetSoundEffects and SetMusicEffects depend on it being
	/// set.
	/// </summary>
	AudioScript audioSrc;
	public Image soundButton;
	public Image musicButton;
	public Sprite toggleButtonOn;
	public Sprite toggleButtonOff;
	public HamburgerMenu hamburgerMenu;
	public GameObject creditsScreen;
	bool soundEffects = true;
	bool musicEffects = true;

    void OnEnable()
    {
        if (PlayerPrefs.HasKey("Rated"))
        {
            // Child 0/8 is the rate button; the mere presence of the Rated key hides it.
            gameObject.transform.GetChild(0).GetChild(8).gameObject.SetActive(false);
        }
        else
        {
            gameObject.transform.GetChild(0).GetChild(8).gameObject.SetActive(true);
        }

        SetSettingsScreen();
        if(audioSrc == null)
		{
			audioSrc = GameObject.Find("AudioHolder").GetComponent<AudioScript>();
		}

		string soundStatus = PlayerPrefs.GetString("Sound");
		// A missing key reads as an empty string, so only an explicit "OFF" turns the flag off.
		soundEffects = soundStatus == "OFF" ? false : true;

		string effectStatus = PlayerPrefs.GetString("Effect");
		musicEffects = effectStatus == "OFF" ? false : true;

		InitializeSoundEffectsOnStart(soundEffects);
		InitializeMusicEffectsOnStart(musicEffects);
	}

	void SetSettingsScreen()
	{
		string currentScene = SceneManager.GetActiveScene().name;
        // Children 0/2 and 0/3 are hidden only in the gallery scene; in other scenes they are left
        // as they are.
        if (currentScene == "02. GalleryPage")
        {
            gameObject.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            gameObject.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
	}

	void InitializeSoundEffectsOnStart(bool status)
	{
		if(!status)
		{
			soundButton.sprite = toggleButtonOff;
		}
		else
		{
			soundButton.sprite = toggleButtonOn;
		}
	}

	void InitializeMusicEffectsOnStart(bool status)
	{
		if(!status)
		{
			musicButton.sprite = toggleButtonOff;
		}
		else
		{
			musicButton.sprite = toggleButtonOn;
		}
	}

	public void SetSoundEffects()
	{
		if(soundEffects)
		{
			PlayerPrefs.SetString("Sound","OFF");
			soundButton.sprite = toggleButtonOff;
			soundEffects = false;
		}
		else
		{
			PlayerPrefs.SetString("Sound","ON");
			soundButton.sprite = toggleButtonOn;
			audioSrc.PlaySoundEfect(true,0);
			soundEffects = true;
		}
		PlayerPrefs.Save();
	}
	
	public void SetMusicEffects()
	{
		if(musicEffects)
		{
			PlayerPrefs.SetString("Effect","OFF");
			musicButton.sprite = toggleButtonOff;
			musicEffects = false;
			audioSrc.PlayBackGroundMusic(false);
		}
		else
		{
			PlayerPrefs.SetString("Effect","ON");
			musicButton.sprite = toggleButtonOn;
			audioSrc.PlayBackGroundMusic(true);
			musicEffects = true;
		}
		PlayerPrefs.Save();
	}

	public void PrivacyPolicy()
    {
        Application.OpenURL("https://app-site.example/privacy-policy/");
    }

    public void Rate()
    {
        if (Podesavanja.isOnline())
        {
            Komunikacija._instance.LogOnFirebase("Rate_5_stars_on_Google_Play_settings");
            gameObject.transform.GetChild(0).GetChild(8).gameObject.SetActive(false);
            Komunikacija._instance.Rate();
        }
        else
        {
            // Loader is reached through the using static LoaderSlicica import; when offline, only
            // its dialog's first child is shown and the rate button stays visible.
            Loader.noInternetDialog.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void ShareApplication()
    {
		Komunikacija._instance.ShareApp();
    }

	public void CallMoreApps()
	{
		Komunikacija._instance.MoreApps();
	}

	public void ShowCredits()
	{
		// Calls the hamburger handler first, then hides its start menu holder and shows the first
		// child of the credits screen.
		hamburgerMenu.ClickedOnHamburger();
		hamburgerMenu._StartMenuHolderScreen.gameObject.SetActive(false);
		creditsScreen.transform.GetChild(0).gameObject.SetActive(true);
	}
}
