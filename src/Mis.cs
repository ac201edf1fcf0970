/*
 * Makes the object blink forever by switching its material's horizontal texture offset between 0
 * and 0.5, with Trepni and TrepniPauza starting each other in turn.
 */
using UnityEngine;
using System.Collections;

public class Mis : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Trepni());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator TrepniPauza()
    {
        // The int overload excludes the maximum, so the pause is 3 or 4 whole seconds.
        int _brojPauze = Random.Range(3, 5);
        yield return new WaitForSeconds(_brojPauze);
        StartCoroutine(Trepni());
    }
    IEnumerator Trepni()
    {
        for (int i = 0; i < 2; i++)
        {
            float _flFlash1 = Random.Range(0f, 0.3f);
            transform.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
            // The hold grows with i: the first lasts 0.3 to 0.6 s, the second 0.5 to 0.8 s.
            yield return new WaitForSeconds(0.3f + (i * 0.2f) + _flFlash1);

            _flFlash1 = Random.Range(0f, 0.3f);
            transform.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.5f, 0);
            yield return new WaitForSeconds(0.1f + _flFlash1);
        }
        StartCoroutine(TrepniPauza());
    }
}
