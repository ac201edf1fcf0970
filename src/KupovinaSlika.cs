/*
 * Keeps the names of opened pictures in a static list mirrored by one PlayerPrefs string under
 * OTVORENE, where each name ends in a semicolon. Podesi loads that string into the list,
 * OtvoriSliku adds to both and hides two renderers on the picture's scene object, and the other
 * setters rewrite only the stored string.
 */
using static LoaderSlicica;
using System.Collections.Generic;
using UnityEngine;

public class KupovinaSlika : MonoBehaviour
{
    public static List<string> OtvoreneSlike = new List<string>();
    
    public static bool SlikaOtvorena(string nazivSlike)
    {
        return OtvoreneSlike.Contains(nazivSlike);
    }
    
    public static void Podesi()
    {
        string _existingPictures = PlayerPrefs.GetString("OTVORENE", string.Empty);

        string[] _listExP = _existingPictures.Split(';');

        // Splitting "11;12;" gives "11", "12" and a trailing empty piece, which the Trim check
        // drops; names are appended to what the list already holds.
        foreach (string _kupljena in _listExP)
        {
            if (_kupljena.Trim() != string.Empty)
            {
                OtvoreneSlike.Add(_kupljena.Trim());
            }
        }
    }

    public static void PovratakKupljenog()
    {
        Debug.Log("RESTORE");
        string _deoZaPamcenje = string.Empty;
        _deoZaPamcenje = "11;12;15;";

        PlayerPrefs.SetString("OTVORENE", _deoZaPamcenje);
    }

    public static void OtvoriSliku(string _naziv)
    {
        Debug.Log("OTVORI SLIKU");

        if (!SlikaOtvorena(_naziv))
        {
            OtvoreneSlike.Add(_naziv.Trim());

            string _deoZaPamcenje = PlayerPrefs.GetString("OTVORENE", string.Empty);
            PlayerPrefs.SetString("OTVORENE", _deoZaPamcenje + _naziv + ";");
        }

        // The renderers are hidden even when the picture was already open, and an object named
        // slika plus the name must exist in the scene.
        GameObject.Find("slika" + _naziv).GetComponent<Transform>().transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

        GameObject.Find("slika" + _naziv).GetComponent<Transform>().transform.GetChild(1).GetChild(1).GetComponent<MeshRenderer>().enabled = false;
    }
    
    public static void OtvoriViseSlika(string _listaNaziva)
    {
        PlayerPrefs.SetString("OTVORENE", _listaNaziva);
    }
    
    public static void PonistiSveKupovineSlika()
    {
        PlayerPrefs.SetString("OTVORENE", string.Empty);
    }

}
