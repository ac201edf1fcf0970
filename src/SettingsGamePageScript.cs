/*
 * Runs the in-game settings page. Each enable copies the stored Sound, Effect and NumberOfPieces
 * preferences into the toggle sprites and the label, and shows the rate button only while no Rated
 * key exists. The toggles flip local flags, write "ON" or "OFF" to PlayerPrefs and save at once,
 * and the music toggle also starts or stops background music. The remaining handlers leave the
 * page or hand off to Komunikacija.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
 

public class SettingsGamePageScript : MonoBehaviour {

	public Text numberOfPieces;
	/// <summary>
	/// Looked up by name on the first enable and then reused; the toggle handlers call it, so they
	/// depend on OnEnable having run first.
	/// </summary>
	private AudioScript audioSrc;
	public Image soundButton;
	public Image musicButton;
	public Sprite toggleButtonOn;
	public Sprite toggleButtonOff;
	bool soundEffects = true;
	bool musicEffects = true;
	/// <summary>
	/// Static, so the value set just before LoadScene stays set after the scene is swapped.
	/// </summary>
	public static bool clickedOnChangeNumberOfPieces = false;
	public GameObject noInternetDialog;

	void OnEnable()
	{
		if(audioSrc == null)
		{
			audioSrc = GameObject.Find("AudioHolder").GetComponent<AudioScript>();
		}

		string soundStatus = PlayerPrefs.GetString("Sound");
		// GetString returns an empty string for a missing key, so any value other than "OFF",
		// including an unset key on a first run, counts as on.
		soundEffects = soundStatus == "OFF" ? false : true;

		string effectStatus = PlayerPrefs.GetString("Effect");
		musicEffects = effectStatus == "OFF" ? false : true;

		Debug.Log("SOUND ON: "+soundStatus);
		Debug.Log("MUSIC ON: "+effectStatus);

		InitializeSoundEffectsOnStart(soundEffects);
		InitializeMusicEffectsOnStart(musicEffects);

		numberOfPieces.text = PlayerPrefs.GetString("NumberOfPieces");
		Debug.Log(">>>>>> NUMBER OF PIECES: " + numberOfPieces.text);

		if(PlayerPrefs.HasKey("Rated"))
		{
			// Child path 1/0/0/7 is the rate button; it is hidden once a Rated key exists,
			// whatever that key's value.
			gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).gameObject.SetActive(false);
		}
		else
		{
			gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).gameObject.SetActive(true);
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
			// Sound 0 plays only when switching on; switching off stays silent.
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

	// Settings / Preview

	public void ClickedOnPreviewButton()
	{
		// ScreenController is called first, then the HUD children and the first child of
		// PuzzleHolderCanvas are shown, and this page is hidden last.
		ScreenController.instanca.ClickedOnPreview();
		var HudCanvas = GameObject.Find("HudCanvas");

        HudCanvas.transform.GetChild(1).gameObject.SetActive(true);
		HudCanvas.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		HudCanvas.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
		HudCanvas.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
		HudCanvas.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);


		GameObject.Find("PuzzleHolderCanvas").transform.GetChild(0).gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	// Change number of pieces
	public void ClickedOnChangeNumberOfPieces()
		{
		clickedOnChangeNumberOfPieces = true;

		// SavePreferences is set to false only if the key is already stored; with no key nothing
		// is written before the gallery scene loads.
		if(PlayerPrefs.HasKey("SavePreferences"))
		{
			PlayerPrefsX.SetBool("SavePreferences",false );
		}

		PlayerPrefs.Save();

		SceneManager.LoadScene("02. GalleryPage");
	}

	public void ClickedOnPrivacyPolicyButton()
	{
		Application.OpenURL("https://app-site.example/privacy-policy/");
	}

	public void ClickedOnShareApp()
	{
		Komunikacija._instance.ShareApp();
	}

	public void ClickedOnMoreApps()
	{
		Komunikacija._instance.MoreApps();
	}

	public void ClickedOnRate()
	{
		if (Podesavanja.isOnline())
		{
			// Hides the same rate button that OnEnable manages before handing off; when offline,
			// only the first child of noInternetDialog is shown.
			gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).gameObject.SetActive(false);
			Komunikacija._instance.LogOnFirebase("Rate_5_stars_on_Google_Play_settings");
			Komunikacija._instance.Rate();
		}
		else
		{
			noInternetDialog.transform.GetChild(0).gameObject.SetActive(true);
		}
	}
}
