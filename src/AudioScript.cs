/*
 * Plays background music and one-shot sound effects through this object's AudioSource, which
 * survives scene loads; a stored "Effect" preference can decide whether the music plays.
 */
using UnityEngine;

public class AudioScript : MonoBehaviour {

	public AudioClip[] efekti;

	public AudioClip backgroundMusic;

	private AudioSource adSound;

	public bool bSound;

	void Awake () {
		DontDestroyOnLoad (this);
		adSound = GetComponent <AudioSource> ();
		adSound.clip = backgroundMusic;
	}


	public void PlaySoundEfect(bool tr, int broj = 0){
		if (tr == true) {
			
			this.GetComponent<AudioSource>().PlayOneShot(efekti[broj]);
		}

	}

	public void PlayBackGroundMusic (bool tr) {
		// When an "Effect" preference exists it overrides the argument, and only the value "ON"
		// starts the looping music.
		if (PlayerPrefs.HasKey ("Effect")) {
			if (PlayerPrefs.GetString ("Effect") == "ON") {
				tr = true;
			} else {
				tr = false;
			}
		}
		if (tr == true) {
			
			adSound.Play ();
			adSound.loop = true;
		} else {
	
			adSound.Stop ();
			adSound.loop = false;
		}
	}
}
