/*
 * Drives the gameplay screen's helper buttons and exposes itself through a static instanca set in
 * Awake. On enable, it puts PodesiScenu's image on the preview background, points the loader's
 * persistent puzzle canvas at this scene's camera and hides that canvas's first child. Corners and
 * Edges are mutually exclusive filters: each toggles its own flag in PodesiScenu, clears the other
 * flag, reactivates every piece under puzzleContentHolder and then hides pieces whose names are
 * not in the Puzzle list for that filter. Each toggle button shows child 0 for on and child 1 for
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static LoaderSlicica;

public class ScreenController : MonoBehaviour
{

    /// <summary>
    /// Set unconditionally in Awake, so the most recently awakened controller wins.
    /// </summary>
    public static ScreenController instanca;
    public GameObject pozadina;
    public Camera mainCamera;
    public GameObject HelpeButtons;

    public GameObject empty_LevelControl;
    public GameObject puzzleContentHolder;

    public GameObject edgesButton, hintButton, corrnersButton;

    void Awake()
    {
        instanca = this;
    }

    void OnEnable()
    {
        pozadina.GetComponent<Renderer>().material.mainTexture = PodesiScenu.instanca.IMG;
        // The loader's canvas persists from an earlier scene and needs this scene's camera to
        // render.
        LoaderSlicica.Loader.holderForPuzzleHolder.transform.GetComponent<Canvas>().worldCamera = mainCamera;
        LoaderSlicica.Loader.holderForPuzzleHolder.transform.GetChild(0).gameObject.SetActive(false);
        if (Podesavanja.myAspectRatio == Podesavanja.AspecRatio._3_4)
        {
        }
    }

    //Metoda povezana sa dugmencem
    public void ClickedOnHint()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        StartCoroutine("ChangeHintSprite");
        // The level object is found by name on each click, so an active object named
        // empty_LevelControl must exist.
        GameObject.Find("empty_LevelControl").GetComponent<Puzzle>().SetHelp();
    }

    public void ClickedOnPreview()
    {
        // The preview state lives in PodesiScenu; the background's visibility simply follows it.
        PodesiScenu.instanca.EOpen = !PodesiScenu.instanca.EOpen;
        if (PodesiScenu.instanca.EOpen)
        {
            pozadina.SetActive(true);
        }
        if (!PodesiScenu.instanca.EOpen)
        {
            pozadina.SetActive(false);
        }

        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);

    }

    public void ClickedOnCorners()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PodesiScenu.instanca.cornersActive = !PodesiScenu.instanca.cornersActive;
        // Any corners click clears edges, so at most one filter is active at a time.
        PodesiScenu.instanca.edgesActive = false;

        // Shows every piece first, so the filter starts from the full set and switching it off
        // leaves everything visible.
        for (int i = 0; i < puzzleContentHolder.transform.childCount; i++)
        {
            puzzleContentHolder.transform.GetChild(i).gameObject.SetActive(true);
        }

        // Filtering and sprite updates happen only when at least one active "PuzzlePieceParent"
        // exists; FindGameObjectsWithTag skips inactive objects.
        if (GameObject.FindGameObjectsWithTag("PuzzlePieceParent").Length > 0)
        {
            if (PodesiScenu.instanca.cornersActive)
            {
                // It counts "PuzzlePieceParent" objects but indexes the "PuzzlePiece" array, so the
                // two tags must have matching counts.
                for (int i = GameObject.FindGameObjectsWithTag("PuzzlePieceParent").Length - 1; i >= 0; i--)
                {
                    // Pieces whose name is in ivica stay; for the others, the piece's parent is
                    // hidden, but only if that parent itself has a parent.
                    if (!empty_LevelControl.GetComponent<Puzzle>().ivica.Contains(GameObject.FindGameObjectsWithTag("PuzzlePiece")[i].transform.name))
                    {
                        GameObject child = GameObject.FindGameObjectsWithTag("PuzzlePiece")[i].transform.parent.gameObject;

                        if (child.transform.parent != null)
                        {
                            child.SetActive(false);
                        }

                    }
                }
            }

            Debug.Log("EDGES: " + PodesiScenu.instanca.edgesActive);
            Debug.Log("CORENRS: " + PodesiScenu.instanca.cornersActive);
            ChangeCornersSprite(PodesiScenu.instanca.cornersActive);
            ChangeEdgeSprite(PodesiScenu.instanca.edgesActive);
        }
    }

    /// <summary>
    /// Metoda koja pali indikator za EDGE
    /// </summary>
    public void ClickedOnEdges()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PodesiScenu.instanca.edgesActive = !PodesiScenu.instanca.edgesActive;
        PodesiScenu.instanca.cornersActive = false;

        for (int i = 0; i < puzzleContentHolder.transform.childCount; i++)
        {
           puzzleContentHolder.transform.GetChild(i).gameObject.SetActive(true);
        }

        if (GameObject.FindGameObjectsWithTag("PuzzlePieceParent").Length > 0)
        {
            if (PodesiScenu.instanca.edgesActive)
            {
                for (int i = GameObject.FindGameObjectsWithTag("PuzzlePieceParent").Length - 1; i >= 0; i--)
                {
                    if (!empty_LevelControl.GetComponent<Puzzle>().saStrane.Contains(GameObject.FindGameObjectsWithTag("PuzzlePiece")[i].transform.name))
                    {
                        GameObject child = GameObject.FindGameObjectsWithTag("PuzzlePiece")[i].transform.parent.gameObject;
                        if (child.transform.parent != null)
                        {
                            // Edges additionally requires the hidden parent's name to match a
                            // direct child of puzzleContentHolder, so pieces parented elsewhere
                            // stay visible.
                            for (int n = 0; n < puzzleContentHolder.transform.childCount; n++)
                            {
                                if (puzzleContentHolder.transform.GetChild(n).gameObject.name == child.name)
                                {
                                    child.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }

            Debug.Log("EDGES: " + PodesiScenu.instanca.edgesActive);
            Debug.Log("CORENRS: " + PodesiScenu.instanca.cornersActive);
            ChangeCornersSprite(PodesiScenu.instanca.cornersActive);
            ChangeEdgeSprite(PodesiScenu.instanca.edgesActive);
               
        }
    }


    // metoda koja menja sprite na edge
    void ChangeEdgeSprite(bool active)
    {
        // Child 0 is the on sprite and child 1 the off sprite; exactly one is shown.
        edgesButton.transform.GetChild(0).gameObject.SetActive(active);
        edgesButton.transform.GetChild(1).gameObject.SetActive(!active);
    }

    //metoda koja menja sprite na ugaonim
    void ChangeCornersSprite(bool active)
    {
        corrnersButton.transform.GetChild(0).gameObject.SetActive(active);
        corrnersButton.transform.GetChild(1).gameObject.SetActive(!active);
    }

    //metoda koja menja sliku hint-a privremeno
    IEnumerator ChangeHintSprite()
    {
        Debug.Log("PROMENI SPRITE");
        // Each click starts its own coroutine, so a second click within the second can have its
        // flash ended early by the first coroutine's reset.
        hintButton.transform.GetChild(0).gameObject.SetActive(true);
        hintButton.transform.GetChild(1).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        hintButton.transform.GetChild(0).gameObject.SetActive(false);
        hintButton.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void DisableCornersButton()
    {
       
            // Turns off the Button component so clicks stop, and locks the button on its on
            // sprite.
            corrnersButton.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
            corrnersButton.transform.GetChild(0).gameObject.SetActive(true);
            corrnersButton.transform.GetChild(1).gameObject.SetActive(false);
        
    }

    public void DisableEdgesButton()
    {
      
            edgesButton.transform.GetComponent<UnityEngine.UI.Button>().enabled = false;
            edgesButton.transform.GetChild(0).gameObject.SetActive(true);
            edgesButton.transform.GetChild(1).gameObject.SetActive(false);
        
    }

    /// <summary>
    /// metoda koja prikazuje sve pieceove
    /// </summary>
    public void ShowAllPieces()
    {
        // Same reveal loop the filters use, but it leaves the corner and edge flags and sprites
        // unchanged.
        for (int j = 0; j < puzzleContentHolder.transform.childCount; j++)
        {
            puzzleContentHolder.transform.GetChild(j).gameObject.SetActive(true);
        }
    }
}
