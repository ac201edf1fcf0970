/*
 * Assembles one jigsaw piece mesh from four edge prefabs chosen per side: flat, indented or
 * bulging. KreirajKomadic instantiates a temporary copy for each side, turns it in 90-degree steps
 * about Z so it faces its edge, scales it by 10, and bakes all four into a new mesh on this
 * object's MeshFilter. It then rewrites the UVs so the piece shows its own cell of an image split
 * into _brojKomX by _brojKomY cells, and destroys the temporary copies.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class CombineSides : MonoBehaviour {



    /// <summary>
    /// Edge prefabs; each needs a MeshFilter, whose sharedMesh is read when combining.
    /// </summary>
    public GameObject ravna;
    public GameObject udubljena;
    public GameObject ispupcena;



    public PuzzleData.Strana StrGore;
    public PuzzleData.Strana StrDole;
    public PuzzleData.Strana StrLevo;
    public PuzzleData.Strana StrDesno;

    private GameObject gGore;
    private GameObject gDole;
    private GameObject gLevo;
    private GameObject gDesno;


    void Start () {

    }


    /// <summary>
    /// _brojKomX and _brojKomY are the grid's column and row counts, and _iX and _iY are this
    /// piece's cell in that grid; each call replaces this object's mesh.
    /// </summary>
    public void KreirajKomadic(PuzzleData.Strana _StrGore,PuzzleData.Strana _StrDole, PuzzleData.Strana _StrLevo, PuzzleData.Strana _StrDesno
                                    ,int _brojKomX,int _brojKomY,int _iX,int _iY)
    {
        StrGore = _StrGore;
        StrDole = _StrDole;
        StrLevo = _StrLevo;
        StrDesno = _StrDesno;



        MeshFilter[] meshFilters = new MeshFilter[4];

        switch (StrGore) {
            case PuzzleData.Strana.ispupcenje:
                gGore = Instantiate(ispupcena);
                break;
            case PuzzleData.Strana.udubljenje:
                gGore= Instantiate(udubljena);
                break;
            case PuzzleData.Strana.ravno:
                gGore= Instantiate(ravna);
                break;
            default:
                break;
        }

        switch (StrDesno) {
            case PuzzleData.Strana.ispupcenje:
                gDesno = Instantiate(ispupcena);
                break;
            case PuzzleData.Strana.udubljenje:
                gDesno = Instantiate(udubljena);
                break;
            case PuzzleData.Strana.ravno:
                gDesno= Instantiate(ravna);
                break;
            default:
                break;
        }

        switch (StrDole) {
            case PuzzleData.Strana.ispupcenje:
                gDole = Instantiate(ispupcena);
                break;
            case PuzzleData.Strana.udubljenje:
                gDole= Instantiate(udubljena);
                break;
            case PuzzleData.Strana.ravno:
                gDole= Instantiate(ravna);
                break;
            default:
                break;
        }

        switch (StrLevo) {
            case PuzzleData.Strana.ispupcenje:
                gLevo = Instantiate(ispupcena);
                break;
            case PuzzleData.Strana.udubljenje:
                gLevo= Instantiate(udubljena);
                break;
            case PuzzleData.Strana.ravno:
                gLevo= Instantiate(ravna);
                break;
            default:
                break;
        }



        // Resetting position to the origin before reading localToWorldMatrix keeps the combined
        // piece centred on this object's pivot; the sides are rotated 0, 90, 180 and 270 degrees
        // for top, left, bottom and right.
        gGore.transform.position = new Vector3(0, 0, 0);
        gGore.transform.Rotate(new Vector3(0, 0, 0));
        gGore.transform.localScale = new Vector3(10, 10, 10);

        gLevo.transform.position = new Vector3(0, 0, 0);
        gLevo.transform.Rotate(new Vector3(0, 0, 90));
        gLevo.transform.localScale = new Vector3(10, 10, 10);

        gDole.transform.position = new Vector3(0, 0, 0);
        gDole.transform.Rotate(new Vector3(0, 0, 180));
        gDole.transform.localScale = new Vector3(10, 10, 10);

        gDesno.transform.position = new Vector3(0, 0, 0);
        gDesno.transform.Rotate(new Vector3(0, 0, 270));
        gDesno.transform.localScale = new Vector3(10, 10, 10);
        

         meshFilters[0] = gGore.GetComponent<MeshFilter>();
         meshFilters[1] = gLevo.GetComponent<MeshFilter>();
         meshFilters[2] = gDole.GetComponent<MeshFilter>();
         meshFilters[3] = gDesno.GetComponent<MeshFilter>();

        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // The matrix bakes each copy's rotation and tenfold scale into the combined vertices.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;

        }


        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        Vector3[] verts = transform.GetComponent<MeshFilter>().mesh.vertices;
        Vector2[] uvs = transform.GetComponent<MeshFilter>().mesh.uv;
        // x1 and y1 shift the UVs onto this piece's cell.
        float x1 = (float)_iX / (float)_brojKomX;
        float y1 = (float)(1+_iY) / (float)_brojKomY -1;

        for (int j = 0; j < verts.Length; j++)
        {
            // Vertex coordinates from -10 to 10 span exactly one cell. With 4 columns and _iX 1, x
            // -10 gives u 0.25 and x 10 gives 0.5. With 4 rows and _iY 0, y1 is -0.75, so y -10
            // gives v 0.75 and y 10 gives 1.0; row 0 therefore takes the top of the texture.
            uvs[j] = new Vector2((verts[j].x + 10) / (20 * _brojKomX) + x1, ((verts[j].y+10) / (20 * _brojKomY)) - y1);
        }
        transform.GetComponent<MeshFilter>().mesh.uv = uvs;

        // The combined mesh already holds its own vertex data, so the temporary side objects can
        // go; Destroy removes them at the end of the frame.
        Destroy(gGore);
        Destroy(gDole);
        Destroy(gLevo);
        Destroy(gDesno);
    }
}
