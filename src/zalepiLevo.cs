/*
 * Moves the object once at Start to 0.8 world units right of the camera's left screen edge,
 * keeping its y and z.
 */
using UnityEngine;

public class zalepiLevo : MonoBehaviour {

	public Camera GlavnaKameran;
	private float xPoz;

	// Use this for initialization
	void Start () {
		xPoz = GlavnaKameran.ScreenToWorldPoint(new Vector3(0,0,0)).x;
		transform.position = new Vector3 (xPoz + 0.8f, transform.position.y, transform.position.z);
	}
}
