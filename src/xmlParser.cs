/*
 * Localizes the texts listed in the inspector from per-language XML TextAssets loaded through
 * Resources under Localization/, each named after the currentLanguage preference. Start loads them
 * once, if that language's file exists, and later enables reload only when the stored language has
 * changed since then. PromeniJezik reads each child of the document's first node as one string,
 * picks fonts by scene, assigns each entry's text and scale by xmlIndex, and reshapes Arabic text
 * last. It also finds the language's native name in the English file to set languageId.
 * VratiMiTekst and VratiVelicinu reload the current file on every call to return one entry's text
 * or scale.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using Malee;
using ArabicSupport;
using UnityEngine.SceneManagement;

public class xmlParser : MonoBehaviour
{
    private static string pathToLocalizationFile = "Localization/";

    public Font RoundFont;
    public Material RoundFontMaterijal;
    public Font SharpFont;
    public Material SharpFontFontMat;

    [Serializable]
    public class TextElementList : ReorderableArray<Texts>
    { }

    [Serializable]
    public class Texts
    {
        public string description = string.Empty;
        public Transform textTransform;
        public int xmlIndex;
        /// <summary>
        /// Overwritten by PromeniJezik with the scale parsed from the XML.
        /// </summary>
        public float textScale = 1.0f;
        /// <summary>
        /// When false, PromeniJezik and SrediArapskiObicni skip the entry, although VartiObicanFont
        /// still sets its font.
        /// </summary>
        public bool lokalizuj = true;
        public bool zameniFont = true;
    }
    [Reorderable]
    public TextElementList texts;
    private static Dictionary<string, int> dc;

    private string[] ImenaLok = { "English", "French", "Spanish", "Russian", "Portuguese", "German", "Arabic", "Italian", "Thai", "Vietnamese", "Polish", "Turkish", "Serbian", "Croatian", "Chinese", "Czech", "Indonesian", "Korean", "Hungarian", "Dutch", "Romanian", "Swedish", "Malaysian" };
    

    private int brojPom;
    private TextAsset aset;
    /// <summary>
    /// Set only after the first load in Start; OnEnable checks it so that the first enable, which
    /// Unity runs before Start, does not load the texts twice.
    /// </summary>
    private bool prviPut;

    /// <summary>
    /// The language last applied; OnEnable compares it with the stored preference.
    /// </summary>
    private string trenutniJezik = string.Empty;
    private bool proveriLokalizaciju;
    /// <summary>
    /// Index of the entry in the English file that holds the current language's native name; set by
    /// PromeniJezik.
    /// </summary>
    public int languageId;

    void Update()
    {
    }

    void ProveriLokalizaciju()
    {

        // Localization turns on only if a file exists for the current language, which is English
        // when the preference is unset; nothing here turns it back off.
        if (Resources.Load(pathToLocalizationFile + PlayerPrefs.GetString("currentLanguage", "English")) != null)
            proveriLokalizaciju = true;
    }

    void Start()
    {
        ProveriLokalizaciju();
        if (proveriLokalizaciju)
        {
            PromeniJezik();
            trenutniJezik = PlayerPrefs.GetString("currentLanguage", "English");
            prviPut = true;
        }
    }

    private bool ProveriJezikZaFont(string trenutni)
    {
        if (trenutni == "Arabic" || trenutni == "Chinese" || trenutni == "Russian" || trenutni == "Vietnamese")
            return false;
        else
            return true;
    }

    void OnEnable()
    {
        if (proveriLokalizaciju)
        {
            // Reloads only when the preference differs from the language last applied and Start
            // has already done its first load.
            if (trenutniJezik != PlayerPrefs.GetString("currentLanguage", "English") && prviPut == true)
            {
                PromeniJezik();
                trenutniJezik = PlayerPrefs.GetString("currentLanguage", "English");
            }
        }
    }

    public void PromeniJezik()
    {
        string trenutniJezik = PlayerPrefs.GetString("currentLanguage");

        string jezikStr = string.Empty;
        // An unset or blank preference is saved as English before loading, so later reads also
        // return English.
        if (trenutniJezik == string.Empty || trenutniJezik == " " || trenutniJezik == null)
        {
            PlayerPrefs.SetString("currentLanguage", "English");
            jezikStr = PlayerPrefs.GetString("currentLanguage");
        }
        else
        {
            jezikStr = PlayerPrefs.GetString("currentLanguage");
        }
        trenutniJezik = PlayerPrefs.GetString("currentLanguage");
        Debug.Log("******************* Jezik: " + jezikStr);

        float velicina = 1.0f;

        aset = (TextAsset)Resources.Load(pathToLocalizationFile + jezikStr);

        XmlDocument xmldoc = new XmlDocument();
        // TextAsset.ToString returns the file's text, and the XML is parsed from that string.
        xmldoc.LoadXml(aset.ToString());

        XmlNode node = xmldoc.FirstChild;

        // Entries are positional: stores[i] is the inner text of the first node's i-th child, so
        // xmlIndex values must match the child order in every language file.
        string[] stores = new string[xmldoc.FirstChild.ChildNodes.Count];
        for (int i = 0; i < stores.Length; i++)
        {
            stores[i] = node.ChildNodes[i].InnerText;
        }

        string imeJezika = PlayerPrefs.GetString("currentLanguage");

        // Maps the stored English name to the native name as written in the English file; any name
        // not listed, such as Korean, falls through to "English".
        switch (imeJezika)
        {
            case "French":
                imeJezika = "Français";
                break;
            case "Spanish":
                imeJezika = "Español";
                break;
            case "Russian":
                imeJezika = "Русский";
                break;
            case "Portuguese":
                imeJezika = "Português";
                break;
            case "German":
                imeJezika = "Deutsch";
                break;
            case "Arabic":
                imeJezika = "العربية";
                break;
            case "Italian":
                imeJezika = "Italiano";
                break;
            case "Thai":
                imeJezika = "ไทย";
                break;
            case "Vietnamese":
                imeJezika = "Tiếng Việt";
                break;
            case "Polish":
                imeJezika = "polski";
                break;
            case "Turkish":
                imeJezika = "Türkçe";
                break;
            case "Serbian":
                imeJezika = "Srpski";
                break;
            case "Croatian":
                imeJezika = "Hrvatski";
                break;
            case "Chinese":
                imeJezika = "中文";
                break;
            default:
                imeJezika = "English";
                break;
        }

        TextAsset asetX = (TextAsset)Resources.Load(pathToLocalizationFile + "English");

        XmlDocument xmldocX = new XmlDocument();
        xmldocX.LoadXml(asetX.ToString());

        XmlNode nodX = xmldocX.FirstChild;

        string[] itemsX = new string[xmldocX.FirstChild.ChildNodes.Count];
        for (int i = 0; i < itemsX.Length; i++)
        {
            itemsX[i] = nodX.ChildNodes[i].InnerText;
        }

        // Keeps the last match. If the language is German and the English file's entry 5 reads
        // "Deutsch", languageId becomes 5; with no match, it keeps its previous value.
        for (int i = 0; i < itemsX.Length; i++)
        {
            if(itemsX[i] == imeJezika)
            {
                languageId = i;
            }
        }

        VartiObicanFont();

        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].lokalizuj == false)
                continue;
            if (texts[i].textTransform.GetComponent<TextMesh>() != null)
            {
                texts[i].textTransform.GetComponent<TextMesh>().text = stores[texts[i].xmlIndex];
            }
            else
            {
                texts[i].textTransform.GetComponent<Text>().text = stores[texts[i].xmlIndex];
            }
            // The first attribute of the node is the scale, written with a dot whatever the device's
            // culture.
            velicina = float.Parse(xmldoc.FirstChild.ChildNodes[texts[i].xmlIndex].Attributes[0].Value, CultureInfo.InvariantCulture);

            // An attribute of "0.8" gives 0.8f, which is stored and applied to all three axes of
            // the entry's local scale.
            texts[i].textScale = velicina;
            texts[i].textTransform.localScale = new Vector3(velicina, velicina, velicina);
        }

        // Arabic shaping runs last because it rewrites the text already assigned; entries with
        // lokalizuj off keep their text unshaped.
        if (jezikStr == "Arabic")
            SrediArapskiObicni();
    }

    private void VartiObicanFont()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            string trenutnaScena = SceneManager.GetActiveScene().name;

            // In the splash scene, only entry 0 changes, to the round font.
            if (trenutnaScena == "01. SplashPage")
            {
                if (i == 0)
                {
                    texts[i].textTransform.GetComponent<Text>().font = RoundFont;
                    texts[i].textTransform.GetComponent<Text>().material = RoundFontMaterijal;
                }
            }

            if (trenutnaScena == "02. GalleryPage")
            {
                // In the gallery scene, entries 0, 11, 12, 17, 18, 19 and 22 get the sharp font
                // and all others get the round one; other scenes keep their fonts.
                if (i == 0 || i == 11 || i == 12 || i == 17 || i == 18 || i == 19 || i == 22)
                {
                    if (texts[i].textTransform.GetComponent<TextMesh>() != null)
                    {
                        texts[i].textTransform.GetComponent<TextMesh>().font = SharpFont;
                        // A TextMesh takes its material through its Renderer rather than through
                        // the component itself.
                        texts[i].textTransform.GetComponent<TextMesh>().GetComponent<Renderer>().material = SharpFontFontMat;
                    }
                    else
                    {
                        texts[i].textTransform.GetComponent<Text>().font = SharpFont;
                        texts[i].textTransform.GetComponent<Text>().material = SharpFontFontMat;
                    }
                }
                else
                {
                    if ((texts[i].textTransform.GetComponent<TextMesh>() != null))
                    {
                        texts[i].textTransform.GetComponent<TextMesh>().font = RoundFont;
                        texts[i].textTransform.GetComponent<TextMesh>().GetComponent<Renderer>().material = RoundFontMaterijal;
                    }
                    else
                    {
                        texts[i].textTransform.GetComponent<Text>().font = RoundFont;
                        texts[i].textTransform.GetComponent<Text>().material = RoundFontMaterijal;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reloads and parses the current language file on every call and returns the first attribute
    /// of child arg as the scale; the entry's text is only logged.
    /// </summary>
    public float VratiVelicinu(int arg)
    {
        float velicina = 1.0f;

        string jezikStr = PlayerPrefs.GetString("currentLanguage", "English");
        aset = (TextAsset)Resources.Load(pathToLocalizationFile + jezikStr);

        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(aset.ToString());

        XmlNode node = xmldoc.FirstChild;

        velicina = float.Parse(xmldoc.FirstChild.ChildNodes[arg].Attributes[0].Value, CultureInfo.InvariantCulture);
        string miTekst = node.ChildNodes[arg].InnerText;

        Debug.Log("Tekst je " + miTekst);

        return velicina;
    }

    public string VratiMiTekst(int arg)
    {
        string jezikStr = PlayerPrefs.GetString("currentLanguage", "English");

        aset = (TextAsset)Resources.Load(pathToLocalizationFile + jezikStr);

        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(aset.ToString());

        XmlNode node = xmldoc.FirstChild;

        string message = node.ChildNodes[arg].InnerText;

        // Only Arabic text goes through ArabicFixer, in the same way PromeniJezik treats the
        // listed entries.
        if (jezikStr == "Arabic")
            message = ArabicSupport.ArabicFixer.Fix(message);

        return message;
    }

    private void SrediArapskiObicni()
    {
        // Rewrites in place the text already on each localized component, so it must run after
        // PromeniJezik has assigned the text.
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].lokalizuj == false)
                continue;
            if (texts[i].textTransform.GetComponent<TextMesh>() != null)
            {
                texts[i].textTransform.GetComponent<TextMesh>().text = ArabicFixer.Fix(texts[i].textTransform.GetComponent<TextMesh>().text);
            }
            else
            {
                texts[i].textTransform.GetComponent<Text>().text = ArabicFixer.Fix(texts[i].textTransform.GetComponent<Text>().text);
            }
        }
    }
}
