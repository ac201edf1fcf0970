/*
 * A modal purchase dialog that freezes the scene's scroll view while it is open and shows the
 * puzzle price; every button path plays the click effect, re-enables scrolling and deactivates the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class BuyDialog : MonoBehaviour
{
    private ScrollRect _scrollRect;
    public Text price;

    protected void OnEnable()
    {
        if (_scrollRect == null)
        {
            // The scroll view is looked up once, by its position under the object named Canvas,
            // and cached for later openings.
            _scrollRect = GameObject.Find("Canvas").transform.GetChild(0).GetChild(1).GetComponent<ScrollRect>();
        }

        _scrollRect.enabled = false;

        price.text = Podesavanja.puzzlePrice;
    }

    public void OkUnlockPuzzle()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect, 0);
        _scrollRect.enabled = true;

        HideDialog();
    }

    public void RestorePurchase()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect, 0);
        _scrollRect.enabled = true;
        HideDialog();
    }

    public void HideDialog()
    {
        Debug.Log("CLOSE BUY DIALOG");
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect, 0);
        _scrollRect.enabled = true;
        gameObject.SetActive(false);
    }
}
