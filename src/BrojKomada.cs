/*
 * Keeps a string-to-Vector3 dictionary on an object that survives scene loads, and replaces it
 * with an empty one if Start runs while the game scene is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrojKomada : MonoBehaviour {

	public Dictionary <string, Vector3 > dictionary = new Dictionary <string, Vector3 > ();

	void Awake () {
		DontDestroyOnLoad (this);
	}

	void Start () {
		if (PodesiScenu.scene == "03. GamePage") {
			dictionary = new Dictionary<string, Vector3>();	
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
