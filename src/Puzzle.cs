using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives on empty_LevelControl. Cuts the opened picture into NumberOfPieces pieces (CombineSides),
/// each piece tagged PuzzlePiece under its own parent tagged PuzzlePieceParent, shuffled into the
/// pieces holder. A piece dragged near its place on the board (tabla) snaps there and leaves the
/// holder; one dropped elsewhere goes back to its slot. The last placed piece opens the share
/// screen.
/// </summary>
public class Puzzle : MonoBehaviour
{
    public GameObject komadPrefab;
    public GameObject puzzleContentHolder;
    // The board: its position is the picture's centre, its localScale the picture's size.
    public Transform tabla;
    public float korakUHolderu = 1.5f;
    public float velicinaUHolderu = 1.2f;

    // Names of the corner pieces and of all border pieces (corners included).
    public List<string> ivica = new List<string>();
    public List<string> saStrane = new List<string>();

    private Dictionary<string, Vector3> mesta = new Dictionary<string, Vector3>();
    private float sirinaKomada;
    private float visinaKomada;
    private int brojPostavljenih = 0;
    private GameObject izabraniKomad;

    void Start()
    {
        int brojKomada = int.Parse(PlayerPrefs.GetString("NumberOfPieces", "16"));
        int brojKomX = Mathf.RoundToInt(Mathf.Sqrt(brojKomada));
        int brojKomY = brojKomada / brojKomX;
        sirinaKomada = tabla.localScale.x / brojKomX;
        visinaKomada = tabla.localScale.y / brojKomY;

        // A piece's right and bottom sides are chosen first; its neighbours take the opposite.
        PuzzleData.Strana[,] desno = new PuzzleData.Strana[brojKomX, brojKomY];
        PuzzleData.Strana[,] dole = new PuzzleData.Strana[brojKomX, brojKomY];
        List<int> redosled = new List<int>();
        for (int iY = 0; iY < brojKomY; iY++)
        {
            for (int iX = 0; iX < brojKomX; iX++)
            {
                desno[iX, iY] = iX == brojKomX - 1 ? PuzzleData.Strana.ravno : NasumicnaStrana();
                dole[iX, iY] = iY == brojKomY - 1 ? PuzzleData.Strana.ravno : NasumicnaStrana();
                redosled.Add(iY * brojKomX + iX);
            }
        }
        for (int i = redosled.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int pom = redosled[i];
            redosled[i] = redosled[j];
            redosled[j] = pom;
        }

        // The pieces go into the holder in shuffled order, one slot each.
        for (int i = 0; i < redosled.Count; i++)
        {
            int iX = redosled[i] % brojKomX;
            int iY = redosled[i] / brojKomX;
            PuzzleData.Strana gore = iY == 0 ? PuzzleData.Strana.ravno : Suprotna(dole[iX, iY - 1]);
            PuzzleData.Strana levo = iX == 0 ? PuzzleData.Strana.ravno : Suprotna(desno[iX - 1, iY]);

            GameObject roditelj = new GameObject("KomadParent" + redosled[i]);
            roditelj.tag = "PuzzlePieceParent";
            roditelj.transform.SetParent(puzzleContentHolder.transform);
            roditelj.transform.localPosition = new Vector3(i * korakUHolderu, 0, 0);
            GameObject komad = Instantiate(komadPrefab);
            komad.name = "Komad" + redosled[i];
            komad.tag = "PuzzlePiece";
            komad.transform.SetParent(roditelj.transform);
            komad.GetComponent<CombineSides>().KreirajKomadic(gore, dole[iX, iY], levo, desno[iX, iY], brojKomX, brojKomY, iX, iY);
            komad.GetComponent<Renderer>().material.mainTexture = PodesiScenu.instanca.IMG;
            VratiUHolder(komad);

            mesta[komad.name] = tabla.position + new Vector3((iX + 0.5f) * sirinaKomada - tabla.localScale.x / 2, tabla.localScale.y / 2 - (iY + 0.5f) * visinaKomada, 0);
            int ravnih = (gore == PuzzleData.Strana.ravno ? 1 : 0) + (levo == PuzzleData.Strana.ravno ? 1 : 0)
                + (desno[iX, iY] == PuzzleData.Strana.ravno ? 1 : 0) + (dole[iX, iY] == PuzzleData.Strana.ravno ? 1 : 0);
            if (ravnih >= 2)
            {
                ivica.Add(komad.name);
            }
            if (ravnih >= 1)
            {
                saStrane.Add(komad.name);
            }
        }
    }

    static PuzzleData.Strana Suprotna(PuzzleData.Strana strana)
    {
        return strana == PuzzleData.Strana.ispupcenje ? PuzzleData.Strana.udubljenje : PuzzleData.Strana.ispupcenje;
    }

    static PuzzleData.Strana NasumicnaStrana()
    {
        return Random.Range(0, 2) == 0 ? PuzzleData.Strana.ispupcenje : PuzzleData.Strana.udubljenje;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only loose pieces, those still in the holder, can be picked up.
            if (Physics.Raycast(ray, out hit) && hit.transform.tag == "PuzzlePiece"
                && hit.transform.parent.parent == puzzleContentHolder.transform)
            {
                izabraniKomad = hit.transform.gameObject;
            }
        }

        if (izabraniKomad == null)
        {
            return;
        }

        Vector3 mis = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        izabraniKomad.transform.position = new Vector3(mis.x, mis.y, -1);
        izabraniKomad.transform.localScale = new Vector3(sirinaKomada / 20, visinaKomada / 20, 1);

        if (!Input.GetMouseButton(0))
        {
            Vector3 mesto = mesta[izabraniKomad.name];
            if (Mathf.Abs(mis.x - mesto.x) < sirinaKomada / 2 && Mathf.Abs(mis.y - mesto.y) < visinaKomada / 2)
            {
                PostaviKomad(izabraniKomad);
            }
            else
            {
                VratiUHolder(izabraniKomad);
            }
            izabraniKomad = null;
        }
    }

    void VratiUHolder(GameObject komad)
    {
        komad.transform.localPosition = Vector3.zero;
        komad.transform.localScale = new Vector3(velicinaUHolderu / 20, velicinaUHolderu / 20, 1);
    }

    void PostaviKomad(GameObject komad)
    {
        Transform roditelj = komad.transform.parent;
        roditelj.SetParent(null);
        roditelj.gameObject.SetActive(true);
        roditelj.position = mesta[komad.name];
        komad.transform.localPosition = Vector3.zero;
        komad.transform.localScale = new Vector3(sirinaKomada / 20, visinaKomada / 20, 1);
        komad.GetComponent<BoxCollider>().enabled = false;
        brojPostavljenih++;

        // A filter with nothing left to show is turned off for good.
        if (!ImaUHolderu(ivica))
        {
            ScreenController.instanca.DisableCornersButton();
            if (PodesiScenu.instanca.cornersActive)
            {
                ScreenController.instanca.ShowAllPieces();
            }
        }
        if (!ImaUHolderu(saStrane))
        {
            ScreenController.instanca.DisableEdgesButton();
            if (PodesiScenu.instanca.edgesActive)
            {
                ScreenController.instanca.ShowAllPieces();
            }
        }

        if (brojPostavljenih == mesta.Count)
        {
            Komunikacija._instance.LogOnFlurry("Solved puzzle " + PlayerPrefs.GetString("NazivSlike"));
            SceneManager.LoadScene("04. ShareScreen");
        }
    }

    bool ImaUHolderu(List<string> imena)
    {
        for (int i = 0; i < puzzleContentHolder.transform.childCount; i++)
        {
            if (imena.Contains(puzzleContentHolder.transform.GetChild(i).GetChild(0).name))
            {
                return true;
            }
        }
        return false;
    }

    // Hint: places the first piece left in the holder.
    public void SetHelp()
    {
        if (puzzleContentHolder.transform.childCount > 0)
        {
            PostaviKomad(puzzleContentHolder.transform.GetChild(0).GetChild(0).gameObject);
        }
    }
}
