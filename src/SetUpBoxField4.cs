/*
 * Fills and wires the fourth native ad block on the gallery and share screens. On each enable it
 * finds the block by fixed child indices, caches its text and image components and calls
 * ActivateNativeAd. That call either fills them from nativeAdManager's slot-4 fields and the logo
 * and image files, or hides the block when offline or no ad is loaded. It then makes the block's
 * parts clickable: the info element opens a help page, and the other parts open the "poz4" ad. Any
 * other scene is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class SetUpBoxField4 : MonoBehaviour {

	/// <summary>
	/// Points to the most recently awakened component of this type, because each Awake overwrites
	/// it.
	/// </summary>
	public static SetUpBoxField4 setUpBoxField4Instance = null;
	/// <summary>
	/// These Text references are cached by OnEnable from fixed child positions and written by
	/// ActivateNativeAd. They stay null until an enable happens in one of the two handled scenes.
	/// </summary>
	private Text headline;
	private Text descriptionLine;
	private Text calltoActionLine;
	/// <summary>
	/// nativeAdIcon and nativeAdImage are looked up again in ActivateNativeAd before use, with the
	/// same paths as OnEnable.
	/// </summary>
	private RawImage nativeAdIcon;
	private Image nativeAdImage;
	/// <summary>
	/// The logo texture and the image sprite created here are kept so that the next
	/// ActivateNativeAd call can destroy their textures before it loads new ones.
	/// </summary>
	private Texture2D texture;
	private Sprite slika;

	/// <summary>
	/// The instance is registered in Awake, so the static refers to the live scene component.
	/// </summary>
	void Awake () {
		setUpBoxField4Instance = this;
	}

	/// <summary>
	/// This runs on every enable, so all lookups, renames and listener wiring repeat each time.
	/// </summary>
	void OnEnable () {

		string sceneName = SceneManager.GetActiveScene ().name;

		// In the gallery, child 0 of the canvas is the ad block. Its child 0 holds the content:
		// headline 0, description 1, icon 2, image 3 and the info element at 5. Its child 1 is the
		// install button, whose child 2 is the label.
		if (sceneName == "02. GalleryPage") {

			GameObject GalleryCanvas = GameObject.Find ("NativeIntestitialCanvas");
			// GameObject.Find skips inactive objects, so nothing is wired here if the canvas is
			// missing or inactive.
			if (GalleryCanvas != null) {

				headline = GalleryCanvas.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent <Text> ();
				descriptionLine = GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).GetComponent <Text> ();
				calltoActionLine = GalleryCanvas.transform.GetChild (0).GetChild (1).GetChild (2).GetComponent <Text> ();
				nativeAdIcon = GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).GetComponent <RawImage> ();
				nativeAdImage = GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).GetComponent <Image> ();

				// These logs show the text as it stood before ActivateNativeAd overwrites it.
				Debug.Log ("+++++ HEADLINE: " + headline.text);
				Debug.Log ("+++++ DESCRIPTION LINE: " + descriptionLine.text);
				Debug.Log ("+++++ CALL TO ACTION LINE: " + calltoActionLine.text);
				// The text fields must be assigned before this call, because ActivateNativeAd
				// writes their text directly. When no ad is loaded the call hides the block, but
				// the wiring below still runs.
				ActivateNativeAd (nativeAdManager._instanca.hasNativeAdLoaded4);

				// A Button is added only when one is missing, so repeated enables keep a single
				// Button per object. Transition.None keeps its look unchanged on press.
				if (GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (5).gameObject
						.AddComponent <Button> ();
				}
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				// Each listener is removed before it is added, so one click fires the handler once.
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClikcedOnInfoButton);
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClikcedOnInfoButton);


				// The icon, image, install button, header and description all call
				// ClickedOnNativeFourth, so a click on any of them opens the same ad.
				if (GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject
						.AddComponent <Button> ();
				}
				// The name is set again on every enable. Lookups in this class go by child index,
				// so the new names do not affect them.
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject.name = "GameLogo4";
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);




				if (GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject
						.AddComponent <Button> ();
				}
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject.name = "TopImage";
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);




				// The install button is a sibling of the content, not part of it.
				if (GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject.AddComponent <Button> ();
				}
				GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject.name = "InstallButton4";
				GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				GalleryCanvas.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);




				if (GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject
						.AddComponent <Button> ();
				}
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject.name = "AdHeader4";
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);


				if (GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> () == null) {
					GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject
						.AddComponent <Button> ();
				}
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject.name = "AdContent2";
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				GalleryCanvas.transform.GetChild (0).GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);

			}

		}


		// On the share screen the ad block is child 2 of the canvas, with content at child 0 and
		// the install button at child 1, one level shallower than in the gallery. Here Find has no
		// null check, so a missing or inactive canvas throws at .transform.
		if (sceneName == "04. ShareScreen") {
			GameObject shareCanvas = GameObject.Find ("ShareScreenCanvas");
			GameObject canvasCheck = shareCanvas.transform.GetChild (2).gameObject;

			if (canvasCheck != null) {

				headline = canvasCheck.transform.GetChild(0).GetChild(0).GetComponent <Text> ();
				descriptionLine = canvasCheck.transform.GetChild (0).GetChild (1).GetComponent <Text> ();
				calltoActionLine = canvasCheck.transform.GetChild (1).GetChild (2).GetComponent <Text> ();
				nativeAdIcon = canvasCheck.transform.GetChild (0).GetChild (2).GetComponent <RawImage> ();
				nativeAdImage = canvasCheck.transform.GetChild (0).GetChild (3).GetComponent <Image> ();

				// As in the gallery, the text references are set first because this call writes to
				// them.
				ActivateNativeAd (nativeAdManager._instanca.hasNativeAdLoaded4);


				// The info element at content child 5 gets the help-page handler, as in the
				// gallery.
				if (canvasCheck.transform.GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (0).GetChild (5).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClikcedOnInfoButton);
				canvasCheck.transform.GetChild (0).GetChild (5).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClikcedOnInfoButton);


				if (canvasCheck.transform.GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (0).GetChild (2).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (0).GetChild (2).gameObject.name = "GameLogo4";
				canvasCheck.transform.GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				canvasCheck.transform.GetChild (0).GetChild (2).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);


				if (canvasCheck.transform.GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (0).GetChild (3).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (0).GetChild (3).gameObject.name = "TopImage";
				canvasCheck.transform.GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				canvasCheck.transform.GetChild (0).GetChild (3).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);


				if (canvasCheck.transform.GetChild (1).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (1).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (1).gameObject.name = "InstallButton4";
				canvasCheck.transform.GetChild (1).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (1).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				canvasCheck.transform.GetChild (1).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);

				if (canvasCheck.transform.GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (0).GetChild (0).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (0).GetChild (0).gameObject.name = "AdHeader4";
				canvasCheck.transform.GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				canvasCheck.transform.GetChild (0).GetChild (0).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);


				// The install button is the block's own child 1; child 1 of its content is the
				// description, named "AdContent2" as on the gallery screen.
				if (canvasCheck.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> () == null) {
					canvasCheck.transform.GetChild (0).GetChild (1).gameObject
						.AddComponent <Button> ();
				}
				canvasCheck.transform.GetChild (0).GetChild (1).gameObject.name = "AdContent2";
				canvasCheck.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().transition = Selectable.Transition.None;
				canvasCheck.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.RemoveListener (ClickedOnNativeFourth);
				canvasCheck.transform.GetChild (0).GetChild (1).gameObject
					.GetComponent <Button> ().onClick.AddListener (ClickedOnNativeFourth);

			}

		}

	}

	/// <summary>
	/// The click opens the ad only while hasNativeAdLoaded4 is true. Otherwise it only logs.
	/// </summary>
	public void ClickedOnNativeFourth () {
		Debug.Log ("CLICK ON NATIVE FOURTH GREEN BUTTON");
		if (nativeAdManager._instanca.hasNativeAdLoaded4) {
			nativeAdManager._instanca.OtvoriNativeAd ("poz4");
		}

	}

	/// <summary>
	/// This opens the fixed help page in the system browser whether or not an ad is loaded.
	/// </summary>
	public void ClikcedOnInfoButton () {
		Application.OpenURL ("https://support.google.com/adsense/troubleshooter/1631343");
	}


		
	/// <summary>
	/// There are three outcomes. When online with activeState true, it logs an impression and fills
	/// the texts, logo and image. When online with activeState false, or when offline, it hides the
	/// block: canvas child 0 in the gallery, canvas child 2 on the share screen.
	/// </summary>
	public void ActivateNativeAd (bool activeState) {

		string sceneName = SceneManager.GetActiveScene ().name;

		if (Podesavanja.isOnline ()) {

			if (activeState) {
				string eventNaziv = string.Empty;
				GameObject nativeAdCanvas = null;


				if (sceneName == "02. GalleryPage") {
					// GameObject.Find returns null for a missing or inactive object, and the
					// .transform that follows then throws.
					nativeAdCanvas = GameObject.Find ("NativeIntestitialCanvas");
					eventNaziv = "nt_int_ulaz_imp";
					nativeAdIcon = nativeAdCanvas.transform.GetChild (0).GetChild (0).GetChild (2)
						.gameObject.GetComponent <RawImage> ();
					nativeAdImage = nativeAdCanvas.transform.GetChild (0).GetChild (0).GetChild (3)
						.gameObject.GetComponent <Image> ();
				}




				if (sceneName == "04. ShareScreen") {
					nativeAdCanvas = GameObject.Find ("ShareScreenCanvas").transform.GetChild (2).gameObject;
					eventNaziv = "nt_int_shareEkran_imp";
					nativeAdIcon = nativeAdCanvas.transform.GetChild (0).GetChild (2)
						.gameObject.GetComponent <RawImage> ();
					nativeAdImage = nativeAdCanvas.transform.GetChild (0).GetChild (3)
						.gameObject.GetComponent <Image> ();
					
					// Only the share-screen path re-activates the block that the hiding branches
					// turn off. The gallery path leaves the block's active state unchanged.
					nativeAdCanvas.SetActive (true);
				}

				// Every call with activeState true logs one impression, so each enable of this
				// component counts again.
				Komunikacija._instance.LogOnFirebaseNativeAdImpression (eventNaziv);



				// These writes need headline, descriptionLine and calltoActionLine, which only
				// OnEnable assigns.
				headline.text = nativeAdManager.adtitle4;
				descriptionLine.text = nativeAdManager.adDescription4;
				calltoActionLine.text = nativeAdManager.adCalltoAction4;

				// The logo path is stored on nativeAdManager on each call. If no file exists
				// there, the icon keeps whatever texture it had before.
				nativeAdManager.putanjaDoLogoa4 = Application.persistentDataPath + "/NativeAdImage/logo4.png";

				if (nativeAdIcon != null) {
					Debug.Log ("1 nativeAdIcon nije NULL");
				} else {
					Debug.Log ("1 nativeAdIcon jeste NULL");
				}

				if (File.Exists (nativeAdManager.putanjaDoLogoa4)) {
					byte[] bytes = File.ReadAllBytes (nativeAdManager.putanjaDoLogoa4);
					// LoadImage resizes the texture to the decoded image, so 128x128 is only a
					// placeholder size. The previous logo's texture is destroyed first.
					Destroy (texture);
					texture = new Texture2D (128, 128);
					texture.LoadImage (bytes);
					nativeAdIcon.texture = texture;
					Debug.Log ("UCITAO SLIKU ZA CETVRTU REKLAMU");
				}


				nativeAdManager.putanjaDoSlike4 = Application.persistentDataPath + "/NativeAdImage/slika4.png";
				if (File.Exists (nativeAdManager.putanjaDoSlike4)) {
					// The sprite covers the whole decoded texture, so a 300x200 file gives a
					// 300x200 sprite; preserveAspect then stops it from being stretched. The
					// previous image's texture is destroyed first.
					if (slika != null) {
						Destroy (slika.texture);
					}
					slika = GetSpriteFromPath (nativeAdManager.putanjaDoSlike4);
					nativeAdImage.sprite = slika;
					nativeAdImage.preserveAspect = true;
					Debug.Log ("UCITAO SLIKU ZA CETVRTU REKLAMU");
				} else {
					Debug.Log ("NE POSTOJI SLIKA ZA CETVRTU REKLAMU");
				}

			} else {
				// With no ad loaded, the block is hidden so that the screen shows no empty ad.
				if (sceneName == "02. GalleryPage") {
					GameObject GalleryCanvas = GameObject.Find ("NativeIntestitialCanvas");
					GalleryCanvas.transform.GetChild (0).gameObject.SetActive (false);
				}
				if (sceneName == "04. ShareScreen") {
					GameObject shareCanvas = GameObject.Find ("ShareScreenCanvas");
					shareCanvas.transform.GetChild (2).gameObject.SetActive (false);

				}
			}


		} else {
			// Offline, the block is hidden whatever activeState says.
			if (sceneName == "02. GalleryPage") {
				GameObject GalleryCanvas = GameObject.Find ("NativeIntestitialCanvas");
				GalleryCanvas.transform.GetChild (0).gameObject.SetActive (false);
			}

			if (sceneName == "04. ShareScreen") {
				GameObject shareCanvas = GameObject.Find ("ShareScreenCanvas");
				shareCanvas.transform.GetChild (2).gameObject.SetActive (false);

			}
		}
	}




	/// <summary>
	/// Returns null when the file is missing. Otherwise it decodes the bytes into a new texture,
	/// which LoadImage resizes from the 512x512 placeholder, and wraps the whole texture in a
	/// centre-pivot sprite at 100 pixels per unit, so a 300x200 file gives a 3x2-unit sprite. The
	/// caller owns the texture, and ActivateNativeAd destroys it through slika.texture.
	/// </summary>
	public static Sprite GetSpriteFromPath(string filePath) {
		Sprite sprite = null;
		if (File.Exists(filePath)) {
			byte[] fileBytes = File.ReadAllBytes(filePath);
			Texture2D texture = new Texture2D(512, 512);
			texture.LoadImage(fileBytes);
			sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
		}
		return sprite;
	}
}
