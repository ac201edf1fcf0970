// The Arabic text components, the saved puzzle arrays and the catalog as the game reads
// them, and the small widgets, each hosted on objects built as a scene would build them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GardeRo.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Stands in for the scene's receivers of the widgets' messages.
public class Prijemnik : MonoBehaviour
{
    /// <summary>
    /// Every argument a message brings is appended in order of arrival.
    /// </summary>
    public List<object> Primljeno = new List<object>();
    /// <summary>
    /// Private, so it is reached only through Unity's message dispatch by name.
    /// </summary>
    void Setuj_Vrednosti(int broj) { Primljeno.Add(broj); }
    void PressButtonAction(string ime) { Primljeno.Add(ime); }
}

public class LibsWidgetsTests
{
    static GameObject Novi(string name, Vector3 position)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        return g;
    }

    /// <summary>
    /// Read as raw PlayerPrefs strings so that two launches can be compared exactly.
    /// </summary>
    static readonly string[] SavedArrays = { "puzzleIndices", "smallImageUrls", "largeImageUrls",
        "smallImagesDownloadedStatus", "largeImagesDownloadedStatus", "finishedPuzzlesStatus" };

    [Fact]
    public void ArabicTextComponentsShowShapedTextOnStart()
    {
        Launch.Fresh();
        GameObject gui = Novi("Naslov", Vector3.zero), mesh = Novi("Natpis", Vector3.zero), primer = Novi("Primer", Vector3.zero);
        // The GUIText is added first, because the fix component writes its shaped text into it.
        gui.AddComponent<GUIText>();
        gui.AddComponent<FixGUITextCS>().text = "\u0633\u0644\u0627\u0645 12";
        mesh.AddComponent<TextMesh>();
        Fix3dTextCS fix3d = mesh.AddComponent<Fix3dTextCS>();
        fix3d.text = "\u0628\u064E\u0627\u0628 7";
        fix3d.tashkeel = false;
        fix3d.hinduNumbers = false;
        primer.AddComponent<GUIText>();
        primer.AddComponent<SetArabicTextExample>().text = "\u0644\u0627";
        // One frame runs the components' Start, which is when the shaped text is written.
        Host.Frame();

        // seen initial, lam-alef final, meem isolated, reversed; digits kept in order as Arabic-Indic
        Assert.Equal("\u0661\u0662 \uFEE1\uFEFC\uFEB3", gui.GetComponent<GUIText>().text);
        // beh initial, alef final (it breaks the join), beh isolated; the fatha dropped
        Assert.Equal("7 \uFE8F\uFE8E\uFE91", mesh.GetComponent<TextMesh>().text);
        Assert.Equal("This sentence (wrong display):\n\u0644\u0627\n\nWill appear correctly as:\n\uFEFB", primer.GetComponent<GUIText>().text);
    }

    [Fact]
    public void CatalogIsReadAndSavedPuzzleArraysComeBackOnTheNextLaunch()
    {
        // a catalog whose last two pictures lack credits, the last with quotes and separators in its URL
        string served = new System.Uri(Launch.Server()).LocalPath, server = Directory.CreateTempSubdirectory("jigsaw-catalog").FullName;
        string json = File.ReadAllText(Path.Combine(served, "slike.json"));
        // Fifteen is the length of "pics/slika9.png": the catalog is cut right after that URL, a
        // query with quotes, ";" and "|" is appended, and the entry and array are closed.
        json = json.Substring(0, json.IndexOf("pics/slika9.png") + 15) + "?a=1;b=\\\"2\\\"|3\" }]";
        File.WriteAllText(Path.Combine(server, "slike.json"), Regex.Replace(json, "(author8\"),\\s*\"licenca\": \"[^\"]*\"", "$1"));
        // The catalog's folder needs flurry.json too, so it is copied over unchanged.
        File.Copy(Path.Combine(served, "flurry.json"), Path.Combine(server, "flurry.json"));

        Launch.Fresh(online: true, server: new System.Uri(server).AbsoluteUri);
        Driver.Wait(5);
        string[] first = SavedArrays.Select(k => PlayerPrefs.GetString(k)).ToArray();
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
        // The URL must come through with its quotes unescaped and its separators kept.
        Assert.Contains(PlayerPrefsX.GetStringArray("largeImageUrls"), u => u.EndsWith("pics/slika9.png?a=1;b=\"2\"|3"));

        Launch.Again(Launch.DataDir);
        Driver.Wait(5);
        // The second launch reads the saved arrays and must leave the same strings behind.
        Assert.Equal(first, SavedArrays.Select(k => PlayerPrefs.GetString(k)).ToArray());
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("Exception"));
    }

    [Fact]
    public void NicerOutlineAddsEightOffsetCopiesScaledForBestFitTheOriginalLast()
    {
        Launch.Fresh();
        GameObject g = Novi("Naslov", Vector3.zero);
        ((RectTransform)g.transform).sizeDelta = new Vector2(200, 100);
        Text text = g.AddComponent<Text>();
        text.resizeTextForBestFit = true;
        // With best fit and a maximum of 21, the fitted size drives the outline's scaling below.
        text.resizeTextMaxSize = 21;
        text.text = "Hi";
        NicerOutline outline = g.AddComponent<NicerOutline>();
        outline.effectDistance = new Vector2(2, -2);

        // A quad of four vertices and two triangles gives a stream of six vertices.
        VertexHelper vh = new VertexHelper();
        for (int i = 0; i < 4; i++)
            vh.AddVert(new UIVertex { position = new Vector3(i % 2, i / 2, 0), color = new Color32(255, 255, 255, 255) });
        vh.AddTriangle(0, 1, 2);
        vh.AddTriangle(2, 1, 3);
        List<UIVertex> original = new List<UIVertex>(), result = new List<UIVertex>();
        vh.GetUIVertexStream(original);
        outline.ModifyMesh(vh);
        vh.GetUIVertexStream(result);

        // best fit chose 21 of max 21: the distance is scaled by 21 / 20
        float d = 2f * 21 / 20;
        Vector2[] offsets = { new Vector2(d, -d), new Vector2(d, d), new Vector2(-d, -d), new Vector2(-d, d),
            new Vector2(d, 0), new Vector2(-d, 0), new Vector2(0, -d), new Vector2(0, d) };
        // Nine copies of the six vertices: eight offset outlines first, then the original on top.
        Assert.Equal(9 * 6, result.Count);
        for (int k = 0; k < 9; k++)
            for (int i = 0; i < 6; i++)
            {
                UIVertex v = result[k * 6 + i];
                Vector3 expected = original[i].position + (Vector3)(k < 8 ? offsets[k] : Vector2.zero);
                // The == operator is used because Unity compares vectors approximately, and the
                // scaled offsets are float products.
                Assert.True(expected == v.position);
                // Outline copies carry alpha 128 while the original keeps 255.
                Assert.Equal(k < 8 ? 128 : 255, v.color.a);
            }
    }

    [Fact]
    public void AnimateButtonSquashesTheTappedButtonAndSendsItsNameLater()
    {
        Launch.Fresh();
        GameObject dugme = Novi("PlayDugme", new Vector3(2, 4, -9));
        dugme.AddComponent<BoxCollider>();
        GameObject holder = Novi("Dugmici", Vector3.zero);
        Prijemnik prijemnik = holder.AddComponent<Prijemnik>();
        holder.AddComponent<AnimateButton>().ListaDugmica = new[] { dugme };
        Host.Frame();

        Vector3 screen = Camera.main.WorldToScreenPoint(dugme.transform.position);
        // Pressing on the button's screen point squashes it to x 1/1.1, y 1.1.
        Input.SetMouse(screen, true);
        Host.Frame();
        Assert.Equal(new Vector3(1 / 1.1f, 1.1f, 1), dugme.transform.localScale);
        Input.SetMouse(screen, false);
        // A tenth of a second after release the scale is back to one but no name has been sent;
        // the name reaches the holder's receiver only after a second tenth.
        Host.Run(0.1f);
        Assert.Equal(Vector3.one, dugme.transform.localScale);
        Assert.Empty(prijemnik.Primljeno);
        Host.Run(0.1f);
        Assert.Equal(new object[] { "PlayDugme" }, prijemnik.Primljeno);
    }

    [Fact]
    public void MisBlinksTwiceACycleThenPausesThreeToFourSeconds()
    {
        Launch.Fresh();
        GameObject mis = Novi("Mis", Vector3.zero);
        Material material = mis.AddComponent<MeshRenderer>().material;
        mis.AddComponent<Mis>();
        List<float> times = new List<float>(), offsets = new List<float>();
        float start = Time.time;
        // Frames run for ten seconds of game time, and each change of the texture's x offset is
        // logged with its time.
        for (float last = 0; Time.time < start + 10; )
        {
            Host.Frame();
            if (material.mainTextureOffset.x != last)
            {
                last = material.mainTextureOffset.x;
                times.Add(Time.time);
                offsets.Add(last);
            }
        }
        Assert.Equal(new[] { 0.5f, 0f, 0.5f, 0f }, offsets.Take(4));
        Assert.InRange(times[0] - start, 0.3f, 0.7f);
        Assert.InRange(times[1] - times[0], 0.1f, 0.44f);
        Assert.InRange(times[2] - times[1], 0.5f, 0.84f);
        Assert.InRange(times[3] - times[2], 3.1f, 4.44f);
    }

    [Fact]
    public void EdgeAnchorsPlaceTheirObjectsAtTheScreenEdgesPlusInsets()
    {
        Launch.Fresh();
        Camera kamera = Camera.main;
        GameObject desno = Novi("Desno", new Vector3(0, 1, 2)), levo = Novi("Levo", new Vector3(0, 1, 2));
        GameObject meni = Novi("Meni", new Vector3(0, 1, 2)), dugmici = Novi("Dugmici", new Vector3(0, 1, 2));
        desno.AddComponent<zalepiDesno>().GlavnaKameran = kamera;
        levo.AddComponent<zalepiLevo>().GlavnaKameran = kamera;
        meni.AddComponent<zalepiLevoSideMenu>().GlavnaKameran = kamera;
        dugmici.AddComponent<zalepiLevoSideMenuDugmice>().GlavnaKameran = kamera;
        Host.Frame();

        // The half width of the orthographic view in world units: orthographicSize times the
        // aspect ratio.
        float ivica = kamera.orthographicSize * Screen.width / Screen.height;
        // Each anchor sets only x, with insets of 0.8, 0.8, 1 and 0.2; y and z are left as they
        // were.
        Assert.Equal(new Vector3(ivica - 0.8f, 1, 2), desno.transform.position);
        Assert.Equal(new Vector3(-ivica + 0.8f, 1, 2), levo.transform.position);
        Assert.Equal(new Vector3(-ivica + 1f, 1, 2), meni.transform.position);
        Assert.Equal(new Vector3(-ivica + 0.2f, 1, 2), dugmici.transform.position);
    }

    [Fact]
    public void ResizeKeepsScreenSizeCurrent()
    {
        Launch.Fresh();
        Novi("Resize", Vector3.zero).AddComponent<Resize>();
        Host.Frame();
        Assert.Equal(new Vector2(720, 1280), Resize.ScreenSize);
        Screen.SetSize(1080, 1920);
        // 2.5 seconds of game time allow for the size being refreshed periodically rather than
        // every frame.
        Host.Run(2.5f);
        Assert.Equal(new Vector2(1080, 1920), Resize.ScreenSize);
    }

    [Fact]
    public void KontrolerGalerijeSendsTheCountToItsSliderAfterATenthOfASecond()
    {
        Launch.Fresh();
        Prijemnik slajder = Novi("Slajder_i_Kliker", Vector3.zero).AddComponent<Prijemnik>();
        Novi("Galerija", Vector3.zero).AddComponent<KontrolerGalerije>().Slajder_i_Kliker = slajder.transform;
        Host.Frame();
        // Nothing is sent in the first 0.05 s; the count arrives once the tenth of a second has
        // passed.
        Host.Run(0.05f);
        Assert.Empty(slajder.Primljeno);
        Host.Run(0.1f);
        Assert.Equal(new object[] { 27 }, slajder.Primljeno);
    }

    [Fact]
    public void BrojKomadaSurvivesSceneLoadsAndEmptiesOnTheGameScene()
    {
        Launch.Fresh();
        // Created before the game starts, so it has to survive the loads of the gallery and game
        // scenes.
        BrojKomada galerija = Novi("BrojKomada", Vector3.zero).AddComponent<BrojKomada>();
        galerija.dictionary["komad0"] = Vector3.one;
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        Driver.Tap("slika0");
        Driver.Tap("Pieces16");
        Driver.Wait(1);
        Assert.Equal("03. GamePage", SceneManager.GetActiveScene().name);
        // Unity's != null is false for destroyed objects, so this shows the component survived the
        // loads.
        Assert.True(galerija != null);
        Assert.Equal(Vector3.one, galerija.dictionary["komad0"]);

        BrojKomada igra = Novi("BrojKomada", Vector3.zero).AddComponent<BrojKomada>();
        igra.dictionary["komad0"] = Vector3.one;
        Host.Frame();
        // A BrojKomada created on the game scene clears its dictionary during its first frame.
        Assert.Empty(igra.dictionary);
    }

    [Fact]
    public void ReorderableTextListKeepsOrderThroughAddAndRemove()
    {
        Launch.Fresh();
        xmlParser parser = Novi("Lokalizacija", Vector3.zero).AddComponent<xmlParser>();
        parser.texts = new xmlParser.TextElementList();
        Text[] texts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            texts[i] = Novi("Tekst" + i, Vector3.zero).AddComponent<Text>();
            parser.texts.Add(new xmlParser.Texts { textTransform = texts[i].transform, xmlIndex = 50 + i });
        }
        // The middle entry is removed before the frame, so the parser fills only the texts that
        // remain.
        parser.texts.Remove(parser.texts[1]);
        Host.Frame();

        // Removal keeps the order of the remaining entries.
        Assert.Equal(new[] { 50, 52 }, parser.texts.Array.Select(t => t.xmlIndex));
        Assert.Equal(parser.VratiMiTekst(50), texts[0].text);
        // The removed entry's text is never filled and stays empty.
        Assert.Equal("", texts[1].text);
        Assert.Equal(parser.VratiMiTekst(52), texts[2].text);
    }
}
