using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the gallery slider how many pictures it holds.
/// </summary>
public class KontrolerGalerije : MonoBehaviour {

	public Transform Slajder_i_Kliker;

	// Use this for initialization
	void Start () {
		StartCoroutine("TestKorutina");
	}

	IEnumerator TestKorutina()
	{
        // Waits briefly so the slider is set up before it receives the count.
        yield return new WaitForSeconds(0.1f);
      
		int broj_slicica = 27;
        // SendMessage logs an error if no receiver named Setuj_Vrednosti exists on that object.
        Slajder_i_Kliker.SendMessage("Setuj_Vrednosti", broj_slicica);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
